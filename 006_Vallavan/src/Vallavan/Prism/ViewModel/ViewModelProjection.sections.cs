/*
 * Builds the view models of an object's page from the parsed object, the symbol index and its
 * object graph. addSections folds the object once, through elementPaths, to map each named
 * element's Identifier instance to its node path. It then walks each section the syntax holds, and
 * the builders below recurse through nested areas, controls, actions, data items and nodes, giving
 * each view model the context at its own node path. Properties and triggers come from the caller's
 * index nodes, looked up by identifier through addOwn, or straight from syntax for changes. Each
 * view model is filled, then snapshotted, then linked.
 */
using System;
using System.Collections.Generic;
using System.Collections.Immutable;
using System.Linq;
using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Core;
using Vallavan.Basis;
using Vallavan.Graph;
using Vallavan.Index;
using Vallavan.Index.Snapshot;
using Vallavan.Index.Symbol;
using Vallavan.Semantics;
using Vallavan.Syntax;
using Vallavan.Workspace;

namespace Vallavan.Prism.ViewModel;

// The object page's body sections, read from the object's syntax, and the object's relations to
// other objects, read from the symbol index and its object graph.
public static partial class ViewModelProjection
{
	/// <summary>The object's body sections: a page's layout and action areas (with the controls and
	/// actions in them), views and analysis views; a page extension's control, action and view
	/// changes; a report's data items (with their columns and data items), labels, layouts and
	/// request page (with its areas); a report extension's data set changes and request page (with
	/// its control and action changes); a query's data items (with their columns, filters and data
	/// items); an xmlport's nodes (with the
	/// nodes under them); a dotnet package's assemblies (with their types). Each is made at its own
	/// node path (so its Prism path, position and searches are its own).</summary>
	static void addSections(ObjectViewModel page, ObjectContextViewModel context, AlObject o, ILookup<Identifier, IndexNode<NodePath>> own)
	{
		// Every builder below takes this function as a parameter, so each declaration reference it
		// makes is globalized with the value context.Q gives for the defining object rather than
		// left local.
		DeclarationReference global(DeclarationReference local) => local.Globalize(context.Q(context.DefinedInObject));
		// The fold runs once per page, and its map is shared by every builder through at.
		var paths = elementPaths(context, o);
		// The map compares keys by reference, so at only finds a path when given the very
		// Identifier object the syntax holds. An equal name from elsewhere, or an element the fold
		// gave no path, falls back to the object's own context.
		ObjectContextViewModel at(Identifier id) => paths.TryGetValue(id, out var path) ? context.WithNodePath(path) : context;
		// An absent F# option is null, so each pattern below skips a section the object does not
		// have. Areas are flattened from the section's first item before each is built.
		if (o.Layout is { } layout)
			foreach (var area in layout.Value.Item1.Flatten())
				page.AddPageControlArea(controlArea(at, global, own, area));
		if (o.Actions is { } actions)
			foreach (var area in actions.Value.Item1.Flatten())
				page.AddPageActionArea(actionArea(at, global, own, area));
		// A page extension's changes are built in this order: layout changes, action changes, then
		// view changes, each through its change builder below.
		if (o.ExtensionLayout is { } layoutChanges)
			foreach (var change in layoutChanges.Value.Item1.Flatten())
				page.AddControlChange(controlChange(at, global, own, change));
		if (o.ExtensionActions is { } actionChanges)
			foreach (var change in actionChanges.Value.Item1.Flatten())
				page.AddActionChange(actionChange(at, global, own, change));
		if (o.ExtensionViews is { } viewChanges)
			foreach (var change in viewChanges.Value.Item1.Flatten())
				page.AddPageViewChange(viewChange(at, global, own, change));
		// Views and analysis views are iterated directly from Item1 without Flatten, unlike the
		// other sections.
		if (o.Views is { } views)
			foreach (var view in views.Value.Item1)
				page.AddPageView(pageView(at, global, own, view));
		// An analysis view gets only its context, globalized reference and identifier before it is
		// linked. It is given no properties or triggers here.
		if (o.AnalysisViews is { } analysisViews)
			foreach (var view in analysisViews.Value.Item1)
				page.AddAnalysisView(linked(new AnalysisViewViewModel(at(view.Identifier), global(DeclarationReference.NewAnalysisViewDeclarationReference(view.Identifier)), view.Identifier),
					at(view.Identifier), Link.NewAnalysisViewLink(view.Identifier)));
		if (o.DataSet is { } dataSet)
			foreach (var item in dataSet.Value.Item1.Flatten())
				page.AddDataSetItem(reportDataItem(at, global, own, item));
		// A plain label passes its identifier, its text (Item2) and Item3, with an empty list of
		// per-language values. Any other label is cast to a multi-language label, which has no
		// single text, passes null for Item3 and passes its list of identifier-equals-string
		// pairs. labelName gives the identifier in both cases, for the context and the link.
		if (o.Labels is { } labels)
			foreach (var label in labels.Value.Item1.Flatten())
				page.AddReportLabel(linked(label switch
				{
					ReportLabel.Label l => new ReportLabelViewModel(at(l.Item1), l.Item1, FSharpValueOption<string>.NewValueSome(l.Item2), l.Item3, FSharpList<IdentifierEqualsString>.Empty),
					_ => new ReportLabelViewModel(at(labelName(label)), labelName(label), FSharpValueOption<string>.ValueNone, null, ((ReportLabel.MultiLanguageLabel)label).Item2),
				}, at(labelName(label)), Link.NewReportLabelLink(labelName(label))));
		// A report layout takes its properties from syntax at the layout's node path. The trigger
		// callback discards whatever the syntax lists as a trigger, so layouts show no triggers.
		if (o.Rendering is { } rendering)
			foreach (var reportLayout in rendering.Value.Item1.Flatten())
			{
				var layoutVm = new ReportLayoutViewModel(at(reportLayout.Item1), reportLayout.Item1);
				addPropertiesAndTriggers(at(reportLayout.Item1), reportLayout.Item2, layoutVm.AddProperty, _ => { });
				layoutVm.Snapshot();
				page.AddReportLayout(linked(layoutVm, at(reportLayout.Item1), Link.NewReportLayoutLink(reportLayout.Item1)));
			}
		// A report extension's data set changes are flattened and each is built by dataSetChange.
		if (o.DataSetChanges is { } dataSetChanges)
			foreach (var change in dataSetChanges.Value.Item1.Flatten())
				page.AddReportChange(dataSetChange(at, global, own, change));
		// The extension's request page is checked first, so when both options are present only the
		// extension's is set. Its properties are not shown because null is passed for them, while
		// its triggers, variables and procedures are.
		if (o.RequestPageExtension is { } requestPage)
		{
			// at(Item5) finds the request page's node path only when Item5 is the same instance as
			// RequestPageParts.Item3, the key elementPaths stores the request-page step under.
			// Otherwise the request page is built at the object's context.
			var requestPageExtension = new ReportExtensionRequestPageViewModel(at(requestPage.Value.Item5));
			if (requestPage.Value.Item2 is { } requestLayoutChanges)
				requestPageExtension.controlChanges.AddRange(requestLayoutChanges.Value.Item1.Flatten().Select(change => controlChange(at, global, own, change)));
			if (requestPage.Value.Item3 is { } requestActionChanges)
				requestPageExtension.actionChanges.AddRange(requestActionChanges.Value.Item1.Flatten().Select(change => actionChange(at, global, own, change)));
			// Passing null properties makes addRequestPageCode drop the property rows and keep the
			// rest.
			addRequestPageCode(at, requestPage.Value, null, requestPageExtension.triggers, requestPageExtension.variables, requestPageExtension.procedures);
			requestPageExtension.Snapshot();
			page.SetRequestPageExtension(linked(requestPageExtension, at(requestPage.Value.Item5), Link.NewRequestPageLink(requestPage.Value.Item5)));
		}
		else if (o.RequestPage is { } reportRequestPage)
			page.SetRequestPage(requestPageOf(at, global, own, reportRequestPage.Value));
		// Only data items at the top level of the query are taken here. Columns, filters and
		// nested data items reach the page through queryDataItem's recursion.
		if (o.Elements is { } elements)
			foreach (var item in elements.Value.Item1.Flatten().OfType<AbstractQueryElement.QueryDataItem>())
				page.AddQueryDataItem(queryDataItem(at, global, own, item));
		// Each top-level xmlport node is built with the nodes under it by xmlPortNode.
		if (o.Schema is { } schema)
			foreach (var node in schema.Value.Item1.Flatten())
				page.AddXmlPortNode(xmlPortNode(at, global, own, node));
		// Assemblies is not an option and is flattened without a check. dotNetAssembly takes no
		// index lookup, so assemblies and their types get no properties or triggers.
		foreach (var assembly in o.Assemblies.Flatten())
			page.AddDotNetAssembly(dotNetAssembly(at, global, assembly));
	}

