using System.Collections.Generic;
using System.Linq;
using Vallavan.Index.Snapshot;
using Vallavan.Semantics;
using Vallavan.Syntax;

namespace Vallavan.Prism.ViewModel;

// Which area, control, action or view a page's properties and triggers belong to (and which data
// item, column or filter a report's or query's, which node an xmlport's), read from the snapshot
// alone (no view model), so the tests compile this file with the language model.
public static partial class ViewModelProjection
{
	/// <summary>The properties and triggers of the page's areas, controls, actions and views (and of the
	/// controls and actions a page extension modifies), of a report's data items and columns (and the
	/// triggers of the data items a report extension modifies), of a
	/// query's data items, columns and filters and of an xmlport's nodes, each at its own node path,
	/// by the element or modification they are in (its identifier, as the syntax holds it).</summary>
	internal static ILookup<Identifier, IndexNode<NodePath>> controlDeclarations(ObjectSnapshotIndexNode<NodePath> snapshot) =>
		snapshot.Nodes.Where(n => n is PropertyIndexNode<NodePath> or TriggerIndexNode<NodePath> && ownerOf(n.Context?.Value) != null)
			.ToLookup<IndexNode<NodePath>, Identifier>(n => ownerOf(n.Context.Value), ReferenceEqualityComparer.Instance);

	static Identifier ownerOf(NodePath at) => at?.StepItem?.Parent switch
	{
		NodePath.PageControlAreaStep a => a.Item.Node,
		NodePath.PageActionAreaStep a => a.Item.Node,
		NodePath.PageViewStep v => v.Item.Node,
		NodePath.PageControlChangeStep m => m.Item.Node.Change,
		NodePath.PageActionChangeStep m => m.Item.Node.Change,
		NodePath.ReportModifyElementStep m => m.Item.Node,
		NodePath c when c is NodePath.PageControlStep or NodePath.PageActionStep or NodePath.PageActionRefStep => c.TryDeclarationIdentifier.Value,
		NodePath e when e is NodePath.ReportDataItemStep or NodePath.ReportColumnStep or NodePath.QueryDataItemStep or NodePath.QueryColumnStep or NodePath.QueryFilterStep => e.TryDeclarationIdentifier.Value,
		NodePath x when x is NodePath.XmlPortTableElementStep or NodePath.XmlPortTextElementStep or NodePath.XmlPortFieldElementStep
			or NodePath.XmlPortTextAttributeStep or NodePath.XmlPortFieldAttributeStep => x.TryDeclarationIdentifier.Value,
		_ => null,
	};
}
