/*
 * Builds curried F# functions, through FuncConvert.FromFunc, that each yield an optional
 * SS.NodePath; most combine the Result values of Folded arguments. Seeding functions ignore the
 * node path they receive and return a fixed initial value. Two-input pickers keep the first Result
 * when it is present and otherwise fall back to the second, so the left input takes priority.
 * Single-input forwarders pass one Result through unchanged. Every other argument, including the
 * context path, the Position arrays, flags and identifiers, is accepted but not read.
 */
using System;
using System.Collections.Immutable;
using Microsoft.FSharp.Core;
using Vallavan.Folder;
using Vallavan.Syntax;
namespace Vallavan.Prism;

using Microsoft.FSharp.Collections;
using SS = Vallavan.Semantics;

public static partial class NodePathExtensions {

  /// <summary>
  /// The returned function is curried over the context path, the folded change and the positions,
  /// and yields the change's Result unchanged.
  /// </summary>
  public static FSharpFunc<SS.NodePath, FSharpFunc<Folded<Syntax.ConcreteDataSetChange, FSharpValueOption<SS.NodePath>>, FSharpFunc<ImmutableArray<Syntax.Position>, FSharpValueOption<SS.NodePath>>>> AccumulateUntilBefore() => FuncConvert.FromFunc( static(SS.NodePath ctx, 
    Folded<Syntax.ConcreteDataSetChange, FSharpValueOption<SS.NodePath>> cdscacc, ImmutableArray<Position> pos) 
    => cdscacc.Result);

  /// <summary>
  /// This lambda is not static because it captures initial; each call returns that same value
  /// whatever path it is given.
  /// </summary>
  public static FSharpFunc<SS.NodePath, FSharpValueOption<SS.NodePath>> InitialForChanges(FSharpValueOption<SS.NodePath> initial) 
    => FuncConvert.FromFunc((SS.NodePath ctx) => initial);

  /// <summary>
  /// Picks between two folded keys: the first key's Result wins whenever it holds a path, and the
  /// second is used only when the first is None.
  /// </summary>
  public static FSharpFunc<SS.NodePath, FSharpFunc<Folded<Key, FSharpValueOption<SS.NodePath>>, FSharpFunc<Folded<Key, FSharpValueOption<SS.NodePath>>, FSharpValueOption<SS.NodePath>>>> PickK1IfAvailable() => FuncConvert.FromFunc( static (SS.NodePath ctx, 
    Folded<Key, FSharpValueOption<SS.NodePath>> k1acc, Folded<Key, FSharpValueOption<SS.NodePath>> k2acc) => { 
    // Only the two Result values are read; ctx never affects the outcome.
    var (a,b) = (k1acc.Result, k2acc.Result); 
    // Example: a = ValueSome(p1), b = ValueSome(p2) gives p1; a = None, b = ValueSome(p2) gives
    // p2; both None gives None.
    return a.IsNone ? b : a; });

  /// <summary>
  /// The outer five-argument function returns a second function that waits for the positions and,
  /// once called, compares the field list's Result with the property's Result, preferring the field
  /// list.
  /// </summary>
  public static FSharpFunc<
    SS.NodePath,
    FSharpFunc<bool,
    FSharpFunc<Syntax.Identifier,
    FSharpFunc<Folded<FSharpList<Syntax.Identifier>, FSharpValueOption<SS.NodePath>>,
    FSharpFunc<Folded<Syntax.Property, FSharpValueOption<SS.NodePath>>,
    FSharpFunc<
      ImmutableArray<Syntax.Position>,
      FSharpValueOption<SS.NodePath>
    >>>>>
  > PickFieldsIfAvailable() => FuncConvert.FromFunc(
    static (SS.NodePath ctx, bool e, Syntax.Identifier n,Folded<FSharpList<Syntax.Identifier>, FSharpValueOption<SS.NodePath>> fieldsacc, Folded<Syntax.Property, FSharpValueOption<SS.NodePath>> pacc) 
    => FuncConvert.FromFunc( (ImmutableArray<Position> p) => { var (a, b) = (fieldsacc.Result, pacc.Result); return a.IsNone ? b : a; }));

  /// <summary>
  /// Forwards the folded key's Result unchanged; the context and positions are not used.
  /// </summary>
  public static FSharpFunc<SS.NodePath, FSharpFunc<Folded<Key, FSharpValueOption<SS.NodePath>>, FSharpFunc<ImmutableArray<Syntax.Position>, FSharpValueOption<SS.NodePath>>>> AccumulateKeyUntilBefore() => FuncConvert.FromFunc(static (SS.NodePath ctx, Folded<Key, FSharpValueOption<SS.NodePath>> kacc, ImmutableArray<Position> p) => kacc.Result);

