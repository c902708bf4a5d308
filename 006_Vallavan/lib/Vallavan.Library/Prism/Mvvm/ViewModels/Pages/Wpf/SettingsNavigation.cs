using System.Windows;
using System.Windows.Threading;

namespace Vallavan.Prism.Mvvm.ViewModels.Pages;

/// <summary>Taking the user to one setting on the settings page.</summary>
public static class SettingsNavigation
{
    /// <summary>
    /// Brings the setting's control (the element named as its component) into view and gives it the
    /// focus, once the window has laid out the page shown next.
    /// </summary>
    public static void Reveal(SettingEntry entry, Window window) =>
        window.Dispatcher.BeginInvoke(DispatcherPriority.Loaded, () =>
        {
            if (LogicalTreeHelper.FindLogicalNode(window, entry.ComponentName) is FrameworkElement element)
            {
                element.BringIntoView();
                element.Focus();
            }
        });
}
