/*
 * Turns the results of folding an object's body into one flat sequence of Container values. Body
 * folders join the child accumulations in a fixed order with SeqModule.Append, which is lazy, so
 * no child sequence is enumerated until the caller enumerates the result. Object folders and the
 * positions steps return only the body accumulation, whatever id, name, path or positions they are
 * given. The curried folders take their arguments in two calls: the first returns a new closure
 * that holds the per-call values, and the second call supplies the rest and yields the containers.
 */
namespace Vallavan.Prism.ViewModel
{
  using System;
  using System.Collections.Generic;
  using System.Collections.Immutable;
  using Folder = Vallavan.Folder;
  using Syntax = Vallavan.Syntax;
  using Semantics = Vallavan.Semantics;

  public static partial class CodeViewModels
  {
    [Serializable]
    internal sealed partial class XmlPortBodyFolder : Microsoft.FSharp.Core.OptimizedClosures.FSharpFunc<Semantics.NodePath, Folder.Folded<Syntax.Property, IEnumerable<Container>>, Microsoft.FSharp.Core.FSharpOption<Folder.Folded<Syntax.XmlPortSchema, IEnumerable<Container>>>, Microsoft.FSharp.Core.FSharpOption<Folder.Folded<Tuple<Syntax.Property, Microsoft.FSharp.Core.FSharpOption<Syntax.PageLayout>, Microsoft.FSharp.Core.FSharpOption<Syntax.PageActions>, Tuple<Microsoft.FSharp.Collections.FSharpList<Syntax.VariableDeclarations>, Syntax.ProcedureDeclaration, Syntax.EventDeclaration, ImmutableArray<Syntax.Position>>, Syntax.Identifier, ImmutableArray<Syntax.Position>>, IEnumerable<Container>>>, Folder.Folded<Tuple<Microsoft.FSharp.Collections.FSharpList<Syntax.VariableDeclarations>, Syntax.ProcedureDeclaration, Syntax.EventDeclaration, ImmutableArray<Syntax.Position>>, IEnumerable<Container>>, IEnumerable<Container>>
    {
      internal XmlPortBodyFolder() { }
    }

    /// <summary>
    /// Four-argument folder over a query body. It derives from OptimizedClosures.FSharpFunc, so a
    /// caller can pass all four arguments in one Invoke instead of building a closure per argument.
    /// </summary>
    [Serializable]
    internal sealed class QueryBodyFolder : Microsoft.FSharp.Core.OptimizedClosures.FSharpFunc<Semantics.NodePath, Folder.Folded<Syntax.Property, IEnumerable<Container>>, Folder.Folded<Syntax.QueryElements, IEnumerable<Container>>, Folder.Folded<Tuple<Microsoft.FSharp.Collections.FSharpList<Syntax.VariableDeclarations>, Syntax.ProcedureDeclaration, Syntax.EventDeclaration, ImmutableArray<Syntax.Position>>, IEnumerable<Container>>, IEnumerable<Container>>
    {
      internal QueryBodyFolder() { }
      /// <summary>
      /// The node path is accepted to fit the folder signature; the result is built only from the
      /// three accumulations.
      /// </summary>
      public override IEnumerable<Container> Invoke(Semantics.NodePath ctx, Folder.Folded<Syntax.Property, IEnumerable<Container>> pacc, Folder.Folded<Syntax.QueryElements, IEnumerable<Container>> eacc, Folder.Folded<Tuple<Microsoft.FSharp.Collections.FSharpList<Syntax.VariableDeclarations>, Syntax.ProcedureDeclaration, Syntax.EventDeclaration, ImmutableArray<Syntax.Position>>, IEnumerable<Container>> cacc)
      {
        // Output order is properties, then query elements, then code members. For example, if pacc
        // yields A, eacc yields B and C, and cacc yields nothing, the result enumerates A, B, C.
        // Because Append is lazy, each Result is read only when the returned sequence is
        // enumerated.
        return Microsoft.FSharp.Collections.SeqModule.Append(Microsoft.FSharp.Collections.SeqModule.Append(pacc.Result, eacc.Result), cacc.Result);
      }
      /// <summary>
      /// These closures are stateless, so one shared Instance serves every call, here and in the
      /// other stateless folders below.
      /// </summary>
      internal static readonly QueryBodyFolder Instance = new QueryBodyFolder();
    }

