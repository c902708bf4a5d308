/*
 * Supplies fold callbacks that pick an optional NodePath out of filter expressions, field
 * conditions, calc formulas, ordering clauses, view expressions and page controls. Each callback
 * receives the node's context path plus one Folded value per child, whose Result is that child's
 * already computed FSharpValueOption<NodePath>. Most callbacks either forward one child's result
 * or return the leftmost child result that is Some. Stateless callbacks are shared through a
 * static Instance, while CalcFormulaPath and PageControlEmptyPath carry an initial value per
 * object. The page-group callback takes its arguments in two steps, returning a closure that holds
 * the first five until the folded page actions arrive.
 */
using System;
using System.Collections.Immutable;
using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Core;
using Vallavan.Semantics; using static Vallavan.Semantics.SemanticAnalysis;
using Vallavan.Syntax;
using Vallavan.Folder;

namespace Vallavan.Prism;

public static partial class NodePathExtensions
{
    internal sealed partial class CompositeBinaryFilterExpressionPath : OptimizedClosures.FSharpFunc<NodePath, Folded<FilterExpression, FSharpValueOption<NodePath>>, string, Folded<FilterExpression, FSharpValueOption<NodePath>>, FSharpValueOption<NodePath>>
    {
        /// <summary>
        /// Combines the two operand results of a binary filter expression; neither ctx nor the
        /// operator string affects the choice. Example: left ValueNone and right ValueSome(p)
        /// yields p, and two Some results yield the left one.
        /// </summary>
        public override FSharpValueOption<NodePath> Invoke(NodePath _ctx, Folded<FilterExpression, FSharpValueOption<NodePath>> fe1acc, string _op, Folded<FilterExpression, FSharpValueOption<NodePath>> fe2acc)
        {
            FSharpValueOption<NodePath> a = fe1acc.Result;
            FSharpValueOption<NodePath> b = fe2acc.Result;
            // When the first operand is present, use its path; otherwise
            // surface the right operand's.
            return a.IsSome ? a : b;
        }

        /// <summary>
        /// Shared object handed to the fold so no new closure is allocated for each use.
        /// </summary>
        internal static readonly CompositeBinaryFilterExpressionPath Instance = new CompositeBinaryFilterExpressionPath();
    }

    [Serializable]
    internal sealed class FieldConditionPath : OptimizedClosures.FSharpFunc<NodePath, Folded<Identifier, FSharpValueOption<NodePath>>, FSharpOption<FieldFilterExpressionExtra>, FSharpValueOption<NodePath>>
    {
        internal FieldConditionPath()
        {
        }

        /// <summary>
        /// Forwards only the field identifier's result; the optional extra part and ctx are not
        /// consulted, so nothing inside the extra part can supply the path here.
        /// </summary>
        public override FSharpValueOption<NodePath> Invoke(NodePath ctx, Folded<Identifier, FSharpValueOption<NodePath>> fieldacc, FSharpOption<FieldFilterExpressionExtra> extraOpt)
        {
            return fieldacc.Result;
        }

        internal static readonly FieldConditionPath Instance = new FieldConditionPath();
    }

    [Serializable]
    internal sealed class DataItemFieldConditionPath : OptimizedClosures.FSharpFunc<NodePath, Folded<Identifier, FSharpValueOption<NodePath>>, Folded<Identifier, FSharpValueOption<NodePath>>, FSharpValueOption<NodePath>>
    {
        internal DataItemFieldConditionPath()
        {
        }

        /// <summary>
        /// The data item identifier's result takes priority over the field identifier's result, so
        /// a path is taken from the field only when the data item gave none.
        /// </summary>
        public override FSharpValueOption<NodePath> Invoke(NodePath ctx, Folded<Identifier, FSharpValueOption<NodePath>> diacc, Folded<Identifier, FSharpValueOption<NodePath>> fieldacc)
        {
            FSharpValueOption<NodePath> a = diacc.Result;
            FSharpValueOption<NodePath> b = fieldacc.Result;
            return a.IsSome ? a : b;
        }

        internal static readonly DataItemFieldConditionPath Instance = new DataItemFieldConditionPath();
    }

    [Serializable]
    internal sealed class CalcFormulaPath : OptimizedClosures.FSharpFunc<NodePath, CalcMethod, bool, Folded<QualifiedName, FSharpValueOption<NodePath>>, Folded<FSharpList<Condition>, FSharpValueOption<NodePath>>, FSharpValueOption<NodePath>>
    {
        /// <summary>
        /// Checked before any child result; when it is Some, it wins over both the destination and
        /// the conditions.
        /// </summary>
        public FSharpValueOption<NodePath> initial;

