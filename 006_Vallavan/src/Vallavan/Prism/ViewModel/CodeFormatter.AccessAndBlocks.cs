/*
 * Turns already folded syntax children into flat, lazy streams of Container items. The access
 * folders and thunks take a node's path, names and folded child results, and return the child's
 * containers unchanged. AccessAppender joins property containers with assembly containers. The
 * three sequence classes are state machines on GeneratedSequenceBase. Each yields the first
 * child's containers, then a delimiter container built from a recorded Position, then the rest.
 * The factories read those positions from the ImmutableArray<Position> by fixed index, so callers
 * must supply them at those indices.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Immutable;
using System.Linq;
using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Core;
using Microsoft.FSharp.Core.CompilerServices;
using static Microsoft.FSharp.Core.OptimizedClosures;

using Vallavan.Syntax;

#nullable enable
#pragma warning disable 1591

namespace Vallavan.Prism.ViewModel {
  public static partial class CodeFormatter {
    /// <summary>
    /// A one-argument closure capturing an access node's path, id, name, reference and folded
    /// child. Invoking it ignores the positions it is given and returns the containers in bacc.
    /// </summary>
    internal sealed class ObjectAccessThunk : FSharpFunc<ImmutableArray<Position>, IEnumerable<Container>> {
      public ChainFolder Folder;
      public Semantics.NodePath ctx;
      public int id;
      public string name;
      public ObjectReference oref;
      public Vallavan.Folder.Folded<Tuple<Vallavan.Syntax.Property, EnumValue>, IEnumerable<Container>> bacc;
      internal ObjectAccessThunk(ChainFolder a, Semantics.NodePath ctx, int id, string name, ObjectReference oref, Vallavan.Folder.Folded<Tuple<Vallavan.Syntax.Property, EnumValue>, IEnumerable<Container>> bacc)
      {
        Folder = a;
        this.ctx = ctx;
        this.id = id;
        this.name = name;
        this.oref = oref;
        this.bacc = bacc;
      }
      public override IEnumerable<Container> Invoke(ImmutableArray<Position> p)
      {
        return bacc.Result;
      }
    }
    /// <summary>
    /// Takes all four arguments in one call through the multi-argument closure base. It returns
    /// pracc.Result, so the path, name and positions have no effect on the output.
    /// </summary>
    internal sealed class NameFolder : FSharpFunc<Semantics.NodePath, string, Vallavan.Folder.Folded<Vallavan.Syntax.Property, IEnumerable<Container>>, ImmutableArray<Position>, IEnumerable<Container>> {
      internal NameFolder() {}
      public override IEnumerable<Container> Invoke(Semantics.NodePath ctx, string name, Vallavan.Folder.Folded<Vallavan.Syntax.Property, IEnumerable<Container>> pracc, ImmutableArray<Position> p)
      {
        return pracc.Result;
      }
      /// <summary>
      /// A single shared instance; the class holds no fields, so one object serves every caller.
      /// </summary>
      internal static readonly NameFolder Instance = new NameFolder();
    }
    /// <summary>
    /// Passes the property fold's containers through the same way as NameFolder; the
    /// ObjectReference argument does not change the result.
    /// </summary>
    internal sealed class ReferenceAccessFolder : FSharpFunc<Semantics.NodePath, string, ObjectReference, Vallavan.Folder.Folded<Vallavan.Syntax.Property, IEnumerable<Container>>, ImmutableArray<Position>, IEnumerable<Container>> {
      internal ReferenceAccessFolder() {}
      public override IEnumerable<Container> Invoke(Semantics.NodePath ctx, string name, ObjectReference oref, Vallavan.Folder.Folded<Vallavan.Syntax.Property, IEnumerable<Container>> pracc, ImmutableArray<Position> p)
      {
        return pracc.Result;
      }
      internal static readonly ReferenceAccessFolder Instance = new ReferenceAccessFolder();
    }
    /// <summary>
    /// A pass-through of pracc.Result that also accepts a numeric id and a name, neither of which
    /// affects the output.
    /// </summary>
    internal sealed class IdNameAccessFolder : FSharpFunc<Semantics.NodePath, int, string, Vallavan.Folder.Folded<Vallavan.Syntax.Property, IEnumerable<Container>>, ImmutableArray<Position>, IEnumerable<Container>> {
      internal IdNameAccessFolder() {}
      public override IEnumerable<Container> Invoke(Semantics.NodePath ctx, int id, string name, Vallavan.Folder.Folded<Vallavan.Syntax.Property, IEnumerable<Container>> pracc, ImmutableArray<Position> p)
      {
        return pracc.Result;
      }
      internal static readonly IdNameAccessFolder Instance = new IdNameAccessFolder();
    }
    /// <summary>
    /// Takes five arguments and returns a closure that still waits for the positions. The captured
    /// values live in an IdNameRefAccessThunk until then.
    /// </summary>
    internal sealed class IdNameRefAccessFactory : FSharpFunc<Semantics.NodePath, int, string, ObjectReference, Vallavan.Folder.Folded<Vallavan.Syntax.Property, IEnumerable<Container>>, FSharpFunc<ImmutableArray<Position>, IEnumerable<Container>>> {
      internal IdNameRefAccessFactory() {}
      public override FSharpFunc<ImmutableArray<Position>, IEnumerable<Container>> Invoke(Semantics.NodePath ctx, int id, string name, ObjectReference oref, Vallavan.Folder.Folded<Vallavan.Syntax.Property, IEnumerable<Container>> pracc)
      {
        return new IdNameRefAccessThunk(this, ctx, id, name, oref, pracc);
      }
      internal static readonly IdNameRefAccessFactory Instance = new IdNameRefAccessFactory();
    }
    /// <summary>
    /// Holds the factory and the arguments captured by IdNameRefAccessFactory. Invoke returns
    /// pracc.Result whatever position array it receives.
    /// </summary>
    internal sealed class IdNameRefAccessThunk : FSharpFunc<ImmutableArray<Position>, IEnumerable<Container>> {
      public IdNameRefAccessFactory Factory;
      public Semantics.NodePath ctx;
      public int id;
      public string name;
      public ObjectReference oref;
      public Vallavan.Folder.Folded<Vallavan.Syntax.Property, IEnumerable<Container>> pracc;
      internal IdNameRefAccessThunk(IdNameRefAccessFactory a, Semantics.NodePath ctx, int id, string name, ObjectReference oref, Vallavan.Folder.Folded<Vallavan.Syntax.Property, IEnumerable<Container>> pracc)
      {
        Factory = a;
        this.ctx = ctx;
        this.id = id;
        this.name = name;
        this.oref = oref;
        this.pracc = pracc;
      }
      public override IEnumerable<Container> Invoke(ImmutableArray<Position> p)
      {
        return pracc.Result;
      }
    }
    /// <summary>
    /// Same signature and behaviour as NameFolder, kept as a separate closure class with its own
    /// instance.
    /// </summary>
    internal sealed class NamePropertyFolder : FSharpFunc<Semantics.NodePath, string, Vallavan.Folder.Folded<Vallavan.Syntax.Property, IEnumerable<Container>>, ImmutableArray<Position>, IEnumerable<Container>> {
      internal NamePropertyFolder() {}
      public override IEnumerable<Container> Invoke(Semantics.NodePath ctx, string name, Vallavan.Folder.Folded<Vallavan.Syntax.Property, IEnumerable<Container>> pracc, ImmutableArray<Position> p)
      {
        return pracc.Result;
      }
      internal static readonly NamePropertyFolder Instance = new NamePropertyFolder();
    }
    internal sealed class AccessAppender : FSharpFunc<Semantics.NodePath, Vallavan.Folder.Folded<Vallavan.Syntax.Property, IEnumerable<Container>>, Vallavan.Folder.Folded<Vallavan.Syntax.DotNetAssembly, IEnumerable<Container>>, IEnumerable<Container>> {
      internal AccessAppender() {}
      /// <summary>
      /// Both Result values are read when Invoke runs, but Seq.append enumerates them lazily:
      /// property containers first, then assembly containers. For example, [x, y] and [z] give x,
      /// y, z.
      /// </summary>
      public override IEnumerable<Container> Invoke(Semantics.NodePath ctx, Vallavan.Folder.Folded<Vallavan.Syntax.Property, IEnumerable<Container>> pacc, Vallavan.Folder.Folded<Vallavan.Syntax.DotNetAssembly, IEnumerable<Container>> dnaacc)
      {
        return SeqModule.Append<Container>(pacc.Result, dnaacc.Result);
      }
      internal static readonly AccessAppender Instance = new AccessAppender();
    }
    /// <summary>
    /// Passes through the containers of a fold over property/assembly pairs; the name and positions
    /// do not affect the result.
    /// </summary>
    internal sealed class TupleAccessFolder : FSharpFunc<Semantics.NodePath, string, Vallavan.Folder.Folded<Tuple<Vallavan.Syntax.Property, DotNetAssembly>, IEnumerable<Container>>, ImmutableArray<Position>, IEnumerable<Container>> {
      internal TupleAccessFolder() {}
      public override IEnumerable<Container> Invoke(Semantics.NodePath ctx, string name, Vallavan.Folder.Folded<Tuple<Vallavan.Syntax.Property, DotNetAssembly>, IEnumerable<Container>> bacc, ImmutableArray<Position> p)
      {
        return bacc.Result;
      }
      internal static readonly TupleAccessFolder Instance = new TupleAccessFolder();
    }
    /// <summary>
    /// Lazy sequence that yields the first statement's containers, one semicolon container, then
    /// the second statement's containers. For example, [a, b] and [c] give a, b, ;, c. An empty
    /// first statement with [c] gives ;, c.
    /// </summary>
    internal sealed class SemicolonSeparatedSequence : GeneratedSequenceBase<Container> {
      public Vallavan.Folder.Folded<Vallavan.Syntax.Statement, IEnumerable<Container>> FirstStatementFold;
      public Vallavan.Folder.Folded<Vallavan.Syntax.Statement, IEnumerable<Container>> SecondStatementFold;
      /// <summary>
      /// Position given to the semicolon container that is emitted between the two statements.
      /// </summary>
      public Position p_T_SEMICOLON;
      /// <summary>
      /// Enumerator over the first statement's containers. It is non-null only while State is 1 or
      /// 2.
      /// </summary>
      public IEnumerator<Container> @enum;
      /// <summary>
      /// 0 = not started, 1 = first enumerator just opened, 2 = inside the first statement, 3 =
      /// semicolon yielded, 4 = second statement handed off, 5 = finished.
      /// </summary>
      public int State;
      public Container current;
      public SemicolonSeparatedSequence(Vallavan.Folder.Folded<Vallavan.Syntax.Statement, IEnumerable<Container>> s1acc, Vallavan.Folder.Folded<Vallavan.Syntax.Statement, IEnumerable<Container>> s2acc, Position p_T_SEMICOLON, IEnumerator<Container> @enum, int pc, Container current)
      {
        this.FirstStatementFold = s1acc;
        this.SecondStatementFold = s2acc;
        this.p_T_SEMICOLON = p_T_SEMICOLON;
        this.@enum = @enum;
        this.State = pc;
        this.current = current;
      }
      /// <summary>
      /// Follows GeneratedSequenceBase's protocol: 1 means current holds the next item, 2 means
      /// continue with the sequence placed in next, 0 means finished.
      /// </summary>
      public override int GenerateNext(ref IEnumerable<Container> next)
      {
        bool advance;
        switch (this.State) {
          case 1:
            advance = false;
            break;
          case 2:
            advance = true;
            break;
          case 3:
            this.State = 4;
            // The second statement's sequence is handed to the base class rather than walked here,
            // so its items are enumerated directly and nothing is yielded after it.
            next = SecondStatementFold.Result;
            return 2;
          case 4:
            this.State = 5;
            this.current = null;
            return 0;
          case 5:
            this.current = null;
            return 0;
          default:
            // The first fold's Result is read only on the first call, so building the sequence
            // does no work until it is enumerated.
            this.@enum = FirstStatementFold.Result.GetEnumerator();
            this.State = 1;
            advance = true;
            break;
        }
        if (advance && @enum.MoveNext()) {
          this.State = 2;
          this.current = @enum.Current;
          return 1;
        }
        // State becomes 5 before Dispose, so if Dispose throws, Close sees a finished sequence and
        // does not dispose the same enumerator twice.
        this.State = 5;
        LanguagePrimitives.IntrinsicFunctions.Dispose<IEnumerator<Container>>(@enum);
        this.@enum = null;
        this.State = 3;
        // Reached once the first statement is exhausted, including when it was empty. The
        // semicolon is yielded before the hand-off in state 3.
        this.current = Container.NewSemicolonContainer(p_T_SEMICOLON);
        return 1;
      }
      public override void Close()
      {
        // Disposes the first enumerator when enumeration stops part-way through, then marks the
        // sequence finished. Because State is 5 before Dispose runs, the loop makes one pass, and
        // any exception is rethrown afterwards.
        Exception? error = null;
        while (this.State != 5) {
          try {
            if (this.State == 1 || this.State == 2) {
              this.State = 5;
              LanguagePrimitives.IntrinsicFunctions.Dispose<IEnumerator<Container>>(@enum);
            }
            this.State = 5;
            this.current = null;
          } catch (Exception exn) {
            error = exn;
          }
        }
        if (error != null) throw error;
      }
      /// <summary>
      /// True only while the first enumerator is open, which is exactly when Close has something to
      /// dispose.
      /// </summary>
      public override bool CheckClose
      {
        get { return this.State == 1 || this.State == 2; }
      }
      [System.Diagnostics.DebuggerNonUserCode]
      public override Container LastGenerated { get { return this.current; } }
      /// <summary>
      /// Each new enumerator starts at state 0 with the same folds and position, so it re-reads the
      /// Result values and restarts from the first statement.
      /// </summary>
      [System.Diagnostics.DebuggerNonUserCode]
      public override IEnumerator<Container> GetFreshEnumerator() { return new SemicolonSeparatedSequence(FirstStatementFold, SecondStatementFold, p_T_SEMICOLON, null, 0, null); }
    }
    internal sealed class SemicolonSequenceFactory : FSharpFunc<Semantics.NodePath, Vallavan.Folder.Folded<Vallavan.Syntax.Statement, IEnumerable<Container>>, Vallavan.Folder.Folded<Vallavan.Syntax.Statement, IEnumerable<Container>>, ImmutableArray<Position>, IEnumerable<Container>> {
      internal SemicolonSequenceFactory() {}
      public override IEnumerable<Container> Invoke(Semantics.NodePath _ctx, Vallavan.Folder.Folded<Vallavan.Syntax.Statement, IEnumerable<Container>> s1acc, Vallavan.Folder.Folded<Vallavan.Syntax.Statement, IEnumerable<Container>> s2acc, ImmutableArray<Position> p)
      {
        // The semicolon position must sit at index 0; an empty position array makes the indexer
        // throw.
        Position p_T_SEMICOLON = p[0];
        return new SemicolonSeparatedSequence(s1acc, s2acc, p_T_SEMICOLON, null, 0, null);
      }
      internal static readonly SemicolonSequenceFactory Instance = new SemicolonSequenceFactory();
    }
    /// <summary>
    /// Lazy sequence that yields the begin keyword, the body's containers, then the end keyword.
    /// For example, body [s] gives BEGIN, s, END, and an empty body gives BEGIN, END.
    /// </summary>
    internal sealed class BlockKeywordSequence : GeneratedSequenceBase<Container> {
      public Vallavan.Folder.Folded<Vallavan.Syntax.Statement, IEnumerable<Container>> sacc;
      public Position p_T_BEGIN;
      public Position p_T_END;
      public IEnumerator<Container> @enum;
      /// <summary>
      /// 0 = not started, 1 = begin yielded, 2 = body enumerator just opened, 3 = inside the body,
      /// 4 = end yielded, 5 = finished.
      /// </summary>
      public int State;
      public Container current;
      public BlockKeywordSequence(Vallavan.Folder.Folded<Vallavan.Syntax.Statement, IEnumerable<Container>> sacc, Position p_T_BEGIN, Position p_T_END, IEnumerator<Container> @enum, int pc, Container current)
      {
        this.sacc = sacc;
        this.p_T_BEGIN = p_T_BEGIN;
        this.p_T_END = p_T_END;
        this.@enum = @enum;
        this.State = pc;
        this.current = current;
      }
      public override int GenerateNext(ref IEnumerable<Container> next)
      {
        bool advance;
        switch (this.State) {
          case 1:
            // The body enumerator is opened only when the item after the begin keyword is
            // requested. A consumer that stops after one item never reads sacc.Result.
            this.@enum = sacc.Result.GetEnumerator();
            this.State = 2;
            advance = true;
            break;
          case 2:
            advance = false;
            break;
          case 3:
            advance = true;
            break;
          case 4:
            this.State = 5;
            this.current = null;
            return 0;
          case 5:
            this.current = null;
            return 0;
          default:
            this.State = 1;
            // The first call yields the begin keyword without touching the body.
            this.current = Container.NewKeywordContainer(p_T_BEGIN);
            return 1;
        }
        if (advance && @enum.MoveNext()) {
          this.State = 3;
          this.current = @enum.Current;
          return 1;
        }
        // As in the semicolon sequence, State is set to 5 before Dispose so a throwing Dispose
        // does not leave a live state for Close to dispose again.
        this.State = 5;
        LanguagePrimitives.IntrinsicFunctions.Dispose<IEnumerator<Container>>(@enum);
        this.@enum = null;
        this.State = 4;
        // The end keyword is yielded only after the body enumerator has been disposed. State 4
        // then finishes on the next call.
        this.current = Container.NewKeywordContainer(p_T_END);
        return 1;
      }
      /// <summary>
      /// Disposes the body enumerator only in states 2 and 3, the only states in which it is open.
      /// State 5 ends the loop after one pass, and any Dispose exception is rethrown.
      /// </summary>
      public override void Close()
      {
        Exception? error = null;
        while (this.State != 5) {
          try {
            if (this.State == 2 || this.State == 3) {
              this.State = 5;
              LanguagePrimitives.IntrinsicFunctions.Dispose<IEnumerator<Container>>(@enum);
            }
            this.State = 5;
            this.current = null;
          } catch (Exception exn) {
            error = exn;
          }
        }
        if (error != null) throw error;
      }
      public override bool CheckClose
      {
        // True only while the body enumerator is open.
        get { return this.State == 2 || this.State == 3; }
      }
      [System.Diagnostics.DebuggerNonUserCode]
      public override Container LastGenerated { get { return this.current; } }
      [System.Diagnostics.DebuggerNonUserCode]
      public override IEnumerator<Container> GetFreshEnumerator() { return new BlockKeywordSequence(sacc, p_T_BEGIN, p_T_END, null, 0, null); }
    }
    internal sealed class BlockSequenceFactory : FSharpFunc<Semantics.NodePath, Vallavan.Folder.Folded<Vallavan.Syntax.Statement, IEnumerable<Container>>, ImmutableArray<Position>, IEnumerable<Container>> {
      internal BlockSequenceFactory() {}
      public override IEnumerable<Container> Invoke(Semantics.NodePath _ctx, Vallavan.Folder.Folded<Vallavan.Syntax.Statement, IEnumerable<Container>> sacc, ImmutableArray<Position> p)
      {
        // Index 0 must hold the begin position and index 1 the end position; an array shorter than
        // two makes the indexer throw.
        Position p_T_BEGIN = p[0]; Position p_T_END = p[1];
        return new BlockKeywordSequence(sacc, p_T_BEGIN, p_T_END, null, 0, null);
      }
      internal static readonly BlockSequenceFactory Instance = new BlockSequenceFactory();
    }
    /// <summary>
    /// Same state layout as SemicolonSeparatedSequence, with an assignment operator as the
    /// delimiter. For example, left [v] and right [n, m] give v, :=, n, m.
    /// </summary>
    internal sealed class AssignmentSequence : GeneratedSequenceBase<Container> {
      public Vallavan.Folder.Folded<Vallavan.Syntax.Expression, IEnumerable<Container>> FirstExpressionFold;
      public Vallavan.Folder.Folded<Vallavan.Syntax.Expression, IEnumerable<Container>> SecondExpressionFold;
      /// <summary>
      /// Position given to the assignment operator container emitted between the two expressions.
      /// </summary>
      public Position p_AssignOp;
      public IEnumerator<Container> @enum;
      public int State;
      public Container current;
      public AssignmentSequence(Vallavan.Folder.Folded<Vallavan.Syntax.Expression, IEnumerable<Container>> e1acc, Vallavan.Folder.Folded<Vallavan.Syntax.Expression, IEnumerable<Container>> e2acc, Position p_AssignOp, IEnumerator<Container> @enum, int pc, Container current)
      {
        this.FirstExpressionFold = e1acc;
        this.SecondExpressionFold = e2acc;
        this.p_AssignOp = p_AssignOp;
        this.@enum = @enum;
        this.State = pc;
        this.current = current;
      }
      public override int GenerateNext(ref IEnumerable<Container> next)
      {
        bool advance;
        switch (this.State) {
          case 1:
            advance = false;
            break;
          case 2:
            advance = true;
            break;
          case 3:
            this.State = 4;
            // The right-hand expression's sequence is handed off whole, so the base class
            // enumerates it and this object only finishes afterwards.
            next = SecondExpressionFold.Result;
            return 2;
          case 4:
            this.State = 5;
            this.current = null;
            return 0;
          case 5:
            this.current = null;
            return 0;
          default:
            // The left-hand fold's Result is first read here, when enumeration begins.
            this.@enum = FirstExpressionFold.Result.GetEnumerator();
            this.State = 1;
            advance = true;
            break;
        }
        if (advance && @enum.MoveNext()) {
          this.State = 2;
          this.current = @enum.Current;
          return 1;
        }
        // State becomes 5 before Dispose so a throwing Dispose cannot lead Close to dispose the
        // left enumerator a second time.
        this.State = 5;
        LanguagePrimitives.IntrinsicFunctions.Dispose<IEnumerator<Container>>(@enum);
        this.@enum = null;
        this.State = 3;
        // Yielded after the left expression is exhausted, even when it produced no containers.
        this.current = Container.NewAssignOperatorContainer(p_AssignOp);
        return 1;
      }
      /// <summary>
      /// Disposes the left enumerator if enumeration stops in state 1 or 2. It then marks the
      /// sequence finished and rethrows any exception caught from Dispose.
      /// </summary>
      public override void Close()
      {
        Exception? error = null;
        while (this.State != 5) {
          try {
            if (this.State == 1 || this.State == 2) {
              this.State = 5;
              LanguagePrimitives.IntrinsicFunctions.Dispose<IEnumerator<Container>>(@enum);
            }
            this.State = 5;
            this.current = null;
          } catch (Exception exn) {
            error = exn;
          }
        }
        if (error != null) throw error;
      }
      public override bool CheckClose
      {
        get { return this.State == 1 || this.State == 2; }
      }
      [System.Diagnostics.DebuggerNonUserCode]
      public override Container LastGenerated { get { return this.current; } }
      /// <summary>
      /// Starts a new pass at state 0 with the same folds and operator position.
      /// </summary>
      [System.Diagnostics.DebuggerNonUserCode]
      public override IEnumerator<Container> GetFreshEnumerator() { return new AssignmentSequence(FirstExpressionFold, SecondExpressionFold, p_AssignOp, null, 0, null); }
    }
  }
}
