/*
 * Fold callbacks that turn syntax nodes into sequences of formatting containers. Each constant
 * callback stores one sequence when it is built and returns it for every node, ignoring the node
 * path, the literal's text or value, and its positions. The combining callbacks join their
 * children's already-folded results with SeqModule.Append, which is lazy, so no child sequence is
 * enumerated until the joined one is. Callbacks without captured state exist as one static
 * instance each. Several return a function of positions, so the fold applies them twice: first
 * with the node's parts, then with its positions.
 */
using System;
using System.Collections.Generic;
using System.Collections.Immutable;
using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Core;
using Vallavan.Folder;
using Vallavan.Semantics;
using Vallavan.Syntax;

namespace Vallavan.Prism.ViewModel;

// The fold callbacks that Combiners names and no other piece of CodeFormatter holds: the base
// expression and declaration callbacks (a constant node gives the shared empty sequence, a node
// with children gives their pieces in source order) and the three formatting operator callbacks.
public static partial class CodeFormatter
{
    internal sealed partial class IdentifierExpressionSelector
    {
        /// <summary>
        /// Built once and reused for every fold. The field is readonly, so the shared reference
        /// cannot be swapped.
        /// </summary>
        internal static readonly IdentifierExpressionSelector SharedInstance = new IdentifierExpressionSelector();
    }

    internal sealed partial class BlockAccumulator
    {
        /// <summary>
        /// Public and not readonly, so it can be replaced after the accumulator is built, like the
        /// initial fields of the constant callbacks below.
        /// </summary>
        public IEnumerable<Container> initial;
    }

    /// <summary>A date literal: the fixed sequence, whatever its text.</summary>
    [Serializable]
    internal sealed class StringConstantFunction : OptimizedClosures.FSharpFunc<NodePath, string, ImmutableArray<Position>, IEnumerable<Container>>
    {
        /// <summary>
        /// The sequence every call returns, held by reference, so all date literals in a fold get
        /// this same object. Because the field is public and writable, a later assignment changes
        /// what later calls return.
        /// </summary>
        public IEnumerable<Container> initial;

        /// <summary>
        /// Stores the sequence as given; a null passed here is what Invoke hands back.
        /// </summary>
        internal StringConstantFunction(IEnumerable<Container> initial) => this.initial = initial;

        /// <summary>
        /// All three arguments are ignored, so two different date texts give the same sequence. The
        /// base type lets the fold pass all arguments in one call instead of building a closure per
        /// argument.
        /// </summary>
        public override IEnumerable<Container> Invoke(NodePath ctx, string s, ImmutableArray<Position> p) => initial;
    }

    /// <summary>A date-time literal: the fixed sequence, whatever its text.</summary>
    [Serializable]
    internal sealed class NodeStringConstantFunction : OptimizedClosures.FSharpFunc<NodePath, string, ImmutableArray<Position>, IEnumerable<Container>>
    {
        /// <summary>
        /// Same pattern as StringConstantFunction, kept as its own type for the date-time case.
        /// </summary>
        public IEnumerable<Container> initial;

        internal NodeStringConstantFunction(IEnumerable<Container> initial) => this.initial = initial;

        /// <summary>
        /// The node path, the text and the positions have no effect on the result.
        /// </summary>
        public override IEnumerable<Container> Invoke(NodePath ctx, string s, ImmutableArray<Position> p) => initial;
    }

    /// <summary>The false literal: the fixed sequence.</summary>
    [Serializable]
    internal sealed class EmptyPositionFormatter2 : OptimizedClosures.FSharpFunc<NodePath, ImmutableArray<Position>, IEnumerable<Container>>
    {
        /// <summary>
        /// Two-argument form: the false literal has no text, so only a node path and positions
        /// arrive.
        /// </summary>
        public IEnumerable<Container> initial;

        internal EmptyPositionFormatter2(IEnumerable<Container> initial) => this.initial = initial;

