/*
 * Fold callbacks that turn keyword statements, comma lists, identifiers and big-integer literals
 * into lazy sequences of display containers, each tied to a source position. Each Function class
 * is an F# optimized closure. Its Invoke picks positions out of the position array by index and
 * passes them, with any already-folded child results, to a matching Sequence class. Each Sequence
 * yields keyword, bracket, comma or numeric containers in source order and splices in the
 * children's Result sequences. Nothing is built until enumeration, and every enumeration walks the
 * children again.
 */
using System.Collections;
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
    /// <summary>
    /// Needs at least two positions: p[0] and p[1] go, with both folded children, to
    /// WithDoSequence, and a shorter array makes the indexer throw. The class has no fields, so the
    /// single shared Instance can serve every fold.
    /// </summary>
    internal sealed class BlockFoldFunction
        : OptimizedClosures.FSharpFunc<NodePath, Folded<Expression, IEnumerable<Container>>, Folded<Statement, IEnumerable<Container>>, ImmutableArray<Position>, IEnumerable<Container>>
    {
        internal static readonly BlockFoldFunction Instance = new BlockFoldFunction();

        internal BlockFoldFunction()
        {
        }

        /// <summary>
        /// The node path is ignored here, as in every function in this group except the identifier
        /// one.
        /// </summary>
        public override IEnumerable<Container> Invoke(NodePath _ctx, Folded<Expression, IEnumerable<Container>> eacc, Folded<Statement, IEnumerable<Container>> sacc, ImmutableArray<Position> p)
        {
            return new WithDoSequence(eacc, sacc, p[0], p[1]);
        }
    }

    /// <summary>
    /// Yields exactly one keyword container, at the stored position, and has no children to splice
    /// in.
    /// </summary>
    internal sealed class ExitKeywordSequence : IEnumerable<Container>
    {
        private readonly Position exitPosition;

        public ExitKeywordSequence(Position exitPosition)
        {
            this.exitPosition = exitPosition;
        }

        /// <summary>
        /// This is an iterator method, so each call starts a fresh enumerator and the sequence can
        /// be enumerated more than once with the same result.
        /// </summary>
        public IEnumerator<Container> GetEnumerator()
        {
            yield return Container.NewKeywordContainer(exitPosition);
        }

        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }

    internal sealed class ExitKeywordFunction
        : OptimizedClosures.FSharpFunc<NodePath, ImmutableArray<Position>, IEnumerable<Container>>
    {
        internal static readonly ExitKeywordFunction Instance = new ExitKeywordFunction();

        internal ExitKeywordFunction()
        {
        }

        /// <summary>
        /// Only p[0] is read; any further positions in the array are ignored.
        /// </summary>
        public override IEnumerable<Container> Invoke(NodePath _ctx, ImmutableArray<Position> p)
        {
            return new ExitKeywordSequence(p[0]);
        }
    }

    /// <summary>
    /// Emits the keyword, then the left bracket, then the argument's containers, then the right
    /// bracket. For a call such as exit(x), the output is the keyword container, the '(' bracket,
    /// the containers for x, and the ')' bracket.
    /// </summary>
    internal sealed class ParenthesizedListSequence : IEnumerable<Container>
    {
        private readonly Folded<Expression, IEnumerable<Container>> eacc;
        private readonly Position exitPosition;
        private readonly Position leftParenPosition;
        private readonly Position rightParenPosition;

        public ParenthesizedListSequence(Folded<Expression, IEnumerable<Container>> eacc, Position exitPosition, Position leftParenPosition, Position rightParenPosition)
        {
            this.eacc = eacc;
            this.exitPosition = exitPosition;
            this.leftParenPosition = leftParenPosition;
            this.rightParenPosition = rightParenPosition;
        }

        public IEnumerator<Container> GetEnumerator()
        {
            yield return Container.NewKeywordContainer(exitPosition);
            yield return Container.NewBracketContainer(leftParenPosition);
            // The argument's Result is only read when enumeration reaches this point. If it yields
            // nothing, the two bracket containers come out next to each other.
            foreach (var container in eacc.Result)
            {
                yield return container;
            }
            yield return Container.NewBracketContainer(rightParenPosition);
        }

        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }

    internal sealed class ParenthesizedListFunction
        : OptimizedClosures.FSharpFunc<NodePath, Folded<Expression, IEnumerable<Container>>, ImmutableArray<Position>, IEnumerable<Container>>
    {
        internal static readonly ParenthesizedListFunction Instance = new ParenthesizedListFunction();

        internal ParenthesizedListFunction()
        {
        }

        public override IEnumerable<Container> Invoke(NodePath _ctx, Folded<Expression, IEnumerable<Container>> eacc, ImmutableArray<Position> p)
        {
            // The positions are taken by index: p[0] is the keyword, p[1] the left parenthesis and
            // p[2] the right one, so the array must hold at least three.
            return new ParenthesizedListSequence(eacc, p[0], p[1], p[2]);
        }
    }

    /// <summary>
    /// Same shape as the exit sequence: a single keyword container, at the break position.
    /// </summary>
    internal sealed class BreakKeywordSequence : IEnumerable<Container>
    {
        private readonly Position breakPosition;

        public BreakKeywordSequence(Position breakPosition)
        {
            this.breakPosition = breakPosition;
        }

        public IEnumerator<Container> GetEnumerator()
        {
            yield return Container.NewKeywordContainer(breakPosition);
        }

        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }

    internal sealed class BreakKeywordFunction
        : OptimizedClosures.FSharpFunc<NodePath, ImmutableArray<Position>, IEnumerable<Container>>
    {
        internal static readonly BreakKeywordFunction Instance = new BreakKeywordFunction();

        internal BreakKeywordFunction()
        {
        }

        public override IEnumerable<Container> Invoke(NodePath _ctx, ImmutableArray<Position> p)
        {
            return new BreakKeywordSequence(p[0]);
        }
    }

    /// <summary>
    /// Emits the keyword container first, then every container of the nested statement, with no
    /// brackets or separators between them.
    /// </summary>
    internal sealed class AssertErrorSequence : IEnumerable<Container>
    {
        private readonly Folded<Statement, IEnumerable<Container>> sacc;
        private readonly Position assertErrorPosition;

        public AssertErrorSequence(Folded<Statement, IEnumerable<Container>> sacc, Position assertErrorPosition)
        {
            this.sacc = sacc;
            this.assertErrorPosition = assertErrorPosition;
        }

        public IEnumerator<Container> GetEnumerator()
        {
            yield return Container.NewKeywordContainer(assertErrorPosition);
            foreach (var container in sacc.Result)
            {
                yield return container;
            }
        }

        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }

    internal sealed class AssertErrorFunction
        : OptimizedClosures.FSharpFunc<NodePath, Folded<Statement, IEnumerable<Container>>, ImmutableArray<Position>, IEnumerable<Container>>
    {
        internal static readonly AssertErrorFunction Instance = new AssertErrorFunction();

        internal AssertErrorFunction()
        {
        }

        public override IEnumerable<Container> Invoke(NodePath _ctx, Folded<Statement, IEnumerable<Container>> sacc, ImmutableArray<Position> p)
        {
            // The statement accumulator is passed through unchanged; only p[0] is used, as the
            // keyword position.
            return new AssertErrorSequence(sacc, p[0]);
        }
    }

    /// <summary>
    /// Emits the left operand's containers, one comma container, then the right operand's
    /// containers. Suppose the left accumulator's Result is itself a comma sequence for a and b,
    /// and the right operand is c. The output is then flat: a, comma, b, comma, c.
    /// </summary>
    internal sealed class CommaSeparatedSequence : IEnumerable<Container>
    {
        private readonly Folded<Expression, IEnumerable<Container>> leftAccumulator;
        private readonly Folded<Expression, IEnumerable<Container>> rightAccumulator;
        private readonly Position commaPosition;

        public CommaSeparatedSequence(Folded<Expression, IEnumerable<Container>> leftAccumulator, Folded<Expression, IEnumerable<Container>> rightAccumulator, Position commaPosition)
        {
            this.leftAccumulator = leftAccumulator;
            this.rightAccumulator = rightAccumulator;
            this.commaPosition = commaPosition;
        }

        public IEnumerator<Container> GetEnumerator()
        {
            foreach (var container in leftAccumulator.Result)
            {
                yield return container;
            }
            yield return Container.NewCommaContainer(commaPosition);
            foreach (var container in rightAccumulator.Result)
            {
                yield return container;
            }
        }

        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }

    internal sealed class CommaSeparatedFunction
        : OptimizedClosures.FSharpFunc<NodePath, Folded<Expression, IEnumerable<Container>>, Folded<Expression, IEnumerable<Container>>, ImmutableArray<Position>, IEnumerable<Container>>
    {
        internal static readonly CommaSeparatedFunction Instance = new CommaSeparatedFunction();

        internal CommaSeparatedFunction()
        {
        }

        /// <summary>
        /// Argument order matters: e1acc becomes the left side and e2acc the right, and p[0] is the
        /// comma's position.
        /// </summary>
        public override IEnumerable<Container> Invoke(NodePath _ctx, Folded<Expression, IEnumerable<Container>> e1acc, Folded<Expression, IEnumerable<Container>> e2acc, ImmutableArray<Position> p)
        {
            return new CommaSeparatedSequence(e1acc, e2acc, p[0]);
        }
    }

    /// <summary>
    /// The index and node path are kept so that the identifier is resolved only when the sequence
    /// is enumerated. Each enumeration calls ResolveIdentifierContainer again rather than reusing
    /// an earlier result.
    /// </summary>
    internal sealed class IdentifierLexSequence : IEnumerable<Container>
    {
        private readonly WorkspaceSymbolIndex index;
        private readonly NodePath ctx;
        private readonly Identifier id;

        public IdentifierLexSequence(WorkspaceSymbolIndex index, NodePath ctx, Identifier id)
        {
            this.index = index;
            this.ctx = ctx;
            this.id = id;
        }

        public IEnumerator<Container> GetEnumerator()
        {
            yield return ResolveIdentifierContainer(index, ctx, id);
        }

        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }

    /// <summary>
    /// This is the only function here that holds state, the workspace symbol index, so it is built
    /// per index instead of through a shared Instance. It is also the only one that passes the node
    /// path on, because resolution needs it.
    /// </summary>
    internal sealed class IdentifierLexFunction
        : OptimizedClosures.FSharpFunc<NodePath, Identifier, IEnumerable<Container>>
    {
        private readonly WorkspaceSymbolIndex index;

        internal IdentifierLexFunction(WorkspaceSymbolIndex index)
        {
            this.index = index;
        }

        public override IEnumerable<Container> Invoke(NodePath ctx, Identifier id)
        {
            return new IdentifierLexSequence(index, ctx, id);
        }
    }

    internal sealed partial class BigIntLiteralSequence : IEnumerable<Container>
    {
        private readonly Position bigIntPosition;

        public BigIntLiteralSequence(Position bigIntPosition)
        {
            this.bigIntPosition = bigIntPosition;
        }

        /// <summary>
        /// Yields a single numeric literal container at the literal's position; the literal's value
        /// itself is not carried in the container.
        /// </summary>
        public IEnumerator<Container> GetEnumerator()
        {
            yield return Container.NewNumericLiteralContainer(bigIntPosition);
        }

        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }
}
