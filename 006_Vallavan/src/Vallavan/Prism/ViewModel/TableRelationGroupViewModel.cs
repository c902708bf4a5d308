/*
 * Builds the WPF display for one data-grid property whose value is a list of table relation
 * branches, each pairing optional conditions with a target table and optional filters. The
 * constructor stores the branches, source table reference and workspace, and wraps makeGroupUI in
 * a ViewUI that GroupUI reads. Branch cards and the dispatch table are assembled from the same
 * shared helpers: predicateCells, conditionsGrid, makeChip and fieldRun. Field names are looked up
 * in the workspace symbol index so that fields which resolve become clickable and open their
 * declaration, while fields that do not resolve get an explanatory tooltip. isDispatch reports
 * whether the branches fit the compact dispatch-table layout.
 */
using Vallavan.Prism;
using Vallavan.Prism.Mvvm;
using Vallavan.Prism.Services;
using Vallavan.Prism.WindowBase;
using Vallavan.Services;
using NavAdapter.Factory;
using Vallavan.Index;
using Vallavan.Project;
using Vallavan.Semantics.Parse;
using Vallavan.Syntax;
using Vallavan.Workspace;
using Vallavan.Xform;

using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Core;

using System;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media;

using CodeKind = Vallavan.Services.WorkspaceQuery.CodeKind;
using Condition = Vallavan.Syntax.Condition;

namespace Vallavan.Prism.ViewModel
{
    [Serializable]
    public sealed partial
        class TableRelationGroupViewModel : PropertyViewModel
    {
        /// <summary>
        /// When this is None, fieldRun skips all symbol lookups, so condition fields and FIELD
        /// values render as plain text.
        /// </summary>
        internal FSharpOption<ObjectReference> sourceTableORefOpt;
        internal IAppWorkspace context;
        /// <summary>
        /// The order of this list matters: branchKeyword and isDispatch both depend on each
        /// branch's position, and the first branch is the only one labelled ALWAYS or IF.
        /// </summary>
        internal FSharpList<TableRelation> branches;
        internal ViewUI groupUI;

        public TableRelationGroupViewModel(
            DataGridViewModel parent
            , PropertyContainer nameProperty
            , FSharpOption<ObjectReference> sourceTableORefOpt
            , IAppWorkspace context
            , FSharpList<TableRelation> branches
            ) : base (parent, nameProperty, pc => visual(pc))
        {
            this.sourceTableORefOpt = sourceTableORefOpt;
            this.context = context;
            this.branches = branches;
            // The delegate captures this, so makeGroupUI runs against the fields assigned on the
            // lines above.
            this.groupUI = new ViewUI(()=> { return this.makeGroupUI(); });
        }

        /// <summary>
        /// Positive infinity means the grid never caps the height of this row, so every branch card
        /// stays fully visible.
        /// </summary>
        public override double MaxRowHeight => Double.PositiveInfinity;

        public FSharpList<TableRelation> Branches => branches;

        /// <summary>
        /// Joins the target table names in branch order, so two branches to Customer and Vendor
        /// produce "Customer | Vendor".
        /// </summary>
        public string TargetText => String.Join(" | ", branches.Map(b => b.Table));
        public UIElement GroupUI => this.groupUI.Value;

        /// <summary>
        /// Index 0 yields ALWAYS for an unconditional branch and IF otherwise; any later index
        /// yields ELSE or ELSE IF, mirroring an if/else chain.
        /// </summary>
        internal string branchKeyword(int i, TableRelation branch)
        {
            if (i == 0)
            { return branch.Conditions.IsEmpty ? "ALWAYS" : "IF"; }
            else
            { return branch.Conditions.IsEmpty ? "ELSE" : "ELSE IF"; }
        }

        /// <summary>
        /// Reads the theme's code font from application resources and falls back to Consolas when
        /// the key is missing or holds a value that is not a FontFamily.
        /// </summary>
        internal FontFamily codeFontFamily()
        {
            var res = Application.Current.TryFindResource("ModernCodeFontFamily");
            if (res is FontFamily ff0)
            { var ff = ff0; return ff; }
            else { return new FontFamily("Consolas"); }
        }

