/*
 * Supplies the callbacks that a fold over syntax nodes uses to build each node's
 * IEnumerable<Container> from the Folded results its children already produced. Each callback is
 * an F# function value that is called with the node's path, the node, identifiers, the children's
 * Folded values and a position array. It either hands back one child's Result unchanged or lazily
 * chains several Results with SeqModule.Append in a fixed order. No output depends on the
 * NodePath, Property, Identifier or position arguments; only the children's Results reach it. Most
 * classes have no fields and expose one shared Instance, while the Bound classes and
 * FunctionBodyCombiner hold the first arguments of a call that is split into two stages.
 */
using System;
using System.Collections.Generic;
using System.Collections.Immutable;
using Microsoft.FSharp.Core;
using Microsoft.FSharp.Collections;

namespace Vallavan.Prism.ViewModel
{
    public static partial class CodeFormatter
    {
        internal sealed partial class ContainerBinder : OptimizedClosures.FSharpFunc<Vallavan.Semantics.NodePath, Vallavan.Syntax.Property, Vallavan.Syntax.Identifier, Vallavan.Folder.Folded<Vallavan.Syntax.Expression, IEnumerable<Container>>, Vallavan.Syntax.Position, FSharpFunc<ImmutableArray<Vallavan.Syntax.Position>, IEnumerable<Container>>>
        {
            /// <summary>
            /// First stage of a two-stage call: it takes five arguments and returns a function that
            /// still waits for the position array. Because the class derives from the five-argument
            /// OptimizedClosures base, a caller holding all five values can invoke it in one step
            /// instead of through five single-argument applications.
            /// </summary>
            public override FSharpFunc<ImmutableArray<Vallavan.Syntax.Position>, IEnumerable<Container>> Invoke(Vallavan.Semantics.NodePath ctx, Vallavan.Syntax.Property node, Vallavan.Syntax.Identifier k, Vallavan.Folder.Folded<Vallavan.Syntax.Expression, IEnumerable<Container>> eacc, Vallavan.Syntax.Position epos) =>
                new ContainerBound(this, ctx, node, k, eacc, epos);

            /// <summary>
            /// Single shared instance; the class has no fields, so every call behaves the same and
            /// no object is needed per node.
            /// </summary>
            internal static readonly ContainerBinder Instance = new ContainerBinder();
        }

        /// <summary>
        /// Second stage created by ContainerBinder: it keeps the five earlier arguments and
        /// finishes when the positions are supplied.
        /// </summary>
        internal sealed class ContainerBound : FSharpFunc<ImmutableArray<Vallavan.Syntax.Position>, IEnumerable<Container>>
        {
            public ContainerBinder Factory;
            public Vallavan.Semantics.NodePath ctx;
            public Vallavan.Syntax.Property node;
            public Vallavan.Syntax.Identifier k;
            /// <summary>
            /// The expression child's folded value; its Result is the only captured value that
            /// reaches the output.
            /// </summary>
            public Vallavan.Folder.Folded<Vallavan.Syntax.Expression, IEnumerable<Container>> eacc;
            public Vallavan.Syntax.Position epos;

            /// <summary>
            /// Called from ContainerBinder.Invoke, which passes itself as factory and forwards its
            /// five arguments unchanged.
            /// </summary>
            internal ContainerBound(ContainerBinder factory, Vallavan.Semantics.NodePath ctx, Vallavan.Syntax.Property node, Vallavan.Syntax.Identifier k, Vallavan.Folder.Folded<Vallavan.Syntax.Expression, IEnumerable<Container>> eacc, Vallavan.Syntax.Position epos)
            {
                Factory = factory;
                this.ctx = ctx;
                this.node = node;
                this.k = k;
                this.eacc = eacc;
                this.epos = epos;
            }

            /// <summary>
            /// Ignores p and returns eacc.Result as is, so the node contributes exactly the
            /// containers of its expression child, with nothing added before or after.
            /// </summary>
            public override IEnumerable<Container> Invoke(ImmutableArray<Vallavan.Syntax.Position> p) => eacc.Result;
        }

