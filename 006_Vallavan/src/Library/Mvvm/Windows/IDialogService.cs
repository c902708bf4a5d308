// The WPF app's own library: the dialog service the view models ask for messages, file
// and folder choices and web pages. DialogService (FeatureCommandsModule.cs) implements it.
using System;
using System.IO;
using Microsoft.FSharp.Core;
using Vallavan.Prism.Mvvm;

namespace Vallavan.Prism.Mvvm.ViewModels.Windows
{
    [Interface]
    [CompilationMapping(SourceConstructFlags.ObjectType)]
    public interface IDialogService
    {
        void PlaySound(PrismSound sound);

        void ExceptionToast(string message, Exception ex);

        /// <summary>True only when the user answers Yes.</summary>
        bool ConfirmDialog(string caption, string question);

        void InformationDialog(string caption, string message, string detail);

        ContentDialogResult ContentDialog(string caption, string message, string detail, string primaryText, string secondaryText, string closeText, ContentDialogButton defaultButton);

        /// <summary>The folder chosen, or null when the user cancels.</summary>
        string OpenDirectoryDialog(string caption, string dirName, string initialDirectory);

        /// <summary>The file chosen, or null when the user cancels.</summary>
        FileInfo OpenFileDialog(string caption, string defaultExtension, string filter, string initialDirectory);

        /// <summary>The file chosen, or null when the user cancels; null options keep the dialog's defaults.</summary>
        FileInfo SaveFileDialog(string caption, string defaultExtension, string filter, bool? overwritePrompt, bool? checkFileExists);

        void BrowseDocumentation(Uri resource);
    }

    public static class IDialogServiceExtensions
    {
        /// <summary>Opens the page in the user's web browser.</summary>
        public static void Browse(this IDialogService dialogService, Uri resource) =>
            Vallavan.Basis.Shell.openResourceProcess(resource.AbsoluteUri)?.Dispose();

        /// <summary>Opens the product's release notes page on the site.</summary>
        public static void ShowReleaseNotes(this IDialogService dialogService) =>
            dialogService.Browse(Vallavan.Services.VallavanSite.Current.ReleaseNotes);
    }
}
