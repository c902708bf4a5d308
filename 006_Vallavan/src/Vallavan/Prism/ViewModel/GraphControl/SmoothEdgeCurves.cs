using System.Runtime.CompilerServices;

namespace Vallavan.Prism.ViewModel.GraphControl
{
    /// <summary>
    /// The graphs whose edges are to be drawn as smoothed curves. Smooth curves are not a routing
    /// mode of their own: the layout routes with Sugiyama splines and the request is kept with the
    /// graph, for the graph control that draws it. A graph that is collected drops its request.
    /// </summary>
    internal static class SmoothEdgeCurves
    {
        static readonly ConditionalWeakTable<Microsoft.Msagl.Drawing.Graph, object> requested = new ConditionalWeakTable<Microsoft.Msagl.Drawing.Graph, object>();

        public static void Request(Microsoft.Msagl.Drawing.Graph graph) => requested.AddOrUpdate(graph, null);
    }
}
