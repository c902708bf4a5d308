/*
 * Supplies the per-node callbacks for a fold over the syntax tree that gathers Container view
 * models. Each closure receives the node's NodePath, the children already folded (each Folded
 * carries its container sequence in Result) and often the node's positions, and returns one
 * IEnumerable<Container>. Leaf callbacks hand back a sequence captured when they were built, while
 * inner-node callbacks concatenate their children's results with SeqModule.Append, so containers
 * come out in argument order and stay lazily enumerated. Callbacks without fields expose one
 * shared Instance, and the ones taking many arguments return further closures that hold the
 * leading arguments until the rest arrive.
 */
using System;
using System.Collections.Generic;
using System.Collections.Immutable;
using System.Diagnostics;
using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Core;
using Vallavan.Folder;
using Vallavan.Syntax;
using NodePath = Vallavan.Semantics.NodePath;
using Container = Vallavan.Prism.ViewModel.ContainerViewModel;

namespace Vallavan.Prism.ViewModel
{
    public static partial class CodeViewModels
    {
        /// <summary>
        /// Joins the two operand folds of a binary expression: containers from the first operand
        /// come before those of the second, and the positions p add nothing. With e1 yielding [A]
        /// and e2 yielding [B, C], the result enumerates A, B, C.
        /// </summary>
        [Serializable]
        internal sealed class BinaryExpressionClosure : OptimizedClosures.FSharpFunc<NodePath, Folded<Expression, IEnumerable<Container>>, Folded<Expression, IEnumerable<Container>>, ImmutableArray<Position>, IEnumerable<Container>>
        {
            [DebuggerNonUserCode]
            internal BinaryExpressionClosure()
            {
            }

            public override IEnumerable<Container> Invoke(NodePath ctx, Folded<Expression, IEnumerable<Container>> e1acc, Folded<Expression, IEnumerable<Container>> e2acc, ImmutableArray<Position> p)
            {
                // SeqModule.Append builds a lazy sequence, so neither child is enumerated here;
                // enumerating the result walks e1acc.Result fully before starting on e2acc.Result.
                return SeqModule.Append<Container>(e1acc.Result, e2acc.Result);
            }

            /// <summary>
            /// The closure has no fields, so a single shared instance serves every binary
            /// expression instead of one allocation per node.
            /// </summary>
            internal static readonly BinaryExpressionClosure Instance = new BinaryExpressionClosure();
        }

        /// <summary>
        /// Leaf callback for string-valued nodes: the string, the path and the positions are
        /// ignored, and the node contributes exactly the sequence captured at construction.
        /// </summary>
        [Serializable]
        internal sealed class StringFoldClosure : OptimizedClosures.FSharpFunc<NodePath, string, ImmutableArray<Position>, IEnumerable<Container>>
        {
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public IEnumerable<Container> initial;

            [DebuggerNonUserCode]
            internal StringFoldClosure(IEnumerable<Container> initial)
            {
                // The reference is stored as given, not copied, so every call returns this same
                // sequence object.
                this.initial = initial;
            }

            public override IEnumerable<Container> Invoke(NodePath ctx, string s, ImmutableArray<Position> p)
            {
                return initial;
            }
        }

        /// <summary>
        /// Same behaviour as StringFoldClosure: a separate type with an identical body, so the
        /// choice between the two does not change the result.
        /// </summary>
        [Serializable]
        internal sealed class StringFoldClosure2 : OptimizedClosures.FSharpFunc<NodePath, string, ImmutableArray<Position>, IEnumerable<Container>>
        {
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public IEnumerable<Container> initial;

            [DebuggerNonUserCode]
            internal StringFoldClosure2(IEnumerable<Container> initial)
            {
                this.initial = initial;
            }

            public override IEnumerable<Container> Invoke(NodePath ctx, string s, ImmutableArray<Position> p)
            {
                return initial;
            }
        }

        /// <summary>
        /// A third copy of the string leaf callback; it also returns its captured sequence whatever
        /// string or positions it receives.
        /// </summary>
        [Serializable]
        internal sealed class StringFoldClosure3 : OptimizedClosures.FSharpFunc<NodePath, string, ImmutableArray<Position>, IEnumerable<Container>>
        {
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public IEnumerable<Container> initial;

