/*
 * These classes are F# function objects that a fold over the syntax tree calls at each kind of
 * node, and each returns an IEnumerable<Container>. Joiners concatenate results already folded for
 * child nodes, in child order, with SeqModule.Append. Selectors pass one child's result through
 * unchanged, and constant classes return a sequence captured at construction whatever arguments
 * they get. None of them reads the NodePath or the Position array. ForLoopBuilder is curried: its
 * five-argument Invoke returns a ForLoopStatementBuilder holding those arguments, which is later
 * called with the loop body's result and positions.
 */
using System;
using System.Collections.Generic;
using System.Collections.Immutable;
using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Core;
using Vallavan.Folder;
using Vallavan.Semantics;
using Vallavan.Syntax;

namespace Vallavan.Prism.ViewModel;

public static partial class CodeFormatter
{
    /// <summary>
    /// Deriving from OptimizedClosures lets F# callers pass all four arguments in one Invoke call
    /// instead of applying them one at a time through intermediate closures. SeqModule.Append is
    /// lazy, so nothing is enumerated here; both case sequences are walked only when the result is
    /// enumerated, and again on every later enumeration.
    /// </summary>
    [Serializable]
    internal sealed class CaseJoiner : OptimizedClosures.FSharpFunc<NodePath, Folded<Case, IEnumerable<Container>>, Folded<Case, IEnumerable<Container>>, ImmutableArray<Position>, IEnumerable<Container>>
    {
        /// <summary>
        /// The class has no fields, so one shared instance can serve every call.
        /// </summary>
        internal static readonly CaseJoiner Instance = new CaseJoiner();

        internal CaseJoiner()
        {
        }

        /// <summary>
        /// The first case's containers come before the second's: if c1acc yields A, B and c2acc
        /// yields C, the result yields A, B, C.
        /// </summary>
        public override IEnumerable<Container> Invoke(NodePath ctx, Folded<Case, IEnumerable<Container>> c1acc, Folded<Case, IEnumerable<Container>> c2acc, ImmutableArray<Position> p) =>
            SeqModule.Append(c1acc.Result, c2acc.Result);
    }

    /// <summary>
    /// Invoke hands back the same sequence reference for every node path. If the underlying
    /// collection changes after construction, later results change too.
    /// </summary>
    [Serializable]
    internal sealed class ConstantNodeContainers : FSharpFunc<NodePath, IEnumerable<Container>>
    {
        /// <summary>
        /// This is a public, writable field, and Invoke reads it on each call, so reassigning it
        /// changes what later calls return.
        /// </summary>
        public IEnumerable<Container> initial;

        internal ConstantNodeContainers(IEnumerable<Container> initial)
        {
            this.initial = initial;
        }

        public override IEnumerable<Container> Invoke(NodePath ctx) => initial;
    }

    /// <summary>
    /// The expression's containers come first, followed by the statement's.
    /// </summary>
    [Serializable]
    internal sealed class ExpressionStatementJoiner : OptimizedClosures.FSharpFunc<NodePath, Folded<Expression, IEnumerable<Container>>, Folded<Statement, IEnumerable<Container>>, ImmutableArray<Position>, IEnumerable<Container>>
    {
        internal static readonly ExpressionStatementJoiner Instance = new ExpressionStatementJoiner();

        internal ExpressionStatementJoiner()
        {
        }

        public override IEnumerable<Container> Invoke(NodePath ctx, Folded<Expression, IEnumerable<Container>> eacc, Folded<Statement, IEnumerable<Container>> sacc, ImmutableArray<Position> p) =>
            SeqModule.Append(eacc.Result, sacc.Result);
    }

    /// <summary>
    /// This behaves the same as ConstantNodeContainers: the stored sequence is returned for any
    /// path.
    /// </summary>
    [Serializable]
    internal sealed class ConstantStatementContainers : FSharpFunc<NodePath, IEnumerable<Container>>
    {
        public IEnumerable<Container> initial;

        internal ConstantStatementContainers(IEnumerable<Container> initial)
        {
            this.initial = initial;
        }