        /// <summary>
        /// Renders a value as a rounded chip, and kind chooses the styling. CONST uses the accent
        /// fill with on-accent text, FILTER uses a subtle fill with italic text, and any other kind
        /// leaves the border without a background.
        /// </summary>
        internal UIElement makeChip(string kind, string text)
        {
            var _this = this;
            var border = new Border
            {
                CornerRadius = new CornerRadius(3),
                Padding = new Thickness(6, 1, 6, 1),
                Margin = new Thickness(0, 2, 6, 2),
                VerticalAlignment = VerticalAlignment.Center,
                HorizontalAlignment = HorizontalAlignment.Left,
            };
            // A null or whitespace-only value is shown as '' so the chip never collapses to an
            // empty box.
            string display = String.IsNullOrWhiteSpace(text) ? "''" : text;
            var tb = new TextBlock { Text = display, VerticalAlignment = VerticalAlignment.Center, };
            // Text wider than 240 is cut off with an ellipsis; values longer than 20 characters
            // also get the full text as a tooltip so nothing is lost.
            tb.MaxWidth = 240;
            tb.TextTrimming = TextTrimming.CharacterEllipsis;
            if (text.Length > 20) { tb.ToolTip = text; } else { }
            tb.FontFamily = _this.codeFontFamily();
            if (String.Equals(kind, "CONST"))
            {
                // SetResourceReference keeps the brushes linked to theme resources, so the chip
                // recolours when the theme changes.
                border.SetResourceReference(Border.BackgroundProperty, "AccentFillColorDefaultBrush");
                tb.SetResourceReference(TextBlock.ForegroundProperty, "TextOnAccentFillColorPrimaryBrush");
            }
            else if (String.Equals(kind, "FILTER"))
            {
                border.SetResourceReference(Border.BackgroundProperty, "SubtleFillColorSecondaryBrush");
                tb.FontStyle = FontStyles.Italic;
            }
            else { }
            border.Child = tb;
            return border;
        }

        internal UIElement keywordChip(string kw)
        {
            var tb = new TextBlock
            {
                VerticalAlignment = VerticalAlignment.Center,
            };
            tb.Inlines.Add(new Run(kw) { Style = SkinResources.lookupAs<Style>(CodeStyles.Key(CodeKind.CodeKeyword)) });
            tb.Margin = new Thickness(0, 0, 8, 0);
            return tb;
        }

        /// <summary>
        /// The displayed text may be quoted when quoting is required, but the symbol lookup always
        /// uses the raw identifier text.
        /// </summary>
        internal Run fieldRun(bool quoted, FSharpOption<ObjectReference> tableORefOpt, Identifier id)
        {
            var ctx = context;
            string text = quoted ? CalQuoting.quotedWhenRequired(id.StringText) : id.StringText;
            var run = new Run(text);
            // An F# None option is represented as null, so this checks for a missing table.
            if (tableORefOpt is null)
            {}
            else
            {
                var tableORef = tableORefOpt.Value;
                var fieldNodeOpt = ctx.SymbolIndex.SearchField(tableORef, id.StringText);
                if (fieldNodeOpt is null)
                { run.ToolTip = String.Format("Field not found in '{0}'", ctx.SymbolIndex.FormatFull(tableORef)); }
                else 
                {
                    var (fieldNode, fieldDecl) = fieldNodeOpt.Value;
                    run.Cursor = Cursors.Hand;
                    DeclarationReferenceViewModelModule.DeclarationReferenceViewModel.AdornPropertyField(ctx, run, tableORef, fieldNode);
                    // A click starts navigation to the field's definition and does not wait for
                    // it: FireAndForget discards the returned task. The anonymous object carries
                    // the identifier, table and field node into Declare2.
                    var handler = (MouseButtonEventHandler)(
                        (obj, e) =>{
                            _ = this.Gen.Declare2(
                                new { id, tableORef, fieldNode }
                                , Tasks.taskEx2<IProjectWindowService, IGeneralSettingService>
                                    ((a, b) => this.Gen.WindowController.RefreshAsync(a, fieldNode.Definite, true, false, false))
                                , Self, false).FireAndForget();
                        });
                    run.MouseLeftButtonUp += new MouseButtonEventHandler(handler);
                }
            }
            return run;
        }

