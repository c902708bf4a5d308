/*
 * Builds flat, lazily produced sequences of display containers for counted for loops, for-in loops
 * and with-do statements. Each sequence interleaves keyword or operator containers, placed at
 * token positions, with the containers already folded for each sub-expression and the body
 * statement. The factories are F# closures that a fold calls: the for-loop factory takes the
 * context, three folded expressions and a direction, then returns a function still waiting for the
 * folded body and the position array. The for-in factory takes everything in one call. Nothing is
 * read from a folded result until a sequence is enumerated, and every enumeration reads the Result
 * properties again.
 */
using System.Collections;
using System.Collections.Generic;
using System.Collections.Immutable;
using Microsoft.FSharp.Core;

using Vallavan.Folder;
using Vallavan.Semantics;
using Vallavan.Syntax;

namespace Vallavan.Prism.ViewModel
{
  public static partial class CodeFormatter
  {
    /// <summary>
    /// Emits tokens in source order: for keyword, first expression, assign operator, second
    /// expression, direction keyword, third expression, do keyword, then the body statement.
    /// </summary>
    internal sealed class ForLoopSequence : IEnumerable<Container>
    {
      private readonly Folded<Expression, IEnumerable<Container>> firstExpression;
      private readonly Folded<Expression, IEnumerable<Container>> secondExpression;
      private readonly Folded<Expression, IEnumerable<Container>> thirdExpression;
      private readonly Folded<Statement, IEnumerable<Container>> statement;
      /// <summary>
      /// Each of these four positions turns into exactly one container. They come from the position
      /// array handed to the partial closure.
      /// </summary>
      private readonly Position forPosition;
      private readonly Position assignPosition;
      private readonly Position directionPosition;
      private readonly Position doPosition;

      public ForLoopSequence(
        Folded<Expression, IEnumerable<Container>> firstExpression,
        Folded<Expression, IEnumerable<Container>> secondExpression,
        Folded<Expression, IEnumerable<Container>> thirdExpression,
        Folded<Statement, IEnumerable<Container>> statement,
        Position forPosition,
        Position assignPosition,
        Position directionPosition,
        Position doPosition)
      {
        this.firstExpression = firstExpression;
        this.secondExpression = secondExpression;
        this.thirdExpression = thirdExpression;
        this.statement = statement;
        this.forPosition = forPosition;
        this.assignPosition = assignPosition;
        this.directionPosition = directionPosition;
        this.doPosition = doPosition;
      }

      /// <summary>
      /// Iterator body, so it runs only when enumerated. A loop with one container per expression
      /// and a one-container body yields 8 items: 4 token containers plus 4 folded ones.
      /// </summary>
      public IEnumerator<Container> GetEnumerator()
      {
        yield return Container.NewKeywordContainer(forPosition);
        foreach (Container container in firstExpression.Result)
        {
          yield return container;
        }
        // The assignment between the variable and the start value is built with the operator
        // constructor rather than the keyword one. It is the only non-keyword token in this
        // sequence.
        yield return Container.NewAssignOperatorContainer(assignPosition);
        foreach (Container container in secondExpression.Result)
        {
          yield return container;
        }
        // Only the position of the direction token reaches this class. The factory drops the
        // ForDirection value, so every direction gives the same keyword container.
        yield return Container.NewKeywordContainer(directionPosition);
        foreach (Container container in thirdExpression.Result)
        {
          yield return container;
        }
        yield return Container.NewKeywordContainer(doPosition);
        foreach (Container container in statement.Result)
        {
          yield return container;
        }
      }

      IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }

    /// <summary>
    /// Five-argument optimized closure whose result is itself a curried function of the folded
    /// statement and then the positions. The fold can therefore supply the body and positions in a
    /// later step.
    /// </summary>
    internal sealed class ForLoopFactory : OptimizedClosures.FSharpFunc<NodePath, Folded<Expression, IEnumerable<Container>>, Folded<Expression, IEnumerable<Container>>, ForDirection, Folded<Expression, IEnumerable<Container>>, FSharpFunc<Folded<Statement, IEnumerable<Container>>, FSharpFunc<ImmutableArray<Position>, IEnumerable<Container>>>>
    {
      /// <summary>
      /// The factory keeps no state, so one shared instance serves every for loop.
      /// </summary>
      internal static readonly ForLoopFactory Instance = new ForLoopFactory();

      internal ForLoopFactory()
      {
      }

      /// <summary>
      /// The context and direction are ignored. Only the three folded expressions are captured, in
      /// the partial closure returned here.
      /// </summary>
      public override FSharpFunc<Folded<Statement, IEnumerable<Container>>, FSharpFunc<ImmutableArray<Position>, IEnumerable<Container>>> Invoke(
        NodePath _ctx,
        Folded<Expression, IEnumerable<Container>> e1acc,
        Folded<Expression, IEnumerable<Container>> e2acc,
        ForDirection _d,
        Folded<Expression, IEnumerable<Container>> e3acc)
      {
        return new ForLoopPartial(e1acc, e2acc, e3acc);
      }
    }

    /// <summary>
    /// A two-argument optimized closure is also an FSharpFunc of the statement returning an
    /// FSharpFunc of the positions. That is why it fits the return type the factory declares.
    /// </summary>
    internal sealed class ForLoopPartial : OptimizedClosures.FSharpFunc<Folded<Statement, IEnumerable<Container>>, ImmutableArray<Position>, IEnumerable<Container>>
    {
      private readonly Folded<Expression, IEnumerable<Container>> e1acc;
      private readonly Folded<Expression, IEnumerable<Container>> e2acc;
      private readonly Folded<Expression, IEnumerable<Container>> e3acc;

