/*
 * Walks trees of view nodes asynchronously, either counting the nodes a data test accepts or
 * pulsing every node. Both walks recurse depth-first and share counters and a stop flag through
 * reference cells the caller passes in. They yield to the scheduler every batchSize processed
 * nodes. A walk stops once the token is cancelled or the forest's rootsGeneration differs from the
 * generation captured at start.
 */
using System.Threading;
using System.Threading.Tasks;
using System.Collections.Generic;
using Microsoft.FSharp.Control;
using Microsoft.FSharp.Core;
using Basis.Collections;
using Basis;
using Vallavan.Basis;
using Vallavan.Prism.Mvvm.ViewModels.Tree;
using Vallavan.Prism.ViewModel;

namespace af.ae;

internal static class ObservableForest {
  /// <summary>
  /// In strict mode a node whose data does not cast to TData is rejected without calling accept;
  /// otherwise accept sees every view.
  /// </summary>
  internal static NodeMatch acceptIfData<TData>(FSharpFunc<TreeNodeView<TData>, NodeMatch> accept, bool strict, TreeNodeView<TData> view) where TData : class {
    return strict switch {
      true => TypeOperations.tryCastAs<TData>(view.node.Data).IsSome switch {
        true => accept.Invoke(view),
        false => NodeMatch.Reject }
      ,
      false => accept.Invoke(view) };
  }

  /// <summary>
  /// A walk is stale once cancelled or once rootsGeneration has moved past the captured generation;
  /// the unit argument is ignored.
  /// </summary>
  internal static bool isMatchingStale(Vallavan.Prism.ViewModel.ObservableForest @this, CancellationToken cancellationToken, int generation, Unit unitVar0) {
    return cancellationToken.IsCancellationRequested || (generation != @this.rootsGeneration);
  }

  /// <summary>
  /// Nodes whose data is not a TData are rejected rather than passed to acceptData.
  /// </summary>
  internal static NodeMatch matchData<TData>(FSharpFunc<TData, NodeMatch> acceptData, TreeNodeView<TData> view) where TData : class {
    var item = TypeOperations.tryCastAs<TData>(view.node.Data);
    return item.IsSome ? acceptData.Invoke(item.Item) : NodeMatch.Reject;
  }

  internal static FSharpAsync<int> countMatches<TData>(Vallavan.Prism.ViewModel.ObservableForest @this, FSharpFunc<TData, NodeMatch> acceptData, CancellationToken cancellationToken, int batchSize, int generation, FSharpRef<int> totalNodeCount, FSharpRef<int> totalMatchNodeCount, FSharpRef<int> processed, FSharpRef<bool> stopped, IEnumerable<TreeNodeView<TData>> nodes, NodeMatch inheritedMatch) where TData : class {
    // Delay postpones starting the task until the async is run, while the passed reference cells
    // keep accumulating across runs.
    return ExtraTopLevelOperators.DefaultAsyncBuilder.Delay<int>(FuncConvert.FromFunc(() => FSharpAsync.AwaitTask(run(nodes, inheritedMatch))));

    async Task<int> run(IEnumerable<TreeNodeView<TData>> nodes, NodeMatch inheritedMatch) {
      int num = default(int);
      foreach (var node in nodes) {
        // Setting the shared stop flag makes the outermost call return 0 instead of a partial
        // count.
        if (cancellationToken.IsCancellationRequested || generation != @this.rootsGeneration) {
          stopped.Value = true; break; }
        // Every visited node is counted here, including rejected ones, whose descendants are then
        // never visited.
        totalNodeCount.Value += 1;
        var selfMatch = acceptData.Invoke(node.cast<TData>());
        var subtreeMatch = EnumWithItem.combine(inheritedMatch, selfMatch);
        // A rejected node also skips the processed counter and the yield below.
        switch (subtreeMatch) { case NodeMatch.Reject: continue;
          case NodeMatch.Accept:
            totalMatchNodeCount.Value += 1; break;
          case NodeMatch.AcceptAll:
            // Under an inherited AcceptAll, every descendant is counted whatever its own test says,
            // so one accepting ancestor makes its whole subtree count.
            totalMatchNodeCount.Value++;
            break;
          default: throw Unreachable.invalidMatch; }
        num = node.Count;
        if (num > 0)
          await run(node, subtreeMatch.Self);
        processed.Value += 1;
        // batchSize must be nonzero, since % by zero throws DivideByZeroException; with 100,
        // control yields after the 100th, 200th and later processed nodes.
        if (processed.Value % batchSize == 0)
          await Task.Yield();
        }
      return stopped.Value ? 0 : totalMatchNodeCount.Value;
    }
  }

  internal static bool isPulseStale(Vallavan.Prism.ViewModel.ObservableForest @this, CancellationToken cancellationToken, int generation, Unit unitVar0) {
    return cancellationToken.IsCancellationRequested || (generation != @this.rootsGeneration);
  }

  internal static FSharpAsync<Unit> pulseNodes(Vallavan.Prism.ViewModel.ObservableForest @this, CancellationToken cancellationToken, int batchSize, int generation, FSharpRef<int> processed, FSharpRef<bool> stopped, IEnumerable<ObservableTreeNode> nodes) {
    return ExtraTopLevelOperators.DefaultAsyncBuilder.Delay<Unit>(FuncConvert.FromFunc(() => FSharpAsync.AwaitTask(run(nodes))));

    async Task run(IEnumerable<ObservableTreeNode> nodes) {
      foreach (var node in nodes) {
        if (cancellationToken.IsCancellationRequested || generation != @this.rootsGeneration) {
          stopped.Value = true; break; }
        // Unlike counting, no match test prunes anything here: every node is pulsed and its
        // children are always walked.
        node.Data.SetPulse();
        await run(node);

        processed.Value += 1;
        if (processed.Value % batchSize == 0)
          await Task.Yield();
        }
    }
  }

  internal static IEnumerable<ObservableTreeNode> existingNodes(IEnumerable<ObservableTreeNode> xs) {
    // `is object` is a null test, so only non-null entries are kept.
    return Enumerable.filter(xs, (ObservableTreeNode view) => view is object);
  }

  internal static IEnumerable<ObservableTreeNode> existingChildren(IEnumerable<ObservableTreeNode> xs) {
    return Enumerable.filter(xs, (ObservableTreeNode view) => view is object);
  }

}
