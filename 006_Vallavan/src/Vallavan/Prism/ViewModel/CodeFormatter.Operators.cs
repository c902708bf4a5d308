/*
 * Turns operator expressions into one flat, source-ordered stream of display containers for a code
 * viewer. Each Map method takes the container sequences already folded for its operands and places
 * the operator's own token containers between them. It reads the token positions from the position
 * array in a fixed order. ArgumentIndexFormatter is a function object that starts an
 * IndexedArgumentSequence from the first position. All of these are lazy iterators, so nothing
 * runs until a caller enumerates them, and that includes the exceptions for unknown operators.
 */
using System;
using System.Collections.Generic;
using System.Collections.Immutable;
using Microsoft.FSharp.Core;
using Vallavan.Folder;
using Vallavan.Index.Symbol;
using Vallavan.Semantics;
using Vallavan.Syntax;

namespace Vallavan.Prism.ViewModel;

public static partial class CodeFormatter
{
    internal sealed partial class ArgumentIndexFormatter
        : OptimizedClosures.FSharpFunc<NodePath, int, ImmutableArray<Position>, IEnumerable<Container>>
    {
        internal ArgumentIndexFormatter(WorkspaceSymbolIndex index)
        {
            // Kept for each later Invoke, which hands it on to the argument sequence.
            this.index = index;
        }

        public override IEnumerable<Container> Invoke(NodePath ctx, int n, ImmutableArray<Position> p)
        {
            // An empty p fails here. The whole array is also passed on, together with its first
            // element and the starting values 0 and null.
            var p_Index = p[0];
            return new IndexedArgumentSequence(index, ctx, n, p, p_Index, 0, null);
        }
    }

    private static IEnumerable<Container> MapUnaryOperator(
        NodePath _ctx,
        UnaryOperator op,
        Folded<Expression, IEnumerable<Container>> eacc,
        ImmutableArray<Position> p
    )
    {
        // Because this is an iterator, p[0] is read only on the first enumeration, so an empty p
        // fails then and not at the call.
        var p_UnaryOp = p[0];

        switch (op)
        {
            // Not is shown as a text operator, Minus and Plus as symbol operators;
            // the container kind decides how the viewer styles the token.
            case UnaryOperator.Not:
                yield return Container.NewTextOperatorContainer(p_UnaryOp);
                break;
            case UnaryOperator.Minus:
            case UnaryOperator.Plus:
                yield return Container.NewSymbolOperatorContainer(p_UnaryOp);
                break;
            default:
                throw new ArgumentOutOfRangeException(nameof(op), op, null);
        }

        // A prefix operator yields its token before the operand, so "-x" gives a symbol container
        // followed by x's containers.
        foreach (var e in eacc.Result)
        {
            yield return e;
        }
    }

    private static IEnumerable<Container> MapBinaryOperator(
        NodePath _ctx,
        Folded<Expression, IEnumerable<Container>> e1acc,
        BinaryOperator op,
        Folded<Expression, IEnumerable<Container>> e2acc,
        ImmutableArray<Position> p
    )
    {
        var p_BinaryOp = p[0];

        // Infix order is left operand, operator token, right operand. For "a + b" that is a's
        // containers, one symbol container at p[0], then b's containers.
        foreach (var e in e1acc.Result)
        {
            yield return e;
        }

        switch (op)
        {
            case BinaryOperator.Plus:
            case BinaryOperator.Minus:
            case BinaryOperator.Mul:
            case BinaryOperator.Div:
            case BinaryOperator.Mod:
            case BinaryOperator.Less:
            case BinaryOperator.LessEq:
            case BinaryOperator.Greater:
            case BinaryOperator.GreaterEq:
            case BinaryOperator.Eq:
            case BinaryOperator.Neq:
                yield return Container.NewSymbolOperatorContainer(p_BinaryOp);
                break;
            // These members get text-operator styling, the same as unary Not.
            case BinaryOperator.XPlus:
            case BinaryOperator.XMinus:
            case BinaryOperator.XMul:
            case BinaryOperator.Div_1:
            case BinaryOperator.Xor_1:
            case BinaryOperator.And:
            case BinaryOperator.Or:
                yield return Container.NewTextOperatorContainer(p_BinaryOp);
                break;
            // Both dot members get their own container kind instead of a symbol or text container.
            case BinaryOperator.Dot:
            case BinaryOperator.DotX:
                yield return Container.NewDotOperatorContainer(p_BinaryOp);
                break;
            default:
                // An unlisted member throws only when enumeration reaches this point. By then the
                // caller has already received the left operand's containers.
                throw new ArgumentOutOfRangeException(nameof(op), op, null);
        }

        foreach (var e in e2acc.Result)
        {
            yield return e;
        }
    }

    private static IEnumerable<Container> MapTernaryOperator(
        NodePath _ctx,
        Folded<Expression, IEnumerable<Container>> cacc,
        Folded<Expression, IEnumerable<Container>> tacc,
        Folded<Expression, IEnumerable<Container>> facc,
        ImmutableArray<Position> p
    )
    {
        // p must hold at least two positions: the question mark at index 0 and the colon at index
        // 1.
        var p_QuestionMark = p[0];
        var p_Colon = p[1];

        // Output follows source order: condition, '?', true branch, ':', false branch.
        foreach (var e in cacc.Result)
        {
            yield return e;
        }

        yield return Container.NewSymbolOperatorContainer(p_QuestionMark);

        foreach (var e in tacc.Result)
        {
            yield return e;
        }

        yield return Container.NewSymbolOperatorContainer(p_Colon);

        foreach (var e in facc.Result)
        {
            yield return e;
        }
    }

    private static IEnumerable<Container> MapSubscriptOperator(
        NodePath _ctx,
        Folded<Expression, IEnumerable<Container>> e1acc,
        Folded<Expression, IEnumerable<Container>> e2acc,
        ImmutableArray<Position> p
    )
    {
        // The brackets come from p[0] and p[1] and are styled as bracket containers, not
        // operators.
        var p_T_LBRACK = p[0];
        var p_T_RBRACK = p[1];

        foreach (var e in e1acc.Result)
        {
            yield return e;
        }

        yield return Container.NewBracketContainer(p_T_LBRACK);

        foreach (var e in e2acc.Result)
        {
            yield return e;
        }

        // The closing bracket comes last, after every container of the index expression.
        yield return Container.NewBracketContainer(p_T_RBRACK);
    }
}