        /// <summary>
        /// Returns the field, the " = " operator and the value as three separate elements, so
        /// callers can place them in one row or, as the dispatch table does, use only the value.
        /// </summary>
        internal Tuple<UIElement, UIElement, UIElement> predicateCells(FSharpOption<ObjectReference> fieldTableORefOpt, Condition cond)
        {
            var _this = this;
            var tb = new TextBlock{ VerticalAlignment = VerticalAlignment.Center,};
            // The left-hand field is resolved against the table the caller passes in; a FIELD
            // value on the right is always resolved against the source table.
            var lhsRun = _this.fieldRun(true, fieldTableORefOpt, cond.Field);
            lhsRun.Style = SkinResources.lookupAs<Style>(CodeStyles.Key(CodeKind.CodeField));
            tb.Inlines.Add(lhsRun);
            var op = new TextBlock{ VerticalAlignment = VerticalAlignment.Center, };
            op.Inlines.Add(new Run(" = ") { Style = SkinResources.lookupAs<Style>(CodeStyles.Key(CodeKind.CodeOperator)) });
            UIElement rhs = null;
            switch (cond.Value)
            {
                case ConditionExpression.CONST c:
                    rhs = _this.makeChip("CONST", c.Item);
                    break;
                case ConditionExpression.FILTER f:
                    var txt = f.Item;
                    // A FILTER value with alternatives is split into one chip per part and empty
                    // parts are dropped, so "A|B||C" gives three chips: A, B and C.
                    if (txt.Contains("|"))
                    {
                        var parts = txt.Split('|', StringSplitOptions.RemoveEmptyEntries);
                        var sp = new StackPanel { Orientation = System.Windows.Controls.Orientation.Horizontal,
                            VerticalAlignment = VerticalAlignment.Center,
                        };
                        for (var i = 0; i < parts.Length; i++)
                        { sp.Children.Add(_this.makeChip("FILTER", parts[i])); }
                        rhs = sp;
                    }
                    else
                    {
                        rhs = _this.makeChip("FILTER", txt);
                    }
                    break;
                // A FIELD value is shown as a small FIELD keyword followed by the field name,
                // which is resolved in the source table and links to it like the left-hand side.
                case ConditionExpression.FIELD fld:
                    var flid = fld.Item;
                    var fieldTb = new TextBlock{ VerticalAlignment = VerticalAlignment.Center, };
                    fieldTb.FontFamily = _this.codeFontFamily();
                    fieldTb.MaxWidth = 240;
                    fieldTb.TextTrimming = TextTrimming.CharacterEllipsis;
                    fieldTb.Margin = new Thickness(0, 0, 6, 0);
                    if (flid.StringText.Length > 20) { fieldTb.ToolTip = flid.StringText; } else { }
                    var xyz = new Run("FIELD ") { Style = SkinResources.lookupAs<Style>(CodeStyles.Key(CodeKind.CodeKeyword)), FontSize = 10 };
                    fieldTb.Inlines.Add(xyz);
                    xyz = _this.fieldRun(true, _this.sourceTableORefOpt, flid);
                    xyz.Style = SkinResources.lookupAs<Style>(CodeStyles.Key(CodeKind.CodeField));
                    fieldTb.Inlines.Add(xyz);
                    rhs = fieldTb;
                    break;
            }
            return Tuple.Create<UIElement, UIElement, UIElement>(tb, op, rhs);
        }

        /// <summary>
        /// Returns None (null) for an empty list so callers can skip adding the block and its
        /// surrounding labels; otherwise it stacks one horizontal row per condition, in list order.
        /// </summary>
        internal FSharpOption<UIElement> conditionsGrid(FSharpOption<ObjectReference> fieldTableORefOpt, FSharpList<Condition> conds)
        {
            var _this = this;
            if (conds.IsEmpty) { return null; }
            var wrap = new StackPanel { Orientation = System.Windows.Controls.Orientation.Vertical, };
            foreach (var c in conds)
            {
                var row = new StackPanel { Orientation = System.Windows.Controls.Orientation.Horizontal, VerticalAlignment = VerticalAlignment.Center, Margin = new Thickness(0, 1, 0, 1), };
                var (leftUi, opUi, rightUi) = _this.predicateCells(fieldTableORefOpt, c);
                row.Children.Add(leftUi);
                row.Children.Add(opUi);
                row.Children.Add(rightUi);
                wrap.Children.Add(row);
            }
            return FSharpOption<UIElement>.Some(wrap);
        }

