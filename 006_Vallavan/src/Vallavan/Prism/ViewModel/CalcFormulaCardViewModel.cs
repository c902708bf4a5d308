/*
 * Builds the WPF pieces of a card that shows one calculated formula: a chip with the method name,
 * and a vertical list of where-filters with one row per filter, made of the field, " = " and a
 * value chip. Field names are resolved against an object reference through the workspace symbol
 * index. A field that is found gets a hand cursor and a modified left click that sends focus and
 * resolve signals to the host. A field that is missing gets a "Field not found" tooltip. Colours
 * come from theme resource keys, and code text uses a resource font with a fixed fallback.
 */
#pragma warning disable CS3001
#pragma warning disable CS3002
#pragma warning disable CS3003
#pragma warning disable CS3008
#pragma warning disable CS3009
#pragma warning disable CS3024
#pragma warning disable CS3028
#pragma warning disable CS3054
using Vallavan.Index;
using Vallavan.Prism;
using Vallavan.Prism.Mvvm;
using Vallavan.Prism.Mvvm.ViewModels;
using Vallavan.Prism.Mvvm.ViewModels.Tree;
using Vallavan.Syntax;
using static Vallavan.Syntax.Extensions;
using System;
using System.Windows;
using Microsoft.FSharp.Control;
using Microsoft.FSharp.Core;
using System.Linq;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Ink;
using System.Windows.Documents;
using CodeKind = Vallavan.Services.WorkspaceQuery.CodeKind;
using CalcFilterValue = Vallavan.Syntax.ConditionExpression;

namespace Vallavan.Prism.ViewModel
{
    [Serializable]
    public sealed class CalcFormulaCardViewModel : PropertyViewModel
    {
        /// <summary>
        /// Object whose fields the filter field names in whereGrid are looked up in; when it is
        /// None, those names are shown as plain text.
        /// </summary>
        internal FSharpOption<ObjectReference> sourceRefOpt;

        /// <summary>
        /// Object that the names in FIELD filter values are looked up in by valueChip.
        /// </summary>
        internal FSharpOption<ObjectReference> ownerRefOpt;

        internal IAppWorkspace context;

        internal CalcFormula cf;

        internal ViewUI groupUI;

        /// <summary>
        /// Returns positive infinity, so no finite maximum row height is reported for this card.
        /// </summary>
        public override double MaxRowHeight
        {
            get
            {
                return double.PositiveInfinity;
            }
        }

        public UIElement GroupUI
        {
            get
            {
                return groupUI.Value;
            }
        }

        /// <summary>
        /// Looks the font up by resource key on every call, so elements built after the resource
        /// changes pick up the new font. When the key is absent or holds something other than a
        /// FontFamily, Consolas is used.
        /// </summary>
        internal FontFamily codeFontFamily()
        {
            var resource = System.Windows.Application.Current.TryFindResource("ModernCodeFontFamily");
            if (resource is FontFamily family)
            {
                return family;
            }
            return new FontFamily("Consolas");
        }

        /// <summary>
        /// Builds a rounded chip around the method text in constant-code style. A negated formula
        /// gets a one-unit critical-coloured border, a tooltip, and a minus sign (U+2212, not a
        /// hyphen) placed before the method text.
        /// </summary>
        internal UIElement methodChip()
        {
            var border = new Border();
            border.CornerRadius = new CornerRadius(3.0);
            border.Padding = new Thickness(6.0, 0.0, 6.0, 0.0);
            border.Margin = new Thickness(0.0, 0.0, 8.0, 0.0);
            border.VerticalAlignment = VerticalAlignment.Center;
            border.SetResourceReference(Border.BackgroundProperty, "SubtleFillColorTertiaryBrush");
            if (cf.Negated)
            {
                border.BorderThickness = new Thickness(1.0);
                border.SetResourceReference(Border.BorderBrushProperty, "SystemFillColorCriticalBrush");
                border.ToolTip = "Negated: result is multiplied by −1";
            }

            TextBlock textBlock;
            var methodTextBlock = new TextBlock();
            methodTextBlock.VerticalAlignment = VerticalAlignment.Center;
            textBlock = methodTextBlock;
            textBlock.FontWeight = FontWeights.SemiBold;
            textBlock.FontFamily = this.codeFontFamily();
            var methodName = cf.Negated ? "−" + CalcMethods.Text(cf.Function) : CalcMethods.Text(cf.Function);
            textBlock.Inlines.Add(new Run(methodName)
            {
                Style = SkinResources.lookupAs<Style>(CodeStyles.Key(CodeKind.CONSTANT)),
            });
            border.Child = textBlock;

            return border;
        }

