/*
 * Exposes the dialog service's OpenFileDialog as an F# call that returns an option: a None initial
 * directory is passed on as null, and a null FileInfo result becomes None.
 */
using System.IO;
using Microsoft.FSharp.Core;
using Vallavan.Prism.Mvvm.ViewModels.Windows;

namespace Vallavan.Prism {

  [AutoOpen]
  public static class IDialogServiceExtensions {

    public static FSharpOption<FileInfo> TryOpenFile(this Vallavan.Prism.Mvvm.ViewModels.Windows.IDialogService @this, string caption, string defaultExtension, string filter,
        [OptionalArgument] FSharpOption<string> initialDirectory) {

      string directory = initialDirectory != null ? initialDirectory.Value : null;

      FileInfo fileInfo = @this.OpenFileDialog(caption, defaultExtension, filter, directory);

      if (fileInfo == null) {
        // In F#, a null option value is None.
        return null;
      }
      return FSharpOption<FileInfo>.Some(fileInfo);
    }
  }
}
