/*
 * Supplies F# function objects, one per kind of property value, that each take a node path, the
 * property node, its key identifier, a value and source positions, and yield a sequence of
 * Container. The handlers for plain values (strings, lists, integers, booleans, object references,
 * labels) ignore every argument and hand back the container sequence captured when they were
 * built. The handlers whose value is already a Folded accumulator return that accumulator's
 * Result, so containers gathered while folding the value pass straight through. The label and
 * expression handlers take their arguments in two stages: the first call returns a positions
 * closure, and applying that closure finishes the call.
 */
namespace Vallavan.Prism.ViewModel
{
    using Vallavan;
    using Vallavan.Core;
    using Vallavan.Folder;
    using Vallavan.Semantics;
    using static Vallavan.Semantics.SemanticAnalysis;
    using Vallavan.Syntax;
    using System;
    using System.Collections.Generic;
    using System.Collections.Immutable;
    using System.Diagnostics;
    using Microsoft.FSharp.Core;
    using Microsoft.FSharp.Collections;
    using static Microsoft.FSharp.Core.OptimizedClosures;

    public static partial class CodeViewModels
    {
        /// <summary>
        /// Handler for a string-valued property. All five arguments are ignored and the result is
        /// whatever the initial field holds at call time, so repeated calls hand back the same
        /// enumerable.
        /// </summary>
        [Serializable]
        internal sealed class StringPropertyClosure : FSharpFunc<NodePath, Property, Identifier, string, ImmutableArray<Position>, IEnumerable<Container>>
        {
            /// <summary>
            /// Stores the sequence without enumerating it, so a null or lazily built sequence
            /// passed here is returned as-is by Invoke.
            /// </summary>
            [DebuggerNonUserCode()]
internal StringPropertyClosure(IEnumerable<Container> initial)
            {
                this.initial = initial;
            }

            /// <summary>
            /// Overrides the five-argument entry of the optimized closure base, so F# callers that
            /// supply all arguments at once skip the curried one-at-a-time application.
            /// </summary>
            public override IEnumerable<Container> Invoke(NodePath ctx, Property node, Identifier k, string v, ImmutableArray<Position> p)
            {
                return initial;
            }
            /// <summary>
            /// Public and mutable, so replacing it after construction changes what later Invoke
            /// calls return. It is hidden from debugger variable views.
            /// </summary>
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
public IEnumerable<Container> initial;
        }

        /// <summary>
        /// Same shape as the string handler, but the value is an F# list of strings. An empty list
        /// or a long one makes no difference, because the list is never read.
        /// </summary>
        [Serializable]
        internal sealed class StringListPropertyClosure : FSharpFunc<NodePath, Property, Identifier, FSharpList<string>, ImmutableArray<Position>, IEnumerable<Container>>
        {
            [DebuggerNonUserCode()]
internal StringListPropertyClosure(IEnumerable<Container> initial)
            {
                this.initial = initial;
            }

            public override IEnumerable<Container> Invoke(NodePath ctx, Property node, Identifier k, FSharpList<string> v, ImmutableArray<Position> p)
            {
                return initial;
            }
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
public IEnumerable<Container> initial;
        }

        /// <summary>
        /// Label properties carry an optional LabelAttributes in the fifth slot, which pushes the
        /// positions array into a second, curried step. Invoke returns a one-argument closure, and
        /// containers appear only once that closure is applied to the positions.
        /// </summary>
        [Serializable]
        internal sealed class LabelPropertyClosure : FSharpFunc<NodePath, Property, Identifier, string, FSharpOption<LabelAttributes>, FSharpFunc<ImmutableArray<Position>, IEnumerable<Container>>>
        {
            [DebuggerNonUserCode()]
internal LabelPropertyClosure(IEnumerable<Container> initial)
            {
                this.initial = initial;
            }

            /// <summary>
            /// Allocates a fresh positions closure on every call. For example, f(ctx, node, k,
            /// "Caption", None) yields g, and g(positions) then returns initial.
            /// </summary>
            [DebuggerNonUserCode()]
public override FSharpFunc<ImmutableArray<Position>, IEnumerable<Container>> Invoke(NodePath ctx, Property node, Identifier k, string v, FSharpOption<LabelAttributes> attributes)
            {
                // Passes this instance as parent so the second stage can reach the parent's
                // initial field.
                return new LabelPropertyPositionsClosure(initial, this, ctx, node, k, v, attributes);
            }
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
public IEnumerable<Container> initial;
        }