	/// <summary>A dotnet package's assembly, with its types (each with its alias).</summary>
	static DotNetAssemblyViewModel dotNetAssembly(Func<Identifier, ObjectContextViewModel> at, Func<DeclarationReference, DeclarationReference> global, DotNetAssembly.Assembly assembly)
	{
		// The assembly's context comes from its Item1 identifier, as with every other element.
		var context = at(assembly.Item1);
		var vm = new DotNetAssemblyViewModel(context, assembly.Item1);
		// For each type, the shown name is read from Item2. A binary expression contributes its
		// third item, anything else contributes itself, and an identifier expression there gives
		// its text, otherwise Item1 is used. E.g. a binary Item2 whose third item is the
		// identifier X shows X, and a type whose Item2 is no identifier falls back to Item1.
		foreach (var type in assembly.Item3.Flatten())
		{
			// An aliased type is declared by its alias (as code names it); its row shows the type's name, then the alias.
			var name = ((type.Item2 as Vallavan.Syntax.Expression.BinaryOp)?.Item3 ?? type.Item2) is Vallavan.Syntax.Expression.Identifier last ? last.Item : type.Item1;
			// The context and link are keyed by Item1, not by the shown name, because elementPaths
			// records the identifier instance the syntax holds.
			var typeContext = at(type.Item1);
			// The reference is built from Item1 and Item3 with null as its third part, and is
			// globalized like every other reference.
			var typeVm = new DotNetTypeViewModel(typeContext, global(DeclarationReference.NewDotNetTypeDeclarationReference(type.Item1, type.Item3, null)), name, type.Item3);
			typeVm.Snapshot();
			// The type's link carries no second identifier, so it is keyed by the type alone.
			vm.dotNetTypes.Add(linked(typeVm, typeContext, Link.NewDotNetTypeLink(type.Item1, FSharpValueOption<Identifier>.ValueNone)));
		}
		// The assembly is linked after all its types are added. Unlike the other builders, no
		// Snapshot call is made on the assembly's own view model, only on each type's.
		return linked(vm, context, Link.NewDotNetAssemblyLink(assembly.Item1));
	}

	/// <summary>The node path the fold of the object gives each of its named elements (an area, a
	/// control, an action, a view, a change, a report, query or xmlport element...), by its
	/// identifier as the syntax holds it; the request page's by the request page's identifier.</summary>
	static Dictionary<Identifier, NodePath> elementPaths(ObjectContextViewModel context, AlObject o)
	{
		// Keys are compared by reference, not by name, so two elements with the same name get
		// separate entries. A lookup succeeds only with the exact Identifier instance the fold
		// reported, which is what at receives when its caller reads identifiers from the same
		// object.
		var paths = new Dictionary<Identifier, NodePath>(ReferenceEqualityComparer.Instance);
		void add(NodePath path)
		{
			// A request-page step is keyed by the object's RequestPageParts.Item3, and an
			// add-data-items step by its anchor. Any other step is keyed by its declaration
			// identifier, or null when it has none.
			Identifier id = path switch
			{
				NodePath.RequestPageStep => o.RequestPageParts.Item3,
				NodePath.ReportAddDataItemsStep s => s.Item.Node.Anchor,
				_ => path.TryDeclarationIdentifier?.Value,
			};
			// Steps without an identifier are not recorded. TryAdd keeps the first path the fold
			// reports for an identifier instance, so a later step reporting the same instance does
			// not replace it.
			if (id != null)
				paths.TryAdd(id, path);
		}
		// The builder is given the four flags as shown, the workspace symbols, and add as the
		// callback it calls for each node path it builds. Only that callback's effect is used
		// here.
		var builder = NodePathContextBuilderModule.NodePathContextBuilder(new NodePathContextBuilderModule.NodePathContextBuilderOptions(
			false, false, true, false, context.Symbols, FSharpOption<FSharpFunc<NodePath, Unit>>.Some(FuncConvert.FromAction<NodePath>(add))));
		// The fold starts from the parent of the context's node path, with the NoAl recursion
		// control and no system fields. The unit state and a combiner that returns null leave the
		// result meaningless, so it is discarded and only the paths collected by add are returned.
		Vallavan.Folder.Folder.FRecurse(o, context.NodePath.Up, builder, Vallavan.Folder.RecursionControlModule.NoAl, Vallavan.Folder.SystemFields.None,
			(Unit)null, Vallavan.Folder.SuperCombiner.Defaults<NodePath, Unit>(null, (a, b) => null));
		return paths;
	}

