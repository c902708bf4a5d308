namespace Vallavan.Prism;

using System;
using System.Collections.Immutable;
using Microsoft.FSharp.Core;
using Microsoft.FSharp.Collections;

public static partial class NodePathExtensions
{
    internal sealed partial class PageExtensionSectionsRestPath : OptimizedClosures.FSharpFunc<Syntax.Identifier, ImmutableArray<Syntax.Position>, FSharpValueOption<Semantics.NodePath>>
    {
        /// <summary>
        /// Precedence is property, then layout, then actions, then the change result. The first one
        /// holding a path wins. A missing layout or actions accumulator (null) is skipped, not
        /// treated as an empty result.
        /// </summary>
        public override FSharpValueOption<Semantics.NodePath> Invoke(Syntax.Identifier keywordId, ImmutableArray<Syntax.Position> p)
        {
            FSharpValueOption<Semantics.NodePath> propertyPath = pacc.Result;
            FSharpValueOption<Semantics.NodePath> layoutPath;
            if (pelacc == null)
            {
                layoutPath = propertyPath;
            }
            else
            {
                FSharpValueOption<Semantics.NodePath> layoutResult = pelacc.Value.Result;
                // The layout result only counts when the property result holds no path.
                layoutPath = propertyPath.IsSome ? propertyPath : layoutResult;
            }

            FSharpValueOption<Semantics.NodePath> actionsPath;
            if (peaacc == null)
            {
                actionsPath = layoutPath;
            }
            else
            {
                FSharpValueOption<Semantics.NodePath> actionsResult = peaacc.Value.Result;
                actionsPath = layoutPath.IsSome ? layoutPath : actionsResult;
            }

            FSharpValueOption<Semantics.NodePath> changePath = cacc.Result;
            // When nothing earlier holds a path, the change result is returned as it is, so an
            // empty option passes through unchanged.
            return actionsPath.IsSome ? actionsPath : changePath;
        }
    }

    /// <summary>
    /// This passes the nested change's result straight through. The context and positions play no
    /// part.
    /// </summary>
    [Serializable]
    internal sealed class ConcreteControlChangeFold : OptimizedClosures.FSharpFunc<Semantics.NodePath, Folder.Folded<Syntax.ConcreteControlChange, FSharpValueOption<Semantics.NodePath>>, ImmutableArray<Syntax.Position>, FSharpValueOption<Semantics.NodePath>>
    {
        internal ConcreteControlChangeFold()
        {
        }

        public override FSharpValueOption<Semantics.NodePath> Invoke(Semantics.NodePath ctx, Folder.Folded<Syntax.ConcreteControlChange, FSharpValueOption<Semantics.NodePath>> cccacc, ImmutableArray<Syntax.Position> p)
        {
            return cccacc.Result;
        }

        /// <summary>
        /// One shared instance serves every call because the fold holds no state.
        /// </summary>
        internal static readonly ConcreteControlChangeFold Instance = new ConcreteControlChangeFold();
    }

    /// <summary>
    /// The identifier's path is preferred over the page control's. The positioning is not
    /// consulted.
    /// </summary>
    [Serializable]
    internal sealed class PageControlFold : OptimizedClosures.FSharpFunc<Semantics.NodePath, Syntax.Positioning, Folder.Folded<Syntax.Identifier, FSharpValueOption<Semantics.NodePath>>, Folder.Folded<Syntax.PageControl, FSharpValueOption<Semantics.NodePath>>, FSharpValueOption<Semantics.NodePath>>
    {
        internal PageControlFold()
        {
        }

        public override FSharpValueOption<Semantics.NodePath> Invoke(Semantics.NodePath ctx, Syntax.Positioning p, Folder.Folded<Syntax.Identifier, FSharpValueOption<Semantics.NodePath>> aidacc, Folder.Folded<Syntax.PageControl, FSharpValueOption<Semantics.NodePath>> pcacc)
        {
            FSharpValueOption<Semantics.NodePath> a = aidacc.Result;
            FSharpValueOption<Semantics.NodePath> b = pcacc.Result;
            return a.IsSome ? a : b;
        }

        internal static readonly PageControlFold Instance = new PageControlFold();
    }

    /// <summary>
    /// The identifier's path wins over the property's, and the context is not consulted.
    /// </summary>
    [Serializable]
    internal sealed class ControlPropertyFold : OptimizedClosures.FSharpFunc<Semantics.NodePath, Folder.Folded<Syntax.Identifier, FSharpValueOption<Semantics.NodePath>>, Folder.Folded<Syntax.Property, FSharpValueOption<Semantics.NodePath>>, FSharpValueOption<Semantics.NodePath>>
    {
        internal ControlPropertyFold()
        {
        }

