/*
 * Finds the syntax path of a local symbol, given by an integer key, by supplying one callback per
 * kind of procedure or page node to a fold over the tree. Each callback tests the node's own
 * identifier with PathIfIdentifierAt against its stored key. If that finds nothing, it falls back
 * to the already folded results of the node's children in a fixed order and returns the first path
 * found. FirstFound is the shared combiner, so an empty value option means no match at or below
 * that node. The page group callback takes its arguments in two stages: it hands the first five to
 * KeyedPageGroupRestPath, which finishes once the action results arrive.
 */
using System;
using System.Diagnostics;
using System.Runtime;
using Vallavan.Syntax;
using Microsoft.FSharp.Core;
using System.Collections.Immutable;
using Microsoft.FSharp.Collections;
using System.Runtime.CompilerServices;
using Vallavan.Semantics;

namespace Vallavan.Prism;

public static partial class NodePathExtensions
{
    /// <summary>
    /// Left-biased choice between two optional paths. It returns first whenever first holds a value
    /// and otherwise returns fallback unchanged, so when both are empty the empty fallback comes
    /// back. Nesting as FirstFound(FirstFound(a, b), c) yields the earliest non-empty of a, b and
    /// c. For example, with a empty, b holding a path and c holding another, the result is b's
    /// path.
    /// </summary>
    private static FSharpValueOption<Vallavan.Semantics.NodePath> FirstFound(FSharpValueOption<Vallavan.Semantics.NodePath> first, FSharpValueOption<Vallavan.Semantics.NodePath> fallback)
    {
        return first.IsSome ? first : fallback;
    }

    internal sealed partial class PendingProcedureProperty : OptimizedClosures.FSharpFunc<Folder.Folded<FSharpOption<ReturnType>, FSharpValueOption<Vallavan.Semantics.NodePath>>, Folder.Folded<Tuple<FSharpOption<VariableDeclarations>, Statement, ImmutableArray<Position>>, FSharpValueOption<Vallavan.Semantics.NodePath>>, ImmutableArray<Position>, FSharpValueOption<Vallavan.Semantics.NodePath>>
    {
        /// <summary>
        /// Receives the folded return type, the folded body triple and a position array, and
        /// combines them with the captured identifier, annotation and parameter results into one
        /// optional path.
        /// </summary>
        public override FSharpValueOption<Vallavan.Semantics.NodePath> Invoke(Folder.Folded<FSharpOption<ReturnType>, FSharpValueOption<Vallavan.Semantics.NodePath>> retOpt, Folder.Folded<Tuple<FSharpOption<VariableDeclarations>, Statement, ImmutableArray<Position>>, FSharpValueOption<Vallavan.Semantics.NodePath>> pbacc, ImmutableArray<Position> p)
        {
            // The key is read from the parent folder, and ctx is the path handed to
            // PathIfIdentifierAt together with the captured identifier.
            LocalProcedurePropertyFolder obj = parent;
            Vallavan.Semantics.NodePath nodePath = ctx;
            // Priority order is the declaration's own identifier, then annotations, then
            // parameters, then the return type, then the body. A match on the identifier hides any
            // match further down, so reordering these calls changes which path is reported when
            // several match. The position arguments never feed the result.
            return FirstFound(FirstFound(FirstFound(FirstFound(NodePathExtensions.PathIfIdentifierAt(obj.localKey, id, nodePath), annosacc.Result), paramacc.Result), retOpt.Result), pbacc.Result);
        }
    }

    /// <summary>
    /// Callback for a page label. It takes the node's path, the label identifier and the fold of
    /// its properties, and the label itself is checked before any property match.
    /// </summary>
    [Serializable]
    internal sealed class KeyedPageLabelPath : OptimizedClosures.FSharpFunc<Vallavan.Semantics.NodePath, Identifier, Folder.Folded<Property, FSharpValueOption<Vallavan.Semantics.NodePath>>, FSharpValueOption<Vallavan.Semantics.NodePath>>
    {
        /// <summary>
        /// The key of the local symbol being sought. It is passed unchanged to PathIfIdentifierAt for every
        /// comparison, so one instance serves a single lookup target.
        /// </summary>
        public int localKey;

        /// <summary>
        /// The constructor only stores the key, and localKey is the only field the class has. Each
        /// call to Invoke therefore depends only on its arguments and that key, so one instance can
        /// serve every label node in a search for the same key.
        /// </summary>
        internal KeyedPageLabelPath(int localKey)
        {
            this.localKey = localKey;
        }

