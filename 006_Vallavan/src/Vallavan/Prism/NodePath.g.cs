namespace Vallavan.Prism;

using System;
using System.Collections.Immutable;
using Microsoft.FSharp.Core;
using Microsoft.FSharp.Collections;

public static partial class Typex_NodePath
{
    internal sealed partial class bsk : OptimizedClosures.FSharpFunc<Syntax.Identifier, ImmutableArray<Syntax.Position>, FSharpValueOption<Semantics.SemanticAnalysis.NodePath>>
    {
        public override FSharpValueOption<Semantics.SemanticAnalysis.NodePath> Invoke(Syntax.Identifier keywordId, ImmutableArray<Syntax.Position> p)
        {
            FSharpValueOption<Semantics.SemanticAnalysis.NodePath> propertyPath = pacc.Result;
            FSharpValueOption<Semantics.SemanticAnalysis.NodePath> layoutPath;
            if (pelacc == null)
            {
                layoutPath = propertyPath;
            }
            else
            {
                FSharpValueOption<Semantics.SemanticAnalysis.NodePath> layoutResult = pelacc.Value.Result;
                layoutPath = propertyPath.IsSome ? propertyPath : layoutResult;
            }

            FSharpValueOption<Semantics.SemanticAnalysis.NodePath> actionsPath;
            if (peaacc == null)
            {
                actionsPath = layoutPath;
            }
            else
            {
                FSharpValueOption<Semantics.SemanticAnalysis.NodePath> actionsResult = peaacc.Value.Result;
                actionsPath = layoutPath.IsSome ? layoutPath : actionsResult;
            }

            FSharpValueOption<Semantics.SemanticAnalysis.NodePath> changePath = cacc.Result;
            return actionsPath.IsSome ? actionsPath : changePath;
        }
    }

    [Serializable]
    internal sealed class ConcreteControlChangeFold : OptimizedClosures.FSharpFunc<Semantics.SemanticAnalysis.NodePath, Folder.Folded<Syntax.ConcreteControlChange, FSharpValueOption<Semantics.SemanticAnalysis.NodePath>>, ImmutableArray<Syntax.Position>, FSharpValueOption<Semantics.SemanticAnalysis.NodePath>>
    {
        internal ConcreteControlChangeFold()
        {
        }

        public override FSharpValueOption<Semantics.SemanticAnalysis.NodePath> Invoke(Semantics.SemanticAnalysis.NodePath ctx, Folder.Folded<Syntax.ConcreteControlChange, FSharpValueOption<Semantics.SemanticAnalysis.NodePath>> cccacc, ImmutableArray<Syntax.Position> p)
        {
            return cccacc.Result;
        }

        internal static readonly ConcreteControlChangeFold Instance = new ConcreteControlChangeFold();
    }

    [Serializable]
    internal sealed class PageControlFold : OptimizedClosures.FSharpFunc<Semantics.SemanticAnalysis.NodePath, Syntax.Positioning, Folder.Folded<Syntax.Identifier, FSharpValueOption<Semantics.SemanticAnalysis.NodePath>>, Folder.Folded<Syntax.PageControl, FSharpValueOption<Semantics.SemanticAnalysis.NodePath>>, FSharpValueOption<Semantics.SemanticAnalysis.NodePath>>
    {
        internal PageControlFold()
        {
        }

        public override FSharpValueOption<Semantics.SemanticAnalysis.NodePath> Invoke(Semantics.SemanticAnalysis.NodePath ctx, Syntax.Positioning p, Folder.Folded<Syntax.Identifier, FSharpValueOption<Semantics.SemanticAnalysis.NodePath>> aidacc, Folder.Folded<Syntax.PageControl, FSharpValueOption<Semantics.SemanticAnalysis.NodePath>> pcacc)
        {
            FSharpValueOption<Semantics.SemanticAnalysis.NodePath> a = aidacc.Result;
            FSharpValueOption<Semantics.SemanticAnalysis.NodePath> b = pcacc.Result;
            return a.IsSome ? a : b;
        }