        /// <summary>
        /// Lays out one branch as a bordered card. The header holds the keyword and the first
        /// condition, and an indented body below it holds any further conditions, the target line
        /// and an optional WHERE block of filters.
        /// </summary>
        internal UIElement buildBranchCard(int i, TableRelation branch)
        {
            var _this = this;
            var card = new Border
            {
                CornerRadius = new CornerRadius(6),
                BorderThickness = new Thickness(1),
                Padding = new Thickness(10, 6, 10, 6),
                Margin = new Thickness(0, 0, 0, 6),
            };
            card.SetResourceReference(Border.BorderBrushProperty, "ControlStrokeColorDefaultBrush");
            var col = new StackPanel { Orientation = System.Windows.Controls.Orientation.Vertical, };
            // The keyword is hidden only when there is a single unconditional branch; that card
            // then shows just the target line and any filters.
            bool showKeyword = _this.branches.Length != 1 || !branch.Conditions.IsEmpty;
            if (showKeyword)
            {
                var headerRow = new StackPanel { Orientation = System.Windows.Controls.Orientation.Horizontal, Margin = new Thickness(0, 0, 0, 4), VerticalAlignment = VerticalAlignment.Center, };
                var kw = _this.branchKeyword(i, branch);
                headerRow.Children.Add(_this.keywordChip(kw));
                var headCondOpt = ListModule.TryHead<Condition>(branch.Conditions);
                if (headCondOpt is null)
                {}
                else
                {
                    var headCond_2 = headCondOpt.Value;
                    var (headFieldUi, headOpUi, headRhsUi) = _this.predicateCells(_this.sourceTableORefOpt, headCond_2);
                    headerRow.Children.Add(headFieldUi);
                    headerRow.Children.Add(headOpUi);
                    headerRow.Children.Add(headRhsUi);
                }
                col.Children.Add(headerRow);
            }
            var bodyPanel = new StackPanel
            { Orientation = System.Windows.Controls.Orientation.Vertical, Margin = new Thickness(20, 0, 0, 0), };
            // The head condition already appears in the header, so only the tail goes into the
            // body. Both are empty when there are no conditions, which avoids calling Tail on an
            // empty list.
            var restConds = branch.Conditions.IsEmpty ? FSharpList<Condition>.Empty : ListModule.Tail<Condition>(branch.Conditions);
            var moreCondsOpt = _this.conditionsGrid(_this.sourceTableORefOpt, restConds);
            if (moreCondsOpt is null) {}
            else
            {
                bodyPanel.Children.Add(moreCondsOpt.Value);
                // A 4-unit spacer separates the extra conditions from the target line.
                var spacerBorder = new Border{ Height = 4, };
                bodyPanel.Children.Add(spacerBorder);
            }
            bodyPanel.Children.Add(_this.targetLine(branch));
            // Filter fields belong to the branch's target table, so that table is looked up by
            // name; if it does not resolve, the filter fields render without links.
            var filterTableORefOpt = context.SymbolIndex.IdReference(ObjectReference.NewTableRef(Reference.NewNameReference(branch.Table.StringText)));
            var filtersOpt = _this.conditionsGrid(filterTableORefOpt, branch.Filters);
            if (filtersOpt is null) {}
            else
            {
                var where = new TextBlock { Margin = new Thickness(0, 4, 0, 2) };
                where.Inlines.Add(new Run("WHERE") { Style = SkinResources.lookupAs<Style>(CodeStyles.Key(CodeKind.CodeKeyword)) });
                where.FontWeight = FontWeights.SemiBold;
                bodyPanel.Children.Add(where);
                var filterWrap = new StackPanel { Orientation =
                    System.Windows.Controls.Orientation.Vertical, Margin = new Thickness(12, 0, 0, 0), };
                filterWrap.Children.Add(filtersOpt.Value);
                bodyPanel.Children.Add(filterWrap);
            }
            col.Children.Add(bodyPanel);
            card.Child = col;
            return card;
        }

        /// <summary>
        /// Requires at least three branches with an unconditional last branch, and every
        /// conditional branch's first condition must test the same field. Example: IF Type = Item,
        /// ELSE IF Type = Resource, ELSE gives heads ["Type", "Type"], which has one distinct
        /// value, so the result is true.
        /// </summary>
        internal bool isDispatch()
        {
            var _this = this;
            if (_this.branches.Length < 3 || !_this.branches.Last().Conditions.IsEmpty) { return false; }
            var predBranches = _this.branches.Filter(b => !b.Conditions.IsEmpty);
            var headLhss = predBranches.Choose(b => b.Conditions.TryHead().Map(h => h.Field.StringText));
            // Each branch kept by the filter has a head condition, so Choose yields one name per
            // branch; a length mismatch would mean a branch was dropped, and that rejects the
            // layout.
            if (headLhss.Length != predBranches.Length) { return false; }
            return ListModule.Distinct(headLhss).Length == 1;
        }