        /// <summary>
        /// Same shape and same result as ContainerBinder, but it produces ContainerSequenceBound as
        /// its second stage.
        /// </summary>
        internal sealed class ContainerSequenceBinder : OptimizedClosures.FSharpFunc<Vallavan.Semantics.NodePath, Vallavan.Syntax.Property, Vallavan.Syntax.Identifier, Vallavan.Folder.Folded<Vallavan.Syntax.Expression, IEnumerable<Container>>, Vallavan.Syntax.Position, FSharpFunc<ImmutableArray<Vallavan.Syntax.Position>, IEnumerable<Container>>>
        {
            internal ContainerSequenceBinder()
            {
            }

            /// <summary>
            /// Splits the call after five arguments, exactly as ContainerBinder.Invoke does.
            /// </summary>
            public override FSharpFunc<ImmutableArray<Vallavan.Syntax.Position>, IEnumerable<Container>> Invoke(Vallavan.Semantics.NodePath ctx, Vallavan.Syntax.Property node, Vallavan.Syntax.Identifier k, Vallavan.Folder.Folded<Vallavan.Syntax.Expression, IEnumerable<Container>> eacc, Vallavan.Syntax.Position epos) =>
                new ContainerSequenceBound(this, ctx, node, k, eacc, epos);

            /// <summary>
            /// Shared instance of a field-less binder.
            /// </summary>
            internal static readonly ContainerSequenceBinder Instance = new ContainerSequenceBinder();
        }

        /// <summary>
        /// Holds the five arguments from ContainerSequenceBinder until the position array arrives.
        /// </summary>
        internal sealed class ContainerSequenceBound : FSharpFunc<ImmutableArray<Vallavan.Syntax.Position>, IEnumerable<Container>>
        {
            public ContainerSequenceBinder Factory;
            public Vallavan.Semantics.NodePath ctx;
            public Vallavan.Syntax.Property node;
            public Vallavan.Syntax.Identifier k;
            /// <summary>
            /// The expression child's folded value, whose Result becomes the whole output.
            /// </summary>
            public Vallavan.Folder.Folded<Vallavan.Syntax.Expression, IEnumerable<Container>> eacc;
            public Vallavan.Syntax.Position epos;

            /// <summary>
            /// Called from ContainerSequenceBinder.Invoke with itself as factory.
            /// </summary>
            internal ContainerSequenceBound(ContainerSequenceBinder factory, Vallavan.Semantics.NodePath ctx, Vallavan.Syntax.Property node, Vallavan.Syntax.Identifier k, Vallavan.Folder.Folded<Vallavan.Syntax.Expression, IEnumerable<Container>> eacc, Vallavan.Syntax.Position epos)
            {
                Factory = factory;
                this.ctx = ctx;
                this.node = node;
                this.k = k;
                this.eacc = eacc;
                this.epos = epos;
            }

            /// <summary>
            /// Passes the expression child's Result straight through and ignores p, as
            /// ContainerBound.Invoke does.
            /// </summary>
            public override IEnumerable<Container> Invoke(ImmutableArray<Vallavan.Syntax.Position> p) => eacc.Result;
        }

        /// <summary>
        /// Selector for a node whose only contributing child is a list of table relations; the
        /// node's output is that list's folded Result.
        /// </summary>
        internal sealed class TableRelationsResultSelector : OptimizedClosures.FSharpFunc<Vallavan.Semantics.NodePath, Vallavan.Syntax.Property, Vallavan.Syntax.Identifier, Vallavan.Folder.Folded<FSharpList<Vallavan.Syntax.TableRelation>, IEnumerable<Container>>, ImmutableArray<Vallavan.Syntax.Position>, IEnumerable<Container>>
        {
            internal TableRelationsResultSelector()
            {
            }

            /// <summary>
            /// Only trsacc is read. The node adds no containers of its own, so an empty
            /// trsacc.Result gives an empty output.
            /// </summary>
            public override IEnumerable<Container> Invoke(Vallavan.Semantics.NodePath ctx, Vallavan.Syntax.Property node, Vallavan.Syntax.Identifier k, Vallavan.Folder.Folded<FSharpList<Vallavan.Syntax.TableRelation>, IEnumerable<Container>> trsacc, ImmutableArray<Vallavan.Syntax.Position> p) =>
                trsacc.Result;

