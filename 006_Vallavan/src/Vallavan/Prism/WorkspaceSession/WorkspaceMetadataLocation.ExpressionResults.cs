/*
 * Supplies the callbacks that a fold over the syntax tree uses when every node's result is F#
 * unit. Each class wraps one node shape as an F# function object that takes the node path, the
 * node's parts and usually its positions. Handlers either hand back the Result of one folded
 * child, so that child's value flows upward, or return null, which is how compiled F# represents
 * the unit value. Classes without fields expose one shared static Instance. Handlers with more
 * than five parameters take five and return a closure for the rest, because the optimized closure
 * base classes stop at five arguments.
 */
using System;
using System.Buffers;
using System.Text.Json;
using System.Text.Json.Serialization;
using System.Collections.Immutable;
using Serilog;
using Microsoft.FSharp.Core;
using Microsoft.FSharp.Collections;
using Vallavan.Syntax;
using Vallavan.Semantics;
using Vallavan.Folder;
namespace Vallavan.Prism.WorkspaceSession
{
    public static partial class WorkspaceMetadataLocation
    {
        //expression
        internal sealed class ExpressionResult : OptimizedClosures.FSharpFunc<NodePath, Folded<Expression, Unit>, ImmutableArray<Position>, Unit>
        {
            internal ExpressionResult() { }
            /// <summary>
            /// Returns the Result carried by the single folded child expression, so whatever the
            /// child produced passes upward unchanged; the path and positions are not read.
            /// </summary>
            public override Unit Invoke(NodePath ctx, Folded<Expression, Unit> eacc, ImmutableArray<Position> p) => eacc.Result;
            /// <summary>
            /// The class holds no fields, so this one instance can be reused by every fold instead
            /// of allocating a handler per call.
            /// </summary>
            internal static readonly ExpressionResult Instance = new ExpressionResult();
        }

        /// <summary>
        /// Same pass-through as ExpressionResult for an expression that also carries an Identifier;
        /// the identifier is not read here.
        /// </summary>
        internal sealed class IdentifiedExpressionResult : OptimizedClosures.FSharpFunc<NodePath, Identifier, Folded<Expression, Unit>, ImmutableArray<Position>, Unit>
        {
            internal IdentifiedExpressionResult() { }
            public override Unit Invoke(NodePath ctx, Identifier id, Folded<Expression, Unit> eacc, ImmutableArray<Position> p) => eacc.Result;
            internal static readonly IdentifiedExpressionResult Instance = new IdentifiedExpressionResult();
        }

        /// <summary>
        /// Leaf handler for a node carrying text: returns null, the compiled F# unit, so the string
        /// and its positions add nothing to the fold.
        /// </summary>
        internal sealed class IgnoreTextLiteral : OptimizedClosures.FSharpFunc<NodePath, string, ImmutableArray<Position>, Unit>
        {
            internal IgnoreTextLiteral() { }
            public override Unit Invoke(NodePath ctx, string d, ImmutableArray<Position> p) => null;
            internal static readonly IgnoreTextLiteral Instance = new IgnoreTextLiteral();
        }

        /// <summary>
        /// Identical in signature and body to IgnoreTextLiteral, but a distinct type with its own
        /// Instance.
        /// </summary>
        internal sealed class IgnoreTextConstant : OptimizedClosures.FSharpFunc<NodePath, string, ImmutableArray<Position>, Unit>
        {
            internal IgnoreTextConstant() { }
            public override Unit Invoke(NodePath ctx, string d, ImmutableArray<Position> p) => null;
            internal static readonly IgnoreTextConstant Instance = new IgnoreTextConstant();
        }

        /// <summary>
        /// Handler for a node with no payload beyond its path and positions; it always yields unit.
        /// </summary>
        internal sealed class IgnoreEmpty : OptimizedClosures.FSharpFunc<NodePath, ImmutableArray<Position>, Unit>
        {
            internal IgnoreEmpty() { }
            public override Unit Invoke(NodePath ctx, ImmutableArray<Position> p) => null;
            internal static readonly IgnoreEmpty Instance = new IgnoreEmpty();
        }

