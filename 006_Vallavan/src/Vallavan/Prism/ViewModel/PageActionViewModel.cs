/*
 * Builds an ordinary page action node whose children are its properties, then its triggers, then
 * its trigger events. Its header UI comes from PageActionContent with the Action node label. It
 * also offers a command built from a page trigger event scenario naming this action's identifier.
 * Snapshot builds the children through Update once. UIClone creates a fresh action for the same
 * declaration and carries over applied moves, link and static analysis.
 */
using System;
using System.Collections.Generic;
using Microsoft.FSharp.Core;
using Vallavan.Semantics;
using Vallavan.Syntax;

namespace Vallavan.Prism.ViewModel;

[Sealed]
[CompilationMapping(SourceConstructFlags.ObjectType)]
[Serializable]
public sealed class PageActionViewModel : BasePageActionViewModel {
	/// <summary>Generates event subscriber code for the page's events on this action.</summary>
	public CommunityToolkit.Mvvm.Input.IRelayCommand<object> OpenEventSubscriberSourceGeneratorCommand =>
		EventPublisherCommands.CreateScenarioCommand<object>(this.context,
			EventPublisherScenario.NewPageTriggerEvent(null, FSharpOption<PageEventElement>.Some(PageEventElement.NewAction(this.identifier.Name))));

	public PageActionViewModel(ObjectContextViewModel context, DeclarationReference globalDeclRef, global::Vallavan.Syntax.Identifier identifier, bool enabled, ObsoleteState obsoleteState)
	{
		// This writes the base headerUI field, which the inherited HeaderUI reads. The header is
		// produced by the delegate given to ViewUI rather than built here.
		this.headerUI = new ViewUI(() => global::Vallavan.Prism.Container.PageActionContent(this, globalDeclRef, global::Vallavan.Graph.NodeLabel.Action).Invoke(null));
		this.obsoleteState = obsoleteState;
		this.identifier = identifier;
		this.globalDeclRef = globalDeclRef;
		this.enabled = enabled;
		this.context = context;
		Initialize(context, OutlineNodeKind.PageAction);
		cached = false;
		properties = new List<PropertyViewModel> { };
		appliedMovesView = new System.Collections.ObjectModel.ReadOnlyObservableCollection<AppliedMoveActionChangeViewModel>(appliedMoves = new System.Collections.ObjectModel.ObservableCollection<AppliedMoveActionChangeViewModel>());
		actions = new List<BasePageActionViewModel> { };
		triggers = new List<TriggerViewModel> { };
		pageTriggerEvents = new List<PageTriggerEventViewModel> { };
	}

	internal readonly DeclarationReference globalDeclRef;

	internal readonly ObjectContextViewModel context;

	internal readonly List<PropertyViewModel> properties;

	internal readonly List<BasePageActionViewModel> actions;

	internal readonly List<TriggerViewModel> triggers;

	internal readonly List<PageTriggerEventViewModel> pageTriggerEvents;

	internal bool cached;

	public override DeclarationViewModel UIClone([OptionalArgument] FSharpOption<ObjectContextViewModel> replaceContextOpt = null)
	{
		ObjectContextViewModel objectContextViewModel;
		ObjectContextViewModel obj = context;
		ObjectContextViewModel value;
		// A passed context replaces this action's; otherwise the clone keeps it.
		if (replaceContextOpt != null)
		{
			value = replaceContextOpt.Value;
		}
		else
		{
			value = obj;
		}
		objectContextViewModel = value;
		// The clone's lists start empty and the clone is uncached. Only applied moves, link and
		// static analysis come from this action.
		PageActionViewModel pageActionViewModel = new PageActionViewModel(objectContextViewModel, globalDeclRef, identifier, enabled, obsoleteState);
		pageActionViewModel.CloneAppliedMoves(this);
		DeclarationLinkViewModel link = this.link;
		pageActionViewModel.Set(ref pageActionViewModel.link, link, "Link");
		DeclarationStaticAnalysisViewModel staticAnalysis = this.staticAnalysis;
		pageActionViewModel.Set(ref pageActionViewModel.staticAnalysis, staticAnalysis, "StaticAnalysis");
		return pageActionViewModel;
	}

	/// <summary>
	/// Rebuilds children: the action's properties, then its triggers and its trigger events.
	/// </summary>
	internal void Update()
	{
		// Clearing first keeps repeated calls from duplicating children.
		ClearChildren();
		WriteDeclarations(properties);
		WriteDeclarations(triggers);
		WriteDeclarations(pageTriggerEvents);
		cached = true;
	}

	/// <summary>
	/// Builds children only once; Update rebuilds them.
	/// </summary>
	public void Snapshot()
	{
		if (!cached)
		{
			Update();
		}
	}
}
