/*
 * Builds a WPF preview of a page layout and shows it in a window. buildContent stacks a title row
 * and a search bar at the top of a DockPanel, then places an actions strip, the header tabs, an
 * optional repeater, the content tabs and the footer tabs in a vertical scroll area. The search
 * box, the type filter buttons and the type toggle share state with the tab renderers through
 * three lists and three mutable ref cells created once per call. The tab renderers receive the
 * lists as the content is built, and the button and text handlers read them later. show runs
 * showWindow on the UI thread, marshalling there first when called from another thread.
 */
namespace Vallavan.Prism.Vm
{
    using System;
    using System.Collections.Generic;
    using Microsoft.FSharp.Collections;
    using Microsoft.FSharp.Core;

    public static partial class PageLayoutVisualizer
    {
        /// <summary>
        /// Returns the assembled DockPanel. The three callbacks are F# options and are passed
        /// through unchanged to the renderers, so a None simply reaches renderActions, renderTab or
        /// loadTabsIntoGrid as None. Every piece of filter state lives in locals captured by the
        /// event handlers, so each call yields an independent view with its own search text and
        /// type filter.
        /// </summary>
        internal static global::System.Windows.UIElement buildContent(global::Microsoft.FSharp.Core.FSharpOption<global::Microsoft.FSharp.Core.FSharpFunc<global::System.Tuple<int, string>, global::Microsoft.FSharp.Core.Unit>> onNavigate, global::Microsoft.FSharp.Core.FSharpOption<global::Microsoft.FSharp.Core.FSharpFunc<string, global::Microsoft.FSharp.Collections.FSharpList<global::System.Tuple<string, string>>>> onFindFieldUsages, global::Microsoft.FSharp.Core.FSharpOption<global::Microsoft.FSharp.Core.FSharpFunc<global::System.Tuple<string, global::Vallavan.Services.WorkspaceQuery.PageLayout>, global::Microsoft.FSharp.Core.Unit>> onOpenPage, string objectName, global::Vallavan.Services.WorkspaceQuery.PageLayout layout)
        {
            // Tags 1 to 3 get their own label, and every other tag, including 0, falls through to
            // "Card / Document"; for example a Kind with tag 2 is shown as "Role Center".
            string kindText = layout.Kind.Tag switch
            {
                1 => "List / Worksheet",
                2 => "Role Center",
                3 => "Embedded Part",
                _ => "Card / Document",
            };
            global::System.Windows.Controls.DockPanel dockPanel;
            {
                global::System.Windows.Controls.DockPanel dockPanel2;
                dockPanel2 = new global::System.Windows.Controls.DockPanel();
                // LastChildFill makes the last child added take all remaining space, so the title
                // row and search bar must be docked Top and added before the scroll area.
                dockPanel2.Margin = new global::System.Windows.Thickness(16.0, 12.0, 16.0, 12.0);
                dockPanel2.LastChildFill = true;
                dockPanel = dockPanel2;
            }
            global::System.Windows.Controls.StackPanel stackPanel;
            {
                global::System.Windows.Controls.StackPanel stackPanel2;
                stackPanel2 = new global::System.Windows.Controls.StackPanel();
                stackPanel2.Orientation = global::System.Windows.Controls.Orientation.Horizontal;
                stackPanel2.Margin = new global::System.Windows.Thickness(0.0, 0.0, 0.0, 6.0);
                stackPanel = stackPanel2;
            }
            // Dock is an attached property read by the parent DockPanel, so setting it before the
            // panel is added to dockPanel is enough.
            global::System.Windows.Controls.DockPanel.SetDock(stackPanel, global::System.Windows.Controls.Dock.Top);
            global::System.Windows.Controls.TextBlock titleBlock;
            {
                global::System.Windows.Controls.TextBlock textBlock;
                textBlock = new global::System.Windows.Controls.TextBlock();
                textBlock.Text = objectName;
                textBlock.FontSize = 20.0;
                textBlock.FontWeight = global::System.Windows.FontWeights.SemiBold;
                textBlock.VerticalAlignment = global::System.Windows.VerticalAlignment.Bottom;
                titleBlock = textBlock;
            }
            global::System.Windows.Controls.TextBlock kindBlock;
            {
                global::System.Windows.Controls.TextBlock textBlock;
                textBlock = new global::System.Windows.Controls.TextBlock();
                textBlock.Text = kindText;
                textBlock.FontSize = 13.0;
                textBlock.VerticalAlignment = global::System.Windows.VerticalAlignment.Bottom;
                textBlock.Margin = new global::System.Windows.Thickness(12.0, 0.0, 0.0, 3.0);
                kindBlock = textBlock;
            }
            // A resource reference is looked up dynamically, so the brush follows theme changes;
            // if the key is not found the text keeps its default foreground.
            kindBlock.SetResourceReference(global::System.Windows.Controls.TextBlock.ForegroundProperty, "TextFillColorSecondaryBrush");
            _ = stackPanel.Children.Add(titleBlock);
            _ = stackPanel.Children.Add(kindBlock);
            _ = dockPanel.Children.Add(stackPanel);
            // Filled by renderTab and read by applyFilter. Each entry carries two strings, an
            // optional index and the element that filtering acts on.
            global::System.Collections.Generic.List<global::System.ValueTuple<string, string, global::Microsoft.FSharp.Core.FSharpOption<int>, global::System.Windows.UIElement>> captionCells;
            captionCells = new global::System.Collections.Generic.List<global::System.ValueTuple<string, string, global::Microsoft.FSharp.Core.FSharpOption<int>, global::System.Windows.UIElement>>();
            // Pairs an element with the list of elements under it; renderTab adds the pairs and
            // applyFilter receives the whole list on every filter change.
            global::System.Collections.Generic.List<global::System.Tuple<global::System.Windows.UIElement, global::Microsoft.FSharp.Collections.FSharpList<global::System.Windows.UIElement>>> allFieldTabPairs;
            allFieldTabPairs = new global::System.Collections.Generic.List<global::System.Tuple<global::System.Windows.UIElement, global::Microsoft.FSharp.Collections.FSharpList<global::System.Windows.UIElement>>>();
            global::System.Collections.Generic.List<global::System.Windows.UIElement> fastTabCardGrids;
            fastTabCardGrids = new global::System.Collections.Generic.List<global::System.Windows.UIElement>();
            // Holds the current search text, starting empty so nothing is filtered out by text
            // until the user types.
            global::Microsoft.FSharp.Core.FSharpRef<string> fieldSearchText;
            fieldSearchText = new global::Microsoft.FSharp.Core.FSharpRef<string>("");
            // null is F# None and stands for no type filter, the same state the All button
            // restores.
            global::Microsoft.FSharp.Core.FSharpRef<global::Microsoft.FSharp.Core.FSharpOption<int>> fieldSearchTypeFilter;
            fieldSearchTypeFilter = new global::Microsoft.FSharp.Core.FSharpRef<global::Microsoft.FSharp.Core.FSharpOption<int>>(null);
            global::Microsoft.FSharp.Collections.FSharpList<global::System.Tuple<string, global::Microsoft.FSharp.Core.FSharpOption<int>>> typeGroups;
            // Joins header, content and footer tabs in that order, flattens their items, and keeps
            // only items that have a TypeDescription, paired with their TermIndex. DistinctBy keys
            // on the index, so the first item seen for each index wins, and then the result is
            // sorted by description text. For example (Customer, Some 3), (Vendor, Some 5),
            // (Cust2, Some 3) becomes Customer/3 then Vendor/5. Two different indices with the
            // same description still yield two entries.
            typeGroups = global::Microsoft.FSharp.Collections.ListModule.SortBy<global::System.Tuple<string, global::Microsoft.FSharp.Core.FSharpOption<int>>, string>(global::Microsoft.FSharp.Core.FSharpFunc<global::System.Tuple<string, global::Microsoft.FSharp.Core.FSharpOption<int>>, string>.FromConverter(it => it.Item1), global::Microsoft.FSharp.Collections.ListModule.DistinctBy<global::System.Tuple<string, global::Microsoft.FSharp.Core.FSharpOption<int>>, global::Microsoft.FSharp.Core.FSharpOption<int>>(global::Microsoft.FSharp.Core.FSharpFunc<global::System.Tuple<string, global::Microsoft.FSharp.Core.FSharpOption<int>>, global::Microsoft.FSharp.Core.FSharpOption<int>>.FromConverter(tp => tp.Item2), global::Microsoft.FSharp.Collections.ListModule.Collect<global::Vallavan.Services.WorkspaceQuery.FastTabItem, global::System.Tuple<string, global::Microsoft.FSharp.Core.FSharpOption<int>>>(global::Microsoft.FSharp.Core.FSharpFunc<global::Vallavan.Services.WorkspaceQuery.FastTabItem, global::Microsoft.FSharp.Collections.FSharpList<global::System.Tuple<string, global::Microsoft.FSharp.Core.FSharpOption<int>>>>.FromConverter(it => it.TypeDescription is not null ? ListModule.Singleton<Tuple<string, FSharpOption<int>>>(new Tuple<string, FSharpOption<int>>(it.TypeDescription.Value, it.TermIndex)) : ListModule.Empty<Tuple<string, FSharpOption<int>>>()), global::Microsoft.FSharp.Collections.ListModule.Collect<global::Vallavan.Services.WorkspaceQuery.FastTab, global::Vallavan.Services.WorkspaceQuery.FastTabItem>(global::Microsoft.FSharp.Core.FSharpFunc<global::Vallavan.Services.WorkspaceQuery.FastTab, global::Microsoft.FSharp.Collections.FSharpList<global::Vallavan.Services.WorkspaceQuery.FastTabItem>>.FromConverter(it => it.Items), global::Microsoft.FSharp.Core.Operators.op_Append<global::Vallavan.Services.WorkspaceQuery.FastTab>(layout.HeaderTabs, global::Microsoft.FSharp.Core.Operators.op_Append<global::Vallavan.Services.WorkspaceQuery.FastTab>(layout.ContentTabs, layout.FooterTabs))))));
            global::System.Windows.Controls.WrapPanel searchBar;
            {
                global::System.Windows.Controls.WrapPanel wrapPanel;
                wrapPanel = new global::System.Windows.Controls.WrapPanel();
                wrapPanel.Orientation = global::System.Windows.Controls.Orientation.Horizontal;
                wrapPanel.Margin = new global::System.Windows.Thickness(0.0, 0.0, 0.0, 8.0);
                searchBar = wrapPanel;
            }
            global::System.Windows.Controls.DockPanel.SetDock(searchBar, global::System.Windows.Controls.Dock.Top);
            global::System.Windows.Controls.TextBox searchBox;
            {
                global::System.Windows.Controls.TextBox textBox;
                textBox = new global::System.Windows.Controls.TextBox();
                textBox.Width = 180.0;
                textBox.Margin = new global::System.Windows.Thickness(0.0, 0.0, 8.0, 0.0);
                textBox.Padding = new global::System.Windows.Thickness(4.0, 2.0, 4.0, 2.0);
                textBox.FontSize = 12.0;
                textBox.VerticalContentAlignment = global::System.Windows.VerticalAlignment.Center;
                searchBox = textBox;
            }
            // Sets the text to an empty string, matching the initial fieldSearchText, so the
            // placeholder binding starts from an empty value.
            searchBox.SetValue(global::System.Windows.Controls.TextBox.TextProperty, "");
            global::System.Windows.Controls.TextBlock placeholder;
            {
                global::System.Windows.Controls.TextBlock textBlock;
                textBlock = new global::System.Windows.Controls.TextBlock();
                textBlock.Text = "Search fields…";
                // The placeholder sits over the text box in the same Grid cell, so disabling hit
                // testing lets clicks reach the box underneath.
                textBlock.IsHitTestVisible = false;
                textBlock.Margin = new global::System.Windows.Thickness(6.0, 0.0, 0.0, 0.0);
                textBlock.VerticalAlignment = global::System.Windows.VerticalAlignment.Center;
                placeholder = textBlock;
            }
            placeholder.SetResourceReference(global::System.Windows.Controls.TextBlock.ForegroundProperty, "TextFillColorTertiaryBrush");
            // The placeholder's visibility follows searchBox.Text through
            // PlaceholderVisibilityConverter, and the binding re-evaluates on each text change.
            _ = placeholder.SetBinding(global::System.Windows.UIElement.VisibilityProperty, new global::System.Windows.Data.Binding("Text")
            {
                Source = searchBox,
                Converter = new global::Vallavan.Prism.Vm.PageLayoutVisualizer.PlaceholderVisibilityConverter(),
            });
            global::System.Windows.Controls.Grid searchGrid;
            searchGrid = new global::System.Windows.Controls.Grid();
            // Both children share the Grid's single cell; placeholder is added second, so it draws
            // on top of the box.
            _ = searchGrid.Children.Add(searchBox);
            _ = searchGrid.Children.Add(placeholder);
            searchBox.TextChanged += (sender, e) =>
            {
                // The text is stored before applyFilter runs, so the filter sees the new text
                // combined with whatever type filter is currently selected.
                fieldSearchText.Value = searchBox.Text;
                global::Vallavan.Prism.Vm.PageLayoutVisualizer.applyFilter(captionCells, allFieldTabPairs, fieldSearchText, fieldSearchTypeFilter, null);
            };
            _ = searchBar.Children.Add(searchGrid);
            // With no typed items there is nothing to filter by, so neither the All button nor any
            // type buttons are created.
            if (!typeGroups.IsEmpty)
            {
                global::System.Windows.Controls.Button allButton;
                {
                    global::System.Windows.Controls.Button button;
                    button = new global::System.Windows.Controls.Button();
                    button.Content = "All";
                    button.FontSize = 11.0;
                    button.Margin = new global::System.Windows.Thickness(2.0, 0.0, 2.0, 0.0);
                    button.Padding = new global::System.Windows.Thickness(6.0, 2.0, 6.0, 2.0);
                    allButton = button;
                }
                // Clears only the type filter; the search text stays in force when the filter is
                // reapplied.
                allButton.Click += (sender, e) =>
                {
                    fieldSearchTypeFilter.Value = null;
                    global::Vallavan.Prism.Vm.PageLayoutVisualizer.applyFilter(captionCells, allFieldTabPairs, fieldSearchText, fieldSearchTypeFilter, null);
                };
                _ = searchBar.Children.Add(allButton);
                // Each iteration has its own typeIndex variable, so every button's handler
                // captures the index of its own group rather than the last one.
                foreach (var (typeName, typeIndex) in typeGroups)
                {
                    global::System.Windows.Controls.Button filterButton;
                    {
                        global::System.Windows.Controls.Button button;
                        button = new global::System.Windows.Controls.Button();
                        button.Content = typeName;
                        button.FontSize = 11.0;
                        button.Margin = new global::System.Windows.Thickness(2.0, 0.0, 2.0, 0.0);
                        button.Padding = new global::System.Windows.Thickness(6.0, 2.0, 6.0, 2.0);
                        button.ToolTip = $"Show only fields from '{typeName}'";
                        filterButton = button;
                    }
                    filterButton.SetResourceReference(global::System.Windows.Controls.Control.BackgroundProperty, "ControlAltFillColorSecondaryBrush");
                    filterButton.Click += (sender, e) =>
                    {
                        // If a group's TermIndex is None, this assigns null, which is the same
                        // state the All button sets.
                        fieldSearchTypeFilter.Value = typeIndex;
                        global::Vallavan.Prism.Vm.PageLayoutVisualizer.applyFilter(captionCells, allFieldTabPairs, fieldSearchText, fieldSearchTypeFilter, null);
                    };
                    _ = searchBar.Children.Add(filterButton);
                }
            }
            // Starts true, meaning the type labels are shown. WireDataTypeToggle receives the
            // same cell, so the shown state persists across clicks.
            global::Microsoft.FSharp.Core.FSharpRef<bool> typesVisible;
            typesVisible = new global::Microsoft.FSharp.Core.FSharpRef<bool>(true);
            global::System.Windows.Controls.Button toggleTypesButton;
            {
                global::System.Windows.Controls.Button button;
                button = new global::System.Windows.Controls.Button();
                button.Content = "Ty";
                button.FontSize = 11.0;
                button.Margin = new global::System.Windows.Thickness(8.0, 0.0, 2.0, 0.0);
                button.Padding = new global::System.Windows.Thickness(6.0, 2.0, 6.0, 2.0);
                button.ToolTip = "Toggle data type annotations";
                toggleTypesButton = button;
            }
            // Acts on the data type labels that renderTab registers in fastTabCardGrids.
            global::Vallavan.Prism.Vm.PageLayoutVisualizer.WireDataTypeToggle(toggleTypesButton, fastTabCardGrids, typesVisible);
            _ = searchBar.Children.Add(toggleTypesButton);
            _ = dockPanel.Children.Add(searchBar);
            double labelColWidth;
            // Uses every item from all three tab lists, and the single resulting width is passed
            // to every renderTab call below, so header, content and footer tabs receive the same
            // label column width.
            labelColWidth = global::Vallavan.Prism.Vm.PageLayoutVisualizer.estimateLabelWidth(global::Microsoft.FSharp.Collections.ListModule.Collect<global::Vallavan.Services.WorkspaceQuery.FastTab, global::Vallavan.Services.WorkspaceQuery.FastTabItem>(global::Microsoft.FSharp.Core.FSharpFunc<global::Vallavan.Services.WorkspaceQuery.FastTab, global::Microsoft.FSharp.Collections.FSharpList<global::Vallavan.Services.WorkspaceQuery.FastTabItem>>.FromConverter(t => t.Items), global::Microsoft.FSharp.Core.Operators.op_Append<global::Vallavan.Services.WorkspaceQuery.FastTab>(layout.HeaderTabs, global::Microsoft.FSharp.Core.Operators.op_Append<global::Vallavan.Services.WorkspaceQuery.FastTab>(layout.ContentTabs, layout.FooterTabs))));
            global::System.Windows.Controls.StackPanel content;
            content = new global::System.Windows.Controls.StackPanel();
            // The actions strip is placed first, above the header tabs, and only when the layout
            // has actions.
            if (!layout.Actions.IsEmpty)
            {
                _ = content.Children.Add(global::Vallavan.Prism.Vm.PageLayoutVisualizer.renderActions(onNavigate, layout.Actions));
            }
            // Each renderTab call receives the same three shared lists, so filtering and the type
            // toggle act across all tabs at once.
            foreach (global::Vallavan.Services.WorkspaceQuery.FastTab tab in layout.HeaderTabs)
            {
                _ = content.Children.Add(global::Vallavan.Prism.Vm.PageLayoutVisualizer.renderTab(onNavigate, onFindFieldUsages, captionCells, allFieldTabPairs, fastTabCardGrids, labelColWidth, tab));
            }
            global::Microsoft.FSharp.Core.FSharpOption<string> repeater;
            repeater = layout.Repeater;
            // A named repeater is rendered with its name. Without a name, a repeater with no name
            // is rendered only for the ListGrid kind, and every other kind gets no repeater.
            if (repeater is not null)
            {
                global::System.Windows.UIElement renderedRepeater;
                renderedRepeater = global::Vallavan.Prism.Vm.PageLayoutVisualizer.renderRepeater(global::Microsoft.FSharp.Core.FSharpOption<string>.Some(repeater.Value), layout.RepeaterColumns);
                _ = content.Children.Add(renderedRepeater);
            }
            else if (layout.Kind.Equals(global::Vallavan.Services.WorkspaceQuery.PageLayoutKind.ListGrid))
            {
                _ = content.Children.Add(global::Vallavan.Prism.Vm.PageLayoutVisualizer.renderRepeater(null, layout.RepeaterColumns));
            }
            // Order matters here: content tabs follow the repeater, and footer tabs come last.
            foreach (global::Vallavan.Services.WorkspaceQuery.FastTab tab in layout.ContentTabs)
            {
                _ = content.Children.Add(global::Vallavan.Prism.Vm.PageLayoutVisualizer.renderTab(onNavigate, onFindFieldUsages, captionCells, allFieldTabPairs, fastTabCardGrids, labelColWidth, tab));
            }
            foreach (global::Vallavan.Services.WorkspaceQuery.FastTab tab in layout.FooterTabs)
            {
                _ = content.Children.Add(global::Vallavan.Prism.Vm.PageLayoutVisualizer.renderTab(onNavigate, onFindFieldUsages, captionCells, allFieldTabPairs, fastTabCardGrids, labelColWidth, tab));
            }
            global::System.Windows.Controls.ScrollViewer scroll;
            {
                global::System.Windows.Controls.ScrollViewer scrollViewer;
                scrollViewer = new global::System.Windows.Controls.ScrollViewer();
                scrollViewer.Content = content;
                // Disabling horizontal scrolling makes the viewer measure content at its own
                // width, so wide rows must fit the view rather than scroll sideways.
                scrollViewer.VerticalScrollBarVisibility = global::System.Windows.Controls.ScrollBarVisibility.Auto;
                scrollViewer.HorizontalScrollBarVisibility = global::System.Windows.Controls.ScrollBarVisibility.Disabled;
                scroll = scrollViewer;
            }
            // With fact boxes the dock panel and the scroll area are both handed to
            // loadTabsIntoGrid. Without fact boxes the scroll area is added last and fills the
            // space below the search bar.
            if (!layout.FactBoxes.IsEmpty)
            {
                global::Vallavan.Prism.Vm.PageLayoutVisualizer.loadTabsIntoGrid(onNavigate, onOpenPage, layout, dockPanel, scroll);
            }
            else
            {
                _ = dockPanel.Children.Add(scroll);
            }
            return dockPanel;
        }

