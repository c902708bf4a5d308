/*
 * Builds WPF elements for a page layout view, using F# options and lists throughout: a clickable
 * marker whose context menu lists a field's extension origins and moves, a wrap panel of
 * fixed-size field cards for a tab, and a two-column tab whose two halves are filled by
 * renderItems. Two small helpers label a field's source text as a quoted field, an expression or
 * an unquoted field, and test whether every field in a list is Additional. Click handlers are
 * attached by subscribing closures to events built from add/remove handler pairs, so each menu
 * item or button keeps the values it needs.
 */
namespace Vallavan.Prism.Vm {
    using System;
    using System.Collections.Generic;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Input;
    using System.Windows.Media;
    using Microsoft.FSharp.Collections;
    using Microsoft.FSharp.Control;
    using Microsoft.FSharp.Core;
    using Microsoft.FSharp.Core.CompilerServices;
    using Vallavan.Services.WorkspaceQuery;
    using Operators = Microsoft.FSharp.Core.Operators;
    using LanguagePrimitives = Microsoft.FSharp.Core.LanguagePrimitives;
#nullable disable
    public static partial class PageLayoutVisualizer
    {
        /// <summary>
        /// Appends one glyph TextBlock to markerPanel for field f. Its context menu holds an
        /// optional "Added" entry followed by one entry per extension move, and a left click on the
        /// glyph opens that menu. An entry is enabled only when onNavigate is present and the entry
        /// has a target int; otherwise it is still listed but disabled.
        /// </summary>
        internal static void addExtensionMarker(FSharpOption<FSharpFunc<Tuple<int, string>, Unit>> onNavigate, LayoutField f, StackPanel markerPanel, Unit unitVar)
        {
            TextBlock textBlock;
            TextBlock marker = new TextBlock();
            // The glyph is drawn with the font found under the "Codicon" resource key, set two
            // lines below.
            marker.Text = "\uebab";
            marker.FontSize = 12.0;
            ((FrameworkElement)marker).Cursor = global::System.Windows.Input.Cursors.Hand;
            textBlock = marker;
            ((FrameworkElement)textBlock).SetResourceReference(TextBlock.FontFamilyProperty, (object)"Codicon");
            ((FrameworkElement)textBlock).SetResourceReference(TextBlock.ForegroundProperty, (object)"TextFillColorPrimaryBrush");
            // The menu is built up here and attached to the glyph after both loops, so an empty
            // menu is still attached when the field is neither from an extension nor has move
            // items.
            ContextMenu contextMenu = new ContextMenu();
            string item;
            FSharpOption<string> extensionName;
            if (f.IsFromExtension)
            {
                extensionName = f.ExtensionName;
                string value;
                // An F# None option is represented as null, so this type test succeeds only for
                // Some; a missing name falls back to the "(extension)" label.
                if (extensionName is FSharpOption<string>)
                {
                    value = extensionName.Value;
                }
                else
                {
                    value = "(extension)";
                }

                item = value;
                MenuItem addedItem = new MenuItem();
                ((HeaderedItemsControl)addedItem).Header = (object)("Added  ·  " + item);
                MenuItem menuItem = addedItem;
                FSharpOption<int> source = f.Source;
                // Both options must be Some: navigation needs a callback and the field's Source
                // int, which is passed to the handler along with f.
                if (onNavigate is FSharpOption<FSharpFunc<Tuple<int, string>, Unit>> && source is FSharpOption<int>)
                {
                    FSharpOption<FSharpFunc<Tuple<int, string>, Unit>> value2 = onNavigate;
                    FSharpOption<int> value3 = source;
                    int value4 = value3.Value;
                    FSharpFunc<Tuple<int, string>, Unit> value5 = value2.Value;
                    // Subscribes a NavigateToFieldOnClick closure holding f, the Source value and
                    // the callback to this menu item's click event.
                    CommonExtensions.AddToObservable(RuntimeHelpers.CreateEvent<RoutedEventHandler, RoutedEventArgs>(new global::Vallavan.Prism.Vm.PageLayoutVisualizer.AddFindItemClick(menuItem), new global::Vallavan.Prism.Vm.PageLayoutVisualizer.RemoveFindItemClick(menuItem), PageLayoutVisualizer.FindItemClickHandlerFactory.Instance), new global::Vallavan.Prism.Vm.PageLayoutVisualizer.NavigateToFieldOnClick(f, value4, value5));
                }
                else
                {
                    ((UIElement)menuItem).IsEnabled = false;
                }

                // The "Added" entry is added before any move entries, so it always appears first
                // when present.
                int item3 = ((ItemCollection)contextMenu.Items).Add((object)menuItem);
            }

            // Walks the F# list by hand: a node whose TailOrNull is null is the empty end, so an
            // empty ExtensionMoveItems adds no entries.
            FSharpList<Tuple<string, FSharpOption<int>>> extensionMoveItems = f.ExtensionMoveItems;
            FSharpList<Tuple<string, FSharpOption<int>>> tailOrNull = extensionMoveItems.TailOrNull;
            while (tailOrNull != null)
            {
                Tuple<string, FSharpOption<int>> headOrDefault = extensionMoveItems.HeadOrDefault;
                var t = headOrDefault;
                // Item1 becomes the menu header text and Item2 is the optional int passed to
                // navigation.
                string item4 = t.Item1;
                MenuItem moveItem = new MenuItem();
                ((HeaderedItemsControl)moveItem).Header = (object)item4;
                MenuItem menuItem = moveItem;
                if (onNavigate is FSharpOption<FSharpFunc<Tuple<int, string>, Unit>>)
                {
                    var tag = onNavigate;
                    // Needs both the callback and this entry's int; when either is None, control
                    // falls through to the disabled path below.
                    if (t.Item2 is FSharpOption<int>)
                    {
                        var tag2 = t.Item2;
                        int item5 = tag2.Value;
                        FSharpFunc<Tuple<int, string>, Unit> item8 = tag.Value;
                        CommonExtensions.AddToObservable(RuntimeHelpers.CreateEvent<RoutedEventHandler, RoutedEventArgs>(new global::Vallavan.Prism.Vm.PageLayoutVisualizer.AddFindItemClick(menuItem), new global::Vallavan.Prism.Vm.PageLayoutVisualizer.RemoveFindItemClick(menuItem), PageLayoutVisualizer.FindItemClickHandlerFactory.Instance), new global::Vallavan.Prism.Vm.PageLayoutVisualizer.NavigateToFieldOnClick(f, item5, item8));
                        int item6 = ((ItemCollection)contextMenu.Items).Add((object)menuItem);
                        // Advances to the next node and continues, skipping the disabled path that
                        // follows the if blocks.
                        extensionMoveItems = tailOrNull;
                        tailOrNull = extensionMoveItems.TailOrNull;
                        continue;
                    }
                }

                ((UIElement)menuItem).IsEnabled = false;
                // Reached when onNavigate or this entry's int is None; the entry is still shown so
                // the move stays visible.
                int item7 = ((ItemCollection)contextMenu.Items).Add((object)menuItem);
                extensionMoveItems = tailOrNull;
                tailOrNull = extensionMoveItems.TailOrNull;
            }

            ((FrameworkElement)textBlock).ContextMenu = contextMenu;
            // Left click on the glyph runs OpenMarkerMenu with the glyph and its menu, in addition
            // to the usual right-click context menu.
            CommonExtensions.AddToObservable(RuntimeHelpers.CreateEvent<MouseButtonEventHandler, MouseButtonEventArgs>(new global::Vallavan.Prism.Vm.PageLayoutVisualizer.AddBadgeMouseLeftButtonDown(textBlock), new global::Vallavan.Prism.Vm.PageLayoutVisualizer.RemoveBadgeMouseLeftButtonDown(textBlock), PageLayoutVisualizer.BadgeClickHandlerFactory.Instance), new global::Vallavan.Prism.Vm.PageLayoutVisualizer.OpenMarkerMenu(textBlock, contextMenu));
            int item9 = ((Panel)markerPanel).Children.Add((UIElement)(object)textBlock);
        }

