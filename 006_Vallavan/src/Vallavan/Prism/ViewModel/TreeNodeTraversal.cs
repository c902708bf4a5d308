namespace Vallavan.Prism.ViewModel;

using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Core;
using Vallavan.Prism.Mvvm.ViewModels.Tree;

/// <summary>
/// CPS-based pre-order traversal of a <see cref="ObservableTreeNode"/> forest.
/// </summary>
/// <remarks>
/// <para>
/// The visitor signature is
/// <c>node -&gt; state -&gt; continue -&gt; state</c> where
/// <c>continue = children -&gt; newState -&gt; state</c>. The visitor pre-
/// computes any derived state to thread into the children, then explicitly
/// invokes <c>continue children newState</c> to descend. The handler
/// controls the state returned after processing its subtree.
/// </para>
/// </remarks>
[global::Microsoft.FSharp.Core.CompilationMapping(SourceConstructFlags.Module)]
public static class TreeNodeTraversal
{
    /// <summary>
    /// CPS-based pre-order traversal of a forest of
    /// <see cref="ObservableTreeNode"/>. The state is folded over the roots;
    /// each node is passed to the handler together with the current state and
    /// a continuation that folds the same visit over a sequence of children.
    /// </summary>
    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public static TState visitCPS<TState>(
        TState initial,
        [InlineIfLambda] FSharpFunc<ObservableTreeNode, FSharpFunc<TState, FSharpFunc<FSharpFunc<IEnumerable<ObservableTreeNode>, FSharpFunc<TState, TState>>, TState>>> handler,
        IEnumerable<ObservableTreeNode> roots) =>
        SeqModule.Fold(new NodeFolder<TState>(handler), initial, roots);

    /// <summary>
    /// Pre-order traversal of a forest of <see cref="TreeNodeView{T}"/>.
    /// Counterpart to <see cref="visitCPS{TState}"/> for view nodes.
    /// </summary>
    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public static TState visitViewCPS<TState, TData>(
        TState initial,
        [InlineIfLambda] FSharpFunc<TreeNodeView<TData>, FSharpFunc<TState, FSharpFunc<FSharpFunc<IEnumerable<TreeNodeView<TData>>, FSharpFunc<TState, TState>>, TState>>> handler,
        IEnumerable<TreeNodeView<TData>> roots)
        where TData : class =>
        SeqModule.Fold(new ViewNodeFolder<TState, TData>(handler), initial, roots);

    /// <summary>
    /// CPS-based lazy <see cref="IEnumerable{T}"/> traversal of an
    /// <see cref="ObservableTreeNode"/> forest. For each root the handler is
    /// called with the node, the initial state and a continuation
    /// <c>newState -&gt; children -&gt; 'T seq</c>; all items it returns are
    /// yielded in order.
    /// </summary>
    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public static IEnumerable<T> visitCPSSeq<State, T>(
        State initial,
        [InlineIfLambda] FSharpFunc<ObservableTreeNode, FSharpFunc<State, FSharpFunc<FSharpFunc<State, FSharpFunc<IEnumerable<ObservableTreeNode>, IEnumerable<T>>>, IEnumerable<T>>>> handler,
        IEnumerable<ObservableTreeNode> roots)
    {
        // The visitor is the loop, so its argument order is state first, then node. The handler's
        // continuation takes state first, then children, which is the reverse of visitCPS.
        FSharpFunc<State, FSharpFunc<ObservableTreeNode, IEnumerable<T>>> loop = new SeqNodeVisitor<State, T>(handler);
        return VisitForestSeq(loop, initial, roots);
    }

