/*
 * Supplies the callbacks a fold uses to gather Container sequences from filter, expression, sort,
 * page-control, property and page-group nodes. Each callback receives the NodePath of the current
 * node and the Folded values already computed for its children, and builds its
 * IEnumerable<Container> only from those children's Result values. Selector-style classes return
 * one child's Result unchanged, and the Append classes join two or three Results in argument order
 * with Seq.append. CalcMethodClause and ConstantSequence also carry a sequence given at
 * construction, while the classes without fields are shared through a static Instance.
 * PageGroupBuilder takes its arguments in two steps: its Invoke returns a PageGroupPartial holding
 * them, and containers appear only when that partial receives the page-action result.
 */
namespace Vallavan.Prism.ViewModel
{
    using System;
    using System.Collections.Generic;
    using Microsoft.FSharp.Collections;
    using Microsoft.FSharp.Core;
    using Vallavan.Folder;
    using Vallavan.Semantics;
    using Vallavan.Syntax;
    using System.Collections.Immutable;

    public static partial class CodeFormatter
    {
        /// <summary>
        /// Returns the filter child's accumulated containers unchanged; the NodePath is ignored, so
        /// the output depends only on what the fold already produced for that child.
        /// </summary>
        [Serializable]
        internal sealed class FilterResultSelector : OptimizedClosures.FSharpFunc<NodePath, Folded<FilterExpression, IEnumerable<Container>>, IEnumerable<Container>>
        {
            /// <summary>
            /// Empty internal constructor: the class has no state, so code outside uses the shared
            /// Instance instead of allocating new copies.
            /// </summary>
            internal FilterResultSelector()
            {
            }

            public override IEnumerable<Container> Invoke(NodePath ctx, Folded<FilterExpression, IEnumerable<Container>> feacc)
            {
                return feacc.Result;
            }

            /// <summary>
            /// A single shared instance is enough because Invoke reads no fields, so reusing it
            /// across folds or threads cannot mix results.
            /// </summary>
            internal static readonly FilterResultSelector Instance = new FilterResultSelector();
        }

        /// <summary>
        /// Returns the expression child's Result as is; the context argument is discarded.
        /// </summary>
        [Serializable]
        internal sealed class ExpressionResultSelector5 : OptimizedClosures.FSharpFunc<NodePath, Folded<Expression, IEnumerable<Container>>, IEnumerable<Container>>
        {
            internal ExpressionResultSelector5()
            {
            }

            public override IEnumerable<Container> Invoke(NodePath _ctx, Folded<Expression, IEnumerable<Container>> eacc)
            {
                return eacc.Result;
            }

            internal static readonly ExpressionResultSelector5 Instance = new ExpressionResultSelector5();
        }

        /// <summary>
        /// Three-argument form for a node carrying an operator string; the operator is ignored and
        /// only the operand's containers pass through.
        /// </summary>
        [Serializable]
        internal sealed class OperatorExpressionResultSelector : OptimizedClosures.FSharpFunc<NodePath, string, Folded<Expression, IEnumerable<Container>>, IEnumerable<Container>>
        {
            internal OperatorExpressionResultSelector()
            {
            }

            public override IEnumerable<Container> Invoke(NodePath _ctx, string _op, Folded<Expression, IEnumerable<Container>> eacc)
            {
                return eacc.Result;
            }

            internal static readonly OperatorExpressionResultSelector Instance = new OperatorExpressionResultSelector();
        }

        /// <summary>
        /// Same signature and same output as ExpressionResultSelector5, so either one can be passed
        /// where this callback shape is expected.
        /// </summary>
        [Serializable]
        internal sealed class ExpressionPassThrough : OptimizedClosures.FSharpFunc<NodePath, Folded<Expression, IEnumerable<Container>>, IEnumerable<Container>>
        {
            internal ExpressionPassThrough()
            {
            }

            public override IEnumerable<Container> Invoke(NodePath _ctx, Folded<Expression, IEnumerable<Container>> eacc)
            {
                return eacc.Result;
            }

            internal static readonly ExpressionPassThrough Instance = new ExpressionPassThrough();
        }

        /// <summary>
        /// Joins the containers of the left and right operands, ignoring the context and the
        /// operator string between them.
        /// </summary>
        [Serializable]
        internal sealed class AppendExpressions : OptimizedClosures.FSharpFunc<NodePath, Folded<Expression, IEnumerable<Container>>, string, Folded<Expression, IEnumerable<Container>>, IEnumerable<Container>>
        {
            internal AppendExpressions()
            {
            }

