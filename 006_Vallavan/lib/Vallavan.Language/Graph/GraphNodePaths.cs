using System.Collections.Generic;
using Microsoft.FSharp.Core;
using Vallavan.Basis;

namespace Vallavan.Graph
{
    /// <summary>The paths a code graph search gives, as the tree of the nodes they go through.</summary>
    public static class GraphNodePaths
    {
        /// <summary>The node's id in the graph, whatever its kind.</summary>
        public static int nodeIdOf(GraphNode node) => node switch
        {
            GraphNode.Module m => m.nodeId,
            GraphNode.Object o => o.nodeId,
            GraphNode.Runtime r => r.nodeId,
            GraphNode.Generic g => g.nodeId,
            _ => throw new System.ArgumentException("Unknown kind of graph node", nameof(node)),
        };

        /// <summary>
        /// The paths merged into one forest by node id: each path's first node is a root and every
        /// other node hangs under the node before it; a node met again keeps its first place.
        /// </summary>
        public static Forest<int, GraphNode> toForest(IEnumerable<GraphNodePath> paths)
        {
            var forest = new Forest<int, GraphNode>(nodeIdOf);
            foreach (var path in paths)
            {
                var parent = FSharpValueOption<int>.ValueNone;
                foreach (var node in path.Nodes)
                {
                    forest.Add(parent, node);
                    parent = FSharpValueOption<int>.NewValueSome(nodeIdOf(node));
                }
            }
            return forest;
        }

        /// <summary>
        /// The paths as one forest keyed by place (the node ids from the path's first node down):
        /// paths that start alike share those nodes, and a node met again along a path keeps a
        /// place of its own, so the forest keeps every path's order. A value's own key is the first
        /// place it was given.
        /// </summary>
        public static Forest<TreeTrace.SequentialTopologyIndex, GraphNode> toSequentialForest(IEnumerable<GraphNodePath> paths)
        {
            var firstPlace = new Dictionary<GraphNode, TreeTrace.SequentialTopologyIndex>(ReferenceEqualityComparer.Instance);
            var forest = new Forest<TreeTrace.SequentialTopologyIndex, GraphNode>(node => firstPlace[node]);
            foreach (var path in paths)
            {
                var parent = FSharpValueOption<TreeTrace.SequentialTopologyIndex>.ValueNone;
                foreach (var node in path.Nodes)
                {
                    var place = parent.IsSome ? parent.Value.Then(nodeIdOf(node)) : TreeTrace.SequentialTopologyIndex.Root(nodeIdOf(node));
                    firstPlace.TryAdd(node, place);
                    forest.Add(parent, place, node);
                    parent = FSharpValueOption<TreeTrace.SequentialTopologyIndex>.NewValueSome(place);
                }
            }
            return forest;
        }
    }
}