        public override IEnumerable<Container> Invoke(NodePath ctx) => initial;
    }

    /// <summary>
    /// This passes the statement's folded result through unchanged and ignores the path and
    /// positions.
    /// </summary>
    [Serializable]
    internal sealed class StatementResultSelector2 : OptimizedClosures.FSharpFunc<NodePath, Folded<Statement, IEnumerable<Container>>, ImmutableArray<Position>, IEnumerable<Container>>
    {
        internal static readonly StatementResultSelector2 Instance = new StatementResultSelector2();

        internal StatementResultSelector2()
        {
        }

        public override IEnumerable<Container> Invoke(NodePath ctx, Folded<Statement, IEnumerable<Container>> sacc, ImmutableArray<Position> p) =>
            sacc.Result;
    }

    /// <summary>
    /// This uses the same ordering as ExpressionStatementJoiner: expression first, then statement.
    /// </summary>
    [Serializable]
    internal sealed class ExpressionStatementAppender : OptimizedClosures.FSharpFunc<NodePath, Folded<Expression, IEnumerable<Container>>, Folded<Statement, IEnumerable<Container>>, ImmutableArray<Position>, IEnumerable<Container>>
    {
        internal static readonly ExpressionStatementAppender Instance = new ExpressionStatementAppender();

        internal ExpressionStatementAppender()
        {
        }

        public override IEnumerable<Container> Invoke(NodePath ctx, Folded<Expression, IEnumerable<Container>> eacc, Folded<Statement, IEnumerable<Container>> sacc, ImmutableArray<Position> p) =>
            SeqModule.Append(eacc.Result, sacc.Result);
    }

    /// <summary>
    /// The argument order is reversed from ExpressionStatementAppender, so here the statement's
    /// containers precede the expression's.
    /// </summary>
    [Serializable]
    internal sealed class StatementExpressionAppender : OptimizedClosures.FSharpFunc<NodePath, Folded<Statement, IEnumerable<Container>>, Folded<Expression, IEnumerable<Container>>, ImmutableArray<Position>, IEnumerable<Container>>
    {
        internal static readonly StatementExpressionAppender Instance = new StatementExpressionAppender();

        internal StatementExpressionAppender()
        {
        }

        public override IEnumerable<Container> Invoke(NodePath ctx, Folded<Statement, IEnumerable<Container>> sacc, Folded<Expression, IEnumerable<Container>> eacc, ImmutableArray<Position> p) =>
            SeqModule.Append(sacc.Result, eacc.Result);
    }

    /// <summary>
    /// The return type is itself a two-step function. F# applies the first five arguments here, and
    /// the body statement result and the positions are supplied later to the returned closure.
    /// </summary>
    [Serializable]
    internal sealed class ForLoopBuilder : OptimizedClosures.FSharpFunc<NodePath, Folded<Expression, IEnumerable<Container>>, Folded<Expression, IEnumerable<Container>>, ForDirection, Folded<Expression, IEnumerable<Container>>, FSharpFunc<Folded<Statement, IEnumerable<Container>>, FSharpFunc<ImmutableArray<Position>, IEnumerable<Container>>>>
    {
        internal static readonly ForLoopBuilder Instance = new ForLoopBuilder();

        internal ForLoopBuilder()
        {
        }

        /// <summary>
        /// Every call allocates a new ForLoopStatementBuilder that captures all five arguments, so
        /// the outcome depends on values from both calls.
        /// </summary>
        public override FSharpFunc<Folded<Statement, IEnumerable<Container>>, FSharpFunc<ImmutableArray<Position>, IEnumerable<Container>>> Invoke(NodePath ctx, Folded<Expression, IEnumerable<Container>> e1acc, Folded<Expression, IEnumerable<Container>> e2acc, ForDirection d, Folded<Expression, IEnumerable<Container>> e3acc) =>
            new ForLoopStatementBuilder(this, ctx, e1acc, e2acc, d, e3acc);
    }

