// The constructors of the search and refresh closures of the observable forest: each takes its
// captured values in the order of its fields, as the closures that build them pass them.
namespace h.ae
{
  internal static partial class ObservableForest
  {
    /// <summary>
    /// The search under its trace activity: every root is searched with nothing inherited from
    /// above, then SearchCompleted stages the counts and refreshes the views. A missing batch size
    /// falls back to 500 nodes between yields, as in the refresh.
    /// </summary>
    [System.Serializable]
    internal sealed class SearchUnderActivity<TData> : Microsoft.FSharp.Core.FSharpFunc<System.Diagnostics.Activity, Microsoft.FSharp.Control.FSharpAsync<Microsoft.FSharp.Core.Unit>> where TData : class
    {
      /// <summary>
      /// The forest whose rootNodes and rootsGeneration Invoke reads; the same instance goes on to
      /// SearchSiblings and SearchCompleted.
      /// </summary>
      public Vallavan.Prism.ViewModel.ObservableForest @this;
      /// <summary>
      /// Classifies one node's data as a NodeMatch; SearchSiblings receives it unchanged, while
      /// SearchCompleted is not given it.
      /// </summary>
      public Microsoft.FSharp.Core.FSharpFunc<TData, Vallavan.Prism.ViewModel.NodeMatch> acceptData;
      /// <summary>
      /// Passed to both SearchSiblings and SearchCompleted; Invoke itself never checks it.
      /// </summary>
      public System.Threading.CancellationToken cancellationToken;
      /// <summary>
      /// Kept as an option here; Invoke resolves it, so every closure built after that holds a
      /// plain int.
      /// </summary>
      public Microsoft.FSharp.Core.FSharpOption<int> batchSize;

      internal SearchUnderActivity(Vallavan.Prism.ViewModel.ObservableForest @this, Microsoft.FSharp.Core.FSharpFunc<TData, Vallavan.Prism.ViewModel.NodeMatch> acceptData, System.Threading.CancellationToken cancellationToken, Microsoft.FSharp.Core.FSharpOption<int> batchSize)
      {
        this.@this = @this;
        this.acceptData = acceptData;
        this.cancellationToken = cancellationToken;
        this.batchSize = batchSize;
      }

      public override Microsoft.FSharp.Control.FSharpAsync<Microsoft.FSharp.Core.Unit> Invoke(System.Diagnostics.Activity activity)
      {
        // None gives 500 and Some 200 gives 200; both SearchSiblings and SearchCompleted receive
        // this resolved value.
        int size = Microsoft.FSharp.Core.Operators.DefaultArg<int>(this.batchSize, 500);
        // The totals are FSharpRef cells, which are shared mutable objects. SearchSiblings and
        // SearchCompleted get the same two cells, so the counts written during the search are the
        // ones the completion reads.
        var totalNodeCount = new Microsoft.FSharp.Core.FSharpRef<int>(0);
        var totalMatchNodeCount = new Microsoft.FSharp.Core.FSharpRef<int>(0);
        // These two cells go to SearchSiblings only; the completion is not handed them.
        var processed = new Microsoft.FSharp.Core.FSharpRef<int>(0);
        var stopped = new Microsoft.FSharp.Core.FSharpRef<bool>(false);
        // Read once, before the roots are taken, and that same number goes to both the search and
        // the completion.
        int generation = this.@this.rootsGeneration;
        // ToArray materializes the wrapped roots here, so the search walks this fixed array rather
        // than rootNodes itself.
        Vallavan.Prism.ViewModel.TreeNodeView<TData>[] roots = Microsoft.FSharp.Collections.SeqModule.ToArray(
          Microsoft.FSharp.Collections.SeqModule.Map(WrapRootNode<TData>.Instance, this.@this.rootNodes));
        // Only builds the search async, because F# asyncs are cold; nothing is walked until the
        // async returned below is started.
        Microsoft.FSharp.Control.FSharpAsync<int> search = af.ae.ObservableForest.SearchSiblings<TData>(this.@this, acceptData, cancellationToken, size, generation, totalNodeCount, totalMatchNodeCount, processed, stopped, roots, Vallavan.Prism.ViewModel.NodeMatch.Accept);
        // The completion gets the resolved int size, the generation and the two totals, but
        // neither processed nor stopped.
        var completed = new SearchCompleted { @this = this.@this, cancellationToken = cancellationToken, batchSize = size, totalNodeCount = totalNodeCount, totalMatchNodeCount = totalMatchNodeCount, generation = generation };
        // The search and the completion are combined into the single async the caller receives for
        // the activity.
        return Microsoft.FSharp.Control.AsyncPrimitives.MakeAsync<Microsoft.FSharp.Core.Unit>(new SearchCompletedBind(search, completed));
      }
    }

