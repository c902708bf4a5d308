using System.Collections.Generic;
using System.Collections.Immutable;
using System.Threading.Channels;
using System.Threading.Tasks;
using Microsoft.FSharp.Control;
using Microsoft.FSharp.Core;
using Vallavan.Graph;
using FlowDirection = Vallavan.License.FlowDirection;

namespace Vallavan.Prism.ViewModel;

public abstract partial class ProceduralGraphNodeViewModel
{
  /// <summary>Shows the shortest path between the origin node and this node as the graph's
  /// selection: outward from the origin to this node.</summary>
  private async Task FindShortestPathToCoreAsync( ProceduralGraphNodeViewModel originNode )
  {
    var steps = await FindShortestPathNodesCoreAsync( originNode.nodeId, FlowDirection.Outward );
    graph.SetShortestPathSelection( steps );
  }

  /// <summary>
  /// The node ids on the shortest path between the origin and this node, from the graph's active
  /// code graph service: Outward runs from the origin to this node, Inward from this node to the
  /// origin. Empty when no service runs or no path joins them.
  /// </summary>
  private async Task<ImmutableArray<int>> FindShortestPathNodesCoreAsync( int originNodeId, FlowDirection direction )
  {
    var service = graph.workspace.ActiveGraphService;
    if( service == null || service.Value.Detail == null )
      return ImmutableArray<int>.Empty;

    var (source, target) = direction == FlowDirection.Inward ? (nodeId, originNodeId) : (originNodeId, nodeId);
    ChannelReader<int> reader = await FSharpAsync.StartAsTask(
      service.Value.FindShortestPathAsync( source, target, service.Value.Detail.Value, null ), null, null );

    var steps = ImmutableArray.CreateBuilder<int>();
    await foreach( var step in reader.ReadAllAsync() )
      steps.Add( step );
    return steps.ToImmutable();
  }

  /// <summary>Shows the callers of this node: its inward side is expanded in the graph.</summary>
  internal Task RollOutAllCallingFlows()
  {
    graph.Visualizer.ViewModel.ExpandOrCollapseEntity( this, true );
    hasHiddenInFlow = false;
    return Task.CompletedTask;
  }

  /// <summary>Shows what this node calls: its outward side is expanded in the graph.</summary>
  internal Task RollOutAllCalls()
  {
    graph.Visualizer.ViewModel.ExpandOrCollapseEntity( this, false );
    hasHiddenOutFlow = false;
    return Task.CompletedTask;
  }

  /// <summary>
  /// The node to go back to before the current one is rolled out: the nearest node on the return
  /// stack (top first) that still hides flows, with the node it was reached from (the entry below
  /// it, or the current node at the bottom). Null when every node on the stack is done.
  /// </summary>
  private static (int nodeId, int parentId)? FindBacktrackTarget(
    ProceduralGraphViewModel graph, Stack<int> previousHiddenEntities, ProceduralGraphNodeViewModel current )
  {
    var entries = previousHiddenEntities.ToArray();
    for( int i = 0; i < entries.Length; i++ )
    {
      if( graph.nodeMap.TryGetValue( entries[i], out var node ) && node.nodeId != current.nodeId && (node.hasHiddenInFlow || node.hasHiddenOutFlow) )
        return (node.nodeId, i + 1 < entries.Length ? entries[i + 1] : current.nodeId);
    }
    return null;
  }
}
