using Microsoft.Msagl.Drawing;
using Microsoft.FSharp.Core;
namespace Vallavan.Prism.ViewModel.GraphHost
{
    // The graph pages' styling passes over a whole graph, and the label of a node with its
    // unexplored connections counted.
    public static partial class GraphStyler
    {
        /// <summary>Styles every node, then every edge; a null graph is ignored.</summary>
        public static void formatEach(Microsoft.Msagl.Drawing.Graph graph, FSharpFunc<Node, Unit> formatNode, FSharpFunc<Edge, Unit> formatEdge)
        {
            if (object.ReferenceEquals(graph, null))
                return;
            formatEachNodes(graph, formatNode);
            foreach (Edge edge in graph.Edges)
                formatEdge.Invoke(edge);
        }

        public static void formatEachNodes(Microsoft.Msagl.Drawing.Graph graph, FSharpFunc<Node, Unit> formatNode)
        {
            if (object.ReferenceEquals(graph, null))
                return;
            foreach (Node node in graph.Nodes)
                formatNode.Invoke(node);
        }

        /// <summary>
        /// The label with the counts under it, as "label\n↓ incoming ↑ outgoing"; with
        /// hideZero a zero count is left out.
        /// </summary>
        public static string formatDegreeLabel(string label, int incoming, int outgoing, bool hideZero)
        {
            string inText = hideZero && incoming == 0 ? "" : "\u2193 " + incoming;
            string outText = hideZero && outgoing == 0 ? "" : "\u2191 " + outgoing;
            string counts = (inText + " " + outText).Trim();
            return counts.Length == 0 ? label : label + "\n" + counts;
        }
    }
}
