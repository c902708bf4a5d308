/*
 * Builds a custom page action node whose children are its properties. Its header UI comes from
 * PageCustomActionContent and is held in a field that hides the base one. AddProperty appends a
 * property and clears cached, so the next Snapshot rebuilds the children. Outline writes the same
 * properties list that Update turns into children, bracketed by start and stop calls.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using Microsoft.FSharp.Core;
using Vallavan.Semantics;
using Vallavan.Syntax;

namespace Vallavan.Prism.ViewModel;

[Sealed]
[CompilationMapping(SourceConstructFlags.ObjectType)]
[Serializable]
public sealed class PageCustomActionViewModel : BasePageActionViewModel {
	public PageCustomActionViewModel(ObjectContextViewModel context, DeclarationReference globalDeclRef, global::Vallavan.Syntax.Identifier identifier, bool enabled, ObsoleteState obsoleteState)
	{
		// This assigns the class's own headerUI field, which this class's HeaderUI reads; the base
		// HeaderUI reads the base field instead.
		this.headerUI = new ViewUI(() => global::Vallavan.Prism.Container.PageCustomActionContent(this).Invoke(null));
		this.obsoleteState = obsoleteState;
		this.identifier = identifier;
		this.globalDeclRef = globalDeclRef;
		this.enabled = enabled;
		this.context = context;
		Initialize(context, OutlineNodeKind.PageCustomAction);
		cached = false;
		properties = new List<PropertyViewModel> { };
		appliedMovesView = new System.Collections.ObjectModel.ReadOnlyObservableCollection<AppliedMoveActionChangeViewModel>(appliedMoves = new System.Collections.ObjectModel.ObservableCollection<AppliedMoveActionChangeViewModel>());
	}

	internal readonly DeclarationReference globalDeclRef;

	internal readonly ObjectContextViewModel context;

	internal readonly List<PropertyViewModel> properties;

	internal bool cached;

	internal new ViewUI headerUI;

	public new UIElement HeaderUI => (UIElement)headerUI.Value;

	public override DeclarationViewModel UIClone([OptionalArgument] FSharpOption<ObjectContextViewModel> replaceContextOpt = null)
	{
		ObjectContextViewModel objectContextViewModel;
		ObjectContextViewModel obj = context;
		ObjectContextViewModel value;
		// A supplied context replaces this action's context in the clone.
		if (replaceContextOpt != null)
		{
			value = replaceContextOpt.Value;
		}
		else
		{
			value = obj;
		}
		objectContextViewModel = value;
		// The clone starts with no properties and uncached, then receives the applied moves, link
		// and static analysis.
		PageCustomActionViewModel pageCustomActionViewModel = new PageCustomActionViewModel(objectContextViewModel, globalDeclRef, identifier, enabled, obsoleteState);
		pageCustomActionViewModel.CloneAppliedMoves(this);
		DeclarationLinkViewModel link = this.link;
		pageCustomActionViewModel.Set(ref pageCustomActionViewModel.link, link, "Link");
		DeclarationStaticAnalysisViewModel staticAnalysis = this.staticAnalysis;
		pageCustomActionViewModel.Set(ref pageCustomActionViewModel.staticAnalysis, staticAnalysis, "StaticAnalysis");
		return pageCustomActionViewModel;
	}

	public override void Outline(OutlineWriter writer)
	{
		// The opening and closing outline calls must stay paired around the properties.
		writer.StartWriteOutline(context, OutlineDescriptor, this);
		WriteItemsOutline(writer, properties);
		writer.StopWriteOutline();
	}

	internal void Update()
	{
		ClearChildren();
		WriteDeclarations(properties);
		cached = true;
	}

	public void Snapshot()
	{
		if (!cached)
		{
			Update();
		}
	}

	public void AddProperty(PropertyViewModel property)
	{
		// Resetting cached is what makes a later Snapshot include the new property.
		properties.Add(property);
		cached = false;
	}
}
