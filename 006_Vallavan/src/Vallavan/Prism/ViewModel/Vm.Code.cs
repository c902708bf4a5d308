/*
 * Turns syntax nodes into lazily built sequences of Container view models, each tied to the
 * positions of its tokens. The node kinds are parentheses, date and time-date literals, false,
 * integers, and unary and binary expressions. Each handler is an FSharpFunc whose Invoke reads
 * positions from the ImmutableArray and creates a sequence at pc 0. Each sequence's GenerateNext
 * is a state machine driven by pc: it returns 1 after setting current, 2 after placing a nested
 * sequence in next to be enumerated in its place, and 0 when done. GetFreshEnumerator restarts
 * from state 0, and Close and CheckClose release any inner enumerator. Handlers without captured
 * state share one static Instance, while those that need the workspace symbol index carry it into
 * every sequence they build.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Immutable;
using System.Diagnostics;
using System.Runtime.CompilerServices;
using Microsoft.FSharp.Core;
using Microsoft.FSharp.Core.CompilerServices;
using Microsoft.FSharp.Collections;
using Vallavan.Semantics;
using Vallavan.Syntax;
namespace Vallavan.Prism.ViewModel
{
  public static partial class CodeViewModels
  {
    internal sealed partial class ParenthesisSequence : GeneratedSequenceBase<CodeViewModels.Container>
    {
      public override void Close()
      {
        Exception ex = null;
        while (pc != 6)
        {
          try
          {
            if (pc == 3 || pc == 4)
            {
              pc = 6;
              LanguagePrimitives.IntrinsicFunctions.Dispose<IEnumerator<CodeViewModels.Container>>(@enum);
            }
            pc = 6;
            current = (CodeViewModels.Container) null;
          }
          catch (Exception error)
          {
            ex = error;
          }
        }
        if (!object.ReferenceEquals(ex, (object) null))
          throw ex;
      }

      /// <summary>
      /// True only in states 3 and 4, where an inner enumerator is held and Close has something to
      /// release. Every other state, including finished state 6, reports false.
      /// </summary>
      public override bool CheckClose
      {
        get
        {
          switch (pc)
          {
            case 0:
            case 1:
            case 2:
            case 5:
            case 6:
              return false;
            case 3:
            case 4:
              return true;
            default:
              return false;
          }
        }
      }

      [DebuggerNonUserCode]
      public override CodeViewModels.Container LastGenerated => this.current;

      /// <summary>
      /// Builds a new instance from the captured index, context, identifier, folded operand and
      /// both parenthesis positions, with pc 0 and no inner enumerator. Each enumeration therefore
      /// starts from the beginning instead of sharing this object's progress.
      /// </summary>
      [DebuggerNonUserCode]
      public override IEnumerator<CodeViewModels.Container> GetFreshEnumerator() => (IEnumerator<CodeViewModels.Container>) new CodeViewModels.ParenthesisSequence(this.index, this.ctx, this.id, this.eacc, this.p_T_LPAR, this.p_T_RPAR, (IEnumerator<CodeViewModels.Container>) null, 0, (CodeViewModels.Container) null);
    }

    /// <summary>
    /// Closure that receives the node path, identifier, folded inner expression and token
    /// positions, and returns a ParenthesisSequence. It carries the workspace symbol index given at
    /// construction into every sequence it creates.
    /// </summary>
    [Serializable]
    internal sealed class ParenthesisHandler : OptimizedClosures.FSharpFunc<Vallavan.Semantics.NodePath, Identifier, Folder.Folded<Expression, IEnumerable<CodeViewModels.Container>>, ImmutableArray<Position>, IEnumerable<CodeViewModels.Container>>
    {
      public Vallavan.Index.Symbol.WorkspaceSymbolIndex index;

      [DebuggerNonUserCode]
      internal ParenthesisHandler(Vallavan.Index.Symbol.WorkspaceSymbolIndex index) => this.index = index;

      public override IEnumerable<CodeViewModels.Container> Invoke(
        Vallavan.Semantics.NodePath ctx,
        Identifier id,
        Folder.Folded<Expression, IEnumerable<CodeViewModels.Container>> eacc,
        ImmutableArray<Position> p)
      {
        // p must hold at least two positions: the first is used as the left parenthesis position
        // and the second as the right. A shorter array throws here, when the handler is invoked,
        // not later during enumeration.
        var position1 = p[0];
        var position2 = p[1];
        // Nothing is enumerated yet; the sequence starts in state 0 with no inner enumerator and
        // no current item.
        return (IEnumerable<CodeViewModels.Container>) new CodeViewModels.ParenthesisSequence(this.index, ctx, id, eacc, position1, position2, (IEnumerator<CodeViewModels.Container>) null, 0, (CodeViewModels.Container) null);
      }
    }

    /// <summary>
    /// Sequence of exactly one Container: a date-time literal container at the date token's
    /// position.
    /// </summary>
    [Serializable]
    [CompilationMapping(SourceConstructFlags.Closure)]
    internal sealed class DateLiteralSequence : GeneratedSequenceBase<CodeViewModels.Container>
    {
      public Position p_T_DATE;

      /// <summary>
      /// States: 0 not started, 1 the single container has been yielded, 2 finished.
      /// </summary>
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      public int pc;

      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      public CodeViewModels.Container current;

      public DateLiteralSequence(Position p_T_DATE, int pc, CodeViewModels.Container current)
      {
        this.p_T_DATE = p_T_DATE;
        this.pc = pc;
        this.current = current;
      }

      /// <summary>
      /// The first call (pc 0, or any other unlisted value through default) yields the container
      /// and returns 1. The next call moves to 2 and returns 0, and later calls keep returning 0
      /// with current cleared. next is never assigned because there is no nested sequence to
      /// splice.
      /// </summary>
      public override int GenerateNext(ref IEnumerable<CodeViewModels.Container> next)
      {
        switch (this.pc)
        {
          case 2:
            break;
          case 1:
            this.pc = 2;
            break;
          default:
            this.pc = 1;
            this.current = CodeViewModels.Container.NewDateTimeLiteralContainer(this.p_T_DATE);
            return 1;
        }
        this.current = (CodeViewModels.Container) null;
        return 0;
      }

      /// <summary>
      /// Holds no enumerator or other resource, so closing only marks the sequence finished.
      /// </summary>
      public override void Close() => this.pc = 2;

      /// <summary>
      /// Every state reports false because this sequence never owns an inner enumerator.
      /// </summary>
      public override bool CheckClose
      {
        get
        {
          switch (this.pc)
          {
            case 0:
            case 2:
              return false;
            case 1:
              return false;
            default:
              return false;
          }
        }
      }

      /// <summary>
      /// The item set by the last GenerateNext that returned 1; null before the first yield and
      /// after the end.
      /// </summary>
      [DebuggerNonUserCode]
      public override CodeViewModels.Container LastGenerated => this.current;

      /// <summary>
      /// Restarts at pc 0 with the same date position, so the single container can be produced
      /// again.
      /// </summary>
      [DebuggerNonUserCode]
      public override IEnumerator<CodeViewModels.Container> GetFreshEnumerator() => (IEnumerator<CodeViewModels.Container>) new CodeViewModels.DateLiteralSequence(this.p_T_DATE, 0, (CodeViewModels.Container) null);
    }

    /// <summary>
    /// Ignores the node path and the literal text; only the first entry of p is used, so p must not
    /// be empty.
    /// </summary>
    [Serializable]
    internal sealed class DateLiteralHandler : OptimizedClosures.FSharpFunc<Vallavan.Semantics.NodePath, string, ImmutableArray<Position>, IEnumerable<CodeViewModels.Container>>
    {
      [DebuggerNonUserCode]
      internal DateLiteralHandler()
      {
      }

      public override IEnumerable<CodeViewModels.Container> Invoke(
        Vallavan.Semantics.NodePath _ctx,
        string _d,
        ImmutableArray<Position> p)
      {
        var position = p[0];
        return (IEnumerable<CodeViewModels.Container>) new CodeViewModels.DateLiteralSequence(position, 0, (CodeViewModels.Container) null);
      }

      /// <summary>
      /// Holds no state, so one shared instance serves every invocation.
      /// </summary>
      internal static readonly CodeViewModels.DateLiteralHandler Instance = new CodeViewModels.DateLiteralHandler();
    }

    /// <summary>
    /// Same shape as DateLiteralSequence, for the T_TIMEDATE token.
    /// </summary>
    [Serializable]
    [CompilationMapping(SourceConstructFlags.Closure)]
    internal sealed class TimeDateLiteralSequence : GeneratedSequenceBase<CodeViewModels.Container>
    {
      /// <summary>
      /// Position of the time-date token; the only item yielded is a DateTimeLiteralContainer built
      /// from it, the same container kind the date sequence produces.
      /// </summary>
      public Position p_T_TIMEDATE;

      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      public int pc;

      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      public CodeViewModels.Container current;

      public TimeDateLiteralSequence(Position p_T_TIMEDATE, int pc, CodeViewModels.Container current)
      {
        this.p_T_TIMEDATE = p_T_TIMEDATE;
        this.pc = pc;
        this.current = current;
      }

      /// <summary>
      /// Same three-state walk as the date sequence: yield once in state 0, move to 2 on the next
      /// call, then keep returning 0.
      /// </summary>
      public override int GenerateNext(ref IEnumerable<CodeViewModels.Container> next)
      {
        switch (this.pc)
        {
          case 2:
            break;
          case 1:
            this.pc = 2;
            break;
          default:
            this.pc = 1;
            this.current = CodeViewModels.Container.NewDateTimeLiteralContainer(this.p_T_TIMEDATE);
            return 1;
        }
        this.current = (CodeViewModels.Container) null;
        return 0;
      }

      /// <summary>
      /// Nothing to release; closing just jumps to the finished state.
      /// </summary>
      public override void Close() => this.pc = 2;

      /// <summary>
      /// Always false, since no inner enumerator is ever held.
      /// </summary>
      public override bool CheckClose
      {
        get
        {
          switch (this.pc)
          {
            case 0:
            case 2:
              return false;
            case 1:
              return false;
            default:
              return false;
          }
        }
      }

      [DebuggerNonUserCode]
      public override CodeViewModels.Container LastGenerated => this.current;

      /// <summary>
      /// A fresh enumeration begins again at pc 0 with current null.
      /// </summary>
      [DebuggerNonUserCode]
      public override IEnumerator<CodeViewModels.Container> GetFreshEnumerator() => (IEnumerator<CodeViewModels.Container>) new CodeViewModels.TimeDateLiteralSequence(this.p_T_TIMEDATE, 0, (CodeViewModels.Container) null);
    }

    /// <summary>
    /// Ignores the node path and the text, and passes only the first position to the sequence.
    /// </summary>
    [Serializable]
    internal sealed class TimeDateLiteralHandler : OptimizedClosures.FSharpFunc<Vallavan.Semantics.NodePath, string, ImmutableArray<Position>, IEnumerable<CodeViewModels.Container>>
    {
      [DebuggerNonUserCode]
      internal TimeDateLiteralHandler()
      {
      }

      public override IEnumerable<CodeViewModels.Container> Invoke(
        Vallavan.Semantics.NodePath _ctx,
        string _d,
        ImmutableArray<Position> p)
      {
        var position = p[0];
        return (IEnumerable<CodeViewModels.Container>) new CodeViewModels.TimeDateLiteralSequence(position, 0, (CodeViewModels.Container) null);
      }

      /// <summary>
      /// Holds no state, so one instance is reused for every call.
      /// </summary>
      internal static readonly CodeViewModels.TimeDateLiteralHandler Instance = new CodeViewModels.TimeDateLiteralHandler();
    }

    /// <summary>
    /// Yields a single BooleanLiteralContainer at the false token's position, using the same states
    /// 0, 1 and 2 as the date sequence.
    /// </summary>
    [Serializable]
    [CompilationMapping(SourceConstructFlags.Closure)]
    internal sealed class FalseLiteralSequence : GeneratedSequenceBase<CodeViewModels.Container>
    {
      public Position p_T_FALSE;

      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      public int pc;

      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      public CodeViewModels.Container current;

      public FalseLiteralSequence(Position p_T_FALSE, int pc, CodeViewModels.Container current)
      {
        this.p_T_FALSE = p_T_FALSE;
        this.pc = pc;
        this.current = current;
      }

      /// <summary>
      /// State 0 (or any unlisted value) yields the boolean container and returns 1. State 1 moves
      /// to 2 and returns 0, and state 2 stays finished.
      /// </summary>
      public override int GenerateNext(ref IEnumerable<CodeViewModels.Container> next)
      {
        switch (this.pc)
        {
          case 2:
            break;
          case 1:
            this.pc = 2;
            break;
          default:
            this.pc = 1;
            this.current = CodeViewModels.Container.NewBooleanLiteralContainer(this.p_T_FALSE);
            return 1;
        }
        this.current = (CodeViewModels.Container) null;
        return 0;
      }

      /// <summary>
      /// No inner enumerator exists, so closing only sets the finished state.
      /// </summary>
      public override void Close() => this.pc = 2;

      public override bool CheckClose
      {
        get
        {
          switch (this.pc)
          {
            case 0:
            case 2:
              return false;
            case 1:
              return false;
            default:
              return false;
          }
        }
      }

      [DebuggerNonUserCode]
      public override CodeViewModels.Container LastGenerated => this.current;

      [DebuggerNonUserCode]
      public override IEnumerator<CodeViewModels.Container> GetFreshEnumerator() => (IEnumerator<CodeViewModels.Container>) new CodeViewModels.FalseLiteralSequence(this.p_T_FALSE, 0, (CodeViewModels.Container) null);
    }

    /// <summary>
    /// Takes only a node path, which it ignores, and the positions, of which the first must exist.
    /// </summary>
    [Serializable]
    internal sealed class FalseLiteralHandler : OptimizedClosures.FSharpFunc<Vallavan.Semantics.NodePath, ImmutableArray<Position>, IEnumerable<CodeViewModels.Container>>
    {
      [DebuggerNonUserCode]
      internal FalseLiteralHandler()
      {
      }

      public override IEnumerable<CodeViewModels.Container> Invoke(
        Vallavan.Semantics.NodePath _ctx,
        ImmutableArray<Position> p)
      {
        var position = p[0];
        return (IEnumerable<CodeViewModels.Container>) new CodeViewModels.FalseLiteralSequence(position, 0, (CodeViewModels.Container) null);
      }

      /// <summary>
      /// Holds no state; shared by all callers.
      /// </summary>
      internal static readonly CodeViewModels.FalseLiteralHandler Instance = new CodeViewModels.FalseLiteralHandler();
    }

    /// <summary>
    /// Yields either one NumericLiteralContainer or, when the integer matches the first argument of
    /// an enclosing call, the whole sequence returned by jvz in its place.
    /// </summary>
    [Serializable]
    [CompilationMapping(SourceConstructFlags.Closure)]
    internal sealed class NumberLiteralSequence : GeneratedSequenceBase<CodeViewModels.Container>
    {
      public Vallavan.Index.Symbol.WorkspaceSymbolIndex index;
      public Vallavan.Semantics.NodePath ctx;
      /// <summary>
      /// Integer value of the literal, compared with the value of the call's first argument.
      /// </summary>
      public int n;
      /// <summary>
      /// Full position array; GenerateNext reads its first entry again in the call branch.
      /// </summary>
      public ImmutableArray<Position> p;
      public Position p_T_INT;

      /// <summary>
      /// States: 0 start; 1 after handing over jvz's sequence; 2 after yielding the literal inside
      /// a call; 3 after yielding it outside a call; 4 finished.
      /// </summary>
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      public int pc;

      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      public CodeViewModels.Container current;

      public NumberLiteralSequence(
        Vallavan.Index.Symbol.WorkspaceSymbolIndex index,
        Vallavan.Semantics.NodePath ctx,
        int n,
        ImmutableArray<Position> p,
        Position p_T_INT,
        int pc,
        CodeViewModels.Container current)
      {
        this.index = index;
        this.ctx = ctx;
        this.n = n;
        this.p = p;
        this.p_T_INT = p_T_INT;
        this.pc = pc;
        this.current = current;
      }

      /// <summary>
      /// States 1, 2 and 3 all lead to 4 and return 0, so every path produces either one container
      /// or one spliced sequence and then ends.
      /// </summary>
      public override int GenerateNext(ref IEnumerable<CodeViewModels.Container> next)
      {
        switch (this.pc)
        {
          case 4:
            break;
          case 1:
          case 2:
          case 3:
            this.pc = 4;
            break;
          default:
            // Only a CallStep context can reach the jvz branch; any other path yields one
            // NumericLiteralContainer and moves to state 3.
            if (this.ctx is Vallavan.Semantics.NodePath.CallStep step)
            {
              Vallavan.Semantics.CallExpression node = step.Item.Node;
              var position = this.p[0];
              FSharpOption<Position> some = (FSharpOption<Position>) null;
              FSharpOption<Expression> fsharpOption = SeqModule.TryHead<Expression>((IEnumerable<Expression>) node.Arguments);
              // Example: n = 5 and the call's first argument is Integer 5 with positions [q], so
              // some becomes Some q. If that argument is Integer 7, is not an integer, or
              // Arguments is empty, some stays None, which is null.
              if (fsharpOption != null && fsharpOption.Value is Expression.Integer i && i.Item.Item1 == this.n)
                some = SeqModule.TryHead<Position>((IList<Position>) i.Item.Item2);
              FSharpOption<Position> fsharpOption1 = some;
              // No matching first argument: yield the plain numeric container now and end on the
              // following call.
              if (fsharpOption1 == null)
              {
                this.pc = 2;
                this.current = CodeViewModels.Container.NewNumericLiteralContainer(this.p_T_INT);
                return 1;
              }
              this.pc = 1;
              // Returning 2 makes the caller enumerate the sequence placed in next in place of
              // this one. When that sequence runs out, GenerateNext is called again in state 1,
              // which moves to 4 and ends.
              next = CodeViewModels.jvz(this.index, this.ctx, this.n, this.p_T_INT, node, position, fsharpOption1, null);
              return 2;
            }
            this.pc = 3;
            this.current = CodeViewModels.Container.NewNumericLiteralContainer(this.p_T_INT);
            return 1;
        }
        this.current = (CodeViewModels.Container) null;
        return 0;
      }

      /// <summary>
      /// No inner enumerator is held here, so closing only sets state 4.
      /// </summary>
      public override void Close() => this.pc = 4;

      /// <summary>
      /// Every state reports false because the spliced sequence is enumerated by the caller, not
      /// owned through a field.
      /// </summary>
      public override bool CheckClose
      {
        get
        {
          switch (this.pc)
          {
            case 0:
            case 4:
              return false;
            case 1:
              return false;
            case 2:
              return false;
            case 3:
              return false;
            default:
              return false;
          }
        }
      }

      [DebuggerNonUserCode]
      public override CodeViewModels.Container LastGenerated => this.current;

      /// <summary>
      /// Rebuilds from every captured value with pc 0, so the call check and the jvz lookup run
      /// again on each enumeration.
      /// </summary>
      [DebuggerNonUserCode]
      public override IEnumerator<CodeViewModels.Container> GetFreshEnumerator() => (IEnumerator<CodeViewModels.Container>) new CodeViewModels.NumberLiteralSequence(this.index, this.ctx, this.n, this.p, this.p_T_INT, 0, (CodeViewModels.Container) null);
    }

    /// <summary>
    /// Captures the workspace symbol index so that each sequence it creates can pass it to jvz.
    /// </summary>
    [Serializable]
    internal sealed class NumberLiteralHandler : OptimizedClosures.FSharpFunc<Vallavan.Semantics.NodePath, int, ImmutableArray<Position>, IEnumerable<CodeViewModels.Container>>
    {
      public Vallavan.Index.Symbol.WorkspaceSymbolIndex index;

      [DebuggerNonUserCode]
      internal NumberLiteralHandler(Vallavan.Index.Symbol.WorkspaceSymbolIndex index) => this.index = index;

      public override IEnumerable<CodeViewModels.Container> Invoke(Vallavan.Semantics.NodePath ctx, int n, ImmutableArray<Position> p)
      {
        // The first position is stored as the literal's own position, while the whole array is
        // also kept for the call branch.
        var position = p[0];
        return (IEnumerable<CodeViewModels.Container>) new CodeViewModels.NumberLiteralSequence(this.index, ctx, n, p, position, 0, (CodeViewModels.Container) null);
      }
    }

    /// <summary>
    /// Yields an operator container for the unary operator first, then every container of the
    /// operand, in that order.
    /// </summary>
    [Serializable]
    [CompilationMapping(SourceConstructFlags.Closure)]
    internal sealed class UnaryExpressionSequence : GeneratedSequenceBase<CodeViewModels.Container>
    {
      public UnaryOperator op;
      /// <summary>
      /// Folded operand; its Result is the operand's container sequence, spliced in after the
      /// operator.
      /// </summary>
      public Folder.Folded<Expression, IEnumerable<CodeViewModels.Container>> eacc;
      public Position p_UnaryOp;

      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      public IEnumerator<CodeViewModels.Container> @enum;

      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      public int pc;

      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      public CodeViewModels.Container current;

      public UnaryExpressionSequence(
        UnaryOperator op,
        Folder.Folded<Expression, IEnumerable<CodeViewModels.Container>> eacc,
        Position p_UnaryOp,
        IEnumerator<CodeViewModels.Container> @enum,
        int pc,
        CodeViewModels.Container current)
      {
        this.op = op;
        this.eacc = eacc;
        this.p_UnaryOp = p_UnaryOp;
        this.@enum = @enum;
        this.pc = pc;
        this.current = current;
      }

      /// <summary>
      /// State 0 yields the operator container. States 1 and 2 fall through to hand over
      /// eacc.Result and enter 5. State 5 ends on return from the operand sequence, and 6 stays
      /// finished.
      /// </summary>
      public override int GenerateNext(ref IEnumerable<CodeViewModels.Container> next)
      {
        switch (this.pc)
        {
          case 1:
          case 2:
            break;
          // States 3 and 4 are the ones that hold @enum: 4 keeps yielding from it while MoveNext
          // succeeds, and both dispose it and clear the field before finishing.
          case 3:
            this.pc = 6;
            LanguagePrimitives.IntrinsicFunctions.Dispose<IEnumerator<CodeViewModels.Container>>(this.@enum);
            this.@enum = (IEnumerator<CodeViewModels.Container>) null;
            break;
          case 4:
            if (((IEnumerator) this.@enum).MoveNext())
            {
              this.pc = 4;
              this.current = this.@enum.Current;
              return 1;
            }
            this.pc = 6;
            LanguagePrimitives.IntrinsicFunctions.Dispose<IEnumerator<CodeViewModels.Container>>(this.@enum);
            this.@enum = (IEnumerator<CodeViewModels.Container>) null;
            break;
          // Back from the spliced operand sequence: mark finished and stop.
          case 5:
            this.pc = 6;
            this.current = (CodeViewModels.Container) null;
            return 0;
          case 6:
            this.current = (CodeViewModels.Container) null;
            return 0;
          default:
            // Not gets a TextOperatorContainer, while Minus and Plus share a
            // SymbolOperatorContainer; each is placed at the operator token's position.
            switch (this.op)
            {
              case UnaryOperator.Not:
                this.pc = 1;
                this.current = CodeViewModels.Container.NewTextOperatorContainer(this.p_UnaryOp);
                return 1;
              case UnaryOperator.Minus:
              case UnaryOperator.Plus:
                this.pc = 2;
                this.current = CodeViewModels.Container.NewSymbolOperatorContainer(this.p_UnaryOp);
                return 1;
              default:
                // Any other operator value fails the match here, on the first MoveNext rather than
                // when the sequence is created.
                throw new MatchFailureException("C:\\workspace\\repos\\vallavan-prism\\PrismForAL\\src\\Prism.Core\\Vm.Code.fs", 1244, 38);
            }
        }
        // Reached from states 1 and 2 once the operator has been yielded. Returning 2 hands the
        // operand's sequence to the caller, and state 5 finishes when control returns.
        this.pc = 5;
        next = this.eacc.Result;
        return 2;
      }

      public override void Close()
      {
        Exception ex = null;
        while (this.pc != 6)
        {
          try
          {
            if (this.pc == 3 || this.pc == 4)
            {
              this.pc = 6;
              LanguagePrimitives.IntrinsicFunctions.Dispose<IEnumerator<CodeViewModels.Container>>(this.@enum);
            }
            this.pc = 6;
            this.current = (CodeViewModels.Container) null;
          }
          catch (Exception error)
          {
            ex = error;
          }
        }
        if (object.ReferenceEquals(ex, (object) null))
          return;
        throw ex;
      }

      public override bool CheckClose
      {
        get
        {
          switch (this.pc)
          {
            case 0:
            case 1:
            case 2:
            case 5:
            case 6:
              return false;
            case 3:
            case 4:
              return true;
            default:
              return false;
          }
        }
      }

      [DebuggerNonUserCode]
      public override CodeViewModels.Container LastGenerated => this.current;

      /// <summary>
      /// Restarts from pc 0 with a null enumerator, reusing the same operator, folded operand and
      /// position.
      /// </summary>
      [DebuggerNonUserCode]
      public override IEnumerator<CodeViewModels.Container> GetFreshEnumerator() => (IEnumerator<CodeViewModels.Container>) new CodeViewModels.UnaryExpressionSequence(this.op, this.eacc, this.p_UnaryOp, (IEnumerator<CodeViewModels.Container>) null, 0, (CodeViewModels.Container) null);
    }

    /// <summary>
    /// Ignores the node path and passes the operator, folded operand and first position to a new
    /// sequence. p must hold at least one position.
    /// </summary>
    [Serializable]
    internal sealed class UnaryExpressionHandler : OptimizedClosures.FSharpFunc<Vallavan.Semantics.NodePath, UnaryOperator, Folder.Folded<Expression, IEnumerable<CodeViewModels.Container>>, ImmutableArray<Position>, IEnumerable<CodeViewModels.Container>>
    {
      [DebuggerNonUserCode]
      internal UnaryExpressionHandler()
      {
      }

      public override IEnumerable<CodeViewModels.Container> Invoke(
        Vallavan.Semantics.NodePath _ctx,
        UnaryOperator op,
        Folder.Folded<Expression, IEnumerable<CodeViewModels.Container>> eacc,
        ImmutableArray<Position> p)
      {
        // The single position used here is the unary operator token's position.
        var position = p[0];
        return (IEnumerable<CodeViewModels.Container>) new CodeViewModels.UnaryExpressionSequence(op, eacc, position, (IEnumerator<CodeViewModels.Container>) null, 0, (CodeViewModels.Container) null);
      }

      /// <summary>
      /// Holds no state, so one instance is shared by all callers.
      /// </summary>
      internal static readonly CodeViewModels.UnaryExpressionHandler Instance = new CodeViewModels.UnaryExpressionHandler();
    }

    [Serializable]
    [CompilationMapping(SourceConstructFlags.Closure)]
    internal sealed partial class BinaryExpressionSequence : GeneratedSequenceBase<CodeViewModels.Container>
    {
      /// <summary>
      /// e1acc and e2acc are the folded operands on either side of op, and p_BinaryOp is that
      /// operator's token position.
      /// </summary>
      public Folder.Folded<Expression, IEnumerable<CodeViewModels.Container>> e1acc;
      public BinaryOperator op;
      public Folder.Folded<Expression, IEnumerable<CodeViewModels.Container>> e2acc;
      public Position p_BinaryOp;

      /// <summary>
      /// Two enumerator slots, both supplied through the constructor; pc and current hold the state
      /// number and the last yielded item, as in the other sequences.
      /// </summary>
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      public IEnumerator<CodeViewModels.Container> @enum;

      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      public IEnumerator<CodeViewModels.Container> enum0;

      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      public int pc;

      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      public CodeViewModels.Container current;

      /// <summary>
      /// Copies each argument into the field of the same name; nothing is checked or computed.
      /// </summary>
      public BinaryExpressionSequence(
        Folder.Folded<Expression, IEnumerable<CodeViewModels.Container>> e1acc,
        BinaryOperator op,
        Folder.Folded<Expression, IEnumerable<CodeViewModels.Container>> e2acc,
        Position p_BinaryOp,
        IEnumerator<CodeViewModels.Container> @enum,
        IEnumerator<CodeViewModels.Container> enum0,
        int pc,
        CodeViewModels.Container current)
      {
        this.e1acc = e1acc;
        this.op = op;
        this.e2acc = e2acc;
        this.p_BinaryOp = p_BinaryOp;
        this.@enum = @enum;
        this.enum0 = enum0;
        this.pc = pc;
        this.current = current;
      }
    }
  }
}
