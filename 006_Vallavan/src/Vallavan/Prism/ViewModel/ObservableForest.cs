/*
 * View model for a forest of ObservableTreeNode roots: it keeps the root collection, a collection
 * view over it, and a separate list of pinned nodes exposed read-only. Setting SelectedNode keeps
 * the nodes' IsSelected flags in step and raises SelectedNodeChanged. Traversal, counting and
 * search wrap nodes in TreeNodeView and hand them to closure objects that carry the per-node
 * logic. SearchDataAsync and RefreshAsync return deferred workflows that do nothing until started.
 * The count properties report changes through Set, and pinning keeps each node's IsPinned flag and
 * the pinned list in step.
 */
using CommunityToolkit.Mvvm.Input;
using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Control;
using Microsoft.FSharp.Core;
using Vallavan.Basis;
using Vallavan.Prism.Mvvm;
using Vallavan.Prism.Mvvm.ViewModels;
using Vallavan.Prism.Mvvm.ViewModels.Tree;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.Runtime.CompilerServices;
using System.Threading;
using System.Threading.Channels;
using ObservableForestClosures = h.ae.ObservableForest;

namespace Vallavan.Prism.ViewModel;

[Serializable, Sealed, CompilationMapping(SourceConstructFlags.ObjectType)]
public sealed partial class ObservableForest : Vallavan.Prism.Mvvm.ViewModels.ViewModel
{
    /// <summary>
    /// The event's Publish side is used by the add and remove accessors below, and Trigger is
    /// called only from the SelectedNode setter.
    /// </summary>
    internal FSharpEvent<EventHandler<SelectedNodeChangedEventArgs>, SelectedNodeChangedEventArgs> selectedNodeChanged;
    /// <summary>
    /// The trace is static, so every forest instance shares it.
    /// </summary>
    internal static Trace<ObservableForest> trace;
    internal ObservableCollection<ObservableTreeNode> rootNodes;
    internal ListCollectionView<ObservableTreeNode, ObservableCollection<ObservableTreeNode>> rootNodesView;
    /// <summary>
    /// This list is changed only by ToggleIsPinned and is exposed to callers only through the
    /// read-only pinnedNodesView.
    /// </summary>
    internal ObservableCollection<ObservableTreeNode> pinnedNodes;
    internal ReadOnlyObservableCollection<ObservableTreeNode> pinnedNodesView;
    internal ObservableTreeNode selectedNode;
    internal int tempMatchNodeCount;
    internal int tempVisibleNodeCount;
    internal int tempInvisibleNodeCount;
    internal int matchNodeCount;
    internal int visibleNodeCount;
    internal int invisibleNodeCount;
    internal int visiblePinnedNodeCount;
    internal int rootsGeneration;
    public event EventHandler<SelectedNodeChangedEventArgs> SelectedNodeChanged
    {
        add
        {
            this.selectedNodeChanged.Publish.AddHandler(value);
        }
        remove
        {
            this.selectedNodeChanged.Publish.RemoveHandler(value);
        }
    }

    public ObservableCollection<ObservableTreeNode> RootNodes
    {
        get
        {
            return this.rootNodes;
        }
    }

    public ListCollectionView<
      ObservableTreeNode, ObservableCollection<ObservableTreeNode>
    > RootNodesView
    {
        get
        {
            return this.rootNodesView;
        }
    }

    public ReadOnlyObservableCollection<ObservableTreeNode> PinnedNodesView
    {
        get
        {
            return this.pinnedNodesView;
        }
    }

    public int MatchNodeCount
    {
        get
        {
            return this.matchNodeCount;
        }
        internal set
        {
            _ = this.Set(ref this.matchNodeCount, value, nameof (MatchNodeCount));
        }
    }

    public int VisibleNodeCount
    {
        get
        {
            return this.visibleNodeCount;
        }
        internal set
        {
            _ = this.Set(ref this.visibleNodeCount, value, nameof (VisibleNodeCount));
        }
    }

