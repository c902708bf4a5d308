using System.Collections.Generic;
using System.Threading;
using Microsoft.FSharp.Control;
using Microsoft.FSharp.Core;
using Vallavan.Basis;
using Vallavan.Prism.Mvvm.ViewModels.Tree;
using Vallavan.Prism.ViewModel;
using Closures = h.ae.ObservableForest;

namespace af.ae;

/// <summary>
/// The observable forest's helpers that its search and refresh closures (h.ae.ObservableForest)
/// call: the staleness test, the data match, the searches and refreshes of a sibling list, and the
/// recursive descendant sequences. (ObservableForest.Search.cs holds another rewrite of these
/// under other names, whose bodies use members nothing has; it stays out of the build.)
/// </summary>
internal static class ObservableForest
{
    /// <summary>A search is stale once cancelled or once the roots changed since it started.</summary>
    internal static bool IsSearchStale(Vallavan.Prism.ViewModel.ObservableForest @this, CancellationToken cancellationToken, int generation, Unit unitVar0) =>
        cancellationToken.IsCancellationRequested || generation != @this.rootsGeneration;

    /// <summary>A refresh is stale on the same terms as a search.</summary>
    internal static bool IsRefreshStale(Vallavan.Prism.ViewModel.ObservableForest @this, CancellationToken cancellationToken, int generation, Unit unitVar0) =>
        cancellationToken.IsCancellationRequested || generation != @this.rootsGeneration;

    /// <summary>A node whose data is not a TData is rejected; otherwise its data decides.</summary>
    internal static NodeMatch MatchData<TData>(FSharpFunc<TData, NodeMatch> acceptData, TreeNodeView<TData> view) where TData : class
    {
        FSharpValueOption<TData> data = TypeOperations.tryCastAs<TData>(view.node.Data);
        return data.IsSome ? acceptData.Invoke(data.Item) : NodeMatch.Reject;
    }

    /// <summary>Searches a sibling list; the result is the number of visible nodes in it.</summary>
    internal static FSharpAsync<int> SearchSiblings<TData>(Vallavan.Prism.ViewModel.ObservableForest @this, FSharpFunc<TData, NodeMatch> acceptData, CancellationToken cancellationToken, int batchSize, int generation, FSharpRef<int> totalNodeCount, FSharpRef<int> totalMatchNodeCount, FSharpRef<int> processed, FSharpRef<bool> stopped, IEnumerable<TreeNodeView<TData>> nodes, NodeMatch inheritedMatch) where TData : class =>
        ExtraTopLevelOperators.DefaultAsyncBuilder.Delay(new Closures.SearchNodesAsync<TData>
        {
            @this = @this,
            acceptData = acceptData,
            cancellationToken = cancellationToken,
            batchSize = batchSize,
            generation = generation,
            totalNodeCount = totalNodeCount,
            totalMatchNodeCount = totalMatchNodeCount,
            processed = processed,
            stopped = stopped,
            nodes = nodes,
            inheritedMatch = inheritedMatch,
        });

    /// <summary>Refreshes a sibling list and, through each node, its descendants.</summary>
    internal static FSharpAsync<Unit> RefreshSiblings(Vallavan.Prism.ViewModel.ObservableForest @this, CancellationToken cancellationToken, int batchSize, int generation, FSharpRef<int> processed, FSharpRef<bool> stopped, IEnumerable<ObservableTreeNode> nodes) =>
        ExtraTopLevelOperators.DefaultAsyncBuilder.Delay(new Closures.RefreshNodes
        {
            @this = @this,
            cancellationToken = cancellationToken,
            batchSize = batchSize,
            generation = generation,
            processed = processed,
            stopped = stopped,
            nodes = nodes,
        });

    /// <summary>Every node under the given ones, depth first, each before its children.</summary>
    internal static IEnumerable<ObservableTreeNode> AllDescendants(IEnumerable<ObservableTreeNode> nodes) =>
        new Closures.AllNodesSequence(nodes, null, null, null, 0, null);

    /// <summary>The visible nodes under the given ones, depth first.</summary>
    internal static IEnumerable<ObservableTreeNode> VisibleDescendants(IEnumerable<ObservableTreeNode> nodes) =>
        new Closures.VisibleNodesSequence(nodes, null, null, null, 0, null);
}