            public override IEnumerable<Container> Invoke(NodePath _ctx, Folded<Expression, IEnumerable<Container>> fe1acc, string _op, Folded<Expression, IEnumerable<Container>> fe2acc)
            {
                // Seq.append is lazy: neither input is enumerated until the result is, and each
                // enumeration of the result walks both inputs again. Example: left yields [A] and
                // right yields [B, C], giving [A, B, C]; swapping the arguments would change that
                // order.
                return SeqModule.Append<Container>(fe1acc.Result, fe2acc.Result);
            }

            internal static readonly AppendExpressions Instance = new AppendExpressions();
        }

        /// <summary>
        /// Filter-expression counterpart of AppendExpressions: first operand's containers, then the
        /// second's, with the operator ignored.
        /// </summary>
        [Serializable]
        internal sealed class AppendFilterExpressions : OptimizedClosures.FSharpFunc<NodePath, Folded<FilterExpression, IEnumerable<Container>>, string, Folded<FilterExpression, IEnumerable<Container>>, IEnumerable<Container>>
        {
            internal AppendFilterExpressions()
            {
            }

            public override IEnumerable<Container> Invoke(NodePath _ctx, Folded<FilterExpression, IEnumerable<Container>> fe1acc, string _op, Folded<FilterExpression, IEnumerable<Container>> fe2acc)
            {
                return SeqModule.Append<Container>(fe1acc.Result, fe2acc.Result);
            }

            internal static readonly AppendFilterExpressions Instance = new AppendFilterExpressions();
        }

        /// <summary>
        /// Keeps only the field identifier's containers; the optional extra is ignored whether it
        /// is Some or None, so it never adds containers.
        /// </summary>
        [Serializable]
        internal sealed class FieldFilterSelector : OptimizedClosures.FSharpFunc<NodePath, Folded<Identifier, IEnumerable<Container>>, FSharpOption<FieldFilterExpressionExtra>, IEnumerable<Container>>
        {
            internal FieldFilterSelector()
            {
            }

            public override IEnumerable<Container> Invoke(NodePath ctx, Folded<Identifier, IEnumerable<Container>> fieldacc, FSharpOption<FieldFilterExpressionExtra> extraOpt)
            {
                return fieldacc.Result;
            }

            internal static readonly FieldFilterSelector Instance = new FieldFilterSelector();
        }

        /// <summary>
        /// Concatenates two identifier results, first diacc and then fieldacc, so containers from
        /// the first identifier always come before those of the field.
        /// </summary>
        [Serializable]
        internal sealed class AppendIdentifiers : OptimizedClosures.FSharpFunc<NodePath, Folded<Identifier, IEnumerable<Container>>, Folded<Identifier, IEnumerable<Container>>, IEnumerable<Container>>
        {
            internal AppendIdentifiers()
            {
            }

            public override IEnumerable<Container> Invoke(NodePath ctx, Folded<Identifier, IEnumerable<Container>> diacc, Folded<Identifier, IEnumerable<Container>> fieldacc)
            {
                return SeqModule.Append<Container>(diacc.Result, fieldacc.Result);
            }

            internal static readonly AppendIdentifiers Instance = new AppendIdentifiers();
        }

        /// <summary>
        /// Unlike most classes here it carries state: each construction supplies its own starting
        /// sequence, so there is no shared Instance. The CalcMethod value and the bool flag do not
        /// affect the result.
        /// </summary>
        [Serializable]
        internal sealed class CalcMethodClause : OptimizedClosures.FSharpFunc<NodePath, CalcMethod, bool, Folded<QualifiedName, IEnumerable<Container>>, Folded<FSharpList<Condition>, IEnumerable<Container>>, IEnumerable<Container>>
        {
            /// <summary>
            /// Placed before every other container in the output; it is a public mutable field, so
            /// reassigning it changes results of later Invoke calls on the same object.
            /// </summary>
            public IEnumerable<Container> initial;

            internal CalcMethodClause(IEnumerable<Container> initial)
            {
                this.initial = initial;
            }

            public override IEnumerable<Container> Invoke(NodePath ctx, CalcMethod cm, bool neg, Folded<QualifiedName, IEnumerable<Container>> destinationacc, Folded<FSharpList<Condition>, IEnumerable<Container>> conditionsacc)
            {
                // Result order is initial, then destination, then conditions. Example: initial
                // [X], destination [Y] and no condition containers give [X, Y], because an empty
                // sequence adds nothing to Seq.append.
                return SeqModule.Append<Container>(SeqModule.Append<Container>(initial, destinationacc.Result), conditionsacc.Result);
            }
        }