	/// <summary>A report's data item, with its properties and triggers (each read at its own node
	/// path), its columns and the data items in it.</summary>
	static ReportDataItemViewModel reportDataItem(Func<Identifier, ObjectContextViewModel> at, Func<DeclarationReference, DeclarationReference> global, ILookup<Identifier, IndexNode<NodePath>> own, ReportDataItems.DataItem item)
	{
		// Every item reads its own context, so the nested data items built below each sit at their
		// own node path rather than their parent's.
		var context = at(item.Item1);
		// The data item's reference is typed as a record of the table its Item2 references, with
		// no positions.
		var typed = new TypedIdentifier(item.Item1, TypeDefinition.NewTypeRecord(item.Item2.Reference, ImmutableArray<Position>.Empty));
		var vm = new ReportDataItemViewModel(context, global(DeclarationReference.NewReportDataItemDeclarationReference(typed)), item.Item1, item.Item2, true, obsoleteOf(item.Item4));
		// Index nodes are looked up by the data item's identifier. A LINQ lookup yields an empty
		// sequence for a missing key, so an item with no indexed properties or triggers simply
		// gets none.
		addOwn(context, own[item.Item1], vm.properties, vm.triggers);
		// Columns and nested data items are added in element order, and any other kind of element
		// is ignored. Nested items recurse with the same at, global and own, so the whole tree
		// shares one path map and one lookup.
		foreach (var element in item.Item3.Flatten())
		{
			if (element is ReportElement.ColumnElement columns)
				foreach (var column in columns.Item.Flatten())
					vm.AddColumn(reportColumn(at, global, own, column));
			else if (element is ReportElement.DataItemElement nested)
				foreach (var child in nested.Item.Flatten())
					vm.AddDataItem(reportDataItem(at, global, own, child));
		}
		// Snapshot comes after all properties, triggers, columns and child items are added, and
		// linking comes last. This is the order every builder here follows.
		vm.Snapshot();
		return linked(vm, context, Link.NewReportDataItemLink(item.Item1));
	}

	static ReportColumnViewModel reportColumn(Func<Identifier, ObjectContextViewModel> at, Func<DeclarationReference, DeclarationReference> global, ILookup<Identifier, IndexNode<NodePath>> own, ReportColumns.Column column)
	{
		// A column gets a globalized column reference, its Item4 and the obsolete state read from
		// Item3.
		var vm = new ReportColumnViewModel(at(column.Item1), global(DeclarationReference.NewReportColumnDeclarationReference(column.Item1)), column.Item1, column.Item4, true, obsoleteOf(column.Item3));
		// Columns take properties only: with null triggers, addOwn skips trigger nodes.
		addOwn(at(column.Item1), own[column.Item1], vm.properties, null);
		// The column's expression lines come from its Item2 expression and Item4, and are read at
		// the column's context.
		addExpressionLines(vm.context, column.Item2, column.Item4, vm.AddExpressionCodeLine);
		vm.Snapshot();
		return linked(vm, at(column.Item1), Link.NewReportColumnLink(column.Item1, FSharpValueOption<Identifier>.ValueNone));
	}

	/// <summary>A report's request page, with its properties, the layout and action areas it shows,
	/// its triggers, variables and procedures.</summary>
	static RequestPageViewModel requestPageOf(Func<Identifier, ObjectContextViewModel> at, Func<DeclarationReference, DeclarationReference> global, ILookup<Identifier, IndexNode<NodePath>> own,
		Tuple<Property, FSharpOption<PageLayout>, FSharpOption<PageActions>, Tuple<FSharpList<VariableDeclarations>, ProcedureDeclaration, EventDeclaration, ImmutableArray<Position>>, Identifier, ImmutableArray<Position>> requestPage)
	{
		// The request page's context comes from Item5, which is also its link key.
		var context = at(requestPage.Item5);
		var vm = new RequestPageViewModel(context, true, obsoleteOf(requestPage.Item1));
		// Layout and action areas are built with the same builders as a page's, so their controls
		// and actions recurse the same way.
		if (requestPage.Item2 is { } layout)
			vm.controlAreas.AddRange(layout.Value.Item1.Flatten().Select(area => controlArea(at, global, own, area)));
		if (requestPage.Item3 is { } actions)
			vm.actionAreas.AddRange(actions.Value.Item1.Flatten().Select(area => actionArea(at, global, own, area)));
		// This request page passes its properties list, so property rows are kept.
		addRequestPageCode(at, requestPage, vm.properties, vm.triggers, vm.variables, vm.procedures);
		vm.Snapshot();
		return linked(vm, context, Link.NewRequestPageLink(requestPage.Item5));
	}

	/// <summary>A request page's properties (where its row holds them, read at the request page's
	/// node path) and triggers, its variables (its labels are the object's, addDeclarations) and
	/// procedures, these each read at its own node path, in the order the request page declares
	/// them.</summary>
	static void addRequestPageCode<TLayout, TActions>(Func<Identifier, ObjectContextViewModel> at,
		Tuple<Property, FSharpOption<TLayout>, FSharpOption<TActions>, Tuple<FSharpList<VariableDeclarations>, ProcedureDeclaration, EventDeclaration, ImmutableArray<Position>>, Identifier, ImmutableArray<Position>> requestPage,
		List<PropertyViewModel> properties, List<TriggerViewModel> triggers, List<VariableViewModel> variables, List<ProcedureViewModel> procedures)
	{
		// Properties and triggers here come from syntax, not from the index, and all of them sit
		// at the request page's own node path.
		var requestPageContext = at(requestPage.Item5);
		// A trigger gets a new TriggerStep whose parent is the request page's node path, with a
		// header from Item2 and Item4 and positions from Item6. Anything else becomes a property
		// row at that path, or is dropped when properties is null.
		foreach (var p in requestPage.Item1.SimpleProperties())
		{
			// A request page's trigger has no node of the snapshot; its step is the one the fold makes.
			if (p is Property.TriggerProperty trigger)
				triggers.Add(createTrigger(requestPageContext.WithNodePath(NodePath.NewTriggerStep(
					new Step<TriggerHeader>(requestPageContext.NodePath, new TriggerHeader(trigger.Item2, trigger.Item4), trigger.Item6))), trigger));
			else
				properties?.Add(new PropertyViewModel(requestPageContext, p.name().Position, p.name().Name, p.ValueText, SyntaxView.Active));
		}
		// Variables are read from each section of Item4.Item1, with labels and text constants
		// filtered out. Each remaining variable is global-scoped, passing null, and read at the
		// path found for its own identifier instance.
		foreach (var section in requestPage.Item4.Item1)
			foreach (var v in section.Flatten().Where(v => v.TypeDefinition is not (TypeDefinition.TypeLabel or TypeDefinition.TypeTextConst)))
				variables.Add(createVariable(at(v.Identifier), v, VariableScope.NewGlobal(null)));
		// Each procedure is placed at the path found for its identifier, Item1.Item3. The index
		// node wraps the procedure syntax with that path as its context, plus the procedure's
		// Item3.
		foreach (var procedure in requestPage.Item4.Item2.Flatten())
		{
			var context = at(procedure.Item1.Item3);
			procedures.Add(createProcedure(context, new ProcedureIndexNode<NodePath>(FSharpOption<NodePath>.Some(context.NodePath), procedure, procedure.Item3)));
		}
		// Every procedure in the list is snapshotted once the list is complete, including any the
		// list held before this call.
		procedures.ForEach(p => p.Snapshot());
	}