        [Serializable]
        internal sealed class LabelPropertyPositionsClosure : FSharpFunc<ImmutableArray<Position>, IEnumerable<Container>>
        {
            /// <summary>
            /// Copies every first-stage argument into public fields, in the order they were passed,
            /// together with the parent reference.
            /// </summary>
            [DebuggerNonUserCode()]
internal LabelPropertyPositionsClosure(IEnumerable<Container> initial, LabelPropertyClosure parent, NodePath ctx, Property node, Identifier k, string v, FSharpOption<LabelAttributes> attributes)
            {
                this.initial = initial;
                this.parent = parent;
                this.ctx = ctx;
                this.node = node;
                this.k = k;
                this.v = v;
                this.attributes = attributes;
            }

            public override IEnumerable<Container> Invoke(ImmutableArray<Position> p)
            {
                // Reads initial through the parent at call time rather than from this closure's
                // own initial field. The two agree only while the parent's field stays unchanged
                // after this closure is created.
                return this.parent.initial;
            }
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
public IEnumerable<Container> initial;
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
public LabelPropertyClosure parent;
            /// <summary>
            /// Values captured from the first stage of the call; Invoke reads none of them.
            /// </summary>
            public NodePath ctx;
            public Property node;
            public Identifier k;
            public string v;
            public FSharpOption<LabelAttributes> attributes;
        }

        /// <summary>
        /// The value is a list in which each entry may be an F# None or Some identifier. Neither
        /// the entries nor their count affect the result.
        /// </summary>
        [Serializable]
        internal sealed class OptionalIdentifierListPropertyClosure : FSharpFunc<NodePath, Property, Identifier, FSharpList<FSharpOption<Identifier>>, ImmutableArray<Position>, IEnumerable<Container>>
        {
            [DebuggerNonUserCode()]
internal OptionalIdentifierListPropertyClosure(IEnumerable<Container> initial)
            {
                this.initial = initial;
            }

            public override IEnumerable<Container> Invoke(NodePath ctx, Property node, Identifier k, FSharpList<FSharpOption<Identifier>> vs, ImmutableArray<Position> p)
            {
                return initial;
            }
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
public IEnumerable<Container> initial;
        }

        /// <summary>
        /// Handler for a list of identifier-equals-string pairs. The list, named iess here, is
        /// ignored like every other argument.
        /// </summary>
        [Serializable]
        internal sealed class IdentifierEqualsStringListPropertyClosure : FSharpFunc<NodePath, Property, Identifier, FSharpList<IdentifierEqualsString>, ImmutableArray<Position>, IEnumerable<Container>>
        {
            [DebuggerNonUserCode()]
internal IdentifierEqualsStringListPropertyClosure(IEnumerable<Container> initial)
            {
                this.initial = initial;
            }

            public override IEnumerable<Container> Invoke(NodePath ctx, Property node, Identifier k, FSharpList<IdentifierEqualsString> iess, ImmutableArray<Position> p)
            {
                return initial;
            }
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
public IEnumerable<Container> initial;
        }

        /// <summary>
        /// Handler for a list of qualified-name mappings, each pairing one qualified name with
        /// another. The result is still only the captured initial.
        /// </summary>
        [Serializable]
        internal sealed class QualifiedNameMappingListPropertyClosure : FSharpFunc<NodePath, Property, Identifier, FSharpList<QualifiedNameEqualsQualifiedName>, ImmutableArray<Position>, IEnumerable<Container>>
        {
            [DebuggerNonUserCode()]
internal QualifiedNameMappingListPropertyClosure(IEnumerable<Container> initial)
            {
                this.initial = initial;
            }

            public override IEnumerable<Container> Invoke(NodePath ctx, Property node, Identifier k, FSharpList<QualifiedNameEqualsQualifiedName> v, ImmutableArray<Position> p)
            {
                return initial;
            }
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
public IEnumerable<Container> initial;
        }

