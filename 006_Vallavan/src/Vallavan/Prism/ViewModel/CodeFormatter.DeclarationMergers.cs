/*
 * These classes are F# function objects that a fold over the syntax tree calls back to merge
 * results. Each child node arrives already folded into a sequence of Container, and each callback
 * either concatenates those sequences with SeqModule.Append, in parameter order, or passes one of
 * them through. Some return a sequence captured at construction instead of reading their input.
 * The stateless ones are shared through a static Instance, while the ones that hold an initial
 * sequence are built per use. ProcedureHeaderFolder is curried: it stores its first five arguments
 * in a ProcedureSignatureFolder, which finishes the concatenation once the return-type result and
 * positions arrive.
 */
namespace Vallavan.Prism.ViewModel {

  using System;
  using System.Collections.Generic;
  using System.Collections.Immutable;
  using Microsoft.FSharp.Collections;
  using Microsoft.FSharp.Core;
  using Vallavan.Semantics;
  using Vallavan.Syntax;

  public static partial class CodeFormatter {

    [Serializable]
    internal sealed partial class BlockAccumulator : OptimizedClosures.FSharpFunc<NodePath, FSharpOption<Folder.Folded<VariableDeclarations, IEnumerable<Container>>>, Folder.Folded<Statement, IEnumerable<Container>>, ImmutableArray<Position>, IEnumerable<Container>> {
      /// <summary>
      /// The sequence stored here is placed in front of every result this instance produces, so
      /// each block folded with it starts with the same containers.
      /// </summary>
      internal BlockAccumulator(IEnumerable<Container> initial) {
        this.initial = initial;
      }

      /// <summary>
      /// The result order is initial, then the variable declarations, then the statement, and ctx
      /// and p are not read. For example, initial [a], declarations [b] and statement [c] give a,
      /// b, c, and with no declarations the result is a, c.
      /// </summary>
      public override IEnumerable<Container> Invoke(NodePath ctx, FSharpOption<Folder.Folded<VariableDeclarations, IEnumerable<Container>>> vacc, Folder.Folded<Statement, IEnumerable<Container>> sacc, ImmutableArray<Position> p) {
        // F# represents None as null at runtime, so a null vacc means the block has no variable
        // declarations and only initial forms the prefix.
        IEnumerable<Container> prefix = vacc == null
          ? initial
          : SeqModule.Append(initial, vacc.Value.Result);
        return SeqModule.Append(prefix, sacc.Result);
      }
    }

    /// <summary>
    /// Passes through the folded type definition's containers unchanged, and the optional
    /// identifier has no effect on the result.
    /// </summary>
    [Serializable]
    internal sealed class TypeDefinitionResult : OptimizedClosures.FSharpFunc<NodePath, FSharpOption<Identifier>, Folder.Folded<TypeDefinition, IEnumerable<Container>>, IEnumerable<Container>> {
      internal TypeDefinitionResult() {
      }

      public override IEnumerable<Container> Invoke(NodePath ctx, FSharpOption<Identifier> idOpt, Folder.Folded<TypeDefinition, IEnumerable<Container>> tdacc) {
        return tdacc.Result;
      }

      /// <summary>
      /// One shared instance suffices because the class has no fields and its Invoke depends only
      /// on its arguments.
      /// </summary>
      internal static readonly TypeDefinitionResult Instance = new TypeDefinitionResult();
    }

    /// <summary>
    /// Takes the first five arguments of a procedure header and returns a function still waiting
    /// for the return-type result and the positions. The scope and identifier are stored with the
    /// rest, but the final concatenation does not use them.
    /// </summary>
    [Serializable]
    internal sealed class ProcedureHeaderFolder : OptimizedClosures.FSharpFunc<NodePath, Folder.Folded<FSharpList<Annotation>, IEnumerable<Container>>, ProcedureScope, Identifier, Folder.Folded<ParameterDeclaration, IEnumerable<Container>>, FSharpFunc<Folder.Folded<FSharpOption<ReturnType>, IEnumerable<Container>>, FSharpFunc<ImmutableArray<Position>, IEnumerable<Container>>>> {
      internal ProcedureHeaderFolder() {
      }