	static PageControlAreaViewModel controlArea(Func<Identifier, ObjectContextViewModel> at, Func<DeclarationReference, DeclarationReference> global, ILookup<Identifier, IndexNode<NodePath>> own, PageControlArea.ControlArea area)
	{
		var context = at(area.Item1);
		var vm = new PageControlAreaViewModel(context, global(DeclarationReference.NewPageControlDeclarationReference(area.Item1)), area.Item1);
		// An area takes properties only: with null triggers, addOwn ignores trigger nodes.
		addOwn(context, own[area.Item1], vm.properties, null);
		// The area's controls are built recursively from its Item2, each at its own node path.
		vm.controls.AddRange(area.Item2.Flatten().Select(control => pageControl(at, global, own, control)));
		vm.Snapshot();
		return linked(vm, context, Link.NewPageControlAreaLink(area.Item1));
	}

	/// <summary>A control of a page's layout: a field, a group (of any kind, with its controls and
	/// actions), a part (with the page it shows), a system or chart part, a user control (with its
	/// control add-in) or a label.</summary>
	static PageControlViewModel pageControl(Func<Identifier, ObjectContextViewModel> at, Func<DeclarationReference, DeclarationReference> global, ILookup<Identifier, IndexNode<NodePath>> own, ConcretePageControl control)
	{
		// The control's identifier instance drives its context, its reference and the lookup of
		// its index nodes.
		Identifier id = control.Identifier;
		var context = at(id);
		DeclarationReference declRef = global(DeclarationReference.NewPageControlDeclarationReference(id));
		PageControlViewModel vm;
		switch (control)
		{
			// A field's table relations are gathered before its properties. Every property index
			// node under the field's identifier is scanned, whatever the property, and contributes
			// each TableRelation it holds, so a field without any gets an empty list.
			case ConcretePageControl.PageField f:
				var field = new FieldControlViewModel(context, declRef, id, true, obsoleteOf(f.Item3));
				// A TableRelation property's relations, each read at its property's node path.
				foreach (var p in own[id].OfType<PropertyIndexNode<NodePath>>())
					foreach (var relation in p.TableRelations)
						field.tableRelations.Add(createTableRelation(context.WithNodePath(p.Context.Value), relation, SyntaxView.Active));
				vm = field;
				break;
			// A group builds its controls first, then its actions, both recursively with the same
			// lookup. Its Item1 is passed to the view model unchanged.
			case ConcretePageControl.PageGroupControl g:
				var group = new PageGroupControlViewModel(context, g.Item1, declRef, id, true, obsoleteOf(g.Item3));
				group.controls.AddRange(g.Item4.Flatten().Select(c => pageControl(at, global, own, c)));
				group.actions.AddRange(g.Item5.Flatten().Select(a => pageAction(at, global, own, a)));
				vm = group;
				break;
			// The object a part shows is resolved from the part's own context through
			// objectReference.
			case ConcretePageControl.PagePart p:
				vm = new PagePartViewModel(context, declRef, id, objectReference(context, p.Item2), true, obsoleteOf(p.Item3));
				break;
			case ConcretePageControl.PageSystemPart sp:
				vm = new SystemPartControlViewModel(context, declRef, id, sp.Item2, true, obsoleteOf(sp.Item3));
				break;
			case ConcretePageControl.PageChartPart cp:
				vm = new ChartPartControlViewModel(context, declRef, id, cp.Item2, true, obsoleteOf(cp.Item3));
				break;
			// A user control passes its reference both as text, Item2.Reference.ToString(), and as
			// a resolved object reference. No obsolete state is passed for it.
			case ConcretePageControl.PageUserControl u:
				vm = new PageUserControlViewModel(context, declRef, id, u.Item2.Reference.ToString(), objectReference(context, u.Item2));
				break;
			// The default branch casts to a label, so every other control kind must be matched by
			// the cases above. Anything else throws an InvalidCastException here.
			default:
				vm = new LabelControlViewModel(context, declRef, id, true, obsoleteOf(((ConcretePageControl.PageLabel)control).Item2));
				break;
		}
		// Only fields and user controls have a triggers list. Groups, parts, system parts, chart
		// parts and labels pass null, so addOwn skips their trigger nodes. The cast to Action on
		// the first arm fixes the tuple's type for the other arms.
		var (properties, triggers, snapshot) = vm switch
		{
			FieldControlViewModel c => (c.properties, c.triggers, (Action)c.Snapshot),
			PageUserControlViewModel c => (c.properties, c.triggers, c.Snapshot),
			PageGroupControlViewModel c => (c.properties, null, c.Snapshot),
			PagePartViewModel c => (c.properties, null, c.Snapshot),
			SystemPartControlViewModel c => (c.properties, null, c.Snapshot),
			ChartPartControlViewModel c => (c.properties, null, c.Snapshot),
			_ => (((LabelControlViewModel)vm).properties, (List<TriggerViewModel>)null, ((LabelControlViewModel)vm).Snapshot),
		};
		// Properties are added after the kind-specific children, such as a group's controls or a
		// field's relations. Trigger events follow, and the snapshot comes last.
		addOwn(context, own[id], properties, triggers);
		// addControlTriggerEvents is called after the triggers are in place and before the
		// snapshot.
		addControlTriggerEvents(context, vm);
		snapshot();
		return linked(vm, context, Link.NewPageControlLink(id, FSharpValueOption<Identifier>.ValueNone));
	}

	static PageActionAreaViewModel actionArea(Func<Identifier, ObjectContextViewModel> at, Func<DeclarationReference, DeclarationReference> global, ILookup<Identifier, IndexNode<NodePath>> own, PageActionArea.ActionArea area)
	{
		var context = at(area.Item1);
		var vm = new PageActionAreaViewModel(context, global(DeclarationReference.NewPageActionDeclarationReference(area.Item1)), area.Item1, true, obsoleteOf(area.Item3));
		// An action area takes properties only: with null triggers, addOwn ignores trigger nodes.
		addOwn(context, own[area.Item1], vm.properties, null);
		vm.actions.AddRange(area.Item2.Flatten().Select(action => pageAction(at, global, own, action)));
		vm.Snapshot();
		return linked(vm, context, Link.NewPageActionAreaLink(area.Item1));
	}

