/*
 * Keeps a change that adds a list of controls beside an anchor control, placed by a positioning.
 * The constructor stores its inputs and starts uncached. Snapshot builds the child tree once
 * through Update, which nests every control under a single node named Controls. Matches, UIClone
 * and Outline all read the same readonly, immutable controls list, so the tree, search and outline
 * stay in step.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Core;
using Vallavan.Prism.Mvvm.ViewModels.Al.Object;
using Vallavan.Prism.Mvvm.ViewModels.Tree;
using Vallavan.Syntax;

namespace Vallavan.Prism.ViewModel;

[Sealed]
[CompilationMapping(SourceConstructFlags.ObjectType)]
[Serializable]
public sealed class AddControlChangeViewModel : ControlChangeViewModel {
	/// <summary>
	/// The fields are set before Initialize runs. The anchor also serves as this node's identifier.
	/// cached starts false so that the first Snapshot builds the children.
	/// </summary>
	public AddControlChangeViewModel(ObjectContextViewModel context, Identifier anchorId, Positioning positioning, FSharpList<PageControlViewModel> controls)
	{
		this.controls = controls;
		this.context = context;
		this.positioning = positioning;
		this.anchorId = anchorId;
		identifier = anchorId;
		Initialize(context, OutlineNodeKind.AddControls);
		cached = false;
	}

	public Positioning Positioning => positioning;

	public char PositioningArrow => positioning.Arrow();

	public FSharpList<PageControlViewModel> Controls => controls;

	internal readonly Positioning positioning;

	internal readonly FSharpList<PageControlViewModel> controls;

	internal readonly ObjectContextViewModel context;

	internal readonly Identifier anchorId;

	internal bool cached;

	internal ViewUI headerUI { get; }

	public UIElement HeaderUI => (UIElement)headerUI?.Value;

	/// <summary>
	/// The display name is rebuilt on each read from the AddControls kind and the attributes of the
	/// positioning given at construction.
	/// </summary>
	public override string SyntaxName => new OutlineNodeDescriptor(OutlineNodeKind.AddControls, OutlineNodeAttrsModule.OfPositioning(positioning)).ToPrettyString(FSharpOption<bool>.Some(true), FSharpOption<bool>.Some(false));

	public void Snapshot()
	{
		// Children are built only on the first call. The controls cannot change after
		// construction, and nothing in this class clears cached again.
		if (!cached)
		{
			Update();
		}
	}

	internal void Update()
	{
		// Old children are removed first so that repeated calls do not stack duplicate Controls
		// nodes. The result is one child, named Controls, holding every control in list order.
		ClearChildren();
		SuperViewModel superViewModel = new SuperViewModel();
		superViewModel.Name = "Controls";
		FSharpList<PageControlViewModel> controls = this.controls;
		superViewModel.AddChildren(controls);
		AddChild(superViewModel);
		cached = true;
	}

	public override bool Matches(IdNameFilter searchExpression)
	{
		// A match on the change itself wins. Otherwise the scan stops at the first control that
		// matches, and an empty list yields false.
		if (base.Matches(searchExpression))
		{
			return true;
		}
		FSharpList<PageControlViewModel> controls = this.controls;
		return SeqModule.Exists(FuncConvert.FromFunc<PageControlViewModel, bool>(val => val.Matches(searchExpression)), (IEnumerable<PageControlViewModel>)controls);
	}

	public override DeclarationViewModel UIClone([OptionalArgument] FSharpOption<ObjectContextViewModel> replaceContextOpt = null)
	{
		ObjectContextViewModel objectContextViewModel;
		ObjectContextViewModel obj = context;
		ObjectContextViewModel value;
		// With no replacement context, the clone keeps this change's context.
		if (replaceContextOpt != null)
		{
			value = replaceContextOpt.Value;
		}
		else
		{
			value = obj;
		}
		objectContextViewModel = value;
		// The clone gets the same anchor, positioning and immutable controls list, then this
		// node's link and static analysis through Set. It starts uncached, so its children are
		// built on its own first Snapshot.
		AddControlChangeViewModel addControlChangeViewModel = new AddControlChangeViewModel(objectContextViewModel, anchorId, positioning, controls);
		DeclarationLinkViewModel link = this.link;
		addControlChangeViewModel.Set(ref addControlChangeViewModel.link, link, "Link");
		DeclarationStaticAnalysisViewModel staticAnalysis = this.staticAnalysis;
		addControlChangeViewModel.Set(ref addControlChangeViewModel.staticAnalysis, staticAnalysis, "StaticAnalysis");
		return addControlChangeViewModel;
	}

	public override void Outline(OutlineWriter writer)
	{
		// StartWriteOutline and StopWriteOutline bracket the controls' outline entries and must
		// stay paired around WriteItemsOutline.
		writer.StartWriteOutline(context, OutlineDescriptor, this);
		WriteItemsOutline(writer, controls);
		writer.StopWriteOutline();
	}
}