        public override FSharpValueOption<Semantics.NodePath> Invoke(Semantics.NodePath ctx, Folder.Folded<Syntax.Identifier, FSharpValueOption<Semantics.NodePath>> aidacc, Folder.Folded<Syntax.Property, FSharpValueOption<Semantics.NodePath>> pacc)
        {
            FSharpValueOption<Semantics.NodePath> a = aidacc.Result;
            FSharpValueOption<Semantics.NodePath> b = pacc.Result;
            return a.IsSome ? a : b;
        }

        internal static readonly ControlPropertyFold Instance = new ControlPropertyFold();
    }

    /// <summary>
    /// The leading identifier wins over the identifier list. With no match in either, the list's
    /// empty result comes back.
    /// </summary>
    [Serializable]
    internal sealed class ControlIdentifierListFold : OptimizedClosures.FSharpFunc<Semantics.NodePath, Syntax.Positioning, Folder.Folded<Syntax.Identifier, FSharpValueOption<Semantics.NodePath>>, Folder.Folded<FSharpList<Syntax.Identifier>, FSharpValueOption<Semantics.NodePath>>, FSharpValueOption<Semantics.NodePath>>
    {
        internal ControlIdentifierListFold()
        {
        }

        public override FSharpValueOption<Semantics.NodePath> Invoke(Semantics.NodePath ctx, Syntax.Positioning psng, Folder.Folded<Syntax.Identifier, FSharpValueOption<Semantics.NodePath>> aidacc, Folder.Folded<FSharpList<Syntax.Identifier>, FSharpValueOption<Semantics.NodePath>> cidsacc)
        {
            FSharpValueOption<Semantics.NodePath> a = aidacc.Result;
            FSharpValueOption<Semantics.NodePath> b = cidsacc.Result;
            return a.IsSome ? a : b;
        }

        internal static readonly ControlIdentifierListFold Instance = new ControlIdentifierListFold();
    }

    /// <summary>
    /// Every context gets the same value, fixed at construction. The field is public and writable,
    /// so changing it changes all later results.
    /// </summary>
    [Serializable]
    internal sealed class ControlInitialFold : FSharpFunc<Semantics.NodePath, FSharpValueOption<Semantics.NodePath>>
    {
        public FSharpValueOption<Semantics.NodePath> initial;

        internal ControlInitialFold(FSharpValueOption<Semantics.NodePath> initial)
        {
            this.initial = initial;
        }

        public override FSharpValueOption<Semantics.NodePath> Invoke(Semantics.NodePath ctx)
        {
            return initial;
        }
    }

    /// <summary>
    /// The first change of the pair takes precedence. The second only counts when the first holds
    /// no path.
    /// </summary>
    [Serializable]
    internal sealed class ControlChangePairFold : OptimizedClosures.FSharpFunc<Semantics.NodePath, Folder.Folded<Syntax.ControlChange, FSharpValueOption<Semantics.NodePath>>, Folder.Folded<Syntax.ControlChange, FSharpValueOption<Semantics.NodePath>>, FSharpValueOption<Semantics.NodePath>>
    {
        internal ControlChangePairFold()
        {
        }

        public override FSharpValueOption<Semantics.NodePath> Invoke(Semantics.NodePath ctx, Folder.Folded<Syntax.ControlChange, FSharpValueOption<Semantics.NodePath>> cc1acc, Folder.Folded<Syntax.ControlChange, FSharpValueOption<Semantics.NodePath>> cc2acc)
        {
            FSharpValueOption<Semantics.NodePath> a = cc1acc.Result;
            FSharpValueOption<Semantics.NodePath> b = cc2acc.Result;
            return a.IsSome ? a : b;
        }

        internal static readonly ControlChangePairFold Instance = new ControlChangePairFold();
    }

    /// <summary>
    /// This is a plain pass-through of the change's folded result.
    /// </summary>
    [Serializable]
    internal sealed class ControlChangeFold : OptimizedClosures.FSharpFunc<Semantics.NodePath, Folder.Folded<Syntax.ControlChange, FSharpValueOption<Semantics.NodePath>>, FSharpValueOption<Semantics.NodePath>>
    {
        internal ControlChangeFold()
        {
        }

        public override FSharpValueOption<Semantics.NodePath> Invoke(Semantics.NodePath ctx, Folder.Folded<Syntax.ControlChange, FSharpValueOption<Semantics.NodePath>> ccacc)
        {
            return ccacc.Result;
        }

        internal static readonly ControlChangeFold Instance = new ControlChangeFold();
    }