        /// <summary>
        /// Each fold that needs a different starting value builds its own instance, which is why
        /// this class has no shared Instance.
        /// </summary>
        internal CalcFormulaPath(FSharpValueOption<NodePath> initial)
        {
            this.initial = initial;
        }

        /// <summary>
        /// Precedence runs initial, then destination name, then conditions; the calc method and the
        /// negation flag never influence the result. Example: initial ValueNone, destination
        /// ValueNone, conditions ValueSome(p) returns p.
        /// </summary>
        public override FSharpValueOption<NodePath> Invoke(NodePath ctx, CalcMethod cm, bool neg, Folded<QualifiedName, FSharpValueOption<NodePath>> destinationacc, Folded<FSharpList<Condition>, FSharpValueOption<NodePath>> conditionsacc)
        {
            FSharpValueOption<NodePath> a = initial.IsSome ? initial : destinationacc.Result;
            FSharpValueOption<NodePath> b = conditionsacc.Result;
            return a.IsSome ? a : b;
        }
    }

    [Serializable]
    internal sealed class OrderByExpressionsPath : OptimizedClosures.FSharpFunc<NodePath, Folded<OrderByExpression, FSharpValueOption<NodePath>>, Folded<FSharpList<OrderByExpression>, FSharpValueOption<NodePath>>, FSharpValueOption<NodePath>>
    {
        internal OrderByExpressionsPath()
        {
        }

        /// <summary>
        /// The single ordering expression's result is preferred over the result for the list of
        /// ordering expressions, giving the same left-first priority as the other combiners.
        /// </summary>
        public override FSharpValueOption<NodePath> Invoke(NodePath ctx, Folded<OrderByExpression, FSharpValueOption<NodePath>> cacc, Folded<FSharpList<OrderByExpression>, FSharpValueOption<NodePath>> csacc)
        {
            FSharpValueOption<NodePath> a = cacc.Result;
            FSharpValueOption<NodePath> b = csacc.Result;
            return a.IsSome ? a : b;
        }

        internal static readonly OrderByExpressionsPath Instance = new OrderByExpressionsPath();
    }

    [Serializable]
    internal sealed class OrderByExpressionPath : OptimizedClosures.FSharpFunc<NodePath, SortDirection, Folded<FSharpList<Identifier>, FSharpValueOption<NodePath>>, FSharpValueOption<NodePath>>
    {
        internal OrderByExpressionPath()
        {
        }

        /// <summary>
        /// The sort direction holds no path, so only the folded field list decides the result.
        /// </summary>
        public override FSharpValueOption<NodePath> Invoke(NodePath ctx, SortDirection sd, Folded<FSharpList<Identifier>, FSharpValueOption<NodePath>> fieldsacc)
        {
            return fieldsacc.Result;
        }

        internal static readonly OrderByExpressionPath Instance = new OrderByExpressionPath();
    }

    [Serializable]
    internal sealed class ViewExpressionPath : OptimizedClosures.FSharpFunc<NodePath, Folded<FSharpList<Identifier>, FSharpValueOption<NodePath>>, FSharpOption<SortDirection>, Folded<FSharpList<Condition>, FSharpValueOption<NodePath>>, FSharpValueOption<NodePath>>
    {
        internal ViewExpressionPath()
        {
        }

        /// <summary>
        /// The field list's result is preferred over the conditions' result; the optional sort
        /// direction is ignored.
        /// </summary>
        public override FSharpValueOption<NodePath> Invoke(NodePath ctx, Folded<FSharpList<Identifier>, FSharpValueOption<NodePath>> fieldsacc, FSharpOption<SortDirection> sd, Folded<FSharpList<Condition>, FSharpValueOption<NodePath>> conditionsacc)
        {
            FSharpValueOption<NodePath> a = fieldsacc.Result;
            FSharpValueOption<NodePath> b = conditionsacc.Result;
            return a.IsSome ? a : b;
        }

        internal static readonly ViewExpressionPath Instance = new ViewExpressionPath();
    }

    [Serializable]
    internal sealed class PageControlEmptyPath : FSharpFunc<NodePath, FSharpValueOption<NodePath>>
    {
        /// <summary>
        /// Result returned for the empty page-control case; stored per object so different folds
        /// can start from different values.
        /// </summary>
        public FSharpValueOption<NodePath> initial;

        internal PageControlEmptyPath(FSharpValueOption<NodePath> initial)
        {
            this.initial = initial;
        }

        /// <summary>
        /// ctx is ignored, so every call on the same object returns the same stored value.
        /// </summary>
        public override FSharpValueOption<NodePath> Invoke(NodePath ctx)
        {
            return initial;
        }
    }