            /// <summary>
            /// Shared instance; the selector has no state.
            /// </summary>
            internal static readonly TableRelationsResultSelector Instance = new TableRelationsResultSelector();
        }

        /// <summary>
        /// Selector that makes a node's output equal to its view-expression child's folded Result.
        /// </summary>
        internal sealed class ViewExpressionResultSelector : OptimizedClosures.FSharpFunc<Vallavan.Semantics.NodePath, Vallavan.Syntax.Property, Vallavan.Syntax.Identifier, Vallavan.Folder.Folded<Vallavan.Syntax.ViewExpression, IEnumerable<Container>>, ImmutableArray<Vallavan.Syntax.Position>, IEnumerable<Container>>
        {
            internal ViewExpressionResultSelector()
            {
            }

            /// <summary>
            /// Returns veacc.Result; the path, node, identifier s and positions have no effect.
            /// </summary>
            public override IEnumerable<Container> Invoke(Vallavan.Semantics.NodePath ctx, Vallavan.Syntax.Property node, Vallavan.Syntax.Identifier s, Vallavan.Folder.Folded<Vallavan.Syntax.ViewExpression, IEnumerable<Container>> veacc, ImmutableArray<Vallavan.Syntax.Position> p) =>
                veacc.Result;

            internal static readonly ViewExpressionResultSelector Instance = new ViewExpressionResultSelector();
        }

        /// <summary>
        /// Selector that makes a node's output equal to the folded Result of its order-by
        /// expression list.
        /// </summary>
        internal sealed class OrderByResultSelector : OptimizedClosures.FSharpFunc<Vallavan.Semantics.NodePath, Vallavan.Syntax.Property, Vallavan.Syntax.Identifier, Vallavan.Folder.Folded<FSharpList<Vallavan.Syntax.OrderByExpression>, IEnumerable<Container>>, ImmutableArray<Vallavan.Syntax.Position>, IEnumerable<Container>>
        {
            internal OrderByResultSelector()
            {
            }

            /// <summary>
            /// Returns obesacc.Result unchanged, so the containers keep the order in which that
            /// list's fold produced them.
            /// </summary>
            public override IEnumerable<Container> Invoke(Vallavan.Semantics.NodePath ctx, Vallavan.Syntax.Property node, Vallavan.Syntax.Identifier s, Vallavan.Folder.Folded<FSharpList<Vallavan.Syntax.OrderByExpression>, IEnumerable<Container>> obesacc, ImmutableArray<Vallavan.Syntax.Position> p) =>
                obesacc.Result;

            internal static readonly OrderByResultSelector Instance = new OrderByResultSelector();
        }

        /// <summary>
        /// Selector that makes a node's output equal to the folded Result of its condition list.
        /// </summary>
        internal sealed class ConditionListResultSelector : OptimizedClosures.FSharpFunc<Vallavan.Semantics.NodePath, Vallavan.Syntax.Property, Vallavan.Syntax.Identifier, Vallavan.Folder.Folded<FSharpList<Vallavan.Syntax.Condition>, IEnumerable<Container>>, ImmutableArray<Vallavan.Syntax.Position>, IEnumerable<Container>>
        {
            internal ConditionListResultSelector()
            {
            }

            /// <summary>
            /// Returns leacc.Result; other arguments are accepted only to fit the five-argument
            /// callback shape.
            /// </summary>
            public override IEnumerable<Container> Invoke(Vallavan.Semantics.NodePath ctx, Vallavan.Syntax.Property node, Vallavan.Syntax.Identifier s, Vallavan.Folder.Folded<FSharpList<Vallavan.Syntax.Condition>, IEnumerable<Container>> leacc, ImmutableArray<Vallavan.Syntax.Position> p) =>
                leacc.Result;

            internal static readonly ConditionListResultSelector Instance = new ConditionListResultSelector();
        }

        /// <summary>
        /// Selector that makes a node's output equal to its calc formula child's folded Result.
        /// </summary>
        internal sealed class CalcFormulaResultSelector : OptimizedClosures.FSharpFunc<Vallavan.Semantics.NodePath, Vallavan.Syntax.Property, Vallavan.Syntax.Identifier, Vallavan.Folder.Folded<Vallavan.Syntax.CalcFormula, IEnumerable<Container>>, ImmutableArray<Vallavan.Syntax.Position>, IEnumerable<Container>>
        {
            internal CalcFormulaResultSelector()
            {
            }