    /// <summary>
    /// Object-level folder for a query: it takes the node path, object id, object name, the whole
    /// query body accumulation and the positions, and returns containers.
    /// </summary>
    [Serializable]
    internal sealed class QueryObjectFolder : Microsoft.FSharp.Core.OptimizedClosures.FSharpFunc<Semantics.NodePath, int, string, Folder.Folded<Tuple<Syntax.Property, Syntax.QueryElements, Tuple<Microsoft.FSharp.Collections.FSharpList<Syntax.VariableDeclarations>, Syntax.ProcedureDeclaration, Syntax.EventDeclaration, ImmutableArray<Syntax.Position>>>, IEnumerable<Container>>, ImmutableArray<Syntax.Position>, IEnumerable<Container>>
    {
      internal QueryObjectFolder() { }
      public override IEnumerable<Container> Invoke(Semantics.NodePath ctx, int id, string name, Folder.Folded<Tuple<Syntax.Property, Syntax.QueryElements, Tuple<Microsoft.FSharp.Collections.FSharpList<Syntax.VariableDeclarations>, Syntax.ProcedureDeclaration, Syntax.EventDeclaration, ImmutableArray<Syntax.Position>>>, IEnumerable<Container>> qbacc, ImmutableArray<Syntax.Position> p)
      {
        // Only the body accumulation reaches the output, so two queries with different ids, names
        // or positions but equal body results yield the same containers.
        return qbacc.Result;
      }
      internal static readonly QueryObjectFolder Instance = new QueryObjectFolder();
    }

    /// <summary>
    /// Curried table object folder. The five leading arguments are captured in a TableObjectPositionsStep, and the
    /// positions arrive in a second call.
    /// </summary>
    [Serializable]
    internal sealed class CurriedTableObjectFolder : Microsoft.FSharp.Core.OptimizedClosures.FSharpFunc<Semantics.NodePath, int, string, Syntax.ObjectReference, Folder.Folded<Tuple<Syntax.Property, Syntax.Fields, Syntax.Keys, Microsoft.FSharp.Core.FSharpOption<Syntax.FieldGroups>, Tuple<Microsoft.FSharp.Collections.FSharpList<Syntax.VariableDeclarations>, Syntax.ProcedureDeclaration, Syntax.EventDeclaration, ImmutableArray<Syntax.Position>>>, IEnumerable<Container>>, Microsoft.FSharp.Core.FSharpFunc<ImmutableArray<Syntax.Position>, IEnumerable<Container>>>
    {
      /// <summary>
      /// Callers use the shared Instance below rather than constructing new folders.
      /// </summary>
      internal CurriedTableObjectFolder() { }
      public override Microsoft.FSharp.Core.FSharpFunc<ImmutableArray<Syntax.Position>, IEnumerable<Container>> Invoke(Semantics.NodePath ctx, int id, string name, Syntax.ObjectReference bid, Folder.Folded<Tuple<Syntax.Property, Syntax.Fields, Syntax.Keys, Microsoft.FSharp.Core.FSharpOption<Syntax.FieldGroups>, Tuple<Microsoft.FSharp.Collections.FSharpList<Syntax.VariableDeclarations>, Syntax.ProcedureDeclaration, Syntax.EventDeclaration, ImmutableArray<Syntax.Position>>>, IEnumerable<Container>> tbacc)
      {
        // Each call allocates a new step that holds this call's values, so two pending first steps
        // never share state. The returned function must be applied to the positions before any
        // containers exist.
        return new TableObjectPositionsStep(this, ctx, id, name, bid, tbacc);
      }
      internal static readonly CurriedTableObjectFolder Instance = new CurriedTableObjectFolder();
    }