        /// <summary>
        /// Always returns Some, with a kind ("field" or "expr") and a readable description of
        /// source text t. The checks are ordered: a simple quoted name first, then anything with a
        /// parenthesis, space or quote, and the unquoted field as the fallback.
        /// </summary>
        internal static FSharpOption<Tuple<string, string>> describeSourceExpr(string t, Unit unitVar)
        {
            // The length guard rejects a lone quote, which both starts and ends with a quote but
            // has no closing pair.
            if (t.StartsWith("\"") && t.EndsWith("\"") && (t.Length >= 2))
            {
                // Computes the inner length between the quotes, clamped to the string. For
                // example, t of length 5 gives num 3 and result min(3, 4) = 3, so Substring(1, 3)
                // drops both quotes; for a bare pair of quotes result is 0 and item is empty.
                int num = t.Length - 2;
                int val = t.Length;
                int result = val == 0 ? 0 : Math.Max(0, Math.Min(num, val - 1));
                string item = (result > 0 ? t.Substring(1, result) : string.Empty);
                // A quote left inside means the text is not one quoted name, so it falls through
                // to the expression check, which matches because t contains a quote.
                if (!item.Contains("\""))
                {
                    // The message embeds the full text t with its quotes, not the stripped item.
                    return FSharpOption<Tuple<string, string>>.Some(new Tuple<string, string>("field", PrintfModule.PrintFormatToStringThen<FSharpFunc<string, string>>((global::Microsoft.FSharp.Core.PrintfFormat<FSharpFunc<string, string>, Unit, string, string, string>)new global::Microsoft.FSharp.Core.PrintfFormat<FSharpFunc<string, string>, Unit, string, string, string>("Field %s — data type unresolved")).Invoke(t)));
                }
            }

            // A parenthesis, space or any quote marks t as an expression; this also catches a
            // quoted string with inner quotes from the branch above.
            if ((t.Contains("(") || t.Contains(" ")) || t.Contains("\""))
            {
                return FSharpOption<Tuple<string, string>>.Some(new Tuple<string, string>("expr", PrintfModule.PrintFormatToStringThen<FSharpFunc<string, string>>((PrintfFormat<FSharpFunc<string, string>, Unit, string, string>)new PrintfFormat<FSharpFunc<string, string>, Unit, string, string, string>("Expression: %s")).Invoke(t)));
            }

            // Anything else, such as a plain identifier, is treated as an unquoted field name.
            return FSharpOption<Tuple<string, string>>.Some(new Tuple<string, string>("field", PrintfModule.PrintFormatToStringThen<FSharpFunc<string, string>>((PrintfFormat<FSharpFunc<string, string>, Unit, string, string>)new PrintfFormat<FSharpFunc<string, string>, Unit, string, string, string>("Field: %s (unquoted)")).Invoke(t)));
        }

