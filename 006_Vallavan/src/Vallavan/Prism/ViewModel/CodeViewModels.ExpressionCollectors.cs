/*
 * Supplies the per-node callbacks for a fold over syntax trees in which every node's accumulated
 * value is an IEnumerable<Container>. Leaf callbacks ignore their arguments and return a sequence
 * captured when they were built. Composite callbacks read the Result of each already-folded child
 * and join them with SeqModule.Append in child order, so a tree's output is its leaves' sequences
 * laid end to end. Node paths, positions, operators and identifier values are accepted to fit the
 * fold's signatures but are not read by any Invoke here. Classes without fields are shared through
 * a static Instance, while leaf classes and ForLoopBodyCollector carry captured values.
 */
using System;
using System.Collections.Generic;
using System.Collections.Immutable;
using System.Diagnostics;
using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Core;
using Vallavan.Syntax;

namespace Vallavan.Prism.ViewModel
{
  public static partial class CodeViewModels
  {
        /// <summary>
        /// Callback for a three-part conditional node. It contributes everything found in the
        /// condition and in both branches, because no branch is chosen here. Deriving from the
        /// five-argument OptimizedClosures.FSharpFunc lets F# callers pass every argument in one
        /// Invoke call instead of building a chain of partial applications.
        /// </summary>
        [Serializable]
        internal sealed class ConditionalCollector : OptimizedClosures.FSharpFunc<Vallavan.Semantics.NodePath, Vallavan.Folder.Folded<Vallavan.Syntax.Expression, IEnumerable<Container>>, Vallavan.Folder.Folded<Vallavan.Syntax.Expression, IEnumerable<Container>>, Vallavan.Folder.Folded<Vallavan.Syntax.Expression, IEnumerable<Container>>, ImmutableArray<Position>, IEnumerable<Container>>
        {
            [DebuggerNonUserCode]
            internal ConditionalCollector()
            {
            }
            public override IEnumerable<Container> Invoke(Vallavan.Semantics.NodePath ctx, Vallavan.Folder.Folded<Vallavan.Syntax.Expression, IEnumerable<Container>> condition, Vallavan.Folder.Folded<Vallavan.Syntax.Expression, IEnumerable<Container>> ifTrue, Vallavan.Folder.Folded<Vallavan.Syntax.Expression, IEnumerable<Container>> ifFalse, ImmutableArray<Position> p)
            {
                // Append is lazy, so nothing is enumerated yet; the result walks condition, then
                // ifTrue, then ifFalse. For example, child sequences [a], [b] and [] yield a, b,
                // and an empty child adds nothing.
                return SeqModule.Append(SeqModule.Append(condition.Result,
                                                          ifTrue.Result),
                                         ifFalse.Result);
            }

            /// <summary>
            /// The class holds no fields, so this one object can be reused by every fold.
            /// </summary>
            internal static readonly ConditionalCollector Instance = new ConditionalCollector();
        }

        internal sealed partial class ForLoopBodyCollector : OptimizedClosures.FSharpFunc<Vallavan.Folder.Folded<Vallavan.Syntax.Statement, IEnumerable<Container>>, ImmutableArray<Position>, IEnumerable<Container>>
        {
            /// <summary>
            /// Captures a for loop's already-folded header expressions so the remaining
            /// two-argument step needs only the folded body and its positions. Unlike the
            /// field-free collectors, it has to be built once per loop because the captured values
            /// differ each time.
            /// </summary>
            [DebuggerNonUserCode]
            internal ForLoopBodyCollector(ejl a, Vallavan.Semantics.NodePath ctx, Vallavan.Folder.Folded<Vallavan.Syntax.Expression, IEnumerable<Container>> e1acc, Vallavan.Folder.Folded<Vallavan.Syntax.Expression, IEnumerable<Container>> e2acc, Vallavan.Syntax.ForDirection d, Vallavan.Folder.Folded<Vallavan.Syntax.Expression, IEnumerable<Container>> e3acc)
            {
                // Assignments go by name, while the parameter list puts d between e2acc and e3acc;
                // a call site that swaps positional arguments would silently swap header results.
                this.ctx = ctx;
                this.e1acc = e1acc;
                this.e2acc = e2acc;
                this.d = d;
                this.e3acc = e3acc;
                this.jxe = a;
            }
            public override IEnumerable<Container> Invoke(Vallavan.Folder.Folded<Vallavan.Syntax.Statement, IEnumerable<Container>> sacc, ImmutableArray<Position> p)
            {
                // Header results come first and the body last: e1acc, e2acc, e3acc, then sacc.
                // With headers [x], [] and [y] and a body yielding [z, w], enumeration gives x, y,
                // z, w.
                return SeqModule.Append(SeqModule.Append(SeqModule.Append(e1acc.Result,
                                                                          e2acc.Result),
                                                         e3acc.Result),
                                         sacc.Result);
            }
        }