  /// <summary>
  /// Same first-wins choice as the key picker, applied to two folded fields.
  /// </summary>
  public static FSharpFunc<SS.NodePath,
      FSharpFunc<Folded<Syntax.Field, FSharpValueOption<SS.NodePath>>,
      FSharpFunc<Folded<Syntax.Field, FSharpValueOption<SS.NodePath>>, FSharpValueOption<SS.NodePath>>>> PickF1IfAvailable() => FuncConvert.FromFunc( static (SS.NodePath ctx, Folded<Syntax.Field, FSharpValueOption<SS.NodePath>> f1acc, 
    Folded<Syntax.Field, FSharpValueOption<SS.NodePath>> f2acc) => { 
    var (a,b) = (f1acc.Result, f2acc.Result); 
    // When both fields found a path, the second one is discarded, not merged.
    return a.IsNone ? b : a; });

  /// <summary>
  /// The tuple argument fh is never inspected; the folded type definition's Result takes priority
  /// over the property's Result.
  /// </summary>
  public static FSharpFunc<SS.NodePath, FSharpFunc<Tuple<int, bool, Syntax.Identifier, Syntax.TypeDefinition>,
      FSharpFunc<Folded<Syntax.TypeDefinition, FSharpValueOption<SS.NodePath>>, 
      FSharpFunc<Folded<Syntax.Property, FSharpValueOption<SS.NodePath>>, FSharpFunc<ImmutableArray<Position>,FSharpValueOption<SS.NodePath>>>>>> PickTypeDefinitionOfPropertyIfAvailable() 
    => FuncConvert.FromFunc( static (SS.NodePath ctx, Tuple<int, bool, Syntax.Identifier, Syntax.TypeDefinition> fh,
Folded<Syntax.TypeDefinition, FSharpValueOption<SS.NodePath>> tdacc, Folded<Syntax.Property, FSharpValueOption<SS.NodePath>> pacc, ImmutableArray<Position> p) => { var (a, b) = (tdacc.Result, pacc.Result); return a.IsNone ? b : a; });

  /// <summary>
  /// Like the other seeding functions, this closure captures initial and ignores both the path and
  /// the SystemField it receives.
  /// </summary>
  public static FSharpFunc<SS.NodePath, FSharpFunc<Syntax.SystemField, FSharpValueOption<SS.NodePath>>> InitialForSystemField
    (FSharpValueOption<SS.NodePath> initial) 
    => FuncConvert.FromFunc((SS.NodePath ctx, Syntax.SystemField sf) => initial);

  /// <summary>
  /// Combines the Result of a single folded system field with the Result of a folded list of system
  /// fields.
  /// </summary>
  public static FSharpFunc<SS.NodePath, 
    FSharpFunc<Folded<Syntax.SystemField, FSharpValueOption<SS.NodePath>>, 
    FSharpFunc<Folded<Microsoft.FSharp.Collections.FSharpList<Syntax.SystemField>, FSharpValueOption<SS.NodePath>>,
    FSharpValueOption<SS.NodePath>>>> PickSFIfAvailable
    () 
      => FuncConvert.FromFunc(static (SS.NodePath ctx, 
        Folded<Syntax.SystemField, FSharpValueOption<SS.NodePath>> sfacc,
        Folded<Microsoft.FSharp.Collections.FSharpList<Syntax.SystemField>, FSharpValueOption<SS.NodePath>> sfsacc) 
          => { var (a, b) = (sfacc.Result, sfsacc.Result); 
    // The single system field's path is preferred; the list's Result is returned only when the
    // single field produced None.
    return a.IsNone ? b : a; });

  /// <summary>
  /// Prefers the identifier's folded Result over the property's; the positions argument completes
  /// the curried signature but is not read.
  /// </summary>
  public static FSharpFunc<SS.NodePath, FSharpFunc<Folded<Syntax.Identifier, FSharpValueOption<SS.NodePath>>, FSharpFunc<Folded<Syntax.Property, FSharpValueOption<SS.NodePath>>
    , FSharpFunc<ImmutableArray<Syntax.Position>,
    FSharpValueOption<SS.NodePath>>>>> PickPIfAvailable() 
    => FuncConvert.FromFunc(static (SS.NodePath ctx, Folded<Syntax.Identifier, FSharpValueOption<SS.NodePath>> idacc, Folded<Syntax.Property, FSharpValueOption<SS.NodePath>> pacc, ImmutableArray<Syntax.Position> p) => { var (a, b) = (idacc.Result, pacc.Result); 
    return a.IsNone ? b : a; });

