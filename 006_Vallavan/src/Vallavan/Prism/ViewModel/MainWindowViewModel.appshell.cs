/*
 * Hands the workspace's shell requests on: paths go to the file explorer or a process start, URIs
 * to the dialog service, and the settings window and file dialogs open modally over the main
 * window when there is one.
 */
namespace Vallavan.Prism.ViewModel;

using System;
using System.IO;
using System.Windows;
using Vallavan.Basis;
using Vallavan.Prism.Mvvm.ViewModels.Pages;
using Vallavan.Prism.Mvvm.ViewModels.Windows;

// What the workspace view models ask the shell for: revealing and exploring paths, browsing pages,
// the settings window and file dialogs, each over the main window.
public sealed partial class MainWindowViewModel
{
    void IAppShell.RevealUri(string path) => Shell.revealInFileExplorer(path);

    void IAppShell.RevealUri(Uri uri) => this.dialogService.Browse(uri);

    void IAppShell.Explore(string path)
    {
        // A path that is not an existing folder counts as a file and opens its parent folder; a
        // path with no parent folder gives null or empty, so nothing opens.
        var folder = Directory.Exists(path) ? path : Path.GetDirectoryName(path);
        if (!string.IsNullOrEmpty(folder))
        {
            Shell.openResourceProcess(folder)?.Dispose();
        }
    }

    void IAppShell.ShowConfigurationWindow(SettingEntry setting)
    {
        var window = this.context.WindowService.GetWindow(PrismWindowKind.SettingsWindow);
        window.DataContext = this.GetSettingsViewModel();
        window.Owner = Application.Current?.MainWindow;
        // Reveal runs before ShowDialog, which blocks until the window closes.
        if (setting != null)
            SettingsNavigation.Reveal(setting, window);
        window.ShowDialog();
    }

    bool IAppShell.ShowDialog(Microsoft.Win32.CommonDialog dialog)
    {
        var owner = Application.Current?.MainWindow;
        // ShowDialog returns a nullable bool, so both false and null (a dismissed dialog) give
        // false.
        return (owner is null ? dialog.ShowDialog() : dialog.ShowDialog(owner)) == true;
    }
}