    /// <summary>
    /// This holds the first stage's arguments until the loop body has been folded; only Invoke
    /// combines them.
    /// </summary>
    [Serializable]
    internal sealed class ForLoopStatementBuilder : OptimizedClosures.FSharpFunc<Folded<Statement, IEnumerable<Container>>, ImmutableArray<Position>, IEnumerable<Container>>
    {
        public ForLoopBuilder Owner;
        public NodePath ctx;
        public Folded<Expression, IEnumerable<Container>> FirstExpression;
        public Folded<Expression, IEnumerable<Container>> SecondExpression;
        public ForDirection Direction;
        public Folded<Expression, IEnumerable<Container>> ThirdExpression;

        internal ForLoopStatementBuilder(ForLoopBuilder owner, NodePath ctx, Folded<Expression, IEnumerable<Container>> e1acc, Folded<Expression, IEnumerable<Container>> e2acc, ForDirection d, Folded<Expression, IEnumerable<Container>> e3acc)
        {
            Owner = owner;
            this.ctx = ctx;
            FirstExpression = e1acc;
            SecondExpression = e2acc;
            Direction = d;
            ThirdExpression = e3acc;
        }

        /// <summary>
        /// The appends nest from the left, so the order is first, second, third expression, then
        /// body. For example, if e1 yields a, e2 yields b, e3 yields nothing and the body yields c,
        /// d, the result is a, b, c, d. An empty part simply contributes no elements.
        /// </summary>
        public override IEnumerable<Container> Invoke(Folded<Statement, IEnumerable<Container>> sacc, ImmutableArray<Position> p) =>
            SeqModule.Append(SeqModule.Append(SeqModule.Append(FirstExpression.Result, SecondExpression.Result), ThirdExpression.Result), sacc.Result);
    }

    /// <summary>
    /// Two expression results are appended, then the statement's. The inner Append runs first, so
    /// e1's containers always lead.
    /// </summary>
    [Serializable]
    internal sealed class ThreeExpressionJoiner : OptimizedClosures.FSharpFunc<NodePath, Folded<Expression, IEnumerable<Container>>, Folded<Expression, IEnumerable<Container>>, Folded<Statement, IEnumerable<Container>>, ImmutableArray<Position>, IEnumerable<Container>>
    {
        internal static readonly ThreeExpressionJoiner Instance = new ThreeExpressionJoiner();

        internal ThreeExpressionJoiner()
        {
        }

        public override IEnumerable<Container> Invoke(NodePath ctx, Folded<Expression, IEnumerable<Container>> e1acc, Folded<Expression, IEnumerable<Container>> e2acc, Folded<Statement, IEnumerable<Container>> sacc, ImmutableArray<Position> p) =>
            SeqModule.Append(SeqModule.Append(e1acc.Result, e2acc.Result), sacc.Result);
    }

    /// <summary>
    /// This concatenates in the same way as the other expression-then-statement joiners: expression
    /// containers, then statement containers.
    /// </summary>
    [Serializable]
    internal sealed class ExpressionStatementConcat : OptimizedClosures.FSharpFunc<NodePath, Folded<Expression, IEnumerable<Container>>, Folded<Statement, IEnumerable<Container>>, ImmutableArray<Position>, IEnumerable<Container>>
    {
        internal static readonly ExpressionStatementConcat Instance = new ExpressionStatementConcat();

        internal ExpressionStatementConcat()
        {
        }

        public override IEnumerable<Container> Invoke(NodePath ctx, Folded<Expression, IEnumerable<Container>> eacc, Folded<Statement, IEnumerable<Container>> sacc, ImmutableArray<Position> p) =>
            SeqModule.Append(eacc.Result, sacc.Result);
    }

    /// <summary>
    /// Both the path and the positions are ignored, and the captured sequence is returned as is.
    /// </summary>
    [Serializable]
    internal sealed class EmptyPathFormatter : OptimizedClosures.FSharpFunc<NodePath, ImmutableArray<Position>, IEnumerable<Container>>
    {
        /// <summary>
        /// Like the other initial fields, this is public and writable, and it is read on every
        /// Invoke.
        /// </summary>
        public IEnumerable<Container> initial;