        /// <summary>
        /// Returns true when every field in the list has Additional visibility, stopping at the
        /// first one that does not; an empty list yields true.
        /// </summary>
        internal static bool allAdditional(FSharpList<LayoutField> list)
        {
            while (list.TailOrNull != null)
            {
                FSharpList<LayoutField> fSharpList = list;
                FSharpList<LayoutField> tailOrNull = fSharpList.TailOrNull;
                LayoutField headOrDefault = fSharpList.HeadOrDefault;
                FieldVisibility visibility = headOrDefault.Visibility;
                FieldVisibility additional = FieldVisibility.Additional;
                // Compared with F# generic equality, which for this value type compares by value.
                if (!visibility.Equals(additional, LanguagePrimitives.GenericEqualityComparer))
                {
                    return false;
                }

                list = tailOrNull;
            }

            return true;
        }

        /// <summary>
        /// Draws the fields of a tab as 120 by 64 cards in a horizontal wrap panel, left side
        /// before right side. Direct fields get a caption plus an optional secondary line, subgroup
        /// fields get the caption only, and items with Tag 2 or 3 add nothing.
        /// </summary>
        internal static UIElement renderFieldCards(FastTab tab, Unit unitVar)
        {
            WrapPanel wrapPanel;
            WrapPanel panel = new WrapPanel();
            panel.Orientation = Orientation.Horizontal;
            ((FrameworkElement)panel).Margin = new Thickness(4.0);
            wrapPanel = panel;
            // Appends Right after Left into one list, so cards from the right column follow all
            // the left ones in wrap order.
            FSharpList<FastTabItem> fSharpList = Operators.op_Append<FastTabItem>(tab.Left, tab.Right);
            FSharpList<FastTabItem> tailOrNull = fSharpList.TailOrNull;
            while (tailOrNull != null)
            {
                FastTabItem headOrDefault = fSharpList.HeadOrDefault;
                // Tag 0 is a single field, Tag 1 a subgroup of fields; any other tag falls through
                // without drawing.
                switch (headOrDefault.Tag)
                {
                    case 0:
                        FastTabItem.Field field = (FastTabItem.Field)headOrDefault;
                        LayoutField item;
                        item = field.Item;
                        // Only an explicit Some false hides a field; None and Some true both get a
                        // card.
                        if (LanguagePrimitives.HashCompare.GenericEqualityIntrinsic(item.Visible, FSharpOption<bool>.Some(false)))
                        {
                            break;
                        }

                        item = field.Item;
                        Border card = new Border();
                        ((FrameworkElement)card).Width = 120.0;
                        ((FrameworkElement)card).Height = 64.0;
                        ((FrameworkElement)card).Margin = new Thickness(4.0);
                        card.CornerRadius = new CornerRadius(4.0);
                        card.Padding = new Thickness(8.0, 6.0, 8.0, 6.0);
                        card.BorderThickness = new Thickness(1.0);
                        Border border = card;
                        ((FrameworkElement)border).SetResourceReference(Border.BackgroundProperty, (object)"ControlAltFillColorSecondaryBrush");
                        ((FrameworkElement)border).SetResourceReference(Border.BorderBrushProperty, (object)"ControlStrokeColorDefaultBrush");
                        StackPanel stackPanel = new StackPanel();
                        TextBlock captionText = new TextBlock();
                        captionText.Text = PageLayoutVisualizer.fieldCaption(item);
                        captionText.FontWeight = FontWeights.SemiBold;
                        captionText.TextTrimming = TextTrimming.CharacterEllipsis;
                        TextBlock textBlock;
                        textBlock = captionText;
                        int item2 = ((Panel)stackPanel).Children.Add((UIElement)(object)textBlock);
                        string text;
                        // The secondary text is the SourceExpr when present, else the field name.
                        FSharpOption<string> sourceExpr = item.SourceExpr;
                        string name = item.Name;
                        string value2;
                        if (sourceExpr is FSharpOption<string>)
                        {
                            value2 = sourceExpr.Value;
                        }
                        else
                        {
                            value2 = name;
                        }

                        text = value2;
                        // The secondary line is added only when it differs from the caption,
                        // avoiding a repeated line, e.g. a field whose caption already equals its
                        // name shows a single line.
                        if (!string.Equals(text, PageLayoutVisualizer.fieldCaption(item)))
                        {
                            textBlock = new TextBlock();
                            textBlock.Text = text;
                            textBlock.FontSize = 10.0;
                            textBlock.TextTrimming = TextTrimming.CharacterEllipsis;
                            ((FrameworkElement)textBlock).SetResourceReference(TextBlock.ForegroundProperty, (object)"TextFillColorTertiaryBrush");
                            item2 = ((Panel)stackPanel).Children.Add((UIElement)(object)textBlock);
                        }

                        ((Decorator)border).Child = (UIElement)(object)stackPanel;
                        // The card is added after its child content is set, so each appended card
                        // is complete.
                        int item3 = ((Panel)wrapPanel).Children.Add((UIElement)border);
                        break;
                    case 1:
                        FastTabItem.SubGroup subGroup = (FastTabItem.SubGroup)headOrDefault;
                        // Each subgroup field gets its own card on the same wrap panel, with no
                        // separate heading for the subgroup.
                        FSharpList<LayoutField> fields = subGroup.fields;
                        FSharpList<LayoutField> fSharpList2 = fields;
                        FSharpList<LayoutField> tailOrNull2 = fSharpList2.TailOrNull;
                        while (tailOrNull2 != null)
                        {
                            item = fSharpList2.HeadOrDefault;
                            // Same hiding rule as for direct fields: only Some false is skipped.
                            if (!LanguagePrimitives.HashCompare.GenericEqualityIntrinsic(item.Visible, FSharpOption<bool>.Some(false)))
                            {
                                card = new Border();
                                ((FrameworkElement)card).Width = 120.0;
                                ((FrameworkElement)card).Height = 64.0;
                                ((FrameworkElement)card).Margin = new Thickness(4.0);
                                card.CornerRadius = new CornerRadius(4.0);
                                card.Padding = new Thickness(8.0, 6.0, 8.0, 6.0);
                                card.BorderThickness = new Thickness(1.0);
                                border = card;
                                ((FrameworkElement)border).SetResourceReference(Border.BackgroundProperty, (object)"ControlAltFillColorSecondaryBrush");
                                ((FrameworkElement)border).SetResourceReference(Border.BorderBrushProperty, (object)"ControlStrokeColorDefaultBrush");
                                Border border2 = border;
                                TextBlock subCaption = new TextBlock();
                                subCaption.Text = PageLayoutVisualizer.fieldCaption(item);
                                subCaption.FontWeight = FontWeights.SemiBold;
                                subCaption.TextTrimming = TextTrimming.CharacterEllipsis;
                                ((Decorator)border2).Child = (UIElement)subCaption;
                                int item4 = ((Panel)wrapPanel).Children.Add((UIElement)border);
                            }

                            fSharpList2 = tailOrNull2;
                            tailOrNull2 = fSharpList2.TailOrNull;
                        }

                        break;
                    case 2:
                    case 3:
                        break;
                }

                fSharpList = tailOrNull;
                tailOrNull = fSharpList.TailOrNull;
            }

            return wrapPanel;
        }

