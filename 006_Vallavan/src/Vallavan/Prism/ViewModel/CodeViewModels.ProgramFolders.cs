/*
 * Supplies the case functions of a fold over the program syntax tree that gathers a sequence of
 * Container values. Each case is built with FuncConvert.FromFunc, so the fold receives it as a
 * curried F# function and can apply its arguments one at a time. Composite cases take the already
 * folded Result of their children and join them with Concat in argument order, while leaf cases
 * ignore their inputs and return the sequence passed as initial. Because Concat is deferred,
 * nothing is enumerated here; the Containers are produced only when the caller walks the final
 * sequence. No case reads the NodePath context or the Position arrays; they are accepted only to
 * match the fold's signature.
 */
using Microsoft.FSharp.Core;
using Microsoft.FSharp.Collections;

using System;
using System.Collections.Generic;
using System.Collections.Immutable;
using System.Linq;

using Vallavan.Folder;
using Vallavan.Semantics; using static Vallavan.Semantics.SemanticAnalysis;
using Vallavan.Syntax;

namespace Vallavan.Prism.ViewModel;

public static partial class CodeViewModels {

    /// <summary>
    /// Joins a pair of procedure declarations with the first one's containers ahead of the
    /// second's, so the pair's order is kept in the output.
    /// </summary>
    internal static readonly FSharpFunc<NodePath, FSharpFunc<Folded<ProcedureDeclaration, IEnumerable<Container>>, FSharpFunc<Folded<ProcedureDeclaration, IEnumerable<Container>>, IEnumerable<Container>>>> ProcedureDeclaration =
        FuncConvert.FromFunc((NodePath ctx, Folded<ProcedureDeclaration, IEnumerable<Container>> pd1acc, Folded<ProcedureDeclaration, IEnumerable<Container>> pd2acc) =>
            pd1acc.Result.Concat(pd2acc.Result)
        );

    /// <summary>
    /// Same joining rule as for procedures, applied to a pair of event declarations.
    /// </summary>
    internal static readonly FSharpFunc<NodePath, FSharpFunc<Folded<EventDeclaration, IEnumerable<Container>>, FSharpFunc<Folded<EventDeclaration, IEnumerable<Container>>, IEnumerable<Container>>>> EventDeclaration =
        FuncConvert.FromFunc((NodePath ctx, Folded<EventDeclaration, IEnumerable<Container>> ed1acc, Folded<EventDeclaration, IEnumerable<Container>> ed2acc) => ed1acc.Result.Concat(ed2acc.Result));

    /// <summary>
    /// Combines a procedure's header result with its optional body result; the node itself is not
    /// read, since both children have already been folded.
    /// </summary>
    internal static readonly FSharpFunc<NodePath, FSharpFunc<ProcedureDeclaration, FSharpFunc<Folded<Tuple<FSharpList<Annotation>, ProcedureScope, Identifier, ParameterDeclaration, FSharpOption<ReturnType>, ImmutableArray<Position>>, IEnumerable<Container>>, FSharpFunc<FSharpOption<Folded<Tuple<FSharpOption<VariableDeclarations>, Statement, ImmutableArray<Position>>, IEnumerable<Container>>>, FSharpFunc<ImmutableArray<Position>, IEnumerable<Container>>>>>> Procedure_proc =
        FuncConvert.FromFunc((NodePath ctx,
            ProcedureDeclaration node,
            Folded<Tuple<FSharpList<Annotation>, ProcedureScope, Identifier, ParameterDeclaration, FSharpOption<ReturnType>, ImmutableArray<Position>>, IEnumerable<Container>> phacc,
            FSharpOption<Folded<Tuple<FSharpOption<VariableDeclarations>, Statement, ImmutableArray<Position>>, IEnumerable<Container>>> pbacc,
            ImmutableArray<Position> p) =>
            {
                IEnumerable<Container> a = phacc.Result;
                // An F# option that is None is represented as null in .NET, so a procedure without
                // a body yields only its header's containers.
                if(pbacc is null) return a;
                IEnumerable<Container> b = a;
                // Value is reached only when the option is Some, so this is the folded result of
                // the body's variable declarations and statement.
                IEnumerable<Container> c = pbacc.Value.Result;
                return b.Concat(c);
            }
        );

    /// <summary>
    /// An event header adds nothing of its own and passes through whatever its folded annotations,
    /// name and parameters produced.
    /// </summary>
    internal static readonly FSharpFunc<NodePath, FSharpFunc<Folded<Tuple<FSharpList<Annotation>, Identifier, ParameterDeclaration, ImmutableArray<Position>>, IEnumerable<Container>>, IEnumerable<Container>>> EventHeader =
        FuncConvert.FromFunc((NodePath ctx,
            Folded<Tuple<FSharpList<Annotation>, Identifier, ParameterDeclaration, ImmutableArray<Position>>, IEnumerable<Container>> ehacc) => ehacc.Result
        );

