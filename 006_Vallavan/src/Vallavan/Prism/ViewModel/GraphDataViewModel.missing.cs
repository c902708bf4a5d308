using Microsoft.FSharp.Core;

namespace Vallavan.Prism.ViewModel;

// The find-shortest-path command's parts: opening the flows window on the shortest path between
// this node and the search's origin, and when that is possible.
public abstract partial class GraphDataViewModel
{
  internal FSharpFunc<object, Unit> FindShortestPathAction(FSharpValueOption<int> originNode) =>
    new h.ae.CodeGraph.ShowFlowToOrigin { @this = this, originNode = originNode };

  internal FSharpFunc<object, CommandArgumentStatus> FindShortestPathStatus(FSharpValueOption<int> originNode) =>
    new h.ae.CodeGraph.CanShowFlowToOrigin { @this = this, originNode = originNode };
}