            [DebuggerNonUserCode]
            internal StringFoldClosure3(IEnumerable<Container> initial)
            {
                this.initial = initial;
            }

            public override IEnumerable<Container> Invoke(NodePath ctx, string s, ImmutableArray<Position> p)
            {
                return initial;
            }
        }

        /// <summary>
        /// Leaf callback for nodes that carry only positions; it returns initial whatever NodePath
        /// or positions it gets, so such a node adds nothing beyond that seed.
        /// </summary>
        [Serializable]
        internal sealed class PositionsFoldClosure : OptimizedClosures.FSharpFunc<NodePath, ImmutableArray<Position>, IEnumerable<Container>>
        {
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public IEnumerable<Container> initial;

            [DebuggerNonUserCode]
            internal PositionsFoldClosure(IEnumerable<Container> initial)
            {
                this.initial = initial;
            }

            public override IEnumerable<Container> Invoke(NodePath ctx, ImmutableArray<Position> p)
            {
                return initial;
            }
        }

        /// <summary>
        /// Callback taking only the NodePath; it returns initial, so the node's contribution does
        /// not depend on where it sits in the tree.
        /// </summary>
        [Serializable]
        internal sealed class ContextFoldClosure : FSharpFunc<NodePath, IEnumerable<Container>>
        {
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public IEnumerable<Container> initial;

            [DebuggerNonUserCode]
            internal ContextFoldClosure(IEnumerable<Container> initial)
            {
                this.initial = initial;
            }

            public override IEnumerable<Container> Invoke(NodePath ctx)
            {
                return initial;
            }
        }

        /// <summary>
        /// Combines two folded (declaration, scope) pairs, listing the first pair's containers
        /// before the second's; unlike the binary-expression join it takes no positions argument.
        /// </summary>
        [Serializable]
        internal sealed class VariableDeclarationPairClosure : OptimizedClosures.FSharpFunc<NodePath, Folded<Tuple<VariableDeclaration, VariableScope>, IEnumerable<Container>>, Folded<Tuple<VariableDeclaration, VariableScope>, IEnumerable<Container>>, IEnumerable<Container>>
        {
            [DebuggerNonUserCode]
            internal VariableDeclarationPairClosure()
            {
            }

            public override IEnumerable<Container> Invoke(NodePath ctx, Folded<Tuple<VariableDeclaration, VariableScope>, IEnumerable<Container>> d1acc, Folded<Tuple<VariableDeclaration, VariableScope>, IEnumerable<Container>> d2acc)
            {
                return SeqModule.Append<Container>(d1acc.Result, d2acc.Result);
            }

            /// <summary>
            /// Fieldless, so one shared instance is reused for every pair.
            /// </summary>
            internal static readonly VariableDeclarationPairClosure Instance = new VariableDeclarationPairClosure();
        }

        /// <summary>
        /// First stage of a curried callback: it takes the five leading arguments and returns a
        /// function still waiting for the positions, so the fold can supply positions in a separate
        /// application.
        /// </summary>
        [Serializable]
        internal sealed class TypedIdentifierClosure : OptimizedClosures.FSharpFunc<NodePath, Folded<FSharpList<Annotation>, IEnumerable<Container>>, Identifier, Folded<TypeDefinition, IEnumerable<Container>>, VariableScope, FSharpFunc<ImmutableArray<Position>, IEnumerable<Container>>>
        {
            [DebuggerNonUserCode]
            internal TypedIdentifierClosure()
            {
            }

            [DebuggerNonUserCode]
            public override FSharpFunc<ImmutableArray<Position>, IEnumerable<Container>> Invoke(NodePath ctx, Folded<FSharpList<Annotation>, IEnumerable<Container>> annosacc, Identifier id, Folded<TypeDefinition, IEnumerable<Container>> tacc, VariableScope scope)
            {
                // Every call allocates a new TypedIdentifierPositionsClosure holding these
                // arguments; nothing is concatenated until that closure is applied to the
                // positions.
                return new TypedIdentifierPositionsClosure(this, ctx, annosacc, id, tacc, scope);
            }

            internal static readonly TypedIdentifierClosure Instance = new TypedIdentifierClosure();
        }

