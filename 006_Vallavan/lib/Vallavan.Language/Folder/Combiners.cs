/*
 * Holds, for each kind of syntax node, the function a fold calls to build that node's result, and
 * one default way to fill every slot. Each group class keeps one curried F# function per node kind
 * in a public readonly field set once by its constructor. Its internal methods take the same
 * arguments uncurried and apply the stored function one argument at a time. Combiners bundles the
 * twelve groups. SuperCombiner.Defaults builds a full set in which each function joins the Result
 * of its Folded arguments left to right, or returns the empty value when it has none; Curry turns
 * those C# lambdas into the curried functions the fields hold.
 */
using System;
using System.Collections.Immutable;
using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Core;
using Vallavan.Syntax;

namespace Vallavan.Folder
{
    // The combiners of a fold over the syntax: one curried function per kind of node, taking the
    // context the node is folded in, its parts as written, the results of its folded children
    // (Folded values) and its positions, and giving the node's result. The groups follow the
    // syntax's areas; within a group, the functions stand in the order their callers pass them.

    /// <summary>The combiners for statements, case branches and case else.</summary>
    [Serializable]
    public sealed class StmtCombiners<TCtx, TAcc>
    {
        /// <summary>
        /// Takes the context, the first and second folded statements of a sequence, and the
        /// positions array. In Defaults the positions are dropped and the result is
        /// join(first.Result, second.Result); with addition as join, results 2 and 3 give 5.
        /// </summary>
        public readonly FSharpFunc<TCtx, FSharpFunc<Folded<Statement, TAcc>, FSharpFunc<Folded<Statement, TAcc>, FSharpFunc<ImmutableArray<Position>, TAcc>>>> fStmtSequence;
        /// <summary>
        /// Takes only the context, because this node kind has no parts to pass. Defaults returns
        /// the empty value, so with addition as join and empty 0 it counts 0.
        /// </summary>
        public readonly FSharpFunc<TCtx, TAcc> fStmtEmpty;
        /// <summary>
        /// Takes the folded inner statement and the positions array. Defaults hands back the inner
        /// Result untouched, because R with a single value returns it without calling join.
        /// </summary>
        public readonly FSharpFunc<TCtx, FSharpFunc<Folded<Statement, TAcc>, FSharpFunc<ImmutableArray<Position>, TAcc>>> fStmtBlock;
        /// <summary>
        /// Takes the first folded expression, the AssignOperator as written, the second folded
        /// expression and the positions array. Defaults joins the two expressions and drops the
        /// operator, so only a replacement combiner can see which operator was used.
        /// </summary>
        public readonly FSharpFunc<TCtx, FSharpFunc<Folded<Expression, TAcc>, FSharpFunc<AssignOperator, FSharpFunc<Folded<Expression, TAcc>, FSharpFunc<ImmutableArray<Position>, TAcc>>>>> fStmtAssign;
        /// <summary>
        /// Like fStmtEmpty, this takes no positions argument, only the context and the folded
        /// expression. Defaults returns that expression's Result as it is.
        /// </summary>
        public readonly FSharpFunc<TCtx, FSharpFunc<Folded<Expression, TAcc>, TAcc>> fStmtExp;
        /// <summary>
        /// Takes the folded condition, the branch for true and the branch for false, then the
        /// positions array. Defaults joins them in that order, so with string concatenation "c",
        /// "t" and "e" give "cte".
        /// </summary>
        public readonly FSharpFunc<TCtx, FSharpFunc<Folded<Expression, TAcc>, FSharpFunc<Folded<Statement, TAcc>, FSharpFunc<Folded<Statement, TAcc>, FSharpFunc<ImmutableArray<Position>, TAcc>>>>> fStmtIfThenElse;
        /// <summary>
        /// The same shape as fStmtIfThenElse without the second branch. Defaults joins the
        /// condition with the one branch, condition first.
        /// </summary>
        public readonly FSharpFunc<TCtx, FSharpFunc<Folded<Expression, TAcc>, FSharpFunc<Folded<Statement, TAcc>, FSharpFunc<ImmutableArray<Position>, TAcc>>>> fStmtIfThen;
        /// <summary>
        /// Takes the folded selector expression, the folded branches and the folded case else, then
        /// the positions array. The case else is a plain Folded value here, not an FSharpOption, so
        /// the combiner always receives a Result for it. Defaults joins all three in that order.
        /// </summary>
        public readonly FSharpFunc<TCtx, FSharpFunc<Folded<Expression, TAcc>, FSharpFunc<Folded<Case, TAcc>, FSharpFunc<Folded<CaseElse, TAcc>, FSharpFunc<ImmutableArray<Position>, TAcc>>>>> fStmtCase;
        /// <summary>
        /// Joins two folded branch results, with positions dropped by Defaults. It has the same
        /// shape as fStmtSequence, but over Case rather than Statement.
        /// </summary>
        public readonly FSharpFunc<TCtx, FSharpFunc<Folded<Case, TAcc>, FSharpFunc<Folded<Case, TAcc>, FSharpFunc<ImmutableArray<Position>, TAcc>>>> fCaseSequence;
        /// <summary>
        /// Context-only combiner for a node with no branches; Defaults gives the empty value, which
        /// then flows into fCaseSequence or fStmtCase as an ordinary Result.
        /// </summary>
        public readonly FSharpFunc<TCtx, TAcc> fCaseEmpty;
        /// <summary>
        /// One branch: the folded match expression, the folded statement it guards and the
        /// positions array. Defaults joins expression before statement; with addition, 1 and 4 give
        /// 5.
        /// </summary>
        public readonly FSharpFunc<TCtx, FSharpFunc<Folded<Expression, TAcc>, FSharpFunc<Folded<Statement, TAcc>, FSharpFunc<ImmutableArray<Position>, TAcc>>>> fCase;
        /// <summary>
        /// Context-only combiner for a case else with no statement; Defaults gives the empty value.
        /// </summary>
        public readonly FSharpFunc<TCtx, TAcc> fCaseElseEmpty;
        /// <summary>
        /// Takes the folded statement of the case else and the positions array; Defaults passes the
        /// statement's Result through.
        /// </summary>
        public readonly FSharpFunc<TCtx, FSharpFunc<Folded<Statement, TAcc>, FSharpFunc<ImmutableArray<Position>, TAcc>>> fCaseElse;
        /// <summary>
        /// Takes the folded condition, then the folded body, then positions. Defaults joins
        /// condition before body; fStmtIfThen, fCase and fStmtWith have this exact type.
        /// </summary>
        public readonly FSharpFunc<TCtx, FSharpFunc<Folded<Expression, TAcc>, FSharpFunc<Folded<Statement, TAcc>, FSharpFunc<ImmutableArray<Position>, TAcc>>>> fStmtWhile;
        /// <summary>
        /// Takes the folded body before the folded condition, the reverse of fStmtWhile. Defaults
        /// keeps that order, so with string concatenation a body "b" and a condition "c" give "bc",
        /// not "cb".
        /// </summary>
        public readonly FSharpFunc<TCtx, FSharpFunc<Folded<Statement, TAcc>, FSharpFunc<Folded<Expression, TAcc>, FSharpFunc<ImmutableArray<Position>, TAcc>>>> fStmtRepeat;
        /// <summary>
        /// Takes two folded expressions, a ForDirection, a third folded expression, the folded body
        /// and the positions array. Defaults joins the three expressions and the body in argument
        /// order and skips the direction, which is not a Folded value; under addition, results 1,
        /// 2, 3 and 4 give 10.
        /// </summary>
        public readonly FSharpFunc<TCtx, FSharpFunc<Folded<Expression, TAcc>, FSharpFunc<Folded<Expression, TAcc>, FSharpFunc<ForDirection, FSharpFunc<Folded<Expression, TAcc>, FSharpFunc<Folded<Statement, TAcc>, FSharpFunc<ImmutableArray<Position>, TAcc>>>>>>> fStmtFor;
        /// <summary>
        /// Takes two folded expressions and the folded body, then positions; Defaults joins all
        /// three in order.
        /// </summary>
        public readonly FSharpFunc<TCtx, FSharpFunc<Folded<Expression, TAcc>, FSharpFunc<Folded<Expression, TAcc>, FSharpFunc<Folded<Statement, TAcc>, FSharpFunc<ImmutableArray<Position>, TAcc>>>>> fStmtForEach;
        /// <summary>
        /// Takes a folded expression and the folded body it governs, then positions; Defaults joins
        /// expression before body.
        /// </summary>
        public readonly FSharpFunc<TCtx, FSharpFunc<Folded<Expression, TAcc>, FSharpFunc<Folded<Statement, TAcc>, FSharpFunc<ImmutableArray<Position>, TAcc>>>> fStmtWith;
        /// <summary>
        /// Takes the context and positions only, no folded parts; Defaults gives the empty value.
        /// fStmtBreak has the very same type.
        /// </summary>
        public readonly FSharpFunc<TCtx, FSharpFunc<ImmutableArray<Position>, TAcc>> fStmtExitNone;
        /// <summary>
        /// Takes one folded expression and the positions array; Defaults passes the expression's
        /// Result through.
        /// </summary>
        public readonly FSharpFunc<TCtx, FSharpFunc<Folded<Expression, TAcc>, FSharpFunc<ImmutableArray<Position>, TAcc>>> fStmtExit;
        /// <summary>
        /// Context and positions only; Defaults gives the empty value, the same as fStmtExitNone.
        /// </summary>
        public readonly FSharpFunc<TCtx, FSharpFunc<ImmutableArray<Position>, TAcc>> fStmtBreak;
        /// <summary>
        /// Takes one folded statement and the positions array; Defaults passes that statement's
        /// Result through unchanged.
        /// </summary>
        public readonly FSharpFunc<TCtx, FSharpFunc<Folded<Statement, TAcc>, FSharpFunc<ImmutableArray<Position>, TAcc>>> fStmtAssertError;

        /// <summary>
        /// Stores each function in the field of the same name. The parameters are positional and
        /// many share a type, such as fStmtWhile, fStmtIfThen, fCase and fStmtWith, so two of them
        /// swapped still compiles and only shows as the wrong combiner being run. Nothing here
        /// checks for null; a null function fails with a NullReferenceException only when its
        /// wrapper method runs.
        /// </summary>
        public StmtCombiners(FSharpFunc<TCtx, FSharpFunc<Folded<Statement, TAcc>, FSharpFunc<Folded<Statement, TAcc>, FSharpFunc<ImmutableArray<Position>, TAcc>>>> fStmtSequence, FSharpFunc<TCtx, TAcc> fStmtEmpty, FSharpFunc<TCtx, FSharpFunc<Folded<Statement, TAcc>, FSharpFunc<ImmutableArray<Position>, TAcc>>> fStmtBlock, FSharpFunc<TCtx, FSharpFunc<Folded<Expression, TAcc>, FSharpFunc<AssignOperator, FSharpFunc<Folded<Expression, TAcc>, FSharpFunc<ImmutableArray<Position>, TAcc>>>>> fStmtAssign, FSharpFunc<TCtx, FSharpFunc<Folded<Expression, TAcc>, TAcc>> fStmtExp, FSharpFunc<TCtx, FSharpFunc<Folded<Expression, TAcc>, FSharpFunc<Folded<Statement, TAcc>, FSharpFunc<Folded<Statement, TAcc>, FSharpFunc<ImmutableArray<Position>, TAcc>>>>> fStmtIfThenElse, FSharpFunc<TCtx, FSharpFunc<Folded<Expression, TAcc>, FSharpFunc<Folded<Statement, TAcc>, FSharpFunc<ImmutableArray<Position>, TAcc>>>> fStmtIfThen, FSharpFunc<TCtx, FSharpFunc<Folded<Expression, TAcc>, FSharpFunc<Folded<Case, TAcc>, FSharpFunc<Folded<CaseElse, TAcc>, FSharpFunc<ImmutableArray<Position>, TAcc>>>>> fStmtCase, FSharpFunc<TCtx, FSharpFunc<Folded<Case, TAcc>, FSharpFunc<Folded<Case, TAcc>, FSharpFunc<ImmutableArray<Position>, TAcc>>>> fCaseSequence, FSharpFunc<TCtx, TAcc> fCaseEmpty, FSharpFunc<TCtx, FSharpFunc<Folded<Expression, TAcc>, FSharpFunc<Folded<Statement, TAcc>, FSharpFunc<ImmutableArray<Position>, TAcc>>>> fCase, FSharpFunc<TCtx, TAcc> fCaseElseEmpty, FSharpFunc<TCtx, FSharpFunc<Folded<Statement, TAcc>, FSharpFunc<ImmutableArray<Position>, TAcc>>> fCaseElse, FSharpFunc<TCtx, FSharpFunc<Folded<Expression, TAcc>, FSharpFunc<Folded<Statement, TAcc>, FSharpFunc<ImmutableArray<Position>, TAcc>>>> fStmtWhile, FSharpFunc<TCtx, FSharpFunc<Folded<Statement, TAcc>, FSharpFunc<Folded<Expression, TAcc>, FSharpFunc<ImmutableArray<Position>, TAcc>>>> fStmtRepeat, FSharpFunc<TCtx, FSharpFunc<Folded<Expression, TAcc>, FSharpFunc<Folded<Expression, TAcc>, FSharpFunc<ForDirection, FSharpFunc<Folded<Expression, TAcc>, FSharpFunc<Folded<Statement, TAcc>, FSharpFunc<ImmutableArray<Position>, TAcc>>>>>>> fStmtFor, FSharpFunc<TCtx, FSharpFunc<Folded<Expression, TAcc>, FSharpFunc<Folded<Expression, TAcc>, FSharpFunc<Folded<Statement, TAcc>, FSharpFunc<ImmutableArray<Position>, TAcc>>>>> fStmtForEach, FSharpFunc<TCtx, FSharpFunc<Folded<Expression, TAcc>, FSharpFunc<Folded<Statement, TAcc>, FSharpFunc<ImmutableArray<Position>, TAcc>>>> fStmtWith, FSharpFunc<TCtx, FSharpFunc<ImmutableArray<Position>, TAcc>> fStmtExitNone, FSharpFunc<TCtx, FSharpFunc<Folded<Expression, TAcc>, FSharpFunc<ImmutableArray<Position>, TAcc>>> fStmtExit, FSharpFunc<TCtx, FSharpFunc<ImmutableArray<Position>, TAcc>> fStmtBreak, FSharpFunc<TCtx, FSharpFunc<Folded<Statement, TAcc>, FSharpFunc<ImmutableArray<Position>, TAcc>>> fStmtAssertError)
        {
            // The fields are readonly, so these assignments are the only place they are set;
            // changing one combiner means building a new group through this constructor.
            this.fStmtSequence = fStmtSequence;
            this.fStmtEmpty = fStmtEmpty;
            this.fStmtBlock = fStmtBlock;
            this.fStmtAssign = fStmtAssign;
            this.fStmtExp = fStmtExp;
            this.fStmtIfThenElse = fStmtIfThenElse;
            this.fStmtIfThen = fStmtIfThen;
            this.fStmtCase = fStmtCase;
            this.fCaseSequence = fCaseSequence;
            this.fCaseEmpty = fCaseEmpty;
            this.fCase = fCase;
            this.fCaseElseEmpty = fCaseElseEmpty;
            this.fCaseElse = fCaseElse;
            this.fStmtWhile = fStmtWhile;
            this.fStmtRepeat = fStmtRepeat;
            this.fStmtFor = fStmtFor;
            this.fStmtForEach = fStmtForEach;
            this.fStmtWith = fStmtWith;
            this.fStmtExitNone = fStmtExitNone;
            this.fStmtExit = fStmtExit;
            this.fStmtBreak = fStmtBreak;
            this.fStmtAssertError = fStmtAssertError;
        }

        /// <summary>
        /// Applies the stored curried function one argument at a time: each Invoke but the last
        /// returns a partly applied function, and the last returns the result. a1 and a2 share a
        /// type, so only this order keeps the first statement first. These wrappers are internal
        /// and reachable only from this assembly, while the readonly fields are public.
        /// </summary>
        internal TAcc StmtSequence(TCtx a0, Folded<Statement, TAcc> a1, Folded<Statement, TAcc> a2, ImmutableArray<Position> a3) => fStmtSequence.Invoke(a0).Invoke(a1).Invoke(a2).Invoke(a3);
        /// <summary>
        /// A context-only combiner takes a single Invoke; there is nothing else to pass.
        /// </summary>
        internal TAcc StmtEmpty(TCtx a0) => fStmtEmpty.Invoke(a0);
        /// <summary>
        /// Three steps in field order: context, inner statement, positions.
        /// </summary>
        internal TAcc StmtBlock(TCtx a0, Folded<Statement, TAcc> a1, ImmutableArray<Position> a2) => fStmtBlock.Invoke(a0).Invoke(a1).Invoke(a2);
        /// <summary>
        /// Five steps; the AssignOperator is passed through between the two expressions even though
        /// Defaults ignores it.
        /// </summary>
        internal TAcc StmtAssign(TCtx a0, Folded<Expression, TAcc> a1, AssignOperator a2, Folded<Expression, TAcc> a3, ImmutableArray<Position> a4) => fStmtAssign.Invoke(a0).Invoke(a1).Invoke(a2).Invoke(a3).Invoke(a4);
        /// <summary>
        /// Two steps only: no positions reach this combiner.
        /// </summary>
        internal TAcc StmtExp(TCtx a0, Folded<Expression, TAcc> a1) => fStmtExp.Invoke(a0).Invoke(a1);
        /// <summary>
        /// a2 and a3 share a type, so only this order tells the combiner which branch is which.
        /// </summary>
        internal TAcc StmtIfThenElse(TCtx a0, Folded<Expression, TAcc> a1, Folded<Statement, TAcc> a2, Folded<Statement, TAcc> a3, ImmutableArray<Position> a4) => fStmtIfThenElse.Invoke(a0).Invoke(a1).Invoke(a2).Invoke(a3).Invoke(a4);
        /// <summary>
        /// Four steps, with the single branch after the condition.
        /// </summary>
        internal TAcc StmtIfThen(TCtx a0, Folded<Expression, TAcc> a1, Folded<Statement, TAcc> a2, ImmutableArray<Position> a3) => fStmtIfThen.Invoke(a0).Invoke(a1).Invoke(a2).Invoke(a3);
        /// <summary>
        /// Selector, branches and case else are applied in turn, then positions.
        /// </summary>
        internal TAcc StmtCase(TCtx a0, Folded<Expression, TAcc> a1, Folded<Case, TAcc> a2, Folded<CaseElse, TAcc> a3, ImmutableArray<Position> a4) => fStmtCase.Invoke(a0).Invoke(a1).Invoke(a2).Invoke(a3).Invoke(a4);
        /// <summary>
        /// Both branch arguments share a type, so the caller's order decides which Result the
        /// combiner sees first.
        /// </summary>
        internal TAcc CaseSequence(TCtx a0, Folded<Case, TAcc> a1, Folded<Case, TAcc> a2, ImmutableArray<Position> a3) => fCaseSequence.Invoke(a0).Invoke(a1).Invoke(a2).Invoke(a3);
        /// <summary>
        /// One Invoke with the context gives the empty-case result.
        /// </summary>
        internal TAcc CaseEmpty(TCtx a0) => fCaseEmpty.Invoke(a0);
        /// <summary>
        /// Match expression, then guarded statement, then positions.
        /// </summary>
        internal TAcc Case(TCtx a0, Folded<Expression, TAcc> a1, Folded<Statement, TAcc> a2, ImmutableArray<Position> a3) => fCase.Invoke(a0).Invoke(a1).Invoke(a2).Invoke(a3);
        /// <summary>
        /// One Invoke with the context gives the empty case-else result.
        /// </summary>
        internal TAcc CaseElseEmpty(TCtx a0) => fCaseElseEmpty.Invoke(a0);
        /// <summary>
        /// Statement, then positions; three steps in all.
        /// </summary>
        internal TAcc CaseElse(TCtx a0, Folded<Statement, TAcc> a1, ImmutableArray<Position> a2) => fCaseElse.Invoke(a0).Invoke(a1).Invoke(a2);
        /// <summary>
        /// Condition first, body second, as the field's type requires.
        /// </summary>
        internal TAcc StmtWhile(TCtx a0, Folded<Expression, TAcc> a1, Folded<Statement, TAcc> a2, ImmutableArray<Position> a3) => fStmtWhile.Invoke(a0).Invoke(a1).Invoke(a2).Invoke(a3);
        /// <summary>
        /// Body first and condition second, the reverse of StmtWhile; the types differ, so the
        /// compiler rejects a swap.
        /// </summary>
        internal TAcc StmtRepeat(TCtx a0, Folded<Statement, TAcc> a1, Folded<Expression, TAcc> a2, ImmutableArray<Position> a3) => fStmtRepeat.Invoke(a0).Invoke(a1).Invoke(a2).Invoke(a3);
        /// <summary>
        /// Seven steps; a1, a2 and a4 are all folded expressions, so their order rests on the
        /// caller, with the ForDirection fixed at a3.
        /// </summary>
        internal TAcc StmtFor(TCtx a0, Folded<Expression, TAcc> a1, Folded<Expression, TAcc> a2, ForDirection a3, Folded<Expression, TAcc> a4, Folded<Statement, TAcc> a5, ImmutableArray<Position> a6) => fStmtFor.Invoke(a0).Invoke(a1).Invoke(a2).Invoke(a3).Invoke(a4).Invoke(a5).Invoke(a6);
        /// <summary>
        /// a1 and a2 are both folded expressions; the body a3 and positions follow.
        /// </summary>
        internal TAcc StmtForEach(TCtx a0, Folded<Expression, TAcc> a1, Folded<Expression, TAcc> a2, Folded<Statement, TAcc> a3, ImmutableArray<Position> a4) => fStmtForEach.Invoke(a0).Invoke(a1).Invoke(a2).Invoke(a3).Invoke(a4);
        /// <summary>
        /// Expression, body, positions.
        /// </summary>
        internal TAcc StmtWith(TCtx a0, Folded<Expression, TAcc> a1, Folded<Statement, TAcc> a2, ImmutableArray<Position> a3) => fStmtWith.Invoke(a0).Invoke(a1).Invoke(a2).Invoke(a3);
        /// <summary>
        /// Two steps: context and positions.
        /// </summary>
        internal TAcc StmtExitNone(TCtx a0, ImmutableArray<Position> a1) => fStmtExitNone.Invoke(a0).Invoke(a1);
        /// <summary>
        /// Expression and positions after the context.
        /// </summary>
        internal TAcc StmtExit(TCtx a0, Folded<Expression, TAcc> a1, ImmutableArray<Position> a2) => fStmtExit.Invoke(a0).Invoke(a1).Invoke(a2);
        /// <summary>
        /// Same shape as StmtExitNone; the two differ only in which stored function runs.
        /// </summary>
        internal TAcc StmtBreak(TCtx a0, ImmutableArray<Position> a1) => fStmtBreak.Invoke(a0).Invoke(a1);
        /// <summary>
        /// Statement and positions after the context.
        /// </summary>
        internal TAcc StmtAssertError(TCtx a0, Folded<Statement, TAcc> a1, ImmutableArray<Position> a2) => fStmtAssertError.Invoke(a0).Invoke(a1).Invoke(a2);
    }

    /// <summary>The combiners for expressions, identifiers and qualified names.</summary>
    [Serializable]
    public sealed class ExpCombiners<TCtx, TAcc>
    {
        /// <summary>
        /// Context-only combiner for an expression with no parts; Defaults gives the empty value.
        /// </summary>
        public readonly FSharpFunc<TCtx, TAcc> fExpressionEmpty;
        /// <summary>
        /// Takes the folded first identifier and the folded rest of the list, with no positions.
        /// Defaults joins head then rest, so a list is folded as a head joined to the already
        /// folded tail.
        /// </summary>
        public readonly FSharpFunc<TCtx, FSharpFunc<Folded<Identifier, TAcc>, FSharpFunc<Folded<FSharpList<Identifier>, TAcc>, TAcc>>> fIdentifierSequence;
        /// <summary>
        /// Takes two folded expressions and the positions array; Defaults joins them in order.
        /// fIndex and fRange have this exact type.
        /// </summary>
        public readonly FSharpFunc<TCtx, FSharpFunc<Folded<Expression, TAcc>, FSharpFunc<Folded<Expression, TAcc>, FSharpFunc<ImmutableArray<Position>, TAcc>>>> fExpressionTuple;
        /// <summary>
        /// Receives the raw Identifier, not a Folded one, and no positions. Defaults ignores it and
        /// gives the empty value, so identifiers add nothing to a default fold until this combiner
        /// is replaced.
        /// </summary>
        public readonly FSharpFunc<TCtx, FSharpFunc<Identifier, TAcc>> fIdentifier;
        /// <summary>
        /// Takes the folded first identifier and the folded remaining qualified name; Defaults
        /// joins them left to right, the same pattern as fIdentifierSequence.
        /// </summary>
        public readonly FSharpFunc<TCtx, FSharpFunc<Folded<Identifier, TAcc>, FSharpFunc<Folded<QualifiedName, TAcc>, TAcc>>> fQualifiedName;
        /// <summary>
        /// Takes the literal's text as a string and the positions array; Defaults gives the empty
        /// value and never reads the text.
        /// </summary>
        public readonly FSharpFunc<TCtx, FSharpFunc<string, FSharpFunc<ImmutableArray<Position>, TAcc>>> fBigIntegerLiteral;
        /// <summary>
        /// Takes the folded inner expression and positions; Defaults passes the inner Result
        /// through, so parentheses change nothing in a default fold.
        /// </summary>
        public readonly FSharpFunc<TCtx, FSharpFunc<Folded<Expression, TAcc>, FSharpFunc<ImmutableArray<Position>, TAcc>>> fParenthesized;
        /// <summary>
        /// Takes the raw Identifier of the member, the folded argument expression and positions.
        /// Defaults uses only the expression, so the member name is visible only to a replacement.
        /// </summary>
        public readonly FSharpFunc<TCtx, FSharpFunc<Identifier, FSharpFunc<Folded<Expression, TAcc>, FSharpFunc<ImmutableArray<Position>, TAcc>>>> fMemberCall;
        /// <summary>
        /// Takes the literal text as a string and positions; Defaults gives the empty value.
        /// </summary>
        public readonly FSharpFunc<TCtx, FSharpFunc<string, FSharpFunc<ImmutableArray<Position>, TAcc>>> fDateLiteral;
        /// <summary>
        /// Same type as fDateLiteral, fBigIntegerLiteral, fDecimalLiteral, fTextLiteral and
        /// fTimeLiteral; Defaults gives the empty value for each.
        /// </summary>
        public readonly FSharpFunc<TCtx, FSharpFunc<string, FSharpFunc<ImmutableArray<Position>, TAcc>>> fDateTimeLiteral;
        /// <summary>
        /// Takes context and positions only; Defaults gives the empty value. fTrue has the
        /// identical type.
        /// </summary>
        public readonly FSharpFunc<TCtx, FSharpFunc<ImmutableArray<Position>, TAcc>> fFalse;
        /// <summary>
        /// Takes the literal's value as an int and positions; Defaults ignores the value and gives
        /// the empty value.
        /// </summary>
        public readonly FSharpFunc<TCtx, FSharpFunc<int, FSharpFunc<ImmutableArray<Position>, TAcc>>> fIntegerLiteral;
        /// <summary>
        /// Takes the UnaryOperator, the folded operand and positions; Defaults returns the
        /// operand's Result and drops the operator.
        /// </summary>
        public readonly FSharpFunc<TCtx, FSharpFunc<UnaryOperator, FSharpFunc<Folded<Expression, TAcc>, FSharpFunc<ImmutableArray<Position>, TAcc>>>> fUnaryOp;
        /// <summary>
        /// Takes the left folded expression, the BinaryOperator and the right folded expression,
        /// then positions. Defaults joins left then right; with string concatenation "x" and "y"
        /// give "xy" whatever the operator.
        /// </summary>
        public readonly FSharpFunc<TCtx, FSharpFunc<Folded<Expression, TAcc>, FSharpFunc<BinaryOperator, FSharpFunc<Folded<Expression, TAcc>, FSharpFunc<ImmutableArray<Position>, TAcc>>>>> fBinaryOp;
        /// <summary>
        /// Takes three folded expressions and positions; Defaults joins all three in argument
        /// order, so with addition 1, 2 and 3 give 6.
        /// </summary>
        public readonly FSharpFunc<TCtx, FSharpFunc<Folded<Expression, TAcc>, FSharpFunc<Folded<Expression, TAcc>, FSharpFunc<Folded<Expression, TAcc>, FSharpFunc<ImmutableArray<Position>, TAcc>>>>> fConditional;
        /// <summary>
        /// Takes two folded expressions and positions; Defaults joins the first before the second.
        /// </summary>
        public readonly FSharpFunc<TCtx, FSharpFunc<Folded<Expression, TAcc>, FSharpFunc<Folded<Expression, TAcc>, FSharpFunc<ImmutableArray<Position>, TAcc>>>> fIndex;
        /// <summary>
        /// Same type and default as fIndex: two folded expressions joined in order.
        /// </summary>
        public readonly FSharpFunc<TCtx, FSharpFunc<Folded<Expression, TAcc>, FSharpFunc<Folded<Expression, TAcc>, FSharpFunc<ImmutableArray<Position>, TAcc>>>> fRange;
        /// <summary>
        /// Takes the literal text as a string; Defaults gives the empty value.
        /// </summary>
        public readonly FSharpFunc<TCtx, FSharpFunc<string, FSharpFunc<ImmutableArray<Position>, TAcc>>> fDecimalLiteral;
        /// <summary>
        /// Takes the text as a string; Defaults gives the empty value and never reads it.
        /// </summary>
        public readonly FSharpFunc<TCtx, FSharpFunc<string, FSharpFunc<ImmutableArray<Position>, TAcc>>> fTextLiteral;
        /// <summary>
        /// Takes the text as a string; Defaults gives the empty value.
        /// </summary>
        public readonly FSharpFunc<TCtx, FSharpFunc<string, FSharpFunc<ImmutableArray<Position>, TAcc>>> fTimeLiteral;
        /// <summary>
        /// Same type as fFalse; swapping the two in the constructor call would compile and go
        /// unnoticed.
        /// </summary>
        public readonly FSharpFunc<TCtx, FSharpFunc<ImmutableArray<Position>, TAcc>> fTrue;

        /// <summary>
        /// Stores each function in its field. Six parameters, the literal combiners from
        /// fBigIntegerLiteral to fTimeLiteral, share one type, as do fFalse and fTrue, and
        /// fExpressionTuple, fIndex and fRange; a swap among them compiles and shows only in fold
        /// results.
        /// </summary>
        public ExpCombiners(FSharpFunc<TCtx, TAcc> fExpressionEmpty, FSharpFunc<TCtx, FSharpFunc<Folded<Identifier, TAcc>, FSharpFunc<Folded<FSharpList<Identifier>, TAcc>, TAcc>>> fIdentifierSequence, FSharpFunc<TCtx, FSharpFunc<Folded<Expression, TAcc>, FSharpFunc<Folded<Expression, TAcc>, FSharpFunc<ImmutableArray<Position>, TAcc>>>> fExpressionTuple, FSharpFunc<TCtx, FSharpFunc<Identifier, TAcc>> fIdentifier, FSharpFunc<TCtx, FSharpFunc<Folded<Identifier, TAcc>, FSharpFunc<Folded<QualifiedName, TAcc>, TAcc>>> fQualifiedName, FSharpFunc<TCtx, FSharpFunc<string, FSharpFunc<ImmutableArray<Position>, TAcc>>> fBigIntegerLiteral, FSharpFunc<TCtx, FSharpFunc<Folded<Expression, TAcc>, FSharpFunc<ImmutableArray<Position>, TAcc>>> fParenthesized, FSharpFunc<TCtx, FSharpFunc<Identifier, FSharpFunc<Folded<Expression, TAcc>, FSharpFunc<ImmutableArray<Position>, TAcc>>>> fMemberCall, FSharpFunc<TCtx, FSharpFunc<string, FSharpFunc<ImmutableArray<Position>, TAcc>>> fDateLiteral, FSharpFunc<TCtx, FSharpFunc<string, FSharpFunc<ImmutableArray<Position>, TAcc>>> fDateTimeLiteral, FSharpFunc<TCtx, FSharpFunc<ImmutableArray<Position>, TAcc>> fFalse, FSharpFunc<TCtx, FSharpFunc<int, FSharpFunc<ImmutableArray<Position>, TAcc>>> fIntegerLiteral, FSharpFunc<TCtx, FSharpFunc<UnaryOperator, FSharpFunc<Folded<Expression, TAcc>, FSharpFunc<ImmutableArray<Position>, TAcc>>>> fUnaryOp, FSharpFunc<TCtx, FSharpFunc<Folded<Expression, TAcc>, FSharpFunc<BinaryOperator, FSharpFunc<Folded<Expression, TAcc>, FSharpFunc<ImmutableArray<Position>, TAcc>>>>> fBinaryOp, FSharpFunc<TCtx, FSharpFunc<Folded<Expression, TAcc>, FSharpFunc<Folded<Expression, TAcc>, FSharpFunc<Folded<Expression, TAcc>, FSharpFunc<ImmutableArray<Position>, TAcc>>>>> fConditional, FSharpFunc<TCtx, FSharpFunc<Folded<Expression, TAcc>, FSharpFunc<Folded<Expression, TAcc>, FSharpFunc<ImmutableArray<Position>, TAcc>>>> fIndex, FSharpFunc<TCtx, FSharpFunc<Folded<Expression, TAcc>, FSharpFunc<Folded<Expression, TAcc>, FSharpFunc<ImmutableArray<Position>, TAcc>>>> fRange, FSharpFunc<TCtx, FSharpFunc<string, FSharpFunc<ImmutableArray<Position>, TAcc>>> fDecimalLiteral, FSharpFunc<TCtx, FSharpFunc<string, FSharpFunc<ImmutableArray<Position>, TAcc>>> fTextLiteral, FSharpFunc<TCtx, FSharpFunc<string, FSharpFunc<ImmutableArray<Position>, TAcc>>> fTimeLiteral, FSharpFunc<TCtx, FSharpFunc<ImmutableArray<Position>, TAcc>> fTrue)
        {
            // Each field is assigned once here and cannot be changed afterwards, since all are
            // readonly.
            this.fExpressionEmpty = fExpressionEmpty;
            this.fIdentifierSequence = fIdentifierSequence;
            this.fExpressionTuple = fExpressionTuple;
            this.fIdentifier = fIdentifier;
            this.fQualifiedName = fQualifiedName;
            this.fBigIntegerLiteral = fBigIntegerLiteral;
            this.fParenthesized = fParenthesized;
            this.fMemberCall = fMemberCall;
            this.fDateLiteral = fDateLiteral;
            this.fDateTimeLiteral = fDateTimeLiteral;
            this.fFalse = fFalse;
            this.fIntegerLiteral = fIntegerLiteral;
            this.fUnaryOp = fUnaryOp;
            this.fBinaryOp = fBinaryOp;
            this.fConditional = fConditional;
            this.fIndex = fIndex;
            this.fRange = fRange;
            this.fDecimalLiteral = fDecimalLiteral;
            this.fTextLiteral = fTextLiteral;
            this.fTimeLiteral = fTimeLiteral;
            this.fTrue = fTrue;
        }

        /// <summary>
        /// One Invoke with the context.
        /// </summary>
        internal TAcc ExpressionEmpty(TCtx a0) => fExpressionEmpty.Invoke(a0);
        /// <summary>
        /// Head identifier and folded tail, with no positions.
        /// </summary>
        internal TAcc IdentifierSequence(TCtx a0, Folded<Identifier, TAcc> a1, Folded<FSharpList<Identifier>, TAcc> a2) => fIdentifierSequence.Invoke(a0).Invoke(a1).Invoke(a2);
        /// <summary>
        /// a1 and a2 share a type, so the first element must come first.
        /// </summary>
        internal TAcc ExpressionTuple(TCtx a0, Folded<Expression, TAcc> a1, Folded<Expression, TAcc> a2, ImmutableArray<Position> a3) => fExpressionTuple.Invoke(a0).Invoke(a1).Invoke(a2).Invoke(a3);
        /// <summary>
        /// The identifier goes in raw, as the second and last step.
        /// </summary>
        internal TAcc Identifier(TCtx a0, Identifier a1) => fIdentifier.Invoke(a0).Invoke(a1);
        /// <summary>
        /// First identifier, then the folded rest of the name.
        /// </summary>
        internal TAcc QualifiedName(TCtx a0, Folded<Identifier, TAcc> a1, Folded<QualifiedName, TAcc> a2) => fQualifiedName.Invoke(a0).Invoke(a1).Invoke(a2);
        /// <summary>
        /// Text and positions after the context.
        /// </summary>
        internal TAcc BigIntegerLiteral(TCtx a0, string a1, ImmutableArray<Position> a2) => fBigIntegerLiteral.Invoke(a0).Invoke(a1).Invoke(a2);
        /// <summary>
        /// Inner expression, then positions.
        /// </summary>
        internal TAcc Parenthesized(TCtx a0, Folded<Expression, TAcc> a1, ImmutableArray<Position> a2) => fParenthesized.Invoke(a0).Invoke(a1).Invoke(a2);
        /// <summary>
        /// Raw member name, folded argument, positions: four steps.
        /// </summary>
        internal TAcc MemberCall(TCtx a0, Identifier a1, Folded<Expression, TAcc> a2, ImmutableArray<Position> a3) => fMemberCall.Invoke(a0).Invoke(a1).Invoke(a2).Invoke(a3);
        /// <summary>
        /// Text, then positions.
        /// </summary>
        internal TAcc DateLiteral(TCtx a0, string a1, ImmutableArray<Position> a2) => fDateLiteral.Invoke(a0).Invoke(a1).Invoke(a2);
        /// <summary>
        /// Same shape as DateLiteral; only the stored function differs.
        /// </summary>
        internal TAcc DateTimeLiteral(TCtx a0, string a1, ImmutableArray<Position> a2) => fDateTimeLiteral.Invoke(a0).Invoke(a1).Invoke(a2);
        /// <summary>
        /// Context and positions.
        /// </summary>
        internal TAcc False(TCtx a0, ImmutableArray<Position> a1) => fFalse.Invoke(a0).Invoke(a1);
        /// <summary>
        /// The int value, then positions.
        /// </summary>
        internal TAcc IntegerLiteral(TCtx a0, int a1, ImmutableArray<Position> a2) => fIntegerLiteral.Invoke(a0).Invoke(a1).Invoke(a2);
        /// <summary>
        /// Operator first, then the folded operand and positions.
        /// </summary>
        internal TAcc UnaryOp(TCtx a0, UnaryOperator a1, Folded<Expression, TAcc> a2, ImmutableArray<Position> a3) => fUnaryOp.Invoke(a0).Invoke(a1).Invoke(a2).Invoke(a3);
        /// <summary>
        /// Left, operator, right, positions: five steps in field order.
        /// </summary>
        internal TAcc BinaryOp(TCtx a0, Folded<Expression, TAcc> a1, BinaryOperator a2, Folded<Expression, TAcc> a3, ImmutableArray<Position> a4) => fBinaryOp.Invoke(a0).Invoke(a1).Invoke(a2).Invoke(a3).Invoke(a4);
        /// <summary>
        /// Three folded expressions of one type; their order is fixed only by the caller.
        /// </summary>
        internal TAcc Conditional(TCtx a0, Folded<Expression, TAcc> a1, Folded<Expression, TAcc> a2, Folded<Expression, TAcc> a3, ImmutableArray<Position> a4) => fConditional.Invoke(a0).Invoke(a1).Invoke(a2).Invoke(a3).Invoke(a4);
        /// <summary>
        /// Two folded expressions, then positions.
        /// </summary>
        internal TAcc Index(TCtx a0, Folded<Expression, TAcc> a1, Folded<Expression, TAcc> a2, ImmutableArray<Position> a3) => fIndex.Invoke(a0).Invoke(a1).Invoke(a2).Invoke(a3);
        /// <summary>
        /// Same call shape as Index.
        /// </summary>
        internal TAcc Range(TCtx a0, Folded<Expression, TAcc> a1, Folded<Expression, TAcc> a2, ImmutableArray<Position> a3) => fRange.Invoke(a0).Invoke(a1).Invoke(a2).Invoke(a3);
        /// <summary>
        /// Text, then positions.
        /// </summary>
        internal TAcc DecimalLiteral(TCtx a0, string a1, ImmutableArray<Position> a2) => fDecimalLiteral.Invoke(a0).Invoke(a1).Invoke(a2);
        /// <summary>
        /// Text, then positions.
        /// </summary>
        internal TAcc TextLiteral(TCtx a0, string a1, ImmutableArray<Position> a2) => fTextLiteral.Invoke(a0).Invoke(a1).Invoke(a2);
        /// <summary>
        /// Text, then positions.
        /// </summary>
        internal TAcc TimeLiteral(TCtx a0, string a1, ImmutableArray<Position> a2) => fTimeLiteral.Invoke(a0).Invoke(a1).Invoke(a2);
        /// <summary>
        /// Context and positions, like False.
        /// </summary>
        internal TAcc True(TCtx a0, ImmutableArray<Position> a1) => fTrue.Invoke(a0).Invoke(a1);
    }

    /// <summary>The combiners for variables, parameters, procedures, events, code sections, types and annotations.</summary>
    [Serializable]
    public sealed class CodeCombiners<TCtx, TAcc>
    {
        /// <summary>
        /// Context-only combiner for an empty variable declaration list; Defaults gives the empty
        /// value.
        /// </summary>
        public readonly FSharpFunc<TCtx, TAcc> fVariableDeclarationEmpty;
        /// <summary>
        /// Takes two folded (declaration, scope) pairs with no positions; Defaults joins them in
        /// order.
        /// </summary>
        public readonly FSharpFunc<TCtx, FSharpFunc<Folded<Tuple<VariableDeclaration, VariableScope>, TAcc>, FSharpFunc<Folded<Tuple<VariableDeclaration, VariableScope>, TAcc>, TAcc>>> fVariableDeclarationSequence;
        /// <summary>
        /// Takes the folded annotations, the raw Identifier, the folded TypeDefinition, the raw
        /// VariableScope and positions. Defaults joins annotations then type; the name and scope
        /// pass unread.
        /// </summary>
        public readonly FSharpFunc<TCtx, FSharpFunc<Folded<FSharpList<Annotation>, TAcc>, FSharpFunc<Identifier, FSharpFunc<Folded<TypeDefinition, TAcc>, FSharpFunc<VariableScope, FSharpFunc<ImmutableArray<Position>, TAcc>>>>>> fVariableDeclaration;
        /// <summary>
        /// Takes an optional VariableAccessModifier, raw and None when absent, the folded
        /// VariableDeclaration and positions. Defaults passes the declaration's Result through and
        /// ignores the modifier.
        /// </summary>
        public readonly FSharpFunc<TCtx, FSharpFunc<FSharpOption<VariableAccessModifier>, FSharpFunc<Folded<VariableDeclaration, TAcc>, FSharpFunc<ImmutableArray<Position>, TAcc>>>> fVariableDeclarations;
        /// <summary>
        /// Takes the folded first declarations block and the folded rest of the list; Defaults
        /// joins head then tail.
        /// </summary>
        public readonly FSharpFunc<TCtx, FSharpFunc<Folded<VariableDeclarations, TAcc>, FSharpFunc<Folded<FSharpList<VariableDeclarations>, TAcc>, TAcc>>> fVariableDeclarationsList;
        /// <summary>
        /// Context-only combiner for an empty parameter list; Defaults gives the empty value.
        /// </summary>
        public readonly FSharpFunc<TCtx, TAcc> fParameterDeclarationEmpty;
        /// <summary>
        /// Joins two folded parameter declarations; unlike the variable sequence, this one also
        /// receives a positions array.
        /// </summary>
        public readonly FSharpFunc<TCtx, FSharpFunc<Folded<ParameterDeclaration, TAcc>, FSharpFunc<Folded<ParameterDeclaration, TAcc>, FSharpFunc<ImmutableArray<Position>, TAcc>>>> fParameterDeclarationSequence;
        /// <summary>
        /// Takes the raw ParameterEvaluation, the raw Identifier, the folded TypeDefinition and
        /// positions; Defaults passes the type's Result through.
        /// </summary>
        public readonly FSharpFunc<TCtx, FSharpFunc<ParameterEvaluation, FSharpFunc<Identifier, FSharpFunc<Folded<TypeDefinition, TAcc>, FSharpFunc<ImmutableArray<Position>, TAcc>>>>> fParameterDeclaration;
        /// <summary>
        /// Takes an optional folded VariableDeclarations, the folded statement and positions. When
        /// the option is None, which F# represents as null, Defaults puts empty in its place and
        /// calls join(empty, statement); with addition and a statement of 4 that is 0 + 4 = 4. It
        /// matches the statement alone only when join treats empty as neutral.
        /// </summary>
        public readonly FSharpFunc<TCtx, FSharpFunc<FSharpOption<Folded<VariableDeclarations, TAcc>>, FSharpFunc<Folded<Statement, TAcc>, FSharpFunc<ImmutableArray<Position>, TAcc>>>> fProcedureBody;
        /// <summary>
        /// Takes an optional raw Identifier and the folded TypeDefinition; Defaults passes the
        /// type's Result through and ignores the identifier.
        /// </summary>
        public readonly FSharpFunc<TCtx, FSharpFunc<FSharpOption<Identifier>, FSharpFunc<Folded<TypeDefinition, TAcc>, TAcc>>> fReturnType;
        /// <summary>
        /// Takes folded annotations, the raw ProcedureScope, the raw Identifier, folded parameters,
        /// the folded optional return type and positions. Defaults joins annotations, parameters
        /// and return type in that order. The option sits inside the Folded value here, so unlike
        /// fProcedureBody this argument is never null.
        /// </summary>
        public readonly FSharpFunc<TCtx, FSharpFunc<Folded<FSharpList<Annotation>, TAcc>, FSharpFunc<ProcedureScope, FSharpFunc<Identifier, FSharpFunc<Folded<ParameterDeclaration, TAcc>, FSharpFunc<Folded<FSharpOption<ReturnType>, TAcc>, FSharpFunc<ImmutableArray<Position>, TAcc>>>>>>> fProcedureHeader;
        /// <summary>
        /// Context-only combiner for an empty procedure list; Defaults gives the empty value.
        /// </summary>
        public readonly FSharpFunc<TCtx, TAcc> fProcedureDeclarationEmpty;
        /// <summary>
        /// Joins two folded procedure declarations with no positions; Defaults keeps argument
        /// order.
        /// </summary>
        public readonly FSharpFunc<TCtx, FSharpFunc<Folded<ProcedureDeclaration, TAcc>, FSharpFunc<Folded<ProcedureDeclaration, TAcc>, TAcc>>> fProcedureDeclarationSequence;
        /// <summary>
        /// Takes the raw ProcedureDeclaration node, the folded header tuple, the optional folded
        /// body tuple and positions. Defaults ignores the raw node and joins the header with the
        /// body, or with empty when the body option is None; with addition, a header of 3 and no
        /// body give 3 + 0 = 3.
        /// </summary>
        public readonly FSharpFunc<TCtx, FSharpFunc<ProcedureDeclaration, FSharpFunc<Folded<Tuple<FSharpList<Annotation>, ProcedureScope, Identifier, ParameterDeclaration, FSharpOption<ReturnType>, ImmutableArray<Position>>, TAcc>, FSharpFunc<FSharpOption<Folded<Tuple<FSharpOption<VariableDeclarations>, Statement, ImmutableArray<Position>>, TAcc>>, FSharpFunc<ImmutableArray<Position>, TAcc>>>>> fProcedureDeclaration;
        /// <summary>
        /// Takes folded annotations, the raw Identifier, folded parameters and positions; Defaults
        /// joins annotations then parameters.
        /// </summary>
        public readonly FSharpFunc<TCtx, FSharpFunc<Folded<FSharpList<Annotation>, TAcc>, FSharpFunc<Identifier, FSharpFunc<Folded<ParameterDeclaration, TAcc>, FSharpFunc<ImmutableArray<Position>, TAcc>>>>> fEventHeader;
        /// <summary>
        /// Context-only combiner for an empty event list; Defaults gives the empty value.
        /// </summary>
        public readonly FSharpFunc<TCtx, TAcc> fEventDeclarationEmpty;
        /// <summary>
        /// Joins two folded event declarations in order, with no positions.
        /// </summary>
        public readonly FSharpFunc<TCtx, FSharpFunc<Folded<EventDeclaration, TAcc>, FSharpFunc<Folded<EventDeclaration, TAcc>, TAcc>>> fEventDeclarationSequence;
        /// <summary>
        /// Takes only the folded header tuple, with no positions of its own; Defaults passes that
        /// Result through.
        /// </summary>
        public readonly FSharpFunc<TCtx, FSharpFunc<Folded<Tuple<FSharpList<Annotation>, Identifier, ParameterDeclaration, ImmutableArray<Position>>, TAcc>, TAcc>> fEventDeclaration;
        /// <summary>
        /// Takes the folded variable declaration blocks, the folded procedures, the folded events
        /// and positions. Defaults joins the three in that order; with addition, 1, 2 and 3 give 6.
        /// </summary>
        public readonly FSharpFunc<TCtx, FSharpFunc<Folded<FSharpList<VariableDeclarations>, TAcc>, FSharpFunc<Folded<ProcedureDeclaration, TAcc>, FSharpFunc<Folded<EventDeclaration, TAcc>, FSharpFunc<ImmutableArray<Position>, TAcc>>>>> fCode;
        /// <summary>
        /// Takes the raw TypeDefinition and the folded QualifiedName, then positions. Defaults
        /// passes the name's Result through, so a replaced fQualifiedName or fIdentifier shows up
        /// here.
        /// </summary>
        public readonly FSharpFunc<TCtx, FSharpFunc<TypeDefinition, FSharpFunc<Folded<QualifiedName, TAcc>, FSharpFunc<ImmutableArray<Position>, TAcc>>>> fTypeDotNet;
        /// <summary>
        /// Takes the raw TypeDefinition and the folded list of optional identifiers, then
        /// positions; Defaults passes the list's Result through.
        /// </summary>
        public readonly FSharpFunc<TCtx, FSharpFunc<TypeDefinition, FSharpFunc<Folded<FSharpList<FSharpOption<Identifier>>, TAcc>, FSharpFunc<ImmutableArray<Position>, TAcc>>>> fTypeOption;
        /// <summary>
        /// Receives a raw OptionValue and nothing folded; Defaults gives the empty value.
        /// </summary>
        public readonly FSharpFunc<TCtx, FSharpFunc<OptionValue, TAcc>> fOptionValue;
        /// <summary>
        /// Takes the folded first optional identifier and the folded rest; Defaults joins head then
        /// tail.
        /// </summary>
        public readonly FSharpFunc<TCtx, FSharpFunc<Folded<FSharpOption<Identifier>, TAcc>, FSharpFunc<Folded<FSharpList<FSharpOption<Identifier>>, TAcc>, TAcc>>> fOptionValues;
        /// <summary>
        /// Takes the raw TypeDefinition, a raw list of ints, the folded element TypeDefinition and
        /// positions. Defaults passes the element type's Result through and never reads the ints.
        /// </summary>
        public readonly FSharpFunc<TCtx, FSharpFunc<TypeDefinition, FSharpFunc<FSharpList<int>, FSharpFunc<Folded<TypeDefinition, TAcc>, FSharpFunc<ImmutableArray<Position>, TAcc>>>>> fTypeArray;
        /// <summary>
        /// Takes the raw TypeDefinition and two folded TypeDefinitions, then positions. Defaults
        /// joins them in order, so with string concatenation "k" and "v" give "kv".
        /// </summary>
        public readonly FSharpFunc<TCtx, FSharpFunc<TypeDefinition, FSharpFunc<Folded<TypeDefinition, TAcc>, FSharpFunc<Folded<TypeDefinition, TAcc>, FSharpFunc<ImmutableArray<Position>, TAcc>>>>> fTypeDictionary;
        /// <summary>
        /// Takes the raw TypeDefinition and one folded TypeDefinition, then positions; Defaults
        /// passes the folded Result through.
        /// </summary>
        public readonly FSharpFunc<TCtx, FSharpFunc<TypeDefinition, FSharpFunc<Folded<TypeDefinition, TAcc>, FSharpFunc<ImmutableArray<Position>, TAcc>>>> fTypeList;
        /// <summary>
        /// Takes only the raw TypeDefinition; Defaults gives the empty value, so such a type adds
        /// nothing to a default fold.
        /// </summary>
        public readonly FSharpFunc<TCtx, FSharpFunc<TypeDefinition, TAcc>> fTypeDefault;
        /// <summary>
        /// Takes the raw Identifier and the folded expression, then positions; Defaults passes the
        /// expression's Result through.
        /// </summary>
        public readonly FSharpFunc<TCtx, FSharpFunc<Identifier, FSharpFunc<Folded<Expression, TAcc>, FSharpFunc<ImmutableArray<Position>, TAcc>>>> fAnnotation;
        /// <summary>
        /// Takes the folded first annotation and the folded rest; Defaults joins head then tail.
        /// </summary>
        public readonly FSharpFunc<TCtx, FSharpFunc<Folded<Annotation, TAcc>, FSharpFunc<Folded<FSharpList<Annotation>, TAcc>, TAcc>>> fAnnotations;

        /// <summary>
        /// Stores each function in its field. Every Empty parameter has the type
        /// FSharpFunc&lt;TCtx, TAcc&gt;, and fTypeList and fTypeDotNet differ only in their second
        /// argument's type, so a misplaced Empty compiles silently while most other swaps do not.
        /// </summary>
        public CodeCombiners(FSharpFunc<TCtx, TAcc> fVariableDeclarationEmpty, FSharpFunc<TCtx, FSharpFunc<Folded<Tuple<VariableDeclaration, VariableScope>, TAcc>, FSharpFunc<Folded<Tuple<VariableDeclaration, VariableScope>, TAcc>, TAcc>>> fVariableDeclarationSequence, FSharpFunc<TCtx, FSharpFunc<Folded<FSharpList<Annotation>, TAcc>, FSharpFunc<Identifier, FSharpFunc<Folded<TypeDefinition, TAcc>, FSharpFunc<VariableScope, FSharpFunc<ImmutableArray<Position>, TAcc>>>>>> fVariableDeclaration, FSharpFunc<TCtx, FSharpFunc<FSharpOption<VariableAccessModifier>, FSharpFunc<Folded<VariableDeclaration, TAcc>, FSharpFunc<ImmutableArray<Position>, TAcc>>>> fVariableDeclarations, FSharpFunc<TCtx, FSharpFunc<Folded<VariableDeclarations, TAcc>, FSharpFunc<Folded<FSharpList<VariableDeclarations>, TAcc>, TAcc>>> fVariableDeclarationsList, FSharpFunc<TCtx, TAcc> fParameterDeclarationEmpty, FSharpFunc<TCtx, FSharpFunc<Folded<ParameterDeclaration, TAcc>, FSharpFunc<Folded<ParameterDeclaration, TAcc>, FSharpFunc<ImmutableArray<Position>, TAcc>>>> fParameterDeclarationSequence, FSharpFunc<TCtx, FSharpFunc<ParameterEvaluation, FSharpFunc<Identifier, FSharpFunc<Folded<TypeDefinition, TAcc>, FSharpFunc<ImmutableArray<Position>, TAcc>>>>> fParameterDeclaration, FSharpFunc<TCtx, FSharpFunc<FSharpOption<Folded<VariableDeclarations, TAcc>>, FSharpFunc<Folded<Statement, TAcc>, FSharpFunc<ImmutableArray<Position>, TAcc>>>> fProcedureBody, FSharpFunc<TCtx, FSharpFunc<FSharpOption<Identifier>, FSharpFunc<Folded<TypeDefinition, TAcc>, TAcc>>> fReturnType, FSharpFunc<TCtx, FSharpFunc<Folded<FSharpList<Annotation>, TAcc>, FSharpFunc<ProcedureScope, FSharpFunc<Identifier, FSharpFunc<Folded<ParameterDeclaration, TAcc>, FSharpFunc<Folded<FSharpOption<ReturnType>, TAcc>, FSharpFunc<ImmutableArray<Position>, TAcc>>>>>>> fProcedureHeader, FSharpFunc<TCtx, TAcc> fProcedureDeclarationEmpty, FSharpFunc<TCtx, FSharpFunc<Folded<ProcedureDeclaration, TAcc>, FSharpFunc<Folded<ProcedureDeclaration, TAcc>, TAcc>>> fProcedureDeclarationSequence, FSharpFunc<TCtx, FSharpFunc<ProcedureDeclaration, FSharpFunc<Folded<Tuple<FSharpList<Annotation>, ProcedureScope, Identifier, ParameterDeclaration, FSharpOption<ReturnType>, ImmutableArray<Position>>, TAcc>, FSharpFunc<FSharpOption<Folded<Tuple<FSharpOption<VariableDeclarations>, Statement, ImmutableArray<Position>>, TAcc>>, FSharpFunc<ImmutableArray<Position>, TAcc>>>>> fProcedureDeclaration, FSharpFunc<TCtx, FSharpFunc<Folded<FSharpList<Annotation>, TAcc>, FSharpFunc<Identifier, FSharpFunc<Folded<ParameterDeclaration, TAcc>, FSharpFunc<ImmutableArray<Position>, TAcc>>>>> fEventHeader, FSharpFunc<TCtx, TAcc> fEventDeclarationEmpty, FSharpFunc<TCtx, FSharpFunc<Folded<EventDeclaration, TAcc>, FSharpFunc<Folded<EventDeclaration, TAcc>, TAcc>>> fEventDeclarationSequence, FSharpFunc<TCtx, FSharpFunc<Folded<Tuple<FSharpList<Annotation>, Identifier, ParameterDeclaration, ImmutableArray<Position>>, TAcc>, TAcc>> fEventDeclaration, FSharpFunc<TCtx, FSharpFunc<Folded<FSharpList<VariableDeclarations>, TAcc>, FSharpFunc<Folded<ProcedureDeclaration, TAcc>, FSharpFunc<Folded<EventDeclaration, TAcc>, FSharpFunc<ImmutableArray<Position>, TAcc>>>>> fCode, FSharpFunc<TCtx, FSharpFunc<TypeDefinition, FSharpFunc<Folded<QualifiedName, TAcc>, FSharpFunc<ImmutableArray<Position>, TAcc>>>> fTypeDotNet, FSharpFunc<TCtx, FSharpFunc<TypeDefinition, FSharpFunc<Folded<FSharpList<FSharpOption<Identifier>>, TAcc>, FSharpFunc<ImmutableArray<Position>, TAcc>>>> fTypeOption, FSharpFunc<TCtx, FSharpFunc<OptionValue, TAcc>> fOptionValue, FSharpFunc<TCtx, FSharpFunc<Folded<FSharpOption<Identifier>, TAcc>, FSharpFunc<Folded<FSharpList<FSharpOption<Identifier>>, TAcc>, TAcc>>> fOptionValues, FSharpFunc<TCtx, FSharpFunc<TypeDefinition, FSharpFunc<FSharpList<int>, FSharpFunc<Folded<TypeDefinition, TAcc>, FSharpFunc<ImmutableArray<Position>, TAcc>>>>> fTypeArray, FSharpFunc<TCtx, FSharpFunc<TypeDefinition, FSharpFunc<Folded<TypeDefinition, TAcc>, FSharpFunc<Folded<TypeDefinition, TAcc>, FSharpFunc<ImmutableArray<Position>, TAcc>>>>> fTypeDictionary, FSharpFunc<TCtx, FSharpFunc<TypeDefinition, FSharpFunc<Folded<TypeDefinition, TAcc>, FSharpFunc<ImmutableArray<Position>, TAcc>>>> fTypeList, FSharpFunc<TCtx, FSharpFunc<TypeDefinition, TAcc>> fTypeDefault, FSharpFunc<TCtx, FSharpFunc<Identifier, FSharpFunc<Folded<Expression, TAcc>, FSharpFunc<ImmutableArray<Position>, TAcc>>>> fAnnotation, FSharpFunc<TCtx, FSharpFunc<Folded<Annotation, TAcc>, FSharpFunc<Folded<FSharpList<Annotation>, TAcc>, TAcc>>> fAnnotations)
        {
            // Set once here; the readonly fields keep these functions for the life of the
            // instance.
            this.fVariableDeclarationEmpty = fVariableDeclarationEmpty;
            this.fVariableDeclarationSequence = fVariableDeclarationSequence;
            this.fVariableDeclaration = fVariableDeclaration;
            this.fVariableDeclarations = fVariableDeclarations;
            this.fVariableDeclarationsList = fVariableDeclarationsList;
            this.fParameterDeclarationEmpty = fParameterDeclarationEmpty;
            this.fParameterDeclarationSequence = fParameterDeclarationSequence;
            this.fParameterDeclaration = fParameterDeclaration;
            this.fProcedureBody = fProcedureBody;
            this.fReturnType = fReturnType;
            this.fProcedureHeader = fProcedureHeader;
            this.fProcedureDeclarationEmpty = fProcedureDeclarationEmpty;
            this.fProcedureDeclarationSequence = fProcedureDeclarationSequence;
            this.fProcedureDeclaration = fProcedureDeclaration;
            this.fEventHeader = fEventHeader;
            this.fEventDeclarationEmpty = fEventDeclarationEmpty;
            this.fEventDeclarationSequence = fEventDeclarationSequence;
            this.fEventDeclaration = fEventDeclaration;
            this.fCode = fCode;
            this.fTypeDotNet = fTypeDotNet;
            this.fTypeOption = fTypeOption;
            this.fOptionValue = fOptionValue;
            this.fOptionValues = fOptionValues;
            this.fTypeArray = fTypeArray;
            this.fTypeDictionary = fTypeDictionary;
            this.fTypeList = fTypeList;
            this.fTypeDefault = fTypeDefault;
            this.fAnnotation = fAnnotation;
            this.fAnnotations = fAnnotations;
        }

        /// <summary>
        /// One Invoke with the context.
        /// </summary>
        internal TAcc VariableDeclarationEmpty(TCtx a0) => fVariableDeclarationEmpty.Invoke(a0);
        /// <summary>
        /// Two folded pairs of one type; the caller's order decides which is joined first.
        /// </summary>
        internal TAcc VariableDeclarationSequence(TCtx a0, Folded<Tuple<VariableDeclaration, VariableScope>, TAcc> a1, Folded<Tuple<VariableDeclaration, VariableScope>, TAcc> a2) => fVariableDeclarationSequence.Invoke(a0).Invoke(a1).Invoke(a2);
        /// <summary>
        /// Six steps, alternating folded and raw parts as the field type lays them out.
        /// </summary>
        internal TAcc VariableDeclaration(TCtx a0, Folded<FSharpList<Annotation>, TAcc> a1, Identifier a2, Folded<TypeDefinition, TAcc> a3, VariableScope a4, ImmutableArray<Position> a5) => fVariableDeclaration.Invoke(a0).Invoke(a1).Invoke(a2).Invoke(a3).Invoke(a4).Invoke(a5);
        /// <summary>
        /// The optional modifier goes in as it is, None included.
        /// </summary>
        internal TAcc VariableDeclarations(TCtx a0, FSharpOption<VariableAccessModifier> a1, Folded<VariableDeclaration, TAcc> a2, ImmutableArray<Position> a3) => fVariableDeclarations.Invoke(a0).Invoke(a1).Invoke(a2).Invoke(a3);
        /// <summary>
        /// Head block, then the folded tail.
        /// </summary>
        internal TAcc VariableDeclarationsList(TCtx a0, Folded<VariableDeclarations, TAcc> a1, Folded<FSharpList<VariableDeclarations>, TAcc> a2) => fVariableDeclarationsList.Invoke(a0).Invoke(a1).Invoke(a2);
        /// <summary>
        /// One Invoke with the context.
        /// </summary>
        internal TAcc ParameterDeclarationEmpty(TCtx a0) => fParameterDeclarationEmpty.Invoke(a0);
        /// <summary>
        /// Both parameter arguments share a type; order comes only from the caller.
        /// </summary>
        internal TAcc ParameterDeclarationSequence(TCtx a0, Folded<ParameterDeclaration, TAcc> a1, Folded<ParameterDeclaration, TAcc> a2, ImmutableArray<Position> a3) => fParameterDeclarationSequence.Invoke(a0).Invoke(a1).Invoke(a2).Invoke(a3);
        /// <summary>
        /// Evaluation mode and name raw, type folded, then positions.
        /// </summary>
        internal TAcc ParameterDeclaration(TCtx a0, ParameterEvaluation a1, Identifier a2, Folded<TypeDefinition, TAcc> a3, ImmutableArray<Position> a4) => fParameterDeclaration.Invoke(a0).Invoke(a1).Invoke(a2).Invoke(a3).Invoke(a4);
        /// <summary>
        /// a1 may be None; it is passed on without any check, so the stored function must handle
        /// the null.
        /// </summary>
        internal TAcc ProcedureBody(TCtx a0, FSharpOption<Folded<VariableDeclarations, TAcc>> a1, Folded<Statement, TAcc> a2, ImmutableArray<Position> a3) => fProcedureBody.Invoke(a0).Invoke(a1).Invoke(a2).Invoke(a3);
        /// <summary>
        /// Optional name, then the folded type.
        /// </summary>
        internal TAcc ReturnType(TCtx a0, FSharpOption<Identifier> a1, Folded<TypeDefinition, TAcc> a2) => fReturnType.Invoke(a0).Invoke(a1).Invoke(a2);
        /// <summary>
        /// Seven steps, the header's parts in field order.
        /// </summary>
        internal TAcc ProcedureHeader(TCtx a0, Folded<FSharpList<Annotation>, TAcc> a1, ProcedureScope a2, Identifier a3, Folded<ParameterDeclaration, TAcc> a4, Folded<FSharpOption<ReturnType>, TAcc> a5, ImmutableArray<Position> a6) => fProcedureHeader.Invoke(a0).Invoke(a1).Invoke(a2).Invoke(a3).Invoke(a4).Invoke(a5).Invoke(a6);
        /// <summary>
        /// One Invoke with the context.
        /// </summary>
        internal TAcc ProcedureDeclarationEmpty(TCtx a0) => fProcedureDeclarationEmpty.Invoke(a0);
        /// <summary>
        /// Two folded procedures, no positions.
        /// </summary>
        internal TAcc ProcedureDeclarationSequence(TCtx a0, Folded<ProcedureDeclaration, TAcc> a1, Folded<ProcedureDeclaration, TAcc> a2) => fProcedureDeclarationSequence.Invoke(a0).Invoke(a1).Invoke(a2);
        /// <summary>
        /// The raw node goes in first, ahead of the folded header, the optional body and positions.
        /// </summary>
        internal TAcc ProcedureDeclaration(TCtx a0, ProcedureDeclaration a1, Folded<Tuple<FSharpList<Annotation>, ProcedureScope, Identifier, ParameterDeclaration, FSharpOption<ReturnType>, ImmutableArray<Position>>, TAcc> a2, FSharpOption<Folded<Tuple<FSharpOption<VariableDeclarations>, Statement, ImmutableArray<Position>>, TAcc>> a3, ImmutableArray<Position> a4) => fProcedureDeclaration.Invoke(a0).Invoke(a1).Invoke(a2).Invoke(a3).Invoke(a4);
        /// <summary>
        /// Annotations, name, parameters, positions.
        /// </summary>
        internal TAcc EventHeader(TCtx a0, Folded<FSharpList<Annotation>, TAcc> a1, Identifier a2, Folded<ParameterDeclaration, TAcc> a3, ImmutableArray<Position> a4) => fEventHeader.Invoke(a0).Invoke(a1).Invoke(a2).Invoke(a3).Invoke(a4);
        /// <summary>
        /// One Invoke with the context.
        /// </summary>
        internal TAcc EventDeclarationEmpty(TCtx a0) => fEventDeclarationEmpty.Invoke(a0);
        /// <summary>
        /// Two folded events of one type.
        /// </summary>
        internal TAcc EventDeclarationSequence(TCtx a0, Folded<EventDeclaration, TAcc> a1, Folded<EventDeclaration, TAcc> a2) => fEventDeclarationSequence.Invoke(a0).Invoke(a1).Invoke(a2);
        /// <summary>
        /// A single folded header tuple after the context.
        /// </summary>
        internal TAcc EventDeclaration(TCtx a0, Folded<Tuple<FSharpList<Annotation>, Identifier, ParameterDeclaration, ImmutableArray<Position>>, TAcc> a1) => fEventDeclaration.Invoke(a0).Invoke(a1);
        /// <summary>
        /// Variables, procedures, events, then positions.
        /// </summary>
        internal TAcc Code(TCtx a0, Folded<FSharpList<VariableDeclarations>, TAcc> a1, Folded<ProcedureDeclaration, TAcc> a2, Folded<EventDeclaration, TAcc> a3, ImmutableArray<Position> a4) => fCode.Invoke(a0).Invoke(a1).Invoke(a2).Invoke(a3).Invoke(a4);
        /// <summary>
        /// Raw type, folded name, positions.
        /// </summary>
        internal TAcc TypeDotNet(TCtx a0, TypeDefinition a1, Folded<QualifiedName, TAcc> a2, ImmutableArray<Position> a3) => fTypeDotNet.Invoke(a0).Invoke(a1).Invoke(a2).Invoke(a3);
        /// <summary>
        /// Raw type, folded option list, positions.
        /// </summary>
        internal TAcc TypeOption(TCtx a0, TypeDefinition a1, Folded<FSharpList<FSharpOption<Identifier>>, TAcc> a2, ImmutableArray<Position> a3) => fTypeOption.Invoke(a0).Invoke(a1).Invoke(a2).Invoke(a3);
        /// <summary>
        /// The raw OptionValue as the only part.
        /// </summary>
        internal TAcc OptionValue(TCtx a0, OptionValue a1) => fOptionValue.Invoke(a0).Invoke(a1);
        /// <summary>
        /// Folded head, then folded tail.
        /// </summary>
        internal TAcc OptionValues(TCtx a0, Folded<FSharpOption<Identifier>, TAcc> a1, Folded<FSharpList<FSharpOption<Identifier>>, TAcc> a2) => fOptionValues.Invoke(a0).Invoke(a1).Invoke(a2);
        /// <summary>
        /// Raw type, raw int list, folded element type, positions.
        /// </summary>
        internal TAcc TypeArray(TCtx a0, TypeDefinition a1, FSharpList<int> a2, Folded<TypeDefinition, TAcc> a3, ImmutableArray<Position> a4) => fTypeArray.Invoke(a0).Invoke(a1).Invoke(a2).Invoke(a3).Invoke(a4);
        /// <summary>
        /// a2 and a3 share a type, so their order rests on the caller.
        /// </summary>
        internal TAcc TypeDictionary(TCtx a0, TypeDefinition a1, Folded<TypeDefinition, TAcc> a2, Folded<TypeDefinition, TAcc> a3, ImmutableArray<Position> a4) => fTypeDictionary.Invoke(a0).Invoke(a1).Invoke(a2).Invoke(a3).Invoke(a4);
        /// <summary>
        /// Raw type, folded type, positions.
        /// </summary>
        internal TAcc TypeList(TCtx a0, TypeDefinition a1, Folded<TypeDefinition, TAcc> a2, ImmutableArray<Position> a3) => fTypeList.Invoke(a0).Invoke(a1).Invoke(a2).Invoke(a3);
        /// <summary>
        /// The raw type as the only part.
        /// </summary>
        internal TAcc TypeDefault(TCtx a0, TypeDefinition a1) => fTypeDefault.Invoke(a0).Invoke(a1);
        /// <summary>
        /// Raw name, folded expression, positions.
        /// </summary>
        internal TAcc Annotation(TCtx a0, Identifier a1, Folded<Expression, TAcc> a2, ImmutableArray<Position> a3) => fAnnotation.Invoke(a0).Invoke(a1).Invoke(a2).Invoke(a3);
        /// <summary>
        /// Folded head annotation, then the folded tail.
        /// </summary>
        internal TAcc Annotations(TCtx a0, Folded<Annotation, TAcc> a1, Folded<FSharpList<Annotation>, TAcc> a2) => fAnnotations.Invoke(a0).Invoke(a1).Invoke(a2);
    }

    /// <summary>The combiners for properties, permissions, table relations, conditions, filters, calculation formulas and sort orders.</summary>
    [Serializable]
    public sealed class PropertyCombiners<TCtx, TAcc>
    {
        /// <summary>
        /// Context-only combiner for an empty permission list; Defaults gives the empty value.
        /// </summary>
        public readonly FSharpFunc<TCtx, TAcc> fPermissionEmpty;
        /// <summary>
        /// Joins two folded permissions and receives positions; Defaults joins them in argument
        /// order.
        /// </summary>
        public readonly FSharpFunc<TCtx, FSharpFunc<Folded<Permission, TAcc>, FSharpFunc<Folded<Permission, TAcc>, FSharpFunc<ImmutableArray<Position>, TAcc>>>> fPermissionSequence;
        /// <summary>
        /// Takes the raw Property, the raw PermissionInfo and positions, with nothing folded;
        /// Defaults gives the empty value.
        /// </summary>
        public readonly FSharpFunc<TCtx, FSharpFunc<Property, FSharpFunc<PermissionInfo, FSharpFunc<ImmutableArray<Position>, TAcc>>>> fPermission;
        /// <summary>
        /// Context-only combiner for an empty property list; Defaults gives the empty value.
        /// </summary>
        public readonly FSharpFunc<TCtx, TAcc> fPropertyEmpty;
        /// <summary>
        /// Joins two folded properties, with positions; Defaults keeps argument order.
        /// </summary>
        public readonly FSharpFunc<TCtx, FSharpFunc<Folded<Property, TAcc>, FSharpFunc<Folded<Property, TAcc>, FSharpFunc<ImmutableArray<Position>, TAcc>>>> fPropertySequence;
        /// <summary>
        /// Takes the raw Property, its key Identifier and positions; Defaults gives the empty
        /// value.
        /// </summary>
        public readonly FSharpFunc<TCtx, FSharpFunc<Property, FSharpFunc<Identifier, FSharpFunc<ImmutableArray<Position>, TAcc>>>> fKeyOnlyProperty;
        /// <summary>
        /// Takes the raw Property, its key, the value as a string and positions; Defaults gives the
        /// empty value. fEnumLiteralProperty has the identical type.
        /// </summary>
        public readonly FSharpFunc<TCtx, FSharpFunc<Property, FSharpFunc<Identifier, FSharpFunc<string, FSharpFunc<ImmutableArray<Position>, TAcc>>>>> fStringProperty;
        /// <summary>
        /// Same type and default as fStringProperty: nothing folded, so the empty value.
        /// </summary>
        public readonly FSharpFunc<TCtx, FSharpFunc<Property, FSharpFunc<Identifier, FSharpFunc<string, FSharpFunc<ImmutableArray<Position>, TAcc>>>>> fEnumLiteralProperty;
        /// <summary>
        /// Takes a raw list of strings as the value; Defaults gives the empty value.
        /// </summary>
        public readonly FSharpFunc<TCtx, FSharpFunc<Property, FSharpFunc<Identifier, FSharpFunc<FSharpList<string>, FSharpFunc<ImmutableArray<Position>, TAcc>>>>> fOptionStringProperty;
        /// <summary>
        /// Takes a string value and optional raw LabelAttributes; Defaults gives the empty value
        /// and reads neither.
        /// </summary>
        public readonly FSharpFunc<TCtx, FSharpFunc<Property, FSharpFunc<Identifier, FSharpFunc<string, FSharpFunc<FSharpOption<LabelAttributes>, FSharpFunc<ImmutableArray<Position>, TAcc>>>>>> fLabelProperty;
        /// <summary>
        /// Takes the folded list of optional identifiers as the value; Defaults passes its Result
        /// through, so this value-carrying property does feed folded results upward.
        /// </summary>
        public readonly FSharpFunc<TCtx, FSharpFunc<Property, FSharpFunc<Identifier, FSharpFunc<Folded<FSharpList<FSharpOption<Identifier>>, TAcc>, FSharpFunc<ImmutableArray<Position>, TAcc>>>>> fOptionValuesProperty;
        /// <summary>
        /// Takes a raw list of IdentifierEqualsString pairs; Defaults gives the empty value.
        /// </summary>
        public readonly FSharpFunc<TCtx, FSharpFunc<Property, FSharpFunc<Identifier, FSharpFunc<FSharpList<IdentifierEqualsString>, FSharpFunc<ImmutableArray<Position>, TAcc>>>>> fMultiLanguageProperty;
        /// <summary>
        /// Takes a raw list of QualifiedNameEqualsQualifiedName pairs. Their names arrive raw, not
        /// as Folded results, so Defaults gives the empty value and a replaced fQualifiedName adds
        /// nothing here.
        /// </summary>
        public readonly FSharpFunc<TCtx, FSharpFunc<Property, FSharpFunc<Identifier, FSharpFunc<FSharpList<QualifiedNameEqualsQualifiedName>, FSharpFunc<ImmutableArray<Position>, TAcc>>>>> fLinkProperty;
        /// <summary>
        /// Takes an int value; Defaults gives the empty value.
        /// </summary>
        public readonly FSharpFunc<TCtx, FSharpFunc<Property, FSharpFunc<Identifier, FSharpFunc<int, FSharpFunc<ImmutableArray<Position>, TAcc>>>>> fIntProperty;
        /// <summary>
        /// Takes a bool value; Defaults gives the empty value.
        /// </summary>
        public readonly FSharpFunc<TCtx, FSharpFunc<Property, FSharpFunc<Identifier, FSharpFunc<bool, FSharpFunc<ImmutableArray<Position>, TAcc>>>>> fBooleanProperty;
        /// <summary>
        /// Takes a raw ObjectReference; Defaults gives the empty value.
        /// </summary>
        public readonly FSharpFunc<TCtx, FSharpFunc<Property, FSharpFunc<Identifier, FSharpFunc<ObjectReference, FSharpFunc<ImmutableArray<Position>, TAcc>>>>> fObjectReferenceProperty;
        /// <summary>
        /// Takes a raw list of ObjectReference values; Defaults gives the empty value.
        /// </summary>
        public readonly FSharpFunc<TCtx, FSharpFunc<Property, FSharpFunc<Identifier, FSharpFunc<FSharpList<ObjectReference>, FSharpFunc<ImmutableArray<Position>, TAcc>>>>> fObjectReferenceListProperty;
        /// <summary>
        /// Takes the folded Permission value; Defaults passes its Result through, so results from
        /// fPermissionSequence and fPermission surface here.
        /// </summary>
        public readonly FSharpFunc<TCtx, FSharpFunc<Property, FSharpFunc<Identifier, FSharpFunc<Folded<Permission, TAcc>, FSharpFunc<ImmutableArray<Position>, TAcc>>>>> fPermissionProperty;
        /// <summary>
        /// Takes the folded expression, a single Position and the positions array; Defaults passes
        /// the expression's Result through. fFormulaProperty has the identical type.
        /// </summary>
        public readonly FSharpFunc<TCtx, FSharpFunc<Property, FSharpFunc<Identifier, FSharpFunc<Folded<Expression, TAcc>, FSharpFunc<Position, FSharpFunc<ImmutableArray<Position>, TAcc>>>>>> fExpressionProperty;
        /// <summary>
        /// Same type and default as fExpressionProperty: the expression's Result, with both
        /// positions dropped.
        /// </summary>
        public readonly FSharpFunc<TCtx, FSharpFunc<Property, FSharpFunc<Identifier, FSharpFunc<Folded<Expression, TAcc>, FSharpFunc<Position, FSharpFunc<ImmutableArray<Position>, TAcc>>>>>> fFormulaProperty;
        /// <summary>
        /// Takes the folded list of table relations; Defaults passes its Result through.
        /// </summary>
        public readonly FSharpFunc<TCtx, FSharpFunc<Property, FSharpFunc<Identifier, FSharpFunc<Folded<FSharpList<TableRelation>, TAcc>, FSharpFunc<ImmutableArray<Position>, TAcc>>>>> fTableRelationProperty;
        /// <summary>
        /// Takes the folded ViewExpression; Defaults passes its Result through.
        /// </summary>
        public readonly FSharpFunc<TCtx, FSharpFunc<Property, FSharpFunc<Identifier, FSharpFunc<Folded<ViewExpression, TAcc>, FSharpFunc<ImmutableArray<Position>, TAcc>>>>> fViewProperty;
        /// <summary>
        /// Takes the folded list of order-by expressions; Defaults passes its Result through.
        /// </summary>
        public readonly FSharpFunc<TCtx, FSharpFunc<Property, FSharpFunc<Identifier, FSharpFunc<Folded<FSharpList<OrderByExpression>, TAcc>, FSharpFunc<ImmutableArray<Position>, TAcc>>>>> fOrderByProperty;
        /// <summary>
        /// Takes the folded condition list; Defaults passes its Result through.
        /// </summary>
        public readonly FSharpFunc<TCtx, FSharpFunc<Property, FSharpFunc<Identifier, FSharpFunc<Folded<FSharpList<Condition>, TAcc>, FSharpFunc<ImmutableArray<Position>, TAcc>>>>> fConditionsProperty;
        /// <summary>
        /// Takes the folded CalcFormula; Defaults passes its Result through.
        /// </summary>
        public readonly FSharpFunc<TCtx, FSharpFunc<Property, FSharpFunc<Identifier, FSharpFunc<Folded<CalcFormula, TAcc>, FSharpFunc<ImmutableArray<Position>, TAcc>>>>> fCalcFormulaProperty;
        /// <summary>
        /// Takes the folded identifier list; Defaults passes its Result through.
        /// </summary>
        public readonly FSharpFunc<TCtx, FSharpFunc<Property, FSharpFunc<Identifier, FSharpFunc<Folded<FSharpList<Identifier>, TAcc>, FSharpFunc<ImmutableArray<Position>, TAcc>>>>> fFieldListProperty;
        /// <summary>
        /// Takes one folded Identifier; Defaults passes its Result through.
        /// </summary>
        public readonly FSharpFunc<TCtx, FSharpFunc<Property, FSharpFunc<Identifier, FSharpFunc<Folded<Identifier, TAcc>, FSharpFunc<ImmutableArray<Position>, TAcc>>>>> fSourceFieldProperty;
        /// <summary>
        /// Takes the raw Property, folded annotations, the raw Identifier, folded parameters, the
        /// folded optional return type, the folded body tuple and positions. Defaults joins
        /// annotations, parameters, return type and body in that order; with addition, 1, 2, 0 and
        /// 5 give 8.
        /// </summary>
        public readonly FSharpFunc<TCtx, FSharpFunc<Property, FSharpFunc<Folded<FSharpList<Annotation>, TAcc>, FSharpFunc<Identifier, FSharpFunc<Folded<ParameterDeclaration, TAcc>, FSharpFunc<Folded<FSharpOption<ReturnType>, TAcc>, FSharpFunc<Folded<Tuple<FSharpOption<VariableDeclarations>, Statement, ImmutableArray<Position>>, TAcc>, FSharpFunc<ImmutableArray<Position>, TAcc>>>>>>>> fTriggerProperty;
        /// <summary>
        /// Takes one folded Property and positions; Defaults passes its Result through.
        /// </summary>
        public readonly FSharpFunc<TCtx, FSharpFunc<Folded<Property, TAcc>, FSharpFunc<ImmutableArray<Position>, TAcc>>> fPropertyItem;
        /// <summary>
        /// Takes the folded first relation and the folded rest; Defaults joins head then tail.
        /// </summary>
        public readonly FSharpFunc<TCtx, FSharpFunc<Folded<TableRelation, TAcc>, FSharpFunc<Folded<FSharpList<TableRelation>, TAcc>, TAcc>>> fTableRelations;
        /// <summary>
        /// Takes a folded condition list, the folded QualifiedName and a second folded condition
        /// list. Both lists have one type, so only position tells them apart; Defaults joins all
        /// three in argument order.
        /// </summary>
        public readonly FSharpFunc<TCtx, FSharpFunc<Folded<FSharpList<Condition>, TAcc>, FSharpFunc<Folded<QualifiedName, TAcc>, FSharpFunc<Folded<FSharpList<Condition>, TAcc>, TAcc>>>> fTableRelation;
        /// <summary>
        /// Takes the folded first condition and the folded rest; Defaults joins head then tail.
        /// </summary>
        public readonly FSharpFunc<TCtx, FSharpFunc<Folded<Condition, TAcc>, FSharpFunc<Folded<FSharpList<Condition>, TAcc>, TAcc>>> fConditions;
        /// <summary>
        /// Takes the folded Identifier and the folded ConditionExpression; Defaults joins
        /// identifier before expression.
        /// </summary>
        public readonly FSharpFunc<TCtx, FSharpFunc<Folded<Identifier, TAcc>, FSharpFunc<Folded<ConditionExpression, TAcc>, TAcc>>> fCondition;
        /// <summary>
        /// Takes one folded expression; Defaults passes its Result through. fAtomicFilterExpression
        /// and fRangeFromFilterExpression have the identical type.
        /// </summary>
        public readonly FSharpFunc<TCtx, FSharpFunc<Folded<Expression, TAcc>, TAcc>> fConstCondition;
        /// <summary>
        /// Takes one folded FilterExpression; Defaults passes its Result through.
        /// </summary>
        public readonly FSharpFunc<TCtx, FSharpFunc<Folded<FilterExpression, TAcc>, TAcc>> fFilterCondition;
        /// <summary>
        /// Takes one folded expression; Defaults passes its Result through.
        /// </summary>
        public readonly FSharpFunc<TCtx, FSharpFunc<Folded<Expression, TAcc>, TAcc>> fAtomicFilterExpression;
        /// <summary>
        /// Takes a raw string and a folded expression; Defaults passes the expression's Result
        /// through and never reads the string.
        /// </summary>
        public readonly FSharpFunc<TCtx, FSharpFunc<string, FSharpFunc<Folded<Expression, TAcc>, TAcc>>> fUnaryFilterExpression;
        /// <summary>
        /// Same type and default as fConstCondition: the expression's Result.
        /// </summary>
        public readonly FSharpFunc<TCtx, FSharpFunc<Folded<Expression, TAcc>, TAcc>> fRangeFromFilterExpression;
        /// <summary>
        /// Takes a folded expression, a raw string and a second folded expression; Defaults joins
        /// the two expressions in order and drops the string.
        /// </summary>
        public readonly FSharpFunc<TCtx, FSharpFunc<Folded<Expression, TAcc>, FSharpFunc<string, FSharpFunc<Folded<Expression, TAcc>, TAcc>>>> fSimpleBinaryFilterExpression;
        /// <summary>
        /// The same pattern over folded FilterExpressions, which may nest: both sides joined in
        /// order, string dropped.
        /// </summary>
        public readonly FSharpFunc<TCtx, FSharpFunc<Folded<FilterExpression, TAcc>, FSharpFunc<string, FSharpFunc<Folded<FilterExpression, TAcc>, TAcc>>>> fCompositeBinaryFilterExpression;
        /// <summary>
        /// Takes a folded Identifier and an optional raw FieldFilterExpressionExtra; Defaults
        /// returns only the identifier's Result.
        /// </summary>
        public readonly FSharpFunc<TCtx, FSharpFunc<Folded<Identifier, TAcc>, FSharpFunc<FSharpOption<FieldFilterExpressionExtra>, TAcc>>> fFieldCondition;
        /// <summary>
        /// Takes two folded identifiers; Defaults joins them in order, so which one is first rests
        /// on the caller.
        /// </summary>
        public readonly FSharpFunc<TCtx, FSharpFunc<Folded<Identifier, TAcc>, FSharpFunc<Folded<Identifier, TAcc>, TAcc>>> fDataItemFieldCondition;
        /// <summary>
        /// Takes a raw CalcMethod, a bool, the folded QualifiedName and the folded condition list.
        /// Defaults joins name then conditions; with addition, 2 and 3 give 5.
        /// </summary>
        public readonly FSharpFunc<TCtx, FSharpFunc<CalcMethod, FSharpFunc<bool, FSharpFunc<Folded<QualifiedName, TAcc>, FSharpFunc<Folded<FSharpList<Condition>, TAcc>, TAcc>>>>> fCalcFormula;
        /// <summary>
        /// Takes the folded first order-by expression and the folded rest; Defaults joins head then
        /// tail.
        /// </summary>
        public readonly FSharpFunc<TCtx, FSharpFunc<Folded<OrderByExpression, TAcc>, FSharpFunc<Folded<FSharpList<OrderByExpression>, TAcc>, TAcc>>> fOrderByExpressions;
        /// <summary>
        /// Takes a raw SortDirection and the folded identifier list; Defaults passes the list's
        /// Result through.
        /// </summary>
        public readonly FSharpFunc<TCtx, FSharpFunc<SortDirection, FSharpFunc<Folded<FSharpList<Identifier>, TAcc>, TAcc>>> fOrderByExpression;
        /// <summary>
        /// Takes the folded identifier list, an optional raw SortDirection and the folded condition
        /// list. Defaults joins the list and the conditions, skipping the direction whether or not
        /// it is None.
        /// </summary>
        public readonly FSharpFunc<TCtx, FSharpFunc<Folded<FSharpList<Identifier>, TAcc>, FSharpFunc<FSharpOption<SortDirection>, FSharpFunc<Folded<FSharpList<Condition>, TAcc>, TAcc>>>> fViewExpression;

        /// <summary>
        /// Stores each function in its field. The parameter list holds several same-typed groups,
        /// such as fStringProperty with fEnumLiteralProperty, fExpressionProperty with
        /// fFormulaProperty, and the three single-expression filter combiners. A swap within a
        /// group compiles and only changes which node kind gets which function.
        /// </summary>
        public PropertyCombiners(FSharpFunc<TCtx, TAcc> fPermissionEmpty, FSharpFunc<TCtx, FSharpFunc<Folded<Permission, TAcc>, FSharpFunc<Folded<Permission, TAcc>, FSharpFunc<ImmutableArray<Position>, TAcc>>>> fPermissionSequence, FSharpFunc<TCtx, FSharpFunc<Property, FSharpFunc<PermissionInfo, FSharpFunc<ImmutableArray<Position>, TAcc>>>> fPermission, FSharpFunc<TCtx, TAcc> fPropertyEmpty, FSharpFunc<TCtx, FSharpFunc<Folded<Property, TAcc>, FSharpFunc<Folded<Property, TAcc>, FSharpFunc<ImmutableArray<Position>, TAcc>>>> fPropertySequence, FSharpFunc<TCtx, FSharpFunc<Property, FSharpFunc<Identifier, FSharpFunc<ImmutableArray<Position>, TAcc>>>> fKeyOnlyProperty, FSharpFunc<TCtx, FSharpFunc<Property, FSharpFunc<Identifier, FSharpFunc<string, FSharpFunc<ImmutableArray<Position>, TAcc>>>>> fStringProperty, FSharpFunc<TCtx, FSharpFunc<Property, FSharpFunc<Identifier, FSharpFunc<string, FSharpFunc<ImmutableArray<Position>, TAcc>>>>> fEnumLiteralProperty, FSharpFunc<TCtx, FSharpFunc<Property, FSharpFunc<Identifier, FSharpFunc<FSharpList<string>, FSharpFunc<ImmutableArray<Position>, TAcc>>>>> fOptionStringProperty, FSharpFunc<TCtx, FSharpFunc<Property, FSharpFunc<Identifier, FSharpFunc<string, FSharpFunc<FSharpOption<LabelAttributes>, FSharpFunc<ImmutableArray<Position>, TAcc>>>>>> fLabelProperty, FSharpFunc<TCtx, FSharpFunc<Property, FSharpFunc<Identifier, FSharpFunc<Folded<FSharpList<FSharpOption<Identifier>>, TAcc>, FSharpFunc<ImmutableArray<Position>, TAcc>>>>> fOptionValuesProperty, FSharpFunc<TCtx, FSharpFunc<Property, FSharpFunc<Identifier, FSharpFunc<FSharpList<IdentifierEqualsString>, FSharpFunc<ImmutableArray<Position>, TAcc>>>>> fMultiLanguageProperty, FSharpFunc<TCtx, FSharpFunc<Property, FSharpFunc<Identifier, FSharpFunc<FSharpList<QualifiedNameEqualsQualifiedName>, FSharpFunc<ImmutableArray<Position>, TAcc>>>>> fLinkProperty, FSharpFunc<TCtx, FSharpFunc<Property, FSharpFunc<Identifier, FSharpFunc<int, FSharpFunc<ImmutableArray<Position>, TAcc>>>>> fIntProperty, FSharpFunc<TCtx, FSharpFunc<Property, FSharpFunc<Identifier, FSharpFunc<bool, FSharpFunc<ImmutableArray<Position>, TAcc>>>>> fBooleanProperty, FSharpFunc<TCtx, FSharpFunc<Property, FSharpFunc<Identifier, FSharpFunc<ObjectReference, FSharpFunc<ImmutableArray<Position>, TAcc>>>>> fObjectReferenceProperty, FSharpFunc<TCtx, FSharpFunc<Property, FSharpFunc<Identifier, FSharpFunc<FSharpList<ObjectReference>, FSharpFunc<ImmutableArray<Position>, TAcc>>>>> fObjectReferenceListProperty, FSharpFunc<TCtx, FSharpFunc<Property, FSharpFunc<Identifier, FSharpFunc<Folded<Permission, TAcc>, FSharpFunc<ImmutableArray<Position>, TAcc>>>>> fPermissionProperty, FSharpFunc<TCtx, FSharpFunc<Property, FSharpFunc<Identifier, FSharpFunc<Folded<Expression, TAcc>, FSharpFunc<Position, FSharpFunc<ImmutableArray<Position>, TAcc>>>>>> fExpressionProperty, FSharpFunc<TCtx, FSharpFunc<Property, FSharpFunc<Identifier, FSharpFunc<Folded<Expression, TAcc>, FSharpFunc<Position, FSharpFunc<ImmutableArray<Position>, TAcc>>>>>> fFormulaProperty, FSharpFunc<TCtx, FSharpFunc<Property, FSharpFunc<Identifier, FSharpFunc<Folded<FSharpList<TableRelation>, TAcc>, FSharpFunc<ImmutableArray<Position>, TAcc>>>>> fTableRelationProperty, FSharpFunc<TCtx, FSharpFunc<Property, FSharpFunc<Identifier, FSharpFunc<Folded<ViewExpression, TAcc>, FSharpFunc<ImmutableArray<Position>, TAcc>>>>> fViewProperty, FSharpFunc<TCtx, FSharpFunc<Property, FSharpFunc<Identifier, FSharpFunc<Folded<FSharpList<OrderByExpression>, TAcc>, FSharpFunc<ImmutableArray<Position>, TAcc>>>>> fOrderByProperty, FSharpFunc<TCtx, FSharpFunc<Property, FSharpFunc<Identifier, FSharpFunc<Folded<FSharpList<Condition>, TAcc>, FSharpFunc<ImmutableArray<Position>, TAcc>>>>> fConditionsProperty, FSharpFunc<TCtx, FSharpFunc<Property, FSharpFunc<Identifier, FSharpFunc<Folded<CalcFormula, TAcc>, FSharpFunc<ImmutableArray<Position>, TAcc>>>>> fCalcFormulaProperty, FSharpFunc<TCtx, FSharpFunc<Property, FSharpFunc<Identifier, FSharpFunc<Folded<FSharpList<Identifier>, TAcc>, FSharpFunc<ImmutableArray<Position>, TAcc>>>>> fFieldListProperty, FSharpFunc<TCtx, FSharpFunc<Property, FSharpFunc<Identifier, FSharpFunc<Folded<Identifier, TAcc>, FSharpFunc<ImmutableArray<Position>, TAcc>>>>> fSourceFieldProperty, FSharpFunc<TCtx, FSharpFunc<Property, FSharpFunc<Folded<FSharpList<Annotation>, TAcc>, FSharpFunc<Identifier, FSharpFunc<Folded<ParameterDeclaration, TAcc>, FSharpFunc<Folded<FSharpOption<ReturnType>, TAcc>, FSharpFunc<Folded<Tuple<FSharpOption<VariableDeclarations>, Statement, ImmutableArray<Position>>, TAcc>, FSharpFunc<ImmutableArray<Position>, TAcc>>>>>>>> fTriggerProperty, FSharpFunc<TCtx, FSharpFunc<Folded<Property, TAcc>, FSharpFunc<ImmutableArray<Position>, TAcc>>> fPropertyItem, FSharpFunc<TCtx, FSharpFunc<Folded<TableRelation, TAcc>, FSharpFunc<Folded<FSharpList<TableRelation>, TAcc>, TAcc>>> fTableRelations, FSharpFunc<TCtx, FSharpFunc<Folded<FSharpList<Condition>, TAcc>, FSharpFunc<Folded<QualifiedName, TAcc>, FSharpFunc<Folded<FSharpList<Condition>, TAcc>, TAcc>>>> fTableRelation, FSharpFunc<TCtx, FSharpFunc<Folded<Condition, TAcc>, FSharpFunc<Folded<FSharpList<Condition>, TAcc>, TAcc>>> fConditions, FSharpFunc<TCtx, FSharpFunc<Folded<Identifier, TAcc>, FSharpFunc<Folded<ConditionExpression, TAcc>, TAcc>>> fCondition, FSharpFunc<TCtx, FSharpFunc<Folded<Expression, TAcc>, TAcc>> fConstCondition, FSharpFunc<TCtx, FSharpFunc<Folded<FilterExpression, TAcc>, TAcc>> fFilterCondition, FSharpFunc<TCtx, FSharpFunc<Folded<Expression, TAcc>, TAcc>> fAtomicFilterExpression, FSharpFunc<TCtx, FSharpFunc<string, FSharpFunc<Folded<Expression, TAcc>, TAcc>>> fUnaryFilterExpression, FSharpFunc<TCtx, FSharpFunc<Folded<Expression, TAcc>, TAcc>> fRangeFromFilterExpression, FSharpFunc<TCtx, FSharpFunc<Folded<Expression, TAcc>, FSharpFunc<string, FSharpFunc<Folded<Expression, TAcc>, TAcc>>>> fSimpleBinaryFilterExpression, FSharpFunc<TCtx, FSharpFunc<Folded<FilterExpression, TAcc>, FSharpFunc<string, FSharpFunc<Folded<FilterExpression, TAcc>, TAcc>>>> fCompositeBinaryFilterExpression, FSharpFunc<TCtx, FSharpFunc<Folded<Identifier, TAcc>, FSharpFunc<FSharpOption<FieldFilterExpressionExtra>, TAcc>>> fFieldCondition, FSharpFunc<TCtx, FSharpFunc<Folded<Identifier, TAcc>, FSharpFunc<Folded<Identifier, TAcc>, TAcc>>> fDataItemFieldCondition, FSharpFunc<TCtx, FSharpFunc<CalcMethod, FSharpFunc<bool, FSharpFunc<Folded<QualifiedName, TAcc>, FSharpFunc<Folded<FSharpList<Condition>, TAcc>, TAcc>>>>> fCalcFormula, FSharpFunc<TCtx, FSharpFunc<Folded<OrderByExpression, TAcc>, FSharpFunc<Folded<FSharpList<OrderByExpression>, TAcc>, TAcc>>> fOrderByExpressions, FSharpFunc<TCtx, FSharpFunc<SortDirection, FSharpFunc<Folded<FSharpList<Identifier>, TAcc>, TAcc>>> fOrderByExpression, FSharpFunc<TCtx, FSharpFunc<Folded<FSharpList<Identifier>, TAcc>, FSharpFunc<FSharpOption<SortDirection>, FSharpFunc<Folded<FSharpList<Condition>, TAcc>, TAcc>>>> fViewExpression)
        {
            // Assigned once; readonly fields cannot be retargeted after construction.
            this.fPermissionEmpty = fPermissionEmpty;
            this.fPermissionSequence = fPermissionSequence;
            this.fPermission = fPermission;
            this.fPropertyEmpty = fPropertyEmpty;
            this.fPropertySequence = fPropertySequence;
            this.fKeyOnlyProperty = fKeyOnlyProperty;
            this.fStringProperty = fStringProperty;
            this.fEnumLiteralProperty = fEnumLiteralProperty;
            this.fOptionStringProperty = fOptionStringProperty;
            this.fLabelProperty = fLabelProperty;
            this.fOptionValuesProperty = fOptionValuesProperty;
            this.fMultiLanguageProperty = fMultiLanguageProperty;
            this.fLinkProperty = fLinkProperty;
            this.fIntProperty = fIntProperty;
            this.fBooleanProperty = fBooleanProperty;
            this.fObjectReferenceProperty = fObjectReferenceProperty;
            this.fObjectReferenceListProperty = fObjectReferenceListProperty;
            this.fPermissionProperty = fPermissionProperty;
            this.fExpressionProperty = fExpressionProperty;
            this.fFormulaProperty = fFormulaProperty;
            this.fTableRelationProperty = fTableRelationProperty;
            this.fViewProperty = fViewProperty;
            this.fOrderByProperty = fOrderByProperty;
            this.fConditionsProperty = fConditionsProperty;
            this.fCalcFormulaProperty = fCalcFormulaProperty;
            this.fFieldListProperty = fFieldListProperty;
            this.fSourceFieldProperty = fSourceFieldProperty;
            this.fTriggerProperty = fTriggerProperty;
            this.fPropertyItem = fPropertyItem;
            this.fTableRelations = fTableRelations;
            this.fTableRelation = fTableRelation;
            this.fConditions = fConditions;
            this.fCondition = fCondition;
            this.fConstCondition = fConstCondition;
            this.fFilterCondition = fFilterCondition;
            this.fAtomicFilterExpression = fAtomicFilterExpression;
            this.fUnaryFilterExpression = fUnaryFilterExpression;
            this.fRangeFromFilterExpression = fRangeFromFilterExpression;
            this.fSimpleBinaryFilterExpression = fSimpleBinaryFilterExpression;
            this.fCompositeBinaryFilterExpression = fCompositeBinaryFilterExpression;
            this.fFieldCondition = fFieldCondition;
            this.fDataItemFieldCondition = fDataItemFieldCondition;
            this.fCalcFormula = fCalcFormula;
            this.fOrderByExpressions = fOrderByExpressions;
            this.fOrderByExpression = fOrderByExpression;
            this.fViewExpression = fViewExpression;
        }

        /// <summary>
        /// One Invoke with the context.
        /// </summary>
        internal TAcc PermissionEmpty(TCtx a0) => fPermissionEmpty.Invoke(a0);
        /// <summary>
        /// Two permissions of one type, then positions.
        /// </summary>
        internal TAcc PermissionSequence(TCtx a0, Folded<Permission, TAcc> a1, Folded<Permission, TAcc> a2, ImmutableArray<Position> a3) => fPermissionSequence.Invoke(a0).Invoke(a1).Invoke(a2).Invoke(a3);
        /// <summary>
        /// Raw Property, raw info, positions.
        /// </summary>
        internal TAcc Permission(TCtx a0, Property a1, PermissionInfo a2, ImmutableArray<Position> a3) => fPermission.Invoke(a0).Invoke(a1).Invoke(a2).Invoke(a3);
        /// <summary>
        /// One Invoke with the context.
        /// </summary>
        internal TAcc PropertyEmpty(TCtx a0) => fPropertyEmpty.Invoke(a0);
        /// <summary>
        /// Two folded properties, then positions.
        /// </summary>
        internal TAcc PropertySequence(TCtx a0, Folded<Property, TAcc> a1, Folded<Property, TAcc> a2, ImmutableArray<Position> a3) => fPropertySequence.Invoke(a0).Invoke(a1).Invoke(a2).Invoke(a3);
        /// <summary>
        /// Raw Property, key, positions: four steps.
        /// </summary>
        internal TAcc KeyOnlyProperty(TCtx a0, Property a1, Identifier a2, ImmutableArray<Position> a3) => fKeyOnlyProperty.Invoke(a0).Invoke(a1).Invoke(a2).Invoke(a3);
        /// <summary>
        /// Raw Property, key, string, positions.
        /// </summary>
        internal TAcc StringProperty(TCtx a0, Property a1, Identifier a2, string a3, ImmutableArray<Position> a4) => fStringProperty.Invoke(a0).Invoke(a1).Invoke(a2).Invoke(a3).Invoke(a4);
        /// <summary>
        /// Same shape as StringProperty.
        /// </summary>
        internal TAcc EnumLiteralProperty(TCtx a0, Property a1, Identifier a2, string a3, ImmutableArray<Position> a4) => fEnumLiteralProperty.Invoke(a0).Invoke(a1).Invoke(a2).Invoke(a3).Invoke(a4);
        /// <summary>
        /// The string list goes in raw.
        /// </summary>
        internal TAcc OptionStringProperty(TCtx a0, Property a1, Identifier a2, FSharpList<string> a3, ImmutableArray<Position> a4) => fOptionStringProperty.Invoke(a0).Invoke(a1).Invoke(a2).Invoke(a3).Invoke(a4);
        /// <summary>
        /// Six steps; the label attributes may be None and are passed on unchecked.
        /// </summary>
        internal TAcc LabelProperty(TCtx a0, Property a1, Identifier a2, string a3, FSharpOption<LabelAttributes> a4, ImmutableArray<Position> a5) => fLabelProperty.Invoke(a0).Invoke(a1).Invoke(a2).Invoke(a3).Invoke(a4).Invoke(a5);
        /// <summary>
        /// The folded option list sits third, before positions.
        /// </summary>
        internal TAcc OptionValuesProperty(TCtx a0, Property a1, Identifier a2, Folded<FSharpList<FSharpOption<Identifier>>, TAcc> a3, ImmutableArray<Position> a4) => fOptionValuesProperty.Invoke(a0).Invoke(a1).Invoke(a2).Invoke(a3).Invoke(a4);
        /// <summary>
        /// The pair list goes in raw.
        /// </summary>
        internal TAcc MultiLanguageProperty(TCtx a0, Property a1, Identifier a2, FSharpList<IdentifierEqualsString> a3, ImmutableArray<Position> a4) => fMultiLanguageProperty.Invoke(a0).Invoke(a1).Invoke(a2).Invoke(a3).Invoke(a4);
        /// <summary>
        /// The pair list goes in raw.
        /// </summary>
        internal TAcc LinkProperty(TCtx a0, Property a1, Identifier a2, FSharpList<QualifiedNameEqualsQualifiedName> a3, ImmutableArray<Position> a4) => fLinkProperty.Invoke(a0).Invoke(a1).Invoke(a2).Invoke(a3).Invoke(a4);
        /// <summary>
        /// The int value after the key.
        /// </summary>
        internal TAcc IntProperty(TCtx a0, Property a1, Identifier a2, int a3, ImmutableArray<Position> a4) => fIntProperty.Invoke(a0).Invoke(a1).Invoke(a2).Invoke(a3).Invoke(a4);
        /// <summary>
        /// The bool value after the key.
        /// </summary>
        internal TAcc BooleanProperty(TCtx a0, Property a1, Identifier a2, bool a3, ImmutableArray<Position> a4) => fBooleanProperty.Invoke(a0).Invoke(a1).Invoke(a2).Invoke(a3).Invoke(a4);
        /// <summary>
        /// The raw reference after the key.
        /// </summary>
        internal TAcc ObjectReferenceProperty(TCtx a0, Property a1, Identifier a2, ObjectReference a3, ImmutableArray<Position> a4) => fObjectReferenceProperty.Invoke(a0).Invoke(a1).Invoke(a2).Invoke(a3).Invoke(a4);
        /// <summary>
        /// The raw reference list after the key.
        /// </summary>
        internal TAcc ObjectReferenceListProperty(TCtx a0, Property a1, Identifier a2, FSharpList<ObjectReference> a3, ImmutableArray<Position> a4) => fObjectReferenceListProperty.Invoke(a0).Invoke(a1).Invoke(a2).Invoke(a3).Invoke(a4);
        /// <summary>
        /// The folded permission after the key.
        /// </summary>
        internal TAcc PermissionProperty(TCtx a0, Property a1, Identifier a2, Folded<Permission, TAcc> a3, ImmutableArray<Position> a4) => fPermissionProperty.Invoke(a0).Invoke(a1).Invoke(a2).Invoke(a3).Invoke(a4);
        /// <summary>
        /// Six steps: the single Position comes before the positions array.
        /// </summary>
        internal TAcc ExpressionProperty(TCtx a0, Property a1, Identifier a2, Folded<Expression, TAcc> a3, Position a4, ImmutableArray<Position> a5) => fExpressionProperty.Invoke(a0).Invoke(a1).Invoke(a2).Invoke(a3).Invoke(a4).Invoke(a5);
        /// <summary>
        /// Same shape as ExpressionProperty.
        /// </summary>
        internal TAcc FormulaProperty(TCtx a0, Property a1, Identifier a2, Folded<Expression, TAcc> a3, Position a4, ImmutableArray<Position> a5) => fFormulaProperty.Invoke(a0).Invoke(a1).Invoke(a2).Invoke(a3).Invoke(a4).Invoke(a5);
        /// <summary>
        /// The folded relation list after the key.
        /// </summary>
        internal TAcc TableRelationProperty(TCtx a0, Property a1, Identifier a2, Folded<FSharpList<TableRelation>, TAcc> a3, ImmutableArray<Position> a4) => fTableRelationProperty.Invoke(a0).Invoke(a1).Invoke(a2).Invoke(a3).Invoke(a4);
        /// <summary>
        /// The folded view expression after the key.
        /// </summary>
        internal TAcc ViewProperty(TCtx a0, Property a1, Identifier a2, Folded<ViewExpression, TAcc> a3, ImmutableArray<Position> a4) => fViewProperty.Invoke(a0).Invoke(a1).Invoke(a2).Invoke(a3).Invoke(a4);
        /// <summary>
        /// The folded order-by list after the key.
        /// </summary>
        internal TAcc OrderByProperty(TCtx a0, Property a1, Identifier a2, Folded<FSharpList<OrderByExpression>, TAcc> a3, ImmutableArray<Position> a4) => fOrderByProperty.Invoke(a0).Invoke(a1).Invoke(a2).Invoke(a3).Invoke(a4);
        /// <summary>
        /// The folded condition list after the key.
        /// </summary>
        internal TAcc ConditionsProperty(TCtx a0, Property a1, Identifier a2, Folded<FSharpList<Condition>, TAcc> a3, ImmutableArray<Position> a4) => fConditionsProperty.Invoke(a0).Invoke(a1).Invoke(a2).Invoke(a3).Invoke(a4);
        /// <summary>
        /// The folded formula after the key.
        /// </summary>
        internal TAcc CalcFormulaProperty(TCtx a0, Property a1, Identifier a2, Folded<CalcFormula, TAcc> a3, ImmutableArray<Position> a4) => fCalcFormulaProperty.Invoke(a0).Invoke(a1).Invoke(a2).Invoke(a3).Invoke(a4);
        /// <summary>
        /// The folded identifier list after the key.
        /// </summary>
        internal TAcc FieldListProperty(TCtx a0, Property a1, Identifier a2, Folded<FSharpList<Identifier>, TAcc> a3, ImmutableArray<Position> a4) => fFieldListProperty.Invoke(a0).Invoke(a1).Invoke(a2).Invoke(a3).Invoke(a4);
        /// <summary>
        /// The folded identifier after the key.
        /// </summary>
        internal TAcc SourceFieldProperty(TCtx a0, Property a1, Identifier a2, Folded<Identifier, TAcc> a3, ImmutableArray<Position> a4) => fSourceFieldProperty.Invoke(a0).Invoke(a1).Invoke(a2).Invoke(a3).Invoke(a4);
        /// <summary>
        /// Eight steps, the longest chain in this group; the raw Property goes first and the key
        /// Identifier third.
        /// </summary>
        internal TAcc TriggerProperty(TCtx a0, Property a1, Folded<FSharpList<Annotation>, TAcc> a2, Identifier a3, Folded<ParameterDeclaration, TAcc> a4, Folded<FSharpOption<ReturnType>, TAcc> a5, Folded<Tuple<FSharpOption<VariableDeclarations>, Statement, ImmutableArray<Position>>, TAcc> a6, ImmutableArray<Position> a7) => fTriggerProperty.Invoke(a0).Invoke(a1).Invoke(a2).Invoke(a3).Invoke(a4).Invoke(a5).Invoke(a6).Invoke(a7);
        /// <summary>
        /// Folded property, then positions.
        /// </summary>
        internal TAcc PropertyItem(TCtx a0, Folded<Property, TAcc> a1, ImmutableArray<Position> a2) => fPropertyItem.Invoke(a0).Invoke(a1).Invoke(a2);
        /// <summary>
        /// Head relation, then folded tail.
        /// </summary>
        internal TAcc TableRelations(TCtx a0, Folded<TableRelation, TAcc> a1, Folded<FSharpList<TableRelation>, TAcc> a2) => fTableRelations.Invoke(a0).Invoke(a1).Invoke(a2);
        /// <summary>
        /// a1 and a3 are both condition lists; only their places keep them apart.
        /// </summary>
        internal TAcc TableRelation(TCtx a0, Folded<FSharpList<Condition>, TAcc> a1, Folded<QualifiedName, TAcc> a2, Folded<FSharpList<Condition>, TAcc> a3) => fTableRelation.Invoke(a0).Invoke(a1).Invoke(a2).Invoke(a3);
        /// <summary>
        /// Head condition, then folded tail.
        /// </summary>
        internal TAcc Conditions(TCtx a0, Folded<Condition, TAcc> a1, Folded<FSharpList<Condition>, TAcc> a2) => fConditions.Invoke(a0).Invoke(a1).Invoke(a2);
        /// <summary>
        /// Field identifier, then condition expression.
        /// </summary>
        internal TAcc Condition(TCtx a0, Folded<Identifier, TAcc> a1, Folded<ConditionExpression, TAcc> a2) => fCondition.Invoke(a0).Invoke(a1).Invoke(a2);
        /// <summary>
        /// A single folded expression.
        /// </summary>
        internal TAcc ConstCondition(TCtx a0, Folded<Expression, TAcc> a1) => fConstCondition.Invoke(a0).Invoke(a1);
        /// <summary>
        /// A single folded filter expression.
        /// </summary>
        internal TAcc FilterCondition(TCtx a0, Folded<FilterExpression, TAcc> a1) => fFilterCondition.Invoke(a0).Invoke(a1);
        /// <summary>
        /// A single folded expression.
        /// </summary>
        internal TAcc AtomicFilterExpression(TCtx a0, Folded<Expression, TAcc> a1) => fAtomicFilterExpression.Invoke(a0).Invoke(a1);
        /// <summary>
        /// The string first, then the folded expression.
        /// </summary>
        internal TAcc UnaryFilterExpression(TCtx a0, string a1, Folded<Expression, TAcc> a2) => fUnaryFilterExpression.Invoke(a0).Invoke(a1).Invoke(a2);
        /// <summary>
        /// A single folded expression.
        /// </summary>
        internal TAcc RangeFromFilterExpression(TCtx a0, Folded<Expression, TAcc> a1) => fRangeFromFilterExpression.Invoke(a0).Invoke(a1);
        /// <summary>
        /// Expression, string, expression.
        /// </summary>
        internal TAcc SimpleBinaryFilterExpression(TCtx a0, Folded<Expression, TAcc> a1, string a2, Folded<Expression, TAcc> a3) => fSimpleBinaryFilterExpression.Invoke(a0).Invoke(a1).Invoke(a2).Invoke(a3);
        /// <summary>
        /// Filter, string, filter.
        /// </summary>
        internal TAcc CompositeBinaryFilterExpression(TCtx a0, Folded<FilterExpression, TAcc> a1, string a2, Folded<FilterExpression, TAcc> a3) => fCompositeBinaryFilterExpression.Invoke(a0).Invoke(a1).Invoke(a2).Invoke(a3);
        /// <summary>
        /// The extra part may be None and is passed as is.
        /// </summary>
        internal TAcc FieldCondition(TCtx a0, Folded<Identifier, TAcc> a1, FSharpOption<FieldFilterExpressionExtra> a2) => fFieldCondition.Invoke(a0).Invoke(a1).Invoke(a2);
        /// <summary>
        /// Two folded identifiers of one type.
        /// </summary>
        internal TAcc DataItemFieldCondition(TCtx a0, Folded<Identifier, TAcc> a1, Folded<Identifier, TAcc> a2) => fDataItemFieldCondition.Invoke(a0).Invoke(a1).Invoke(a2);
        /// <summary>
        /// Method, flag, name, conditions: five steps.
        /// </summary>
        internal TAcc CalcFormula(TCtx a0, CalcMethod a1, bool a2, Folded<QualifiedName, TAcc> a3, Folded<FSharpList<Condition>, TAcc> a4) => fCalcFormula.Invoke(a0).Invoke(a1).Invoke(a2).Invoke(a3).Invoke(a4);
        /// <summary>
        /// Head expression, then folded tail.
        /// </summary>
        internal TAcc OrderByExpressions(TCtx a0, Folded<OrderByExpression, TAcc> a1, Folded<FSharpList<OrderByExpression>, TAcc> a2) => fOrderByExpressions.Invoke(a0).Invoke(a1).Invoke(a2);
        /// <summary>
        /// Direction, then the folded field list.
        /// </summary>
        internal TAcc OrderByExpression(TCtx a0, SortDirection a1, Folded<FSharpList<Identifier>, TAcc> a2) => fOrderByExpression.Invoke(a0).Invoke(a1).Invoke(a2);
        /// <summary>
        /// Field list, optional direction, conditions.
        /// </summary>
        internal TAcc ViewExpression(TCtx a0, Folded<FSharpList<Identifier>, TAcc> a1, FSharpOption<SortDirection> a2, Folded<FSharpList<Condition>, TAcc> a3) => fViewExpression.Invoke(a0).Invoke(a1).Invoke(a2).Invoke(a3);
    }

    /// <summary>The combiners for page controls, actions, areas, views and page extension changes.</summary>
    [Serializable]
    public sealed class PageCombiners<TCtx, TAcc>
    {
        /// <summary>
        /// Context-only combiner for an empty control list; Defaults gives the empty value.
        /// </summary>
        public readonly FSharpFunc<TCtx, TAcc> fPageControlEmpty;
        /// <summary>
        /// Joins two folded page controls with no positions; Defaults keeps argument order.
        /// </summary>
        public readonly FSharpFunc<TCtx, FSharpFunc<Folded<PageControl, TAcc>, FSharpFunc<Folded<PageControl, TAcc>, TAcc>>> fPageControlSequence;
        /// <summary>
        /// Takes the folded ConcretePageControl and positions; Defaults passes its Result through.
        /// </summary>
        public readonly FSharpFunc<TCtx, FSharpFunc<Folded<ConcretePageControl, TAcc>, FSharpFunc<ImmutableArray<Position>, TAcc>>> fPageControl;
        /// <summary>
        /// Takes a folded PageControl and positions; Defaults passes its Result through.
        /// </summary>
        public readonly FSharpFunc<TCtx, FSharpFunc<Folded<PageControl, TAcc>, FSharpFunc<ImmutableArray<Position>, TAcc>>> fPageControlItem;
        /// <summary>
        /// Takes the raw Identifier and the folded properties; Defaults passes the properties'
        /// Result through.
        /// </summary>
        public readonly FSharpFunc<TCtx, FSharpFunc<Identifier, FSharpFunc<Folded<Property, TAcc>, TAcc>>> fPageLabel;
        /// <summary>
        /// Takes the raw Identifier, the folded expression, the folded properties and a single
        /// Position, with no positions array. Defaults joins expression then properties.
        /// </summary>
        public readonly FSharpFunc<TCtx, FSharpFunc<Identifier, FSharpFunc<Folded<Expression, TAcc>, FSharpFunc<Folded<Property, TAcc>, FSharpFunc<Position, TAcc>>>>> fPageField;
        /// <summary>
        /// Takes two raw identifiers and the folded properties; Defaults passes the properties'
        /// Result through. fPageChartPart has the identical type.
        /// </summary>
        public readonly FSharpFunc<TCtx, FSharpFunc<Identifier, FSharpFunc<Identifier, FSharpFunc<Folded<Property, TAcc>, TAcc>>>> fPageSystemPart;
        /// <summary>
        /// Same type and default as fPageSystemPart.
        /// </summary>
        public readonly FSharpFunc<TCtx, FSharpFunc<Identifier, FSharpFunc<Identifier, FSharpFunc<Folded<Property, TAcc>, TAcc>>>> fPageChartPart;
        /// <summary>
        /// Takes the raw Identifier, a raw ObjectReference and the folded properties; Defaults
        /// passes the properties' Result through. fPageUserControl has the identical type.
        /// </summary>
        public readonly FSharpFunc<TCtx, FSharpFunc<Identifier, FSharpFunc<ObjectReference, FSharpFunc<Folded<Property, TAcc>, TAcc>>>> fPagePart;
        /// <summary>
        /// Same type and default as fPagePart.
        /// </summary>
        public readonly FSharpFunc<TCtx, FSharpFunc<Identifier, FSharpFunc<ObjectReference, FSharpFunc<Folded<Property, TAcc>, TAcc>>>> fPageUserControl;
        /// <summary>
        /// Takes the raw PageGroupKind, the raw Identifier, folded properties, folded controls and
        /// folded actions. Defaults joins properties, controls and actions in that order; with
        /// addition, 1, 2 and 3 give 6.
        /// </summary>
        public readonly FSharpFunc<TCtx, FSharpFunc<PageGroupKind, FSharpFunc<Identifier, FSharpFunc<Folded<Property, TAcc>, FSharpFunc<Folded<PageControl, TAcc>, FSharpFunc<Folded<PageAction, TAcc>, TAcc>>>>>> fPageGroup;
        /// <summary>
        /// Context-only combiner for an empty area list; Defaults gives the empty value.
        /// </summary>
        public readonly FSharpFunc<TCtx, TAcc> fPageControlAreaEmpty;
        /// <summary>
        /// Joins two folded control areas in order.
        /// </summary>
        public readonly FSharpFunc<TCtx, FSharpFunc<Folded<PageControlArea, TAcc>, FSharpFunc<Folded<PageControlArea, TAcc>, TAcc>>> fPageControlAreaSequence;
        /// <summary>
        /// Takes the raw Identifier, folded controls, folded properties and positions. Defaults
        /// joins controls before properties, the reverse of fPageGroup, where properties come
        /// first.
        /// </summary>
        public readonly FSharpFunc<TCtx, FSharpFunc<Identifier, FSharpFunc<Folded<PageControl, TAcc>, FSharpFunc<Folded<Property, TAcc>, FSharpFunc<ImmutableArray<Position>, TAcc>>>>> fPageControlArea;
        /// <summary>
        /// Context-only combiner for an empty action list; Defaults gives the empty value.
        /// </summary>
        public readonly FSharpFunc<TCtx, TAcc> fPageActionEmpty;
        /// <summary>
        /// Joins two folded actions in order, with no positions.
        /// </summary>
        public readonly FSharpFunc<TCtx, FSharpFunc<Folded<PageAction, TAcc>, FSharpFunc<Folded<PageAction, TAcc>, TAcc>>> fPageActionSequence;
        /// <summary>
        /// Takes the raw Identifier and the folded properties; Defaults passes the properties'
        /// Result through. fPageLabel, fPageCustomAction, fPageFileUploadAction and
        /// fPageSystemAction have this exact type.
        /// </summary>
        public readonly FSharpFunc<TCtx, FSharpFunc<Identifier, FSharpFunc<Folded<Property, TAcc>, TAcc>>> fPageAction;
        /// <summary>
        /// Takes only a raw Identifier; Defaults gives the empty value.
        /// </summary>
        public readonly FSharpFunc<TCtx, FSharpFunc<Identifier, TAcc>> fPageActionSeparatorId;
        /// <summary>
        /// Takes the raw Identifier, folded properties and folded nested actions; Defaults joins
        /// properties then actions.
        /// </summary>
        public readonly FSharpFunc<TCtx, FSharpFunc<Identifier, FSharpFunc<Folded<Property, TAcc>, FSharpFunc<Folded<PageAction, TAcc>, TAcc>>>> fPageActionGroup;
        /// <summary>
        /// Takes the raw Identifier, a folded Identifier and folded properties; Defaults joins the
        /// folded identifier before the properties.
        /// </summary>
        public readonly FSharpFunc<TCtx, FSharpFunc<Identifier, FSharpFunc<Folded<Identifier, TAcc>, FSharpFunc<Folded<Property, TAcc>, TAcc>>>> fPageActionRef;
        /// <summary>
        /// Same type and default as fPageAction.
        /// </summary>
        public readonly FSharpFunc<TCtx, FSharpFunc<Identifier, FSharpFunc<Folded<Property, TAcc>, TAcc>>> fPageCustomAction;
        /// <summary>
        /// Same type and default as fPageAction.
        /// </summary>
        public readonly FSharpFunc<TCtx, FSharpFunc<Identifier, FSharpFunc<Folded<Property, TAcc>, TAcc>>> fPageFileUploadAction;
        /// <summary>
        /// Same type and default as fPageAction.
        /// </summary>
        public readonly FSharpFunc<TCtx, FSharpFunc<Identifier, FSharpFunc<Folded<Property, TAcc>, TAcc>>> fPageSystemAction;
        /// <summary>
        /// Takes the folded ConcretePageAction and positions; Defaults passes its Result through.
        /// </summary>
        public readonly FSharpFunc<TCtx, FSharpFunc<Folded<ConcretePageAction, TAcc>, FSharpFunc<ImmutableArray<Position>, TAcc>>> fConcretePageAction;
        /// <summary>
        /// Context-only combiner for an empty action-area list; Defaults gives the empty value.
        /// </summary>
        public readonly FSharpFunc<TCtx, TAcc> fPageActionAreaEmpty;
        /// <summary>
        /// Joins two folded action areas in order.
        /// </summary>
        public readonly FSharpFunc<TCtx, FSharpFunc<Folded<PageActionArea, TAcc>, FSharpFunc<Folded<PageActionArea, TAcc>, TAcc>>> fPageActionAreaSequence;
        /// <summary>
        /// Takes the raw Identifier, folded actions, folded properties and positions; Defaults
        /// joins actions then properties, in the same order as fPageControlArea.
        /// </summary>
        public readonly FSharpFunc<TCtx, FSharpFunc<Identifier, FSharpFunc<Folded<PageAction, TAcc>, FSharpFunc<Folded<Property, TAcc>, FSharpFunc<ImmutableArray<Position>, TAcc>>>>> fPageActionArea;
        /// <summary>
        /// Takes the raw Identifier, folded properties, an optional folded PageExtensionLayout and
        /// positions. Defaults joins properties with the layout, or with empty when the option is
        /// None.
        /// </summary>
        public readonly FSharpFunc<TCtx, FSharpFunc<Identifier, FSharpFunc<Folded<Property, TAcc>, FSharpFunc<FSharpOption<Folded<PageExtensionLayout, TAcc>>, FSharpFunc<ImmutableArray<Position>, TAcc>>>>> fPageView;
        /// <summary>
        /// Takes the folded first view tuple and the folded rest; Defaults joins head then tail.
        /// </summary>
        public readonly FSharpFunc<TCtx, FSharpFunc<Folded<Tuple<Identifier, Property, FSharpOption<PageExtensionLayout>, ImmutableArray<Position>>, TAcc>, FSharpFunc<Folded<FSharpList<Tuple<Identifier, Property, FSharpOption<PageExtensionLayout>, ImmutableArray<Position>>>, TAcc>, TAcc>>> fPageViews;
        /// <summary>
        /// Takes the raw Identifier, folded properties and positions; Defaults passes the
        /// properties' Result through.
        /// </summary>
        public readonly FSharpFunc<TCtx, FSharpFunc<Identifier, FSharpFunc<Folded<Property, TAcc>, FSharpFunc<ImmutableArray<Position>, TAcc>>>> fAnalysisView;
        /// <summary>
        /// Takes the folded first analysis view and the folded rest; Defaults joins head then tail.
        /// </summary>
        public readonly FSharpFunc<TCtx, FSharpFunc<Folded<AnalysisView, TAcc>, FSharpFunc<Folded<FSharpList<AnalysisView>, TAcc>, TAcc>>> fAnalysisViews;
        /// <summary>
        /// Takes the folded PageActionArea and positions; Defaults passes its Result through.
        /// </summary>
        public readonly FSharpFunc<TCtx, FSharpFunc<Folded<PageActionArea, TAcc>, FSharpFunc<ImmutableArray<Position>, TAcc>>> fPageActionsSection;
        /// <summary>
        /// Takes the folded PageControlArea and positions; Defaults passes its Result through.
        /// </summary>
        public readonly FSharpFunc<TCtx, FSharpFunc<Folded<PageControlArea, TAcc>, FSharpFunc<ImmutableArray<Position>, TAcc>>> fPageLayoutSection;
        /// <summary>
        /// Takes the folded list of view tuples, with no positions; Defaults passes its Result
        /// through.
        /// </summary>
        public readonly FSharpFunc<TCtx, FSharpFunc<Folded<FSharpList<Tuple<Identifier, Property, FSharpOption<PageExtensionLayout>, ImmutableArray<Position>>>, TAcc>, TAcc>> fPageViewsSection;
        /// <summary>
        /// Takes the folded list of analysis views; Defaults passes its Result through.
        /// </summary>
        public readonly FSharpFunc<TCtx, FSharpFunc<Folded<FSharpList<AnalysisView>, TAcc>, TAcc>> fAnalysisViewsSection;
        /// <summary>
        /// Takes folded properties, an optional folded PageLayout, optional folded PageActions, the
        /// folded code tuple, a raw Identifier and positions. Defaults puts empty for each None and
        /// joins in order; with addition, properties 1, no layout, actions 2 and code 3 give ((1 +
        /// 0) + 2) + 3 = 6.
        /// </summary>
        public readonly FSharpFunc<TCtx, FSharpFunc<Folded<Property, TAcc>, FSharpFunc<FSharpOption<Folded<PageLayout, TAcc>>, FSharpFunc<FSharpOption<Folded<PageActions, TAcc>>, FSharpFunc<Folded<Tuple<FSharpList<VariableDeclarations>, ProcedureDeclaration, EventDeclaration, ImmutableArray<Position>>, TAcc>, FSharpFunc<Identifier, FSharpFunc<ImmutableArray<Position>, TAcc>>>>>>> fPageSections;
        /// <summary>
        /// The same shape as fPageSections with the extension layout and actions; Defaults handles
        /// the two options the same way, empty for None.
        /// </summary>
        public readonly FSharpFunc<TCtx, FSharpFunc<Folded<Property, TAcc>, FSharpFunc<FSharpOption<Folded<PageExtensionLayout, TAcc>>, FSharpFunc<FSharpOption<Folded<PageExtensionActions, TAcc>>, FSharpFunc<Folded<Tuple<FSharpList<VariableDeclarations>, ProcedureDeclaration, EventDeclaration, ImmutableArray<Position>>, TAcc>, FSharpFunc<Identifier, FSharpFunc<ImmutableArray<Position>, TAcc>>>>>>> fPageExtensionSections;
        /// <summary>
        /// Takes the folded ConcreteControlChange and positions; Defaults passes its Result
        /// through.
        /// </summary>
        public readonly FSharpFunc<TCtx, FSharpFunc<Folded<ConcreteControlChange, TAcc>, FSharpFunc<ImmutableArray<Position>, TAcc>>> fConcreteControlChange;
        /// <summary>
        /// Takes the raw Positioning, the folded anchor Identifier and the folded controls;
        /// Defaults joins identifier then controls and drops the positioning.
        /// </summary>
        public readonly FSharpFunc<TCtx, FSharpFunc<Positioning, FSharpFunc<Folded<Identifier, TAcc>, FSharpFunc<Folded<PageControl, TAcc>, TAcc>>>> fAddControls;
        /// <summary>
        /// Takes a folded Identifier and folded properties; Defaults joins them in order.
        /// fModifyAction and fModifyView have the identical type.
        /// </summary>
        public readonly FSharpFunc<TCtx, FSharpFunc<Folded<Identifier, TAcc>, FSharpFunc<Folded<Property, TAcc>, TAcc>>> fModifyControl;
        /// <summary>
        /// Takes the raw Positioning, a folded Identifier and a folded identifier list; Defaults
        /// joins the two folded parts. fMoveActions has the identical type.
        /// </summary>
        public readonly FSharpFunc<TCtx, FSharpFunc<Positioning, FSharpFunc<Folded<Identifier, TAcc>, FSharpFunc<Folded<FSharpList<Identifier>, TAcc>, TAcc>>>> fMoveControls;
        /// <summary>
        /// Context-only combiner for an empty list of control changes; Defaults gives the empty
        /// value.
        /// </summary>
        public readonly FSharpFunc<TCtx, TAcc> fControlChangeEmpty;
        /// <summary>
        /// Joins two folded control changes in order.
        /// </summary>
        public readonly FSharpFunc<TCtx, FSharpFunc<Folded<ControlChange, TAcc>, FSharpFunc<Folded<ControlChange, TAcc>, TAcc>>> fControlChangeSequence;
        /// <summary>
        /// Takes the folded ControlChange; Defaults passes its Result through.
        /// </summary>
        public readonly FSharpFunc<TCtx, FSharpFunc<Folded<ControlChange, TAcc>, TAcc>> fPageExtensionLayout;
        /// <summary>
        /// Takes the folded ConcreteActionChange and positions; Defaults passes its Result through.
        /// </summary>
        public readonly FSharpFunc<TCtx, FSharpFunc<Folded<ConcreteActionChange, TAcc>, FSharpFunc<ImmutableArray<Position>, TAcc>>> fConcreteActionChange;
        /// <summary>
        /// Takes the raw Positioning, a folded Identifier and folded actions; Defaults joins
        /// identifier then actions.
        /// </summary>
        public readonly FSharpFunc<TCtx, FSharpFunc<Positioning, FSharpFunc<Folded<Identifier, TAcc>, FSharpFunc<Folded<PageAction, TAcc>, TAcc>>>> fAddActions;
        /// <summary>
        /// Same type and default as fModifyControl.
        /// </summary>
        public readonly FSharpFunc<TCtx, FSharpFunc<Folded<Identifier, TAcc>, FSharpFunc<Folded<Property, TAcc>, TAcc>>> fModifyAction;
        /// <summary>
        /// Same type and default as fMoveControls.
        /// </summary>
        public readonly FSharpFunc<TCtx, FSharpFunc<Positioning, FSharpFunc<Folded<Identifier, TAcc>, FSharpFunc<Folded<FSharpList<Identifier>, TAcc>, TAcc>>>> fMoveActions;
        /// <summary>
        /// Context-only combiner for an empty list of action changes; Defaults gives the empty
        /// value.
        /// </summary>
        public readonly FSharpFunc<TCtx, TAcc> fActionChangeEmpty;
        /// <summary>
        /// Joins two folded action changes in order.
        /// </summary>
        public readonly FSharpFunc<TCtx, FSharpFunc<Folded<ActionChange, TAcc>, FSharpFunc<Folded<ActionChange, TAcc>, TAcc>>> fActionChangeSequence;
        /// <summary>
        /// Takes the folded ActionChange; Defaults passes its Result through.
        /// </summary>
        public readonly FSharpFunc<TCtx, FSharpFunc<Folded<ActionChange, TAcc>, TAcc>> fPageExtensionActions;
        /// <summary>
        /// Takes the folded ConcreteViewChange and positions; Defaults passes its Result through.
        /// </summary>
        public readonly FSharpFunc<TCtx, FSharpFunc<Folded<ConcreteViewChange, TAcc>, FSharpFunc<ImmutableArray<Position>, TAcc>>> fConcreteViewChange;
        /// <summary>
        /// Takes the raw Positioning, a folded optional Identifier, the folded list of view tuples
        /// and a trailing raw Identifier. Defaults joins the two folded parts; here a raw
        /// Identifier, not positions, comes last.
        /// </summary>
        public readonly FSharpFunc<TCtx, FSharpFunc<Positioning, FSharpFunc<Folded<FSharpOption<Identifier>, TAcc>, FSharpFunc<Folded<FSharpList<Tuple<Identifier, Property, FSharpOption<PageExtensionLayout>, ImmutableArray<Position>>>, TAcc>, FSharpFunc<Identifier, TAcc>>>>> fAddViews;
        /// <summary>
        /// Same type and default as fModifyControl.
        /// </summary>
        public readonly FSharpFunc<TCtx, FSharpFunc<Folded<Identifier, TAcc>, FSharpFunc<Folded<Property, TAcc>, TAcc>>> fModifyView;
        /// <summary>
        /// Takes the raw Positioning, a folded optional Identifier, a folded identifier list and a
        /// trailing raw Identifier; Defaults joins the two folded parts. fMoveAnalysisViews has the
        /// identical type.
        /// </summary>
        public readonly FSharpFunc<TCtx, FSharpFunc<Positioning, FSharpFunc<Folded<FSharpOption<Identifier>, TAcc>, FSharpFunc<Folded<FSharpList<Identifier>, TAcc>, FSharpFunc<Identifier, TAcc>>>>> fMoveViews;
        /// <summary>
        /// Context-only combiner for an empty list of view changes; Defaults gives the empty value.
        /// </summary>
        public readonly FSharpFunc<TCtx, TAcc> fViewChangeEmpty;
        /// <summary>
        /// Joins two folded view changes in order.
        /// </summary>
        public readonly FSharpFunc<TCtx, FSharpFunc<Folded<ViewChange, TAcc>, FSharpFunc<Folded<ViewChange, TAcc>, TAcc>>> fViewChangeSequence;
        /// <summary>
        /// Takes the folded ViewChange; Defaults passes its Result through.
        /// </summary>
        public readonly FSharpFunc<TCtx, FSharpFunc<Folded<ViewChange, TAcc>, TAcc>> fPageExtensionViews;
        /// <summary>
        /// Takes the raw Positioning, a folded optional Identifier, folded analysis views and a
        /// trailing raw Identifier; Defaults joins the two folded parts.
        /// </summary>
        public readonly FSharpFunc<TCtx, FSharpFunc<Positioning, FSharpFunc<Folded<FSharpOption<Identifier>, TAcc>, FSharpFunc<Folded<FSharpList<AnalysisView>, TAcc>, FSharpFunc<Identifier, TAcc>>>>> fAddAnalysisViews;
        /// <summary>
        /// Like fModifyView, but it also receives a positions array; Defaults joins identifier then
        /// properties.
        /// </summary>
        public readonly FSharpFunc<TCtx, FSharpFunc<Folded<Identifier, TAcc>, FSharpFunc<Folded<Property, TAcc>, FSharpFunc<ImmutableArray<Position>, TAcc>>>> fModifyAnalysisView;
        /// <summary>
        /// Same type and default as fMoveViews.
        /// </summary>
        public readonly FSharpFunc<TCtx, FSharpFunc<Positioning, FSharpFunc<Folded<FSharpOption<Identifier>, TAcc>, FSharpFunc<Folded<FSharpList<Identifier>, TAcc>, FSharpFunc<Identifier, TAcc>>>>> fMoveAnalysisViews;
        /// <summary>
        /// Takes the folded first analysis-view change and the folded rest; Defaults joins head
        /// then tail.
        /// </summary>
        public readonly FSharpFunc<TCtx, FSharpFunc<Folded<AnalysisViewChange, TAcc>, FSharpFunc<Folded<FSharpList<AnalysisViewChange>, TAcc>, TAcc>>> fAnalysisViewChanges;
        /// <summary>
        /// Takes the folded list of analysis-view changes; Defaults passes its Result through.
        /// </summary>
        public readonly FSharpFunc<TCtx, FSharpFunc<Folded<FSharpList<AnalysisViewChange>, TAcc>, TAcc>> fPageExtensionAnalysisViews;

        /// <summary>
        /// Stores each function in its field. Same-typed groups include the five
        /// identifier-and-properties combiners, the two part pairs, the three modify combiners and
        /// two pairs of move combiners, so a swap within a group compiles unnoticed.
        /// </summary>
        public PageCombiners(FSharpFunc<TCtx, TAcc> fPageControlEmpty, FSharpFunc<TCtx, FSharpFunc<Folded<PageControl, TAcc>, FSharpFunc<Folded<PageControl, TAcc>, TAcc>>> fPageControlSequence, FSharpFunc<TCtx, FSharpFunc<Folded<ConcretePageControl, TAcc>, FSharpFunc<ImmutableArray<Position>, TAcc>>> fPageControl, FSharpFunc<TCtx, FSharpFunc<Folded<PageControl, TAcc>, FSharpFunc<ImmutableArray<Position>, TAcc>>> fPageControlItem, FSharpFunc<TCtx, FSharpFunc<Identifier, FSharpFunc<Folded<Property, TAcc>, TAcc>>> fPageLabel, FSharpFunc<TCtx, FSharpFunc<Identifier, FSharpFunc<Folded<Expression, TAcc>, FSharpFunc<Folded<Property, TAcc>, FSharpFunc<Position, TAcc>>>>> fPageField, FSharpFunc<TCtx, FSharpFunc<Identifier, FSharpFunc<Identifier, FSharpFunc<Folded<Property, TAcc>, TAcc>>>> fPageSystemPart, FSharpFunc<TCtx, FSharpFunc<Identifier, FSharpFunc<Identifier, FSharpFunc<Folded<Property, TAcc>, TAcc>>>> fPageChartPart, FSharpFunc<TCtx, FSharpFunc<Identifier, FSharpFunc<ObjectReference, FSharpFunc<Folded<Property, TAcc>, TAcc>>>> fPagePart, FSharpFunc<TCtx, FSharpFunc<Identifier, FSharpFunc<ObjectReference, FSharpFunc<Folded<Property, TAcc>, TAcc>>>> fPageUserControl, FSharpFunc<TCtx, FSharpFunc<PageGroupKind, FSharpFunc<Identifier, FSharpFunc<Folded<Property, TAcc>, FSharpFunc<Folded<PageControl, TAcc>, FSharpFunc<Folded<PageAction, TAcc>, TAcc>>>>>> fPageGroup, FSharpFunc<TCtx, TAcc> fPageControlAreaEmpty, FSharpFunc<TCtx, FSharpFunc<Folded<PageControlArea, TAcc>, FSharpFunc<Folded<PageControlArea, TAcc>, TAcc>>> fPageControlAreaSequence, FSharpFunc<TCtx, FSharpFunc<Identifier, FSharpFunc<Folded<PageControl, TAcc>, FSharpFunc<Folded<Property, TAcc>, FSharpFunc<ImmutableArray<Position>, TAcc>>>>> fPageControlArea, FSharpFunc<TCtx, TAcc> fPageActionEmpty, FSharpFunc<TCtx, FSharpFunc<Folded<PageAction, TAcc>, FSharpFunc<Folded<PageAction, TAcc>, TAcc>>> fPageActionSequence, FSharpFunc<TCtx, FSharpFunc<Identifier, FSharpFunc<Folded<Property, TAcc>, TAcc>>> fPageAction, FSharpFunc<TCtx, FSharpFunc<Identifier, TAcc>> fPageActionSeparatorId, FSharpFunc<TCtx, FSharpFunc<Identifier, FSharpFunc<Folded<Property, TAcc>, FSharpFunc<Folded<PageAction, TAcc>, TAcc>>>> fPageActionGroup, FSharpFunc<TCtx, FSharpFunc<Identifier, FSharpFunc<Folded<Identifier, TAcc>, FSharpFunc<Folded<Property, TAcc>, TAcc>>>> fPageActionRef, FSharpFunc<TCtx, FSharpFunc<Identifier, FSharpFunc<Folded<Property, TAcc>, TAcc>>> fPageCustomAction, FSharpFunc<TCtx, FSharpFunc<Identifier, FSharpFunc<Folded<Property, TAcc>, TAcc>>> fPageFileUploadAction, FSharpFunc<TCtx, FSharpFunc<Identifier, FSharpFunc<Folded<Property, TAcc>, TAcc>>> fPageSystemAction, FSharpFunc<TCtx, FSharpFunc<Folded<ConcretePageAction, TAcc>, FSharpFunc<ImmutableArray<Position>, TAcc>>> fConcretePageAction, FSharpFunc<TCtx, TAcc> fPageActionAreaEmpty, FSharpFunc<TCtx, FSharpFunc<Folded<PageActionArea, TAcc>, FSharpFunc<Folded<PageActionArea, TAcc>, TAcc>>> fPageActionAreaSequence, FSharpFunc<TCtx, FSharpFunc<Identifier, FSharpFunc<Folded<PageAction, TAcc>, FSharpFunc<Folded<Property, TAcc>, FSharpFunc<ImmutableArray<Position>, TAcc>>>>> fPageActionArea, FSharpFunc<TCtx, FSharpFunc<Identifier, FSharpFunc<Folded<Property, TAcc>, FSharpFunc<FSharpOption<Folded<PageExtensionLayout, TAcc>>, FSharpFunc<ImmutableArray<Position>, TAcc>>>>> fPageView, FSharpFunc<TCtx, FSharpFunc<Folded<Tuple<Identifier, Property, FSharpOption<PageExtensionLayout>, ImmutableArray<Position>>, TAcc>, FSharpFunc<Folded<FSharpList<Tuple<Identifier, Property, FSharpOption<PageExtensionLayout>, ImmutableArray<Position>>>, TAcc>, TAcc>>> fPageViews, FSharpFunc<TCtx, FSharpFunc<Identifier, FSharpFunc<Folded<Property, TAcc>, FSharpFunc<ImmutableArray<Position>, TAcc>>>> fAnalysisView, FSharpFunc<TCtx, FSharpFunc<Folded<AnalysisView, TAcc>, FSharpFunc<Folded<FSharpList<AnalysisView>, TAcc>, TAcc>>> fAnalysisViews, FSharpFunc<TCtx, FSharpFunc<Folded<PageActionArea, TAcc>, FSharpFunc<ImmutableArray<Position>, TAcc>>> fPageActionsSection, FSharpFunc<TCtx, FSharpFunc<Folded<PageControlArea, TAcc>, FSharpFunc<ImmutableArray<Position>, TAcc>>> fPageLayoutSection, FSharpFunc<TCtx, FSharpFunc<Folded<FSharpList<Tuple<Identifier, Property, FSharpOption<PageExtensionLayout>, ImmutableArray<Position>>>, TAcc>, TAcc>> fPageViewsSection, FSharpFunc<TCtx, FSharpFunc<Folded<FSharpList<AnalysisView>, TAcc>, TAcc>> fAnalysisViewsSection, FSharpFunc<TCtx, FSharpFunc<Folded<Property, TAcc>, FSharpFunc<FSharpOption<Folded<PageLayout, TAcc>>, FSharpFunc<FSharpOption<Folded<PageActions, TAcc>>, FSharpFunc<Folded<Tuple<FSharpList<VariableDeclarations>, ProcedureDeclaration, EventDeclaration, ImmutableArray<Position>>, TAcc>, FSharpFunc<Identifier, FSharpFunc<ImmutableArray<Position>, TAcc>>>>>>> fPageSections, FSharpFunc<TCtx, FSharpFunc<Folded<Property, TAcc>, FSharpFunc<FSharpOption<Folded<PageExtensionLayout, TAcc>>, FSharpFunc<FSharpOption<Folded<PageExtensionActions, TAcc>>, FSharpFunc<Folded<Tuple<FSharpList<VariableDeclarations>, ProcedureDeclaration, EventDeclaration, ImmutableArray<Position>>, TAcc>, FSharpFunc<Identifier, FSharpFunc<ImmutableArray<Position>, TAcc>>>>>>> fPageExtensionSections, FSharpFunc<TCtx, FSharpFunc<Folded<ConcreteControlChange, TAcc>, FSharpFunc<ImmutableArray<Position>, TAcc>>> fConcreteControlChange, FSharpFunc<TCtx, FSharpFunc<Positioning, FSharpFunc<Folded<Identifier, TAcc>, FSharpFunc<Folded<PageControl, TAcc>, TAcc>>>> fAddControls, FSharpFunc<TCtx, FSharpFunc<Folded<Identifier, TAcc>, FSharpFunc<Folded<Property, TAcc>, TAcc>>> fModifyControl, FSharpFunc<TCtx, FSharpFunc<Positioning, FSharpFunc<Folded<Identifier, TAcc>, FSharpFunc<Folded<FSharpList<Identifier>, TAcc>, TAcc>>>> fMoveControls, FSharpFunc<TCtx, TAcc> fControlChangeEmpty, FSharpFunc<TCtx, FSharpFunc<Folded<ControlChange, TAcc>, FSharpFunc<Folded<ControlChange, TAcc>, TAcc>>> fControlChangeSequence, FSharpFunc<TCtx, FSharpFunc<Folded<ControlChange, TAcc>, TAcc>> fPageExtensionLayout, FSharpFunc<TCtx, FSharpFunc<Folded<ConcreteActionChange, TAcc>, FSharpFunc<ImmutableArray<Position>, TAcc>>> fConcreteActionChange, FSharpFunc<TCtx, FSharpFunc<Positioning, FSharpFunc<Folded<Identifier, TAcc>, FSharpFunc<Folded<PageAction, TAcc>, TAcc>>>> fAddActions, FSharpFunc<TCtx, FSharpFunc<Folded<Identifier, TAcc>, FSharpFunc<Folded<Property, TAcc>, TAcc>>> fModifyAction, FSharpFunc<TCtx, FSharpFunc<Positioning, FSharpFunc<Folded<Identifier, TAcc>, FSharpFunc<Folded<FSharpList<Identifier>, TAcc>, TAcc>>>> fMoveActions, FSharpFunc<TCtx, TAcc> fActionChangeEmpty, FSharpFunc<TCtx, FSharpFunc<Folded<ActionChange, TAcc>, FSharpFunc<Folded<ActionChange, TAcc>, TAcc>>> fActionChangeSequence, FSharpFunc<TCtx, FSharpFunc<Folded<ActionChange, TAcc>, TAcc>> fPageExtensionActions, FSharpFunc<TCtx, FSharpFunc<Folded<ConcreteViewChange, TAcc>, FSharpFunc<ImmutableArray<Position>, TAcc>>> fConcreteViewChange, FSharpFunc<TCtx, FSharpFunc<Positioning, FSharpFunc<Folded<FSharpOption<Identifier>, TAcc>, FSharpFunc<Folded<FSharpList<Tuple<Identifier, Property, FSharpOption<PageExtensionLayout>, ImmutableArray<Position>>>, TAcc>, FSharpFunc<Identifier, TAcc>>>>> fAddViews, FSharpFunc<TCtx, FSharpFunc<Folded<Identifier, TAcc>, FSharpFunc<Folded<Property, TAcc>, TAcc>>> fModifyView, FSharpFunc<TCtx, FSharpFunc<Positioning, FSharpFunc<Folded<FSharpOption<Identifier>, TAcc>, FSharpFunc<Folded<FSharpList<Identifier>, TAcc>, FSharpFunc<Identifier, TAcc>>>>> fMoveViews, FSharpFunc<TCtx, TAcc> fViewChangeEmpty, FSharpFunc<TCtx, FSharpFunc<Folded<ViewChange, TAcc>, FSharpFunc<Folded<ViewChange, TAcc>, TAcc>>> fViewChangeSequence, FSharpFunc<TCtx, FSharpFunc<Folded<ViewChange, TAcc>, TAcc>> fPageExtensionViews, FSharpFunc<TCtx, FSharpFunc<Positioning, FSharpFunc<Folded<FSharpOption<Identifier>, TAcc>, FSharpFunc<Folded<FSharpList<AnalysisView>, TAcc>, FSharpFunc<Identifier, TAcc>>>>> fAddAnalysisViews, FSharpFunc<TCtx, FSharpFunc<Folded<Identifier, TAcc>, FSharpFunc<Folded<Property, TAcc>, FSharpFunc<ImmutableArray<Position>, TAcc>>>> fModifyAnalysisView, FSharpFunc<TCtx, FSharpFunc<Positioning, FSharpFunc<Folded<FSharpOption<Identifier>, TAcc>, FSharpFunc<Folded<FSharpList<Identifier>, TAcc>, FSharpFunc<Identifier, TAcc>>>>> fMoveAnalysisViews, FSharpFunc<TCtx, FSharpFunc<Folded<AnalysisViewChange, TAcc>, FSharpFunc<Folded<FSharpList<AnalysisViewChange>, TAcc>, TAcc>>> fAnalysisViewChanges, FSharpFunc<TCtx, FSharpFunc<Folded<FSharpList<AnalysisViewChange>, TAcc>, TAcc>> fPageExtensionAnalysisViews)
        {
            // Assigned once; the readonly fields keep these functions for the instance's lifetime.
            this.fPageControlEmpty = fPageControlEmpty;
            this.fPageControlSequence = fPageControlSequence;
            this.fPageControl = fPageControl;
            this.fPageControlItem = fPageControlItem;
            this.fPageLabel = fPageLabel;
            this.fPageField = fPageField;
            this.fPageSystemPart = fPageSystemPart;
            this.fPageChartPart = fPageChartPart;
            this.fPagePart = fPagePart;
            this.fPageUserControl = fPageUserControl;
            this.fPageGroup = fPageGroup;
            this.fPageControlAreaEmpty = fPageControlAreaEmpty;
            this.fPageControlAreaSequence = fPageControlAreaSequence;
            this.fPageControlArea = fPageControlArea;
            this.fPageActionEmpty = fPageActionEmpty;
            this.fPageActionSequence = fPageActionSequence;
            this.fPageAction = fPageAction;
            this.fPageActionSeparatorId = fPageActionSeparatorId;
            this.fPageActionGroup = fPageActionGroup;
            this.fPageActionRef = fPageActionRef;
            this.fPageCustomAction = fPageCustomAction;
            this.fPageFileUploadAction = fPageFileUploadAction;
            this.fPageSystemAction = fPageSystemAction;
            this.fConcretePageAction = fConcretePageAction;
            this.fPageActionAreaEmpty = fPageActionAreaEmpty;
            this.fPageActionAreaSequence = fPageActionAreaSequence;
            this.fPageActionArea = fPageActionArea;
            this.fPageView = fPageView;
            this.fPageViews = fPageViews;
            this.fAnalysisView = fAnalysisView;
            this.fAnalysisViews = fAnalysisViews;
            this.fPageActionsSection = fPageActionsSection;
            this.fPageLayoutSection = fPageLayoutSection;
            this.fPageViewsSection = fPageViewsSection;
            this.fAnalysisViewsSection = fAnalysisViewsSection;
            this.fPageSections = fPageSections;
            this.fPageExtensionSections = fPageExtensionSections;
            this.fConcreteControlChange = fConcreteControlChange;
            this.fAddControls = fAddControls;
            this.fModifyControl = fModifyControl;
            this.fMoveControls = fMoveControls;
            this.fControlChangeEmpty = fControlChangeEmpty;
            this.fControlChangeSequence = fControlChangeSequence;
            this.fPageExtensionLayout = fPageExtensionLayout;
            this.fConcreteActionChange = fConcreteActionChange;
            this.fAddActions = fAddActions;
            this.fModifyAction = fModifyAction;
            this.fMoveActions = fMoveActions;
            this.fActionChangeEmpty = fActionChangeEmpty;
            this.fActionChangeSequence = fActionChangeSequence;
            this.fPageExtensionActions = fPageExtensionActions;
            this.fConcreteViewChange = fConcreteViewChange;
            this.fAddViews = fAddViews;
            this.fModifyView = fModifyView;
            this.fMoveViews = fMoveViews;
            this.fViewChangeEmpty = fViewChangeEmpty;
            this.fViewChangeSequence = fViewChangeSequence;
            this.fPageExtensionViews = fPageExtensionViews;
            this.fAddAnalysisViews = fAddAnalysisViews;
            this.fModifyAnalysisView = fModifyAnalysisView;
            this.fMoveAnalysisViews = fMoveAnalysisViews;
            this.fAnalysisViewChanges = fAnalysisViewChanges;
            this.fPageExtensionAnalysisViews = fPageExtensionAnalysisViews;
        }

        /// <summary>
        /// One Invoke with the context.
        /// </summary>
        internal TAcc PageControlEmpty(TCtx a0) => fPageControlEmpty.Invoke(a0);
        /// <summary>
        /// Two folded controls of one type.
        /// </summary>
        internal TAcc PageControlSequence(TCtx a0, Folded<PageControl, TAcc> a1, Folded<PageControl, TAcc> a2) => fPageControlSequence.Invoke(a0).Invoke(a1).Invoke(a2);
        /// <summary>
        /// Concrete control, then positions.
        /// </summary>
        internal TAcc PageControl(TCtx a0, Folded<ConcretePageControl, TAcc> a1, ImmutableArray<Position> a2) => fPageControl.Invoke(a0).Invoke(a1).Invoke(a2);
        /// <summary>
        /// Control, then positions.
        /// </summary>
        internal TAcc PageControlItem(TCtx a0, Folded<PageControl, TAcc> a1, ImmutableArray<Position> a2) => fPageControlItem.Invoke(a0).Invoke(a1).Invoke(a2);
        /// <summary>
        /// Raw name, then folded properties.
        /// </summary>
        internal TAcc PageLabel(TCtx a0, Identifier a1, Folded<Property, TAcc> a2) => fPageLabel.Invoke(a0).Invoke(a1).Invoke(a2);
        /// <summary>
        /// Five steps ending in a single Position, not an array.
        /// </summary>
        internal TAcc PageField(TCtx a0, Identifier a1, Folded<Expression, TAcc> a2, Folded<Property, TAcc> a3, Position a4) => fPageField.Invoke(a0).Invoke(a1).Invoke(a2).Invoke(a3).Invoke(a4);
        /// <summary>
        /// Two raw identifiers, then properties.
        /// </summary>
        internal TAcc PageSystemPart(TCtx a0, Identifier a1, Identifier a2, Folded<Property, TAcc> a3) => fPageSystemPart.Invoke(a0).Invoke(a1).Invoke(a2).Invoke(a3);
        /// <summary>
        /// Same shape as PageSystemPart.
        /// </summary>
        internal TAcc PageChartPart(TCtx a0, Identifier a1, Identifier a2, Folded<Property, TAcc> a3) => fPageChartPart.Invoke(a0).Invoke(a1).Invoke(a2).Invoke(a3);
        /// <summary>
        /// Raw name, raw reference, properties.
        /// </summary>
        internal TAcc PagePart(TCtx a0, Identifier a1, ObjectReference a2, Folded<Property, TAcc> a3) => fPagePart.Invoke(a0).Invoke(a1).Invoke(a2).Invoke(a3);
        /// <summary>
        /// Same shape as PagePart.
        /// </summary>
        internal TAcc PageUserControl(TCtx a0, Identifier a1, ObjectReference a2, Folded<Property, TAcc> a3) => fPageUserControl.Invoke(a0).Invoke(a1).Invoke(a2).Invoke(a3);
        /// <summary>
        /// Kind, name, properties, controls, actions: six steps.
        /// </summary>
        internal TAcc PageGroup(TCtx a0, PageGroupKind a1, Identifier a2, Folded<Property, TAcc> a3, Folded<PageControl, TAcc> a4, Folded<PageAction, TAcc> a5) => fPageGroup.Invoke(a0).Invoke(a1).Invoke(a2).Invoke(a3).Invoke(a4).Invoke(a5);
        /// <summary>
        /// One Invoke with the context.
        /// </summary>
        internal TAcc PageControlAreaEmpty(TCtx a0) => fPageControlAreaEmpty.Invoke(a0);
        /// <summary>
        /// Two folded areas of one type.
        /// </summary>
        internal TAcc PageControlAreaSequence(TCtx a0, Folded<PageControlArea, TAcc> a1, Folded<PageControlArea, TAcc> a2) => fPageControlAreaSequence.Invoke(a0).Invoke(a1).Invoke(a2);
        /// <summary>
        /// Name, controls, properties, positions.
        /// </summary>
        internal TAcc PageControlArea(TCtx a0, Identifier a1, Folded<PageControl, TAcc> a2, Folded<Property, TAcc> a3, ImmutableArray<Position> a4) => fPageControlArea.Invoke(a0).Invoke(a1).Invoke(a2).Invoke(a3).Invoke(a4);
        /// <summary>
        /// One Invoke with the context.
        /// </summary>
        internal TAcc PageActionEmpty(TCtx a0) => fPageActionEmpty.Invoke(a0);
        /// <summary>
        /// Two folded actions of one type.
        /// </summary>
        internal TAcc PageActionSequence(TCtx a0, Folded<PageAction, TAcc> a1, Folded<PageAction, TAcc> a2) => fPageActionSequence.Invoke(a0).Invoke(a1).Invoke(a2);
        /// <summary>
        /// Raw name, then properties.
        /// </summary>
        internal TAcc PageAction(TCtx a0, Identifier a1, Folded<Property, TAcc> a2) => fPageAction.Invoke(a0).Invoke(a1).Invoke(a2);
        /// <summary>
        /// The raw identifier as the only part.
        /// </summary>
        internal TAcc PageActionSeparatorId(TCtx a0, Identifier a1) => fPageActionSeparatorId.Invoke(a0).Invoke(a1);
        /// <summary>
        /// Name, properties, nested actions.
        /// </summary>
        internal TAcc PageActionGroup(TCtx a0, Identifier a1, Folded<Property, TAcc> a2, Folded<PageAction, TAcc> a3) => fPageActionGroup.Invoke(a0).Invoke(a1).Invoke(a2).Invoke(a3);
        /// <summary>
        /// Raw name, folded reference identifier, properties.
        /// </summary>
        internal TAcc PageActionRef(TCtx a0, Identifier a1, Folded<Identifier, TAcc> a2, Folded<Property, TAcc> a3) => fPageActionRef.Invoke(a0).Invoke(a1).Invoke(a2).Invoke(a3);
        /// <summary>
        /// Raw name, then properties.
        /// </summary>
        internal TAcc PageCustomAction(TCtx a0, Identifier a1, Folded<Property, TAcc> a2) => fPageCustomAction.Invoke(a0).Invoke(a1).Invoke(a2);
        /// <summary>
        /// Raw name, then properties.
        /// </summary>
        internal TAcc PageFileUploadAction(TCtx a0, Identifier a1, Folded<Property, TAcc> a2) => fPageFileUploadAction.Invoke(a0).Invoke(a1).Invoke(a2);
        /// <summary>
        /// Raw name, then properties.
        /// </summary>
        internal TAcc PageSystemAction(TCtx a0, Identifier a1, Folded<Property, TAcc> a2) => fPageSystemAction.Invoke(a0).Invoke(a1).Invoke(a2);
        /// <summary>
        /// Concrete action, then positions.
        /// </summary>
        internal TAcc ConcretePageAction(TCtx a0, Folded<ConcretePageAction, TAcc> a1, ImmutableArray<Position> a2) => fConcretePageAction.Invoke(a0).Invoke(a1).Invoke(a2);
        /// <summary>
        /// One Invoke with the context.
        /// </summary>
        internal TAcc PageActionAreaEmpty(TCtx a0) => fPageActionAreaEmpty.Invoke(a0);
        /// <summary>
        /// Two folded action areas.
        /// </summary>
        internal TAcc PageActionAreaSequence(TCtx a0, Folded<PageActionArea, TAcc> a1, Folded<PageActionArea, TAcc> a2) => fPageActionAreaSequence.Invoke(a0).Invoke(a1).Invoke(a2);
        /// <summary>
        /// Name, actions, properties, positions.
        /// </summary>
        internal TAcc PageActionArea(TCtx a0, Identifier a1, Folded<PageAction, TAcc> a2, Folded<Property, TAcc> a3, ImmutableArray<Position> a4) => fPageActionArea.Invoke(a0).Invoke(a1).Invoke(a2).Invoke(a3).Invoke(a4);
        /// <summary>
        /// The layout option may be None and is passed on unchecked.
        /// </summary>
        internal TAcc PageView(TCtx a0, Identifier a1, Folded<Property, TAcc> a2, FSharpOption<Folded<PageExtensionLayout, TAcc>> a3, ImmutableArray<Position> a4) => fPageView.Invoke(a0).Invoke(a1).Invoke(a2).Invoke(a3).Invoke(a4);
        /// <summary>
        /// Head view tuple, then folded tail.
        /// </summary>
        internal TAcc PageViews(TCtx a0, Folded<Tuple<Identifier, Property, FSharpOption<PageExtensionLayout>, ImmutableArray<Position>>, TAcc> a1, Folded<FSharpList<Tuple<Identifier, Property, FSharpOption<PageExtensionLayout>, ImmutableArray<Position>>>, TAcc> a2) => fPageViews.Invoke(a0).Invoke(a1).Invoke(a2);
        /// <summary>
        /// Name, properties, positions.
        /// </summary>
        internal TAcc AnalysisView(TCtx a0, Identifier a1, Folded<Property, TAcc> a2, ImmutableArray<Position> a3) => fAnalysisView.Invoke(a0).Invoke(a1).Invoke(a2).Invoke(a3);
        /// <summary>
        /// Head view, then folded tail.
        /// </summary>
        internal TAcc AnalysisViews(TCtx a0, Folded<AnalysisView, TAcc> a1, Folded<FSharpList<AnalysisView>, TAcc> a2) => fAnalysisViews.Invoke(a0).Invoke(a1).Invoke(a2);
        /// <summary>
        /// Action area, then positions.
        /// </summary>
        internal TAcc PageActionsSection(TCtx a0, Folded<PageActionArea, TAcc> a1, ImmutableArray<Position> a2) => fPageActionsSection.Invoke(a0).Invoke(a1).Invoke(a2);
        /// <summary>
        /// Control area, then positions.
        /// </summary>
        internal TAcc PageLayoutSection(TCtx a0, Folded<PageControlArea, TAcc> a1, ImmutableArray<Position> a2) => fPageLayoutSection.Invoke(a0).Invoke(a1).Invoke(a2);
        /// <summary>
        /// A single folded list.
        /// </summary>
        internal TAcc PageViewsSection(TCtx a0, Folded<FSharpList<Tuple<Identifier, Property, FSharpOption<PageExtensionLayout>, ImmutableArray<Position>>>, TAcc> a1) => fPageViewsSection.Invoke(a0).Invoke(a1);
        /// <summary>
        /// A single folded list.
        /// </summary>
        internal TAcc AnalysisViewsSection(TCtx a0, Folded<FSharpList<AnalysisView>, TAcc> a1) => fAnalysisViewsSection.Invoke(a0).Invoke(a1);
        /// <summary>
        /// Seven steps; both options may be None, and the raw Identifier comes just before
        /// positions.
        /// </summary>
        internal TAcc PageSections(TCtx a0, Folded<Property, TAcc> a1, FSharpOption<Folded<PageLayout, TAcc>> a2, FSharpOption<Folded<PageActions, TAcc>> a3, Folded<Tuple<FSharpList<VariableDeclarations>, ProcedureDeclaration, EventDeclaration, ImmutableArray<Position>>, TAcc> a4, Identifier a5, ImmutableArray<Position> a6) => fPageSections.Invoke(a0).Invoke(a1).Invoke(a2).Invoke(a3).Invoke(a4).Invoke(a5).Invoke(a6);
        /// <summary>
        /// Same seven-step shape as PageSections.
        /// </summary>
        internal TAcc PageExtensionSections(TCtx a0, Folded<Property, TAcc> a1, FSharpOption<Folded<PageExtensionLayout, TAcc>> a2, FSharpOption<Folded<PageExtensionActions, TAcc>> a3, Folded<Tuple<FSharpList<VariableDeclarations>, ProcedureDeclaration, EventDeclaration, ImmutableArray<Position>>, TAcc> a4, Identifier a5, ImmutableArray<Position> a6) => fPageExtensionSections.Invoke(a0).Invoke(a1).Invoke(a2).Invoke(a3).Invoke(a4).Invoke(a5).Invoke(a6);
        /// <summary>
        /// Concrete change, then positions.
        /// </summary>
        internal TAcc ConcreteControlChange(TCtx a0, Folded<ConcreteControlChange, TAcc> a1, ImmutableArray<Position> a2) => fConcreteControlChange.Invoke(a0).Invoke(a1).Invoke(a2);
        /// <summary>
        /// Positioning, anchor, controls.
        /// </summary>
        internal TAcc AddControls(TCtx a0, Positioning a1, Folded<Identifier, TAcc> a2, Folded<PageControl, TAcc> a3) => fAddControls.Invoke(a0).Invoke(a1).Invoke(a2).Invoke(a3);
        /// <summary>
        /// Identifier, then properties.
        /// </summary>
        internal TAcc ModifyControl(TCtx a0, Folded<Identifier, TAcc> a1, Folded<Property, TAcc> a2) => fModifyControl.Invoke(a0).Invoke(a1).Invoke(a2);
        /// <summary>
        /// Positioning, anchor, moved identifiers.
        /// </summary>
        internal TAcc MoveControls(TCtx a0, Positioning a1, Folded<Identifier, TAcc> a2, Folded<FSharpList<Identifier>, TAcc> a3) => fMoveControls.Invoke(a0).Invoke(a1).Invoke(a2).Invoke(a3);
        /// <summary>
        /// One Invoke with the context.
        /// </summary>
        internal TAcc ControlChangeEmpty(TCtx a0) => fControlChangeEmpty.Invoke(a0);
        /// <summary>
        /// Two folded changes of one type.
        /// </summary>
        internal TAcc ControlChangeSequence(TCtx a0, Folded<ControlChange, TAcc> a1, Folded<ControlChange, TAcc> a2) => fControlChangeSequence.Invoke(a0).Invoke(a1).Invoke(a2);
        /// <summary>
        /// A single folded change.
        /// </summary>
        internal TAcc PageExtensionLayout(TCtx a0, Folded<ControlChange, TAcc> a1) => fPageExtensionLayout.Invoke(a0).Invoke(a1);
        /// <summary>
        /// Concrete change, then positions.
        /// </summary>
        internal TAcc ConcreteActionChange(TCtx a0, Folded<ConcreteActionChange, TAcc> a1, ImmutableArray<Position> a2) => fConcreteActionChange.Invoke(a0).Invoke(a1).Invoke(a2);
        /// <summary>
        /// Positioning, anchor, actions.
        /// </summary>
        internal TAcc AddActions(TCtx a0, Positioning a1, Folded<Identifier, TAcc> a2, Folded<PageAction, TAcc> a3) => fAddActions.Invoke(a0).Invoke(a1).Invoke(a2).Invoke(a3);
        /// <summary>
        /// Identifier, then properties.
        /// </summary>
        internal TAcc ModifyAction(TCtx a0, Folded<Identifier, TAcc> a1, Folded<Property, TAcc> a2) => fModifyAction.Invoke(a0).Invoke(a1).Invoke(a2);
        /// <summary>
        /// Positioning, anchor, moved identifiers.
        /// </summary>
        internal TAcc MoveActions(TCtx a0, Positioning a1, Folded<Identifier, TAcc> a2, Folded<FSharpList<Identifier>, TAcc> a3) => fMoveActions.Invoke(a0).Invoke(a1).Invoke(a2).Invoke(a3);
        /// <summary>
        /// One Invoke with the context.
        /// </summary>
        internal TAcc ActionChangeEmpty(TCtx a0) => fActionChangeEmpty.Invoke(a0);
        /// <summary>
        /// Two folded changes of one type.
        /// </summary>
        internal TAcc ActionChangeSequence(TCtx a0, Folded<ActionChange, TAcc> a1, Folded<ActionChange, TAcc> a2) => fActionChangeSequence.Invoke(a0).Invoke(a1).Invoke(a2);
        /// <summary>
        /// A single folded change.
        /// </summary>
        internal TAcc PageExtensionActions(TCtx a0, Folded<ActionChange, TAcc> a1) => fPageExtensionActions.Invoke(a0).Invoke(a1);
        /// <summary>
        /// Concrete change, then positions.
        /// </summary>
        internal TAcc ConcreteViewChange(TCtx a0, Folded<ConcreteViewChange, TAcc> a1, ImmutableArray<Position> a2) => fConcreteViewChange.Invoke(a0).Invoke(a1).Invoke(a2);
        /// <summary>
        /// Five steps ending in a raw Identifier.
        /// </summary>
        internal TAcc AddViews(TCtx a0, Positioning a1, Folded<FSharpOption<Identifier>, TAcc> a2, Folded<FSharpList<Tuple<Identifier, Property, FSharpOption<PageExtensionLayout>, ImmutableArray<Position>>>, TAcc> a3, Identifier a4) => fAddViews.Invoke(a0).Invoke(a1).Invoke(a2).Invoke(a3).Invoke(a4);
        /// <summary>
        /// Identifier, then properties.
        /// </summary>
        internal TAcc ModifyView(TCtx a0, Folded<Identifier, TAcc> a1, Folded<Property, TAcc> a2) => fModifyView.Invoke(a0).Invoke(a1).Invoke(a2);
        /// <summary>
        /// Five steps ending in a raw Identifier.
        /// </summary>
        internal TAcc MoveViews(TCtx a0, Positioning a1, Folded<FSharpOption<Identifier>, TAcc> a2, Folded<FSharpList<Identifier>, TAcc> a3, Identifier a4) => fMoveViews.Invoke(a0).Invoke(a1).Invoke(a2).Invoke(a3).Invoke(a4);
        /// <summary>
        /// One Invoke with the context.
        /// </summary>
        internal TAcc ViewChangeEmpty(TCtx a0) => fViewChangeEmpty.Invoke(a0);
        /// <summary>
        /// Two folded changes of one type.
        /// </summary>
        internal TAcc ViewChangeSequence(TCtx a0, Folded<ViewChange, TAcc> a1, Folded<ViewChange, TAcc> a2) => fViewChangeSequence.Invoke(a0).Invoke(a1).Invoke(a2);
        /// <summary>
        /// A single folded change.
        /// </summary>
        internal TAcc PageExtensionViews(TCtx a0, Folded<ViewChange, TAcc> a1) => fPageExtensionViews.Invoke(a0).Invoke(a1);
        /// <summary>
        /// Five steps ending in a raw Identifier.
        /// </summary>
        internal TAcc AddAnalysisViews(TCtx a0, Positioning a1, Folded<FSharpOption<Identifier>, TAcc> a2, Folded<FSharpList<AnalysisView>, TAcc> a3, Identifier a4) => fAddAnalysisViews.Invoke(a0).Invoke(a1).Invoke(a2).Invoke(a3).Invoke(a4);
        /// <summary>
        /// Identifier, properties, positions.
        /// </summary>
        internal TAcc ModifyAnalysisView(TCtx a0, Folded<Identifier, TAcc> a1, Folded<Property, TAcc> a2, ImmutableArray<Position> a3) => fModifyAnalysisView.Invoke(a0).Invoke(a1).Invoke(a2).Invoke(a3);
        /// <summary>
        /// Same shape as MoveViews.
        /// </summary>
        internal TAcc MoveAnalysisViews(TCtx a0, Positioning a1, Folded<FSharpOption<Identifier>, TAcc> a2, Folded<FSharpList<Identifier>, TAcc> a3, Identifier a4) => fMoveAnalysisViews.Invoke(a0).Invoke(a1).Invoke(a2).Invoke(a3).Invoke(a4);
        /// <summary>
        /// Head change, then folded tail.
        /// </summary>
        internal TAcc AnalysisViewChanges(TCtx a0, Folded<AnalysisViewChange, TAcc> a1, Folded<FSharpList<AnalysisViewChange>, TAcc> a2) => fAnalysisViewChanges.Invoke(a0).Invoke(a1).Invoke(a2);
        /// <summary>
        /// A single folded list.
        /// </summary>
        internal TAcc PageExtensionAnalysisViews(TCtx a0, Folded<FSharpList<AnalysisViewChange>, TAcc> a1) => fPageExtensionAnalysisViews.Invoke(a0).Invoke(a1);
    }

    /// <summary>The combiners for report data sets, data items, columns, layouts, labels and report extension changes.</summary>
    [Serializable]
    public sealed class ReportCombiners<TCtx, TAcc>
    {
        /// <summary>
        /// Takes the folded ReportDataItems and positions; Defaults passes the items' Result
        /// through.
        /// </summary>
        public readonly FSharpFunc<TCtx, FSharpFunc<Folded<ReportDataItems, TAcc>, FSharpFunc<ImmutableArray<Position>, TAcc>>> fDataSet;
        /// <summary>
        /// Context-only combiner for an empty data item list; Defaults gives the empty value.
        /// </summary>
        public readonly FSharpFunc<TCtx, TAcc> fDataItemEmpty;
        /// <summary>
        /// Joins two folded data item lists in order.
        /// </summary>
        public readonly FSharpFunc<TCtx, FSharpFunc<Folded<ReportDataItems, TAcc>, FSharpFunc<Folded<ReportDataItems, TAcc>, TAcc>>> fDataItemSequence;
        /// <summary>
        /// Takes the raw Identifier, a raw ObjectReference, folded elements, folded properties and
        /// positions; Defaults joins elements then properties.
        /// </summary>
        public readonly FSharpFunc<TCtx, FSharpFunc<Identifier, FSharpFunc<ObjectReference, FSharpFunc<Folded<ReportDataItemElement, TAcc>, FSharpFunc<Folded<Property, TAcc>, FSharpFunc<ImmutableArray<Position>, TAcc>>>>>> fDataItem;
        /// <summary>
        /// Context-only combiner for an empty column list; Defaults gives the empty value.
        /// </summary>
        public readonly FSharpFunc<TCtx, TAcc> fColumnEmpty;
        /// <summary>
        /// Joins two folded column lists in order.
        /// </summary>
        public readonly FSharpFunc<TCtx, FSharpFunc<Folded<ReportColumns, TAcc>, FSharpFunc<Folded<ReportColumns, TAcc>, TAcc>>> fColumnSequence;
        /// <summary>
        /// Takes the raw Identifier, the folded expression, folded properties, a single Position
        /// and positions; Defaults joins expression then properties.
        /// </summary>
        public readonly FSharpFunc<TCtx, FSharpFunc<Identifier, FSharpFunc<Folded<Expression, TAcc>, FSharpFunc<Folded<Property, TAcc>, FSharpFunc<Position, FSharpFunc<ImmutableArray<Position>, TAcc>>>>>> fColumn;
        /// <summary>
        /// Context-only combiner for an empty element list; Defaults gives the empty value.
        /// </summary>
        public readonly FSharpFunc<TCtx, TAcc> fDataItemElementEmpty;
        /// <summary>
        /// Joins two folded element lists in order.
        /// </summary>
        public readonly FSharpFunc<TCtx, FSharpFunc<Folded<ReportDataItemElement, TAcc>, FSharpFunc<Folded<ReportDataItemElement, TAcc>, TAcc>>> fDataItemElementSequence;
        /// <summary>
        /// Takes one folded ReportElement; Defaults passes its Result through.
        /// </summary>
        public readonly FSharpFunc<TCtx, FSharpFunc<Folded<ReportElement, TAcc>, TAcc>> fDataItemElement;
        /// <summary>
        /// Takes the folded ReportLayout; Defaults passes its Result through.
        /// </summary>
        public readonly FSharpFunc<TCtx, FSharpFunc<Folded<ReportLayout, TAcc>, TAcc>> fRendering;
        /// <summary>
        /// Context-only combiner for an empty layout list; Defaults gives the empty value.
        /// </summary>
        public readonly FSharpFunc<TCtx, TAcc> fLayoutEmpty;
        /// <summary>
        /// Joins two folded layouts in order.
        /// </summary>
        public readonly FSharpFunc<TCtx, FSharpFunc<Folded<ReportLayout, TAcc>, FSharpFunc<Folded<ReportLayout, TAcc>, TAcc>>> fLayoutSequence;
        /// <summary>
        /// Takes the raw Identifier and folded properties; Defaults passes the properties' Result
        /// through.
        /// </summary>
        public readonly FSharpFunc<TCtx, FSharpFunc<Identifier, FSharpFunc<Folded<Property, TAcc>, TAcc>>> fLayout;
        /// <summary>
        /// Takes the folded ReportLabel and positions; Defaults passes its Result through.
        /// </summary>
        public readonly FSharpFunc<TCtx, FSharpFunc<Folded<ReportLabel, TAcc>, FSharpFunc<ImmutableArray<Position>, TAcc>>> fLabels;
        /// <summary>
        /// Context-only combiner for an empty label list; Defaults gives the empty value.
        /// </summary>
        public readonly FSharpFunc<TCtx, TAcc> fLabelEmpty;
        /// <summary>
        /// Joins two folded labels in order.
        /// </summary>
        public readonly FSharpFunc<TCtx, FSharpFunc<Folded<ReportLabel, TAcc>, FSharpFunc<Folded<ReportLabel, TAcc>, TAcc>>> fLabelSequence;
        /// <summary>
        /// Takes the raw Identifier, a string, optional raw LabelAttributes and positions; nothing
        /// is folded, so Defaults gives the empty value.
        /// </summary>
        public readonly FSharpFunc<TCtx, FSharpFunc<Identifier, FSharpFunc<string, FSharpFunc<FSharpOption<LabelAttributes>, FSharpFunc<ImmutableArray<Position>, TAcc>>>>> fLabel;
        /// <summary>
        /// Takes the raw Identifier and a raw list of IdentifierEqualsString pairs; Defaults gives
        /// the empty value.
        /// </summary>
        public readonly FSharpFunc<TCtx, FSharpFunc<Identifier, FSharpFunc<FSharpList<IdentifierEqualsString>, FSharpFunc<ImmutableArray<Position>, TAcc>>>> fMultiLanguageLabel;
        /// <summary>
        /// Takes a folded Identifier and folded columns, with no Positioning, unlike fAddDataItems;
        /// Defaults joins identifier then columns.
        /// </summary>
        public readonly FSharpFunc<TCtx, FSharpFunc<Folded<Identifier, TAcc>, FSharpFunc<Folded<ReportColumns, TAcc>, TAcc>>> fAddColumns;
        /// <summary>
        /// Takes the raw Positioning, a folded Identifier and folded data items; Defaults joins
        /// identifier then items.
        /// </summary>
        public readonly FSharpFunc<TCtx, FSharpFunc<Positioning, FSharpFunc<Folded<Identifier, TAcc>, FSharpFunc<Folded<ReportDataItems, TAcc>, TAcc>>>> fAddDataItems;
        /// <summary>
        /// Takes a folded Identifier and folded properties; Defaults joins them in order.
        /// </summary>
        public readonly FSharpFunc<TCtx, FSharpFunc<Folded<Identifier, TAcc>, FSharpFunc<Folded<Property, TAcc>, TAcc>>> fModifyDataSetElement;
        /// <summary>
        /// Context-only combiner for an empty change list; Defaults gives the empty value.
        /// </summary>
        public readonly FSharpFunc<TCtx, TAcc> fDataSetChangeEmpty;
        /// <summary>
        /// Joins two folded data set changes in order.
        /// </summary>
        public readonly FSharpFunc<TCtx, FSharpFunc<Folded<DataSetChange, TAcc>, FSharpFunc<Folded<DataSetChange, TAcc>, TAcc>>> fDataSetChangeSequence;
        /// <summary>
        /// Takes the folded ConcreteDataSetChange and positions; Defaults passes its Result
        /// through.
        /// </summary>
        public readonly FSharpFunc<TCtx, FSharpFunc<Folded<ConcreteDataSetChange, TAcc>, FSharpFunc<ImmutableArray<Position>, TAcc>>> fDataSetChange;

        /// <summary>
        /// Stores each function in its field. The Empty parameters share one type, as do
        /// fModifyDataSetElement and fAddColumns only in shape, not type, so a misplaced Empty is
        /// the main swap that still compiles.
        /// </summary>
        public ReportCombiners(FSharpFunc<TCtx, FSharpFunc<Folded<ReportDataItems, TAcc>, FSharpFunc<ImmutableArray<Position>, TAcc>>> fDataSet, FSharpFunc<TCtx, TAcc> fDataItemEmpty, FSharpFunc<TCtx, FSharpFunc<Folded<ReportDataItems, TAcc>, FSharpFunc<Folded<ReportDataItems, TAcc>, TAcc>>> fDataItemSequence, FSharpFunc<TCtx, FSharpFunc<Identifier, FSharpFunc<ObjectReference, FSharpFunc<Folded<ReportDataItemElement, TAcc>, FSharpFunc<Folded<Property, TAcc>, FSharpFunc<ImmutableArray<Position>, TAcc>>>>>> fDataItem, FSharpFunc<TCtx, TAcc> fColumnEmpty, FSharpFunc<TCtx, FSharpFunc<Folded<ReportColumns, TAcc>, FSharpFunc<Folded<ReportColumns, TAcc>, TAcc>>> fColumnSequence, FSharpFunc<TCtx, FSharpFunc<Identifier, FSharpFunc<Folded<Expression, TAcc>, FSharpFunc<Folded<Property, TAcc>, FSharpFunc<Position, FSharpFunc<ImmutableArray<Position>, TAcc>>>>>> fColumn, FSharpFunc<TCtx, TAcc> fDataItemElementEmpty, FSharpFunc<TCtx, FSharpFunc<Folded<ReportDataItemElement, TAcc>, FSharpFunc<Folded<ReportDataItemElement, TAcc>, TAcc>>> fDataItemElementSequence, FSharpFunc<TCtx, FSharpFunc<Folded<ReportElement, TAcc>, TAcc>> fDataItemElement, FSharpFunc<TCtx, FSharpFunc<Folded<ReportLayout, TAcc>, TAcc>> fRendering, FSharpFunc<TCtx, TAcc> fLayoutEmpty, FSharpFunc<TCtx, FSharpFunc<Folded<ReportLayout, TAcc>, FSharpFunc<Folded<ReportLayout, TAcc>, TAcc>>> fLayoutSequence, FSharpFunc<TCtx, FSharpFunc<Identifier, FSharpFunc<Folded<Property, TAcc>, TAcc>>> fLayout, FSharpFunc<TCtx, FSharpFunc<Folded<ReportLabel, TAcc>, FSharpFunc<ImmutableArray<Position>, TAcc>>> fLabels, FSharpFunc<TCtx, TAcc> fLabelEmpty, FSharpFunc<TCtx, FSharpFunc<Folded<ReportLabel, TAcc>, FSharpFunc<Folded<ReportLabel, TAcc>, TAcc>>> fLabelSequence, FSharpFunc<TCtx, FSharpFunc<Identifier, FSharpFunc<string, FSharpFunc<FSharpOption<LabelAttributes>, FSharpFunc<ImmutableArray<Position>, TAcc>>>>> fLabel, FSharpFunc<TCtx, FSharpFunc<Identifier, FSharpFunc<FSharpList<IdentifierEqualsString>, FSharpFunc<ImmutableArray<Position>, TAcc>>>> fMultiLanguageLabel, FSharpFunc<TCtx, FSharpFunc<Folded<Identifier, TAcc>, FSharpFunc<Folded<ReportColumns, TAcc>, TAcc>>> fAddColumns, FSharpFunc<TCtx, FSharpFunc<Positioning, FSharpFunc<Folded<Identifier, TAcc>, FSharpFunc<Folded<ReportDataItems, TAcc>, TAcc>>>> fAddDataItems, FSharpFunc<TCtx, FSharpFunc<Folded<Identifier, TAcc>, FSharpFunc<Folded<Property, TAcc>, TAcc>>> fModifyDataSetElement, FSharpFunc<TCtx, TAcc> fDataSetChangeEmpty, FSharpFunc<TCtx, FSharpFunc<Folded<DataSetChange, TAcc>, FSharpFunc<Folded<DataSetChange, TAcc>, TAcc>>> fDataSetChangeSequence, FSharpFunc<TCtx, FSharpFunc<Folded<ConcreteDataSetChange, TAcc>, FSharpFunc<ImmutableArray<Position>, TAcc>>> fDataSetChange)
        {
            // Assigned once; readonly after construction.
            this.fDataSet = fDataSet;
            this.fDataItemEmpty = fDataItemEmpty;
            this.fDataItemSequence = fDataItemSequence;
            this.fDataItem = fDataItem;
            this.fColumnEmpty = fColumnEmpty;
            this.fColumnSequence = fColumnSequence;
            this.fColumn = fColumn;
            this.fDataItemElementEmpty = fDataItemElementEmpty;
            this.fDataItemElementSequence = fDataItemElementSequence;
            this.fDataItemElement = fDataItemElement;
            this.fRendering = fRendering;
            this.fLayoutEmpty = fLayoutEmpty;
            this.fLayoutSequence = fLayoutSequence;
            this.fLayout = fLayout;
            this.fLabels = fLabels;
            this.fLabelEmpty = fLabelEmpty;
            this.fLabelSequence = fLabelSequence;
            this.fLabel = fLabel;
            this.fMultiLanguageLabel = fMultiLanguageLabel;
            this.fAddColumns = fAddColumns;
            this.fAddDataItems = fAddDataItems;
            this.fModifyDataSetElement = fModifyDataSetElement;
            this.fDataSetChangeEmpty = fDataSetChangeEmpty;
            this.fDataSetChangeSequence = fDataSetChangeSequence;
            this.fDataSetChange = fDataSetChange;
        }

        /// <summary>
        /// Items, then positions.
        /// </summary>
        internal TAcc DataSet(TCtx a0, Folded<ReportDataItems, TAcc> a1, ImmutableArray<Position> a2) => fDataSet.Invoke(a0).Invoke(a1).Invoke(a2);
        /// <summary>
        /// One Invoke with the context.
        /// </summary>
        internal TAcc DataItemEmpty(TCtx a0) => fDataItemEmpty.Invoke(a0);
        /// <summary>
        /// Two folded item lists of one type.
        /// </summary>
        internal TAcc DataItemSequence(TCtx a0, Folded<ReportDataItems, TAcc> a1, Folded<ReportDataItems, TAcc> a2) => fDataItemSequence.Invoke(a0).Invoke(a1).Invoke(a2);
        /// <summary>
        /// Six steps: name, reference, elements, properties, positions.
        /// </summary>
        internal TAcc DataItem(TCtx a0, Identifier a1, ObjectReference a2, Folded<ReportDataItemElement, TAcc> a3, Folded<Property, TAcc> a4, ImmutableArray<Position> a5) => fDataItem.Invoke(a0).Invoke(a1).Invoke(a2).Invoke(a3).Invoke(a4).Invoke(a5);
        /// <summary>
        /// One Invoke with the context.
        /// </summary>
        internal TAcc ColumnEmpty(TCtx a0) => fColumnEmpty.Invoke(a0);
        /// <summary>
        /// Two folded column lists of one type.
        /// </summary>
        internal TAcc ColumnSequence(TCtx a0, Folded<ReportColumns, TAcc> a1, Folded<ReportColumns, TAcc> a2) => fColumnSequence.Invoke(a0).Invoke(a1).Invoke(a2);
        /// <summary>
        /// Six steps ending in a single Position and then the positions array.
        /// </summary>
        internal TAcc Column(TCtx a0, Identifier a1, Folded<Expression, TAcc> a2, Folded<Property, TAcc> a3, Position a4, ImmutableArray<Position> a5) => fColumn.Invoke(a0).Invoke(a1).Invoke(a2).Invoke(a3).Invoke(a4).Invoke(a5);
        /// <summary>
        /// One Invoke with the context.
        /// </summary>
        internal TAcc DataItemElementEmpty(TCtx a0) => fDataItemElementEmpty.Invoke(a0);
        /// <summary>
        /// Two folded element lists of one type.
        /// </summary>
        internal TAcc DataItemElementSequence(TCtx a0, Folded<ReportDataItemElement, TAcc> a1, Folded<ReportDataItemElement, TAcc> a2) => fDataItemElementSequence.Invoke(a0).Invoke(a1).Invoke(a2);
        /// <summary>
        /// A single folded element.
        /// </summary>
        internal TAcc DataItemElement(TCtx a0, Folded<ReportElement, TAcc> a1) => fDataItemElement.Invoke(a0).Invoke(a1);
        /// <summary>
        /// A single folded layout.
        /// </summary>
        internal TAcc Rendering(TCtx a0, Folded<ReportLayout, TAcc> a1) => fRendering.Invoke(a0).Invoke(a1);
        /// <summary>
        /// One Invoke with the context.
        /// </summary>
        internal TAcc LayoutEmpty(TCtx a0) => fLayoutEmpty.Invoke(a0);
        /// <summary>
        /// Two folded layouts of one type.
        /// </summary>
        internal TAcc LayoutSequence(TCtx a0, Folded<ReportLayout, TAcc> a1, Folded<ReportLayout, TAcc> a2) => fLayoutSequence.Invoke(a0).Invoke(a1).Invoke(a2);
        /// <summary>
        /// Raw name, then properties.
        /// </summary>
        internal TAcc Layout(TCtx a0, Identifier a1, Folded<Property, TAcc> a2) => fLayout.Invoke(a0).Invoke(a1).Invoke(a2);
        /// <summary>
        /// Label, then positions.
        /// </summary>
        internal TAcc Labels(TCtx a0, Folded<ReportLabel, TAcc> a1, ImmutableArray<Position> a2) => fLabels.Invoke(a0).Invoke(a1).Invoke(a2);
        /// <summary>
        /// One Invoke with the context.
        /// </summary>
        internal TAcc LabelEmpty(TCtx a0) => fLabelEmpty.Invoke(a0);
        /// <summary>
        /// Two folded labels of one type.
        /// </summary>
        internal TAcc LabelSequence(TCtx a0, Folded<ReportLabel, TAcc> a1, Folded<ReportLabel, TAcc> a2) => fLabelSequence.Invoke(a0).Invoke(a1).Invoke(a2);
        /// <summary>
        /// Name, text, optional attributes, positions.
        /// </summary>
        internal TAcc Label(TCtx a0, Identifier a1, string a2, FSharpOption<LabelAttributes> a3, ImmutableArray<Position> a4) => fLabel.Invoke(a0).Invoke(a1).Invoke(a2).Invoke(a3).Invoke(a4);
        /// <summary>
        /// Name, pair list, positions.
        /// </summary>
        internal TAcc MultiLanguageLabel(TCtx a0, Identifier a1, FSharpList<IdentifierEqualsString> a2, ImmutableArray<Position> a3) => fMultiLanguageLabel.Invoke(a0).Invoke(a1).Invoke(a2).Invoke(a3);
        /// <summary>
        /// Identifier, then columns.
        /// </summary>
        internal TAcc AddColumns(TCtx a0, Folded<Identifier, TAcc> a1, Folded<ReportColumns, TAcc> a2) => fAddColumns.Invoke(a0).Invoke(a1).Invoke(a2);
        /// <summary>
        /// Positioning, identifier, items.
        /// </summary>
        internal TAcc AddDataItems(TCtx a0, Positioning a1, Folded<Identifier, TAcc> a2, Folded<ReportDataItems, TAcc> a3) => fAddDataItems.Invoke(a0).Invoke(a1).Invoke(a2).Invoke(a3);
        /// <summary>
        /// Identifier, then properties.
        /// </summary>
        internal TAcc ModifyDataSetElement(TCtx a0, Folded<Identifier, TAcc> a1, Folded<Property, TAcc> a2) => fModifyDataSetElement.Invoke(a0).Invoke(a1).Invoke(a2);
        /// <summary>
        /// One Invoke with the context.
        /// </summary>
        internal TAcc DataSetChangeEmpty(TCtx a0) => fDataSetChangeEmpty.Invoke(a0);
        /// <summary>
        /// Two folded changes of one type.
        /// </summary>
        internal TAcc DataSetChangeSequence(TCtx a0, Folded<DataSetChange, TAcc> a1, Folded<DataSetChange, TAcc> a2) => fDataSetChangeSequence.Invoke(a0).Invoke(a1).Invoke(a2);
        /// <summary>
        /// Concrete change, then positions.
        /// </summary>
        internal TAcc DataSetChange(TCtx a0, Folded<ConcreteDataSetChange, TAcc> a1, ImmutableArray<Position> a2) => fDataSetChange.Invoke(a0).Invoke(a1).Invoke(a2);
    }

    /// <summary>The combiners for keys, fields, system fields and field groups.</summary>
    [Serializable]
    public sealed class TableCombiners<TCtx, TAcc>
    {
        /// <summary>
        /// Context-only combiner for an empty key list; Defaults gives the empty value.
        /// </summary>
        public readonly FSharpFunc<TCtx, TAcc> fKeyEmpty;
        /// <summary>
        /// Joins two folded keys in order.
        /// </summary>
        public readonly FSharpFunc<TCtx, FSharpFunc<Folded<Key, TAcc>, FSharpFunc<Folded<Key, TAcc>, TAcc>>> fKeySequence;
        /// <summary>
        /// Takes a bool, the raw Identifier, the folded field list, folded properties and
        /// positions; Defaults joins the field list then the properties and ignores the bool.
        /// </summary>
        public readonly FSharpFunc<TCtx, FSharpFunc<bool, FSharpFunc<Identifier, FSharpFunc<Folded<FSharpList<Identifier>, TAcc>, FSharpFunc<Folded<Property, TAcc>, FSharpFunc<ImmutableArray<Position>, TAcc>>>>>> fKey;
        /// <summary>
        /// Takes the folded Key and positions; Defaults passes its Result through.
        /// </summary>
        public readonly FSharpFunc<TCtx, FSharpFunc<Folded<Key, TAcc>, FSharpFunc<ImmutableArray<Position>, TAcc>>> fKeys;
        /// <summary>
        /// Joins two folded fields in order, with no positions.
        /// </summary>
        public readonly FSharpFunc<TCtx, FSharpFunc<Folded<Field, TAcc>, FSharpFunc<Folded<Field, TAcc>, TAcc>>> fFieldSequence;
        /// <summary>
        /// Takes a raw tuple of int, Identifier and TypeDefinition, the folded TypeDefinition,
        /// folded properties and positions. Defaults joins the folded type then the properties; the
        /// raw tuple, its TypeDefinition included, is not read.
        /// </summary>
        public readonly FSharpFunc<TCtx, FSharpFunc<Tuple<int, Identifier, TypeDefinition>, FSharpFunc<Folded<TypeDefinition, TAcc>, FSharpFunc<Folded<Property, TAcc>, FSharpFunc<ImmutableArray<Position>, TAcc>>>>> fField;
        /// <summary>
        /// Takes a raw SystemField; Defaults gives the empty value.
        /// </summary>
        public readonly FSharpFunc<TCtx, FSharpFunc<SystemField, TAcc>> fSystemField;
        /// <summary>
        /// Takes the folded first system field and the folded rest; Defaults joins head then tail.
        /// </summary>
        public readonly FSharpFunc<TCtx, FSharpFunc<Folded<SystemField, TAcc>, FSharpFunc<Folded<FSharpList<SystemField>, TAcc>, TAcc>>> fSystemFields;
        /// <summary>
        /// Takes a folded Identifier, folded properties and positions; Defaults joins identifier
        /// then properties.
        /// </summary>
        public readonly FSharpFunc<TCtx, FSharpFunc<Folded<Identifier, TAcc>, FSharpFunc<Folded<Property, TAcc>, FSharpFunc<ImmutableArray<Position>, TAcc>>>> fFieldModification;
        /// <summary>
        /// Takes the folded Field and positions; Defaults passes its Result through.
        /// </summary>
        public readonly FSharpFunc<TCtx, FSharpFunc<Folded<Field, TAcc>, FSharpFunc<ImmutableArray<Position>, TAcc>>> fFields;
        /// <summary>
        /// Context-only combiner for an empty field group list; Defaults gives the empty value.
        /// </summary>
        public readonly FSharpFunc<TCtx, TAcc> fFieldGroupEmpty;
        /// <summary>
        /// Joins two folded field groups in order.
        /// </summary>
        public readonly FSharpFunc<TCtx, FSharpFunc<Folded<FieldGroup, TAcc>, FSharpFunc<Folded<FieldGroup, TAcc>, TAcc>>> fFieldGroupSequence;
        /// <summary>
        /// Takes an optional int, the raw Identifier, the folded field list, folded properties and
        /// positions; Defaults joins the list then the properties.
        /// </summary>
        public readonly FSharpFunc<TCtx, FSharpFunc<FSharpOption<int>, FSharpFunc<Identifier, FSharpFunc<Folded<FSharpList<Identifier>, TAcc>, FSharpFunc<Folded<Property, TAcc>, FSharpFunc<ImmutableArray<Position>, TAcc>>>>>> fFieldGroup;
        /// <summary>
        /// Takes a folded Identifier, a raw FieldGroupModification, the folded field list, folded
        /// properties and positions. Defaults joins identifier, list and properties; with addition,
        /// 1, 2 and 3 give 6.
        /// </summary>
        public readonly FSharpFunc<TCtx, FSharpFunc<Folded<Identifier, TAcc>, FSharpFunc<FieldGroupModification, FSharpFunc<Folded<FSharpList<Identifier>, TAcc>, FSharpFunc<Folded<Property, TAcc>, FSharpFunc<ImmutableArray<Position>, TAcc>>>>>> fFieldGroupModification;
        /// <summary>
        /// Takes the folded FieldGroup and positions; Defaults passes its Result through.
        /// </summary>
        public readonly FSharpFunc<TCtx, FSharpFunc<Folded<FieldGroup, TAcc>, FSharpFunc<ImmutableArray<Position>, TAcc>>> fFieldGroups;

        /// <summary>
        /// Stores each function in its field. fKeys, fFields and fFieldGroups differ only in their
        /// folded type, so the compiler catches swaps among them; fKeyEmpty and fFieldGroupEmpty
        /// share a type and do not get that check.
        /// </summary>
        public TableCombiners(FSharpFunc<TCtx, TAcc> fKeyEmpty, FSharpFunc<TCtx, FSharpFunc<Folded<Key, TAcc>, FSharpFunc<Folded<Key, TAcc>, TAcc>>> fKeySequence, FSharpFunc<TCtx, FSharpFunc<bool, FSharpFunc<Identifier, FSharpFunc<Folded<FSharpList<Identifier>, TAcc>, FSharpFunc<Folded<Property, TAcc>, FSharpFunc<ImmutableArray<Position>, TAcc>>>>>> fKey, FSharpFunc<TCtx, FSharpFunc<Folded<Key, TAcc>, FSharpFunc<ImmutableArray<Position>, TAcc>>> fKeys, FSharpFunc<TCtx, FSharpFunc<Folded<Field, TAcc>, FSharpFunc<Folded<Field, TAcc>, TAcc>>> fFieldSequence, FSharpFunc<TCtx, FSharpFunc<Tuple<int, Identifier, TypeDefinition>, FSharpFunc<Folded<TypeDefinition, TAcc>, FSharpFunc<Folded<Property, TAcc>, FSharpFunc<ImmutableArray<Position>, TAcc>>>>> fField, FSharpFunc<TCtx, FSharpFunc<SystemField, TAcc>> fSystemField, FSharpFunc<TCtx, FSharpFunc<Folded<SystemField, TAcc>, FSharpFunc<Folded<FSharpList<SystemField>, TAcc>, TAcc>>> fSystemFields, FSharpFunc<TCtx, FSharpFunc<Folded<Identifier, TAcc>, FSharpFunc<Folded<Property, TAcc>, FSharpFunc<ImmutableArray<Position>, TAcc>>>> fFieldModification, FSharpFunc<TCtx, FSharpFunc<Folded<Field, TAcc>, FSharpFunc<ImmutableArray<Position>, TAcc>>> fFields, FSharpFunc<TCtx, TAcc> fFieldGroupEmpty, FSharpFunc<TCtx, FSharpFunc<Folded<FieldGroup, TAcc>, FSharpFunc<Folded<FieldGroup, TAcc>, TAcc>>> fFieldGroupSequence, FSharpFunc<TCtx, FSharpFunc<FSharpOption<int>, FSharpFunc<Identifier, FSharpFunc<Folded<FSharpList<Identifier>, TAcc>, FSharpFunc<Folded<Property, TAcc>, FSharpFunc<ImmutableArray<Position>, TAcc>>>>>> fFieldGroup, FSharpFunc<TCtx, FSharpFunc<Folded<Identifier, TAcc>, FSharpFunc<FieldGroupModification, FSharpFunc<Folded<FSharpList<Identifier>, TAcc>, FSharpFunc<Folded<Property, TAcc>, FSharpFunc<ImmutableArray<Position>, TAcc>>>>>> fFieldGroupModification, FSharpFunc<TCtx, FSharpFunc<Folded<FieldGroup, TAcc>, FSharpFunc<ImmutableArray<Position>, TAcc>>> fFieldGroups)
        {
            // Assigned once; readonly after construction.
            this.fKeyEmpty = fKeyEmpty;
            this.fKeySequence = fKeySequence;
            this.fKey = fKey;
            this.fKeys = fKeys;
            this.fFieldSequence = fFieldSequence;
            this.fField = fField;
            this.fSystemField = fSystemField;
            this.fSystemFields = fSystemFields;
            this.fFieldModification = fFieldModification;
            this.fFields = fFields;
            this.fFieldGroupEmpty = fFieldGroupEmpty;
            this.fFieldGroupSequence = fFieldGroupSequence;
            this.fFieldGroup = fFieldGroup;
            this.fFieldGroupModification = fFieldGroupModification;
            this.fFieldGroups = fFieldGroups;
        }

        /// <summary>
        /// One Invoke with the context.
        /// </summary>
        internal TAcc KeyEmpty(TCtx a0) => fKeyEmpty.Invoke(a0);
        /// <summary>
        /// Two folded keys of one type.
        /// </summary>
        internal TAcc KeySequence(TCtx a0, Folded<Key, TAcc> a1, Folded<Key, TAcc> a2) => fKeySequence.Invoke(a0).Invoke(a1).Invoke(a2);
        /// <summary>
        /// Flag, name, field list, properties, positions.
        /// </summary>
        internal TAcc Key(TCtx a0, bool a1, Identifier a2, Folded<FSharpList<Identifier>, TAcc> a3, Folded<Property, TAcc> a4, ImmutableArray<Position> a5) => fKey.Invoke(a0).Invoke(a1).Invoke(a2).Invoke(a3).Invoke(a4).Invoke(a5);
        /// <summary>
        /// Key, then positions.
        /// </summary>
        internal TAcc Keys(TCtx a0, Folded<Key, TAcc> a1, ImmutableArray<Position> a2) => fKeys.Invoke(a0).Invoke(a1).Invoke(a2);
        /// <summary>
        /// Two folded fields of one type.
        /// </summary>
        internal TAcc FieldSequence(TCtx a0, Folded<Field, TAcc> a1, Folded<Field, TAcc> a2) => fFieldSequence.Invoke(a0).Invoke(a1).Invoke(a2);
        /// <summary>
        /// Raw tuple, folded type, properties, positions.
        /// </summary>
        internal TAcc Field(TCtx a0, Tuple<int, Identifier, TypeDefinition> a1, Folded<TypeDefinition, TAcc> a2, Folded<Property, TAcc> a3, ImmutableArray<Position> a4) => fField.Invoke(a0).Invoke(a1).Invoke(a2).Invoke(a3).Invoke(a4);
        /// <summary>
        /// The raw system field as the only part.
        /// </summary>
        internal TAcc SystemField(TCtx a0, SystemField a1) => fSystemField.Invoke(a0).Invoke(a1);
        /// <summary>
        /// Head, then folded tail.
        /// </summary>
        internal TAcc SystemFields(TCtx a0, Folded<SystemField, TAcc> a1, Folded<FSharpList<SystemField>, TAcc> a2) => fSystemFields.Invoke(a0).Invoke(a1).Invoke(a2);
        /// <summary>
        /// Identifier, properties, positions.
        /// </summary>
        internal TAcc FieldModification(TCtx a0, Folded<Identifier, TAcc> a1, Folded<Property, TAcc> a2, ImmutableArray<Position> a3) => fFieldModification.Invoke(a0).Invoke(a1).Invoke(a2).Invoke(a3);
        /// <summary>
        /// Field, then positions.
        /// </summary>
        internal TAcc Fields(TCtx a0, Folded<Field, TAcc> a1, ImmutableArray<Position> a2) => fFields.Invoke(a0).Invoke(a1).Invoke(a2);
        /// <summary>
        /// One Invoke with the context.
        /// </summary>
        internal TAcc FieldGroupEmpty(TCtx a0) => fFieldGroupEmpty.Invoke(a0);
        /// <summary>
        /// Two folded groups of one type.
        /// </summary>
        internal TAcc FieldGroupSequence(TCtx a0, Folded<FieldGroup, TAcc> a1, Folded<FieldGroup, TAcc> a2) => fFieldGroupSequence.Invoke(a0).Invoke(a1).Invoke(a2);
        /// <summary>
        /// Optional int, name, field list, properties, positions.
        /// </summary>
        internal TAcc FieldGroup(TCtx a0, FSharpOption<int> a1, Identifier a2, Folded<FSharpList<Identifier>, TAcc> a3, Folded<Property, TAcc> a4, ImmutableArray<Position> a5) => fFieldGroup.Invoke(a0).Invoke(a1).Invoke(a2).Invoke(a3).Invoke(a4).Invoke(a5);
        /// <summary>
        /// Identifier, raw modification, list, properties, positions.
        /// </summary>
        internal TAcc FieldGroupModification(TCtx a0, Folded<Identifier, TAcc> a1, FieldGroupModification a2, Folded<FSharpList<Identifier>, TAcc> a3, Folded<Property, TAcc> a4, ImmutableArray<Position> a5) => fFieldGroupModification.Invoke(a0).Invoke(a1).Invoke(a2).Invoke(a3).Invoke(a4).Invoke(a5);
        /// <summary>
        /// Group, then positions.
        /// </summary>
        internal TAcc FieldGroups(TCtx a0, Folded<FieldGroup, TAcc> a1, ImmutableArray<Position> a2) => fFieldGroups.Invoke(a0).Invoke(a1).Invoke(a2);
    }

    /// <summary>The combiners for query elements.</summary>
    [Serializable]
    public sealed class QueryCombiners<TCtx, TAcc>
    {
        /// <summary>
        /// Takes the folded QueryElement and positions; Defaults passes its Result through.
        /// </summary>
        public readonly FSharpFunc<TCtx, FSharpFunc<Folded<QueryElement, TAcc>, FSharpFunc<ImmutableArray<Position>, TAcc>>> fQueryElements;
        /// <summary>
        /// Context-only combiner for an empty element list; Defaults gives the empty value.
        /// </summary>
        public readonly FSharpFunc<TCtx, TAcc> fQueryElementEmpty;
        /// <summary>
        /// Joins two folded query elements in order.
        /// </summary>
        public readonly FSharpFunc<TCtx, FSharpFunc<Folded<QueryElement, TAcc>, FSharpFunc<Folded<QueryElement, TAcc>, TAcc>>> fQueryElementSequence;
        /// <summary>
        /// Takes the folded AbstractQueryElement and positions; Defaults passes its Result through.
        /// </summary>
        public readonly FSharpFunc<TCtx, FSharpFunc<Folded<AbstractQueryElement, TAcc>, FSharpFunc<ImmutableArray<Position>, TAcc>>> fQueryElement;
        /// <summary>
        /// Takes the raw Identifier, a raw ObjectReference, folded nested elements, folded
        /// properties and positions; Defaults joins elements then properties.
        /// </summary>
        public readonly FSharpFunc<TCtx, FSharpFunc<Identifier, FSharpFunc<ObjectReference, FSharpFunc<Folded<QueryElement, TAcc>, FSharpFunc<Folded<Property, TAcc>, FSharpFunc<ImmutableArray<Position>, TAcc>>>>>> fQueryDataItem;
        /// <summary>
        /// Takes the raw Identifier, a folded optional Identifier, folded properties and positions;
        /// Defaults joins the optional identifier then the properties.
        /// </summary>
        public readonly FSharpFunc<TCtx, FSharpFunc<Identifier, FSharpFunc<Folded<FSharpOption<Identifier>, TAcc>, FSharpFunc<Folded<Property, TAcc>, FSharpFunc<ImmutableArray<Position>, TAcc>>>>> fQueryColumn;
        /// <summary>
        /// Takes the raw Identifier, a folded Identifier, folded properties and positions; Defaults
        /// joins the folded identifier then the properties.
        /// </summary>
        public readonly FSharpFunc<TCtx, FSharpFunc<Identifier, FSharpFunc<Folded<Identifier, TAcc>, FSharpFunc<Folded<Property, TAcc>, FSharpFunc<ImmutableArray<Position>, TAcc>>>>> fQueryFilter;

        /// <summary>
        /// Stores each function in its field; each parameter here has a distinct type, so a swap
        /// among them fails to compile.
        /// </summary>
        public QueryCombiners(FSharpFunc<TCtx, FSharpFunc<Folded<QueryElement, TAcc>, FSharpFunc<ImmutableArray<Position>, TAcc>>> fQueryElements, FSharpFunc<TCtx, TAcc> fQueryElementEmpty, FSharpFunc<TCtx, FSharpFunc<Folded<QueryElement, TAcc>, FSharpFunc<Folded<QueryElement, TAcc>, TAcc>>> fQueryElementSequence, FSharpFunc<TCtx, FSharpFunc<Folded<AbstractQueryElement, TAcc>, FSharpFunc<ImmutableArray<Position>, TAcc>>> fQueryElement, FSharpFunc<TCtx, FSharpFunc<Identifier, FSharpFunc<ObjectReference, FSharpFunc<Folded<QueryElement, TAcc>, FSharpFunc<Folded<Property, TAcc>, FSharpFunc<ImmutableArray<Position>, TAcc>>>>>> fQueryDataItem, FSharpFunc<TCtx, FSharpFunc<Identifier, FSharpFunc<Folded<FSharpOption<Identifier>, TAcc>, FSharpFunc<Folded<Property, TAcc>, FSharpFunc<ImmutableArray<Position>, TAcc>>>>> fQueryColumn, FSharpFunc<TCtx, FSharpFunc<Identifier, FSharpFunc<Folded<Identifier, TAcc>, FSharpFunc<Folded<Property, TAcc>, FSharpFunc<ImmutableArray<Position>, TAcc>>>>> fQueryFilter)
        {
            // Assigned once; readonly after construction.
            this.fQueryElements = fQueryElements;
            this.fQueryElementEmpty = fQueryElementEmpty;
            this.fQueryElementSequence = fQueryElementSequence;
            this.fQueryElement = fQueryElement;
            this.fQueryDataItem = fQueryDataItem;
            this.fQueryColumn = fQueryColumn;
            this.fQueryFilter = fQueryFilter;
        }

        /// <summary>
        /// Element, then positions.
        /// </summary>
        internal TAcc QueryElements(TCtx a0, Folded<QueryElement, TAcc> a1, ImmutableArray<Position> a2) => fQueryElements.Invoke(a0).Invoke(a1).Invoke(a2);
        /// <summary>
        /// One Invoke with the context.
        /// </summary>
        internal TAcc QueryElementEmpty(TCtx a0) => fQueryElementEmpty.Invoke(a0);
        /// <summary>
        /// Two folded elements of one type.
        /// </summary>
        internal TAcc QueryElementSequence(TCtx a0, Folded<QueryElement, TAcc> a1, Folded<QueryElement, TAcc> a2) => fQueryElementSequence.Invoke(a0).Invoke(a1).Invoke(a2);
        /// <summary>
        /// Abstract element, then positions.
        /// </summary>
        internal TAcc QueryElement(TCtx a0, Folded<AbstractQueryElement, TAcc> a1, ImmutableArray<Position> a2) => fQueryElement.Invoke(a0).Invoke(a1).Invoke(a2);
        /// <summary>
        /// Name, reference, elements, properties, positions.
        /// </summary>
        internal TAcc QueryDataItem(TCtx a0, Identifier a1, ObjectReference a2, Folded<QueryElement, TAcc> a3, Folded<Property, TAcc> a4, ImmutableArray<Position> a5) => fQueryDataItem.Invoke(a0).Invoke(a1).Invoke(a2).Invoke(a3).Invoke(a4).Invoke(a5);
        /// <summary>
        /// Name, optional identifier, properties, positions.
        /// </summary>
        internal TAcc QueryColumn(TCtx a0, Identifier a1, Folded<FSharpOption<Identifier>, TAcc> a2, Folded<Property, TAcc> a3, ImmutableArray<Position> a4) => fQueryColumn.Invoke(a0).Invoke(a1).Invoke(a2).Invoke(a3).Invoke(a4);
        /// <summary>
        /// Name, identifier, properties, positions.
        /// </summary>
        internal TAcc QueryFilter(TCtx a0, Identifier a1, Folded<Identifier, TAcc> a2, Folded<Property, TAcc> a3, ImmutableArray<Position> a4) => fQueryFilter.Invoke(a0).Invoke(a1).Invoke(a2).Invoke(a3).Invoke(a4);
    }

    /// <summary>The combiners for xmlport schemas and nodes.</summary>
    [Serializable]
    public sealed class XmlPortCombiners<TCtx, TAcc>
    {
        /// <summary>
        /// Takes the folded XmlPortNode and positions; Defaults passes its Result through.
        /// </summary>
        public readonly FSharpFunc<TCtx, FSharpFunc<Folded<XmlPortNode, TAcc>, FSharpFunc<ImmutableArray<Position>, TAcc>>> fXmlPortSchema;
        /// <summary>
        /// Context-only combiner for an empty node list; Defaults gives the empty value.
        /// </summary>
        public readonly FSharpFunc<TCtx, TAcc> fXmlPortNodeEmpty;
        /// <summary>
        /// Joins two folded nodes in order.
        /// </summary>
        public readonly FSharpFunc<TCtx, FSharpFunc<Folded<XmlPortNode, TAcc>, FSharpFunc<Folded<XmlPortNode, TAcc>, TAcc>>> fXmlPortNodeSequence;
        /// <summary>
        /// Takes the folded AbstractXmlPortNode and positions; Defaults passes its Result through.
        /// </summary>
        public readonly FSharpFunc<TCtx, FSharpFunc<Folded<AbstractXmlPortNode, TAcc>, FSharpFunc<ImmutableArray<Position>, TAcc>>> fXmlPortNode;
        /// <summary>
        /// Takes the raw Identifier, a raw ObjectReference, folded child nodes and folded
        /// properties, with no positions; Defaults joins nodes then properties.
        /// </summary>
        public readonly FSharpFunc<TCtx, FSharpFunc<Identifier, FSharpFunc<ObjectReference, FSharpFunc<Folded<XmlPortNode, TAcc>, FSharpFunc<Folded<Property, TAcc>, TAcc>>>>> fXmlPortTableElement;
        /// <summary>
        /// Takes the raw Identifier, folded child nodes and folded properties; Defaults joins nodes
        /// then properties.
        /// </summary>
        public readonly FSharpFunc<TCtx, FSharpFunc<Identifier, FSharpFunc<Folded<XmlPortNode, TAcc>, FSharpFunc<Folded<Property, TAcc>, TAcc>>>> fXmlPortTextElement;
        /// <summary>
        /// Takes the raw Identifier, the folded expression, folded child nodes, folded properties
        /// and a single Position; Defaults joins expression, nodes and properties.
        /// </summary>
        public readonly FSharpFunc<TCtx, FSharpFunc<Identifier, FSharpFunc<Folded<Expression, TAcc>, FSharpFunc<Folded<XmlPortNode, TAcc>, FSharpFunc<Folded<Property, TAcc>, FSharpFunc<Position, TAcc>>>>>> fXmlPortFieldElement;
        /// <summary>
        /// Takes the raw Identifier and folded properties; Defaults passes the properties' Result
        /// through.
        /// </summary>
        public readonly FSharpFunc<TCtx, FSharpFunc<Identifier, FSharpFunc<Folded<Property, TAcc>, TAcc>>> fXmlPortTextAttribute;
        /// <summary>
        /// Takes the raw Identifier, the folded expression, folded properties and a single
        /// Position; Defaults joins expression then properties.
        /// </summary>
        public readonly FSharpFunc<TCtx, FSharpFunc<Identifier, FSharpFunc<Folded<Expression, TAcc>, FSharpFunc<Folded<Property, TAcc>, FSharpFunc<Position, TAcc>>>>> fXmlPortFieldAttribute;

        /// <summary>
        /// Stores each function in its field; the parameters' types all differ, so the compiler
        /// rejects a swap.
        /// </summary>
        public XmlPortCombiners(FSharpFunc<TCtx, FSharpFunc<Folded<XmlPortNode, TAcc>, FSharpFunc<ImmutableArray<Position>, TAcc>>> fXmlPortSchema, FSharpFunc<TCtx, TAcc> fXmlPortNodeEmpty, FSharpFunc<TCtx, FSharpFunc<Folded<XmlPortNode, TAcc>, FSharpFunc<Folded<XmlPortNode, TAcc>, TAcc>>> fXmlPortNodeSequence, FSharpFunc<TCtx, FSharpFunc<Folded<AbstractXmlPortNode, TAcc>, FSharpFunc<ImmutableArray<Position>, TAcc>>> fXmlPortNode, FSharpFunc<TCtx, FSharpFunc<Identifier, FSharpFunc<ObjectReference, FSharpFunc<Folded<XmlPortNode, TAcc>, FSharpFunc<Folded<Property, TAcc>, TAcc>>>>> fXmlPortTableElement, FSharpFunc<TCtx, FSharpFunc<Identifier, FSharpFunc<Folded<XmlPortNode, TAcc>, FSharpFunc<Folded<Property, TAcc>, TAcc>>>> fXmlPortTextElement, FSharpFunc<TCtx, FSharpFunc<Identifier, FSharpFunc<Folded<Expression, TAcc>, FSharpFunc<Folded<XmlPortNode, TAcc>, FSharpFunc<Folded<Property, TAcc>, FSharpFunc<Position, TAcc>>>>>> fXmlPortFieldElement, FSharpFunc<TCtx, FSharpFunc<Identifier, FSharpFunc<Folded<Property, TAcc>, TAcc>>> fXmlPortTextAttribute, FSharpFunc<TCtx, FSharpFunc<Identifier, FSharpFunc<Folded<Expression, TAcc>, FSharpFunc<Folded<Property, TAcc>, FSharpFunc<Position, TAcc>>>>> fXmlPortFieldAttribute)
        {
            // Assigned once; readonly after construction.
            this.fXmlPortSchema = fXmlPortSchema;
            this.fXmlPortNodeEmpty = fXmlPortNodeEmpty;
            this.fXmlPortNodeSequence = fXmlPortNodeSequence;
            this.fXmlPortNode = fXmlPortNode;
            this.fXmlPortTableElement = fXmlPortTableElement;
            this.fXmlPortTextElement = fXmlPortTextElement;
            this.fXmlPortFieldElement = fXmlPortFieldElement;
            this.fXmlPortTextAttribute = fXmlPortTextAttribute;
            this.fXmlPortFieldAttribute = fXmlPortFieldAttribute;
        }

        /// <summary>
        /// Node, then positions.
        /// </summary>
        internal TAcc XmlPortSchema(TCtx a0, Folded<XmlPortNode, TAcc> a1, ImmutableArray<Position> a2) => fXmlPortSchema.Invoke(a0).Invoke(a1).Invoke(a2);
        /// <summary>
        /// One Invoke with the context.
        /// </summary>
        internal TAcc XmlPortNodeEmpty(TCtx a0) => fXmlPortNodeEmpty.Invoke(a0);
        /// <summary>
        /// Two folded nodes of one type.
        /// </summary>
        internal TAcc XmlPortNodeSequence(TCtx a0, Folded<XmlPortNode, TAcc> a1, Folded<XmlPortNode, TAcc> a2) => fXmlPortNodeSequence.Invoke(a0).Invoke(a1).Invoke(a2);
        /// <summary>
        /// Abstract node, then positions.
        /// </summary>
        internal TAcc XmlPortNode(TCtx a0, Folded<AbstractXmlPortNode, TAcc> a1, ImmutableArray<Position> a2) => fXmlPortNode.Invoke(a0).Invoke(a1).Invoke(a2);
        /// <summary>
        /// Name, reference, children, properties.
        /// </summary>
        internal TAcc XmlPortTableElement(TCtx a0, Identifier a1, ObjectReference a2, Folded<XmlPortNode, TAcc> a3, Folded<Property, TAcc> a4) => fXmlPortTableElement.Invoke(a0).Invoke(a1).Invoke(a2).Invoke(a3).Invoke(a4);
        /// <summary>
        /// Name, children, properties.
        /// </summary>
        internal TAcc XmlPortTextElement(TCtx a0, Identifier a1, Folded<XmlPortNode, TAcc> a2, Folded<Property, TAcc> a3) => fXmlPortTextElement.Invoke(a0).Invoke(a1).Invoke(a2).Invoke(a3);
        /// <summary>
        /// Six steps ending in a single Position.
        /// </summary>
        internal TAcc XmlPortFieldElement(TCtx a0, Identifier a1, Folded<Expression, TAcc> a2, Folded<XmlPortNode, TAcc> a3, Folded<Property, TAcc> a4, Position a5) => fXmlPortFieldElement.Invoke(a0).Invoke(a1).Invoke(a2).Invoke(a3).Invoke(a4).Invoke(a5);
        /// <summary>
        /// Name, then properties.
        /// </summary>
        internal TAcc XmlPortTextAttribute(TCtx a0, Identifier a1, Folded<Property, TAcc> a2) => fXmlPortTextAttribute.Invoke(a0).Invoke(a1).Invoke(a2);
        /// <summary>
        /// Name, expression, properties, Position.
        /// </summary>
        internal TAcc XmlPortFieldAttribute(TCtx a0, Identifier a1, Folded<Expression, TAcc> a2, Folded<Property, TAcc> a3, Position a4) => fXmlPortFieldAttribute.Invoke(a0).Invoke(a1).Invoke(a2).Invoke(a3).Invoke(a4);
    }

    /// <summary>The combiners for enum values.</summary>
    [Serializable]
    public sealed class EnumCombiners<TCtx, TAcc>
    {
        /// <summary>
        /// Context-only combiner for an empty value list; Defaults gives the empty value.
        /// </summary>
        public readonly FSharpFunc<TCtx, TAcc> fEnumValueEmpty;
        /// <summary>
        /// Joins two folded enum values in order.
        /// </summary>
        public readonly FSharpFunc<TCtx, FSharpFunc<Folded<EnumValue, TAcc>, FSharpFunc<Folded<EnumValue, TAcc>, TAcc>>> fEnumValueSequence;
        /// <summary>
        /// Takes an int, the raw Identifier, folded properties and positions; Defaults passes the
        /// properties' Result through.
        /// </summary>
        public readonly FSharpFunc<TCtx, FSharpFunc<int, FSharpFunc<Identifier, FSharpFunc<Folded<Property, TAcc>, FSharpFunc<ImmutableArray<Position>, TAcc>>>>> fEnumValue;

        /// <summary>
        /// Stores the three functions; their types differ, so a swap does not compile.
        /// </summary>
        public EnumCombiners(FSharpFunc<TCtx, TAcc> fEnumValueEmpty, FSharpFunc<TCtx, FSharpFunc<Folded<EnumValue, TAcc>, FSharpFunc<Folded<EnumValue, TAcc>, TAcc>>> fEnumValueSequence, FSharpFunc<TCtx, FSharpFunc<int, FSharpFunc<Identifier, FSharpFunc<Folded<Property, TAcc>, FSharpFunc<ImmutableArray<Position>, TAcc>>>>> fEnumValue)
        {
            // Assigned once; readonly after construction.
            this.fEnumValueEmpty = fEnumValueEmpty;
            this.fEnumValueSequence = fEnumValueSequence;
            this.fEnumValue = fEnumValue;
        }

        /// <summary>
        /// One Invoke with the context.
        /// </summary>
        internal TAcc EnumValueEmpty(TCtx a0) => fEnumValueEmpty.Invoke(a0);
        /// <summary>
        /// Two folded values of one type.
        /// </summary>
        internal TAcc EnumValueSequence(TCtx a0, Folded<EnumValue, TAcc> a1, Folded<EnumValue, TAcc> a2) => fEnumValueSequence.Invoke(a0).Invoke(a1).Invoke(a2);
        /// <summary>
        /// Int, name, properties, positions.
        /// </summary>
        internal TAcc EnumValue(TCtx a0, int a1, Identifier a2, Folded<Property, TAcc> a3, ImmutableArray<Position> a4) => fEnumValue.Invoke(a0).Invoke(a1).Invoke(a2).Invoke(a3).Invoke(a4);
    }

    /// <summary>The combiners for dotnet assemblies and type declarations.</summary>
    [Serializable]
    public sealed class DotNetCombiners<TCtx, TAcc>
    {
        /// <summary>
        /// Context-only combiner for an empty assembly list; Defaults gives the empty value.
        /// </summary>
        public readonly FSharpFunc<TCtx, TAcc> fAssemblyEmpty;
        /// <summary>
        /// Joins two folded assemblies in order.
        /// </summary>
        public readonly FSharpFunc<TCtx, FSharpFunc<Folded<DotNetAssembly, TAcc>, FSharpFunc<Folded<DotNetAssembly, TAcc>, TAcc>>> fAssemblySequence;
        /// <summary>
        /// Takes the raw Identifier, folded properties, folded type declarations and positions;
        /// Defaults joins properties then declarations.
        /// </summary>
        public readonly FSharpFunc<TCtx, FSharpFunc<Identifier, FSharpFunc<Folded<Property, TAcc>, FSharpFunc<Folded<DotNetTypeDeclaration, TAcc>, FSharpFunc<ImmutableArray<Position>, TAcc>>>>> fAssembly;
        /// <summary>
        /// Context-only combiner for an empty declaration list; Defaults gives the empty value.
        /// </summary>
        public readonly FSharpFunc<TCtx, TAcc> fTypeDeclarationEmpty;
        /// <summary>
        /// Joins two folded type declarations in order.
        /// </summary>
        public readonly FSharpFunc<TCtx, FSharpFunc<Folded<DotNetTypeDeclaration, TAcc>, FSharpFunc<Folded<DotNetTypeDeclaration, TAcc>, TAcc>>> fTypeDeclarationSequence;
        /// <summary>
        /// Takes the raw Identifier, a raw Expression, an optional raw Identifier, folded
        /// properties and positions. The Expression is not a Folded value, so no expression
        /// combiner's result reaches here; Defaults returns only the properties' Result.
        /// </summary>
        public readonly FSharpFunc<TCtx, FSharpFunc<Identifier, FSharpFunc<Expression, FSharpFunc<FSharpOption<Identifier>, FSharpFunc<Folded<Property, TAcc>, FSharpFunc<ImmutableArray<Position>, TAcc>>>>>> fTypeDeclaration;

        /// <summary>
        /// Stores each function in its field; the two Empty parameters share a type and the
        /// compiler would not catch them swapped.
        /// </summary>
        public DotNetCombiners(FSharpFunc<TCtx, TAcc> fAssemblyEmpty, FSharpFunc<TCtx, FSharpFunc<Folded<DotNetAssembly, TAcc>, FSharpFunc<Folded<DotNetAssembly, TAcc>, TAcc>>> fAssemblySequence, FSharpFunc<TCtx, FSharpFunc<Identifier, FSharpFunc<Folded<Property, TAcc>, FSharpFunc<Folded<DotNetTypeDeclaration, TAcc>, FSharpFunc<ImmutableArray<Position>, TAcc>>>>> fAssembly, FSharpFunc<TCtx, TAcc> fTypeDeclarationEmpty, FSharpFunc<TCtx, FSharpFunc<Folded<DotNetTypeDeclaration, TAcc>, FSharpFunc<Folded<DotNetTypeDeclaration, TAcc>, TAcc>>> fTypeDeclarationSequence, FSharpFunc<TCtx, FSharpFunc<Identifier, FSharpFunc<Expression, FSharpFunc<FSharpOption<Identifier>, FSharpFunc<Folded<Property, TAcc>, FSharpFunc<ImmutableArray<Position>, TAcc>>>>>> fTypeDeclaration)
        {
            // Assigned once; readonly after construction.
            this.fAssemblyEmpty = fAssemblyEmpty;
            this.fAssemblySequence = fAssemblySequence;
            this.fAssembly = fAssembly;
            this.fTypeDeclarationEmpty = fTypeDeclarationEmpty;
            this.fTypeDeclarationSequence = fTypeDeclarationSequence;
            this.fTypeDeclaration = fTypeDeclaration;
        }

        /// <summary>
        /// One Invoke with the context.
        /// </summary>
        internal TAcc AssemblyEmpty(TCtx a0) => fAssemblyEmpty.Invoke(a0);
        /// <summary>
        /// Two folded assemblies of one type.
        /// </summary>
        internal TAcc AssemblySequence(TCtx a0, Folded<DotNetAssembly, TAcc> a1, Folded<DotNetAssembly, TAcc> a2) => fAssemblySequence.Invoke(a0).Invoke(a1).Invoke(a2);
        /// <summary>
        /// Name, properties, declarations, positions.
        /// </summary>
        internal TAcc Assembly(TCtx a0, Identifier a1, Folded<Property, TAcc> a2, Folded<DotNetTypeDeclaration, TAcc> a3, ImmutableArray<Position> a4) => fAssembly.Invoke(a0).Invoke(a1).Invoke(a2).Invoke(a3).Invoke(a4);
        /// <summary>
        /// One Invoke with the context.
        /// </summary>
        internal TAcc TypeDeclarationEmpty(TCtx a0) => fTypeDeclarationEmpty.Invoke(a0);
        /// <summary>
        /// Two folded declarations of one type.
        /// </summary>
        internal TAcc TypeDeclarationSequence(TCtx a0, Folded<DotNetTypeDeclaration, TAcc> a1, Folded<DotNetTypeDeclaration, TAcc> a2) => fTypeDeclarationSequence.Invoke(a0).Invoke(a1).Invoke(a2);
        /// <summary>
        /// Name, raw expression, optional identifier, properties, positions.
        /// </summary>
        internal TAcc TypeDeclaration(TCtx a0, Identifier a1, Expression a2, FSharpOption<Identifier> a3, Folded<Property, TAcc> a4, ImmutableArray<Position> a5) => fTypeDeclaration.Invoke(a0).Invoke(a1).Invoke(a2).Invoke(a3).Invoke(a4).Invoke(a5);
    }

    /// <summary>The combiners for objects by type, with their bodies.</summary>
    [Serializable]
    public sealed class ObjectCombiners<TCtx, TAcc>
    {
        /// <summary>
        /// Takes folded properties and the folded code tuple of variables, procedures, events and
        /// positions; Defaults joins properties then code.
        /// </summary>
        public readonly FSharpFunc<TCtx, FSharpFunc<Folded<Property, TAcc>, FSharpFunc<Folded<Tuple<FSharpList<VariableDeclarations>, ProcedureDeclaration, EventDeclaration, ImmutableArray<Position>>, TAcc>, TAcc>>> fCodeunitBody;
        /// <summary>
        /// Takes an int, a string, a raw list of ObjectReference, the folded body pair and
        /// positions; Defaults passes the body's Result through.
        /// </summary>
        public readonly FSharpFunc<TCtx, FSharpFunc<int, FSharpFunc<string, FSharpFunc<FSharpList<ObjectReference>, FSharpFunc<Folded<Tuple<Property, Tuple<FSharpList<VariableDeclarations>, ProcedureDeclaration, EventDeclaration, ImmutableArray<Position>>>, TAcc>, FSharpFunc<ImmutableArray<Position>, TAcc>>>>>> fCodeunit;
        /// <summary>
        /// Takes folded properties and folded procedure declarations; Defaults joins them in order.
        /// </summary>
        public readonly FSharpFunc<TCtx, FSharpFunc<Folded<Property, TAcc>, FSharpFunc<Folded<ProcedureDeclaration, TAcc>, TAcc>>> fInterfaceBody;
        /// <summary>
        /// Takes a string, a raw ObjectReference list, the folded body pair and positions; Defaults
        /// passes the body's Result through.
        /// </summary>
        public readonly FSharpFunc<TCtx, FSharpFunc<string, FSharpFunc<FSharpList<ObjectReference>, FSharpFunc<Folded<Tuple<Property, ProcedureDeclaration>, TAcc>, FSharpFunc<ImmutableArray<Position>, TAcc>>>>> fInterface;
        /// <summary>
        /// Takes folded properties, four optional folded sections and the folded code tuple.
        /// Defaults puts empty for each None and joins six values in order; with addition,
        /// properties 1, layout 2, no actions, views or analysis views and code 3 give 6.
        /// </summary>
        public readonly FSharpFunc<TCtx, FSharpFunc<Folded<Property, TAcc>, FSharpFunc<FSharpOption<Folded<PageLayout, TAcc>>, FSharpFunc<FSharpOption<Folded<PageActions, TAcc>>, FSharpFunc<FSharpOption<Folded<PageViews, TAcc>>, FSharpFunc<FSharpOption<Folded<AnalysisViews, TAcc>>, FSharpFunc<Folded<Tuple<FSharpList<VariableDeclarations>, ProcedureDeclaration, EventDeclaration, ImmutableArray<Position>>, TAcc>, TAcc>>>>>>> fPageBody;
        /// <summary>
        /// Takes an int, a string, the folded page body and positions; Defaults passes the body's
        /// Result through.
        /// </summary>
        public readonly FSharpFunc<TCtx, FSharpFunc<int, FSharpFunc<string, FSharpFunc<Folded<Tuple<Property, FSharpOption<PageLayout>, FSharpOption<PageActions>, FSharpOption<PageViews>, FSharpOption<AnalysisViews>, Tuple<FSharpList<VariableDeclarations>, ProcedureDeclaration, EventDeclaration, ImmutableArray<Position>>>, TAcc>, FSharpFunc<ImmutableArray<Position>, TAcc>>>>> fPage;
        /// <summary>
        /// Like fPageBody, with the four extension sections as options; Defaults puts empty for
        /// each None and joins six values.
        /// </summary>
        public readonly FSharpFunc<TCtx, FSharpFunc<Folded<Property, TAcc>, FSharpFunc<FSharpOption<Folded<PageExtensionLayout, TAcc>>, FSharpFunc<FSharpOption<Folded<PageExtensionActions, TAcc>>, FSharpFunc<FSharpOption<Folded<PageExtensionViews, TAcc>>, FSharpFunc<FSharpOption<Folded<PageExtensionAnalysisViews, TAcc>>, FSharpFunc<Folded<Tuple<FSharpList<VariableDeclarations>, ProcedureDeclaration, EventDeclaration, ImmutableArray<Position>>, TAcc>, TAcc>>>>>>> fPageExtensionBody;
        /// <summary>
        /// Takes an int, a string, a raw ObjectReference, the folded extension body and positions;
        /// Defaults passes the body's Result through.
        /// </summary>
        public readonly FSharpFunc<TCtx, FSharpFunc<int, FSharpFunc<string, FSharpFunc<ObjectReference, FSharpFunc<Folded<Tuple<Property, FSharpOption<PageExtensionLayout>, FSharpOption<PageExtensionActions>, FSharpOption<PageExtensionViews>, FSharpOption<PageExtensionAnalysisViews>, Tuple<FSharpList<VariableDeclarations>, ProcedureDeclaration, EventDeclaration, ImmutableArray<Position>>>, TAcc>, FSharpFunc<ImmutableArray<Position>, TAcc>>>>>> fPageExtension;
        /// <summary>
        /// Takes folded properties and four optional folded extension sections, with no code tuple;
        /// Defaults joins five values, empty for each None.
        /// </summary>
        public readonly FSharpFunc<TCtx, FSharpFunc<Folded<Property, TAcc>, FSharpFunc<FSharpOption<Folded<PageExtensionLayout, TAcc>>, FSharpFunc<FSharpOption<Folded<PageExtensionActions, TAcc>>, FSharpFunc<FSharpOption<Folded<PageExtensionViews, TAcc>>, FSharpFunc<FSharpOption<Folded<PageExtensionAnalysisViews, TAcc>>, TAcc>>>>>> fPageCustomizationBody;
        /// <summary>
        /// Takes a string, a raw ObjectReference, the folded customization body and positions;
        /// Defaults passes the body's Result through.
        /// </summary>
        public readonly FSharpFunc<TCtx, FSharpFunc<string, FSharpFunc<ObjectReference, FSharpFunc<Folded<Tuple<Property, FSharpOption<PageExtensionLayout>, FSharpOption<PageExtensionActions>, FSharpOption<PageExtensionViews>, FSharpOption<PageExtensionAnalysisViews>>, TAcc>, FSharpFunc<ImmutableArray<Position>, TAcc>>>>> fPageCustomization;
        /// <summary>
        /// Takes folded properties, an optional folded DataSet, an optional folded request-page
        /// tuple, optional Rendering, optional Labels and the folded code tuple. Defaults puts
        /// empty for each None and joins six values in that order.
        /// </summary>
        public readonly FSharpFunc<TCtx, FSharpFunc<Folded<Property, TAcc>, FSharpFunc<FSharpOption<Folded<DataSet, TAcc>>, FSharpFunc<FSharpOption<Folded<Tuple<Property, FSharpOption<PageLayout>, FSharpOption<PageActions>, Tuple<FSharpList<VariableDeclarations>, ProcedureDeclaration, EventDeclaration, ImmutableArray<Position>>, Identifier, ImmutableArray<Position>>, TAcc>>, FSharpFunc<FSharpOption<Folded<Rendering, TAcc>>, FSharpFunc<FSharpOption<Folded<Labels, TAcc>>, FSharpFunc<Folded<Tuple<FSharpList<VariableDeclarations>, ProcedureDeclaration, EventDeclaration, ImmutableArray<Position>>, TAcc>, TAcc>>>>>>> fReportBody;
        /// <summary>
        /// Takes an int, a string, the folded report body and positions; Defaults passes the body's
        /// Result through.
        /// </summary>
        public readonly FSharpFunc<TCtx, FSharpFunc<int, FSharpFunc<string, FSharpFunc<Folded<Tuple<Property, FSharpOption<DataSet>, FSharpOption<Tuple<Property, FSharpOption<PageLayout>, FSharpOption<PageActions>, Tuple<FSharpList<VariableDeclarations>, ProcedureDeclaration, EventDeclaration, ImmutableArray<Position>>, Identifier, ImmutableArray<Position>>>, FSharpOption<Rendering>, FSharpOption<Labels>, Tuple<FSharpList<VariableDeclarations>, ProcedureDeclaration, EventDeclaration, ImmutableArray<Position>>>, TAcc>, FSharpFunc<ImmutableArray<Position>, TAcc>>>>> fReport;
        /// <summary>
        /// Like fReportBody, with optional DataSetChanges and an extension request-page tuple;
        /// Defaults joins six values, empty for each None.
        /// </summary>
        public readonly FSharpFunc<TCtx, FSharpFunc<Folded<Property, TAcc>, FSharpFunc<FSharpOption<Folded<DataSetChanges, TAcc>>, FSharpFunc<FSharpOption<Folded<Tuple<Property, FSharpOption<PageExtensionLayout>, FSharpOption<PageExtensionActions>, Tuple<FSharpList<VariableDeclarations>, ProcedureDeclaration, EventDeclaration, ImmutableArray<Position>>, Identifier, ImmutableArray<Position>>, TAcc>>, FSharpFunc<FSharpOption<Folded<Rendering, TAcc>>, FSharpFunc<FSharpOption<Folded<Labels, TAcc>>, FSharpFunc<Folded<Tuple<FSharpList<VariableDeclarations>, ProcedureDeclaration, EventDeclaration, ImmutableArray<Position>>, TAcc>, TAcc>>>>>>> fReportExtensionBody;
        /// <summary>
        /// Takes an int, a string, a raw ObjectReference, the folded report extension body and
        /// positions; Defaults passes the body's Result through.
        /// </summary>
        public readonly FSharpFunc<TCtx, FSharpFunc<int, FSharpFunc<string, FSharpFunc<ObjectReference, FSharpFunc<Folded<Tuple<Property, FSharpOption<DataSetChanges>, FSharpOption<Tuple<Property, FSharpOption<PageExtensionLayout>, FSharpOption<PageExtensionActions>, Tuple<FSharpList<VariableDeclarations>, ProcedureDeclaration, EventDeclaration, ImmutableArray<Position>>, Identifier, ImmutableArray<Position>>>, FSharpOption<Rendering>, FSharpOption<Labels>, Tuple<FSharpList<VariableDeclarations>, ProcedureDeclaration, EventDeclaration, ImmutableArray<Position>>>, TAcc>, FSharpFunc<ImmutableArray<Position>, TAcc>>>>>> fReportExtension;
        /// <summary>
        /// Takes folded properties, folded Fields, folded Keys, optional folded FieldGroups and the
        /// folded code tuple. Defaults joins the five in order, empty when FieldGroups is None.
        /// </summary>
        public readonly FSharpFunc<TCtx, FSharpFunc<Folded<Property, TAcc>, FSharpFunc<Folded<Fields, TAcc>, FSharpFunc<Folded<Keys, TAcc>, FSharpFunc<FSharpOption<Folded<FieldGroups, TAcc>>, FSharpFunc<Folded<Tuple<FSharpList<VariableDeclarations>, ProcedureDeclaration, EventDeclaration, ImmutableArray<Position>>, TAcc>, TAcc>>>>>> fTableBody;
        /// <summary>
        /// Takes an int, a string, the folded table body, the folded system field list and
        /// positions. This is the object combiner whose default joins two folded parts, body then
        /// system fields; with addition, 7 and 2 give 9.
        /// </summary>
        public readonly FSharpFunc<TCtx, FSharpFunc<int, FSharpFunc<string, FSharpFunc<Folded<Tuple<Property, Fields, Keys, FSharpOption<FieldGroups>, Tuple<FSharpList<VariableDeclarations>, ProcedureDeclaration, EventDeclaration, ImmutableArray<Position>>>, TAcc>, FSharpFunc<Folded<FSharpList<SystemField>, TAcc>, FSharpFunc<ImmutableArray<Position>, TAcc>>>>>> fTable;
        /// <summary>
        /// Takes an int, a string, a raw ObjectReference, the folded table body and positions;
        /// Defaults passes the body's Result through and has no system fields to join.
        /// </summary>
        public readonly FSharpFunc<TCtx, FSharpFunc<int, FSharpFunc<string, FSharpFunc<ObjectReference, FSharpFunc<Folded<Tuple<Property, Fields, Keys, FSharpOption<FieldGroups>, Tuple<FSharpList<VariableDeclarations>, ProcedureDeclaration, EventDeclaration, ImmutableArray<Position>>>, TAcc>, FSharpFunc<ImmutableArray<Position>, TAcc>>>>>> fTableExtension;
        /// <summary>
        /// Takes folded properties, folded QueryElements and the folded code tuple; Defaults joins
        /// the three in order.
        /// </summary>
        public readonly FSharpFunc<TCtx, FSharpFunc<Folded<Property, TAcc>, FSharpFunc<Folded<QueryElements, TAcc>, FSharpFunc<Folded<Tuple<FSharpList<VariableDeclarations>, ProcedureDeclaration, EventDeclaration, ImmutableArray<Position>>, TAcc>, TAcc>>>> fQueryBody;
        /// <summary>
        /// Takes an int, a string, the folded query body and positions; Defaults passes the body's
        /// Result through.
        /// </summary>
        public readonly FSharpFunc<TCtx, FSharpFunc<int, FSharpFunc<string, FSharpFunc<Folded<Tuple<Property, QueryElements, Tuple<FSharpList<VariableDeclarations>, ProcedureDeclaration, EventDeclaration, ImmutableArray<Position>>>, TAcc>, FSharpFunc<ImmutableArray<Position>, TAcc>>>>> fQuery;
        /// <summary>
        /// Takes folded properties, an optional folded XmlPortSchema, an optional folded
        /// request-page tuple and the folded code tuple; Defaults joins four values, empty for each
        /// None.
        /// </summary>
        public readonly FSharpFunc<TCtx, FSharpFunc<Folded<Property, TAcc>, FSharpFunc<FSharpOption<Folded<XmlPortSchema, TAcc>>, FSharpFunc<FSharpOption<Folded<Tuple<Property, FSharpOption<PageLayout>, FSharpOption<PageActions>, Tuple<FSharpList<VariableDeclarations>, ProcedureDeclaration, EventDeclaration, ImmutableArray<Position>>, Identifier, ImmutableArray<Position>>, TAcc>>, FSharpFunc<Folded<Tuple<FSharpList<VariableDeclarations>, ProcedureDeclaration, EventDeclaration, ImmutableArray<Position>>, TAcc>, TAcc>>>>> fXmlPortBody;
        /// <summary>
        /// Takes an int, a string, the folded xmlport body and positions; Defaults passes the
        /// body's Result through.
        /// </summary>
        public readonly FSharpFunc<TCtx, FSharpFunc<int, FSharpFunc<string, FSharpFunc<Folded<Tuple<Property, FSharpOption<XmlPortSchema>, FSharpOption<Tuple<Property, FSharpOption<PageLayout>, FSharpOption<PageActions>, Tuple<FSharpList<VariableDeclarations>, ProcedureDeclaration, EventDeclaration, ImmutableArray<Position>>, Identifier, ImmutableArray<Position>>>, Tuple<FSharpList<VariableDeclarations>, ProcedureDeclaration, EventDeclaration, ImmutableArray<Position>>>, TAcc>, FSharpFunc<ImmutableArray<Position>, TAcc>>>>> fXmlPort;
        /// <summary>
        /// Takes folded properties, folded procedures and folded events, with no variables;
        /// Defaults joins the three in order.
        /// </summary>
        public readonly FSharpFunc<TCtx, FSharpFunc<Folded<Property, TAcc>, FSharpFunc<Folded<ProcedureDeclaration, TAcc>, FSharpFunc<Folded<EventDeclaration, TAcc>, TAcc>>>> fControlAddInBody;
        /// <summary>
        /// Takes a string, the folded body triple and positions; Defaults passes the body's Result
        /// through.
        /// </summary>
        public readonly FSharpFunc<TCtx, FSharpFunc<string, FSharpFunc<Folded<Tuple<Property, ProcedureDeclaration, EventDeclaration>, TAcc>, FSharpFunc<ImmutableArray<Position>, TAcc>>>> fControlAddIn;
        /// <summary>
        /// Takes folded properties and folded enum values; Defaults joins them in order.
        /// </summary>
        public readonly FSharpFunc<TCtx, FSharpFunc<Folded<Property, TAcc>, FSharpFunc<Folded<EnumValue, TAcc>, TAcc>>> fEnumBody;
        /// <summary>
        /// Takes an int, a string, a raw ObjectReference list, the folded body pair and positions;
        /// Defaults passes the body's Result through.
        /// </summary>
        public readonly FSharpFunc<TCtx, FSharpFunc<int, FSharpFunc<string, FSharpFunc<FSharpList<ObjectReference>, FSharpFunc<Folded<Tuple<Property, EnumValue>, TAcc>, FSharpFunc<ImmutableArray<Position>, TAcc>>>>>> fEnum;
        /// <summary>
        /// Takes an int, a string, a single raw ObjectReference, the folded body pair and
        /// positions; Defaults passes the body's Result through.
        /// </summary>
        public readonly FSharpFunc<TCtx, FSharpFunc<int, FSharpFunc<string, FSharpFunc<ObjectReference, FSharpFunc<Folded<Tuple<Property, EnumValue>, TAcc>, FSharpFunc<ImmutableArray<Position>, TAcc>>>>>> fEnumExtension;
        /// <summary>
        /// Takes a string, folded properties and positions; Defaults passes the properties' Result
        /// through. fEntitlement has the identical type.
        /// </summary>
        public readonly FSharpFunc<TCtx, FSharpFunc<string, FSharpFunc<Folded<Property, TAcc>, FSharpFunc<ImmutableArray<Position>, TAcc>>>> fProfile;
        /// <summary>
        /// Takes a string, a raw ObjectReference, folded properties and positions; Defaults passes
        /// the properties' Result through.
        /// </summary>
        public readonly FSharpFunc<TCtx, FSharpFunc<string, FSharpFunc<ObjectReference, FSharpFunc<Folded<Property, TAcc>, FSharpFunc<ImmutableArray<Position>, TAcc>>>>> fProfileExtension;
        /// <summary>
        /// Takes an int, a string, folded properties and positions; Defaults passes the properties'
        /// Result through.
        /// </summary>
        public readonly FSharpFunc<TCtx, FSharpFunc<int, FSharpFunc<string, FSharpFunc<Folded<Property, TAcc>, FSharpFunc<ImmutableArray<Position>, TAcc>>>>> fPermissionSet;
        /// <summary>
        /// Takes an int, a string, a raw ObjectReference, folded properties and positions; Defaults
        /// passes the properties' Result through.
        /// </summary>
        public readonly FSharpFunc<TCtx, FSharpFunc<int, FSharpFunc<string, FSharpFunc<ObjectReference, FSharpFunc<Folded<Property, TAcc>, FSharpFunc<ImmutableArray<Position>, TAcc>>>>>> fPermissionSetExtension;
        /// <summary>
        /// Same type and default as fProfile.
        /// </summary>
        public readonly FSharpFunc<TCtx, FSharpFunc<string, FSharpFunc<Folded<Property, TAcc>, FSharpFunc<ImmutableArray<Position>, TAcc>>>> fEntitlement;
        /// <summary>
        /// Takes folded properties and folded assemblies; Defaults joins them in order.
        /// </summary>
        public readonly FSharpFunc<TCtx, FSharpFunc<Folded<Property, TAcc>, FSharpFunc<Folded<DotNetAssembly, TAcc>, TAcc>>> fDotNetBody;
        /// <summary>
        /// Takes a string, the folded body pair and positions; Defaults passes the body's Result
        /// through.
        /// </summary>
        public readonly FSharpFunc<TCtx, FSharpFunc<string, FSharpFunc<Folded<Tuple<Property, DotNetAssembly>, TAcc>, FSharpFunc<ImmutableArray<Position>, TAcc>>>> fDotNet;

        /// <summary>
        /// Stores each body and object combiner in its field. fProfile and fEntitlement share a
        /// type, so swapping them compiles; the long tuple types make most other swaps fail.
        /// </summary>
        public ObjectCombiners(FSharpFunc<TCtx, FSharpFunc<Folded<Property, TAcc>, FSharpFunc<Folded<Tuple<FSharpList<VariableDeclarations>, ProcedureDeclaration, EventDeclaration, ImmutableArray<Position>>, TAcc>, TAcc>>> fCodeunitBody, FSharpFunc<TCtx, FSharpFunc<int, FSharpFunc<string, FSharpFunc<FSharpList<ObjectReference>, FSharpFunc<Folded<Tuple<Property, Tuple<FSharpList<VariableDeclarations>, ProcedureDeclaration, EventDeclaration, ImmutableArray<Position>>>, TAcc>, FSharpFunc<ImmutableArray<Position>, TAcc>>>>>> fCodeunit, FSharpFunc<TCtx, FSharpFunc<Folded<Property, TAcc>, FSharpFunc<Folded<ProcedureDeclaration, TAcc>, TAcc>>> fInterfaceBody, FSharpFunc<TCtx, FSharpFunc<string, FSharpFunc<FSharpList<ObjectReference>, FSharpFunc<Folded<Tuple<Property, ProcedureDeclaration>, TAcc>, FSharpFunc<ImmutableArray<Position>, TAcc>>>>> fInterface, FSharpFunc<TCtx, FSharpFunc<Folded<Property, TAcc>, FSharpFunc<FSharpOption<Folded<PageLayout, TAcc>>, FSharpFunc<FSharpOption<Folded<PageActions, TAcc>>, FSharpFunc<FSharpOption<Folded<PageViews, TAcc>>, FSharpFunc<FSharpOption<Folded<AnalysisViews, TAcc>>, FSharpFunc<Folded<Tuple<FSharpList<VariableDeclarations>, ProcedureDeclaration, EventDeclaration, ImmutableArray<Position>>, TAcc>, TAcc>>>>>>> fPageBody, FSharpFunc<TCtx, FSharpFunc<int, FSharpFunc<string, FSharpFunc<Folded<Tuple<Property, FSharpOption<PageLayout>, FSharpOption<PageActions>, FSharpOption<PageViews>, FSharpOption<AnalysisViews>, Tuple<FSharpList<VariableDeclarations>, ProcedureDeclaration, EventDeclaration, ImmutableArray<Position>>>, TAcc>, FSharpFunc<ImmutableArray<Position>, TAcc>>>>> fPage, FSharpFunc<TCtx, FSharpFunc<Folded<Property, TAcc>, FSharpFunc<FSharpOption<Folded<PageExtensionLayout, TAcc>>, FSharpFunc<FSharpOption<Folded<PageExtensionActions, TAcc>>, FSharpFunc<FSharpOption<Folded<PageExtensionViews, TAcc>>, FSharpFunc<FSharpOption<Folded<PageExtensionAnalysisViews, TAcc>>, FSharpFunc<Folded<Tuple<FSharpList<VariableDeclarations>, ProcedureDeclaration, EventDeclaration, ImmutableArray<Position>>, TAcc>, TAcc>>>>>>> fPageExtensionBody, FSharpFunc<TCtx, FSharpFunc<int, FSharpFunc<string, FSharpFunc<ObjectReference, FSharpFunc<Folded<Tuple<Property, FSharpOption<PageExtensionLayout>, FSharpOption<PageExtensionActions>, FSharpOption<PageExtensionViews>, FSharpOption<PageExtensionAnalysisViews>, Tuple<FSharpList<VariableDeclarations>, ProcedureDeclaration, EventDeclaration, ImmutableArray<Position>>>, TAcc>, FSharpFunc<ImmutableArray<Position>, TAcc>>>>>> fPageExtension, FSharpFunc<TCtx, FSharpFunc<Folded<Property, TAcc>, FSharpFunc<FSharpOption<Folded<PageExtensionLayout, TAcc>>, FSharpFunc<FSharpOption<Folded<PageExtensionActions, TAcc>>, FSharpFunc<FSharpOption<Folded<PageExtensionViews, TAcc>>, FSharpFunc<FSharpOption<Folded<PageExtensionAnalysisViews, TAcc>>, TAcc>>>>>> fPageCustomizationBody, FSharpFunc<TCtx, FSharpFunc<string, FSharpFunc<ObjectReference, FSharpFunc<Folded<Tuple<Property, FSharpOption<PageExtensionLayout>, FSharpOption<PageExtensionActions>, FSharpOption<PageExtensionViews>, FSharpOption<PageExtensionAnalysisViews>>, TAcc>, FSharpFunc<ImmutableArray<Position>, TAcc>>>>> fPageCustomization, FSharpFunc<TCtx, FSharpFunc<Folded<Property, TAcc>, FSharpFunc<FSharpOption<Folded<DataSet, TAcc>>, FSharpFunc<FSharpOption<Folded<Tuple<Property, FSharpOption<PageLayout>, FSharpOption<PageActions>, Tuple<FSharpList<VariableDeclarations>, ProcedureDeclaration, EventDeclaration, ImmutableArray<Position>>, Identifier, ImmutableArray<Position>>, TAcc>>, FSharpFunc<FSharpOption<Folded<Rendering, TAcc>>, FSharpFunc<FSharpOption<Folded<Labels, TAcc>>, FSharpFunc<Folded<Tuple<FSharpList<VariableDeclarations>, ProcedureDeclaration, EventDeclaration, ImmutableArray<Position>>, TAcc>, TAcc>>>>>>> fReportBody, FSharpFunc<TCtx, FSharpFunc<int, FSharpFunc<string, FSharpFunc<Folded<Tuple<Property, FSharpOption<DataSet>, FSharpOption<Tuple<Property, FSharpOption<PageLayout>, FSharpOption<PageActions>, Tuple<FSharpList<VariableDeclarations>, ProcedureDeclaration, EventDeclaration, ImmutableArray<Position>>, Identifier, ImmutableArray<Position>>>, FSharpOption<Rendering>, FSharpOption<Labels>, Tuple<FSharpList<VariableDeclarations>, ProcedureDeclaration, EventDeclaration, ImmutableArray<Position>>>, TAcc>, FSharpFunc<ImmutableArray<Position>, TAcc>>>>> fReport, FSharpFunc<TCtx, FSharpFunc<Folded<Property, TAcc>, FSharpFunc<FSharpOption<Folded<DataSetChanges, TAcc>>, FSharpFunc<FSharpOption<Folded<Tuple<Property, FSharpOption<PageExtensionLayout>, FSharpOption<PageExtensionActions>, Tuple<FSharpList<VariableDeclarations>, ProcedureDeclaration, EventDeclaration, ImmutableArray<Position>>, Identifier, ImmutableArray<Position>>, TAcc>>, FSharpFunc<FSharpOption<Folded<Rendering, TAcc>>, FSharpFunc<FSharpOption<Folded<Labels, TAcc>>, FSharpFunc<Folded<Tuple<FSharpList<VariableDeclarations>, ProcedureDeclaration, EventDeclaration, ImmutableArray<Position>>, TAcc>, TAcc>>>>>>> fReportExtensionBody, FSharpFunc<TCtx, FSharpFunc<int, FSharpFunc<string, FSharpFunc<ObjectReference, FSharpFunc<Folded<Tuple<Property, FSharpOption<DataSetChanges>, FSharpOption<Tuple<Property, FSharpOption<PageExtensionLayout>, FSharpOption<PageExtensionActions>, Tuple<FSharpList<VariableDeclarations>, ProcedureDeclaration, EventDeclaration, ImmutableArray<Position>>, Identifier, ImmutableArray<Position>>>, FSharpOption<Rendering>, FSharpOption<Labels>, Tuple<FSharpList<VariableDeclarations>, ProcedureDeclaration, EventDeclaration, ImmutableArray<Position>>>, TAcc>, FSharpFunc<ImmutableArray<Position>, TAcc>>>>>> fReportExtension, FSharpFunc<TCtx, FSharpFunc<Folded<Property, TAcc>, FSharpFunc<Folded<Fields, TAcc>, FSharpFunc<Folded<Keys, TAcc>, FSharpFunc<FSharpOption<Folded<FieldGroups, TAcc>>, FSharpFunc<Folded<Tuple<FSharpList<VariableDeclarations>, ProcedureDeclaration, EventDeclaration, ImmutableArray<Position>>, TAcc>, TAcc>>>>>> fTableBody, FSharpFunc<TCtx, FSharpFunc<int, FSharpFunc<string, FSharpFunc<Folded<Tuple<Property, Fields, Keys, FSharpOption<FieldGroups>, Tuple<FSharpList<VariableDeclarations>, ProcedureDeclaration, EventDeclaration, ImmutableArray<Position>>>, TAcc>, FSharpFunc<Folded<FSharpList<SystemField>, TAcc>, FSharpFunc<ImmutableArray<Position>, TAcc>>>>>> fTable, FSharpFunc<TCtx, FSharpFunc<int, FSharpFunc<string, FSharpFunc<ObjectReference, FSharpFunc<Folded<Tuple<Property, Fields, Keys, FSharpOption<FieldGroups>, Tuple<FSharpList<VariableDeclarations>, ProcedureDeclaration, EventDeclaration, ImmutableArray<Position>>>, TAcc>, FSharpFunc<ImmutableArray<Position>, TAcc>>>>>> fTableExtension, FSharpFunc<TCtx, FSharpFunc<Folded<Property, TAcc>, FSharpFunc<Folded<QueryElements, TAcc>, FSharpFunc<Folded<Tuple<FSharpList<VariableDeclarations>, ProcedureDeclaration, EventDeclaration, ImmutableArray<Position>>, TAcc>, TAcc>>>> fQueryBody, FSharpFunc<TCtx, FSharpFunc<int, FSharpFunc<string, FSharpFunc<Folded<Tuple<Property, QueryElements, Tuple<FSharpList<VariableDeclarations>, ProcedureDeclaration, EventDeclaration, ImmutableArray<Position>>>, TAcc>, FSharpFunc<ImmutableArray<Position>, TAcc>>>>> fQuery, FSharpFunc<TCtx, FSharpFunc<Folded<Property, TAcc>, FSharpFunc<FSharpOption<Folded<XmlPortSchema, TAcc>>, FSharpFunc<FSharpOption<Folded<Tuple<Property, FSharpOption<PageLayout>, FSharpOption<PageActions>, Tuple<FSharpList<VariableDeclarations>, ProcedureDeclaration, EventDeclaration, ImmutableArray<Position>>, Identifier, ImmutableArray<Position>>, TAcc>>, FSharpFunc<Folded<Tuple<FSharpList<VariableDeclarations>, ProcedureDeclaration, EventDeclaration, ImmutableArray<Position>>, TAcc>, TAcc>>>>> fXmlPortBody, FSharpFunc<TCtx, FSharpFunc<int, FSharpFunc<string, FSharpFunc<Folded<Tuple<Property, FSharpOption<XmlPortSchema>, FSharpOption<Tuple<Property, FSharpOption<PageLayout>, FSharpOption<PageActions>, Tuple<FSharpList<VariableDeclarations>, ProcedureDeclaration, EventDeclaration, ImmutableArray<Position>>, Identifier, ImmutableArray<Position>>>, Tuple<FSharpList<VariableDeclarations>, ProcedureDeclaration, EventDeclaration, ImmutableArray<Position>>>, TAcc>, FSharpFunc<ImmutableArray<Position>, TAcc>>>>> fXmlPort, FSharpFunc<TCtx, FSharpFunc<Folded<Property, TAcc>, FSharpFunc<Folded<ProcedureDeclaration, TAcc>, FSharpFunc<Folded<EventDeclaration, TAcc>, TAcc>>>> fControlAddInBody, FSharpFunc<TCtx, FSharpFunc<string, FSharpFunc<Folded<Tuple<Property, ProcedureDeclaration, EventDeclaration>, TAcc>, FSharpFunc<ImmutableArray<Position>, TAcc>>>> fControlAddIn, FSharpFunc<TCtx, FSharpFunc<Folded<Property, TAcc>, FSharpFunc<Folded<EnumValue, TAcc>, TAcc>>> fEnumBody, FSharpFunc<TCtx, FSharpFunc<int, FSharpFunc<string, FSharpFunc<FSharpList<ObjectReference>, FSharpFunc<Folded<Tuple<Property, EnumValue>, TAcc>, FSharpFunc<ImmutableArray<Position>, TAcc>>>>>> fEnum, FSharpFunc<TCtx, FSharpFunc<int, FSharpFunc<string, FSharpFunc<ObjectReference, FSharpFunc<Folded<Tuple<Property, EnumValue>, TAcc>, FSharpFunc<ImmutableArray<Position>, TAcc>>>>>> fEnumExtension, FSharpFunc<TCtx, FSharpFunc<string, FSharpFunc<Folded<Property, TAcc>, FSharpFunc<ImmutableArray<Position>, TAcc>>>> fProfile, FSharpFunc<TCtx, FSharpFunc<string, FSharpFunc<ObjectReference, FSharpFunc<Folded<Property, TAcc>, FSharpFunc<ImmutableArray<Position>, TAcc>>>>> fProfileExtension, FSharpFunc<TCtx, FSharpFunc<int, FSharpFunc<string, FSharpFunc<Folded<Property, TAcc>, FSharpFunc<ImmutableArray<Position>, TAcc>>>>> fPermissionSet, FSharpFunc<TCtx, FSharpFunc<int, FSharpFunc<string, FSharpFunc<ObjectReference, FSharpFunc<Folded<Property, TAcc>, FSharpFunc<ImmutableArray<Position>, TAcc>>>>>> fPermissionSetExtension, FSharpFunc<TCtx, FSharpFunc<string, FSharpFunc<Folded<Property, TAcc>, FSharpFunc<ImmutableArray<Position>, TAcc>>>> fEntitlement, FSharpFunc<TCtx, FSharpFunc<Folded<Property, TAcc>, FSharpFunc<Folded<DotNetAssembly, TAcc>, TAcc>>> fDotNetBody, FSharpFunc<TCtx, FSharpFunc<string, FSharpFunc<Folded<Tuple<Property, DotNetAssembly>, TAcc>, FSharpFunc<ImmutableArray<Position>, TAcc>>>> fDotNet)
        {
            // Assigned once; readonly after construction.
            this.fCodeunitBody = fCodeunitBody;
            this.fCodeunit = fCodeunit;
            this.fInterfaceBody = fInterfaceBody;
            this.fInterface = fInterface;
            this.fPageBody = fPageBody;
            this.fPage = fPage;
            this.fPageExtensionBody = fPageExtensionBody;
            this.fPageExtension = fPageExtension;
            this.fPageCustomizationBody = fPageCustomizationBody;
            this.fPageCustomization = fPageCustomization;
            this.fReportBody = fReportBody;
            this.fReport = fReport;
            this.fReportExtensionBody = fReportExtensionBody;
            this.fReportExtension = fReportExtension;
            this.fTableBody = fTableBody;
            this.fTable = fTable;
            this.fTableExtension = fTableExtension;
            this.fQueryBody = fQueryBody;
            this.fQuery = fQuery;
            this.fXmlPortBody = fXmlPortBody;
            this.fXmlPort = fXmlPort;
            this.fControlAddInBody = fControlAddInBody;
            this.fControlAddIn = fControlAddIn;
            this.fEnumBody = fEnumBody;
            this.fEnum = fEnum;
            this.fEnumExtension = fEnumExtension;
            this.fProfile = fProfile;
            this.fProfileExtension = fProfileExtension;
            this.fPermissionSet = fPermissionSet;
            this.fPermissionSetExtension = fPermissionSetExtension;
            this.fEntitlement = fEntitlement;
            this.fDotNetBody = fDotNetBody;
            this.fDotNet = fDotNet;
        }

        /// <summary>
        /// Properties, then code.
        /// </summary>
        internal TAcc CodeunitBody(TCtx a0, Folded<Property, TAcc> a1, Folded<Tuple<FSharpList<VariableDeclarations>, ProcedureDeclaration, EventDeclaration, ImmutableArray<Position>>, TAcc> a2) => fCodeunitBody.Invoke(a0).Invoke(a1).Invoke(a2);
        /// <summary>
        /// Six steps: int, string, references, body, positions.
        /// </summary>
        internal TAcc Codeunit(TCtx a0, int a1, string a2, FSharpList<ObjectReference> a3, Folded<Tuple<Property, Tuple<FSharpList<VariableDeclarations>, ProcedureDeclaration, EventDeclaration, ImmutableArray<Position>>>, TAcc> a4, ImmutableArray<Position> a5) => fCodeunit.Invoke(a0).Invoke(a1).Invoke(a2).Invoke(a3).Invoke(a4).Invoke(a5);
        /// <summary>
        /// Properties, then procedures.
        /// </summary>
        internal TAcc InterfaceBody(TCtx a0, Folded<Property, TAcc> a1, Folded<ProcedureDeclaration, TAcc> a2) => fInterfaceBody.Invoke(a0).Invoke(a1).Invoke(a2);
        /// <summary>
        /// String, references, body, positions.
        /// </summary>
        internal TAcc Interface(TCtx a0, string a1, FSharpList<ObjectReference> a2, Folded<Tuple<Property, ProcedureDeclaration>, TAcc> a3, ImmutableArray<Position> a4) => fInterface.Invoke(a0).Invoke(a1).Invoke(a2).Invoke(a3).Invoke(a4);
        /// <summary>
        /// Seven steps; each of a2 to a5 may be None and is passed on unchecked.
        /// </summary>
        internal TAcc PageBody(TCtx a0, Folded<Property, TAcc> a1, FSharpOption<Folded<PageLayout, TAcc>> a2, FSharpOption<Folded<PageActions, TAcc>> a3, FSharpOption<Folded<PageViews, TAcc>> a4, FSharpOption<Folded<AnalysisViews, TAcc>> a5, Folded<Tuple<FSharpList<VariableDeclarations>, ProcedureDeclaration, EventDeclaration, ImmutableArray<Position>>, TAcc> a6) => fPageBody.Invoke(a0).Invoke(a1).Invoke(a2).Invoke(a3).Invoke(a4).Invoke(a5).Invoke(a6);
        /// <summary>
        /// Int, string, body, positions.
        /// </summary>
        internal TAcc Page(TCtx a0, int a1, string a2, Folded<Tuple<Property, FSharpOption<PageLayout>, FSharpOption<PageActions>, FSharpOption<PageViews>, FSharpOption<AnalysisViews>, Tuple<FSharpList<VariableDeclarations>, ProcedureDeclaration, EventDeclaration, ImmutableArray<Position>>>, TAcc> a3, ImmutableArray<Position> a4) => fPage.Invoke(a0).Invoke(a1).Invoke(a2).Invoke(a3).Invoke(a4);
        /// <summary>
        /// Seven steps with four options that may be None.
        /// </summary>
        internal TAcc PageExtensionBody(TCtx a0, Folded<Property, TAcc> a1, FSharpOption<Folded<PageExtensionLayout, TAcc>> a2, FSharpOption<Folded<PageExtensionActions, TAcc>> a3, FSharpOption<Folded<PageExtensionViews, TAcc>> a4, FSharpOption<Folded<PageExtensionAnalysisViews, TAcc>> a5, Folded<Tuple<FSharpList<VariableDeclarations>, ProcedureDeclaration, EventDeclaration, ImmutableArray<Position>>, TAcc> a6) => fPageExtensionBody.Invoke(a0).Invoke(a1).Invoke(a2).Invoke(a3).Invoke(a4).Invoke(a5).Invoke(a6);
        /// <summary>
        /// Int, string, reference, body, positions.
        /// </summary>
        internal TAcc PageExtension(TCtx a0, int a1, string a2, ObjectReference a3, Folded<Tuple<Property, FSharpOption<PageExtensionLayout>, FSharpOption<PageExtensionActions>, FSharpOption<PageExtensionViews>, FSharpOption<PageExtensionAnalysisViews>, Tuple<FSharpList<VariableDeclarations>, ProcedureDeclaration, EventDeclaration, ImmutableArray<Position>>>, TAcc> a4, ImmutableArray<Position> a5) => fPageExtension.Invoke(a0).Invoke(a1).Invoke(a2).Invoke(a3).Invoke(a4).Invoke(a5);
        /// <summary>
        /// Six steps with four options and no code part.
        /// </summary>
        internal TAcc PageCustomizationBody(TCtx a0, Folded<Property, TAcc> a1, FSharpOption<Folded<PageExtensionLayout, TAcc>> a2, FSharpOption<Folded<PageExtensionActions, TAcc>> a3, FSharpOption<Folded<PageExtensionViews, TAcc>> a4, FSharpOption<Folded<PageExtensionAnalysisViews, TAcc>> a5) => fPageCustomizationBody.Invoke(a0).Invoke(a1).Invoke(a2).Invoke(a3).Invoke(a4).Invoke(a5);
        /// <summary>
        /// String, reference, body, positions.
        /// </summary>
        internal TAcc PageCustomization(TCtx a0, string a1, ObjectReference a2, Folded<Tuple<Property, FSharpOption<PageExtensionLayout>, FSharpOption<PageExtensionActions>, FSharpOption<PageExtensionViews>, FSharpOption<PageExtensionAnalysisViews>>, TAcc> a3, ImmutableArray<Position> a4) => fPageCustomization.Invoke(a0).Invoke(a1).Invoke(a2).Invoke(a3).Invoke(a4);
        /// <summary>
        /// Seven steps; a2 to a5 are options and may be None.
        /// </summary>
        internal TAcc ReportBody(TCtx a0, Folded<Property, TAcc> a1, FSharpOption<Folded<DataSet, TAcc>> a2, FSharpOption<Folded<Tuple<Property, FSharpOption<PageLayout>, FSharpOption<PageActions>, Tuple<FSharpList<VariableDeclarations>, ProcedureDeclaration, EventDeclaration, ImmutableArray<Position>>, Identifier, ImmutableArray<Position>>, TAcc>> a3, FSharpOption<Folded<Rendering, TAcc>> a4, FSharpOption<Folded<Labels, TAcc>> a5, Folded<Tuple<FSharpList<VariableDeclarations>, ProcedureDeclaration, EventDeclaration, ImmutableArray<Position>>, TAcc> a6) => fReportBody.Invoke(a0).Invoke(a1).Invoke(a2).Invoke(a3).Invoke(a4).Invoke(a5).Invoke(a6);
        /// <summary>
        /// Int, string, body, positions.
        /// </summary>
        internal TAcc Report(TCtx a0, int a1, string a2, Folded<Tuple<Property, FSharpOption<DataSet>, FSharpOption<Tuple<Property, FSharpOption<PageLayout>, FSharpOption<PageActions>, Tuple<FSharpList<VariableDeclarations>, ProcedureDeclaration, EventDeclaration, ImmutableArray<Position>>, Identifier, ImmutableArray<Position>>>, FSharpOption<Rendering>, FSharpOption<Labels>, Tuple<FSharpList<VariableDeclarations>, ProcedureDeclaration, EventDeclaration, ImmutableArray<Position>>>, TAcc> a3, ImmutableArray<Position> a4) => fReport.Invoke(a0).Invoke(a1).Invoke(a2).Invoke(a3).Invoke(a4);
        /// <summary>
        /// Seven steps; a2 to a5 are options and may be None.
        /// </summary>
        internal TAcc ReportExtensionBody(TCtx a0, Folded<Property, TAcc> a1, FSharpOption<Folded<DataSetChanges, TAcc>> a2, FSharpOption<Folded<Tuple<Property, FSharpOption<PageExtensionLayout>, FSharpOption<PageExtensionActions>, Tuple<FSharpList<VariableDeclarations>, ProcedureDeclaration, EventDeclaration, ImmutableArray<Position>>, Identifier, ImmutableArray<Position>>, TAcc>> a3, FSharpOption<Folded<Rendering, TAcc>> a4, FSharpOption<Folded<Labels, TAcc>> a5, Folded<Tuple<FSharpList<VariableDeclarations>, ProcedureDeclaration, EventDeclaration, ImmutableArray<Position>>, TAcc> a6) => fReportExtensionBody.Invoke(a0).Invoke(a1).Invoke(a2).Invoke(a3).Invoke(a4).Invoke(a5).Invoke(a6);
        /// <summary>
        /// Int, string, reference, body, positions.
        /// </summary>
        internal TAcc ReportExtension(TCtx a0, int a1, string a2, ObjectReference a3, Folded<Tuple<Property, FSharpOption<DataSetChanges>, FSharpOption<Tuple<Property, FSharpOption<PageExtensionLayout>, FSharpOption<PageExtensionActions>, Tuple<FSharpList<VariableDeclarations>, ProcedureDeclaration, EventDeclaration, ImmutableArray<Position>>, Identifier, ImmutableArray<Position>>>, FSharpOption<Rendering>, FSharpOption<Labels>, Tuple<FSharpList<VariableDeclarations>, ProcedureDeclaration, EventDeclaration, ImmutableArray<Position>>>, TAcc> a4, ImmutableArray<Position> a5) => fReportExtension.Invoke(a0).Invoke(a1).Invoke(a2).Invoke(a3).Invoke(a4).Invoke(a5);
        /// <summary>
        /// Six steps; only a4, the field groups, is an option.
        /// </summary>
        internal TAcc TableBody(TCtx a0, Folded<Property, TAcc> a1, Folded<Fields, TAcc> a2, Folded<Keys, TAcc> a3, FSharpOption<Folded<FieldGroups, TAcc>> a4, Folded<Tuple<FSharpList<VariableDeclarations>, ProcedureDeclaration, EventDeclaration, ImmutableArray<Position>>, TAcc> a5) => fTableBody.Invoke(a0).Invoke(a1).Invoke(a2).Invoke(a3).Invoke(a4).Invoke(a5);
        /// <summary>
        /// Int, string, body, system fields, positions.
        /// </summary>
        internal TAcc Table(TCtx a0, int a1, string a2, Folded<Tuple<Property, Fields, Keys, FSharpOption<FieldGroups>, Tuple<FSharpList<VariableDeclarations>, ProcedureDeclaration, EventDeclaration, ImmutableArray<Position>>>, TAcc> a3, Folded<FSharpList<SystemField>, TAcc> a4, ImmutableArray<Position> a5) => fTable.Invoke(a0).Invoke(a1).Invoke(a2).Invoke(a3).Invoke(a4).Invoke(a5);
        /// <summary>
        /// Int, string, reference, body, positions.
        /// </summary>
        internal TAcc TableExtension(TCtx a0, int a1, string a2, ObjectReference a3, Folded<Tuple<Property, Fields, Keys, FSharpOption<FieldGroups>, Tuple<FSharpList<VariableDeclarations>, ProcedureDeclaration, EventDeclaration, ImmutableArray<Position>>>, TAcc> a4, ImmutableArray<Position> a5) => fTableExtension.Invoke(a0).Invoke(a1).Invoke(a2).Invoke(a3).Invoke(a4).Invoke(a5);
        /// <summary>
        /// Properties, elements, code.
        /// </summary>
        internal TAcc QueryBody(TCtx a0, Folded<Property, TAcc> a1, Folded<QueryElements, TAcc> a2, Folded<Tuple<FSharpList<VariableDeclarations>, ProcedureDeclaration, EventDeclaration, ImmutableArray<Position>>, TAcc> a3) => fQueryBody.Invoke(a0).Invoke(a1).Invoke(a2).Invoke(a3);
        /// <summary>
        /// Int, string, body, positions.
        /// </summary>
        internal TAcc Query(TCtx a0, int a1, string a2, Folded<Tuple<Property, QueryElements, Tuple<FSharpList<VariableDeclarations>, ProcedureDeclaration, EventDeclaration, ImmutableArray<Position>>>, TAcc> a3, ImmutableArray<Position> a4) => fQuery.Invoke(a0).Invoke(a1).Invoke(a2).Invoke(a3).Invoke(a4);
        /// <summary>
        /// Properties, optional schema, optional request page, code.
        /// </summary>
        internal TAcc XmlPortBody(TCtx a0, Folded<Property, TAcc> a1, FSharpOption<Folded<XmlPortSchema, TAcc>> a2, FSharpOption<Folded<Tuple<Property, FSharpOption<PageLayout>, FSharpOption<PageActions>, Tuple<FSharpList<VariableDeclarations>, ProcedureDeclaration, EventDeclaration, ImmutableArray<Position>>, Identifier, ImmutableArray<Position>>, TAcc>> a3, Folded<Tuple<FSharpList<VariableDeclarations>, ProcedureDeclaration, EventDeclaration, ImmutableArray<Position>>, TAcc> a4) => fXmlPortBody.Invoke(a0).Invoke(a1).Invoke(a2).Invoke(a3).Invoke(a4);
        /// <summary>
        /// Int, string, body, positions.
        /// </summary>
        internal TAcc XmlPort(TCtx a0, int a1, string a2, Folded<Tuple<Property, FSharpOption<XmlPortSchema>, FSharpOption<Tuple<Property, FSharpOption<PageLayout>, FSharpOption<PageActions>, Tuple<FSharpList<VariableDeclarations>, ProcedureDeclaration, EventDeclaration, ImmutableArray<Position>>, Identifier, ImmutableArray<Position>>>, Tuple<FSharpList<VariableDeclarations>, ProcedureDeclaration, EventDeclaration, ImmutableArray<Position>>>, TAcc> a3, ImmutableArray<Position> a4) => fXmlPort.Invoke(a0).Invoke(a1).Invoke(a2).Invoke(a3).Invoke(a4);
        /// <summary>
        /// Properties, procedures, events.
        /// </summary>
        internal TAcc ControlAddInBody(TCtx a0, Folded<Property, TAcc> a1, Folded<ProcedureDeclaration, TAcc> a2, Folded<EventDeclaration, TAcc> a3) => fControlAddInBody.Invoke(a0).Invoke(a1).Invoke(a2).Invoke(a3);
        /// <summary>
        /// String, body, positions.
        /// </summary>
        internal TAcc ControlAddIn(TCtx a0, string a1, Folded<Tuple<Property, ProcedureDeclaration, EventDeclaration>, TAcc> a2, ImmutableArray<Position> a3) => fControlAddIn.Invoke(a0).Invoke(a1).Invoke(a2).Invoke(a3);
        /// <summary>
        /// Properties, then values.
        /// </summary>
        internal TAcc EnumBody(TCtx a0, Folded<Property, TAcc> a1, Folded<EnumValue, TAcc> a2) => fEnumBody.Invoke(a0).Invoke(a1).Invoke(a2);
        /// <summary>
        /// Int, string, references, body, positions.
        /// </summary>
        internal TAcc Enum(TCtx a0, int a1, string a2, FSharpList<ObjectReference> a3, Folded<Tuple<Property, EnumValue>, TAcc> a4, ImmutableArray<Position> a5) => fEnum.Invoke(a0).Invoke(a1).Invoke(a2).Invoke(a3).Invoke(a4).Invoke(a5);
        /// <summary>
        /// Int, string, reference, body, positions.
        /// </summary>
        internal TAcc EnumExtension(TCtx a0, int a1, string a2, ObjectReference a3, Folded<Tuple<Property, EnumValue>, TAcc> a4, ImmutableArray<Position> a5) => fEnumExtension.Invoke(a0).Invoke(a1).Invoke(a2).Invoke(a3).Invoke(a4).Invoke(a5);
        /// <summary>
        /// String, properties, positions.
        /// </summary>
        internal TAcc Profile(TCtx a0, string a1, Folded<Property, TAcc> a2, ImmutableArray<Position> a3) => fProfile.Invoke(a0).Invoke(a1).Invoke(a2).Invoke(a3);
        /// <summary>
        /// String, reference, properties, positions.
        /// </summary>
        internal TAcc ProfileExtension(TCtx a0, string a1, ObjectReference a2, Folded<Property, TAcc> a3, ImmutableArray<Position> a4) => fProfileExtension.Invoke(a0).Invoke(a1).Invoke(a2).Invoke(a3).Invoke(a4);
        /// <summary>
        /// Int, string, properties, positions.
        /// </summary>
        internal TAcc PermissionSet(TCtx a0, int a1, string a2, Folded<Property, TAcc> a3, ImmutableArray<Position> a4) => fPermissionSet.Invoke(a0).Invoke(a1).Invoke(a2).Invoke(a3).Invoke(a4);
        /// <summary>
        /// Int, string, reference, properties, positions.
        /// </summary>
        internal TAcc PermissionSetExtension(TCtx a0, int a1, string a2, ObjectReference a3, Folded<Property, TAcc> a4, ImmutableArray<Position> a5) => fPermissionSetExtension.Invoke(a0).Invoke(a1).Invoke(a2).Invoke(a3).Invoke(a4).Invoke(a5);
        /// <summary>
        /// Same shape as Profile.
        /// </summary>
        internal TAcc Entitlement(TCtx a0, string a1, Folded<Property, TAcc> a2, ImmutableArray<Position> a3) => fEntitlement.Invoke(a0).Invoke(a1).Invoke(a2).Invoke(a3);
        /// <summary>
        /// Properties, then assemblies.
        /// </summary>
        internal TAcc DotNetBody(TCtx a0, Folded<Property, TAcc> a1, Folded<DotNetAssembly, TAcc> a2) => fDotNetBody.Invoke(a0).Invoke(a1).Invoke(a2);
        /// <summary>
        /// String, body, positions.
        /// </summary>
        internal TAcc DotNet(TCtx a0, string a1, Folded<Tuple<Property, DotNetAssembly>, TAcc> a2, ImmutableArray<Position> a3) => fDotNet.Invoke(a0).Invoke(a1).Invoke(a2).Invoke(a3);
    }

    /// <summary>All the combiners of a fold, group by group.</summary>
    [Serializable]
    public sealed class Combiners<TCtx, TAcc>
    {
        /// <summary>
        /// Getter-only and set once by the constructor; the group is held by reference, so two
        /// Combiners built from one group instance share the very same functions.
        /// </summary>
        public StmtCombiners<TCtx, TAcc> StmtCombiners { get; }
        /// <summary>
        /// The expression group, read-only after construction like the other properties.
        /// </summary>
        public ExpCombiners<TCtx, TAcc> ExpCombiners { get; }
        /// <summary>
        /// The group for declarations, procedures, events, code sections, types and annotations.
        /// </summary>
        public CodeCombiners<TCtx, TAcc> CodeCombiners { get; }
        /// <summary>
        /// The property, permission, relation, condition, filter and sort group.
        /// </summary>
        public PropertyCombiners<TCtx, TAcc> PropertyCombiners { get; }
        /// <summary>
        /// The page, action, view and page extension change group.
        /// </summary>
        public PageCombiners<TCtx, TAcc> PageCombiners { get; }
        /// <summary>
        /// The report data set, layout, label and report extension change group.
        /// </summary>
        public ReportCombiners<TCtx, TAcc> ReportCombiners { get; }
        /// <summary>
        /// The key, field and field group group.
        /// </summary>
        public TableCombiners<TCtx, TAcc> TableCombiners { get; }
        /// <summary>
        /// The query element group.
        /// </summary>
        public QueryCombiners<TCtx, TAcc> QueryCombiners { get; }
        /// <summary>
        /// The xmlport schema and node group.
        /// </summary>
        public XmlPortCombiners<TCtx, TAcc> XmlPortCombiners { get; }
        /// <summary>
        /// The enum value group.
        /// </summary>
        public EnumCombiners<TCtx, TAcc> EnumCombiners { get; }
        /// <summary>
        /// The dotnet assembly and type declaration group.
        /// </summary>
        public DotNetCombiners<TCtx, TAcc> DotNetCombiners { get; }
        /// <summary>
        /// The group for whole objects and their bodies, which join the section results from the
        /// other groups.
        /// </summary>
        public ObjectCombiners<TCtx, TAcc> ObjectCombiners { get; }

        /// <summary>
        /// Takes one instance of each group in a fixed order; every group type differs, so a swap
        /// does not compile. Nothing checks for null, so a null group fails only when its property
        /// is read and used.
        /// </summary>
        public Combiners(StmtCombiners<TCtx, TAcc> stmtCombiners, ExpCombiners<TCtx, TAcc> expCombiners, CodeCombiners<TCtx, TAcc> codeCombiners, PropertyCombiners<TCtx, TAcc> propertyCombiners, PageCombiners<TCtx, TAcc> pageCombiners, ReportCombiners<TCtx, TAcc> reportCombiners, TableCombiners<TCtx, TAcc> tableCombiners, QueryCombiners<TCtx, TAcc> queryCombiners, XmlPortCombiners<TCtx, TAcc> xmlPortCombiners, EnumCombiners<TCtx, TAcc> enumCombiners, DotNetCombiners<TCtx, TAcc> dotNetCombiners, ObjectCombiners<TCtx, TAcc> objectCombiners)
        {
            // Each property keeps the instance passed in; nothing is copied.
            StmtCombiners = stmtCombiners;
            ExpCombiners = expCombiners;
            CodeCombiners = codeCombiners;
            PropertyCombiners = propertyCombiners;
            PageCombiners = pageCombiners;
            ReportCombiners = reportCombiners;
            TableCombiners = tableCombiners;
            QueryCombiners = queryCombiners;
            XmlPortCombiners = xmlPortCombiners;
            EnumCombiners = enumCombiners;
            DotNetCombiners = dotNetCombiners;
            ObjectCombiners = objectCombiners;
        }
    }

    /// <summary>Combiners that give a default for every kind of node: an empty value for a node
    /// with no folded children, and the join of the children's results (in source order) for the
    /// others. A fold's callers replace the few combiners they care about.</summary>
    public static partial class SuperCombiner
    {
        /// <summary>Combiners that fold to nothing (unit), for folds run for their side effects.</summary>
        public static Combiners<Unit, Unit> UnitCombiners { get; } = Defaults<Unit, Unit>(null, (a, b) => null);

        /// <summary>Every combiner gives empty for a leaf and joins its children's results.</summary>
        public static Combiners<TCtx, TAcc> Defaults<TCtx, TAcc>(TAcc empty, Func<TAcc, TAcc, TAcc> join)
        {
            // Joins the given results left to right. No results give empty, one gives that result
            // untouched, and more give join(join(r0, r1), r2) and so on. With empty 0 and
            // addition, R() is 0, R(7) is 7 and R(1, 2, 3) is (1 + 2) + 3 = 6; with concatenation,
            // R("a", "b", "c") is "abc". Each lambda lists its parts in argument order, so that
            // order is the order results are joined.
            TAcc R(params TAcc[] results)
            {
                // No results: the empty value, with join never called; every context-only and
                // raw-only default ends here. For UnitCombiners, empty is null, the value F# uses
                // for unit, so every combiner there returns null.
                if (results.Length == 0) return empty;
                // Seeds with the first result rather than empty, so join runs n - 1 times and a
                // single child passes through even when join(empty, x) differs from x.
                var acc = results[0];
                // Left fold; each call gets the running value first, which matters when join is
                // not commutative, such as concatenation.
                for (int i = 1; i < results.Length; i++) acc = join(acc, results[i]);
                // After the loop, acc holds every result joined in the order they were passed.
                return acc;
            }
            // Every lambda below closes over R, empty and join, and reads only the Result of
            // Folded arguments; Identifier, string, int, bool, operators, Positioning, Position
            // and position arrays pass unread. An optional Folded argument is null when None, F#'s
            // representation, and empty takes its place, so join does run with empty, as in
            // R(props, empty, actions, code) for a page with no layout. Groups and functions must
            // follow constructor order, where same-typed neighbours would still compile if
            // swapped.
            return new Combiners<TCtx, TAcc>(
                new StmtCombiners<TCtx, TAcc>(
                    Curry.Of<TCtx, Folded<Statement, TAcc>, Folded<Statement, TAcc>, ImmutableArray<Position>, TAcc>((a0, a1, a2, a3) => R(a1.Result, a2.Result)),
                    Curry.Of<TCtx, TAcc>((a0) => R()),
                    Curry.Of<TCtx, Folded<Statement, TAcc>, ImmutableArray<Position>, TAcc>((a0, a1, a2) => R(a1.Result)),
                    Curry.Of<TCtx, Folded<Expression, TAcc>, AssignOperator, Folded<Expression, TAcc>, ImmutableArray<Position>, TAcc>((a0, a1, a2, a3, a4) => R(a1.Result, a3.Result)),
                    Curry.Of<TCtx, Folded<Expression, TAcc>, TAcc>((a0, a1) => R(a1.Result)),
                    Curry.Of<TCtx, Folded<Expression, TAcc>, Folded<Statement, TAcc>, Folded<Statement, TAcc>, ImmutableArray<Position>, TAcc>((a0, a1, a2, a3, a4) => R(a1.Result, a2.Result, a3.Result)),
                    Curry.Of<TCtx, Folded<Expression, TAcc>, Folded<Statement, TAcc>, ImmutableArray<Position>, TAcc>((a0, a1, a2, a3) => R(a1.Result, a2.Result)),
                    Curry.Of<TCtx, Folded<Expression, TAcc>, Folded<Case, TAcc>, Folded<CaseElse, TAcc>, ImmutableArray<Position>, TAcc>((a0, a1, a2, a3, a4) => R(a1.Result, a2.Result, a3.Result)),
                    Curry.Of<TCtx, Folded<Case, TAcc>, Folded<Case, TAcc>, ImmutableArray<Position>, TAcc>((a0, a1, a2, a3) => R(a1.Result, a2.Result)),
                    Curry.Of<TCtx, TAcc>((a0) => R()),
                    Curry.Of<TCtx, Folded<Expression, TAcc>, Folded<Statement, TAcc>, ImmutableArray<Position>, TAcc>((a0, a1, a2, a3) => R(a1.Result, a2.Result)),
                    Curry.Of<TCtx, TAcc>((a0) => R()),
                    Curry.Of<TCtx, Folded<Statement, TAcc>, ImmutableArray<Position>, TAcc>((a0, a1, a2) => R(a1.Result)),
                    Curry.Of<TCtx, Folded<Expression, TAcc>, Folded<Statement, TAcc>, ImmutableArray<Position>, TAcc>((a0, a1, a2, a3) => R(a1.Result, a2.Result)),
                    Curry.Of<TCtx, Folded<Statement, TAcc>, Folded<Expression, TAcc>, ImmutableArray<Position>, TAcc>((a0, a1, a2, a3) => R(a1.Result, a2.Result)),
                    Curry.Of<TCtx, Folded<Expression, TAcc>, Folded<Expression, TAcc>, ForDirection, Folded<Expression, TAcc>, Folded<Statement, TAcc>, ImmutableArray<Position>, TAcc>((a0, a1, a2, a3, a4, a5, a6) => R(a1.Result, a2.Result, a4.Result, a5.Result)),
                    Curry.Of<TCtx, Folded<Expression, TAcc>, Folded<Expression, TAcc>, Folded<Statement, TAcc>, ImmutableArray<Position>, TAcc>((a0, a1, a2, a3, a4) => R(a1.Result, a2.Result, a3.Result)),
                    Curry.Of<TCtx, Folded<Expression, TAcc>, Folded<Statement, TAcc>, ImmutableArray<Position>, TAcc>((a0, a1, a2, a3) => R(a1.Result, a2.Result)),
                    Curry.Of<TCtx, ImmutableArray<Position>, TAcc>((a0, a1) => R()),
                    Curry.Of<TCtx, Folded<Expression, TAcc>, ImmutableArray<Position>, TAcc>((a0, a1, a2) => R(a1.Result)),
                    Curry.Of<TCtx, ImmutableArray<Position>, TAcc>((a0, a1) => R()),
                    Curry.Of<TCtx, Folded<Statement, TAcc>, ImmutableArray<Position>, TAcc>((a0, a1, a2) => R(a1.Result))),
                new ExpCombiners<TCtx, TAcc>(
                    Curry.Of<TCtx, TAcc>((a0) => R()),
                    Curry.Of<TCtx, Folded<Identifier, TAcc>, Folded<FSharpList<Identifier>, TAcc>, TAcc>((a0, a1, a2) => R(a1.Result, a2.Result)),
                    Curry.Of<TCtx, Folded<Expression, TAcc>, Folded<Expression, TAcc>, ImmutableArray<Position>, TAcc>((a0, a1, a2, a3) => R(a1.Result, a2.Result)),
                    Curry.Of<TCtx, Identifier, TAcc>((a0, a1) => R()),
                    Curry.Of<TCtx, Folded<Identifier, TAcc>, Folded<QualifiedName, TAcc>, TAcc>((a0, a1, a2) => R(a1.Result, a2.Result)),
                    Curry.Of<TCtx, string, ImmutableArray<Position>, TAcc>((a0, a1, a2) => R()),
                    Curry.Of<TCtx, Folded<Expression, TAcc>, ImmutableArray<Position>, TAcc>((a0, a1, a2) => R(a1.Result)),
                    Curry.Of<TCtx, Identifier, Folded<Expression, TAcc>, ImmutableArray<Position>, TAcc>((a0, a1, a2, a3) => R(a2.Result)),
                    Curry.Of<TCtx, string, ImmutableArray<Position>, TAcc>((a0, a1, a2) => R()),
                    Curry.Of<TCtx, string, ImmutableArray<Position>, TAcc>((a0, a1, a2) => R()),
                    Curry.Of<TCtx, ImmutableArray<Position>, TAcc>((a0, a1) => R()),
                    Curry.Of<TCtx, int, ImmutableArray<Position>, TAcc>((a0, a1, a2) => R()),
                    Curry.Of<TCtx, UnaryOperator, Folded<Expression, TAcc>, ImmutableArray<Position>, TAcc>((a0, a1, a2, a3) => R(a2.Result)),
                    Curry.Of<TCtx, Folded<Expression, TAcc>, BinaryOperator, Folded<Expression, TAcc>, ImmutableArray<Position>, TAcc>((a0, a1, a2, a3, a4) => R(a1.Result, a3.Result)),
                    Curry.Of<TCtx, Folded<Expression, TAcc>, Folded<Expression, TAcc>, Folded<Expression, TAcc>, ImmutableArray<Position>, TAcc>((a0, a1, a2, a3, a4) => R(a1.Result, a2.Result, a3.Result)),
                    Curry.Of<TCtx, Folded<Expression, TAcc>, Folded<Expression, TAcc>, ImmutableArray<Position>, TAcc>((a0, a1, a2, a3) => R(a1.Result, a2.Result)),
                    Curry.Of<TCtx, Folded<Expression, TAcc>, Folded<Expression, TAcc>, ImmutableArray<Position>, TAcc>((a0, a1, a2, a3) => R(a1.Result, a2.Result)),
                    Curry.Of<TCtx, string, ImmutableArray<Position>, TAcc>((a0, a1, a2) => R()),
                    Curry.Of<TCtx, string, ImmutableArray<Position>, TAcc>((a0, a1, a2) => R()),
                    Curry.Of<TCtx, string, ImmutableArray<Position>, TAcc>((a0, a1, a2) => R()),
                    Curry.Of<TCtx, ImmutableArray<Position>, TAcc>((a0, a1) => R())),
                new CodeCombiners<TCtx, TAcc>(
                    Curry.Of<TCtx, TAcc>((a0) => R()),
                    Curry.Of<TCtx, Folded<Tuple<VariableDeclaration, VariableScope>, TAcc>, Folded<Tuple<VariableDeclaration, VariableScope>, TAcc>, TAcc>((a0, a1, a2) => R(a1.Result, a2.Result)),
                    Curry.Of<TCtx, Folded<FSharpList<Annotation>, TAcc>, Identifier, Folded<TypeDefinition, TAcc>, VariableScope, ImmutableArray<Position>, TAcc>((a0, a1, a2, a3, a4, a5) => R(a1.Result, a3.Result)),
                    Curry.Of<TCtx, FSharpOption<VariableAccessModifier>, Folded<VariableDeclaration, TAcc>, ImmutableArray<Position>, TAcc>((a0, a1, a2, a3) => R(a2.Result)),
                    Curry.Of<TCtx, Folded<VariableDeclarations, TAcc>, Folded<FSharpList<VariableDeclarations>, TAcc>, TAcc>((a0, a1, a2) => R(a1.Result, a2.Result)),
                    Curry.Of<TCtx, TAcc>((a0) => R()),
                    Curry.Of<TCtx, Folded<ParameterDeclaration, TAcc>, Folded<ParameterDeclaration, TAcc>, ImmutableArray<Position>, TAcc>((a0, a1, a2, a3) => R(a1.Result, a2.Result)),
                    Curry.Of<TCtx, ParameterEvaluation, Identifier, Folded<TypeDefinition, TAcc>, ImmutableArray<Position>, TAcc>((a0, a1, a2, a3, a4) => R(a3.Result)),
                    Curry.Of<TCtx, FSharpOption<Folded<VariableDeclarations, TAcc>>, Folded<Statement, TAcc>, ImmutableArray<Position>, TAcc>((a0, a1, a2, a3) => R((a1 == null ? empty : a1.Value.Result), a2.Result)),
                    Curry.Of<TCtx, FSharpOption<Identifier>, Folded<TypeDefinition, TAcc>, TAcc>((a0, a1, a2) => R(a2.Result)),
                    Curry.Of<TCtx, Folded<FSharpList<Annotation>, TAcc>, ProcedureScope, Identifier, Folded<ParameterDeclaration, TAcc>, Folded<FSharpOption<ReturnType>, TAcc>, ImmutableArray<Position>, TAcc>((a0, a1, a2, a3, a4, a5, a6) => R(a1.Result, a4.Result, a5.Result)),
                    Curry.Of<TCtx, TAcc>((a0) => R()),
                    Curry.Of<TCtx, Folded<ProcedureDeclaration, TAcc>, Folded<ProcedureDeclaration, TAcc>, TAcc>((a0, a1, a2) => R(a1.Result, a2.Result)),
                    Curry.Of<TCtx, ProcedureDeclaration, Folded<Tuple<FSharpList<Annotation>, ProcedureScope, Identifier, ParameterDeclaration, FSharpOption<ReturnType>, ImmutableArray<Position>>, TAcc>, FSharpOption<Folded<Tuple<FSharpOption<VariableDeclarations>, Statement, ImmutableArray<Position>>, TAcc>>, ImmutableArray<Position>, TAcc>((a0, a1, a2, a3, a4) => R(a2.Result, (a3 == null ? empty : a3.Value.Result))),
                    Curry.Of<TCtx, Folded<FSharpList<Annotation>, TAcc>, Identifier, Folded<ParameterDeclaration, TAcc>, ImmutableArray<Position>, TAcc>((a0, a1, a2, a3, a4) => R(a1.Result, a3.Result)),
                    Curry.Of<TCtx, TAcc>((a0) => R()),
                    Curry.Of<TCtx, Folded<EventDeclaration, TAcc>, Folded<EventDeclaration, TAcc>, TAcc>((a0, a1, a2) => R(a1.Result, a2.Result)),
                    Curry.Of<TCtx, Folded<Tuple<FSharpList<Annotation>, Identifier, ParameterDeclaration, ImmutableArray<Position>>, TAcc>, TAcc>((a0, a1) => R(a1.Result)),
                    Curry.Of<TCtx, Folded<FSharpList<VariableDeclarations>, TAcc>, Folded<ProcedureDeclaration, TAcc>, Folded<EventDeclaration, TAcc>, ImmutableArray<Position>, TAcc>((a0, a1, a2, a3, a4) => R(a1.Result, a2.Result, a3.Result)),
                    Curry.Of<TCtx, TypeDefinition, Folded<QualifiedName, TAcc>, ImmutableArray<Position>, TAcc>((a0, a1, a2, a3) => R(a2.Result)),
                    Curry.Of<TCtx, TypeDefinition, Folded<FSharpList<FSharpOption<Identifier>>, TAcc>, ImmutableArray<Position>, TAcc>((a0, a1, a2, a3) => R(a2.Result)),
                    Curry.Of<TCtx, OptionValue, TAcc>((a0, a1) => R()),
                    Curry.Of<TCtx, Folded<FSharpOption<Identifier>, TAcc>, Folded<FSharpList<FSharpOption<Identifier>>, TAcc>, TAcc>((a0, a1, a2) => R(a1.Result, a2.Result)),
                    Curry.Of<TCtx, TypeDefinition, FSharpList<int>, Folded<TypeDefinition, TAcc>, ImmutableArray<Position>, TAcc>((a0, a1, a2, a3, a4) => R(a3.Result)),
                    Curry.Of<TCtx, TypeDefinition, Folded<TypeDefinition, TAcc>, Folded<TypeDefinition, TAcc>, ImmutableArray<Position>, TAcc>((a0, a1, a2, a3, a4) => R(a2.Result, a3.Result)),
                    Curry.Of<TCtx, TypeDefinition, Folded<TypeDefinition, TAcc>, ImmutableArray<Position>, TAcc>((a0, a1, a2, a3) => R(a2.Result)),
                    Curry.Of<TCtx, TypeDefinition, TAcc>((a0, a1) => R()),
                    Curry.Of<TCtx, Identifier, Folded<Expression, TAcc>, ImmutableArray<Position>, TAcc>((a0, a1, a2, a3) => R(a2.Result)),
                    Curry.Of<TCtx, Folded<Annotation, TAcc>, Folded<FSharpList<Annotation>, TAcc>, TAcc>((a0, a1, a2) => R(a1.Result, a2.Result))),
                new PropertyCombiners<TCtx, TAcc>(
                    Curry.Of<TCtx, TAcc>((a0) => R()),
                    Curry.Of<TCtx, Folded<Permission, TAcc>, Folded<Permission, TAcc>, ImmutableArray<Position>, TAcc>((a0, a1, a2, a3) => R(a1.Result, a2.Result)),
                    Curry.Of<TCtx, Property, PermissionInfo, ImmutableArray<Position>, TAcc>((a0, a1, a2, a3) => R()),
                    Curry.Of<TCtx, TAcc>((a0) => R()),
                    Curry.Of<TCtx, Folded<Property, TAcc>, Folded<Property, TAcc>, ImmutableArray<Position>, TAcc>((a0, a1, a2, a3) => R(a1.Result, a2.Result)),
                    Curry.Of<TCtx, Property, Identifier, ImmutableArray<Position>, TAcc>((a0, a1, a2, a3) => R()),
                    Curry.Of<TCtx, Property, Identifier, string, ImmutableArray<Position>, TAcc>((a0, a1, a2, a3, a4) => R()),
                    Curry.Of<TCtx, Property, Identifier, string, ImmutableArray<Position>, TAcc>((a0, a1, a2, a3, a4) => R()),
                    Curry.Of<TCtx, Property, Identifier, FSharpList<string>, ImmutableArray<Position>, TAcc>((a0, a1, a2, a3, a4) => R()),
                    Curry.Of<TCtx, Property, Identifier, string, FSharpOption<LabelAttributes>, ImmutableArray<Position>, TAcc>((a0, a1, a2, a3, a4, a5) => R()),
                    Curry.Of<TCtx, Property, Identifier, Folded<FSharpList<FSharpOption<Identifier>>, TAcc>, ImmutableArray<Position>, TAcc>((a0, a1, a2, a3, a4) => R(a3.Result)),
                    Curry.Of<TCtx, Property, Identifier, FSharpList<IdentifierEqualsString>, ImmutableArray<Position>, TAcc>((a0, a1, a2, a3, a4) => R()),
                    Curry.Of<TCtx, Property, Identifier, FSharpList<QualifiedNameEqualsQualifiedName>, ImmutableArray<Position>, TAcc>((a0, a1, a2, a3, a4) => R()),
                    Curry.Of<TCtx, Property, Identifier, int, ImmutableArray<Position>, TAcc>((a0, a1, a2, a3, a4) => R()),
                    Curry.Of<TCtx, Property, Identifier, bool, ImmutableArray<Position>, TAcc>((a0, a1, a2, a3, a4) => R()),
                    Curry.Of<TCtx, Property, Identifier, ObjectReference, ImmutableArray<Position>, TAcc>((a0, a1, a2, a3, a4) => R()),
                    Curry.Of<TCtx, Property, Identifier, FSharpList<ObjectReference>, ImmutableArray<Position>, TAcc>((a0, a1, a2, a3, a4) => R()),
                    Curry.Of<TCtx, Property, Identifier, Folded<Permission, TAcc>, ImmutableArray<Position>, TAcc>((a0, a1, a2, a3, a4) => R(a3.Result)),
                    Curry.Of<TCtx, Property, Identifier, Folded<Expression, TAcc>, Position, ImmutableArray<Position>, TAcc>((a0, a1, a2, a3, a4, a5) => R(a3.Result)),
                    Curry.Of<TCtx, Property, Identifier, Folded<Expression, TAcc>, Position, ImmutableArray<Position>, TAcc>((a0, a1, a2, a3, a4, a5) => R(a3.Result)),
                    Curry.Of<TCtx, Property, Identifier, Folded<FSharpList<TableRelation>, TAcc>, ImmutableArray<Position>, TAcc>((a0, a1, a2, a3, a4) => R(a3.Result)),
                    Curry.Of<TCtx, Property, Identifier, Folded<ViewExpression, TAcc>, ImmutableArray<Position>, TAcc>((a0, a1, a2, a3, a4) => R(a3.Result)),
                    Curry.Of<TCtx, Property, Identifier, Folded<FSharpList<OrderByExpression>, TAcc>, ImmutableArray<Position>, TAcc>((a0, a1, a2, a3, a4) => R(a3.Result)),
                    Curry.Of<TCtx, Property, Identifier, Folded<FSharpList<Condition>, TAcc>, ImmutableArray<Position>, TAcc>((a0, a1, a2, a3, a4) => R(a3.Result)),
                    Curry.Of<TCtx, Property, Identifier, Folded<CalcFormula, TAcc>, ImmutableArray<Position>, TAcc>((a0, a1, a2, a3, a4) => R(a3.Result)),
                    Curry.Of<TCtx, Property, Identifier, Folded<FSharpList<Identifier>, TAcc>, ImmutableArray<Position>, TAcc>((a0, a1, a2, a3, a4) => R(a3.Result)),
                    Curry.Of<TCtx, Property, Identifier, Folded<Identifier, TAcc>, ImmutableArray<Position>, TAcc>((a0, a1, a2, a3, a4) => R(a3.Result)),
                    Curry.Of<TCtx, Property, Folded<FSharpList<Annotation>, TAcc>, Identifier, Folded<ParameterDeclaration, TAcc>, Folded<FSharpOption<ReturnType>, TAcc>, Folded<Tuple<FSharpOption<VariableDeclarations>, Statement, ImmutableArray<Position>>, TAcc>, ImmutableArray<Position>, TAcc>((a0, a1, a2, a3, a4, a5, a6, a7) => R(a2.Result, a4.Result, a5.Result, a6.Result)),
                    Curry.Of<TCtx, Folded<Property, TAcc>, ImmutableArray<Position>, TAcc>((a0, a1, a2) => R(a1.Result)),
                    Curry.Of<TCtx, Folded<TableRelation, TAcc>, Folded<FSharpList<TableRelation>, TAcc>, TAcc>((a0, a1, a2) => R(a1.Result, a2.Result)),
                    Curry.Of<TCtx, Folded<FSharpList<Condition>, TAcc>, Folded<QualifiedName, TAcc>, Folded<FSharpList<Condition>, TAcc>, TAcc>((a0, a1, a2, a3) => R(a1.Result, a2.Result, a3.Result)),
                    Curry.Of<TCtx, Folded<Condition, TAcc>, Folded<FSharpList<Condition>, TAcc>, TAcc>((a0, a1, a2) => R(a1.Result, a2.Result)),
                    Curry.Of<TCtx, Folded<Identifier, TAcc>, Folded<ConditionExpression, TAcc>, TAcc>((a0, a1, a2) => R(a1.Result, a2.Result)),
                    Curry.Of<TCtx, Folded<Expression, TAcc>, TAcc>((a0, a1) => R(a1.Result)),
                    Curry.Of<TCtx, Folded<FilterExpression, TAcc>, TAcc>((a0, a1) => R(a1.Result)),
                    Curry.Of<TCtx, Folded<Expression, TAcc>, TAcc>((a0, a1) => R(a1.Result)),
                    Curry.Of<TCtx, string, Folded<Expression, TAcc>, TAcc>((a0, a1, a2) => R(a2.Result)),
                    Curry.Of<TCtx, Folded<Expression, TAcc>, TAcc>((a0, a1) => R(a1.Result)),
                    Curry.Of<TCtx, Folded<Expression, TAcc>, string, Folded<Expression, TAcc>, TAcc>((a0, a1, a2, a3) => R(a1.Result, a3.Result)),
                    Curry.Of<TCtx, Folded<FilterExpression, TAcc>, string, Folded<FilterExpression, TAcc>, TAcc>((a0, a1, a2, a3) => R(a1.Result, a3.Result)),
                    Curry.Of<TCtx, Folded<Identifier, TAcc>, FSharpOption<FieldFilterExpressionExtra>, TAcc>((a0, a1, a2) => R(a1.Result)),
                    Curry.Of<TCtx, Folded<Identifier, TAcc>, Folded<Identifier, TAcc>, TAcc>((a0, a1, a2) => R(a1.Result, a2.Result)),
                    Curry.Of<TCtx, CalcMethod, bool, Folded<QualifiedName, TAcc>, Folded<FSharpList<Condition>, TAcc>, TAcc>((a0, a1, a2, a3, a4) => R(a3.Result, a4.Result)),
                    Curry.Of<TCtx, Folded<OrderByExpression, TAcc>, Folded<FSharpList<OrderByExpression>, TAcc>, TAcc>((a0, a1, a2) => R(a1.Result, a2.Result)),
                    Curry.Of<TCtx, SortDirection, Folded<FSharpList<Identifier>, TAcc>, TAcc>((a0, a1, a2) => R(a2.Result)),
                    Curry.Of<TCtx, Folded<FSharpList<Identifier>, TAcc>, FSharpOption<SortDirection>, Folded<FSharpList<Condition>, TAcc>, TAcc>((a0, a1, a2, a3) => R(a1.Result, a3.Result))),
                new PageCombiners<TCtx, TAcc>(
                    Curry.Of<TCtx, TAcc>((a0) => R()),
                    Curry.Of<TCtx, Folded<PageControl, TAcc>, Folded<PageControl, TAcc>, TAcc>((a0, a1, a2) => R(a1.Result, a2.Result)),
                    Curry.Of<TCtx, Folded<ConcretePageControl, TAcc>, ImmutableArray<Position>, TAcc>((a0, a1, a2) => R(a1.Result)),
                    Curry.Of<TCtx, Folded<PageControl, TAcc>, ImmutableArray<Position>, TAcc>((a0, a1, a2) => R(a1.Result)),
                    Curry.Of<TCtx, Identifier, Folded<Property, TAcc>, TAcc>((a0, a1, a2) => R(a2.Result)),
                    Curry.Of<TCtx, Identifier, Folded<Expression, TAcc>, Folded<Property, TAcc>, Position, TAcc>((a0, a1, a2, a3, a4) => R(a2.Result, a3.Result)),
                    Curry.Of<TCtx, Identifier, Identifier, Folded<Property, TAcc>, TAcc>((a0, a1, a2, a3) => R(a3.Result)),
                    Curry.Of<TCtx, Identifier, Identifier, Folded<Property, TAcc>, TAcc>((a0, a1, a2, a3) => R(a3.Result)),
                    Curry.Of<TCtx, Identifier, ObjectReference, Folded<Property, TAcc>, TAcc>((a0, a1, a2, a3) => R(a3.Result)),
                    Curry.Of<TCtx, Identifier, ObjectReference, Folded<Property, TAcc>, TAcc>((a0, a1, a2, a3) => R(a3.Result)),
                    Curry.Of<TCtx, PageGroupKind, Identifier, Folded<Property, TAcc>, Folded<PageControl, TAcc>, Folded<PageAction, TAcc>, TAcc>((a0, a1, a2, a3, a4, a5) => R(a3.Result, a4.Result, a5.Result)),
                    Curry.Of<TCtx, TAcc>((a0) => R()),
                    Curry.Of<TCtx, Folded<PageControlArea, TAcc>, Folded<PageControlArea, TAcc>, TAcc>((a0, a1, a2) => R(a1.Result, a2.Result)),
                    Curry.Of<TCtx, Identifier, Folded<PageControl, TAcc>, Folded<Property, TAcc>, ImmutableArray<Position>, TAcc>((a0, a1, a2, a3, a4) => R(a2.Result, a3.Result)),
                    Curry.Of<TCtx, TAcc>((a0) => R()),
                    Curry.Of<TCtx, Folded<PageAction, TAcc>, Folded<PageAction, TAcc>, TAcc>((a0, a1, a2) => R(a1.Result, a2.Result)),
                    Curry.Of<TCtx, Identifier, Folded<Property, TAcc>, TAcc>((a0, a1, a2) => R(a2.Result)),
                    Curry.Of<TCtx, Identifier, TAcc>((a0, a1) => R()),
                    Curry.Of<TCtx, Identifier, Folded<Property, TAcc>, Folded<PageAction, TAcc>, TAcc>((a0, a1, a2, a3) => R(a2.Result, a3.Result)),
                    Curry.Of<TCtx, Identifier, Folded<Identifier, TAcc>, Folded<Property, TAcc>, TAcc>((a0, a1, a2, a3) => R(a2.Result, a3.Result)),
                    Curry.Of<TCtx, Identifier, Folded<Property, TAcc>, TAcc>((a0, a1, a2) => R(a2.Result)),
                    Curry.Of<TCtx, Identifier, Folded<Property, TAcc>, TAcc>((a0, a1, a2) => R(a2.Result)),
                    Curry.Of<TCtx, Identifier, Folded<Property, TAcc>, TAcc>((a0, a1, a2) => R(a2.Result)),
                    Curry.Of<TCtx, Folded<ConcretePageAction, TAcc>, ImmutableArray<Position>, TAcc>((a0, a1, a2) => R(a1.Result)),
                    Curry.Of<TCtx, TAcc>((a0) => R()),
                    Curry.Of<TCtx, Folded<PageActionArea, TAcc>, Folded<PageActionArea, TAcc>, TAcc>((a0, a1, a2) => R(a1.Result, a2.Result)),
                    Curry.Of<TCtx, Identifier, Folded<PageAction, TAcc>, Folded<Property, TAcc>, ImmutableArray<Position>, TAcc>((a0, a1, a2, a3, a4) => R(a2.Result, a3.Result)),
                    Curry.Of<TCtx, Identifier, Folded<Property, TAcc>, FSharpOption<Folded<PageExtensionLayout, TAcc>>, ImmutableArray<Position>, TAcc>((a0, a1, a2, a3, a4) => R(a2.Result, (a3 == null ? empty : a3.Value.Result))),
                    Curry.Of<TCtx, Folded<Tuple<Identifier, Property, FSharpOption<PageExtensionLayout>, ImmutableArray<Position>>, TAcc>, Folded<FSharpList<Tuple<Identifier, Property, FSharpOption<PageExtensionLayout>, ImmutableArray<Position>>>, TAcc>, TAcc>((a0, a1, a2) => R(a1.Result, a2.Result)),
                    Curry.Of<TCtx, Identifier, Folded<Property, TAcc>, ImmutableArray<Position>, TAcc>((a0, a1, a2, a3) => R(a2.Result)),
                    Curry.Of<TCtx, Folded<AnalysisView, TAcc>, Folded<FSharpList<AnalysisView>, TAcc>, TAcc>((a0, a1, a2) => R(a1.Result, a2.Result)),
                    Curry.Of<TCtx, Folded<PageActionArea, TAcc>, ImmutableArray<Position>, TAcc>((a0, a1, a2) => R(a1.Result)),
                    Curry.Of<TCtx, Folded<PageControlArea, TAcc>, ImmutableArray<Position>, TAcc>((a0, a1, a2) => R(a1.Result)),
                    Curry.Of<TCtx, Folded<FSharpList<Tuple<Identifier, Property, FSharpOption<PageExtensionLayout>, ImmutableArray<Position>>>, TAcc>, TAcc>((a0, a1) => R(a1.Result)),
                    Curry.Of<TCtx, Folded<FSharpList<AnalysisView>, TAcc>, TAcc>((a0, a1) => R(a1.Result)),
                    Curry.Of<TCtx, Folded<Property, TAcc>, FSharpOption<Folded<PageLayout, TAcc>>, FSharpOption<Folded<PageActions, TAcc>>, Folded<Tuple<FSharpList<VariableDeclarations>, ProcedureDeclaration, EventDeclaration, ImmutableArray<Position>>, TAcc>, Identifier, ImmutableArray<Position>, TAcc>((a0, a1, a2, a3, a4, a5, a6) => R(a1.Result, (a2 == null ? empty : a2.Value.Result), (a3 == null ? empty : a3.Value.Result), a4.Result)),
                    Curry.Of<TCtx, Folded<Property, TAcc>, FSharpOption<Folded<PageExtensionLayout, TAcc>>, FSharpOption<Folded<PageExtensionActions, TAcc>>, Folded<Tuple<FSharpList<VariableDeclarations>, ProcedureDeclaration, EventDeclaration, ImmutableArray<Position>>, TAcc>, Identifier, ImmutableArray<Position>, TAcc>((a0, a1, a2, a3, a4, a5, a6) => R(a1.Result, (a2 == null ? empty : a2.Value.Result), (a3 == null ? empty : a3.Value.Result), a4.Result)),
                    Curry.Of<TCtx, Folded<ConcreteControlChange, TAcc>, ImmutableArray<Position>, TAcc>((a0, a1, a2) => R(a1.Result)),
                    Curry.Of<TCtx, Positioning, Folded<Identifier, TAcc>, Folded<PageControl, TAcc>, TAcc>((a0, a1, a2, a3) => R(a2.Result, a3.Result)),
                    Curry.Of<TCtx, Folded<Identifier, TAcc>, Folded<Property, TAcc>, TAcc>((a0, a1, a2) => R(a1.Result, a2.Result)),
                    Curry.Of<TCtx, Positioning, Folded<Identifier, TAcc>, Folded<FSharpList<Identifier>, TAcc>, TAcc>((a0, a1, a2, a3) => R(a2.Result, a3.Result)),
                    Curry.Of<TCtx, TAcc>((a0) => R()),
                    Curry.Of<TCtx, Folded<ControlChange, TAcc>, Folded<ControlChange, TAcc>, TAcc>((a0, a1, a2) => R(a1.Result, a2.Result)),
                    Curry.Of<TCtx, Folded<ControlChange, TAcc>, TAcc>((a0, a1) => R(a1.Result)),
                    Curry.Of<TCtx, Folded<ConcreteActionChange, TAcc>, ImmutableArray<Position>, TAcc>((a0, a1, a2) => R(a1.Result)),
                    Curry.Of<TCtx, Positioning, Folded<Identifier, TAcc>, Folded<PageAction, TAcc>, TAcc>((a0, a1, a2, a3) => R(a2.Result, a3.Result)),
                    Curry.Of<TCtx, Folded<Identifier, TAcc>, Folded<Property, TAcc>, TAcc>((a0, a1, a2) => R(a1.Result, a2.Result)),
                    Curry.Of<TCtx, Positioning, Folded<Identifier, TAcc>, Folded<FSharpList<Identifier>, TAcc>, TAcc>((a0, a1, a2, a3) => R(a2.Result, a3.Result)),
                    Curry.Of<TCtx, TAcc>((a0) => R()),
                    Curry.Of<TCtx, Folded<ActionChange, TAcc>, Folded<ActionChange, TAcc>, TAcc>((a0, a1, a2) => R(a1.Result, a2.Result)),
                    Curry.Of<TCtx, Folded<ActionChange, TAcc>, TAcc>((a0, a1) => R(a1.Result)),
                    Curry.Of<TCtx, Folded<ConcreteViewChange, TAcc>, ImmutableArray<Position>, TAcc>((a0, a1, a2) => R(a1.Result)),
                    Curry.Of<TCtx, Positioning, Folded<FSharpOption<Identifier>, TAcc>, Folded<FSharpList<Tuple<Identifier, Property, FSharpOption<PageExtensionLayout>, ImmutableArray<Position>>>, TAcc>, Identifier, TAcc>((a0, a1, a2, a3, a4) => R(a2.Result, a3.Result)),
                    Curry.Of<TCtx, Folded<Identifier, TAcc>, Folded<Property, TAcc>, TAcc>((a0, a1, a2) => R(a1.Result, a2.Result)),
                    Curry.Of<TCtx, Positioning, Folded<FSharpOption<Identifier>, TAcc>, Folded<FSharpList<Identifier>, TAcc>, Identifier, TAcc>((a0, a1, a2, a3, a4) => R(a2.Result, a3.Result)),
                    Curry.Of<TCtx, TAcc>((a0) => R()),
                    Curry.Of<TCtx, Folded<ViewChange, TAcc>, Folded<ViewChange, TAcc>, TAcc>((a0, a1, a2) => R(a1.Result, a2.Result)),
                    Curry.Of<TCtx, Folded<ViewChange, TAcc>, TAcc>((a0, a1) => R(a1.Result)),
                    Curry.Of<TCtx, Positioning, Folded<FSharpOption<Identifier>, TAcc>, Folded<FSharpList<AnalysisView>, TAcc>, Identifier, TAcc>((a0, a1, a2, a3, a4) => R(a2.Result, a3.Result)),
                    Curry.Of<TCtx, Folded<Identifier, TAcc>, Folded<Property, TAcc>, ImmutableArray<Position>, TAcc>((a0, a1, a2, a3) => R(a1.Result, a2.Result)),
                    Curry.Of<TCtx, Positioning, Folded<FSharpOption<Identifier>, TAcc>, Folded<FSharpList<Identifier>, TAcc>, Identifier, TAcc>((a0, a1, a2, a3, a4) => R(a2.Result, a3.Result)),
                    Curry.Of<TCtx, Folded<AnalysisViewChange, TAcc>, Folded<FSharpList<AnalysisViewChange>, TAcc>, TAcc>((a0, a1, a2) => R(a1.Result, a2.Result)),
                    Curry.Of<TCtx, Folded<FSharpList<AnalysisViewChange>, TAcc>, TAcc>((a0, a1) => R(a1.Result))),
                new ReportCombiners<TCtx, TAcc>(
                    Curry.Of<TCtx, Folded<ReportDataItems, TAcc>, ImmutableArray<Position>, TAcc>((a0, a1, a2) => R(a1.Result)),
                    Curry.Of<TCtx, TAcc>((a0) => R()),
                    Curry.Of<TCtx, Folded<ReportDataItems, TAcc>, Folded<ReportDataItems, TAcc>, TAcc>((a0, a1, a2) => R(a1.Result, a2.Result)),
                    Curry.Of<TCtx, Identifier, ObjectReference, Folded<ReportDataItemElement, TAcc>, Folded<Property, TAcc>, ImmutableArray<Position>, TAcc>((a0, a1, a2, a3, a4, a5) => R(a3.Result, a4.Result)),
                    Curry.Of<TCtx, TAcc>((a0) => R()),
                    Curry.Of<TCtx, Folded<ReportColumns, TAcc>, Folded<ReportColumns, TAcc>, TAcc>((a0, a1, a2) => R(a1.Result, a2.Result)),
                    Curry.Of<TCtx, Identifier, Folded<Expression, TAcc>, Folded<Property, TAcc>, Position, ImmutableArray<Position>, TAcc>((a0, a1, a2, a3, a4, a5) => R(a2.Result, a3.Result)),
                    Curry.Of<TCtx, TAcc>((a0) => R()),
                    Curry.Of<TCtx, Folded<ReportDataItemElement, TAcc>, Folded<ReportDataItemElement, TAcc>, TAcc>((a0, a1, a2) => R(a1.Result, a2.Result)),
                    Curry.Of<TCtx, Folded<ReportElement, TAcc>, TAcc>((a0, a1) => R(a1.Result)),
                    Curry.Of<TCtx, Folded<ReportLayout, TAcc>, TAcc>((a0, a1) => R(a1.Result)),
                    Curry.Of<TCtx, TAcc>((a0) => R()),
                    Curry.Of<TCtx, Folded<ReportLayout, TAcc>, Folded<ReportLayout, TAcc>, TAcc>((a0, a1, a2) => R(a1.Result, a2.Result)),
                    Curry.Of<TCtx, Identifier, Folded<Property, TAcc>, TAcc>((a0, a1, a2) => R(a2.Result)),
                    Curry.Of<TCtx, Folded<ReportLabel, TAcc>, ImmutableArray<Position>, TAcc>((a0, a1, a2) => R(a1.Result)),
                    Curry.Of<TCtx, TAcc>((a0) => R()),
                    Curry.Of<TCtx, Folded<ReportLabel, TAcc>, Folded<ReportLabel, TAcc>, TAcc>((a0, a1, a2) => R(a1.Result, a2.Result)),
                    Curry.Of<TCtx, Identifier, string, FSharpOption<LabelAttributes>, ImmutableArray<Position>, TAcc>((a0, a1, a2, a3, a4) => R()),
                    Curry.Of<TCtx, Identifier, FSharpList<IdentifierEqualsString>, ImmutableArray<Position>, TAcc>((a0, a1, a2, a3) => R()),
                    Curry.Of<TCtx, Folded<Identifier, TAcc>, Folded<ReportColumns, TAcc>, TAcc>((a0, a1, a2) => R(a1.Result, a2.Result)),
                    Curry.Of<TCtx, Positioning, Folded<Identifier, TAcc>, Folded<ReportDataItems, TAcc>, TAcc>((a0, a1, a2, a3) => R(a2.Result, a3.Result)),
                    Curry.Of<TCtx, Folded<Identifier, TAcc>, Folded<Property, TAcc>, TAcc>((a0, a1, a2) => R(a1.Result, a2.Result)),
                    Curry.Of<TCtx, TAcc>((a0) => R()),
                    Curry.Of<TCtx, Folded<DataSetChange, TAcc>, Folded<DataSetChange, TAcc>, TAcc>((a0, a1, a2) => R(a1.Result, a2.Result)),
                    Curry.Of<TCtx, Folded<ConcreteDataSetChange, TAcc>, ImmutableArray<Position>, TAcc>((a0, a1, a2) => R(a1.Result))),
                new TableCombiners<TCtx, TAcc>(
                    Curry.Of<TCtx, TAcc>((a0) => R()),
                    Curry.Of<TCtx, Folded<Key, TAcc>, Folded<Key, TAcc>, TAcc>((a0, a1, a2) => R(a1.Result, a2.Result)),
                    Curry.Of<TCtx, bool, Identifier, Folded<FSharpList<Identifier>, TAcc>, Folded<Property, TAcc>, ImmutableArray<Position>, TAcc>((a0, a1, a2, a3, a4, a5) => R(a3.Result, a4.Result)),
                    Curry.Of<TCtx, Folded<Key, TAcc>, ImmutableArray<Position>, TAcc>((a0, a1, a2) => R(a1.Result)),
                    Curry.Of<TCtx, Folded<Field, TAcc>, Folded<Field, TAcc>, TAcc>((a0, a1, a2) => R(a1.Result, a2.Result)),
                    Curry.Of<TCtx, Tuple<int, Identifier, TypeDefinition>, Folded<TypeDefinition, TAcc>, Folded<Property, TAcc>, ImmutableArray<Position>, TAcc>((a0, a1, a2, a3, a4) => R(a2.Result, a3.Result)),
                    Curry.Of<TCtx, SystemField, TAcc>((a0, a1) => R()),
                    Curry.Of<TCtx, Folded<SystemField, TAcc>, Folded<FSharpList<SystemField>, TAcc>, TAcc>((a0, a1, a2) => R(a1.Result, a2.Result)),
                    Curry.Of<TCtx, Folded<Identifier, TAcc>, Folded<Property, TAcc>, ImmutableArray<Position>, TAcc>((a0, a1, a2, a3) => R(a1.Result, a2.Result)),
                    Curry.Of<TCtx, Folded<Field, TAcc>, ImmutableArray<Position>, TAcc>((a0, a1, a2) => R(a1.Result)),
                    Curry.Of<TCtx, TAcc>((a0) => R()),
                    Curry.Of<TCtx, Folded<FieldGroup, TAcc>, Folded<FieldGroup, TAcc>, TAcc>((a0, a1, a2) => R(a1.Result, a2.Result)),
                    Curry.Of<TCtx, FSharpOption<int>, Identifier, Folded<FSharpList<Identifier>, TAcc>, Folded<Property, TAcc>, ImmutableArray<Position>, TAcc>((a0, a1, a2, a3, a4, a5) => R(a3.Result, a4.Result)),
                    Curry.Of<TCtx, Folded<Identifier, TAcc>, FieldGroupModification, Folded<FSharpList<Identifier>, TAcc>, Folded<Property, TAcc>, ImmutableArray<Position>, TAcc>((a0, a1, a2, a3, a4, a5) => R(a1.Result, a3.Result, a4.Result)),
                    Curry.Of<TCtx, Folded<FieldGroup, TAcc>, ImmutableArray<Position>, TAcc>((a0, a1, a2) => R(a1.Result))),
                new QueryCombiners<TCtx, TAcc>(
                    Curry.Of<TCtx, Folded<QueryElement, TAcc>, ImmutableArray<Position>, TAcc>((a0, a1, a2) => R(a1.Result)),
                    Curry.Of<TCtx, TAcc>((a0) => R()),
                    Curry.Of<TCtx, Folded<QueryElement, TAcc>, Folded<QueryElement, TAcc>, TAcc>((a0, a1, a2) => R(a1.Result, a2.Result)),
                    Curry.Of<TCtx, Folded<AbstractQueryElement, TAcc>, ImmutableArray<Position>, TAcc>((a0, a1, a2) => R(a1.Result)),
                    Curry.Of<TCtx, Identifier, ObjectReference, Folded<QueryElement, TAcc>, Folded<Property, TAcc>, ImmutableArray<Position>, TAcc>((a0, a1, a2, a3, a4, a5) => R(a3.Result, a4.Result)),
                    Curry.Of<TCtx, Identifier, Folded<FSharpOption<Identifier>, TAcc>, Folded<Property, TAcc>, ImmutableArray<Position>, TAcc>((a0, a1, a2, a3, a4) => R(a2.Result, a3.Result)),
                    Curry.Of<TCtx, Identifier, Folded<Identifier, TAcc>, Folded<Property, TAcc>, ImmutableArray<Position>, TAcc>((a0, a1, a2, a3, a4) => R(a2.Result, a3.Result))),
                new XmlPortCombiners<TCtx, TAcc>(
                    Curry.Of<TCtx, Folded<XmlPortNode, TAcc>, ImmutableArray<Position>, TAcc>((a0, a1, a2) => R(a1.Result)),
                    Curry.Of<TCtx, TAcc>((a0) => R()),
                    Curry.Of<TCtx, Folded<XmlPortNode, TAcc>, Folded<XmlPortNode, TAcc>, TAcc>((a0, a1, a2) => R(a1.Result, a2.Result)),
                    Curry.Of<TCtx, Folded<AbstractXmlPortNode, TAcc>, ImmutableArray<Position>, TAcc>((a0, a1, a2) => R(a1.Result)),
                    Curry.Of<TCtx, Identifier, ObjectReference, Folded<XmlPortNode, TAcc>, Folded<Property, TAcc>, TAcc>((a0, a1, a2, a3, a4) => R(a3.Result, a4.Result)),
                    Curry.Of<TCtx, Identifier, Folded<XmlPortNode, TAcc>, Folded<Property, TAcc>, TAcc>((a0, a1, a2, a3) => R(a2.Result, a3.Result)),
                    Curry.Of<TCtx, Identifier, Folded<Expression, TAcc>, Folded<XmlPortNode, TAcc>, Folded<Property, TAcc>, Position, TAcc>((a0, a1, a2, a3, a4, a5) => R(a2.Result, a3.Result, a4.Result)),
                    Curry.Of<TCtx, Identifier, Folded<Property, TAcc>, TAcc>((a0, a1, a2) => R(a2.Result)),
                    Curry.Of<TCtx, Identifier, Folded<Expression, TAcc>, Folded<Property, TAcc>, Position, TAcc>((a0, a1, a2, a3, a4) => R(a2.Result, a3.Result))),
                new EnumCombiners<TCtx, TAcc>(
                    Curry.Of<TCtx, TAcc>((a0) => R()),
                    Curry.Of<TCtx, Folded<EnumValue, TAcc>, Folded<EnumValue, TAcc>, TAcc>((a0, a1, a2) => R(a1.Result, a2.Result)),
                    Curry.Of<TCtx, int, Identifier, Folded<Property, TAcc>, ImmutableArray<Position>, TAcc>((a0, a1, a2, a3, a4) => R(a3.Result))),
                new DotNetCombiners<TCtx, TAcc>(
                    Curry.Of<TCtx, TAcc>((a0) => R()),
                    Curry.Of<TCtx, Folded<DotNetAssembly, TAcc>, Folded<DotNetAssembly, TAcc>, TAcc>((a0, a1, a2) => R(a1.Result, a2.Result)),
                    Curry.Of<TCtx, Identifier, Folded<Property, TAcc>, Folded<DotNetTypeDeclaration, TAcc>, ImmutableArray<Position>, TAcc>((a0, a1, a2, a3, a4) => R(a2.Result, a3.Result)),
                    Curry.Of<TCtx, TAcc>((a0) => R()),
                    Curry.Of<TCtx, Folded<DotNetTypeDeclaration, TAcc>, Folded<DotNetTypeDeclaration, TAcc>, TAcc>((a0, a1, a2) => R(a1.Result, a2.Result)),
                    Curry.Of<TCtx, Identifier, Expression, FSharpOption<Identifier>, Folded<Property, TAcc>, ImmutableArray<Position>, TAcc>((a0, a1, a2, a3, a4, a5) => R(a4.Result))),
                new ObjectCombiners<TCtx, TAcc>(
                    Curry.Of<TCtx, Folded<Property, TAcc>, Folded<Tuple<FSharpList<VariableDeclarations>, ProcedureDeclaration, EventDeclaration, ImmutableArray<Position>>, TAcc>, TAcc>((a0, a1, a2) => R(a1.Result, a2.Result)),
                    Curry.Of<TCtx, int, string, FSharpList<ObjectReference>, Folded<Tuple<Property, Tuple<FSharpList<VariableDeclarations>, ProcedureDeclaration, EventDeclaration, ImmutableArray<Position>>>, TAcc>, ImmutableArray<Position>, TAcc>((a0, a1, a2, a3, a4, a5) => R(a4.Result)),
                    Curry.Of<TCtx, Folded<Property, TAcc>, Folded<ProcedureDeclaration, TAcc>, TAcc>((a0, a1, a2) => R(a1.Result, a2.Result)),
                    Curry.Of<TCtx, string, FSharpList<ObjectReference>, Folded<Tuple<Property, ProcedureDeclaration>, TAcc>, ImmutableArray<Position>, TAcc>((a0, a1, a2, a3, a4) => R(a3.Result)),
                    Curry.Of<TCtx, Folded<Property, TAcc>, FSharpOption<Folded<PageLayout, TAcc>>, FSharpOption<Folded<PageActions, TAcc>>, FSharpOption<Folded<PageViews, TAcc>>, FSharpOption<Folded<AnalysisViews, TAcc>>, Folded<Tuple<FSharpList<VariableDeclarations>, ProcedureDeclaration, EventDeclaration, ImmutableArray<Position>>, TAcc>, TAcc>((a0, a1, a2, a3, a4, a5, a6) => R(a1.Result, (a2 == null ? empty : a2.Value.Result), (a3 == null ? empty : a3.Value.Result), (a4 == null ? empty : a4.Value.Result), (a5 == null ? empty : a5.Value.Result), a6.Result)),
                    Curry.Of<TCtx, int, string, Folded<Tuple<Property, FSharpOption<PageLayout>, FSharpOption<PageActions>, FSharpOption<PageViews>, FSharpOption<AnalysisViews>, Tuple<FSharpList<VariableDeclarations>, ProcedureDeclaration, EventDeclaration, ImmutableArray<Position>>>, TAcc>, ImmutableArray<Position>, TAcc>((a0, a1, a2, a3, a4) => R(a3.Result)),
                    Curry.Of<TCtx, Folded<Property, TAcc>, FSharpOption<Folded<PageExtensionLayout, TAcc>>, FSharpOption<Folded<PageExtensionActions, TAcc>>, FSharpOption<Folded<PageExtensionViews, TAcc>>, FSharpOption<Folded<PageExtensionAnalysisViews, TAcc>>, Folded<Tuple<FSharpList<VariableDeclarations>, ProcedureDeclaration, EventDeclaration, ImmutableArray<Position>>, TAcc>, TAcc>((a0, a1, a2, a3, a4, a5, a6) => R(a1.Result, (a2 == null ? empty : a2.Value.Result), (a3 == null ? empty : a3.Value.Result), (a4 == null ? empty : a4.Value.Result), (a5 == null ? empty : a5.Value.Result), a6.Result)),
                    Curry.Of<TCtx, int, string, ObjectReference, Folded<Tuple<Property, FSharpOption<PageExtensionLayout>, FSharpOption<PageExtensionActions>, FSharpOption<PageExtensionViews>, FSharpOption<PageExtensionAnalysisViews>, Tuple<FSharpList<VariableDeclarations>, ProcedureDeclaration, EventDeclaration, ImmutableArray<Position>>>, TAcc>, ImmutableArray<Position>, TAcc>((a0, a1, a2, a3, a4, a5) => R(a4.Result)),
                    Curry.Of<TCtx, Folded<Property, TAcc>, FSharpOption<Folded<PageExtensionLayout, TAcc>>, FSharpOption<Folded<PageExtensionActions, TAcc>>, FSharpOption<Folded<PageExtensionViews, TAcc>>, FSharpOption<Folded<PageExtensionAnalysisViews, TAcc>>, TAcc>((a0, a1, a2, a3, a4, a5) => R(a1.Result, (a2 == null ? empty : a2.Value.Result), (a3 == null ? empty : a3.Value.Result), (a4 == null ? empty : a4.Value.Result), (a5 == null ? empty : a5.Value.Result))),
                    Curry.Of<TCtx, string, ObjectReference, Folded<Tuple<Property, FSharpOption<PageExtensionLayout>, FSharpOption<PageExtensionActions>, FSharpOption<PageExtensionViews>, FSharpOption<PageExtensionAnalysisViews>>, TAcc>, ImmutableArray<Position>, TAcc>((a0, a1, a2, a3, a4) => R(a3.Result)),
                    Curry.Of<TCtx, Folded<Property, TAcc>, FSharpOption<Folded<DataSet, TAcc>>, FSharpOption<Folded<Tuple<Property, FSharpOption<PageLayout>, FSharpOption<PageActions>, Tuple<FSharpList<VariableDeclarations>, ProcedureDeclaration, EventDeclaration, ImmutableArray<Position>>, Identifier, ImmutableArray<Position>>, TAcc>>, FSharpOption<Folded<Rendering, TAcc>>, FSharpOption<Folded<Labels, TAcc>>, Folded<Tuple<FSharpList<VariableDeclarations>, ProcedureDeclaration, EventDeclaration, ImmutableArray<Position>>, TAcc>, TAcc>((a0, a1, a2, a3, a4, a5, a6) => R(a1.Result, (a2 == null ? empty : a2.Value.Result), (a3 == null ? empty : a3.Value.Result), (a4 == null ? empty : a4.Value.Result), (a5 == null ? empty : a5.Value.Result), a6.Result)),
                    Curry.Of<TCtx, int, string, Folded<Tuple<Property, FSharpOption<DataSet>, FSharpOption<Tuple<Property, FSharpOption<PageLayout>, FSharpOption<PageActions>, Tuple<FSharpList<VariableDeclarations>, ProcedureDeclaration, EventDeclaration, ImmutableArray<Position>>, Identifier, ImmutableArray<Position>>>, FSharpOption<Rendering>, FSharpOption<Labels>, Tuple<FSharpList<VariableDeclarations>, ProcedureDeclaration, EventDeclaration, ImmutableArray<Position>>>, TAcc>, ImmutableArray<Position>, TAcc>((a0, a1, a2, a3, a4) => R(a3.Result)),
                    Curry.Of<TCtx, Folded<Property, TAcc>, FSharpOption<Folded<DataSetChanges, TAcc>>, FSharpOption<Folded<Tuple<Property, FSharpOption<PageExtensionLayout>, FSharpOption<PageExtensionActions>, Tuple<FSharpList<VariableDeclarations>, ProcedureDeclaration, EventDeclaration, ImmutableArray<Position>>, Identifier, ImmutableArray<Position>>, TAcc>>, FSharpOption<Folded<Rendering, TAcc>>, FSharpOption<Folded<Labels, TAcc>>, Folded<Tuple<FSharpList<VariableDeclarations>, ProcedureDeclaration, EventDeclaration, ImmutableArray<Position>>, TAcc>, TAcc>((a0, a1, a2, a3, a4, a5, a6) => R(a1.Result, (a2 == null ? empty : a2.Value.Result), (a3 == null ? empty : a3.Value.Result), (a4 == null ? empty : a4.Value.Result), (a5 == null ? empty : a5.Value.Result), a6.Result)),
                    Curry.Of<TCtx, int, string, ObjectReference, Folded<Tuple<Property, FSharpOption<DataSetChanges>, FSharpOption<Tuple<Property, FSharpOption<PageExtensionLayout>, FSharpOption<PageExtensionActions>, Tuple<FSharpList<VariableDeclarations>, ProcedureDeclaration, EventDeclaration, ImmutableArray<Position>>, Identifier, ImmutableArray<Position>>>, FSharpOption<Rendering>, FSharpOption<Labels>, Tuple<FSharpList<VariableDeclarations>, ProcedureDeclaration, EventDeclaration, ImmutableArray<Position>>>, TAcc>, ImmutableArray<Position>, TAcc>((a0, a1, a2, a3, a4, a5) => R(a4.Result)),
                    Curry.Of<TCtx, Folded<Property, TAcc>, Folded<Fields, TAcc>, Folded<Keys, TAcc>, FSharpOption<Folded<FieldGroups, TAcc>>, Folded<Tuple<FSharpList<VariableDeclarations>, ProcedureDeclaration, EventDeclaration, ImmutableArray<Position>>, TAcc>, TAcc>((a0, a1, a2, a3, a4, a5) => R(a1.Result, a2.Result, a3.Result, (a4 == null ? empty : a4.Value.Result), a5.Result)),
                    Curry.Of<TCtx, int, string, Folded<Tuple<Property, Fields, Keys, FSharpOption<FieldGroups>, Tuple<FSharpList<VariableDeclarations>, ProcedureDeclaration, EventDeclaration, ImmutableArray<Position>>>, TAcc>, Folded<FSharpList<SystemField>, TAcc>, ImmutableArray<Position>, TAcc>((a0, a1, a2, a3, a4, a5) => R(a3.Result, a4.Result)),
                    Curry.Of<TCtx, int, string, ObjectReference, Folded<Tuple<Property, Fields, Keys, FSharpOption<FieldGroups>, Tuple<FSharpList<VariableDeclarations>, ProcedureDeclaration, EventDeclaration, ImmutableArray<Position>>>, TAcc>, ImmutableArray<Position>, TAcc>((a0, a1, a2, a3, a4, a5) => R(a4.Result)),
                    Curry.Of<TCtx, Folded<Property, TAcc>, Folded<QueryElements, TAcc>, Folded<Tuple<FSharpList<VariableDeclarations>, ProcedureDeclaration, EventDeclaration, ImmutableArray<Position>>, TAcc>, TAcc>((a0, a1, a2, a3) => R(a1.Result, a2.Result, a3.Result)),
                    Curry.Of<TCtx, int, string, Folded<Tuple<Property, QueryElements, Tuple<FSharpList<VariableDeclarations>, ProcedureDeclaration, EventDeclaration, ImmutableArray<Position>>>, TAcc>, ImmutableArray<Position>, TAcc>((a0, a1, a2, a3, a4) => R(a3.Result)),
                    Curry.Of<TCtx, Folded<Property, TAcc>, FSharpOption<Folded<XmlPortSchema, TAcc>>, FSharpOption<Folded<Tuple<Property, FSharpOption<PageLayout>, FSharpOption<PageActions>, Tuple<FSharpList<VariableDeclarations>, ProcedureDeclaration, EventDeclaration, ImmutableArray<Position>>, Identifier, ImmutableArray<Position>>, TAcc>>, Folded<Tuple<FSharpList<VariableDeclarations>, ProcedureDeclaration, EventDeclaration, ImmutableArray<Position>>, TAcc>, TAcc>((a0, a1, a2, a3, a4) => R(a1.Result, (a2 == null ? empty : a2.Value.Result), (a3 == null ? empty : a3.Value.Result), a4.Result)),
                    Curry.Of<TCtx, int, string, Folded<Tuple<Property, FSharpOption<XmlPortSchema>, FSharpOption<Tuple<Property, FSharpOption<PageLayout>, FSharpOption<PageActions>, Tuple<FSharpList<VariableDeclarations>, ProcedureDeclaration, EventDeclaration, ImmutableArray<Position>>, Identifier, ImmutableArray<Position>>>, Tuple<FSharpList<VariableDeclarations>, ProcedureDeclaration, EventDeclaration, ImmutableArray<Position>>>, TAcc>, ImmutableArray<Position>, TAcc>((a0, a1, a2, a3, a4) => R(a3.Result)),
                    Curry.Of<TCtx, Folded<Property, TAcc>, Folded<ProcedureDeclaration, TAcc>, Folded<EventDeclaration, TAcc>, TAcc>((a0, a1, a2, a3) => R(a1.Result, a2.Result, a3.Result)),
                    Curry.Of<TCtx, string, Folded<Tuple<Property, ProcedureDeclaration, EventDeclaration>, TAcc>, ImmutableArray<Position>, TAcc>((a0, a1, a2, a3) => R(a2.Result)),
                    Curry.Of<TCtx, Folded<Property, TAcc>, Folded<EnumValue, TAcc>, TAcc>((a0, a1, a2) => R(a1.Result, a2.Result)),
                    Curry.Of<TCtx, int, string, FSharpList<ObjectReference>, Folded<Tuple<Property, EnumValue>, TAcc>, ImmutableArray<Position>, TAcc>((a0, a1, a2, a3, a4, a5) => R(a4.Result)),
                    Curry.Of<TCtx, int, string, ObjectReference, Folded<Tuple<Property, EnumValue>, TAcc>, ImmutableArray<Position>, TAcc>((a0, a1, a2, a3, a4, a5) => R(a4.Result)),
                    Curry.Of<TCtx, string, Folded<Property, TAcc>, ImmutableArray<Position>, TAcc>((a0, a1, a2, a3) => R(a2.Result)),
                    Curry.Of<TCtx, string, ObjectReference, Folded<Property, TAcc>, ImmutableArray<Position>, TAcc>((a0, a1, a2, a3, a4) => R(a3.Result)),
                    Curry.Of<TCtx, int, string, Folded<Property, TAcc>, ImmutableArray<Position>, TAcc>((a0, a1, a2, a3, a4) => R(a3.Result)),
                    Curry.Of<TCtx, int, string, ObjectReference, Folded<Property, TAcc>, ImmutableArray<Position>, TAcc>((a0, a1, a2, a3, a4, a5) => R(a4.Result)),
                    Curry.Of<TCtx, string, Folded<Property, TAcc>, ImmutableArray<Position>, TAcc>((a0, a1, a2, a3) => R(a2.Result)),
                    Curry.Of<TCtx, Folded<Property, TAcc>, Folded<DotNetAssembly, TAcc>, TAcc>((a0, a1, a2) => R(a1.Result, a2.Result)),
                    Curry.Of<TCtx, string, Folded<Tuple<Property, DotNetAssembly>, TAcc>, ImmutableArray<Position>, TAcc>((a0, a1, a2, a3) => R(a2.Result))));
        }
    }

    /// <summary>Curried F# functions made from C# functions of several arguments.</summary>
    internal static class Curry
    {
        /// <summary>
        /// One argument: FuncConvert.FromFunc wraps the Func as an FSharpFunc, so Invoke(x) calls
        /// f(x).
        /// </summary>
        public static FSharpFunc<T1, TR> Of<T1, TR>(Func<T1, TR> f) => FuncConvert.FromFunc<T1, TR>(f);
        /// <summary>
        /// Two arguments: FromFunc gives a curried function; Invoke(x1) returns a function waiting
        /// for x2, and Invoke(x2) on that calls f(x1, x2).
        /// </summary>
        public static FSharpFunc<T1, FSharpFunc<T2, TR>> Of<T1, T2, TR>(Func<T1, T2, TR> f) => FuncConvert.FromFunc<T1, T2, TR>(f);
        /// <summary>
        /// Three arguments, curried by FromFunc the same way; the Func runs only once the third
        /// argument arrives.
        /// </summary>
        public static FSharpFunc<T1, FSharpFunc<T2, FSharpFunc<T3, TR>>> Of<T1, T2, T3, TR>(Func<T1, T2, T3, TR> f) => FuncConvert.FromFunc<T1, T2, T3, TR>(f);
        /// <summary>
        /// Four arguments, curried by FromFunc; a partly applied function can be invoked again with
        /// other later arguments, since each step keeps its own captured values.
        /// </summary>
        public static FSharpFunc<T1, FSharpFunc<T2, FSharpFunc<T3, FSharpFunc<T4, TR>>>> Of<T1, T2, T3, T4, TR>(Func<T1, T2, T3, T4, TR> f) => FuncConvert.FromFunc<T1, T2, T3, T4, TR>(f);
        /// <summary>
        /// Five arguments, the largest count this class hands straight to FromFunc; the overloads
        /// below build on it.
        /// </summary>
        public static FSharpFunc<T1, FSharpFunc<T2, FSharpFunc<T3, FSharpFunc<T4, FSharpFunc<T5, TR>>>>> Of<T1, T2, T3, T4, T5, TR>(Func<T1, T2, T3, T4, T5, TR> f) => FuncConvert.FromFunc<T1, T2, T3, T4, T5, TR>(f);
        /// <summary>
        /// Six arguments: FromFunc curries the first five, and when the fifth arrives it returns a
        /// one-argument function, built by the Of above, that closes over x1 to x5 and calls f with
        /// x6. Each application of the fifth argument builds a fresh inner function; applying 1, 2,
        /// 3, 4, 5 and then 6 calls f(1, 2, 3, 4, 5, 6).
        /// </summary>
        public static FSharpFunc<T1, FSharpFunc<T2, FSharpFunc<T3, FSharpFunc<T4, FSharpFunc<T5, FSharpFunc<T6, TR>>>>>> Of<T1, T2, T3, T4, T5, T6, TR>(Func<T1, T2, T3, T4, T5, T6, TR> f) => FuncConvert.FromFunc<T1, T2, T3, T4, T5, FSharpFunc<T6, TR>>((x1, x2, x3, x4, x5) => Of<T6, TR>(x6 => f(x1, x2, x3, x4, x5, x6)));
        /// <summary>
        /// Seven arguments: the first five through FromFunc, then a two-argument curried tail from
        /// Of over x6 and x7. Defaults reaches this for combiners such as fStmtFor,
        /// fProcedureHeader and fPageSections.
        /// </summary>
        public static FSharpFunc<T1, FSharpFunc<T2, FSharpFunc<T3, FSharpFunc<T4, FSharpFunc<T5, FSharpFunc<T6, FSharpFunc<T7, TR>>>>>>> Of<T1, T2, T3, T4, T5, T6, T7, TR>(Func<T1, T2, T3, T4, T5, T6, T7, TR> f) => FuncConvert.FromFunc<T1, T2, T3, T4, T5, FSharpFunc<T6, FSharpFunc<T7, TR>>>((x1, x2, x3, x4, x5) => Of<T6, T7, TR>((x6, x7) => f(x1, x2, x3, x4, x5, x6, x7)));
        /// <summary>
        /// Eight arguments: the first five through FromFunc, then a three-argument curried tail
        /// over x6 to x8; the default fTriggerProperty is built through this overload.
        /// </summary>
        public static FSharpFunc<T1, FSharpFunc<T2, FSharpFunc<T3, FSharpFunc<T4, FSharpFunc<T5, FSharpFunc<T6, FSharpFunc<T7, FSharpFunc<T8, TR>>>>>>>> Of<T1, T2, T3, T4, T5, T6, T7, T8, TR>(Func<T1, T2, T3, T4, T5, T6, T7, T8, TR> f) => FuncConvert.FromFunc<T1, T2, T3, T4, T5, FSharpFunc<T6, FSharpFunc<T7, FSharpFunc<T8, TR>>>>((x1, x2, x3, x4, x5) => Of<T6, T7, T8, TR>((x6, x7, x8) => f(x1, x2, x3, x4, x5, x6, x7, x8)));
    }
}