        /// <summary>
        /// Returns initial for any positions, an empty array included.
        /// </summary>
        public override IEnumerable<Container> Invoke(NodePath ctx, ImmutableArray<Position> p) => initial;
    }

    /// <summary>An integer literal: the fixed sequence, whatever its value.</summary>
    [Serializable]
    internal sealed class IntConstantFunction : OptimizedClosures.FSharpFunc<NodePath, int, ImmutableArray<Position>, IEnumerable<Container>>
    {
        public IEnumerable<Container> initial;

        internal IntConstantFunction(IEnumerable<Container> initial) => this.initial = initial;

        /// <summary>
        /// The value n does not affect the result: 0 and 42 give the same sequence.
        /// </summary>
        public override IEnumerable<Container> Invoke(NodePath ctx, int n, ImmutableArray<Position> p) => initial;
    }

    /// <summary>A unary operation: its operand's pieces.</summary>
    [Serializable]
    internal sealed class UnaryOperatorFolder : OptimizedClosures.FSharpFunc<NodePath, UnaryOperator, Folded<Expression, IEnumerable<Container>>, ImmutableArray<Position>, IEnumerable<Container>>
    {
        /// <summary>
        /// Holds no captured state, so one instance serves every unary node in every fold.
        /// </summary>
        internal static readonly UnaryOperatorFolder SharedInstance = new UnaryOperatorFolder();

        /// <summary>
        /// The operator contributes no piece. Whatever the operator is, the result is exactly the
        /// operand's folded result.
        /// </summary>
        public override IEnumerable<Container> Invoke(NodePath ctx, UnaryOperator op, Folded<Expression, IEnumerable<Container>> eacc, ImmutableArray<Position> p) =>
            eacc.Result;
    }

    /// <summary>A binary operation: the left operand's pieces, then the right operand's.</summary>
    [Serializable]
    internal sealed class BinaryOperatorSequenceFolder : OptimizedClosures.FSharpFunc<NodePath, Folded<Expression, IEnumerable<Container>>, BinaryOperator, Folded<Expression, IEnumerable<Container>>, FSharpFunc<ImmutableArray<Position>, IEnumerable<Container>>>
    {
        internal static readonly BinaryOperatorSequenceFolder SharedInstance = new BinaryOperatorSequenceFolder();

        /// <summary>
        /// Returns a function of the positions rather than the sequence itself. The positions it
        /// later receives are ignored, and both operands' Result values are read only when that
        /// function runs. The operator adds nothing between them.
        /// </summary>
        public override FSharpFunc<ImmutableArray<Position>, IEnumerable<Container>> Invoke(NodePath ctx, Folded<Expression, IEnumerable<Container>> e1acc, BinaryOperator op, Folded<Expression, IEnumerable<Container>> e2acc) =>
            FuncConvert.FromFunc<ImmutableArray<Position>, IEnumerable<Container>>(_ => SeqModule.Append(e1acc.Result, e2acc.Result));
    }

    /// <summary>A conditional: the pieces of its three operands in order.</summary>
    [Serializable]
    internal sealed class ConditionalSequenceFolder : OptimizedClosures.FSharpFunc<NodePath, Folded<Expression, IEnumerable<Container>>, Folded<Expression, IEnumerable<Container>>, Folded<Expression, IEnumerable<Container>>, FSharpFunc<ImmutableArray<Position>, IEnumerable<Container>>>
    {
        internal static readonly ConditionalSequenceFolder SharedInstance = new ConditionalSequenceFolder();

        /// <summary>
        /// Nested appends keep the order condition, then second operand, then third. For a ? b : c,
        /// a's pieces come first, then b's, then c's. The Results are read only once positions are
        /// supplied.
        /// </summary>
        public override FSharpFunc<ImmutableArray<Position>, IEnumerable<Container>> Invoke(NodePath ctx, Folded<Expression, IEnumerable<Container>> e1acc, Folded<Expression, IEnumerable<Container>> e2acc, Folded<Expression, IEnumerable<Container>> e3acc) =>
            FuncConvert.FromFunc<ImmutableArray<Position>, IEnumerable<Container>>(_ => SeqModule.Append(e1acc.Result, SeqModule.Append(e2acc.Result, e3acc.Result)));
    }

