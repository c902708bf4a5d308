using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Core;
namespace Vallavan.Prism.ViewModel.GraphHost
{
    /// <summary>Which entities hover highlighting fades.</summary>
    [RequireQualifiedAccess]
    public static class GraphHighlight
    {
        /// <summary>
        /// A node is dimmed when some nodes are highlighted and it is not one of them; with
        /// nothing highlighted no node is dimmed.
        /// </summary>
        public static bool isDimmed(FSharpSet<string> highlightedIds, string nodeId) =>
            highlightedIds != null && !highlightedIds.IsEmpty && !highlightedIds.Contains(nodeId);
    }
}
