/*
 * Builds container sequences for table bodies and related objects by joining section results that
 * were already folded, always in a fixed order. Each factory is a stateless singleton `Instance`.
 * Its multi-argument `Invoke` stores a node path, accumulators and other values in a new closure
 * object, and that object's single-argument `Invoke` later yields the combined containers.
 * `FieldsAssembler` places properties, fields, keys and optional field groups before code,
 * `ChangesJoiner` places optional change sections and labels before code, and `RowBuilder` returns
 * its stored result unchanged. Optional sections are `FSharpOption` values, where null means None,
 * so an absent section is skipped.
 */
namespace Vallavan.Prism.ViewModel {
  using System;
  using System.Collections.Immutable;
  using System.Collections.Generic;
  using System.Diagnostics;
  using Microsoft.FSharp.Core;
  using Microsoft.FSharp.Collections;
  using Microsoft.FSharp.Control;
  using Vallavan.Syntax;
  using Vallavan.Semantics;


  public static partial class CodeFormatter {
    internal sealed partial class ChangesJoiner : OptimizedClosures.FSharpFunc<FSharpOption<Folder.Folded<Labels, IEnumerable<Container>>>, Folder.Folded<System.Tuple<FSharpList<VariableDeclarations>, ProcedureDeclaration, EventDeclaration, ImmutableArray<Position>>, IEnumerable<Container>>, IEnumerable<Container>> {
      /// <summary>
      /// Builds the output from stacked appends: `pacc`'s result first, then the results of
      /// `dscacc`, `rpeacc`, `reacc` and `lsacc`, each only when that option is non-null, and
      /// `cacc`'s result last. For example, if only `reacc` is present and `pacc` yields [A],
      /// `reacc` [R] and `cacc` [C], the result is A, R, C. `Seq.append` is lazy, so none of the
      /// `Result` sequences is enumerated by this call.
      /// </summary>
      public override IEnumerable<Container> Invoke(FSharpOption<Folder.Folded<Labels, IEnumerable<Container>>> lsacc, Folder.Folded<System.Tuple<FSharpList<VariableDeclarations>, ProcedureDeclaration, EventDeclaration, ImmutableArray<Position>>, IEnumerable<Container>> cacc) {
        // Each step wraps the sequence from the step before, so the null checks decide which
        // sections appear while their relative order never changes.
        IEnumerable<Container> withDataSets = dscacc == null ? pacc.Result : SeqModule.Append<Container>(pacc.Result, dscacc.Value.Result);
        IEnumerable<Container> withExtensions = rpeacc == null ? withDataSets : SeqModule.Append<Container>(withDataSets, rpeacc.Value.Result);
        IEnumerable<Container> withRendering = reacc == null ? withExtensions : SeqModule.Append<Container>(withExtensions, reacc.Value.Result);
        IEnumerable<Container> withLabels = lsacc == null ? withRendering : SeqModule.Append<Container>(withRendering, lsacc.Value.Result);
        // The code section is not an option, so it is never skipped and always closes the
        // sequence.
        return SeqModule.Append<Container>(withLabels, cacc.Result);
      }
    }

    
    /// <summary>
    /// Curried function that takes a context, an id, a name, an object reference and a folded row
    /// accumulator, and returns a `RowBuilder` that still waits for a position array. As an
    /// `OptimizedClosures` subclass it lets F# callers pass all five arguments in one call instead
    /// of going through a chain of partial closures.
    /// </summary>
    [Serializable]
    internal sealed class RowBuilderFactory : OptimizedClosures.FSharpFunc<NodePath, int, string, ObjectReference, Folder.Folded<System.Tuple<Property, FSharpOption<DataSetChanges>, FSharpOption<System.Tuple<Property, FSharpOption<PageExtensionLayout>, FSharpOption<PageExtensionActions>, System.Tuple<FSharpList<VariableDeclarations>, ProcedureDeclaration, EventDeclaration, ImmutableArray<Position>>, Identifier, ImmutableArray<Position>>>, FSharpOption<Rendering>, FSharpOption<Labels>, System.Tuple<FSharpList<VariableDeclarations>, ProcedureDeclaration, EventDeclaration, ImmutableArray<Position>>>, IEnumerable<Container>>, FSharpFunc<ImmutableArray<Position>, IEnumerable<Container>>> {
      [DebuggerNonUserCode]
      internal RowBuilderFactory() {
      }