        /// <summary>
        /// Head-and-tail combiner for a list of order-by expressions: cacc holds the first
        /// element's containers and csacc those of the rest. Applied down the list, this keeps the
        /// containers in list order.
        /// </summary>
        [Serializable]
        internal sealed class AppendOrderByExpressions : OptimizedClosures.FSharpFunc<NodePath, Folded<OrderByExpression, IEnumerable<Container>>, Folded<FSharpList<OrderByExpression>, IEnumerable<Container>>, IEnumerable<Container>>
        {
            internal AppendOrderByExpressions()
            {
            }

            public override IEnumerable<Container> Invoke(NodePath ctx, Folded<OrderByExpression, IEnumerable<Container>> cacc, Folded<FSharpList<OrderByExpression>, IEnumerable<Container>> csacc)
            {
                return SeqModule.Append<Container>(cacc.Result, csacc.Result);
            }

            internal static readonly AppendOrderByExpressions Instance = new AppendOrderByExpressions();
        }

        /// <summary>
        /// Keeps only the containers from the field list; the sort direction does not influence the
        /// output.
        /// </summary>
        [Serializable]
        internal sealed class SortFieldsSelector : OptimizedClosures.FSharpFunc<NodePath, SortDirection, Folded<FSharpList<Identifier>, IEnumerable<Container>>, IEnumerable<Container>>
        {
            internal SortFieldsSelector()
            {
            }

            public override IEnumerable<Container> Invoke(NodePath ctx, SortDirection sd, Folded<FSharpList<Identifier>, IEnumerable<Container>> fieldsacc)
            {
                return fieldsacc.Result;
            }

            internal static readonly SortFieldsSelector Instance = new SortFieldsSelector();
        }

        /// <summary>
        /// Field containers followed by condition containers; the optional sort direction is
        /// ignored whether present or not.
        /// </summary>
        [Serializable]
        internal sealed class AppendSortFieldsConditions : OptimizedClosures.FSharpFunc<NodePath, Folded<FSharpList<Identifier>, IEnumerable<Container>>, FSharpOption<SortDirection>, Folded<FSharpList<Condition>, IEnumerable<Container>>, IEnumerable<Container>>
        {
            internal AppendSortFieldsConditions()
            {
            }

            public override IEnumerable<Container> Invoke(NodePath ctx, Folded<FSharpList<Identifier>, IEnumerable<Container>> fieldsacc, FSharpOption<SortDirection> sd, Folded<FSharpList<Condition>, IEnumerable<Container>> conditionsacc)
            {
                return SeqModule.Append<Container>(fieldsacc.Result, conditionsacc.Result);
            }

            internal static readonly AppendSortFieldsConditions Instance = new AppendSortFieldsConditions();
        }

        /// <summary>
        /// Ignores the NodePath and hands back the sequence given at construction, so every node it
        /// is applied to gets the same containers.
        /// </summary>
        [Serializable]
        internal sealed class ConstantSequence : FSharpFunc<NodePath, IEnumerable<Container>>
        {
            public IEnumerable<Container> initial;

            internal ConstantSequence(IEnumerable<Container> initial)
            {
                this.initial = initial;
            }

            /// <summary>
            /// Returns the stored reference itself on each call; callers enumerating it more than
            /// once see whatever that sequence yields each time.
            /// </summary>
            public override IEnumerable<Container> Invoke(NodePath ctx)
            {
                return initial;
            }
        }

        /// <summary>
        /// Joins two page-control results in argument order, first pc1acc and then pc2acc.
        /// </summary>
        [Serializable]
        internal sealed class AppendPageControls : OptimizedClosures.FSharpFunc<NodePath, Folded<PageControl, IEnumerable<Container>>, Folded<PageControl, IEnumerable<Container>>, IEnumerable<Container>>
        {
            internal AppendPageControls()
            {
            }

            public override IEnumerable<Container> Invoke(NodePath ctx, Folded<PageControl, IEnumerable<Container>> pc1acc, Folded<PageControl, IEnumerable<Container>> pc2acc)
            {
                return SeqModule.Append<Container>(pc1acc.Result, pc2acc.Result);
            }

            internal static readonly AppendPageControls Instance = new AppendPageControls();
        }

