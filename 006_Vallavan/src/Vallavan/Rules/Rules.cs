/*
 * Finds statement bodies whose branching score is above a limit and reports each one as a
 * positioned result. CyclomaticComplexityRule folds a whole NavObject with the stock
 * sequence-building combiners but swaps in one code combiner. For each statement body that
 * combiner reaches, it scores the body's original statement with StatementComplexity and passes
 * the score to ComplexityViolations. StatementComplexity runs its own integer fold over that one
 * statement, separate from the outer fold. Results are AnalysisResult records, which sort by
 * position and then by text.
 */
using System;
using System.Collections.Generic;
using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Core;
using Vallavan.Folder;
using Vallavan.Syntax;

namespace Vallavan.Rules;

/// <summary>
/// AutoOpen lets F# code that opens the namespace call these members without qualifying them with
/// the class name.
/// </summary>
[AutoOpen]
public static class Rules
{
    /// <summary>
    /// Each body whose score is above max yields one result, so a NavObject with no such bodies
    /// yields an empty sequence.
    /// </summary>
    public static IEnumerable<AnalysisResult> CyclomaticComplexityRule(NavObject no, int max)
    {
        // All combiner groups except one code combiner are taken unchanged from SuperCombiner's
        // sequence combiners. The swapped-in combiner receives optional variable declarations and
        // a folded statement, and it ignores both the declarations and the statement's folded
        // sequence. It uses sacc.Source, the original statement, and scores it from scratch, so a
        // nested body can be walked once by the outer fold and again by StatementComplexity.
        Combiners<Unit, IEnumerable<AnalysisResult>> combiners =
            new Combiners<Unit, IEnumerable<AnalysisResult>>(SuperCombiner.SeqCombiners<object, AnalysisResult>().StmtCombiners, SuperCombiner.SeqCombiners<object, AnalysisResult>().ExpCombiners, new CodeCombiners<Unit, IEnumerable<AnalysisResult>>(SuperCombiner.SeqCombiners<object, AnalysisResult>().CodeCombiners.fVariableDeclarationEmpty,
                                                                                                                                                                                                                     SuperCombiner.SeqCombiners<object, AnalysisResult>().CodeCombiners.fVariableDeclarationSequence,
                                                                                                                                                                                                                     SuperCombiner.SeqCombiners<object, AnalysisResult>().CodeCombiners.fVariableDeclaration,
                                                                                                                                                                                                                     SuperCombiner.SeqCombiners<object, AnalysisResult>().CodeCombiners.fVariableDeclarations,
                                                                                                                                                                                                                     SuperCombiner.SeqCombiners<object, AnalysisResult>().CodeCombiners.fParameterDeclarationEmpty,
                                                                                                                                                                                                                     SuperCombiner.SeqCombiners<object, AnalysisResult>().CodeCombiners.fParameterDeclarationSequence,
                                                                                                                                                                                                                     SuperCombiner.SeqCombiners<object, AnalysisResult>().CodeCombiners.fParameterDeclaration,
                                                                                                                                                                                                                     FuncConvert.FromFunc((Unit c, FSharpOption<Folded<VariableDeclarations, IEnumerable<AnalysisResult>>> vd, Folded<Statement, IEnumerable<AnalysisResult>> sacc, FSharpList<Position> p) =>
                                                                                                                                                                                                                         ComplexityViolations(max, p, StatementComplexity(sacc.Source))),
                                                                                                                                                                                                                     SuperCombiner.SeqCombiners<object, AnalysisResult>().CodeCombiners.fProcedureHeader,
                                                                                                                                                                                                                     SuperCombiner.SeqCombiners<object, AnalysisResult>().CodeCombiners.fProcedureDeclarationEmpty,
                                                                                                                                                                                                                     SuperCombiner.SeqCombiners<object, AnalysisResult>().CodeCombiners.fProcedureDeclarationSequence,
                                                                                                                                                                                                                     SuperCombiner.SeqCombiners<object, AnalysisResult>().CodeCombiners.fProcedureDeclaration,
                                                                                                                                                                                                                     SuperCombiner.SeqCombiners<object, AnalysisResult>().CodeCombiners.fEventHeader,
                                                                                                                                                                                                                     SuperCombiner.SeqCombiners<object, AnalysisResult>().CodeCombiners.fEventDeclarationEmpty,
                                                                                                                                                                                                                     SuperCombiner.SeqCombiners<object, AnalysisResult>().CodeCombiners.fEventDeclarationSequence,
                                                                                                                                                                                                                     SuperCombiner.SeqCombiners<object, AnalysisResult>().CodeCombiners.fEventDeclaration,
                                                                                                                                                                                                                     SuperCombiner.SeqCombiners<object, AnalysisResult>().CodeCombiners.fCode), SuperCombiner.SeqCombiners<object, AnalysisResult>().PropertyCombiners, SuperCombiner.SeqCombiners<object, AnalysisResult>().FormCombiners, SuperCombiner.SeqCombiners<object, AnalysisResult>().PageCombiners,
                                                                                                                               SuperCombiner.SeqCombiners<object, AnalysisResult>().ReportCombiners, SuperCombiner.SeqCombiners<object, AnalysisResult>().TableCombiners, SuperCombiner.SeqCombiners<object, AnalysisResult>().MenuSuiteCombiners, SuperCombiner.SeqCombiners<object, AnalysisResult>().QueryCombiners,
                                                                                                                               SuperCombiner.SeqCombiners<object, AnalysisResult>().XmlPortCombiners, SuperCombiner.SeqCombiners<object, AnalysisResult>().DataportCombiners, SuperCombiner.SeqCombiners<object, AnalysisResult>().ObjectCombiners);

        // The fold starts from an empty AnalysisResult sequence and uses the identity context
        // builder with fully recursive control, so the rule needs no context of its own (Unit).
        return Folder.Folder.cataNavObject(no, null,
                                           IdentityContextBuilderDefinition.IdentityContextBuilder<Unit>(), RecursionControl.FullyRecursive<Unit>(),
                                           SeqModule.Empty<AnalysisResult>(), combiners);
    }