      public override FSharpFunc<Folder.Folded<FSharpOption<ReturnType>, IEnumerable<Container>>, FSharpFunc<ImmutableArray<Position>, IEnumerable<Container>>> Invoke(NodePath ctx, Folder.Folded<FSharpList<Annotation>, IEnumerable<Container>> annoacc, ProcedureScope ps, Identifier id, Folder.Folded<ParameterDeclaration, IEnumerable<Container>> pdacc) {
        // Each call allocates a new ProcedureSignatureFolder, so the captured arguments of one
        // header cannot leak into another.
        return new ProcedureSignatureFolder(this, ctx, annoacc, ps, id, pdacc);
      }

      internal static readonly ProcedureHeaderFolder Instance = new ProcedureHeaderFolder();
    }

    [Serializable]
    internal sealed class ProcedureSignatureFolder : OptimizedClosures.FSharpFunc<Folder.Folded<FSharpOption<ReturnType>, IEnumerable<Container>>, ImmutableArray<Position>, IEnumerable<Container>> {
      /// <summary>
      /// These public fields are filled once by the constructor from the header call, and Invoke
      /// reads only annoacc and pdacc.
      /// </summary>
      public ProcedureHeaderFolder HeaderFolder;
      public NodePath ctx;
      public Folder.Folded<FSharpList<Annotation>, IEnumerable<Container>> annoacc;
      public ProcedureScope ps;
      public Identifier id;
      public Folder.Folded<ParameterDeclaration, IEnumerable<Container>> pdacc;

      internal ProcedureSignatureFolder(ProcedureHeaderFolder headerFolder, NodePath ctx, Folder.Folded<FSharpList<Annotation>, IEnumerable<Container>> annoacc, ProcedureScope ps, Identifier id, Folder.Folded<ParameterDeclaration, IEnumerable<Container>> pdacc) {
        HeaderFolder = headerFolder;
        this.ctx = ctx;
        this.annoacc = annoacc;
        this.ps = ps;
        this.id = id;
        this.pdacc = pdacc;
      }

      /// <summary>
      /// Concatenates annotations, then parameters, then return type. For example, annotations [x],
      /// parameters [y, z] and an empty return-type result give x, y, z.
      /// </summary>
      public override IEnumerable<Container> Invoke(Folder.Folded<FSharpOption<ReturnType>, IEnumerable<Container>> rtoacc, ImmutableArray<Position> p) {
        return SeqModule.Append(SeqModule.Append(annoacc.Result, pdacc.Result), rtoacc.Result);
      }
    }

    /// <summary>
    /// Acts as a constant function: whatever path it is given, it returns the sequence supplied at
    /// construction.
    /// </summary>
    [Serializable]
    internal sealed class ContainersProvider : FSharpFunc<NodePath, IEnumerable<Container>> {
      public IEnumerable<Container> initial;

      internal ContainersProvider(IEnumerable<Container> initial) {
        this.initial = initial;
      }

      public override IEnumerable<Container> Invoke(NodePath ctx) {
        return initial;
      }
    }

    /// <summary>
    /// Joins the results of two procedure declarations, keeping the first one's containers ahead of
    /// the second's.
    /// </summary>
    [Serializable]
    internal sealed class ProcedureDeclarationMerger : OptimizedClosures.FSharpFunc<NodePath, Folder.Folded<ProcedureDeclaration, IEnumerable<Container>>, Folder.Folded<ProcedureDeclaration, IEnumerable<Container>>, IEnumerable<Container>> {
      internal ProcedureDeclarationMerger() {
      }