	/// <summary>An action of a page: an action, a group (with its actions), a reference to an action,
	/// a separator, a custom or a system action.</summary>
	static BasePageActionViewModel pageAction(Func<Identifier, ObjectContextViewModel> at, Func<DeclarationReference, DeclarationReference> global, ILookup<Identifier, IndexNode<NodePath>> own, ConcretePageAction action)
	{
		// Actions follow the same pattern as controls: the identifier instance gives the context,
		// the reference and the index lookup.
		Identifier id = action.Identifier;
		var context = at(id);
		DeclarationReference declRef = global(DeclarationReference.NewPageActionDeclarationReference(id));
		BasePageActionViewModel vm;
		switch (action)
		{
			// A group's actions recurse through pageAction, so nested groups build to any depth.
			case ConcretePageAction.PageActionGroup g:
				var group = new PageActionGroupViewModel(context, declRef, id, true, obsoleteOf(g.Item2));
				group.actions.AddRange(g.Item3.Flatten().Select(a => pageAction(at, global, own, a)));
				vm = group;
				break;
			case ConcretePageAction.PageActionRef r:
				vm = new PageActionRefViewModel(context, declRef, id, r.Item2, true, obsoleteOf(r.Item3));
				break;
			case ConcretePageAction.PageActionSeparator sep:
				vm = new PageActionSeparatorViewModel(context, declRef, id, true, obsoleteOf(sep.Item2));
				break;
			case ConcretePageAction.PageCustomAction c:
				vm = new PageCustomActionViewModel(context, declRef, id, true, obsoleteOf(c.Item2));
				break;
			case ConcretePageAction.PageSystemAction sa:
				vm = new PageSystemActionViewModel(context, declRef, id, true, obsoleteOf(sa.Item3));
				break;
			// The default branch casts to a plain action, so every other action kind must be
			// matched by the cases above.
			default:
				vm = new PageActionViewModel(context, declRef, id, true, obsoleteOf(((ConcretePageAction.PageAction)action).Item2));
				break;
		}
		// Actions, action groups and system actions carry triggers. Action references, custom
		// actions and separators pass null, so their trigger nodes are skipped.
		var (properties, triggers, snapshot) = vm switch
		{
			PageActionViewModel a => (a.properties, a.triggers, (Action)a.Snapshot),
			PageActionGroupViewModel a => (a.properties, a.triggers, a.Snapshot),
			PageSystemActionViewModel a => (a.properties, a.triggers, a.Snapshot),
			PageActionRefViewModel a => (a.properties, null, a.Snapshot),
			PageCustomActionViewModel a => (a.properties, null, a.Snapshot),
			_ => (((PageActionSeparatorViewModel)vm).properties, (List<TriggerViewModel>)null, ((PageActionSeparatorViewModel)vm).Snapshot),
		};
		addOwn(context, own[id], properties, triggers);
		addControlTriggerEvents(context, vm);
		snapshot();
		return linked(vm, context, Link.NewPageActionLink(id));
	}

	/// <summary>An area's, a control's or an action's (or a report's or query's element's) properties
	/// and triggers, each read at its own node path (so its searches and flows are its own), in the
	/// order the object is read.</summary>
	static void addOwn(ObjectContextViewModel context, IEnumerable<IndexNode<NodePath>> declarations, List<PropertyViewModel> properties, List<TriggerViewModel> triggers)
	{
		// Declarations are handled in the order the lookup yields them. Each gets the context at
		// its own index node's Context.Value, which assumes every node passed here carries a
		// context.
		foreach (var declaration in declarations)
		{
			var at = context.WithNodePath(declaration.Context.Value);
			// When triggers is null, the null-conditional call does not evaluate its argument, so
			// neither the cast nor createTrigger runs. properties has no such guard, so callers
			// passing null properties first filter to trigger nodes with OfType, as the Modify
			// cases do.
			if (declaration is PropertyIndexNode<NodePath> property)
				properties.Add(createProperty(at, property, SyntaxView.Active));
			else
				triggers?.Add(createTrigger(at, ((TriggerIndexNode<NodePath>)declaration).Node));
		}
	}

	/// <summary>A page extension's change of the page's layout: controls added at an anchor, a
	/// control's properties and triggers modified, controls moved.</summary>
	static ControlChangeViewModel controlChange(Func<Identifier, ObjectContextViewModel> at, Func<DeclarationReference, DeclarationReference> global, ILookup<Identifier, IndexNode<NodePath>> own, ConcreteControlChange change)
	{
		ControlChangeViewModel vm;
		switch (change)
		{
			// An Add change is made at its anchor's context (Item2) and passes Item1 through
			// unchanged. Its added controls are built as full page controls with their own paths
			// and index nodes.
			case ConcreteControlChange.Add add:
				var added = new AddControlChangeViewModel(at(add.Item2), add.Item2, add.Item1, ListModule.OfSeq(add.Item3.Flatten().Select(c => pageControl(at, global, own, c))));
				added.Snapshot();
				vm = added;
				break;
			// A Modify change takes its properties from syntax, all at the modified control's
			// path, and discards the triggers the syntax lists. Its triggers come instead from the
			// index nodes under the control's identifier, each at its own path.
			case ConcreteControlChange.Modify modify:
				var modified = new ModifyControlChangeViewModel(at(modify.Item1), modify.Item1);
				addPropertiesAndTriggers(at(modify.Item1), modify.Item2, modified.AddProperty, _ => { });
				addOwn(at(modify.Item1), own[modify.Item1].OfType<TriggerIndexNode<NodePath>>(), null, modified.triggers);
				modified.Snapshot();
				vm = modified;
				break;
			// Any change that is neither an add nor a modify is cast to a move, which carries its
			// items and needs no index lookup.
			default:
				var move = (ConcreteControlChange.Move)change;
				var moved = new MoveControlChangeViewModel(at(move.Item2), move.Item2, move.Item1, move.Item3);
				moved.Snapshot();
				vm = moved;
				break;
		}
		// Each kind stores its own identifier in vm.identifier, so the context and link are taken
		// from that field after the switch.
		return linked(vm, at(vm.identifier), Link.NewPageControlChangeLink(vm.identifier));
	}

	/// <summary>
	/// Mirrors controlChange for a page's actions: adds recurse into pageAction, modifies take
	/// syntax properties and indexed triggers, and moves only carry their items.
	/// </summary>
	static ActionChangeViewModel actionChange(Func<Identifier, ObjectContextViewModel> at, Func<DeclarationReference, DeclarationReference> global, ILookup<Identifier, IndexNode<NodePath>> own, ConcreteActionChange change)
	{
		ActionChangeViewModel vm;
		switch (change)
		{
			case ConcreteActionChange.Add add:
				// Added actions are built as full page actions, with their own paths and index
				// nodes.
				var added = new AddActionChangeViewModel(at(add.Item2), add.Item2, add.Item1, ListModule.OfSeq(add.Item3.Flatten().Select(a => pageAction(at, global, own, a))));
				added.Snapshot();
				vm = added;
				break;
			case ConcreteActionChange.Modify modify:
				var modified = new ModifyActionChangeViewModel(at(modify.Item1), modify.Item1);
				// As with controls, the syntax triggers are discarded and the triggers come from
				// the index nodes, filtered by OfType before addOwn.
				addPropertiesAndTriggers(at(modify.Item1), modify.Item2, modified.AddProperty, _ => { });
				addOwn(at(modify.Item1), own[modify.Item1].OfType<TriggerIndexNode<NodePath>>(), null, modified.triggers);
				modified.Snapshot();
				vm = modified;
				break;
			default:
				var move = (ConcreteActionChange.Move)change;
				var moved = new MoveActionChangeViewModel(at(move.Item2), move.Item2, move.Item1, move.Item3);
				moved.Snapshot();
				vm = moved;
				break;
		}
		return linked(vm, at(vm.identifier), Link.NewPageActionChangeLink(vm.identifier));
	}

