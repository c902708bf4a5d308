using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;

namespace Vallavan.Prism.Mvvm.ViewModels.Pages;

/// <summary>Taking the user to one setting on the settings page.</summary>
public static class SettingsNavigation
{
    /// <summary>
    /// Selects the page (tab) that holds the setting's control (the element named as its component),
    /// then brings the control into view and gives it the focus, once the window has laid out that
    /// page.
    /// </summary>
    public static void Reveal(SettingEntry entry, Window window) =>
        window.Dispatcher.BeginInvoke(DispatcherPriority.Loaded, () =>
        {
            if (LogicalTreeHelper.FindLogicalNode(window, entry.ComponentName) is FrameworkElement element)
            {
                for (var parent = LogicalTreeHelper.GetParent(element); parent != null; parent = LogicalTreeHelper.GetParent(parent))
                {
                    if (parent is TabItem page)
                        page.IsSelected = true;
                }
                window.Dispatcher.BeginInvoke(DispatcherPriority.Loaded, () =>
                {
                    element.BringIntoView();
                    element.Focus();
                });
            }
        });
}