  /// <summary>
  /// A one-input forwarder: the folded field's Result becomes the answer as is.
  /// </summary>
  public static FSharpFunc<SS.NodePath, FSharpFunc<Folded<Syntax.Field, FSharpValueOption<SS.NodePath>>, FSharpFunc<ImmutableArray<Syntax.Position>, FSharpValueOption<SS.NodePath>>>> PickFIfAvailable() => FuncConvert.FromFunc(static (SS.NodePath ctx, Folded<Syntax.Field, FSharpValueOption<SS.NodePath>> facc, ImmutableArray<Syntax.Position> p) => facc.Result);

  /// <summary>
  /// Its body matches InitialForChanges; each call returns the captured initial value regardless of
  /// the path.
  /// </summary>
  public static FSharpFunc<SS.NodePath, FSharpValueOption<SS.NodePath>> InitialForFieldGroups(FSharpValueOption<SS.NodePath> initial) 
    => FuncConvert.FromFunc((SS.NodePath ctx) => initial);

  /// <summary>
  /// First-wins selection between two folded field groups, in the same way as PickK1IfAvailable.
  /// </summary>
  public static FSharpFunc<SS.NodePath, FSharpFunc<Folded<Syntax.FieldGroup, FSharpValueOption<SS.NodePath>>, FSharpFunc<Folded<Syntax.FieldGroup, FSharpValueOption<SS.NodePath>>, FSharpValueOption<SS.NodePath>>>> PickFGIfAvailable() 
    => FuncConvert.FromFunc(static (SS.NodePath ctx, 
      Folded<Syntax.FieldGroup, FSharpValueOption<SS.NodePath>> fg1acc, 
      Folded<Syntax.FieldGroup, FSharpValueOption<SS.NodePath>> fg2acc) 
    => { var (a, b) = (fg1acc.Result, fg2acc.Result); return a.IsNone ? b : a; });

  /// <summary>
  /// Unlike most factories here, this lambda is not marked static, yet it still reads only
  /// fieldsacc and pacc. The folded identifier no and the modification fgm are accepted but
  /// ignored.
  /// </summary>
  public static FSharpFunc<SS.NodePath, FSharpFunc<Folded<Syntax.Identifier, FSharpValueOption<SS.NodePath>>, FSharpFunc<Syntax.FieldGroupModification,
    FSharpFunc<Folded<FSharpList<Syntax.Identifier>, FSharpValueOption<SS.NodePath>>,
    FSharpFunc<Folded<Syntax.Property, FSharpValueOption<SS.NodePath>>,
    FSharpFunc<
      ImmutableArray<Syntax.Position>,
      FSharpValueOption<SS.NodePath>
    >>>>>
  > PickFGModificationsIfAvailable() => FuncConvert.FromFunc((SS.NodePath ctx, 
      Folded<Syntax.Identifier, FSharpValueOption<SS.NodePath>> no,
      Syntax.FieldGroupModification fgm,
      Folded<FSharpList<Syntax.Identifier>, FSharpValueOption<SS.NodePath>> fieldsacc, 
      Folded<Syntax.Property, FSharpValueOption<SS.NodePath>> pacc) 
    => FuncConvert.FromFunc((ImmutableArray<Position> p) => { var (a, b) = (fieldsacc.Result, pacc.Result); return a.IsNone ? b : a; }));

  /// <summary>
  /// The optional number and the identifier are not used. As in PickFieldsIfAvailable, the field
  /// list's Result wins over the property's whenever the inner function is applied to a positions
  /// array.
  /// </summary>
  public static FSharpFunc<
    SS.NodePath, 
    FSharpFunc<FSharpOption<int>, 
    FSharpFunc<Syntax.Identifier, 
    FSharpFunc<Folded<FSharpList<Syntax.Identifier>, FSharpValueOption<SS.NodePath>>, 
    FSharpFunc<Folded<Syntax.Property, FSharpValueOption<SS.NodePath>>,
    FSharpFunc<
      ImmutableArray<Syntax.Position>,
      FSharpValueOption<SS.NodePath>
    >>>>>
  > PickFGNoFieldsIfAvailable() => FuncConvert.FromFunc((SS.NodePath ctx, FSharpOption<int> no, Syntax.Identifier id,
    Folded<FSharpList<Syntax.Identifier>, FSharpValueOption<SS.NodePath>> fieldsacc, 
    Folded<Syntax.Property, FSharpValueOption<SS.NodePath>> pacc) 
    => FuncConvert.FromFunc((ImmutableArray<Position> p) => { var (a, b) = (fieldsacc.Result, pacc.Result); return a.IsNone ? b : a; }));
}