            /// <summary>
            /// Returns cfacc.Result with nothing added around it.
            /// </summary>
            public override IEnumerable<Container> Invoke(Vallavan.Semantics.NodePath ctx, Vallavan.Syntax.Property node, Vallavan.Syntax.Identifier k, Vallavan.Folder.Folded<Vallavan.Syntax.CalcFormula, IEnumerable<Container>> cfacc, ImmutableArray<Vallavan.Syntax.Position> p) =>
                cfacc.Result;

            internal static readonly CalcFormulaResultSelector Instance = new CalcFormulaResultSelector();
        }

        /// <summary>
        /// Selector that makes a node's output equal to the folded Result of its list of field
        /// identifiers.
        /// </summary>
        internal sealed class FieldListResultSelector : OptimizedClosures.FSharpFunc<Vallavan.Semantics.NodePath, Vallavan.Syntax.Property, Vallavan.Syntax.Identifier, Vallavan.Folder.Folded<FSharpList<Vallavan.Syntax.Identifier>, IEnumerable<Container>>, ImmutableArray<Vallavan.Syntax.Position>, IEnumerable<Container>>
        {
            internal FieldListResultSelector()
            {
            }

            /// <summary>
            /// Returns fieldsacc.Result; an empty field list contributes whatever that Result holds
            /// and nothing more.
            /// </summary>
            public override IEnumerable<Container> Invoke(Vallavan.Semantics.NodePath ctx, Vallavan.Syntax.Property node, Vallavan.Syntax.Identifier s, Vallavan.Folder.Folded<FSharpList<Vallavan.Syntax.Identifier>, IEnumerable<Container>> fieldsacc, ImmutableArray<Vallavan.Syntax.Position> p) =>
                fieldsacc.Result;

            internal static readonly FieldListResultSelector Instance = new FieldListResultSelector();
        }

        /// <summary>
        /// Selector that makes a node's output equal to its single identifier child's folded
        /// Result.
        /// </summary>
        internal sealed class IdentifierResultSelector : OptimizedClosures.FSharpFunc<Vallavan.Semantics.NodePath, Vallavan.Syntax.Property, Vallavan.Syntax.Identifier, Vallavan.Folder.Folded<Vallavan.Syntax.Identifier, IEnumerable<Container>>, ImmutableArray<Vallavan.Syntax.Position>, IEnumerable<Container>>
        {
            internal IdentifierResultSelector()
            {
            }

            /// <summary>
            /// Returns idacc.Result; the separate Identifier s argument is not used for the output.
            /// </summary>
            public override IEnumerable<Container> Invoke(Vallavan.Semantics.NodePath ctx, Vallavan.Syntax.Property node, Vallavan.Syntax.Identifier s, Vallavan.Folder.Folded<Vallavan.Syntax.Identifier, IEnumerable<Container>> idacc, ImmutableArray<Vallavan.Syntax.Position> p) =>
                idacc.Result;

            internal static readonly IdentifierResultSelector Instance = new IdentifierResultSelector();
        }

        /// <summary>
        /// Two-stage binder for a property that carries annotations, a name, a parameter
        /// declaration, an optional return type and a body tuple. The first five arguments produce
        /// a FunctionBodyCombiner, which takes the remaining three.
        /// </summary>
        internal sealed class ReturnTypeBinder : OptimizedClosures.FSharpFunc<Vallavan.Semantics.NodePath, Vallavan.Syntax.Property, Vallavan.Folder.Folded<FSharpList<Vallavan.Syntax.Annotation>, IEnumerable<Container>>, Vallavan.Syntax.Identifier, Vallavan.Folder.Folded<Vallavan.Syntax.ParameterDeclaration, IEnumerable<Container>>, FSharpFunc<Vallavan.Folder.Folded<FSharpOption<Vallavan.Syntax.ReturnType>, IEnumerable<Container>>, FSharpFunc<Vallavan.Folder.Folded<Tuple<FSharpOption<Vallavan.Syntax.VariableDeclarations>, Vallavan.Syntax.Statement, ImmutableArray<Vallavan.Syntax.Position>>, IEnumerable<Container>>, FSharpFunc<ImmutableArray<Vallavan.Syntax.Position>, IEnumerable<Container>>>>>
        {
            internal ReturnTypeBinder()
            {
            }