        /// <summary>
        /// Joins two folded subexpressions of a node kind that carries nothing else to collect. Its
        /// code matches ExpressionPairCollector's.
        /// </summary>
        [Serializable]
        internal sealed class TwoExpressionCollector : OptimizedClosures.FSharpFunc<Vallavan.Semantics.NodePath, Vallavan.Folder.Folded<Vallavan.Syntax.Expression, IEnumerable<Container>>, Vallavan.Folder.Folded<Vallavan.Syntax.Expression, IEnumerable<Container>>, ImmutableArray<Position>, IEnumerable<Container>>
        {
            [DebuggerNonUserCode]
            internal TwoExpressionCollector()
            {
            }
            /// <summary>
            /// The result is e1acc's containers followed by e2acc's; neither the context nor the
            /// positions influence it.
            /// </summary>
            public override IEnumerable<Container> Invoke(Vallavan.Semantics.NodePath ctx, Vallavan.Folder.Folded<Vallavan.Syntax.Expression, IEnumerable<Container>> e1acc, Vallavan.Folder.Folded<Vallavan.Syntax.Expression, IEnumerable<Container>> e2acc, ImmutableArray<Position> p)
            {
                return SeqModule.Append(e1acc.Result, e2acc.Result);
            }

            /// <summary>
            /// Holds no state, so one shared instance serves all calls.
            /// </summary>
            internal static readonly TwoExpressionCollector Instance = new TwoExpressionCollector();
        }

        /// <summary>
        /// Leaf callback for an identifier node. The node's value is the sequence supplied at
        /// construction, whatever identifier or path is passed in.
        /// </summary>
        [Serializable]
        internal sealed class IdentifierLeaf : OptimizedClosures.FSharpFunc<Vallavan.Semantics.NodePath, Identifier, IEnumerable<Container>>
        {
            [DebuggerNonUserCode]
            internal IdentifierLeaf(IEnumerable<Container> initial)
            {
                this.initial = initial;
            }
            /// <summary>
            /// Returns the same sequence object on every call, so each identifier leaf in a tree
            /// contributes identical containers. With an empty initial, identifiers add nothing to
            /// their parents.
            /// </summary>
            public override IEnumerable<Container> Invoke(Vallavan.Semantics.NodePath ctx, Identifier id)
            {
                return initial;
            }

            /// <summary>
            /// Public and mutable: reassigning it after construction changes what later calls
            /// return. The attribute hides it from debugger variable windows.
            /// </summary>
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public IEnumerable<Container> initial;
        }

        /// <summary>
        /// Combines the folded head identifier of a qualified name with the folded remainder, which
        /// is itself a qualified name. Folding a chain therefore appends one identifier's
        /// containers at a time.
        /// </summary>
        [Serializable]
        internal sealed class QualifiedNameCollector : OptimizedClosures.FSharpFunc<Vallavan.Semantics.NodePath, Vallavan.Folder.Folded<Vallavan.Syntax.Identifier, IEnumerable<Container>>, Vallavan.Folder.Folded<Vallavan.Syntax.QualifiedName, IEnumerable<Container>>, IEnumerable<Container>>
        {
            [DebuggerNonUserCode]
            internal QualifiedNameCollector()
            {
            }
            public override IEnumerable<Container> Invoke(Vallavan.Semantics.NodePath ctx, Vallavan.Folder.Folded<Vallavan.Syntax.Identifier, IEnumerable<Container>> id1acc, Vallavan.Folder.Folded<Vallavan.Syntax.QualifiedName, IEnumerable<Container>> id2acc)
            {
                // For a three-part name, the head's sequence is followed by the tail's, and the
                // tail is again its own head followed by its tail, giving left-to-right order.
                return SeqModule.Append(id1acc.Result, id2acc.Result);
            }

            internal static readonly QualifiedNameCollector Instance = new QualifiedNameCollector();
        }