    /// <summary>
    /// Second step of CurriedTableObjectFolder: holds the captured table object parts until the positions are supplied.
    /// </summary>
    [Serializable]
    internal sealed class TableObjectPositionsStep : Microsoft.FSharp.Core.FSharpFunc<ImmutableArray<Syntax.Position>, IEnumerable<Container>>
    {
      /// <summary>
      /// Hidden from debugger views, so inspecting the step shows only the captured fold values.
      /// </summary>
      [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
      public CurriedTableObjectFolder owner;
      public Semantics.NodePath ctx;
      public int id;
      public string name;
      public Syntax.ObjectReference bid;
      public Folder.Folded<Tuple<Syntax.Property, Syntax.Fields, Syntax.Keys, Microsoft.FSharp.Core.FSharpOption<Syntax.FieldGroups>, Tuple<Microsoft.FSharp.Collections.FSharpList<Syntax.VariableDeclarations>, Syntax.ProcedureDeclaration, Syntax.EventDeclaration, ImmutableArray<Syntax.Position>>>, IEnumerable<Container>> tbacc;
      /// <summary>
      /// Stores the five first-step arguments as given. No argument is checked or copied, so the
      /// step holds the same references the caller passed.
      /// </summary>
      internal TableObjectPositionsStep(CurriedTableObjectFolder owner, Semantics.NodePath ctx, int id, string name, Syntax.ObjectReference bid, Folder.Folded<Tuple<Syntax.Property, Syntax.Fields, Syntax.Keys, Microsoft.FSharp.Core.FSharpOption<Syntax.FieldGroups>, Tuple<Microsoft.FSharp.Collections.FSharpList<Syntax.VariableDeclarations>, Syntax.ProcedureDeclaration, Syntax.EventDeclaration, ImmutableArray<Syntax.Position>>>, IEnumerable<Container>> tbacc)
      {
        this.owner = owner;
        this.ctx = ctx;
        this.id = id;
        this.name = name;
        this.bid = bid;
        this.tbacc = tbacc;
      }
      /// <summary>
      /// The positions argument does not change the result. Applying the step more than once
      /// returns the same body accumulation each time.
      /// </summary>
      public override IEnumerable<Container> Invoke(ImmutableArray<Syntax.Position> p)
      {
        return tbacc.Result;
      }
    }

    /// <summary>
    /// Table body folder that takes its arguments in two steps. The first five build a TableBodyCodeMembersStep, which
    /// then waits for the code members accumulation. The output is properties, fields, keys, field
    /// groups when present, then code members.
    /// </summary>
    [Serializable]
    internal sealed class TableBodyFolder : Microsoft.FSharp.Core.OptimizedClosures.FSharpFunc<Semantics.NodePath, Folder.Folded<Syntax.Property, IEnumerable<Container>>, Folder.Folded<Syntax.Fields, IEnumerable<Container>>, Folder.Folded<Syntax.Keys, IEnumerable<Container>>, Microsoft.FSharp.Core.FSharpOption<Folder.Folded<Syntax.FieldGroups, IEnumerable<Container>>>, Microsoft.FSharp.Core.FSharpFunc<Folder.Folded<Tuple<Microsoft.FSharp.Collections.FSharpList<Syntax.VariableDeclarations>, Syntax.ProcedureDeclaration, Syntax.EventDeclaration, ImmutableArray<Syntax.Position>>, IEnumerable<Container>>, IEnumerable<Container>>>
    {
      internal TableBodyFolder() { }
      /// <summary>
      /// Returns a function instead of containers: the code members accumulation is supplied by a
      /// second call, and only that call joins the sequences.
      /// </summary>
      public override Microsoft.FSharp.Core.FSharpFunc<Folder.Folded<Tuple<Microsoft.FSharp.Collections.FSharpList<Syntax.VariableDeclarations>, Syntax.ProcedureDeclaration, Syntax.EventDeclaration, ImmutableArray<Syntax.Position>>, IEnumerable<Container>>, IEnumerable<Container>> Invoke(Semantics.NodePath ctx, Folder.Folded<Syntax.Property, IEnumerable<Container>> pacc, Folder.Folded<Syntax.Fields, IEnumerable<Container>> facc, Folder.Folded<Syntax.Keys, IEnumerable<Container>> kacc, Microsoft.FSharp.Core.FSharpOption<Folder.Folded<Syntax.FieldGroups, IEnumerable<Container>>> gacc)
      {
        // A new step per call keeps each table's accumulations separate. Only the folder itself is
        // shared, through Instance.
        return new TableBodyCodeMembersStep(this, ctx, pacc, facc, kacc, gacc);
      }
      /// <summary>
      /// Shared because TableBodyFolder holds no fields of its own. All per-table state lives in
      /// the TableBodyCodeMembersStep it returns.
      /// </summary>
      internal static readonly TableBodyFolder Instance = new TableBodyFolder();
    }