    /// <summary>A subscript: the indexed expression's pieces, then the index's.</summary>
    [Serializable]
    internal sealed class ExpressionPairSequenceFolder : OptimizedClosures.FSharpFunc<NodePath, Folded<Expression, IEnumerable<Container>>, Folded<Expression, IEnumerable<Container>>, ImmutableArray<Position>, IEnumerable<Container>>
    {
        internal static readonly ExpressionPairSequenceFolder SharedInstance = new ExpressionPairSequenceFolder();

        /// <summary>
        /// Unlike the binary folder, this takes the positions in the same call and reads both
        /// Results at once, when Invoke runs. The positions are ignored.
        /// </summary>
        public override IEnumerable<Container> Invoke(NodePath ctx, Folded<Expression, IEnumerable<Container>> e1acc, Folded<Expression, IEnumerable<Container>> e2acc, ImmutableArray<Position> p) =>
            SeqModule.Append(e1acc.Result, e2acc.Result);
    }

    /// <summary>A range: the lower bound's pieces, then the upper bound's.</summary>
    [Serializable]
    internal sealed class ExpressionPairConcatFolder : OptimizedClosures.FSharpFunc<NodePath, Folded<Expression, IEnumerable<Container>>, Folded<Expression, IEnumerable<Container>>, ImmutableArray<Position>, IEnumerable<Container>>
    {
        /// <summary>
        /// Same body as ExpressionPairSequenceFolder; ranges have their own shared instance.
        /// </summary>
        internal static readonly ExpressionPairConcatFolder SharedInstance = new ExpressionPairConcatFolder();

        public override IEnumerable<Container> Invoke(NodePath ctx, Folded<Expression, IEnumerable<Container>> e1acc, Folded<Expression, IEnumerable<Container>> e2acc, ImmutableArray<Position> p) =>
            SeqModule.Append(e1acc.Result, e2acc.Result);
    }

    /// <summary>A decimal literal: the fixed sequence, whatever its text.</summary>
    [Serializable]
    internal sealed class LiteralStringConstantFunction : OptimizedClosures.FSharpFunc<NodePath, string, ImmutableArray<Position>, IEnumerable<Container>>
    {
        /// <summary>
        /// Captured sequence for decimal literals, returned for every one of them.
        /// </summary>
        public IEnumerable<Container> initial;

        internal LiteralStringConstantFunction(IEnumerable<Container> initial) => this.initial = initial;

        /// <summary>
        /// The decimal's text does not change the result.
        /// </summary>
        public override IEnumerable<Container> Invoke(NodePath ctx, string s, ImmutableArray<Position> p) => initial;
    }

    /// <summary>A text literal: the fixed sequence, whatever its text.</summary>
    [Serializable]
    internal sealed class NameStringConstantFunction : OptimizedClosures.FSharpFunc<NodePath, string, ImmutableArray<Position>, IEnumerable<Container>>
    {
        /// <summary>
        /// Captured sequence for text literals.
        /// </summary>
        public IEnumerable<Container> initial;

        internal NameStringConstantFunction(IEnumerable<Container> initial) => this.initial = initial;

        /// <summary>
        /// The literal's text and positions are ignored, so an empty text and a long one give the
        /// same sequence.
        /// </summary>
        public override IEnumerable<Container> Invoke(NodePath ctx, string s, ImmutableArray<Position> p) => initial;
    }

    /// <summary>A time literal: the fixed sequence, whatever its text.</summary>
    [Serializable]
    internal sealed class TextStringConstantFunction : OptimizedClosures.FSharpFunc<NodePath, string, ImmutableArray<Position>, IEnumerable<Container>>
    {
        /// <summary>
        /// Captured sequence for time literals.
        /// </summary>
        public IEnumerable<Container> initial;