        /// <summary>
        /// Forwards the concrete page control's containers; the position array is not read, so an
        /// empty or default array changes nothing.
        /// </summary>
        [Serializable]
        internal sealed class ConcretePageControlSelector : OptimizedClosures.FSharpFunc<NodePath, Folded<ConcretePageControl, IEnumerable<Container>>, ImmutableArray<Position>, IEnumerable<Container>>
        {
            internal ConcretePageControlSelector()
            {
            }

            public override IEnumerable<Container> Invoke(NodePath ctx, Folded<ConcretePageControl, IEnumerable<Container>> cpcacc, ImmutableArray<Position> p)
            {
                return cpcacc.Result;
            }

            internal static readonly ConcretePageControlSelector Instance = new ConcretePageControlSelector();
        }

        /// <summary>
        /// Same pattern as ConcretePageControlSelector, but for a PageControl child: positions are
        /// ignored and the child's Result is returned.
        /// </summary>
        [Serializable]
        internal sealed class PageControlSelector : OptimizedClosures.FSharpFunc<NodePath, Folded<PageControl, IEnumerable<Container>>, ImmutableArray<Position>, IEnumerable<Container>>
        {
            internal PageControlSelector()
            {
            }

            public override IEnumerable<Container> Invoke(NodePath ctx, Folded<PageControl, IEnumerable<Container>> pcacc, ImmutableArray<Position> p)
            {
                return pcacc.Result;
            }

            internal static readonly PageControlSelector Instance = new PageControlSelector();
        }

        /// <summary>
        /// The identifier argument is ignored; only the property child's containers are returned.
        /// </summary>
        [Serializable]
        internal sealed class PropertySelector : OptimizedClosures.FSharpFunc<NodePath, Identifier, Folded<Property, IEnumerable<Container>>, IEnumerable<Container>>
        {
            internal PropertySelector()
            {
            }

            public override IEnumerable<Container> Invoke(NodePath ctx, Identifier lid, Folded<Property, IEnumerable<Container>> pacc)
            {
                return pacc.Result;
            }

            internal static readonly PropertySelector Instance = new PropertySelector();
        }

        /// <summary>
        /// Expression containers first, then property containers; the identifier and the Position
        /// are passed in but have no effect on the sequence.
        /// </summary>
        [Serializable]
        internal sealed class AppendExpressionProperty : OptimizedClosures.FSharpFunc<NodePath, Identifier, Folded<Expression, IEnumerable<Container>>, Folded<Property, IEnumerable<Container>>, Position, IEnumerable<Container>>
        {
            internal AppendExpressionProperty()
            {
            }

            public override IEnumerable<Container> Invoke(NodePath ctx, Identifier fid, Folded<Expression, IEnumerable<Container>> eacc, Folded<Property, IEnumerable<Container>> pacc, Position epos)
            {
                return SeqModule.Append<Container>(eacc.Result, pacc.Result);
            }

            internal static readonly AppendExpressionProperty Instance = new AppendExpressionProperty();
        }

        /// <summary>
        /// Both identifier arguments are ignored and the property child's Result is returned.
        /// </summary>
        [Serializable]
        internal sealed class TypedPropertySelector : OptimizedClosures.FSharpFunc<NodePath, Identifier, Identifier, Folded<Property, IEnumerable<Container>>, IEnumerable<Container>>
        {
            internal TypedPropertySelector()
            {
            }

            public override IEnumerable<Container> Invoke(NodePath ctx, Identifier pid, Identifier typ, Folded<Property, IEnumerable<Container>> pacc)
            {
                return pacc.Result;
            }

            internal static readonly TypedPropertySelector Instance = new TypedPropertySelector();
        }

        /// <summary>
        /// Behaves exactly like TypedPropertySelector, with the same argument list and output.
        /// </summary>
        [Serializable]
        internal sealed class TypedPropertyPassThrough : OptimizedClosures.FSharpFunc<NodePath, Identifier, Identifier, Folded<Property, IEnumerable<Container>>, IEnumerable<Container>>
        {
            internal TypedPropertyPassThrough()
            {
            }

            public override IEnumerable<Container> Invoke(NodePath ctx, Identifier pid, Identifier typ, Folded<Property, IEnumerable<Container>> pacc)
            {
                return pacc.Result;
            }

            internal static readonly TypedPropertyPassThrough Instance = new TypedPropertyPassThrough();
        }

        /// <summary>
        /// The identifier and the ObjectReference are ignored; the output is the property child's
        /// containers alone.
        /// </summary>
        [Serializable]
        internal sealed class ObjectReferencePropertySelector : OptimizedClosures.FSharpFunc<NodePath, Identifier, ObjectReference, Folded<Property, IEnumerable<Container>>, IEnumerable<Container>>
        {
            internal ObjectReferencePropertySelector()
            {
            }