        /// <summary>
        /// Pass-through for a node that wraps one expression: the node's value is its child's.
        /// </summary>
        [Serializable]
        internal sealed class ExpressionCollector : OptimizedClosures.FSharpFunc<Vallavan.Semantics.NodePath, Vallavan.Folder.Folded<Vallavan.Syntax.Expression, IEnumerable<Container>>, ImmutableArray<Position>, IEnumerable<Container>>
        {
            [DebuggerNonUserCode]
            internal ExpressionCollector()
            {
            }
            public override IEnumerable<Container> Invoke(Vallavan.Semantics.NodePath ctx, Vallavan.Folder.Folded<Vallavan.Syntax.Expression, IEnumerable<Container>> eacc, ImmutableArray<Position> p)
            {
                // No appending happens here, so the node adds nothing beyond what its child
                // already collected.
                return eacc.Result;
            }

            internal static readonly ExpressionCollector Instance = new ExpressionCollector();
        }

        /// <summary>
        /// Leaf for a node described only by a path and positions. PositionLeafA, PositionLeafB and
        /// PositionLeafC have identical code, and each keeps its own captured sequence.
        /// </summary>
        [Serializable]
        internal sealed class PositionLeafC : OptimizedClosures.FSharpFunc<Vallavan.Semantics.NodePath, ImmutableArray<Position>, IEnumerable<Container>>
        {
            [DebuggerNonUserCode]
            internal PositionLeafC(IEnumerable<Container> initial)
            {
                this.initial = initial;
            }
            public override IEnumerable<Container> Invoke(Vallavan.Semantics.NodePath ctx, ImmutableArray<Position> p)
            {
                // Neither the path nor the position array is touched, so even an empty or default
                // ImmutableArray gives back the captured sequence without error.
                return initial;
            }

            /// <summary>
            /// A null value here would be returned as is and then reach SeqModule.Append in a
            /// parent collector, which rejects null sources.
            /// </summary>
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public IEnumerable<Container> initial;
        }

        /// <summary>
        /// Two-argument leaf with the same behaviour as PositionLeafC: it returns its captured
        /// sequence.
        /// </summary>
        [Serializable]
        internal sealed class PositionLeafB : OptimizedClosures.FSharpFunc<Vallavan.Semantics.NodePath, ImmutableArray<Position>, IEnumerable<Container>>
        {
            [DebuggerNonUserCode]
            internal PositionLeafB(IEnumerable<Container> initial)
            {
                this.initial = initial;
            }
            public override IEnumerable<Container> Invoke(Vallavan.Semantics.NodePath ctx, ImmutableArray<Position> p)
            {
                return initial;
            }

            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public IEnumerable<Container> initial;
        }

        /// <summary>
        /// Takes only a node path, so it derives from the plain single-argument FSharpFunc rather
        /// than an OptimizedClosures variant.
        /// </summary>
        [Serializable]
        internal sealed class NodeLeaf : FSharpFunc<Vallavan.Semantics.NodePath, IEnumerable<Container>>
        {
            [DebuggerNonUserCode]
            internal NodeLeaf(IEnumerable<Container> initial)
            {
                this.initial = initial;
            }
            public override IEnumerable<Container> Invoke(Vallavan.Semantics.NodePath ctx)
            {
                // Gives the captured sequence for any path, including the same one repeatedly.
                return initial;
            }

            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public IEnumerable<Container> initial;
        }

        /// <summary>
        /// Collects from two expressions and then a statement, with both expression results ahead
        /// of the statement's.
        /// </summary>
        [Serializable]
        internal sealed class TwoExpressionStatementCollector : OptimizedClosures.FSharpFunc<Vallavan.Semantics.NodePath, Vallavan.Folder.Folded<Vallavan.Syntax.Expression, IEnumerable<Container>>, Vallavan.Folder.Folded<Vallavan.Syntax.Expression, IEnumerable<Container>>, Vallavan.Folder.Folded<Vallavan.Syntax.Statement, IEnumerable<Container>>, ImmutableArray<Position>, IEnumerable<Container>>
        {
            [DebuggerNonUserCode]
            internal TwoExpressionStatementCollector()
            {
            }
            public override IEnumerable<Container> Invoke(Vallavan.Semantics.NodePath ctx, Vallavan.Folder.Folded<Vallavan.Syntax.Expression, IEnumerable<Container>> e1acc, Vallavan.Folder.Folded<Vallavan.Syntax.Expression, IEnumerable<Container>> e2acc, Vallavan.Folder.Folded<Vallavan.Syntax.Statement, IEnumerable<Container>> sacc, ImmutableArray<Position> p)
            {
                // With e1 yielding [a], e2 yielding [b] and the statement yielding [c, d],
                // enumeration gives a, b, c, d. The appends are lazy, so no child is walked until
                // the result is.
                return SeqModule.Append(SeqModule.Append(e1acc.Result,
                                                         e2acc.Result),
                                         sacc.Result);
            }

