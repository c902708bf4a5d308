using System.Collections.Generic;
using System.Linq;
using Vallavan.Index.Snapshot;
using Vallavan.Semantics;
using Vallavan.Syntax;

namespace Vallavan.Prism.ViewModel;

// The areas of a page's layout and actions and the controls and actions in them, in the order the
// page shows them, read from the syntax alone (no view model), so the tests compile this file with
// the language model.
public static partial class ViewModelProjection
{
	internal static IEnumerable<PageControlArea.ControlArea> controlAreas(PageControlArea a) => a switch
	{
		PageControlArea.PageControlAreas p => controlAreas(p.Item1).Concat(controlAreas(p.Item2)),
		PageControlArea.ControlArea c => new[] { c },
		_ => Enumerable.Empty<PageControlArea.ControlArea>(),
	};

	internal static IEnumerable<PageActionArea.ActionArea> actionAreas(PageActionArea a) => a switch
	{
		PageActionArea.PageActionAreas p => actionAreas(p.Item1).Concat(actionAreas(p.Item2)),
		PageActionArea.ActionArea c => new[] { c },
		_ => Enumerable.Empty<PageActionArea.ActionArea>(),
	};

	internal static IEnumerable<ConcretePageControl> pageControls(PageControl c) => c switch
	{
		PageControl.PageControls p => pageControls(p.Item1).Concat(pageControls(p.Item2)),
		PageControl.Control i => new[] { i.Item1 },
		_ => Enumerable.Empty<ConcretePageControl>(),
	};

	internal static IEnumerable<ConcretePageAction> pageActions(PageAction a) => a switch
	{
		PageAction.PageActions2 p => pageActions(p.Item1).Concat(pageActions(p.Item2)),
		PageAction.Action i => new[] { i.Item1 },
		_ => Enumerable.Empty<ConcretePageAction>(),
	};

	/// <summary>The properties and triggers of the page's areas, controls, actions and views (and of the
	/// controls and actions a page extension modifies), each at its own node path, by the area, control,
	/// action, view or modification they are in (its identifier, as the syntax holds it).</summary>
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
		_ => null,
	};
}