        internal static readonly PageControlFold Instance = new PageControlFold();
    }

    [Serializable]
    internal sealed class ControlPropertyFold : OptimizedClosures.FSharpFunc<Semantics.SemanticAnalysis.NodePath, Folder.Folded<Syntax.Identifier, FSharpValueOption<Semantics.SemanticAnalysis.NodePath>>, Folder.Folded<Syntax.Property, FSharpValueOption<Semantics.SemanticAnalysis.NodePath>>, FSharpValueOption<Semantics.SemanticAnalysis.NodePath>>
    {
        internal ControlPropertyFold()
        {
        }

        public override FSharpValueOption<Semantics.SemanticAnalysis.NodePath> Invoke(Semantics.SemanticAnalysis.NodePath ctx, Folder.Folded<Syntax.Identifier, FSharpValueOption<Semantics.SemanticAnalysis.NodePath>> aidacc, Folder.Folded<Syntax.Property, FSharpValueOption<Semantics.SemanticAnalysis.NodePath>> pacc)
        {
            FSharpValueOption<Semantics.SemanticAnalysis.NodePath> a = aidacc.Result;
            FSharpValueOption<Semantics.SemanticAnalysis.NodePath> b = pacc.Result;
            return a.IsSome ? a : b;
        }

        internal static readonly ControlPropertyFold Instance = new ControlPropertyFold();
    }

    [Serializable]
    internal sealed class ControlIdentifierListFold : OptimizedClosures.FSharpFunc<Semantics.SemanticAnalysis.NodePath, Syntax.Positioning, Folder.Folded<Syntax.Identifier, FSharpValueOption<Semantics.SemanticAnalysis.NodePath>>, Folder.Folded<FSharpList<Syntax.Identifier>, FSharpValueOption<Semantics.SemanticAnalysis.NodePath>>, FSharpValueOption<Semantics.SemanticAnalysis.NodePath>>
    {
        internal ControlIdentifierListFold()
        {
        }

        public override FSharpValueOption<Semantics.SemanticAnalysis.NodePath> Invoke(Semantics.SemanticAnalysis.NodePath ctx, Syntax.Positioning psng, Folder.Folded<Syntax.Identifier, FSharpValueOption<Semantics.SemanticAnalysis.NodePath>> aidacc, Folder.Folded<FSharpList<Syntax.Identifier>, FSharpValueOption<Semantics.SemanticAnalysis.NodePath>> cidsacc)
        {
            FSharpValueOption<Semantics.SemanticAnalysis.NodePath> a = aidacc.Result;
            FSharpValueOption<Semantics.SemanticAnalysis.NodePath> b = cidsacc.Result;
            return a.IsSome ? a : b;
        }

        internal static readonly ControlIdentifierListFold Instance = new ControlIdentifierListFold();
    }

    [Serializable]
    internal sealed class ControlInitialFold : FSharpFunc<Semantics.SemanticAnalysis.NodePath, FSharpValueOption<Semantics.SemanticAnalysis.NodePath>>
    {
        public FSharpValueOption<Semantics.SemanticAnalysis.NodePath> initial;

        internal ControlInitialFold(FSharpValueOption<Semantics.SemanticAnalysis.NodePath> initial)
        {
            this.initial = initial;
        }

        public override FSharpValueOption<Semantics.SemanticAnalysis.NodePath> Invoke(Semantics.SemanticAnalysis.NodePath ctx)
        {
            return initial;
        }
    }

    [Serializable]
    internal sealed class ControlChangePairFold : OptimizedClosures.FSharpFunc<Semantics.SemanticAnalysis.NodePath, Folder.Folded<Syntax.ControlChange, FSharpValueOption<Semantics.SemanticAnalysis.NodePath>>, Folder.Folded<Syntax.ControlChange, FSharpValueOption<Semantics.SemanticAnalysis.NodePath>>, FSharpValueOption<Semantics.SemanticAnalysis.NodePath>>
    {
        internal ControlChangePairFold()
        {
        }