	/// <summary>A page's view (or one a page extension adds), with its properties and its own control changes.</summary>
	static PageViewViewModel pageView(Func<Identifier, ObjectContextViewModel> at, Func<DeclarationReference, DeclarationReference> global, ILookup<Identifier, IndexNode<NodePath>> own,
		Tuple<Identifier, Property, FSharpOption<PageExtensionLayout>, ImmutableArray<Position>> view)
	{
		// A view's context, reference and link all come from its Item1 identifier.
		var context = at(view.Item1);
		var vm = new PageViewViewModel(context, global(DeclarationReference.NewPageViewDeclarationReference(view.Item1)), view.Item1, true, obsoleteOf(view.Item2));
		addOwn(context, own[view.Item1], vm.properties, null);
		// A view can carry its own layout changes, which are built as control changes with the
		// same lookup after the view's properties.
		if (view.Item3 is { } layout)
			vm.controlChanges.AddRange(layout.Value.Item1.Flatten().Select(change => controlChange(at, global, own, change)));
		vm.Snapshot();
		return linked(vm, context, Link.NewPageViewLink(view.Item1));
	}

	static ViewChangeViewModel viewChange(Func<Identifier, ObjectContextViewModel> at, Func<DeclarationReference, DeclarationReference> global, ILookup<Identifier, IndexNode<NodePath>> own, ConcreteViewChange change)
	{
		// An identifier whose name has length zero becomes None, meaning no anchor, and any other
		// becomes Some of itself. Context and link still use the identifier itself in both cases.
		FSharpOption<Identifier> anchor(Identifier id) => id.Name.Length == 0 ? null : FSharpOption<Identifier>.Some(id);
		switch (change)
		{
			case ConcreteViewChange.AddView add:
				// views is lazy: ListModule.OfSeq enumerates it once, so each view model is built
				// exactly once and before added's Snapshot.
				var views = add.Item3.Select(view => pageView(at, global, own, view));
				var added = new AddViewChangeViewModel(at(add.Item2), anchor(add.Item2), add.Item1, ListModule.OfSeq(views));
				added.Snapshot();
				return linked(added, at(add.Item2), Link.NewPageViewChangeLink(add.Item2));
			// A view Modify takes syntax properties only and discards the syntax triggers. Unlike
			// control and action modifies, it adds no indexed triggers.
			case ConcreteViewChange.ModifyView modify:
				var modified = new ModifyViewChangeViewModel(at(modify.Item1), modify.Item1);
				addPropertiesAndTriggers(at(modify.Item1), modify.Item2, modified.AddProperty, _ => { });
				modified.Snapshot();
				return linked(modified, at(modify.Item1), Link.NewPageViewChangeLink(modify.Item1));
			default:
				var move = (ConcreteViewChange.MoveView)change;
				var moved = new MoveViewChangeViewModel(at(move.Item2), anchor(move.Item2), move.Item1, move.Item3);
				moved.Snapshot();
				return linked(moved, at(move.Item2), Link.NewPageViewChangeLink(move.Item2));
		}
	}

	/// <summary>A report extension's change of the report's data set: columns added to a data item,
	/// data items added at an anchor, a data item's properties and triggers modified.</summary>
	static ReportDataItemChangeViewModel dataSetChange(Func<Identifier, ObjectContextViewModel> at, Func<DeclarationReference, DeclarationReference> global, ILookup<Identifier, IndexNode<NodePath>> own, ConcreteDataSetChange change)
	{
		switch (change)
		{
			// AddColumns is made at the context of the data item it extends (Item1). Its columns
			// are built like a report's own, with properties and expression lines.
			case ConcreteDataSetChange.AddColumns columns:
				var addedColumns = new AddColumnsReportChangeViewModel(at(columns.Item1), columns.Item1);
				foreach (var column in columns.Item2.Flatten())
					addedColumns.AddColumn(reportColumn(at, global, own, column));
				addedColumns.Snapshot();
				return linked(addedColumns, at(columns.Item1), Link.NewReportAddColumnsLink(columns.Item1));
			// AddDataItems is made at its anchor (Item2). elementPaths keys add-data-items steps
			// by their anchor, so at finds that step when Item2 is the same instance.
			case ConcreteDataSetChange.AddDataItems items:
				var addedItems = new AddDataItemsReportChangeViewModel(at(items.Item2), items.Item2, items.Item1);
				foreach (var item in items.Item3.Flatten())
					addedItems.AddDataItem(reportDataItem(at, global, own, item));
				addedItems.Snapshot();
				return linked(addedItems, at(items.Item2), Link.NewReportAddDataItemsLink(items.Item2));
			// Any other change is cast to a Modify: syntax properties, with triggers taken from
			// the index nodes under the data item's identifier.
			default:
				var modify = (ConcreteDataSetChange.Modify)change;
				var modified = new ModifyDataSetItemReportChangeViewModel(at(modify.Item1), modify.Item1);
				addPropertiesAndTriggers(at(modify.Item1), modify.Item2, modified.AddProperty, _ => { });
				addOwn(at(modify.Item1), own[modify.Item1].OfType<TriggerIndexNode<NodePath>>(), null, modified.triggers);
				modified.Snapshot();
				return linked(modified, at(modify.Item1), Link.NewReportModifyDataSetLink(modify.Item1));
		}
	}

	/// <summary>A change's properties and triggers, which the syntax keeps in one list.</summary>
	static void addPropertiesAndTriggers(ObjectContextViewModel context, Property properties, Action<PropertyViewModel> addProperty, Action<TriggerViewModel> addTrigger)
	{
		// All rows sit at the single context given, not at their own paths. Each call shown here
		// passes a trigger action that discards its argument, so triggers appear only where a
		// caller also adds indexed triggers.
		foreach (var p in properties.SimpleProperties())
		{
			if (p is Property.TriggerProperty trigger)
				addTrigger(createTrigger(context, trigger));
			else
				addProperty(new PropertyViewModel(context, p.name().Position, p.name().Name, p.ValueText, SyntaxView.Active));
		}
	}

	/// <summary>The object a part or user control shows, resolved from the object (left unqualified
	/// when it does not resolve).</summary>
	static ObjectReferenceViewModel objectReference(ObjectContextViewModel context, ObjectReference oref)
	{
		WorkspaceViewModel workspace = MemoryManagement.Deref(context.workspaceRef);
		// The reference is resolved relative to the context's node path, against the workspace
		// symbols.
		DeclarationReference resolved = SemanticAnalysis.ResolveObjectReference(context.NodePath, oref, workspace.Context.Symbols);
		// A resolvable reference is qualified with its module GUID and the resolved object.
		// Otherwise the original reference is kept with no module, so the row shows the name as
		// written.
		return workspace.FindOrCreateObjectReference(resolved.IsResolvable
			? new QualifiableObjectReference(FSharpValueOption<Guid>.NewValueSome(resolved.ObjectRef.Module), resolved.ObjectRef.Object)
			: new QualifiableObjectReference(FSharpValueOption<Guid>.ValueNone, oref));
	}