        /// <summary>
        /// The integer n is never read, so zero, negative and maximum values all give the same unit
        /// result.
        /// </summary>
        internal sealed class IgnoreInteger : OptimizedClosures.FSharpFunc<NodePath, int, ImmutableArray<Position>, Unit>
        {
            internal IgnoreInteger() { }
            public override Unit Invoke(NodePath ctx, int n, ImmutableArray<Position> p) => null;
            internal static readonly IgnoreInteger Instance = new IgnoreInteger();
        }

        /// <summary>
        /// Keeps the operand's Result and ignores the operator, so a unary node reports exactly
        /// what its operand reported.
        /// </summary>
        internal sealed class UnaryExpressionResult : OptimizedClosures.FSharpFunc<NodePath, UnaryOperator, Folded<Expression, Unit>, ImmutableArray<Position>, Unit>
        {
            internal UnaryExpressionResult() { }
            public override Unit Invoke(NodePath ctx, UnaryOperator op, Folded<Expression, Unit> eacc, ImmutableArray<Position> p) => eacc.Result;
            internal static readonly UnaryExpressionResult Instance = new UnaryExpressionResult();
        }

        /// <summary>
        /// Unlike the unary handler, returns null rather than either operand's Result, so nothing
        /// from the two operands is passed up through this node.
        /// </summary>
        internal sealed class IgnoreBinaryExpression : OptimizedClosures.FSharpFunc<NodePath, Folded<Expression, Unit>, BinaryOperator, Folded<Expression, Unit>, ImmutableArray<Position>, Unit>
        {
            internal IgnoreBinaryExpression() { }
            public override Unit Invoke(NodePath ctx, Folded<Expression, Unit> e1acc, BinaryOperator op, Folded<Expression, Unit> e2acc, ImmutableArray<Position> p) => null;
            internal static readonly IgnoreBinaryExpression Instance = new IgnoreBinaryExpression();
        }

        /// <summary>
        /// Takes the folded condition, true branch and false branch and returns unit without
        /// reading any of the three.
        /// </summary>
        internal sealed class IgnoreConditional : OptimizedClosures.FSharpFunc<NodePath, Folded<Expression, Unit>, Folded<Expression, Unit>, Folded<Expression, Unit>, ImmutableArray<Position>, Unit>
        {
            internal IgnoreConditional() { }
            public override Unit Invoke(NodePath ctx, Folded<Expression, Unit> condition, Folded<Expression, Unit> ifTrue, Folded<Expression, Unit> ifFalse, ImmutableArray<Position> p) => null;
            internal static readonly IgnoreConditional Instance = new IgnoreConditional();
        }

        /// <summary>
        /// Two folded expressions and positions in, unit out; neither Result is forwarded.
        /// </summary>
        internal sealed class IgnoreExpressionPair : OptimizedClosures.FSharpFunc<NodePath, Folded<Expression, Unit>, Folded<Expression, Unit>, ImmutableArray<Position>, Unit>
        {
            internal IgnoreExpressionPair() { }
            public override Unit Invoke(NodePath ctx, Folded<Expression, Unit> e1acc, Folded<Expression, Unit> e2acc, ImmutableArray<Position> p) => null;
            internal static readonly IgnoreExpressionPair Instance = new IgnoreExpressionPair();
        }

        /// <summary>
        /// Same shape and body as IgnoreExpressionPair, kept as a separate type with its own
        /// Instance.
        /// </summary>
        internal sealed class IgnoreExpressionRange : OptimizedClosures.FSharpFunc<NodePath, Folded<Expression, Unit>, Folded<Expression, Unit>, ImmutableArray<Position>, Unit>
        {
            internal IgnoreExpressionRange() { }
            public override Unit Invoke(NodePath ctx, Folded<Expression, Unit> e1acc, Folded<Expression, Unit> e2acc, ImmutableArray<Position> p) => null;
            internal static readonly IgnoreExpressionRange Instance = new IgnoreExpressionRange();
        }

