using Microsoft.FSharp.Control;
using Microsoft.FSharp.Core;

namespace Vallavan.Prism
{
    public static partial class WorkspaceDialogs
    {
        internal sealed partial class ProceduralGraphFollowUp
        {
            /// <summary>Shows the procedural graph built from the search's nodes and edges (ShowDependencyGraphWindow).</summary>
            public override FSharpAsync<Unit> Invoke(Unit unitVar) =>
                ShowDependencyGraphWindow(this.ctx, this.limit, this.edges, this.unexplored, this.proceduralGraphViewModel, this.proceduralNodes);
        }
    }
}
