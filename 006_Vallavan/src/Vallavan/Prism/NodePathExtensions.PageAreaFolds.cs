/*
 * Supplies the per-node callbacks of a fold over page syntax that looks for a Semantics.NodePath;
 * each class is an FSharp.Core function object. The combining callbacks read the Result of the
 * Folded values already computed for a node's children and return the first one that is not None,
 * in a fixed order per node kind, so a hit found deep in the tree is passed up unchanged. Leaf and
 * empty cases return an initial value stored when the callback is built. Callbacks without fields
 * are shared through a static Instance.
 */
using System;
using System.Collections.Immutable;
using System.Diagnostics;
using Microsoft.FSharp.Core;
using Microsoft.FSharp.Collections;
namespace Vallavan.Prism;

public static partial class NodePathExtensions
{
    internal sealed partial class PageGroupRestPath : FSharpFunc<Folder.Folded<Syntax.PageAction, FSharpValueOption<Semantics.NodePath>>, FSharpValueOption<Semantics.NodePath>>
    {
        /// <summary>
        /// Captures the group's context, kind, identifier and the finished property and control
        /// accumulators, so that only the page-action accumulator is left to supply through Invoke.
        /// </summary>
        [DebuggerNonUserCode]
        internal PageGroupRestPath(NodePathExtensions.PageGroupPath owner, Semantics.NodePath ctx, Syntax.PageGroupKind kind, Syntax.Identifier id, Folder.Folded<Syntax.Property, FSharpValueOption<Semantics.NodePath>> pacc, Folder.Folded<Syntax.PageControl, FSharpValueOption<Semantics.NodePath>> pcacc)
        {
            // These fields hold the captured arguments until Invoke runs. They are declared in the
            // other part of this partial class.
            this.owner = owner;
            this.ctx = ctx;
            this.kind = kind;
            this.id = id;
            this.pacc = pacc;
            this.pcacc = pcacc;
        }

        /// <summary>
        /// Chooses among three child results with precedence property, then control, then action.
        /// For example, property None, control Some c and action Some a gives c, and all three None
        /// gives None.
        /// </summary>
        public override FSharpValueOption<Semantics.NodePath> Invoke(Folder.Folded<Syntax.PageAction, FSharpValueOption<Semantics.NodePath>> paacc)
        {
            FSharpValueOption<Semantics.NodePath> found;
            Folder.Folded<Syntax.Property, FSharpValueOption<Semantics.NodePath>> pacc = this.pacc;
            Folder.Folded<Syntax.PageControl, FSharpValueOption<Semantics.NodePath>> pcacc = this.pcacc;
            FSharpValueOption<Semantics.NodePath> propertyResult = pacc.Result;
            FSharpValueOption<Semantics.NodePath> controlResult = pcacc.Result;
            // Only the property and control results are merged at this point. The action result is
            // read next, before the check, so it is fetched even when an earlier result is already
            // found.
            found = ((!propertyResult.IsNone) ? propertyResult : controlResult);
            FSharpValueOption<Semantics.NodePath> actionResult = paacc.Result;
            if (!found.IsNone)
            {
                return found;
            }

            return actionResult;
        }
    }

    /// <summary>
    /// Seed used for a page control area that has nothing to fold. Whatever value it was built with
    /// becomes the fold's result for that empty case.
    /// </summary>
    [Serializable]
    internal sealed class PageControlAreaEmptyPath : FSharpFunc<Semantics.NodePath, FSharpValueOption<Semantics.NodePath>>
    {
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        public FSharpValueOption<Semantics.NodePath> initial;
        [DebuggerNonUserCode]
        internal PageControlAreaEmptyPath(FSharpValueOption<Semantics.NodePath> initial)
        {
            this.initial = initial;
        }

        public override FSharpValueOption<Semantics.NodePath> Invoke(Semantics.NodePath ctx)
        {
            // The path argument has no effect on the result, so an empty area never reports a hit
            // unless the seed itself is Some.
            return this.initial;
        }
    }