        internal EmptyPathFormatter(IEnumerable<Container> initial)
        {
            this.initial = initial;
        }

        public override IEnumerable<Container> Invoke(NodePath ctx, ImmutableArray<Position> p) => initial;
    }

    /// <summary>
    /// This returns the expression's folded result without adding any containers of its own.
    /// </summary>
    [Serializable]
    internal sealed class ExpressionResultPicker : OptimizedClosures.FSharpFunc<NodePath, Folded<Expression, IEnumerable<Container>>, ImmutableArray<Position>, IEnumerable<Container>>
    {
        internal static readonly ExpressionResultPicker Instance = new ExpressionResultPicker();

        internal ExpressionResultPicker()
        {
        }

        public override IEnumerable<Container> Invoke(NodePath ctx, Folded<Expression, IEnumerable<Container>> eacc, ImmutableArray<Position> p) =>
            eacc.Result;
    }

    /// <summary>
    /// This has the same shape and behaviour as EmptyPathFormatter: the stored sequence is returned
    /// regardless of the arguments.
    /// </summary>
    [Serializable]
    internal sealed class EmptyPositionFormatter : OptimizedClosures.FSharpFunc<NodePath, ImmutableArray<Position>, IEnumerable<Container>>
    {
        public IEnumerable<Container> initial;

        internal EmptyPositionFormatter(IEnumerable<Container> initial)
        {
            this.initial = initial;
        }

        public override IEnumerable<Container> Invoke(NodePath ctx, ImmutableArray<Position> p) => initial;
    }

    /// <summary>
    /// This returns the statement's folded result unchanged.
    /// </summary>
    [Serializable]
    internal sealed class StatementResultPicker : OptimizedClosures.FSharpFunc<NodePath, Folded<Statement, IEnumerable<Container>>, ImmutableArray<Position>, IEnumerable<Container>>
    {
        internal static readonly StatementResultPicker Instance = new StatementResultPicker();

        internal StatementResultPicker()
        {
        }

        public override IEnumerable<Container> Invoke(NodePath ctx, Folded<Statement, IEnumerable<Container>> sacc, ImmutableArray<Position> p) =>
            sacc.Result;
    }

    /// <summary>
    /// This has one parameter, like ConstantNodeContainers and ConstantStatementContainers, and
    /// returns the stored sequence for any path.
    /// </summary>
    [Serializable]
    internal sealed class ConstantPathContainers : FSharpFunc<NodePath, IEnumerable<Container>>
    {
        public IEnumerable<Container> initial;

        internal ConstantPathContainers(IEnumerable<Container> initial)
        {
            this.initial = initial;
        }

        public override IEnumerable<Container> Invoke(NodePath ctx) => initial;
    }

    /// <summary>
    /// The first fold argument is the head identifier and the second is the folded rest of the
    /// list. Appending head before tail keeps source order: for x, y, z the result yields x's
    /// containers, then y's, then z's.
    /// </summary>
    [Serializable]
    internal sealed class IdentifierListJoiner : OptimizedClosures.FSharpFunc<NodePath, Folded<Identifier, IEnumerable<Container>>, Folded<FSharpList<Identifier>, IEnumerable<Container>>, IEnumerable<Container>>
    {
        internal static readonly IdentifierListJoiner Instance = new IdentifierListJoiner();

        internal IdentifierListJoiner()
        {
        }

        public override IEnumerable<Container> Invoke(NodePath ctx, Folded<Identifier, IEnumerable<Container>> id1acc, Folded<FSharpList<Identifier>, IEnumerable<Container>> id2acc) =>
            SeqModule.Append(id1acc.Result, id2acc.Result);
    }

    /// <summary>
    /// The first expression's containers are followed by the second's. As with every Append here,
    /// evaluation is deferred until enumeration.
    /// </summary>
    [Serializable]
    internal sealed class ExpressionPairJoiner : OptimizedClosures.FSharpFunc<NodePath, Folded<Expression, IEnumerable<Container>>, Folded<Expression, IEnumerable<Container>>, ImmutableArray<Position>, IEnumerable<Container>>
    {
        internal static readonly ExpressionPairJoiner Instance = new ExpressionPairJoiner();