        /// <summary>
        /// If lid is not the target, the property fold's result is returned as is, whether empty or
        /// not. For example, if no identifier matches and one property produced a path, that path
        /// comes back; if both produce paths, the label's own wins.
        /// </summary>
        public override FSharpValueOption<Vallavan.Semantics.NodePath> Invoke(Vallavan.Semantics.NodePath ctx, Identifier lid, Folder.Folded<Property, FSharpValueOption<Vallavan.Semantics.NodePath>> pacc)
        {
            return FirstFound(NodePathExtensions.PathIfIdentifierAt(localKey, lid, ctx), pacc.Result);
        }
    }

    /// <summary>
    /// Callback for a page field whose expression and properties are both folded. The priority is
    /// the field identifier, then the expression, then the properties.
    /// </summary>
    [Serializable]
    internal sealed class KeyedPageFieldPath : OptimizedClosures.FSharpFunc<Vallavan.Semantics.NodePath, Identifier, Folder.Folded<Expression, FSharpValueOption<Vallavan.Semantics.NodePath>>, Folder.Folded<Property, FSharpValueOption<Vallavan.Semantics.NodePath>>, Position, FSharpValueOption<Vallavan.Semantics.NodePath>>
    {
        /// <summary>
        /// Key compared against the field identifier. It has the same role as the key in
        /// KeyedPageLabelPath.
        /// </summary>
        public int localKey;

        internal KeyedPageFieldPath(int localKey)
        {
            this.localKey = localKey;
        }

        public override FSharpValueOption<Vallavan.Semantics.NodePath> Invoke(Vallavan.Semantics.NodePath ctx, Identifier fid, Folder.Folded<Expression, FSharpValueOption<Vallavan.Semantics.NodePath>> eacc, Folder.Folded<Property, FSharpValueOption<Vallavan.Semantics.NodePath>> pacc, Position epos)
        {
            // The trailing Position argument epos never feeds the result. Only the identifier and
            // the two folds decide it.
            return FirstFound(FirstFound(NodePathExtensions.PathIfIdentifierAt(localKey, fid, ctx), eacc.Result), pacc.Result);
        }
    }

    /// <summary>
    /// Callback for a system part. The part identifier is checked first and then its properties,
    /// and the second identifier, typ, takes no part in the search.
    /// </summary>
    [Serializable]
    internal sealed class KeyedPageSystemPartPath : OptimizedClosures.FSharpFunc<Vallavan.Semantics.NodePath, Identifier, Identifier, Folder.Folded<Property, FSharpValueOption<Vallavan.Semantics.NodePath>>, FSharpValueOption<Vallavan.Semantics.NodePath>>
    {
        public int localKey;

        internal KeyedPageSystemPartPath(int localKey)
        {
            this.localKey = localKey;
        }

        public override FSharpValueOption<Vallavan.Semantics.NodePath> Invoke(Vallavan.Semantics.NodePath ctx, Identifier pid, Identifier typ, Folder.Folded<Property, FSharpValueOption<Vallavan.Semantics.NodePath>> pacc)
        {
            return FirstFound(NodePathExtensions.PathIfIdentifierAt(localKey, pid, ctx), pacc.Result);
        }
    }

    /// <summary>
    /// Callback for a chart part. It has the same argument shape as the system part callback.
    /// </summary>
    [Serializable]
    internal sealed class KeyedPageChartPartPath : OptimizedClosures.FSharpFunc<Vallavan.Semantics.NodePath, Identifier, Identifier, Folder.Folded<Property, FSharpValueOption<Vallavan.Semantics.NodePath>>, FSharpValueOption<Vallavan.Semantics.NodePath>>
    {
        public int localKey;

        internal KeyedPageChartPartPath(int localKey)
        {
            this.localKey = localKey;
        }

        public override FSharpValueOption<Vallavan.Semantics.NodePath> Invoke(Vallavan.Semantics.NodePath ctx, Identifier pid, Identifier typ, Folder.Folded<Property, FSharpValueOption<Vallavan.Semantics.NodePath>> pacc)
        {
            // Same shape as KeyedPageSystemPartPath. Only the declared identifier and its properties are searched, and
            // the second identifier argument is ignored.
            return FirstFound(NodePathExtensions.PathIfIdentifierAt(localKey, pid, ctx), pacc.Result);
        }
    }

