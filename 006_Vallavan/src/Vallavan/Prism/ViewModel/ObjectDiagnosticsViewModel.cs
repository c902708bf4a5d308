/*
 * Keeps a filter expression for a view of diagnostic objects. Setting a different expression
 * stores it, parses it into an ObjectFilter, refreshes the collection view and raises a change
 * notification. EscapeClosesWindow is read through from PrismSettings on every access.
 */
using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Core;
using Vallavan.Basis;
using Vallavan.Syntax;
using Vallavan.Prism.Mvvm.ViewModels.Tree;
using System.ComponentModel;

namespace Vallavan.Prism.ViewModel
{
	[
		global::Microsoft.FSharp.Core.CompilationMappingAttribute(global::Microsoft.FSharp.Core.SourceConstructFlags.ObjectType), 
		global::System.Serializable, 
		global::Microsoft.FSharp.Core.SealedAttribute, 
	]
	public sealed class ObjectDiagnosticsViewModel : TreeNodeViewModel
	{
		internal string filterExpr;
		internal ObjectFilter filter;
		internal ICollectionView diagnosticObjectsView;

		public bool EscapeClosesWindow
		{
			get
			{
				return PrismSettings.Instance.EscapeClosesWindow;
			}
		}

		public ICollectionView DiagnosticObjectsView
		{
			get
			{
				return this.diagnosticObjectsView;
			}
		}

		public string FilterExpression
		{
			get
			{
				return this.filterExpr;
			}
			set
			{
				// Equal strings, including null on both sides, skip the parse, refresh and
				// notification. The filter is parsed before the refresh, so the refresh reads the
				// new filter field.
				if (!string.Equals(value, this.filterExpr))
				{
					this.filterExpr = value;
					this.filter = ObjectFilter.Parse(this.filterExpr);
					this.diagnosticObjectsView.Refresh();
					this.OnPropertyChanged("FilterExpression");
				}
			}
		}
	}
}
