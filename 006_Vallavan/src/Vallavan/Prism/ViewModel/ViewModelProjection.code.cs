using System;
using System.Collections.Generic;
using System.Collections.Immutable;
using System.Linq;
using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Core;
using Vallavan.Basis;
using Vallavan.Index;
using Vallavan.Semantics;
using Vallavan.Syntax;

namespace Vallavan.Prism.ViewModel;

// The object page's code and events: a procedure's or trigger's body as code lines, a procedure's
// attributes, and the trigger events a table or a page publishes (a fixed set for the object, its
// fields and its actions, so no syntax declares them).
public static partial class ViewModelProjection
{
	/// <summary>A procedure's or trigger's body, a code line for each of its lines, colored and resolved
	/// at the declaration's node path (a trigger's parameters, which the path does not hold, as given);
	/// procedure line numbers count from the declaration's first line.
	/// Only the code of an object whose source the workspace holds is drawn (the shown object and the
	/// objects merged into it).</summary>
	static void addCodeLines(ObjectContextViewModel context, FSharpOption<Tuple<FSharpOption<VariableDeclarations>, Statement, ImmutableArray<Position>>> body,
		ImmutableArray<Position> positions, Action<CodeLineViewModel> add, ParameterDeclaration parameters = null)
	{
		var workspace = MemoryManagement.Deref(context.workspaceRef).Context;
		if (body == null || workspace.TryObjectSource(context.NodePath.ObjectSymbol) == null)
			return;
		var options = new CodeColoringView.Options(workspace, context.DefinedInObject, context.NodePath, true);
		int firstLine = positions.IsDefaultOrEmpty ? 0 : positions[0].Line;
		foreach (var line in CodeColoringView.procedureBody2CodeLines(options, body.Value, firstLine, parameters))
			add(new CodeLineViewModel(context, line));
	}

	/// <summary>An expression (a report column's or an xmlport field's source), a code line for each of
	/// its lines, colored and resolved at the element's node path as a body's are.</summary>
	static void addExpressionLines(ObjectContextViewModel context, Expression expression, Position position, Action<CodeLineViewModel> add)
	{
		var workspace = MemoryManagement.Deref(context.workspaceRef).Context;
		if (expression.IsEmpty || workspace.TryObjectSource(context.NodePath.ObjectSymbol) == null)
			return;
		var options = new CodeColoringView.Options(workspace, context.DefinedInObject, context.NodePath, true);
		foreach (var line in CodeColoringView.expression2CodeLines(options, position, position.Line))
			add(new CodeLineViewModel(context, line));
	}

	/// <summary>A procedure's attributes (an event publisher's make its generator command available),
	/// when the procedure is the shown object's (an attribute's text is read from its source).</summary>
	static void addAnnotations(ObjectContextViewModel context, FSharpList<Annotation> annotations, ProcedureViewModel procedure)
	{
		if (context.IsExtensionalImport)
			return;
		foreach (var annotation in annotations)
			procedure.AddAnnotation(new AnnotationViewModel(context, annotation));
	}

	static ObjectType objectTypeOf(ObjectContextViewModel context) => context.Symbols.ObjectType(context.DefinedInObject);

	static DeclarationReference objectDeclarationReference(ObjectContextViewModel context) =>
		DeclarationReference.NewObjectReference(context.Q(context.DefinedInObject));

	/// <summary>A table's trigger events for the record, or for the field (its validate events).</summary>
	static IEnumerable<DatabaseTriggerEvent> databaseTriggerEvents(FSharpOption<TableEventElement> element) =>
		Enum.GetValues<DatabaseTriggerEvent>().Where(new h.ae.EventSubscriberSourceGenerator.IsDatabaseTriggerEventByElement(element).Invoke);

	/// <summary>A page's trigger events for the page (open, close, get record), or for the field (its
	/// validate events) or the action (its action events).</summary>
	static IEnumerable<PageTriggerEvent> pageTriggerEvents(FSharpOption<PageEventElement> element) =>
		Enum.GetValues<PageTriggerEvent>().Where(new h.ae.EventSubscriberSourceGenerator.IsPageTriggerEventByElement(element).Invoke);

	/// <summary>The trigger events a table or a page publishes for itself.</summary>
	static void addTriggerEvents(ObjectViewModel page, ObjectContextViewModel context)
	{
		var owner = objectDeclarationReference(context);
		if (objectTypeOf(context) == ObjectType.Table)
			foreach (var e in databaseTriggerEvents(null))
				page.AddDatabaseTriggerEvent(new DatabaseTriggerEventViewModel(context, e, owner, null));
		else if (objectTypeOf(context) == ObjectType.Page)
			foreach (var e in pageTriggerEvents(null))
				page.AddPageTriggerEvent(new PageTriggerEventViewModel(context, e, owner, null));
	}

	/// <summary>The trigger events a table publishes for a field.</summary>
	static void addFieldTriggerEvents(ObjectContextViewModel context, FieldViewModel field, Identifier identifier)
	{
		if (objectTypeOf(context) != ObjectType.Table)
			return;
		var owner = field.DeclarationReference?.Value ?? objectDeclarationReference(context);
		foreach (var e in databaseTriggerEvents(FSharpOption<TableEventElement>.Some(TableEventElement.NewField(identifier.Name))))
			field.AddDatabaseTriggerEvent(new DatabaseTriggerEventViewModel(context, e, owner, FSharpOption<Identifier>.Some(identifier)));
	}

	/// <summary>The trigger events a page publishes for a field or an action.</summary>
	static void addControlTriggerEvents(ObjectContextViewModel context, object control)
	{
		if (objectTypeOf(context) != ObjectType.Page)
			return;
		if (control is FieldControlViewModel field)
			foreach (var e in pageTriggerEvents(FSharpOption<PageEventElement>.Some(PageEventElement.NewField(field.identifier.Name))))
				field.pageTriggerEvents.Add(new PageTriggerEventViewModel(context, e, field.globalDeclRef, FSharpOption<Identifier>.Some(field.identifier)));
		else if (control is PageActionViewModel action)
			foreach (var e in pageTriggerEvents(FSharpOption<PageEventElement>.Some(PageEventElement.NewAction(action.identifier.Name))))
				action.pageTriggerEvents.Add(new PageTriggerEventViewModel(context, e, action.globalDeclRef, FSharpOption<Identifier>.Some(action.identifier)));
	}
}
