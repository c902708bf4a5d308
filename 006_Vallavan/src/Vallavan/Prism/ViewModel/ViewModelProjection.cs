using System;
using System.Collections.Generic;
using System.Collections.Immutable;
using System.Diagnostics;
using System.Linq;
using System.Reactive.Disposables;
using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Core;
using Vallavan.Basis;
using Vallavan.Index;
using Vallavan.Index.Snapshot;
using Vallavan.Index.Symbol;
using Vallavan.Semantics;
using Vallavan.Syntax;
using Vallavan.Workspace;

namespace Vallavan.Prism.ViewModel;

/// <summary>
/// The object page's projection: the shown object's declarations, read from the language model's
/// object (its index nodes in the object's node path), made into the page's view models. The
/// workspace's current object is the page this builds (the Build stage of opening an object);
/// ExtensionProjection makes an extension's properties and triggers with the same pieces.
/// </summary>
public static partial class ViewModelProjection
{
	internal static ATrace trace => ProjectionTraces.ViewModelProjectionTrace;

	/// <summary>The object page of the workspace's object with this symbol.</summary>
	public static ObjectViewModel project(WorkspaceViewModel workspace, int objectSymbol)
	{
		WorkspaceSymbolIndex symbols = workspace.Context.Symbols;
		var node = symbols.Object(objectSymbol);
		AlObject alObject = node.Object;
		QualifiedObjectReference qoref = node.QualifiedNameReference;
		// The insights are looked for over the active code graph; without one there is no analysis (and no analysis rows).
		var service = workspace.WorkspaceCodeGraph.ActiveService;
		var analysis = service == null ? null : new ObjectStaticAnalysisViewModel(workspace.Context, service, objectSymbol, false);
		NodePath top = NodePath.NewTop(new ObjectMetadataStep(node.ModuleId, objectSymbol));
		NodePath path = NodePath.NewObjectStep(new Step<AlObject>(top, alObject, ImmutableArray.Create(alObject.Position)));
		var context = new ObjectContextViewModel(
			new WeakReference<WorkspaceViewModel>(workspace), qoref, objectSymbol,
			Enumerable.Empty<int>(), Enumerable.Empty<int>(), path,
			FSharpList<ExtensionObjectMetadata>.Empty, FSharpList<InheritedInterfaceMetadata>.Empty,
			analysis, false, new CompositeDisposable(), workspace.ObjectViewSettings, null);
		var reference = workspace.FindOrCreateObjectReference(
			new QualifiableObjectReference(FSharpValueOption<Guid>.NewValueSome(node.ModuleId), node.NameReference));
		var page = new ObjectViewModel(context, reference);
		page.Link = new DeclarationLinkViewModel(context, Link.NewExternalObjectLink(qoref));
		var snapshot = context.CreateSnapshotIndex(node.ModuleId, alObject);
		addDeclarations(page, context, snapshot);
		addSections(page, context, alObject, controlDeclarations(snapshot));
		addTriggerEvents(page, context);
		addRelations(page, context, workspace, objectSymbol);
		addInheritedProcedures(page, context, workspace, objectSymbol);
		page.Snapshot();
		// The insights are looked for once each declaration's row is prepared for them.
		analysis?.Start();
		return page;
	}

