using System.Collections.Generic;
using System.Linq;
using Vallavan.Index.Snapshot;
using Vallavan.Semantics;
using Vallavan.Syntax;

namespace Vallavan.Prism.ViewModel;

// Which area, control, action or view a page's properties and triggers belong to (and which node an
// xmlport's do), read from the snapshot alone (no view model), so the tests compile this file with
// the language model.
public static partial class ViewModelProjection
{
	/// <summary>The properties and triggers of the page's areas, controls, actions and views (and of the
	/// controls and actions a page extension modifies), each at its own node path, by the area, control,
	/// action, view or modification they are in (its identifier, as the syntax holds it); an xmlport
	/// node's, by the node they are in.</summary>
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
		NodePath c when c is NodePath.PageControlStep or NodePath.PageActionStep or NodePath.PageActionRefStep => c.TryDeclarationIdentifier.Value,
		NodePath x when x is NodePath.XmlPortTableElementStep or NodePath.XmlPortTextElementStep or NodePath.XmlPortFieldElementStep
			or NodePath.XmlPortTextAttributeStep or NodePath.XmlPortFieldAttributeStep => x.TryDeclarationIdentifier.Value,
		_ => null,
	};
}
