/*
 * Turns parsed expressions and literal tokens into lazy sequences of Container values, each tied
 * to a source Position. Every class named as a builder exposes one shared Instance. Its Invoke
 * ignores the NodePath argument, reads fixed slots of the positions array and returns a sequence
 * object that does no work until it is enumerated. The literal and keyword sequences are explicit
 * state machines: GenerateNext advances a numeric state, stores the produced Container in current
 * and returns 1, or returns 0 once the terminal state is reached. Sequences over two operands open
 * each operand's enumerator in turn, so closing them early must dispose whichever enumerator is
 * still open.
 */
namespace Vallavan.Prism.ViewModel;

using System;
using System.Collections.Generic;
using System.Collections.Immutable;
using System.Runtime.CompilerServices;
using Microsoft.FSharp.Core;
using Microsoft.FSharp.Core.CompilerServices;
using Vallavan.Basis;
using Vallavan.Folder;
using Vallavan.Semantics;
using Vallavan.Syntax;

public static partial class CodeFormatter
{
  internal sealed partial class BracketedContainers : GeneratedSequenceBase<Container>
  {
    public override void Close()
    {
      Exception error = null;
      while (State != 7)
      {
        try
        {
          switch (State)
          {
            case 1:
            case 2:
              State = 7;
              LanguagePrimitives.IntrinsicFunctions.Dispose(@enum);
              break;
            case 4:
            case 5:
              State = 7;
              LanguagePrimitives.IntrinsicFunctions.Dispose(enum0);
              break;
          }
          State = 7;
          current = null;
        }
        catch (Exception ex)
        {
          error = ex is RuntimeWrappedException wrapped ? (Exception)wrapped.WrappedException : ex;
        }
      }
      if (error != null)
        throw error;
    }

    /// <summary>
    /// True exactly in the states where an operand enumerator is open, telling the caller that
    /// Close has something to release.
    /// </summary>
    public override bool CheckClose
    {
      get
      {
        switch (State)
        {
          case 1:
          case 2:
          case 4:
          case 5:
            return true;
          default:
            return false;
        }
      }
    }

    public override Container LastGenerated => current;

    /// <summary>
    /// Starts a new pass from state 0 with the same operands and bracket positions, so enumerating
    /// the same sequence twice re-reads both operands instead of resuming this instance.
    /// </summary>
    public override IEnumerator<Container> GetFreshEnumerator()
    {
      return new BracketedContainers(LeftFold, InnerFold, p_T_LBRACK, p_T_RBRACK, null, null, 0, null);
    }
  }

  [Serializable]
  internal sealed class BracketedPairBuilder : OptimizedClosures.FSharpFunc<NodePath, Folded<Expression, IEnumerable<Container>>, Folded<Expression, IEnumerable<Container>>, ImmutableArray<Position>, IEnumerable<Container>>
  {
    internal static readonly BracketedPairBuilder Instance = new BracketedPairBuilder();

    internal BracketedPairBuilder()
    {
    }

    /// <summary>
    /// The node path is ignored; p must hold at least two positions, read as the left and right
    /// bracket positions.
    /// </summary>
    public override IEnumerable<Container> Invoke(NodePath _ctx, Folded<Expression, IEnumerable<Container>> e1acc, Folded<Expression, IEnumerable<Container>> e2acc, ImmutableArray<Position> p)
    {
      return new BracketedContainers(e1acc, e2acc, p[0], p[1], null, null, 0, null);
    }
  }

  [Serializable]
  internal sealed class KeywordInBracketSequence : GeneratedSequenceBase<Container>
  {
    /// <summary>
    /// Operands whose Result sequences are emitted before the keyword and after the left bracket
    /// respectively.
    /// </summary>
    public Folded<Expression, IEnumerable<Container>> LeftOperand;
    public Folded<Expression, IEnumerable<Container>> RightOperand;
    public Position InKeywordPosition;
    public Position p_T_LBRACK;
    public Position p_T_RBRACK;
    /// <summary>
    /// Left operand enumerator, live only in states 1 and 2; enum0 plays the same role for the
    /// right operand in states 5 and 6.
    /// </summary>
    public IEnumerator<Container> @enum;
    public IEnumerator<Container> enum0;
    /// <summary>
    /// States: 0 start, 1-2 reading left, 3 keyword yielded, 4 left bracket yielded, 5-6 reading
    /// right, 7 right bracket yielded, 8 finished.
    /// </summary>
    public int StateCode;
    public Container current;