    /// <summary>
    /// Joins two adjacent page control areas. Because keeping the first present value gives the
    /// same answer however the pairs are grouped, a run A;B;C resolves to the leftmost area that
    /// found something: None, Some b, Some c gives Some b.
    /// </summary>
    [Serializable]
    internal sealed class PageControlAreaSequencePath : OptimizedClosures.FSharpFunc<Semantics.NodePath, Folder.Folded<Syntax.PageControlArea, FSharpValueOption<Semantics.NodePath>>, Folder.Folded<Syntax.PageControlArea, FSharpValueOption<Semantics.NodePath>>, FSharpValueOption<Semantics.NodePath>>
    {
        [DebuggerNonUserCode]
        internal PageControlAreaSequencePath()
        {
        }

        /// <summary>
        /// Both halves are read before the choice is made. The second result is returned even when
        /// it is None, which keeps None as the answer when neither half matched.
        /// </summary>
        public override FSharpValueOption<Semantics.NodePath> Invoke(Semantics.NodePath ctx, Folder.Folded<Syntax.PageControlArea, FSharpValueOption<Semantics.NodePath>> pca1acc, Folder.Folded<Syntax.PageControlArea, FSharpValueOption<Semantics.NodePath>> pca2acc)
        {
            FSharpValueOption<Semantics.NodePath> first = pca1acc.Result;
            FSharpValueOption<Semantics.NodePath> second = pca2acc.Result;
            if (!first.IsNone)
            {
                return first;
            }

            return second;
        }

        /// <summary>
        /// The class has no fields, so one shared instance serves every fold instead of allocating
        /// a new closure per node.
        /// </summary>
        internal static readonly NodePathExtensions.PageControlAreaSequencePath Instance = new NodePathExtensions.PageControlAreaSequencePath();
    }

    /// <summary>
    /// Combines the results of one control area. The area's controls are checked before its
    /// properties, and the area identifier does not take part in the choice.
    /// </summary>
    [Serializable]
    internal sealed class PageControlAreaPath : OptimizedClosures.FSharpFunc<Semantics.NodePath, Syntax.Identifier, Folder.Folded<Syntax.PageControl, FSharpValueOption<Semantics.NodePath>>, Folder.Folded<Syntax.Property, FSharpValueOption<Semantics.NodePath>>, FSharpValueOption<Semantics.NodePath>>
    {
        [DebuggerNonUserCode]
        internal PageControlAreaPath()
        {
        }

        /// <summary>
        /// For example, a controls result of Some x beats a properties result of Some y, and None
        /// with Some y gives y.
        /// </summary>
        public override FSharpValueOption<Semantics.NodePath> Invoke(Semantics.NodePath ctx, Syntax.Identifier aid, Folder.Folded<Syntax.PageControl, FSharpValueOption<Semantics.NodePath>> pcacc, Folder.Folded<Syntax.Property, FSharpValueOption<Semantics.NodePath>> pacc)
        {
            FSharpValueOption<Semantics.NodePath> first = pcacc.Result;
            FSharpValueOption<Semantics.NodePath> second = pacc.Result;
            if (!first.IsNone)
            {
                return first;
            }

            return second;
        }

        internal static readonly NodePathExtensions.PageControlAreaPath Instance = new NodePathExtensions.PageControlAreaPath();
    }

    /// <summary>
    /// Seed for an empty list of page actions. It follows the same pattern as the other empty-case
    /// callbacks, holding one start value.
    /// </summary>
    [Serializable]
    internal sealed class PageActionEmptyPath : FSharpFunc<Semantics.NodePath, FSharpValueOption<Semantics.NodePath>>
    {
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        public FSharpValueOption<Semantics.NodePath> initial;
        [DebuggerNonUserCode]
        internal PageActionEmptyPath(FSharpValueOption<Semantics.NodePath> initial)
        {
            this.initial = initial;
        }

        /// <summary>
        /// Same pass-through as PageControlAreaEmptyPath: the stored start value is returned no matter which path is
        /// given.
        /// </summary>
        public override FSharpValueOption<Semantics.NodePath> Invoke(Semantics.NodePath ctx)
        {
            return this.initial;
        }
    }