    /// <summary>
    /// The result is lazy and not cached. Enumerating it twice walks the forest again and calls the
    /// handler again.
    /// </summary>
    private static IEnumerable<T> VisitForestSeq<State, T>(
        FSharpFunc<State, FSharpFunc<ObservableTreeNode, IEnumerable<T>>> loop,
        State state,
        IEnumerable<ObservableTreeNode> nodes)
    {
        foreach (var node in nodes)
        {
            // Unlike the fold, every sibling here receives the same state. Nothing one node
            // produces reaches its siblings. Each root gets the initial state.
            foreach (var item in FSharpFunc<State, ObservableTreeNode>.InvokeFast(loop, state, node))
            {
                // Every nesting level adds one iterator layer. Yielding an item from depth d
                // passes through about 2d enumerators.
                yield return item;
            }
        }
    }

    private static IEnumerable<T> VisitNodeSeq<State, T>(
        FSharpFunc<ObservableTreeNode, FSharpFunc<State, FSharpFunc<FSharpFunc<State, FSharpFunc<IEnumerable<ObservableTreeNode>, IEnumerable<T>>>, IEnumerable<T>>>> handler,
        FSharpFunc<State, FSharpFunc<ObservableTreeNode, IEnumerable<T>>> loop,
        State state,
        ObservableTreeNode node)
    {
        // A fresh continuation is built for each node. It shares the single loop closure, so all
        // levels use the same handler.
        FSharpFunc<State, FSharpFunc<IEnumerable<ObservableTreeNode>, IEnumerable<T>>> descend = new SeqChildrenVisitor<State, T>(loop);
        // Because this is an iterator, the handler runs only when the result is first enumerated,
        // not when the node is reached. Children produce items only if the handler includes the
        // sequence returned by descend in its own output. Their order relative to the node's own
        // items is therefore up to the handler.
        foreach (var item in FSharpFunc<ObservableTreeNode, State>.InvokeFast(handler, node, state, descend))
        {
            yield return item;
        }
    }

    /// <summary>
    /// Wraps the handler as a two-argument fold step over a sequence of sibling nodes.
    /// </summary>
    [Serializable]
    internal sealed class NodeFolder<TState> : OptimizedClosures.FSharpFunc<TState, ObservableTreeNode, TState>
    {
        public FSharpFunc<ObservableTreeNode, FSharpFunc<TState, FSharpFunc<FSharpFunc<IEnumerable<ObservableTreeNode>, FSharpFunc<TState, TState>>, TState>>> handler;

        [global::System.Diagnostics.DebuggerNonUserCode]
        internal NodeFolder(FSharpFunc<ObservableTreeNode, FSharpFunc<TState, FSharpFunc<FSharpFunc<IEnumerable<ObservableTreeNode>, FSharpFunc<TState, TState>>, TState>>> handler) =>
            this.handler = handler;

        /// <summary>
        /// Passing this folder as the children loop makes the descent recursive. If the handler
        /// never calls the continuation, the subtree is skipped. Its return value, not the fold
        /// over children, becomes the state for the next sibling. Stack depth grows with tree
        /// depth.
        /// </summary>
        public override TState Invoke(TState state, ObservableTreeNode node) =>
            FSharpFunc<ObservableTreeNode, TState>.InvokeFast(this.handler, node, state, new ChildrenFolder<TState>(this));
    }

    /// <summary>
    /// Continuation given to the handler. It folds the same visit over the children it receives,
    /// starting from the state the handler supplies.
    /// </summary>
    [Serializable]
    internal sealed class ChildrenFolder<TState> : OptimizedClosures.FSharpFunc<IEnumerable<ObservableTreeNode>, TState, TState>
    {
        public FSharpFunc<TState, FSharpFunc<ObservableTreeNode, TState>> loop;

        [global::System.Diagnostics.DebuggerNonUserCode]
        internal ChildrenFolder(FSharpFunc<TState, FSharpFunc<ObservableTreeNode, TState>> loop) => this.loop = loop;

        /// <summary>
        /// Siblings are threaded left to right, so each child sees the state returned by the one
        /// before it. With no children, st is returned unchanged.
        /// </summary>
        public override TState Invoke(IEnumerable<ObservableTreeNode> kids, TState st) => SeqModule.Fold(this.loop, st, kids);
    }

