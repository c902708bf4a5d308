/*
 * Builds a page action area node whose children are its properties followed by the actions it
 * holds. The constructor sets identity, enabled and obsolete state, creates empty property and
 * action lists plus the applied-move collection and its read-only view, and leaves the node
 * uncached. Snapshot builds the children through Update on first use. UIClone makes a new area for
 * the same declaration and carries over its applied moves, link and static analysis.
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
public sealed class PageActionAreaViewModel : BasePageActionViewModel {
	public PageActionAreaViewModel(ObjectContextViewModel context, DeclarationReference globalDeclRef, global::Vallavan.Syntax.Identifier identifier, bool enabled, ObsoleteState obsoleteState)
	{
		this.obsoleteState = obsoleteState;
		this.identifier = identifier;
		this.globalDeclRef = globalDeclRef;
		this.enabled = enabled;
		this.context = context;
		Initialize(context, OutlineNodeKind.PageActionArea);
		cached = false;
		properties = new List<PropertyViewModel> { };
		// The read-only view wraps the very collection stored in appliedMoves, so moves added
		// later through AddAppliedMove appear in AppliedMoves.
		appliedMovesView = new System.Collections.ObjectModel.ReadOnlyObservableCollection<AppliedMoveActionChangeViewModel>(appliedMoves = new System.Collections.ObjectModel.ObservableCollection<AppliedMoveActionChangeViewModel>());
		actions = new List<BasePageActionViewModel> { };
	}

	internal readonly DeclarationReference globalDeclRef;

	internal readonly ObjectContextViewModel context;

	internal bool cached;
	internal readonly List<PropertyViewModel> properties;

	internal readonly List<BasePageActionViewModel> actions;

	public override DeclarationViewModel UIClone([OptionalArgument] FSharpOption<ObjectContextViewModel> replaceContextOpt = null)
	{
		ObjectContextViewModel objectContextViewModel;
		ObjectContextViewModel obj = context;
		ObjectContextViewModel value;
		// A supplied replacement context is used for the clone; otherwise the clone shares this
		// area's context.
		if (replaceContextOpt != null)
		{
			value = replaceContextOpt.Value;
		}
		else
		{
			value = obj;
		}
		objectContextViewModel = value;
		PageActionAreaViewModel pageActionAreaViewModel = new PageActionAreaViewModel(objectContextViewModel, globalDeclRef, identifier, enabled, obsoleteState);
		// Applied moves are added before link and static analysis are set. The clone's property
		// and action lists start empty, and the clone is uncached.
		pageActionAreaViewModel.CloneAppliedMoves(this);
		DeclarationLinkViewModel link = this.link;
		pageActionAreaViewModel.Set(ref pageActionAreaViewModel.link, link, "Link");
		DeclarationStaticAnalysisViewModel staticAnalysis = this.staticAnalysis;
		pageActionAreaViewModel.Set(ref pageActionAreaViewModel.staticAnalysis, staticAnalysis, "StaticAnalysis");
		return pageActionAreaViewModel;
	}

	/// <summary>
	/// Rebuilds children: the area's properties, then the actions it holds in the page's order.
	/// </summary>
	internal void Update()
	{
		ClearChildren();
		WriteDeclarations(properties);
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
