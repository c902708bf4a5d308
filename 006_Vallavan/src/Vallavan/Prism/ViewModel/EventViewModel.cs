/*
 * Shows an event declaration in the outline, heading the annotation and parameter view models
 * added to it. The Add methods append to private lists and mark the children stale. Snapshot then
 * rebuilds the children from those lists, once until the next add, so callers must call Snapshot
 * after adding and before reading the children. Outline writes the event followed by all of its
 * annotations and parameters, whatever the structured setting.
 */
using System;
using System.Collections.Generic;
using System.Collections.Immutable;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Core;
using Vallavan.Graph;
using Vallavan.License;
using Vallavan.Syntax;
using Window = System.Windows.Window;

namespace Vallavan.Prism.ViewModel;

[Serializable]
public sealed partial class EventViewModel : DeclarationLinkableViewModel
{
	internal string name;
	internal Tuple<FSharpList<Annotation>, Identifier, ParameterDeclaration, ImmutableArray<Position>> header;
	internal ObjectContextViewModel context;
	internal List<AnnotationViewModel> annotations;
	internal List<ParameterViewModel> parameters;
	/// <summary>
	/// Set to false by each Add; Snapshot sets it to true once the children match the lists.
	/// </summary>
	internal bool cached;

	public EventViewModel(ObjectContextViewModel context, string name, Tuple<FSharpList<Annotation>, Identifier, ParameterDeclaration, ImmutableArray<Position>> header)
	{
		Initialize(context, OutlineNodeKind.Event);
		this.context = context;
		this.name = name;
		this.header = header;
		this.annotations = new List<AnnotationViewModel>();
		this.parameters = new List<ParameterViewModel>();
	}

	/// <summary>An event heads its annotations and parameters, as a procedure does.</summary>
	public override bool IsHeader => true;

	/// <summary>Rebuilds the children (the annotations when they are shown structured, then the parameters) when something was added.</summary>
	public void Snapshot()
	{
		if (this.cached)
			return;
		this.ClearChildren();
		if (this.UseStructuredAnnotations)
			this.WriteDeclarations(this.annotations);
		this.WriteDeclarations(this.parameters);
		this.cached = true;
	}

	public void AddAnnotation(AnnotationViewModel item)
	{
		this.annotations.Add(item);
		// Copies the structured setting in force at the time the annotation is added.
		item.IsStructured = this.UseStructuredAnnotations;
		this.cached = false;
	}

	public void AddParameter(ParameterViewModel item)
	{
		this.parameters.Add(item);
		this.cached = false;
	}

	public string Name => this.name;

	public override void Outline(OutlineWriter writer)
	{
		writer.StartWriteOutline(this.context, OutlineDescriptor, this);
		WriteItemsOutline(writer, this.annotations);
		WriteItemsOutline(writer, this.parameters);
		writer.StopWriteOutline();
	}

	public override DeclarationViewModel UIClone([OptionalArgument] FSharpOption<ObjectContextViewModel> replaceContextOpt)
	{
		var context = replaceContextOpt is { } ctx ? ctx.Value : this.context;
		// The clone gets only the name and the header: its annotation and parameter lists start
		// empty and its cache flag is false, so it has no children until items are added to it.
		var cloned = new EventViewModel(context, this.name, this.header);
		cloned.Set(ref cloned.link, this.link, "Link");
		cloned.Set(ref cloned.staticAnalysis, this.staticAnalysis, "StaticAnalysis");
		return cloned;
	}
}