        /// <summary>
        /// Holds the arguments captured by TypedIdentifierClosure until the positions arrive; its
        /// fields are public and set once in the constructor.
        /// </summary>
        [Serializable]
        internal sealed class TypedIdentifierPositionsClosure : FSharpFunc<ImmutableArray<Position>, IEnumerable<Container>>
        {
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public TypedIdentifierClosure parent;

            public NodePath ctx;

            public Folded<FSharpList<Annotation>, IEnumerable<Container>> annosacc;

            public Identifier id;

            public Folded<TypeDefinition, IEnumerable<Container>> tacc;

            public VariableScope scope;

            [DebuggerNonUserCode]
            internal TypedIdentifierPositionsClosure(TypedIdentifierClosure parent, NodePath ctx, Folded<FSharpList<Annotation>, IEnumerable<Container>> annosacc, Identifier id, Folded<TypeDefinition, IEnumerable<Container>> tacc, VariableScope scope)
            {
                this.parent = parent;
                this.ctx = ctx;
                this.annosacc = annosacc;
                this.id = id;
                this.tacc = tacc;
                this.scope = scope;
            }

            public override IEnumerable<Container> Invoke(ImmutableArray<Position> p)
            {
                // Annotation containers come first, then the type's; the identifier, scope and
                // path supply no containers. For example, annotations [A1] and type [T1, T2] give
                // A1, T1, T2.
                return SeqModule.Append<Container>(annosacc.Result, tacc.Result);
            }
        }

        /// <summary>
        /// Passes the folded declaration's containers straight through; the result is the same
        /// whether the access modifier option is Some or None.
        /// </summary>
        [Serializable]
        internal sealed class VariableDeclarationClosure : OptimizedClosures.FSharpFunc<NodePath, FSharpOption<VariableAccessModifier>, Folded<VariableDeclaration, IEnumerable<Container>>, ImmutableArray<Position>, IEnumerable<Container>>
        {
            [DebuggerNonUserCode]
            internal VariableDeclarationClosure()
            {
            }

            public override IEnumerable<Container> Invoke(NodePath ctx, FSharpOption<VariableAccessModifier> vam, Folded<VariableDeclaration, IEnumerable<Container>> vacc, ImmutableArray<Position> p)
            {
                return vacc.Result;
            }

            internal static readonly VariableDeclarationClosure Instance = new VariableDeclarationClosure();
        }

        /// <summary>
        /// Head-and-tail join: the containers of the first declaration group (vdsacc) are followed
        /// by those already folded for the remaining list (vdssacc). If the tail fold follows the
        /// same rule, a list [G1; G2; G3] enumerates G1's containers, then G2's, then G3's.
        /// </summary>
        [Serializable]
        internal sealed class VariableDeclarationsClosure : OptimizedClosures.FSharpFunc<NodePath, Folded<VariableDeclarations, IEnumerable<Container>>, Folded<FSharpList<VariableDeclarations>, IEnumerable<Container>>, IEnumerable<Container>>
        {
            [DebuggerNonUserCode]
            internal VariableDeclarationsClosure()
            {
            }

            public override IEnumerable<Container> Invoke(NodePath ctx, Folded<VariableDeclarations, IEnumerable<Container>> vdsacc, Folded<FSharpList<VariableDeclarations>, IEnumerable<Container>> vdssacc)
            {
                return SeqModule.Append<Container>(vdsacc.Result, vdssacc.Result);
            }

            internal static readonly VariableDeclarationsClosure Instance = new VariableDeclarationsClosure();
        }

        /// <summary>
        /// Another path-only callback with the same body as ContextFoldClosure: it returns its
        /// captured sequence for any NodePath.
        /// </summary>
        [Serializable]
        internal sealed class ContextFoldClosure2 : FSharpFunc<NodePath, IEnumerable<Container>>
        {
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public IEnumerable<Container> initial;

            [DebuggerNonUserCode]
            internal ContextFoldClosure2(IEnumerable<Container> initial)
            {
                this.initial = initial;
            }

            public override IEnumerable<Container> Invoke(NodePath ctx)
            {
                return initial;
            }
        }

        /// <summary>
        /// Joins two parameter declaration folds in argument order, first then second; the
        /// positions are ignored.
        /// </summary>
        [Serializable]
        internal sealed class ParameterDeclarationPairClosure : OptimizedClosures.FSharpFunc<NodePath, Folded<ParameterDeclaration, IEnumerable<Container>>, Folded<ParameterDeclaration, IEnumerable<Container>>, ImmutableArray<Position>, IEnumerable<Container>>
        {
            [DebuggerNonUserCode]
            internal ParameterDeclarationPairClosure()
            {
            }