            internal static readonly TwoExpressionStatementCollector Instance = new TwoExpressionStatementCollector();
        }

        /// <summary>
        /// Leaf taking a string and positions; the string's content has no effect on the result.
        /// </summary>
        [Serializable]
        internal sealed class TextLeafB : OptimizedClosures.FSharpFunc<Vallavan.Semantics.NodePath, string, ImmutableArray<Position>, IEnumerable<Container>>
        {
            [DebuggerNonUserCode]
            internal TextLeafB(IEnumerable<Container> initial)
            {
                this.initial = initial;
            }
            public override IEnumerable<Container> Invoke(Vallavan.Semantics.NodePath ctx, string d, ImmutableArray<Position> p)
            {
                // The string d is never read, so a null or empty string still yields the captured
                // sequence.
                return initial;
            }

            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public IEnumerable<Container> initial;
        }

        /// <summary>
        /// Pass-through for a node whose only folded child is a statement.
        /// </summary>
        [Serializable]
        internal sealed class StatementCollector : OptimizedClosures.FSharpFunc<Vallavan.Semantics.NodePath, Vallavan.Folder.Folded<Vallavan.Syntax.Statement, IEnumerable<Container>>, ImmutableArray<Position>, IEnumerable<Container>>
        {
            [DebuggerNonUserCode]
            internal StatementCollector()
            {
            }
            public override IEnumerable<Container> Invoke(Vallavan.Semantics.NodePath ctx, Vallavan.Folder.Folded<Vallavan.Syntax.Statement, IEnumerable<Container>> sacc, ImmutableArray<Position> p)
            {
                // The node's value is the statement's, with no containers of its own added.
                return sacc.Result;
            }

            internal static readonly StatementCollector Instance = new StatementCollector();
        }

        /// <summary>
        /// Has the same signature as the text leaves and the same behaviour of returning its
        /// captured sequence.
        /// </summary>
        [Serializable]
        internal sealed class NameLeaf : OptimizedClosures.FSharpFunc<Vallavan.Semantics.NodePath, string, ImmutableArray<Position>, IEnumerable<Container>>
        {
            [DebuggerNonUserCode]
            internal NameLeaf(IEnumerable<Container> initial)
            {
                this.initial = initial;
            }
            public override IEnumerable<Container> Invoke(Vallavan.Semantics.NodePath ctx, string n, ImmutableArray<Position> p)
            {
                // The name n is not consulted, so two different names at different paths yield the
                // same containers.
                return initial;
            }

            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public IEnumerable<Container> initial;
        }

        /// <summary>
        /// Its code is identical to TextLeafB's, but it keeps its own captured sequence.
        /// </summary>
        [Serializable]
        internal sealed class TextLeafC : OptimizedClosures.FSharpFunc<Vallavan.Semantics.NodePath, string, ImmutableArray<Position>, IEnumerable<Container>>
        {
            [DebuggerNonUserCode]
            internal TextLeafC(IEnumerable<Container> initial)
            {
                this.initial = initial;
            }
            public override IEnumerable<Container> Invoke(Vallavan.Semantics.NodePath ctx, string d, ImmutableArray<Position> p)
            {
                return initial;
            }

            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public IEnumerable<Container> initial;
        }

        /// <summary>
        /// Binary operator node: the operator is accepted so the callback matches the fold's
        /// signature, but only the operands contribute.
        /// </summary>
        [Serializable]
        internal sealed class BinaryCollector : OptimizedClosures.FSharpFunc<Vallavan.Semantics.NodePath, Vallavan.Folder.Folded<Vallavan.Syntax.Expression, IEnumerable<Container>>, Vallavan.Syntax.BinaryOperator, Vallavan.Folder.Folded<Vallavan.Syntax.Expression, IEnumerable<Container>>, ImmutableArray<Position>, IEnumerable<Container>>
        {
            [DebuggerNonUserCode]
            internal BinaryCollector()
            {
            }
            public override IEnumerable<Container> Invoke(Vallavan.Semantics.NodePath ctx, Vallavan.Folder.Folded<Vallavan.Syntax.Expression, IEnumerable<Container>> e1acc, Vallavan.Syntax.BinaryOperator op, Vallavan.Folder.Folded<Vallavan.Syntax.Expression, IEnumerable<Container>> e2acc, ImmutableArray<Position> p)
            {
                // The left operand's containers come before the right's. If the left yields [] and
                // the right yields [c], the result is just c.
                return SeqModule.Append(e1acc.Result,
                                         e2acc.Result);
            }

