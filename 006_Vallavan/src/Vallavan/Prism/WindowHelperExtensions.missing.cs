using Microsoft.FSharp.Core;
using System.Windows;

namespace Vallavan.Prism
{
  public static partial class WindowHelperExtensions
  {
    /// <summary>The window's element of that name and type (from its name scope); None when there is none.</summary>
    public static FSharpOption<TResult> TryFindName<TResult>(Window @this, string name) where TResult : class =>
      @this.FindName(name) is TResult found ? FSharpOption<TResult>.Some(found) : null;

    /// <summary>Moves the window so that its top-left corner is on the virtual screen.</summary>
    public static void EnsureTopLeftVisible(Window @this)
    {
      Rect screen = new Rect(SystemParameters.VirtualScreenLeft, SystemParameters.VirtualScreenTop, SystemParameters.VirtualScreenWidth, SystemParameters.VirtualScreenHeight);
      if (double.IsNaN(@this.Left) || @this.Left < screen.Left)
        @this.Left = screen.Left;
      else if (@this.Left > screen.Right - 1.0)
        @this.Left = screen.Right - 1.0;
      if (double.IsNaN(@this.Top) || @this.Top < screen.Top)
        @this.Top = screen.Top;
      else if (@this.Top > screen.Bottom - 1.0)
        @this.Top = screen.Bottom - 1.0;
    }
  }
}
