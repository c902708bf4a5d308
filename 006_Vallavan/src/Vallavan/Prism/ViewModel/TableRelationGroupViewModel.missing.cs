using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using Vallavan.Prism.Mvvm;
using Vallavan.Syntax;

using CodeKind = Vallavan.Services.WorkspaceQuery.CodeKind;

namespace Vallavan.Prism.ViewModel
{
    public sealed partial class TableRelationGroupViewModel
    {
        /// <summary>
        /// The group: a dispatch table when every conditional branch tests the same field and an
        /// else branch closes it, otherwise one card per branch in order.
        /// </summary>
        internal UIElement makeGroupUI()
        {
            if (this.isDispatch()) { return this.buildDispatchTable(); }
            var panel = new StackPanel { Orientation = System.Windows.Controls.Orientation.Vertical, };
            var i = 0;
            foreach (var branch in this.branches)
            {
                panel.Children.Add(this.buildBranchCard(i, branch));
                i += 1;
            }
            return panel;
        }

        /// <summary>
        /// The branch's target: an arrow, the related table (styled and tooltipped as an object
        /// reference) and, when the relation names one, its field looked up in that table.
        /// </summary>
        internal UIElement targetLine(TableRelation branch)
        {
            var tb = new TextBlock { VerticalAlignment = VerticalAlignment.Center, };
            tb.FontFamily = this.codeFontFamily();
            tb.Inlines.Add(new Run("→ ") { Style = SkinResources.lookupAs<Style>(CodeStyles.Key(CodeKind.CodeOperator)) });
            var tableORef = ObjectReference.NewTableRef(Reference.NewNameReference(branch.Table.StringText));
            var tableRun = new Run(CalQuoting.quotedWhenRequired(branch.Table.StringText));
            DeclarationReferenceViewModelModule.DeclarationReferenceViewModel.AdornPropertyObject(this.context, tableRun, tableORef);
            tb.Inlines.Add(tableRun);
            var fieldOpt = branch.TryField;
            if (fieldOpt != null)
            {
                tb.Inlines.Add(new Run(".") { Style = SkinResources.lookupAs<Style>(CodeStyles.Key(CodeKind.CodeOperator)) });
                tb.Inlines.Add(this.fieldRun(true, this.context.SymbolIndex.IdReference(tableORef), fieldOpt.Value));
            }
            return tb;
        }
    }
}
