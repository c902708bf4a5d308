namespace Vallavan.Prism.ViewModel
{
    using System.Collections.Generic;
    using System.Collections.Immutable;
    using Microsoft.FSharp.Core;
    using Vallavan.Basis;
    using Vallavan.Graph;

    public static partial class GraphNodeViewModelTranslation
    {
        /// <summary>
        /// A shortest path's forest keyed by place: each place gets a number of its own (in the
        /// order the forest holds them), so a node that stands at two places along the path is
        /// shown twice, and the numbered forest is translated as any shortest path's.
        /// </summary>
        public static ImmutableArray<TreeNodeView<GraphDataViewModel>> translateShortestPathForest(IGraphNodeViewModelContext graphNodeContext, Forest<TreeTrace.SequentialTopologyIndex, GraphNode> forest, FSharpOption<IReadOnlyDictionary<int, object>> descriptors)
        {
            var numbers = new Dictionary<TreeTrace.SequentialTopologyIndex, int>();
            var firstNumber = new Dictionary<GraphNode, int>(ReferenceEqualityComparer.Instance);
            var numbered = new Forest<int, GraphNode>(node => firstNumber[node]);

            void add(FSharpValueOption<int> parent, TreeTrace.SequentialTopologyIndex place)
            {
                var number = numbers.Count;
                numbers[place] = number;
                var node = forest.Nodes[place];
                firstNumber.TryAdd(node, number);
                numbered.Add(parent, number, node);
                foreach (var child in forest.Topology.ChildrenOf(place))
                    add(FSharpValueOption<int>.NewValueSome(number), child);
            }

            foreach (var root in forest.Topology.Trees)
                add(FSharpValueOption<int>.ValueNone, root);
            return translateShortestPathForest(graphNodeContext, numbered, descriptors);
        }
    }
}
