/*
 * Shows a window that the IWindowService returns for the given kind, as a modeless window through
 * Show. When supplied, the owner and data context are set before Show, so the window opens with
 * them already in place; None leaves each as the service returned it.
 */
using Microsoft.FSharp.Core;
using System.Runtime.InteropServices;
using System.Windows;
using Vallavan.Prism.Mvvm.ViewModels.Windows;

namespace Vallavan.Prism
{
  [AutoOpen]
  public static class WindowServiceShowExtensions
  {
    public static void ShowWindow(
  IWindowService @this,
  PrismWindowKind kind,
  [Optional] FSharpOption<Window> owner,
  [Optional] FSharpOption<object> dataContext)
    {
      Window window = @this.GetWindow(kind);
      if (owner != null)
      {
        FSharpOption<Window> fsharpOption = owner;
        window.Owner = fsharpOption.Value;
      }
      if (dataContext != null)
      {
        FSharpOption<object> fsharpOption = dataContext;
        ((FrameworkElement) window).DataContext = fsharpOption.Value;
      }
      window.Show();
    }
  }
}