    /// <summary>
    /// This passes the nested action change's result through and ignores the context and positions.
    /// </summary>
    [Serializable]
    internal sealed class ConcreteActionChangeFold : OptimizedClosures.FSharpFunc<Semantics.NodePath, Folder.Folded<Syntax.ConcreteActionChange, FSharpValueOption<Semantics.NodePath>>, ImmutableArray<Syntax.Position>, FSharpValueOption<Semantics.NodePath>>
    {
        internal ConcreteActionChangeFold()
        {
        }

        public override FSharpValueOption<Semantics.NodePath> Invoke(Semantics.NodePath ctx, Folder.Folded<Syntax.ConcreteActionChange, FSharpValueOption<Semantics.NodePath>> cacacc, ImmutableArray<Syntax.Position> p)
        {
            return cacacc.Result;
        }

        internal static readonly ConcreteActionChangeFold Instance = new ConcreteActionChangeFold();
    }

    /// <summary>
    /// The action identifier wins over the page action's folded result. The positioning is ignored.
    /// </summary>
    [Serializable]
    internal sealed class PageActionFold : OptimizedClosures.FSharpFunc<Semantics.NodePath, Syntax.Positioning, Folder.Folded<Syntax.Identifier, FSharpValueOption<Semantics.NodePath>>, Folder.Folded<Syntax.PageAction, FSharpValueOption<Semantics.NodePath>>, FSharpValueOption<Semantics.NodePath>>
    {
        internal PageActionFold()
        {
        }

        public override FSharpValueOption<Semantics.NodePath> Invoke(Semantics.NodePath ctx, Syntax.Positioning p, Folder.Folded<Syntax.Identifier, FSharpValueOption<Semantics.NodePath>> aidacc, Folder.Folded<Syntax.PageAction, FSharpValueOption<Semantics.NodePath>> paacc)
        {
            FSharpValueOption<Semantics.NodePath> a = aidacc.Result;
            FSharpValueOption<Semantics.NodePath> b = paacc.Result;
            return a.IsSome ? a : b;
        }

        internal static readonly PageActionFold Instance = new PageActionFold();
    }

    /// <summary>
    /// Same rule as for control properties: the identifier first, then the property.
    /// </summary>
    [Serializable]
    internal sealed class ActionPropertyFold : OptimizedClosures.FSharpFunc<Semantics.NodePath, Folder.Folded<Syntax.Identifier, FSharpValueOption<Semantics.NodePath>>, Folder.Folded<Syntax.Property, FSharpValueOption<Semantics.NodePath>>, FSharpValueOption<Semantics.NodePath>>
    {
        internal ActionPropertyFold()
        {
        }

        public override FSharpValueOption<Semantics.NodePath> Invoke(Semantics.NodePath ctx, Folder.Folded<Syntax.Identifier, FSharpValueOption<Semantics.NodePath>> aidacc, Folder.Folded<Syntax.Property, FSharpValueOption<Semantics.NodePath>> pacc)
        {
            FSharpValueOption<Semantics.NodePath> a = aidacc.Result;
            FSharpValueOption<Semantics.NodePath> b = pacc.Result;
            return a.IsSome ? a : b;
        }

        internal static readonly ActionPropertyFold Instance = new ActionPropertyFold();
    }

    /// <summary>
    /// The leading identifier wins over the identifier list.
    /// </summary>
    [Serializable]
    internal sealed class ActionIdentifierListFold : OptimizedClosures.FSharpFunc<Semantics.NodePath, Syntax.Positioning, Folder.Folded<Syntax.Identifier, FSharpValueOption<Semantics.NodePath>>, Folder.Folded<FSharpList<Syntax.Identifier>, FSharpValueOption<Semantics.NodePath>>, FSharpValueOption<Semantics.NodePath>>
    {
        internal ActionIdentifierListFold()
        {
        }

        public override FSharpValueOption<Semantics.NodePath> Invoke(Semantics.NodePath ctx, Syntax.Positioning psng, Folder.Folded<Syntax.Identifier, FSharpValueOption<Semantics.NodePath>> aidacc, Folder.Folded<FSharpList<Syntax.Identifier>, FSharpValueOption<Semantics.NodePath>> idsacc)
        {
            FSharpValueOption<Semantics.NodePath> a = aidacc.Result;
            FSharpValueOption<Semantics.NodePath> b = idsacc.Result;
            return a.IsSome ? a : b;
        }

        internal static readonly ActionIdentifierListFold Instance = new ActionIdentifierListFold();
    }

    /// <summary>
    /// This behaves like ControlInitialFold: a fixed, public, writable result returned for any
    /// context.
    /// </summary>
    [Serializable]
    internal sealed class ActionInitialFold : FSharpFunc<Semantics.NodePath, FSharpValueOption<Semantics.NodePath>>
    {
        public FSharpValueOption<Semantics.NodePath> initial;