	/// <summary>A query's data item, with its properties, its columns and filters (each with its
	/// properties) and the data items in it; each property read at its own node path.</summary>
	static QueryDataItemViewModel queryDataItem(Func<Identifier, ObjectContextViewModel> at, Func<DeclarationReference, DeclarationReference> global, ILookup<Identifier, IndexNode<NodePath>> own, AbstractQueryElement.QueryDataItem item)
	{
		var context = at(item.Item1);
		var typed = new TypedIdentifier(item.Item1, TypeDefinition.NewTypeRecord(item.Item2.Reference, ImmutableArray<Position>.Empty));
		var vm = new QueryDataItemViewModel(context, global(DeclarationReference.NewQueryDataItemDeclarationReference(typed)), item.Item1, item.Item2);
		// A query data item takes properties only: with null triggers, addOwn skips trigger nodes.
		addOwn(context, own[item.Item1], vm.properties, null);
		foreach (var element in item.Item3.Flatten())
		{
			switch (element)
			{
				// A column's reference carries the column, its owning data item, the defining
				// object and Item2, with null last. The data item's Item2 is also passed to the
				// view model.
				case AbstractQueryElement.QueryColumn column:
					var columnVm = new QueryColumnViewModel(at(column.Item1), global(DeclarationReference.NewQueryColumnDeclarationReference(column.Item1, item.Item1, context.DefinedInObject, column.Item2, null)),
						column.Item1, item.Item2, column.Item2, true, obsoleteOf(column.Item3));
					addOwn(at(column.Item1), own[column.Item1], columnVm.properties, null);
					columnVm.Snapshot();
					vm.AddColumn(linked(columnVm, at(column.Item1), Link.NewQueryColumnLink(column.Item1)));
					break;
				// A filter is built like a column but with a filter reference, and likewise takes
				// properties only.
				case AbstractQueryElement.QueryFilter filter:
					var filterVm = new QueryFilterViewModel(at(filter.Item1), global(DeclarationReference.NewQueryFilterDeclarationReference(filter.Item1)),
						filter.Item1, item.Item2, filter.Item2, true, obsoleteOf(filter.Item3));
					addOwn(at(filter.Item1), own[filter.Item1], filterVm.properties, null);
					filterVm.Snapshot();
					vm.AddFilter(linked(filterVm, at(filter.Item1), Link.NewQueryFilterLink(filter.Item1)));
					break;
				// Nested data items recurse in element order, among the columns and filters, with
				// the same lookup.
				case AbstractQueryElement.QueryDataItem child:
					vm.AddDataItem(queryDataItem(at, global, own, child));
					break;
			}
		}
		vm.Snapshot();
		return linked(vm, context, Link.NewQueryDataItemLink(item.Item1));
	}

	/// <summary>An xmlport's node (with the nodes under it), with its properties and triggers.</summary>
	static XmlPortNodeViewModel xmlPortNode(Func<Identifier, ObjectContextViewModel> at, Func<DeclarationReference, DeclarationReference> global, ILookup<Identifier, IndexNode<NodePath>> own, AbstractXmlPortNode node)
	{
		switch (node)
		{
			// A table element's reference is record-typed from Item2's table, as for report data
			// items. Its child nodes recurse after its properties and triggers.
			case AbstractXmlPortNode.TableElement table:
			{
				var typed = new TypedIdentifier(table.Item1, TypeDefinition.NewTypeRecord(table.Item2.Reference, ImmutableArray<Position>.Empty));
				var vm = new XmlPortTableElementViewModel(at(table.Item1), global(DeclarationReference.NewXmlPortTableElementDeclarationReference(typed)), table.Item1, table.Item2);
				addOwn(at(table.Item1), own[table.Item1], vm.properties, vm.triggers);
				foreach (var child in table.Item3.Flatten())
					vm.AddSubNode(xmlPortNode(at, global, own, child));
				vm.Snapshot();
				return linked(vm, at(table.Item1), Link.NewXmlPortTableElementLink(table.Item1));
			}
			// A text element gets its own reference, its properties and triggers, and then its
			// child nodes.
			case AbstractXmlPortNode.TextElement text:
			{
				var vm = new XmlPortTextElementViewModel(at(text.Item1), global(DeclarationReference.NewXmlPortTextElementDeclarationReference(text.Item1)), text.Item1);
				addOwn(at(text.Item1), own[text.Item1], vm.properties, vm.triggers);
				foreach (var child in text.Item2.Flatten())
					vm.AddSubNode(xmlPortNode(at, global, own, child));
				vm.Snapshot();
				return linked(vm, at(text.Item1), Link.NewXmlPortTextElementLink(text.Item1));
			}
			// A field element gets no declaration reference. Its child nodes are added before its
			// expression lines, which come from Item2 and Item5.
			case AbstractXmlPortNode.FieldElement field:
			{
				var vm = new XmlPortFieldElementViewModel(at(field.Item1), field.Item1, field.Item5);
				addOwn(at(field.Item1), own[field.Item1], vm.properties, vm.triggers);
				vm.subNodes.AddRange(field.Item3.Flatten().Select(child => xmlPortNode(at, global, own, child)));
				addExpressionLines(vm.context, field.Item2, field.Item5, vm.expCodeLines.Add);
				vm.Snapshot();
				return linked(vm, at(field.Item1), Link.NewXmlPortFieldElementLink(field.Item1));
			}
			// A text attribute has no child nodes, only properties and triggers.
			case AbstractXmlPortNode.TextAttribute attribute:
			{
				var vm = new XmlPortTextAttributeViewModel(at(attribute.Item1), global(DeclarationReference.NewXmlPortTextAttributeDeclarationReference(attribute.Item1)), attribute.Item1);
				addOwn(at(attribute.Item1), own[attribute.Item1], vm.properties, vm.triggers);
				vm.Snapshot();
				return linked(vm, at(attribute.Item1), Link.NewXmlPortTextAttributeLink(attribute.Item1));
			}
			// The default branch casts to a field attribute, so every other node kind must be
			// matched by the cases above. Its expression lines come from Item2 and Item4.
			default:
			{
				var fieldAttribute = (AbstractXmlPortNode.FieldAttribute)node;
				var vm = new XmlPortFieldAttributeViewModel(at(fieldAttribute.Item1), fieldAttribute.Item1, fieldAttribute.Item4);
				addOwn(at(fieldAttribute.Item1), own[fieldAttribute.Item1], vm.properties, vm.triggers);
				addExpressionLines(vm.context, fieldAttribute.Item2, fieldAttribute.Item4, vm.AddExpressionCodeLine);
				vm.Snapshot();
				return linked(vm, at(fieldAttribute.Item1), Link.NewXmlPortFieldAttributeLink(fieldAttribute.Item1));
			}
		}
	}

	/// <summary>
	/// Gives the identifier of either label kind. Any label that is not a plain label is cast to a
	/// multi-language label.
	/// </summary>
	static Identifier labelName(ReportLabel label) => label is ReportLabel.Label l ? l.Item1 : ((ReportLabel.MultiLanguageLabel)label).Item1;