    [Serializable]
    internal sealed class ViewNodeFolder<TState, TData> : OptimizedClosures.FSharpFunc<TState, TreeNodeView<TData>, TState>
        where TData : class
    {
        public FSharpFunc<TreeNodeView<TData>, FSharpFunc<TState, FSharpFunc<FSharpFunc<IEnumerable<TreeNodeView<TData>>, FSharpFunc<TState, TState>>, TState>>> handler;

        [global::System.Diagnostics.DebuggerNonUserCode]
        internal ViewNodeFolder(FSharpFunc<TreeNodeView<TData>, FSharpFunc<TState, FSharpFunc<FSharpFunc<IEnumerable<TreeNodeView<TData>>, FSharpFunc<TState, TState>>, TState>>> handler) =>
            this.handler = handler;

        /// <summary>
        /// This mirrors NodeFolder for view nodes: skipping the continuation prunes the subtree,
        /// and the handler's result is threaded on to the next sibling.
        /// </summary>
        public override TState Invoke(TState state, TreeNodeView<TData> node) =>
            FSharpFunc<TreeNodeView<TData>, TState>.InvokeFast(this.handler, node, state, new ViewChildrenFolder<TState, TData>(this));
    }

    [Serializable]
    internal sealed class ViewChildrenFolder<TState, TData> : OptimizedClosures.FSharpFunc<IEnumerable<TreeNodeView<TData>>, TState, TState>
        where TData : class
    {
        public FSharpFunc<TState, FSharpFunc<TreeNodeView<TData>, TState>> loop;

        [global::System.Diagnostics.DebuggerNonUserCode]
        internal ViewChildrenFolder(FSharpFunc<TState, FSharpFunc<TreeNodeView<TData>, TState>> loop) => this.loop = loop;

        /// <summary>
        /// An empty children sequence returns st unchanged.
        /// </summary>
        public override TState Invoke(IEnumerable<TreeNodeView<TData>> kids, TState st) => SeqModule.Fold(this.loop, st, kids);
    }

    [Serializable]
    internal sealed class SeqNodeVisitor<State, T> : OptimizedClosures.FSharpFunc<State, ObservableTreeNode, IEnumerable<T>>
    {
        public FSharpFunc<ObservableTreeNode, FSharpFunc<State, FSharpFunc<FSharpFunc<State, FSharpFunc<IEnumerable<ObservableTreeNode>, IEnumerable<T>>>, IEnumerable<T>>>> handler;

        [global::System.Diagnostics.DebuggerNonUserCode]
        internal SeqNodeVisitor(FSharpFunc<ObservableTreeNode, FSharpFunc<State, FSharpFunc<FSharpFunc<State, FSharpFunc<IEnumerable<ObservableTreeNode>, IEnumerable<T>>>, IEnumerable<T>>>> handler) =>
            this.handler = handler;

        /// <summary>
        /// Passing this as the loop is what lets SeqChildrenVisitor recurse into grandchildren with
        /// the same handler.
        /// </summary>
        public override IEnumerable<T> Invoke(State state, ObservableTreeNode node) =>
            VisitNodeSeq(this.handler, this, state, node);
    }

    [Serializable]
    internal sealed class SeqChildrenVisitor<State, T> : OptimizedClosures.FSharpFunc<State, IEnumerable<ObservableTreeNode>, IEnumerable<T>>
    {
        public FSharpFunc<State, FSharpFunc<ObservableTreeNode, IEnumerable<T>>> loop;

        [global::System.Diagnostics.DebuggerNonUserCode]
        internal SeqChildrenVisitor(FSharpFunc<State, FSharpFunc<ObservableTreeNode, IEnumerable<T>>> loop) => this.loop = loop;

        /// <summary>
        /// The state chosen by the handler is applied to every child. Siblings do not pass state on
        /// to one another.
        /// </summary>
        public override IEnumerable<T> Invoke(State newState, IEnumerable<ObservableTreeNode> children) =>
            VisitForestSeq(this.loop, newState, children);
    }
}