	/// <summary>The object's own declarations, in the order the object is read: properties,
	/// fields (with their triggers), field changes, keys, field groups, enum values, global
	/// variables and labels, triggers, procedures, events, system fields; each is read at its own
	/// node path, so its declaration reference (searches, usages) is its own.</summary>
	internal static void addDeclarations(ObjectViewModel page, ObjectContextViewModel objectContext, ObjectSnapshotIndexNode<NodePath> snapshot)
	{
		// The view models made so far, by their node path: a declaration within another is added to
		// it, and the one it is within is added to the page once it has them all (adding shows it,
		// with the rows under it its snapshot writes).
		var made = new Dictionary<NodePath, DeclarationLinkableViewModel>(ReferenceEqualityComparer.Instance);
		var containers = new List<Action>();
		DeclarationLinkableViewModel parentOf(NodePath at)
		{
			for (NodePath p = at?.StepItem?.Parent; p != null; p = p.StepItem?.Parent)
				if (made.TryGetValue(p, out var vm))
					return vm;
			return null;
		}
		foreach (IndexNode<NodePath> node in snapshot.Nodes)
		{
			NodePath at = node.Context?.Value;
			var context = at == null ? objectContext : objectContext.WithNodePath(at);
			switch (node)
			{
				case PropertyIndexNode<NodePath> p when ownedByObject(at):
					page.AddProperty(createProperty(context, p, SyntaxView.Active));
					break;
				case PropertyIndexNode<NodePath> p when parentOf(at) is FieldModificationViewModel modification:
					modification.AddProperty(createProperty(context, p, SyntaxView.Active));
					foreach (var relation in p.TableRelations)
						modification.AddTableRelation(createTableRelation(context, relation, SyntaxView.Active));
					break;
				case TriggerIndexNode<NodePath> t when parentOf(at) is FieldViewModel owner:
					owner.AddTrigger(createTrigger(context, t.Node));
					break;
				case TriggerIndexNode<NodePath> t when parentOf(at) is FieldModificationViewModel modification:
					modification.AddTrigger(createTrigger(context, t.Node));
					break;
				case FieldIndexNode<NodePath> f:
					var fieldVm = createField(context, f);
					made[at] = fieldVm;
					containers.Add(() => { fieldVm.Snapshot(); page.AddField(fieldVm); });
					break;
				case FieldModificationIndexNode<NodePath> m:
					var modified = linked(new FieldModificationViewModel(context, m.Identifier), context, Link.NewFieldModificationLink(m.Identifier));
					made[at] = modified;
					containers.Add(() => { modified.Snapshot(); page.AddFieldModification(modified); });
					break;
				case FieldGroupIndexNode<NodePath> g:
					page.AddFieldGroup(linked(new FieldGroupViewModel(context, g.Identifier, g), context, Link.NewFieldGroupLink(g.Identifier)));
					break;
				case FieldGroupModificationIndexNode<NodePath> g:
					page.AddFieldGroupModification(linked(new FieldGroupModificationViewModel(context, g.Identifier, g.Node.Fields), context, Link.NewFieldGroupModificationLink(g.Identifier)));
					break;
				case EnumValueIndexNode<NodePath> v:
					page.AddEnumValue(linked(new EnumValueViewModel(context, v.Identifier, v.Node.Item1, true, obsoleteOf(v.Node.Item3)), context, Link.NewEnumValueLink(v.Identifier)));
					break;
				case EventIndexNode<NodePath> e:
					var ev = new EventViewModel(context, e.Identifier.Name, e.Node.Item);
					foreach (var parameter in e.Node.Item.Item3.Flatten())
						ev.AddParameter(createParameter(context, new ParameterSymbolNode<NodePath>(context.NodePath, parameter)));
					ev.Snapshot();
					page.AddEvent(linked(ev, context, Link.NewEventLink(e.Identifier)));
					break;
				case SystemFieldIndexNode<NodePath> sf:
					Link systemLink = Link.NewSystemFieldLink(sf.SystemField);
					page.AddSystemField(linked(new SystemFieldViewModel(context, sf.SystemField.Name.Name, sf.SystemField.Id, typeOf(context, sf.SystemField.Type, systemLink)), context, systemLink));
					break;
				case VariableIndexNode<NodePath> v when at != null && !ViewModelProjection.within(at) && v.TypeDefinition is TypeDefinition.TypeLabel or TypeDefinition.TypeTextConst:
					page.AddTextConst(createTextConst(context, v.Node));
					break;
				case KeyIndexNode<NodePath> k:
					page.AddKey(createKey(context, k));
					break;
				case VariableIndexNode<NodePath> v when at != null && !ViewModelProjection.within(at) && !onRequestPage(at):
					page.AddVariable(createVariable(context, v.Node, VariableScope.NewGlobal(null)));
					break;
				case TriggerIndexNode<NodePath> t when ownedByObject(at):
					page.AddTrigger(createObjectTrigger(context, t));
					break;
				case ProcedureIndexNode<NodePath> pr when !onRequestPage(at):
					page.AddProcedure(createProcedure(context, pr));
					break;
			}
		}
		foreach (var add in containers)
			add();
	}

