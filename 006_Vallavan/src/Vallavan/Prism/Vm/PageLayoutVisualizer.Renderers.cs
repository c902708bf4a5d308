/*
 * Turns parsed page-layout data into WPF elements: the items inside a FastTab, a whole FastTab,
 * and a fact box. The caller passes in shared lists that these methods fill: fieldRows,
 * collapseWhenEmpty, dtElements and additionalElements. renderItems and renderTab count fieldRows
 * before and after rendering. The entries added between those counts are paired with the header or
 * container that owns them and recorded in collapseWhenEmpty. Rows with Additional visibility
 * start collapsed and are also gathered in additionalElements.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using Microsoft.FSharp.Core;
using Microsoft.FSharp.Collections;
using Vallavan.Services.WorkspaceQuery;

namespace Vallavan.Prism.Vm
{
    public static partial class PageLayoutVisualizer
    {
        /// Adds field rows and group sections to an existing panel. DT children are appended to dtElements.
        internal static void renderItems(
            FSharpOption<FSharpFunc<Tuple<int, string>, Unit>> onNavigate,
            FSharpOption<FSharpFunc<string, FSharpList<Tuple<string, string>>>> onFindFieldUsages,
            List<ValueTuple<string, string, FSharpOption<int>, UIElement>> fieldRows,
            List<Tuple<UIElement, FSharpList<UIElement>>> collapseWhenEmpty,
            List<UIElement> dtElements,
            double labelWidth,
            List<UIElement> additionalElements,
            FSharpList<FastTabItem> items,
            Panel panel)
        {
            // Items are rendered in list order straight into the panel, so the panel's child order
            // matches the layout order; an item of any case other than the four handled here adds
            // nothing.
            foreach (FastTabItem item in items)
            {
                switch (item)
                {
                    case FastTabItem.Field fieldItem:
                    {
                        LayoutField lf = fieldItem.Item;
                        // A field is hidden only when Visible is explicitly Some(false); None
                        // (null) or Some(true) both render, because F# options compare
                        // structurally.
                        if (!Equals(lf.Visible, FSharpOption<bool>.Some(false)))
                        {
                            UIElement row = mkFieldRow(onNavigate, onFindFieldUsages, fieldRows, dtElements, labelWidth, false, lf);
                            panel.Children.Add(row);
                            // Additional rows are added to the panel but start collapsed, and are
                            // recorded so they can be found and shown later.
                            if (lf.Visibility.Equals(FieldVisibility.Additional))
                            {
                                row.Visibility = Visibility.Collapsed;
                                additionalElements.Add(row);
                            }
                        }
                        break;
                    }
                    case FastTabItem.SubGroup subGroup:
                    {
                        // The same visibility rule as for single fields is applied first, so a
                        // group whose fields are all explicitly hidden produces no label at all.
                        FSharpList<LayoutField> visible = ListModule.Filter(
                            FSharpFunc<LayoutField, bool>.FromConverter(lf => !Equals(lf.Visible, FSharpOption<bool>.Some(false))),
                            subGroup.fields);
                        if (!visible.IsEmpty)
                        {
                            // A subgroup without a caption still gets a header, labelled
                            // "(group)".
                            UIElement label = mkSectionLabel(subGroup.caption == null ? "(group)" : subGroup.caption.Value);
                            panel.Children.Add(label);
                            // When allAdditional holds for the visible fields, the label starts
                            // collapsed as well, so a header never shows above only hidden rows.
                            if (allAdditional(visible))
                            {
                                label.Visibility = Visibility.Collapsed;
                                additionalElements.Add(label);
                            }
                            // The counts before and after the loop bracket the rows this group
                            // adds; e.g. with 5 existing entries and 3 fields, indices 5..7 are
                            // gathered. If nothing was added, lastIdx is firstIdx - 1 and the loop
                            // below runs zero times.
                            int firstIdx = fieldRows.Count;
                            foreach (LayoutField lf in visible)
                            {
                                UIElement row = mkFieldRow(onNavigate, onFindFieldUsages, fieldRows, dtElements, labelWidth, false, lf);
                                panel.Children.Add(row);
                                if (lf.Visibility.Equals(FieldVisibility.Additional))
                                {
                                    row.Visibility = Visibility.Collapsed;
                                    additionalElements.Add(row);
                                }
                            }
                            int lastIdx = fieldRows.Count - 1;
                            var groupRows = new List<UIElement>();
                            for (int idx = firstIdx; idx <= lastIdx; idx++)
                                groupRows.Add(fieldRows[idx].Item4);
                            // The label is paired with exactly its own rows.
                            collapseWhenEmpty.Add(Tuple.Create(label, ListModule.OfSeq(groupRows)));
                        }
                        break;
                    }
                    // Grid cells use the same visibility filter, but unlike subgroups their rows
                    // are never collapsed for Additional visibility, and the "grid" header is not
                    // registered in collapseWhenEmpty.
                    case FastTabItem.Grid grid:
                    {
                        FSharpList<LayoutField> visible = ListModule.Filter(
                            FSharpFunc<LayoutField, bool>.FromConverter(lf => !Equals(lf.Visible, FSharpOption<bool>.Some(false))),
                            grid.cells);
                        if (!visible.IsEmpty)
                        {
                            UIElement gridHeader = mkSectionLabel("grid");
                            panel.Children.Add(gridHeader);
                            foreach (LayoutField lf in visible)
                                panel.Children.Add(mkFieldRow(onNavigate, onFindFieldUsages, fieldRows, dtElements, labelWidth, false, lf));
                        }
                        break;
                    }
                    case FastTabItem.Part part:
                        // A part becomes a single card built from its name and related page.
                        panel.Children.Add(mkPartCard(part.name, part.relatedPage));
                        break;
                }
            }
        }

        /// Renders a single FastTab; without a caption it is wrapped in a bordered container,
        /// otherwise in the captioned container.
        internal static UIElement renderTab(
            FSharpOption<FSharpFunc<Tuple<int, string>, Unit>> onNavigate,
            FSharpOption<FSharpFunc<string, FSharpList<Tuple<string, string>>>> onFindFieldUsages,
            List<ValueTuple<string, string, FSharpOption<int>, UIElement>> fieldRows,
            List<Tuple<UIElement, FSharpList<UIElement>>> collapseWhenEmpty,
            List<UIElement> dtElements,
            double labelWidth,
            FastTab tab)
        {
            // Taken before rendering, so every fieldRows entry added while the tab's body is
            // rendered, nested groups included, falls inside the range gathered below.
            int fieldRowsStart = fieldRows.Count;
            // Only an exact Kind of Some("CueGroup") selects the card rendering; None or any other
            // kind uses the two-column layout.
            bool isCueGroup = Equals(tab.Kind, FSharpOption<string>.Some("CueGroup"));
            UIElement type1Panel = isCueGroup
                ? renderFieldCards(tab, null)
                : renderTwoColumnTab(onNavigate, onFindFieldUsages, fieldRows, collapseWhenEmpty, dtElements, labelWidth, tab, null);
            var groupRowList = new List<UIElement>();
            // Same bracketing as in renderItems; e.g. from a start of 10 with 14 entries now,
            // indices 10..13 become this tab's rows.
            for (int idx = fieldRowsStart; idx <= fieldRows.Count - 1; idx++)
                groupRowList.Add(fieldRows[idx].Item4);
            FSharpList<UIElement> groupRows = ListModule.OfSeq(groupRowList);
            FSharpOption<string> caption = tab.Caption;
            if (caption == null)
            {
                // Bordered container only (no collapsible container)
                var containerBorder = new Border();
                containerBorder.BorderThickness = new Thickness(0.0, 0.0, 0.0, 1.0);
                containerBorder.Margin = new Thickness(0.0, 0.0, 0.0, 8.0);
                containerBorder.Padding = new Thickness(0.0, 0.0, 0.0, 4.0);
                containerBorder.SetResourceReference(Border.BorderBrushProperty, "DividerStrokeColorDefaultBrush");
                containerBorder.Child = type1Panel;
                // The border is registered only when the tab added rows, so a tab with no field
                // rows is never paired with an empty list.
                if (!groupRows.IsEmpty)
                    collapseWhenEmpty.Add(Tuple.Create<UIElement, FSharpList<UIElement>>(containerBorder, groupRows));
                return containerBorder;
            }
            // A captioned tab gets its container from BuildTabExpander, which receives the same
            // rows and the shared collapseWhenEmpty list.
            return BuildTabExpander(collapseWhenEmpty, tab, type1Panel, groupRows, caption);
        }

        /// Renders a fact box as a compact bordered block.
        /// The caption is the display name, else the related type, else the field name.
        /// The "→" button appears only when onOpenPage is Some and the fact box carries a full layout.
        internal static UIElement renderFactBox(
            FSharpOption<FSharpFunc<Tuple<int, string>, Unit>> onNavigate,
            FSharpOption<FSharpFunc<Tuple<string, PageLayout>, Unit>> onOpenPage,
            FactBox fb)
        {
            // Related: keep related type only (strip surrounding quotes)
            FSharpOption<string> related = fb.Related == null ? null : FSharpOption<string>.Some(fb.Related.Value.Trim('"'));
            // caption: display name if available, else related type, else field name
            FSharpOption<string> captionOpt = fb.Caption ?? related;
            // For example, with Caption None and Related "\"Customer\"", the quotes are trimmed
            // and the caption becomes Customer; only when both are None does Name appear.
            string caption = captionOpt == null ? fb.Name : captionOpt.Value;
            var descPanel = new StackPanel();
            descPanel.Margin = new Thickness(0.0, 2.0, 0.0, 0.0);
            // Header: [caption] [→ button?]
            var headerPanel = new StackPanel();
            headerPanel.Orientation = Orientation.Horizontal;
            headerPanel.VerticalAlignment = VerticalAlignment.Center;
            headerPanel.Margin = new Thickness(0.0, 4.0, 0.0, 4.0);
            var captionText = new TextBlock();
            captionText.Text = caption;
            captionText.FontWeight = FontWeights.SemiBold;
            captionText.VerticalAlignment = VerticalAlignment.Center;
            // The tooltip on the caption shows the fact box's sizing, as formatted by sizingTag.
            captionText.ToolTip = sizingTag(fb.Sizing);
            headerPanel.Children.Add(captionText);
            if (onOpenPage != null && fb.FullLayout != null)
            {
                // Both options are unwrapped here, once, so the click handler needs no option
                // checks.
                FSharpFunc<Tuple<string, PageLayout>, Unit> openPage = onOpenPage.Value;
                PageLayout pl = fb.FullLayout.Value;
                var openBtn = new Button();
                openBtn.Content = "→";
                openBtn.FontSize = 11.0;
                openBtn.Padding = new Thickness(4.0, 0.0, 4.0, 0.0);
                openBtn.Margin = new Thickness(6.0, 0.0, 0.0, 0.0);
                openBtn.BorderThickness = new Thickness(0.0);
                openBtn.Background = Brushes.Transparent;
                openBtn.VerticalAlignment = VerticalAlignment.Center;
                openBtn.ToolTip = $"Open '{caption}' in new window";
                openBtn.SetResourceReference(Control.ForegroundProperty, "AccentTextFillColorPrimaryBrush");
                // The torvalio captures caption and pl, so a click opens the layout that was present
                // when the box was built.
                openBtn.Click += (sender, e) => openPage.Invoke(Tuple.Create(caption, pl));
                headerPanel.Children.Add(openBtn);
            }
            // A fact box with no fields shows just its header; otherwise appendFactBox builds the
            // body and places the header.
            if (fb.Fields.IsEmpty)
            {
                // No field rows — caption row + optional italic related hint
                descPanel.Children.Add(headerPanel);
                // The related type is repeated as a hint only when it differs from the caption,
                // e.g. when a display name was shown instead of the type.
                if (related != null && !string.Equals(related.Value, caption))
                {
                    var relHint = new TextBlock();
                    relHint.Text = related.Value;
                    relHint.FontSize = 11.0;
                    relHint.FontStyle = FontStyles.Italic;
                    relHint.Margin = new Thickness(8.0, 0.0, 0.0, 4.0);
                    relHint.TextTrimming = TextTrimming.CharacterEllipsis;
                    relHint.SetResourceReference(TextBlock.ForegroundProperty, "TextFillColorSecondaryBrush");
                    descPanel.Children.Add(relHint);
                }
            }
            else
            {
                // The header panel is passed in rather than added here, so appendFactBox decides
                // where it goes among the field rows.
                appendFactBox(onNavigate, fb, descPanel, headerPanel, null);
            }
            // Each fact box gets only a bottom divider, so stacked boxes are separated by single
            // lines.
            var box = new Border();
            box.BorderThickness = new Thickness(0.0, 0.0, 0.0, 1.0);
            box.SetResourceReference(Border.BorderBrushProperty, "DividerStrokeColorDefaultBrush");
            box.Child = descPanel;
            return box;
        }
    }
}