        /// <summary>
        /// Handler for an integer property. Zero, negative and very large values all produce the
        /// same captured sequence.
        /// </summary>
        [Serializable]
        internal sealed class IntPropertyClosure : FSharpFunc<NodePath, Property, Identifier, int, ImmutableArray<Position>, IEnumerable<Container>>
        {
            [DebuggerNonUserCode()]
internal IntPropertyClosure(IEnumerable<Container> initial)
            {
                this.initial = initial;
            }

            public override IEnumerable<Container> Invoke(NodePath ctx, Property node, Identifier k, int v, ImmutableArray<Position> p)
            {
                return initial;
            }
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
public IEnumerable<Container> initial;
        }

        /// <summary>
        /// Handler for a boolean property. True and false both return initial.
        /// </summary>
        [Serializable]
        internal sealed class BoolPropertyClosure : FSharpFunc<NodePath, Property, Identifier, bool, ImmutableArray<Position>, IEnumerable<Container>>
        {
            [DebuggerNonUserCode()]
internal BoolPropertyClosure(IEnumerable<Container> initial)
            {
                this.initial = initial;
            }

            public override IEnumerable<Container> Invoke(NodePath ctx, Property node, Identifier k, bool v, ImmutableArray<Position> p)
            {
                return initial;
            }
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
public IEnumerable<Container> initial;
        }

        /// <summary>
        /// Handler for a single object reference. The reference itself is not inspected.
        /// </summary>
        [Serializable]
        internal sealed class ObjectReferencePropertyClosure : FSharpFunc<NodePath, Property, Identifier, ObjectReference, ImmutableArray<Position>, IEnumerable<Container>>
        {
            [DebuggerNonUserCode()]
internal ObjectReferencePropertyClosure(IEnumerable<Container> initial)
            {
                this.initial = initial;
            }

            public override IEnumerable<Container> Invoke(NodePath ctx, Property node, Identifier k, ObjectReference v, ImmutableArray<Position> p)
            {
                return initial;
            }
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
public IEnumerable<Container> initial;
        }

        /// <summary>
        /// Handler for a list of object references. As with the other list handlers, an empty list
        /// returns initial just the same.
        /// </summary>
        [Serializable]
        internal sealed class ObjectReferenceListPropertyClosure : FSharpFunc<NodePath, Property, Identifier, FSharpList<ObjectReference>, ImmutableArray<Position>, IEnumerable<Container>>
        {
            [DebuggerNonUserCode()]
internal ObjectReferenceListPropertyClosure(IEnumerable<Container> initial)
            {
                this.initial = initial;
            }

            public override IEnumerable<Container> Invoke(NodePath ctx, Property node, Identifier k, FSharpList<ObjectReference> v, ImmutableArray<Position> p)
            {
                return initial;
            }
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
public IEnumerable<Container> initial;
        }

        /// <summary>
        /// Unlike the plain-value handlers, the value slot holds a Folded accumulator built over a
        /// Permission. The result is that accumulator's Result, so containers collected while
        /// folding the permission pass through unchanged, and the other arguments are ignored.
        /// </summary>
        [Serializable]
        internal sealed class PermissionPropertyClosure : FSharpFunc<NodePath, Property, Identifier, Folded<Permission, IEnumerable<Container>>, ImmutableArray<Position>, IEnumerable<Container>>
        {
            /// <summary>
            /// There is nothing to capture, so one shared Instance can serve every call.
            /// </summary>
            [DebuggerNonUserCode()]
internal PermissionPropertyClosure() : base()
            {
            }

            public override IEnumerable<Container> Invoke(NodePath ctx, Property node, Identifier k, Folded<Permission, IEnumerable<Container>> permacc, ImmutableArray<Position> p)
            {
                return permacc.Result;
            }
            /// <summary>
            /// Shared stateless instance, so a new function object is not allocated for each
            /// permission property.
            /// </summary>
            internal static readonly PermissionPropertyClosure Instance = new PermissionPropertyClosure();
        }

        /// <summary>
        /// Expression properties pass the expression's own Position in the fifth slot, which leaves
        /// the positions array for a second call. The first call only packages its arguments into
        /// an ExpressionPropertyPositionsClosure.
        /// </summary>
        [Serializable]
        internal sealed class ExpressionPropertyClosure : FSharpFunc<NodePath, Property, Identifier, Folded<Expression, IEnumerable<Container>>, Position, FSharpFunc<ImmutableArray<Position>, IEnumerable<Container>>>
        {
            [DebuggerNonUserCode()]
internal ExpressionPropertyClosure() : base()
            {
            }

