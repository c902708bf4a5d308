/*
 * Groups three layout settings for the graph control: layout kind, edge routing and layer
 * direction. Each setting pairs a read-only observable list of choices with the chosen item. The
 * lists are set only by the constructor, while the three selections can be reassigned through
 * their setters or their public backing fields. Nothing ties a selection to its list, and the
 * setters raise no change notification. NoEquality keeps FSharp.Core from generating structural
 * equality, so instances fall back to reference equality.
 */
using System;
using System.Collections.ObjectModel;
using System.Diagnostics.CodeAnalysis;
using System.Diagnostics;
using Microsoft.FSharp.Core;
using Vallavan.Prism.Mvvm.ViewModels;
using Vallavan.Prism.ViewModel.Msagl;
namespace Vallavan.Prism.ViewModel.GraphControl{[CompilationMapping(SourceConstructFlags.RecordType)]
[Serializable]
[NoEquality]
[NoComparison]
public sealed class MsaglGraphLayoutConfig
{
/// <summary>
/// Only the constructor assigns this. The read-only wrapper stops callers from adding or removing
/// items, but it still reflects changes made to the collection it wraps.
/// </summary>
[DebuggerBrowsable(DebuggerBrowsableState.Never)]
internal ReadOnlyObservableCollection<ListItemViewModel<MsaglLayoutKind>> layouts;
[CompilationMapping(SourceConstructFlags.Field, 0)]
public ReadOnlyObservableCollection<ListItemViewModel<MsaglLayoutKind>> Layouts
{
    [DebuggerNonUserCode]
    get
    {
        return this.layouts;
    }
}

/// <summary>
/// This field can be written directly as well as through SelectedLayout. Both paths store the
/// reference as given, null included.
/// </summary>
[DebuggerBrowsable(DebuggerBrowsableState.Never)]
public ListItemViewModel<MsaglLayoutKind> selectedLayout;
[CompilationMapping(SourceConstructFlags.Field, 1)]
public ListItemViewModel<MsaglLayoutKind> SelectedLayout
{
    [DebuggerNonUserCode]
    get
    {
        return this.selectedLayout;
    }
    [DebuggerNonUserCode]
    set
    {
        this.selectedLayout = value;
    }
}

/// <summary>
/// Edge-routing choices. Like layouts, only the constructor sets this list.
/// </summary>
[DebuggerBrowsable(DebuggerBrowsableState.Never)]
internal ReadOnlyObservableCollection<ListItemViewModel<EdgeRoutingChoice>> edgeRoutings;
[CompilationMapping(SourceConstructFlags.Field, 2)]
public ReadOnlyObservableCollection<ListItemViewModel<EdgeRoutingChoice>> EdgeRoutings
{
    [DebuggerNonUserCode]
    get
    {
        return this.edgeRoutings;
    }
}

[DebuggerBrowsable(DebuggerBrowsableState.Never)]
public ListItemViewModel<EdgeRoutingChoice> selectedEdgeRouting;
[CompilationMapping(SourceConstructFlags.Field, 3)]
public ListItemViewModel<EdgeRoutingChoice> SelectedEdgeRouting
{
    [DebuggerNonUserCode]
    get
    {
        return this.selectedEdgeRouting;
    }
    [DebuggerNonUserCode]
    set
    {
        this.selectedEdgeRouting = value;
    }
}

[DebuggerBrowsable(DebuggerBrowsableState.Never)]
internal ReadOnlyObservableCollection<ListItemViewModel<LayerDirectionChoice>> layerDirections;
[CompilationMapping(SourceConstructFlags.Field, 4)]
public ReadOnlyObservableCollection<ListItemViewModel<LayerDirectionChoice>> LayerDirections
{
    [DebuggerNonUserCode]
    get
    {
        return this.layerDirections;
    }
}

[DebuggerBrowsable(DebuggerBrowsableState.Never)]
public ListItemViewModel<LayerDirectionChoice> selectedLayerDirection;
[CompilationMapping(SourceConstructFlags.Field, 5)]
public ListItemViewModel<LayerDirectionChoice> SelectedLayerDirection
{
    [DebuggerNonUserCode]
    get
    {
        return this.selectedLayerDirection;
    }
    [DebuggerNonUserCode]
    set
    {
        this.selectedLayerDirection = value;
    }
}

/// <summary>
/// Formats the whole record with FSharp.Core's %+A structured printing, so the text depends on
/// every field, the collections included.
/// </summary>
public override string ToString()
{
    return ExtraTopLevelOperators.PrintFormatToString<FSharpFunc<MsaglGraphLayoutConfig, string>>(new PrintfFormat<FSharpFunc<MsaglGraphLayoutConfig, string>, Unit, string, string, MsaglGraphLayoutConfig>("%+A")).Invoke(this);
}

/// <summary>
/// Stores the six arguments without copying them or checking for null. DynamicDependency keeps the
/// fields and properties from being trimmed away, which the reflection-based ToString formatting
/// relies on.
/// </summary>
[DynamicDependency(DynamicallyAccessedMemberTypes.PublicFields | DynamicallyAccessedMemberTypes.NonPublicFields | DynamicallyAccessedMemberTypes.PublicProperties | DynamicallyAccessedMemberTypes.NonPublicProperties, typeof(MsaglGraphLayoutConfig))]
public MsaglGraphLayoutConfig(ReadOnlyObservableCollection<ListItemViewModel<MsaglLayoutKind>> layouts, ListItemViewModel<MsaglLayoutKind> selectedLayout, ReadOnlyObservableCollection<ListItemViewModel<EdgeRoutingChoice>> edgeRoutings, ListItemViewModel<EdgeRoutingChoice> selectedEdgeRouting, ReadOnlyObservableCollection<ListItemViewModel<LayerDirectionChoice>> layerDirections, ListItemViewModel<LayerDirectionChoice> selectedLayerDirection)
{
    this.layouts = layouts;
    this.selectedLayout = selectedLayout;
    this.edgeRoutings = edgeRoutings;
    this.selectedEdgeRouting = selectedEdgeRouting;
    this.layerDirections = layerDirections;
    this.selectedLayerDirection = selectedLayerDirection;
}
}}
