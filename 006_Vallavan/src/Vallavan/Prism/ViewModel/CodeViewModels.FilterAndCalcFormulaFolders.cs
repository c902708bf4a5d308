/*
 * Builds the node handlers for a fold over filter, order-by, table-relation, calc-method,
 * calc-formula and method-declaration syntax. Each handler is a curried F# function that takes a
 * NodePath, then the node's parts, some of which are Folded values whose Result is already an
 * IEnumerable<Container>. Every handler ignores the path and returns Container sequences: most
 * concatenate the Folded results in argument order, several pass one result through unchanged, and
 * prepend, prependString and CalcMethodExists add a caller-supplied initial sequence.
 * Enumerable.Concat is deferred, so no child sequence is enumerated until the combined result is,
 * and the handlers keep no state beyond the captured initial.
 */
using Microsoft.FSharp.Core;
using Microsoft.FSharp.Collections;
using Vallavan.Folder;
using Vallavan.Syntax;
using System;
using System.Linq;
using System.Collections.Generic;
using System.Collections.Immutable;
using NodePath = Vallavan.Semantics.NodePath;

namespace Vallavan.Prism.ViewModel
{
    public static partial class CodeViewModels
    {
        /// <summary>
        /// Returns a function that ignores the path and hands back the same initial reference on
        /// every call; the lambda returns that reference directly and does not copy or enumerate
        /// it.
        /// </summary>
        static FSharpFunc<NodePath, IEnumerable<Container>> prepend(IEnumerable<Container> initial)
        {
            return FuncConvert.FromFunc<NodePath, IEnumerable<Container>>((NodePath ctx) => initial);
        }

        /// <summary>
        /// Two-parameter form of prepend: FromFunc over a two-argument delegate builds the curried
        /// path-then-string function, and both the path and the string are discarded.
        /// </summary>
        static FSharpFunc<NodePath, FSharpFunc<string, IEnumerable<Container>>> prependString(IEnumerable<Container> initial)
        {
            return FuncConvert.FromFunc<NodePath, string, IEnumerable<Container>>((NodePath ctx, string str) => initial);
        }

        /// <summary>
        /// The identifier's containers come before the condition expression's; identifier [A] and
        /// condition [B, C] give [A, B, C].
        /// </summary>
        static FSharpFunc<NodePath, FSharpFunc<Folded<Vallavan.Syntax.Identifier, IEnumerable<Container>>, FSharpFunc<Folded<Vallavan.Syntax.ConditionExpression, IEnumerable<Container>>, IEnumerable<Container>>>> FieldConditionExpression()
        {
            return FuncConvert.FromFunc<NodePath, Folded<Vallavan.Syntax.Identifier, IEnumerable<Container>>, Folded<Vallavan.Syntax.ConditionExpression, IEnumerable<Container>>, IEnumerable<Container>>((NodePath ctx, Folded<Vallavan.Syntax.Identifier, IEnumerable<Container>> facc, Folded<Vallavan.Syntax.ConditionExpression, IEnumerable<Container>> vacc) => Enumerable.Concat(facc.Result, vacc.Result));
        }

        /// <summary>
        /// Only the field's containers are returned; the optional extra part is not a Folded value
        /// here, so nothing inside it is collected even when it is Some.
        /// </summary>
        static FSharpFunc<NodePath, FSharpFunc<Folded<Vallavan.Syntax.Identifier, IEnumerable<Container>>, FSharpFunc<FSharpOption<Vallavan.Syntax.FieldFilterExpressionExtra>, IEnumerable<Container>>>> FieldFilterExpression()
        {
            return FuncConvert.FromFunc<NodePath, Folded<Vallavan.Syntax.Identifier, IEnumerable<Container>>, FSharpOption<Vallavan.Syntax.FieldFilterExpressionExtra>, IEnumerable<Container>>((NodePath ctx, Folded<Vallavan.Syntax.Identifier, IEnumerable<Container>> fieldacc, FSharpOption<Vallavan.Syntax.FieldFilterExpressionExtra> extraOpt) => fieldacc.Result);
        }