    /// <summary>
    /// Joins two adjacent page actions with the leftmost-present rule. Given Some a and Some b it
    /// returns a, and given None and None it returns None.
    /// </summary>
    [Serializable]
    internal sealed class PageActionSequencePath : OptimizedClosures.FSharpFunc<Semantics.NodePath, Folder.Folded<Syntax.PageAction, FSharpValueOption<Semantics.NodePath>>, Folder.Folded<Syntax.PageAction, FSharpValueOption<Semantics.NodePath>>, FSharpValueOption<Semantics.NodePath>>
    {
        [DebuggerNonUserCode]
        internal PageActionSequencePath()
        {
        }

        public override FSharpValueOption<Semantics.NodePath> Invoke(Semantics.NodePath ctx, Folder.Folded<Syntax.PageAction, FSharpValueOption<Semantics.NodePath>> pa1cc, Folder.Folded<Syntax.PageAction, FSharpValueOption<Semantics.NodePath>> pa2cc)
        {
            FSharpValueOption<Semantics.NodePath> first = pa1cc.Result;
            FSharpValueOption<Semantics.NodePath> second = pa2cc.Result;
            if (!first.IsNone)
            {
                return first;
            }

            return second;
        }

        internal static readonly NodePathExtensions.PageActionSequencePath Instance = new NodePathExtensions.PageActionSequencePath();
    }

    /// <summary>
    /// Result for a plain page action, which is taken from its properties alone. The context and
    /// the action identifier are ignored.
    /// </summary>
    [Serializable]
    internal sealed class PageActionPath : OptimizedClosures.FSharpFunc<Semantics.NodePath, Syntax.Identifier, Folder.Folded<Syntax.Property, FSharpValueOption<Semantics.NodePath>>, FSharpValueOption<Semantics.NodePath>>
    {
        [DebuggerNonUserCode]
        internal PageActionPath()
        {
        }

        public override FSharpValueOption<Semantics.NodePath> Invoke(Semantics.NodePath ctx, Syntax.Identifier aid, Folder.Folded<Syntax.Property, FSharpValueOption<Semantics.NodePath>> pacc)
        {
            return pacc.Result;
        }

        internal static readonly NodePathExtensions.PageActionPath Instance = new NodePathExtensions.PageActionPath();
    }

    /// <summary>
    /// A separator carries only an identifier and has no children to search, so its result is the
    /// stored start value.
    /// </summary>
    [Serializable]
    internal sealed class PageActionSeparatorIdPath : OptimizedClosures.FSharpFunc<Semantics.NodePath, Syntax.Identifier, FSharpValueOption<Semantics.NodePath>>
    {
        /// <summary>
        /// Set once in the constructor and returned for every separator the callback sees.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        public FSharpValueOption<Semantics.NodePath> initial;
        [DebuggerNonUserCode]
        internal PageActionSeparatorIdPath(FSharpValueOption<Semantics.NodePath> initial)
        {
            this.initial = initial;
        }

        public override FSharpValueOption<Semantics.NodePath> Invoke(Semantics.NodePath ctx, Syntax.Identifier aid)
        {
            return this.initial;
        }
    }

    /// <summary>
    /// A nested action group. Its own properties take precedence over the actions inside it: Some p
    /// beats Some a.
    /// </summary>
    [Serializable]
    internal sealed class PageActionGroupPath : OptimizedClosures.FSharpFunc<Semantics.NodePath, Syntax.Identifier, Folder.Folded<Syntax.Property, FSharpValueOption<Semantics.NodePath>>, Folder.Folded<Syntax.PageAction, FSharpValueOption<Semantics.NodePath>>, FSharpValueOption<Semantics.NodePath>>
    {
        [DebuggerNonUserCode]
        internal PageActionGroupPath()
        {
        }

        public override FSharpValueOption<Semantics.NodePath> Invoke(Semantics.NodePath ctx, Syntax.Identifier aid, Folder.Folded<Syntax.Property, FSharpValueOption<Semantics.NodePath>> pacc, Folder.Folded<Syntax.PageAction, FSharpValueOption<Semantics.NodePath>> paacc)
        {
            FSharpValueOption<Semantics.NodePath> first = pacc.Result;
            FSharpValueOption<Semantics.NodePath> second = paacc.Result;
            if (!first.IsNone)
            {
                return first;
            }

            return second;
        }

