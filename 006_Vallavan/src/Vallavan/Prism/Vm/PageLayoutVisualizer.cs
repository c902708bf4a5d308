/*
 * Builds WPF elements for a page layout preview from workspace query data. A caption column width
 * is estimated once from the longest field string across a list of FastTab items, and that width
 * is then passed into each call that turns one layout field into a three-column grid row of
 * markers, caption and value. Each row call also appends to two caller-owned lists: the finished
 * row goes into fieldRows with its name, caption and source index, and any data-type strip it
 * creates goes into dtElements. Navigation and usage lookup are optional callbacks; when either is
 * None, the caption or value box gets no click or context-menu behavior for it.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media;
using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Control;
using Microsoft.FSharp.Core;
using Microsoft.FSharp.Core.CompilerServices;
using Vallavan.Syntax;
using WS = Vallavan.Services.WorkspaceQuery;

namespace Vallavan.Prism.Vm
{
    [CompilationMapping(SourceConstructFlags.Module)]
    public static partial class PageLayoutVisualizer
    {
        /// <summary>
        /// Maps the sizing case to a short text tag by its union tag number: 1 gives "fit-limited",
        /// 2 gives "fill", and every other tag falls through to "fit".
        /// </summary>
        internal static string sizingTag(WS.SectionSizing s)
        {
            switch (s.Tag)
            {
                case 1:
                    return "fit-limited";
                case 2:
                    return "fill";
                default:
                    return "fit";
            }
        }

        /// <summary>
        /// Flattens the Fields strings of every item into one list and sizes the caption column
        /// from the longest one. An empty list counts as length 10, which gives 75 and is then
        /// raised to the 80 floor. A longest string of 20 characters gives 150; one of 40
        /// characters gives 300, which is capped at 220.
        /// </summary>
        internal static double estimateLabelWidth(FSharpList<WS.FastTabItem> items)
        {
            var allLabels = ListModule.Collect<WS.FastTabItem, string>(
                FuncConvert.FromFunc<WS.FastTabItem, FSharpList<string>>(item => item.Fields), items);
            var maxCaptionLen = 0;
            FSharpList<int> lens;
            // An empty F# list has a null TailOrNull, so this test is an emptiness check;
            // ListModule.Max would throw on an empty list, and the check at the next step avoids
            // that.
            lens = allLabels.TailOrNull == null
                ? Microsoft.FSharp.Collections.ListModule.Empty<int>()
                : ListModule.Map<string, int>(FuncConvert.FromFunc<string, int>(s => s.Length), allLabels);
            maxCaptionLen = (lens.TailOrNull == null ? 10 : ListModule.Max<int>(lens));
            // Rough estimate: ~7.5px per character, with bounds
            var estimated = Math.Min(Math.Max(80.0, maxCaptionLen * 7.5), 220.0);
            return estimated;
        }

        /// <summary>
        /// Builds one field row and returns it, and also appends that row to fieldRows and any
        /// data-type strip to dtElements, so the caller must supply both lists. Column 0 is a fixed
        /// 12px marker column, column 1 uses labelWidth so captions line up across rows, and column
        /// 2 takes the rest of the width. Compact mode only narrows the row margin and the value
        /// font size.
        /// </summary>
        internal static UIElement mkFieldRow(
            FSharpOption<FSharpFunc<Tuple<int, string>, Unit>> onNavigate,
            FSharpOption<FSharpFunc<string, FSharpList<Tuple<string, string>>>> onFindFieldUsages,
            List<ValueTuple<string, string, FSharpOption<int>, UIElement>> fieldRows,
            List<UIElement> dtElements,
            double labelWidth,
            bool compact,
            WS.LayoutField f)
        {
            // Collects tooltip lines for the caption; if nothing is added, the caption gets no
            // tooltip at all.
            var tooltipParts = new ListCollector<string>();

            // === 3-COLUMN GRID ROW ===
            var rowMargin = compact ? new Thickness(0, 1, 0, 1) : new Thickness(0, 2, 0, 2);
            var grid = new Grid { Margin = rowMargin };
            grid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(12) });
            grid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(labelWidth) });
            grid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) });

            // --- Column 0: Metadata (Markers) ---
            if (f.ShowMandatory || f.IsFromExtension || !ListModule.IsEmpty(f.ExtensionMoveItems))
            {
                var metaPanel = new StackPanel { Orientation = Orientation.Vertical, VerticalAlignment = VerticalAlignment.Center };
                if (f.ShowMandatory)
                {
                    metaPanel.Children.Add(new TextBlock
                    {
                        Text = "*",
                        FontSize = (f.IsFromExtension || !ListModule.IsEmpty(f.ExtensionMoveItems)) ? 8 : 12,
                        Foreground = Brushes.Red
                    });
                }
                if (f.IsFromExtension || !ListModule.IsEmpty(f.ExtensionMoveItems))
                {
                    // The same extension condition as above decides this call; the panel is passed
                    // in so the marker can sit with the asterisk in column 0.
                    addExtensionMarker(onNavigate, f, metaPanel, null);
                }
                Grid.SetColumn(metaPanel, 0);
                grid.Children.Add(metaPanel);
            }

            // --- Column 1: Caption Label ---
            var captionLabel = new TextBlock
            {
                Text = fieldCaption(f),
                FontSize = 12,
                VerticalAlignment = VerticalAlignment.Center,
                TextTrimming = TextTrimming.CharacterEllipsis,
                Margin = new Thickness(0, 0, 12, 0)
            };
            // The caption color follows the visibility tag: 0 and 2 get the secondary and tertiary
            // text brushes, and any other tag gets the accent brush in semibold.
            // SetResourceReference keeps the brush linked to the resource, so a theme change
            // recolors the caption.
            switch (f.Visibility.Tag)
            {
                case 0: // muted color
                    captionLabel.SetResourceReference(TextBlock.ForegroundProperty, "TextFillColorSecondaryBrush");
                    break;
                case 2: // faint
                    captionLabel.SetResourceReference(TextBlock.ForegroundProperty, "TextFillColorTertiaryBrush");
                    break;
                default:
                    captionLabel.SetResourceReference(TextBlock.ForegroundProperty, "AccentTextFillColorPrimaryBrush");
                    captionLabel.FontWeight = FontWeights.SemiBold;
                    break;
            }

            // Caption is an option; the raw name goes into the tooltip only when a caption exists
            // and differs from it, since otherwise the label already shows the name.
            if (f.Caption != null && f.Caption.Value != f.Name)
            {
                tooltipParts.Add($"Name: {f.Name}");
            }
            var tooltipLines = tooltipParts.Close();
            if (tooltipLines.TailOrNull != null)
            {
                captionLabel.ToolTip = StringModule.Concat("\n", tooltipLines);
            }

            // Clicking works only when a navigation callback is given and the field has a source
            // row index; the callback receives that index paired with the field name.
            if (onNavigate != null && f.Source != null)
            {
                var nav = onNavigate.Value;
                var rowIndex = f.Source.Value;
                captionLabel.Cursor = System.Windows.Input.Cursors.Hand;
                captionLabel.MouseEnter += (sender, e) =>
                    captionLabel.Cursor = System.Windows.Input.Cursors.Hand;
                captionLabel.MouseLeave += (sender, e) =>
                    captionLabel.Cursor = System.Windows.Input.Cursors.Hand;
                captionLabel.MouseLeftButtonDown += (sender, e) =>
                    nav.Invoke(new Tuple<int, string>(rowIndex, f.Name));
            }

            Grid.SetColumn(captionLabel, 1);

            // --- Column 2: Value + sub-rows + optional DataType strip ---
            var cellFontSize = compact ? 11.0 : 12.0;
            var cellGrid = new Grid();
            cellGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            cellGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            cellGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(14) });
            cellGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) });

            // Badges: FlowField ∑ icon and OnValidate ⚡
            var badgePanel = new StackPanel
            {
                Orientation = Orientation.Horizontal,
                VerticalAlignment = VerticalAlignment.Center,
                Margin = new Thickness(0, 0, 2, 0)
            };

            // FieldClass is cast to int: 1 adds a FlowField icon and 2 a FlowFilter icon, and any
            // other value adds no badge. FindResource throws if the named style is missing from
            // application resources.
            if (f.FieldClass != null)
            {
                switch ((int)f.FieldClass.Value)
                {
                    case 1: // FlowField
                        var ffi = new TextBlock
                        {
                            ToolTip = (f.CalcFormula != null)
                                ? $"FlowField · {f.CalcFormula.Value}"
                                : "FlowField — computed via CalcFormula",
                        };
                        ffi.Style = (Style)System.Windows.Application.Current.FindResource("MiscFlowFieldIconTextBlockStyle");
                        // With a formula present, clicking the icon opens a new ToolTip at the
                        // icon showing the formula; StaysOpen false lets it close once the user
                        // clicks elsewhere.
                        if (f.CalcFormula != null)
                        {
                            var ffFormula = f.CalcFormula.Value;
                            ffi.Cursor = System.Windows.Input.Cursors.Hand;
                            ffi.MouseLeftButtonDown += (sender, e) =>
                            {
                                var formulaTip = new ToolTip
                                {
                                    Content = ffFormula,
                                    PlacementTarget = ffi,
                                    StaysOpen = false
                                };
                                formulaTip.IsOpen = true;
                            };
                        }
                        badgePanel.Children.Add(ffi);
                        break;
                    case 2: // FlowFilter
                        var fftb = new TextBlock
                        {
                            ToolTip = "FlowFilter — used in FlowField calculations",
                        };
                        fftb.Style = (Style)System.Windows.Application.Current.FindResource("MiscFlowFilterIconTextBlockStyle");
                        badgePanel.Children.Add(fftb);
                        break;
                }
            }

            // The validate badge is added after any FlowField or FlowFilter icon, so both can
            // appear side by side in the 14px badge column.
            if (f.HasValidate)
            {
                var vl = new TextBlock { Text = "⚡", FontSize = 10, ToolTip = "Has OnValidate trigger" };
                vl.SetResourceReference(TextBlock.ForegroundProperty, "AccentTextFillColorPrimaryBrush");
                badgePanel.Children.Add(vl);
            }

            Grid.SetRow(badgePanel, 0);
            Grid.SetColumn(badgePanel, 0);
            cellGrid.Children.Add(badgePanel);

            // The value is a read-only TextBox rather than a TextBlock, so the text can be
            // selected, and IsTabStop false keeps it out of keyboard tab order. Only the bottom
            // border is drawn, giving an underline look.
            var valueBox = new TextBox
            {
                Text = fieldValue(f),
                FontSize = cellFontSize,
                IsReadOnly = true,
                IsTabStop = false,
                BorderThickness = new Thickness(0, 0, 0, 1),
                Padding = new Thickness(2, 0, 2, 0),
                VerticalAlignment = VerticalAlignment.Center,
                VerticalContentAlignment = VerticalAlignment.Center
            };
            // The usage lookup runs only when the menu item is clicked, not when the row is built,
            // and it is keyed by the field name.
            if (onFindFieldUsages != null)
            {
                var onFindFieldUsagesVal = onFindFieldUsages.Value;
                var cm = new ContextMenu();
                var mi = new MenuItem { Header = "Where else is this field shown?" };
                mi.Click += (sender, e) =>
                {
                    // Each usage is a pair of page id and a score string; an empty result shows a
                    // single gray "no other occurrences" line instead of rows.
                    var usages = ListModule.OfSeq(onFindFieldUsagesVal.Invoke(f.Name));
                    var found  = Microsoft.FSharp.Collections.ListModule.Length(usages);

                    var list = new StackPanel();
                    if (found == 0)
                    {
                        list.Children.Add(new TextBlock
                        {
                            Text = $"No other occurrences of '{f.Name}' found.",
                            Foreground = Brushes.Gray,
                            Margin = new Thickness(0, 8, 0, 8)
                        });
                    }
                    else
                    {
                        foreach (var usage in usages)
                        {
                            var pageId = usage.Item1;
                            var score  = usage.Item2;

                            var usageRow = new Grid { Margin = new Thickness(0, 4, 0, 4) };
                            usageRow.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) });
                            usageRow.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });

                            var pageName = new TextBlock
                            {
                                Text = $"Page {pageId}",
                                Foreground = Brushes.DodgerBlue,
                                VerticalAlignment = VerticalAlignment.Center
                            };

                            var scoreText = new TextBlock
                            {
                                Text = score,
                                Foreground = Brushes.Gray,
                                FontSize = 10,
                                Margin = new Thickness(8, 0, 0, 0),
                                VerticalAlignment = VerticalAlignment.Center
                            };

                            Grid.SetColumn(pageName, 0);
                            Grid.SetColumn(scoreText, 1);
                            usageRow.Children.Add(pageName);
                            usageRow.Children.Add(scoreText);
                            list.Children.Add(usageRow);
                        }
                    }

                    // MaxHeight is 90% of the main window's current height but never below 200;
                    // for a main window 800px high that is 720. Width stays at 320 while height
                    // follows the list up to that limit, after which the ScrollViewer scrolls.
                    var window = new Window
                    {
                        Title = $"Usages of '{f.Name}'",
                        Width = 320, SizeToContent = SizeToContent.Height,
                        WindowStartupLocation = WindowStartupLocation.CenterOwner,
                        Content = new ScrollViewer
                        {
                            Content = list,
                            VerticalScrollBarVisibility = ScrollBarVisibility.Auto,
                            Padding = new Thickness(16)
                        },
                        MaxHeight = Math.Max(200, 0.9 * Application.Current.MainWindow.ActualHeight)
                    };
                    // Setting Owner is what lets CenterOwner place the dialog over the main
                    // window; ShowDialog then blocks until the user closes it.
                    window.Owner = Application.Current.MainWindow;
                    window.ShowDialog();
                };
                cm.Items.Add(mi);
                valueBox.ContextMenu = cm;
            }
            valueBox.SetResourceReference(Control.BorderBrushProperty, "ControlStrokeColorDefaultBrush");
            // Additional fields get the faint tertiary text brush in the value box; all other
            // visibilities use the primary brush.
            if (f.Visibility.Equals(WS.FieldVisibility.Additional, LanguagePrimitives.GenericEqualityComparer))
                valueBox.SetResourceReference(Control.ForegroundProperty, "TextFillColorTertiaryBrush");
            else
                valueBox.SetResourceReference(Control.ForegroundProperty, "TextFillColorPrimaryBrush");
            Grid.SetRow(valueBox, 0);
            Grid.SetColumn(valueBox, 1);
            cellGrid.Children.Add(valueBox);

            // DataType strip: (text, tooltip) shown below the value
            FSharpOption<Tuple<string, string>> strip;
            // The strip text is chosen in order: a declared data type wins, with the type as both
            // text and tooltip; no source expression means a label control; then the trimmed
            // expression is tested as a quoted string, a number by its first digit, or true/false
            // in any case. For example, a source expression " 42 " trims to "42" and yields
            // "const" with the tooltip "Numeric constant: 42". A value such as "-5" does not start
            // with a digit and goes on to describeSourceExpr.
            if (f.DataType != null)
            {
                strip = FSharpOption<Tuple<string, string>>.Some(Tuple.Create(f.DataType.Value, f.DataType.Value));
            }
            else if (f.SourceExpr == null)
            {
                strip = FSharpOption<Tuple<string, string>>.Some(Tuple.Create("label", "Label control — no source expression"));
            }
            else
            {
                var exprTrim = f.SourceExpr.Value.Trim();
                if (exprTrim.StartsWith("'"))
                {
                    strip = FSharpOption<Tuple<string, string>>.Some(Tuple.Create("const", $"String constant: {exprTrim}"));
                }
                else if (exprTrim.Length > 0 && Char.IsDigit(exprTrim[0]))
                {
                    strip = FSharpOption<Tuple<string, string>>.Some(Tuple.Create("const", $"Numeric constant: {exprTrim}"));
                }
                else if (exprTrim.ToLowerInvariant().Equals("true") || exprTrim.ToLowerInvariant().Equals("false"))
                {
                    strip = FSharpOption<Tuple<string, string>>.Some(Tuple.Create("const", $"Boolean constant: {exprTrim}"));
                }
                else
                {
                    // describeSourceExpr may return null. Then no strip is shown and nothing is
                    // added to dtElements.
                    strip = describeSourceExpr(exprTrim, null);
                }
            }

            // The strip sits in row 1 under the value, not under the badges, and the same element
            // is also handed back through dtElements.
            if (strip != null)
            {
                var catb = new TextBlock
                {
                    Text = strip.Value.Item1,
                    FontSize = 10,
                    FontStyle = FontStyles.Italic,
                    TextTrimming = TextTrimming.CharacterEllipsis,
                    Margin = new Thickness(0, 0, 2, 0),
                    ToolTip = strip.Value.Item2,
                };
                catb.SetResourceReference(TextBlock.ForegroundProperty, "TextFillColorTertiaryBrush");
                Grid.SetRow(catb, 1);
                Grid.SetColumn(catb, 1);
                cellGrid.Children.Add(catb);
                dtElements.Add(catb);
            }

            Grid.SetColumn(cellGrid, 2);

            // Assemble the 3-column row
            grid.Children.Add(captionLabel);
            // Children are added in the order marker panel, caption, value cell; their grid
            // columns were already set.
            grid.Children.Add(cellGrid);

            UIElement row = grid;

            // fieldCaption is called a second time here so the recorded caption matches the label
            // text; Source may be None for rows that cannot navigate.
            fieldRows.Add(new ValueTuple<string, string, FSharpOption<int>, UIElement>(f.Name, fieldCaption(f), f.Source, row));

            return row;
        }
    }
}