        /// <summary>
        /// The operator string sits between the two operands in the curried order but is ignored,
        /// so every operator yields the same left-then-right concatenation; left [A] and right [B,
        /// C] give [A, B, C].
        /// </summary>
        static FSharpFunc<NodePath, FSharpFunc<Folded<Vallavan.Syntax.FilterExpression, IEnumerable<Container>>, FSharpFunc<string, FSharpFunc<Folded<Vallavan.Syntax.FilterExpression, IEnumerable<Container>>, IEnumerable<Container>>>>> FilterExpressionBool()
        {
            return FuncConvert.FromFunc<NodePath, Folded<Vallavan.Syntax.FilterExpression, IEnumerable<Container>>, string, Folded<Vallavan.Syntax.FilterExpression, IEnumerable<Container>>, IEnumerable<Container>>((NodePath _ctx, Folded<Vallavan.Syntax.FilterExpression, IEnumerable<Container>> fe1acc, string _op, Folded<Vallavan.Syntax.FilterExpression, IEnumerable<Container>> fe2acc) => Enumerable.Concat(fe1acc.Result, fe2acc.Result));
        }

        /// <summary>
        /// Two nested Concat calls keep argument order: first condition list, then the qualified
        /// name, then the second condition list. With [A], [B] and an empty list the result is [A,
        /// B], because an empty sequence adds nothing.
        /// </summary>
        static FSharpFunc<NodePath, FSharpFunc<Folded<FSharpList<Vallavan.Syntax.Condition>, IEnumerable<Container>>, FSharpFunc<Folded<Vallavan.Syntax.QualifiedName, IEnumerable<Container>>, FSharpFunc<Folded<FSharpList<Vallavan.Syntax.Condition>, IEnumerable<Container>>, IEnumerable<Container>>>>> CalcMethodDestinationAndConditions()
        {
            return FuncConvert.FromFunc<NodePath, Folded<FSharpList<Vallavan.Syntax.Condition>, IEnumerable<Container>>, Folded<Vallavan.Syntax.QualifiedName, IEnumerable<Container>>, Folded<FSharpList<Vallavan.Syntax.Condition>, IEnumerable<Container>>, IEnumerable<Container>>((NodePath ctx, Folded<FSharpList<Vallavan.Syntax.Condition>, IEnumerable<Container>> cacc, Folded<Vallavan.Syntax.QualifiedName, IEnumerable<Container>> tablefieldacc, Folded<FSharpList<Vallavan.Syntax.Condition>, IEnumerable<Container>> facc) => Enumerable.Concat(Enumerable.Concat(cacc.Result, tablefieldacc.Result), facc.Result));
        }

        /// <summary>
        /// Puts initial first, then the destination, then the conditions; the CalcMethod value and
        /// the bool flag are never read, so either flag value collects the same containers. With
        /// initial [X], destination [A] and conditions [B, C] the result is [X, A, B, C].
        /// </summary>
        static FSharpFunc<NodePath, FSharpFunc<Vallavan.Syntax.CalcMethod, FSharpFunc<bool, FSharpFunc<Folded<Vallavan.Syntax.QualifiedName, IEnumerable<Container>>, FSharpFunc<Folded<FSharpList<Vallavan.Syntax.Condition>, IEnumerable<Container>>, IEnumerable<Container>>>>>> CalcMethodExists(IEnumerable<Container> initial)
        {
            return FuncConvert.FromFunc<NodePath, Vallavan.Syntax.CalcMethod, bool, Folded<Vallavan.Syntax.QualifiedName, IEnumerable<Container>>, Folded<FSharpList<Vallavan.Syntax.Condition>, IEnumerable<Container>>, IEnumerable<Container>>((NodePath ctx, Vallavan.Syntax.CalcMethod cm, bool neg, Folded<Vallavan.Syntax.QualifiedName, IEnumerable<Container>> destinationacc, Folded<FSharpList<Vallavan.Syntax.Condition>, IEnumerable<Container>> conditionsacc) => Enumerable.Concat(Enumerable.Concat(initial, destinationacc.Result), conditionsacc.Result));
        }

        /// <summary>
        /// Passes the inner expression's result through unchanged, so the wrapping adds no
        /// containers of its own.
        /// </summary>
        static FSharpFunc<NodePath, FSharpFunc<Folded<Vallavan.Syntax.FilterExpression, IEnumerable<Container>>, IEnumerable<Container>>> WrappedFilterExpression()
        {
            return FuncConvert.FromFunc<NodePath, Folded<Vallavan.Syntax.FilterExpression, IEnumerable<Container>>, IEnumerable<Container>>((NodePath ctx, Folded<Vallavan.Syntax.FilterExpression, IEnumerable<Container>> feacc) => feacc.Result);
        }