        /// <summary>
        /// Builds a two-column grid with the match value in column 0 and the target line in column
        /// 1. The shared field name and operator are left out because isDispatch has already
        /// checked that the branches share them.
        /// </summary>
        internal UIElement buildDispatchTable()
        {
            var _this = this;
            var grid = new Grid();
            grid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });
            grid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });
            var rowIdx = 0;
            // rowIdx advances once for every main row and once more for every detail row, so each
            // grid row gets exactly one RowDefinition.
            foreach (var b in _this.branches)
            {
                grid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
                UIElement lhsUi;
                if (b.Conditions.IsEmpty)
                {
                    // The unconditional branch shows a lowercase else in place of a value.
                    var elseTb = new TextBlock { VerticalAlignment = VerticalAlignment.Center, Margin = new Thickness(0, 2, 8, 2), };
                    elseTb.Inlines.Add(new Run("else") { Style = SkinResources.lookupAs<Style>(CodeStyles.Key(CodeKind.CodeKeyword)) });
                    lhsUi = elseTb;
                }
                else
                {
                    // Only the value cell of the head condition is used; the name and operator
                    // cells are built and then discarded.
                    var (lhsNameUi, _lhsOpUi, lhsValUi) = _this.predicateCells(_this.sourceTableORefOpt, ListModule.Head<Condition>(b.Conditions));
                    lhsUi = lhsValUi;
                }
                Grid.SetRow(lhsUi, rowIdx);
                Grid.SetColumn(lhsUi, 0);
                grid.Children.Add(lhsUi);
                var lineUi = _this.targetLine(b);
                Grid.SetRow(lineUi, rowIdx);
                Grid.SetColumn(lineUi, 1);
                grid.Children.Add(lineUi);
                rowIdx += 1;
                var rest = b.Conditions.IsEmpty ? FSharpList<Condition>.Empty : ListModule.Tail<Condition>(b.Conditions);
                var filterTableORefOpt = context.SymbolIndex.IdReference(ObjectReference.NewTableRef(Reference.NewNameReference(b.Table.StringText)));
                // A second row is added only when there are further conditions or filters. It goes
                // in column 1 only, so it sits indented under the target rather than under the
                // value column.
                if (rest.IsEmpty == false || b.Filters.IsEmpty == false)
                {
                    grid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
                    var span = new StackPanel { Orientation = System.Windows.Controls.Orientation.Vertical, Margin = new Thickness(0, 0, 0, 4), };
                    var restOpt = _this.conditionsGrid(_this.sourceTableORefOpt, rest);
                    if (restOpt is null){}
                    else
                    {
                        var restWrap = new StackPanel
                        { Orientation = System.Windows.Controls.Orientation.Vertical, Margin = new Thickness(12, 0, 0, 0), };
                        restWrap.Children.Add(restOpt.Value);
                        span.Children.Add(restWrap);
                    }
                    // As in buildBranchCard, filter fields are resolved against the branch's
                    // target table; the further conditions above use the source table.
                    var filtersOpt = _this.conditionsGrid(filterTableORefOpt, b.Filters);
                    if (filtersOpt is null) {}
                    else
                    {
                        var where = new TextBlock
                        { Margin = new Thickness(12, 2, 0, 1), };
                        where.Inlines.Add(new Run("WHERE") { Style = SkinResources.lookupAs<Style>(CodeStyles.Key(CodeKind.CodeKeyword)) });
                        where.FontWeight = FontWeights.SemiBold;
                        span.Children.Add(where);
                        var filterWrap = new StackPanel
                        { Orientation = System.Windows.Controls.Orientation.Vertical, Margin = new Thickness(24, 0, 0, 0), };
                        filterWrap.Children.Add(filtersOpt.Value);
                        span.Children.Add(filterWrap);
                    }
                    Grid.SetRow(span, rowIdx);
                    Grid.SetColumn(span, 1);
                    grid.Children.Add(span);
                    rowIdx += 1;
                }
                else {}
            }
            return grid;
        }
    }
}
