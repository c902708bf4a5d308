/*
 * Shows a database trigger event in the outline, with the declaration that owns it and an optional
 * field. It offers a search command whose handler also refreshes the visual node path. It also
 * offers a command that opens the event-subscriber source generator for a scenario built from the
 * event and, when there is a field, a table field element. UIClone copies it into another context
 * and keeps the link and static-analysis state.
 */
using System;
using System.Collections.Immutable;
using System.Windows;
using System.Windows.Controls;
using CommunityToolkit.Mvvm.Input;
using Microsoft.FSharp.Core;
using Vallavan.Prism.Mvvm.ViewModels.Async;
using Vallavan.Graph;
using Vallavan.Index;
using Vallavan.License;
using static Vallavan.Prism.Command;
using Vallavan.Semantics;
using Vallavan.Syntax;
using Window = System.Windows.Window;

#nullable enable

namespace Vallavan.Prism.ViewModel;

[Serializable]
public sealed partial class DatabaseTriggerEventViewModel : DeclarationLinkableViewModel
{
	internal DeclarationReference ownerDeclRef;
	internal FSharpOption<Identifier> fieldOpt;
	internal DatabaseTriggerEvent @event;
	internal ObjectContextViewModel context;

	public DatabaseTriggerEventViewModel(ObjectContextViewModel context, DatabaseTriggerEvent @event, DeclarationReference ownerDeclRef, FSharpOption<Identifier> fieldOpt)
	{
		Initialize(context, OutlineNodeKind.TriggerEvent);
		this.context = context;
		this.@event = @event;
		this.ownerDeclRef = ownerDeclRef;
		this.fieldOpt = fieldOpt;
	}

	/// <summary>The event, as an event subscriber names it.</summary>
	public DatabaseTriggerEvent Event => this.@event;

	public override DeclarationViewModel UIClone([OptionalArgument] FSharpOption<ObjectContextViewModel> replaceContextOpt)
	{
		// A non-null option is F# Some, so its Value replaces the context; null (None) keeps the
		// current one.
		var context = replaceContextOpt is { } ctx ? ctx.Value : this.context;
		var cloned = new DatabaseTriggerEventViewModel(context, this.@event, this.ownerDeclRef, this.fieldOpt);
		cloned.Set(ref cloned.link, this.link, "Link");
		cloned.Set(ref cloned.staticAnalysis, this.staticAnalysis, "StaticAnalysis");
		return cloned;
	}

	/// <summary>
	/// Each read returns a new lazy wrapper; evaluating it yields the base path's value.
	/// </summary>
	public override LazyViewModel VisualNodePath => new(() =>
	{
		return base.VisualNodePath.Value;
	});

	/// <summary>
	/// Wraps the default handler: after it runs with an argument, RefreshVisualNodePath is called
	/// with that same argument.
	/// </summary>
	internal FeatureCommand CreateSearchCommand(NodeLabel nodeLabel, SearchKind searchKind) =>
		this.DefaultSearchCommand(nodeLabel, searchKind, base.DeclarationReference, null, null).WithHandler(FSharpFunc<FSharpFunc<object, Unit>, FSharpFunc<object, Unit>>.FromConverter(handler => FuncConvert.FromAction<object>(arg => { handler.Invoke(arg); RefreshVisualNodePath(arg); })));

	public IRelayCommand<object?> OpenTriggerEventSubscriberSourceGeneratorCommand
	{
		get
		{
			// A null fieldOpt is F# None, so the scenario then carries no element; with a field,
			// the element is a table field named after it.
			var scenario = EventPublisherScenario.NewDatabaseTriggerEvent(FSharpOption<DatabaseTriggerEvent>.Some(this.@event), this.fieldOpt is {Value: var fieldId} ? FSharpOption<TableEventElement>.Some(TableEventElement.NewField(fieldId.Name)) : null);
			return EventPublisherCommands.CreateScenarioCommand<object>(this.context, scenario);
		}
	}
}
