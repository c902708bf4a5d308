/*
 * Supplies the function objects behind an observable forest of tree nodes: typed node views,
 * depth-first folds and visits, collection-change hooks, expansion commands, counters and two lazy
 * pre-order node sequences. An asynchronous search matches each node's data, sets accepted and
 * visible flags bottom-up and sums visible counts, then runs an asynchronous refresh of visible
 * nodes that publishes the search's counts. Each pass shares one processed counter and one stopped
 * flag, yields to the UI dispatcher at idle priority after every batch of nodes, and stops once
 * its stale check returns true. Bind objects chain each asynchronous step to its continuation.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading;
using System.Windows.Data;
using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Control;
using Microsoft.FSharp.Core;
using Vallavan.Basis;
using Vallavan.Prism;
using Vallavan.Prism.Mvvm.ViewModels.Tree;
using Vallavan.Prism.ViewModel;
namespace h.ae
{
  internal static partial class ObservableForest
  {
    /// <summary>
    /// Sets the shared trace first and only then raises traceInit to 2 with a volatile write, so a
    /// thread that reads 2 with a volatile read also sees the trace. SearchDataAsyncBody and
    /// RefreshAsyncBody read the flag before anything else and fail through FailStaticInit on any
    /// value below 2, so no search or refresh can start before this constructor has finished.
    /// </summary>
    static ObservableForest()
    {
      Vallavan.Prism.ViewModel.ObservableForest.trace = new Vallavan.Basis.Trace<Vallavan.Prism.ViewModel.ObservableForest>(Vallavan.Basis.PrismActivitySources.activitySource);
      System.Threading.Volatile.Write(ref Vallavan.Prism.ViewModel.ObservableForest.traceInit, 2);
    }

    /// <summary>
    /// Predicate that keeps a node only while its IsVisible flag is set. It reads the flag at call
    /// time, so the one shared Instance always reflects the flags written by the latest search.
    /// </summary>
    [System.Serializable]
    internal sealed class VisibleNodePredicate : Microsoft.FSharp.Core.FSharpFunc<Vallavan.Prism.Mvvm.ViewModels.Tree.ObservableTreeNode, bool>
    {
      [System.Diagnostics.DebuggerNonUserCode]
      internal VisibleNodePredicate() : base() { }
      public override bool Invoke(Vallavan.Prism.Mvvm.ViewModels.Tree.ObservableTreeNode node) => node.IsVisible;
      /// <summary>
      /// One shared instance is enough because the predicate holds no state.
      /// </summary>
      internal static readonly VisibleNodePredicate Instance = new VisibleNodePredicate();
    }

    /// <summary>
    /// Subscribes the given handler to the CollectionChanged event of the captured node collection
    /// and returns unit. It pairs with RemoveCollectionChanged. Delegates compare by target and
    /// method, so unsubscribing works only when the very handler that was added is passed back, not
    /// a second handler built for the same callback.
    /// </summary>
    [System.Serializable]
    internal sealed class AddCollectionChanged : Microsoft.FSharp.Core.FSharpFunc<System.Collections.Specialized.NotifyCollectionChangedEventHandler, Microsoft.FSharp.Core.Unit>
    {
      [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
      public System.Collections.ObjectModel.ObservableCollection<Vallavan.Prism.Mvvm.ViewModels.Tree.ObservableTreeNode> eventTarget;
      [System.Diagnostics.DebuggerNonUserCode]
      internal AddCollectionChanged(System.Collections.ObjectModel.ObservableCollection<Vallavan.Prism.Mvvm.ViewModels.Tree.ObservableTreeNode> eventTarget) : base()
      {
        // The collection is fixed at construction, so one instance always targets the same event.
        this.eventTarget = eventTarget;
      }

      public override Microsoft.FSharp.Core.Unit Invoke(System.Collections.Specialized.NotifyCollectionChangedEventHandler eventDelegate)
      {
        eventTarget.CollectionChanged += eventDelegate;
        // F# unit is represented by null, so returning null here means the call finished with no
        // value.
        return null;
      }
    }

    /// <summary>
    /// Mirror of AddCollectionChanged: detaches the handler from the captured collection's
    /// CollectionChanged. Removing a handler that was never added leaves the event unchanged, as C#
    /// event removal does.
    /// </summary>
    [System.Serializable]
    internal sealed class RemoveCollectionChanged : Microsoft.FSharp.Core.FSharpFunc<System.Collections.Specialized.NotifyCollectionChangedEventHandler, Microsoft.FSharp.Core.Unit>
    {
      [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
      public System.Collections.ObjectModel.ObservableCollection<Vallavan.Prism.Mvvm.ViewModels.Tree.ObservableTreeNode> eventTarget;
      [System.Diagnostics.DebuggerNonUserCode]
      internal RemoveCollectionChanged(System.Collections.ObjectModel.ObservableCollection<Vallavan.Prism.Mvvm.ViewModels.Tree.ObservableTreeNode> eventTarget) : base()
      {
        this.eventTarget = eventTarget;
      }

      public override Microsoft.FSharp.Core.Unit Invoke(System.Collections.Specialized.NotifyCollectionChangedEventHandler eventDelegate)
      {
        // The delegate must be the same instance that was added, or nothing is removed.
        eventTarget.CollectionChanged -= eventDelegate;
        return null;
      }
    }

    /// <summary>
    /// Adapts a curried F# callback, which takes the sender and then the event arguments, to the
    /// two-argument shape of a NotifyCollectionChangedEventHandler.
    /// </summary>
    [System.Serializable, Microsoft.FSharp.Core.CompilationMapping(Microsoft.FSharp.Core.SourceConstructFlags.Closure)]
    internal sealed class CollectionChangedForwarder
    {
      [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
      public Microsoft.FSharp.Core.FSharpFunc<object, Microsoft.FSharp.Core.FSharpFunc<System.Collections.Specialized.NotifyCollectionChangedEventArgs, Microsoft.FSharp.Core.Unit>> callback;
      public CollectionChangedForwarder(Microsoft.FSharp.Core.FSharpFunc<object, Microsoft.FSharp.Core.FSharpFunc<System.Collections.Specialized.NotifyCollectionChangedEventArgs, Microsoft.FSharp.Core.Unit>> callback)
      {
        this.callback = callback;
      }

      /// <summary>
      /// InvokeFast passes both arguments in one call instead of applying them one at a time.
      /// </summary>
      internal void Invoke(object sender, System.Collections.Specialized.NotifyCollectionChangedEventArgs e) => Microsoft.FSharp.Core.FSharpFunc<object, System.Collections.Specialized.NotifyCollectionChangedEventArgs>.InvokeFast<Microsoft.FSharp.Core.Unit>(callback, sender, e);
    }

    /// <summary>
    /// Turns a callback into an event handler by wrapping it in a new forwarder. Each call yields a
    /// distinct delegate, so a caller that later unsubscribes must keep the handler returned here
    /// and hand that same one to RemoveCollectionChanged.
    /// </summary>
    [System.Serializable]
    internal sealed class CollectionChangedHandlerFactory : Microsoft.FSharp.Core.FSharpFunc<Microsoft.FSharp.Core.FSharpFunc<object, Microsoft.FSharp.Core.FSharpFunc<System.Collections.Specialized.NotifyCollectionChangedEventArgs, Microsoft.FSharp.Core.Unit>>, System.Collections.Specialized.NotifyCollectionChangedEventHandler>
    {
      [System.Diagnostics.DebuggerNonUserCode]
      internal CollectionChangedHandlerFactory() : base() { }
      public override System.Collections.Specialized.NotifyCollectionChangedEventHandler Invoke(Microsoft.FSharp.Core.FSharpFunc<object, Microsoft.FSharp.Core.FSharpFunc<System.Collections.Specialized.NotifyCollectionChangedEventArgs, Microsoft.FSharp.Core.Unit>> callback) => new System.Collections.Specialized.NotifyCollectionChangedEventHandler(new CollectionChangedForwarder(callback).Invoke);
      internal static readonly CollectionChangedHandlerFactory Instance = new CollectionChangedHandlerFactory();
    }

    /// <summary>
    /// Collection-change reaction that only bumps the forest's rootsGeneration and ignores the
    /// arguments, so an add, remove, move, replace or reset each count as one change. Refresh
    /// captures this counter when it starts and passes it to every stale check, so a roots change
    /// during a pass can be noticed.
    /// </summary>
    [System.Serializable]
    internal sealed class RootsChanged : Microsoft.FSharp.Core.FSharpFunc<System.Collections.Specialized.NotifyCollectionChangedEventArgs, Microsoft.FSharp.Core.Unit>
    {
      [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
      public Vallavan.Prism.ViewModel.ObservableForest @this;
      public override Microsoft.FSharp.Core.Unit Invoke(System.Collections.Specialized.NotifyCollectionChangedEventArgs args)
      {
        // A plain read-then-write increment of the shared counter; the event arguments are not
        // looked at.
        @this.rootsGeneration = @this.rootsGeneration + 1;
        return null;
      }
    }

    /// <summary>
    /// Wraps an untyped tree node in a TreeNodeView typed by TData, without inspecting the node's
    /// data. WrapNodeForFold and WrapNodeForVisit do the same; each closed generic type has its own
    /// static Instance.
    /// </summary>
    [System.Serializable]
    internal sealed class WrapRootNode<TData> : Microsoft.FSharp.Core.FSharpFunc<Vallavan.Prism.Mvvm.ViewModels.Tree.ObservableTreeNode, Vallavan.Prism.ViewModel.TreeNodeView<TData>> where TData : class
    {
      [System.Diagnostics.DebuggerNonUserCode]
      internal WrapRootNode() : base() { }
      public override Vallavan.Prism.ViewModel.TreeNodeView<TData> Invoke(Vallavan.Prism.Mvvm.ViewModels.Tree.ObservableTreeNode node) => new Vallavan.Prism.ViewModel.TreeNodeView<TData>(node);
      internal static readonly WrapRootNode<TData> Instance = new WrapRootNode<TData>();
    }

    /// <summary>
    /// Folds a sequence of child views from left to right with the captured per-node folder,
    /// threading the state from one sibling to the next. Example: with state 0 and three children,
    /// the folder runs on 0 and the first child, then on that result and the second, then on that
    /// result and the third.
    /// </summary>
    [System.Serializable]
    internal sealed class FoldChildren<State, TData> : Microsoft.FSharp.Core.OptimizedClosures.FSharpFunc<System.Collections.Generic.IEnumerable<Vallavan.Prism.ViewModel.TreeNodeView<TData>>, State, State> where TData : class
    {
      /// <summary>
      /// Per-node folder, normally the FoldNode that created this object, which is what carries the
      /// fold into deeper levels.
      /// </summary>
      [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
      public Microsoft.FSharp.Core.FSharpFunc<State, Microsoft.FSharp.Core.FSharpFunc<Vallavan.Prism.ViewModel.TreeNodeView<TData>, State>> loop;
      [System.Diagnostics.DebuggerNonUserCode]
      internal FoldChildren(Microsoft.FSharp.Core.FSharpFunc<State, Microsoft.FSharp.Core.FSharpFunc<Vallavan.Prism.ViewModel.TreeNodeView<TData>, State>> loop) : base()
      {
        this.loop = loop;
      }

      public override State Invoke(System.Collections.Generic.IEnumerable<Vallavan.Prism.ViewModel.TreeNodeView<TData>> kids, State st) => Microsoft.FSharp.Collections.SeqModule.Fold<Vallavan.Prism.ViewModel.TreeNodeView<TData>, State>(loop, st, kids);
    }

    /// <summary>
    /// Per-node step of a user-supplied depth-first fold. It calls the handler with the node, the
    /// incoming state and a children folder bound to this same object, so the handler decides
    /// whether to descend, in what order, and how state flows into and out of the subtree. A
    /// handler that never calls the folder prunes that subtree.
    /// </summary>
    [System.Serializable]
    internal sealed class FoldNode<State, TData> : Microsoft.FSharp.Core.OptimizedClosures.FSharpFunc<State, Vallavan.Prism.ViewModel.TreeNodeView<TData>, State> where TData : class
    {
      /// <summary>
      /// Curried handler: node, then state, then the children folder, giving the new state.
      /// </summary>
      public Microsoft.FSharp.Core.FSharpFunc<Vallavan.Prism.ViewModel.TreeNodeView<TData>, Microsoft.FSharp.Core.FSharpFunc<State, Microsoft.FSharp.Core.FSharpFunc<Microsoft.FSharp.Core.FSharpFunc<System.Collections.Generic.IEnumerable<Vallavan.Prism.ViewModel.TreeNodeView<TData>>, Microsoft.FSharp.Core.FSharpFunc<State, State>>, State>>> handler;
      [System.Diagnostics.DebuggerNonUserCode]
      internal FoldNode(Microsoft.FSharp.Core.FSharpFunc<Vallavan.Prism.ViewModel.TreeNodeView<TData>, Microsoft.FSharp.Core.FSharpFunc<State, Microsoft.FSharp.Core.FSharpFunc<Microsoft.FSharp.Core.FSharpFunc<System.Collections.Generic.IEnumerable<Vallavan.Prism.ViewModel.TreeNodeView<TData>>, Microsoft.FSharp.Core.FSharpFunc<State, State>>, State>>> handler) : base()
      {
        this.handler = handler;
      }

      /// <summary>
      /// A new FoldChildren that captures this object is made for every node, which is how the
      /// recursion reaches grandchildren. Example: a handler that returns folder(node.Children,
      /// state + 1) counts nodes; a root with two leaf children, starting from 0, gives 1 at the
      /// root, 2 after the first child and 3 after the second.
      /// </summary>
      public override State Invoke(State state, Vallavan.Prism.ViewModel.TreeNodeView<TData> node) => Microsoft.FSharp.Core.FSharpFunc<Vallavan.Prism.ViewModel.TreeNodeView<TData>, State>.InvokeFast<Microsoft.FSharp.Core.FSharpFunc<System.Collections.Generic.IEnumerable<Vallavan.Prism.ViewModel.TreeNodeView<TData>>, Microsoft.FSharp.Core.FSharpFunc<State, State>>, State>(handler, node, state, new FoldChildren<State, TData>(this));
    }

    /// <summary>
    /// Same typed wrapping as WrapRootNode, kept as its own shared instance for the fold entry
    /// point.
    /// </summary>
    [System.Serializable]
    internal sealed class WrapNodeForFold<TData> : Microsoft.FSharp.Core.FSharpFunc<Vallavan.Prism.Mvvm.ViewModels.Tree.ObservableTreeNode, Vallavan.Prism.ViewModel.TreeNodeView<TData>> where TData : class
    {
      [System.Diagnostics.DebuggerNonUserCode]
      internal WrapNodeForFold() : base() { }
      public override Vallavan.Prism.ViewModel.TreeNodeView<TData> Invoke(Vallavan.Prism.Mvvm.ViewModels.Tree.ObservableTreeNode node) => new Vallavan.Prism.ViewModel.TreeNodeView<TData>(node);
      internal static readonly WrapNodeForFold<TData> Instance = new WrapNodeForFold<TData>();
    }

    /// <summary>
    /// Depth-first, pre-order visit: the action sees each node before any of its children. A choice
    /// whose tag is not 0 returns at once and leaves the node's children unvisited; tag 0 folds
    /// this same object over the children, so the action is asked again at every level.
    /// </summary>
    [System.Serializable]
    internal sealed class VisitNode<TData> : Microsoft.FSharp.Core.OptimizedClosures.FSharpFunc<Microsoft.FSharp.Core.Unit, Vallavan.Prism.ViewModel.TreeNodeView<TData>, Microsoft.FSharp.Core.Unit> where TData : class
    {
      /// <summary>
      /// Action called once per reached node; its answer controls descent into that node's
      /// children.
      /// </summary>
      public Microsoft.FSharp.Core.FSharpFunc<Vallavan.Prism.ViewModel.TreeNodeView<TData>, Vallavan.Prism.ViewModel.RecursionChoice> action;
      [System.Diagnostics.DebuggerNonUserCode]
      internal VisitNode(Microsoft.FSharp.Core.FSharpFunc<Vallavan.Prism.ViewModel.TreeNodeView<TData>, Vallavan.Prism.ViewModel.RecursionChoice> action) : base()
      {
        this.action = action;
      }

      public override Microsoft.FSharp.Core.Unit Invoke(Microsoft.FSharp.Core.Unit state, Vallavan.Prism.ViewModel.TreeNodeView<TData> node)
      {
        Vallavan.Prism.ViewModel.RecursionChoice choice = action.Invoke(node);
        if (choice.Tag != 0)
          return null;
        // Passing this as the folder is the recursion; the unit state carries nothing, and the
        // fold's unit result becomes this call's result.
        return Microsoft.FSharp.Collections.SeqModule.Fold<Vallavan.Prism.ViewModel.TreeNodeView<TData>, Microsoft.FSharp.Core.Unit>(this, (Microsoft.FSharp.Core.Unit)null, node.Children);
      }
    }

    /// <summary>
    /// Same typed wrapping as WrapRootNode, kept as its own shared instance for the visit entry
    /// point.
    /// </summary>
    [System.Serializable]
    internal sealed class WrapNodeForVisit<TData> : Microsoft.FSharp.Core.FSharpFunc<Vallavan.Prism.Mvvm.ViewModels.Tree.ObservableTreeNode, Vallavan.Prism.ViewModel.TreeNodeView<TData>> where TData : class
    {
      [System.Diagnostics.DebuggerNonUserCode]
      internal WrapNodeForVisit() : base() { }
      public override Vallavan.Prism.ViewModel.TreeNodeView<TData> Invoke(Vallavan.Prism.Mvvm.ViewModels.Tree.ObservableTreeNode node) => new Vallavan.Prism.ViewModel.TreeNodeView<TData>(node);
      internal static readonly WrapNodeForVisit<TData> Instance = new WrapNodeForVisit<TData>();
    }

    /// <summary>
    /// Visit action that refreshes a node only while it is visible and answers Recurse for it. A
    /// hidden node is not refreshed and gets Stop, unlike the visible case, whatever its children's
    /// flags are.
    /// </summary>
    [System.Serializable]
    internal sealed class RefreshVisibleNode : Microsoft.FSharp.Core.FSharpFunc<Vallavan.Prism.ViewModel.TreeNodeView<object>, Vallavan.Prism.ViewModel.RecursionChoice>
    {
      [System.Diagnostics.DebuggerNonUserCode]
      internal RefreshVisibleNode() : base() { }
      public override Vallavan.Prism.ViewModel.RecursionChoice Invoke(Vallavan.Prism.ViewModel.TreeNodeView<object> node)
      {
        if (node.node.IsVisible) {
          node.node.Refresh();
          return Vallavan.Prism.ViewModel.RecursionChoice.Recurse;
        }
        return Vallavan.Prism.ViewModel.RecursionChoice.Stop;
      }
      internal static readonly RefreshVisibleNode Instance = new RefreshVisibleNode();
    }

    /// <summary>
    /// Lets a node-level match function judge a view by handing it the view's underlying node; the
    /// typed data is not read.
    /// </summary>
    [System.Serializable]
    internal sealed class AcceptNode : Microsoft.FSharp.Core.FSharpFunc<Vallavan.Prism.ViewModel.TreeNodeView<object>, Vallavan.Prism.ViewModel.NodeMatch>
    {
      public Microsoft.FSharp.Core.FSharpFunc<Vallavan.Prism.Mvvm.ViewModels.Tree.ObservableTreeNode, Vallavan.Prism.ViewModel.NodeMatch> accept;
      [System.Diagnostics.DebuggerNonUserCode]
      internal AcceptNode(Microsoft.FSharp.Core.FSharpFunc<Vallavan.Prism.Mvvm.ViewModels.Tree.ObservableTreeNode, Vallavan.Prism.ViewModel.NodeMatch> accept) : base()
      {
        this.accept = accept;
      }

      public override Vallavan.Prism.ViewModel.NodeMatch Invoke(Vallavan.Prism.ViewModel.TreeNodeView<object> x) => accept.Invoke(x.node);
    }

    /// <summary>
    /// Lets a data-level match function judge a view by the view's Data.
    /// </summary>
    [System.Serializable]
    internal sealed class AcceptData<TData> : Microsoft.FSharp.Core.FSharpFunc<Vallavan.Prism.ViewModel.TreeNodeView<TData>, Vallavan.Prism.ViewModel.NodeMatch> where TData : class
    {
      public Microsoft.FSharp.Core.FSharpFunc<TData, Vallavan.Prism.ViewModel.NodeMatch> acceptData;
      [System.Diagnostics.DebuggerNonUserCode]
      internal AcceptData(Microsoft.FSharp.Core.FSharpFunc<TData, Vallavan.Prism.ViewModel.NodeMatch> acceptData) : base()
      {
        this.acceptData = acceptData;
      }

      public override Vallavan.Prism.ViewModel.NodeMatch Invoke(Vallavan.Prism.ViewModel.TreeNodeView<TData> x) => acceptData.Invoke(x.Data);
    }

    /// <summary>
    /// Deferred body of the data search. When run, it checks the trace init flag, opens an Info
    /// activity named SearchDataAsync and runs the search under it through the async builder's
    /// Using, so the activity is disposed when the search ends, whether it completes, fails or is
    /// cancelled.
    /// </summary>
    [System.Serializable]
    internal sealed class SearchDataAsyncBody<TData> : Microsoft.FSharp.Core.FSharpFunc<Microsoft.FSharp.Core.Unit, Microsoft.FSharp.Control.FSharpAsync<Microsoft.FSharp.Core.Unit>> where TData : class
    {
      public Vallavan.Prism.ViewModel.ObservableForest @this;
      public Microsoft.FSharp.Core.FSharpFunc<TData, Vallavan.Prism.ViewModel.NodeMatch> acceptData;
      public System.Threading.CancellationToken cancellationToken;
      /// <summary>
      /// Optional batch size, passed on unchanged to the search run under the activity.
      /// </summary>
      public Microsoft.FSharp.Core.FSharpOption<int> batchSize;

      public override Microsoft.FSharp.Control.FSharpAsync<Microsoft.FSharp.Core.Unit> Invoke(Microsoft.FSharp.Core.Unit unitVar)
      {
        Microsoft.FSharp.Control.FSharpAsyncBuilder builder = Microsoft.FSharp.Core.ExtraTopLevelOperators.DefaultAsyncBuilder;
        // Guards against use before the static constructor has published the trace.
        if (System.Threading.Volatile.Read(ref Vallavan.Prism.ViewModel.ObservableForest.traceInit) < 2)
        {
          Microsoft.FSharp.Core.LanguagePrimitives.IntrinsicFunctions.FailStaticInit();
        }
        return builder.Using<System.Diagnostics.Activity, Microsoft.FSharp.Core.Unit>(Vallavan.Prism.ViewModel.ObservableForest.trace.Info("SearchDataAsync")
        , new SearchUnderActivity<TData>(this.@this, acceptData, cancellationToken, batchSize));
      }
    }

    /// <summary>
    /// Searches one group of sibling views in order and yields how many views in the group and
    /// beneath it ended visible. A fresh visibles counter is made per group and shared by the
    /// siblings' steps, while the node, match and processed counters and the stopped flag belong to
    /// the whole search. Example: a visible leaf, a visible node with 2 visible descendants and a
    /// hidden node give 1 + 3 + 0 = 4.
    /// </summary>
    [System.Serializable]
    internal sealed class SearchNodesAsync<TData> : Microsoft.FSharp.Core.FSharpFunc<Microsoft.FSharp.Core.Unit, Microsoft.FSharp.Control.FSharpAsync<int>> where TData : class
    {
      [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
      public Vallavan.Prism.ViewModel.ObservableForest @this;
      [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
      public Microsoft.FSharp.Core.FSharpFunc<TData, Vallavan.Prism.ViewModel.NodeMatch> acceptData;
      [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
      public System.Threading.CancellationToken cancellationToken;
      /// <summary>
      /// Number of processed nodes between pauses; it is used as a modulus, so it must not be 0.
      /// </summary>
      public int batchSize;
      [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
      public int generation;
      /// <summary>
      /// Counters shared by reference across the whole search, so every step at every depth adds to
      /// the same totals.
      /// </summary>
      public Microsoft.FSharp.Core.FSharpRef<int> totalNodeCount;
      public Microsoft.FSharp.Core.FSharpRef<int> totalMatchNodeCount;
      public Microsoft.FSharp.Core.FSharpRef<int> processed;
      /// <summary>
      /// Set once a stale check returns true; later steps see it and return at once without
      /// visiting the rest.
      /// </summary>
      public Microsoft.FSharp.Core.FSharpRef<bool> stopped;
      /// <summary>
      /// The siblings to search; the async For loop enumerates them once, in order.
      /// </summary>
      public System.Collections.Generic.IEnumerable<Vallavan.Prism.ViewModel.TreeNodeView<TData>> nodes;
      /// <summary>
      /// Match of the parent, passed down; a tag of 2 makes the children take it instead of
      /// matching their own data.
      /// </summary>
      public Vallavan.Prism.ViewModel.NodeMatch inheritedMatch;

      public override Microsoft.FSharp.Control.FSharpAsync<int> Invoke(Microsoft.FSharp.Core.Unit unitVar)
      {
        // A fresh counter for this sibling group; ApplyNodeVisibility adds to it once for each
        // sibling.
        Microsoft.FSharp.Core.FSharpRef<int> visibles = new Microsoft.FSharp.Core.FSharpRef<int>(0);
        Microsoft.FSharp.Control.FSharpAsync<Microsoft.FSharp.Core.Unit> loop = Microsoft.FSharp.Core.ExtraTopLevelOperators.DefaultAsyncBuilder.For<Vallavan.Prism.ViewModel.TreeNodeView<TData>>(nodes
        , new SearchNode<TData>(this.@this, acceptData, cancellationToken, batchSize, generation, totalNodeCount, totalMatchNodeCount, processed, stopped, inheritedMatch, visibles));
        // Delaying the read matters: the counter is read only after the loop has finished, not
        // when this computation is built, when it would still be 0.
        Microsoft.FSharp.Control.FSharpAsync<int> result = Microsoft.FSharp.Core.ExtraTopLevelOperators.DefaultAsyncBuilder.Delay<int>(new VisibleCountResult(visibles));
        Microsoft.FSharp.Core.FSharpFunc<Microsoft.FSharp.Core.Unit, Microsoft.FSharp.Control.FSharpAsync<int>> continuation = new SearchNodesContinuation(result);
        // Runs the loop first and the delayed read second, so the group's total is the async
        // result.
        return Microsoft.FSharp.Control.AsyncPrimitives.MakeAsync<int>(new SearchNodesBind(loop, continuation));
      }
    }

    [System.Serializable]
    internal sealed partial class SearchNode<TData> : Microsoft.FSharp.Core.FSharpFunc<Vallavan.Prism.ViewModel.TreeNodeView<TData>, Microsoft.FSharp.Control.FSharpAsync<Microsoft.FSharp.Core.Unit>> where TData : class
    {
      [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
      public Vallavan.Prism.ViewModel.ObservableForest @this;
      [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
      public Microsoft.FSharp.Core.FSharpFunc<TData, Vallavan.Prism.ViewModel.NodeMatch> acceptData;
      [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
      public System.Threading.CancellationToken cancellationToken;
      public int batchSize;
      [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
      public int generation;
      public Microsoft.FSharp.Core.FSharpRef<int> totalNodeCount;
      public Microsoft.FSharp.Core.FSharpRef<int> totalMatchNodeCount;
      public Microsoft.FSharp.Core.FSharpRef<int> processed;
      public Microsoft.FSharp.Core.FSharpRef<bool> stopped;
      public Vallavan.Prism.ViewModel.NodeMatch inheritedMatch;
      public Microsoft.FSharp.Core.FSharpRef<int> visibles;
      /// <summary>
      /// Handles one node of the search: returns at once if stopped, counts the node, works out its
      /// match and defers the search of its children. The node's own flags are set only after its
      /// children have been searched, by ApplyNodeVisibility, so matching flows top-down while
      /// visibility is decided bottom-up.
      /// </summary>
      public override Microsoft.FSharp.Control.FSharpAsync<Microsoft.FSharp.Core.Unit> Invoke(Vallavan.Prism.ViewModel.TreeNodeView<TData> node)
      {
        // After a stop, the remaining siblings of each open group are still stepped through, but
        // every step returns Zero without touching counters or flags.
        if (stopped.contents) return Microsoft.FSharp.Core.ExtraTopLevelOperators.DefaultAsyncBuilder.Zero();

        totalNodeCount.contents = totalNodeCount.contents + 1;

        // A tag of 2 is passed down unevaluated, so once an ancestor has it, every descendant
        // shares it and acceptData is not called below that ancestor. Any other inherited value is
        // ignored and the node's own data is matched through MatchData.
        Vallavan.Prism.ViewModel.NodeMatch matching = inheritedMatch.Tag == 2 ? inheritedMatch : af.ae.ObservableForest.MatchData<TData>(acceptData, node);
        // Only tag 0 counts as a match, here and for the accepted flag later. A node carrying tag
        // 2 is neither counted nor accepted by its match; it can still become visible when pinned
        // or through visible descendants.
        if (matching.Tag == 0)
          totalMatchNodeCount.contents = totalMatchNodeCount.contents + 1;
        // An empty first step bound to the delayed children search, so SearchChildren runs only
        // when the async run reaches it, after this node's count and match are recorded.
        Microsoft.FSharp.Control.FSharpAsync<Microsoft.FSharp.Core.Unit> counted = Microsoft.FSharp.Core.ExtraTopLevelOperators.DefaultAsyncBuilder.Zero();

        Microsoft.FSharp.Control.FSharpAsync<Microsoft.FSharp.Core.Unit> children = Microsoft.FSharp.Core.ExtraTopLevelOperators.DefaultAsyncBuilder.Delay<Microsoft.FSharp.Core.Unit>(new SearchChildren<TData>(this.@this, acceptData, cancellationToken, batchSize, generation, totalNodeCount, totalMatchNodeCount, processed, stopped, visibles, node, matching));
        Microsoft.FSharp.Core.FSharpFunc<Microsoft.FSharp.Core.Unit, Microsoft.FSharp.Control.FSharpAsync<Microsoft.FSharp.Core.Unit>> continuation = new SearchNodeContinuation(children);
        return Microsoft.FSharp.Control.AsyncPrimitives.MakeAsync<Microsoft.FSharp.Core.Unit>(new SearchNodeBind(counted, continuation));
      }
    }

    /// <summary>
    /// Continuation that ignores the unit from the sibling loop and hands back the prepared count
    /// computation.
    /// </summary>
    [System.Serializable]
    internal sealed class SearchNodesContinuation : Microsoft.FSharp.Core.FSharpFunc<Microsoft.FSharp.Core.Unit, Microsoft.FSharp.Control.FSharpAsync<int>>
    {
      [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
      public Microsoft.FSharp.Control.FSharpAsync<int> computation2;
      [System.Diagnostics.DebuggerNonUserCode]
      internal SearchNodesContinuation(Microsoft.FSharp.Control.FSharpAsync<int> computation2) : base()
      {
        this.computation2 = computation2;
      }

      /// <summary>
      /// The count computation was built beforehand; only its delayed body reads the counter.
      /// </summary>
      public override Microsoft.FSharp.Control.FSharpAsync<int> Invoke(Microsoft.FSharp.Core.Unit unitVar0) => computation2;
    }

    /// <summary>
    /// Runs the sibling loop and then the count continuation within the caller's async activation,
    /// so cancellation and errors flow through one chain.
    /// </summary>
    [System.Serializable]
    internal sealed class SearchNodesBind : Microsoft.FSharp.Core.FSharpFunc<Microsoft.FSharp.Control.AsyncActivation<int>, Microsoft.FSharp.Control.AsyncReturn>
    {
      [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
      public Microsoft.FSharp.Control.FSharpAsync<Microsoft.FSharp.Core.Unit> computation1;
      [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
      public Microsoft.FSharp.Core.FSharpFunc<Microsoft.FSharp.Core.Unit, Microsoft.FSharp.Control.FSharpAsync<int>> part2;
      [System.Diagnostics.DebuggerNonUserCode]
      internal SearchNodesBind(Microsoft.FSharp.Control.FSharpAsync<Microsoft.FSharp.Core.Unit> computation1, Microsoft.FSharp.Core.FSharpFunc<Microsoft.FSharp.Core.Unit, Microsoft.FSharp.Control.FSharpAsync<int>> part2) : base()
      {
        this.computation1 = computation1;
        this.part2 = part2;
      }

      public override Microsoft.FSharp.Control.AsyncReturn Invoke(Microsoft.FSharp.Control.AsyncActivation<int> ctxt) => Microsoft.FSharp.Control.AsyncPrimitives.Bind<int, Microsoft.FSharp.Core.Unit>(ctxt, computation1, part2);
    }

    /// <summary>
    /// Continuation that ignores the unit of the empty first step and hands back the delayed
    /// children search.
    /// </summary>
    [System.Serializable]
    internal sealed class SearchNodeContinuation : Microsoft.FSharp.Core.FSharpFunc<Microsoft.FSharp.Core.Unit, Microsoft.FSharp.Control.FSharpAsync<Microsoft.FSharp.Core.Unit>>
    {
      [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
      public Microsoft.FSharp.Control.FSharpAsync<Microsoft.FSharp.Core.Unit> computation2;
      [System.Diagnostics.DebuggerNonUserCode]
      internal SearchNodeContinuation(Microsoft.FSharp.Control.FSharpAsync<Microsoft.FSharp.Core.Unit> computation2) : base()
      {
        this.computation2 = computation2;
      }

      public override Microsoft.FSharp.Control.FSharpAsync<Microsoft.FSharp.Core.Unit> Invoke(Microsoft.FSharp.Core.Unit unitVar0) => computation2;
    }

    /// <summary>
    /// Runs the empty first step of a node and then its children search within the caller's
    /// activation.
    /// </summary>
    [System.Serializable]
    internal sealed class SearchNodeBind : Microsoft.FSharp.Core.FSharpFunc<Microsoft.FSharp.Control.AsyncActivation<Microsoft.FSharp.Core.Unit>, Microsoft.FSharp.Control.AsyncReturn>
    {
      [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
      public Microsoft.FSharp.Control.FSharpAsync<Microsoft.FSharp.Core.Unit> computation1;
      [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
      public Microsoft.FSharp.Core.FSharpFunc<Microsoft.FSharp.Core.Unit, Microsoft.FSharp.Control.FSharpAsync<Microsoft.FSharp.Core.Unit>> part2;
      [System.Diagnostics.DebuggerNonUserCode]
      internal SearchNodeBind(Microsoft.FSharp.Control.FSharpAsync<Microsoft.FSharp.Core.Unit> computation1, Microsoft.FSharp.Core.FSharpFunc<Microsoft.FSharp.Core.Unit, Microsoft.FSharp.Control.FSharpAsync<Microsoft.FSharp.Core.Unit>> part2) : base()
      {
        this.computation1 = computation1;
        this.part2 = part2;
      }

      public override Microsoft.FSharp.Control.AsyncReturn Invoke(Microsoft.FSharp.Control.AsyncActivation<Microsoft.FSharp.Core.Unit> ctxt) => Microsoft.FSharp.Control.AsyncPrimitives.Bind<Microsoft.FSharp.Core.Unit, Microsoft.FSharp.Core.Unit>(ctxt, computation1, part2);
    }

    [System.Serializable]
    internal sealed partial class SearchChildren<TData> : Microsoft.FSharp.Core.FSharpFunc<Microsoft.FSharp.Core.Unit, Microsoft.FSharp.Control.FSharpAsync<Microsoft.FSharp.Core.Unit>> where TData : class
    {
      [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
      public Vallavan.Prism.ViewModel.ObservableForest @this;
      [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
      public Microsoft.FSharp.Core.FSharpFunc<TData, Vallavan.Prism.ViewModel.NodeMatch> acceptData;
      [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
      public System.Threading.CancellationToken cancellationToken;
      public int batchSize;
      [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
      public int generation;
      public Microsoft.FSharp.Core.FSharpRef<int> totalNodeCount;
      public Microsoft.FSharp.Core.FSharpRef<int> totalMatchNodeCount;
      public Microsoft.FSharp.Core.FSharpRef<int> processed;
      public Microsoft.FSharp.Core.FSharpRef<bool> stopped;
      public Microsoft.FSharp.Core.FSharpRef<int> visibles;
      public Vallavan.Prism.ViewModel.TreeNodeView<TData> node;
      public Vallavan.Prism.ViewModel.NodeMatch matching;
      /// <summary>
      /// Searches the node's children with this node's match as the inherited one, then feeds the
      /// children's visible total to ApplyNodeVisibility. SearchSiblings gets the same shared
      /// counters, stopped flag and batch size, so batching and stopping span all levels of the
      /// tree.
      /// </summary>
      public override Microsoft.FSharp.Control.FSharpAsync<Microsoft.FSharp.Core.Unit> Invoke(Microsoft.FSharp.Core.Unit unitVar)
      {
        Microsoft.FSharp.Control.FSharpAsync<int> search = af.ae.ObservableForest.SearchSiblings<TData>(this.@this, acceptData, cancellationToken, batchSize, generation, totalNodeCount, totalMatchNodeCount, processed, stopped, node.Children, matching);
        Microsoft.FSharp.Core.FSharpFunc<int, Microsoft.FSharp.Control.FSharpAsync<Microsoft.FSharp.Core.Unit>> apply = new ApplyNodeVisibility<TData>(this.@this, cancellationToken, batchSize, generation, processed, stopped, visibles, node, matching);
        return Microsoft.FSharp.Control.AsyncPrimitives.MakeAsync<Microsoft.FSharp.Core.Unit>(new SearchChildrenBind(search, apply));
      }
    }

    [System.Serializable]
    internal sealed partial class ApplyNodeVisibility<TData> : Microsoft.FSharp.Core.FSharpFunc<int, Microsoft.FSharp.Control.FSharpAsync<Microsoft.FSharp.Core.Unit>> where TData : class
    {
      [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
      public Vallavan.Prism.ViewModel.ObservableForest @this;
      [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
      public System.Threading.CancellationToken cancellationToken;
      public int batchSize;
      [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
      public int generation;
      public Microsoft.FSharp.Core.FSharpRef<int> processed;
      public Microsoft.FSharp.Core.FSharpRef<bool> stopped;
      public Microsoft.FSharp.Core.FSharpRef<int> visibles;
      public Vallavan.Prism.ViewModel.TreeNodeView<TData> node;
      public Vallavan.Prism.ViewModel.NodeMatch matching;

      /// <summary>
      /// Sets this node's flags from its match and its children's result, and adds to the group
      /// total. Example: a node whose match tag is not 0, unpinned, with 3 visible descendants
      /// becomes not accepted but visible and adds 1 + 3 = 4; a matching leaf adds 1; an unmatched,
      /// unpinned leaf adds 0 and is hidden.
      /// </summary>
      public override Microsoft.FSharp.Control.FSharpAsync<Microsoft.FSharp.Core.Unit> Invoke(int visibleDescendants)
      {
        // A pinned node is always accepted, and so always visible, whatever its data matched.
        bool isAccepted = matching.Tag == 0 || node.node.IsPinned;
        bool isVisible = isAccepted || visibleDescendants > 0;
        // visibles belongs to the sibling group this node is in; the group total is what that
        // group's search returns to its parent.
        visibles.contents = visibles.contents + (isVisible ? 1 : 0) + visibleDescendants;
        node.node.IsAccepted = isAccepted;
        node.node.IsVisible = isVisible;

        // processed counts nodes whose flags have been set, in post-order, across the whole
        // search. Example: with a batch size of 500, the 500th, 1000th and every later multiple
        // trigger a pause. A batch size of 0 makes the modulus throw DivideByZeroException.
        processed.contents = processed.contents + 1;
        if (processed.contents % batchSize == 0) {
          // Checked once before pausing and again after the UI cycle, since cancellation or a
          // roots change can happen while the dispatcher runs other work.
          if (af.ae.ObservableForest.IsSearchStale(this.@this, cancellationToken, generation, null))
            stopped.contents = true;
          Microsoft.FSharp.Control.FSharpAsync<Microsoft.FSharp.Core.Unit> check = Microsoft.FSharp.Core.ExtraTopLevelOperators.DefaultAsyncBuilder.Zero();

          // The pause is delayed and returns at once if stopped was just set, so a stale search
          // does not wait for a dispatcher cycle.
          Microsoft.FSharp.Control.FSharpAsync<Microsoft.FSharp.Core.Unit> pause = Microsoft.FSharp.Core.ExtraTopLevelOperators.DefaultAsyncBuilder.Delay<Microsoft.FSharp.Core.Unit>(new BatchYield(this.@this, cancellationToken, generation, stopped));
          Microsoft.FSharp.Core.FSharpFunc<Microsoft.FSharp.Core.Unit, Microsoft.FSharp.Control.FSharpAsync<Microsoft.FSharp.Core.Unit>> continuation = new BatchYieldContinuation(pause);
          return Microsoft.FSharp.Control.AsyncPrimitives.MakeAsync<Microsoft.FSharp.Core.Unit>(new BatchYieldBind(check, continuation));
        }

        // Between batch boundaries there is no pause and no stale check.
        return Microsoft.FSharp.Core.ExtraTopLevelOperators.DefaultAsyncBuilder.Zero();
      }
    }

    /// <summary>
    /// Runs the children search and passes its visible count to the visibility step of the parent
    /// node.
    /// </summary>
    [System.Serializable]
    internal sealed class SearchChildrenBind : Microsoft.FSharp.Core.FSharpFunc<Microsoft.FSharp.Control.AsyncActivation<Microsoft.FSharp.Core.Unit>, Microsoft.FSharp.Control.AsyncReturn>
    {
      [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
      public Microsoft.FSharp.Control.FSharpAsync<int> computation;
      [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
      public Microsoft.FSharp.Core.FSharpFunc<int, Microsoft.FSharp.Control.FSharpAsync<Microsoft.FSharp.Core.Unit>> binder;
      [System.Diagnostics.DebuggerNonUserCode]
      internal SearchChildrenBind(Microsoft.FSharp.Control.FSharpAsync<int> computation, Microsoft.FSharp.Core.FSharpFunc<int, Microsoft.FSharp.Control.FSharpAsync<Microsoft.FSharp.Core.Unit>> binder) : base()
      {
        this.computation = computation;
        this.binder = binder;
      }

      public override Microsoft.FSharp.Control.AsyncReturn Invoke(Microsoft.FSharp.Control.AsyncActivation<Microsoft.FSharp.Core.Unit> ctxt) => Microsoft.FSharp.Control.AsyncPrimitives.Bind<Microsoft.FSharp.Core.Unit, int>(ctxt, computation, binder);
    }

    /// <summary>
    /// Continuation that ignores the unit of the empty check step and hands back the delayed pause.
    /// </summary>
    [System.Serializable]
    internal sealed class BatchYieldContinuation : Microsoft.FSharp.Core.FSharpFunc<Microsoft.FSharp.Core.Unit, Microsoft.FSharp.Control.FSharpAsync<Microsoft.FSharp.Core.Unit>>
    {
      [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
      public Microsoft.FSharp.Control.FSharpAsync<Microsoft.FSharp.Core.Unit> computation2;
      [System.Diagnostics.DebuggerNonUserCode]
      internal BatchYieldContinuation(Microsoft.FSharp.Control.FSharpAsync<Microsoft.FSharp.Core.Unit> computation2) : base()
      {
        this.computation2 = computation2;
      }

      public override Microsoft.FSharp.Control.FSharpAsync<Microsoft.FSharp.Core.Unit> Invoke(Microsoft.FSharp.Core.Unit unitVar0) => computation2;
    }

    /// <summary>
    /// Runs the empty check step and then the batch pause within the caller's activation.
    /// </summary>
    [System.Serializable]
    internal sealed class BatchYieldBind : Microsoft.FSharp.Core.FSharpFunc<Microsoft.FSharp.Control.AsyncActivation<Microsoft.FSharp.Core.Unit>, Microsoft.FSharp.Control.AsyncReturn>
    {
      [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
      public Microsoft.FSharp.Control.FSharpAsync<Microsoft.FSharp.Core.Unit> computation1;
      [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
      public Microsoft.FSharp.Core.FSharpFunc<Microsoft.FSharp.Core.Unit, Microsoft.FSharp.Control.FSharpAsync<Microsoft.FSharp.Core.Unit>> part2;
      [System.Diagnostics.DebuggerNonUserCode]
      internal BatchYieldBind(Microsoft.FSharp.Control.FSharpAsync<Microsoft.FSharp.Core.Unit> computation1, Microsoft.FSharp.Core.FSharpFunc<Microsoft.FSharp.Core.Unit, Microsoft.FSharp.Control.FSharpAsync<Microsoft.FSharp.Core.Unit>> part2) : base()
      {
        this.computation1 = computation1;
        this.part2 = part2;
      }

      public override Microsoft.FSharp.Control.AsyncReturn Invoke(Microsoft.FSharp.Control.AsyncActivation<Microsoft.FSharp.Core.Unit> ctxt) => Microsoft.FSharp.Control.AsyncPrimitives.Bind<Microsoft.FSharp.Core.Unit, Microsoft.FSharp.Core.Unit>(ctxt, computation1, part2);
    }

    [System.Serializable]
    internal sealed partial class BatchYield : Microsoft.FSharp.Core.FSharpFunc<Microsoft.FSharp.Core.Unit, Microsoft.FSharp.Control.FSharpAsync<Microsoft.FSharp.Core.Unit>>
    {
      [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
      public Vallavan.Prism.ViewModel.ObservableForest @this;
      [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
      public System.Threading.CancellationToken cancellationToken;
      [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
      public int generation;
      public Microsoft.FSharp.Core.FSharpRef<bool> stopped;
      /// <summary>
      /// Pauses the search by awaiting UIThread.CycleAsync at ApplicationIdle priority and then
      /// checking staleness again. Work the dispatcher queues at higher priorities, such as input
      /// and rendering, runs before idle work, so it gets its turn between batches.
      /// </summary>
      public override Microsoft.FSharp.Control.FSharpAsync<Microsoft.FSharp.Core.Unit> Invoke(Microsoft.FSharp.Core.Unit unitVar)
      {
        if (stopped.contents) return Microsoft.FSharp.Core.ExtraTopLevelOperators.DefaultAsyncBuilder.Zero();

        Microsoft.FSharp.Control.FSharpAsync<Microsoft.FSharp.Core.Unit> cycle = Vallavan.Prism.UIThread.CycleAsync(System.Windows.Threading.DispatcherPriority.ApplicationIdle);
        Microsoft.FSharp.Core.FSharpFunc<Microsoft.FSharp.Core.Unit, Microsoft.FSharp.Control.FSharpAsync<Microsoft.FSharp.Core.Unit>> check = new BatchCancellationCheck(this.@this, cancellationToken, generation, stopped);
        return Microsoft.FSharp.Control.AsyncPrimitives.MakeAsync<Microsoft.FSharp.Core.Unit>(new BatchYieldCycleBind(cycle, check));
      }
    }

    [System.Serializable]
    internal sealed partial class BatchCancellationCheck : Microsoft.FSharp.Core.FSharpFunc<Microsoft.FSharp.Core.Unit, Microsoft.FSharp.Control.FSharpAsync<Microsoft.FSharp.Core.Unit>>
    {
      [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
      public Vallavan.Prism.ViewModel.ObservableForest @this;
      [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
      public System.Threading.CancellationToken cancellationToken;
      [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
      public int generation;
      public Microsoft.FSharp.Core.FSharpRef<bool> stopped;
      /// <summary>
      /// Reached only when stopped was false on entry to BatchYield, so this assignment can set the
      /// flag or keep it false but never clears an earlier stop.
      /// </summary>
      public override Microsoft.FSharp.Control.FSharpAsync<Microsoft.FSharp.Core.Unit> Invoke(Microsoft.FSharp.Core.Unit unitVar)
      {
        stopped.contents = af.ae.ObservableForest.IsSearchStale(this.@this, cancellationToken, generation, null);
        return Microsoft.FSharp.Core.ExtraTopLevelOperators.DefaultAsyncBuilder.Zero();
      }
    }

    /// <summary>
    /// Runs the UI cycle and then the stale check within the caller's activation.
    /// </summary>
    [System.Serializable]
    internal sealed class BatchYieldCycleBind : Microsoft.FSharp.Core.FSharpFunc<Microsoft.FSharp.Control.AsyncActivation<Microsoft.FSharp.Core.Unit>, Microsoft.FSharp.Control.AsyncReturn>
    {
      [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
      public Microsoft.FSharp.Control.FSharpAsync<Microsoft.FSharp.Core.Unit> computation;
      [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
      public Microsoft.FSharp.Core.FSharpFunc<Microsoft.FSharp.Core.Unit, Microsoft.FSharp.Control.FSharpAsync<Microsoft.FSharp.Core.Unit>> binder;
      [System.Diagnostics.DebuggerNonUserCode]
      internal BatchYieldCycleBind(Microsoft.FSharp.Control.FSharpAsync<Microsoft.FSharp.Core.Unit> computation, Microsoft.FSharp.Core.FSharpFunc<Microsoft.FSharp.Core.Unit, Microsoft.FSharp.Control.FSharpAsync<Microsoft.FSharp.Core.Unit>> binder) : base()
      {
        this.computation = computation;
        this.binder = binder;
      }

      public override Microsoft.FSharp.Control.AsyncReturn Invoke(Microsoft.FSharp.Control.AsyncActivation<Microsoft.FSharp.Core.Unit> ctxt) => Microsoft.FSharp.Control.AsyncPrimitives.Bind<Microsoft.FSharp.Core.Unit, Microsoft.FSharp.Core.Unit>(ctxt, computation, binder);
    }

    /// <summary>
    /// Reads the shared counter when the delayed step runs and returns that snapshot; additions to
    /// the counter after this point do not change the returned value.
    /// </summary>
    [System.Serializable]
    internal sealed class VisibleCountResult : Microsoft.FSharp.Core.FSharpFunc<Microsoft.FSharp.Core.Unit, Microsoft.FSharp.Control.FSharpAsync<int>>
    {
      public Microsoft.FSharp.Core.FSharpRef<int> visibles;
      [System.Diagnostics.DebuggerNonUserCode]
      internal VisibleCountResult(Microsoft.FSharp.Core.FSharpRef<int> visibles) : base()
      {
        this.visibles = visibles;
      }

      public override Microsoft.FSharp.Control.FSharpAsync<int> Invoke(Microsoft.FSharp.Core.Unit unitVar)
      {
        // Read here, after the sibling loop, rather than at construction, when the loop had not
        // run yet.
        int count = visibles.contents;
        return Microsoft.FSharp.Control.AsyncPrimitives.MakeAsync<int>(new ReturnVisibleCount(count));
      }
    }

    /// <summary>
    /// Completes the activation with a fixed count.
    /// </summary>
    [System.Serializable]
    internal sealed class ReturnVisibleCount : Microsoft.FSharp.Core.FSharpFunc<Microsoft.FSharp.Control.AsyncActivation<int>, Microsoft.FSharp.Control.AsyncReturn>
    {
      [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
      public int value;
      [System.Diagnostics.DebuggerNonUserCode]
      internal ReturnVisibleCount(int value) : base()
      {
        this.value = value;
      }

      public override Microsoft.FSharp.Control.AsyncReturn Invoke(Microsoft.FSharp.Control.AsyncActivation<int> ctxt) => Microsoft.FSharp.Control.AsyncActivation<int>.Success(ctxt, value);
    }

    /// <summary>
    /// Final step of a data search, given the total number of visible nodes. A stale search leaves
    /// the forest untouched; otherwise the match, visible and hidden counts are stored in the temp
    /// fields and RefreshAsync runs with the same token and batch size. Those values become the
    /// public counts only in the refresh's PublishCounts step, and only if that refresh is not
    /// stale either.
    /// </summary>
    [System.Serializable]
    internal sealed class SearchCompleted : Microsoft.FSharp.Core.FSharpFunc<int, Microsoft.FSharp.Control.FSharpAsync<Microsoft.FSharp.Core.Unit>>
    {
      public Vallavan.Prism.ViewModel.ObservableForest @this;
      public System.Threading.CancellationToken cancellationToken;
      public int batchSize;
      public Microsoft.FSharp.Core.FSharpRef<int> totalNodeCount;
      public Microsoft.FSharp.Core.FSharpRef<int> totalMatchNodeCount;
      public int generation;

      public override Microsoft.FSharp.Control.FSharpAsync<Microsoft.FSharp.Core.Unit> Invoke(int totalVisibleCount)
      {
        // Nothing is written when stale, so earlier temp counts stay as they were.
        if (af.ae.ObservableForest.IsSearchStale(this.@this, cancellationToken, generation, null)) return Microsoft.FSharp.Core.ExtraTopLevelOperators.DefaultAsyncBuilder.Zero();

        this.@this.tempMatchNodeCount = totalMatchNodeCount.contents;
        this.@this.tempVisibleNodeCount = totalVisibleCount;
        // The hidden count is the difference of the two totals. Example: 10 nodes searched with 4
        // of them visible store 6.
        this.@this.tempInvisibleNodeCount = totalNodeCount.contents - totalVisibleCount;

        // The refresh gets Some(batchSize), so it pauses on the search's batch size instead of its
        // own default of 500.
        Microsoft.FSharp.Control.FSharpAsync<Microsoft.FSharp.Core.Unit> refresh = this.@this.RefreshAsync(cancellationToken, Microsoft.FSharp.Core.FSharpOption<int>.Some(batchSize));
        Microsoft.FSharp.Core.FSharpFunc<Microsoft.FSharp.Core.Unit, Microsoft.FSharp.Control.FSharpAsync<Microsoft.FSharp.Core.Unit>> done = ReturnUnitAfterRefresh.Instance;
        return Microsoft.FSharp.Control.AsyncPrimitives.MakeAsync<Microsoft.FSharp.Core.Unit>(new RefreshAfterSearchBind(refresh, done));
      }
    }

    /// <summary>
    /// Binds a count-producing search to a step, such as SearchCompleted, that takes the count and
    /// yields unit.
    /// </summary>
    [System.Serializable]
    internal sealed class SearchCompletedBind : Microsoft.FSharp.Core.FSharpFunc<Microsoft.FSharp.Control.AsyncActivation<Microsoft.FSharp.Core.Unit>, Microsoft.FSharp.Control.AsyncReturn>
    {
      [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
      public Microsoft.FSharp.Control.FSharpAsync<int> computation;
      [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
      public Microsoft.FSharp.Core.FSharpFunc<int, Microsoft.FSharp.Control.FSharpAsync<Microsoft.FSharp.Core.Unit>> binder;
      [System.Diagnostics.DebuggerNonUserCode]
      internal SearchCompletedBind(Microsoft.FSharp.Control.FSharpAsync<int> computation, Microsoft.FSharp.Core.FSharpFunc<int, Microsoft.FSharp.Control.FSharpAsync<Microsoft.FSharp.Core.Unit>> binder) : base()
      {
        this.computation = computation;
        this.binder = binder;
      }

      public override Microsoft.FSharp.Control.AsyncReturn Invoke(Microsoft.FSharp.Control.AsyncActivation<Microsoft.FSharp.Core.Unit> ctxt) => Microsoft.FSharp.Control.AsyncPrimitives.Bind<Microsoft.FSharp.Core.Unit, int>(ctxt, computation, binder);
    }

    /// <summary>
    /// Completes an activation with unit; one shared instance, since it holds nothing.
    /// </summary>
    [System.Serializable]
    internal sealed class ReturnUnit : Microsoft.FSharp.Core.FSharpFunc<Microsoft.FSharp.Control.AsyncActivation<Microsoft.FSharp.Core.Unit>, Microsoft.FSharp.Control.AsyncReturn>
    {
      [System.Diagnostics.DebuggerNonUserCode]
      internal ReturnUnit() : base() { }

      public override Microsoft.FSharp.Control.AsyncReturn Invoke(Microsoft.FSharp.Control.AsyncActivation<Microsoft.FSharp.Core.Unit> ctxt) => Microsoft.FSharp.Control.AsyncActivation<Microsoft.FSharp.Core.Unit>.Success(ctxt, (Microsoft.FSharp.Core.Unit)null);
      internal static readonly ReturnUnit Instance = new ReturnUnit();
    }

    /// <summary>
    /// Continuation after the post-search refresh that ends the search with unit.
    /// </summary>
    [System.Serializable]
    internal sealed class ReturnUnitAfterRefresh : Microsoft.FSharp.Core.FSharpFunc<Microsoft.FSharp.Core.Unit, Microsoft.FSharp.Control.FSharpAsync<Microsoft.FSharp.Core.Unit>>
    {
      [System.Diagnostics.DebuggerNonUserCode]
      internal ReturnUnitAfterRefresh() : base() { }
      public override Microsoft.FSharp.Control.FSharpAsync<Microsoft.FSharp.Core.Unit> Invoke(Microsoft.FSharp.Core.Unit unitVar) => Microsoft.FSharp.Control.AsyncPrimitives.MakeAsync<Microsoft.FSharp.Core.Unit>(ReturnUnit.Instance);
      internal static readonly ReturnUnitAfterRefresh Instance = new ReturnUnitAfterRefresh();
    }

    /// <summary>
    /// Runs the refresh and then the final unit step within the caller's activation.
    /// </summary>
    [System.Serializable]
    internal sealed class RefreshAfterSearchBind : Microsoft.FSharp.Core.FSharpFunc<Microsoft.FSharp.Control.AsyncActivation<Microsoft.FSharp.Core.Unit>, Microsoft.FSharp.Control.AsyncReturn>
    {
      [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
      public Microsoft.FSharp.Control.FSharpAsync<Microsoft.FSharp.Core.Unit> computation;
      [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
      public Microsoft.FSharp.Core.FSharpFunc<Microsoft.FSharp.Core.Unit, Microsoft.FSharp.Control.FSharpAsync<Microsoft.FSharp.Core.Unit>> binder;
      [System.Diagnostics.DebuggerNonUserCode]
      internal RefreshAfterSearchBind(Microsoft.FSharp.Control.FSharpAsync<Microsoft.FSharp.Core.Unit> computation, Microsoft.FSharp.Core.FSharpFunc<Microsoft.FSharp.Core.Unit, Microsoft.FSharp.Control.FSharpAsync<Microsoft.FSharp.Core.Unit>> binder) : base()
      {
        this.computation = computation;
        this.binder = binder;
      }

      public override Microsoft.FSharp.Control.AsyncReturn Invoke(Microsoft.FSharp.Control.AsyncActivation<Microsoft.FSharp.Core.Unit> ctxt) => Microsoft.FSharp.Control.AsyncPrimitives.Bind<Microsoft.FSharp.Core.Unit, Microsoft.FSharp.Core.Unit>(ctxt, computation, binder);
    }

    /// <summary>
    /// Deferred body of RefreshAsync: checks the trace init flag and runs the refresh under an Info
    /// activity named RefreshAsync, which Using disposes when the refresh ends for any reason.
    /// </summary>
    [System.Serializable]
    internal sealed class RefreshAsyncBody : Microsoft.FSharp.Core.FSharpFunc<Microsoft.FSharp.Core.Unit, Microsoft.FSharp.Control.FSharpAsync<Microsoft.FSharp.Core.Unit>>
    {
      public Vallavan.Prism.ViewModel.ObservableForest @this;
      public System.Threading.CancellationToken cancellationToken;
      public Microsoft.FSharp.Core.FSharpOption<int> batchSize;

      public override Microsoft.FSharp.Control.FSharpAsync<Microsoft.FSharp.Core.Unit> Invoke(Microsoft.FSharp.Core.Unit unitVar)
      {
        Microsoft.FSharp.Control.FSharpAsyncBuilder builder = Microsoft.FSharp.Core.ExtraTopLevelOperators.DefaultAsyncBuilder;
        // Same guard as in the search body: the trace must be published before use.
        if (System.Threading.Volatile.Read(ref Vallavan.Prism.ViewModel.ObservableForest.traceInit) < 2)
        {
          Microsoft.FSharp.Core.LanguagePrimitives.IntrinsicFunctions.FailStaticInit();
        }
        return builder.Using<System.Diagnostics.Activity, Microsoft.FSharp.Core.Unit>(Vallavan.Prism.ViewModel.ObservableForest.trace.Info("RefreshAsync")
        , new RefreshAsyncCore(this.@this, cancellationToken, batchSize));
      }
    }

    [System.Serializable]
    internal sealed partial class RefreshAsyncCore : Microsoft.FSharp.Core.FSharpFunc<System.Diagnostics.Activity, Microsoft.FSharp.Control.FSharpAsync<Microsoft.FSharp.Core.Unit>>
    {
      public Vallavan.Prism.ViewModel.ObservableForest @this;
      public System.Threading.CancellationToken cancellationToken;
      public Microsoft.FSharp.Core.FSharpOption<int> batchSize;

      /// <summary>
      /// Starts one refresh pass: settles the batch size, makes a per-pass counter and stop flag,
      /// captures the generation, refreshes the root view, then refreshes the roots in batches and
      /// finally publishes the counts.
      /// </summary>
      public override Microsoft.FSharp.Control.FSharpAsync<Microsoft.FSharp.Core.Unit> Invoke(System.Diagnostics.Activity activity)
      {
        // None becomes 500. Example: None pauses after every 500th refreshed node, Some 100 after
        // every 100th.
        int size = Microsoft.FSharp.Core.Operators.DefaultArg<int>(this.@batchSize, 500);
        // New for each pass, so two passes never share progress or a stop.
        Microsoft.FSharp.Core.FSharpRef<int> processed = new Microsoft.FSharp.Core.FSharpRef<int>(0);
        Microsoft.FSharp.Core.FSharpRef<bool> stopped = new Microsoft.FSharp.Core.FSharpRef<bool>(false);

        // Captured before the view refresh and the walk, so any later bump by RootsChanged differs
        // from the value every stale check of this pass receives.
        int generation = this.@this.rootsGeneration;

        ((System.Windows.Data.CollectionView)this.@this.rootNodesView).Refresh();
        // The root view was refreshed just above. The roots are copied to an array so the async
        // walk goes over a fixed list, since an ObservableCollection's enumerator throws if the
        // collection changes while it is enumerated.
        System.Collections.ObjectModel.ObservableCollection<Vallavan.Prism.Mvvm.ViewModels.Tree.ObservableTreeNode> rootNodes = this.@this.rootNodes;
        Vallavan.Prism.Mvvm.ViewModels.Tree.ObservableTreeNode[] roots = Microsoft.FSharp.Collections.SeqModule.ToArray<Vallavan.Prism.Mvvm.ViewModels.Tree.ObservableTreeNode>(rootNodes);

        // Every root is passed on, visible or not; RefreshNode skips the hidden ones itself.
        Microsoft.FSharp.Control.FSharpAsync<Microsoft.FSharp.Core.Unit> refresh = af.ae.ObservableForest.RefreshSiblings(this.@this, cancellationToken, size, generation, processed, stopped, roots);
        Microsoft.FSharp.Core.FSharpFunc<Microsoft.FSharp.Core.Unit, Microsoft.FSharp.Control.FSharpAsync<Microsoft.FSharp.Core.Unit>> publish = new PublishCounts(this.@this, cancellationToken, generation);
        // Counts are published only after the whole walk, including one cut short by a stop, has
        // finished.
        return Microsoft.FSharp.Control.AsyncPrimitives.MakeAsync<Microsoft.FSharp.Core.Unit>(new PublishCountsBind(refresh, publish));
      }
    }

    [System.Serializable]
    internal sealed partial class RefreshNode : Microsoft.FSharp.Core.FSharpFunc<Vallavan.Prism.Mvvm.ViewModels.Tree.ObservableTreeNode, Microsoft.FSharp.Control.FSharpAsync<Microsoft.FSharp.Core.Unit>>
    {
      [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
      public Vallavan.Prism.ViewModel.ObservableForest @this;
      [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
      public System.Threading.CancellationToken cancellationToken;
      public int batchSize;
      [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
      public int generation;
      public Microsoft.FSharp.Core.FSharpRef<int> processed;
      public Microsoft.FSharp.Core.FSharpRef<bool> stopped;
      /// <summary>
      /// Refreshes one node and then its subtree, in pre-order. A stopped pass or a hidden node
      /// returns Zero at once, so the descendants of a hidden node are neither refreshed nor
      /// counted, even if some of them are flagged visible.
      /// </summary>
      public override Microsoft.FSharp.Control.FSharpAsync<Microsoft.FSharp.Core.Unit> Invoke(Vallavan.Prism.Mvvm.ViewModels.Tree.ObservableTreeNode node)
      {
        if (stopped.contents) return Microsoft.FSharp.Core.ExtraTopLevelOperators.DefaultAsyncBuilder.Zero();

        if (!node.IsVisible) return Microsoft.FSharp.Core.ExtraTopLevelOperators.DefaultAsyncBuilder.Zero();

        node.Refresh();

        // processed counts refreshed nodes only, so hidden nodes do not advance the batch.
        // Example: a batch size of 500 pauses after the 500th refreshed node, before that node's
        // children. A batch size of 0 makes the modulus throw DivideByZeroException.
        processed.contents = processed.contents + 1;
        Microsoft.FSharp.Control.FSharpAsync<Microsoft.FSharp.Core.Unit> batch;
        if (processed.contents % batchSize == 0) {
          // Stale check before pausing; RefreshCancellationCheck repeats it after the UI cycle.
          if (af.ae.ObservableForest.IsRefreshStale(this.@this, cancellationToken, generation, null))
            stopped.contents = true;
          Microsoft.FSharp.Control.FSharpAsync<Microsoft.FSharp.Core.Unit> check = Microsoft.FSharp.Core.ExtraTopLevelOperators.DefaultAsyncBuilder.Zero();

          Microsoft.FSharp.Control.FSharpAsync<Microsoft.FSharp.Core.Unit> pause = Microsoft.FSharp.Core.ExtraTopLevelOperators.DefaultAsyncBuilder.Delay<Microsoft.FSharp.Core.Unit>(new RefreshBatchYield(this.@this, cancellationToken, generation, stopped));
          Microsoft.FSharp.Core.FSharpFunc<Microsoft.FSharp.Core.Unit, Microsoft.FSharp.Control.FSharpAsync<Microsoft.FSharp.Core.Unit>> pauseContinuation = new RefreshBatchContinuation(pause);
          batch = Microsoft.FSharp.Control.AsyncPrimitives.MakeAsync<Microsoft.FSharp.Core.Unit>(new RefreshBatchBind(check, pauseContinuation));
        } else
          batch = Microsoft.FSharp.Core.ExtraTopLevelOperators.DefaultAsyncBuilder.Zero();

        // Delayed so the children are refreshed only after the batch pause has finished and had
        // its chance to set stopped.
        Microsoft.FSharp.Control.FSharpAsync<Microsoft.FSharp.Core.Unit> children = Microsoft.FSharp.Core.ExtraTopLevelOperators.DefaultAsyncBuilder.Delay<Microsoft.FSharp.Core.Unit>(new RefreshChildren(this.@this, cancellationToken, batchSize, generation, processed, stopped, node));
        Microsoft.FSharp.Core.FSharpFunc<Microsoft.FSharp.Core.Unit, Microsoft.FSharp.Control.FSharpAsync<Microsoft.FSharp.Core.Unit>> continuation = new RefreshNodeContinuation(children);
        // The pause, or an empty step, comes first and the children come second.
        return Microsoft.FSharp.Control.AsyncPrimitives.MakeAsync<Microsoft.FSharp.Core.Unit>(new RefreshNodeBind(batch, continuation));
      }
    }

    /// <summary>
    /// Sequential async loop that runs one shared RefreshNode step over each node, so all of them
    /// share the counter, stop flag and generation.
    /// </summary>
    [System.Serializable]
    internal sealed class RefreshNodes : Microsoft.FSharp.Core.FSharpFunc<Microsoft.FSharp.Core.Unit, Microsoft.FSharp.Control.FSharpAsync<Microsoft.FSharp.Core.Unit>>
    {
      [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
      public Vallavan.Prism.ViewModel.ObservableForest @this;
      [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
      public System.Threading.CancellationToken cancellationToken;
      public int batchSize;
      [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
      public int generation;
      public Microsoft.FSharp.Core.FSharpRef<int> processed;
      public Microsoft.FSharp.Core.FSharpRef<bool> stopped;
      public System.Collections.Generic.IEnumerable<Vallavan.Prism.Mvvm.ViewModels.Tree.ObservableTreeNode> nodes;
      public override Microsoft.FSharp.Control.FSharpAsync<Microsoft.FSharp.Core.Unit> Invoke(Microsoft.FSharp.Core.Unit unitVar) =>
      Microsoft.FSharp.Core.ExtraTopLevelOperators.DefaultAsyncBuilder.For<Vallavan.Prism.Mvvm.ViewModels.Tree.ObservableTreeNode>(nodes
      , new RefreshNode(this.@this, cancellationToken, batchSize, generation, processed, stopped));
    }

    /// <summary>
    /// Continuation that ignores the unit of the batch step and hands back the delayed children
    /// refresh.
    /// </summary>
    [System.Serializable]
    internal sealed class RefreshNodeContinuation : Microsoft.FSharp.Core.FSharpFunc<Microsoft.FSharp.Core.Unit, Microsoft.FSharp.Control.FSharpAsync<Microsoft.FSharp.Core.Unit>>
    {
      [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
      public Microsoft.FSharp.Control.FSharpAsync<Microsoft.FSharp.Core.Unit> computation2;
      [System.Diagnostics.DebuggerNonUserCode]
      internal RefreshNodeContinuation(Microsoft.FSharp.Control.FSharpAsync<Microsoft.FSharp.Core.Unit> computation2) : base()
      {
        this.computation2 = computation2;
      }

      public override Microsoft.FSharp.Control.FSharpAsync<Microsoft.FSharp.Core.Unit> Invoke(Microsoft.FSharp.Core.Unit unitVar0) => this.computation2;
    }

    /// <summary>
    /// Runs the batch step and then the children refresh within the caller's activation.
    /// </summary>
    [System.Serializable]
    internal sealed class RefreshNodeBind : Microsoft.FSharp.Core.FSharpFunc<Microsoft.FSharp.Control.AsyncActivation<Microsoft.FSharp.Core.Unit>, Microsoft.FSharp.Control.AsyncReturn>
    {
      [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
      public Microsoft.FSharp.Control.FSharpAsync<Microsoft.FSharp.Core.Unit> computation1;
      [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
      public Microsoft.FSharp.Core.FSharpFunc<Microsoft.FSharp.Core.Unit, Microsoft.FSharp.Control.FSharpAsync<Microsoft.FSharp.Core.Unit>> part2;
      [System.Diagnostics.DebuggerNonUserCode]
      internal RefreshNodeBind(Microsoft.FSharp.Control.FSharpAsync<Microsoft.FSharp.Core.Unit> computation1, Microsoft.FSharp.Core.FSharpFunc<Microsoft.FSharp.Core.Unit, Microsoft.FSharp.Control.FSharpAsync<Microsoft.FSharp.Core.Unit>> part2) : base()
      {
        this.computation1 = computation1;
        this.part2 = part2;
      }

      public override Microsoft.FSharp.Control.AsyncReturn Invoke(Microsoft.FSharp.Control.AsyncActivation<Microsoft.FSharp.Core.Unit> ctxt) => Microsoft.FSharp.Control.AsyncPrimitives.Bind<Microsoft.FSharp.Core.Unit, Microsoft.FSharp.Core.Unit>(ctxt, computation1, part2);
    }

    /// <summary>
    /// Continuation that ignores the unit of the empty check step and hands back the delayed
    /// refresh pause.
    /// </summary>
    [System.Serializable]
    internal sealed class RefreshBatchContinuation : Microsoft.FSharp.Core.FSharpFunc<Microsoft.FSharp.Core.Unit, Microsoft.FSharp.Control.FSharpAsync<Microsoft.FSharp.Core.Unit>>
    {
      [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
      public Microsoft.FSharp.Control.FSharpAsync<Microsoft.FSharp.Core.Unit> computation2;
      [System.Diagnostics.DebuggerNonUserCode]
      internal RefreshBatchContinuation(Microsoft.FSharp.Control.FSharpAsync<Microsoft.FSharp.Core.Unit> computation2) : base()
      {
        this.computation2 = computation2;
      }

      public override Microsoft.FSharp.Control.FSharpAsync<Microsoft.FSharp.Core.Unit> Invoke(Microsoft.FSharp.Core.Unit unitVar0) => computation2;
    }

    /// <summary>
    /// Runs the empty check step and then the refresh pause within the caller's activation.
    /// </summary>
    [System.Serializable]
    internal sealed class RefreshBatchBind : Microsoft.FSharp.Core.FSharpFunc<Microsoft.FSharp.Control.AsyncActivation<Microsoft.FSharp.Core.Unit>, Microsoft.FSharp.Control.AsyncReturn>
    {
      [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
      public Microsoft.FSharp.Control.FSharpAsync<Microsoft.FSharp.Core.Unit> computation1;
      [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
      public Microsoft.FSharp.Core.FSharpFunc<Microsoft.FSharp.Core.Unit, Microsoft.FSharp.Control.FSharpAsync<Microsoft.FSharp.Core.Unit>> part2;
      [System.Diagnostics.DebuggerNonUserCode]
      internal RefreshBatchBind(Microsoft.FSharp.Control.FSharpAsync<Microsoft.FSharp.Core.Unit> computation1, Microsoft.FSharp.Core.FSharpFunc<Microsoft.FSharp.Core.Unit, Microsoft.FSharp.Control.FSharpAsync<Microsoft.FSharp.Core.Unit>> part2) : base()
      {
        this.computation1 = computation1;
        this.part2 = part2;
      }

      public override Microsoft.FSharp.Control.AsyncReturn Invoke(Microsoft.FSharp.Control.AsyncActivation<Microsoft.FSharp.Core.Unit> ctxt) => Microsoft.FSharp.Control.AsyncPrimitives.Bind<Microsoft.FSharp.Core.Unit, Microsoft.FSharp.Core.Unit>(ctxt, computation1, part2);
    }

    [System.Serializable]
    internal sealed partial class RefreshBatchYield : Microsoft.FSharp.Core.FSharpFunc<Microsoft.FSharp.Core.Unit, Microsoft.FSharp.Control.FSharpAsync<Microsoft.FSharp.Core.Unit>>
    {
      [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
      public Vallavan.Prism.ViewModel.ObservableForest @this;
      [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
      public System.Threading.CancellationToken cancellationToken;
      [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
      public int generation;
      public Microsoft.FSharp.Core.FSharpRef<bool> stopped;
      /// <summary>
      /// Refresh counterpart of BatchYield: skips the pause when stopped, otherwise awaits
      /// UIThread.CycleAsync at ApplicationIdle priority and then runs IsRefreshStale again.
      /// </summary>
      public override Microsoft.FSharp.Control.FSharpAsync<Microsoft.FSharp.Core.Unit> Invoke(Microsoft.FSharp.Core.Unit unitVar)
      {
        if (stopped.contents) return Microsoft.FSharp.Core.ExtraTopLevelOperators.DefaultAsyncBuilder.Zero();

        Microsoft.FSharp.Control.FSharpAsync<Microsoft.FSharp.Core.Unit> cycle = Vallavan.Prism.UIThread.CycleAsync(System.Windows.Threading.DispatcherPriority.ApplicationIdle);
        Microsoft.FSharp.Core.FSharpFunc<Microsoft.FSharp.Core.Unit, Microsoft.FSharp.Control.FSharpAsync<Microsoft.FSharp.Core.Unit>> check = new RefreshCancellationCheck(this.@this, cancellationToken, generation, stopped);
        return Microsoft.FSharp.Control.AsyncPrimitives.MakeAsync<Microsoft.FSharp.Core.Unit>(new RefreshYieldCycleBind(cycle, check));
      }
    }

    [System.Serializable]
    internal sealed partial class RefreshCancellationCheck : Microsoft.FSharp.Core.FSharpFunc<Microsoft.FSharp.Core.Unit, Microsoft.FSharp.Control.FSharpAsync<Microsoft.FSharp.Core.Unit>>
    {
      [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
      public Vallavan.Prism.ViewModel.ObservableForest @this;
      [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
      public System.Threading.CancellationToken cancellationToken;
      [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
      public int generation;
      public Microsoft.FSharp.Core.FSharpRef<bool> stopped;
      /// <summary>
      /// Reached only when stopped was false on entry to RefreshBatchYield, so this can set the
      /// flag but never clear a stop.
      /// </summary>
      public override Microsoft.FSharp.Control.FSharpAsync<Microsoft.FSharp.Core.Unit> Invoke(Microsoft.FSharp.Core.Unit unitVar)
      {
        stopped.contents = af.ae.ObservableForest.IsRefreshStale(this.@this, cancellationToken, generation, null);
        return Microsoft.FSharp.Core.ExtraTopLevelOperators.DefaultAsyncBuilder.Zero();
      }
    }

    /// <summary>
    /// Runs the UI cycle and then the refresh stale check within the caller's activation.
    /// </summary>
    [System.Serializable]
    internal sealed class RefreshYieldCycleBind : Microsoft.FSharp.Core.FSharpFunc<Microsoft.FSharp.Control.AsyncActivation<Microsoft.FSharp.Core.Unit>, Microsoft.FSharp.Control.AsyncReturn>
    {
      [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
      public Microsoft.FSharp.Control.FSharpAsync<Microsoft.FSharp.Core.Unit> computation;
      [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
      public Microsoft.FSharp.Core.FSharpFunc<Microsoft.FSharp.Core.Unit, Microsoft.FSharp.Control.FSharpAsync<Microsoft.FSharp.Core.Unit>> binder;
      [System.Diagnostics.DebuggerNonUserCode]
      internal RefreshYieldCycleBind(Microsoft.FSharp.Control.FSharpAsync<Microsoft.FSharp.Core.Unit> computation, Microsoft.FSharp.Core.FSharpFunc<Microsoft.FSharp.Core.Unit, Microsoft.FSharp.Control.FSharpAsync<Microsoft.FSharp.Core.Unit>> binder) : base()
      {
        this.computation = computation;
        this.binder = binder;
      }

      public override Microsoft.FSharp.Control.AsyncReturn Invoke(Microsoft.FSharp.Control.AsyncActivation<Microsoft.FSharp.Core.Unit> ctxt) => Microsoft.FSharp.Control.AsyncPrimitives.Bind<Microsoft.FSharp.Core.Unit, Microsoft.FSharp.Core.Unit>(ctxt, computation, binder);
    }

    [System.Serializable]
    internal sealed partial class RefreshChildren : Microsoft.FSharp.Core.FSharpFunc<Microsoft.FSharp.Core.Unit, Microsoft.FSharp.Control.FSharpAsync<Microsoft.FSharp.Core.Unit>>
    {
      [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
      public Vallavan.Prism.ViewModel.ObservableForest @this;
      [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
      public System.Threading.CancellationToken cancellationToken;
      public int batchSize;
      [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
      public int generation;
      public Microsoft.FSharp.Core.FSharpRef<int> processed;
      public Microsoft.FSharp.Core.FSharpRef<bool> stopped;
      public Vallavan.Prism.Mvvm.ViewModels.Tree.ObservableTreeNode node;
      /// <summary>
      /// Checks stopped again because the batch pause just before may have set it, then refreshes
      /// node.Children with the shared counter, flag and generation.
      /// </summary>
      public override Microsoft.FSharp.Control.FSharpAsync<Microsoft.FSharp.Core.Unit> Invoke(Microsoft.FSharp.Core.Unit unitVar)
      {
        if (stopped.contents) return Microsoft.FSharp.Core.ExtraTopLevelOperators.DefaultAsyncBuilder.Zero();

        Microsoft.FSharp.Control.FSharpAsync<Microsoft.FSharp.Core.Unit> children = af.ae.ObservableForest.RefreshSiblings(this.@this, cancellationToken, batchSize, generation, processed, stopped, node.Children);
        Microsoft.FSharp.Core.FSharpFunc<Microsoft.FSharp.Core.Unit, Microsoft.FSharp.Control.FSharpAsync<Microsoft.FSharp.Core.Unit>> done = RefreshChildrenDone.Instance;
        return Microsoft.FSharp.Control.AsyncPrimitives.MakeAsync<Microsoft.FSharp.Core.Unit>(new RefreshChildrenBind(children, done));
      }
    }

    /// <summary>
    /// Completes a refresh activation with unit; one shared instance.
    /// </summary>
    [System.Serializable]
    internal sealed class RefreshReturnUnit : Microsoft.FSharp.Core.FSharpFunc<Microsoft.FSharp.Control.AsyncActivation<Microsoft.FSharp.Core.Unit>, Microsoft.FSharp.Control.AsyncReturn>
    {
      [System.Diagnostics.DebuggerNonUserCode]
      internal RefreshReturnUnit() : base() { }

      public override Microsoft.FSharp.Control.AsyncReturn Invoke(Microsoft.FSharp.Control.AsyncActivation<Microsoft.FSharp.Core.Unit> ctxt) => Microsoft.FSharp.Control.AsyncActivation<Microsoft.FSharp.Core.Unit>.Success(ctxt, (Microsoft.FSharp.Core.Unit)null);
      internal static readonly RefreshReturnUnit Instance = new RefreshReturnUnit();
    }

    /// <summary>
    /// Continuation that ends a node's children refresh with unit.
    /// </summary>
    [System.Serializable]
    internal sealed class RefreshChildrenDone : Microsoft.FSharp.Core.FSharpFunc<Microsoft.FSharp.Core.Unit, Microsoft.FSharp.Control.FSharpAsync<Microsoft.FSharp.Core.Unit>>
    {
      [System.Diagnostics.DebuggerNonUserCode]
      internal RefreshChildrenDone() : base() { }
      public override Microsoft.FSharp.Control.FSharpAsync<Microsoft.FSharp.Core.Unit> Invoke(Microsoft.FSharp.Core.Unit unitVar) => Microsoft.FSharp.Control.AsyncPrimitives.MakeAsync<Microsoft.FSharp.Core.Unit>(RefreshReturnUnit.Instance);
      internal static readonly RefreshChildrenDone Instance = new RefreshChildrenDone();
    }

    /// <summary>
    /// Runs the children refresh and then the unit step within the caller's activation.
    /// </summary>
    [System.Serializable]
    internal sealed class RefreshChildrenBind : Microsoft.FSharp.Core.FSharpFunc<Microsoft.FSharp.Control.AsyncActivation<Microsoft.FSharp.Core.Unit>, Microsoft.FSharp.Control.AsyncReturn>
    {
      [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
      public Microsoft.FSharp.Control.FSharpAsync<Microsoft.FSharp.Core.Unit> computation;
      [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
      public Microsoft.FSharp.Core.FSharpFunc<Microsoft.FSharp.Core.Unit, Microsoft.FSharp.Control.FSharpAsync<Microsoft.FSharp.Core.Unit>> binder;
      [System.Diagnostics.DebuggerNonUserCode]
      internal RefreshChildrenBind(Microsoft.FSharp.Control.FSharpAsync<Microsoft.FSharp.Core.Unit> computation, Microsoft.FSharp.Core.FSharpFunc<Microsoft.FSharp.Core.Unit, Microsoft.FSharp.Control.FSharpAsync<Microsoft.FSharp.Core.Unit>> binder) : base()
      {
        this.computation = computation;
        this.binder = binder;
      }

      public override Microsoft.FSharp.Control.AsyncReturn Invoke(Microsoft.FSharp.Control.AsyncActivation<Microsoft.FSharp.Core.Unit> ctxt) => Microsoft.FSharp.Control.AsyncPrimitives.Bind<Microsoft.FSharp.Core.Unit, Microsoft.FSharp.Core.Unit>(ctxt, computation, binder);
    }

    [System.Serializable]
    internal sealed partial class PublishCounts : Microsoft.FSharp.Core.FSharpFunc<Microsoft.FSharp.Core.Unit, Microsoft.FSharp.Control.FSharpAsync<Microsoft.FSharp.Core.Unit>>
    {
      public Vallavan.Prism.ViewModel.ObservableForest @this;
      public System.Threading.CancellationToken cancellationToken;
      public int generation;
      /// <summary>
      /// Copies the temp counts stored by the last completed search into the three public count
      /// fields through Set, each with its property name. A stale refresh publishes nothing and
      /// keeps the previous values; a refresh not started by a search republishes whatever temp
      /// values were stored last.
      /// </summary>
      public override Microsoft.FSharp.Control.FSharpAsync<Microsoft.FSharp.Core.Unit> Invoke(Microsoft.FSharp.Core.Unit unitVar)
      {
        if (af.ae.ObservableForest.IsRefreshStale(this.@this, cancellationToken, generation, null)) return Microsoft.FSharp.Core.ExtraTopLevelOperators.DefaultAsyncBuilder.Zero();

        int count = this.@this.tempMatchNodeCount;
        // Match count first, then visible, then hidden; each Set is separate, so while the first
        // one runs, the other two fields still hold their old values.
        this.@this.Set<int>(ref this.@this.matchNodeCount, count, "MatchNodeCount");

        count = this.@this.tempVisibleNodeCount;
        this.@this.Set<int>(ref this.@this.visibleNodeCount, count, "VisibleNodeCount");

        count = this.@this.tempInvisibleNodeCount;
        this.@this.Set<int>(ref this.@this.invisibleNodeCount, count, "InvisibleNodeCount");
        return Microsoft.FSharp.Core.ExtraTopLevelOperators.DefaultAsyncBuilder.Zero();
      }
    }

    /// <summary>
    /// Runs the root walk and then the publication within the caller's activation.
    /// </summary>
    [System.Serializable]
    internal sealed class PublishCountsBind : Microsoft.FSharp.Core.FSharpFunc<Microsoft.FSharp.Control.AsyncActivation<Microsoft.FSharp.Core.Unit>, Microsoft.FSharp.Control.AsyncReturn>
    {
      [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
      public Microsoft.FSharp.Control.FSharpAsync<Microsoft.FSharp.Core.Unit> computation;
      [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
      public Microsoft.FSharp.Core.FSharpFunc<Microsoft.FSharp.Core.Unit, Microsoft.FSharp.Control.FSharpAsync<Microsoft.FSharp.Core.Unit>> binder;
      [System.Diagnostics.DebuggerNonUserCode]
      internal PublishCountsBind(Microsoft.FSharp.Control.FSharpAsync<Microsoft.FSharp.Core.Unit> computation, Microsoft.FSharp.Core.FSharpFunc<Microsoft.FSharp.Core.Unit, Microsoft.FSharp.Control.FSharpAsync<Microsoft.FSharp.Core.Unit>> binder) : base()
      {
        this.computation = computation;
        this.binder = binder;
      }

      public override Microsoft.FSharp.Control.AsyncReturn Invoke(Microsoft.FSharp.Control.AsyncActivation<Microsoft.FSharp.Core.Unit> ctxt) => Microsoft.FSharp.Control.AsyncPrimitives.Bind<Microsoft.FSharp.Core.Unit, Microsoft.FSharp.Core.Unit>(ctxt, computation, binder);
    }

    /// <summary>
    /// Level test that gives None for any data, since null stands for F# None. With it,
    /// ExpandModules and ExpandObjects collapse every node.
    /// </summary>
    [System.Serializable]
    internal sealed class NoExpansionLevel : Microsoft.FSharp.Core.FSharpFunc<object, Microsoft.FSharp.Core.FSharpOption<Vallavan.Prism.Mvvm.ViewModels.Tree.ExpansionLevel>>
    {
      [System.Diagnostics.DebuggerNonUserCode]
      internal NoExpansionLevel() : base() { }
      public override Microsoft.FSharp.Core.FSharpOption<Vallavan.Prism.Mvvm.ViewModels.Tree.ExpansionLevel> Invoke(object data) => (Microsoft.FSharp.Core.FSharpOption<Vallavan.Prism.Mvvm.ViewModels.Tree.ExpansionLevel>)null;
      internal static readonly NoExpansionLevel Instance = new NoExpansionLevel();
    }

    /// <summary>
    /// Visit action that sets each node's expansion from the command and, for the level-based
    /// commands, from the test applied to the node's data. It always answers Recurse, so every node
    /// the walk reaches is handled.
    /// </summary>
    [System.Serializable]
    internal sealed class ApplyExpansion : Microsoft.FSharp.Core.FSharpFunc<Vallavan.Prism.ViewModel.TreeNodeView<object>, Vallavan.Prism.ViewModel.RecursionChoice>
    {
      public Vallavan.Prism.ViewModel.ExpansionCommand command;
      public Microsoft.FSharp.Core.FSharpFunc<object, Microsoft.FSharp.Core.FSharpOption<Vallavan.Prism.Mvvm.ViewModels.Tree.ExpansionLevel>> test;
      [System.Diagnostics.DebuggerNonUserCode]
      internal ApplyExpansion(Vallavan.Prism.ViewModel.ExpansionCommand command, Microsoft.FSharp.Core.FSharpFunc<object, Microsoft.FSharp.Core.FSharpOption<Vallavan.Prism.Mvvm.ViewModels.Tree.ExpansionLevel>> test) : base()
      {
        this.command = command;
        this.test = test;
      }

      public override Vallavan.Prism.ViewModel.RecursionChoice Invoke(Vallavan.Prism.ViewModel.TreeNodeView<object> node)
      {
        // The test runs for every node under every command, even those that ignore its result, so
        // it must accept any data.
        Microsoft.FSharp.Core.FSharpOption<Vallavan.Prism.Mvvm.ViewModels.Tree.ExpansionLevel> level = test.Invoke(node.Data);
        switch (command) {
          case Vallavan.Prism.ViewModel.ExpansionCommand.ExpandAll:
            node.node.IsExpanded = true;
            break;
          case Vallavan.Prism.ViewModel.ExpansionCommand.CollapseAll:
            node.node.IsExpanded = false;
            break;
          case Vallavan.Prism.ViewModel.ExpansionCommand.ExpandModules:
            // Only module-level nodes expand; None and object level collapse. Example: a node
            // whose test gives Object is collapsed by ExpandModules but expanded by ExpandObjects.
            node.node.IsExpanded = (object)level != null && level.Value == Vallavan.Prism.Mvvm.ViewModels.Tree.ExpansionLevel.Module;
            break;
          case Vallavan.Prism.ViewModel.ExpansionCommand.ExpandObjects:
            node.node.IsExpanded = (object)level != null
              && (level.Value == Vallavan.Prism.Mvvm.ViewModels.Tree.ExpansionLevel.Module || level.Value == Vallavan.Prism.Mvvm.ViewModels.Tree.ExpansionLevel.Object);
            break;
          case Vallavan.Prism.ViewModel.ExpansionCommand.ExpandPinned:
            // Pinned nodes are not collapsed. They are revealed instead.
            if (node.node.IsPinned) {
              // RevealNode is applied to the pinned node itself; its own expansion flag is not set
              // in this branch.
              Vallavan.Prism.ViewModel.ObservableTreeNodeExtensions.RevealNode(node.node);
            } else
              node.node.IsExpanded = false;
            break;
          // Any command value other than the five handled above throws MatchFailureException.
          default:
            throw new Microsoft.FSharp.Core.MatchFailureException("C:\\workspace\\repos\\vallavan-prism\\PrismForAL\\src\\Prism.Core\\Vm.ObservableForest.fs", 485, 18);
        }
        // Recursing under every command means that collapsing a parent still reaches and sets all
        // of its descendants.
        return Vallavan.Prism.ViewModel.RecursionChoice.Recurse;
      }
    }

    /// <summary>
    /// Classifies data by runtime type: an instance of TModule is at module level, otherwise an
    /// instance of TObject is at object level, otherwise None. The TModule test comes first, so
    /// data that is both types gets Module.
    /// </summary>
    [System.Serializable]
    internal sealed class ExpansionLevelByType<TModule, TObject> : Microsoft.FSharp.Core.FSharpFunc<object, Microsoft.FSharp.Core.FSharpOption<Vallavan.Prism.Mvvm.ViewModels.Tree.ExpansionLevel>>
    {
      [System.Diagnostics.DebuggerNonUserCode]
      internal ExpansionLevelByType() : base() { }

      public override Microsoft.FSharp.Core.FSharpOption<Vallavan.Prism.Mvvm.ViewModels.Tree.ExpansionLevel> Invoke(object o)
      {
        if (Microsoft.FSharp.Core.LanguagePrimitives.IntrinsicFunctions.TypeTestGeneric<TModule>(o))
          return Microsoft.FSharp.Core.FSharpOption<Vallavan.Prism.Mvvm.ViewModels.Tree.ExpansionLevel>.Some(Vallavan.Prism.Mvvm.ViewModels.Tree.ExpansionLevel.Module);
        if (Microsoft.FSharp.Core.LanguagePrimitives.IntrinsicFunctions.TypeTestGeneric<TObject>(o))
          return Microsoft.FSharp.Core.FSharpOption<Vallavan.Prism.Mvvm.ViewModels.Tree.ExpansionLevel>.Some(Vallavan.Prism.Mvvm.ViewModels.Tree.ExpansionLevel.Object);
        return null;
      }
      internal static readonly ExpansionLevelByType<TModule, TObject> Instance = new ExpansionLevelByType<TModule, TObject>();
    }

    /// <summary>
    /// Visit action that adds one to the shared counter for each node the filter accepts and always
    /// recurses, so the count covers every node the walk reaches, not only the top level.
    /// </summary>
    [System.Serializable]
    internal sealed class CountNodes : Microsoft.FSharp.Core.FSharpFunc<Vallavan.Prism.ViewModel.TreeNodeView<object>, Vallavan.Prism.ViewModel.RecursionChoice>
    {
      public Microsoft.FSharp.Core.FSharpFunc<Vallavan.Prism.Mvvm.ViewModels.Tree.ObservableTreeNode, bool> filter;
      /// <summary>
      /// Shared by reference, so the caller reads the total from the same cell after the walk.
      /// </summary>
      public Microsoft.FSharp.Core.FSharpRef<int> count;
      [System.Diagnostics.DebuggerNonUserCode]
      internal CountNodes(Microsoft.FSharp.Core.FSharpFunc<Vallavan.Prism.Mvvm.ViewModels.Tree.ObservableTreeNode, bool> filter, Microsoft.FSharp.Core.FSharpRef<int> count) : base()
      {
        this.filter = filter;
        this.count = count;
      }

      public override Vallavan.Prism.ViewModel.RecursionChoice Invoke(Vallavan.Prism.ViewModel.TreeNodeView<object> node)
      {
        if (filter.Invoke(node.node))
          count.contents = count.contents + 1;
        return Vallavan.Prism.ViewModel.RecursionChoice.Recurse;
      }
    }

    /// <summary>
    /// Like CountNodes, but the filter sees the typed view and so can read its Data.
    /// </summary>
    [System.Serializable]
    internal sealed class CountViews<TData> : Microsoft.FSharp.Core.FSharpFunc<Vallavan.Prism.ViewModel.TreeNodeView<TData>, Vallavan.Prism.ViewModel.RecursionChoice> where TData : class
    {
      public Microsoft.FSharp.Core.FSharpFunc<Vallavan.Prism.ViewModel.TreeNodeView<TData>, bool> filter;
      public Microsoft.FSharp.Core.FSharpRef<int> count;
      [System.Diagnostics.DebuggerNonUserCode]
      internal CountViews(Microsoft.FSharp.Core.FSharpFunc<Vallavan.Prism.ViewModel.TreeNodeView<TData>, bool> filter, Microsoft.FSharp.Core.FSharpRef<int> count) : base()
      {
        this.filter = filter;
        this.count = count;
      }

      public override Vallavan.Prism.ViewModel.RecursionChoice Invoke(Vallavan.Prism.ViewModel.TreeNodeView<TData> node)
      {
        if (filter.Invoke(node))
          count.contents = count.contents + 1;
        return Vallavan.Prism.ViewModel.RecursionChoice.Recurse;
      }
    }

    /// <summary>
    /// Lifts a data predicate to views, so a data-level filter can drive CountViews.
    /// </summary>
    [System.Serializable]
    internal sealed class DataFilter<TData> : Microsoft.FSharp.Core.FSharpFunc<Vallavan.Prism.ViewModel.TreeNodeView<TData>, bool> where TData : class
    {
      public Microsoft.FSharp.Core.FSharpFunc<TData, bool> filter;
      [System.Diagnostics.DebuggerNonUserCode]
      internal DataFilter(Microsoft.FSharp.Core.FSharpFunc<TData, bool> filter) : base()
      {
        this.filter = filter;
      }

      public override bool Invoke(Vallavan.Prism.ViewModel.TreeNodeView<TData> view) => filter.Invoke(view.Data);
    }

    /// <summary>
    /// Installs a children-view setup on every node and always recurses. Nothing runs now: the
    /// setup is called only when a node invokes its ChildrenViewSetup with a ListCollectionView,
    /// and then it gets that view paired with the node's typed view.
    /// </summary>
    [System.Serializable]
    internal sealed class SetupChildrenView<TData> : Microsoft.FSharp.Core.FSharpFunc<Vallavan.Prism.ViewModel.TreeNodeView<TData>, Vallavan.Prism.ViewModel.RecursionChoice> where TData : class
    {
      public Microsoft.FSharp.Core.FSharpFunc<Vallavan.Prism.ViewModel.ListCollectionViewNode<TData>, Microsoft.FSharp.Core.Unit> setup;
      [System.Diagnostics.DebuggerNonUserCode]
      internal SetupChildrenView(Microsoft.FSharp.Core.FSharpFunc<Vallavan.Prism.ViewModel.ListCollectionViewNode<TData>, Microsoft.FSharp.Core.Unit> setup) : base()
      {
        this.setup = setup;
      }

      public override Vallavan.Prism.ViewModel.RecursionChoice Invoke(Vallavan.Prism.ViewModel.TreeNodeView<TData> view)
      {
        // Each node gets its own invoker holding its view, so one setup function serves all nodes
        // while knowing which node it is called for. Any ChildrenViewSetup the node had before is
        // replaced.
        view.node.ChildrenViewSetup = new System.Action<System.Windows.Data.ListCollectionView>(new ChildrenViewSetupInvoker<TData>(this.@setup, view).Invoke);
        return Vallavan.Prism.ViewModel.RecursionChoice.Recurse;
      }
    }

    /// <summary>
    /// Holds a setup function and one node's view; Invoke pairs them with the given collection view
    /// through ListCollectionViewNode.NewNode and passes the pair to the setup.
    /// </summary>
    [System.Serializable, Microsoft.FSharp.Core.CompilationMapping(Microsoft.FSharp.Core.SourceConstructFlags.Closure)]
    internal sealed class ChildrenViewSetupInvoker<TData> where TData : class
    {
      public Microsoft.FSharp.Core.FSharpFunc<Vallavan.Prism.ViewModel.ListCollectionViewNode<TData>, Microsoft.FSharp.Core.Unit> setup;
      public Vallavan.Prism.ViewModel.TreeNodeView<TData> view;
      public ChildrenViewSetupInvoker(Microsoft.FSharp.Core.FSharpFunc<Vallavan.Prism.ViewModel.ListCollectionViewNode<TData>, Microsoft.FSharp.Core.Unit> setup, Vallavan.Prism.ViewModel.TreeNodeView<TData> view) : base()
      {
        this.setup = setup;
        this.view = view;
      }

      internal void Invoke(System.Windows.Data.ListCollectionView lcv) => setup.Invoke(Vallavan.Prism.ViewModel.ListCollectionViewNode<TData>.NewNode(view, lcv));
    }

    /// <summary>
    /// Lazy sequence of every node under the given roots, each root followed by what AllDescendants
    /// yields for its children, before the next root. State values: 0 not started, 1 roots
    /// enumerator open, 2 root just yielded, 3 descendants just opened, 4 descendant just yielded,
    /// 5 finished. Each GenerateNext call runs until it yields one node, returning 1, or ends,
    /// returning 0.
    /// </summary>
    [System.Serializable, Microsoft.FSharp.Core.CompilationMapping(Microsoft.FSharp.Core.SourceConstructFlags.Closure)]
    internal sealed class AllNodesSequence : Microsoft.FSharp.Core.CompilerServices.GeneratedSequenceBase<Vallavan.Prism.Mvvm.ViewModels.Tree.ObservableTreeNode>
    {
      /// <summary>
      /// Step codes for the loop inside one call; they name the next action and are separate from
      /// the state values kept between calls.
      /// </summary>
      private const int StepInner = 0;
      private const int StepCloseInner = 1;
      private const int StepOuter = 2;
      private const int StepFinish = 3;
      private const int StepDone = 4;

      public System.Collections.Generic.IEnumerable<Vallavan.Prism.Mvvm.ViewModels.Tree.ObservableTreeNode> nodes;
      /// <summary>
      /// Root whose descendants are being enumerated; cleared once they are done.
      /// </summary>
      public Vallavan.Prism.Mvvm.ViewModels.Tree.ObservableTreeNode node;
      [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
      public System.Collections.Generic.IEnumerator<Vallavan.Prism.Mvvm.ViewModels.Tree.ObservableTreeNode> outer;
      [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
      public System.Collections.Generic.IEnumerator<Vallavan.Prism.Mvvm.ViewModels.Tree.ObservableTreeNode> inner;
      [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
      public int state;
      [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
      public Vallavan.Prism.Mvvm.ViewModels.Tree.ObservableTreeNode current;

      public AllNodesSequence(System.Collections.Generic.IEnumerable<Vallavan.Prism.Mvvm.ViewModels.Tree.ObservableTreeNode> nodes, Vallavan.Prism.Mvvm.ViewModels.Tree.ObservableTreeNode node, System.Collections.Generic.IEnumerator<Vallavan.Prism.Mvvm.ViewModels.Tree.ObservableTreeNode> outer, System.Collections.Generic.IEnumerator<Vallavan.Prism.Mvvm.ViewModels.Tree.ObservableTreeNode> inner, int state, Vallavan.Prism.Mvvm.ViewModels.Tree.ObservableTreeNode current) : base()
      {
        this.nodes = nodes;
        this.node = node;
        this.outer = outer;
        this.inner = inner;
        this.state = state;
        this.current = current;
      }

      /// <summary>
      /// Resumes from the saved state. Example with roots A and B: successive calls yield A, then
      /// each node AllDescendants gives for A's children, then, after that enumerator is disposed,
      /// B and its descendants, and finally return 0.
      /// </summary>
      public override int GenerateNext(ref System.Collections.Generic.IEnumerable<Vallavan.Prism.Mvvm.ViewModels.Tree.ObservableTreeNode> next)
      {
        int step;
        switch (state) {
          // State 1 on entry means an earlier call threw after setting it, while stepping the
          // roots or disposing the descendants; the sequence goes straight to finishing.
          case 1:
            step = StepFinish;
            break;
          case 2:
            // Descendants come from AllDescendants over the children and are yielded straight after their
            // parent, giving pre-order output.
            inner = af.ae.ObservableForest.AllDescendants(node.Children).GetEnumerator();
            state = 3;
            step = StepInner;
            break;
          // State 3 on entry means an earlier call threw right after opening the descendants; they
          // are closed and the walk goes on with the next root.
          case 3:
            step = StepCloseInner;
            break;
          case 4:
            step = StepInner;
            break;
          case 5:
            step = StepDone;
            break;
          default:
            // Fresh start: the roots are enumerated anew for each enumerator.
            outer = nodes.GetEnumerator();
            state = 1;
            step = StepOuter;
            break;
        }

        while (true) {
          switch (step) {
            case StepInner:
              if (inner.MoveNext()) {
                current = inner.Current;
                state = 4;
                return 1;
              }
              step = StepCloseInner;
              break;
            case StepCloseInner:
              state = 1;
              // State is set to 1 before the dispose, so if it throws, Close disposes only the
              // roots enumerator and does not retry this one.
              Microsoft.FSharp.Core.LanguagePrimitives.IntrinsicFunctions.Dispose<System.Collections.Generic.IEnumerator<Vallavan.Prism.Mvvm.ViewModels.Tree.ObservableTreeNode>>(inner);
              inner = null;
              node = null;
              step = StepOuter;
              break;
            case StepOuter:
              if (outer.MoveNext()) {
                node = outer.Current;
                state = 2;
                current = node;
                return 1;
              }
              step = StepFinish;
              break;
            case StepFinish:
              state = 5;
              // State is set to 5 before the dispose, so a throwing dispose is not retried by
              // Close.
              Microsoft.FSharp.Core.LanguagePrimitives.IntrinsicFunctions.Dispose<System.Collections.Generic.IEnumerator<Vallavan.Prism.Mvvm.ViewModels.Tree.ObservableTreeNode>>(outer);
              outer = null;
              step = StepDone;
              break;
            default:
              // current is cleared so LastGenerated holds no node after the end.
              current = null;
              return 0;
          }
        }
      }

      /// <summary>
      /// Disposes whichever enumerators are open for the current state, looping until state is 5.
      /// Each branch moves state on before a Dispose, so a throwing Dispose is not retried and the
      /// loop goes on to the remaining one; the last exception caught, unwrapped from
      /// RuntimeWrappedException, is rethrown after cleanup.
      /// </summary>
      public override void Close()
      {
        System.Exception error = null;
        while (state != 5) {
          try {
            switch (state) {
              case 0:
                // Nothing has been opened yet; the sequence is simply marked finished below.
                break;
              case 1:
              case 2:
                state = 5;
                Microsoft.FSharp.Core.LanguagePrimitives.IntrinsicFunctions.Dispose<System.Collections.Generic.IEnumerator<Vallavan.Prism.Mvvm.ViewModels.Tree.ObservableTreeNode>>(outer);
                break;
              // States 3 and 4 have both enumerators open: the descendants are disposed first,
              // then the roots.
              default:
                state = 1;
                Microsoft.FSharp.Core.LanguagePrimitives.IntrinsicFunctions.Dispose<System.Collections.Generic.IEnumerator<Vallavan.Prism.Mvvm.ViewModels.Tree.ObservableTreeNode>>(inner);
                state = 5;
                Microsoft.FSharp.Core.LanguagePrimitives.IntrinsicFunctions.Dispose<System.Collections.Generic.IEnumerator<Vallavan.Prism.Mvvm.ViewModels.Tree.ObservableTreeNode>>(outer);
                break;
            }
            state = 5;
            current = null;
          } catch (System.Exception ex) {
            error = ex is System.Runtime.CompilerServices.RuntimeWrappedException wrapped ? (System.Exception)wrapped.WrappedException : ex;
          }
        }
        if ((object)error != null) throw error;
      }

      /// <summary>
      /// True only between the first call and the end, when an enumerator may be open and Close has
      /// work to do.
      /// </summary>
      public override bool CheckClose => state != 0 && state != 5;

      [System.Diagnostics.DebuggerNonUserCode]
      public override Vallavan.Prism.Mvvm.ViewModels.Tree.ObservableTreeNode LastGenerated => current;

      /// <summary>
      /// Each enumerator starts at state 0 over the same roots, so enumerating twice walks the
      /// forest twice and sees its contents at that time.
      /// </summary>
      [System.Diagnostics.DebuggerNonUserCode]
      public override System.Collections.Generic.IEnumerator<Vallavan.Prism.Mvvm.ViewModels.Tree.ObservableTreeNode> GetFreshEnumerator() => new AllNodesSequence(nodes, null, null, null, 0, null);
    }

    /// <summary>
    /// Same state machine as AllNodesSequence, with the same state values and cleanup, but only
    /// visible roots are yielded and their descendants come from VisibleDescendants. Example: roots
    /// A visible, B hidden and C visible yield A, A's visible descendants, C, then C's visible
    /// descendants; B's whole subtree is left out.
    /// </summary>
    [System.Serializable, Microsoft.FSharp.Core.CompilationMapping(Microsoft.FSharp.Core.SourceConstructFlags.Closure)]
    internal sealed class VisibleNodesSequence : Microsoft.FSharp.Core.CompilerServices.GeneratedSequenceBase<Vallavan.Prism.Mvvm.ViewModels.Tree.ObservableTreeNode>
    {
      private const int StepInner = 0;
      private const int StepCloseInner = 1;
      private const int StepOuter = 2;
      private const int StepFinish = 3;
      private const int StepDone = 4;

      public System.Collections.Generic.IEnumerable<Vallavan.Prism.Mvvm.ViewModels.Tree.ObservableTreeNode> nodes;
      public Vallavan.Prism.Mvvm.ViewModels.Tree.ObservableTreeNode node;
      [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
      public System.Collections.Generic.IEnumerator<Vallavan.Prism.Mvvm.ViewModels.Tree.ObservableTreeNode> outer;
      [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
      public System.Collections.Generic.IEnumerator<Vallavan.Prism.Mvvm.ViewModels.Tree.ObservableTreeNode> inner;
      [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
      public int state;
      [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
      public Vallavan.Prism.Mvvm.ViewModels.Tree.ObservableTreeNode current;

      public VisibleNodesSequence(System.Collections.Generic.IEnumerable<Vallavan.Prism.Mvvm.ViewModels.Tree.ObservableTreeNode> nodes, Vallavan.Prism.Mvvm.ViewModels.Tree.ObservableTreeNode node, System.Collections.Generic.IEnumerator<Vallavan.Prism.Mvvm.ViewModels.Tree.ObservableTreeNode> outer, System.Collections.Generic.IEnumerator<Vallavan.Prism.Mvvm.ViewModels.Tree.ObservableTreeNode> inner, int state, Vallavan.Prism.Mvvm.ViewModels.Tree.ObservableTreeNode current) : base()
      {
        this.nodes = nodes;
        this.node = node;
        this.outer = outer;
        this.inner = inner;
        this.state = state;
        this.current = current;
      }

      public override int GenerateNext(ref System.Collections.Generic.IEnumerable<Vallavan.Prism.Mvvm.ViewModels.Tree.ObservableTreeNode> next)
      {
        int step;
        switch (state) {
          case 1:
            step = StepFinish;
            break;
          case 2:
            // Descendants come from VisibleDescendants, so the visible filter applies at every level.
            inner = af.ae.ObservableForest.VisibleDescendants(node.Children).GetEnumerator();
            state = 3;
            step = StepInner;
            break;
          case 3:
            step = StepCloseInner;
            break;
          case 4:
            step = StepInner;
            break;
          case 5:
            step = StepDone;
            break;
          default:
            outer = nodes.GetEnumerator();
            state = 1;
            step = StepOuter;
            break;
        }

        while (true) {
          switch (step) {
            case StepInner:
              if (inner.MoveNext()) {
                current = inner.Current;
                state = 4;
                return 1;
              }
              step = StepCloseInner;
              break;
            case StepCloseInner:
              state = 1;
              Microsoft.FSharp.Core.LanguagePrimitives.IntrinsicFunctions.Dispose<System.Collections.Generic.IEnumerator<Vallavan.Prism.Mvvm.ViewModels.Tree.ObservableTreeNode>>(inner);
              inner = null;
              node = null;
              step = StepOuter;
              break;
            case StepOuter:
              // Hidden roots are passed over inside one call, so a single GenerateNext call may
              // step past many of them.
              while (outer.MoveNext()) {
                node = outer.Current;
                // A hidden node is skipped along with all its descendants, because VisibleDescendants is never
                // reached for it.
                if (node.IsVisible) {
                  state = 2;
                  current = node;
                  return 1;
                }
                // Cleared so a skipped root is not kept as the current parent.
                node = null;
              }
              step = StepFinish;
              break;
            case StepFinish:
              state = 5;
              Microsoft.FSharp.Core.LanguagePrimitives.IntrinsicFunctions.Dispose<System.Collections.Generic.IEnumerator<Vallavan.Prism.Mvvm.ViewModels.Tree.ObservableTreeNode>>(outer);
              outer = null;
              step = StepDone;
              break;
            default:
              current = null;
              return 0;
          }
        }
      }

      /// <summary>
      /// Same cleanup as AllNodesSequence.Close: state moves on before each Dispose and the last
      /// exception is rethrown after both enumerators have been dealt with.
      /// </summary>
      public override void Close()
      {
        System.Exception error = null;
        while (state != 5) {
          try {
            switch (state) {
              case 0:
                break;
              case 1:
              case 2:
                state = 5;
                Microsoft.FSharp.Core.LanguagePrimitives.IntrinsicFunctions.Dispose<System.Collections.Generic.IEnumerator<Vallavan.Prism.Mvvm.ViewModels.Tree.ObservableTreeNode>>(outer);
                break;
              default:
                state = 1;
                Microsoft.FSharp.Core.LanguagePrimitives.IntrinsicFunctions.Dispose<System.Collections.Generic.IEnumerator<Vallavan.Prism.Mvvm.ViewModels.Tree.ObservableTreeNode>>(inner);
                state = 5;
                Microsoft.FSharp.Core.LanguagePrimitives.IntrinsicFunctions.Dispose<System.Collections.Generic.IEnumerator<Vallavan.Prism.Mvvm.ViewModels.Tree.ObservableTreeNode>>(outer);
                break;
            }
            state = 5;
            current = null;
          } catch (System.Exception ex) {
            error = ex is System.Runtime.CompilerServices.RuntimeWrappedException wrapped ? (System.Exception)wrapped.WrappedException : ex;
          }
        }
        if ((object)error != null) throw error;
      }

      [System.Diagnostics.DebuggerNonUserCode]
      public override Vallavan.Prism.Mvvm.ViewModels.Tree.ObservableTreeNode LastGenerated => current;

      /// <summary>
      /// True only between the first call and the end, when Close may have an enumerator to
      /// dispose.
      /// </summary>
      public override bool CheckClose => state != 0 && state != 5;

      /// <summary>
      /// Each enumerator starts at state 0 over the same roots and reads the visible flags as they
      /// are at that time.
      /// </summary>
      [System.Diagnostics.DebuggerNonUserCode]
      public override System.Collections.Generic.IEnumerator<Vallavan.Prism.Mvvm.ViewModels.Tree.ObservableTreeNode> GetFreshEnumerator() => new VisibleNodesSequence(nodes, null, null, null, 0, null);
    }

    /// <summary>
    /// Action that toggles a node's pinned state through the forest's ToggleIsPinned and returns
    /// unit.
    /// </summary>
    [System.Serializable]
    internal sealed class TogglePinned : Microsoft.FSharp.Core.FSharpFunc<Vallavan.Prism.Mvvm.ViewModels.Tree.ObservableTreeNode, Microsoft.FSharp.Core.Unit>
    {
      public Vallavan.Prism.ViewModel.ObservableForest @this;

      public override Microsoft.FSharp.Core.Unit Invoke(Vallavan.Prism.Mvvm.ViewModels.Tree.ObservableTreeNode node)
      {
        this.@this.ToggleIsPinned(node);
        return null;
      }
    }
  }
}