      internal ForLoopPartial(
        Folded<Expression, IEnumerable<Container>> e1acc,
        Folded<Expression, IEnumerable<Container>> e2acc,
        Folded<Expression, IEnumerable<Container>> e3acc)
      {
        this.e1acc = e1acc;
        this.e2acc = e2acc;
        this.e3acc = e3acc;
      }

      /// <summary>
      /// Expects at least four positions: index 0 for the for keyword, 1 for the assign operator, 2
      /// for the direction keyword and 3 for do. Fewer makes the indexer throw, and any extra
      /// positions are ignored.
      /// </summary>
      public override IEnumerable<Container> Invoke(Folded<Statement, IEnumerable<Container>> sacc, ImmutableArray<Position> p)
      {
        Position item1 = p[0];
        Position item2 = p[1];
        Position item3 = p[2];
        Position item4 = p[3];
        return new ForLoopSequence(e1acc, e2acc, e3acc, sacc, item1, item2, item3, item4);
      }
    }

    /// <summary>
    /// Emits the leading keyword, first expression, in keyword, second expression, do keyword, then
    /// the body. Here the separator between the two expressions is a keyword container, unlike the
    /// assign operator in a counted loop.
    /// </summary>
    internal sealed class ForEachSequence : IEnumerable<Container>
    {
      private readonly Folded<Expression, IEnumerable<Container>> firstExpression;
      private readonly Folded<Expression, IEnumerable<Container>> secondExpression;
      private readonly Folded<Statement, IEnumerable<Container>> statement;
      private readonly Position forEachPosition;
      private readonly Position inPosition;
      private readonly Position doPosition;

      public ForEachSequence(
        Folded<Expression, IEnumerable<Container>> firstExpression,
        Folded<Expression, IEnumerable<Container>> secondExpression,
        Folded<Statement, IEnumerable<Container>> statement,
        Position forEachPosition,
        Position inPosition,
        Position doPosition)
      {
        this.firstExpression = firstExpression;
        this.secondExpression = secondExpression;
        this.statement = statement;
        this.forEachPosition = forEachPosition;
        this.inPosition = inPosition;
        this.doPosition = doPosition;
      }

      public IEnumerator<Container> GetEnumerator()
      {
        yield return Container.NewKeywordContainer(forEachPosition);
        foreach (Container container in firstExpression.Result)
        {
          yield return container;
        }
        yield return Container.NewKeywordContainer(inPosition);
        foreach (Container container in secondExpression.Result)
        {
          yield return container;
        }
        yield return Container.NewKeywordContainer(doPosition);
        foreach (Container container in statement.Result)
        {
          yield return container;
        }
      }

      IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }

    /// <summary>
    /// Unlike the for-loop factory, this one takes all five arguments at once. It builds the
    /// sequence directly, with no intermediate partial closure.
    /// </summary>
    internal sealed class ForEachFactory : OptimizedClosures.FSharpFunc<NodePath, Folded<Expression, IEnumerable<Container>>, Folded<Expression, IEnumerable<Container>>, Folded<Statement, IEnumerable<Container>>, ImmutableArray<Position>, IEnumerable<Container>>
    {
      internal static readonly ForEachFactory Instance = new ForEachFactory();

      internal ForEachFactory()
      {
      }

      /// <summary>
      /// The context is unused. Positions map as index 0 to the leading keyword, 1 to in and 2 to
      /// do, so the array needs at least three entries.
      /// </summary>
      public override IEnumerable<Container> Invoke(
        NodePath _ctx,
        Folded<Expression, IEnumerable<Container>> e1acc,
        Folded<Expression, IEnumerable<Container>> e2acc,
        Folded<Statement, IEnumerable<Container>> sacc,
        ImmutableArray<Position> p)
      {
        Position item1 = p[0];
        Position item2 = p[1];
        Position item3 = p[2];
        return new ForEachSequence(e1acc, e2acc, sacc, item1, item2, item3);
      }
    }

    /// <summary>
    /// Emits the with keyword, the expression's containers, the do keyword, then the body's
    /// containers. It has two token containers, one fewer than a for-in sequence.
    /// </summary>
    internal sealed class WithDoSequence : IEnumerable<Container>
    {
      private readonly Folded<Expression, IEnumerable<Container>> expression;
      private readonly Folded<Statement, IEnumerable<Container>> statement;
      private readonly Position withPosition;
      private readonly Position doPosition;

      public WithDoSequence(
        Folded<Expression, IEnumerable<Container>> expression,
        Folded<Statement, IEnumerable<Container>> statement,
        Position withPosition,
        Position doPosition)
      {
        this.expression = expression;
        this.statement = statement;
        this.withPosition = withPosition;
        this.doPosition = doPosition;
      }

      /// <summary>
      /// Like the other sequences, this is deferred. An empty folded expression still yields both
      /// keyword containers around the body.
      /// </summary>
      public IEnumerator<Container> GetEnumerator()
      {
        yield return Container.NewKeywordContainer(withPosition);
        foreach (Container container in expression.Result)
        {
          yield return container;
        }
        yield return Container.NewKeywordContainer(doPosition);
        foreach (Container container in statement.Result)
        {
          yield return container;
        }
      }

      IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }
  }
}