        /// <summary>
        /// Discards the string s; an empty or null string makes no difference because s is never
        /// read.
        /// </summary>
        internal sealed class IgnoreString : OptimizedClosures.FSharpFunc<NodePath, string, ImmutableArray<Position>, Unit>
        {
            internal IgnoreString() { }
            public override Unit Invoke(NodePath ctx, string s, ImmutableArray<Position> p) => null;
            internal static readonly IgnoreString Instance = new IgnoreString();
        }

        /// <summary>
        /// Same body as IgnoreString for its own node shape.
        /// </summary>
        internal sealed class IgnoreQuotedString : OptimizedClosures.FSharpFunc<NodePath, string, ImmutableArray<Position>, Unit>
        {
            internal IgnoreQuotedString() { }
            public override Unit Invoke(NodePath ctx, string s, ImmutableArray<Position> p) => null;
            internal static readonly IgnoreQuotedString Instance = new IgnoreQuotedString();
        }

        /// <summary>
        /// Same body as IgnoreString for its own node shape.
        /// </summary>
        internal sealed class IgnoreStringValue : OptimizedClosures.FSharpFunc<NodePath, string, ImmutableArray<Position>, Unit>
        {
            internal IgnoreStringValue() { }
            public override Unit Invoke(NodePath ctx, string s, ImmutableArray<Position> p) => null;
            internal static readonly IgnoreStringValue Instance = new IgnoreStringValue();
        }

        /// <summary>
        /// Takes only the path and positions and yields unit.
        /// </summary>
        internal sealed class IgnorePosition : OptimizedClosures.FSharpFunc<NodePath, ImmutableArray<Position>, Unit>
        {
            internal IgnorePosition() { }
            public override Unit Invoke(NodePath ctx, ImmutableArray<Position> p) => null;
            internal static readonly IgnorePosition Instance = new IgnorePosition();
        }

        /// <summary>
        /// One argument needs no optimized closure, so this derives from plain FSharpFunc; it
        /// returns unit for any path.
        /// </summary>
        internal sealed class IgnoreNode : FSharpFunc<NodePath, Unit>
        {
            internal IgnoreNode() { }
            public override Unit Invoke(NodePath ctx) => null;
            internal static readonly IgnoreNode Instance = new IgnoreNode();
        }

        //variable declarations
        internal sealed class IgnoreVariableDeclarationPair : OptimizedClosures.FSharpFunc<NodePath, Folded<Tuple<VariableDeclaration, VariableScope>, Unit>, Folded<Tuple<VariableDeclaration, VariableScope>, Unit>, Unit>
        {
            internal IgnoreVariableDeclarationPair() { }
            /// <summary>
            /// Receives two folded declaration-and-scope tuples and returns unit; unlike the
            /// expression handlers it takes no positions argument.
            /// </summary>
            public override Unit Invoke(NodePath ctx, Folded<Tuple<VariableDeclaration, VariableScope>, Unit> d1acc, Folded<Tuple<VariableDeclaration, VariableScope>, Unit> d2acc) => null;
            internal static readonly IgnoreVariableDeclarationPair Instance = new IgnoreVariableDeclarationPair();
        }

        //annotations
        internal sealed class VariableDefinitionFolder : OptimizedClosures.FSharpFunc<NodePath, Folded<FSharpList<Annotation>, Unit>, Identifier, Folded<TypeDefinition, Unit>, VariableScope, FSharpFunc<ImmutableArray<Position>, Unit>>
        {
            internal VariableDefinitionFolder() { }
            /// <summary>
            /// Six parameters exceed the five-argument optimized base, so this takes the first five
            /// and returns a VariableDefinitionAtPosition closure that waits for the positions.
            /// </summary>
            public override FSharpFunc<ImmutableArray<Position>, Unit> Invoke(NodePath ctx, Folded<FSharpList<Annotation>, Unit> annosacc, Identifier id, Folded<TypeDefinition, Unit> tacc, VariableScope scope)
                => new VariableDefinitionAtPosition(this, ctx, annosacc, id, tacc, scope);
            /// <summary>
            /// Shared instance; each call to Invoke still allocates a new
            /// VariableDefinitionAtPosition for its captured arguments.
            /// </summary>
            internal static readonly VariableDefinitionFolder Instance = new VariableDefinitionFolder();
        }