    /// <summary>
    /// Closure that holds TableBodyFolder's first-step accumulations until the code members accumulation
    /// arrives.
    /// </summary>
    [Serializable]
    internal sealed class TableBodyCodeMembersStep : Microsoft.FSharp.Core.FSharpFunc<Folder.Folded<Tuple<Microsoft.FSharp.Collections.FSharpList<Syntax.VariableDeclarations>, Syntax.ProcedureDeclaration, Syntax.EventDeclaration, ImmutableArray<Syntax.Position>>, IEnumerable<Container>>, IEnumerable<Container>>
    {
      /// <summary>
      /// Hidden from debugger views; the accumulations below are the fields that matter when
      /// inspecting a pending table body.
      /// </summary>
      [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
      public TableBodyFolder owner;
      public Semantics.NodePath ctx;
      public Folder.Folded<Syntax.Property, IEnumerable<Container>> pacc;
      public Folder.Folded<Syntax.Fields, IEnumerable<Container>> facc;
      public Folder.Folded<Syntax.Keys, IEnumerable<Container>> kacc;
      public Microsoft.FSharp.Core.FSharpOption<Folder.Folded<Syntax.FieldGroups, IEnumerable<Container>>> gacc;
      internal TableBodyCodeMembersStep(TableBodyFolder owner, Semantics.NodePath ctx, Folder.Folded<Syntax.Property, IEnumerable<Container>> pacc, Folder.Folded<Syntax.Fields, IEnumerable<Container>> facc, Folder.Folded<Syntax.Keys, IEnumerable<Container>> kacc, Microsoft.FSharp.Core.FSharpOption<Folder.Folded<Syntax.FieldGroups, IEnumerable<Container>>> gacc)
      {
        this.owner = owner;
        this.ctx = ctx;
        this.pacc = pacc;
        this.facc = facc;
        this.kacc = kacc;
        this.gacc = gacc;
      }
      /// <summary>
      /// The captured path is not used here. The result depends only on the five accumulations.
      /// </summary>
      public override IEnumerable<Container> Invoke(Folder.Folded<Tuple<Microsoft.FSharp.Collections.FSharpList<Syntax.VariableDeclarations>, Syntax.ProcedureDeclaration, Syntax.EventDeclaration, ImmutableArray<Syntax.Position>>, IEnumerable<Container>> cacc)
      {
        // Properties come first, then fields, then keys. This prefix is the same whether or not
        // field groups are present.
        IEnumerable<Container> result = Microsoft.FSharp.Collections.SeqModule.Append(Microsoft.FSharp.Collections.SeqModule.Append(pacc.Result, facc.Result), kacc.Result);
        // F# represents None as null, so a null gacc means the table has no field groups and that
        // stage is skipped. With gacc None, the output is properties, fields, keys, then code
        // members. With Some, the field group containers sit between keys and code members.
        if (gacc != null)
        {
          result = Microsoft.FSharp.Collections.SeqModule.Append(result, gacc.Value.Result);
        }
        // Code members are always appended last, so they follow keys or field groups in every
        // case.
        return Microsoft.FSharp.Collections.SeqModule.Append(result, cacc.Result);
      }
    }

    /// <summary>
    /// Table object folder with the same shape as QueryObjectFolder: the result is only the containers
    /// accumulated for the table body.
    /// </summary>
    [Serializable]
    internal sealed class TableObjectFolder : Microsoft.FSharp.Core.OptimizedClosures.FSharpFunc<Semantics.NodePath, int, string, Folder.Folded<Tuple<Syntax.Property, Syntax.Fields, Syntax.Keys, Microsoft.FSharp.Core.FSharpOption<Syntax.FieldGroups>, Tuple<Microsoft.FSharp.Collections.FSharpList<Syntax.VariableDeclarations>, Syntax.ProcedureDeclaration, Syntax.EventDeclaration, ImmutableArray<Syntax.Position>>>, IEnumerable<Container>>, ImmutableArray<Syntax.Position>, IEnumerable<Container>>
    {
      internal TableObjectFolder() { }
      /// <summary>
      /// Takes all five arguments in one call, unlike CurriedTableObjectFolder, which takes
      /// positions in a separate second call.
      /// </summary>
      public override IEnumerable<Container> Invoke(Semantics.NodePath ctx, int id, string name, Folder.Folded<Tuple<Syntax.Property, Syntax.Fields, Syntax.Keys, Microsoft.FSharp.Core.FSharpOption<Syntax.FieldGroups>, Tuple<Microsoft.FSharp.Collections.FSharpList<Syntax.VariableDeclarations>, Syntax.ProcedureDeclaration, Syntax.EventDeclaration, ImmutableArray<Syntax.Position>>>, IEnumerable<Container>> tbacc, ImmutableArray<Syntax.Position> p)
      {
        return tbacc.Result;
      }
      /// <summary>
      /// One shared instance, since the folder keeps no state between calls.
      /// </summary>
      internal static readonly TableObjectFolder Instance = new TableObjectFolder();
    }