    [Serializable]
    internal sealed class PageControlSequencePath : OptimizedClosures.FSharpFunc<NodePath, Folded<PageControl, FSharpValueOption<NodePath>>, Folded<PageControl, FSharpValueOption<NodePath>>, FSharpValueOption<NodePath>>
    {
        internal PageControlSequencePath()
        {
        }

        /// <summary>
        /// For two page controls in sequence, the first control's path wins and the second is used
        /// only when the first gave ValueNone.
        /// </summary>
        public override FSharpValueOption<NodePath> Invoke(NodePath ctx, Folded<PageControl, FSharpValueOption<NodePath>> pc1acc, Folded<PageControl, FSharpValueOption<NodePath>> pc2acc)
        {
            FSharpValueOption<NodePath> a = pc1acc.Result;
            FSharpValueOption<NodePath> b = pc2acc.Result;
            return a.IsSome ? a : b;
        }

        internal static readonly PageControlSequencePath Instance = new PageControlSequencePath();
    }

    [Serializable]
    internal sealed class PageControlPath : OptimizedClosures.FSharpFunc<NodePath, Folded<ConcretePageControl, FSharpValueOption<NodePath>>, ImmutableArray<Position>, FSharpValueOption<NodePath>>
    {
        internal PageControlPath()
        {
        }

        /// <summary>
        /// The position array p is not consulted; only the concrete control's folded result is
        /// passed on.
        /// </summary>
        public override FSharpValueOption<NodePath> Invoke(NodePath ctx, Folded<ConcretePageControl, FSharpValueOption<NodePath>> cpcacc, ImmutableArray<Position> p)
        {
            return cpcacc.Result;
        }

        internal static readonly PageControlPath Instance = new PageControlPath();
    }

    [Serializable]
    internal sealed class PageControlItemPath : OptimizedClosures.FSharpFunc<NodePath, Folded<PageControl, FSharpValueOption<NodePath>>, ImmutableArray<Position>, FSharpValueOption<NodePath>>
    {
        internal PageControlItemPath()
        {
        }

        /// <summary>
        /// Like PageControlPath, the positions are ignored and the wrapped control's result is
        /// forwarded.
        /// </summary>
        public override FSharpValueOption<NodePath> Invoke(NodePath ctx, Folded<PageControl, FSharpValueOption<NodePath>> pcacc, ImmutableArray<Position> p)
        {
            return pcacc.Result;
        }

        internal static readonly PageControlItemPath Instance = new PageControlItemPath();
    }

    [Serializable]
    internal sealed class PageLabelPath : OptimizedClosures.FSharpFunc<NodePath, Identifier, Folded<Property, FSharpValueOption<NodePath>>, FSharpValueOption<NodePath>>
    {
        internal PageLabelPath()
        {
        }

        /// <summary>
        /// The label identifier plays no part; only the folded properties can yield a path.
        /// </summary>
        public override FSharpValueOption<NodePath> Invoke(NodePath ctx, Identifier lid, Folded<Property, FSharpValueOption<NodePath>> pacc)
        {
            return pacc.Result;
        }

        internal static readonly PageLabelPath Instance = new PageLabelPath();
    }

    [Serializable]
    internal sealed class PageFieldPath : OptimizedClosures.FSharpFunc<NodePath, Identifier, Folded<Expression, FSharpValueOption<NodePath>>, Folded<Property, FSharpValueOption<NodePath>>, Position, FSharpValueOption<NodePath>>
    {
        internal PageFieldPath()
        {
        }

        /// <summary>
        /// The expression's result beats the properties' result; the field identifier and the
        /// expression position epos are not used in the choice.
        /// </summary>
        public override FSharpValueOption<NodePath> Invoke(NodePath ctx, Identifier fid, Folded<Expression, FSharpValueOption<NodePath>> eacc, Folded<Property, FSharpValueOption<NodePath>> pacc, Position epos)
        {
            FSharpValueOption<NodePath> a = eacc.Result;
            FSharpValueOption<NodePath> b = pacc.Result;
            return a.IsSome ? a : b;
        }

        internal static readonly PageFieldPath Instance = new PageFieldPath();
    }

    [Serializable]
    internal sealed class PageSystemPartPath : OptimizedClosures.FSharpFunc<NodePath, Identifier, Identifier, Folded<Property, FSharpValueOption<NodePath>>, FSharpValueOption<NodePath>>
    {
        internal PageSystemPartPath()
        {
        }