    /// <summary>
    /// Callback for a page part. The object reference poref is not passed to any check, so the
    /// result comes only from pid and from the property fold.
    /// </summary>
    [Serializable]
    internal sealed class KeyedPagePartPath : OptimizedClosures.FSharpFunc<Vallavan.Semantics.NodePath, Identifier, ObjectReference, Folder.Folded<Property, FSharpValueOption<Vallavan.Semantics.NodePath>>, FSharpValueOption<Vallavan.Semantics.NodePath>>
    {
        public int localKey;

        internal KeyedPagePartPath(int localKey)
        {
            this.localKey = localKey;
        }

        public override FSharpValueOption<Vallavan.Semantics.NodePath> Invoke(Vallavan.Semantics.NodePath ctx, Identifier pid, ObjectReference poref, Folder.Folded<Property, FSharpValueOption<Vallavan.Semantics.NodePath>> pacc)
        {
            return FirstFound(NodePathExtensions.PathIfIdentifierAt(localKey, pid, ctx), pacc.Result);
        }
    }

    /// <summary>
    /// Callback for a user control. As with page parts, the object reference cid is not searched,
    /// and only uid and the properties can yield a path.
    /// </summary>
    [Serializable]
    internal sealed class KeyedPageUserControlPath : OptimizedClosures.FSharpFunc<Vallavan.Semantics.NodePath, Identifier, ObjectReference, Folder.Folded<Property, FSharpValueOption<Vallavan.Semantics.NodePath>>, FSharpValueOption<Vallavan.Semantics.NodePath>>
    {
        public int localKey;

        internal KeyedPageUserControlPath(int localKey)
        {
            this.localKey = localKey;
        }

        public override FSharpValueOption<Vallavan.Semantics.NodePath> Invoke(Vallavan.Semantics.NodePath ctx, Identifier uid, ObjectReference cid, Folder.Folded<Property, FSharpValueOption<Vallavan.Semantics.NodePath>> pacc)
        {
            return FirstFound(NodePathExtensions.PathIfIdentifierAt(localKey, uid, ctx), pacc.Result);
        }
    }

    /// <summary>
    /// Callback for a page group with six curried arguments: the path, the group kind, the
    /// identifier, the property fold, the control fold and the action fold. Invoke takes the first
    /// five and returns a function that still awaits the action fold.
    /// </summary>
    [Serializable]
    internal sealed class KeyedPageGroupPath : OptimizedClosures.FSharpFunc<Vallavan.Semantics.NodePath, PageGroupKind, Identifier, Folder.Folded<Property, FSharpValueOption<Vallavan.Semantics.NodePath>>, Folder.Folded<PageControl, FSharpValueOption<Vallavan.Semantics.NodePath>>, FSharpFunc<Folder.Folded<PageAction, FSharpValueOption<Vallavan.Semantics.NodePath>>, FSharpValueOption<Vallavan.Semantics.NodePath>>>
    {
        public int localKey;

        internal KeyedPageGroupPath(int localKey)
        {
            this.localKey = localKey;
        }

        [DebuggerNonUserCode]
        public override FSharpFunc<Folder.Folded<PageAction, FSharpValueOption<Vallavan.Semantics.NodePath>>, FSharpValueOption<Vallavan.Semantics.NodePath>> Invoke(Vallavan.Semantics.NodePath ctx, PageGroupKind kind, Identifier id, Folder.Folded<Property, FSharpValueOption<Vallavan.Semantics.NodePath>> pacc, Folder.Folded<PageControl, FSharpValueOption<Vallavan.Semantics.NodePath>> pcacc)
        {
            // Partial application: the first five arguments are captured in a new KeyedPageGroupRestPath, and the
            // result is produced only when the action fold is supplied. Each call allocates a
            // fresh KeyedPageGroupRestPath, so captured state is never shared between calls.
            return new KeyedPageGroupRestPath(localKey, this, ctx, kind, id, pacc, pcacc);
        }
    }

    /// <summary>
    /// Second stage of the page group callback. It holds the five captured arguments, the key and
    /// the creating KeyedPageGroupPath. Invoke reads the key through outer, and that equals its own
    /// localKey copy, because the constructor call sets both from the same KeyedPageGroupPath.
    /// </summary>
    [Serializable]
    internal sealed class KeyedPageGroupRestPath : FSharpFunc<Folder.Folded<PageAction, FSharpValueOption<Vallavan.Semantics.NodePath>>, FSharpValueOption<Vallavan.Semantics.NodePath>>
    {
        public int localKey;

