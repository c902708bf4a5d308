/*
 * Represents a page action that refers to another action, identified by referencedActionId. It
 * builds its header UI from PageActionRefContent through a delegate handed to ViewUI. AddProperty
 * appends a property and marks the node uncached, so the next Snapshot rebuilds the children.
 * Outline writes the same properties list that Update turns into children.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using Microsoft.FSharp.Core;
using Vallavan.Prism.Mvvm.ViewModels.Tree;
using Vallavan.Semantics;
using Vallavan.Syntax;

namespace Vallavan.Prism.ViewModel;

[Sealed]
[CompilationMapping(SourceConstructFlags.ObjectType)]
[Serializable]
public sealed class PageActionRefViewModel : BasePageActionViewModel {
	public PageActionRefViewModel(ObjectContextViewModel context, DeclarationReference globalDeclRef, global::Vallavan.Syntax.Identifier identifier, global::Vallavan.Syntax.Identifier referencedActionId, bool enabled, ObsoleteState obsoleteState)
	{
		// This class's headerUI field hides the base one, so the base HeaderUI and this class's
		// HeaderUI read different fields.
		this.headerUI = new ViewUI(() => global::Vallavan.Prism.Container.PageActionRefContent(this).Invoke(null));
		this.referencedActionId = referencedActionId;
		this.obsoleteState = obsoleteState;
		this.identifier = identifier;
		this.globalDeclRef = globalDeclRef;
		this.enabled = enabled;
		this.context = context;
		Initialize(context, OutlineNodeKind.PageActionRef);
		cached = false;
		properties = new List<PropertyViewModel> { };
		appliedMovesView = new System.Collections.ObjectModel.ReadOnlyObservableCollection<AppliedMoveActionChangeViewModel>(appliedMoves = new System.Collections.ObjectModel.ObservableCollection<AppliedMoveActionChangeViewModel>());
	}

	internal readonly global::Vallavan.Syntax.Identifier referencedActionId;

	internal readonly DeclarationReference globalDeclRef;

	internal readonly ObjectContextViewModel context;

	internal readonly List<PropertyViewModel> properties;

	internal bool cached;

	internal new ViewUI headerUI;

	/// <summary>
	/// Unlike the base property, this reads the field without a null check; the constructor assigns
	/// it.
	/// </summary>
	public new UIElement HeaderUI => (UIElement)headerUI.Value;

	public override DeclarationViewModel UIClone([OptionalArgument] FSharpOption<ObjectContextViewModel> replaceContextOpt = null)
	{
		ObjectContextViewModel objectContextViewModel;
		ObjectContextViewModel obj = context;
		ObjectContextViewModel value;
		if (replaceContextOpt != null)
		{
			value = replaceContextOpt.Value;
		}
		else
		{
			value = obj;
		}
		objectContextViewModel = value;
		// The clone keeps the referenced action id and receives this node's applied moves, link
		// and static analysis. Its properties start empty.
		PageActionRefViewModel pageActionRefViewModel = new PageActionRefViewModel(objectContextViewModel, globalDeclRef, identifier, referencedActionId, enabled, obsoleteState);
		pageActionRefViewModel.CloneAppliedMoves(this);
		DeclarationLinkViewModel link = this.link;
		pageActionRefViewModel.Set(ref pageActionRefViewModel.link, link, "Link");
		DeclarationStaticAnalysisViewModel staticAnalysis = this.staticAnalysis;
		pageActionRefViewModel.Set(ref pageActionRefViewModel.staticAnalysis, staticAnalysis, "StaticAnalysis");
		return pageActionRefViewModel;
	}

	public override void Outline(OutlineWriter writer)
	{
		// The start and stop calls bracket the properties' outline entries and must stay paired.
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
		// Clearing cached makes the next Snapshot rebuild the children with the new property.
		// Without it, the tree would keep the earlier list.
		properties.Add(property);
		cached = false;
	}
}