        /// <summary>
        /// Partial application of VariableDefinitionFolder: holds the five earlier arguments and
        /// the parent until the positions arrive as the sixth.
        /// </summary>
        internal sealed class VariableDefinitionAtPosition : FSharpFunc<ImmutableArray<Position>, Unit>
        {
            /// <summary>
            /// Captured values, all set once by the constructor; Invoke reads none of them.
            /// </summary>
            public VariableDefinitionFolder parent;
            public NodePath ctx;
            public Folded<FSharpList<Annotation>, Unit> annosacc;
            public Identifier id;
            public Folded<TypeDefinition, Unit> tacc;
            public VariableScope scope;

            internal VariableDefinitionAtPosition(VariableDefinitionFolder parent, NodePath ctx, Folded<FSharpList<Annotation>, Unit> annosacc, Identifier id, Folded<TypeDefinition, Unit> tacc, VariableScope scope)
            {
                this.parent = parent;
                this.ctx = ctx;
                this.annosacc = annosacc;
                this.id = id;
                this.tacc = tacc;
                this.scope = scope;
            }

            /// <summary>
            /// Completes the six-argument call once the positions are supplied and returns unit;
            /// the captured annotations, identifier, type fold and scope are not consulted.
            /// </summary>
            public override Unit Invoke(ImmutableArray<Position> p) => null;
        }

        //variable declaration
        internal sealed class VariableDeclarationResult : OptimizedClosures.FSharpFunc<NodePath, FSharpOption<VariableAccessModifier>, Folded<VariableDeclaration, Unit>, ImmutableArray<Position>, Unit>
        {
            internal VariableDeclarationResult() { }
            /// <summary>
            /// Returns the folded declaration's Result; the optional access modifier may be None or
            /// Some and is ignored either way.
            /// </summary>
            public override Unit Invoke(NodePath ctx, FSharpOption<VariableAccessModifier> vam, Folded<VariableDeclaration, Unit> vacc, ImmutableArray<Position> p) => vacc.Result;
            internal static readonly VariableDeclarationResult Instance = new VariableDeclarationResult();
        }

        //variable declarations
        internal sealed class IgnoreVariableDeclarationsList : OptimizedClosures.FSharpFunc<NodePath, Folded<VariableDeclarations, Unit>, Folded<FSharpList<VariableDeclarations>, Unit>, Unit>
        {
            internal IgnoreVariableDeclarationsList() { }
            /// <summary>
            /// Receives the fold of one declarations group and the fold of a list of groups, and
            /// returns unit without reading either.
            /// </summary>
            public override Unit Invoke(NodePath ctx, Folded<VariableDeclarations, Unit> vdsacc, Folded<FSharpList<VariableDeclarations>, Unit> vdssacc) => null;
            internal static readonly IgnoreVariableDeclarationsList Instance = new IgnoreVariableDeclarationsList();
        }

        /// <summary>
        /// Same body as IgnoreNode, as a separate type with its own Instance.
        /// </summary>
        internal sealed class IgnoreEmptyNode : FSharpFunc<NodePath, Unit>
        {
            internal IgnoreEmptyNode() { }
            public override Unit Invoke(NodePath ctx) => null;
            internal static readonly IgnoreEmptyNode Instance = new IgnoreEmptyNode();
        }