    /// <summary>
    /// Root case, which places initial first, then the variable declarations, procedures and
    /// events. For example, with an empty initial and one container from each child, the result is
    /// [vars, proc, event]. Since leaf cases also return initial, a non-empty initial appears once
    /// here and again at each leaf reached.
    /// </summary>
    internal static FSharpFunc<NodePath, FSharpFunc<Folded<FSharpList<VariableDeclarations>, IEnumerable<Container>>, FSharpFunc<Folded<ProcedureDeclaration, IEnumerable<Container>>, FSharpFunc<Folded<EventDeclaration, IEnumerable<Container>>, FSharpFunc<ImmutableArray<Position>, IEnumerable<Container>>>>>> Program_prog(IEnumerable<Container> initial) =>
        FuncConvert.FromFunc((
            NodePath ctx,
            Folded<FSharpList<VariableDeclarations>, IEnumerable<Container>> vdsacc,
            Folded<ProcedureDeclaration, IEnumerable<Container>> pdacc,
            Folded<EventDeclaration, IEnumerable<Container>> edacc,
            ImmutableArray<Position> p) => initial
            .Concat(vdsacc.Result)
            .Concat(pdacc.Result)
            .Concat(edacc.Result)
        );

    /// <summary>
    /// The identifier contributes no containers; only the annotation list and the parameter
    /// declaration do, with the list first.
    /// </summary>
    internal static readonly FSharpFunc<NodePath, FSharpFunc<Folded<FSharpList<Annotation>, IEnumerable<Container>>, FSharpFunc<Identifier, FSharpFunc<Folded<ParameterDeclaration, IEnumerable<Container>>, FSharpFunc<ImmutableArray<Position>, IEnumerable<Container>>>>>> Annotation =
        FuncConvert.FromFunc((NodePath ctx,
            Folded<FSharpList<Annotation>, IEnumerable<Container>> annosacc,
            Identifier id,
            Folded<ParameterDeclaration, IEnumerable<Container>> pdacc,
            ImmutableArray<Position> p) =>
            {
                return annosacc.Result.Concat(pdacc.Result);
            }
        );

    /// <summary>
    /// Returns the captured initial for every node, so each parameter declaration yields the same
    /// sequence instance from one factory call.
    /// </summary>
    internal static FSharpFunc<NodePath, IEnumerable<Container>> ParameterDeclaration(IEnumerable<Container> initial) =>
        FuncConvert.FromFunc((NodePath ctx) => initial);

    /// <summary>
    /// An empty annotation sequence yields initial rather than an empty sequence, which ends the
    /// chain that QSet builds.
    /// </summary>
    internal static FSharpFunc<NodePath, IEnumerable<Container>> AnnotationSequence_empty(IEnumerable<Container> initial) =>
        FuncConvert.FromFunc((NodePath ctx) => initial);

    /// <summary>
    /// An empty property sequence likewise yields initial rather than nothing.
    /// </summary>
    internal static FSharpFunc<NodePath, IEnumerable<Container>> PropertySequence_empty(IEnumerable<Container> initial) =>
        FuncConvert.FromFunc((NodePath ctx) => initial);

    /// <summary>
    /// Joins two permissions, first then second.
    /// </summary>
    internal static readonly FSharpFunc<NodePath, FSharpFunc<Folded<Permission, IEnumerable<Container>>, FSharpFunc<Folded<Permission, IEnumerable<Container>>, FSharpFunc<ImmutableArray<Position>, IEnumerable<Container>>>>> Permission =
        FuncConvert.FromFunc((
            NodePath ctx,
            Folded<Permission, IEnumerable<Container>> p1acc,
            Folded<Permission, IEnumerable<Container>> p2acc,
            ImmutableArray<Position> p) =>
            {
                return p1acc.Result.Concat(p2acc.Result);
            }
        );

    /// <summary>
    /// Joins two properties in the order given.
    /// </summary>
    internal static readonly FSharpFunc<NodePath, FSharpFunc<Folded<Property, IEnumerable<Container>>, FSharpFunc<Folded<Property, IEnumerable<Container>>, FSharpFunc<ImmutableArray<Position>, IEnumerable<Container>>>>> Properties =
        FuncConvert.FromFunc((
            NodePath ctx,
            Folded<Property, IEnumerable<Container>> p1acc,
            Folded<Property, IEnumerable<Container>> p2acc,
            ImmutableArray<Position> p) =>
            {
                return p1acc.Result.Concat(p2acc.Result);
            }
        );

    /// <summary>
    /// A property declaration ignores both the node and its PermissionInfo, so it only ever
    /// contributes initial.
    /// </summary>
    internal static FSharpFunc<NodePath, FSharpFunc<Property, FSharpFunc<PermissionInfo, FSharpFunc<ImmutableArray<Position>, IEnumerable<Container>>>>> Property_declaration(IEnumerable<Container> initial) =>
        FuncConvert.FromFunc((
            NodePath ctx,
            Property node,
            PermissionInfo pi,
            ImmutableArray<Position> p) => initial
        );

    /// <summary>
    /// A property key contributes initial regardless of the identifier.
    /// </summary>
    internal static FSharpFunc<NodePath, FSharpFunc<Property, FSharpFunc<Identifier, FSharpFunc<ImmutableArray<Position>, IEnumerable<Container>>>>> Property_key(IEnumerable<Container> initial) =>
        FuncConvert.FromFunc((
            NodePath ctx,
            Property node,
            Identifier k,
            ImmutableArray<Position> p) => initial
        );