        /// <summary>
        /// Makes a Run for a field name, quoted only when quoted is true and quoting is required.
        /// With no table reference the Run is plain text. With a table reference, the symbol index
        /// is searched for the field in that table, and the result decides between a navigable,
        /// adorned Run and a tooltip naming the table the field was not found in.
        /// </summary>
        internal Run fieldRun(bool quoted, FSharpOption<ObjectReference> tableORefOpt, Identifier id)
        {
            var tableTemp = new Run(quoted ? CalQuoting.quotedWhenRequired(id.Value()) : id.Value());
            if (tableORefOpt != null)
            {
                ObjectReference tableORef = tableORefOpt.Value;
                var fieldSearch = context.SymbolIndex.SearchField(tableORef, id.Value());
                if (fieldSearch != null)
                {
                    Vallavan.Index.Symbol.FieldSymbolNode<Vallavan.Index.Symbol.SymbolContext> field = fieldSearch.Value;
                    tableTemp.Cursor = System.Windows.Input.Cursors.Hand;
                    Vallavan.Prism.ViewModel.DeclarationReferenceViewModelModule.DeclarationReferenceViewModel.AdornPropertyField(context, tableTemp, tableORef, field.TypedIdentifier);
                    // Reacts only to a single click with the left button and the required modifier
                    // held; double clicks and other buttons pass through unchanged.
                    tableTemp.PreviewMouseDown += (object sender, MouseButtonEventArgs e) =>
                    {
                        if (e.ClickCount == 1)
                        {
                            if (KeyboardExtensions.Modifier(System.Windows.Input.Keyboard.Modifiers, true) && e.ChangedButton == MouseButton.Left)
                            {
                                // Marking the event handled stops any further routing of this
                                // mouse press.
                                e.Handled = true;
                                // Names are sent as UTF-16 bytes. FOCUS is sent first with the
                                // full table name, then RESOLVE with its display name. A
                                // navigation prompt is sent only when the host reports that the
                                // RESOLVE transfer failed.
                                var signalResolve = new Vallavan.Prism.Signal(SignalKind.RESOLVE(System.Text.Encoding.Unicode.GetBytes(tableORef.Display().Value())));
                                context.Host.TransferAsyncSignal(new Vallavan.Prism.Signal(SignalKind.FOCUS(System.Text.Encoding.Unicode.GetBytes(context.SymbolIndex.FormatFull(tableORef)))));
                                if (!context.Host.TransferAsyncSignal(ref signalResolve))
                                {
                                    var promptFilterField = new Vallavan.Prism.Signal(SignalKind.PROMPT_NAVIGATE(new PromptExpressionKind(null)));
                                    context.Host.TransferAsyncSignal(ref promptFilterField);
                                }
                            }
                        }
                    };
                }
                else
                {
                    tableTemp.ToolTip = PrintfModule.PrintFormatToStringThen<FSharpFunc<string, string>>(new PrintfFormat<FSharpFunc<string, string>, Unit, string, string, string>("Field not found in '%s'")).Invoke(context.SymbolIndex.FormatFull(tableORef));
                }
            }

            return tableTemp;
        }

