using System;
using System.Collections.Immutable;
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
	/// at the declaration's node path; procedure line numbers count from the declaration's first line.
	/// Only the code of an object whose source the workspace holds is drawn (the shown object and the
	/// objects merged into it).</summary>
	static void addCodeLines(ObjectContextViewModel context, FSharpOption<Tuple<FSharpOption<VariableDeclarations>, Statement, ImmutableArray<Position>>> body,
		ImmutableArray<Position> positions, Action<CodeLineViewModel> add)
	{
		var workspace = MemoryManagement.Deref(context.workspaceRef).Context;
		if (body == null || workspace.TryObjectSource(context.NodePath.ObjectSymbol) == null)
			return;
		var options = new CodeColoringView.Options(workspace, context.DefinedInObject, context.NodePath, true);
		int firstLine = positions.IsDefaultOrEmpty ? 0 : positions[0].Line;
		foreach (var line in CodeColoringView.procedureBody2CodeLines(options, body.Value, firstLine))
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

	/// <summary>The trigger events a table (its database trigger events) or a page (its open, close
	/// and get record events) publishes.</summary>
	static void addTriggerEvents(ObjectViewModel page, ObjectContextViewModel context)
	{
		var owner = objectDeclarationReference(context);
		if (objectTypeOf(context) == ObjectType.Table)
			foreach (var e in Enum.GetValues<DatabaseTriggerEvent>())
				page.AddDatabaseTriggerEvent(new DatabaseTriggerEventViewModel(context, e, owner, null));
		else if (objectTypeOf(context) == ObjectType.Page)
			foreach (var e in new[] { PageTriggerEvent.OnOpenPage, PageTriggerEvent.OnClosePage, PageTriggerEvent.OnAfterGetRecord, PageTriggerEvent.OnAfterGetCurrRecord })
				page.AddPageTriggerEvent(new PageTriggerEventViewModel(context, e, owner, null));
	}

	/// <summary>A table field's validate events.</summary>
	static void addFieldTriggerEvents(ObjectContextViewModel context, FieldViewModel field, Identifier identifier)
	{
		if (objectTypeOf(context) != ObjectType.Table)
			return;
		var owner = field.DeclarationReference?.Value ?? objectDeclarationReference(context);
		foreach (var e in new[] { DatabaseTriggerEvent.OnBeforeValidateEvent, DatabaseTriggerEvent.OnAfterValidateEvent })
			field.AddDatabaseTriggerEvent(new DatabaseTriggerEventViewModel(context, e, owner, FSharpOption<Identifier>.Some(identifier)));
	}

	/// <summary>A page field's validate events and a page action's action events.</summary>
	static void addControlTriggerEvents(ObjectContextViewModel context, object control)
	{
		if (objectTypeOf(context) != ObjectType.Page)
			return;
		if (control is FieldControlViewModel field)
			foreach (var e in new[] { PageTriggerEvent.OnBeforeValidateEvent, PageTriggerEvent.OnAfterValidateEvent })
				field.pageTriggerEvents.Add(new PageTriggerEventViewModel(context, e, field.globalDeclRef, FSharpOption<Identifier>.Some(field.identifier)));
		else if (control is PageActionViewModel action)
			foreach (var e in new[] { PageTriggerEvent.OnBeforeActionEvent, PageTriggerEvent.OnAfterActionEvent })
				action.pageTriggerEvents.Add(new PageTriggerEventViewModel(context, e, action.globalDeclRef, FSharpOption<Identifier>.Some(action.identifier)));
	}
}
