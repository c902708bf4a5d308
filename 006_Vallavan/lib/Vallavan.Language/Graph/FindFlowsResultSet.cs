using Vallavan.Basis;

namespace Vallavan.Graph
{
    /// <summary>
    /// The flows a flow search found: the graph nodes reached, as a forest from the search's origins
    /// (the flows window translates it into its rows).
    /// </summary>
    public sealed class FindFlowsResultSet
    {
        public FindFlowsResultSet(Forest<int, GraphNode> flowForest)
        {
            this.FlowForest = flowForest;
        }

        public Forest<int, GraphNode> FlowForest { get; }
    }
}
