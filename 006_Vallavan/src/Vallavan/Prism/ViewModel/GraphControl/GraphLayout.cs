/*
 * Prepares an MSAGL drawing graph for layout. It sets the background from the skin's graph
 * background color resource, installs layout-algorithm settings chosen from the layout kind's tag,
 * and then sets the edge routing mode on those new settings.
 */
using System;
using Microsoft.FSharp.Core;
using Microsoft.Msagl.Core.Routing;
using Microsoft.Msagl.Layout.Incremental;
using Microsoft.Msagl.Layout.Layered;
using Microsoft.Msagl.Layout.MDS;
using Vallavan.Prism.ViewModel.Msagl;

namespace Vallavan.Prism.ViewModel.GraphControl
{
    [RequireQualifiedAccess]
    public static class GraphLayout
    {
        public static void applyLayoutSettings(MsaglLayoutKind layout, EdgeRoutingMode edgeRouting, Microsoft.Msagl.Drawing.Graph graph)
        {
            graph.Attr.BackgroundColor = SkinColors.lookupMsaglColor(Skin.Graph.Color.BackgroundColor.ResourceKey);

            switch (layout.Tag)
            {
                // LargeGraph is not handled and raises an exception.
                case 0: // LargeGraph
                    throw new Exception("TODO");
                case 1: // Mds
                    graph.LayoutAlgorithmSettings = new MdsLayoutSettings();
                    break;
                case 2: // FastIncremental
                    graph.LayoutAlgorithmSettings = new FastIncrementalLayoutSettings();
                    break;
                default:
                    // Any tag not matched by an earlier case gets layered Sugiyama settings.
                    graph.LayoutAlgorithmSettings = new SugiyamaLayoutSettings();
                    break;
            }

            // This runs after the switch because each branch replaces LayoutAlgorithmSettings with
            // a fresh object, so a routing mode set before the switch would be discarded.
            graph.LayoutAlgorithmSettings.EdgeRoutingSettings.EdgeRoutingMode = edgeRouting;
        }
    }
}