        public override FSharpValueOption<Semantics.SemanticAnalysis.NodePath> Invoke(Semantics.SemanticAnalysis.NodePath ctx, Folder.Folded<Syntax.ControlChange, FSharpValueOption<Semantics.SemanticAnalysis.NodePath>> cc1acc, Folder.Folded<Syntax.ControlChange, FSharpValueOption<Semantics.SemanticAnalysis.NodePath>> cc2acc)
        {
            FSharpValueOption<Semantics.SemanticAnalysis.NodePath> a = cc1acc.Result;
            FSharpValueOption<Semantics.SemanticAnalysis.NodePath> b = cc2acc.Result;
            return a.IsSome ? a : b;
        }

        internal static readonly ControlChangePairFold Instance = new ControlChangePairFold();
    }

    [Serializable]
    internal sealed class ControlChangeFold : OptimizedClosures.FSharpFunc<Semantics.SemanticAnalysis.NodePath, Folder.Folded<Syntax.ControlChange, FSharpValueOption<Semantics.SemanticAnalysis.NodePath>>, FSharpValueOption<Semantics.SemanticAnalysis.NodePath>>
    {
        internal ControlChangeFold()
        {
        }

        public override FSharpValueOption<Semantics.SemanticAnalysis.NodePath> Invoke(Semantics.SemanticAnalysis.NodePath ctx, Folder.Folded<Syntax.ControlChange, FSharpValueOption<Semantics.SemanticAnalysis.NodePath>> ccacc)
        {
            return ccacc.Result;
        }

        internal static readonly ControlChangeFold Instance = new ControlChangeFold();
    }

    [Serializable]
    internal sealed class ConcreteActionChangeFold : OptimizedClosures.FSharpFunc<Semantics.SemanticAnalysis.NodePath, Folder.Folded<Syntax.ConcreteActionChange, FSharpValueOption<Semantics.SemanticAnalysis.NodePath>>, ImmutableArray<Syntax.Position>, FSharpValueOption<Semantics.SemanticAnalysis.NodePath>>
    {
        internal ConcreteActionChangeFold()
        {
        }

        public override FSharpValueOption<Semantics.SemanticAnalysis.NodePath> Invoke(Semantics.SemanticAnalysis.NodePath ctx, Folder.Folded<Syntax.ConcreteActionChange, FSharpValueOption<Semantics.SemanticAnalysis.NodePath>> cacacc, ImmutableArray<Syntax.Position> p)
        {
            return cacacc.Result;
        }

        internal static readonly ConcreteActionChangeFold Instance = new ConcreteActionChangeFold();
    }

    [Serializable]
    internal sealed class PageActionFold : OptimizedClosures.FSharpFunc<Semantics.SemanticAnalysis.NodePath, Syntax.Positioning, Folder.Folded<Syntax.Identifier, FSharpValueOption<Semantics.SemanticAnalysis.NodePath>>, Folder.Folded<Syntax.PageAction, FSharpValueOption<Semantics.SemanticAnalysis.NodePath>>, FSharpValueOption<Semantics.SemanticAnalysis.NodePath>>
    {
        internal PageActionFold()
        {
        }

        public override FSharpValueOption<Semantics.SemanticAnalysis.NodePath> Invoke(Semantics.SemanticAnalysis.NodePath ctx, Syntax.Positioning p, Folder.Folded<Syntax.Identifier, FSharpValueOption<Semantics.SemanticAnalysis.NodePath>> aidacc, Folder.Folded<Syntax.PageAction, FSharpValueOption<Semantics.SemanticAnalysis.NodePath>> paacc)
        {
            FSharpValueOption<Semantics.SemanticAnalysis.NodePath> a = aidacc.Result;
            FSharpValueOption<Semantics.SemanticAnalysis.NodePath> b = paacc.Result;
            return a.IsSome ? a : b;
        }

        internal static readonly PageActionFold Instance = new PageActionFold();
    }