    public KeywordInBracketSequence(Folded<Expression, IEnumerable<Container>> e1acc, Folded<Expression, IEnumerable<Container>> e2acc, Position p_T_IN, Position p_T_LBRACK, Position p_T_RBRACK, IEnumerator<Container> @enum, IEnumerator<Container> enum0, int pc, Container current)
    {
      this.LeftOperand = e1acc;
      this.RightOperand = e2acc;
      this.InKeywordPosition = p_T_IN;
      this.p_T_LBRACK = p_T_LBRACK;
      this.p_T_RBRACK = p_T_RBRACK;
      this.@enum = @enum;
      this.enum0 = enum0;
      this.StateCode = pc;
      this.current = current;
    }

    /// <summary>
    /// Produces, in order, every container of the left operand, a keyword container at
    /// InKeywordPosition, a bracket container at p_T_LBRACK, every container of the right operand
    /// and a bracket container at p_T_RBRACK. For example, a left operand yielding two containers
    /// and a right operand yielding one give six items: L1, L2, keyword, left bracket, R1, right
    /// bracket; the next call, in state 7, moves to 8 and returns 0. The next argument is never
    /// assigned.
    /// </summary>
    public override int GenerateNext(ref IEnumerable<Container> next)
    {
      switch (StateCode)
      {
        // State 1 is seen on entry only if the previous MoveNext threw or pc was 1; the call then
        // skips straight to finishing the left operand instead of reading more.
        case 1:
          return FinishLeftOperand();
        case 2:
          return NextFromLeftOperand();
        case 3:
          StateCode = 4;
          current = Container.NewBracketContainer(p_T_LBRACK);
          return 1;
        case 4:
          // The right operand's Result is first touched here, after the keyword and left bracket
          // have both been yielded.
          enum0 = RightOperand.Result.GetEnumerator();
          StateCode = 5;
          return NextFromRightOperand();
        case 5:
          return FinishRightOperand();
        case 6:
          return NextFromRightOperand();
        case 7:
          StateCode = 8;
          current = null;
          return 0;
        case 8:
          current = null;
          return 0;
        default:
          // State 0, or any unlisted value, opens the left operand's enumerator; an empty left
          // operand goes straight to the keyword container.
          @enum = LeftOperand.Result.GetEnumerator();
          StateCode = 1;
          return NextFromLeftOperand();
      }
    }

    private int NextFromLeftOperand()
    {
      if (@enum.MoveNext())
      {
        Container item = @enum.Current;
        StateCode = 2;
        current = item;
        return 1;
      }
      return FinishLeftOperand();
    }

    private int FinishLeftOperand()
    {
      // StateCode is set to 8 before Dispose so that a throwing Dispose leaves the machine
      // finished and Close does not dispose the same enumerator again; only on success does it
      // move to 3 and yield the keyword.
      StateCode = 8;
      LanguagePrimitives.IntrinsicFunctions.Dispose(@enum);
      @enum = null;
      StateCode = 3;
      current = Container.NewKeywordContainer(InKeywordPosition);
      return 1;
    }

    private int NextFromRightOperand()
    {
      if (enum0.MoveNext())
      {
        Container item = enum0.Current;
        StateCode = 6;
        current = item;
        return 1;
      }
      return FinishRightOperand();
    }

    private int FinishRightOperand()
    {
      // Same ordering as FinishLeftOperand: terminal state first, then state 7 with the right
      // bracket as the last item.
      StateCode = 8;
      LanguagePrimitives.IntrinsicFunctions.Dispose(enum0);
      enum0 = null;
      StateCode = 7;
      current = Container.NewBracketContainer(p_T_RBRACK);
      return 1;
    }

    /// <summary>
    /// Works like BracketedContainers.Close with 8 as the terminal state. It disposes the left
    /// enumerator in states 1 and 2 or the right one in states 5 and 6, and rethrows the last
    /// captured exception once finished.
    /// </summary>
    public override void Close()
    {
      Exception error = null;
      while (StateCode != 8)
      {
        try
        {
          switch (StateCode)
          {
            case 1:
            case 2:
              StateCode = 8;
              LanguagePrimitives.IntrinsicFunctions.Dispose(@enum);
              break;
            case 5:
            case 6:
              StateCode = 8;
              LanguagePrimitives.IntrinsicFunctions.Dispose(enum0);
              break;
          }
          StateCode = 8;
          current = null;
        }
        catch (Exception ex)
        {
          error = ex is RuntimeWrappedException wrapped ? (Exception)wrapped.WrappedException : ex;
        }
      }
      if (error != null)
        throw error;
    }

    public override bool CheckClose
    {
      get
      {
        switch (StateCode)
        {
          case 1:
          case 2:
          case 5:
          case 6:
            return true;
          default:
            return false;
        }
      }
    }

    public override Container LastGenerated => current;

    /// <summary>
    /// Copies the operands and all three positions into a fresh state-0 instance, so each
    /// enumeration starts again from the left operand.
    /// </summary>
    public override IEnumerator<Container> GetFreshEnumerator()
    {
      return new KeywordInBracketSequence(LeftOperand, RightOperand, InKeywordPosition, p_T_LBRACK, p_T_RBRACK, null, null, 0, null);
    }
  }