            /// <summary>
            /// FunctionBodyCombiner derives from the three-argument OptimizedClosures base, which
            /// is the curried type this method must return. The result can therefore be applied one
            /// argument at a time or with all three at once.
            /// </summary>
            public override FSharpFunc<Vallavan.Folder.Folded<FSharpOption<Vallavan.Syntax.ReturnType>, IEnumerable<Container>>, FSharpFunc<Vallavan.Folder.Folded<Tuple<FSharpOption<Vallavan.Syntax.VariableDeclarations>, Vallavan.Syntax.Statement, ImmutableArray<Vallavan.Syntax.Position>>, IEnumerable<Container>>, FSharpFunc<ImmutableArray<Vallavan.Syntax.Position>, IEnumerable<Container>>>> Invoke(Vallavan.Semantics.NodePath ctx, Vallavan.Syntax.Property node, Vallavan.Folder.Folded<FSharpList<Vallavan.Syntax.Annotation>, IEnumerable<Container>> annosacc, Vallavan.Syntax.Identifier n, Vallavan.Folder.Folded<Vallavan.Syntax.ParameterDeclaration, IEnumerable<Container>> paramacc) =>
                new FunctionBodyCombiner(this, ctx, node, annosacc, n, paramacc);

            /// <summary>
            /// Shared instance; each call creates a new FunctionBodyCombiner, so no state is
            /// carried from one node to the next.
            /// </summary>
            internal static readonly ReturnTypeBinder Instance = new ReturnTypeBinder();
        }

        /// <summary>
        /// Finishes the call begun by ReturnTypeBinder; its captured annotation and parameter
        /// results become the first two parts of the output.
        /// </summary>
        internal sealed class FunctionBodyCombiner : OptimizedClosures.FSharpFunc<Vallavan.Folder.Folded<FSharpOption<Vallavan.Syntax.ReturnType>, IEnumerable<Container>>, Vallavan.Folder.Folded<Tuple<FSharpOption<Vallavan.Syntax.VariableDeclarations>, Vallavan.Syntax.Statement, ImmutableArray<Vallavan.Syntax.Position>>, IEnumerable<Container>>, ImmutableArray<Vallavan.Syntax.Position>, IEnumerable<Container>>
        {
            public ReturnTypeBinder Factory;
            public Vallavan.Semantics.NodePath ctx;
            public Vallavan.Syntax.Property node;
            /// <summary>
            /// Folded annotations, whose Result is emitted first.
            /// </summary>
            public Vallavan.Folder.Folded<FSharpList<Vallavan.Syntax.Annotation>, IEnumerable<Container>> annosacc;
            public Vallavan.Syntax.Identifier n;
            /// <summary>
            /// Folded parameter declaration, whose Result is emitted second, right after the
            /// annotations.
            /// </summary>
            public Vallavan.Folder.Folded<Vallavan.Syntax.ParameterDeclaration, IEnumerable<Container>> paramacc;

            /// <summary>
            /// Called from ReturnTypeBinder.Invoke, which forwards its five arguments unchanged.
            /// </summary>
            internal FunctionBodyCombiner(ReturnTypeBinder factory, Vallavan.Semantics.NodePath ctx, Vallavan.Syntax.Property node, Vallavan.Folder.Folded<FSharpList<Vallavan.Syntax.Annotation>, IEnumerable<Container>> annosacc, Vallavan.Syntax.Identifier n, Vallavan.Folder.Folded<Vallavan.Syntax.ParameterDeclaration, IEnumerable<Container>> paramacc)
            {
                Factory = factory;
                this.ctx = ctx;
                this.node = node;
                this.annosacc = annosacc;
                this.n = n;
                this.paramacc = paramacc;
            }