    internal sealed partial class SearchNode<TData> where TData : class
    {
      /// <summary>
      /// The FSharpRef parameters are reference cells, so storing them shares each cell with
      /// whoever passed it: counts and the stopped flag written through this closure are seen by
      /// every other closure holding the same cells.
      /// </summary>
      internal SearchNode(Vallavan.Prism.ViewModel.ObservableForest @this, Microsoft.FSharp.Core.FSharpFunc<TData, Vallavan.Prism.ViewModel.NodeMatch> acceptData, System.Threading.CancellationToken cancellationToken, int batchSize, int generation, Microsoft.FSharp.Core.FSharpRef<int> totalNodeCount, Microsoft.FSharp.Core.FSharpRef<int> totalMatchNodeCount, Microsoft.FSharp.Core.FSharpRef<int> processed, Microsoft.FSharp.Core.FSharpRef<bool> stopped, Vallavan.Prism.ViewModel.NodeMatch inheritedMatch, Microsoft.FSharp.Core.FSharpRef<int> visibles)
      {
        this.@this = @this;
        this.acceptData = acceptData;
        this.cancellationToken = cancellationToken;
        this.batchSize = batchSize;
        // batchSize and generation are both int, so swapping them still compiles; callers must
        // pass them in this order, here and in every constructor below that takes both.
        this.generation = generation;
        this.totalNodeCount = totalNodeCount;
        this.totalMatchNodeCount = totalMatchNodeCount;
        this.processed = processed;
        this.stopped = stopped;
        // This constructor takes inheritedMatch before visibles, while SearchChildren and
        // ApplyNodeVisibility put visibles before node and matching.
        this.inheritedMatch = inheritedMatch;
        this.visibles = visibles;
      }
    }

    internal sealed partial class SearchChildren<TData> where TData : class
    {
      /// <summary>
      /// Takes the same shared cells as SearchNode, plus a node and a matching value in place of
      /// inheritedMatch.
      /// </summary>
      internal SearchChildren(Vallavan.Prism.ViewModel.ObservableForest @this, Microsoft.FSharp.Core.FSharpFunc<TData, Vallavan.Prism.ViewModel.NodeMatch> acceptData, System.Threading.CancellationToken cancellationToken, int batchSize, int generation, Microsoft.FSharp.Core.FSharpRef<int> totalNodeCount, Microsoft.FSharp.Core.FSharpRef<int> totalMatchNodeCount, Microsoft.FSharp.Core.FSharpRef<int> processed, Microsoft.FSharp.Core.FSharpRef<bool> stopped, Microsoft.FSharp.Core.FSharpRef<int> visibles, Vallavan.Prism.ViewModel.TreeNodeView<TData> node, Vallavan.Prism.ViewModel.NodeMatch matching)
      {
        this.@this = @this;
        this.acceptData = acceptData;
        this.cancellationToken = cancellationToken;
        this.batchSize = batchSize;
        this.generation = generation;
        this.totalNodeCount = totalNodeCount;
        this.totalMatchNodeCount = totalMatchNodeCount;
        this.processed = processed;
        this.stopped = stopped;
        this.visibles = visibles;
        this.node = node;
        this.matching = matching;
      }
    }

    internal sealed partial class ApplyNodeVisibility<TData> where TData : class
    {
      /// <summary>
      /// Takes no acceptData and neither total. Its only shared cells are processed, stopped and
      /// visibles, alongside the node and its matching value.
      /// </summary>
      internal ApplyNodeVisibility(Vallavan.Prism.ViewModel.ObservableForest @this, System.Threading.CancellationToken cancellationToken, int batchSize, int generation, Microsoft.FSharp.Core.FSharpRef<int> processed, Microsoft.FSharp.Core.FSharpRef<bool> stopped, Microsoft.FSharp.Core.FSharpRef<int> visibles, Vallavan.Prism.ViewModel.TreeNodeView<TData> node, Vallavan.Prism.ViewModel.NodeMatch matching)
      {
        this.@this = @this;
        this.cancellationToken = cancellationToken;
        this.batchSize = batchSize;
        this.generation = generation;
        this.processed = processed;
        this.stopped = stopped;
        this.visibles = visibles;
        this.node = node;
        this.matching = matching;
      }
    }