        /// <summary>
        /// Turns a filter value into an element, and may return null. A CONST becomes an accent
        /// chip. FILTER text that contains '|' becomes a row of CONST chips split on '|'. Other
        /// FILTER text is shown as one CONST chip unless it is "BOTH" or contains '('. A FIELD
        /// becomes a text block with a small "FIELD " prefix and the field name. Every other value,
        /// including FILTER text that is "BOTH" or contains '(', gives null.
        /// </summary>
        internal UIElement valueChip(FSharpOption<ObjectReference> fieldTableORefOpt, CalcFilterValue value)
        {
            if (value is CalcFilterValue.CONST)
            {
                var constValue = ((CalcFilterValue.CONST)value).Item;
                var border = new Border();
                border.CornerRadius = new CornerRadius(3.0);
                border.Padding = new Thickness(6.0, 1.0, 6.0, 1.0);
                border.Margin = new Thickness(0.0, 2.0, 0.0, 2.0);
                border.VerticalAlignment = VerticalAlignment.Center;
                border.HorizontalAlignment = HorizontalAlignment.Left;
                border.SetResourceReference(Border.BackgroundProperty, "AccentFillColorDefaultBrush");

                // Empty or whitespace-only constants display as '' so the chip is never blank; the
                // length check and the tooltip still use the raw value.
                var displayValue = string.IsNullOrWhiteSpace(constValue) ? "''" : constValue;
                TextBlock textBlock;
                var valueTextBlock = new TextBlock();
                valueTextBlock.Text = displayValue;
                valueTextBlock.VerticalAlignment = VerticalAlignment.Center;
                textBlock = valueTextBlock;
                textBlock.MaxWidth = 240.0;
                textBlock.TextTrimming = TextTrimming.CharacterEllipsis;
                // Values longer than 20 characters also get the full text as a tooltip, since the
                // 240-unit width limit with an ellipsis can cut them off.
                if (constValue.Length > 20)
                {
                    textBlock.ToolTip = constValue;
                }
                textBlock.FontFamily = this.codeFontFamily();
                textBlock.SetResourceReference(TextBlock.ForegroundProperty, "TextOnAccentFillColorPrimaryBrush");
                border.Child = textBlock;
                return border;
            }
            else
            {
                if (value is CalcFilterValue.FILTER)
                {
                    var filterValue = ((CalcFilterValue.FILTER)value).Item;
                    if (filterValue.Contains("|"))
                    {
                        // Empty pieces are dropped, so "A||B|" gives two chips, A and B, with one
                        // "|" between them, because a separator is added before every chip but the
                        // first. Each piece goes back through valueChip as a CONST, so it gets the
                        // same styling and the same handling of blanks.
                        var parts = filterValue.Split('|', StringSplitOptions.RemoveEmptyEntries);
                        var orStack = new StackPanel();
                        orStack.Orientation = System.Windows.Controls.Orientation.Horizontal;
                        orStack.VerticalAlignment = VerticalAlignment.Center;
                        var panel = orStack;
                        for (int i = 0; i < parts.Length; i++)
                        {
                            var item = parts[i];
                            if (i > 0)
                            {
                                var orText = new TextBlock();
                                orText.Text = "|";
                                orText.SetResourceReference(TextBlock.ForegroundProperty, "TextFillColorSecondaryBrush");
                                orText.VerticalAlignment = VerticalAlignment.Center;
                                orText.Margin = new Thickness(6.0, 0.0, 6.0, 0.0);
                                panel.Children.Add(orText);
                            }

                            var chip = this.valueChip(fieldTableORefOpt, CalcFilterValue.NewCONST(item));
                            panel.Children.Add(chip);
                        }
                        return panel;
                    }

                    // Case and surrounding spaces are ignored, so " both " matches.
                    bool IsBOTH(string text)
                    {
                        return text.Trim().ToUpperInvariant() == "BOTH";
                    }
                    // Any text containing '(' counts, which also covers text that starts with
                    // "WHERE(".
                    bool IsFILTER(string text)
                    {
                        var trimmed = text.Trim();
                        return trimmed.StartsWith("WHERE(") || trimmed.Contains("(");
                    }

                    // Plain text such as "OPEN" is shown as a constant chip. "BOTH" and
                    // parenthesised text skip this step and, because they are not FIELD values,
                    // end with null.
                    if (!IsBOTH(filterValue) && !IsFILTER(filterValue))
                    {
                        return this.valueChip(fieldTableORefOpt, CalcFilterValue.NewCONST(filterValue));
                    }
                }

                if (value is CalcFilterValue.FIELD)
                {
                    var filterField = ((CalcFilterValue.FIELD)value).Item;
                    var fieldChip = new TextBlock();
                    fieldChip.VerticalAlignment = VerticalAlignment.Center;
                    fieldChip.FontFamily = this.codeFontFamily();
                    fieldChip.MaxWidth = 240.0;
                    fieldChip.TextTrimming = TextTrimming.CharacterEllipsis;
                    fieldChip.Margin = new Thickness(0.0, 0.0, 6.0, 0.0);
                    if (filterField.Value().Length > 20)
                    {
                        fieldChip.ToolTip = filterField.Value();
                    }

                    Run fieldPrefix;
                    var fieldPrefixRun = new Run("FIELD ");
                    fieldPrefixRun.Style = SkinResources.lookupAs<Style>(CodeStyles.Key(CodeKind.CONSTANT));
                    fieldPrefix = fieldPrefixRun;
                    fieldPrefix.FontSize = 10.0;
                    fieldChip.Inlines.Add(fieldPrefix);

                    // The field name is quoted when required and is looked up among the fields of
                    // the owner object.
                    var fieldText = new Run(CalQuoting.quotedWhenRequired(filterField.Value()));
                    if (ownerRefOpt != null)
                    {
                        ObjectReference ownerRef = ownerRefOpt.Value;
                        var fieldSearch = context.SymbolIndex.SearchField(ownerRef, filterField.Value());
                        if (fieldSearch != null)
                        {
                            Vallavan.Index.Symbol.FieldSymbolNode<Vallavan.Index.Symbol.SymbolContext> field = fieldSearch.Value;
                            fieldText.Cursor = System.Windows.Input.Cursors.Hand;
                            Vallavan.Prism.ViewModel.DeclarationReferenceViewModelModule.DeclarationReferenceViewModel.AdornPropertyField(context, fieldText, ownerRef, field.TypedIdentifier);
                            // Same click handling as in fieldRun: a single modified left click
                            // sends FOCUS, then RESOLVE, and prompts navigation only when RESOLVE
                            // fails.
                            fieldText.PreviewMouseDown += (object sender, MouseButtonEventArgs e) =>
                            {
                                if (e.ClickCount == 1)
                                {
                                    if (KeyboardExtensions.Modifier(System.Windows.Input.Keyboard.Modifiers, true) && e.ChangedButton == MouseButton.Left)
                                    {
                                        e.Handled = true;
                                        var signalResolve = new Vallavan.Prism.Signal(SignalKind.RESOLVE(System.Text.Encoding.Unicode.GetBytes(ownerRef.Display().Value())));
                                        context.Host.TransferAsyncSignal(new Vallavan.Prism.Signal(SignalKind.FOCUS(System.Text.Encoding.Unicode.GetBytes(context.SymbolIndex.FormatFull(ownerRef)))));
                                        if (!context.Host.TransferAsyncSignal(ref signalResolve))
                                        {
                                            var promptFilterField = new Vallavan.Prism.Signal(SignalKind.PROMPT_NAVIGATE(new PromptExpressionKind(null)));
                                            context.Host.TransferAsyncSignal(ref promptFilterField);
                                        }
                                    }
                                }
                            };
                        }
                        else
                        {
                            fieldText.ToolTip = PrintfModule.PrintFormatToStringThen<FSharpFunc<string, string>>(new PrintfFormat<FSharpFunc<string, string>, Unit, string, string, string>("Field not found in '%s'")).Invoke(context.SymbolIndex.FormatFull(ownerRef));
                        }
                    }

                    fieldChip.Inlines.Add(fieldText);
                    return fieldChip;
                }

                return null;
            }
        }
        /// <summary>
        /// Returns None for an empty filter list, so the where section can be left out. Otherwise
        /// it walks the F# list head by head, where the empty list is the one whose TailOrNull is
        /// null, and adds one horizontal row per filter in list order. With two filters the result
        /// is Some of a vertical panel holding two rows.
        /// </summary>
        internal FSharpOption<UIElement> whereGrid()
        {
            if (cf.Filters.TailOrNull == null)
            {
                return null;
            }

            StackPanel filtersSp;
            var filterListSp = new StackPanel();
            filterListSp.Orientation = System.Windows.Controls.Orientation.Vertical;
            filtersSp = filterListSp;
            {
                var list = cf.Filters;
                while (!(list.TailOrNull == null))
                {
                    var filter = list.HeadOrDefault;
                    StackPanel rowSp;
                    var innerRowSp = new StackPanel();
                    innerRowSp.Orientation = System.Windows.Controls.Orientation.Horizontal;
                    innerRowSp.VerticalAlignment = VerticalAlignment.Center;
                    innerRowSp.Margin = new Thickness(0.0, 1.0, 0.0, 1.0);
                    rowSp = innerRowSp;

                    TextBlock fieldTb;
                    TextBlock assignTb;
                    var fieldTextBlock = new TextBlock();
                    fieldTextBlock.VerticalAlignment = VerticalAlignment.Center;
                    var fieldRow = fieldTextBlock;
                    // Field names on the left are quoted when required and are resolved against
                    // the source object.
                    fieldRow.Inlines.Add(this.fieldRun(true, this.sourceRefOpt, filter.Field));
                    fieldTb = fieldRow;
                    var assignTextBlock = new TextBlock();
                    assignTextBlock.VerticalAlignment = VerticalAlignment.Center;
                    assignTb = assignTextBlock;
                    assignTb.Inlines.Add(new Run(" = ")
                    {
                        Style = SkinResources.lookupAs<Style>(CodeStyles.Key(CodeKind.OPERATOR)),
                    });
                    // valueChip can return null, and then the row has no third child.
                    var valueUI = this.valueChip(this.sourceRefOpt, filter.Value);
                    rowSp.Children.Add(fieldTb);
                    rowSp.Children.Add(assignTb);
                    if (valueUI != null)
                    {
                        rowSp.Children.Add(valueUI);
                    }
                    filtersSp.Children.Add(rowSp);
                    list = list.TailOrNull;
                }
            }

            return FSharpOption<UIElement>.Some(filtersSp);
        }
    }
}