            /// <summary>
            /// A new positions closure is allocated on each call, because it holds per-call values
            /// such as eacc and epos, even though this parent is the shared Instance.
            /// </summary>
            [DebuggerNonUserCode()]
public override FSharpFunc<ImmutableArray<Position>, IEnumerable<Container>> Invoke(NodePath ctx, Property node, Identifier k, Folded<Expression, IEnumerable<Container>> eacc, Position epos)
            {
                return new ExpressionPropertyPositionsClosure(this, ctx, node, k, eacc, epos);
            }
            internal static readonly ExpressionPropertyClosure Instance = new ExpressionPropertyClosure();
        }

        [Serializable]
        internal sealed class ExpressionPropertyPositionsClosure : FSharpFunc<ImmutableArray<Position>, IEnumerable<Container>>
        {
            /// <summary>
            /// Keeps the parent and all five first-stage arguments.
            /// </summary>
            [DebuggerNonUserCode()]
internal ExpressionPropertyPositionsClosure(ExpressionPropertyClosure parent, NodePath ctx, Property node, Identifier k, Folded<Expression, IEnumerable<Container>> eacc, Position epos)
            {
                this.parent = parent;
                this.ctx = ctx;
                this.node = node;
                this.k = k;
                this.eacc = eacc;
                this.epos = epos;
            }

            public override IEnumerable<Container> Invoke(ImmutableArray<Position> p)
            {
                // Returns the captured accumulator's Result. The positions array p and the other
                // captured values play no part in the result.
                return this.eacc.Result;
            }
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
public ExpressionPropertyClosure parent;
            public NodePath ctx;
            public Property node;
            public Identifier k;
            public Folded<Expression, IEnumerable<Container>> eacc;
            public Position epos;
        }

        /// <summary>
        /// Same two-stage shape and result as ExpressionPropertyClosure, differing only in the
        /// positions closure type it creates. Both kinds of expression property yield the folded
        /// containers once positions are supplied.
        /// </summary>
        [Serializable]
        internal sealed class AlternateExpressionPropertyClosure : FSharpFunc<NodePath, Property, Identifier, Folded<Expression, IEnumerable<Container>>, Position, FSharpFunc<ImmutableArray<Position>, IEnumerable<Container>>>
        {
            [DebuggerNonUserCode()]
internal AlternateExpressionPropertyClosure() : base()
            {
            }

            /// <summary>
            /// Bundles the arguments for the second stage, which is where the accumulator's Result
            /// is finally read.
            /// </summary>
            [DebuggerNonUserCode()]
public override FSharpFunc<ImmutableArray<Position>, IEnumerable<Container>> Invoke(NodePath ctx, Property node, Identifier k, Folded<Expression, IEnumerable<Container>> eacc, Position epos)
            {
                return new AlternateExpressionPropertyPositionsClosure(this, ctx, node, k, eacc, epos);
            }
            internal static readonly AlternateExpressionPropertyClosure Instance = new AlternateExpressionPropertyClosure();
        }

        [Serializable]
        internal sealed class AlternateExpressionPropertyPositionsClosure : FSharpFunc<ImmutableArray<Position>, IEnumerable<Container>>
        {
            [DebuggerNonUserCode()]
internal AlternateExpressionPropertyPositionsClosure(AlternateExpressionPropertyClosure parent, NodePath ctx, Property node, Identifier k, Folded<Expression, IEnumerable<Container>> eacc, Position epos)
            {
                this.parent = parent;
                this.ctx = ctx;
                this.node = node;
                this.k = k;
                this.eacc = eacc;
                this.epos = epos;
            }

            public override IEnumerable<Container> Invoke(ImmutableArray<Position> p)
            {
                // As on the primary expression path, the folded Result is returned whatever p
                // contains.
                return this.eacc.Result;
            }
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
public AlternateExpressionPropertyClosure parent;
            public NodePath ctx;
            public Property node;
            public Identifier k;
            public Folded<Expression, IEnumerable<Container>> eacc;
            public Position epos;
        }

