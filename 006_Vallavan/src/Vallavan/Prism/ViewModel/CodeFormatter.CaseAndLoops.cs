/*
 * Turns syntax nodes for case lists, an expression followed by a colon and a statement, else
 * branches, while loops and repeat loops into lazy sequences of CodeFormatter.Container values.
 * Each factory is a stateless function object that receives a NodePath, the folded results of the
 * node's children and the array of token positions, and wraps them in a sequence object without
 * enumerating anything. Each sequence object is a state machine driven by the FSharp.Core
 * GeneratedSequenceBase. Its GenerateNext returns 1 after placing one container in current, 2
 * after handing the rest of the work to a child's sequence through next, and 0 once it has
 * finished. Keyword and colon containers built from the positions are placed between the
 * children's containers, for example while keyword, expression containers, do keyword, statement
 * containers.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Immutable;
using System.Runtime.CompilerServices;
using Microsoft.FSharp.Core;
using Vallavan;
using Vallavan.Folder;
using Vallavan.Semantics;
using Vallavan.Syntax;

namespace Vallavan.Prism.ViewModel;

public static partial class CodeFormatter
{
  internal sealed partial class CaseListContainers : global::Microsoft.FSharp.Core.CompilerServices.GeneratedSequenceBase<CodeFormatter.Container>
  {
    /// <summary>
    /// Yields every container of FirstCase.Result one at a time, then returns 2 with next set to
    /// RightCases.Result so the base class continues with the right-hand cases directly. State 0
    /// opens the enumerator, 2 means a value was just yielded and MoveNext is due again, 3 means
    /// the tail has been handed over, and 4 is terminal. Example: FirstCase yields a and b,
    /// RightCases yields c; the calls return 1 (a), 1 (b), then 2 (next = RightCases.Result), and c
    /// comes from that sequence.
    /// </summary>
    public override int GenerateNext(ref IEnumerable<global::Vallavan.Prism.ViewModel.CodeFormatter.Container> next)
    {
      switch (State)
      {
        // After the tail handoff, the next call only marks the machine finished; returning 0 tells
        // the base class this object has nothing more.
        case 3:
          State = 4;
          current = null;
          return 0;
        // Terminal state: repeated calls keep returning 0 and leave current null.
        case 4:
          current = null;
          return 0;
        case 1:
          break;
        default:
          // State 2 reuses the open enumerator; the initial state 0 lands here and opens a fresh
          // one over FirstCase.Result.
          if (State != 2)
          {
            @enum = FirstCase.Result.GetEnumerator();
            State = 1;
          }
          if (@enum.MoveNext())
          {
            CodeFormatter.Container current2 = @enum.Current;
            State = 2;
            current = current2;
            return 1;
          }
          break;
      }
      // State is set to 4 before Dispose so that, if Dispose throws, Close sees a finished machine
      // and does not dispose the enumerator a second time; it then moves to 3 to record that the
      // tail is being passed on.
      State = 4;
      @enum.Dispose();
      @enum = null;
      State = 3;
      // Returning 2 makes RightCases.Result the remainder of this sequence, so its containers are
      // enumerated by the base class instead of being relayed through this object.
      next = RightCases.Result;
      return 2;
    }

    /// <summary>
    /// Runs when enumeration stops early; it loops until the terminal state 4 and disposes the
    /// inner enumerator only when one is open, in states 1 and 2.
    /// </summary>
    public override void Close()
    {
      Exception ex = null;
      while (State != 4)
      {
        // Each pass sets State to 4 before or right after anything that can throw, so the loop
        // ends after one pass even when Dispose fails.
        try
        {
          if (State == 1 || State == 2)
          {
            State = 4;
            @enum.Dispose();
          }
          State = 4;
          current = null;
        }
        catch (Exception ex2)
        {
          // An exception from Dispose is captured instead of escaping at once, and a
          // RuntimeWrappedException is unwrapped to its WrappedException first.
          object obj = ex2;
          if (obj is global::System.Runtime.CompilerServices.RuntimeWrappedException)
          {
            obj = ((global::System.Runtime.CompilerServices.RuntimeWrappedException)obj).WrappedException;
          }
          Exception ex3 = (Exception)obj;
          ex = ex3;
        }
      }
      // The captured exception is rethrown only after the state is terminal, so a later Close
      // finds nothing left to clean up.
      if (ex != null)
      {
        throw ex;
      }
    }

    /// <summary>
    /// Tells the base class whether Close still has work, which is only while the enumerator over
    /// FirstCase.Result is open.
    /// </summary>
    public override bool CheckClose => State == 1 || State == 2;

    /// <summary>
    /// Exposes the container stored by the latest GenerateNext call that returned 1.
    /// </summary>
    [global::System.Diagnostics.DebuggerNonUserCode]
    public override CodeFormatter.Container LastGenerated => current;

    /// <summary>
    /// The new object starts at state 0 with no open enumerator, so a second enumeration reads
    /// FirstCase and RightCases again from the beginning.
    /// </summary>
    [global::System.Diagnostics.DebuggerNonUserCode]
    public override global::System.Collections.Generic.IEnumerator<CodeFormatter.Container> GetFreshEnumerator()
    {
      return new global::Vallavan.Prism.ViewModel.CodeFormatter.CaseListContainers(FirstCase, RightCases, null, 0, null);
    }
  }

  /// <summary>
  /// Builds a CaseListContainers from two folded case results. The NodePath and the position array
  /// are ignored, so a case-list node adds no containers beyond those of its two children. It holds
  /// no state, so the single Instance is shared.
  /// </summary>
  [global::System.Serializable]
  internal sealed class CaseSequenceFactory : global::Microsoft.FSharp.Core.OptimizedClosures.FSharpFunc<NodePath, global::Vallavan.Folder.Folded<global::Vallavan.Syntax.Case, global::System.Collections.Generic.IEnumerable<CodeFormatter.Container>>, global::Vallavan.Folder.Folded<global::Vallavan.Syntax.Case, global::System.Collections.Generic.IEnumerable<CodeFormatter.Container>>, global::System.Collections.Immutable.ImmutableArray<global::Vallavan.Syntax.Position>, global::System.Collections.Generic.IEnumerable<CodeFormatter.Container>>
  {
    [global::System.Diagnostics.DebuggerNonUserCode]
    internal CaseSequenceFactory()
    {
    }

    /// <summary>
    /// Only sets up the sequence; nothing from c1acc or c2acc is read until enumeration begins, and
    /// c1acc's containers come before c2acc's.
    /// </summary>
    public override IEnumerable<global::Vallavan.Prism.ViewModel.CodeFormatter.Container> Invoke(NodePath _ctx, global::Vallavan.Folder.Folded<global::Vallavan.Syntax.Case, global::System.Collections.Generic.IEnumerable<CodeFormatter.Container>> c1acc, global::Vallavan.Folder.Folded<global::Vallavan.Syntax.Case, global::System.Collections.Generic.IEnumerable<CodeFormatter.Container>> c2acc, global::System.Collections.Immutable.ImmutableArray<global::Vallavan.Syntax.Position> _p)
    {
      return new global::Vallavan.Prism.ViewModel.CodeFormatter.CaseListContainers(c1acc, c2acc, null, 0, null);
    }

    internal static readonly global::Vallavan.Prism.ViewModel.CodeFormatter.CaseSequenceFactory Instance = new global::Vallavan.Prism.ViewModel.CodeFormatter.CaseSequenceFactory();
  }

  /// <summary>
  /// Emits the expression's containers, then one colon container at p_T_COLON, then the statement's
  /// containers as the tail.
  /// </summary>
  [global::System.Runtime.CompilerServices.SpecialName]
  [global::Microsoft.FSharp.Core.CompilationMapping(global::Microsoft.FSharp.Core.SourceConstructFlags.Closure)]
  [Serializable]
  [global::System.Runtime.InteropServices.StructLayout(global::System.Runtime.InteropServices.LayoutKind.Auto, CharSet = global::System.Runtime.InteropServices.CharSet.Auto)]
  internal sealed class ExpressionColonSequence : global::Microsoft.FSharp.Core.CompilerServices.GeneratedSequenceBase<CodeFormatter.Container>
  {
    public global::Vallavan.Folder.Folded<global::Vallavan.Syntax.Expression, global::System.Collections.Generic.IEnumerable<CodeFormatter.Container>> eacc;

    /// <summary>
    /// Its Result becomes the tail of the sequence after the colon.
    /// </summary>
    public global::Vallavan.Folder.Folded<global::Vallavan.Syntax.Statement, global::System.Collections.Generic.IEnumerable<CodeFormatter.Container>> sacc;

    /// <summary>
    /// Position used to build the colon container between the two parts.
    /// </summary>
    public global::Vallavan.Syntax.Position p_T_COLON;

    /// <summary>
    /// Open only in states 1 and 2; null before and after.
    /// </summary>
    [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
    public global::System.Collections.Generic.IEnumerator<CodeFormatter.Container> @enum;

    /// <summary>
    /// 0 start, 1 and 2 inside eacc, 3 colon yielded, 4 tail handed over, 5 finished.
    /// </summary>
    [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
    public int State;

    /// <summary>
    /// Holds the container from the last call that yielded one; set to null once the sequence ends.
    /// </summary>
    [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
    public CodeFormatter.Container current;

    /// <summary>
    /// pc is the starting state; the factory and GetFreshEnumerator pass 0 together with a null
    /// enumerator and a null current.
    /// </summary>
    public ExpressionColonSequence(global::Vallavan.Folder.Folded<global::Vallavan.Syntax.Expression, global::System.Collections.Generic.IEnumerable<CodeFormatter.Container>> eacc, global::Vallavan.Folder.Folded<global::Vallavan.Syntax.Statement, global::System.Collections.Generic.IEnumerable<CodeFormatter.Container>> sacc, global::Vallavan.Syntax.Position p_T_COLON, global::System.Collections.Generic.IEnumerator<CodeFormatter.Container> @enum, int pc, CodeFormatter.Container current)
    {
      this.eacc = eacc;
      this.sacc = sacc;
      this.p_T_COLON = p_T_COLON;
      this.@enum = @enum;
      this.State = pc;
      this.current = current;
    }

    /// <summary>
    /// States 0 to 2 copy containers from eacc.Result, the end of that enumerator yields the colon
    /// container, state 3 hands sacc.Result over as the tail, and states 4 and 5 finish. Example:
    /// eacc yields x and y; the calls return 1 (x), 1 (y), 1 (colon), then 2 (next = sacc.Result).
    /// </summary>
    public override int GenerateNext(ref IEnumerable<global::Vallavan.Prism.ViewModel.CodeFormatter.Container> next)
    {
      switch (State)
      {
        // The colon was yielded on the previous call; now the statement's containers are passed on
        // as the rest of the sequence.
        case 3:
          State = 4;
          next = sacc.Result;
          return 2;
        // Reached only after the tail handoff; it marks the machine finished and reports no more
        // items.
        case 4:
          State = 5;
          current = null;
          return 0;
        case 5:
          current = null;
          return 0;
        case 1:
          break;
        default:
          // Opens the enumerator on the first call (state 0); in state 2 the open one is advanced
          // instead.
          if (State != 2)
          {
            @enum = eacc.Result.GetEnumerator();
            State = 1;
          }
          if (@enum.MoveNext())
          {
            CodeFormatter.Container current2 = @enum.Current;
            State = 2;
            current = current2;
            return 1;
          }
          break;
      }
      // State 5 during Dispose keeps Close from disposing again if Dispose throws; state 3
      // afterwards records that the colon has been yielded and the tail is next.
      State = 5;
      @enum.Dispose();
      @enum = null;
      State = 3;
      // The colon container is yielded even when eacc.Result produced nothing.
      current = CodeFormatter.Container.NewColonContainer(p_T_COLON);
      return 1;
    }

    /// <summary>
    /// Same cleanup as CaseListContainers.Close, with 5 as the terminal state and states 1 and 2
    /// meaning the enumerator is open.
    /// </summary>
    public override void Close()
    {
      Exception ex = null;
      while (State != 5)
      {
        try
        {
          if (State == 1 || State == 2)
          {
            State = 5;
            @enum.Dispose();
          }
          State = 5;
          current = null;
        }
        catch (Exception ex2)
        {
          object obj = ex2;
          if (obj is global::System.Runtime.CompilerServices.RuntimeWrappedException)
          {
            obj = ((global::System.Runtime.CompilerServices.RuntimeWrappedException)obj).WrappedException;
          }
          Exception ex3 = (Exception)obj;
          ex = ex3;
        }
      }
      if (ex != null)
      {
        throw ex;
      }
    }

    /// <summary>
    /// True only while the enumerator over eacc.Result is open.
    /// </summary>
    public override bool CheckClose => State == 1 || State == 2;

    [global::System.Diagnostics.DebuggerNonUserCode]
    public override CodeFormatter.Container LastGenerated => current;

    /// <summary>
    /// Restarts from state 0 with the same eacc, sacc and colon position.
    /// </summary>
    [global::System.Diagnostics.DebuggerNonUserCode]
    public override IEnumerator<global::Vallavan.Prism.ViewModel.CodeFormatter.Container> GetFreshEnumerator()
    {
      return new global::Vallavan.Prism.ViewModel.CodeFormatter.ExpressionColonSequence(eacc, sacc, p_T_COLON, null, 0, null);
    }
  }

  /// <summary>
  /// Builds an ExpressionColonSequence; it takes the colon position from the position array and
  /// ignores the NodePath.
  /// </summary>
  [global::System.Serializable]
  internal sealed class ExpressionColonSequenceFactory : global::Microsoft.FSharp.Core.OptimizedClosures.FSharpFunc<NodePath, global::Vallavan.Folder.Folded<global::Vallavan.Syntax.Expression, global::System.Collections.Generic.IEnumerable<CodeFormatter.Container>>, global::Vallavan.Folder.Folded<global::Vallavan.Syntax.Statement, global::System.Collections.Generic.IEnumerable<CodeFormatter.Container>>, global::System.Collections.Immutable.ImmutableArray<global::Vallavan.Syntax.Position>, global::System.Collections.Generic.IEnumerable<CodeFormatter.Container>>
  {
    [global::System.Diagnostics.DebuggerNonUserCode]
    internal ExpressionColonSequenceFactory()
    {
    }

    public override IEnumerable<global::Vallavan.Prism.ViewModel.CodeFormatter.Container> Invoke(NodePath _ctx, global::Vallavan.Folder.Folded<global::Vallavan.Syntax.Expression, global::System.Collections.Generic.IEnumerable<CodeFormatter.Container>> eacc, global::Vallavan.Folder.Folded<global::Vallavan.Syntax.Statement, global::System.Collections.Generic.IEnumerable<CodeFormatter.Container>> sacc, global::System.Collections.Immutable.ImmutableArray<global::Vallavan.Syntax.Position> p)
    {
      // p must hold at least one position; index 0 becomes the colon's position and any further
      // entries are not read.
      global::Vallavan.Syntax.Position position = p[0];
      return new global::Vallavan.Prism.ViewModel.CodeFormatter.ExpressionColonSequence(eacc, sacc, position, null, 0, null);
    }

    internal static readonly global::Vallavan.Prism.ViewModel.CodeFormatter.ExpressionColonSequenceFactory Instance = new global::Vallavan.Prism.ViewModel.CodeFormatter.ExpressionColonSequenceFactory();
  }

  /// <summary>
  /// Emits one keyword container at p_T_ELSE followed by the statement's containers as the tail. It
  /// never opens an enumerator of its own, so it has nothing to dispose.
  /// </summary>
  [global::System.Runtime.CompilerServices.SpecialName]
  [global::Microsoft.FSharp.Core.CompilationMapping(global::Microsoft.FSharp.Core.SourceConstructFlags.Closure)]
  [Serializable]
  [global::System.Runtime.InteropServices.StructLayout(global::System.Runtime.InteropServices.LayoutKind.Auto, CharSet = global::System.Runtime.InteropServices.CharSet.Auto)]
  internal sealed class ElseSequence : global::Microsoft.FSharp.Core.CompilerServices.GeneratedSequenceBase<CodeFormatter.Container>
  {
    /// <summary>
    /// Handed over as the tail after the keyword container.
    /// </summary>
    public global::Vallavan.Folder.Folded<global::Vallavan.Syntax.Statement, global::System.Collections.Generic.IEnumerable<CodeFormatter.Container>> sacc;

    public global::Vallavan.Syntax.Position p_T_ELSE;

    /// <summary>
    /// 0 start, 1 keyword yielded, 2 tail handed over, 3 finished.
    /// </summary>
    [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
    public int State;

    [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
    public CodeFormatter.Container current;

    public ElseSequence(global::Vallavan.Folder.Folded<global::Vallavan.Syntax.Statement, global::System.Collections.Generic.IEnumerable<CodeFormatter.Container>> sacc, global::Vallavan.Syntax.Position p_T_ELSE, int pc, CodeFormatter.Container current)
    {
      this.sacc = sacc;
      this.p_T_ELSE = p_T_ELSE;
      this.State = pc;
      this.current = current;
    }

    /// <summary>
    /// Example: the first call returns 1 with the keyword container at p_T_ELSE in current, the
    /// second returns 2 with next = sacc.Result, and any later call returns 0.
    /// </summary>
    public override int GenerateNext(ref IEnumerable<global::Vallavan.Prism.ViewModel.CodeFormatter.Container> next)
    {
      switch (State)
      {
        case 1:
          State = 2;
          next = sacc.Result;
          return 2;
        case 2:
          State = 3;
          current = null;
          return 0;
        case 3:
          current = null;
          return 0;
        default:
          State = 1;
          current = CodeFormatter.Container.NewKeywordContainer(p_T_ELSE);
          return 1;
      }
    }

    /// <summary>
    /// With no open enumerator, closing only moves straight to the terminal state 3.
    /// </summary>
    public override void Close()
    {
      State = 3;
    }

    /// <summary>
    /// False in every state because there is never an inner enumerator to dispose.
    /// </summary>
    public override bool CheckClose => false;

    [global::System.Diagnostics.DebuggerNonUserCode]
    public override CodeFormatter.Container LastGenerated => current;

    /// <summary>
    /// A fresh copy starts at 0, so the keyword container is yielded again before the statement's
    /// containers.
    /// </summary>
    [global::System.Diagnostics.DebuggerNonUserCode]
    public override global::System.Collections.Generic.IEnumerator<CodeFormatter.Container> GetFreshEnumerator()
    {
      return new global::Vallavan.Prism.ViewModel.CodeFormatter.ElseSequence(sacc, p_T_ELSE, 0, null);
    }
  }

  /// <summary>
  /// Takes the keyword position from p[0] and wraps it with the folded statement in an
  /// ElseSequence; the NodePath is not used.
  /// </summary>
  [global::System.Serializable]
  internal sealed class ElseSequenceFactory : global::Microsoft.FSharp.Core.OptimizedClosures.FSharpFunc<NodePath, global::Vallavan.Folder.Folded<global::Vallavan.Syntax.Statement, global::System.Collections.Generic.IEnumerable<CodeFormatter.Container>>, global::System.Collections.Immutable.ImmutableArray<global::Vallavan.Syntax.Position>, global::System.Collections.Generic.IEnumerable<CodeFormatter.Container>>
  {
    [global::System.Diagnostics.DebuggerNonUserCode]
    internal ElseSequenceFactory()
    {
    }

    public override IEnumerable<global::Vallavan.Prism.ViewModel.CodeFormatter.Container> Invoke(NodePath _ctx, global::Vallavan.Folder.Folded<global::Vallavan.Syntax.Statement, global::System.Collections.Generic.IEnumerable<CodeFormatter.Container>> sacc, global::System.Collections.Immutable.ImmutableArray<global::Vallavan.Syntax.Position> p)
    {
      // Requires at least one position; only the first is read.
      global::Vallavan.Syntax.Position position = p[0];
      return new global::Vallavan.Prism.ViewModel.CodeFormatter.ElseSequence(sacc, position, 0, null);
    }

    internal static readonly global::Vallavan.Prism.ViewModel.CodeFormatter.ElseSequenceFactory Instance = new global::Vallavan.Prism.ViewModel.CodeFormatter.ElseSequenceFactory();
  }

  /// <summary>
  /// Emits a keyword container at p_T_WHILE, the expression's containers, a keyword container at
  /// DoPosition, then the statement's containers as the tail.
  /// </summary>
  [global::System.Serializable]
  [global::System.Runtime.InteropServices.StructLayout(global::System.Runtime.InteropServices.LayoutKind.Auto, CharSet = global::System.Runtime.InteropServices.CharSet.Auto)]
  [global::System.Runtime.CompilerServices.SpecialName]
  [global::Microsoft.FSharp.Core.CompilationMapping(global::Microsoft.FSharp.Core.SourceConstructFlags.Closure)]
  internal sealed class WhileSequence : global::Microsoft.FSharp.Core.CompilerServices.GeneratedSequenceBase<CodeFormatter.Container>
  {
    /// <summary>
    /// Enumerated between the two keyword containers.
    /// </summary>
    public global::Vallavan.Folder.Folded<global::Vallavan.Syntax.Expression, global::System.Collections.Generic.IEnumerable<CodeFormatter.Container>> eacc;

    /// <summary>
    /// Passed on as the tail after the second keyword container.
    /// </summary>
    public global::Vallavan.Folder.Folded<global::Vallavan.Syntax.Statement, global::System.Collections.Generic.IEnumerable<CodeFormatter.Container>> sacc;

    public global::Vallavan.Syntax.Position p_T_WHILE;

    /// <summary>
    /// Holds the constructor's p_T_DO argument; used for the keyword container yielded after the
    /// expression.
    /// </summary>
    public global::Vallavan.Syntax.Position DoPosition;

    /// <summary>
    /// Open only in states 2 and 3.
    /// </summary>
    [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
    public global::System.Collections.Generic.IEnumerator<CodeFormatter.Container> @enum;

    /// <summary>
    /// 0 start, 1 first keyword yielded, 2 and 3 inside eacc, 4 second keyword yielded, 5 tail
    /// handed over, 6 finished.
    /// </summary>
    [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
    public int State;

    [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
    public CodeFormatter.Container current;

    public WhileSequence(global::Vallavan.Folder.Folded<global::Vallavan.Syntax.Expression, global::System.Collections.Generic.IEnumerable<CodeFormatter.Container>> eacc, global::Vallavan.Folder.Folded<global::Vallavan.Syntax.Statement, global::System.Collections.Generic.IEnumerable<CodeFormatter.Container>> sacc, global::Vallavan.Syntax.Position p_T_WHILE, global::Vallavan.Syntax.Position p_T_DO, global::System.Collections.Generic.IEnumerator<CodeFormatter.Container> @enum, int pc, CodeFormatter.Container current)
    {
      this.eacc = eacc;
      this.sacc = sacc;
      this.p_T_WHILE = p_T_WHILE;
      this.DoPosition = p_T_DO;
      this.@enum = @enum;
      this.State = pc;
      this.current = current;
    }

    /// <summary>
    /// The inner enumerator opens one step later than in ExpressionColonSequence, in state 1,
    /// because state 0 first yields the keyword at p_T_WHILE. Example: eacc yields e; the calls
    /// return 1 (first keyword), 1 (e), 1 (keyword at DoPosition), then 2 with next = sacc.Result.
    /// </summary>
    public override int GenerateNext(ref IEnumerable<global::Vallavan.Prism.ViewModel.CodeFormatter.Container> next)
    {
      switch (State)
      {
        case 2:
          break;
        case 4:
          State = 5;
          next = sacc.Result;
          return 2;
        case 5:
          State = 6;
          current = null;
          return 0;
        case 6:
          current = null;
          return 0;
        case 1:
        case 3:
          // Cases 1 and 3 share this code: state 1 opens the enumerator, state 3 advances the open
          // one.
          if (State == 1)
          {
            @enum = eacc.Result.GetEnumerator();
            State = 2;
          }
          if (@enum.MoveNext())
          {
            CodeFormatter.Container current2 = @enum.Current;
            State = 3;
            current = current2;
            return 1;
          }
          break;
        // State 0 lands here, so the first keyword container comes before any expression container
        // is read.
        default:
          State = 1;
          current = CodeFormatter.Container.NewKeywordContainer(p_T_WHILE);
          return 1;
      }
      // State 6 during Dispose keeps Close from disposing a second time if Dispose throws; state 4
      // then records that the second keyword has been yielded and the tail is next.
      State = 6;
      @enum.Dispose();
      @enum = null;
      State = 4;
      // Yielded even when eacc.Result is empty, so both keyword containers appear whenever
      // enumeration gets this far.
      current = CodeFormatter.Container.NewKeywordContainer(DoPosition);
      return 1;
    }

    /// <summary>
    /// Same cleanup as the other sequences, here with 6 as terminal and states 2 and 3 marking an
    /// open enumerator.
    /// </summary>
    public override void Close()
    {
      Exception ex = null;
      while (State != 6)
      {
        try
        {
          if (State == 2 || State == 3)
          {
            State = 6;
            @enum.Dispose();
          }
          State = 6;
          current = null;
        }
        catch (Exception ex2)
        {
          object obj = ex2;
          if (obj is global::System.Runtime.CompilerServices.RuntimeWrappedException)
          {
            obj = ((global::System.Runtime.CompilerServices.RuntimeWrappedException)obj).WrappedException;
          }
          Exception ex3 = (Exception)obj;
          ex = ex3;
        }
      }
      if (ex != null)
      {
        throw ex;
      }
    }

    /// <summary>
    /// True only while the enumerator over eacc.Result is open; in states 0 and 1 there is nothing
    /// to dispose yet.
    /// </summary>
    public override bool CheckClose => State == 2 || State == 3;

    [global::System.Diagnostics.DebuggerNonUserCode]
    public override CodeFormatter.Container LastGenerated => current;

    /// <summary>
    /// Copies both positions and both folded results into a new object at state 0.
    /// </summary>
    [global::System.Diagnostics.DebuggerNonUserCode]
    public override IEnumerator<global::Vallavan.Prism.ViewModel.CodeFormatter.Container> GetFreshEnumerator()
    {
      return new global::Vallavan.Prism.ViewModel.CodeFormatter.WhileSequence(eacc, sacc, p_T_WHILE, DoPosition, null, 0, null);
    }
  }

  /// <summary>
  /// Builds a WhileSequence; the first position goes to the first keyword and the second to
  /// DoPosition, and the NodePath is ignored.
  /// </summary>
  [global::System.Serializable]
  internal sealed class WhileSequenceFactory : global::Microsoft.FSharp.Core.OptimizedClosures.FSharpFunc<NodePath, global::Vallavan.Folder.Folded<global::Vallavan.Syntax.Expression, global::System.Collections.Generic.IEnumerable<CodeFormatter.Container>>, global::Vallavan.Folder.Folded<global::Vallavan.Syntax.Statement, global::System.Collections.Generic.IEnumerable<CodeFormatter.Container>>, global::System.Collections.Immutable.ImmutableArray<global::Vallavan.Syntax.Position>, global::System.Collections.Generic.IEnumerable<CodeFormatter.Container>>
  {
    [global::System.Diagnostics.DebuggerNonUserCode]
    internal WhileSequenceFactory()
    {
    }

    public override IEnumerable<global::Vallavan.Prism.ViewModel.CodeFormatter.Container> Invoke(NodePath _ctx, global::Vallavan.Folder.Folded<global::Vallavan.Syntax.Expression, global::System.Collections.Generic.IEnumerable<CodeFormatter.Container>> eacc, global::Vallavan.Folder.Folded<global::Vallavan.Syntax.Statement, global::System.Collections.Generic.IEnumerable<CodeFormatter.Container>> sacc, global::System.Collections.Immutable.ImmutableArray<global::Vallavan.Syntax.Position> p)
    {
      // p must hold at least two positions in this order; swapping them would swap where the two
      // keyword containers are placed.
      global::Vallavan.Syntax.Position position = p[0];
      global::Vallavan.Syntax.Position position2 = p[1];
      return new global::Vallavan.Prism.ViewModel.CodeFormatter.WhileSequence(eacc, sacc, position, position2, null, 0, null);
    }

    internal static readonly global::Vallavan.Prism.ViewModel.CodeFormatter.WhileSequenceFactory Instance = new global::Vallavan.Prism.ViewModel.CodeFormatter.WhileSequenceFactory();
  }

  /// <summary>
  /// Mirrors WhileSequence with the parts swapped: a keyword at p_T_REPEAT, the statement's
  /// containers, a keyword at p_T_UNTIL, then the expression's containers as the tail.
  /// </summary>
  [global::System.Runtime.CompilerServices.SpecialName]
  [global::Microsoft.FSharp.Core.CompilationMapping(global::Microsoft.FSharp.Core.SourceConstructFlags.Closure)]
  [Serializable]
  [global::System.Runtime.InteropServices.StructLayout(global::System.Runtime.InteropServices.LayoutKind.Auto, CharSet = global::System.Runtime.InteropServices.CharSet.Auto)]
  internal sealed class RepeatSequence : global::Microsoft.FSharp.Core.CompilerServices.GeneratedSequenceBase<CodeFormatter.Container>
  {
    /// <summary>
    /// Enumerated between the two keyword containers.
    /// </summary>
    public global::Vallavan.Folder.Folded<global::Vallavan.Syntax.Statement, global::System.Collections.Generic.IEnumerable<CodeFormatter.Container>> sacc;

    /// <summary>
    /// Handed over as the tail after the keyword at p_T_UNTIL.
    /// </summary>
    public global::Vallavan.Folder.Folded<global::Vallavan.Syntax.Expression, global::System.Collections.Generic.IEnumerable<CodeFormatter.Container>> eacc;

    public global::Vallavan.Syntax.Position p_T_REPEAT;

    public global::Vallavan.Syntax.Position p_T_UNTIL;

    /// <summary>
    /// Open only in states 2 and 3.
    /// </summary>
    [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
    public global::System.Collections.Generic.IEnumerator<CodeFormatter.Container> @enum;

    /// <summary>
    /// Same numbering as WhileSequence: 0 start, 1 first keyword yielded, 2 and 3 inside sacc, 4
    /// second keyword yielded, 5 tail handed over, 6 finished.
    /// </summary>
    [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
    public int State;

    [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
    public CodeFormatter.Container current;

    public RepeatSequence(global::Vallavan.Folder.Folded<global::Vallavan.Syntax.Statement, global::System.Collections.Generic.IEnumerable<CodeFormatter.Container>> sacc, global::Vallavan.Folder.Folded<global::Vallavan.Syntax.Expression, global::System.Collections.Generic.IEnumerable<CodeFormatter.Container>> eacc, global::Vallavan.Syntax.Position p_T_REPEAT, global::Vallavan.Syntax.Position p_T_UNTIL, global::System.Collections.Generic.IEnumerator<CodeFormatter.Container> @enum, int pc, CodeFormatter.Container current)
    {
      this.sacc = sacc;
      this.eacc = eacc;
      this.p_T_REPEAT = p_T_REPEAT;
      this.p_T_UNTIL = p_T_UNTIL;
      this.@enum = @enum;
      this.State = pc;
      this.current = current;
    }

    /// <summary>
    /// Example: sacc yields s1 and s2; the calls return 1 (keyword at p_T_REPEAT), 1 (s1), 1 (s2),
    /// 1 (keyword at p_T_UNTIL), then 2 with next = eacc.Result.
    /// </summary>
    public override int GenerateNext(ref IEnumerable<global::Vallavan.Prism.ViewModel.CodeFormatter.Container> next)
    {
      switch (State)
      {
        case 2:
          break;
        // Here the expression is the last part, so eacc rather than sacc becomes the tail.
        case 4:
          State = 5;
          next = eacc.Result;
          return 2;
        case 5:
          State = 6;
          current = null;
          return 0;
        case 6:
          current = null;
          return 0;
        case 1:
        case 3:
          if (State == 1)
          {
            @enum = sacc.Result.GetEnumerator();
            State = 2;
          }
          if (@enum.MoveNext())
          {
            CodeFormatter.Container current2 = @enum.Current;
            State = 3;
            current = current2;
            return 1;
          }
          break;
        default:
          State = 1;
          current = CodeFormatter.Container.NewKeywordContainer(p_T_REPEAT);
          return 1;
      }
      // State 6 guards against a second Dispose as in WhileSequence; the keyword at p_T_UNTIL
      // follows even when sacc.Result is empty.
      State = 6;
      @enum.Dispose();
      @enum = null;
      State = 4;
      current = CodeFormatter.Container.NewKeywordContainer(p_T_UNTIL);
      return 1;
    }

    /// <summary>
    /// Same cleanup rule: terminal state 6, with disposal only in states 2 and 3.
    /// </summary>
    public override void Close()
    {
      Exception ex = null;
      while (State != 6)
      {
        try
        {
          if (State == 2 || State == 3)
          {
            State = 6;
            @enum.Dispose();
          }
          State = 6;
          current = null;
        }
        catch (Exception ex2)
        {
          object obj = ex2;
          if (obj is global::System.Runtime.CompilerServices.RuntimeWrappedException)
          {
            obj = ((global::System.Runtime.CompilerServices.RuntimeWrappedException)obj).WrappedException;
          }
          Exception ex3 = (Exception)obj;
          ex = ex3;
        }
      }
      if (ex != null)
      {
        throw ex;
      }
    }

    /// <summary>
    /// True only while the enumerator over sacc.Result is open.
    /// </summary>
    public override bool CheckClose => State == 2 || State == 3;

    [global::System.Diagnostics.DebuggerNonUserCode]
    public override CodeFormatter.Container LastGenerated => current;

    /// <summary>
    /// Restarts at state 0 with the same folded results and both positions.
    /// </summary>
    [global::System.Diagnostics.DebuggerNonUserCode]
    public override IEnumerator<global::Vallavan.Prism.ViewModel.CodeFormatter.Container> GetFreshEnumerator()
    {
      return new global::Vallavan.Prism.ViewModel.CodeFormatter.RepeatSequence(sacc, eacc, p_T_REPEAT, p_T_UNTIL, null, 0, null);
    }
  }

  /// <summary>
  /// Builds a RepeatSequence; its folded arguments come statement first, then expression, in the
  /// same order as the constructor's, and the NodePath is ignored.
  /// </summary>
  [global::System.Serializable]
  internal sealed class RepeatSequenceFactory : global::Microsoft.FSharp.Core.OptimizedClosures.FSharpFunc<NodePath, global::Vallavan.Folder.Folded<global::Vallavan.Syntax.Statement, global::System.Collections.Generic.IEnumerable<CodeFormatter.Container>>, global::Vallavan.Folder.Folded<global::Vallavan.Syntax.Expression, global::System.Collections.Generic.IEnumerable<CodeFormatter.Container>>, global::System.Collections.Immutable.ImmutableArray<global::Vallavan.Syntax.Position>, global::System.Collections.Generic.IEnumerable<CodeFormatter.Container>>
  {
    [global::System.Diagnostics.DebuggerNonUserCode]
    internal RepeatSequenceFactory()
    {
    }

    public override IEnumerable<global::Vallavan.Prism.ViewModel.CodeFormatter.Container> Invoke(NodePath _ctx, global::Vallavan.Folder.Folded<global::Vallavan.Syntax.Statement, global::System.Collections.Generic.IEnumerable<CodeFormatter.Container>> sacc, global::Vallavan.Folder.Folded<global::Vallavan.Syntax.Expression, global::System.Collections.Generic.IEnumerable<CodeFormatter.Container>> eacc, global::System.Collections.Immutable.ImmutableArray<global::Vallavan.Syntax.Position> p)
    {
      // p must hold at least two positions: index 0 for the keyword at p_T_REPEAT and index 1 for
      // the one at p_T_UNTIL.
      global::Vallavan.Syntax.Position position = p[0];
      global::Vallavan.Syntax.Position position2 = p[1];
      return new global::Vallavan.Prism.ViewModel.CodeFormatter.RepeatSequence(sacc, eacc, position, position2, null, 0, null);
    }

    internal static readonly global::Vallavan.Prism.ViewModel.CodeFormatter.RepeatSequenceFactory Instance = new global::Vallavan.Prism.ViewModel.CodeFormatter.RepeatSequenceFactory();
  }
}