      public override IEnumerable<Container> Invoke(NodePath ctx, Folder.Folded<ProcedureDeclaration, IEnumerable<Container>> pd1acc, Folder.Folded<ProcedureDeclaration, IEnumerable<Container>> pd2acc) {
        return SeqModule.Append(pd1acc.Result, pd2acc.Result);
      }

      internal static readonly ProcedureDeclarationMerger Instance = new ProcedureDeclarationMerger();
    }

    /// <summary>
    /// Builds a procedure's result from its header and optional body, and the declaration node
    /// itself and p are not read.
    /// </summary>
    [Serializable]
    internal sealed class ProcedureBodyAppender : OptimizedClosures.FSharpFunc<NodePath, ProcedureDeclaration, Folder.Folded<Tuple<FSharpList<Annotation>, ProcedureScope, Identifier, ParameterDeclaration, FSharpOption<ReturnType>, ImmutableArray<Position>>, IEnumerable<Container>>, FSharpOption<Folder.Folded<Tuple<FSharpOption<VariableDeclarations>, Statement, ImmutableArray<Position>>, IEnumerable<Container>>>, ImmutableArray<Position>, IEnumerable<Container>> {
      internal ProcedureBodyAppender() {
      }

      public override IEnumerable<Container> Invoke(NodePath ctx, ProcedureDeclaration node, Folder.Folded<Tuple<FSharpList<Annotation>, ProcedureScope, Identifier, ParameterDeclaration, FSharpOption<ReturnType>, ImmutableArray<Position>>, IEnumerable<Container>> phacc, FSharpOption<Folder.Folded<Tuple<FSharpOption<VariableDeclarations>, Statement, ImmutableArray<Position>>, IEnumerable<Container>>> pbacc, ImmutableArray<Position> p) {
        IEnumerable<Container> header = phacc.Result;
        // A None body arrives as null. In that case the header's containers are returned alone, so
        // a procedure without a body still contributes its header.
        if (pbacc == null) {
          return header;
        }
        return SeqModule.Append(header, pbacc.Value.Result);
      }

      internal static readonly ProcedureBodyAppender Instance = new ProcedureBodyAppender();
    }

    /// <summary>
    /// Concatenates annotation containers before parameter-declaration containers, and the
    /// identifier and positions do not affect the output.
    /// </summary>
    [Serializable]
    internal sealed class AnnotationParameterMerger : OptimizedClosures.FSharpFunc<NodePath, Folder.Folded<FSharpList<Annotation>, IEnumerable<Container>>, Identifier, Folder.Folded<ParameterDeclaration, IEnumerable<Container>>, ImmutableArray<Position>, IEnumerable<Container>> {
      internal AnnotationParameterMerger() {
      }

      public override IEnumerable<Container> Invoke(NodePath ctx, Folder.Folded<FSharpList<Annotation>, IEnumerable<Container>> annosacc, Identifier id, Folder.Folded<ParameterDeclaration, IEnumerable<Container>> pdacc, ImmutableArray<Position> p) {
        return SeqModule.Append(annosacc.Result, pdacc.Result);
      }

      internal static readonly AnnotationParameterMerger Instance = new AnnotationParameterMerger();
    }

    /// <summary>
    /// Behaves like ContainersProvider: it returns its stored sequence regardless of the path.
    /// </summary>
    [Serializable]
    internal sealed class InitialContainers : FSharpFunc<NodePath, IEnumerable<Container>> {
      public IEnumerable<Container> initial;

      internal InitialContainers(IEnumerable<Container> initial) {
        this.initial = initial;
      }

      public override IEnumerable<Container> Invoke(NodePath ctx) {
        return initial;
      }
    }

    /// <summary>
    /// Joins two event declarations' results, with the first one's containers ahead of the
    /// second's.
    /// </summary>
    [Serializable]
    internal sealed class EventDeclarationMerger : OptimizedClosures.FSharpFunc<NodePath, Folder.Folded<EventDeclaration, IEnumerable<Container>>, Folder.Folded<EventDeclaration, IEnumerable<Container>>, IEnumerable<Container>> {
      internal EventDeclarationMerger() {
      }

