/*
 * Hides a node's own outline and fill. It turns the node into a zero-width, transparent circle
 * with no label margin, and leaves a null node or a node without attributes unchanged.
 */
using Microsoft.Msagl.Drawing;
using Microsoft.FSharp.Core;
namespace Vallavan.Prism.ViewModel.GraphHost
{
    [RequireQualifiedAccess]
    public static partial class GraphStyler
    {
        public static void suppressBoundary(Node node)
        {
            if (object.ReferenceEquals(node, null))
                return;

            if (object.ReferenceEquals(node.Attr, null))
                return;

            node.Attr.Shape = Microsoft.Msagl.Drawing.Shape.Circle;
            // The zero width and the transparent stroke and fill together mean the shape draws
            // nothing visible.
            node.Attr.LineWidth = 0.0;
            node.Attr.Color = Microsoft.Msagl.Drawing.Color.Transparent;
            node.Attr.FillColor = Microsoft.Msagl.Drawing.Color.Transparent;
            node.Attr.LabelMargin = 0;
        }
    }
}