            public override IEnumerable<Container> Invoke(NodePath ctx, Folded<ParameterDeclaration, IEnumerable<Container>> d1acc, Folded<ParameterDeclaration, IEnumerable<Container>> d2acc, ImmutableArray<Position> p)
            {
                return SeqModule.Append<Container>(d1acc.Result, d2acc.Result);
            }

            internal static readonly ParameterDeclarationPairClosure Instance = new ParameterDeclarationPairClosure();
        }

        /// <summary>
        /// A typed parameter contributes only its type's containers; the evaluation mode pe, the
        /// identifier and the positions add none.
        /// </summary>
        [Serializable]
        internal sealed class TypedParameterClosure : OptimizedClosures.FSharpFunc<NodePath, ParameterEvaluation, Identifier, Folded<TypeDefinition, IEnumerable<Container>>, ImmutableArray<Position>, IEnumerable<Container>>
        {
            [DebuggerNonUserCode]
            internal TypedParameterClosure()
            {
            }

            public override IEnumerable<Container> Invoke(NodePath ctx, ParameterEvaluation pe, Identifier id, Folded<TypeDefinition, IEnumerable<Container>> tacc, ImmutableArray<Position> p)
            {
                return tacc.Result;
            }

            internal static readonly TypedParameterClosure Instance = new TypedParameterClosure();
        }

        /// <summary>
        /// Assembles a procedure body from the captured seed, the optional variable declarations
        /// and the statement, giving initial, then variables, then statements.
        /// </summary>
        [Serializable]
        internal sealed class ProcedureBodyClosure : OptimizedClosures.FSharpFunc<NodePath, FSharpOption<Folded<VariableDeclarations, IEnumerable<Container>>>, Folded<Statement, IEnumerable<Container>>, ImmutableArray<Position>, IEnumerable<Container>>
        {
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public IEnumerable<Container> initial;

            [DebuggerNonUserCode]
            internal ProcedureBodyClosure(IEnumerable<Container> initial)
            {
                this.initial = initial;
            }

            public override IEnumerable<Container> Invoke(NodePath ctx, FSharpOption<Folded<VariableDeclarations, IEnumerable<Container>>> vacc, Folded<Statement, IEnumerable<Container>> sacc, ImmutableArray<Position> p)
            {
                // FSharpOption represents None as null, so this reference check detects an absent
                // declaration block, and vacc.Value is read only when it is Some. Example: initial
                // [I], no declarations and statement [S] give I, S; with declarations [V] the
                // result is I, V, S.
                IEnumerable<Container> variables = (object)vacc == null
                    ? initial
                    : SeqModule.Append<Container>(initial, vacc.Value.Result);
                // Statement containers always come last, after the seed and any declarations.
                return SeqModule.Append<Container>(variables, sacc.Result);
            }
        }

        /// <summary>
        /// A type definition yields exactly the containers of its folded body, whether idOpt holds
        /// a name or is None.
        /// </summary>
        [Serializable]
        internal sealed class TypeDefinitionClosure : OptimizedClosures.FSharpFunc<NodePath, FSharpOption<Identifier>, Folded<TypeDefinition, IEnumerable<Container>>, IEnumerable<Container>>
        {
            [DebuggerNonUserCode]
            internal TypeDefinitionClosure()
            {
            }

            public override IEnumerable<Container> Invoke(NodePath ctx, FSharpOption<Identifier> idOpt, Folded<TypeDefinition, IEnumerable<Container>> tdacc)
            {
                return tdacc.Result;
            }

            internal static readonly TypeDefinitionClosure Instance = new TypeDefinitionClosure();
        }

        /// <summary>
        /// First stage of the procedure-declaration callback: after annotations, scope, identifier
        /// and parameters it returns a closure that still needs the folded return type and the
        /// positions.
        /// </summary>
        [Serializable]
        internal sealed class ProcedureDeclarationClosure : OptimizedClosures.FSharpFunc<NodePath, Folded<FSharpList<Annotation>, IEnumerable<Container>>, ProcedureScope, Identifier, Folded<ParameterDeclaration, IEnumerable<Container>>, FSharpFunc<Folded<FSharpOption<ReturnType>, IEnumerable<Container>>, FSharpFunc<ImmutableArray<Position>, IEnumerable<Container>>>>
        {
            [DebuggerNonUserCode]
            internal ProcedureDeclarationClosure()
            {
            }