        internal TextStringConstantFunction(IEnumerable<Container> initial) => this.initial = initial;

        /// <summary>
        /// The time text and positions are ignored.
        /// </summary>
        public override IEnumerable<Container> Invoke(NodePath ctx, string s, ImmutableArray<Position> p) => initial;
    }

    /// <summary>The true literal: the fixed sequence.</summary>
    [Serializable]
    internal sealed class PositionsConstantFunction : OptimizedClosures.FSharpFunc<NodePath, ImmutableArray<Position>, IEnumerable<Container>>
    {
        /// <summary>
        /// Captured sequence for the true literal, the counterpart of EmptyPositionFormatter2.
        /// </summary>
        public IEnumerable<Container> initial;

        internal PositionsConstantFunction(IEnumerable<Container> initial) => this.initial = initial;

        /// <summary>
        /// Ignores both the node path and the positions.
        /// </summary>
        public override IEnumerable<Container> Invoke(NodePath ctx, ImmutableArray<Position> p) => initial;
    }

    /// <summary>No variable declaration: the fixed sequence.</summary>
    [Serializable]
    internal sealed class ContextConstantFunction : FSharpFunc<NodePath, IEnumerable<Container>>
    {
        /// <summary>
        /// Only a node path arrives: with no declaration there are no positions to receive.
        /// </summary>
        public IEnumerable<Container> initial;

        internal ContextConstantFunction(IEnumerable<Container> initial) => this.initial = initial;

        /// <summary>
        /// The node path does not affect the result either.
        /// </summary>
        public override IEnumerable<Container> Invoke(NodePath ctx) => initial;
    }

    /// <summary>Two variable declarations: the first one's pieces, then the second one's.</summary>
    [Serializable]
    internal sealed class VariableDeclarationPairFolder : OptimizedClosures.FSharpFunc<NodePath, Folded<Tuple<VariableDeclaration, VariableScope>, IEnumerable<Container>>, Folded<Tuple<VariableDeclaration, VariableScope>, IEnumerable<Container>>, IEnumerable<Container>>
    {
        internal static readonly VariableDeclarationPairFolder SharedInstance = new VariableDeclarationPairFolder();

        /// <summary>
        /// The append order keeps the first declaration's pieces ahead of the second's. If both are
        /// empty, the result is empty.
        /// </summary>
        public override IEnumerable<Container> Invoke(NodePath ctx, Folded<Tuple<VariableDeclaration, VariableScope>, IEnumerable<Container>> v1acc, Folded<Tuple<VariableDeclaration, VariableScope>, IEnumerable<Container>> v2acc) =>
            SeqModule.Append(v1acc.Result, v2acc.Result);
    }

    /// <summary>A variable declaration: its annotations' pieces, then its type's.</summary>
    [Serializable]
    internal sealed class VariableDeclarationFactory : OptimizedClosures.FSharpFunc<NodePath, Folded<FSharpList<Annotation>, IEnumerable<Container>>, Identifier, Folded<TypeDefinition, IEnumerable<Container>>, VariableScope, FSharpFunc<ImmutableArray<Position>, IEnumerable<Container>>>
    {
        internal static readonly VariableDeclarationFactory SharedInstance = new VariableDeclarationFactory();

        /// <summary>
        /// The identifier and the scope add nothing: only the annotations and then the type give
        /// pieces. Both Results are read when the returned function is called with positions, and
        /// those positions are ignored.
        /// </summary>
        public override FSharpFunc<ImmutableArray<Position>, IEnumerable<Container>> Invoke(NodePath ctx, Folded<FSharpList<Annotation>, IEnumerable<Container>> annoacc, Identifier id, Folded<TypeDefinition, IEnumerable<Container>> tdacc, VariableScope scope) =>
            FuncConvert.FromFunc<ImmutableArray<Position>, IEnumerable<Container>>(_ => SeqModule.Append(annoacc.Result, tdacc.Result));
    }