    internal sealed partial class RefreshNode
    {
      /// <summary>
      /// Has no TData, no acceptData, no totals and no visibles; processed and stopped are its only
      /// shared cells.
      /// </summary>
      internal RefreshNode(Vallavan.Prism.ViewModel.ObservableForest @this, System.Threading.CancellationToken cancellationToken, int batchSize, int generation, Microsoft.FSharp.Core.FSharpRef<int> processed, Microsoft.FSharp.Core.FSharpRef<bool> stopped)
      {
        this.@this = @this;
        this.cancellationToken = cancellationToken;
        this.batchSize = batchSize;
        this.generation = generation;
        this.processed = processed;
        this.stopped = stopped;
      }
    }

    internal sealed partial class RefreshChildren
    {
      /// <summary>
      /// The node here is an ObservableTreeNode, not the TreeNodeView&lt;TData&gt; that the search
      /// closures hold.
      /// </summary>
      internal RefreshChildren(Vallavan.Prism.ViewModel.ObservableForest @this, System.Threading.CancellationToken cancellationToken, int batchSize, int generation, Microsoft.FSharp.Core.FSharpRef<int> processed, Microsoft.FSharp.Core.FSharpRef<bool> stopped, Vallavan.Prism.Mvvm.ViewModels.Tree.ObservableTreeNode node)
      {
        this.@this = @this;
        this.cancellationToken = cancellationToken;
        this.batchSize = batchSize;
        this.generation = generation;
        this.processed = processed;
        this.stopped = stopped;
        this.node = node;
      }
    }

    internal sealed partial class RefreshCancellationCheck
    {
      /// <summary>
      /// RefreshCancellationCheck and RefreshBatchYield take the same four values in the same
      /// order, and stopped is the only cell they share.
      /// </summary>
      internal RefreshCancellationCheck(Vallavan.Prism.ViewModel.ObservableForest @this, System.Threading.CancellationToken cancellationToken, int generation, Microsoft.FSharp.Core.FSharpRef<bool> stopped)
      {
        this.@this = @this;
        this.cancellationToken = cancellationToken;
        this.generation = generation;
        this.stopped = stopped;
      }
    }

    internal sealed partial class RefreshBatchYield
    {
      internal RefreshBatchYield(Vallavan.Prism.ViewModel.ObservableForest @this, System.Threading.CancellationToken cancellationToken, int generation, Microsoft.FSharp.Core.FSharpRef<bool> stopped)
      {
        this.@this = @this;
        this.cancellationToken = cancellationToken;
        this.generation = generation;
        this.stopped = stopped;
      }
    }

    internal sealed partial class RefreshAsyncCore
    {
      /// <summary>
      /// Like SearchUnderActivity, it takes the batch size still as an option, not as a resolved
      /// int.
      /// </summary>
      internal RefreshAsyncCore(Vallavan.Prism.ViewModel.ObservableForest @this, System.Threading.CancellationToken cancellationToken, Microsoft.FSharp.Core.FSharpOption<int> batchSize)
      {
        this.@this = @this;
        this.cancellationToken = cancellationToken;
        this.batchSize = batchSize;
      }
    }

    internal sealed partial class PublishCounts
    {
      /// <summary>
      /// Holds no stopped cell and no counters, only the forest, the token and the generation.
      /// </summary>
      internal PublishCounts(Vallavan.Prism.ViewModel.ObservableForest @this, System.Threading.CancellationToken cancellationToken, int generation)
      {
        this.@this = @this;
        this.cancellationToken = cancellationToken;
        this.generation = generation;
      }
    }

    internal sealed partial class BatchYield
    {
      /// <summary>
      /// Takes the same four values as BatchCancellationCheck and the two refresh checks, with
      /// stopped shared by reference with every closure given that cell.
      /// </summary>
      internal BatchYield(Vallavan.Prism.ViewModel.ObservableForest @this, System.Threading.CancellationToken cancellationToken, int generation, Microsoft.FSharp.Core.FSharpRef<bool> stopped)
      {
        this.@this = @this;
        this.cancellationToken = cancellationToken;
        this.generation = generation;
        this.stopped = stopped;
      }
    }

    internal sealed partial class BatchCancellationCheck
    {
      internal BatchCancellationCheck(Vallavan.Prism.ViewModel.ObservableForest @this, System.Threading.CancellationToken cancellationToken, int generation, Microsoft.FSharp.Core.FSharpRef<bool> stopped)
      {
        this.@this = @this;
        this.cancellationToken = cancellationToken;
        this.generation = generation;
        this.stopped = stopped;
      }
    }
  }
}