      /// <summary>
      /// Each call allocates a new `RowBuilder` that holds the arguments and a reference back to
      /// this factory; separate calls share nothing except the factory.
      /// </summary>
      [DebuggerNonUserCode]
      public override FSharpFunc<ImmutableArray<Vallavan.Syntax.Position>, IEnumerable<CodeFormatter.Container>> Invoke(NodePath ctx, int id, string name, ObjectReference oref, Folder.Folded<System.Tuple<Property, FSharpOption<DataSetChanges>, FSharpOption<System.Tuple<Property, FSharpOption<PageExtensionLayout>, FSharpOption<PageExtensionActions>, System.Tuple<FSharpList<VariableDeclarations>, ProcedureDeclaration, EventDeclaration, ImmutableArray<Position>>, Identifier, ImmutableArray<Position>>>, FSharpOption<Rendering>, FSharpOption<Labels>, System.Tuple<FSharpList<VariableDeclarations>, ProcedureDeclaration, EventDeclaration, ImmutableArray<Position>>>, IEnumerable<CodeFormatter.Container>> rebacc) => new CodeFormatter.RowBuilder(this, ctx, id, name, oref, rebacc);

      /// <summary>
      /// The factory has no state of its own, so one shared object serves every caller.
      /// </summary>
      internal static readonly CodeFormatter.RowBuilderFactory Instance = new CodeFormatter.RowBuilderFactory();
    }

    
    [Serializable]
    internal sealed class RowBuilder : FSharpFunc<ImmutableArray<Position>, IEnumerable<Container>> {
      /// <summary>
      /// Reference back to the factory that created this closure, hidden from debugger views.
      /// </summary>
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      public CodeFormatter.RowBuilderFactory Factory;
      public NodePath ctx;
      public int id;
      public string name;
      public ObjectReference oref;
      /// <summary>
      /// Folded result for the row element, whose tuple carries the property, optional data set
      /// changes, an optional page extension part, optional rendering, optional labels and code;
      /// `Invoke` reads only its `Result`.
      /// </summary>
      public Folder.Folded<System.Tuple<Property, FSharpOption<DataSetChanges>, FSharpOption<System.Tuple<Property, FSharpOption<PageExtensionLayout>, FSharpOption<PageExtensionActions>, System.Tuple<FSharpList<VariableDeclarations>, ProcedureDeclaration, EventDeclaration, ImmutableArray<Position>>, Identifier, ImmutableArray<Position>>>, FSharpOption<Rendering>, FSharpOption<Labels>, System.Tuple<FSharpList<VariableDeclarations>, ProcedureDeclaration, EventDeclaration, ImmutableArray<Position>>>, IEnumerable<CodeFormatter.Container>> rebacc;

      [DebuggerNonUserCode]
      internal RowBuilder(CodeFormatter.RowBuilderFactory factory, NodePath ctx, int id, string name, ObjectReference oref, Folder.Folded<System.Tuple<Property, FSharpOption<DataSetChanges>, FSharpOption<System.Tuple<Property, FSharpOption<PageExtensionLayout>, FSharpOption<PageExtensionActions>, System.Tuple<FSharpList<VariableDeclarations>, ProcedureDeclaration, EventDeclaration, ImmutableArray<Position>>, Identifier, ImmutableArray<Position>>>, FSharpOption<Rendering>, FSharpOption<Labels>, System.Tuple<FSharpList<VariableDeclarations>, ProcedureDeclaration, EventDeclaration, ImmutableArray<Position>>>, IEnumerable<CodeFormatter.Container>> rebacc) {
        this.Factory = factory;
        this.ctx = ctx;
        this.id = id;
        this.name = name;
        this.oref = oref;
        this.rebacc = rebacc;
      }

      /// <summary>
      /// Ignores the positions passed in and returns the stored folded `Result` as it is, so the
      /// output is exactly what the fold produced.
      /// </summary>
      public override IEnumerable<CodeFormatter.Container> Invoke(ImmutableArray<Vallavan.Syntax.Position> p) {
        return this.rebacc.Result;
      }
    }


