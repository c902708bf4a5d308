/*
 * Supplies fold callbacks for syntax-tree nodes whose result type is F# Unit, so no handler yields
 * any information. Each handler either returns null, which is how F# represents the unit value in
 * .NET, or forwards the Result of one child fold. Because Unit has a single value, both forms give
 * the same outcome. The context paths, positions, operators and identifiers passed in never change
 * a result. The methods share no state and can be called in any order.
 */
using System;
using System.Collections.Immutable;
using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Core;
using Vallavan.Folder;
using Vallavan.Semantics;
using Vallavan.Syntax;

namespace Vallavan.Prism.WorkspaceSession;

public static partial class WorkspaceMetadataLocation
{
    /// <summary>
    /// Returns the unit value without reading the return-type or body folds, whose Result could
    /// only be that same value.
    /// </summary>
    internal static Unit FoldProcedure(
        Folded<FSharpOption<ReturnType>, Unit> retOpt,
        Folded<Tuple<FSharpOption<VariableDeclarations>, Statement, ImmutableArray<Position>>, Unit> pbacc,
        ImmutableArray<Position> p) => null;

    /// <summary>
    /// Forwards the property fold's Result; the position array has no effect on the outcome.
    /// </summary>
    internal static Unit FoldPropertyStatement(NodePath ctx, Folded<Property, Unit> pacc, ImmutableArray<Position> p) => pacc.Result;

    /// <summary>
    /// Returning null instead of merging the head and tail folds is enough, because any two Unit
    /// results can only merge to Unit.
    /// </summary>
    internal static Unit FoldTableRelations(NodePath ctx, Folded<TableRelation, Unit> tracc, Folded<FSharpList<TableRelation>, Unit> trsacc) => null;

    internal static Unit FoldTableRelation(
        NodePath ctx,
        Folded<FSharpList<Condition>, Unit> cacc,
        Folded<QualifiedName, Unit> tablefieldacc,
        Folded<FSharpList<Condition>, Unit> facc) => null;

    internal static Unit FoldConditions(NodePath ctx, Folded<Condition, Unit> cacc, Folded<FSharpList<Condition>, Unit> csacc) => null;

    internal static Unit FoldCondition(NodePath ctx, Folded<Identifier, Unit> facc, Folded<ConditionExpression, Unit> vacc) => null;

    /// <summary>
    /// This is the pass-through form that several handlers below reuse: the single child's Result
    /// becomes this node's result. For example, a parenthesized expression yields exactly what its
    /// inner expression folded to.
    /// </summary>
    internal static Unit FoldExpression(NodePath ctx, Folded<Expression, Unit> eacc) => eacc.Result;

    internal static Unit FoldFilterExpression(NodePath ctx, Folded<FilterExpression, Unit> feacc) => feacc.Result;

    internal static Unit FoldParenthesizedExpression(NodePath _ctx, Folded<Expression, Unit> eacc) => eacc.Result;

    internal static Unit FoldUnaryExpression(NodePath _ctx, string _op, Folded<Expression, Unit> eacc) => eacc.Result;

    internal static Unit FoldDefaultExpression(NodePath _ctx, Folded<Expression, Unit> eacc) => eacc.Result;

    /// <summary>
    /// With two child folds there is no single Result to forward, so the unit value is returned
    /// directly and the operator string is ignored.
    /// </summary>
    internal static Unit FoldBinaryExpression(
        NodePath _ctx,
        Folded<Expression, Unit> fe1acc,
        string _op,
        Folded<Expression, Unit> fe2acc) => null;

    internal static Unit FoldBinaryFilterExpression(
        NodePath _ctx,
        Folded<FilterExpression, Unit> fe1acc,
        string _op,
        Folded<FilterExpression, Unit> fe2acc) => null;

    /// <summary>
    /// Forwards the field identifier's Result without consulting the optional extra part, so Some
    /// and None give the same outcome.
    /// </summary>
    internal static Unit FoldFieldFilterExpression(
        NodePath ctx,
        Folded<Identifier, Unit> fieldacc,
        FSharpOption<FieldFilterExpressionExtra> extraOpt) => fieldacc.Result;

    internal static Unit FoldDataItemField(NodePath ctx, Folded<Identifier, Unit> diacc, Folded<Identifier, Unit> fieldacc) => null;

    internal static Unit FoldCalcFormula(
        NodePath ctx,
        CalcMethod cm,
        bool neg,
        Folded<QualifiedName, Unit> destinationacc,
        Folded<FSharpList<Condition>, Unit> conditionsacc) => null;

    internal static Unit FoldOrderByList(
        NodePath ctx,
        Folded<OrderByExpression, Unit> cacc,
        Folded<FSharpList<OrderByExpression>, Unit> csacc) => null;

    /// <summary>
    /// The sort direction has no bearing on the result; only the field list's Result is forwarded.
    /// </summary>
    internal static Unit FoldOrderByFields(NodePath ctx, SortDirection sd, Folded<FSharpList<Identifier>, Unit> fieldsacc) => fieldsacc.Result;

    internal static Unit FoldKeyWithConditions(
        NodePath ctx,
        Folded<FSharpList<Identifier>, Unit> fieldsacc,
        FSharpOption<SortDirection> sd,
        Folded<FSharpList<Condition>, Unit> conditionsacc) => null;

    /// <summary>
    /// An empty node has no children, so the unit value is the only possible result.
    /// </summary>
    internal static Unit FoldEmptyNode(NodePath ctx) => null;

    internal static Unit FoldPageControlPair(NodePath ctx, Folded<PageControl, Unit> pc1acc, Folded<PageControl, Unit> pc2acc) => null;

    internal static Unit FoldConcretePageControl(NodePath ctx, Folded<ConcretePageControl, Unit> cpcacc, ImmutableArray<Position> p) => cpcacc.Result;

    internal static Unit FoldPageControl(NodePath ctx, Folded<PageControl, Unit> pcacc, ImmutableArray<Position> p) => pcacc.Result;

    internal static Unit FoldNamedProperty(NodePath ctx, Identifier lid, Folded<Property, Unit> pacc) => pacc.Result;

    /// <summary>
    /// The field identifier and position are ignored; with both an expression fold and a property
    /// fold present, the unit value is returned rather than either child's Result.
    /// </summary>
    internal static Unit FoldCalculatedField(
        NodePath ctx,
        Identifier fid,
        Folded<Expression, Unit> eacc,
        Folded<Property, Unit> pacc,
        Position epos) => null;

    /// <summary>
    /// The parameter name and type identifiers are ignored; only the property fold's Result is
    /// forwarded.
    /// </summary>
    internal static Unit FoldTypedParameter(NodePath ctx, Identifier pid, Identifier typ, Folded<Property, Unit> pacc) => pacc.Result;

    internal static Unit FoldTypedVariable(NodePath ctx, Identifier pid, Identifier typ, Folded<Property, Unit> pacc) => pacc.Result;
}