    /// <summary>A var section: its declarations' pieces; the access modifier adds none.</summary>
    [Serializable]
    internal sealed class AccessModifierDeclarationFolder : OptimizedClosures.FSharpFunc<NodePath, FSharpOption<VariableAccessModifier>, Folded<VariableDeclaration, IEnumerable<Container>>, ImmutableArray<Position>, IEnumerable<Container>>
    {
        internal static readonly AccessModifierDeclarationFolder SharedInstance = new AccessModifierDeclarationFolder();

        /// <summary>
        /// The modifier is ignored whether it is None or Some, so a section with or without one
        /// yields just its declarations' result.
        /// </summary>
        public override IEnumerable<Container> Invoke(NodePath ctx, FSharpOption<VariableAccessModifier> modifier, Folded<VariableDeclaration, IEnumerable<Container>> vdacc, ImmutableArray<Position> p) =>
            vdacc.Result;
    }

    /// <summary>The var sections: the first one's pieces, then the rest's.</summary>
    [Serializable]
    internal sealed class VariableDeclarationsListFolder : OptimizedClosures.FSharpFunc<NodePath, Folded<VariableDeclarations, IEnumerable<Container>>, Folded<FSharpList<VariableDeclarations>, IEnumerable<Container>>, IEnumerable<Container>>
    {
        internal static readonly VariableDeclarationsListFolder SharedInstance = new VariableDeclarationsListFolder();

        /// <summary>
        /// The fold walks the list: restacc already holds the folded tail, so this only puts the
        /// head's pieces in front of it.
        /// </summary>
        public override IEnumerable<Container> Invoke(NodePath ctx, Folded<VariableDeclarations, IEnumerable<Container>> vacc, Folded<FSharpList<VariableDeclarations>, IEnumerable<Container>> restacc) =>
            SeqModule.Append(vacc.Result, restacc.Result);
    }

    /// <summary>No parameter: the fixed sequence.</summary>
    [Serializable]
    internal sealed class EmptyContextFunction : FSharpFunc<NodePath, IEnumerable<Container>>
    {
        /// <summary>
        /// Captured sequence for an empty parameter list.
        /// </summary>
        public IEnumerable<Container> initial;

        internal EmptyContextFunction(IEnumerable<Container> initial) => this.initial = initial;

        /// <summary>
        /// Like ContextConstantFunction, this ignores the node path.
        /// </summary>
        public override IEnumerable<Container> Invoke(NodePath ctx) => initial;
    }

    /// <summary>Two parameters: the first one's pieces, then the second one's.</summary>
    [Serializable]
    internal sealed class ParameterDeclarationPairFolder : OptimizedClosures.FSharpFunc<NodePath, Folded<ParameterDeclaration, IEnumerable<Container>>, Folded<ParameterDeclaration, IEnumerable<Container>>, ImmutableArray<Position>, IEnumerable<Container>>
    {
        internal static readonly ParameterDeclarationPairFolder SharedInstance = new ParameterDeclarationPairFolder();

        /// <summary>
        /// The positions are ignored, and the first parameter's pieces come before the second's.
        /// </summary>
        public override IEnumerable<Container> Invoke(NodePath ctx, Folded<ParameterDeclaration, IEnumerable<Container>> p1acc, Folded<ParameterDeclaration, IEnumerable<Container>> p2acc, ImmutableArray<Position> p) =>
            SeqModule.Append(p1acc.Result, p2acc.Result);
    }

    /// <summary>A parameter: its type's pieces; the var keyword and the name add none.</summary>
    [Serializable]
    internal sealed class ParameterEvaluationSelector : OptimizedClosures.FSharpFunc<NodePath, ParameterEvaluation, Identifier, Folded<TypeDefinition, IEnumerable<Container>>, ImmutableArray<Position>, IEnumerable<Container>>
    {
        internal static readonly ParameterEvaluationSelector SharedInstance = new ParameterEvaluationSelector();