            /// <summary>
            /// Joins four children in fixed order: annotations, then parameters, then the return
            /// type in retOpt, then the body tuple's result. Each append is lazy, so a child's
            /// containers are enumerated only when the caller walks this result, and again on
            /// every walk.
            /// </summary>
            public override IEnumerable<Container> Invoke(Vallavan.Folder.Folded<FSharpOption<Vallavan.Syntax.ReturnType>, IEnumerable<Container>> retOpt, Vallavan.Folder.Folded<Tuple<FSharpOption<Vallavan.Syntax.VariableDeclarations>, Vallavan.Syntax.Statement, ImmutableArray<Vallavan.Syntax.Position>>, IEnumerable<Container>> pbacc, ImmutableArray<Vallavan.Syntax.Position> p) =>
                SeqModule.Append(SeqModule.Append(SeqModule.Append(annosacc.Result, paramacc.Result), retOpt.Result), pbacc.Result);
        }

        /// <summary>
        /// Three-argument selector that makes the output equal to the folded property child's
        /// Result.
        /// </summary>
        internal sealed class PropertyResultSelector : OptimizedClosures.FSharpFunc<Vallavan.Semantics.NodePath, Vallavan.Folder.Folded<Vallavan.Syntax.Property, IEnumerable<Container>>, ImmutableArray<Vallavan.Syntax.Position>, IEnumerable<Container>>
        {
            internal PropertyResultSelector()
            {
            }

            /// <summary>
            /// Returns pacc.Result; ctx and p do not affect it.
            /// </summary>
            public override IEnumerable<Container> Invoke(Vallavan.Semantics.NodePath ctx, Vallavan.Folder.Folded<Vallavan.Syntax.Property, IEnumerable<Container>> pacc, ImmutableArray<Vallavan.Syntax.Position> p) =>
                pacc.Result;

            /// <summary>
            /// Shared instance; the selector has no state.
            /// </summary>
            internal static readonly PropertyResultSelector Instance = new PropertyResultSelector();
        }

        /// <summary>
        /// Joins one table relation's result with a list's result, putting the single relation
        /// first.
        /// </summary>
        internal sealed class TableRelationsAppender : OptimizedClosures.FSharpFunc<Vallavan.Semantics.NodePath, Vallavan.Folder.Folded<Vallavan.Syntax.TableRelation, IEnumerable<Container>>, Vallavan.Folder.Folded<FSharpList<Vallavan.Syntax.TableRelation>, IEnumerable<Container>>, IEnumerable<Container>>
        {
            internal TableRelationsAppender()
            {
            }

            /// <summary>
            /// If tracc.Result yields A, B and trsacc.Result yields C, the output is A, B, C.
            /// Append is lazy, so neither input is enumerated here, and both are enumerated again
            /// on every walk of the output.
            /// </summary>
            public override IEnumerable<Container> Invoke(Vallavan.Semantics.NodePath ctx, Vallavan.Folder.Folded<Vallavan.Syntax.TableRelation, IEnumerable<Container>> tracc, Vallavan.Folder.Folded<FSharpList<Vallavan.Syntax.TableRelation>, IEnumerable<Container>> trsacc) =>
                SeqModule.Append(tracc.Result, trsacc.Result);

            /// <summary>
            /// Shared instance of a field-less appender.
            /// </summary>
            internal static readonly TableRelationsAppender Instance = new TableRelationsAppender();
        }

        /// <summary>
        /// Joins three children in the order condition list, qualified table field, then the second
        /// condition list.
        /// </summary>
        internal sealed class ConditionTableFieldAppender : OptimizedClosures.FSharpFunc<Vallavan.Semantics.NodePath, Vallavan.Folder.Folded<FSharpList<Vallavan.Syntax.Condition>, IEnumerable<Container>>, Vallavan.Folder.Folded<Vallavan.Syntax.QualifiedName, IEnumerable<Container>>, Vallavan.Folder.Folded<FSharpList<Vallavan.Syntax.Condition>, IEnumerable<Container>>, IEnumerable<Container>>
        {
            internal ConditionTableFieldAppender()
            {
            }

