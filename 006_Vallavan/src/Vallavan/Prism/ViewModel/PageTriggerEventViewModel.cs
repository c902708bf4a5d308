/*
 * Shows a page trigger event in the outline, with its owning declaration and an optional field or
 * action name. Like the database trigger event model, it has a search command whose handler also
 * refreshes the visual node path. It also has a command that opens the event-subscriber source
 * generator, here for a page scenario whose element kind depends on the event. UIClone rebuilds it
 * in another context with the same link and static-analysis state.
 */
using System;
using System.Collections.Immutable;
using System.Windows;
using System.Windows.Controls;
using CommunityToolkit.Mvvm.Input;
using Microsoft.FSharp.Core;
using Serilog;
using Vallavan.Graph;
using Vallavan.Index;
using Vallavan.License;
using static Vallavan.Prism.Command;
using Vallavan.Prism.Mvvm.ViewModels.Async;
using Vallavan.Semantics;
using Vallavan.Syntax;
using Window = System.Windows.Window;

namespace Vallavan.Prism.ViewModel;

[Serializable]
public sealed partial class PageTriggerEventViewModel : DeclarationLinkableViewModel
{
	internal DeclarationReference ownerDeclRef;
	internal FSharpOption<Identifier> fieldOpt;
	internal PageTriggerEvent @event;
	internal ObjectContextViewModel context;

	public PageTriggerEventViewModel(ObjectContextViewModel context, PageTriggerEvent @event, DeclarationReference ownerDeclRef, FSharpOption<Identifier> fieldOpt)
	{
		Initialize(context, OutlineNodeKind.TriggerEvent);
		this.context = context;
		this.@event = @event;
		this.ownerDeclRef = ownerDeclRef;
		this.fieldOpt = fieldOpt;
	}

	/// <summary>The event, as an event subscriber names it.</summary>
	public PageTriggerEvent Event => this.@event;

	public override DeclarationViewModel UIClone([OptionalArgument] FSharpOption<ObjectContextViewModel> replaceContextOpt)
	{
		var context = replaceContextOpt is { } ctx ? ctx.Value : this.context;
		// The event, the owner reference and fieldOpt pass through unchanged; only the context may
		// be replaced.
		var cloned = new PageTriggerEventViewModel(context, this.@event, this.ownerDeclRef, this.fieldOpt);
		cloned.Set(ref cloned.link, this.link, "Link");
		cloned.Set(ref cloned.staticAnalysis, this.staticAnalysis, "StaticAnalysis");
		return cloned;
	}

	/// <summary>
	/// Built anew on each read; evaluating it just returns the base path's value.
	/// </summary>
	public override LazyViewModel VisualNodePath => new(() =>
	{
		return base.VisualNodePath.Value;
	});

	/// <summary>
	/// After the default handler runs with an argument, RefreshVisualNodePath runs with the same
	/// argument.
	/// </summary>
	internal FeatureCommand CreateSearchCommand(NodeLabel nodeLabel, SearchKind searchKind) =>
		this.DefaultSearchCommand(nodeLabel, searchKind, base.DeclarationReference, null, null).WithHandler(FSharpFunc<FSharpFunc<object, Unit>, FSharpFunc<object, Unit>>.FromConverter(handler => FuncConvert.FromAction<object>(arg => { handler.Invoke(arg); RefreshVisualNodePath(arg); })));

	public IRelayCommand<object?> OpenTriggerEventSubscriberSourceGeneratorCommand
	{
		get
		{
			// Validate events map the name to a field element, action events to an action element
			// (the element each is raised for); any other event with a field throws, while an event
			// without a field never reaches the switch.
			var scenario = EventPublisherScenario.NewPageTriggerEvent(FSharpOption<PageTriggerEvent>.Some(this.@event), this.fieldOpt is {Value: var fieldId} ? FSharpOption<PageEventElement>.Some(@event switch
				{
					PageTriggerEvent.OnBeforeValidateEvent or PageTriggerEvent.OnAfterValidateEvent => PageEventElement.NewField(fieldId.Name),
					PageTriggerEvent.OnBeforeActionEvent or PageTriggerEvent.OnAfterActionEvent => PageEventElement.NewAction(fieldId.Name),
                    _ => throw new Exception($"Unexpected discriminator")
                }) : null);
			// A new command is created on each read of this property, from the current context and
			// the scenario above.
			return EventPublisherCommands.CreateScenarioCommand<object>(this.context, scenario);
		}
	}
}