        internal static readonly NodePathExtensions.PageActionGroupPath Instance = new NodePathExtensions.PageActionGroupPath();
    }

    /// <summary>
    /// Reference action. The folded result of the referenced identifier is checked before the
    /// action's properties, so a hit on the target name wins over one in the properties.
    /// </summary>
    [Serializable]
    internal sealed class PageActionRefPath : OptimizedClosures.FSharpFunc<Semantics.NodePath, Syntax.Identifier, Folder.Folded<Syntax.Identifier, FSharpValueOption<Semantics.NodePath>>, Folder.Folded<Syntax.Property, FSharpValueOption<Semantics.NodePath>>, FSharpValueOption<Semantics.NodePath>>
    {
        [DebuggerNonUserCode]
        internal PageActionRefPath()
        {
        }

        public override FSharpValueOption<Semantics.NodePath> Invoke(Semantics.NodePath ctx, Syntax.Identifier aid, Folder.Folded<Syntax.Identifier, FSharpValueOption<Semantics.NodePath>> ridacc, Folder.Folded<Syntax.Property, FSharpValueOption<Semantics.NodePath>> pacc)
        {
            FSharpValueOption<Semantics.NodePath> first = ridacc.Result;
            FSharpValueOption<Semantics.NodePath> second = pacc.Result;
            if (!first.IsNone)
            {
                return first;
            }

            return second;
        }

        internal static readonly NodePathExtensions.PageActionRefPath Instance = new NodePathExtensions.PageActionRefPath();
    }

    [Serializable]
    internal sealed class PageCustomActionPath : OptimizedClosures.FSharpFunc<Semantics.NodePath, Syntax.Identifier, Folder.Folded<Syntax.Property, FSharpValueOption<Semantics.NodePath>>, FSharpValueOption<Semantics.NodePath>>
    {
        [DebuggerNonUserCode]
        internal PageCustomActionPath()
        {
        }

        public override FSharpValueOption<Semantics.NodePath> Invoke(Semantics.NodePath ctx, Syntax.Identifier aid, Folder.Folded<Syntax.Property, FSharpValueOption<Semantics.NodePath>> pacc)
        {
            // Forwards the property result unchanged, and the identifier has no influence. The
            // same shape is used by PageFileUploadActionPath and PageSystemActionPath.
            return pacc.Result;
        }

        internal static readonly NodePathExtensions.PageCustomActionPath Instance = new NodePathExtensions.PageCustomActionPath();
    }

    [Serializable]
    internal sealed class PageFileUploadActionPath : OptimizedClosures.FSharpFunc<Semantics.NodePath, Syntax.Identifier, Folder.Folded<Syntax.Property, FSharpValueOption<Semantics.NodePath>>, FSharpValueOption<Semantics.NodePath>>
    {
        [DebuggerNonUserCode]
        internal PageFileUploadActionPath()
        {
        }

        public override FSharpValueOption<Semantics.NodePath> Invoke(Semantics.NodePath ctx, Syntax.Identifier aid, Folder.Folded<Syntax.Property, FSharpValueOption<Semantics.NodePath>> pacc)
        {
            // Forwards the property result unchanged, as in PageCustomActionPath.
            return pacc.Result;
        }

        internal static readonly NodePathExtensions.PageFileUploadActionPath Instance = new NodePathExtensions.PageFileUploadActionPath();
    }

    [Serializable]
    internal sealed class PageSystemActionPath : OptimizedClosures.FSharpFunc<Semantics.NodePath, Syntax.Identifier, Folder.Folded<Syntax.Property, FSharpValueOption<Semantics.NodePath>>, FSharpValueOption<Semantics.NodePath>>
    {
        [DebuggerNonUserCode]
        internal PageSystemActionPath()
        {
        }