    /// <summary>
    /// Takes the context and the folded results for properties, fields, keys and optional field
    /// groups, and returns a `FieldsAssembler` that waits for the folded code section, which the
    /// caller supplies in a later call.
    /// </summary>
    [Serializable]
    internal sealed class FieldsAssemblerFactory : OptimizedClosures.FSharpFunc<NodePath, Folder.Folded<Property, IEnumerable<Container>>, Folder.Folded<Fields, IEnumerable<Container>>, Folder.Folded<Keys, IEnumerable<Container>>, FSharpOption<Folder.Folded<FieldGroups, IEnumerable<Container>>>, FSharpFunc<Folder.Folded<System.Tuple<FSharpList<VariableDeclarations>, ProcedureDeclaration, EventDeclaration, ImmutableArray<Position>>, IEnumerable<Container>>, IEnumerable<Container>>> {
      [DebuggerNonUserCode]
      internal FieldsAssemblerFactory() {
      }

      /// <summary>
      /// Allocates a fresh `FieldsAssembler` on every call, holding the five arguments and a
      /// reference to this factory.
      /// </summary>
      [DebuggerNonUserCode]
      public override FSharpFunc<Folder.Folded<System.Tuple<FSharpList<VariableDeclarations>, ProcedureDeclaration, EventDeclaration, ImmutableArray<Position>>, IEnumerable<Container>>, IEnumerable<Container>> Invoke(NodePath ctx, Folder.Folded<Property, IEnumerable<Container>> pacc, Folder.Folded<Fields, IEnumerable<Container>> facc, Folder.Folded<Keys, IEnumerable<Container>> kacc, FSharpOption<Folder.Folded<FieldGroups, IEnumerable<Container>>> gacc) => new CodeFormatter.FieldsAssembler(this, ctx, pacc, facc, kacc, gacc);

      /// <summary>
      /// Stateless, so one shared instance is enough.
      /// </summary>
      internal static readonly CodeFormatter.FieldsAssemblerFactory Instance = new CodeFormatter.FieldsAssemblerFactory();
    }

    
    
    /// <summary>
    /// Closure that holds the table's folded property, field, key and field group results until the
    /// code result arrives.
    /// </summary>
    [Serializable]
    internal sealed class FieldsAssembler : FSharpFunc<Folder.Folded<System.Tuple<FSharpList<VariableDeclarations>, ProcedureDeclaration, EventDeclaration, ImmutableArray<Position>>, IEnumerable<Container>>, IEnumerable<Container>> {
      /// <summary>
      /// Reference back to the creating factory, hidden from debugger views.
      /// </summary>
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      public CodeFormatter.FieldsAssemblerFactory Factory;
      public NodePath ctx;
      public Folder.Folded<Property, IEnumerable<Container>> pacc;
      public Folder.Folded<Fields, IEnumerable<Container>> facc;
      public Folder.Folded<Keys, IEnumerable<Container>> kacc;
      /// <summary>
      /// Null (F# None) when there is no field groups section, in which case `Invoke` leaves it out
      /// of the sequence.
      /// </summary>
      public FSharpOption<Folder.Folded<FieldGroups, IEnumerable<Container>>> gacc;
      [DebuggerNonUserCode]
      internal FieldsAssembler(CodeFormatter.FieldsAssemblerFactory factory, NodePath ctx, Folder.Folded<Property, IEnumerable<Container>> pacc, Folder.Folded<Fields, IEnumerable<Container>> facc, Folder.Folded<Keys, IEnumerable<Container>> kacc, FSharpOption<Folder.Folded<FieldGroups, IEnumerable<Container>>> gacc) {
        this.Factory = factory;
        this.ctx = ctx;
        this.pacc = pacc;
        this.facc = facc;
        this.kacc = kacc;
        this.gacc = gacc;
      }

      /// <summary>
      /// Concatenates `pacc`, `facc`, `kacc`, then `gacc` when present, then `cacc`. With `pacc`
      /// [P], `facc` [F1, F2], `kacc` [K], `gacc` None and `cacc` [C], the result is P, F1, F2, K,
      /// C; if `gacc` is Some [G], it becomes P, F1, F2, K, G, C.
      /// </summary>
      public override IEnumerable<CodeFormatter.Container> Invoke(Folder.Folded<System.Tuple<FSharpList<VariableDeclarations>, ProcedureDeclaration, EventDeclaration, ImmutableArray<Position>>, IEnumerable<CodeFormatter.Container>> cacc) {
        Folder.Folded<Property, IEnumerable<CodeFormatter.Container>> pacc = this.pacc;
        Folder.Folded<Fields, IEnumerable<CodeFormatter.Container>> facc = this.facc;
        Folder.Folded<Keys, IEnumerable<CodeFormatter.Container>> kacc = this.kacc;
        FSharpOption<Folder.Folded<FieldGroups, IEnumerable<CodeFormatter.Container>>> gacc = this.gacc;
        // Both branches build the same properties, fields, keys prefix; only the null check on
        // `gacc` decides whether field groups come before the trailing code section.
        return SeqModule.Append<CodeFormatter.Container>(gacc != null ? SeqModule.Append<CodeFormatter.Container>(SeqModule.Append<CodeFormatter.Container>(SeqModule.Append<CodeFormatter.Container>(pacc.Result, facc.Result), kacc.Result), gacc.Value.Result) : SeqModule.Append<CodeFormatter.Container>(SeqModule.Append<CodeFormatter.Container>(pacc.Result, facc.Result), kacc.Result), cacc.Result);
      }
    }


