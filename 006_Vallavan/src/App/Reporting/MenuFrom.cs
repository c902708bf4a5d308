using System.Windows;
using System.Windows.Controls;
using Vallavan.Prism.ViewModel;

namespace Vallavan.Prism.Reporting;

/// <summary>Context menus kept as resources (by key), opened for a line of a code view.</summary>
public static class MenuFrom
{
    /// <summary>
    /// The context menu the element's resources hold under the key, bound to the element's data
    /// context (a code chunk's: the code line it opens for), placed on the element and tagged with the
    /// line it opens for (its items take the line as their command parameter); null when no such menu
    /// is found.
    /// </summary>
    public static ContextMenu ContentMenu(FrameworkElement element, string resourceKey, int line)
    {
        if (element.TryFindResource(resourceKey) is not ContextMenu menu)
            return null;
        menu.DataContext = element.DataContext is CodeChunkViewModel chunk && line >= 0 && line < chunk.Lines.Length
            ? chunk.Lines[line]
            : element.DataContext;
        menu.PlacementTarget = element;
        menu.Tag = line;
        foreach (var item in menu.Items.OfType<MenuItem>())
            item.CommandParameter = line;
        return menu;
    }
}
