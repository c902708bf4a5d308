/*
 * An edge view model linking a source and a target node view model within one graph, together with
 * the search depth at which the edge was met. Its EdgeId is built from the two nodes' ids and is
 * exposed to the base entity type as EntityId, with the fixed kind "Edge".
 */
using System;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using Microsoft.FSharp.Core;
using Vallavan.Graph;
namespace Vallavan.Prism.ViewModel;

[Serializable]
[Sealed]
[CompilationMapping(SourceConstructFlags.ObjectType), DebuggerDisplay("{DebuggerDisplay}")]
public sealed class ProceduralGraphEdgeViewModel : ProceduralGraphEntityViewModel
{
    internal ProceduralGraphNodeViewModel target;
    internal ProceduralGraphNodeViewModel source;
    internal int depth;
    internal Vallavan.Prism.ViewModel.EdgeId id;

    /// <summary>The edge from source to target, met at the given depth of the flow search.</summary>
    public ProceduralGraphEdgeViewModel(ProceduralGraphViewModel graph, ProceduralGraphNodeViewModel source, ProceduralGraphNodeViewModel target, int depth)
    {
        this.graph = graph;
        this.source = source;
        this.target = target;
        this.depth = depth;
        // The node ids are copied into the EdgeId value here, so the id does not follow any later
        // change to a node's nodeId; a null source or target throws.
        this.id = new EdgeId(source.nodeId, target.nodeId);
    }

    public Vallavan.Prism.ViewModel.EdgeId Id { get => id; }
    public ProceduralGraphNodeViewModel Source { get => source; }
    public ProceduralGraphNodeViewModel Target { get => target; }
    public int Depth { get => depth; }
    /// <summary>
    /// Each read boxes a new copy, so two reads are equal under Equals but are never the same
    /// reference.
    /// </summary>
    public override object EntityId => id;
    public override object EntityKind => "Edge";
    public string DebuggerDisplay { get => id.DebuggerDisplay; }
}