        public override FSharpValueOption<Semantics.NodePath> Invoke(Semantics.NodePath ctx, Syntax.Identifier aid, Folder.Folded<Syntax.Property, FSharpValueOption<Semantics.NodePath>> pacc)
        {
            // Forwards the property result unchanged, as in PageCustomActionPath.
            return pacc.Result;
        }

        internal static readonly NodePathExtensions.PageSystemActionPath Instance = new NodePathExtensions.PageSystemActionPath();
    }

    /// <summary>
    /// Wraps a concrete page action. The result of the inner action is forwarded as it is, and the
    /// position array p is not consulted.
    /// </summary>
    [Serializable]
    internal sealed class ConcretePageActionPath : OptimizedClosures.FSharpFunc<Semantics.NodePath, Folder.Folded<Syntax.ConcretePageAction, FSharpValueOption<Semantics.NodePath>>, ImmutableArray<Syntax.Position>, FSharpValueOption<Semantics.NodePath>>
    {
        [DebuggerNonUserCode]
        internal ConcretePageActionPath()
        {
        }

        public override FSharpValueOption<Semantics.NodePath> Invoke(Semantics.NodePath ctx, Folder.Folded<Syntax.ConcretePageAction, FSharpValueOption<Semantics.NodePath>> cpaacc, ImmutableArray<Syntax.Position> p)
        {
            return cpaacc.Result;
        }

        internal static readonly NodePathExtensions.ConcretePageActionPath Instance = new NodePathExtensions.ConcretePageActionPath();
    }

    /// <summary>
    /// Seed for an empty page action area list. It returns its start value whatever path it is
    /// given.
    /// </summary>
    [Serializable]
    internal sealed class PageActionAreaEmptyPath : FSharpFunc<Semantics.NodePath, FSharpValueOption<Semantics.NodePath>>
    {
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        public FSharpValueOption<Semantics.NodePath> initial;
        [DebuggerNonUserCode]
        internal PageActionAreaEmptyPath(FSharpValueOption<Semantics.NodePath> initial)
        {
            this.initial = initial;
        }

        public override FSharpValueOption<Semantics.NodePath> Invoke(Semantics.NodePath ctx)
        {
            return this.initial;
        }
    }

    /// <summary>
    /// Joins two adjacent action areas with the leftmost-present rule, matching the control-area
    /// and page-action sequence callbacks.
    /// </summary>
    [Serializable]
    internal sealed class PageActionAreaSequencePath : OptimizedClosures.FSharpFunc<Semantics.NodePath, Folder.Folded<Syntax.PageActionArea, FSharpValueOption<Semantics.NodePath>>, Folder.Folded<Syntax.PageActionArea, FSharpValueOption<Semantics.NodePath>>, FSharpValueOption<Semantics.NodePath>>
    {
        [DebuggerNonUserCode]
        internal PageActionAreaSequencePath()
        {
        }

        /// <summary>
        /// For example, None and Some b gives Some b, and Some a and None gives Some a.
        /// </summary>
        public override FSharpValueOption<Semantics.NodePath> Invoke(Semantics.NodePath ctx, Folder.Folded<Syntax.PageActionArea, FSharpValueOption<Semantics.NodePath>> paa1cc, Folder.Folded<Syntax.PageActionArea, FSharpValueOption<Semantics.NodePath>> paa2cc)
        {
            FSharpValueOption<Semantics.NodePath> first = paa1cc.Result;
            FSharpValueOption<Semantics.NodePath> second = paa2cc.Result;
            if (!first.IsNone)
            {
                return first;
            }

            return second;
        }

        internal static readonly NodePathExtensions.PageActionAreaSequencePath Instance = new NodePathExtensions.PageActionAreaSequencePath();
    }

    [Serializable]
    internal sealed class PageActionAreaPath : OptimizedClosures.FSharpFunc<Semantics.NodePath, Syntax.Identifier, Folder.Folded<Syntax.PageAction, FSharpValueOption<Semantics.NodePath>>, Folder.Folded<Syntax.Property, FSharpValueOption<Semantics.NodePath>>, FSharpValueOption<Semantics.NodePath>>
    {
        [DebuggerNonUserCode]
        internal PageActionAreaPath()
        {
        }

