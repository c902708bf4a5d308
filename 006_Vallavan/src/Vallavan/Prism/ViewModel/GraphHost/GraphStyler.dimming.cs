using Microsoft.Msagl.Drawing;
namespace Vallavan.Prism.ViewModel.GraphHost
{
    // Hover highlighting: what lies outside the highlighted set is drawn faded.
    public static partial class GraphStyler
    {
        // The share of the colour's alpha a dimmed entity keeps.
        internal const byte DimmedAlpha = 56;

        static Color dim(Color color) => new Color((byte)(color.A * DimmedAlpha / 255), color.R, color.G, color.B);

        /// <summary>Fades a node's outline, fill and label; a null node or attributes are ignored.</summary>
        public static void applyHighlightDimming(Node node)
        {
            if (object.ReferenceEquals(node, null) || object.ReferenceEquals(node.Attr, null))
                return;
            node.Attr.Color = dim(node.Attr.Color);
            node.Attr.FillColor = dim(node.Attr.FillColor);
            if (node.Label != null)
                node.Label.FontColor = dim(node.Label.FontColor);
        }

        /// <summary>Fades an edge's stroke and label; a null edge or attributes are ignored.</summary>
        public static void applyEdgeHighlightDimming(Edge edge)
        {
            if (object.ReferenceEquals(edge, null) || object.ReferenceEquals(edge.Attr, null))
                return;
            edge.Attr.Color = dim(edge.Attr.Color);
            if (edge.Label != null)
                edge.Label.FontColor = dim(edge.Label.FontColor);
        }
    }
}