      public override IEnumerable<Container> Invoke(NodePath ctx, Folder.Folded<EventDeclaration, IEnumerable<Container>> ed1acc, Folder.Folded<EventDeclaration, IEnumerable<Container>> ed2acc) {
        return SeqModule.Append(ed1acc.Result, ed2acc.Result);
      }

      internal static readonly EventDeclarationMerger Instance = new EventDeclarationMerger();
    }

    /// <summary>
    /// Passes the folded event-handler tuple's containers through unchanged.
    /// </summary>
    [Serializable]
    internal sealed class EventHandlerResult : OptimizedClosures.FSharpFunc<NodePath, Folder.Folded<Tuple<FSharpList<Annotation>, Identifier, ParameterDeclaration, ImmutableArray<Position>>, IEnumerable<Container>>, IEnumerable<Container>> {
      internal EventHandlerResult() {
      }

      public override IEnumerable<Container> Invoke(NodePath ctx, Folder.Folded<Tuple<FSharpList<Annotation>, Identifier, ParameterDeclaration, ImmutableArray<Position>>, IEnumerable<Container>> ehacc) {
        return ehacc.Result;
      }

      internal static readonly EventHandlerResult Instance = new EventHandlerResult();
    }

    /// <summary>
    /// Orders a member section as initial, then variable declarations, then procedures, then
    /// events. For example, initial [i], variables [v], procedures [] and events [e] give i, v, e.
    /// </summary>
    [Serializable]
    internal sealed class MemberDeclarationMerger : OptimizedClosures.FSharpFunc<NodePath, Folder.Folded<FSharpList<VariableDeclarations>, IEnumerable<Container>>, Folder.Folded<ProcedureDeclaration, IEnumerable<Container>>, Folder.Folded<EventDeclaration, IEnumerable<Container>>, ImmutableArray<Position>, IEnumerable<Container>> {
      public IEnumerable<Container> initial;

      internal MemberDeclarationMerger(IEnumerable<Container> initial) {
        this.initial = initial;
      }

      public override IEnumerable<Container> Invoke(NodePath ctx, Folder.Folded<FSharpList<VariableDeclarations>, IEnumerable<Container>> vdsacc, Folder.Folded<ProcedureDeclaration, IEnumerable<Container>> pdacc, Folder.Folded<EventDeclaration, IEnumerable<Container>> edacc, ImmutableArray<Position> p) {
        return SeqModule.Append(SeqModule.Append(SeqModule.Append(initial, vdsacc.Result), pdacc.Result), edacc.Result);
      }
    }

    /// <summary>
    /// Uses only the qualified name's folded containers, and the TypeDefinition node is ignored.
    /// </summary>
    [Serializable]
    internal sealed class QualifiedNameResult : OptimizedClosures.FSharpFunc<NodePath, TypeDefinition, Folder.Folded<QualifiedName, IEnumerable<Container>>, ImmutableArray<Position>, IEnumerable<Container>> {
      internal QualifiedNameResult() {
      }

      public override IEnumerable<Container> Invoke(NodePath ctx, TypeDefinition td, Folder.Folded<QualifiedName, IEnumerable<Container>> qnacc, ImmutableArray<Position> p) {
        return qnacc.Result;
      }

      internal static readonly QualifiedNameResult Instance = new QualifiedNameResult();
    }

    /// <summary>
    /// Returns the containers folded from the enum's value list, and the TypeDefinition node is not
    /// consulted.
    /// </summary>
    [Serializable]
    internal sealed class EnumValuesResult : OptimizedClosures.FSharpFunc<NodePath, TypeDefinition, Folder.Folded<FSharpList<FSharpOption<Identifier>>, IEnumerable<Container>>, ImmutableArray<Position>, IEnumerable<Container>> {
      internal EnumValuesResult() {
      }

