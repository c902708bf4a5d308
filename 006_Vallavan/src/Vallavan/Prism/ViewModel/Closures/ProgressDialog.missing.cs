using Microsoft.FSharp.Core;

namespace Vallavan.Prism.ViewModel.Closures;

internal static partial class ProgressDialog
{
  internal sealed partial class ObjectHandler
  {
    /// <summary>
    /// The copy command beside CancelHandler: each error line of the dialog goes to the clipboard,
    /// as the view model's CopyCommand does.
    /// </summary>
    public override Unit Invoke(object parameter)
    {
      foreach (var line in viewModel.errors) global::Vallavan.Prism.Commands.Clipboard.copy(line);
      return null;
    }
  }
}