    /// <summary>
    /// Neither the key nor the string value v affects the result; only initial is returned.
    /// </summary>
    internal static FSharpFunc<NodePath, FSharpFunc<Property, FSharpFunc<Identifier, FSharpFunc<string, FSharpFunc<ImmutableArray<Position>, IEnumerable<Container>>>>>> PropertyValue_value(IEnumerable<Container> initial) =>
        FuncConvert.FromFunc((
            NodePath ctx,
            Property node,
            Identifier k,
            string v,
            ImmutableArray<Position> p) => initial
        );

    /// <summary>
    /// The dimensions list is not read, so an array type yields exactly what its element type
    /// yields. For example, a two-dimensional array of a simple type gives initial, as that simple
    /// type does.
    /// </summary>
    internal static readonly FSharpFunc<NodePath, FSharpFunc<TypeDefinition, FSharpFunc<FSharpList<int>, FSharpFunc<Folded<TypeDefinition, IEnumerable<Container>>, FSharpFunc<ImmutableArray<Position>, IEnumerable<Container>>>>>> Array_type =
        FuncConvert.FromFunc((NodePath ctx, TypeDefinition td, FSharpList<int> dimensions, Folded<TypeDefinition, IEnumerable<Container>> tdacc, ImmutableArray<Position> p) => tdacc.Result);

    /// <summary>
    /// A map type lists its key type's containers before its value type's.
    /// </summary>
    internal static readonly FSharpFunc<NodePath, FSharpFunc<TypeDefinition, FSharpFunc<Folded<TypeDefinition, IEnumerable<Container>>, FSharpFunc<Folded<TypeDefinition, IEnumerable<Container>>, FSharpFunc<ImmutableArray<Position>, IEnumerable<Container>>>>>> IMap_type =
        FuncConvert.FromFunc((NodePath ctx, TypeDefinition td, Folded<TypeDefinition, IEnumerable<Container>> keyacc, Folded<TypeDefinition, IEnumerable<Container>> valueacc, ImmutableArray<Position> p) => keyacc.Result.Concat(valueacc.Result));

    /// <summary>
    /// An optional type passes through the result of its inner type unchanged.
    /// </summary>
    internal static readonly FSharpFunc<NodePath, FSharpFunc<TypeDefinition, FSharpFunc<Folded<TypeDefinition, IEnumerable<Container>>, FSharpFunc<ImmutableArray<Position>, IEnumerable<Container>>>>> Optional_type =
        FuncConvert.FromFunc((NodePath ctx, TypeDefinition td, Folded<TypeDefinition, IEnumerable<Container>> eacc, ImmutableArray<Position> p) => eacc.Result);

    /// <summary>
    /// Simple types are leaves, so they return initial whatever the TypeDefinition is.
    /// </summary>
    internal static FSharpFunc<NodePath, FSharpFunc<TypeDefinition, IEnumerable<Container>>> Simple_type(IEnumerable<Container> initial) =>
        FuncConvert.FromFunc((NodePath ctx, TypeDefinition td) => initial);

    /// <summary>
    /// The assigned identifier is not a source of containers; only the right-hand expression's
    /// result is returned.
    /// </summary>
    internal static readonly FSharpFunc<NodePath, FSharpFunc<Identifier, FSharpFunc<Folded<Expression, IEnumerable<Container>>, FSharpFunc<ImmutableArray<Position>, IEnumerable<Container>>>>> AssignStatement =
        FuncConvert.FromFunc((NodePath ctx, Identifier id, Folded<Expression, IEnumerable<Container>> eacc, ImmutableArray<Position> p) => eacc.Result);

    /// <summary>
    /// Head annotation first, then the folded rest of the list. Applied down the list, this keeps
    /// the annotations in list order and ends with AnnotationSequence_empty's initial.
    /// </summary>
    internal static readonly FSharpFunc<NodePath, FSharpFunc<Folded<Annotation, IEnumerable<Container>>, FSharpFunc<Folded<FSharpList<Annotation>, IEnumerable<Container>>, IEnumerable<Container>>>> QSet =
        FuncConvert.FromFunc((NodePath ctx, Folded<Annotation, IEnumerable<Container>> aacc, Folded<FSharpList<Annotation>, IEnumerable<Container>> asacc) => aacc.Result.Concat(asacc.Result));

    /// <summary>
    /// A type reference yields what its qualified name folded to, and the TypeDefinition argument
    /// is not read.
    /// </summary>
    internal static readonly FSharpFunc<NodePath, FSharpFunc<TypeDefinition, FSharpFunc<Folded<QualifiedName, IEnumerable<Container>>, FSharpFunc<ImmutableArray<Position>, IEnumerable<Container>>>>> TypeReference =
        FuncConvert.FromFunc((NodePath ctx, TypeDefinition td, Folded<QualifiedName, IEnumerable<Container>> qnacc, ImmutableArray<Position> p) => qnacc.Result);

}