            [DebuggerNonUserCode]
            public override FSharpFunc<Folded<FSharpOption<ReturnType>, IEnumerable<Container>>, FSharpFunc<ImmutableArray<Position>, IEnumerable<Container>>> Invoke(NodePath ctx, Folded<FSharpList<Annotation>, IEnumerable<Container>> annoacc, ProcedureScope ps, Identifier id, Folded<ParameterDeclaration, IEnumerable<Container>> pdacc)
            {
                // A fresh tail closure per call keeps each declaration's captured arguments
                // separate from every other declaration's.
                return new ProcedureDeclarationTailClosure(this, ctx, annoacc, ps, id, pdacc);
            }

            internal static readonly ProcedureDeclarationClosure Instance = new ProcedureDeclarationClosure();
        }

        /// <summary>
        /// Second stage: as an OptimizedClosures two-argument function it can take the return-type
        /// fold and the positions in one call, or one at a time through the curried form
        /// FSharp.Core supplies for such closures.
        /// </summary>
        [Serializable]
        internal sealed class ProcedureDeclarationTailClosure : OptimizedClosures.FSharpFunc<Folded<FSharpOption<ReturnType>, IEnumerable<Container>>, ImmutableArray<Position>, IEnumerable<Container>>
        {
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public ProcedureDeclarationClosure parent;

            public NodePath ctx;

            public Folded<FSharpList<Annotation>, IEnumerable<Container>> annoacc;

            public ProcedureScope ps;

            public Identifier id;

            public Folded<ParameterDeclaration, IEnumerable<Container>> pdacc;

            /// <summary>
            /// Only stores its arguments; the containers are joined when Invoke receives the return
            /// type and positions.
            /// </summary>
            [DebuggerNonUserCode]
            internal ProcedureDeclarationTailClosure(ProcedureDeclarationClosure parent, NodePath ctx, Folded<FSharpList<Annotation>, IEnumerable<Container>> annoacc, ProcedureScope ps, Identifier id, Folded<ParameterDeclaration, IEnumerable<Container>> pdacc)
            {
                this.parent = parent;
                this.ctx = ctx;
                this.annoacc = annoacc;
                this.ps = ps;
                this.id = id;
                this.pdacc = pdacc;
            }

            public override IEnumerable<Container> Invoke(Folded<FSharpOption<ReturnType>, IEnumerable<Container>> rtoacc, ImmutableArray<Position> p)
            {
                // The order is annotations, then parameters, then return type; for example [A],
                // [P1, P2] and [R] give A, P1, P2, R. The inner Append runs first, so the return
                // type's containers are added onto the already joined pair.
                return SeqModule.Append<Container>(SeqModule.Append<Container>(annoacc.Result, pdacc.Result), rtoacc.Result);
            }
        }

        /// <summary>
        /// A third path-only callback, again returning the captured sequence for any NodePath it
        /// receives.
        /// </summary>
        [Serializable]
        internal sealed class ContextFoldClosure3 : FSharpFunc<NodePath, IEnumerable<Container>>
        {
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public IEnumerable<Container> initial;

            [DebuggerNonUserCode]
            internal ContextFoldClosure3(IEnumerable<Container> initial)
            {
                this.initial = initial;
            }

            public override IEnumerable<Container> Invoke(NodePath ctx)
            {
                return initial;
            }
        }

        [Serializable]
        internal sealed partial class ProcedureDeclarationsClosure : OptimizedClosures.FSharpFunc<NodePath, Folded<ProcedureDeclaration, IEnumerable<Container>>, Folded<ProcedureDeclaration, IEnumerable<Container>>, IEnumerable<Container>>
        {
            /// <summary>
            /// The constructor takes no values, so a new instance starts with nothing captured from
            /// the caller.
            /// </summary>
            [DebuggerNonUserCode]
            internal ProcedureDeclarationsClosure()
            {
            }
        }
    }
}
