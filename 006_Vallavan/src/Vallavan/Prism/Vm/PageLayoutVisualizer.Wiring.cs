/*
 * Wires mouse and text events onto WPF elements built for a page layout view, and gathers
 * extension data from FastTab items. Field cells underline on hover and, on click, call an F#
 * navigation function with the source number and the field's caption. Header panels toggle a
 * body's visibility and a chevron. Each FastTab item's extension fields become (name, source)
 * tuples that the small accessors read back. A converter shows a hint only while text is empty.
 */
using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Core;
using Vallavan.Services;
using WorkspaceQuery = Vallavan.Services.WorkspaceQuery;
using System;
using System.Globalization;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;

namespace Vallavan.Prism.Vm;

/// <summary>
/// Builds a read-only WPF visualization of a page layout.
/// </summary>
public static partial class PageLayoutVisualizer
{
    /// <summary>
    /// Field cell interaction: underline while hovered, navigate to the
    /// field's source on click.
    /// </summary>
    internal static void WireFieldCell(
        TextBlock lbl,
        WorkspaceQuery.LayoutField f,
        int src,
        FSharpFunc<Tuple<int, string>, Unit> nav)
    {
        lbl.MouseEnter += (_, _) => lbl.TextDecorations = TextDecorations.Underline;
        // Leaving sets decorations to null rather than restoring earlier ones, so any decoration
        // the label had before hovering is removed.
        lbl.MouseLeave += (_, _) => lbl.TextDecorations = null;
        lbl.MouseLeftButtonDown += NavigateOnClick(f, src, nav);
    }

    internal static MouseButtonEventHandler NavigateOnClick(
        WorkspaceQuery.LayoutField f,
        int src,
        FSharpFunc<Tuple<int, string>, Unit> nav)
    {
        // The caption is computed at click time, not when the handler is created.
        return (_, _) => nav.Invoke(new Tuple<int, string>(src, fieldCaption(f)));
    }

    /// <summary>
    /// Header click toggles the body and flips the chevron
    /// (∨ expanded / ∧ collapsed).
    /// </summary>
    internal static void WireCollapse(StackPanel headerSp, TextBlock chevronTb, UIElement body)
    {
        headerSp.MouseLeftButtonDown += (_, _) =>
        {
            // Hidden and Collapsed both count as not visible, so a click on a Hidden body makes it
            // Visible.
            body.Visibility = body.Visibility == Visibility.Visible
                ? Visibility.Collapsed
                : Visibility.Visible;
            // The chevron is chosen from the state after the toggle, so it always matches what is
            // now shown.
            chevronTb.Text = body.Visibility == Visibility.Visible ? "∨" : "∧";
        };
    }

    internal static FSharpList<WorkspaceQuery.FastTabItem> FastTabItems(WorkspaceQuery.FastTab t)
    {
        // Left items come first, followed by Right items, each keeping its own order.
        return ListModule.Append(t.Left, t.Right);
    }

    /// <summary>
    /// Extension name and source of every extension field in a FastTab item.
    /// </summary>
    internal static FSharpList<Tuple<string, FSharpOption<int>>> ExtensionSources(WorkspaceQuery.FastTabItem item)
    {
        switch (item)
        {
            case WorkspaceQuery.FastTabItem.Field field:
                // A single field yields a list of zero or one entry, depending on whether it comes
                // from an extension.
                if (!field.Item.IsFromExtension)
                {
                    return FSharpList<Tuple<string, FSharpOption<int>>>.Empty;
                }
                return FSharpList<Tuple<string, FSharpOption<int>>>.Cons(
                    ExtensionSource(field.Item),
                    FSharpList<Tuple<string, FSharpOption<int>>>.Empty);
            case WorkspaceQuery.FastTabItem.SubGroup sub:
                // Only extension fields are kept, in their original order.
                return ListModule.OfSeq(sub.fields.Where(x => x.IsFromExtension).Select(ExtensionSource));
            case WorkspaceQuery.FastTabItem.Grid grid:
                return ListModule.OfSeq(grid.cells.Where(x => x.IsFromExtension).Select(ExtensionSource));
            default:
                // Any other item kind contributes no extension sources.
                return FSharpList<Tuple<string, FSharpOption<int>>>.Empty;
        }
    }

    internal static Tuple<string, FSharpOption<int>> ExtensionSource(WorkspaceQuery.LayoutField f)
    {
        // An F# None option is null here, so a field without an extension name falls back to
        // "Extension". Its Source is passed on unchanged, even when it is None.
        string name = f.ExtensionName != null ? f.ExtensionName.Value : "Extension";
        return new Tuple<string, FSharpOption<int>>(name, f.Source);
    }

    internal static FSharpOption<int> SourceOf(Tuple<string, FSharpOption<int>> entry)
    {
        return entry.Item2;
    }

    internal static string ExtensionNameOf(Tuple<string, FSharpOption<int>> entry)
    {
        return entry.Item1;
    }

    /// <summary>
    /// Shows the search hint only while the search text is empty.
    /// </summary>
    internal sealed class EmptyTextVisibilityConverter : IValueConverter
    {
        object IValueConverter.Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            string text = (string)value;
            // Null text is treated as not empty, so the hint collapses. For example, "" gives
            // Visible and "a" gives Collapsed.
            bool isEmpty = text != null && text.Length == 0;
            return isEmpty ? Visibility.Visible : Visibility.Collapsed;
        }

        object IValueConverter.ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // The converter works one way only, and UnsetValue leaves the source untouched.
            return DependencyProperty.UnsetValue;
        }
    }

    internal static void WireSearch(TextBox searchBox, TextChangedEventHandler handler)
    {
        // Each call adds another subscription, so wiring the same handler twice runs it twice per
        // change.
        searchBox.TextChanged += handler;
    }
}