        /// <summary>
        /// The left-hand identifier's containers come before the field identifier's, matching their
        /// order in the dotted form.
        /// </summary>
        static FSharpFunc<NodePath, FSharpFunc<Folded<Vallavan.Syntax.Identifier, IEnumerable<Container>>, FSharpFunc<Folded<Vallavan.Syntax.Identifier, IEnumerable<Container>>, IEnumerable<Container>>>> DottedIdentifier()
        {
            return FuncConvert.FromFunc<NodePath, Folded<Vallavan.Syntax.Identifier, IEnumerable<Container>>, Folded<Vallavan.Syntax.Identifier, IEnumerable<Container>>, IEnumerable<Container>>((NodePath ctx, Folded<Vallavan.Syntax.Identifier, IEnumerable<Container>> diacc, Folded<Vallavan.Syntax.Identifier, IEnumerable<Container>> fieldacc) => Enumerable.Concat(diacc.Result, fieldacc.Result));
        }

        /// <summary>
        /// Head-then-tail list step: the first expression's containers are followed by everything
        /// from the folded rest of the list, so the head always precedes its tail. Head [A] with
        /// tail [B, C] gives [A, B, C].
        /// </summary>
        static FSharpFunc<NodePath, FSharpFunc<Folded<Vallavan.Syntax.OrderByExpression, IEnumerable<Container>>, FSharpFunc<Folded<FSharpList<Vallavan.Syntax.OrderByExpression>, IEnumerable<Container>>, IEnumerable<Container>>>> OrderByExpressionList()
        {
            return FuncConvert.FromFunc<NodePath, Folded<Vallavan.Syntax.OrderByExpression, IEnumerable<Container>>, Folded<FSharpList<Vallavan.Syntax.OrderByExpression>, IEnumerable<Container>>, IEnumerable<Container>>((NodePath ctx, Folded<Vallavan.Syntax.OrderByExpression, IEnumerable<Container>> cacc, Folded<FSharpList<Vallavan.Syntax.OrderByExpression>, IEnumerable<Container>> csacc) => Enumerable.Concat(cacc.Result, csacc.Result));
        }

        /// <summary>
        /// The sort direction is not used; only the field list's containers are returned.
        /// </summary>
        static FSharpFunc<NodePath, FSharpFunc<Vallavan.Syntax.SortDirection, FSharpFunc<Folded<FSharpList<Vallavan.Syntax.Identifier>, IEnumerable<Container>>, IEnumerable<Container>>>> OrderByField()
        {
            return FuncConvert.FromFunc<NodePath, Vallavan.Syntax.SortDirection, Folded<FSharpList<Vallavan.Syntax.Identifier>, IEnumerable<Container>>, IEnumerable<Container>>((NodePath ctx, Vallavan.Syntax.SortDirection sd, Folded<FSharpList<Vallavan.Syntax.Identifier>, IEnumerable<Container>> fieldsacc) => fieldsacc.Result);
        }

        /// <summary>
        /// Field containers come first, then condition containers; the optional sort direction
        /// plays no part in the result.
        /// </summary>
        static FSharpFunc<NodePath, FSharpFunc<Folded<FSharpList<Vallavan.Syntax.Identifier>, IEnumerable<Container>>, FSharpFunc<FSharpOption<Vallavan.Syntax.SortDirection>, FSharpFunc<Folded<FSharpList<Vallavan.Syntax.Condition>, IEnumerable<Container>>, IEnumerable<Container>>>>> OrderByExpression()
        {
            return FuncConvert.FromFunc<NodePath, Folded<FSharpList<Vallavan.Syntax.Identifier>, IEnumerable<Container>>, FSharpOption<Vallavan.Syntax.SortDirection>, Folded<FSharpList<Vallavan.Syntax.Condition>, IEnumerable<Container>>, IEnumerable<Container>>((NodePath ctx, Folded<FSharpList<Vallavan.Syntax.Identifier>, IEnumerable<Container>> fieldsacc, FSharpOption<Vallavan.Syntax.SortDirection> sd, Folded<FSharpList<Vallavan.Syntax.Condition>, IEnumerable<Container>> conditionsacc) => Enumerable.Concat(fieldsacc.Result, conditionsacc.Result));
        }