        /// <summary>
        /// The KeyedPageGroupPath that created this instance. Invoke uses it to obtain the search
        /// key.
        /// </summary>
        public KeyedPageGroupPath outer;

        public Vallavan.Semantics.NodePath ctx;

        public PageGroupKind kind;

        public Identifier id;

        /// <summary>
        /// Property fold captured in the first stage. It is consulted right after the group
        /// identifier.
        /// </summary>
        public Folder.Folded<Property, FSharpValueOption<Vallavan.Semantics.NodePath>> pacc;

        /// <summary>
        /// Control fold captured in the first stage. It is consulted after the properties and
        /// before the actions.
        /// </summary>
        public Folder.Folded<PageControl, FSharpValueOption<Vallavan.Semantics.NodePath>> pcacc;

        internal KeyedPageGroupRestPath(int localKey, KeyedPageGroupPath outer, Vallavan.Semantics.NodePath ctx, PageGroupKind kind, Identifier id, Folder.Folded<Property, FSharpValueOption<Vallavan.Semantics.NodePath>> pacc, Folder.Folded<PageControl, FSharpValueOption<Vallavan.Semantics.NodePath>> pcacc)
        {
            this.localKey = localKey;
            this.outer = outer;
            this.ctx = ctx;
            this.kind = kind;
            this.id = id;
            this.pacc = pacc;
            this.pcacc = pcacc;
        }

        /// <summary>
        /// Only paacc is supplied at this stage. The priority is the group identifier, then
        /// properties, then controls, then actions, so a control match hides any match among the
        /// group's actions.
        /// </summary>
        public override FSharpValueOption<Vallavan.Semantics.NodePath> Invoke(Folder.Folded<PageAction, FSharpValueOption<Vallavan.Semantics.NodePath>> paacc)
        {
            KeyedPageGroupPath obj = outer;
            Vallavan.Semantics.NodePath nodePath = ctx;
            return FirstFound(FirstFound(FirstFound(NodePathExtensions.PathIfIdentifierAt(obj.localKey, id, nodePath), pacc.Result), pcacc.Result), paacc.Result);
        }
    }

    /// <summary>
    /// Callback for a control area. Its identifier, nested controls and properties are searched, in
    /// that order.
    /// </summary>
    [Serializable]
    internal sealed class KeyedPageControlAreaPath : OptimizedClosures.FSharpFunc<Vallavan.Semantics.NodePath, Identifier, Folder.Folded<PageControl, FSharpValueOption<Vallavan.Semantics.NodePath>>, Folder.Folded<Property, FSharpValueOption<Vallavan.Semantics.NodePath>>, FSharpValueOption<Vallavan.Semantics.NodePath>>
    {
        public int localKey;

        internal KeyedPageControlAreaPath(int localKey)
        {
            this.localKey = localKey;
        }

        public override FSharpValueOption<Vallavan.Semantics.NodePath> Invoke(Vallavan.Semantics.NodePath ctx, Identifier id, Folder.Folded<PageControl, FSharpValueOption<Vallavan.Semantics.NodePath>> pcacc, Folder.Folded<Property, FSharpValueOption<Vallavan.Semantics.NodePath>> pacc)
        {
            // Controls are consulted before properties here, unlike KeyedPageActionGroupPath and KeyedPageActionRefPath, where properties
            // or referenced identifiers come in their own order. Keep each order as written when
            // editing, because the first non-empty result wins.
            return FirstFound(FirstFound(NodePathExtensions.PathIfIdentifierAt(localKey, id, ctx), pcacc.Result), pacc.Result);
        }
    }

    /// <summary>
    /// Callback for a single action. Its identifier is checked first, then its properties.
    /// </summary>
    [Serializable]
    internal sealed class KeyedPageActionPath : OptimizedClosures.FSharpFunc<Vallavan.Semantics.NodePath, Identifier, Folder.Folded<Property, FSharpValueOption<Vallavan.Semantics.NodePath>>, FSharpValueOption<Vallavan.Semantics.NodePath>>
    {
        public int localKey;

        internal KeyedPageActionPath(int localKey)
        {
            this.localKey = localKey;
        }

        public override FSharpValueOption<Vallavan.Semantics.NodePath> Invoke(Vallavan.Semantics.NodePath ctx, Identifier aid, Folder.Folded<Property, FSharpValueOption<Vallavan.Semantics.NodePath>> pacc)
        {
            return FirstFound(NodePathExtensions.PathIfIdentifierAt(localKey, aid, ctx), pacc.Result);
        }
    }

