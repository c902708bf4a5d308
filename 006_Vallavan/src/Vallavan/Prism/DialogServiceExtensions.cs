/*
 * Exposes IDialogService's open and save file dialogs to F# callers as option results. Optional F#
 * arguments are unwrapped to null or nullable values before the dialog call, and a null FileInfo
 * result becomes None.
 */
using System.IO;
using Vallavan.Prism.Mvvm.ViewModels.Windows;
using Microsoft.FSharp.Core;

namespace Vallavan.Prism
{
    [AutoOpen]
    public static class DialogServiceExtensions
    {
        [CompilationArgumentCounts(new[] { 1, 4 })]
        public static FSharpOption<FileInfo> TryOpenFileDialog(this IDialogService @this, string caption, string defaultExtension, string filter, [OptionalArgument] FSharpOption<string> initialDirectory)
        {
            // An omitted optional argument arrives as null (F# None), so the directory is passed
            // as null.
            string directory = initialDirectory != null ? initialDirectory.Value : null;

            FileInfo file = @this.OpenFileDialog(caption, defaultExtension, filter, directory);

            if (file == null)
            {
                // F# represents None as null, so this yields None when no file comes back.
                return null;
            }

            return FSharpOption<FileInfo>.Some(file);
        }

        [CompilationArgumentCounts(new[] { 1, 5 })]
        public static FSharpOption<FileInfo> TrySaveFileDialog(this IDialogService @this, string caption, string defaultExtension, string filter, [OptionalArgument] FSharpOption<bool> overwritePrompt, [OptionalArgument] FSharpOption<bool> checkExists)
        {
            // An absent flag becomes a null bool? rather than false, so it stays distinct from an
            // explicit false.
            bool? overwrite = overwritePrompt != null ? overwritePrompt.Value : (bool?)null;
            bool? exists = checkExists != null ? checkExists.Value : (bool?)null;

            FileInfo file = @this.SaveFileDialog(caption, defaultExtension, filter, overwrite, exists);

            if (file == null)
            {
                return null;
            }

            return FSharpOption<FileInfo>.Some(file);
        }
    }
}