        /// <summary>
        /// Both identifiers are ignored; the result comes from the folded properties alone.
        /// </summary>
        public override FSharpValueOption<NodePath> Invoke(NodePath ctx, Identifier pid, Identifier typ, Folded<Property, FSharpValueOption<NodePath>> pacc)
        {
            return pacc.Result;
        }

        internal static readonly PageSystemPartPath Instance = new PageSystemPartPath();
    }

    [Serializable]
    internal sealed class PageChartPartPath : OptimizedClosures.FSharpFunc<NodePath, Identifier, Identifier, Folded<Property, FSharpValueOption<NodePath>>, FSharpValueOption<NodePath>>
    {
        internal PageChartPartPath()
        {
        }

        /// <summary>
        /// Same rule as the system part: only the properties' folded result is returned.
        /// </summary>
        public override FSharpValueOption<NodePath> Invoke(NodePath ctx, Identifier pid, Identifier typ, Folded<Property, FSharpValueOption<NodePath>> pacc)
        {
            return pacc.Result;
        }

        internal static readonly PageChartPartPath Instance = new PageChartPartPath();
    }

    [Serializable]
    internal sealed class PagePartPath : OptimizedClosures.FSharpFunc<NodePath, Identifier, ObjectReference, Folded<Property, FSharpValueOption<NodePath>>, FSharpValueOption<NodePath>>
    {
        internal PagePartPath()
        {
        }

        /// <summary>
        /// The object reference poref is not inspected, so a path comes only from the properties.
        /// </summary>
        public override FSharpValueOption<NodePath> Invoke(NodePath ctx, Identifier pid, ObjectReference poref, Folded<Property, FSharpValueOption<NodePath>> pacc)
        {
            return pacc.Result;
        }

        internal static readonly PagePartPath Instance = new PagePartPath();
    }

    [Serializable]
    internal sealed class PageUserControlPath : OptimizedClosures.FSharpFunc<NodePath, Identifier, ObjectReference, Folded<Property, FSharpValueOption<NodePath>>, FSharpValueOption<NodePath>>
    {
        internal PageUserControlPath()
        {
        }

        /// <summary>
        /// The identifier and the object reference are ignored; the properties' folded result is
        /// forwarded.
        /// </summary>
        public override FSharpValueOption<NodePath> Invoke(NodePath ctx, Identifier uid, ObjectReference cid, Folded<Property, FSharpValueOption<NodePath>> pacc)
        {
            return pacc.Result;
        }

        internal static readonly PageUserControlPath Instance = new PageUserControlPath();
    }

    [Serializable]
    internal sealed class PageGroupPath : OptimizedClosures.FSharpFunc<NodePath, PageGroupKind, Identifier, Folded<Property, FSharpValueOption<NodePath>>, Folded<PageControl, FSharpValueOption<NodePath>>, FSharpFunc<Folded<PageAction, FSharpValueOption<NodePath>>, FSharpValueOption<NodePath>>>
    {
        internal PageGroupPath()
        {
        }

        /// <summary>
        /// The library's optimized closure types take at most five arguments, so this callback
        /// takes the first five and returns a closure that accepts the sixth, the folded page
        /// actions.
        /// </summary>
        public override FSharpFunc<Folded<PageAction, FSharpValueOption<NodePath>>, FSharpValueOption<NodePath>> Invoke(NodePath ctx, PageGroupKind kind, Identifier id, Folded<Property, FSharpValueOption<NodePath>> pacc, Folded<PageControl, FSharpValueOption<NodePath>> pcacc)
        {
            // Captures every argument, together with this object, so the returned closure can
            // finish the computation when the page actions are supplied.
            return new PageGroupRestPath(this, ctx, kind, id, pacc, pcacc);
        }

        internal static readonly PageGroupPath Instance = new PageGroupPath();
    }

    [Serializable]
    internal sealed partial class PageGroupRestPath : FSharpFunc<Folded<PageAction, FSharpValueOption<NodePath>>, FSharpValueOption<NodePath>>
    {
        /// <summary>
        /// The PageGroupPath that created this closure.
        /// </summary>
        public PageGroupPath owner;
        /// <summary>
        /// Context path captured from the first call, kept for the second step.
        /// </summary>
        public NodePath ctx;
        public PageGroupKind kind;
        public Identifier id;
        /// <summary>
        /// Folded properties result captured from the first call.
        /// </summary>
        public Folded<Property, FSharpValueOption<NodePath>> pacc;
        /// <summary>
        /// Folded nested page controls result captured from the first call; together with pacc it
        /// is available when the page-action result arrives.
        /// </summary>
        public Folded<PageControl, FSharpValueOption<NodePath>> pcacc;
    }
}