	/// <summary>Whether the path runs through a request page (whose variables and procedures are the
	/// request page's rows, requestPageOf).</summary>
	static bool onRequestPage(NodePath path) =>
		through(path, p => p is NodePath.RequestPageStep);

	/// <summary>Whether the path runs through a procedure or trigger (a local declaration).</summary>
	static bool within(NodePath path) =>
		through(path, p => p is NodePath.ProcedureStep || p is NodePath.TriggerStep || p is NodePath.TriggerCodeStep || p is NodePath.EventStep);

	/// <summary>Whether a step above the path's own (below its top) is one the test picks.</summary>
	static bool through(NodePath path, Func<NodePath, bool> step)
	{
		for (NodePath p = path?.StepItem?.Parent; p != null && !p.IsTop; p = p.StepItem?.Parent)
		{
			if (step(p))
				return true;
		}
		return false;
	}

	static TypeDefinitionViewModel typeOf(ObjectContextViewModel context, TypeDefinition type, Link owner) =>
		new TypeDefinitionViewModel(context, new TypeDefinitionIndexNode<NodePath>(FSharpOption<NodePath>.Some(context.NodePath), type, ImmutableArray<Position>.Empty), owner);

	/// <summary>The declaration's link; while the view's settings say so, the link is registered
	/// with the workspace as the way to the item (a go to the declaration selects it).</summary>
	static T linked<T>(T item, ObjectContextViewModel context, Link link) where T : DeclarationLinkableViewModel
	{
		item.Link = new DeclarationLinkViewModel(context, link);
		if (context.ViewSettings.RegisterLinks)
			MemoryManagement.Deref(context.workspaceRef).Context.RegisterLink(context.Globalize(link), item);
		return item;
	}

	/// <summary>A procedure or trigger: linked, with its row of the object's static analysis, under
	/// the key its insights name it by.</summary>
	static T analysed<T>(T item, ObjectContextViewModel context, Link link) where T : DeclarationLinkableViewModel
	{
		if (context.analysis is { } analysis && context.Globalize(link).NavigationKey(context.Symbols) is { IsSome: true } key)
			item.StaticAnalysis = analysis.PrepareDeclaration(key.Item, WorkspaceDialogs.PropertyPath.Instance);
		return linked(item, context, link);
	}

	public static PropertyViewModel createProperty(ObjectContextViewModel context, PropertyIndexNode<NodePath> property, SyntaxView syntaxView)
	{
		Property p = property.Node;
		return new PropertyViewModel(context, property.Identifier.Position, property.Identifier.Name, p.ValueText, syntaxView);
	}

	static FieldViewModel createField(ObjectContextViewModel context, FieldIndexNode<NodePath> field)
	{
		var symbol = new FieldSymbolNode<NodePath>(context.NodePath, field.Node);
		Link link = Link.NewFieldLink(field.Identifier);
		var vm = new FieldViewModel(context, field.Identifier, field.Index, typeOf(context, field.TypeDefinition, link), symbol.Enabled, symbol.ObsoleteState, symbol.FieldClass);
		foreach (var p in symbol.Properties)
		{
			vm.AddProperty(new PropertyViewModel(context, p.Identifier.Position, p.Identifier.Name, p.Node.ValueText, SyntaxView.Active));
			foreach (var relation in new PropertyIndexNode<NodePath>(FSharpOption<NodePath>.Some(context.NodePath), p.Node).TableRelations)
				vm.AddTableRelation(createTableRelation(context, relation, SyntaxView.Active));
		}
		// The field's triggers are added at their own node paths (addDeclarations).
		addFieldTriggerEvents(context, vm, field.Identifier);
		return linked(vm, context, link);
	}

