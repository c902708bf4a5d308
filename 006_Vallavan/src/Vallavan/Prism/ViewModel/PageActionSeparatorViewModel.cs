/*
 * Builds a separator between page actions whose only children are its properties. The constructor
 * sets identity, enabled and obsolete state, creates an empty property list and the applied-move
 * collection with its read-only view, and starts uncached. Snapshot builds the children once via
 * Update. UIClone rebuilds a separator from the same constructor arguments, in this context or a
 * supplied one.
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
public sealed class PageActionSeparatorViewModel : BasePageActionViewModel {
	public PageActionSeparatorViewModel(ObjectContextViewModel context, DeclarationReference globalDeclRef, global::Vallavan.Syntax.Identifier identifier, bool enabled, ObsoleteState obsoleteState)
	{
		this.obsoleteState = obsoleteState;
		this.identifier = identifier;
		this.globalDeclRef = globalDeclRef;
		this.enabled = enabled;
		this.context = context;
		Initialize(context, OutlineNodeKind.PageActionSeparator);
		cached = false;
		properties = new List<PropertyViewModel> { };
		// appliedMovesView wraps the collection stored in appliedMoves, so AppliedMoves reflects
		// each later AddAppliedMove.
		appliedMovesView = new System.Collections.ObjectModel.ReadOnlyObservableCollection<AppliedMoveActionChangeViewModel>(appliedMoves = new System.Collections.ObjectModel.ObservableCollection<AppliedMoveActionChangeViewModel>());
	}

	internal readonly DeclarationReference globalDeclRef;

	internal readonly ObjectContextViewModel context;

	internal readonly List<PropertyViewModel> properties;

	internal bool cached;

	public override DeclarationViewModel UIClone([OptionalArgument] FSharpOption<ObjectContextViewModel> replaceContextOpt = null)
	{
		ObjectContextViewModel objectContextViewModel;
		ObjectContextViewModel obj = context;
		ObjectContextViewModel value;
		// With no replacement context, the clone reuses this separator's context.
		if (replaceContextOpt != null)
		{
			value = replaceContextOpt.Value;
		}
		else
		{
			value = obj;
		}
		objectContextViewModel = value;
		PageActionSeparatorViewModel pageActionSeparatorViewModel = new PageActionSeparatorViewModel(objectContextViewModel, globalDeclRef, identifier, enabled, obsoleteState);
		// Moves are added before link and static analysis are set. The clone's property list
		// starts empty, and the clone is uncached.
		pageActionSeparatorViewModel.CloneAppliedMoves(this);
		DeclarationLinkViewModel link = this.link;
		pageActionSeparatorViewModel.Set(ref pageActionSeparatorViewModel.link, link, "Link");
		DeclarationStaticAnalysisViewModel staticAnalysis = this.staticAnalysis;
		pageActionSeparatorViewModel.Set(ref pageActionSeparatorViewModel.staticAnalysis, staticAnalysis, "StaticAnalysis");
		return pageActionSeparatorViewModel;
	}

	/// <summary>
	/// Rebuilds children from the separator's properties.
	/// </summary>
	internal void Update()
	{
		ClearChildren();
		WriteDeclarations(properties);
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