            /// <summary>
            /// For example, if cacc gives X, tablefieldacc gives Y and facc gives Z1, Z2, the
            /// output is X, Y, Z1, Z2. Swapping the Append arguments would change that order in the
            /// formatted output.
            /// </summary>
            public override IEnumerable<Container> Invoke(Vallavan.Semantics.NodePath ctx, Vallavan.Folder.Folded<FSharpList<Vallavan.Syntax.Condition>, IEnumerable<Container>> cacc, Vallavan.Folder.Folded<Vallavan.Syntax.QualifiedName, IEnumerable<Container>> tablefieldacc, Vallavan.Folder.Folded<FSharpList<Vallavan.Syntax.Condition>, IEnumerable<Container>> facc) =>
                SeqModule.Append(SeqModule.Append(cacc.Result, tablefieldacc.Result), facc.Result);

            /// <summary>
            /// Shared instance; the appender has no state.
            /// </summary>
            internal static readonly ConditionTableFieldAppender Instance = new ConditionTableFieldAppender();
        }

        /// <summary>
        /// Joins one condition's result with a condition list's result, putting the single
        /// condition first.
        /// </summary>
        internal sealed class ConditionListAppender : OptimizedClosures.FSharpFunc<Vallavan.Semantics.NodePath, Vallavan.Folder.Folded<Vallavan.Syntax.Condition, IEnumerable<Container>>, Vallavan.Folder.Folded<FSharpList<Vallavan.Syntax.Condition>, IEnumerable<Container>>, IEnumerable<Container>>
        {
            internal ConditionListAppender()
            {
            }

            /// <summary>
            /// The output is cacc.Result followed by csacc.Result. An empty csacc.Result leaves
            /// only the single condition's containers.
            /// </summary>
            public override IEnumerable<Container> Invoke(Vallavan.Semantics.NodePath ctx, Vallavan.Folder.Folded<Vallavan.Syntax.Condition, IEnumerable<Container>> cacc, Vallavan.Folder.Folded<FSharpList<Vallavan.Syntax.Condition>, IEnumerable<Container>> csacc) =>
                SeqModule.Append(cacc.Result, csacc.Result);

            /// <summary>
            /// Shared instance of a field-less appender.
            /// </summary>
            internal static readonly ConditionListAppender Instance = new ConditionListAppender();
        }

        /// <summary>
        /// Joins a field identifier's result with its condition expression's result, putting the
        /// identifier first.
        /// </summary>
        internal sealed class IdentifierConditionAppender : OptimizedClosures.FSharpFunc<Vallavan.Semantics.NodePath, Vallavan.Folder.Folded<Vallavan.Syntax.Identifier, IEnumerable<Container>>, Vallavan.Folder.Folded<Vallavan.Syntax.ConditionExpression, IEnumerable<Container>>, IEnumerable<Container>>
        {
            internal IdentifierConditionAppender()
            {
            }

            /// <summary>
            /// The output is facc.Result then vacc.Result, lazily appended; ctx is ignored.
            /// </summary>
            public override IEnumerable<Container> Invoke(Vallavan.Semantics.NodePath ctx, Vallavan.Folder.Folded<Vallavan.Syntax.Identifier, IEnumerable<Container>> facc, Vallavan.Folder.Folded<Vallavan.Syntax.ConditionExpression, IEnumerable<Container>> vacc) =>
                SeqModule.Append(facc.Result, vacc.Result);

            /// <summary>
            /// Shared instance; the appender has no state.
            /// </summary>
            internal static readonly IdentifierConditionAppender Instance = new IdentifierConditionAppender();
        }

        /// <summary>
        /// Two-argument selector that makes the output equal to the expression child's folded
        /// Result.
        /// </summary>
        internal sealed class ExpressionResultSelector4 : OptimizedClosures.FSharpFunc<Vallavan.Semantics.NodePath, Vallavan.Folder.Folded<Vallavan.Syntax.Expression, IEnumerable<Container>>, IEnumerable<Container>>
        {
            internal ExpressionResultSelector4()
            {
            }

            /// <summary>
            /// Returns eacc.Result; the NodePath argument has no effect.
            /// </summary>
            public override IEnumerable<Container> Invoke(Vallavan.Semantics.NodePath ctx, Vallavan.Folder.Folded<Vallavan.Syntax.Expression, IEnumerable<Container>> eacc) =>
                eacc.Result;

            /// <summary>
            /// Shared instance; the selector has no state.
            /// </summary>
            internal static readonly ExpressionResultSelector4 Instance = new ExpressionResultSelector4();
        }
    }
}