            public override IEnumerable<Container> Invoke(NodePath ctx, Identifier pid, ObjectReference poref, Folded<Property, IEnumerable<Container>> pacc)
            {
                return pacc.Result;
            }

            internal static readonly ObjectReferencePropertySelector Instance = new ObjectReferencePropertySelector();
        }

        /// <summary>
        /// Same output as ObjectReferencePropertySelector: the identifier and reference are skipped
        /// and pacc.Result is returned.
        /// </summary>
        [Serializable]
        internal sealed class IdentifiedReferencePropertySelector : OptimizedClosures.FSharpFunc<NodePath, Identifier, ObjectReference, Folded<Property, IEnumerable<Container>>, IEnumerable<Container>>
        {
            internal IdentifiedReferencePropertySelector()
            {
            }

            public override IEnumerable<Container> Invoke(NodePath ctx, Identifier uid, ObjectReference cid, Folded<Property, IEnumerable<Container>> pacc)
            {
                return pacc.Result;
            }

            internal static readonly IdentifiedReferencePropertySelector Instance = new IdentifiedReferencePropertySelector();
        }

        /// <summary>
        /// Works as a curried callback: Invoke takes five arguments and returns a function still
        /// waiting for the page-action result, so no containers exist until that returned function
        /// is applied.
        /// </summary>
        [Serializable]
        internal sealed class PageGroupBuilder : OptimizedClosures.FSharpFunc<NodePath, PageGroupKind, Identifier, Folded<Property, IEnumerable<Container>>, Folded<PageControl, IEnumerable<Container>>, FSharpFunc<Folded<PageAction, IEnumerable<Container>>, IEnumerable<Container>>>
        {
            internal PageGroupBuilder()
            {
            }

            public override FSharpFunc<Folded<PageAction, IEnumerable<Container>>, IEnumerable<Container>> Invoke(NodePath ctx, PageGroupKind kind, Identifier id, Folded<Property, IEnumerable<Container>> pacc, Folded<PageControl, IEnumerable<Container>> pcacc)
            {
                // The new partial stores every argument, including this builder, and does no work
                // until it is invoked.
                return new PageGroupPartial(this, ctx, kind, id, pacc, pcacc);
            }

            internal static readonly PageGroupBuilder Instance = new PageGroupBuilder();
        }

        /// <summary>
        /// Holds the five values captured by PageGroupBuilder and finishes the combination once the
        /// page-action result arrives.
        /// </summary>
        [Serializable]
        internal sealed class PageGroupPartial : FSharpFunc<Folded<PageAction, IEnumerable<Container>>, IEnumerable<Container>>
        {
            /// <summary>
            /// Captured builder reference; the public fields below keep the builder's remaining
            /// arguments in the order they were received.
            /// </summary>
            public PageGroupBuilder Factory;
            public NodePath ctx;
            public PageGroupKind kind;
            public Identifier id;
            public Folded<Property, IEnumerable<Container>> pacc;
            public Folded<PageControl, IEnumerable<Container>> pcacc;

            internal PageGroupPartial(PageGroupBuilder factory, NodePath ctx, PageGroupKind kind, Identifier id, Folded<Property, IEnumerable<Container>> pacc, Folded<PageControl, IEnumerable<Container>> pcacc)
            {
                Factory = factory;
                this.ctx = ctx;
                this.kind = kind;
                this.id = id;
                this.pacc = pacc;
                this.pcacc = pcacc;
            }

            /// <summary>
            /// Invoking the same partial more than once with different page-action results reuses
            /// the stored property and page-control results each time.
            /// </summary>
            public override IEnumerable<Container> Invoke(Folded<PageAction, IEnumerable<Container>> paacc)
            {
                // Output order is property containers, then page-control containers, then
                // page-action containers. Example: [P], [C1, C2] and [A] give [P, C1, C2, A];
                // kind, id and ctx are not part of the result.
                return SeqModule.Append<Container>(SeqModule.Append<Container>(pacc.Result, pcacc.Result), paacc.Result);
            }
        }

        [Serializable]
        internal sealed partial class FixedContainersOne : FSharpFunc<NodePath, IEnumerable<Container>>
        {
            /// <summary>
            /// Public container-sequence field, of the same type as the initial fields that
            /// ConstantSequence and CalcMethodClause store from their constructors.
            /// </summary>
            public IEnumerable<Container> initial;
        }
    }
}
