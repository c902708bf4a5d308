/*
 * Builds the WPF elements that draw a page layout: a white canvas and bordered tiles for the page
 * header, fast-tab lists, table and page references, comments, hyperlinks, single fields, header
 * blocks, enclosing groups and tabs. Each builder makes a new element tree and hands it back. Two
 * builders also return a point so the caller can place the tile on the canvas. Field text comes
 * from fieldCaption, which memberLabels and several tiles reuse, and fields whose Visible is
 * Some(false) or whose Visibility is Additional are left out of group and tab listings. Clicks
 * call the F# functions passed in, captured in closures, and the tiles keep no other state.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Collections.Generic;
using Vallavan.Services.WorkspaceQuery;
using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Core;
using FastTabItem = Vallavan.Services.WorkspaceQuery.FastTabItem;

namespace Vallavan.Prism.Vm
{
    public static partial class PageLayoutVisualizer
    {
        public static string fieldCaption(LayoutField f)
        {
            if (f.FieldName != null && f.NameAndCaption != null) return $"{f.FieldName.Value}  /* {f.NameAndCaption.Value} */";
            if (f.FieldName != null) return f.FieldName.Value;
            if (f.NameAndCaption != null) return $"/* {f.NameAndCaption.Value} */";
            return $"Field_{f.Id}";
        }

        /// <summary>
        /// Turns one fast-tab item into zero or more display labels. A visible field gives one
        /// label and a subgroup gives the labels of its visible fields in order. Any other item
        /// kind gives an empty list, so createEnclosingTile can flatten the results with Collect
        /// without special cases.
        /// </summary>
        private static FSharpList<string> memberLabels(FastTabItem item)
        {
            if (item is FastTabItem.Field f)
            {
                // A field is hidden only when Visible is explicitly Some(false) or Visibility is
                // Additional. A None Visible counts as visible.
                if (object.Equals(f.Item.Visible, FSharpOption<bool>.Some(false)) || f.Item.Visibility.Equals(FieldVisibility.Additional)) return FSharpList<string>.Empty;
                return FSharpList<string>.Cons(fieldCaption(f.Item), FSharpList<string>.Empty);
            }
            else if (item is FastTabItem.SubGroup sg)
            {
                // Applies the same hiding rule to each subgroup field before mapping to captions.
                // Filter and Map keep the original field order.
                FSharpList<LayoutField> filtered = ListModule.Filter(FuncConvert.FromFunc<LayoutField, bool>(fld => !object.Equals(fld.Visible, FSharpOption<bool>.Some(false)) && !fld.Visibility.Equals(FieldVisibility.Additional)), sg.fields);
                return ListModule.Map(FuncConvert.FromFunc<LayoutField, string>(fld => fieldCaption(fld)), filtered);
            }
            return FSharpList<string>.Empty;
        }

        /// <summary>
        /// The integer pixel sizes become the canvas Width and Height as doubles.
        /// </summary>
        public static Canvas createCanvas(int widthPx, int heightPx)
        {
            Canvas canvas = new Canvas();
            canvas.Background = System.Windows.Media.Brushes.White;
            canvas.Width = (double)widthPx;
            canvas.Height = (double)heightPx;
            return canvas;
        }

        /// <summary>
        /// Rounded header tile with the page name in bold, an italic page id suffix and the source
        /// table line underneath.
        /// </summary>
        public static Border createHeaderTile(FSharpOption<string> pageName, FSharpOption<string> sourceTableName, PageId pageId)
        {
            Border border = new Border();
            border.Background = System.Windows.Media.Brushes.White;
            border.BorderBrush = System.Windows.Media.Brushes.DarkSlateBlue;
            border.BorderThickness = new Thickness(2.0);
            border.Padding = new Thickness(12.0);
            border.CornerRadius = new CornerRadius(12.0);

            StackPanel sp = new StackPanel();

            // Page name
            TextBlock nameText = new TextBlock();
            // With no page name the title falls back to Page_{pageId}. Text must be set before the
            // italic inline is added, because setting TextBlock.Text replaces its inlines and
            // would drop a suffix added earlier.
            nameText.Text = pageName == null ? $"Page_{pageId}" : pageName.Value;
            nameText.FontSize = 16.0;
            nameText.FontWeight = FontWeights.Bold;
            nameText.Foreground = System.Windows.Media.Brushes.Black;
            nameText.Inlines.Add(new System.Windows.Documents.Italic(new System.Windows.Documents.Run($"  (Page {pageId})")));
            sp.Children.Add(nameText);

            // Source table name
            TextBlock tableText = new TextBlock();
            // A None table name gives "Source Table Unknown" in place of the "Source Table:"
            // prefix.
            tableText.Text = sourceTableName == null ? $"Source Table Unknown" : $"Source Table: {sourceTableName.Value}";
            tableText.FontSize = 12.0;
            tableText.FontWeight = FontWeights.Bold;
            tableText.Foreground = System.Windows.Media.Brushes.SlateBlue;
            sp.Children.Add(tableText);

            border.Child = sp;
            return border;
        }

        /// <summary>
        /// Fixed-width (220) tile that lists every fast tab in list order, one bold shaded line
        /// each. Every line has an italic table name, or "(Table Unknown)" when no name resolves.
        /// </summary>
        public static Border createFastTabContainerTile(FSharpList<FastTabLayout> fastTabs, FSharpMap<FastTabId, TableId> fastTabTableIds, FSharpMap<TableId, string> tableNames, FSharpOption<string> sourceTableName)
        {
            Border border = new Border();
            border.Background = System.Windows.Media.Brushes.White;
            border.BorderBrush = System.Windows.Media.Brushes.DarkSlateBlue;
            border.BorderThickness = new Thickness(1.0);
            border.Padding = new Thickness(8.0);
            border.Width = 220.0;

            StackPanel sp = new StackPanel();
            // Walks the immutable F# list by Head and Tail. An empty list leaves the panel without
            // children.
            FSharpList<FastTabLayout> tmp = fastTabs;
            while (!tmp.IsEmpty)
            {
                FastTabLayout ft = tmp.Head;
                TextBlock ftTxt = new TextBlock();
                string name;
            
                // The tab name comes from the first header attribute when it is not blank.
                // Otherwise it comes from the fifth attribute (index 4), but only when the list
                // has at least five entries and that entry is not blank. For example, attributes
                // ["", "a", "b", "c", "Sales"] give "Sales", while a three-entry list with a blank
                // head falls through to FastTab(Id:…).
                if (!ft.Header.Attributes.IsEmpty && !String.IsNullOrWhiteSpace(ft.Header.Attributes.Head.Value))
                {
                    name = ft.Header.Attributes.Head.Value;
                }
                else if (!ft.Header.Attributes.IsEmpty && !ft.Header.Attributes.Tail.IsEmpty && !ft.Header.Attributes.Tail.Tail.IsEmpty
                      && !ft.Header.Attributes.Tail.Tail.Tail.IsEmpty && !ft.Header.Attributes.Tail.Tail.Tail.Tail.IsEmpty
                      && !String.IsNullOrWhiteSpace(ft.Header.Attributes.Tail.Tail.Tail.Tail.Head.Value))
                {
                    name = ft.Header.Attributes.Tail.Tail.Tail.Tail.Head.Value;
                }
                else
                {
                    name = $"FastTab(Id:{ft.FastTabId})";
                }
            
                ftTxt.Text = name;
                ftTxt.FontSize = 13.0;
                ftTxt.FontWeight = FontWeights.Bold;
                ftTxt.Foreground = System.Windows.Media.Brushes.Navy;
                ftTxt.Background = System.Windows.Media.Brushes.LightSlateGray;
                ftTxt.Padding = new Thickness(4.0);
                ftTxt.Margin = new Thickness(0.0, 0.0, 0.0, 2.0);

                // The table is resolved in three steps: first the fastTabTableIds map by tab id,
                // then the tab's own SourceTable, then the page's source table name. A step that
                // finds an id does not fall back further. So an id found in the map but absent
                // from tableNames yields None and shows "(Table Unknown)".
                FSharpOption<TableId> foundTableIdOpt = fastTabTableIds.TryFind(ft.FastTabId);
                FSharpOption<string> resolvedTableName;
                if (foundTableIdOpt != null)
                {
                    resolvedTableName = tableNames.TryFind(foundTableIdOpt.Value);
                }
                else if (ft.SourceTable != null)
                {
                    resolvedTableName = tableNames.TryFind(ft.SourceTable.Value);
                }
                else
                {
                    resolvedTableName = sourceTableName;
                }

                // Blank or whitespace names count as unknown, just like a missing one.
                if (resolvedTableName != null && !String.IsNullOrWhiteSpace(resolvedTableName.Value))
                {
                    ftTxt.Inlines.Add(new System.Windows.Documents.Italic(new System.Windows.Documents.Run($"  ({resolvedTableName.Value})")));
                }
                else
                {
                    ftTxt.Inlines.Add(new System.Windows.Documents.Italic(new System.Windows.Documents.Run($"  (Table Unknown)")));
                }

                sp.Children.Add(ftTxt);
                tmp = tmp.Tail;
            }

            border.Child = sp;
            return border;
        }

        /// <summary>
        /// Rounded tile holding only the table name in bold slate blue. The name is shown exactly
        /// as passed.
        /// </summary>
        public static Border createTableReferenceTile(string tableName)
        {
            Border border = new Border();
            border.Background = System.Windows.Media.Brushes.White;
            border.BorderBrush = System.Windows.Media.Brushes.DarkSlateBlue;
            border.BorderThickness = new Thickness(2.0);
            border.Padding = new Thickness(12.0);
            border.CornerRadius = new CornerRadius(12.0);

            TextBlock tbl = new TextBlock();
            tbl.Text = tableName;
            tbl.FontWeight = FontWeights.Bold;
            tbl.FontSize = 14.0;
            tbl.Foreground = System.Windows.Media.Brushes.SlateBlue;
            border.Child = tbl;
            return border;
        }

        /// <summary>
        /// Rounded tile with an arrow line and the page id on a second line, centred by the
        /// embedded newline and TextAlignment.
        /// </summary>
        public static Border createPageReferenceTile(PageId refPage)
        {
            Border border = new Border();
            border.Background = System.Windows.Media.Brushes.White;
            border.BorderBrush = System.Windows.Media.Brushes.DarkSlateBlue;
            border.BorderThickness = new Thickness(2.0);
            border.Padding = new Thickness(12.0);
            border.CornerRadius = new CornerRadius(12.0);

            TextBlock tb = new TextBlock();
            tb.Text = $"→ Referenced Page\n(Page {refPage})";
            tb.FontSize = 13.0;
            tb.FontWeight = FontWeights.Bold;
            tb.TextAlignment = TextAlignment.Center;
            tb.Foreground = System.Windows.Media.Brushes.Black;

            border.Child = tb;
            return border;
        }

        /// <summary>
        /// Tile with a bold header above body text that wraps. The body has a 4px top margin
        /// separating it from the header.
        /// </summary>
        public static Border createCommentTile(string header, string comments)
        {
            Border border = new Border();
            border.Background = System.Windows.Media.Brushes.White;
            border.BorderBrush = System.Windows.Media.Brushes.DarkSlateBlue;
            border.BorderThickness = new Thickness(1.0);
            border.Padding = new Thickness(8.0);
            border.CornerRadius = new CornerRadius(8.0);

            StackPanel sp = new StackPanel();

            TextBlock hdr = new TextBlock();
            hdr.Text = header;
            hdr.FontSize = 12.0;
            hdr.FontWeight = FontWeights.Bold;
            hdr.Foreground = System.Windows.Media.Brushes.DarkSlateGray;
            sp.Children.Add(hdr);

            TextBlock cmt = new TextBlock();
            cmt.Text = comments;
            cmt.FontSize = 13.0;
            cmt.Foreground = System.Windows.Media.Brushes.Black;
            cmt.TextWrapping = TextWrapping.Wrap;
            cmt.Margin = new Thickness(0.0, 4.0, 0.0, 0.0);
            sp.Children.Add(cmt);

            border.Child = sp;
            return border;
        }

        /// <summary>
        /// Clickable tile styled as a link. A left button press anywhere on the border calls nav
        /// with the (src, name) pair captured when the tile was built.
        /// </summary>
        public static Border createHyperlinkTile(string name, int src, FSharpFunc<System.Tuple<int, string>, Unit> nav)
        {
            Border border = new Border();
            border.Background = System.Windows.Media.Brushes.LightCyan;
            border.BorderBrush = System.Windows.Media.Brushes.DarkBlue;
            border.BorderThickness = new Thickness(1.0);
            border.Padding = new Thickness(8.0);
            border.CornerRadius = new CornerRadius(8.0);
            border.Cursor = Cursors.Hand;

            TextBlock tb = new TextBlock();
            tb.Text = name;
            tb.Foreground = System.Windows.Media.Brushes.Blue;
            tb.TextDecorations = TextDecorations.Underline;
            border.Child = tb;

            border.MouseLeftButtonDown += new MouseButtonEventHandler((sender, e) =>
            {
                nav.Invoke(new System.Tuple<int, string>(src, name));
            });

            return border;
        }

        /// <summary>
        /// Small folder-icon button that opens a layout in a new tab through openPage.
        /// </summary>
        public static Button createOpenButton(FSharpOption<string> primaryName, FSharpOption<PageLayout> fullLayout, FSharpFunc<System.Tuple<string, PageLayout>, Unit> openPage)
        {
            Button button = new Button();
            button.Width = 28.0;
            button.Height = 28.0;
            button.Content = "📂";
            button.FontSize = 14.0;
            button.ToolTip = "Open in new tab";
            button.VerticalAlignment = VerticalAlignment.Center;

            // The button works only when both options are Some. Their values are read once here so
            // the click handler captures plain values. If either is None, the button is disabled
            // and no handler is attached.
            if (primaryName != null && fullLayout != null)
            {
                string pName = primaryName.Value;
                PageLayout pLayout = fullLayout.Value;
                button.Click += (s, e) =>
                {
                    openPage.Invoke(new System.Tuple<string, PageLayout>(pName, pLayout));
                };
            }
            else
            {
                button.IsEnabled = false;
            }
            return button;
        }

        /// <summary>
        /// Plain field tile with a bold name line and, when the caption text is not empty, a
        /// smaller gray line.
        /// </summary>
        public static Border createFieldTile(LayoutField f, int src, FSharpFunc<System.Tuple<int, string>, Unit> nav)
        {
            Border border = new Border();
            border.Background = System.Windows.Media.Brushes.White;
            border.BorderBrush = System.Windows.Media.Brushes.DarkSlateBlue;
            border.BorderThickness = new Thickness(1.0, 1.0, 1.0, 1.0);
            border.Padding = new Thickness(8.0);

            StackPanel sp = new StackPanel();
            string caption = fieldCaption(f);

            TextBlock nameBlock = new TextBlock();
            // Falls back to the generic word "Field" when the field has no name.
            nameBlock.Text = f.FieldName != null ? $"📄 {f.FieldName.Value}" : "📄 Field";
            nameBlock.FontWeight = FontWeights.Bold;
            nameBlock.Foreground = System.Windows.Media.Brushes.Black;
            sp.Children.Add(nameBlock);

            // The gray line wraps the whole fieldCaption result, which can already include the
            // name and a comment part. It is skipped only for the empty-string case described at
            // fieldCaption.
            if (caption.Length > 0)
            {
                TextBlock capBlock = new TextBlock();
                capBlock.Text = $"/* {caption} */";
                capBlock.FontSize = 10.0;
                capBlock.Foreground = System.Windows.Media.Brushes.Gray;
                sp.Children.Add(capBlock);
            }

            border.Child = sp;
            return border;
        }

        /// <summary>
        /// Single-line block with the bold name run followed by the italic caption run, all in one
        /// TextBlock. Height is fixed at 26.
        /// </summary>
        public static Tuple<Border, System.Windows.Point> createHeaderBlock(LayoutField f, double x, double y, int src, FSharpFunc<System.Tuple<int, string>, Unit> nav)
        {
            Border border = new Border();
            border.Background = System.Windows.Media.Brushes.White;
            border.BorderBrush = System.Windows.Media.Brushes.DarkSlateBlue;
            border.BorderThickness = new Thickness(1.0, 1.0, 1.0, 1.0);
            border.Padding = new Thickness(6.0);

            StackPanel sp = new StackPanel();
            System.Windows.Documents.Run nameRun = new System.Windows.Documents.Run(f.FieldName != null ? f.FieldName.Value : "Field");
            nameRun.FontWeight = FontWeights.Bold;
            nameRun.Foreground = System.Windows.Media.Brushes.Black;
            System.Windows.Documents.Italic capRun = new System.Windows.Documents.Italic(new System.Windows.Documents.Run($"  /* {fieldCaption(f)} */"));

            TextBlock tb = new TextBlock();
            tb.Inlines.Add(nameRun);
            tb.Inlines.Add(capRun);
            sp.Children.Add(tb);

            border.Child = sp;
            // Width grows by 6.5 per caption character, with a floor of 100. A 20-character
            // caption gives 130, while a 10-character one gives 65 and is raised to 100. Longer
            // names are not counted, only the caption length.
            border.Width = Math.Max(100.0, (double)fieldCaption(f).Length * 6.5);
            border.Height = 26.0;

            // The returned position is 20 below the requested y, while x is unchanged.
            return Tuple.Create(border, new System.Windows.Point(x, y + 20.0));
        }

        /// <summary>
        /// Pink group tile. Its top row holds the name, an Expander toggle and an open button, and
        /// below it the first five member labels are listed. Any remaining labels sit in a
        /// collapsed panel that a Show More button toggles.
        /// </summary>
        public static Tuple<Border, System.Windows.Point> createEnclosingTile(
            string name,
            bool isCollapsed,
            FSharpList<FastTabItem> fields,
            double x,
            double y,
            int src,
            FSharpFunc<System.Tuple<int, string>, Unit> nav)
        {
            Border border = new Border();
            border.Background = System.Windows.Media.Brushes.Pink;
            border.BorderBrush = System.Windows.Media.Brushes.Black;
            border.BorderThickness = new Thickness(1.0);
            border.Padding = new Thickness(8.0);

            StackPanel sp = new StackPanel();

            // Top row panel: Name, Expander toggle, and Open Button
            Grid topPanel = new Grid();
            topPanel.Margin = new Thickness(0.0, 0.0, 0.0, 4.0);

            // Group Name and Expander at the start (left side)
            StackPanel leftStackPanel = new StackPanel();
            leftStackPanel.Orientation = Orientation.Horizontal;
            leftStackPanel.VerticalAlignment = VerticalAlignment.Center;

            TextBlock nameBlock = new TextBlock();
            nameBlock.Text = name;
            nameBlock.FontSize = 10.0;
            nameBlock.Foreground = System.Windows.Media.Brushes.Black;
            nameBlock.VerticalAlignment = VerticalAlignment.Center;
            leftStackPanel.Children.Add(nameBlock);

            // Expander toggle next to the name
            Expander exp = new Expander();
            exp.VerticalAlignment = VerticalAlignment.Center;
            leftStackPanel.Children.Add(exp);

            topPanel.Children.Add(leftStackPanel);

            // Open target box popout on the far right side
            Button openBtn = new Button();
            openBtn.Width = 24.0;
            openBtn.Height = 24.0;
            openBtn.Content = "📂";
            openBtn.FontSize = 12.0;
            openBtn.ToolTip = "Open reference in new tab";
            openBtn.Style = null;
            openBtn.HorizontalAlignment = HorizontalAlignment.Right;
            topPanel.Children.Add(openBtn);

            sp.Children.Add(topPanel);

            // Collate the member labels
            FSharpList<string> allFields = ListModule.Collect(FuncConvert.FromFunc<FastTabItem, FSharpList<string>>(memberLabels), fields);
            FSharpList<string> initial5 = ListModule.Truncate(5, allFields);
            // May be zero or negative when there are five or fewer labels. For example, 8 labels
            // leave 3 extras, while 3 labels give -2 and no extra panel.
            int extraFields = ListModule.Length(allFields) - 5;

            // Panel 1: Top-5 members, width set to use the whole page width
            TextBlock summaryTb = new TextBlock();
            summaryTb.Text = string.Join("\n", initial5);
            summaryTb.FontSize = 13.0;
            summaryTb.Foreground = System.Windows.Media.Brushes.Purple;
            summaryTb.TextWrapping = TextWrapping.Wrap;
            summaryTb.LineHeight = 18.0;
            // Width is fixed rather than stretched, so wrapping happens at 780 no matter how wide
            // the tile is.
            summaryTb.Width = 780.0; // Whole page width minus tile margins
            sp.Children.Add(summaryTb);

            // Panel 2: Collapsed inner hidden text box, positioned directly under Panel 1 if residual members permit
            if (extraFields > 0)
            {
                // Holds every element the Show More button toggles together. Here it contains only
                // the extra labels block.
                List<UIElement> additionalElements = new List<UIElement>();
                TextBlock extraTb = new TextBlock();
                // Skip(5) takes exactly the labels Truncate(5) left out. With 8 labels these are
                // the 6th to 8th.
                FSharpList<string> allExtra = ListModule.Skip(5, allFields);
                extraTb.Text = string.Join("\n", allExtra);
                extraTb.FontSize = 13.0;
                extraTb.Foreground = System.Windows.Media.Brushes.Purple;
                extraTb.TextWrapping = TextWrapping.Wrap;
                extraTb.LineHeight = 18.0;
                extraTb.Margin = new Thickness(0.0, 2.0, 0.0, 4.0);
                extraTb.Width = 780.0; // Whole page width minus tile margins
                extraTb.Visibility = Visibility.Collapsed;
                sp.Children.Add(extraTb);
                additionalElements.Add(extraTb);

                // Panel 3: Visible static "Show More" target below the preview
                Button btn = new Button();
                btn.Content = "Show More ▾";
                btn.FontSize = 11.0;
                btn.FontWeight = FontWeights.Bold;
                btn.Background = System.Windows.Media.Brushes.LightCyan;
                btn.BorderBrush = System.Windows.Media.Brushes.DarkBlue;
                btn.BorderThickness = new Thickness(1.0);
                btn.Padding = new Thickness(8.0, 2.0, 8.0, 2.0);
                btn.HorizontalAlignment = HorizontalAlignment.Left;
                btn.Cursor = Cursors.Hand;

                // The direction is read from the first toggled element: collapsed means expand.
                // All elements are then set to match and the caption flips. The list is never
                // empty inside this branch, so index 0 is valid.
                btn.Click += (s, e) =>
                {
                    bool isExpanding = additionalElements[0].Visibility == Visibility.Collapsed;
                    foreach (UIElement el in additionalElements)
                    {
                        el.Visibility = isExpanding ? Visibility.Visible : Visibility.Collapsed;
                    }
                    btn.Content = isExpanding ? "Show Less ▴" : "Show More ▾";
                };
                sp.Children.Add(btn);
            }

            // Expanding hides the member summary, collapsing shows it again
            exp.Collapsed += (s, e) => summaryTb.Visibility = Visibility.Visible;
            exp.Expanded += (s, e) => summaryTb.Visibility = Visibility.Collapsed;

            // Sends the same (src, name) pair shape as the hyperlink tile through nav.
            openBtn.Click += (s, e) => nav.Invoke(new System.Tuple<int, string>(src, name));

            border.Child = sp;
            // Unlike createHeaderBlock, the returned position is exactly (x, y).
            return Tuple.Create(border, new System.Windows.Point(x, y));
        }

        /// <summary>
        /// Tab tile styled by the group's FastTabType string, using case-sensitive equality.
        /// "Editable" and "FactBox" both get a 2px border and a bold black 16pt title. Any other
        /// value gets a 1px border and a normal dark gray 14pt title. The type is shown in
        /// parentheses underneath.
        /// </summary>
        public static Border createTabTile(FastTabGroup group, PageLayout layout)
        {
            Border border = new Border();
            border.Background = System.Windows.Media.Brushes.White;
            border.BorderBrush = System.Windows.Media.Brushes.DarkSlateBlue;

            bool isEditable = group.FastTabType == "Editable";
            bool isFactBox = group.FastTabType == "FactBox";

            border.BorderThickness = isEditable
                ? new Thickness(2.0)
                : (isFactBox ? new Thickness(2.0) : new Thickness(1.0));

            border.Padding = new Thickness(8.0);

            StackPanel sp = new StackPanel();

            TextBlock ftTitle = new TextBlock();
            ftTitle.Text = group.Name;
            ftTitle.FontWeight = isEditable
                ? FontWeights.Bold
                : (isFactBox ? FontWeights.Bold : FontWeights.Normal);

            ftTitle.FontSize = isEditable ? 16.0 : (isFactBox ? 16.0 : 14.0);

            ftTitle.Foreground = isEditable
                ? System.Windows.Media.Brushes.Black
                : (isFactBox ? System.Windows.Media.Brushes.Black : System.Windows.Media.Brushes.DarkGray);

            sp.Children.Add(ftTitle);

            TextBlock tabTypeLbl = new TextBlock();
            tabTypeLbl.Text = $" ({group.FastTabType})";
            tabTypeLbl.FontSize = 10.0;
            tabTypeLbl.Foreground = System.Windows.Media.Brushes.Gray;
            sp.Children.Add(tabTypeLbl);

            // Render field members inside the FastTab
            if (layout != null)
            {
                PageLayout pl = layout;
                // Local helper that walks the top-level item list. Only field items produce rows,
                // so subgroups and other kinds are skipped without recursion.
                void renderItems(FSharpList<FastTabItem> items)
                {
                    FSharpList<FastTabItem> tmp = items;
                    while (!tmp.IsEmpty)
                    {
                        FastTabItem item = tmp.Head;
                        if (item.IsField)
                        {
                            FastTabItem.Field fld = (FastTabItem.Field)item;
                            // Handling boolean checks according to Visible and Visibility enum boundaries
                            bool isVisible = true;
                            // Same hiding rule as memberLabels: explicit Some(false) or Additional
                            // visibility hides the field.
                            if (object.Equals(fld.Item.Visible, FSharpOption<bool>.Some(false))) isVisible = false;
                            if (fld.Item.Visibility.Equals(FieldVisibility.Additional)) isVisible = false;

                            if (isVisible)
                            {
                                StackPanel fieldSp = new StackPanel();
                                fieldSp.Margin = new Thickness(0.0, 2.0, 0.0, 2.0);

                                TextBlock nameTb = new TextBlock();
                                // Named fields get a leading space, while the "Field" fallback has
                                // none.
                                nameTb.Text = fld.Item.FieldName != null ? $" {fld.Item.FieldName.Value}" : "Field";
                                nameTb.FontSize = 15.0;
                                nameTb.FontWeight = FontWeights.Bold;
                                nameTb.Foreground = System.Windows.Media.Brushes.Black;
                                fieldSp.Children.Add(nameTb);

                                FSharpOption<string> capOpt = fld.Item.NameAndCaption;
                                // Uses the raw NameAndCaption rather than fieldCaption. The purple
                                // caption line is added only when that option is Some and not
                                // empty.
                                if (capOpt != null && capOpt.Value.Length > 0)
                                {
                                    TextBlock capTb = new TextBlock();
                                    capTb.Text = $" /* {capOpt.Value} */";
                                    capTb.FontSize = 13.0;
                                    capTb.Foreground = System.Windows.Media.Brushes.Purple;
                                    fieldSp.Children.Add(capTb);
                                }
                                sp.Children.Add(fieldSp);
                            }
                        }
                        tmp = tmp.Tail;
                    }
                }
                renderItems(pl.Members);
            }

            border.Child = sp;
            return border;
        }
    }
}