    /// <summary>
    /// Factory for `TableBodyAppender`. It takes a context, an id, a name, the folded table body
    /// tuple (property, fields, keys, optional field groups, code) and the folded system fields
    /// list.
    /// </summary>
    [Serializable]
    internal sealed class FolderClosure : OptimizedClosures.FSharpFunc<NodePath, int, string, Folder.Folded<System.Tuple<Property, Fields, Keys, FSharpOption<FieldGroups>, System.Tuple<FSharpList<VariableDeclarations>, ProcedureDeclaration, EventDeclaration, ImmutableArray<Position>>>, IEnumerable<Container>>, Folder.Folded<FSharpList<SystemField>, IEnumerable<Container>>, FSharpFunc<ImmutableArray<Position>, IEnumerable<Container>>> {
      [DebuggerNonUserCode]
      internal FolderClosure() {
      }

      /// <summary>
      /// The `sfsacc` argument is stored in the appender's `SystemFieldsAccumulator` field; every
      /// call creates a new appender.
      /// </summary>
      [DebuggerNonUserCode]
      public override FSharpFunc<ImmutableArray<Vallavan.Syntax.Position>, IEnumerable<CodeFormatter.Container>> Invoke(NodePath ctx, int id, string name, Folder.Folded<System.Tuple<Property, Fields, Keys, FSharpOption<FieldGroups>, System.Tuple<FSharpList<VariableDeclarations>, ProcedureDeclaration, EventDeclaration, ImmutableArray<Position>>>, IEnumerable<CodeFormatter.Container>> tbacc, Folder.Folded<FSharpList<SystemField>, IEnumerable<CodeFormatter.Container>> sfsacc) => new CodeFormatter.TableBodyAppender(this, ctx, id, name, tbacc, sfsacc);

      /// <summary>
      /// Stateless, so one shared instance serves every caller.
      /// </summary>
      internal static readonly CodeFormatter.FolderClosure Instance = new CodeFormatter.FolderClosure();
    }

    
    
    [Serializable]
    internal sealed partial class TableBodyAppender : FSharpFunc<ImmutableArray<Position>, IEnumerable<Container>> {
      /// <summary>
      /// Reference back to the `FolderClosure` that created this appender, hidden from debugger
      /// views.
      /// </summary>
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      public CodeFormatter.FolderClosure Factory;
      public NodePath ctx;
      public int id;
      public string name;
      /// <summary>
      /// Folded table body tuple; its option element holds the field groups, which may be absent.
      /// </summary>
      public Folder.Folded<System.Tuple<Property, Fields, Keys, FSharpOption<FieldGroups>, System.Tuple<FSharpList<VariableDeclarations>, ProcedureDeclaration, EventDeclaration, ImmutableArray<Position>>>, IEnumerable<Container>> tbacc;
      /// <summary>
      /// Folded result for the list of system fields, set from the constructor's `sfsacc` argument.
      /// </summary>
      public Folder.Folded<FSharpList<SystemField>, IEnumerable<Container>> SystemFieldsAccumulator;
      [DebuggerNonUserCode]
      internal TableBodyAppender(CodeFormatter.FolderClosure factory, NodePath ctx, int id, string name, Folder.Folded<System.Tuple<Property, Fields, Keys, FSharpOption<FieldGroups>, System.Tuple<FSharpList<VariableDeclarations>, ProcedureDeclaration, EventDeclaration, ImmutableArray<Position>>>, IEnumerable<Container>> tbacc, Folder.Folded<FSharpList<SystemField>, IEnumerable<Container>> sfsacc) {
        this.Factory = factory;
        this.ctx = ctx;
        this.id = id;
        this.name = name;
        this.tbacc = tbacc;
        this.SystemFieldsAccumulator = sfsacc;
      }
    }
  }
}