        /// <summary>
        /// Same head-then-tail concatenation as the order-by list, applied to table relations.
        /// </summary>
        static FSharpFunc<NodePath, FSharpFunc<Folded<Vallavan.Syntax.TableRelation, IEnumerable<Container>>, FSharpFunc<Folded<FSharpList<Vallavan.Syntax.TableRelation>, IEnumerable<Container>>, IEnumerable<Container>>>> TableRelationList()
        {
            return FuncConvert.FromFunc<NodePath, Folded<Vallavan.Syntax.TableRelation, IEnumerable<Container>>, Folded<FSharpList<Vallavan.Syntax.TableRelation>, IEnumerable<Container>>, IEnumerable<Container>>((NodePath ctx, Folded<Vallavan.Syntax.TableRelation, IEnumerable<Container>> tracc, Folded<FSharpList<Vallavan.Syntax.TableRelation>, IEnumerable<Container>> trsacc) => Enumerable.Concat(tracc.Result, trsacc.Result));
        }

        /// <summary>
        /// Head condition's containers, then those of the folded remaining list.
        /// </summary>
        static FSharpFunc<NodePath, FSharpFunc<Folded<Vallavan.Syntax.Condition, IEnumerable<Container>>, FSharpFunc<Folded<FSharpList<Vallavan.Syntax.Condition>, IEnumerable<Container>>, IEnumerable<Container>>>> ConditionRelationNonEmpty()
        {
            return FuncConvert.FromFunc<NodePath, Folded<Vallavan.Syntax.Condition, IEnumerable<Container>>, Folded<FSharpList<Vallavan.Syntax.Condition>, IEnumerable<Container>>, IEnumerable<Container>>((NodePath ctx, Folded<Vallavan.Syntax.Condition, IEnumerable<Container>> cacc, Folded<FSharpList<Vallavan.Syntax.Condition>, IEnumerable<Container>> csacc) => Enumerable.Concat(cacc.Result, csacc.Result));
        }

        /// <summary>
        /// Only the property's result is kept; the position array is dropped.
        /// </summary>
        static FSharpFunc<NodePath, FSharpFunc<Folded<Vallavan.Syntax.Property, IEnumerable<Container>>, FSharpFunc<ImmutableArray<Position>, IEnumerable<Container>>>> RuleOrProperty()
        {
            return FuncConvert.FromFunc<NodePath, Folded<Vallavan.Syntax.Property, IEnumerable<Container>>, ImmutableArray<Position>, IEnumerable<Container>>((NodePath ctx, Folded<Vallavan.Syntax.Property, IEnumerable<Container>> pacc, ImmutableArray<Position> p) => pacc.Result);
        }

        /// <summary>
        /// The handler has eight curried parameters, but the widest FuncConvert.FromFunc overload
        /// takes five. The outer delegate therefore takes the first five and returns a second
        /// FromFunc-built function for the last three. The raw Property node and the name
        /// Identifier are never read.
        /// </summary>
        static FSharpFunc<NodePath, FSharpFunc<Vallavan.Syntax.Property, FSharpFunc<Folded<FSharpList<Vallavan.Syntax.Annotation>, IEnumerable<Container>>, FSharpFunc<Vallavan.Syntax.Identifier, FSharpFunc<Folded<ParameterDeclaration, IEnumerable<Container>>, FSharpFunc<Folded<FSharpOption<ReturnType>, IEnumerable<Container>>, FSharpFunc<Folded<Tuple<FSharpOption<VariableDeclarations>, Vallavan.Syntax.Statement, ImmutableArray<Position>>, IEnumerable<Container>>, FSharpFunc<ImmutableArray<Position>, IEnumerable<Container>>>>>>>>> MethodDeclaration()
        {
            // annosacc and paramacc are captured by the inner lambda and combined only once all
            // three inner arguments arrive. The result order is annotations, then parameters, then
            // return type, then body, with the trailing positions ignored. Annotations [A],
            // parameters [], return [R] and body [B1, B2] give [A, R, B1, B2].
            return FuncConvert.FromFunc<NodePath, Vallavan.Syntax.Property, Folded<FSharpList<Vallavan.Syntax.Annotation>, IEnumerable<Container>>, Vallavan.Syntax.Identifier, Folded<ParameterDeclaration, IEnumerable<Container>>, FSharpFunc<Folded<FSharpOption<ReturnType>, IEnumerable<Container>>, FSharpFunc<Folded<Tuple<FSharpOption<VariableDeclarations>, Vallavan.Syntax.Statement, ImmutableArray<Position>>, IEnumerable<Container>>, FSharpFunc<ImmutableArray<Position>, IEnumerable<Container>>>>>(
                (NodePath ctx, Vallavan.Syntax.Property node, Folded<FSharpList<Vallavan.Syntax.Annotation>, IEnumerable<Container>> annosacc, Vallavan.Syntax.Identifier n, Folded<ParameterDeclaration, IEnumerable<Container>> paramacc) =>
                    FuncConvert.FromFunc<Folded<FSharpOption<ReturnType>, IEnumerable<Container>>, Folded<Tuple<FSharpOption<VariableDeclarations>, Vallavan.Syntax.Statement, ImmutableArray<Position>>, IEnumerable<Container>>, ImmutableArray<Position>, IEnumerable<Container>>(
                        (Folded<FSharpOption<ReturnType>, IEnumerable<Container>> retOpt, Folded<Tuple<FSharpOption<VariableDeclarations>, Vallavan.Syntax.Statement, ImmutableArray<Position>>, IEnumerable<Container>> pbacc, ImmutableArray<Position> p) => Enumerable.Concat(Enumerable.Concat(Enumerable.Concat(annosacc.Result, paramacc.Result), retOpt.Result), pbacc.Result)));
        }

