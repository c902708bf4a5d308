using Microsoft.FSharp.Core;
using Vallavan.Index.Symbol;
using Vallavan.Semantics;
using static Vallavan.Folder.ContextBuilderModule;

namespace Vallavan.Folder
{
    /// <summary>The kind of node a fold enters, so a context builder can choose which nodes to
    /// follow: declarations (fields, keys, procedures, variables, controls...), properties, code
    /// (statements and their blocks) and expressions.</summary>
    public enum NodeKind { Declaration, Property, Code, Expression }

    /// <summary>Context builders (the F# module ContextBuilder).</summary>
    public static class ContextBuilderModule
    {
        /// <summary>
        /// How a fold's context changes as it enters a node. The fold describes each node it enters by
        /// the step that extends a node path to it; a builder turns that into its own context (a node
        /// path, a flag, or nothing at all).
        /// </summary>
        [Serializable]
        public sealed class ContextBuilder<TCtx>
        {
            readonly Func<TCtx, NodeKind, Func<NodePath, NodePath>, TCtx> enter;

            public ContextBuilder(Func<TCtx, NodeKind, Func<NodePath, NodePath>, TCtx> enter) { this.enter = enter; }

            /// <summary>The context of a node of the given kind, entered from the context around it.</summary>
            public TCtx Enter(TCtx context, NodeKind kind, Func<NodePath, NodePath> step) => enter(context, kind, step);

            /// <summary>A builder that keeps the context as it is.</summary>
            public static ContextBuilder<TCtx> Empty { get; } = new((ctx, kind, step) => ctx);
        }

        /// <summary>A builder that keeps the context as it is.</summary>
        public static ContextBuilder<TCtx> IdentityContextBuilder<TCtx>() => ContextBuilder<TCtx>.Empty;
    }

    /// <summary>How far a fold goes into a node: every node, or not into code.</summary>
    [Serializable]
    public sealed class RecursionControl
    {
        RecursionControl(bool code) { Code = code; }
        /// <summary>Whether procedure and trigger bodies (statements and expressions) are folded.</summary>
        public bool Code { get; }

        internal static RecursionControl All { get; } = new(true);
        internal static RecursionControl NoCode { get; } = new(false);
    }

    /// <summary>Recursion controls (the F# module RecursionControl).</summary>
    public static class RecursionControlModule
    {
        /// <summary>Fold every node.</summary>
        public static RecursionControl FullyRecursive => RecursionControl.All;
        /// <summary>Fold the declarations but not the AL code in bodies.</summary>
        public static RecursionControl NoAl => RecursionControl.NoCode;
    }

    /// <summary>Whether a table's fold includes the system fields every table has.</summary>
    public enum SystemFields { None, All }
}

namespace Vallavan.Semantics
{
    using Vallavan.Folder;

    /// <summary>Node path context builders (the F# module NodePathContextBuilder): the context of
    /// each node is the path from the object to it.</summary>
    public static class NodePathContextBuilderModule
    {
        /// <summary>What a node path context builder follows, and whom it tells of each path it makes.</summary>
        [Serializable]
        public sealed class NodePathContextBuilderOptions
        {
            public NodePathContextBuilderOptions(bool code, bool properties, bool declarations, bool expressions,
                WorkspaceSymbolIndex symbolIndex, FSharpOption<FSharpFunc<NodePath, Unit>> onNodePath)
            {
                Code = code;
                Properties = properties;
                Declarations = declarations;
                Expressions = expressions;
                SymbolIndex = symbolIndex;
                OnNodePath = onNodePath;
            }

            /// <summary>Whether statements and blocks get steps of their own.</summary>
            public bool Code { get; }
            /// <summary>Whether properties (and triggers) get steps of their own.</summary>
            public bool Properties { get; }
            /// <summary>Whether declarations (fields, procedures, controls...) get steps of their own.</summary>
            public bool Declarations { get; }
            /// <summary>Whether expressions get steps of their own.</summary>
            public bool Expressions { get; }
            /// <summary>The index the paths are resolved in (none when they are not).</summary>
            public WorkspaceSymbolIndex SymbolIndex { get; }
            /// <summary>Called with each path the builder makes.</summary>
            public FSharpOption<FSharpFunc<NodePath, Unit>> OnNodePath { get; }

            internal bool Follows(NodeKind kind) => kind switch
            {
                NodeKind.Code => Code,
                NodeKind.Property => Properties,
                NodeKind.Expression => Expressions,
                _ => Declarations,
            };
        }

        /// <summary>A builder that follows every node, for paths resolved in the given index.</summary>
        public static ContextBuilder<NodePath> NodePathContextBuilder(WorkspaceSymbolIndex index) =>
            NodePathContextBuilder(new NodePathContextBuilderOptions(true, true, true, true, index, null));

        /// <summary>A builder that follows the nodes the options name and reports each path it makes.</summary>
        public static ContextBuilder<NodePath> NodePathContextBuilder(NodePathContextBuilderOptions options) =>
            new((path, kind, step) =>
            {
                if (!options.Follows(kind)) return path;
                var next = step(path ?? NodePath.Top);
                options.OnNodePath?.Value.Invoke(next);
                return next;
            });
    }
}
