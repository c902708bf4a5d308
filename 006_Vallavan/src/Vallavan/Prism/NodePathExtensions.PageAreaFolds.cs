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
        [DebuggerNonUserCode]
        internal PageGroupRestPath(NodePathExtensions.PageGroupPath owner, Semantics.NodePath ctx, Syntax.PageGroupKind kind, Syntax.Identifier id, Folder.Folded<Syntax.Property, FSharpValueOption<Semantics.NodePath>> pacc, Folder.Folded<Syntax.PageControl, FSharpValueOption<Semantics.NodePath>> pcacc)
        {
            this.owner = owner;
            this.ctx = ctx;
            this.kind = kind;
            this.id = id;
            this.pacc = pacc;
            this.pcacc = pcacc;
        }

        /// <summary>
        /// Combines the three partial results for a page group. The current path and the group's
        /// kind and id are captured by the constructor but do not affect the choice.
        /// </summary>
        public override FSharpValueOption<Semantics.NodePath> Invoke(Folder.Folded<Syntax.PageAction, FSharpValueOption<Semantics.NodePath>> paacc)
        {
            FSharpValueOption<Semantics.NodePath> found;
            Folder.Folded<Syntax.Property, FSharpValueOption<Semantics.NodePath>> pacc = this.pacc;
            Folder.Folded<Syntax.PageControl, FSharpValueOption<Semantics.NodePath>> pcacc = this.pcacc;
            FSharpValueOption<Semantics.NodePath> propertyResult = pacc.Result;
            FSharpValueOption<Semantics.NodePath> controlResult = pcacc.Result;
            // Priority is property, then control, then action. If the property result and the
            // control result both hold a location, the control result is discarded.
            found = ((!propertyResult.IsNone) ? propertyResult : controlResult);
            // The action result is read up front but is only returned when neither property nor
            // control produced a location. Reordering these checks changes which location is
            // reported when several subtrees match.
            FSharpValueOption<Semantics.NodePath> actionResult = paacc.Result;
            if (!found.IsNone)
            {
                return found;
            }

            // None here means that nothing was found in any of the three subtrees.
            return actionResult;
        }
    }

    [Serializable]
    internal sealed class brj : FSharpFunc<Semantics.NodePath, FSharpValueOption<Semantics.NodePath>>
    {
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        public FSharpValueOption<Semantics.NodePath> initial;
        [DebuggerNonUserCode]
        internal brj(FSharpValueOption<Semantics.NodePath> initial)
        {
            this.initial = initial;
        }

        /// <summary>
        /// The start value of the fold is returned unchanged for every node path. The result
        /// therefore never depends on ctx.
        /// </summary>
        public override FSharpValueOption<Semantics.NodePath> Invoke(Semantics.NodePath ctx)
        {
            return this.initial;
        }
    }

    [Serializable]
    internal sealed class brk : OptimizedClosures.FSharpFunc<Semantics.NodePath, Folder.Folded<Syntax.PageControlArea, FSharpValueOption<Semantics.NodePath>>, Folder.Folded<Syntax.PageControlArea, FSharpValueOption<Semantics.NodePath>>, FSharpValueOption<Semantics.NodePath>>
    {
        [DebuggerNonUserCode]
        internal brk()
        {
        }

        /// <summary>
        /// Merges two folded control-area results. The left one wins whenever it has a location, so
        /// the earlier area in source order is reported first. If both are None the result is None.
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
        /// This closure holds no state, so one shared instance serves every call.
        /// </summary>
        internal static readonly NodePathExtensions.brk itf = new NodePathExtensions.brk();
    }

    [Serializable]
    internal sealed class brl : OptimizedClosures.FSharpFunc<Semantics.NodePath, Syntax.Identifier, Folder.Folded<Syntax.PageControl, FSharpValueOption<Semantics.NodePath>>, Folder.Folded<Syntax.Property, FSharpValueOption<Semantics.NodePath>>, FSharpValueOption<Semantics.NodePath>>
    {
        [DebuggerNonUserCode]
        internal brl()
        {
        }

        /// <summary>
        /// Merges the results of a control and of its properties. A location inside the control
        /// takes priority over one in the properties. The identifier and the path do not affect the
        /// outcome.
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

        /// <summary>
        /// A stateless singleton, shared across all uses.
        /// </summary>
        internal static readonly NodePathExtensions.brl itg = new NodePathExtensions.brl();
    }

    [Serializable]
    internal sealed class brm : FSharpFunc<Semantics.NodePath, FSharpValueOption<Semantics.NodePath>>
    {
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        public FSharpValueOption<Semantics.NodePath> initial;
        [DebuggerNonUserCode]
        internal brm(FSharpValueOption<Semantics.NodePath> initial)
        {
            this.initial = initial;
        }

        /// <summary>
        /// Same pass-through as brj: the stored start value is returned no matter which path is
        /// given.
        /// </summary>
        public override FSharpValueOption<Semantics.NodePath> Invoke(Semantics.NodePath ctx)
        {
            return this.initial;
        }
    }

    [Serializable]
    internal sealed class brn : OptimizedClosures.FSharpFunc<Semantics.NodePath, Folder.Folded<Syntax.PageAction, FSharpValueOption<Semantics.NodePath>>, Folder.Folded<Syntax.PageAction, FSharpValueOption<Semantics.NodePath>>, FSharpValueOption<Semantics.NodePath>>
    {
        [DebuggerNonUserCode]
        internal brn()
        {
        }

        /// <summary>
        /// Merges two folded action results. The first non-None value wins, so swapping the
        /// arguments would change which of two matches is reported.
        /// </summary>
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

        /// <summary>
        /// A stateless singleton, shared across all uses.
        /// </summary>
        internal static readonly NodePathExtensions.brn ith = new NodePathExtensions.brn();
    }

    [Serializable]
    internal sealed class bro : OptimizedClosures.FSharpFunc<Semantics.NodePath, Syntax.Identifier, Folder.Folded<Syntax.Property, FSharpValueOption<Semantics.NodePath>>, FSharpValueOption<Semantics.NodePath>>
    {
        [DebuggerNonUserCode]
        internal bro()
        {
        }

        /// <summary>
        /// Only the properties can carry a location for this node. The identifier and path are
        /// ignored.
        /// </summary>
        public override FSharpValueOption<Semantics.NodePath> Invoke(Semantics.NodePath ctx, Syntax.Identifier aid, Folder.Folded<Syntax.Property, FSharpValueOption<Semantics.NodePath>> pacc)
        {
            return pacc.Result;
        }

        /// <summary>
        /// A stateless singleton, shared across all uses.
        /// </summary>
        internal static readonly NodePathExtensions.bro iti = new NodePathExtensions.bro();
    }

    [Serializable]
    internal sealed class brp : OptimizedClosures.FSharpFunc<Semantics.NodePath, Syntax.Identifier, FSharpValueOption<Semantics.NodePath>>
    {
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        public FSharpValueOption<Semantics.NodePath> initial;
        [DebuggerNonUserCode]
        internal brp(FSharpValueOption<Semantics.NodePath> initial)
        {
            this.initial = initial;
        }

        /// <summary>
        /// The start value is returned regardless of the path or the identifier, so a node of this
        /// shape contributes no location of its own.
        /// </summary>
        public override FSharpValueOption<Semantics.NodePath> Invoke(Semantics.NodePath ctx, Syntax.Identifier aid)
        {
            return this.initial;
        }
    }

    [Serializable]
    internal sealed class brq : OptimizedClosures.FSharpFunc<Semantics.NodePath, Syntax.Identifier, Folder.Folded<Syntax.Property, FSharpValueOption<Semantics.NodePath>>, Folder.Folded<Syntax.PageAction, FSharpValueOption<Semantics.NodePath>>, FSharpValueOption<Semantics.NodePath>>
    {
        [DebuggerNonUserCode]
        internal brq()
        {
        }

        /// <summary>
        /// Merges property and action results. Properties take precedence, and an action location
        /// is only returned when the properties yielded None.
        /// </summary>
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

        /// <summary>
        /// A stateless singleton, shared across all uses.
        /// </summary>
        internal static readonly NodePathExtensions.brq itj = new NodePathExtensions.brq();
    }

    [Serializable]
    internal sealed class brr : OptimizedClosures.FSharpFunc<Semantics.NodePath, Syntax.Identifier, Folder.Folded<Syntax.Identifier, FSharpValueOption<Semantics.NodePath>>, Folder.Folded<Syntax.Property, FSharpValueOption<Semantics.NodePath>>, FSharpValueOption<Semantics.NodePath>>
    {
        [DebuggerNonUserCode]
        internal brr()
        {
        }

        /// <summary>
        /// Merges the results of the referenced identifier and of the properties. The identifier
        /// result wins when both hold a location.
        /// </summary>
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

        /// <summary>
        /// A stateless singleton, shared across all uses.
        /// </summary>
        internal static readonly NodePathExtensions.brr itk = new NodePathExtensions.brr();
    }

    [Serializable]
    internal sealed class brs : OptimizedClosures.FSharpFunc<Semantics.NodePath, Syntax.Identifier, Folder.Folded<Syntax.Property, FSharpValueOption<Semantics.NodePath>>, FSharpValueOption<Semantics.NodePath>>
    {
        [DebuggerNonUserCode]
        internal brs()
        {
        }

        public override FSharpValueOption<Semantics.NodePath> Invoke(Semantics.NodePath ctx, Syntax.Identifier aid, Folder.Folded<Syntax.Property, FSharpValueOption<Semantics.NodePath>> pacc)
        {
            // Forwards the property result unchanged, and the identifier has no influence. The
            // same shape is used by brt and bru.
            return pacc.Result;
        }

        internal static readonly NodePathExtensions.brs itl = new NodePathExtensions.brs();
    }

    [Serializable]
    internal sealed class brt : OptimizedClosures.FSharpFunc<Semantics.NodePath, Syntax.Identifier, Folder.Folded<Syntax.Property, FSharpValueOption<Semantics.NodePath>>, FSharpValueOption<Semantics.NodePath>>
    {
        [DebuggerNonUserCode]
        internal brt()
        {
        }

        public override FSharpValueOption<Semantics.NodePath> Invoke(Semantics.NodePath ctx, Syntax.Identifier aid, Folder.Folded<Syntax.Property, FSharpValueOption<Semantics.NodePath>> pacc)
        {
            // Forwards the property result unchanged, as in brs.
            return pacc.Result;
        }

        internal static readonly NodePathExtensions.brt itm = new NodePathExtensions.brt();
    }

    [Serializable]
    internal sealed class bru : OptimizedClosures.FSharpFunc<Semantics.NodePath, Syntax.Identifier, Folder.Folded<Syntax.Property, FSharpValueOption<Semantics.NodePath>>, FSharpValueOption<Semantics.NodePath>>
    {
        [DebuggerNonUserCode]
        internal bru()
        {
        }

        public override FSharpValueOption<Semantics.NodePath> Invoke(Semantics.NodePath ctx, Syntax.Identifier aid, Folder.Folded<Syntax.Property, FSharpValueOption<Semantics.NodePath>> pacc)
        {
            // Forwards the property result unchanged, as in brs.
            return pacc.Result;
        }

        internal static readonly NodePathExtensions.bru itn = new NodePathExtensions.bru();
    }

    [Serializable]
    internal sealed class brv : OptimizedClosures.FSharpFunc<Semantics.NodePath, Folder.Folded<Syntax.ConcretePageAction, FSharpValueOption<Semantics.NodePath>>, ImmutableArray<Syntax.Position>, FSharpValueOption<Semantics.NodePath>>
    {
        [DebuggerNonUserCode]
        internal brv()
        {
        }

        public override FSharpValueOption<Semantics.NodePath> Invoke(Semantics.NodePath ctx, Folder.Folded<Syntax.ConcretePageAction, FSharpValueOption<Semantics.NodePath>> cpaacc, ImmutableArray<Syntax.Position> p)
        {
            // Only the folded concrete action matters. The positions and the path are not
            // consulted.
            return cpaacc.Result;
        }

        internal static readonly NodePathExtensions.brv ito = new NodePathExtensions.brv();
    }

    [Serializable]
    internal sealed class brw : FSharpFunc<Semantics.NodePath, FSharpValueOption<Semantics.NodePath>>
    {
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        public FSharpValueOption<Semantics.NodePath> initial;
        [DebuggerNonUserCode]
        internal brw(FSharpValueOption<Semantics.NodePath> initial)
        {
            this.initial = initial;
        }

        /// <summary>
        /// Pass-through of the start value: the node path is ignored.
        /// </summary>
        public override FSharpValueOption<Semantics.NodePath> Invoke(Semantics.NodePath ctx)
        {
            return this.initial;
        }
    }

    [Serializable]
    internal sealed class brx : OptimizedClosures.FSharpFunc<Semantics.NodePath, Folder.Folded<Syntax.PageActionArea, FSharpValueOption<Semantics.NodePath>>, Folder.Folded<Syntax.PageActionArea, FSharpValueOption<Semantics.NodePath>>, FSharpValueOption<Semantics.NodePath>>
    {
        [DebuggerNonUserCode]
        internal brx()
        {
        }

        /// <summary>
        /// Merges two action-area results. The left one wins when present, and None results only
        /// when both sides are None.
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

        /// <summary>
        /// A stateless singleton, shared across all uses.
        /// </summary>
        internal static readonly NodePathExtensions.brx itp = new NodePathExtensions.brx();
    }

    [Serializable]
    internal sealed class bry : OptimizedClosures.FSharpFunc<Semantics.NodePath, Syntax.Identifier, Folder.Folded<Syntax.PageAction, FSharpValueOption<Semantics.NodePath>>, Folder.Folded<Syntax.Property, FSharpValueOption<Semantics.NodePath>>, FSharpValueOption<Semantics.NodePath>>
    {
        [DebuggerNonUserCode]
        internal bry()
        {
        }

        /// <summary>
        /// Merges nested action results with property results. The action location takes
        /// precedence, which is the reverse of the order used in brq.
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

        /// <summary>
        /// A stateless singleton, shared across all uses.
        /// </summary>
        internal static readonly NodePathExtensions.bry itq = new NodePathExtensions.bry();
    }

    [Serializable]
    internal sealed class brz : OptimizedClosures.FSharpFunc<Semantics.NodePath, Syntax.Identifier, Folder.Folded<Syntax.Property, FSharpValueOption<Semantics.NodePath>>, FSharpOption<Folder.Folded<Syntax.PageExtensionLayout, FSharpValueOption<Semantics.NodePath>>>, ImmutableArray<Syntax.Position>, FSharpValueOption<Semantics.NodePath>>
    {
        [DebuggerNonUserCode]
        internal brz()
        {
        }

        public override FSharpValueOption<Semantics.NodePath> Invoke(Semantics.NodePath ctx, Syntax.Identifier vid, Folder.Folded<Syntax.Property, FSharpValueOption<Semantics.NodePath>> pacc, FSharpOption<Folder.Folded<Syntax.PageExtensionLayout, FSharpValueOption<Semantics.NodePath>>> laccOpt, ImmutableArray<Syntax.Position> p)
        {
            // The property result takes precedence over the layout result. When both hold a
            // location, the one found under the property is kept.
            FSharpValueOption<Semantics.NodePath> propertyResult = pacc.Result;
            // An absent F# option is represented as null, so a null check is how a missing layout
            // is detected. Without a layout, only the property result can be returned, whether or
            // not it holds a location.
            if (laccOpt != null)
            {
                FSharpOption<Folder.Folded<Syntax.PageExtensionLayout, FSharpValueOption<Semantics.NodePath>>> layoutOpt = laccOpt;
                // Read only when a layout is present; calling Value on an absent option would
                // throw.
                FSharpValueOption<Semantics.NodePath> layoutResult = layoutOpt.Value.Result;
                if (!propertyResult.IsNone)
                {
                    return propertyResult;
                }

                // Reached only when the property walk found nothing, so this may itself be None.
                return layoutResult;
            }

            return propertyResult;
        }

        /// <summary>
        /// A stateless singleton, shared across all uses.
        /// </summary>
        internal static readonly NodePathExtensions.brz itr = new NodePathExtensions.brz();
    }

    [Serializable]
    internal sealed partial class bsa : OptimizedClosures.FSharpFunc<Semantics.NodePath, Folder.Folded<Tuple<Syntax.Identifier, Syntax.Property, FSharpOption<Syntax.PageExtensionLayout>, ImmutableArray<Syntax.Position>>, FSharpValueOption<Semantics.NodePath>>, Folder.Folded<FSharpList<Tuple<Syntax.Identifier, Syntax.Property, FSharpOption<Syntax.PageExtensionLayout>, ImmutableArray<Syntax.Position>>>, FSharpValueOption<Semantics.NodePath>>, FSharpValueOption<Semantics.NodePath>>
    {
        [DebuggerNonUserCode]
        internal bsa()
        {
        }
    }
}