    public int InvisibleNodeCount
    {
        get
        {
            return this.invisibleNodeCount;
        }
        internal set
        {
            _ = this.Set(ref this.invisibleNodeCount, value, nameof (InvisibleNodeCount));
        }
    }

    public int VisiblePinnedNodeCount
    {
        get
        {
            return this.visiblePinnedNodeCount;
        }
        internal set
        {
            _ = this.Set(ref this.visiblePinnedNodeCount, value, nameof (VisiblePinnedNodeCount));
        }
    }

    public ObservableTreeNode SelectedNode
    {
        get
        {
            return this.selectedNode;
        }
        set
        {
            // The old selection is captured before SetAndThen overwrites the field, so it can
            // still be deselected and reported in the event arguments.
            ObservableTreeNode previousSelection = this.selectedNode;
            bool changed =
              this.SetAndThen(
                ref this.selectedNode, value, nameof (SelectedNode)
              );
            if (changed)
            {
                // The old node is cleared only when the selection really changed, so reassigning
                // the current node does not turn its flag off and then on again.
                if (previousSelection != null)
                {
                    previousSelection.IsSelected = false;
                }
            }
            // This step runs even when nothing changed, so the selected node's flag is set to true
            // again if something else cleared it.
            if (value != null)
            {
                value.IsSelected = true;
            }
            if (changed)
            {
                // The event fires after both flags are updated, so handlers see a consistent
                // state; selecting A and then B clears A's flag, sets B's, and raises the event
                // with A as the previous node and B as the new one.
                this.selectedNodeChanged.Trigger(
                  this
                , new SelectedNodeChangedEventArgs(previousSelection, value)
                );
            }
        }
    }

    public void ExpandToAndSelect(ObservableTreeNode node)
    {
        // The node is revealed before it is assigned, and the assignment then raises
        // SelectedNodeChanged only if it differs from the current selection.
        ObservableTreeNodeExtensions.RevealNode(node);
        this.SelectedNode = node;
    }

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public State VisitCPS<State, TData>(State initial, [InlineIfLambda] FSharpFunc<TreeNodeView<TData>, FSharpFunc<State, FSharpFunc<FSharpFunc<IEnumerable<TreeNodeView<TData>>, FSharpFunc<State, State>>, State>>> handler) where TData : class
    {
        // Each root is wrapped lazily, and the handler gets the root view, the current state, and
        // a function it can call with child views and a state to go deeper; each root's result
        // becomes the state for the next root, so an empty forest returns initial unchanged.
        IEnumerable<TreeNodeView<TData>> views =
          SeqModule.Map<ObservableTreeNode, TreeNodeView<TData>>(
            ObservableForestClosures.WrapRootNode<TData>.Instance, this.RootNodes);
        FSharpFunc<State, FSharpFunc<TreeNodeView<TData>, State>> folder =
          new ObservableForestClosures.FoldNode<State, TData>(handler);
        return SeqModule.Fold<TreeNodeView<TData>, State>(folder, initial, views);
    }

    public void RecurseDepthFirst<TData>(FSharpFunc<TreeNodeView<TData>, RecursionChoice> action) where TData : class
    {
        // The walk runs on the roots with a unit state, which is null, and VisitNode handles the
        // RecursionChoice that the action returns.
        IEnumerable<TreeNodeView<TData>> views =
          SeqModule.Map<ObservableTreeNode, TreeNodeView<TData>>(
            ObservableForestClosures.WrapNodeForVisit<TData>.Instance, this.rootNodes);
        FSharpFunc<Microsoft.FSharp.Core.Unit, FSharpFunc<TreeNodeView<TData>, Microsoft.FSharp.Core.Unit>> folder =
          new ObservableForestClosures.VisitNode<TData>(action);
        SeqModule.Fold<TreeNodeView<TData>, Microsoft.FSharp.Core.Unit>(folder,
                                                                        null,
                                                                        views);
    }

