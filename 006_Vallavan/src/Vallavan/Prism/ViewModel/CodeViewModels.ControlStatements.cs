/*
 * Turns folded control statements into flat, ordered sequences of Container for display, placing
 * keyword or colon containers at recorded source positions between the containers already produced
 * for child expressions, statements and cases. Each method has an overload that takes an array of
 * positions, reads them by index and passes them to the named-parameter form, which is a lazy
 * iterator. Children's Result sequences are read only when the output is enumerated, so the order
 * of yields is the order of the text.
 */
using System.Collections.Generic;
using System.Collections.Immutable;
using Vallavan.Folder;
using Vallavan.Semantics;
using Vallavan.Syntax;

namespace Vallavan.Prism.ViewModel
{
    public static partial class CodeViewModels
    {
        /// <summary>
        /// Needs at least two positions, with p[0] the IF token and p[1] the THEN token; a shorter
        /// array throws when this is called, before anything is enumerated.
        /// </summary>
        internal static IEnumerable<Container> ifthen(Vallavan.Semantics.NodePath _ctx, Folded<Expression, IEnumerable<Container>> eacc, Folded<Statement, IEnumerable<Container>> sacc, ImmutableArray<Position> p) => ifthen(_ctx, eacc, sacc, p[0], p[1]);
        internal static IEnumerable<Container> ifthen(Vallavan.Semantics.NodePath _ctx, Folded<Expression, IEnumerable<Container>> eacc, Folded<Statement, IEnumerable<Container>> sacc, Position p_T_IF, Position p_T_THEN)
        {
            // Output order is IF, condition, THEN, body, matching the source order.
            yield return Container.NewKeywordContainer(p_T_IF);
            foreach (var c in eacc.Result)
                yield return c;
            yield return Container.NewKeywordContainer(p_T_THEN);
            foreach (var c in sacc.Result)
                yield return c;
        }

        /// <summary>
        /// Positions are read as CASE, OF and END in that order, so the array must hold at least
        /// three.
        /// </summary>
        internal static IEnumerable<Container> casestmt(Vallavan.Semantics.NodePath _ctx, Folded<Expression, IEnumerable<Container>> eacc, Folded<Case, IEnumerable<Container>> cacc, Folded<CaseElse, IEnumerable<Container>> ceacc, ImmutableArray<Position> p) => casestmt(_ctx, eacc, cacc, ceacc, p[0], p[1], p[2]);
        internal static IEnumerable<Container> casestmt(Vallavan.Semantics.NodePath _ctx, Folded<Expression, IEnumerable<Container>> eacc, Folded<Case, IEnumerable<Container>> cacc, Folded<CaseElse, IEnumerable<Container>> ceacc, Position p_T_CASE, Position p_T_OF, Position p_T_END)
        {
            yield return Container.NewKeywordContainer(p_T_CASE);
            foreach (var c in eacc.Result)
                yield return c;
            yield return Container.NewKeywordContainer(p_T_OF);
            foreach (var c in cacc.Result)
                yield return c;
            // The case-else containers follow all case arms and come before the closing END
            // keyword.
            foreach (var c in ceacc.Result)
                yield return c;
            yield return Container.NewKeywordContainer(p_T_END);
        }

        internal static IEnumerable<Container> forloop(Vallavan.Semantics.NodePath _ctx, Folded<Expression, IEnumerable<Container>> eacc, Folded<Statement, IEnumerable<Container>> sacc, ImmutableArray<Position> p) => forloop(_ctx, eacc, sacc, p[0]);
        /// <summary>
        /// Only the colon is emitted here; the expression before it and the body after it bring
        /// their own containers.
        /// </summary>
        internal static IEnumerable<Container> forloop(Vallavan.Semantics.NodePath _ctx, Folded<Expression, IEnumerable<Container>> eacc, Folded<Statement, IEnumerable<Container>> sacc, Position p_T_COLON)
        {
            foreach (var c in eacc.Result)
                yield return c;
            yield return Container.NewColonContainer(p_T_COLON);
            foreach (var c in sacc.Result)
                yield return c;
        }

        /// <summary>
        /// Ignores the position array and only joins the two cases, so a chain of cases nested on
        /// either side comes out flat in source order.
        /// </summary>
        internal static IEnumerable<Container> casecase(Vallavan.Semantics.NodePath _ctx, Folded<Case, IEnumerable<Container>> c1acc, Folded<Case, IEnumerable<Container>> c2acc, ImmutableArray<Position> _p) => casecase(_ctx, c1acc, c2acc);
        internal static IEnumerable<Container> casecase(Vallavan.Semantics.NodePath _ctx, Folded<Case, IEnumerable<Container>> c1acc, Folded<Case, IEnumerable<Container>> c2acc)
        {
            foreach (var c in c1acc.Result)
                yield return c;
            foreach (var c in c2acc.Result)
                yield return c;
        }
    }
}