        internal ActionInitialFold(FSharpValueOption<Semantics.NodePath> initial)
        {
            this.initial = initial;
        }

        public override FSharpValueOption<Semantics.NodePath> Invoke(Semantics.NodePath ctx)
        {
            return initial;
        }
    }

    /// <summary>
    /// The first action change of the pair wins over the second.
    /// </summary>
    [Serializable]
    internal sealed class ActionChangePairFold : OptimizedClosures.FSharpFunc<Semantics.NodePath, Folder.Folded<Syntax.ActionChange, FSharpValueOption<Semantics.NodePath>>, Folder.Folded<Syntax.ActionChange, FSharpValueOption<Semantics.NodePath>>, FSharpValueOption<Semantics.NodePath>>
    {
        internal ActionChangePairFold()
        {
        }

        public override FSharpValueOption<Semantics.NodePath> Invoke(Semantics.NodePath ctx, Folder.Folded<Syntax.ActionChange, FSharpValueOption<Semantics.NodePath>> ac1acc, Folder.Folded<Syntax.ActionChange, FSharpValueOption<Semantics.NodePath>> ac2acc)
        {
            FSharpValueOption<Semantics.NodePath> a = ac1acc.Result;
            FSharpValueOption<Semantics.NodePath> b = ac2acc.Result;
            return a.IsSome ? a : b;
        }

        internal static readonly ActionChangePairFold Instance = new ActionChangePairFold();
    }

    [Serializable]
    internal sealed class ActionChangeFold : OptimizedClosures.FSharpFunc<Semantics.NodePath, Folder.Folded<Syntax.ActionChange, FSharpValueOption<Semantics.NodePath>>, FSharpValueOption<Semantics.NodePath>>
    {
        internal ActionChangeFold()
        {
        }

        public override FSharpValueOption<Semantics.NodePath> Invoke(Semantics.NodePath ctx, Folder.Folded<Syntax.ActionChange, FSharpValueOption<Semantics.NodePath>> acacc)
        {
            return acacc.Result;
        }

        internal static readonly ActionChangeFold Instance = new ActionChangeFold();
    }

    /// <summary>
    /// This passes the concrete view change's result through unchanged.
    /// </summary>
    [Serializable]
    internal sealed class ConcreteViewChangeFold : OptimizedClosures.FSharpFunc<Semantics.NodePath, Folder.Folded<Syntax.ConcreteViewChange, FSharpValueOption<Semantics.NodePath>>, ImmutableArray<Syntax.Position>, FSharpValueOption<Semantics.NodePath>>
    {
        internal ConcreteViewChangeFold()
        {
        }

        public override FSharpValueOption<Semantics.NodePath> Invoke(Semantics.NodePath ctx, Folder.Folded<Syntax.ConcreteViewChange, FSharpValueOption<Semantics.NodePath>> cvcacc, ImmutableArray<Syntax.Position> p)
        {
            return cvcacc.Result;
        }

        internal static readonly ConcreteViewChangeFold Instance = new ConcreteViewChangeFold();
    }

    /// <summary>
    /// The optional identifier wins over the list of view entries. keywordId and the positioning do
    /// not affect the result.
    /// </summary>
    [Serializable]
    internal sealed class ViewFold : OptimizedClosures.FSharpFunc<Semantics.NodePath, Syntax.Positioning, Folder.Folded<FSharpOption<Syntax.Identifier>, FSharpValueOption<Semantics.NodePath>>, Folder.Folded<FSharpList<Tuple<Syntax.Identifier, Syntax.Property, FSharpOption<Syntax.PageExtensionLayout>, ImmutableArray<Syntax.Position>>>, FSharpValueOption<Semantics.NodePath>>, Syntax.Identifier, FSharpValueOption<Semantics.NodePath>>
    {
        internal ViewFold()
        {
        }

        public override FSharpValueOption<Semantics.NodePath> Invoke(Semantics.NodePath ctx, Syntax.Positioning p, Folder.Folded<FSharpOption<Syntax.Identifier>, FSharpValueOption<Semantics.NodePath>> idOptacc, Folder.Folded<FSharpList<Tuple<Syntax.Identifier, Syntax.Property, FSharpOption<Syntax.PageExtensionLayout>, ImmutableArray<Syntax.Position>>>, FSharpValueOption<Semantics.NodePath>> viewacc, Syntax.Identifier keywordId)
        {
            FSharpValueOption<Semantics.NodePath> a = idOptacc.Result;

            FSharpValueOption<Semantics.NodePath> b = viewacc.Result;
            return a.IsSome ? a : b;
        }

        internal static readonly ViewFold Instance = new ViewFold();
    }
}