        internal ExpressionPairJoiner()
        {
        }

        public override IEnumerable<Container> Invoke(NodePath ctx, Folded<Expression, IEnumerable<Container>> e1acc, Folded<Expression, IEnumerable<Container>> e2acc, ImmutableArray<Position> p) =>
            SeqModule.Append(e1acc.Result, e2acc.Result);
    }

    /// <summary>
    /// The identifier value itself is ignored, and every identifier maps to the same captured
    /// sequence.
    /// </summary>
    [Serializable]
    internal sealed class IdentifierConstantContainers : OptimizedClosures.FSharpFunc<NodePath, Identifier, IEnumerable<Container>>
    {
        public IEnumerable<Container> initial;

        internal IdentifierConstantContainers(IEnumerable<Container> initial)
        {
            this.initial = initial;
        }

        public override IEnumerable<Container> Invoke(NodePath ctx, Identifier id) => initial;
    }

    /// <summary>
    /// The leading identifier's containers come before those of the qualified name folded after it,
    /// which preserves left-to-right order in a dotted name.
    /// </summary>
    [Serializable]
    internal sealed class IdentifierQualifiedNameJoiner : OptimizedClosures.FSharpFunc<NodePath, Folded<Identifier, IEnumerable<Container>>, Folded<QualifiedName, IEnumerable<Container>>, IEnumerable<Container>>
    {
        internal static readonly IdentifierQualifiedNameJoiner Instance = new IdentifierQualifiedNameJoiner();

        internal IdentifierQualifiedNameJoiner()
        {
        }

        public override IEnumerable<Container> Invoke(NodePath ctx, Folded<Identifier, IEnumerable<Container>> id1acc, Folded<QualifiedName, IEnumerable<Container>> id2acc) =>
            SeqModule.Append(id1acc.Result, id2acc.Result);
    }

    /// <summary>
    /// The string argument n and the positions play no part in the result; only the captured
    /// sequence is returned.
    /// </summary>
    [Serializable]
    internal sealed class StringConstantContainers : OptimizedClosures.FSharpFunc<NodePath, string, ImmutableArray<Position>, IEnumerable<Container>>
    {
        public IEnumerable<Container> initial;

        internal StringConstantContainers(IEnumerable<Container> initial)
        {
            this.initial = initial;
        }

        public override IEnumerable<Container> Invoke(NodePath ctx, string n, ImmutableArray<Position> p) => initial;
    }

    /// <summary>
    /// This passes the expression's result through, as ExpressionResultPicker does.
    /// </summary>
    [Serializable]
    internal sealed class ExpressionResultSelector2 : OptimizedClosures.FSharpFunc<NodePath, Folded<Expression, IEnumerable<Container>>, ImmutableArray<Position>, IEnumerable<Container>>
    {
        internal static readonly ExpressionResultSelector2 Instance = new ExpressionResultSelector2();

        internal ExpressionResultSelector2()
        {
        }

        public override IEnumerable<Container> Invoke(NodePath ctx, Folded<Expression, IEnumerable<Container>> eacc, ImmutableArray<Position> p) =>
            eacc.Result;
    }

    [Serializable]
    internal sealed partial class IdentifierExpressionSelector : OptimizedClosures.FSharpFunc<NodePath, Identifier, Folded<Expression, IEnumerable<Container>>, ImmutableArray<Position>, IEnumerable<Container>>
    {
        /// <summary>
        /// Unlike the stateless joiners above, this class exposes no shared Instance, so callers
        /// must construct it.
        /// </summary>
        internal IdentifierExpressionSelector()
        {
        }

        /// <summary>
        /// The Identifier argument is not included in the output; only the expression's folded
        /// containers are returned.
        /// </summary>
        public override IEnumerable<Container> Invoke(NodePath ctx, Identifier id, Folded<Expression, IEnumerable<Container>> eacc, ImmutableArray<Position> p) =>
            eacc.Result;
    }
}