        /// <summary>
        /// The evaluation kind and the name are ignored, so the result is the type's pieces alone.
        /// </summary>
        public override IEnumerable<Container> Invoke(NodePath ctx, ParameterEvaluation evaluation, Identifier id, Folded<TypeDefinition, IEnumerable<Container>> tdacc, ImmutableArray<Position> p) =>
            tdacc.Result;
    }

    /// <summary>The formatting unary operation: the operator's piece, then the operand's (MapUnaryOperator).</summary>
    [Serializable]
    internal sealed class UnaryOperatorContainersFactory : OptimizedClosures.FSharpFunc<NodePath, UnaryOperator, Folded<Expression, IEnumerable<Container>>, ImmutableArray<Position>, IEnumerable<Container>>
    {
        /// <summary>
        /// Named Instance rather than SharedInstance, but likewise one object with no captured
        /// state.
        /// </summary>
        internal static readonly UnaryOperatorContainersFactory Instance = new UnaryOperatorContainersFactory();

        /// <summary>
        /// Unlike UnaryOperatorFolder, this passes all four arguments, the operator included, to
        /// MapUnaryOperator, which builds the result.
        /// </summary>
        public override IEnumerable<Container> Invoke(NodePath ctx, UnaryOperator op, Folded<Expression, IEnumerable<Container>> eacc, ImmutableArray<Position> p) =>
            MapUnaryOperator(ctx, op, eacc, p);
    }

    /// <summary>The formatting binary operation: left operand, operator, right operand (MapBinaryOperator).</summary>
    [Serializable]
    internal sealed class BinaryOperatorContainersFactory : OptimizedClosures.FSharpFunc<NodePath, Folded<Expression, IEnumerable<Container>>, BinaryOperator, Folded<Expression, IEnumerable<Container>>, FSharpFunc<ImmutableArray<Position>, IEnumerable<Container>>>
    {
        internal static readonly BinaryOperatorContainersFactory Instance = new BinaryOperatorContainersFactory();

        /// <summary>
        /// The positions from the second application go to MapBinaryOperator together with the
        /// parts captured here. Each call of the returned function maps again.
        /// </summary>
        public override FSharpFunc<ImmutableArray<Position>, IEnumerable<Container>> Invoke(NodePath ctx, Folded<Expression, IEnumerable<Container>> e1acc, BinaryOperator op, Folded<Expression, IEnumerable<Container>> e2acc) =>
            FuncConvert.FromFunc<ImmutableArray<Position>, IEnumerable<Container>>(p => MapBinaryOperator(ctx, e1acc, op, e2acc, p));
    }

    /// <summary>The formatting conditional: condition, '?', true branch, ':', false branch (MapTernaryOperator).</summary>
    [Serializable]
    internal sealed class ConditionalContainersFactory : OptimizedClosures.FSharpFunc<NodePath, Folded<Expression, IEnumerable<Container>>, Folded<Expression, IEnumerable<Container>>, Folded<Expression, IEnumerable<Container>>, FSharpFunc<ImmutableArray<Position>, IEnumerable<Container>>>
    {
        internal static readonly ConditionalContainersFactory Instance = new ConditionalContainersFactory();

        /// <summary>
        /// Same two-step shape: the three operands are captured when Invoke runs, and
        /// MapTernaryOperator runs only when the positions arrive.
        /// </summary>
        public override FSharpFunc<ImmutableArray<Position>, IEnumerable<Container>> Invoke(NodePath ctx, Folded<Expression, IEnumerable<Container>> cacc, Folded<Expression, IEnumerable<Container>> tacc, Folded<Expression, IEnumerable<Container>> facc) =>
            FuncConvert.FromFunc<ImmutableArray<Position>, IEnumerable<Container>>(p => MapTernaryOperator(ctx, cacc, tacc, facc, p));
    }
}