            internal static readonly BinaryCollector Instance = new BinaryCollector();
        }

        /// <summary>
        /// Its code is the same as TwoExpressionCollector's, but it is a separate class with its
        /// own shared Instance.
        /// </summary>
        [Serializable]
        internal sealed class ExpressionPairCollector : OptimizedClosures.FSharpFunc<Vallavan.Semantics.NodePath, Vallavan.Folder.Folded<Vallavan.Syntax.Expression, IEnumerable<Container>>, Vallavan.Folder.Folded<Vallavan.Syntax.Expression, IEnumerable<Container>>, ImmutableArray<Position>, IEnumerable<Container>>
        {
            [DebuggerNonUserCode]
            internal ExpressionPairCollector()
            {
            }
            public override IEnumerable<Container> Invoke(Vallavan.Semantics.NodePath ctx, Vallavan.Folder.Folded<Vallavan.Syntax.Expression, IEnumerable<Container>> e1acc, Vallavan.Folder.Folded<Vallavan.Syntax.Expression, IEnumerable<Container>> e2acc, ImmutableArray<Position> p)
            {
                // Left then right, both lazily appended; an empty side contributes nothing.
                return SeqModule.Append(e1acc.Result, e2acc.Result);
            }

            internal static readonly ExpressionPairCollector Instance = new ExpressionPairCollector();
        }

        /// <summary>
        /// Unary operator node: the operator does not affect the result.
        /// </summary>
        [Serializable]
        internal sealed class UnaryCollector : OptimizedClosures.FSharpFunc<Vallavan.Semantics.NodePath, Vallavan.Syntax.UnaryOperator, Vallavan.Folder.Folded<Vallavan.Syntax.Expression, IEnumerable<Container>>, ImmutableArray<Position>, IEnumerable<Container>>
        {
            [DebuggerNonUserCode]
            internal UnaryCollector()
            {
            }
            public override IEnumerable<Container> Invoke(Vallavan.Semantics.NodePath ctx, Vallavan.Syntax.UnaryOperator op, Vallavan.Folder.Folded<Vallavan.Syntax.Expression, IEnumerable<Container>> eacc, ImmutableArray<Position> p)
            {
                // The operand's sequence is returned unchanged, so a unary node is transparent to
                // collection.
                return eacc.Result;
            }

            internal static readonly UnaryCollector Instance = new UnaryCollector();
        }

        /// <summary>
        /// Node that pairs an identifier with an expression. Only the expression's accumulated
        /// containers pass through; the identifier contributes nothing at this step.
        /// </summary>
        [Serializable]
        internal sealed class IdentifierExpressionCollector : OptimizedClosures.FSharpFunc<Vallavan.Semantics.NodePath, Identifier, Vallavan.Folder.Folded<Vallavan.Syntax.Expression, IEnumerable<Container>>, ImmutableArray<Position>, IEnumerable<Container>>
        {
            [DebuggerNonUserCode]
            internal IdentifierExpressionCollector()
            {
            }
            public override IEnumerable<Container> Invoke(Vallavan.Semantics.NodePath ctx, Identifier id, Vallavan.Folder.Folded<Vallavan.Syntax.Expression, IEnumerable<Container>> eacc, ImmutableArray<Position> p)
            {
                return eacc.Result;
            }

            internal static readonly IdentifierExpressionCollector Instance = new IdentifierExpressionCollector();
        }

        /// <summary>
        /// Another single-expression pass-through with the same code as ExpressionCollector.
        /// </summary>
        [Serializable]
        internal sealed class SingleExpressionCollector : OptimizedClosures.FSharpFunc<Vallavan.Semantics.NodePath, Vallavan.Folder.Folded<Vallavan.Syntax.Expression, IEnumerable<Container>>, ImmutableArray<Position>, IEnumerable<Container>>
        {
            [DebuggerNonUserCode]
            internal SingleExpressionCollector()
            {
            }
            public override IEnumerable<Container> Invoke(Vallavan.Semantics.NodePath ctx, Vallavan.Folder.Folded<Vallavan.Syntax.Expression, IEnumerable<Container>> eacc, ImmutableArray<Position> p)
            {
                return eacc.Result;
            }