	static KeyViewModel createKey(ObjectContextViewModel context, KeyIndexNode<NodePath> key)
	{
		var properties = key.Node.Item4.SimpleProperties().ToList();
		bool flag(string name) =>
			!properties.OfType<Property.BooleanProperty>().Any(b => string.Equals(b.Item1.Name, name, StringComparison.OrdinalIgnoreCase) && !b.Item2);
		var vm = new KeyViewModel(context, key.Identifier, key.Fields, key.Node.Item1, obsoleteOf(key.Node.Item4), flag("MaintainSqlIndex"), flag("MaintainSiftIndex"));
		return linked(vm, context, Link.NewKeyLink(key.Identifier));
	}

	static VariableViewModel createVariable(ObjectContextViewModel context, VariableDeclaration variable, VariableScope scope)
	{
		Link link = Link.NewVariableLink(variable.Identifier);
		return linked(new VariableViewModel(context, variable.Identifier, typeOf(context, variable.TypeDefinition, link), scope), context, link);
	}

	static ParameterViewModel createParameter(ObjectContextViewModel context, ParameterSymbolNode<NodePath> parameter)
	{
		Link link = Link.NewParameterLink(parameter.Identifier);
		return linked(new ParameterViewModel(context, parameter.Identifier, typeOf(context, parameter.TypeDefinition, link), parameter.Evaluation), context, link);
	}

	static ProcedureViewModel createProcedure(ObjectContextViewModel context, ProcedureIndexNode<NodePath> procedure)
	{
		var symbol = new ProcedureSymbolNode<NodePath>(context.NodePath, procedure.Node);
		var header = procedure.Header;
		Link link = Link.NewProcedureLink(procedure.Identifier, FSharpValueOption<Identifier>.ValueNone, CodeUsageFlags.None);
		FSharpOption<ReturnType> returns = header.Item5;
		var returnType = returns == null ? null : FSharpOption<TypeDefinitionViewModel>.Some(typeOf(context, returns.Value.ToTypeDefinition(), link));
		var positions = procedure.Node.Item3;
		var range = positions.IsDefaultOrEmpty ? new StringRange(0, 0) : new StringRange(positions[0].StartIndex, positions[^1].StopIndex);
		var vm = new ProcedureViewModel(context, procedure.Identifier.Name, returns?.Value.TryIdentifier, returnType, header.Item2, header, range, obsoleteOf(header.Item1));
		foreach (var p in symbol.Parameters)
			vm.AddParameter(createParameter(context, p));
		foreach (var v in symbol.Variables)
			vm.AddVariable(createVariable(context, v.Node, VariableScope.Local));
		addAnnotations(context, header.Item1, vm);
		addCodeLines(context, procedure.Node.Item2, positions, vm.AddCodeLine);
		return analysed(vm, context, link);
	}

	/// <summary>A label (or text constant) of the object: its name and its text.</summary>
	static TextConstViewModel createTextConst(ObjectContextViewModel context, VariableDeclaration variable)
	{
		string text = variable.TypeDefinition is TypeDefinition.TypeLabel label ? label.Item1
			: string.Join(", ", ((TypeDefinition.TypeTextConst)variable.TypeDefinition).Item1.Select(t => t.Identifier.Name + "=" + t.String));
		return linked(new TextConstViewModel(context, variable.Identifier, variable.TypeDefinition, VariableScope.NewGlobal(null), variable.Identifier.Name, text, text),
			context, Link.NewVariableLink(variable.Identifier));
	}

	/// <summary>A declaration is obsolete (pending) when its ObsoleteState property says so.</summary>
	static ObsoleteState obsoleteOf(Property properties) =>
		properties.SimpleProperties().FirstOrDefault(p => string.Equals(p.name().Name, "ObsoleteState", StringComparison.OrdinalIgnoreCase)) is { } o
			&& Enum.TryParse<ObsoleteState>(o.ValueText, true, out var s) ? s : ObsoleteState.No;

	/// <summary>A procedure is obsolete (pending) when it carries the Obsolete attribute.</summary>
	static ObsoleteState obsoleteOf(FSharpList<Annotation> annotations) =>
		annotations.Any(a => string.Equals(a.Identifier.Name, "Obsolete", StringComparison.OrdinalIgnoreCase)) ? ObsoleteState.Pending : ObsoleteState.No;