        /// <summary>
        /// Returns only the folded identifier's result; the unfolded Property, the unfolded
        /// Identifier and the positions are ignored.
        /// </summary>
        static FSharpFunc<NodePath, FSharpFunc<Vallavan.Syntax.Property, FSharpFunc<Vallavan.Syntax.Identifier, FSharpFunc<Folded<Vallavan.Syntax.Identifier, IEnumerable<Container>>, FSharpFunc<ImmutableArray<Position>, IEnumerable<Container>>>>>> CalcFormula()
        {
            return FuncConvert.FromFunc<NodePath, Vallavan.Syntax.Property, Vallavan.Syntax.Identifier, Folded<Vallavan.Syntax.Identifier, IEnumerable<Container>>, ImmutableArray<Position>, IEnumerable<Container>>((NodePath ctx, Vallavan.Syntax.Property node, Vallavan.Syntax.Identifier s, Folded<Vallavan.Syntax.Identifier, IEnumerable<Container>> idacc, ImmutableArray<Position> p) => idacc.Result);
        }

        /// <summary>
        /// Same shape as CalcFormula, but the folded part is an identifier list, and its result is
        /// returned as is.
        /// </summary>
        static FSharpFunc<NodePath, FSharpFunc<Vallavan.Syntax.Property, FSharpFunc<Vallavan.Syntax.Identifier, FSharpFunc<Folded<FSharpList<Vallavan.Syntax.Identifier>, IEnumerable<Container>>, FSharpFunc<ImmutableArray<Position>, IEnumerable<Container>>>>>> CalcFormulaName()
        {
            return FuncConvert.FromFunc<NodePath, Vallavan.Syntax.Property, Vallavan.Syntax.Identifier, Folded<FSharpList<Vallavan.Syntax.Identifier>, IEnumerable<Container>>, ImmutableArray<Position>, IEnumerable<Container>>((NodePath ctx, Vallavan.Syntax.Property node, Vallavan.Syntax.Identifier s, Folded<FSharpList<Vallavan.Syntax.Identifier>, IEnumerable<Container>> fieldsacc, ImmutableArray<Position> p) => fieldsacc.Result);
        }

        /// <summary>
        /// Same shape again; the folded CalcFormula's result is returned unchanged and the
        /// Identifier k is not used.
        /// </summary>
        static FSharpFunc<NodePath, FSharpFunc<Vallavan.Syntax.Property, FSharpFunc<Vallavan.Syntax.Identifier, FSharpFunc<Folded<Vallavan.Syntax.CalcFormula, IEnumerable<Container>>, FSharpFunc<ImmutableArray<Position>, IEnumerable<Container>>>>>> CalcFormulaBlah()
        {
            return FuncConvert.FromFunc<NodePath, Vallavan.Syntax.Property, Vallavan.Syntax.Identifier, Folded<Vallavan.Syntax.CalcFormula, IEnumerable<Container>>, ImmutableArray<Position>, IEnumerable<Container>>((NodePath ctx, Vallavan.Syntax.Property node, Vallavan.Syntax.Identifier k, Folded<Vallavan.Syntax.CalcFormula, IEnumerable<Container>> cfacc, ImmutableArray<Position> p) => cfacc.Result);
        }
    }
}