            internal static readonly SingleExpressionCollector Instance = new SingleExpressionCollector();
        }

        /// <summary>
        /// Integer leaf: the value n, including zero or a negative number, does not change the
        /// result.
        /// </summary>
        [Serializable]
        internal sealed class NumberLeaf : OptimizedClosures.FSharpFunc<Vallavan.Semantics.NodePath, int, ImmutableArray<Position>, IEnumerable<Container>>
        {
            [DebuggerNonUserCode]
            internal NumberLeaf(IEnumerable<Container> initial)
            {
                this.initial = initial;
            }
            public override IEnumerable<Container> Invoke(Vallavan.Semantics.NodePath ctx, int n, ImmutableArray<Position> p)
            {
                return initial;
            }

            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public IEnumerable<Container> initial;
        }

        /// <summary>
        /// Expression followed by statement: the expression's containers precede the statement's.
        /// </summary>
        [Serializable]
        internal sealed class ExpressionStatementCollector : OptimizedClosures.FSharpFunc<Vallavan.Semantics.NodePath, Vallavan.Folder.Folded<Vallavan.Syntax.Expression, IEnumerable<Container>>, Vallavan.Folder.Folded<Vallavan.Syntax.Statement, IEnumerable<Container>>, ImmutableArray<Position>, IEnumerable<Container>>
        {
            [DebuggerNonUserCode]
            internal ExpressionStatementCollector()
            {
            }
            public override IEnumerable<Container> Invoke(Vallavan.Semantics.NodePath ctx, Vallavan.Folder.Folded<Vallavan.Syntax.Expression, IEnumerable<Container>> eacc, Vallavan.Folder.Folded<Vallavan.Syntax.Statement, IEnumerable<Container>> sacc, ImmutableArray<Position> p)
            {
                // If the expression yields [a] and the statement yields [b, c], the node yields a,
                // b, c.
                return SeqModule.Append(eacc.Result,
                                         sacc.Result);
            }

            internal static readonly ExpressionStatementCollector Instance = new ExpressionStatementCollector();
        }

        /// <summary>
        /// Identifier-list step: the folded first identifier is joined with the folded rest of the
        /// list, an FSharpList of identifiers. Recursing over the list therefore appends
        /// identifiers front to back.
        /// </summary>
        [Serializable]
        internal sealed class IdentifierListCollector : OptimizedClosures.FSharpFunc<Vallavan.Semantics.NodePath, Vallavan.Folder.Folded<Vallavan.Syntax.Identifier, IEnumerable<Container>>, Vallavan.Folder.Folded<Microsoft.FSharp.Collections.FSharpList<Vallavan.Syntax.Identifier>, IEnumerable<Container>>, IEnumerable<Container>>
        {
            [DebuggerNonUserCode]
            internal IdentifierListCollector()
            {
            }
            public override IEnumerable<Container> Invoke(Vallavan.Semantics.NodePath ctx, Vallavan.Folder.Folded<Vallavan.Syntax.Identifier, IEnumerable<Container>> id1acc, Vallavan.Folder.Folded<Microsoft.FSharp.Collections.FSharpList<Vallavan.Syntax.Identifier>, IEnumerable<Container>> id2acc)
            {
                // For a list p, q, r, the output begins with p's containers, then q's, then r's.
                return SeqModule.Append(id1acc.Result, id2acc.Result);
            }

            internal static readonly IdentifierListCollector Instance = new IdentifierListCollector();
        }

        /// <summary>
        /// Position-only leaf with the same code as PositionLeafB and PositionLeafC.
        /// </summary>
        [Serializable]
        internal sealed class PositionLeafA : OptimizedClosures.FSharpFunc<Vallavan.Semantics.NodePath, ImmutableArray<Position>, IEnumerable<Container>>
        {
            [DebuggerNonUserCode]
            internal PositionLeafA(IEnumerable<Container> initial)
            {
                this.initial = initial;
            }
            public override IEnumerable<Container> Invoke(Vallavan.Semantics.NodePath ctx, ImmutableArray<Position> p)
            {
                return initial;
            }

            /// <summary>
            /// Public and mutable like the other leaf fields; what it holds at call time is what
            /// Invoke returns.
            /// </summary>
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public IEnumerable<Container> initial;
        }
  }
}