	/// <summary>While the setting shows them, the procedures of the interfaces the object inherits
	/// them from (those it implements and those these extend, nearest first), each interface's
	/// under a title naming it, read at their node paths in the interface.</summary>
	static void addInheritedProcedures(ObjectViewModel page, ObjectContextViewModel context, WorkspaceViewModel workspace, int objectSymbol)
	{
		// When the setting is off, nothing is added and the symbol index is not read.
		if (!PrismSettings.Instance.ShowInheritedInterfaceProcedures)
			return;
		WorkspaceSymbolIndex symbols = workspace.Context.Symbols;
		// One group is added for each interface symbol the index returns, in the order it returns
		// them.
		foreach (int declaring in symbols.InterfacesDeclaringInheritedProcedures(objectSymbol))
		{
			var node = symbols.Object(declaring);
			// A snapshot index is built for the interface's module and object. Only its procedure
			// nodes are kept, each read at its own node path inside the interface.
			var procedures = context.CreateSnapshotIndex(node.ModuleId, node.Object).Nodes.OfType<ProcedureIndexNode<NodePath>>()
				.Select(p => createProcedure(context.WithNodePath(p.Context.Value), p)).ToList();
			procedures.ForEach(p => p.Snapshot());
			// The group's title references the interface qualified by its module and name
			// reference, together with the interface's namespace.
			var from = new InheritedFromViewModel
			{
				objectRef = workspace.FindOrCreateObjectReference(new QualifiableObjectReference(FSharpValueOption<Guid>.NewValueSome(node.ModuleId), node.NameReference)),
				namespaceName = new Vallavan.Prism.Mvvm.ViewModels.Al.Object.NamespaceNameViewModel(workspace.Context, node.Object.Namespace),
			};
			page.AddInheritedProcedureGroup(from, procedures);
		}
	}

	/// <summary>The object's relations: its namespace and usings, the object it extends or
	/// customizes, the interfaces it implements, the objects that extend or customize it, the
	/// objects that implement or extend it (an interface), and the objects it uses and that use it
	/// (the object graph's dependencies of each kind).</summary>
	static void addRelations(ObjectViewModel page, ObjectContextViewModel context, WorkspaceViewModel workspace, int objectSymbol)
	{
		WorkspaceSymbolIndex symbols = workspace.Context.Symbols;
		// The relations are read from the object as the symbol index holds it, not from the page's
		// syntax.
		AlObject o = symbols.Object(objectSymbol).Object;
		// reference qualifies a symbol's object with its module, for objects found through the
		// index.
		ObjectReferenceViewModel reference(int symbol)
		{
			var q = symbols.Object(symbol).QualifiedNameReference;
			return workspace.FindOrCreateObjectReference(new QualifiableObjectReference(FSharpValueOption<Guid>.NewValueSome(q.Module), q.Object));
		}
		// resolved tries to resolve the reference relative to this object's symbol. On failure it
		// keeps the reference as written, with no module.
		ObjectReferenceViewModel resolved(ObjectReference oref) =>
			symbols.TryObjectSymbol(objectSymbol, oref) is { IsSome: true } s ? reference(s.Item)
				: workspace.FindOrCreateObjectReference(new QualifiableObjectReference(FSharpValueOption<Guid>.ValueNone, oref));

		// A namespace row is added only when the namespace has at least one identifier.
		if (o.Namespace.Identifiers.Length > 0)
			page.SetNamespaceDeclaration(new NamespaceDeclarationViewModel(context, new Vallavan.Prism.Mvvm.ViewModels.Al.Object.NamespaceNameViewModel(workspace.Context, o.Namespace)));
		foreach (var used in o.Usings)
			page.AddUsingDirective(new UsingDirectiveViewModel(context, new Vallavan.Prism.Mvvm.ViewModels.Al.Object.NamespaceNameViewModel(workspace.Context, used)));
		if (o.Extends is { } extended)
		{
			// An object extended by a page customization is shown as customized, and anything else
			// as extended.
			if (o.ObjectType == ObjectType.PageCustomization)
				page.AddCustomizesObject(new CustomizesObjectViewModel(context, resolved(extended.Value)));
			else
				page.AddExtendsObject(new ExtendsObjectViewModel(context, resolved(extended.Value)));
		}
		// For an interface, its Implements list is not shown as implemented interfaces.
		if (o.ObjectType != ObjectType.Interface)
			foreach (var implemented in o.Implements)
				page.AddImplementsInterface(new ImplementsInterfaceViewModel(context, resolved(implemented)));
		// Each extension the index lists is classified by its own object type: page customizations
		// apart from other extensions.
		foreach (var extension in symbols.Extensions(objectSymbol))
		{
			if (symbols.ObjectType(extension) == ObjectType.PageCustomization)
				page.AddObjectCustomization(new CustomizationViewModel(context, reference(extension)));
			else
				page.AddObjectExtension(new ExtensionViewModel(context, reference(extension)));
		}
		var graph = symbols.ObjectGraph;
		// Only an interface lists its implementers and extenders, read as sources of Implements
		// and ExtendsInterface edges into it.
		if (o.ObjectType == ObjectType.Interface)
		{
			foreach (var implementer in graph.GetSourcesSeq(objectSymbol, ObjectDependencyKind.Implements))
				page.AddInterfaceImplementation(new InterfaceImplementationViewModel(context, reference(implementer)));
			foreach (var extending in graph.GetSourcesSeq(objectSymbol, ObjectDependencyKind.ExtendsInterface))
				page.AddInterfaceExtendedBy(new InterfaceExtendedByViewModel(context, reference(extending)));
		}
		// self is excluded from both lists, so an object's dependency on itself is not shown.
		var self = ObjectGraphNode.NewSymbolic(objectSymbol);
		// Each kind's nodes are paired with that kind and grouped by node. E.g. a node reached by
		// two kinds and another by one give two entries, the first with a set of both kinds.
		AggregateObjectGraphDependency[] dependencies(Func<ObjectDependencyKind, IEnumerable<ObjectGraphNode>> nodes) =>
			Enum.GetValues<ObjectDependencyKind>()
				.SelectMany(kind => nodes(kind).Where(n => !n.Equals(self)).Select(n => (n, kind)))
				.GroupBy(x => x.n)
				.Select(g => new AggregateObjectGraphDependency(g.Key, g.Select(x => x.kind).ToImmutableHashSet()))
				.ToArray();
		// Each usage row's filter labels are the first items of the pills DependencyKindLabels
		// gives for its usage.
		T labelled<T>(T usage) where T : ObjectUsageViewModel
		{
			usage.filterLabels = DependencyKindLabels.ofUsage(usage.usage).Select(pill => pill.Item1).ToArray();
			return usage;
		}
		// Sources of edges into self are the objects that use it. Targets of its own edges are the
		// objects it uses.
		foreach (var user in dependencies(kind => graph.GetSourcesSeq(self, kind)))
			page.AddObjectUsage(labelled(new ObjectUsedByViewModel(user, context)));
		foreach (var used in dependencies(kind => graph.GetTargetsSeq(self, kind)))
			page.AddObjectUsing(labelled(new ObjectUsingViewModel(used, context)));
		// The dependency window shows the lists as trees by module, with their kinds to filter by.
		page.Usages.ComputeMetrics();
		// Metrics for both lists are computed only after every usage row has been added.
		page.Usings.ComputeMetrics();
	}
}