	static void addTriggerParts(ObjectContextViewModel context, TriggerViewModel vm, Property.TriggerProperty trigger)
	{
		foreach (var p in trigger.Item3.Flatten())
			vm.AddParameter(createParameter(context, new ParameterSymbolNode<NodePath>(context.NodePath, p)));
		foreach (var v in new TriggerSymbolNode<NodePath>(context.NodePath, trigger).Variables)
			vm.AddVariable(createVariable(context, v.Node, VariableScope.Local));
		addCodeLines(context, trigger.Item5, trigger.Item6, vm.AddCodeLine, trigger.Item3);
		vm.Snapshot();
	}

	static FSharpOption<TypeDefinitionViewModel> returnOf(ObjectContextViewModel context, Property.TriggerProperty trigger, Link link) =>
		trigger.Item4 == null ? null : FSharpOption<TypeDefinitionViewModel>.Some(typeOf(context, trigger.Item4.Value.ToTypeDefinition(), link));

	static ObjectTriggerViewModel createObjectTrigger(ObjectContextViewModel context, TriggerIndexNode<NodePath> trigger)
	{
		Property.TriggerProperty t = trigger.Node;
		Link link = Link.NewTriggerLink(t.Item2, FSharpValueOption<Identifier>.ValueNone, CodeUsageFlags.None);
		var vm = new ObjectTriggerViewModel(context, new TriggerHeader(t.Item2, t.Item4), returnOf(context, t, link));
		addTriggerParts(context, vm, t);
		return analysed(vm, context, link);
	}

	static TriggerViewModel createTrigger(ObjectContextViewModel context, Property.TriggerProperty t)
	{
		Link link = Link.NewTriggerLink(t.Item2, FSharpValueOption<Identifier>.ValueNone, CodeUsageFlags.None);
		var vm = new TriggerViewModel(context, new TriggerHeader(t.Item2, t.Item4), returnOf(context, t, link));
		addTriggerParts(context, vm, t);
		return linked(vm, context, link);
	}

	/// <summary>A trigger of an extension (ExtensionProjection); the syntax view is not shown on triggers.</summary>
	public static TriggerViewModel createTrigger(ObjectContextViewModel context, TriggerIndexNode<NodePath> trigger, FSharpOption<SyntaxView> syntaxView) =>
		createTrigger(context, trigger.Node);

	/// <summary>A table relation of an extension's field (ExtensionProjection): the related table's
	/// reference (resolved from the relation's node path, left unqualified when it does not resolve),
	/// linked to the relation; a relation has no syntax view of its own.</summary>
	public static TableRelationViewModel createTableRelation(ObjectContextViewModel context, TableRelationIndexNode<NodePath> relation, SyntaxView syntaxView)
	{
		WorkspaceViewModel workspace = MemoryManagement.Deref(context.workspaceRef);
		ObjectReference table = ObjectReference.NewTableRef(Reference.NewNameReference(relation.Table.Name));
		DeclarationReference resolved = SemanticAnalysis.ResolveObjectReference(relation.Context?.Value ?? context.NodePath, table, workspace.Context.Symbols);
		QualifiableObjectReference qualifiable = resolved.IsResolvable
			? new QualifiableObjectReference(FSharpValueOption<Guid>.NewValueSome(resolved.ObjectRef.Module), resolved.ObjectRef.Object)
			: new QualifiableObjectReference(FSharpValueOption<Guid>.ValueNone, table);
		FSharpValueOption<Identifier> field = relation.TryField != null ? FSharpValueOption<Identifier>.NewValueSome(relation.TryField.Value) : FSharpValueOption<Identifier>.ValueNone;
		var vm = new TableRelationViewModel(context, FSharpValueOption<TableRelationAnalysis>.NewValueSome(new TableRelationAnalysis(relation.Table, field)), workspace.FindOrCreateObjectReference(qualifiable));
		return linked(vm, context, Link.NewTableRelationLink(relation.Table, field));
	}
}