    [Serializable]
    internal sealed class ActionPropertyFold : OptimizedClosures.FSharpFunc<Semantics.SemanticAnalysis.NodePath, Folder.Folded<Syntax.Identifier, FSharpValueOption<Semantics.SemanticAnalysis.NodePath>>, Folder.Folded<Syntax.Property, FSharpValueOption<Semantics.SemanticAnalysis.NodePath>>, FSharpValueOption<Semantics.SemanticAnalysis.NodePath>>
    {
        internal ActionPropertyFold()
        {
        }

        public override FSharpValueOption<Semantics.SemanticAnalysis.NodePath> Invoke(Semantics.SemanticAnalysis.NodePath ctx, Folder.Folded<Syntax.Identifier, FSharpValueOption<Semantics.SemanticAnalysis.NodePath>> aidacc, Folder.Folded<Syntax.Property, FSharpValueOption<Semantics.SemanticAnalysis.NodePath>> pacc)
        {
            FSharpValueOption<Semantics.SemanticAnalysis.NodePath> a = aidacc.Result;
            FSharpValueOption<Semantics.SemanticAnalysis.NodePath> b = pacc.Result;
            return a.IsSome ? a : b;
        }

        internal static readonly ActionPropertyFold Instance = new ActionPropertyFold();
    }

    [Serializable]
    internal sealed class ActionIdentifierListFold : OptimizedClosures.FSharpFunc<Semantics.SemanticAnalysis.NodePath, Syntax.Positioning, Folder.Folded<Syntax.Identifier, FSharpValueOption<Semantics.SemanticAnalysis.NodePath>>, Folder.Folded<FSharpList<Syntax.Identifier>, FSharpValueOption<Semantics.SemanticAnalysis.NodePath>>, FSharpValueOption<Semantics.SemanticAnalysis.NodePath>>
    {
        internal ActionIdentifierListFold()
        {
        }

        public override FSharpValueOption<Semantics.SemanticAnalysis.NodePath> Invoke(Semantics.SemanticAnalysis.NodePath ctx, Syntax.Positioning psng, Folder.Folded<Syntax.Identifier, FSharpValueOption<Semantics.SemanticAnalysis.NodePath>> aidacc, Folder.Folded<FSharpList<Syntax.Identifier>, FSharpValueOption<Semantics.SemanticAnalysis.NodePath>> idsacc)
        {
            FSharpValueOption<Semantics.SemanticAnalysis.NodePath> a = aidacc.Result;
            FSharpValueOption<Semantics.SemanticAnalysis.NodePath> b = idsacc.Result;
            return a.IsSome ? a : b;
        }

        internal static readonly ActionIdentifierListFold Instance = new ActionIdentifierListFold();
    }

    [Serializable]
    internal sealed class ActionInitialFold : FSharpFunc<Semantics.SemanticAnalysis.NodePath, FSharpValueOption<Semantics.SemanticAnalysis.NodePath>>
    {
        public FSharpValueOption<Semantics.SemanticAnalysis.NodePath> initial;

        internal ActionInitialFold(FSharpValueOption<Semantics.SemanticAnalysis.NodePath> initial)
        {
            this.initial = initial;
        }

        public override FSharpValueOption<Semantics.SemanticAnalysis.NodePath> Invoke(Semantics.SemanticAnalysis.NodePath ctx)
        {
            return initial;
        }
    }

    [Serializable]
    internal sealed class ActionChangePairFold : OptimizedClosures.FSharpFunc<Semantics.SemanticAnalysis.NodePath, Folder.Folded<Syntax.ActionChange, FSharpValueOption<Semantics.SemanticAnalysis.NodePath>>, Folder.Folded<Syntax.ActionChange, FSharpValueOption<Semantics.SemanticAnalysis.NodePath>>, FSharpValueOption<Semantics.SemanticAnalysis.NodePath>>
    {
        internal ActionChangePairFold()
        {
        }