    /// <summary>
    /// Closure that completes a report extension fold once positions are supplied. As with TableObjectPositionsStep, the
    /// output is the body accumulation alone.
    /// </summary>
    [Serializable]
    internal sealed class ReportExtensionPositionsStep : Microsoft.FSharp.Core.FSharpFunc<ImmutableArray<Syntax.Position>, IEnumerable<Container>>
    {
      /// <summary>
      /// Hidden from debugger views like the owner fields of the other steps.
      /// </summary>
      [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
      public etf owner;
      public Semantics.NodePath ctx;
      public int id;
      public string name;
      public Syntax.ObjectReference oref;
      /// <summary>
      /// The accumulation covers the whole report extension body: properties, optional dataset
      /// changes, an optional nested page-extension-shaped tuple, optional rendering, optional
      /// labels and code members.
      /// </summary>
      public Folder.Folded<Tuple<Syntax.Property, Microsoft.FSharp.Core.FSharpOption<Syntax.DataSetChanges>, Microsoft.FSharp.Core.FSharpOption<Tuple<Syntax.Property, Microsoft.FSharp.Core.FSharpOption<Syntax.PageExtensionLayout>, Microsoft.FSharp.Core.FSharpOption<Syntax.PageExtensionActions>, Tuple<Microsoft.FSharp.Collections.FSharpList<Syntax.VariableDeclarations>, Syntax.ProcedureDeclaration, Syntax.EventDeclaration, ImmutableArray<Syntax.Position>>, Syntax.Identifier, ImmutableArray<Syntax.Position>>>, Microsoft.FSharp.Core.FSharpOption<Syntax.Rendering>, Microsoft.FSharp.Core.FSharpOption<Syntax.Labels>, Tuple<Microsoft.FSharp.Collections.FSharpList<Syntax.VariableDeclarations>, Syntax.ProcedureDeclaration, Syntax.EventDeclaration, ImmutableArray<Syntax.Position>>>, IEnumerable<Container>> rebacc;
      /// <summary>
      /// Captures the first-step values by reference with no checks. The positions come later
      /// through Invoke.
      /// </summary>
      internal ReportExtensionPositionsStep(etf owner, Semantics.NodePath ctx, int id, string name, Syntax.ObjectReference oref, Folder.Folded<Tuple<Syntax.Property, Microsoft.FSharp.Core.FSharpOption<Syntax.DataSetChanges>, Microsoft.FSharp.Core.FSharpOption<Tuple<Syntax.Property, Microsoft.FSharp.Core.FSharpOption<Syntax.PageExtensionLayout>, Microsoft.FSharp.Core.FSharpOption<Syntax.PageExtensionActions>, Tuple<Microsoft.FSharp.Collections.FSharpList<Syntax.VariableDeclarations>, Syntax.ProcedureDeclaration, Syntax.EventDeclaration, ImmutableArray<Syntax.Position>>, Syntax.Identifier, ImmutableArray<Syntax.Position>>>, Microsoft.FSharp.Core.FSharpOption<Syntax.Rendering>, Microsoft.FSharp.Core.FSharpOption<Syntax.Labels>, Tuple<Microsoft.FSharp.Collections.FSharpList<Syntax.VariableDeclarations>, Syntax.ProcedureDeclaration, Syntax.EventDeclaration, ImmutableArray<Syntax.Position>>>, IEnumerable<Container>> rebacc)
      {
        this.owner = owner;
        this.ctx = ctx;
        this.id = id;
        this.name = name;
        this.oref = oref;
        this.rebacc = rebacc;
      }
      /// <summary>
      /// The positions are not used, and the captured id, name, reference and path do not affect
      /// the output.
      /// </summary>
      public override IEnumerable<Container> Invoke(ImmutableArray<Syntax.Position> p)
      {
        return rebacc.Result;
      }
    }
  }
}