        /// <summary>
        /// Callers may invoke this from any thread. The trailing null passed to showWindow is an F#
        /// None for its last parameter.
        /// </summary>
        public static void show(string objectName, global::Vallavan.Services.WorkspaceQuery.PageLayout layout, global::Microsoft.FSharp.Core.FSharpOption<global::Microsoft.FSharp.Core.FSharpFunc<global::System.Tuple<int, string>, global::Microsoft.FSharp.Core.Unit>> onNavigate, global::Microsoft.FSharp.Core.FSharpOption<global::Microsoft.FSharp.Core.FSharpFunc<string, global::Microsoft.FSharp.Collections.FSharpList<global::System.Tuple<string, string>>>> onFindFieldUsages, global::Microsoft.FSharp.Core.FSharpOption<global::Microsoft.FSharp.Core.FSharpFunc<global::System.Tuple<string, global::Vallavan.Services.WorkspaceQuery.PageLayout>, global::Microsoft.FSharp.Core.Unit>> onOpenPage, global::Microsoft.FSharp.Core.FSharpOption<global::System.Windows.Window> ownerWindow)
        {
            global::System.Windows.Application value;
            value = global::System.Windows.Application.Current;
            // Marshalling happens only when an Application exists, it has a dispatcher and the
            // caller is not on that dispatcher's thread; in every other case, including no
            // Application at all, showWindow runs directly on the calling thread.
            if (value is not null && value.Dispatcher is not null && !value.Dispatcher.CheckAccess())
            {
                // Invoke blocks until showWindow finishes on the UI thread, so show returns only
                // after the window has been handled there. Any exception from showWindow comes back
                // to this caller.
                value.Dispatcher.Invoke(new global::System.Action(() => global::Vallavan.Prism.Vm.PageLayoutVisualizer.showWindow(objectName, layout, onNavigate, onFindFieldUsages, onOpenPage, ownerWindow, null)));
                return;
            }
            // Reached on the UI thread or when there is no Application to marshal to.
            global::Vallavan.Prism.Vm.PageLayoutVisualizer.showWindow(objectName, layout, onNavigate, onFindFieldUsages, onOpenPage, ownerWindow, null);
        }
    }
}
