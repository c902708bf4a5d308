/*
 * Builds a file upload page action node whose children are its properties, then its triggers, then
 * its trigger events. The constructor sets identity, enabled and obsolete state, and creates the
 * three empty lists and the applied-move collection with its read-only view. It starts uncached,
 * so the first Snapshot runs Update. UIClone produces a fresh file upload action for the same
 * declaration, in this context or a supplied one.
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
public sealed class PageFileUploadActionViewModel : BasePageActionViewModel {
	public PageFileUploadActionViewModel(ObjectContextViewModel context, DeclarationReference globalDeclRef, global::Vallavan.Syntax.Identifier identifier, bool enabled, ObsoleteState obsoleteState)
	{
		this.obsoleteState = obsoleteState;
		this.identifier = identifier;
		this.globalDeclRef = globalDeclRef;
		this.enabled = enabled;
		this.context = context;
		Initialize(context, OutlineNodeKind.PageFileUploadAction);
		cached = false;
		properties = new List<PropertyViewModel> { };
		// The view and appliedMoves share one collection, so each AddAppliedMove shows up in
		// AppliedMoves.
		appliedMovesView = new System.Collections.ObjectModel.ReadOnlyObservableCollection<AppliedMoveActionChangeViewModel>(appliedMoves = new System.Collections.ObjectModel.ObservableCollection<AppliedMoveActionChangeViewModel>());
		triggers = new List<TriggerViewModel> { };
		pageTriggerEvents = new List<PageTriggerEventViewModel> { };
	}

	internal readonly DeclarationReference globalDeclRef;

	internal readonly ObjectContextViewModel context;

	internal readonly List<PropertyViewModel> properties;

	internal readonly List<TriggerViewModel> triggers;

	internal readonly List<PageTriggerEventViewModel> pageTriggerEvents;

	internal bool cached;

	public override DeclarationViewModel UIClone([OptionalArgument] FSharpOption<ObjectContextViewModel> replaceContextOpt = null)
	{
		ObjectContextViewModel objectContextViewModel;
		ObjectContextViewModel obj = context;
		ObjectContextViewModel value;
		// A null replaceContextOpt means no replacement, and the clone keeps this action's
		// context.
		if (replaceContextOpt != null)
		{
			value = replaceContextOpt.Value;
		}
		else
		{
			value = obj;
		}
		objectContextViewModel = value;
		PageFileUploadActionViewModel pageFileUploadActionViewModel = new PageFileUploadActionViewModel(objectContextViewModel, globalDeclRef, identifier, enabled, obsoleteState);
		// Applied moves, link and static analysis carry over. Properties, triggers and trigger
		// events start empty in the clone.
		pageFileUploadActionViewModel.CloneAppliedMoves(this);
		DeclarationLinkViewModel link = this.link;
		pageFileUploadActionViewModel.Set(ref pageFileUploadActionViewModel.link, link, "Link");
		DeclarationStaticAnalysisViewModel staticAnalysis = this.staticAnalysis;
		pageFileUploadActionViewModel.Set(ref pageFileUploadActionViewModel.staticAnalysis, staticAnalysis, "StaticAnalysis");
		return pageFileUploadActionViewModel;
	}

	/// <summary>
	/// Rebuilds children: the action's properties, then its triggers and its trigger events.
	/// </summary>
	internal void Update()
	{
		// Children are cleared before writing so that a rebuild does not duplicate them.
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
