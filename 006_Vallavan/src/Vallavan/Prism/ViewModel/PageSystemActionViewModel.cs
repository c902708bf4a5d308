/*
 * Builds a system page action node whose children are its properties followed by its triggers. The
 * constructor records identity, enabled and obsolete state, creates empty lists and the
 * applied-move collection with its read-only view, and starts uncached. Snapshot runs Update once.
 * UIClone makes a fresh system action for the same declaration, optionally in another context, and
 * carries over applied moves, link and static analysis.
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
public sealed class PageSystemActionViewModel : BasePageActionViewModel {
	public PageSystemActionViewModel(ObjectContextViewModel context, DeclarationReference globalDeclRef, global::Vallavan.Syntax.Identifier identifier, bool enabled, ObsoleteState obsoleteState)
	{
		this.obsoleteState = obsoleteState;
		this.identifier = identifier;
		this.globalDeclRef = globalDeclRef;
		this.enabled = enabled;
		this.context = context;
		Initialize(context, OutlineNodeKind.PageSystemAction);
		cached = false;
		properties = new List<PropertyViewModel> { };
		// appliedMovesView wraps the same collection assigned to appliedMoves, so moves added
		// later appear in AppliedMoves.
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
		// With no replacement context, the clone stays in this action's context.
		if (replaceContextOpt != null)
		{
			value = replaceContextOpt.Value;
		}
		else
		{
			value = obj;
		}
		objectContextViewModel = value;
		PageSystemActionViewModel pageSystemActionViewModel = new PageSystemActionViewModel(objectContextViewModel, globalDeclRef, identifier, enabled, obsoleteState);
		// The clone starts with empty lists and uncached. Applied moves are added before link and
		// static analysis are set.
		pageSystemActionViewModel.CloneAppliedMoves(this);
		DeclarationLinkViewModel link = this.link;
		pageSystemActionViewModel.Set(ref pageSystemActionViewModel.link, link, "Link");
		DeclarationStaticAnalysisViewModel staticAnalysis = this.staticAnalysis;
		pageSystemActionViewModel.Set(ref pageSystemActionViewModel.staticAnalysis, staticAnalysis, "StaticAnalysis");
		return pageSystemActionViewModel;
	}

	/// <summary>
	/// Rebuilds children: the action's properties, then its triggers.
	/// </summary>
	internal void Update()
	{
		// Clearing first means repeated Update calls leave one set of children, with properties
		// before triggers.
		ClearChildren();
		WriteDeclarations(properties);
		WriteDeclarations(triggers);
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
