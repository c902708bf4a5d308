/*
 * Builds pieces of a WPF page-layout viewer: a collapsible fact box section, a search and filter
 * pass over field rows, and a window that hosts the layout. appendFactBox sizes a value column,
 * builds tiles or rows, and appends a header and content to the outer panel, with a header click
 * toggling the content. applyFilter reads the shared search text and filter refs and sets
 * visibility on each registered row. It then derives each group's visibility from its rows through
 * anyVisible, so the row pass must come first. showWindow builds the content through buildContent
 * and opens the window without blocking.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Core;

namespace Vallavan.Prism.Vm;

/// <summary>Visualiseert de BC‑indeling van een pagina (page layout / preview)
/// in een eigen venster, met zoeken en filteren op velden.
/// </summary>
public static partial class PageLayoutVisualizer
{
    // 1. Inklapbare sectie: kop met symbool, daaronder de inhoud van de FactBox.
    internal static void appendFactBox(
        FSharpOption<FSharpFunc<Tuple<int, string>, Unit>> onNavigate,
        global::Vallavan.Services.WorkspaceQuery.FactBox fb,
        StackPanel outerSp,
        StackPanel headerSp,
        Unit unitVar)
    {
        // Kolombreedte: breedste veld, begrensd tussen 60 en 120.
        const double PROMOTED_WIDTH = 60.0;

        double colWidth;
        // Each field's Width is converted to double, giving one width per field in order.
        FSharpList<double> widths = ListModule.Map(FSharpFunc<global::Vallavan.Services.WorkspaceQuery.LayoutField, double>.FromConverter(f => Convert.ToDouble(f.Width)), fb.Fields);
        // A null tail marks an empty list, so a fact box with no fields throws instead of getting
        // a column width.
        if (widths.TailOrNull != null)
        {
            {
                FSharpList<double> list1 = widths;
                FSharpList<double> rest = list1.TailOrNull;
                double first = list1.HeadOrDefault;
                double max = first;
                FSharpList<double> source4 = rest;
                // Walks the remaining widths to find the widest field.
                while (source4.TailOrNull != null)
                {
                    double width = source4.HeadOrDefault;
                    if (width > max)
                    {
                        max = width;
                    }

                    source4 = source4.TailOrNull;
                }

                double fieldMax = max;
                // Clamps the widest field to the range 60 to 120. For example, widths 40, 150 and
                // 90 give a maximum of 150 and a column of 120, while a single width of 30 gives
                // 60.
                colWidth = Math.Min(Math.Max(PROMOTED_WIDTH, fieldMax), 120.0);
            }
        }
        else
        {
            throw new ArgumentException(LanguagePrimitives.ErrorStrings.InputSequenceEmptyString, "list");
        }

        // Symbool in de kop: geeft aan dat je de sectie kunt in‑/uitklappen.
        var sym = new TextBlock { Text = "∨", FontSize = 10.0, VerticalAlignment = VerticalAlignment.Center, Margin = new Thickness(4.0, 0.0, 0.0, 0.0) };
        // A resource reference keeps following the brush if the resource changes later, unlike a
        // one-time lookup.
        sym.SetResourceReference(TextBlock.ForegroundProperty, "TextFillColorSecondaryBrush");
        int _ = headerSp.Children.Add(sym);
        UIElement sw;
        // Cue groups are shown as tiles; only the row layout uses the computed column width.
        if (fb.IsCueGroup)
        {
            sw = BuildFactBoxTiles(onNavigate, fb);
        }
        else
        {
            sw = BuildFactBoxRows(onNavigate, fb, colWidth);
        }

        var swCapture = sw;
        headerSp.Cursor = Cursors.Hand;
        // Each click flips the content between Visible and Collapsed and sets the symbol to match:
        // "^" when expanded, "∨" when collapsed.
        headerSp.MouseLeftButtonDown += (sender, e) =>
        {
            if (swCapture.Visibility == Visibility.Visible)
            {
                swCapture.Visibility = Visibility.Collapsed;
                sym.Text = "∨";
            }
            else
            {
                swCapture.Visibility = Visibility.Visible;
                sym.Text = "^";
            }
        };
        // The header is added before its content, so the content follows the header in the outer
        // panel.
        int _2 = outerSp.Children.Add(headerSp);
        int _3 = outerSp.Children.Add(sw);
    }

    // 1b. Is er minstens één zichtbaar element in de lijst?
    internal static bool anyVisible(FSharpList<UIElement> list)
    {
        FSharpList<UIElement> list1 = list;
        while (true)
        {
            // Stops at the first visible element. An empty list returns false, so a group with no
            // rows always collapses.
            if (list1.TailOrNull != null)
            {
                FSharpList<UIElement> tl = list1.TailOrNull;
                UIElement hd = list1.HeadOrDefault;
                if (hd.Visibility == Visibility.Visible)
                {
                    return true;
                }

                list1 = tl;
            }
            else
            {
                return false;
            }
        }
    }

    // 2. Zoeken/filteren: vergelijk elke rij alleen tegen caption en waarde;
    // groepen worden daarna ingeklapt als geen van hun rijen zichtbaar is.
    internal static void applyFilter(List<ValueTuple<string, string, FSharpOption<int>, UIElement>> fieldRows, List<Tuple<UIElement, FSharpList<UIElement>>> collapseWhenEmpty, FSharpRef<string> currentSearch, FSharpRef<FSharpOption<int>> currentExtFilter, Unit unitVar0)
    {
        // Lowercasing both the query and the texts makes the match case-insensitive.
        var q = currentSearch.contents.ToLowerInvariant();

        foreach (var tupledArg in fieldRows)
        {
            var ef = tupledArg.Item3;
            var sw = tupledArg.Item4;
            var caption = tupledArg.Item1;
            var value = tupledArg.Item2;
            bool qMatch;
            // An empty query matches every row. Otherwise the caption is checked first, and the
            // value only when the caption does not match.
            if (!((q != null && q.Length == 0) || caption.ToLowerInvariant().Contains(q)))
            {
                qMatch = value.ToLowerInvariant().Contains(q);
            }
            else
            {
                qMatch = true;
            }

            var efVal = currentExtFilter.contents;
            bool efMatch;
            // Without a filter value every row passes. With one, the row's own option must equal
            // Some of that value. For example, with filter 5, a row with Some 5 stays visible, and
            // a row with None or Some 3 is hidden.
            if (efVal != null)
            {
                var v_val = efVal.Value;
                efMatch = LanguagePrimitives.HashCompare.GenericEqualityIntrinsic(ef, FSharpOption<int>.Some(v_val));
            }
            else
            {
                efMatch = true;
            }

            var rw = sw;
            // A row is shown only when both the text and the filter match.
            rw.Visibility = qMatch && efMatch ? Visibility.Visible : Visibility.Collapsed;
        }

        foreach (var tupledArg1 in collapseWhenEmpty)
        {
            FSharpList<UIElement> hd = tupledArg1.Item2;
            var wrap = tupledArg1.Item1;
            // Runs after every row has been updated, so each group sees its rows' new visibility.
            wrap.Visibility = anyVisible(hd) ? Visibility.Visible : Visibility.Collapsed;
        }
    }

    // Opent de page layout in een eigen venster; met owner wordt het venster
    // aan dat venster gekoppeld.
    internal static void showWindow(string objectName, global::Vallavan.Services.WorkspaceQuery.PageLayout layout, FSharpOption<FSharpFunc<Tuple<int, string>, Unit>> onNavigate, FSharpOption<FSharpFunc<string, FSharpList<Tuple<string, string>>>> onFindFieldUsages, FSharpOption<FSharpFunc<Tuple<string, global::Vallavan.Services.WorkspaceQuery.PageLayout>, Unit>> onOpenPage, FSharpOption<Window> ownerWindow, Unit unitVar0)
    {
        Window win;
        var v_win = new Window();
        v_win.Title = "Page Layout — " + objectName;
        v_win.Width = 1400.0;
        v_win.Height = 900.0;
        v_win.WindowStartupLocation = WindowStartupLocation.CenterScreen;
        v_win.Content = buildContent(onNavigate, onFindFieldUsages, onOpenPage, objectName, layout);
        win = v_win;
        // The owner is set only when one is given, is not null and is not the new window itself.
        if (ownerWindow != null)
        {
            {
                FSharpOption<Window> _v = ownerWindow;
                var v_owner = _v.Value;
                if (v_owner != null && !object.ReferenceEquals(v_owner, win))
                {
                    win.Owner = v_owner;
                }
            }
        }

        // Show returns at once, so this method does not wait for the window to close.
        win.Show();
    }
}
