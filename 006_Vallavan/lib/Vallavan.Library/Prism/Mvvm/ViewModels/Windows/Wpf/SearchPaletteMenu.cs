using System.Windows.Controls;

namespace Vallavan.Prism.Mvvm.ViewModels.Windows;

public sealed partial class SearchPaletteHit
{
    /// <summary>
    /// The enabled commands of a context menu as hits, nested items under their parent's header;
    /// choosing one runs the menu item's command.
    /// </summary>
    public static IEnumerable<SearchPaletteHit> itemsOfMenu(ItemsControl menu) => itemsOf(menu, "");

    internal static IEnumerable<SearchPaletteHit> itemsOf(ItemsControl parent, string path)
    {
        foreach (var item in parent.Items.OfType<MenuItem>())
        {
            if (!item.IsEnabled || item.Visibility != System.Windows.Visibility.Visible)
                continue;
            var header = item.Header?.ToString() ?? "";
            if (item.HasItems)
            {
                foreach (var child in itemsOf(item, path.Length == 0 ? header : path + " › " + header))
                    yield return child;
            }
            else if (item.Command is not null)
            {
                yield return new SearchPaletteHit(header, path, "Actions", Array.Empty<int>(), item, item.InputGestureText);
            }
        }
    }
}
