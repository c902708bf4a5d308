/*
 * Shows one annotation in the outline as it is written in the object's source. The text comes from
 * the workspace source, between the annotation's first start position and its last stop position.
 * If those positions don't fit the source, the bracketed name is shown instead. The TextBlock is
 * built the first time UI is read and then reused. UIClone rebuilds the wrapper for another
 * context and carries over the link and static-analysis state.
 */
using System;
using System.Collections.Immutable;
using System.Windows;
using System.Windows.Controls;
using Microsoft.FSharp.Core;
using Serilog;
using static Vallavan.Prism.Command;
using Vallavan.Semantics;
using Vallavan.Syntax;
using static Vallavan.Syntax.Extensions;
using Window = System.Windows.Window;

#nullable enable

namespace Vallavan.Prism.ViewModel;

[Serializable]
public sealed partial class AnnotationViewModel : DeclarationLinkableViewModel
{
	internal ObjectContextViewModel context;
	internal Annotation annotation;
	internal bool isStructured;
	internal Lazy<UIElement> cache;

	public AnnotationViewModel(ObjectContextViewModel context, Annotation annotation)
	{
		Initialize(context, OutlineNodeKind.Annotation);
		this.context = context;
		this.annotation = annotation;
		// Lazy, so the source is read only when UI is first asked for; later changes to the source
		// don't reach the cached block.
		this.cache = new Lazy<UIElement>(() => new TextBlock { Text = SourceText });
	}

	/// <summary>The annotation as written in the object's source ([Name(arguments)]); its name alone when it has no place there.</summary>
	internal string SourceText
	{
		get
		{
			var positions = this.annotation.Positions;
			var source = Vallavan.Basis.MemoryManagement.Deref<WorkspaceViewModel>(this.context.workspace).Context.Source;
			// Guards the Substring below: no positions, no source, an end past the source's
			// length, or a start after the end all give the bracketed name.
			if (positions.IsDefaultOrEmpty || source is null || positions[^1].StopIndex > source.Length || positions[0].StartIndex > positions[^1].StopIndex)
				return "[" + this.annotation.Identifier.Name + "]";
			// StopIndex is an exclusive end: a first StartIndex of 10 and a last StopIndex of 25
			// give Substring(10, 15), which is characters 10 to 24.
			return source.Substring(positions[0].StartIndex, positions[^1].StopIndex - positions[0].StartIndex);
		}
	}

	public override bool IsHeader => false;

	public override DeclarationViewModel UIClone([OptionalArgument] FSharpOption<ObjectContextViewModel> replaceContextOpt)
	{
		var context = replaceContextOpt is { } ctx ? ctx.Value : this.context;
		// The clone's IsStructured starts false; the parent's AddAnnotation sets it.
		var cloned = new AnnotationViewModel(context, this.annotation);
		cloned.Set(ref cloned.link, this.link, "Link");
		cloned.Set(ref cloned.staticAnalysis, this.staticAnalysis, "StaticAnalysis");
		return cloned;
	}

	public override void Outline(OutlineWriter writer)
	{
		writer.StartWriteOutline(this.context, OutlineDescriptor, this);
		writer.StopWriteOutline();
	}

	public bool IsEventPublisher =>
		this.annotation.IsEventPublisher;

	public bool IsEventSubscriber =>
		string.Equals(this.annotation.Identifier.Name, "EventSubscriber", StringComparison.OrdinalIgnoreCase);

	public Annotation Annotation => this.annotation;

	public UIElement UI => this.cache.Value;

	public bool IsStructured
	{
		get { return isStructured; }
		set { Set(ref isStructured, value, "IsStructured"); }
	}
}