        internal sealed class IgnoreParameterPair : OptimizedClosures.FSharpFunc<NodePath, Folded<ParameterDeclaration, Unit>, Folded<ParameterDeclaration, Unit>, ImmutableArray<Position>, Unit>
        {
            internal IgnoreParameterPair() { }
            /// <summary>
            /// Two folded parameter declarations and positions in, unit out; neither Result is
            /// forwarded.
            /// </summary>
            public override Unit Invoke(NodePath ctx, Folded<ParameterDeclaration, Unit> d1acc, Folded<ParameterDeclaration, Unit> d2acc, ImmutableArray<Position> p) => null;
            internal static readonly IgnoreParameterPair Instance = new IgnoreParameterPair();
        }

        internal sealed class ParameterTypeResult : OptimizedClosures.FSharpFunc<NodePath, ParameterEvaluation, Identifier, Folded<TypeDefinition, Unit>, ImmutableArray<Position>, Unit>
        {
            internal ParameterTypeResult() { }
            /// <summary>
            /// Returns the Result of the folded type definition; the evaluation mode and the
            /// parameter's identifier are ignored, so a parameter reports what its type reported.
            /// </summary>
            public override Unit Invoke(NodePath ctx, ParameterEvaluation pe, Identifier id, Folded<TypeDefinition, Unit> tacc, ImmutableArray<Position> p) => tacc.Result;
            internal static readonly ParameterTypeResult Instance = new ParameterTypeResult();
        }

        //statements
        internal sealed class IgnoreScopedStatement : OptimizedClosures.FSharpFunc<NodePath, FSharpOption<Folded<VariableDeclarations, Unit>>, Folded<Statement, Unit>, ImmutableArray<Position>, Unit>
        {
            internal IgnoreScopedStatement() { }
            /// <summary>
            /// The declarations fold is an F# option, None when the statement has none; both it and
            /// the statement fold are ignored and unit is returned.
            /// </summary>
            public override Unit Invoke(NodePath ctx, FSharpOption<Folded<VariableDeclarations, Unit>> vacc, Folded<Statement, Unit> sacc, ImmutableArray<Position> p) => null;
            internal static readonly IgnoreScopedStatement Instance = new IgnoreScopedStatement();
        }

        internal sealed class NamedTypeResult : OptimizedClosures.FSharpFunc<NodePath, FSharpOption<Identifier>, Folded<TypeDefinition, Unit>, Unit>
        {
            internal NamedTypeResult() { }
            /// <summary>
            /// Passes on the type definition's Result whether idOpt is None or Some.
            /// </summary>
            public override Unit Invoke(NodePath ctx, FSharpOption<Identifier> idOpt, Folded<TypeDefinition, Unit> tdacc) => tdacc.Result;
            internal static readonly NamedTypeResult Instance = new NamedTypeResult();
        }

        internal sealed class ProcedureFolder : OptimizedClosures.FSharpFunc<NodePath, Folded<FSharpList<Annotation>, Unit>, ProcedureScope, Identifier, Folded<ParameterDeclaration, Unit>, FSharpFunc<Folded<FSharpOption<ReturnType>, Unit>, FSharpFunc<ImmutableArray<Position>, Unit>>>
        {
            internal ProcedureFolder() { }
            /// <summary>
            /// Seven parameters in all: the first five are taken here, and the returned
            /// ProcedureReturnTypeFolder takes the folded return type and then yields a function of
            /// the positions.
            /// </summary>
            public override FSharpFunc<Folded<FSharpOption<ReturnType>, Unit>, FSharpFunc<ImmutableArray<Position>, Unit>> Invoke(NodePath ctx, Folded<FSharpList<Annotation>, Unit> annoacc, ProcedureScope ps, Identifier id, Folded<ParameterDeclaration, Unit> pdacc)
                => new ProcedureReturnTypeFolder(this, ctx, annoacc, ps, id, pdacc);
            /// <summary>
            /// Shared instance; each Invoke still builds a fresh closure that captures that call's
            /// five arguments.
            /// </summary>
            internal static readonly ProcedureFolder Instance = new ProcedureFolder();
        }
    }
}
