using System.Collections.Generic;

namespace Vallavan.Prism.ViewModel;

// The procedural graph's expanded and collapsed nodes: a node's callers (its inward side) or what it
// calls (its outward side) are shown beyond the depth limit once expanded there, and hidden once
// collapsed there.
public sealed partial class ProceduralGraphViewModel
{
  internal ProceduralGraphHost expansionHost;

  /// <summary>What expands or collapses the graph's nodes.</summary>
  public ProceduralGraphHost Visualizer => this.expansionHost ??= new ProceduralGraphHost(this);

  /// <summary>The host of the graph's nodes, whose registry tells which nodes are expanded.</summary>
  public ProceduralGraphHost HostControl => this.Visualizer;

  /// <summary>
  /// Whether the edge is drawn: as a side of one of its ends was expanded or collapsed (expanded
  /// wins), else when its depth is within the selected depth limit.
  /// </summary>
  internal bool IsEdgeShown(ProceduralGraphEdgeViewModel edge)
  {
    var nav = this.Visualizer.ViewModel.Registry.Nav;
    bool? outward = nav.SideState(edge.source.nodeId, false);
    bool? inward = nav.SideState(edge.target.nodeId, true);
    if (outward == true || inward == true)
      return true;
    if (outward == false || inward == false)
      return false;
    return edge.depth <= this.SelectedDepthLimit;
  }
}

/// <summary>The procedural graph's node host: its view model expands and collapses the nodes.</summary>
public sealed class ProceduralGraphHost
{
  internal ProceduralGraphHost(ProceduralGraphViewModel graph) => this.ViewModel = new ProceduralGraphHostViewModel(graph);

  public ProceduralGraphHostViewModel ViewModel { get; }
}

public sealed class ProceduralGraphHostViewModel
{
  readonly ProceduralGraphViewModel graph;

  internal ProceduralGraphHostViewModel(ProceduralGraphViewModel graph) => this.graph = graph;

  public ProceduralGraphNodeRegistry Registry { get; } = new ProceduralGraphNodeRegistry();

  /// <summary>
  /// Expands a node's side (inward: its callers, else what it calls) that is not expanded, or
  /// collapses it when it is, and redraws the graph; an edge is no node and changes nothing.
  /// </summary>
  public void ExpandOrCollapseEntity(ProceduralGraphEntityViewModel entity, bool inward)
  {
    if (entity is not ProceduralGraphNodeViewModel node)
      return;
    this.Registry.Nav.Toggle(node.nodeId, inward);
    this.graph.InvalidateView();
  }
}

public sealed class ProceduralGraphNodeRegistry
{
  public ProceduralGraphNodeNavigation Nav { get; } = new ProceduralGraphNodeNavigation();
}

/// <summary>The sides of nodes that were expanded (true) or collapsed (false); the rest follow the depth limit.</summary>
public sealed class ProceduralGraphNodeNavigation
{
  readonly Dictionary<(int node, bool inward), bool> sides = new();

  /// <summary>Whether a side of the node is expanded.</summary>
  public bool IsNodeExpanded(int nodeId) =>
    this.sides.TryGetValue((nodeId, true), out var inward) && inward || this.sides.TryGetValue((nodeId, false), out var outward) && outward;

  internal bool? SideState(int nodeId, bool inward) => this.sides.TryGetValue((nodeId, inward), out var expanded) ? expanded : null;

  internal void Toggle(int nodeId, bool inward) =>
    this.sides[(nodeId, inward)] = !(this.SideState(nodeId, inward) ?? false);
}