        /// <summary>
        /// Receives the fold over a whole list of table relations as one accumulator and returns
        /// its Result. An empty relation list yields whatever Result the fold produced for it.
        /// </summary>
        [Serializable]
        internal sealed class TableRelationPropertyClosure : FSharpFunc<NodePath, Property, Identifier, Folded<FSharpList<TableRelation>, IEnumerable<Container>>, ImmutableArray<Position>, IEnumerable<Container>>
        {
            [DebuggerNonUserCode()]
internal TableRelationPropertyClosure() : base()
            {
            }

            public override IEnumerable<Container> Invoke(NodePath ctx, Property node, Identifier k, Folded<FSharpList<TableRelation>, IEnumerable<Container>> trsacc, ImmutableArray<Position> p)
            {
                return trsacc.Result;
            }
            internal static readonly TableRelationPropertyClosure Instance = new TableRelationPropertyClosure();
        }

        /// <summary>
        /// Handler for a view-expression property that passes through the folded containers.
        /// </summary>
        [Serializable]
        internal sealed class ViewExpressionPropertyClosure : FSharpFunc<NodePath, Property, Identifier, Folded<ViewExpression, IEnumerable<Container>>, ImmutableArray<Position>, IEnumerable<Container>>
        {
            [DebuggerNonUserCode()]
internal ViewExpressionPropertyClosure() : base()
            {
            }

            /// <summary>
            /// The third parameter is named s here rather than k, but by type it still receives the
            /// property key identifier.
            /// </summary>
            public override IEnumerable<Container> Invoke(NodePath ctx, Property node, Identifier s, Folded<ViewExpression, IEnumerable<Container>> veacc, ImmutableArray<Position> p)
            {
                return veacc.Result;
            }
            internal static readonly ViewExpressionPropertyClosure Instance = new ViewExpressionPropertyClosure();
        }

        /// <summary>
        /// Handler for an order-by list whose folded accumulator covers every OrderByExpression in
        /// the list.
        /// </summary>
        [Serializable]
        internal sealed class OrderByPropertyClosure : FSharpFunc<NodePath, Property, Identifier, Folded<FSharpList<OrderByExpression>, IEnumerable<Container>>, ImmutableArray<Position>, IEnumerable<Container>>
        {
            [DebuggerNonUserCode()]
internal OrderByPropertyClosure() : base()
            {
            }

            public override IEnumerable<Container> Invoke(NodePath ctx, Property node, Identifier s, Folded<FSharpList<OrderByExpression>, IEnumerable<Container>> obesacc, ImmutableArray<Position> p)
            {
                // Only the accumulator's Result matters; the ordering entries themselves are not
                // revisited here.
                return obesacc.Result;
            }
            internal static readonly OrderByPropertyClosure Instance = new OrderByPropertyClosure();
        }

        /// <summary>
        /// Handler for a list of conditions. The accumulator leacc already holds the containers
        /// gathered from each Condition.
        /// </summary>
        [Serializable]
        internal sealed class ConditionListPropertyClosure : FSharpFunc<NodePath, Property, Identifier, Folded<FSharpList<Condition>, IEnumerable<Container>>, ImmutableArray<Position>, IEnumerable<Container>>
        {
            [DebuggerNonUserCode()]
internal ConditionListPropertyClosure() : base()
            {
            }

            public override IEnumerable<Container> Invoke(NodePath ctx, Property node, Identifier s, Folded<FSharpList<Condition>, IEnumerable<Container>> leacc, ImmutableArray<Position> p)
            {
                // Returns leacc.Result directly, so no further per-condition work happens at this
                // point.
                return leacc.Result;
            }
            internal static readonly ConditionListPropertyClosure Instance = new ConditionListPropertyClosure();
        }

        [Serializable]
        internal sealed partial class CalcFormulaPropertyClosure : FSharpFunc<NodePath, Property, Identifier, Folded<CalcFormula, IEnumerable<Container>>, ImmutableArray<Position>, IEnumerable<Container>>
        {
            /// <summary>
            /// Like the other folded-value handlers, this captures no state, so construction takes
            /// no arguments.
            /// </summary>
            [DebuggerNonUserCode()]
internal CalcFormulaPropertyClosure() : base()
            {
            }
        }
    }
}
