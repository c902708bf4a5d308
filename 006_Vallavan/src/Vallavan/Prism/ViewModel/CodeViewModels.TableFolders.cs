/*
 * Folds a syntax tree into flat sequences of Container values. Each method receives children that
 * are already folded and reads their containers from Folded.Result. It then either passes one
 * child's sequence through or joins two or three of them with SeqModule.Append, keeping argument
 * order. No method here creates a Container, and none reads the node path, positions, flags,
 * numbers, identifiers or header tuple it is given.
 */
using System;
using System.Collections.Generic;
using System.Collections.Immutable;
using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Core;
using Vallavan.Semantics;
using Vallavan.Syntax;

namespace Vallavan.Prism.ViewModel;

public static partial class CodeViewModels {
    /// <summary>
    /// The data set change contributes only its folded child's containers, and pos plays no part.
    /// </summary>
    internal static IEnumerable<Container> FoldDataSetChange(Vallavan.Semantics.NodePath ctx, Folder.Folded<ConcreteDataSetChange, IEnumerable<Container>> cdscacc, ImmutableArray<Position> pos) {
        return cdscacc.Result;
    }

    /// <summary>
    /// Returns the starting sequence unchanged whatever ctx is, so the seed passed in is exactly
    /// what this case yields.
    /// </summary>
    internal static IEnumerable<Container> Initial(IEnumerable<Container> initial, Vallavan.Semantics.NodePath ctx) {
        return initial;
    }

    /// <summary>
    /// Joins a pair so that k1's containers come before k2's; a nested pair ((a, b), c) therefore
    /// yields a, b, c in order.
    /// </summary>
    internal static IEnumerable<Container> FoldKey(Vallavan.Semantics.NodePath ctx, Folder.Folded<Key, IEnumerable<Container>> k1acc, Folder.Folded<Key, IEnumerable<Container>> k2acc) {
        return SeqModule.Append<Container>(k1acc.Result, k2acc.Result);
    }

    /// <summary>
    /// The flag e and name n are ignored, and the field list's containers precede the property's.
    /// </summary>
    internal static IEnumerable<Container> FoldProperty(Vallavan.Semantics.NodePath ctx, bool e, Identifier n, Folder.Folded<FSharpList<Identifier>, IEnumerable<Container>> fieldsacc, Folder.Folded<Property, IEnumerable<Container>> pacc, ImmutableArray<Position> p) {
        return SeqModule.Append<Container>(fieldsacc.Result, pacc.Result);
    }

    internal static IEnumerable<Container> FoldKeyList(Vallavan.Semantics.NodePath ctx, Folder.Folded<Key, IEnumerable<Container>> kacc, ImmutableArray<Position> p) {
        return kacc.Result;
    }

    internal static IEnumerable<Container> FoldField(Vallavan.Semantics.NodePath ctx, Folder.Folded<Field, IEnumerable<Container>> f1acc, Folder.Folded<Field, IEnumerable<Container>> f2acc) {
        return SeqModule.Append<Container>(f1acc.Result, f2acc.Result);
    }

    /// <summary>
    /// The header tuple fh is not inspected, and the type definition's containers come before the
    /// property's.
    /// </summary>
    internal static IEnumerable<Container> FoldDataSet(Vallavan.Semantics.NodePath ctx, Tuple<int, bool, Identifier, TypeDefinition> fh, Folder.Folded<TypeDefinition, IEnumerable<Container>> tdacc, Folder.Folded<Property, IEnumerable<Container>> pacc, ImmutableArray<Position> p) {
        return SeqModule.Append<Container>(tdacc.Result, pacc.Result);
    }

    internal static IEnumerable<Container> FoldNamedProperties(Vallavan.Semantics.NodePath ctx, Folder.Folded<Identifier, IEnumerable<Container>> idacc, Folder.Folded<Property, IEnumerable<Container>> pacc, ImmutableArray<Position> p) {
        return SeqModule.Append<Container>(idacc.Result, pacc.Result);
    }

    internal static IEnumerable<Container> FoldFieldList(Vallavan.Semantics.NodePath ctx, Folder.Folded<Field, IEnumerable<Container>> facc, ImmutableArray<Position> p) {
        return facc.Result;
    }

    internal static IEnumerable<Container> FoldFieldGroup(Vallavan.Semantics.NodePath ctx, Folder.Folded<FieldGroup, IEnumerable<Container>> fg1acc, Folder.Folded<FieldGroup, IEnumerable<Container>> fg2acc) {
        return SeqModule.Append<Container>(fg1acc.Result, fg2acc.Result);
    }

    /// <summary>
    /// The optional number no and the identifier id add nothing; only the fields and then the
    /// property contribute.
    /// </summary>
    internal static IEnumerable<Container> FoldSubscriber(Vallavan.Semantics.NodePath ctx, FSharpOption<int> no, Identifier id, Folder.Folded<FSharpList<Identifier>, IEnumerable<Container>> fieldsacc, Folder.Folded<Property, IEnumerable<Container>> pacc, ImmutableArray<Position> p) {
        return SeqModule.Append<Container>(fieldsacc.Result, pacc.Result);
    }

    /// <summary>
    /// Concatenates three results in the order aid, then fields, then property; fgm is a plain
    /// value rather than a folded child, so it adds no containers.
    /// </summary>
    internal static IEnumerable<Container> FoldPublisher(Vallavan.Semantics.NodePath ctx, Folder.Folded<Identifier, IEnumerable<Container>> aidacc, FieldGroupModification fgm, Folder.Folded<FSharpList<Identifier>, IEnumerable<Container>> fieldsacc, Folder.Folded<Property, IEnumerable<Container>> pacc, ImmutableArray<Position> p) {
        return SeqModule.Append<Container>(SeqModule.Append<Container>(aidacc.Result, fieldsacc.Result), pacc.Result);
    }

    internal static IEnumerable<Container> FoldFieldGroupList(Vallavan.Semantics.NodePath ctx, Folder.Folded<FieldGroup, IEnumerable<Container>> fgacc, ImmutableArray<Position> p) {
        return fgacc.Result;
    }

    /// <summary>
    /// The selector yields exactly its element's folded containers.
    /// </summary>
    internal static IEnumerable<Container> FoldSelector(Vallavan.Semantics.NodePath ctx, Folder.Folded<QueryElement, IEnumerable<Container>> eacc, ImmutableArray<Position> p) {
        return eacc.Result;
    }
}
