/*
 * Builds curried fold callbacks that turn object declarations (types, enums, interfaces, pages and
 * page extensions) into flat sequences of Container. Each callback receives a NodePath plus the
 * already-folded results of its children, and either passes one child's Result through or joins
 * several with SeqModule.Append, so the output lists containers in child order. Identifiers,
 * names, interface lists and positions are accepted to fit the curried shape but never reach the
 * output. Append is lazy, so no child sequence is enumerated until the caller walks the combined
 * result.
 */
namespace Vallavan.Prism.ViewModel {
  using Microsoft.FSharp.Core;
  using Microsoft.FSharp.Collections;
  using System;
  using System.Collections.Generic;
  using System.Collections.Immutable;
  using Vallavan.Folder;
  using Syntax = Vallavan.Syntax;
  using NodePath = Vallavan.Semantics.NodePath;
  using TheFolder = Vallavan.Syntax.DotNetTypeDeclaration;
  using Containers = System.Collections.Generic.IEnumerable<Vallavan.Prism.ViewModel.CodeViewModels.Container>;
  using Positions = System.Collections.Immutable.ImmutableArray<Vallavan.Syntax.Position>;
  using CodeSections = System.Tuple<Microsoft.FSharp.Collections.FSharpList<Vallavan.Syntax.VariableDeclarations>, Vallavan.Syntax.ProcedureDeclaration, Vallavan.Syntax.EventDeclaration, System.Collections.Immutable.ImmutableArray<Vallavan.Syntax.Position>>;

  public static partial class CodeViewModels
  {
    /// <summary>
    /// Joins the folded results of two declarations, first before second; the path argument is
    /// ignored.
    /// </summary>
    static FSharpFunc<NodePath, FSharpFunc<Folded<TheFolder, Containers>, FSharpFunc<Folded<TheFolder, Containers>, Containers>>> append =
      FuncConvert.FromFunc((NodePath _, Folded<TheFolder, Containers> t1acc, Folded<TheFolder, Containers> t2acc) =>
        Microsoft.FSharp.Collections.SeqModule.Append(t1acc.Result, t2acc.Result));

    /// <summary>
    /// Only the property fold contributes; the identifier, expression and alias are dropped, and
    /// the trailing Positions argument is taken by a hand-built converter that discards it.
    /// </summary>
    static FSharpFunc<NodePath, FSharpFunc<Syntax.Identifier, FSharpFunc<Syntax.Expression, FSharpFunc<FSharpOption<Syntax.Identifier>, FSharpFunc<Folded<Syntax.Property, Containers>, FSharpFunc<Positions, Containers>>>>>>
      fieldOfAppliedType = FuncConvert.FromFunc((NodePath ctx, Syntax.Identifier id, Syntax.Expression exp, FSharpOption<Syntax.Identifier> alias, Folded<Syntax.Property, Containers> pacc) =>
        FSharpFunc<ImmutableArray<Syntax.Position>, IEnumerable<Container>>.FromConverter(p => pacc.Result));

    /// <summary>
    /// Property containers come before code-section containers in the joined sequence.
    /// </summary>
    static FSharpFunc<NodePath, FSharpFunc<Folded<Syntax.Property, Containers>, FSharpFunc<Folded<CodeSections, Containers>, Containers>>>
      properties = FuncConvert.FromFunc((NodePath ctx, Folded<Syntax.Property, Containers> pacc, Folded<CodeSections, Containers> cacc) =>
        Microsoft.FSharp.Collections.SeqModule.Append(pacc.Result, cacc.Result));

    /// <summary>
    /// Passes the combined property-and-code fold through unchanged; the numeric id, name and
    /// interface list play no part, and the Positions argument is consumed and discarded by the
    /// converter.
    /// </summary>
    static FSharpFunc<NodePath, FSharpFunc<int, FSharpFunc<string, FSharpFunc<FSharpList<Syntax.ObjectReference>, FSharpFunc<Folded<Tuple<Syntax.Property, CodeSections>, Containers>, FSharpFunc<Positions, Containers>>>>>>
      enumWithProperties = FuncConvert.FromFunc((NodePath ctx, int id, string name, FSharpList<Syntax.ObjectReference> interfaces, Folded<Tuple<Syntax.Property, CodeSections>, Containers> cbacc) =>
        FSharpFunc<ImmutableArray<Syntax.Position>, IEnumerable<Container>>.FromConverter(p => cbacc.Result));

    /// <summary>
    /// Property containers are listed ahead of procedure containers.
    /// </summary>
    static FSharpFunc<NodePath, FSharpFunc<Folded<Syntax.Property, Containers>, FSharpFunc<Folded<Syntax.ProcedureDeclaration, Containers>, Containers>>>
      propertiesAndMethods = FuncConvert.FromFunc((NodePath ctx, Folded<Syntax.Property, Containers> pacc, Folded<Syntax.ProcedureDeclaration, Containers> pdacc) =>
        Microsoft.FSharp.Collections.SeqModule.Append(pacc.Result, pdacc.Result));

    /// <summary>
    /// All five arguments arrive in one FromFunc call, and only the folded body result is returned;
    /// the extends name, reference list and positions are unused.
    /// </summary>
    static FSharpFunc<NodePath, FSharpFunc<string, FSharpFunc<FSharpList<Syntax.ObjectReference>, FSharpFunc<Folded<Tuple<Syntax.Property, Syntax.ProcedureDeclaration>, Containers>, FSharpFunc<Positions, Containers>>>>>
      interfacesWithProperiesAndMethods = FuncConvert.FromFunc((NodePath ctx, string extends, FSharpList<Syntax.ObjectReference> name, Folded<Tuple<Syntax.Property, Syntax.ProcedureDeclaration>, Containers> ibacc, Positions p) =>
        ibacc.Result
      );