        public override FSharpValueOption<Semantics.SemanticAnalysis.NodePath> Invoke(Semantics.SemanticAnalysis.NodePath ctx, Folder.Folded<Syntax.ActionChange, FSharpValueOption<Semantics.SemanticAnalysis.NodePath>> ac1acc, Folder.Folded<Syntax.ActionChange, FSharpValueOption<Semantics.SemanticAnalysis.NodePath>> ac2acc)
        {
            FSharpValueOption<Semantics.SemanticAnalysis.NodePath> a = ac1acc.Result;
            FSharpValueOption<Semantics.SemanticAnalysis.NodePath> b = ac2acc.Result;
            return a.IsSome ? a : b;
        }

        internal static readonly ActionChangePairFold Instance = new ActionChangePairFold();
    }

    [Serializable]
    internal sealed class ActionChangeFold : OptimizedClosures.FSharpFunc<Semantics.SemanticAnalysis.NodePath, Folder.Folded<Syntax.ActionChange, FSharpValueOption<Semantics.SemanticAnalysis.NodePath>>, FSharpValueOption<Semantics.SemanticAnalysis.NodePath>>
    {
        internal ActionChangeFold()
        {
        }

        public override FSharpValueOption<Semantics.SemanticAnalysis.NodePath> Invoke(Semantics.SemanticAnalysis.NodePath ctx, Folder.Folded<Syntax.ActionChange, FSharpValueOption<Semantics.SemanticAnalysis.NodePath>> acacc)
        {
            return acacc.Result;
        }

        internal static readonly ActionChangeFold Instance = new ActionChangeFold();
    }

    [Serializable]
    internal sealed class ConcreteViewChangeFold : OptimizedClosures.FSharpFunc<Semantics.SemanticAnalysis.NodePath, Folder.Folded<Syntax.ConcreteViewChange, FSharpValueOption<Semantics.SemanticAnalysis.NodePath>>, ImmutableArray<Syntax.Position>, FSharpValueOption<Semantics.SemanticAnalysis.NodePath>>
    {
        internal ConcreteViewChangeFold()
        {
        }

        public override FSharpValueOption<Semantics.SemanticAnalysis.NodePath> Invoke(Semantics.SemanticAnalysis.NodePath ctx, Folder.Folded<Syntax.ConcreteViewChange, FSharpValueOption<Semantics.SemanticAnalysis.NodePath>> cvcacc, ImmutableArray<Syntax.Position> p)
        {
            return cvcacc.Result;
        }

        internal static readonly ConcreteViewChangeFold Instance = new ConcreteViewChangeFold();
    }

    [Serializable]
    internal sealed class ViewFold : OptimizedClosures.FSharpFunc<Semantics.SemanticAnalysis.NodePath, Syntax.Positioning, Folder.Folded<FSharpOption<Syntax.Identifier>, FSharpValueOption<Semantics.SemanticAnalysis.NodePath>>, Folder.Folded<FSharpList<Tuple<Syntax.Identifier, Syntax.Property, FSharpOption<Syntax.PageExtensionLayout>, ImmutableArray<Syntax.Position>>>, FSharpValueOption<Semantics.SemanticAnalysis.NodePath>>, Syntax.Identifier, FSharpValueOption<Semantics.SemanticAnalysis.NodePath>>
    {
        internal ViewFold()
        {
        }

        public override FSharpValueOption<Semantics.SemanticAnalysis.NodePath> Invoke(Semantics.SemanticAnalysis.NodePath ctx, Syntax.Positioning p, Folder.Folded<FSharpOption<Syntax.Identifier>, FSharpValueOption<Semantics.SemanticAnalysis.NodePath>> idOptacc, Folder.Folded<FSharpList<Tuple<Syntax.Identifier, Syntax.Property, FSharpOption<Syntax.PageExtensionLayout>, ImmutableArray<Syntax.Position>>>, FSharpValueOption<Semantics.SemanticAnalysis.NodePath>> viewacc, Syntax.Identifier keywordId)
        {
            FSharpValueOption<Semantics.SemanticAnalysis.NodePath> a = idOptacc.Result;

            FSharpValueOption<Semantics.SemanticAnalysis.NodePath> b = viewacc.Result;
            return a.IsSome ? a : b;
        }

        internal static readonly ViewFold Instance = new ViewFold();
    }
}