        /// <summary>
        /// Lays out a tab as two equal star columns filled by renderItems from tab.Left and
        /// tab.Right. The caller's fieldRows, collapseWhenEmpty and dtElements lists, the callbacks
        /// and labelWidth are passed unchanged to both calls. Returns a stack holding the grid and,
        /// when any sub-elements were collected, a Show More button beneath it.
        /// </summary>
        internal static UIElement renderTwoColumnTab(FSharpOption<FSharpFunc<Tuple<int, string>, Unit>> onNavigate, FSharpOption<FSharpFunc<string, FSharpList<Tuple<string, string>>>> onFindFieldUsages, List<ValueTuple<string, string, FSharpOption<int>, UIElement>> fieldRows, List<Tuple<UIElement, FSharpList<UIElement>>> collapseWhenEmpty, List<UIElement> dtElements, double labelWidth, FastTab tab, Unit unitVar)
        {
            // One list is shared by both renderItems calls, so elements collected from either
            // column are controlled by a single toggle.
            List<UIElement> allSubElements = new List<UIElement>();
            Grid grid;
            Grid newGrid = new Grid();
            ((FrameworkElement)newGrid).Margin = new Thickness(8.0, 6.0, 8.0, 6.0);
            grid = newGrid;
            grid.ColumnDefinitions.Add(new ColumnDefinition
            {
                Width = new GridLength(1.0, GridUnitType.Star)
            });
            grid.ColumnDefinitions.Add(new ColumnDefinition
            {
                Width = new GridLength(1.0, GridUnitType.Star)
            });
            StackPanel stackPanel;
            StackPanel leftPanel = new StackPanel();
            ((FrameworkElement)leftPanel).Margin = new Thickness(0.0, 0.0, 16.0, 0.0);
            stackPanel = leftPanel;
            StackPanel rightPanel = new StackPanel();
            ((FrameworkElement)rightPanel).Margin = new Thickness(16.0, 0.0, 0.0, 0.0);
            StackPanel stackPanel2 = rightPanel;
            // Left is rendered before Right, so anything renderItems appends to the shared lists
            // appears in left-then-right order.
            PageLayoutVisualizer.renderItems(onNavigate, onFindFieldUsages, fieldRows, collapseWhenEmpty, dtElements, labelWidth, allSubElements, tab.Left, stackPanel);
            PageLayoutVisualizer.renderItems(onNavigate, onFindFieldUsages, fieldRows, collapseWhenEmpty, dtElements, labelWidth, allSubElements, tab.Right, stackPanel2);
            Grid.SetColumn((UIElement)(object)stackPanel, 0);
            Grid.SetColumn((UIElement)(object)stackPanel2, 1);
            int item = ((Panel)grid).Children.Add((UIElement)(object)stackPanel);
            item = ((Panel)grid).Children.Add((UIElement)(object)stackPanel2);
            StackPanel stackPanel3 = new StackPanel();
            item = ((Panel)stackPanel3).Children.Add((UIElement)grid);
            // The button is created only when a column added sub-elements; with none, the result
            // holds only the grid.
            if (allSubElements.Count > 0)
            {
                Button button = new Button();
                ((ContentControl)button).Content = (object)"Show More ▾";
                ((FrameworkElement)button).HorizontalAlignment = HorizontalAlignment.Left;
                ((FrameworkElement)button).Margin = new Thickness(8.0, 0.0, 8.0, 6.0);
                ((Control)button).Padding = new Thickness(4.0, 2.0, 4.0, 2.0);
                ((Control)button).BorderThickness = new Thickness(0.0);
                ((Control)button).Background = (System.Windows.Media.Brush)global::System.Windows.Media.Brushes.Transparent;
                Button toggleBtn = button;
                ((FrameworkElement)toggleBtn).SetResourceReference(Control.ForegroundProperty, (object)"TextFillColorSecondaryBrush");
                // The ToggleShowMore closure holds the shared sub-element list and the button, so
                // a click can act on elements from both columns and update the button.
                CommonExtensions.AddToObservable(RuntimeHelpers.CreateEvent<RoutedEventHandler, RoutedEventArgs>(new global::Vallavan.Prism.Vm.PageLayoutVisualizer.AddButtonClick(toggleBtn), new global::Vallavan.Prism.Vm.PageLayoutVisualizer.RemoveButtonClick(toggleBtn), PageLayoutVisualizer.FindItemClickHandlerFactory.Instance), new global::Vallavan.Prism.Vm.PageLayoutVisualizer.ToggleShowMore(allSubElements, toggleBtn));
                int item2 = ((Panel)stackPanel3).Children.Add((UIElement)(object)toggleBtn);
            }

            return stackPanel3;
        }
    }
}