    /// <summary>
    /// Five arguments are taken by FromFunc, and the sixth curried step, the code-section fold, is
    /// supplied by the FSharpFunc built at the end, so the page sections are joined before the code
    /// fold arrives.
    /// </summary>
    static FSharpFunc<NodePath, FSharpFunc<Folded<Syntax.Property, Containers>, FSharpFunc<FSharpOption<Folded<Syntax.PageLayout, Containers>>, FSharpFunc<FSharpOption<Folded<Syntax.PageActions, Containers>>, FSharpFunc<FSharpOption<Folded<Syntax.PageViews, Containers>>, FSharpFunc<Folded<CodeSections, Containers>, Containers>>>>>>
      pageWithProperiesAndMethods = FuncConvert.FromFunc((NodePath ctx, Folded<Syntax.Property, Containers> pacc, FSharpOption<Folded<Syntax.PageLayout, Containers>> placc, FSharpOption<Folded<Syntax.PageActions, Containers>> paacc, FSharpOption<Folded<Syntax.PageViews, Containers>> pvacc) => {
        IEnumerable<Container> cs = pacc.Result;

        // F# represents None as null, so this null check is how an absent layout is skipped; a
        // present layout's containers follow the properties.
        if (placc is not null) {
          var plac = placc.Value;
          cs = Microsoft.FSharp.Collections.SeqModule.Append(cs, plac.Result);
        }
        // Actions, when present, are appended after layout so the order stays fixed regardless of
        // which options exist.
        if (paacc is not null) {
          var paac = paacc.Value;
          cs = Microsoft.FSharp.Collections.SeqModule.Append(cs, paac.Result);
        }
        if (pvacc is not null) {
          var pvac = pvacc.Value;
          cs = Microsoft.FSharp.Collections.SeqModule.Append(cs, pvac.Result);
        }

        // Code-section containers go last, giving properties, layout, actions, views, code; for
        // example a page with only properties and code sections yields just those two sequences
        // joined.
        return FSharpFunc<Folded<Tuple<FSharpList<Syntax.VariableDeclarations>, Syntax.ProcedureDeclaration, Syntax.EventDeclaration, ImmutableArray<Syntax.Position>>, IEnumerable<Container>>, IEnumerable<Container>>.FromConverter(cacc =>
          Microsoft.FSharp.Collections.SeqModule.Append(cs, cacc.Result)
        );
      });

    /// <summary>
    /// Returns the folded page body as is; the id, name and positions do not reach the output.
    /// </summary>
    static FSharpFunc<NodePath, FSharpFunc<int, FSharpFunc<string, FSharpFunc<Folded<Tuple<Syntax.Property, FSharpOption<Syntax.PageLayout>, FSharpOption<Syntax.PageActions>, FSharpOption<Syntax.PageViews>, CodeSections>, Containers>, FSharpFunc<Positions, Containers>>>>>
      pageWithProperiesAndMethods2 = FuncConvert.FromFunc((NodePath ctx, int id, string name, Folded<Tuple<Syntax.Property, FSharpOption<Syntax.PageLayout>, FSharpOption<Syntax.PageActions>, FSharpOption<Syntax.PageViews>, CodeSections>, Containers> pbacc, Positions p) =>
        pbacc.Result
      );

    static FSharpFunc<NodePath,
      FSharpFunc<Folded<Syntax.Property, Containers>,
      FSharpFunc<FSharpOption<Folded<Syntax.PageExtensionLayout, Containers>>,
      FSharpFunc<FSharpOption<Folded<Syntax.PageExtensionActions, Containers>>,
      FSharpFunc<FSharpOption<Folded<Syntax.PageExtensionViews, Containers>>,
      FSharpFunc<Folded<CodeSections, Containers>, Containers>
    >>>>>
      pageExtensionWithProperiesAndMethods = FuncConvert.FromFunc((NodePath ctx,
      Folded<Syntax.Property, Containers> pacc,
      FSharpOption<Folded<Syntax.PageExtensionLayout, Containers>> pelaccOpt,
      FSharpOption<Folded<Syntax.PageExtensionActions, Containers>> peaaccOpt,
      FSharpOption<Folded<Syntax.PageExtensionViews, Containers>> pvaccOpt) => {
    // Mirrors the page callback but over page extension layout, actions and views, starting from
    // the property containers.
    IEnumerable<Container> cs = pacc.Result;

    // A null option means no extension layout was folded, so nothing is appended for it.
    if (pelaccOpt is not null) {
      var pelacc = pelaccOpt.Value;
      cs = Microsoft.FSharp.Collections.SeqModule.Append(cs, pelacc.Result);
    }

    if (peaaccOpt is not null) {
      var peaacc = peaaccOpt.Value;
      cs = Microsoft.FSharp.Collections.SeqModule.Append(cs, peaacc.Result);
    }
    if (pvaccOpt is not null) {
      var pvacc = pvaccOpt.Value;
      cs = Microsoft.FSharp.Collections.SeqModule.Append(cs, pvacc.Result);
    }

    // The code-section fold is appended last, after whichever optional extension sections were
    // present.
    return FSharpFunc<Folded<Tuple<FSharpList<Syntax.VariableDeclarations>, Syntax.ProcedureDeclaration, Syntax.EventDeclaration, ImmutableArray<Syntax.Position>>, IEnumerable<Container>>, IEnumerable<Container>>.FromConverter(cacc =>
      Microsoft.FSharp.Collections.SeqModule.Append(cs, cacc.Result)
    );
  });
  }
}