        /// <summary>
        /// Merges nested action results with property results. The action location takes
        /// precedence, which is the reverse of the order used in PageActionGroupPath.
        /// </summary>
        public override FSharpValueOption<Semantics.NodePath> Invoke(Semantics.NodePath ctx, Syntax.Identifier aaid, Folder.Folded<Syntax.PageAction, FSharpValueOption<Semantics.NodePath>> paacc, Folder.Folded<Syntax.Property, FSharpValueOption<Semantics.NodePath>> pacc)
        {
            FSharpValueOption<Semantics.NodePath> first = paacc.Result;
            FSharpValueOption<Semantics.NodePath> second = pacc.Result;
            if (!first.IsNone)
            {
                return first;
            }

            return second;
        }

        internal static readonly NodePathExtensions.PageActionAreaPath Instance = new NodePathExtensions.PageActionAreaPath();
    }

    /// <summary>
    /// Combines the results for one page view. The view's properties come first, then its optional
    /// layout.
    /// </summary>
    [Serializable]
    internal sealed class PageViewPath : OptimizedClosures.FSharpFunc<Semantics.NodePath, Syntax.Identifier, Folder.Folded<Syntax.Property, FSharpValueOption<Semantics.NodePath>>, FSharpOption<Folder.Folded<Syntax.PageExtensionLayout, FSharpValueOption<Semantics.NodePath>>>, ImmutableArray<Syntax.Position>, FSharpValueOption<Semantics.NodePath>>
    {
        [DebuggerNonUserCode]
        internal PageViewPath()
        {
        }

        /// <summary>
        /// The view identifier and its positions do not affect the result. Only the property result
        /// and the optional layout accumulator are used.
        /// </summary>
        public override FSharpValueOption<Semantics.NodePath> Invoke(Semantics.NodePath ctx, Syntax.Identifier vid, Folder.Folded<Syntax.Property, FSharpValueOption<Semantics.NodePath>> pacc, FSharpOption<Folder.Folded<Syntax.PageExtensionLayout, FSharpValueOption<Semantics.NodePath>>> laccOpt, ImmutableArray<Syntax.Position> p)
        {
            FSharpValueOption<Semantics.NodePath> propertyResult = pacc.Result;
            // In FSharp.Core, None of FSharpOption is represented as null, so this test is the
            // Some check for the layout.
            if (laccOpt != null)
            {
                FSharpOption<Folder.Folded<Syntax.PageExtensionLayout, FSharpValueOption<Semantics.NodePath>>> layoutOpt = laccOpt;
                // The layout result is read before the property check. As a result, a view that
                // has a layout always fetches it.
                FSharpValueOption<Semantics.NodePath> layoutResult = layoutOpt.Value.Result;
                if (!propertyResult.IsNone)
                {
                    return propertyResult;
                }

                return layoutResult;
            }

            // A view without a layout falls back to the property result even when that is None, so
            // None passes upward.
            return propertyResult;
        }

        internal static readonly NodePathExtensions.PageViewPath Instance = new NodePathExtensions.PageViewPath();
    }

    [Serializable]
    internal sealed partial class PageViewsPath : OptimizedClosures.FSharpFunc<Semantics.NodePath, Folder.Folded<Tuple<Syntax.Identifier, Syntax.Property, FSharpOption<Syntax.PageExtensionLayout>, ImmutableArray<Syntax.Position>>, FSharpValueOption<Semantics.NodePath>>, Folder.Folded<FSharpList<Tuple<Syntax.Identifier, Syntax.Property, FSharpOption<Syntax.PageExtensionLayout>, ImmutableArray<Syntax.Position>>>, FSharpValueOption<Semantics.NodePath>>, FSharpValueOption<Semantics.NodePath>>
    {
        /// <summary>
        /// Takes no state. The path, the fold over one view tuple and the fold over the whole view
        /// list arrive as arguments of the three-argument call.
        /// </summary>
        [DebuggerNonUserCode]
        internal PageViewsPath()
        {
        }
    }
}