    /// <summary>
    /// This is an iterator, so p.Head is read only when the caller enumerates the result, and at
    /// that point p must hold at least one position.
    /// </summary>
    private static IEnumerable<AnalysisResult> ComplexityViolations(int max, FSharpList<Position> p, int complexity)
    {
        // The comparison is strict, so the limit itself is allowed. With max 10, a score of 10
        // yields nothing and a score of 11 yields one result at the first position's StartIndex.
        if (complexity > max)
            yield return new AnalysisResult(p.Head.StartIndex, "todo - context");
    }

    /// <summary>
    /// The score is the deepest chain of branching constructs rather than their sum, because
    /// sequences take a maximum. Statements that are not overridden keep the values produced by the
    /// count combiners.
    /// </summary>
    internal static int StatementComplexity(Statement stmt)
    {
        // These are the base combiners, and any slot of the new record that is not overridden is
        // filled from them.
        StmtCombiners<Unit, int> countCombiners = SuperCombiner.CountCombiners.StmtCombiners;
        // The combiners are positional, so their order must match the StmtCombiners constructor. A
        // sequence takes the maximum of its two parts. An if-like node with two branches adds 1 to
        // the larger branch. Each single-body loop form adds 1 to its body, and this includes the
        // curried combiner that takes the for bounds and direction first. The case statement
        // combiner adds 1 to the larger of its arms' scores. Example: a loop whose body holds an if
        // with two branches scoring 0 gives max(0,0)+1 = 1 for the if and 1+1 = 2 for the loop.
        // Placing that loop next to a statement scoring 1 still gives max(2,1) = 2.
        StmtCombiners<Unit, int> statementCounter = new StmtCombiners<Unit, int>(
            FuncConvert.FromFunc((Unit c, Folded<Statement, int> s1acc, Folded<Statement, int> s2acc, FSharpList<Position> p) => Math.Max(s1acc.Result, s2acc.Result)),
            countCombiners.fStmtEmpty,
            countCombiners.fStmtBlock,
            countCombiners.fStmtAssign,
            countCombiners.fStmtExp,
            FuncConvert.FromFunc((Unit c, Folded<Expression, int> eacc, Folded<Statement, int> s1acc, Folded<Statement, int> s2acc, FSharpList<Position> p) => Math.Max(s1acc.Result, s2acc.Result) + 1),
            FuncConvert.FromFunc((Unit c, Folded<Expression, int> eacc, Folded<Statement, int> sacc, FSharpList<Position> p) => sacc.Result + 1),
            FuncConvert.FromFunc((Unit c, Folded<Expression, int> eacc, Folded<Case, int> c1acc, Folded<CaseElse, int> c2acc, FSharpList<Position> p) => Math.Max(c1acc.Result, c2acc.Result) + 1),
            countCombiners.fCaseSequence,
            countCombiners.fCaseEmpty,
            countCombiners.fCase,
            countCombiners.fCaseElseEmpty,
            countCombiners.fCaseElse,
            FuncConvert.FromFunc((Unit c, Folded<Expression, int> eacc, Folded<Statement, int> sacc, FSharpList<Position> p) => sacc.Result + 1),
            FuncConvert.FromFunc((Unit c, Folded<Statement, int> sacc, Folded<Expression, int> eacc, FSharpList<Position> p) => sacc.Result + 1),
            FuncConvert.FromFunc((Unit c, Folded<Expression, int> e1acc, Folded<Expression, int> e2acc, ForDirection d, Folded<Expression, int> e3acc) =>
                FuncConvert.FromFunc((Folded<Statement, int> sacc, FSharpList<Position> p) => sacc.Result + 1)),
            FuncConvert.FromFunc((Unit c, Folded<Expression, int> e1acc, Folded<Expression, int> e2acc, Folded<Statement, int> sacc, FSharpList<Position> p) => sacc.Result + 1),
            countCombiners.fStmtWith,
            countCombiners.fStmtExitNone,
            countCombiners.fStmtExit,
            countCombiners.fStmtBreak,
            countCombiners.fStmtAssertError);

        // The fold starts from 0, and expressions inside the statement are folded with the count
        // expression combiners, not with any overridden logic. Because it is internal, this scorer
        // can be called elsewhere in the assembly separately from the rule.
        return Folder.Folder.cataStatement(stmt, null, IdentityContextBuilderDefinition.IdentityContextBuilder<Unit>(), RecursionControl.FullyRecursive<Unit>(), 0, statementCounter, SuperCombiner.CountCombiners.ExpCombiners);
    }

    /// <summary>
    /// As a record, AnalysisResult has value equality over Position and Line. The IComparable
    /// implementations let collections of results be sorted.
    /// </summary>
    [Serializable]
    public sealed record AnalysisResult(int Position, string Line) : IComparable<AnalysisResult>, IComparable
    {
        /// <summary>
        /// Orders results by Position first and uses Line only to break ties, which gives a total
        /// order consistent with record equality.
        /// </summary>
        public int CompareTo(AnalysisResult other)
        {
            // Any non-null result sorts after null, so nulls come first in an ascending sort.
            if (other == null)
                return 1;
            // The sign comes straight from int.CompareTo. For example, Position 3 against 7 gives
            // a negative value whatever the lines hold.
            int result = Position.CompareTo(other.Position);
            if (result != 0)
                return result;
            // Ordinal comparison works on character codes and ignores culture. So (5, "B") sorts
            // before (5, "a"), because uppercase code points come before lowercase ones.
            return string.CompareOrdinal(Line, other.Line);
        }

        /// <summary>
        /// A null argument casts to null and returns 1. An argument of any other type throws
        /// InvalidCastException from the cast.
        /// </summary>
        public int CompareTo(object obj) => CompareTo((AnalysisResult)obj);
    }
}
