/*
 * Builds the WPF elements that preview a page layout: a collapsible expander for each tab, a wrap
 * of buttons for each action tree, and either square tiles or label/value rows for each fact box.
 * Every builder takes an optional F# navigation callback, where null means None. When the callback
 * and an element's source are both present, a click invokes the callback with that source number
 * and the element's name. BuildTabExpander also adds to a list passed in by the caller, pairing
 * each expander with its rows.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Core;
using Vallavan.Services.WorkspaceQuery;

namespace Vallavan.Prism.Vm
{
    public static partial class PageLayoutVisualizer
    {
        internal static UIElement BuildTabExpander(
            List<Tuple<UIElement, FSharpList<UIElement>>> collapseWhenEmpty,
            FastTab tab,
            UIElement tabContent,
            FSharpList<UIElement> tabRows,
            FSharpOption<string> title)
        {
            // The header holds three parts in order: the bold title, a dimmed sizing tag, and a
            // summary of the tab's items that is hidden at first.
            var spTab = new StackPanel { Orientation = Orientation.Horizontal, VerticalAlignment = VerticalAlignment.Center };

            // Reading title.Value requires the option to be Some, because a None title arrives as
            // null.
            var tb = new TextBlock { Text = title.Value, FontWeight = FontWeights.SemiBold, VerticalAlignment = VerticalAlignment.Center };
            spTab.Children.Add(tb);

            tb = new TextBlock { Text = $"  · {sizingTag(tab.Sizing)}", FontSize = 11, VerticalAlignment = VerticalAlignment.Center };
            tb.SetResourceReference(TextBlock.ForegroundProperty, "TextFillColorTertiaryBrush");
            spTab.Children.Add(tb);

            // The summary lists the names of the Left items first and then the Right items, joined
            // by commas.
            var itms = string.Join(", ", tab.Left.Concat(tab.Right).Select(item => item.Name));
            // Text longer than 80 characters is cut to 78 characters plus "…". A 100-character
            // list therefore shows 79 characters, while an 80-character list is kept whole.
            itms = itms.Length > 80 ? itms.Substring(0, 78) + "…" : itms;

            var tabName = new TextBlock
            {
                Text = itms,
                FontSize = 11,
                Visibility = Visibility.Collapsed,
                Margin = new Thickness(8, 0, 0, 0),
                TextTrimming = TextTrimming.CharacterEllipsis,
                MaxWidth = 500
            };
            tabName.SetResourceReference(TextBlock.ForegroundProperty, "TextFillColorTertiaryBrush");
            spTab.Children.Add(tabName);

            var expander = new Expander
            {
                IsExpanded = true,
                Margin = new Thickness(0, 0, 0, 4),
                Header = spTab,
                Content = tabContent
            };

            // The summary is visible only while the expander is collapsed. This matches the start
            // state, where the tab is expanded and the summary is Collapsed.
            expander.Expanded += (sender, e) => tabName.Visibility = Visibility.Collapsed;
            expander.Collapsed += (sender, e) => tabName.Visibility = Visibility.Visible;

            // Only tabs that have rows are recorded with their row list in the caller's
            // collection. A tab with an empty row list is built but never added.
            if (!tabRows.IsEmpty)
                collapseWhenEmpty.Add(Tuple.Create<UIElement, FSharpList<UIElement>>(expander, tabRows));

            return expander;
        }

        internal static Button BuildActionButton(
            FSharpOption<FSharpFunc<Tuple<int, string>, Unit>> onNavigate,
            string name,
            bool isPromoted,
            FSharpOption<int> source)
        {
            var action = new Button
            {
                Content = name,
                FontSize = 12,
                Padding = new Thickness(7, 2, 7, 2),
                Margin = new Thickness(0, 0, 3, 3)
            };

            // Promoted actions take accent brushes by resource reference, so they follow theme
            // changes.
            if (isPromoted)
            {
                action.SetResourceReference(Control.BackgroundProperty, "AccentFillColorSecondaryBrush");
                action.SetResourceReference(Control.BorderBrushProperty, "AccentFillColorDefaultBrush");
                action.SetResourceReference(Control.ForegroundProperty, "TextOnAccentFillColorPrimaryBrush");
            }

            // A null FSharpOption is None, so a button gets a click handler only when both the
            // callback and the source exist. Otherwise it has no click behaviour.
            if (onNavigate != null && source != null)
            {
                // The option values are copied into locals so the lambda captures plain values
                // rather than the options.
                var fn = onNavigate.Value;
                var target = source.Value;
                action.Click += (sender, e) => fn.Invoke(Tuple.Create(target, name));
            }

            return action;
        }

        internal static void AddActionNodes(
            FSharpOption<FSharpFunc<Tuple<int, string>, Unit>> onNavigate,
            WrapPanel wrap,
            bool isPromoted,
            FSharpList<ActionNode> nodes)
        {
            foreach (var n in nodes)
            {
                // Groups make no button of their own. Their items are added recursively into the
                // same wrap, so nesting flattens into one depth-first sequence of buttons.
                if (n is ActionNode.Group g)
                    AddActionNodes(onNavigate, wrap, isPromoted, g.items);
                else
                {
                    // Any node that is not a Group is cast to Leaf, so a node of any other kind
                    // would throw InvalidCastException.
                    var l = (ActionNode.Leaf)n;
                    wrap.Children.Add(BuildActionButton(onNavigate, l.name, isPromoted, l.source));
                }
            }
        }

        internal static UIElement BuildFactBoxTiles(
            FSharpOption<FSharpFunc<Tuple<int, string>, Unit>> onNavigate,
            FactBox fb)
        {
            var wrap = new WrapPanel { Orientation = Orientation.Horizontal, Margin = new Thickness(0, 0, 0, 4) };
            // Each field that is not hidden becomes one fixed 80×52 tile, in field order.
            foreach (var f in fb.Fields)
            {
                // A missing Visible flag (None/null) means the field is shown. Only an explicit
                // false skips it.
                if (f.Visible != null && !f.Visible.Value)
                    continue;

                var tile = new Border
                {
                    Width = 80,
                    Height = 52,
                    Margin = new Thickness(2),
                    CornerRadius = new CornerRadius(4),
                    Padding = new Thickness(6, 5, 6, 5),
                    BorderThickness = new Thickness(1)
                };
                tile.SetResourceReference(Border.BackgroundProperty, "ControlAltFillColorSecondaryBrush");
                tile.SetResourceReference(Border.BorderBrushProperty, "ControlStrokeColorDefaultBrush");

                var sp = new StackPanel();
                var name = new TextBlock
                {
                    Text = fieldCaption(f),
                    FontSize = 11,
                    FontWeight = FontWeights.SemiBold,
                    TextTrimming = TextTrimming.CharacterEllipsis
                };
                sp.Children.Add(name);

                var value = fieldValue(f);
                // The second line is added only when the value text differs from the caption, so a
                // field whose value equals its caption shows a single line.
                if (!string.Equals(value, fieldCaption(f)))
                {
                    var valueText = new TextBlock
                    {
                        Text = value,
                        FontSize = 10,
                        TextTrimming = TextTrimming.CharacterEllipsis
                    };
                    valueText.SetResourceReference(TextBlock.ForegroundProperty, "TextFillColorTertiaryBrush");
                    sp.Children.Add(valueText);
                }

                tile.Child = sp;

                var source = f.Source;
                // The hand cursor and click handler are set only when navigation is possible. The
                // lambda captures f, and C# foreach gives each iteration its own variable, so each
                // tile sends its own field's name.
                if (onNavigate != null && source != null)
                {
                    var target = source.Value;
                    var navigate = onNavigate.Value;
                    tile.Cursor = Cursors.Hand;
                    // Navigation passes the control name (as NavigateToField does), not the fieldCaption(f) text shown on
                    // the tile.
                    tile.MouseLeftButtonUp += (sender, e) => navigate.Invoke(Tuple.Create(target, f.Name));
                }

                wrap.Children.Add(tile);
            }

            return wrap;
        }

        internal static UIElement BuildFactBoxRows(
            FSharpOption<FSharpFunc<Tuple<int, string>, Unit>> onNavigate,
            FactBox fb,
            double labelWidth)
        {
            var sp = new StackPanel { Margin = new Thickness(0, 0, 0, 4) };
            // Every field gets a row, whatever its Visible flag.
            foreach (var f in fb.Fields)
            {
                var rp = new Grid { Margin = new Thickness(0, 2, 0, 2) };

                // The label column uses the fixed labelWidth passed in, so labels line up across
                // all rows. The value takes the remaining width, and overflowing text is trimmed
                // with an ellipsis.
                rp.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(labelWidth) });
                rp.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) });

                var name = new TextBlock
                {
                    Text = fieldCaption(f),
                    FontSize = 11,
                    VerticalAlignment = VerticalAlignment.Center,
                    TextTrimming = TextTrimming.CharacterEllipsis,
                    Margin = new Thickness(0, 0, 8, 0)
                };
                name.SetResourceReference(TextBlock.ForegroundProperty, "TextFillColorSecondaryBrush");

                var value = new TextBlock
                {
                    Text = fieldValue(f),
                    FontSize = 11,
                    VerticalAlignment = VerticalAlignment.Center,
                    TextTrimming = TextTrimming.CharacterEllipsis
                };

                // Fields whose Visibility is Additional show their value in the dimmer tertiary
                // brush, and all others use the primary brush.
                if (f.Visibility.Equals(FieldVisibility.Additional))
                    value.SetResourceReference(TextBlock.ForegroundProperty, "TextFillColorTertiaryBrush");
                else
                    value.SetResourceReference(TextBlock.ForegroundProperty, "TextFillColorPrimaryBrush");

                var source = f.Source;
                // Only the label can be clicked. Hovering sets an accent brush as a local value,
                // leaving clears that local value, and a click passes the source and field name to
                // the callback.
                if (onNavigate != null && source != null)
                {
                    var target = source.Value;
                    var navigate = onNavigate.Value;
                    name.Cursor = Cursors.Hand;
                    name.MouseEnter += (sender, e) => name.Foreground = Theme.Colors.AccentBrush(Theme.Colors.i500);
                    name.MouseLeave += (sender, e) => name.ClearValue(TextBlock.ForegroundProperty);
                    name.MouseLeftButtonUp += (sender, e) => navigate.Invoke(Tuple.Create(target, f.Name));
                }

                // The label goes in column 0 and the value in column 1, and each field's grid is
                // stacked vertically in field order.
                Grid.SetColumn(name, 0);
                Grid.SetColumn(value, 1);
                rp.Children.Add(name);
                rp.Children.Add(value);
                sp.Children.Add(rp);
            }

            return sp;
        }
    }
}