  [Serializable]
  internal sealed class KeywordInBracketBuilder : OptimizedClosures.FSharpFunc<NodePath, Folded<Expression, IEnumerable<Container>>, Folded<Expression, IEnumerable<Container>>, ImmutableArray<Position>, IEnumerable<Container>>
  {
    internal static readonly KeywordInBracketBuilder Instance = new KeywordInBracketBuilder();

    internal KeywordInBracketBuilder()
    {
    }

    public override IEnumerable<Container> Invoke(NodePath _ctx, Folded<Expression, IEnumerable<Container>> e1acc, Folded<Expression, IEnumerable<Container>> e2acc, ImmutableArray<Position> p)
    {
      // Slot order in p is fixed: 0 is the in keyword, 1 the left bracket and 2 the right bracket,
      // so p needs at least three elements.
      return new KeywordInBracketSequence(e1acc, e2acc, p[0], p[1], p[2], null, null, 0, null);
    }
  }

  [Serializable]
  internal sealed class RealLiteralSequence : GeneratedSequenceBase<Container>
  {
    public Position p_T_REAL;
    public int StateCode;
    public Container current;

    public RealLiteralSequence(Position p_T_REAL, int pc, Container current)
    {
      this.p_T_REAL = p_T_REAL;
      this.StateCode = pc;
      this.current = current;
    }

    /// <summary>
    /// Yields exactly one numeric literal container at p_T_REAL. State 0 yields it and moves to 1.
    /// The next call moves to 2 and returns 0, and state 2 keeps returning 0 with current cleared.
    /// </summary>
    public override int GenerateNext(ref IEnumerable<Container> next)
    {
      switch (StateCode)
      {
        case 1:
          StateCode = 2;
          break;
        case 2:
          break;
        default:
          StateCode = 1;
          current = Container.NewNumericLiteralContainer(p_T_REAL);
          return 1;
      }
      current = null;
      return 0;
    }

    public override void Close()
    {
      // Nothing is held open, so closing only forces the terminal state; CheckClose is false for
      // the same reason.
      StateCode = 2;
    }

    public override bool CheckClose => false;

    public override Container LastGenerated => current;

    public override IEnumerator<Container> GetFreshEnumerator()
    {
      return new RealLiteralSequence(p_T_REAL, 0, null);
    }
  }

  [Serializable]
  internal sealed class RealLiteralBuilder : OptimizedClosures.FSharpFunc<NodePath, string, ImmutableArray<Position>, IEnumerable<Container>>
  {
    internal static readonly RealLiteralBuilder Instance = new RealLiteralBuilder();

    internal RealLiteralBuilder()
    {
    }

    /// <summary>
    /// The literal text in _s is not read; only the first position is used, so p must not be empty.
    /// </summary>
    public override IEnumerable<Container> Invoke(NodePath _ctx, string _s, ImmutableArray<Position> p)
    {
      return new RealLiteralSequence(p[0], 0, null);
    }
  }

  [Serializable]
  internal sealed class TextLiteralSequence : GeneratedSequenceBase<Container>
  {
    public Position p_T_STRING;
    public int StateCode;
    public Container current;

    public TextLiteralSequence(Position p_T_STRING, int pc, Container current)
    {
      this.p_T_STRING = p_T_STRING;
      this.StateCode = pc;
      this.current = current;
    }

    /// <summary>
    /// Same one-item pattern as RealLiteralSequence, yielding a text literal container at
    /// p_T_STRING.
    /// </summary>
    public override int GenerateNext(ref IEnumerable<Container> next)
    {
      switch (StateCode)
      {
        case 1:
          StateCode = 2;
          break;
        case 2:
          break;
        default:
          StateCode = 1;
          current = Container.NewTextLiteralContainer(p_T_STRING);
          return 1;
      }
      current = null;
      return 0;
    }

    public override void Close()
    {
      StateCode = 2;
    }

    public override bool CheckClose => false;

    public override Container LastGenerated => current;

    public override IEnumerator<Container> GetFreshEnumerator()
    {
      return new TextLiteralSequence(p_T_STRING, 0, null);
    }
  }

  [Serializable]
  internal sealed partial class TextLiteralSource : OptimizedClosures.FSharpFunc<NodePath, string, ImmutableArray<Position>, IEnumerable<Container>>
  {
    public string source;

    internal TextLiteralSource(string source) => this.source = source;
  }

  [Serializable]
  internal sealed class DateTimeLiteralSequence2 : GeneratedSequenceBase<Container>
  {
    public Position p_T_TIME;
    public int StateCode;
    public Container current;