    public FSharpAsync<Microsoft.FSharp.Core.Unit> SearchDataAsync<TData>(FSharpFunc<TData, NodeMatch> acceptData, CancellationToken cancellationToken, [OptionalArgument] FSharpOption<int> batchSize) where TData : class
    {
        // Delay defers the body, so nothing runs until the workflow is started, and each start
        // runs it again with the captured arguments; an omitted batchSize arrives as None.
        return ExtraTopLevelOperators.DefaultAsyncBuilder.Delay<Microsoft.FSharp.Core.Unit>(
          new ObservableForestClosures.SearchDataAsyncBody<TData> { @this = this, acceptData = acceptData, cancellationToken = cancellationToken, batchSize = batchSize });
    }

    public FSharpAsync<Microsoft.FSharp.Core.Unit> RefreshAsync(CancellationToken cancellationToken, [OptionalArgument] FSharpOption<int> batchSize)
    {
        return ExtraTopLevelOperators.DefaultAsyncBuilder.Delay<Microsoft.FSharp.Core.Unit>(
          new ObservableForestClosures.RefreshAsyncBody { @this = this, cancellationToken = cancellationToken, batchSize = batchSize });
    }

    public void SetExpansionWithTypes<TModule, TObject>(ExpansionCommand command)
    {
        // The type-based calculator is a shared singleton, wrapped in Some and passed to
        // SetExpansion as its per-object expansion rule.
        FSharpFunc<object, FSharpOption<ExpansionLevel>> expansionLevelCalculator =
          ObservableForestClosures.ExpansionLevelByType<TModule, TObject>.Instance;
        this.SetExpansion(command, FSharpOption<FSharpFunc<object, FSharpOption<ExpansionLevel>>>.Some(expansionLevelCalculator));
    }

    public int Count(FSharpFunc<ObservableTreeNode, bool> filter)
    {
        // The counter lives in a ref cell shared with the closure, which adds to it during the
        // walk; an empty forest leaves it at 0.
        FSharpRef<int> count = new FSharpRef<int>(0);
        RecurseDepthFirst<object>(new ObservableForestClosures.CountNodes(filter, count));
        return count.contents;
    }

    public int Count<TData>(FSharpFunc<TreeNodeView<TData>, bool> filter) where TData : class
    {
        // This works like the node overload, but the filter sees each TreeNodeView typed by TData.
        FSharpRef<int> count = new FSharpRef<int>(0);
        RecurseDepthFirst<TData>(new ObservableForestClosures.CountViews<TData>(filter, count));
        return count.contents;
    }

    public int CountData<TData>(FSharpFunc<TData, bool> filter) where TData : class
    {
        // DataFilter adapts the data predicate to a view predicate, so counting goes through the
        // same depth-first walk.
        return Count<TData>(new ObservableForestClosures.DataFilter<TData>(filter));
    }

    public IEnumerable<ObservableTreeNode> DepthFirstDescendants
    {
        get
        {
            // Each read returns a new sequence object, and no node is visited until that sequence
            // is enumerated.
            return new ObservableForestClosures.AllNodesSequence(this.RootNodes, null, null, null, 0, null);
        }
    }

    public IEnumerable<ObservableTreeNode> DepthFirstVisibleDescendants
    {
        get
        {
            // This is the same lazy walk as DepthFirstDescendants, but it yields only visible
            // nodes.
            return new ObservableForestClosures.VisibleNodesSequence(this.RootNodes, null, null, null, 0, null);
        }
    }

    public void ToggleIsPinned(ObservableTreeNode node)
    {
        // The flag is flipped first and its new value decides the list change: an unpinned node
        // becomes pinned and is added, and a pinned one is removed; removing a node that is not in
        // the list does nothing.
        node.IsPinned = !node.IsPinned;
        if (node.IsPinned)
        {
            this.pinnedNodes.Add(node);
        }
        else
        {
            _ = this.pinnedNodes.Remove(node);
        }
    }

    public IRelayCommand<ObservableTreeNode> ToggleIsPinnedCommand
    {
        get
        {
            // Each read builds a new command around TogglePinned, which calls ToggleIsPinned on
            // this forest, so two reads give two distinct command objects.
            return Command
              .Sync<ObservableTreeNode>(new ObservableForestClosures.TogglePinned { @this = this }, null);
        }
    }
}
