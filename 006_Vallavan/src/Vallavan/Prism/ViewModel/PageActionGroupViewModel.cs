/*
 * Builds a page action group node whose children are its properties, then its triggers, then its
 * actions. The constructor records identity, enabled and obsolete state, and creates empty lists
 * for properties, actions and triggers along with the applied-move collection and its read-only
 * view. Children are built lazily: Snapshot calls Update once, and Update clears them and rewrites
 * them in that fixed order. UIClone yields a new group for the same declaration, optionally in
 * another context.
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
public sealed class PageActionGroupViewModel : BasePageActionViewModel {
	public PageActionGroupViewModel(ObjectContextViewModel context, DeclarationReference globalDeclRef, global::Vallavan.Syntax.Identifier identifier, bool enabled, ObsoleteState obsoleteState)
	{
		this.obsoleteState = obsoleteState;
		this.identifier = identifier;
		this.globalDeclRef = globalDeclRef;
		this.enabled = enabled;
		this.context = context;
		Initialize(context, OutlineNodeKind.PageActionGroup);
		cached = false;
		properties = new List<PropertyViewModel> { };
		// appliedMoves is assigned inside the view's constructor call, so the view and the field
		// share one collection.
		appliedMovesView = new System.Collections.ObjectModel.ReadOnlyObservableCollection<AppliedMoveActionChangeViewModel>(appliedMoves = new System.Collections.ObjectModel.ObservableCollection<AppliedMoveActionChangeViewModel>());
		actions = new List<BasePageActionViewModel> { };
		triggers = new List<TriggerViewModel> { };
	}

	internal readonly DeclarationReference globalDeclRef;

	internal readonly ObjectContextViewModel context;

	internal readonly List<PropertyViewModel> properties;

	internal readonly List<BasePageActionViewModel> actions;

	internal readonly List<TriggerViewModel> triggers;

	internal bool cached;

	public override DeclarationViewModel UIClone([OptionalArgument] FSharpOption<ObjectContextViewModel> replaceContextOpt = null)
	{
		ObjectContextViewModel objectContextViewModel;
		ObjectContextViewModel obj = context;
		ObjectContextViewModel value;
		// replaceContextOpt is null when no context is passed, and the group's own context is then
		// kept.
		if (replaceContextOpt != null)
		{
			value = replaceContextOpt.Value;
		}
		else
		{
			value = obj;
		}
		objectContextViewModel = value;
		PageActionGroupViewModel pageActionGroupViewModel = new PageActionGroupViewModel(objectContextViewModel, globalDeclRef, identifier, enabled, obsoleteState);
		// The clone receives the applied moves, link and static analysis. Its lists start empty
		// and cached is false, so its first Snapshot builds from those empty lists.
		pageActionGroupViewModel.CloneAppliedMoves(this);
		DeclarationLinkViewModel link = this.link;
		pageActionGroupViewModel.Set(ref pageActionGroupViewModel.link, link, "Link");
		DeclarationStaticAnalysisViewModel staticAnalysis = this.staticAnalysis;
		pageActionGroupViewModel.Set(ref pageActionGroupViewModel.staticAnalysis, staticAnalysis, "StaticAnalysis");
		return pageActionGroupViewModel;
	}

	/// <summary>
	/// Rebuilds children: the group's properties and triggers, then the actions it holds in the page's order.
	/// </summary>
	internal void Update()
	{
		ClearChildren();
		WriteDeclarations(properties);
		WriteDeclarations(triggers);
		WriteDeclarations(actions);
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