      public override IEnumerable<Container> Invoke(NodePath ctx, TypeDefinition td, Folder.Folded<FSharpList<FSharpOption<Identifier>>, IEnumerable<Container>> valuesacc, ImmutableArray<Position> p) {
        return valuesacc.Result;
      }

      internal static readonly EnumValuesResult Instance = new EnumValuesResult();
    }

    /// <summary>
    /// Ignores the option value and returns the sequence stored at construction.
    /// </summary>
    [Serializable]
    internal sealed class OptionValueContainers : OptimizedClosures.FSharpFunc<NodePath, OptionValue, IEnumerable<Container>> {
      public IEnumerable<Container> initial;

      internal OptionValueContainers(IEnumerable<Container> initial) {
        this.initial = initial;
      }

      public override IEnumerable<Container> Invoke(NodePath ctx, OptionValue ov) {
        return initial;
      }
    }

    /// <summary>
    /// Merges a list's head with its already-folded tail, head first. For example, head [a] and
    /// tail [b, c] give a, b, c, so list order is preserved.
    /// </summary>
    [Serializable]
    internal sealed class IdentifierListMerger : OptimizedClosures.FSharpFunc<NodePath, Folder.Folded<FSharpOption<Identifier>, IEnumerable<Container>>, Folder.Folded<FSharpList<FSharpOption<Identifier>>, IEnumerable<Container>>, IEnumerable<Container>> {
      internal IdentifierListMerger() {
      }

      public override IEnumerable<Container> Invoke(NodePath ctx, Folder.Folded<FSharpOption<Identifier>, IEnumerable<Container>> idacc, Folder.Folded<FSharpList<FSharpOption<Identifier>>, IEnumerable<Container>> idsacc) {
        return SeqModule.Append(idacc.Result, idsacc.Result);
      }

      internal static readonly IdentifierListMerger Instance = new IdentifierListMerger();
    }

    /// <summary>
    /// The result comes only from the element type's folded containers, and the dimension numbers
    /// and positions are not used.
    /// </summary>
    [Serializable]
    internal sealed class DimensionedTypeResult : OptimizedClosures.FSharpFunc<NodePath, TypeDefinition, FSharpList<int>, Folder.Folded<TypeDefinition, IEnumerable<Container>>, ImmutableArray<Position>, IEnumerable<Container>> {
      internal DimensionedTypeResult() {
      }

      public override IEnumerable<Container> Invoke(NodePath ctx, TypeDefinition td, FSharpList<int> dimensions, Folder.Folded<TypeDefinition, IEnumerable<Container>> tdacc, ImmutableArray<Position> p) {
        return tdacc.Result;
      }

      internal static readonly DimensionedTypeResult Instance = new DimensionedTypeResult();
    }

    /// <summary>
    /// Concatenates the key type's containers before the value type's, and the enclosing
    /// TypeDefinition node is not read.
    /// </summary>
    [Serializable]
    internal sealed class KeyValueMerger : OptimizedClosures.FSharpFunc<NodePath, TypeDefinition, Folder.Folded<TypeDefinition, IEnumerable<Container>>, Folder.Folded<TypeDefinition, IEnumerable<Container>>, ImmutableArray<Position>, IEnumerable<Container>> {
      internal KeyValueMerger() {
      }

      public override IEnumerable<Container> Invoke(NodePath ctx, TypeDefinition td, Folder.Folded<TypeDefinition, IEnumerable<Container>> keyacc, Folder.Folded<TypeDefinition, IEnumerable<Container>> valueacc, ImmutableArray<Position> p) {
        return SeqModule.Append(keyacc.Result, valueacc.Result);
      }

      internal static readonly KeyValueMerger Instance = new KeyValueMerger();
    }
  }
}