    /// <summary>
    /// Callback for an action separator. It receives no child folds, so the result is the
    /// identifier test alone, and an empty value option means the separator is not the target.
    /// </summary>
    [Serializable]
    internal sealed class KeyedPageActionSeparatorIdPath : OptimizedClosures.FSharpFunc<Vallavan.Semantics.NodePath, Identifier, FSharpValueOption<Vallavan.Semantics.NodePath>>
    {
        public int localKey;

        internal KeyedPageActionSeparatorIdPath(int localKey)
        {
            this.localKey = localKey;
        }

        public override FSharpValueOption<Vallavan.Semantics.NodePath> Invoke(Vallavan.Semantics.NodePath ctx, Identifier aid)
        {
            return NodePathExtensions.PathIfIdentifierAt(localKey, aid, ctx);
        }
    }

    /// <summary>
    /// Callback for an action group. The order is identifier, then properties, then nested actions,
    /// so a match in the group's properties hides a match in any nested action.
    /// </summary>
    [Serializable]
    internal sealed class KeyedPageActionGroupPath : OptimizedClosures.FSharpFunc<Vallavan.Semantics.NodePath, Identifier, Folder.Folded<Property, FSharpValueOption<Vallavan.Semantics.NodePath>>, Folder.Folded<PageAction, FSharpValueOption<Vallavan.Semantics.NodePath>>, FSharpValueOption<Vallavan.Semantics.NodePath>>
    {
        public int localKey;

        internal KeyedPageActionGroupPath(int localKey)
        {
            this.localKey = localKey;
        }

        public override FSharpValueOption<Vallavan.Semantics.NodePath> Invoke(Vallavan.Semantics.NodePath ctx, Identifier aid, Folder.Folded<Property, FSharpValueOption<Vallavan.Semantics.NodePath>> pacc, Folder.Folded<PageAction, FSharpValueOption<Vallavan.Semantics.NodePath>> paacc)
        {
            return FirstFound(FirstFound(NodePathExtensions.PathIfIdentifierAt(localKey, aid, ctx), pacc.Result), paacc.Result);
        }
    }

    /// <summary>
    /// Callback for an action reference. Its own identifier comes first, then the fold over the
    /// referenced identifiers, then the properties.
    /// </summary>
    [Serializable]
    internal sealed class KeyedPageActionRefPath : OptimizedClosures.FSharpFunc<Vallavan.Semantics.NodePath, Identifier, Folder.Folded<Identifier, FSharpValueOption<Vallavan.Semantics.NodePath>>, Folder.Folded<Property, FSharpValueOption<Vallavan.Semantics.NodePath>>, FSharpValueOption<Vallavan.Semantics.NodePath>>
    {
        public int localKey;

        internal KeyedPageActionRefPath(int localKey)
        {
            this.localKey = localKey;
        }

        public override FSharpValueOption<Vallavan.Semantics.NodePath> Invoke(Vallavan.Semantics.NodePath ctx, Identifier aid, Folder.Folded<Identifier, FSharpValueOption<Vallavan.Semantics.NodePath>> ridacc, Folder.Folded<Property, FSharpValueOption<Vallavan.Semantics.NodePath>> pacc)
        {
            // For example, if aid does not match but one referenced identifier does, ridacc
            // supplies the path even when a property would also match.
            return FirstFound(FirstFound(NodePathExtensions.PathIfIdentifierAt(localKey, aid, ctx), ridacc.Result), pacc.Result);
        }
    }

    /// <summary>
    /// Callback for a custom action. It has the same shape as KeyedPageActionPath: the identifier
    /// first, then the properties.
    /// </summary>
    [Serializable]
    internal sealed class KeyedPageCustomActionPath : OptimizedClosures.FSharpFunc<Vallavan.Semantics.NodePath, Identifier, Folder.Folded<Property, FSharpValueOption<Vallavan.Semantics.NodePath>>, FSharpValueOption<Vallavan.Semantics.NodePath>>
    {
        public int localKey;

        internal KeyedPageCustomActionPath(int localKey)
        {
            this.localKey = localKey;
        }

        public override FSharpValueOption<Vallavan.Semantics.NodePath> Invoke(Vallavan.Semantics.NodePath ctx, Identifier aid, Folder.Folded<Property, FSharpValueOption<Vallavan.Semantics.NodePath>> pacc)
        {
            return FirstFound(NodePathExtensions.PathIfIdentifierAt(localKey, aid, ctx), pacc.Result);
        }
    }
}