    public DateTimeLiteralSequence2(Position p_T_TIME, int pc, Container current)
    {
      this.p_T_TIME = p_T_TIME;
      this.StateCode = pc;
      this.current = current;
    }

    /// <summary>
    /// Same one-item pattern, yielding a date-time literal container at p_T_TIME.
    /// </summary>
    public override int GenerateNext(ref IEnumerable<Container> next)
    {
      switch (StateCode)
      {
        case 1:
          StateCode = 2;
          break;
        case 2:
          break;
        default:
          StateCode = 1;
          current = Container.NewDateTimeLiteralContainer(p_T_TIME);
          return 1;
      }
      current = null;
      return 0;
    }

    public override void Close()
    {
      StateCode = 2;
    }

    public override bool CheckClose => false;

    public override Container LastGenerated => current;

    public override IEnumerator<Container> GetFreshEnumerator()
    {
      return new DateTimeLiteralSequence2(p_T_TIME, 0, null);
    }
  }

  [Serializable]
  internal sealed class DateTimeLiteralBuilder : OptimizedClosures.FSharpFunc<NodePath, string, ImmutableArray<Position>, IEnumerable<Container>>
  {
    internal static readonly DateTimeLiteralBuilder Instance = new DateTimeLiteralBuilder();

    internal DateTimeLiteralBuilder()
    {
    }

    /// <summary>
    /// Like RealLiteralBuilder, reads only p[0] and ignores the text.
    /// </summary>
    public override IEnumerable<Container> Invoke(NodePath _ctx, string _s, ImmutableArray<Position> p)
    {
      return new DateTimeLiteralSequence2(p[0], 0, null);
    }
  }

  [Serializable]
  internal sealed class BooleanLiteralSequence : GeneratedSequenceBase<Container>
  {
    public Position p_T_TRUE;
    public int StateCode;
    public Container current;

    public BooleanLiteralSequence(Position p_T_TRUE, int pc, Container current)
    {
      this.p_T_TRUE = p_T_TRUE;
      this.StateCode = pc;
      this.current = current;
    }

    /// <summary>
    /// Yields one boolean literal container at p_T_TRUE, following the same 0, 1, 2 state pattern
    /// as the other literal sequences.
    /// </summary>
    public override int GenerateNext(ref IEnumerable<Container> next)
    {
      switch (StateCode)
      {
        case 1:
          StateCode = 2;
          break;
        case 2:
          break;
        default:
          StateCode = 1;
          current = Container.NewBooleanLiteralContainer(p_T_TRUE);
          return 1;
      }
      current = null;
      return 0;
    }

    public override void Close()
    {
      StateCode = 2;
    }

    public override bool CheckClose => false;

    public override Container LastGenerated => current;

    public override IEnumerator<Container> GetFreshEnumerator()
    {
      return new BooleanLiteralSequence(p_T_TRUE, 0, null);
    }
  }

  [Serializable]
  internal sealed class BooleanLiteralBuilder : OptimizedClosures.FSharpFunc<NodePath, ImmutableArray<Position>, IEnumerable<Container>>
  {
    internal static readonly BooleanLiteralBuilder Instance = new BooleanLiteralBuilder();

    internal BooleanLiteralBuilder()
    {
    }

    /// <summary>
    /// Takes no literal text, unlike the other literal builders; the single position p[0] is all
    /// the boolean container gets.
    /// </summary>
    public override IEnumerable<Container> Invoke(NodePath _ctx, ImmutableArray<Position> p)
    {
      return new BooleanLiteralSequence(p[0], 0, null);
    }
  }

  [Serializable]
  internal sealed partial class LineTokenEnumerator : GeneratedSequenceBase<Container>
  {
    /// <summary>
    /// A reference cell, so a change to its contents is seen by every holder of the same cell, not
    /// only by this enumerator.
    /// </summary>
    public FSharpRef<int> offset;
    public string text;
    public int commentStart;
    public int commentStop;
    public LineTokenInfo token;
    public string str;
    public StringRange trimRange;
    public IEnumerator<LineToken> @enum;
    public int StateCode;
    public Container current;

    /// <summary>
    /// Stores every argument as given; pc becomes the starting StateCode, as in the other
    /// sequences.
    /// </summary>
    public LineTokenEnumerator(FSharpRef<int> offset, string text, int commentStart, int commentStop, LineTokenInfo token, string str, StringRange trimRange, IEnumerator<LineToken> @enum, int pc, Container current)
    {
      this.offset = offset;
      this.text = text;
      this.commentStart = commentStart;
      this.commentStop = commentStop;
      this.token = token;
      this.str = str;
      this.trimRange = trimRange;
      this.@enum = @enum;
      this.StateCode = pc;
      this.current = current;
    }
  }
}
