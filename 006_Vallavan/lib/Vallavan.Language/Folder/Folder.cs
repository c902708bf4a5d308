/*
 * Folds a parsed object tree into one value of a caller-chosen type. A Walker holds the combiner
 * groups, the context builder, the recursion control, the system-field choice and an initial
 * value. Each fold method matches a node's case and folds the node's children first, because they
 * are call arguments. It then passes them as Folded pairs (source node plus result) to the
 * combiner for that case. Before going into most composite nodes, the walker asks the context
 * builder for a child context by giving it a step that extends the parent's NodePath, and that
 * context flows down to the children. When code recursion is off, procedure and trigger bodies
 * yield the initial value instead of being walked.
 */
using System.Collections.Immutable;
using System.Globalization;
using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Core;
using Vallavan.Index.Symbol;
using Vallavan.Semantics;
using Vallavan.Syntax;
using static Vallavan.Folder.ContextBuilderModule;

namespace Vallavan.Folder
{
    /// <summary>
    /// Folds over the syntax (the F# module Folder): each node is folded after its children, by
    /// the combiner for its kind, in the context the context builder gives it. Nodes the recursion
    /// control leaves out (code bodies) fold to the initial value.
    /// </summary>
    public static class Folder
    {
        /// <summary>Folds a whole object.</summary>
        public static TAcc FRecurse<TCtx, TAcc>(AlObject obj, TCtx context, ContextBuilder<TCtx> contextBuilder, RecursionControl recursion,
            SystemFields systemFields, TAcc initial, Combiners<TCtx, TAcc> combiners) =>
            new Walker<TCtx, TAcc>(contextBuilder, recursion, systemFields, initial, combiners).Object(context, obj);

        /// <summary>Folds a type definition (with the option values and types it is made of).</summary>
        public static TAcc foldTypeDefinition<TCtx, TAcc>(TypeDefinition typeDefinition, TCtx context, ContextBuilder<TCtx> contextBuilder,
            RecursionControl recursion, TAcc initial, ExpCombiners<TCtx, TAcc> expCombiners, CodeCombiners<TCtx, TAcc> codeCombiners) =>
            new Walker<TCtx, TAcc>(contextBuilder, recursion, SystemFields.None, initial,
                Partial(expCombiners: expCombiners, codeCombiners: codeCombiners)).Type(context, typeDefinition).Result;

        /// <summary>Folds a statement (with its expressions).</summary>
        public static TAcc cataStatement<TCtx, TAcc>(Statement statement, TCtx context, ContextBuilder<TCtx> contextBuilder,
            RecursionControl recursion, TAcc initial, StmtCombiners<TCtx, TAcc> stmtCombiners, ExpCombiners<TCtx, TAcc> expCombiners) =>
            new Walker<TCtx, TAcc>(contextBuilder, recursion, SystemFields.None, initial,
                Partial(stmtCombiners: stmtCombiners, expCombiners: expCombiners)).Stmt(context, statement).Result;

        /// <summary>Folds an expression.</summary>
        public static TAcc cataExpression<TCtx, TAcc>(Expression expression, TCtx context, ContextBuilder<TCtx> contextBuilder,
            RecursionControl recursion, TAcc initial, ExpCombiners<TCtx, TAcc> expCombiners) =>
            new Walker<TCtx, TAcc>(contextBuilder, recursion, SystemFields.None, initial,
                Partial(expCombiners: expCombiners)).Exp(context, expression).Result;

        /// <summary>Combiners with only some groups given; a fold over a part of the syntax uses no others.</summary>
        static Combiners<TCtx, TAcc> Partial<TCtx, TAcc>(StmtCombiners<TCtx, TAcc> stmtCombiners = null, ExpCombiners<TCtx, TAcc> expCombiners = null,
            CodeCombiners<TCtx, TAcc> codeCombiners = null) =>
            new(stmtCombiners, expCombiners, codeCombiners, null, null, null, null, null, null, null, null, null);
    }

    /// <summary>One fold: the combiners, the context builder, how far to go and the value of what is
    /// not gone into.</summary>
    sealed class Walker<TCtx, TAcc>
    {
        /// <summary>
        /// The context builder whose Enter derives each child context from the parent context, a
        /// node kind and a path step; when the constructor receives null it falls back to the
        /// identity builder.
        /// </summary>
        readonly ContextBuilder<TCtx> cb;
        /// <summary>
        /// Decides how far the fold goes; only its Code flag is read here, in Body, where it
        /// switches whole procedure and trigger bodies off.
        /// </summary>
        readonly RecursionControl recursion;
        /// <summary>
        /// Checked only in SystemFieldList: the value SystemFields.All makes plain tables receive
        /// the SystemField.All list, and any other value gives them an empty list.
        /// </summary>
        readonly SystemFields systemFields;
        /// <summary>
        /// The value a skipped body folds to: Body returns it unchanged, without calling any
        /// combiner, when code recursion is off.
        /// </summary>
        readonly TAcc initial;
        /// <summary>
        /// One combiner group per area of the syntax, copied out of the Combiners record; the
        /// partial entry points in Folder fill only the statement, expression and code groups they
        /// need and pass null for the rest.
        /// </summary>
        readonly StmtCombiners<TCtx, TAcc> st;
        readonly ExpCombiners<TCtx, TAcc> ex;
        readonly CodeCombiners<TCtx, TAcc> co;
        readonly PropertyCombiners<TCtx, TAcc> pr;
        readonly PageCombiners<TCtx, TAcc> pa;
        readonly ReportCombiners<TCtx, TAcc> re;
        readonly TableCombiners<TCtx, TAcc> ta;
        readonly QueryCombiners<TCtx, TAcc> qu;
        readonly XmlPortCombiners<TCtx, TAcc> xp;
        readonly EnumCombiners<TCtx, TAcc> en;
        readonly DotNetCombiners<TCtx, TAcc> dn;
        readonly ObjectCombiners<TCtx, TAcc> ob;

        /// <summary>
        /// One shared empty position array, used for steps and combiner arguments that have no
        /// positions, and as the replacement P makes for uninitialized arrays.
        /// </summary>
        static readonly ImmutableArray<Position> None = ImmutableArray<Position>.Empty;

        /// <summary>
        /// A null context builder becomes the identity builder and a null recursion control becomes
        /// full recursion, so callers may pass null for either; the system-field choice and the
        /// initial value are stored as given.
        /// </summary>
        public Walker(ContextBuilder<TCtx> contextBuilder, RecursionControl recursion, SystemFields systemFields, TAcc initial, Combiners<TCtx, TAcc> c)
        {
            // Falls back to the builder that ContextBuilderModule.IdentityContextBuilder returns.
            cb = contextBuilder ?? IdentityContextBuilder<TCtx>();
            this.recursion = recursion ?? RecursionControlModule.FullyRecursive;
            this.systemFields = systemFields;
            this.initial = initial;
            (st, ex, co, pr, pa, re, ta, qu, xp, en, dn, ob) = (c.StmtCombiners, c.ExpCombiners, c.CodeCombiners, c.PropertyCombiners, c.PageCombiners,
                c.ReportCombiners, c.TableCombiners, c.QueryCombiners, c.XmlPortCombiners, c.EnumCombiners, c.DotNetCombiners, c.ObjectCombiners);
        }

        /// <summary>
        /// Pairs a node with its folded result, so every combiner sees both the raw syntax of a
        /// child and the value its fold produced.
        /// </summary>
        static Folded<T, TAcc> F<T>(T source, TAcc result) => new(source, result);
        /// <summary>
        /// F# options use null for None, which is why every optional value in this class is tested
        /// with == null and built with Some.
        /// </summary>
        static FSharpOption<T> Some<T>(T value) => FSharpOption<T>.Some(value);
        /// <summary>
        /// A default ImmutableArray has IsDefault set and throws on most member access, so mapping
        /// it to the empty array gives combiners and steps an array they can always read.
        /// </summary>
        static ImmutableArray<Position> P(ImmutableArray<Position> p) => p.IsDefault ? None : p;
        /// <summary>
        /// Builds the Step that a NodePath case wraps: the parent path, the node the step names,
        /// and its positions passed through P.
        /// </summary>
        static Step<T> S<T>(NodePath parent, T node, ImmutableArray<Position> positions) => new(parent, node, P(positions));

        /// <summary>
        /// The step delegate receives the parent path and returns the child path, and the builder
        /// decides what the new context holds; the kind tells it whether a declaration, property,
        /// code or expression node is being entered.
        /// </summary>
        TCtx Enter(TCtx ctx, NodeKind kind, Func<NodePath, NodePath> step) => cb.Enter(ctx, kind, step);

        /// <summary>A list folded with a combiner for its head and its tail, and one for the empty list.</summary>
        Folded<FSharpList<T>, TAcc> List<T>(TCtx ctx, FSharpList<T> list, Func<TCtx, TAcc> empty,
            Func<TCtx, T, Folded<T, TAcc>> item, Func<TCtx, Folded<T, TAcc>, Folded<FSharpList<T>, TAcc>, TAcc> cons)
        {
            // A right fold: for [a; b] the result is cons(ctx, a', F([b], cons(ctx, b', F([],
            // empty(ctx))))), where a' and b' are the folded items. Every element, and the empty
            // tail, gets the same ctx.
            if (list.IsEmpty) return F(list, empty(ctx));
            // The head is folded before the tail, so item combiners run in list order; each
            // element also adds a recursion level.
            var head = item(ctx, list.Head);
            return F(list, cons(ctx, head, List(ctx, list.Tail, empty, item, cons)));
        }

        // ---- expressions ------------------------------------------------------------------------

        public Folded<Identifier, TAcc> Id(TCtx ctx, Identifier id) => F(id, ex.Identifier(ctx, id));

        /// <summary>
        /// An identifier list folds as a right-nested IdentifierSequence chain that ends in
        /// ExpressionEmpty, so an empty list yields ExpressionEmpty alone.
        /// </summary>
        public Folded<FSharpList<Identifier>, TAcc> Ids(TCtx ctx, FSharpList<Identifier> ids) =>
            List(ctx, ids, ex.ExpressionEmpty, Id, ex.IdentifierSequence);

        /// <summary>
        /// A missing identifier (null, the F# None) folds to ExpressionEmpty; either way the option
        /// itself is kept as the source.
        /// </summary>
        Folded<FSharpOption<Identifier>, TAcc> OptId(TCtx ctx, FSharpOption<Identifier> id) =>
            F(id, id == null ? ex.ExpressionEmpty(ctx) : ex.Identifier(ctx, id.Value));

        /// <summary>
        /// Peels off the first identifier and recurses on a new QualifiedName of the rest. For
        /// a.b.c this gives QualifiedName(Id a, QualifiedName(Id b, QualifiedName(Id c,
        /// ExpressionEmpty))), and an empty name gives ExpressionEmpty.
        /// </summary>
        public Folded<QualifiedName, TAcc> QName(TCtx ctx, QualifiedName name)
        {
            if (name.Identifiers.IsEmpty) return F(name, ex.ExpressionEmpty(ctx));
            var rest = new QualifiedName(name.Identifiers.RemoveAt(0));
            return F(name, ex.QualifiedName(ctx, Id(ctx, name.Identifiers[0]), QName(ctx, rest)));
        }

        /// <summary>
        /// Literal and identifier leaves are folded in the caller's context with no Enter; every
        /// other case enters exactly one Expression-kind context and folds its children there.
        /// </summary>
        public Folded<Expression, TAcc> Exp(TCtx ctx, Expression e)
        {
            // A null expression is treated as Expression.Empty, so the returned source is never
            // null.
            if (e == null) return F(Expression.Empty, ex.ExpressionEmpty(ctx));
            switch (e)
            {
                case Expression.Identifier id: return F(e, ex.Identifier(ctx, id.Item));
                case Expression.String s: return F(e, ex.TextLiteral(ctx, s.Item.Item1, P(s.Item.Item2)));
                case Expression.Integer i: return F(e, ex.IntegerLiteral(ctx, i.Item.Item1, P(i.Item.Item2)));
                // Invariant culture fixes the decimal point, so 1.5 reaches the combiner as "1.5"
                // whatever the current culture's separator is.
                case Expression.Decimal d: return F(e, ex.DecimalLiteral(ctx, d.Item.Item1.ToString(CultureInfo.InvariantCulture), P(d.Item.Item2)));
                // True and false literals have separate combiners; the boolean itself is not
                // passed on.
                case Expression.Boolean b: return F(e, b.Item.Item1 ? ex.True(ctx, P(b.Item.Item2)) : ex.False(ctx, P(b.Item.Item2)));
                // Literals kept as raw text are classified by their suffix in Literal below.
                case Expression.Literal l: return F(e, Literal(ctx, l.Item.Item1, P(l.Item.Item2)));
            }
            // A call enters a CallStep built by CallOf (its function name and flattened argument
            // list); any other composite enters an ExpressionStep naming the expression itself.
            // Neither step carries positions.
            var inner = Enter(ctx, NodeKind.Expression, p => e is Expression.Call call ? NodePath.NewCallStep(S(p, CallOf(call), None)) : NodePath.NewExpressionStep(S(p, e, None)));
            switch (e)
            {
                case Expression.UnaryOp u: return F(e, ex.UnaryOp(inner, u.Item1, Exp(inner, u.Item2), P(u.Item3)));
                // The operator is handed to the combiner unfolded, between the two folded
                // operands.
                case Expression.BinaryOp b: return F(e, ex.BinaryOp(inner, Exp(inner, b.Item1), b.Item2, Exp(inner, b.Item3), P(b.Item4)));
                case Expression.Call c:
                    switch (c.Item1)
                    {
                        case Expression.Identifier name:
                            // A call on a plain name: the combiner gets the name and the folded
                            // argument expression, which for several arguments is a chain of
                            // tuples.
                            return F(e, ex.MemberCall(inner, name.Item, Exp(inner, c.Item2), P(c.Item3)));
                        // The receiver.Member(args) shape is refolded so that the member call
                        // becomes the right operand of the binary expression. For Rec.Get(1) the
                        // result is BinaryOp(Exp(Rec), op, MemberCall(Get, Exp(1))).
                        case Expression.BinaryOp { Item3: Expression.Identifier member } target:
                        {
                            // receiver.Member(args): the call is the member applied to its arguments,
                            // reached through the receiver.
                            var call = Expression.NewCall(target.Item3, c.Item2, c.Item3);
                            // The right operand's source is a new Call of the member identifier
                            // alone, without the receiver. The arguments are folded here, before
                            // the receiver is folded on the next line.
                            var folded = F(call, ex.MemberCall(inner, member.Item, Exp(inner, c.Item2), P(c.Item3)));
                            // The binary expression is given the call's positions, not those of
                            // the original receiver-member expression.
                            return F(e, ex.BinaryOp(inner, Exp(inner, target.Item1), target.Item2, folded, P(c.Item3)));
                        }
                        default:
                            // A callee of any other shape, such as an index or a parenthesized
                            // expression, folds as a tuple of callee and arguments and never
                            // reaches MemberCall.
                            return F(e, ex.ExpressionTuple(inner, Exp(inner, c.Item1), Exp(inner, c.Item2), P(c.Item3)));
                    }
                case Expression.Index i: return F(e, ex.Index(inner, Exp(inner, i.Item1), Exp(inner, i.Item2), P(i.Item3)));
                case Expression.Parenthesized p: return F(e, ex.Parenthesized(inner, Exp(inner, p.Item1), P(p.Item2)));
                case Expression.Tuple t: return F(e, ex.ExpressionTuple(inner, Exp(inner, t.Item1), Exp(inner, t.Item2), P(t.Item3)));
                case Expression.Range r: return F(e, ex.Range(inner, Exp(inner, r.Item1), Exp(inner, r.Item2), P(r.Item3)));
                // Cases not listed, including Expression.Empty, are built in the outer ctx,
                // although Enter has already been called for them above.
                default: return F(e, ex.ExpressionEmpty(ctx));
            }
        }

        /// <summary>A literal written as text: a date (…D), a time (…T), a date-time (…DT), a big
        /// integer (…L), or other text.</summary>
        TAcc Literal(TCtx ctx, string text, ImmutableArray<Position> p)
        {
            // Upper-casing makes the suffix test case-insensitive; the original text, not the
            // upper-cased copy, goes to the combiner.
            var upper = text.ToUpperInvariant();
            // A DT suffix needs no digit before it, so "ADT" counts as a date-time; "0DT" also
            // counts, because DT is tested first.
            if (upper.EndsWith("DT")) return ex.DateTimeLiteral(ctx, text, p);
            // The other suffixes need a digit just before them. "12D" is a date, "ABCD" is text
            // because 'C' is not a digit, and "D" alone is text because the length check fails.
            if (upper.EndsWith("D") && upper.Length > 1 && char.IsDigit(upper[^2])) return ex.DateLiteral(ctx, text, p);
            if (upper.EndsWith("T") && upper.Length > 1 && char.IsDigit(upper[^2])) return ex.TimeLiteral(ctx, text, p);
            // For example, "5L" reaches BigIntegerLiteral, while "L" alone and "XL" fall through
            // to a text literal.
            if (upper.EndsWith("L") && upper.Length > 1 && char.IsDigit(upper[^2])) return ex.BigIntegerLiteral(ctx, text, p);
            return ex.TextLiteral(ctx, text, p);
        }

        /// <summary>A call as its step names it: the function (the member, for receiver.Member(...))
        /// and the arguments in order.</summary>
        static CallExpression CallOf(Expression.Call call)
        {
            // The function is the callee identifier, or the member for receiver.Member; any other
            // callee gets an identifier made with Identifier.Of from empty text.
            var function = call.Item1 switch
            {
                Expression.Identifier id => id.Item,
                Expression.BinaryOp { Item3: Expression.Identifier member } => member.Item,
                _ => Identifier.Of(""),
            };
            // Collect undoes the tuple nesting of arguments from left to right and drops null and
            // empty parts: Tuple(a, Tuple(b, c)) gives [a; b; c], and an empty argument expression
            // gives an empty list.
            var args = new List<Expression>();
            void Collect(Expression e)
            {
                if (e is Expression.Tuple t) { Collect(t.Item1); Collect(t.Item2); }
                else if (e != null && !e.IsEmpty) args.Add(e);
            }
            Collect(call.Item2);
            // The F# list keeps the collected order, so argument i of the source call stays at
            // index i.
            return new CallExpression(function, ListModule.OfSeq(args));
        }

        /// <summary>
        /// Rebuilds argument nesting from a list, as the inverse of Collect: [] gives Empty, [a]
        /// gives a, and [a; b; c] gives Tuple(a, Tuple(b, c)) with no positions. It lets annotation
        /// arguments fold like call arguments.
        /// </summary>
        static Expression Arguments(FSharpList<Expression> args)
        {
            if (args.IsEmpty) return Expression.Empty;
            if (args.Tail.IsEmpty) return args.Head;
            return Expression.NewTuple(args.Head, Arguments(args.Tail), None);
        }

        // ---- statements ---------------------------------------------------------------------------

        public Folded<Statement, TAcc> Stmt(TCtx ctx, Statement s)
        {
            // Null and empty statements share one combiner. A Sequence enters no context, so both
            // halves fold in the same ctx and consecutive statements appear as siblings, not
            // nested steps.
            if (s == null || s.IsEmptyStatement) return F(Statement.EmptyStatement, st.StmtEmpty(ctx));
            if (s is Statement.Sequence seq)
                return F(s, st.StmtSequence(ctx, Stmt(ctx, seq.Item1), Stmt(ctx, seq.Item2), P(seq.Item3)));
            // Every other statement enters one Code-kind context: a BlockStep for a block and a
            // StatementStep otherwise. Its children, both expressions and statements, fold inside
            // it.
            var c = Enter(ctx, NodeKind.Code, p => s is Statement.Block ? NodePath.NewBlockStep(S(p, s, None)) : NodePath.NewStatementStep(S(p, s, None)));
            switch (s)
            {
                case Statement.Block b: return F(s, st.StmtBlock(c, Stmt(c, b.Item1), P(b.Item2)));
                // The assignment operator is passed unfolded between the folded target and the
                // folded value.
                case Statement.Assignment a: return F(s, st.StmtAssign(c, Exp(c, a.Item1), a.Item2, Exp(c, a.Item3), P(a.Item4)));
                case Statement.ExpressionStatement e: return F(s, st.StmtExp(c, Exp(c, e.Item)));
                // The condition is folded first, then the then-branch, then the else-branch.
                case Statement.IfThenElse ite: return F(s, st.StmtIfThenElse(c, Exp(c, ite.Item1), Stmt(c, ite.Item2), Stmt(c, ite.Item3), P(ite.Item4)));
                case Statement.IfThen it: return F(s, st.StmtIfThen(c, Exp(c, it.Item1), Stmt(c, it.Item2), P(it.Item3)));
                // Branches and the else part are folded by Case and CaseElse in the statement's
                // context; neither enters a context of its own.
                case Statement.CaseStatement cs: return F(s, st.StmtCase(c, Exp(c, cs.Item1), Case(c, cs.Item2), CaseElse(c, cs.Item3), P(cs.Item4)));
                case Statement.While w: return F(s, st.StmtWhile(c, Exp(c, w.Item1), Stmt(c, w.Item2), P(w.Item3)));
                // The body is folded before the until-condition, following their order in the
                // source.
                case Statement.Repeat r: return F(s, st.StmtRepeat(c, Stmt(c, r.Item1), Exp(c, r.Item2), P(r.Item3)));
                // The third item is passed unfolded, between the folded start and end expressions.
                case Statement.For f: return F(s, st.StmtFor(c, Exp(c, f.Item1), Exp(c, f.Item2), f.Item3, Exp(c, f.Item4), Stmt(c, f.Item5), P(f.Item6)));
                case Statement.ForEach fe: return F(s, st.StmtForEach(c, Exp(c, fe.Item1), Exp(c, fe.Item2), Stmt(c, fe.Item3), P(fe.Item4)));
                case Statement.With w: return F(s, st.StmtWith(c, Exp(c, w.Item1), Stmt(c, w.Item2), P(w.Item3)));
                // A bare exit and an exit with a value use separate combiners; only the second
                // folds an expression.
                case Statement.Exit x: return F(s, st.StmtExitNone(c, P(x.Item)));
                case Statement.ExitWith x: return F(s, st.StmtExit(c, Exp(c, x.Item1), P(x.Item2)));
                case Statement.Break b: return F(s, st.StmtBreak(c, P(b.Item)));
                case Statement.AssertError a: return F(s, st.StmtAssertError(c, Stmt(c, a.Item1), P(a.Item2)));
                // Any statement case not listed is reported as empty, but in the statement's own
                // context c.
                default: return F(s, st.StmtEmpty(c));
            }
        }

        /// <summary>
        /// Case branches form a binary tree of pairs; each pair folds both sides through
        /// CaseSequence, and each branch folds its value expression and then its statement.
        /// Anything else gives CaseEmpty.
        /// </summary>
        Folded<Case, TAcc> Case(TCtx ctx, Case c) => c switch
        {
            Syntax.Case.CasePair pair => F(c, st.CaseSequence(ctx, Case(ctx, pair.Item1), Case(ctx, pair.Item2), P(pair.Item3))),
            Syntax.Case.CaseBranch b => F(c, st.Case(ctx, Exp(ctx, b.Item1), Stmt(ctx, b.Item2), P(b.Item3))),
            _ => F(c, st.CaseEmpty(ctx)),
        };

        /// <summary>
        /// Only an Else node has a statement to fold; anything else gives CaseElseEmpty.
        /// </summary>
        Folded<CaseElse, TAcc> CaseElse(TCtx ctx, CaseElse c) =>
            c is Syntax.CaseElse.Else e ? F(c, st.CaseElse(ctx, Stmt(ctx, e.Item1), P(e.Item2))) : F(c, st.CaseElseEmpty(ctx));

        // ---- code: variables, parameters, procedures, events, types, annotations -----------------

        Folded<FSharpList<Annotation>, TAcc> Annotations(TCtx ctx, FSharpList<Annotation> annotations) =>
            List(ctx, annotations ?? FSharpList<Annotation>.Empty, co.VariableDeclarationEmpty,
                (c, a) => F(a, co.Annotation(c, a.Identifier, Exp(c, Arguments(a.Arguments)), P(a.Positions))), co.Annotations);

        /// <summary>
        /// Type definitions enter no context and pass None as positions. Array, dictionary and list
        /// types fold their element types recursively, and definitions without children go to
        /// TypeDefault.
        /// </summary>
        public Folded<TypeDefinition, TAcc> Type(TCtx ctx, TypeDefinition t)
        {
            switch (t)
            {
                // A .NET type name folds through QName, so its identifiers reach the expression
                // combiners.
                case TypeDefinition.TypeDotNet d: return F(t, co.TypeDotNet(ctx, t, QName(ctx, d.Item1), None));
                // Option members are numbered from zero in their listed order.
                case TypeDefinition.TypeOption o: return F(t, co.TypeOption(ctx, t, OptionValues(ctx, o.Item1, 0), None));
                case TypeDefinition.TypeArray a: return F(t, co.TypeArray(ctx, t, a.Item1, Type(ctx, a.Item2), None));
                case TypeDefinition.TypeDictionary d: return F(t, co.TypeDictionary(ctx, t, Type(ctx, d.Item1), Type(ctx, d.Item2), None));
                case TypeDefinition.TypeList l: return F(t, co.TypeList(ctx, t, Type(ctx, l.Item1), None));
                default: return F(t, co.TypeDefault(ctx, t));
            }
        }

        /// <summary>
        /// Numbers option values by position: [a; b; None] gives ordinals 0, 1 and 2. A missing
        /// value becomes an identifier made from empty text but still takes its ordinal, so later
        /// values keep their numbers. An empty list yields VariableDeclarationEmpty.
        /// </summary>
        Folded<FSharpList<FSharpOption<Identifier>>, TAcc> OptionValues(TCtx ctx, FSharpList<FSharpOption<Identifier>> values, int ordinal)
        {
            if (values.IsEmpty) return F(values, co.VariableDeclarationEmpty(ctx));
            var value = values.Head;
            var head = F(value, co.OptionValue(ctx, new OptionValue(value?.Value ?? Identifier.Of(""), ordinal)));
            return F(values, co.OptionValues(ctx, head, OptionValues(ctx, values.Tail, ordinal + 1)));
        }

        /// <summary>
        /// No return type yields VariableDeclarationEmpty. Otherwise the combiner gets the optional
        /// return name and the return type converted to a TypeDefinition and folded through Type.
        /// </summary>
        Folded<FSharpOption<ReturnType>, TAcc> Return(TCtx ctx, FSharpOption<ReturnType> ret) =>
            F(ret, ret == null ? co.VariableDeclarationEmpty(ctx) : co.ReturnType(ctx, ret.Value.TryIdentifier, Type(ctx, ret.Value.ToTypeDefinition())));

        /// <summary>
        /// Parameter pairs fold both halves in the caller's context. Each single parameter enters a
        /// ParameterStep carrying its own positions, and its type is folded inside that context.
        /// </summary>
        Folded<ParameterDeclaration, TAcc> Parameters(TCtx ctx, ParameterDeclaration p)
        {
            switch (p)
            {
                case ParameterDeclaration.Parameters ps:
                    return F(p, co.ParameterDeclarationSequence(ctx, Parameters(ctx, ps.Item1), Parameters(ctx, ps.Item2), None));
                case ParameterDeclaration.Parameter one:
                {
                    var c = Enter(ctx, NodeKind.Declaration, path => NodePath.NewParameterStep(S(path, p, one.Item4)));
                    return F(p, co.ParameterDeclaration(c, one.Item1, one.Item2, Type(c, one.Item3), P(one.Item4)));
                }
                default:
                    return F(p, co.ParameterDeclarationEmpty(ctx));
            }
        }

        /// <summary>A variable section: its declarations, each with the scope it is declared in.</summary>
        public Folded<VariableDeclarations, TAcc> Variables(TCtx ctx, VariableDeclarations vars, VariableScope scope)
        {
            // The section enters a VariableDeclarationsStep, and each variable then enters a
            // VariableStep inside it, so a variable's path passes through its section.
            var c = Enter(ctx, NodeKind.Declaration, path => NodePath.NewVariableDeclarationsStep(S(path, vars, None)));
            var items = new List<VariableDeclaration>();
            // Flattens the nested pairs into declaration order; a case that is neither a pair nor
            // a single variable adds nothing.
            void Collect(VariableDeclarations v)
            {
                if (v is VariableDeclarations.Variables pair) { Collect(pair.Item1); Collect(pair.Item2); }
                else if (v is VariableDeclarations.Variable one) items.Add(one.Item);
            }
            Collect(vars);
            // A right fold over the flat list: for [x; y; z] the result is Sequence(x',
            // Sequence(y', z')), and the last item is returned alone, without a sequence around
            // it. Each item folds in its own context, and sequences are combined in the section
            // context c.
            Folded<Tuple<VariableDeclaration, VariableScope>, TAcc> Items(int i)
            {
                var vd = items[i];
                var vc = Enter(c, NodeKind.Declaration, path => NodePath.NewVariableStep(S(path, vd, vd.Positions)));
                var one = F(Tuple.Create(vd, scope), co.VariableDeclaration(vc, Annotations(vc, vd.Annotations), vd.Identifier, Type(vc, vd.TypeDefinition), scope, P(vd.Positions)));
                // A sequence keeps the head's (declaration, scope) tuple as its source.
                return i == items.Count - 1 ? one : F(one.Source, co.VariableDeclarationSequence(c, one, Items(i + 1)));
            }
            // No declarations gives VariableDeclarationEmpty with a null source. Otherwise the
            // source is the first declaration and the result is the whole chain built by Items.
            var declarations = items.Count == 0 ? F<VariableDeclaration>(null, co.VariableDeclarationEmpty(c)) : F(items[0], Items(0).Result);
            // The modifier is read from the first declaration only, and Protected is the only
            // value passed on; any other modifier gives None.
            var modifier = items.Count > 0 && items[0].AccessModifier == VariableAccessModifier.Protected ? Some(VariableAccessModifier.Protected) : null;
            return F(vars, co.VariableDeclarations(c, modifier, declarations, None));
        }

        /// <summary>
        /// Object-level sections are folded with a Global scope built with a null argument; each
        /// section folds in the caller's context.
        /// </summary>
        Folded<FSharpList<VariableDeclarations>, TAcc> VariablesList(TCtx ctx, FSharpList<VariableDeclarations> sections) =>
            List(ctx, sections, co.VariableDeclarationEmpty, (c, v) => Variables(c, v, VariableScope.NewGlobal(null)), co.VariableDeclarationsList);

        /// <summary>
        /// A missing body becomes one with no variables and an empty statement. With code recursion
        /// off, the initial value is returned and no combiner or Enter runs for anything inside.
        /// Body variables get Local scope, and Body itself enters no context.
        /// </summary>
        Folded<Tuple<FSharpOption<VariableDeclarations>, Statement, ImmutableArray<Position>>, TAcc> Body(TCtx ctx,
            FSharpOption<Tuple<FSharpOption<VariableDeclarations>, Statement, ImmutableArray<Position>>> body)
        {
            var b = body?.Value ?? Tuple.Create<FSharpOption<VariableDeclarations>, Statement, ImmutableArray<Position>>(null, Statement.EmptyStatement, None);
            // This is the only place the Code flag is read, so procedure and trigger bodies are
            // the only parts that recursion control skips.
            if (!recursion.Code) return F(b, initial);
            var vars = b.Item1 == null ? null : Some(Variables(ctx, b.Item1.Value, VariableScope.Local));
            // Variables are folded before the statements, and the combiner gets them as None when
            // the body has no variable section.
            return F(b, co.ProcedureBody(ctx, vars, Stmt(ctx, b.Item2), P(b.Item3)));
        }

        /// <summary>
        /// Procedure pairs fold both halves in the caller's context. Each procedure enters a
        /// ProcedureStep with its positions, and its header and body fold inside that context.
        /// </summary>
        public Folded<ProcedureDeclaration, TAcc> Procedures(TCtx ctx, ProcedureDeclaration p)
        {
            switch (p)
            {
                case ProcedureDeclaration.Procedures ps:
                    return F(p, co.ProcedureDeclarationSequence(ctx, Procedures(ctx, ps.Item1), Procedures(ctx, ps.Item2)));
                case ProcedureDeclaration.Procedure one:
                {
                    var c = Enter(ctx, NodeKind.Declaration, path => NodePath.NewProcedureStep(S(path, p, one.Item3)));
                    var h = one.Item1;
                    // The header's second and third items are passed unfolded, between the folded
                    // annotations and the folded parameters and return type.
                    var header = F(h, co.ProcedureHeader(c, Annotations(c, h.Item1), h.Item2, h.Item3, Parameters(c, h.Item4), Return(c, h.Item5), P(h.Item6)));
                    // A procedure without a body gives the combiner None; with code recursion off,
                    // a body still gives Some, holding the initial value.
                    var body = one.Item2 == null ? null : Some(Body(c, one.Item2));
                    return F(p, co.ProcedureDeclaration(c, p, header, body, P(one.Item3)));
                }
                default:
                    return F(p, co.ProcedureDeclarationEmpty(ctx));
            }
        }

        /// <summary>
        /// Events fold like procedures but have only a header (annotations, name, parameters), so
        /// code recursion does not affect them.
        /// </summary>
        public Folded<EventDeclaration, TAcc> Events(TCtx ctx, EventDeclaration e)
        {
            switch (e)
            {
                case EventDeclaration.Events es:
                    return F(e, co.EventDeclarationSequence(ctx, Events(ctx, es.Item1), Events(ctx, es.Item2)));
                case EventDeclaration.Event one:
                {
                    var h = one.Item;
                    var c = Enter(ctx, NodeKind.Declaration, path => NodePath.NewEventStep(S(path, e, h.Item4)));
                    return F(e, co.EventDeclaration(c, F(h, co.EventHeader(c, Annotations(c, h.Item1), h.Item2, Parameters(c, h.Item3), P(h.Item4)))));
                }
                default:
                    return F(e, co.EventDeclarationEmpty(ctx));
            }
        }

        /// <summary>
        /// Combines an object's or request page's variable sections, procedures and events, in that
        /// order, in the given context.
        /// </summary>
        Folded<Tuple<FSharpList<VariableDeclarations>, ProcedureDeclaration, EventDeclaration, ImmutableArray<Position>>, TAcc> Code(TCtx ctx,
            Tuple<FSharpList<VariableDeclarations>, ProcedureDeclaration, EventDeclaration, ImmutableArray<Position>> code) =>
            F(code, co.Code(ctx, VariablesList(ctx, code.Item1), Procedures(ctx, code.Item2), Events(ctx, code.Item3), P(code.Item4)));

        /// <summary>
        /// An object holds one variable section; it becomes a one-element list, or an empty list
        /// when IsNoVariables is set. The positions are left empty.
        /// </summary>
        static Tuple<FSharpList<VariableDeclarations>, ProcedureDeclaration, EventDeclaration, ImmutableArray<Position>> CodeOf(AlObject o) =>
            Tuple.Create(o.Variables.IsNoVariables ? FSharpList<VariableDeclarations>.Empty : FSharpList<VariableDeclarations>.Cons(o.Variables, FSharpList<VariableDeclarations>.Empty),
                o.Procedures, o.Events, None);

        // ---- properties -----------------------------------------------------------------------------

        public Folded<Property, TAcc> Properties(TCtx ctx, Property p)
        {
            // Null and the empty property set share PropertyEmpty, with NoProperties as the source
            // in place of null. Property pairs fold both halves in the caller's context without
            // entering one.
            switch (p)
            {
                case null:
                case Property { IsNoProperties: true }:
                    return F(p ?? Property.NoProperties, pr.PropertyEmpty(ctx));
                case Property.Properties list:
                    return F(p, pr.PropertySequence(ctx, Properties(ctx, list.Item1), Properties(ctx, list.Item2), P(list.Item3)));
                case Property.TriggerProperty t:
                {
                    // A trigger enters a TriggerStep naming its header, built from the trigger
                    // name and return type, with the trigger's positions.
                    var c = Enter(ctx, NodeKind.Property, path => NodePath.NewTriggerStep(S(path, new TriggerHeader(t.Item2, t.Item4), t.Item6)));
                    // A present body with code recursion on is folded inside a further Code-kind
                    // TriggerCodeStep. Otherwise Body runs in the trigger context, where it
                    // returns the initial value (recursion off) or folds an empty body (no body).
                    var body = t.Item5 == null || !recursion.Code ? Body(c, t.Item5)
                        : Body(Enter(c, NodeKind.Code, path => NodePath.NewTriggerCodeStep(S(path, t.Item5.Value.Item2, t.Item5.Value.Item3))), t.Item5);
                    // Annotations, parameters and return type are folded after the body, because
                    // the body was computed first.
                    return F(p, pr.TriggerProperty(c, p, Annotations(c, t.Item1), t.Item2, Parameters(c, t.Item3), Return(c, t.Item4), body, P(t.Item6)));
                }
            }
            // Every other property enters one Property-kind context. Seven property kinds get
            // their own step case, and all others share PropertyStep; every step uses the
            // property's own positions.
            var pc = Enter(ctx, NodeKind.Property, path => p switch
            {
                Property.ExpressionProperty => NodePath.NewExpressionPropertyStep(S(path, p, p.Positions())),
                Property.LinkProperty => NodePath.NewLinkPropertyStep(S(path, p, p.Positions())),
                Property.OrderByProperty => NodePath.NewOrderByPropertyStep(S(path, p, p.Positions())),
                Property.ViewProperty => NodePath.NewViewPropertyStep(S(path, p, p.Positions())),
                Property.FieldListProperty => NodePath.NewFieldListPropertyStep(S(path, p, p.Positions())),
                Property.CalcFormulaProperty => NodePath.NewCalcFormulaPropertyStep(S(path, p, p.Positions())),
                Property.EnumLiteralProperty => NodePath.NewEnumLiteralPropertyStep(S(path, p, p.Positions())),
                _ => NodePath.NewPropertyStep(S(path, p, p.Positions())),
            });
            switch (p)
            {
                // From here on, each combiner receives the child context pc, the property node
                // itself, and its name, value or folded parts.
                case Property.KeyOnlyProperty x: return F(p, pr.KeyOnlyProperty(pc, p, x.Item1, P(x.Item2)));
                case Property.StringProperty x: return F(p, pr.StringProperty(pc, p, x.Item1, x.Item2, P(x.Item3)));
                case Property.EnumLiteralProperty x: return F(p, pr.EnumLiteralProperty(pc, p, x.Item1, x.Item2, P(x.Item3)));
                case Property.OptionStringProperty x: return F(p, pr.OptionStringProperty(pc, p, x.Item1, x.Item2, P(x.Item3)));
                case Property.LabelProperty x: return F(p, pr.LabelProperty(pc, p, x.Item1, x.Item2, x.Item3, P(x.Item4)));
                // Option values in a property are numbered from zero, as in option type
                // definitions.
                case Property.OptionValuesProperty x: return F(p, pr.OptionValuesProperty(pc, p, x.Item1, OptionValues(pc, x.Item2, 0), P(x.Item3)));
                case Property.MultiLanguageProperty x: return F(p, pr.MultiLanguageProperty(pc, p, x.Item1, x.Item2, P(x.Item3)));
                case Property.LinkProperty x: return F(p, pr.LinkProperty(pc, p, x.Item1, x.Item2, P(x.Item3)));
                case Property.IntProperty x: return F(p, pr.IntProperty(pc, p, x.Item1, x.Item2, P(x.Item3)));
                case Property.BooleanProperty x: return F(p, pr.BooleanProperty(pc, p, x.Item1, x.Item2, P(x.Item3)));
                case Property.ObjectReferenceProperty x: return F(p, pr.ObjectReferenceProperty(pc, p, x.Item1, x.Item2, P(x.Item3)));
                case Property.ObjectReferenceListProperty x: return F(p, pr.ObjectReferenceListProperty(pc, p, x.Item1, x.Item2, P(x.Item3)));
                // The owning property is handed to Permissions so that each entry's combiner can
                // see it.
                case Property.PermissionProperty x: return F(p, pr.PermissionProperty(pc, p, x.Item1, Permissions(pc, p, x.Item2), P(x.Item3)));
                // The third item is passed unfolded, after the folded expression.
                case Property.ExpressionProperty x: return F(p, pr.ExpressionProperty(pc, p, x.Item1, Exp(pc, x.Item2), x.Item3, P(x.Item4)));
                // The following cases fold their structured values through helpers below, all in
                // the property context pc.
                case Property.TableRelationProperty x: return F(p, pr.TableRelationProperty(pc, p, x.Item1, TableRelations(pc, x.Item2), P(x.Item3)));
                case Property.ViewProperty x: return F(p, pr.ViewProperty(pc, p, x.Item1, View(pc, x.Item2), P(x.Item3)));
                case Property.OrderByProperty x: return F(p, pr.OrderByProperty(pc, p, x.Item1, OrderBy(pc, x.Item2), P(x.Item3)));
                case Property.ConditionsProperty x: return F(p, pr.ConditionsProperty(pc, p, x.Item1, Conditions(pc, x.Item2), P(x.Item3)));
                case Property.CalcFormulaProperty x: return F(p, pr.CalcFormulaProperty(pc, p, x.Item1, CalcFormula(pc, x.Item2), P(x.Item3)));
                case Property.FieldListProperty x: return F(p, pr.FieldListProperty(pc, p, x.Item1, Ids(pc, x.Item2), P(x.Item3)));
                case Property.SourceFieldProperty x: return F(p, pr.SourceFieldProperty(pc, p, x.Item1, Id(pc, x.Item2), P(x.Item3)));
                // A property case not listed above folds to PropertyEmpty in the property context.
                default: return F(p, pr.PropertyEmpty(pc));
            }
        }

        /// <summary>
        /// Permission entries form a tree of pairs. Each entry's combiner receives the owning
        /// property, and no entry enters a context.
        /// </summary>
        Folded<Permission, TAcc> Permissions(TCtx ctx, Property owner, Permission p) => p switch
        {
            Permission.PermissionPair pair => F(p, pr.PermissionSequence(ctx, Permissions(ctx, owner, pair.Item1), Permissions(ctx, owner, pair.Item2), P(pair.Item3))),
            Permission.PermissionEntry entry => F(p, pr.Permission(ctx, owner, entry.Item1, P(entry.Item2))),
            _ => F(p, pr.PermissionEmpty(ctx)),
        };

        /// <summary>
        /// Each relation folds its conditions, the related table field as a qualified name, and
        /// then its filters; an empty list gives PropertyEmpty.
        /// </summary>
        Folded<FSharpList<TableRelation>, TAcc> TableRelations(TCtx ctx, FSharpList<TableRelation> relations) =>
            List(ctx, relations, pr.PropertyEmpty,
                (c, r) => F(r, pr.TableRelation(c, Conditions(c, r.Conditions), QName(c, r.RelatedTableField), Conditions(c, r.Filters))),
                pr.TableRelations);

        /// <summary>
        /// A null condition list is treated as empty. Each condition folds its field as an
        /// identifier and its value through ConditionValue.
        /// </summary>
        Folded<FSharpList<Condition>, TAcc> Conditions(TCtx ctx, FSharpList<Condition> conditions) =>
            List(ctx, conditions ?? FSharpList<Condition>.Empty, pr.PropertyEmpty,
                (c, cond) => F(cond, pr.Condition(c, Id(c, cond.Field), ConditionValue(c, cond.Value))), pr.Conditions);

        /// <summary>
        /// Turns each kind of condition value into folded children, reusing the expression and
        /// filter folds so that combiners see text as ordinary literals.
        /// </summary>
        Folded<ConditionExpression, TAcc> ConditionValue(TCtx ctx, ConditionExpression value)
        {
            // Wraps text as a string expression with no positions, so it reaches TextLiteral
            // through Exp; null text becomes an empty string.
            static Expression Text(string s) => Expression.NewString(Tuple.Create(s ?? "", None));
            switch (value)
            {
                case ConditionExpression.CONST c:
                    // A constant is folded as a string literal in ctx.
                    return F(value, pr.ConstCondition(ctx, Exp(ctx, Text(c.Item))));
                case ConditionExpression.FILTER f:
                {
                    // Filter text is wrapped as one atomic filter over a string literal and is not
                    // split into ranges or operators here.
                    var filter = FilterExpression.NewAtomicFilterExpression(Text(f.Item));
                    return F(value, pr.FilterCondition(ctx, Filter(ctx, filter)));
                }
                case ConditionExpression.FIELD field:
                    // A field reference gets None as its extra value.
                    return F(value, pr.FieldCondition(ctx, Id(ctx, field.Item), null));
                case ConditionExpression.DataItemField d:
                    return F(value, pr.DataItemFieldCondition(ctx, Id(ctx, d.Item1), Id(ctx, d.Item2)));
                case ConditionExpression.UPPERLIMIT u:
                    // The limit's text becomes a field identifier, and the combiner gets Some
                    // extra built from (false, true) where a plain FIELD gets None, which lets
                    // combiners tell the two apart.
                    return F(value, pr.FieldCondition(ctx, Id(ctx, Identifier.Of(u.Item)), Some(new FieldFilterExpressionExtra(false, true))));
                default:
                    return F(value, pr.PropertyEmpty(ctx));
            }
        }

        /// <summary>
        /// Filters enter no context. Parentheses have no combiner: the inner filter's result is
        /// returned directly, with the parenthesized node kept as the source.
        /// </summary>
        Folded<FilterExpression, TAcc> Filter(TCtx ctx, FilterExpression f) => f switch
        {
            FilterExpression.AtomicFilterExpression a => F(f, pr.AtomicFilterExpression(ctx, Exp(ctx, a.Item))),
            FilterExpression.RangeFromFilterExpression r => F(f, pr.RangeFromFilterExpression(ctx, Exp(ctx, r.Item))),
            FilterExpression.SimpleBinaryFilterExpression b => F(f, pr.SimpleBinaryFilterExpression(ctx, Exp(ctx, b.Item1), b.Item2, Exp(ctx, b.Item3))),
            FilterExpression.CompositeBinaryFilterExpression b => F(f, pr.CompositeBinaryFilterExpression(ctx, Filter(ctx, b.Item1), b.Item2, Filter(ctx, b.Item3))),
            FilterExpression.ParenthesizedFilterExpression p => F(f, Filter(ctx, p.Item).Result),
            FilterExpression.UnaryFilterExpression u => F(f, pr.UnaryFilterExpression(ctx, u.Item1, Exp(ctx, u.Item2))),
            _ => F(f, pr.PropertyEmpty(ctx)),
        };

        /// <summary>
        /// The function and negation flag are passed unfolded; the destination folds as a qualified
        /// name and the filters as conditions.
        /// </summary>
        Folded<CalcFormula, TAcc> CalcFormula(TCtx ctx, CalcFormula cf) =>
            F(cf, pr.CalcFormula(ctx, cf.Function, cf.Negated, QName(ctx, cf.Destination), Conditions(ctx, cf.Filters)));

        /// <summary>
        /// Each sort entry passes its direction unfolded and folds its fields as an identifier
        /// list; an empty list gives PropertyEmpty.
        /// </summary>
        Folded<FSharpList<OrderByExpression>, TAcc> OrderBy(TCtx ctx, FSharpList<OrderByExpression> list) =>
            List(ctx, list, pr.PropertyEmpty, (c, o) => F(o, pr.OrderByExpression(c, o.Direction, Ids(c, o.Fields))), pr.OrderByExpressions);

        /// <summary>
        /// The sort fields are folded before the filters, with the order passed unfolded between
        /// them.
        /// </summary>
        Folded<ViewExpression, TAcc> View(TCtx ctx, ViewExpression v) =>
            F(v, pr.ViewExpression(ctx, Ids(ctx, v.SortFields), v.Order, Conditions(ctx, v.Filters)));

        // ---- pages ------------------------------------------------------------------------------------

        Folded<PageLayout, TAcc> Layout(TCtx ctx, PageLayout l) => F(l, pa.PageLayoutSection(ctx, ControlAreas(ctx, l.Item1), P(l.Item2)));

        /// <summary>
        /// Area pairs fold both halves in the caller's context. Each area enters a
        /// PageControlAreaStep named by its first item, with no positions, and folds its controls
        /// before its properties.
        /// </summary>
        Folded<PageControlArea, TAcc> ControlAreas(TCtx ctx, PageControlArea a)
        {
            switch (a)
            {
                case PageControlArea.PageControlAreas pair:
                    return F(a, pa.PageControlAreaSequence(ctx, ControlAreas(ctx, pair.Item1), ControlAreas(ctx, pair.Item2)));
                case PageControlArea.ControlArea area:
                {
                    var c = Enter(ctx, NodeKind.Declaration, path => NodePath.NewPageControlAreaStep(S(path, area.Item1, None)));
                    return F(a, pa.PageControlArea(c, area.Item1, Controls(c, area.Item2), Properties(c, area.Item3), None));
                }
                default:
                    return F(a, pa.PageControlAreaEmpty(ctx));
            }
        }

        /// <summary>
        /// Control pairs fold both halves without entering a context. Each control enters a
        /// PageControlStep whose node records the identifier and, for parts only, the part's second
        /// item; other kinds record None.
        /// </summary>
        Folded<PageControl, TAcc> Controls(TCtx ctx, PageControl pc)
        {
            switch (pc)
            {
                case PageControl.PageControls pair:
                    return F(pc, pa.PageControlSequence(ctx, Controls(ctx, pair.Item1), Controls(ctx, pair.Item2)));
                case PageControl.Control control:
                {
                    var concrete = control.Item1;
                    var sub = concrete is ConcretePageControl.PagePart part ? Some(part.Item2) : null;
                    var c = Enter(ctx, NodeKind.Declaration, path => NodePath.NewPageControlStep(S(path, new PageControlNode(concrete.Identifier, sub), control.Item2)));
                    // The concrete control's result is wrapped with the concrete control as its
                    // source, inside the control's own context.
                    return F(pc, pa.PageControl(c, F(concrete, Control(c, concrete)), P(control.Item2)));
                }
                default:
                    return F(pc, pa.PageControlEmpty(ctx));
            }
        }

        /// <summary>
        /// Dispatches on the control kind. A group folds its nested controls and actions
        /// recursively, so deeper controls nest their steps under the group's step, and a field
        /// passes its fourth item unfolded.
        /// </summary>
        TAcc Control(TCtx ctx, ConcretePageControl control) => control switch
        {
            ConcretePageControl.PageField f => pa.PageField(ctx, f.Item1, Exp(ctx, f.Item2), Properties(ctx, f.Item3), f.Item4),
            ConcretePageControl.PageGroupControl g => pa.PageGroup(ctx, g.Item1, g.Item2, Properties(ctx, g.Item3), Controls(ctx, g.Item4), Actions(ctx, g.Item5)),
            ConcretePageControl.PagePart p => pa.PagePart(ctx, p.Item1, p.Item2, Properties(ctx, p.Item3)),
            ConcretePageControl.PageSystemPart s => pa.PageSystemPart(ctx, s.Item1, s.Item2, Properties(ctx, s.Item3)),
            ConcretePageControl.PageChartPart c => pa.PageChartPart(ctx, c.Item1, c.Item2, Properties(ctx, c.Item3)),
            ConcretePageControl.PageUserControl u => pa.PageUserControl(ctx, u.Item1, u.Item2, Properties(ctx, u.Item3)),
            ConcretePageControl.PageLabel l => pa.PageLabel(ctx, l.Item1, Properties(ctx, l.Item2)),
            _ => pa.PageControlEmpty(ctx),
        };

        /// <summary>
        /// Wraps the action areas with the section's positions.
        /// </summary>
        Folded<PageActions, TAcc> ActionsSection(TCtx ctx, PageActions a) => F(a, pa.PageActionsSection(ctx, ActionAreas(ctx, a.Item1), P(a.Item2)));

        /// <summary>
        /// Area pairs fold both halves in the caller's context. Each area enters a
        /// PageActionAreaStep by name, with no positions, and folds its actions before its
        /// properties.
        /// </summary>
        Folded<PageActionArea, TAcc> ActionAreas(TCtx ctx, PageActionArea a)
        {
            switch (a)
            {
                case PageActionArea.PageActionAreas pair:
                    return F(a, pa.PageActionAreaSequence(ctx, ActionAreas(ctx, pair.Item1), ActionAreas(ctx, pair.Item2)));
                case PageActionArea.ActionArea area:
                {
                    var c = Enter(ctx, NodeKind.Declaration, path => NodePath.NewPageActionAreaStep(S(path, area.Item1, None)));
                    return F(a, pa.PageActionArea(c, area.Item1, Actions(c, area.Item2), Properties(c, area.Item3), None));
                }
                default:
                    return F(a, pa.PageActionAreaEmpty(ctx));
            }
        }

        /// <summary>
        /// Action pairs fold both halves in the caller's context. An action reference enters a
        /// PageActionRefStep built from its two items; every other action enters a PageActionStep
        /// with its identifier and RunObject target.
        /// </summary>
        Folded<PageAction, TAcc> Actions(TCtx ctx, PageAction a)
        {
            switch (a)
            {
                case PageAction.PageActions2 pair:
                    return F(a, pa.PageActionSequence(ctx, Actions(ctx, pair.Item1), Actions(ctx, pair.Item2)));
                case PageAction.Action action:
                {
                    var concrete = action.Item1;
                    var c = concrete is ConcretePageAction.PageActionRef r
                        ? Enter(ctx, NodeKind.Declaration, path => NodePath.NewPageActionRefStep(S(path, new PageActionRefStep(r.Item1, r.Item2), action.Item2)))
                        : Enter(ctx, NodeKind.Declaration, path => NodePath.NewPageActionStep(S(path, new PageActionStep(concrete.Identifier, RunObject(concrete)), action.Item2)));
                    return F(a, pa.ConcretePageAction(c, F(concrete, Action(c, concrete)), P(action.Item2)));
                }
                default:
                    return F(a, pa.PageActionEmpty(ctx));
            }
        }

        /// <summary>
        /// Looks for the first object-reference property named RunObject, compared
        /// case-insensitively. Only plain and custom actions are searched; other kinds search
        /// NoProperties and give None.
        /// </summary>
        static FSharpOption<ObjectReference> RunObject(ConcretePageAction action)
        {
            var properties = action switch
            {
                ConcretePageAction.PageAction a => a.Item2,
                ConcretePageAction.PageCustomAction c => c.Item2,
                _ => Property.NoProperties,
            };
            return properties.SimpleProperties().OfType<Property.ObjectReferenceProperty>()
                .FirstOrDefault(p => string.Equals(p.Item1.Name, "RunObject", StringComparison.OrdinalIgnoreCase)) is { } run ? Some(run.Item2) : null;
        }

        /// <summary>
        /// Dispatches on the action kind. Groups fold their nested actions recursively, references
        /// fold their target identifier, separators pass only their identifier, and system actions
        /// fold their third item as properties.
        /// </summary>
        TAcc Action(TCtx ctx, ConcretePageAction action) => action switch
        {
            ConcretePageAction.PageAction a => pa.PageAction(ctx, a.Item1, Properties(ctx, a.Item2)),
            ConcretePageAction.PageActionGroup g => pa.PageActionGroup(ctx, g.Item1, Properties(ctx, g.Item2), Actions(ctx, g.Item3)),
            ConcretePageAction.PageActionRef r => pa.PageActionRef(ctx, r.Item1, Id(ctx, r.Item2), Properties(ctx, r.Item3)),
            ConcretePageAction.PageActionSeparator s => pa.PageActionSeparatorId(ctx, s.Item1),
            ConcretePageAction.PageCustomAction c => pa.PageCustomAction(ctx, c.Item1, Properties(ctx, c.Item2)),
            ConcretePageAction.PageSystemAction s => pa.PageSystemAction(ctx, s.Item1, Properties(ctx, s.Item3)),
            _ => pa.PageActionEmpty(ctx),
        };

        /// <summary>
        /// Each view enters a PageViewStep with its name and positions; an optional extension
        /// layout is folded inside that view context.
        /// </summary>
        Folded<Tuple<Identifier, Property, FSharpOption<PageExtensionLayout>, ImmutableArray<Position>>, TAcc> ViewOf(TCtx ctx,
            Tuple<Identifier, Property, FSharpOption<PageExtensionLayout>, ImmutableArray<Position>> view)
        {
            var c = Enter(ctx, NodeKind.Declaration, path => NodePath.NewPageViewStep(S(path, view.Item1, view.Item4)));
            return F(view, pa.PageView(c, view.Item1, Properties(c, view.Item2), view.Item3 == null ? null : Some(ExtensionLayout(c, view.Item3.Value)), P(view.Item4)));
        }

        /// <summary>
        /// A list of views folds as a right fold whose empty case is PageControlEmpty.
        /// </summary>
        Folded<FSharpList<Tuple<Identifier, Property, FSharpOption<PageExtensionLayout>, ImmutableArray<Position>>>, TAcc> ViewList(TCtx ctx,
            FSharpList<Tuple<Identifier, Property, FSharpOption<PageExtensionLayout>, ImmutableArray<Position>>> views) =>
            List(ctx, views, pa.PageControlEmpty, ViewOf, pa.PageViews);

        Folded<PageViews, TAcc> Views(TCtx ctx, PageViews v) => F(v, pa.PageViewsSection(ctx, ViewList(ctx, v.Item1)));

        /// <summary>
        /// Each analysis view enters an AnalysisViewStep with its identifier and positions, and its
        /// properties fold inside that context.
        /// </summary>
        Folded<AnalysisViews, TAcc> AnalysisViews(TCtx ctx, AnalysisViews v) =>
            F(v, pa.AnalysisViewsSection(ctx, List(ctx, v.Item1, pa.PageControlEmpty, (c, av) =>
            {
                var ac = Enter(c, NodeKind.Declaration, path => NodePath.NewAnalysisViewStep(S(path, av.Identifier, av.Positions)));
                return F(av, pa.AnalysisView(ac, av.Identifier, Properties(ac, av.Properties), P(av.Positions)));
            }, pa.AnalysisViews)));

        /// <summary>
        /// Wraps the chain of control changes of an extension layout.
        /// </summary>
        Folded<PageExtensionLayout, TAcc> ExtensionLayout(TCtx ctx, PageExtensionLayout l) => F(l, pa.PageExtensionLayout(ctx, ControlChanges(ctx, l.Item1)));

        /// <summary>
        /// Change pairs fold both halves in the caller's context. Each change enters a
        /// PageControlChangeStep with an anchor and an identifier list: Add uses its target and an
        /// empty list, Move uses its anchor and the moved names, and Modify uses the modified
        /// control with an empty list.
        /// </summary>
        Folded<ControlChange, TAcc> ControlChanges(TCtx ctx, ControlChange change)
        {
            switch (change)
            {
                case ControlChange.ControlChanges pair:
                    return F(change, pa.ControlChangeSequence(ctx, ControlChanges(ctx, pair.Item1), ControlChanges(ctx, pair.Item2)));
                case ControlChange.ControlChangeItem item:
                {
                    var concrete = item.Item1;
                    var (anchor, more) = concrete switch
                    {
                        ConcreteControlChange.Add add => (add.Item2, FSharpList<Identifier>.Empty),
                        ConcreteControlChange.Move move => (move.Item2, move.Item3),
                        _ => (((ConcreteControlChange.Modify)concrete).Item1, FSharpList<Identifier>.Empty),
                    };
                    var c = Enter(ctx, NodeKind.Declaration, path => NodePath.NewPageControlChangeStep(S(path, new PageControlChangeStep(anchor, more), item.Item2)));
                    // The folds per kind: added controls fold as controls, moved names as an
                    // identifier list, and modified controls as properties; the first item of Add
                    // and Move is passed unfolded.
                    TAcc result = concrete switch
                    {
                        ConcreteControlChange.Add add => pa.AddControls(c, add.Item1, Id(c, add.Item2), Controls(c, add.Item3)),
                        ConcreteControlChange.Move move => pa.MoveControls(c, move.Item1, Id(c, move.Item2), Ids(c, move.Item3)),
                        ConcreteControlChange.Modify modify => pa.ModifyControl(c, Id(c, modify.Item1), Properties(c, modify.Item2)),
                        _ => pa.ControlChangeEmpty(c),
                    };
                    // The concrete change's result is wrapped with the concrete change as its
                    // source and combined in the change's context.
                    return F(change, pa.ConcreteControlChange(c, F(concrete, result), P(item.Item2)));
                }
                default:
                    return F(change, pa.ControlChangeEmpty(ctx));
            }
        }

        Folded<PageExtensionActions, TAcc> ExtensionActions(TCtx ctx, PageExtensionActions a) => F(a, pa.PageExtensionActions(ctx, ActionChanges(ctx, a.Item1)));

        /// <summary>
        /// Mirrors ControlChanges for actions: the same anchor and name-list rule, an
        /// ActionChangeStep, and added actions folded through Actions.
        /// </summary>
        Folded<ActionChange, TAcc> ActionChanges(TCtx ctx, ActionChange change)
        {
            switch (change)
            {
                case ActionChange.ActionChanges pair:
                    return F(change, pa.ActionChangeSequence(ctx, ActionChanges(ctx, pair.Item1), ActionChanges(ctx, pair.Item2)));
                case ActionChange.ActionChangeItem item:
                {
                    var concrete = item.Item1;
                    var (anchor, more) = concrete switch
                    {
                        ConcreteActionChange.Add add => (add.Item2, FSharpList<Identifier>.Empty),
                        ConcreteActionChange.Move move => (move.Item2, move.Item3),
                        _ => (((ConcreteActionChange.Modify)concrete).Item1, FSharpList<Identifier>.Empty),
                    };
                    var c = Enter(ctx, NodeKind.Declaration, path => NodePath.NewPageActionChangeStep(S(path, new PageActionChangeStep(anchor, more), item.Item2)));
                    TAcc result = concrete switch
                    {
                        ConcreteActionChange.Add add => pa.AddActions(c, add.Item1, Id(c, add.Item2), Actions(c, add.Item3)),
                        ConcreteActionChange.Move move => pa.MoveActions(c, move.Item1, Id(c, move.Item2), Ids(c, move.Item3)),
                        ConcreteActionChange.Modify modify => pa.ModifyAction(c, Id(c, modify.Item1), Properties(c, modify.Item2)),
                        _ => pa.ActionChangeEmpty(c),
                    };
                    return F(change, pa.ConcreteActionChange(c, F(concrete, result), P(item.Item2)));
                }
                default:
                    return F(change, pa.ActionChangeEmpty(ctx));
            }
        }

        Folded<PageExtensionViews, TAcc> ExtensionViews(TCtx ctx, PageExtensionViews v) => F(v, pa.PageExtensionViews(ctx, ViewChanges(ctx, v.Item1)));

        /// <summary>
        /// Mirrors ControlChanges for views. The step passes the anchor twice, as its first and
        /// third arguments.
        /// </summary>
        Folded<ViewChange, TAcc> ViewChanges(TCtx ctx, ViewChange change)
        {
            switch (change)
            {
                case ViewChange.ViewChanges pair:
                    return F(change, pa.ViewChangeSequence(ctx, ViewChanges(ctx, pair.Item1), ViewChanges(ctx, pair.Item2)));
                case ViewChange.ViewChangeItem item:
                {
                    var concrete = item.Item1;
                    var (anchor, more) = concrete switch
                    {
                        ConcreteViewChange.AddView add => (add.Item2, FSharpList<Identifier>.Empty),
                        ConcreteViewChange.MoveView move => (move.Item2, move.Item3),
                        _ => (((ConcreteViewChange.ModifyView)concrete).Item1, FSharpList<Identifier>.Empty),
                    };
                    var c = Enter(ctx, NodeKind.Declaration, path => NodePath.NewPageViewChangeStep(S(path, new PageViewChangeStep(anchor, more, anchor), item.Item2)));
                    TAcc result = concrete switch
                    {
                        ConcreteViewChange.AddView add => pa.AddViews(c, add.Item1, OptId(c, Some(add.Item2)), ViewList(c, add.Item3), add.Item2),
                        ConcreteViewChange.MoveView move => pa.MoveViews(c, move.Item1, OptId(c, Some(move.Item2)), Ids(c, move.Item3), move.Item2),
                        ConcreteViewChange.ModifyView modify => pa.ModifyView(c, Id(c, modify.Item1), Properties(c, modify.Item2)),
                        _ => pa.ViewChangeEmpty(c),
                    };
                    return F(change, pa.ConcreteViewChange(c, F(concrete, result), P(item.Item2)));
                }
                default:
                    return F(change, pa.ViewChangeEmpty(ctx));
            }
        }

        /// <summary>A request page: its keyword's step, properties, layout, actions and code.</summary>
        Folded<Tuple<Property, FSharpOption<PageLayout>, FSharpOption<PageActions>, Tuple<FSharpList<VariableDeclarations>, ProcedureDeclaration, EventDeclaration, ImmutableArray<Position>>, Identifier, ImmutableArray<Position>>, TAcc> RequestPage(TCtx ctx,
            Tuple<Property, FSharpOption<PageLayout>, FSharpOption<PageActions>, Tuple<FSharpList<VariableDeclarations>, ProcedureDeclaration, EventDeclaration, ImmutableArray<Position>>, Identifier, ImmutableArray<Position>> rp)
        {
            // The request page enters a RequestPageStep named by its keyword identifier.
            // Properties, optional layout, optional actions and code then fold inside it, in that
            // order.
            var c = Enter(ctx, NodeKind.Declaration, path => NodePath.NewRequestPageStep(S(path, rp.Item5.Name, rp.Item6)));
            return F(rp, pa.PageSections(c, Properties(c, rp.Item1), rp.Item2 == null ? null : Some(Layout(c, rp.Item2.Value)),
                rp.Item3 == null ? null : Some(ActionsSection(c, rp.Item3.Value)), Code(c, rp.Item4), rp.Item5, P(rp.Item6)));
        }

        /// <summary>A report extension's request page: its keyword's step, properties, layout and
        /// action changes and code.</summary>
        Folded<Tuple<Property, FSharpOption<PageExtensionLayout>, FSharpOption<PageExtensionActions>, Tuple<FSharpList<VariableDeclarations>, ProcedureDeclaration, EventDeclaration, ImmutableArray<Position>>, Identifier, ImmutableArray<Position>>, TAcc> RequestPageExtension(TCtx ctx,
            Tuple<Property, FSharpOption<PageExtensionLayout>, FSharpOption<PageExtensionActions>, Tuple<FSharpList<VariableDeclarations>, ProcedureDeclaration, EventDeclaration, ImmutableArray<Position>>, Identifier, ImmutableArray<Position>> rp)
        {
            // Same as RequestPage, but with extension layout and action changes in place of layout
            // and actions.
            var c = Enter(ctx, NodeKind.Declaration, path => NodePath.NewRequestPageStep(S(path, rp.Item5.Name, rp.Item6)));
            return F(rp, pa.PageExtensionSections(c, Properties(c, rp.Item1), rp.Item2 == null ? null : Some(ExtensionLayout(c, rp.Item2.Value)),
                rp.Item3 == null ? null : Some(ExtensionActions(c, rp.Item3.Value)), Code(c, rp.Item4), rp.Item5, P(rp.Item6)));
        }

        // ---- reports ----------------------------------------------------------------------------------

        Folded<DataSet, TAcc> DataSet(TCtx ctx, DataSet d) => F(d, re.DataSet(ctx, DataItems(ctx, d.Item1), P(d.Item2)));

        /// <summary>
        /// Data item pairs fold both halves in the caller's context. Each data item enters a
        /// ReportDataItemStep with its name and positions, passes its second item unfolded, and
        /// folds its elements before its properties.
        /// </summary>
        Folded<ReportDataItems, TAcc> DataItems(TCtx ctx, ReportDataItems items)
        {
            switch (items)
            {
                case ReportDataItems.DataItems pair:
                    return F(items, re.DataItemSequence(ctx, DataItems(ctx, pair.Item1), DataItems(ctx, pair.Item2)));
                case ReportDataItems.DataItem item:
                {
                    var c = Enter(ctx, NodeKind.Declaration, path => NodePath.NewReportDataItemStep(S(path, item.Item1, item.Item5)));
                    return F(items, re.DataItem(c, item.Item1, item.Item2, DataItemElements(c, item.Item3), Properties(c, item.Item4), P(item.Item5)));
                }
                default:
                    return F(items, re.DataItemEmpty(ctx));
            }
        }

        /// <summary>
        /// Element pairs and single elements enter no context. Each element is either columns or
        /// nested data items; nested data items enter their own steps, so a child data item's path
        /// runs through its parent's.
        /// </summary>
        Folded<ReportDataItemElement, TAcc> DataItemElements(TCtx ctx, ReportDataItemElement e)
        {
            switch (e)
            {
                case ReportDataItemElement.DataItemElements pair:
                    return F(e, re.DataItemElementSequence(ctx, DataItemElements(ctx, pair.Item1), DataItemElements(ctx, pair.Item2)));
                case ReportDataItemElement.Element element:
                {
                    var inner = element.Item switch
                    {
                        ReportElement.ColumnElement columns => Columns(ctx, columns.Item).Result,
                        ReportElement.DataItemElement items => DataItems(ctx, items.Item).Result,
                        _ => re.DataItemElementEmpty(ctx),
                    };
                    // The inner result is wrapped with the element as its source, and then
                    // combined once more as a data item element.
                    return F(e, re.DataItemElement(ctx, F(element.Item, inner)));
                }
                default:
                    return F(e, re.DataItemElementEmpty(ctx));
            }
        }

        /// <summary>
        /// Column pairs fold both halves in the caller's context. Each column enters a
        /// ReportColumnStep and folds its source expression and then its properties, with the
        /// fourth item passed unfolded.
        /// </summary>
        Folded<ReportColumns, TAcc> Columns(TCtx ctx, ReportColumns columns)
        {
            switch (columns)
            {
                case ReportColumns.Columns pair:
                    return F(columns, re.ColumnSequence(ctx, Columns(ctx, pair.Item1), Columns(ctx, pair.Item2)));
                case ReportColumns.Column column:
                {
                    var c = Enter(ctx, NodeKind.Declaration, path => NodePath.NewReportColumnStep(S(path, column.Item1, column.Item5)));
                    return F(columns, re.Column(c, column.Item1, Exp(c, column.Item2), Properties(c, column.Item3), column.Item4, P(column.Item5)));
                }
                default:
                    return F(columns, re.ColumnEmpty(ctx));
            }
        }

        Folded<Rendering, TAcc> Rendering(TCtx ctx, Rendering r) => F(r, re.Rendering(ctx, Layouts(ctx, r.Item1)));

        /// <summary>
        /// Layout pairs fold both halves in the caller's context. Each layout enters a
        /// ReportLayoutStep by name with no positions and folds its properties.
        /// </summary>
        Folded<ReportLayout, TAcc> Layouts(TCtx ctx, ReportLayout l)
        {
            switch (l)
            {
                case ReportLayout.Layouts pair:
                    return F(l, re.LayoutSequence(ctx, Layouts(ctx, pair.Item1), Layouts(ctx, pair.Item2)));
                case ReportLayout.Layout layout:
                {
                    var c = Enter(ctx, NodeKind.Declaration, path => NodePath.NewReportLayoutStep(S(path, layout.Item1, None)));
                    return F(l, re.Layout(c, layout.Item1, Properties(c, layout.Item2)));
                }
                default:
                    return F(l, re.LayoutEmpty(ctx));
            }
        }

        Folded<Labels, TAcc> Labels(TCtx ctx, Labels l) => F(l, re.Labels(ctx, ReportLabels(ctx, l.Item1), P(l.Item2)));

        /// <summary>
        /// Both plain and multi-language labels enter a ReportLabelStep with their name and
        /// positions; their values are passed unfolded.
        /// </summary>
        Folded<ReportLabel, TAcc> ReportLabels(TCtx ctx, ReportLabel l)
        {
            switch (l)
            {
                case ReportLabel.ReportLabels pair:
                    return F(l, re.LabelSequence(ctx, ReportLabels(ctx, pair.Item1), ReportLabels(ctx, pair.Item2)));
                case ReportLabel.Label label:
                {
                    var c = Enter(ctx, NodeKind.Declaration, path => NodePath.NewReportLabelStep(S(path, label.Item1, label.Item4)));
                    return F(l, re.Label(c, label.Item1, label.Item2, label.Item3, P(label.Item4)));
                }
                case ReportLabel.MultiLanguageLabel label:
                {
                    var c = Enter(ctx, NodeKind.Declaration, path => NodePath.NewReportLabelStep(S(path, label.Item1, label.Item3)));
                    return F(l, re.MultiLanguageLabel(c, label.Item1, label.Item2, P(label.Item3)));
                }
                default:
                    return F(l, re.LabelEmpty(ctx));
            }
        }

        /// <summary>
        /// The changes section has no combiner of its own; it returns the chain's result with the
        /// section as the source.
        /// </summary>
        Folded<DataSetChanges, TAcc> DataSetChanges(TCtx ctx, DataSetChanges d) => F(d, DataSetChange(ctx, d.Item1).Result);

        /// <summary>
        /// Change pairs fold both halves in the caller's context. Each kind of change enters its
        /// own step with the item's positions, and the outer DataSetChange combiner runs in ctx
        /// rather than in that step's context.
        /// </summary>
        Folded<DataSetChange, TAcc> DataSetChange(TCtx ctx, DataSetChange change)
        {
            switch (change)
            {
                case Syntax.DataSetChange.DataSetChangePair pair:
                    return F(change, re.DataSetChangeSequence(ctx, DataSetChange(ctx, pair.Item1), DataSetChange(ctx, pair.Item2)));
                case Syntax.DataSetChange.DataSetChangeItem item:
                {
                    var concrete = item.Item1;
                    TAcc result;
                    switch (concrete)
                    {
                        case ConcreteDataSetChange.AddColumns add:
                        {
                            var c = Enter(ctx, NodeKind.Declaration, path => NodePath.NewReportAddColumnsStep(S(path, add.Item1, item.Item2)));
                            // Added columns fold inside the step for the anchor they are added to.
                            result = re.AddColumns(c, Id(c, add.Item1), Columns(c, add.Item2));
                            break;
                        }
                        case ConcreteDataSetChange.AddDataItems add:
                        {
                            var c = Enter(ctx, NodeKind.Declaration, path => NodePath.NewReportAddDataItemsStep(S(path, new ReportAddDataItemsStep(add.Item1, add.Item2), item.Item2)));
                            // The step records both of the change's first two items; the first is
                            // also passed unfolded.
                            result = re.AddDataItems(c, add.Item1, Id(c, add.Item2), DataItems(c, add.Item3));
                            break;
                        }
                        case ConcreteDataSetChange.Modify modify:
                        {
                            var c = Enter(ctx, NodeKind.Declaration, path => NodePath.NewReportModifyElementStep(S(path, modify.Item1, item.Item2)));
                            result = re.ModifyDataSetElement(c, Id(c, modify.Item1), Properties(c, modify.Item2));
                            break;
                        }
                        default:
                            result = re.DataSetChangeEmpty(ctx);
                            break;
                    }
                    return F(change, re.DataSetChange(ctx, F(concrete, result), P(item.Item2)));
                }
                default:
                    return F(change, re.DataSetChangeEmpty(ctx));
            }
        }

        // ---- tables -----------------------------------------------------------------------------------

        Folded<Keys, TAcc> Keys(TCtx ctx, Keys k) => F(k, ta.Keys(ctx, Key(ctx, k.Item1), P(k.Item2)));

        /// <summary>
        /// Key pairs fold both halves in the caller's context. Each key enters a KeyStep naming the
        /// key node, passes its first two items unfolded, and folds its field list before its
        /// properties.
        /// </summary>
        Folded<Key, TAcc> Key(TCtx ctx, Key k)
        {
            switch (k)
            {
                case Syntax.Key.KeyPair pair:
                    return F(k, ta.KeySequence(ctx, Key(ctx, pair.Item1), Key(ctx, pair.Item2)));
                case Syntax.Key.KeyDefinition key:
                {
                    var c = Enter(ctx, NodeKind.Declaration, path => NodePath.NewKeyStep(S(path, k, key.Item5)));
                    return F(k, ta.Key(c, key.Item1, key.Item2, Ids(c, key.Item3), Properties(c, key.Item4), P(key.Item5)));
                }
                default:
                    return F(k, ta.KeyEmpty(ctx));
            }
        }

        /// <summary>
        /// Passes the table-extension flag down to every field in the chain.
        /// </summary>
        Folded<Fields, TAcc> Fields(TCtx ctx, Fields f, bool extension) => F(f, ta.Fields(ctx, Field(ctx, f.Item1, extension), P(f.Item2)));

        Folded<Field, TAcc> Field(TCtx ctx, Field f, bool extension)
        {
            switch (f)
            {
                case Syntax.Field.FieldPair pair:
                    return F(f, ta.FieldSequence(ctx, Field(ctx, pair.Item1, extension), Field(ctx, pair.Item2, extension)));
                case Syntax.Field.FieldDefinition field:
                {
                    // The field header is a four-part tuple; its second part is not passed on to
                    // the field combiner.
                    var (no, _, name, type) = field.Item1;
                    // In a table extension, field number 0 marks a modified field: it enters a
                    // FieldModificationStep by name, and its type is not folded. In a plain table,
                    // number 0 is folded as an ordinary field.
                    if (extension && no == 0)
                    {
                        // A field a table extension modifies (modify("Name") { ... }).
                        var m = Enter(ctx, NodeKind.Declaration, path => NodePath.NewFieldModificationStep(S(path, name, field.Item3)));
                        return F(f, ta.FieldModification(m, Id(m, name), Properties(m, field.Item2), P(field.Item3)));
                    }
                    var c = Enter(ctx, NodeKind.Declaration, path => NodePath.NewFieldStep(S(path, field.Item1, field.Item3)));
                    // The combiner gets the header rebuilt as (number, name, type) and the type
                    // folded inside the field's FieldStep context.
                    return F(f, ta.Field(c, Tuple.Create(no, name, type), Type(c, type), Properties(c, field.Item2), P(field.Item3)));
                }
                default:
                    // The field chain reuses KeyEmpty for cases that are neither pair nor
                    // definition.
                    return F(f, ta.KeyEmpty(ctx));
            }
        }

        Folded<FieldGroups, TAcc> FieldGroups(TCtx ctx, FieldGroups g) => F(g, ta.FieldGroups(ctx, FieldGroup(ctx, g.Item1), P(g.Item2)));

        /// <summary>
        /// Group pairs fold both halves in the caller's context. Each group enters a FieldGroupStep
        /// and folds its field names and then its properties; null is passed as the combiner's
        /// second argument.
        /// </summary>
        Folded<FieldGroup, TAcc> FieldGroup(TCtx ctx, FieldGroup g)
        {
            switch (g)
            {
                case Syntax.FieldGroup.FieldGroupPair pair:
                    return F(g, ta.FieldGroupSequence(ctx, FieldGroup(ctx, pair.Item1), FieldGroup(ctx, pair.Item2)));
                case Syntax.FieldGroup.FieldGroupDefinition group:
                {
                    var c = Enter(ctx, NodeKind.Declaration, path => NodePath.NewFieldGroupStep(S(path, g, group.Item4)));
                    return F(g, ta.FieldGroup(c, null, group.Item1, Ids(c, group.Item2), Properties(c, group.Item3), P(group.Item4)));
                }
                default:
                    return F(g, ta.FieldGroupEmpty(ctx));
            }
        }

        /// <summary>
        /// Only SystemFields.All yields the fields of SystemField.All, in that order; any other
        /// setting gives an empty list that folds to KeyEmpty. No system field enters a context.
        /// </summary>
        Folded<FSharpList<SystemField>, TAcc> SystemFieldList(TCtx ctx) =>
            List(ctx, systemFields == SystemFields.All ? ListModule.OfSeq(SystemField.All) : FSharpList<SystemField>.Empty, ta.KeyEmpty,
                (c, sf) => F(sf, ta.SystemField(c, sf)), ta.SystemFields);

        // ---- queries, xmlports, enums, dotnet -------------------------------------------------------

        Folded<QueryElements, TAcc> QueryElements(TCtx ctx, QueryElements e) => F(e, qu.QueryElements(ctx, QueryElement(ctx, e.Item1, Identifier.Of("")), P(e.Item2)));

        /// <summary>
        /// The dataItem argument carries the name of the enclosing data item down the chain; at the
        /// top level it is an identifier made from empty text.
        /// </summary>
        Folded<QueryElement, TAcc> QueryElement(TCtx ctx, QueryElement e, Identifier dataItem)
        {
            switch (e)
            {
                case Syntax.QueryElement.QueryElementPair pair:
                    return F(e, qu.QueryElementSequence(ctx, QueryElement(ctx, pair.Item1, dataItem), QueryElement(ctx, pair.Item2, dataItem)));
                case Syntax.QueryElement.QueryElementItem item:
                    // Each item folds its abstract element through the overload below, with the
                    // item as the source.
                    return F(e, qu.QueryElement(ctx, F(item.Item1, QueryElement(ctx, item.Item1, dataItem)), P(item.Item2)));
                default:
                    return F(e, qu.QueryElementEmpty(ctx));
            }
        }

        /// <summary>
        /// Dispatches on the element kind, and each kind enters its own step with its own
        /// positions.
        /// </summary>
        TAcc QueryElement(TCtx ctx, AbstractQueryElement e, Identifier dataItem)
        {
            switch (e)
            {
                case AbstractQueryElement.QueryDataItem d:
                {
                    var c = Enter(ctx, NodeKind.Declaration, path => NodePath.NewQueryDataItemStep(S(path, d.Item1, d.Item5)));
                    // Children of a data item receive this data item's name, so columns nested
                    // under it record it in their steps.
                    return qu.QueryDataItem(c, d.Item1, d.Item2, QueryElement(c, d.Item3, d.Item1), Properties(c, d.Item4), P(d.Item5));
                }
                case AbstractQueryElement.QueryColumn column:
                {
                    // The aggregation method is the first enum-literal property named Method,
                    // matched case-insensitively; its text becomes an identifier, and it is None
                    // when no such property is present.
                    var method = column.Item3.SimpleProperties().OfType<Property.EnumLiteralProperty>()
                        .FirstOrDefault(p => string.Equals(p.Item1.Name, "Method", StringComparison.OrdinalIgnoreCase)) is { } m ? Some(Identifier.Of(m.Item2)) : null;
                    // The column's step records the column name, its enclosing data item, its
                    // optional second item, and the method found above.
                    var c = Enter(ctx, NodeKind.Declaration, path => NodePath.NewQueryColumnStep(S(path, new QueryColumnStep(column.Item1, dataItem, column.Item2, method), column.Item4)));
                    return qu.QueryColumn(c, column.Item1, OptId(c, column.Item2), Properties(c, column.Item3), P(column.Item4));
                }
                case AbstractQueryElement.QueryFilter filter:
                {
                    var c = Enter(ctx, NodeKind.Declaration, path => NodePath.NewQueryFilterStep(S(path, filter.Item1, filter.Item4)));
                    // A filter folds its second item as an identifier, then its properties.
                    return qu.QueryFilter(c, filter.Item1, Id(c, filter.Item2), Properties(c, filter.Item3), P(filter.Item4));
                }
                default:
                    return qu.QueryElementEmpty(ctx);
            }
        }

        /// <summary>
        /// Wraps the node chain of the schema with the schema's positions.
        /// </summary>
        Folded<XmlPortSchema, TAcc> Schema(TCtx ctx, XmlPortSchema s) => F(s, xp.XmlPortSchema(ctx, XmlPortNodes(ctx, s.Item1), P(s.Item2)));

        /// <summary>
        /// Node pairs fold both halves in the caller's context. Each item passes its positions to
        /// XmlPortNode so that the element's step gets them.
        /// </summary>
        Folded<XmlPortNode, TAcc> XmlPortNodes(TCtx ctx, XmlPortNode n)
        {
            switch (n)
            {
                case Syntax.XmlPortNode.XmlPortNodePair pair:
                    return F(n, xp.XmlPortNodeSequence(ctx, XmlPortNodes(ctx, pair.Item1), XmlPortNodes(ctx, pair.Item2)));
                case Syntax.XmlPortNode.XmlPortNodeItem item:
                    return F(n, xp.XmlPortNode(ctx, F(item.Item1, XmlPortNode(ctx, item.Item1, item.Item2)), P(item.Item2)));
                default:
                    return F(n, xp.XmlPortNodeEmpty(ctx));
            }
        }

        /// <summary>
        /// Each node kind enters its own step using the positions of the enclosing item. Table,
        /// text and field elements fold their child nodes inside that step, so nested elements nest
        /// their paths; attributes have no child nodes.
        /// </summary>
        TAcc XmlPortNode(TCtx ctx, AbstractXmlPortNode n, ImmutableArray<Position> positions)
        {
            switch (n)
            {
                case AbstractXmlPortNode.TableElement t:
                {
                    var c = Enter(ctx, NodeKind.Declaration, path => NodePath.NewXmlPortTableElementStep(S(path, t.Item1, positions)));
                    return xp.XmlPortTableElement(c, t.Item1, t.Item2, XmlPortNodes(c, t.Item3), Properties(c, t.Item4));
                }
                case AbstractXmlPortNode.TextElement t:
                {
                    var c = Enter(ctx, NodeKind.Declaration, path => NodePath.NewXmlPortTextElementStep(S(path, t.Item1, positions)));
                    return xp.XmlPortTextElement(c, t.Item1, XmlPortNodes(c, t.Item2), Properties(c, t.Item3));
                }
                case AbstractXmlPortNode.FieldElement f:
                {
                    var c = Enter(ctx, NodeKind.Declaration, path => NodePath.NewXmlPortFieldElementStep(S(path, f.Item1, positions)));
                    // The field element's source expression is folded first, and its fifth item is
                    // passed unfolded.
                    return xp.XmlPortFieldElement(c, f.Item1, Exp(c, f.Item2), XmlPortNodes(c, f.Item3), Properties(c, f.Item4), f.Item5);
                }
                case AbstractXmlPortNode.TextAttribute a:
                {
                    var c = Enter(ctx, NodeKind.Declaration, path => NodePath.NewXmlPortTextAttributeStep(S(path, a.Item1, positions)));
                    return xp.XmlPortTextAttribute(c, a.Item1, Properties(c, a.Item2));
                }
                case AbstractXmlPortNode.FieldAttribute a:
                {
                    var c = Enter(ctx, NodeKind.Declaration, path => NodePath.NewXmlPortFieldAttributeStep(S(path, a.Item1, positions)));
                    return xp.XmlPortFieldAttribute(c, a.Item1, Exp(c, a.Item2), Properties(c, a.Item3), a.Item4);
                }
                default:
                    return xp.XmlPortNodeEmpty(ctx);
            }
        }

        /// <summary>
        /// Value pairs fold both halves in the caller's context. Each value enters an EnumValueStep
        /// naming the value node, passes its first two items unfolded, and folds its properties.
        /// </summary>
        Folded<EnumValue, TAcc> EnumValues(TCtx ctx, EnumValue v)
        {
            switch (v)
            {
                case EnumValue.EnumValuePair pair:
                    return F(v, en.EnumValueSequence(ctx, EnumValues(ctx, pair.Item1), EnumValues(ctx, pair.Item2)));
                case EnumValue.EnumValueDefinition value:
                {
                    var c = Enter(ctx, NodeKind.Declaration, path => NodePath.NewEnumValueStep(S(path, v, value.Item4)));
                    return F(v, en.EnumValue(c, value.Item1, value.Item2, Properties(c, value.Item3), P(value.Item4)));
                }
                default:
                    return F(v, en.EnumValueEmpty(ctx));
            }
        }

        /// <summary>
        /// Assembly pairs fold both halves in the caller's context. Each assembly enters a
        /// DotNetAssemblyStep and folds its properties before its type declarations.
        /// </summary>
        Folded<DotNetAssembly, TAcc> Assemblies(TCtx ctx, DotNetAssembly a)
        {
            switch (a)
            {
                case DotNetAssembly.Assemblies pair:
                    return F(a, dn.AssemblySequence(ctx, Assemblies(ctx, pair.Item1), Assemblies(ctx, pair.Item2)));
                case DotNetAssembly.Assembly assembly:
                {
                    var c = Enter(ctx, NodeKind.Declaration, path => NodePath.NewDotNetAssemblyStep(S(path, assembly.Item1, assembly.Item4)));
                    return F(a, dn.Assembly(c, assembly.Item1, Properties(c, assembly.Item2), TypeDeclarations(c, assembly.Item3), P(assembly.Item4)));
                }
                default:
                    return F(a, dn.AssemblyEmpty(ctx));
            }
        }

        /// <summary>
        /// Type declarations enter a DotNetTypeStep built from their first and third items; the
        /// first three items are passed unfolded and the properties are folded.
        /// </summary>
        Folded<DotNetTypeDeclaration, TAcc> TypeDeclarations(TCtx ctx, DotNetTypeDeclaration t)
        {
            switch (t)
            {
                case DotNetTypeDeclaration.TypeDeclarations pair:
                    return F(t, dn.TypeDeclarationSequence(ctx, TypeDeclarations(ctx, pair.Item1), TypeDeclarations(ctx, pair.Item2)));
                case DotNetTypeDeclaration.TypeDeclaration type:
                {
                    var c = Enter(ctx, NodeKind.Declaration, path => NodePath.NewDotNetTypeStep(S(path, new DotNetTypeStep(type.Item1, type.Item3), type.Item5)));
                    return F(t, dn.TypeDeclaration(c, type.Item1, type.Item2, type.Item3, Properties(c, type.Item4), P(type.Item5)));
                }
                default:
                    return F(t, dn.TypeDeclarationEmpty(ctx));
            }
        }

        // ---- objects ----------------------------------------------------------------------------------

        FSharpOption<Folded<T, TAcc>> Opt<T>(FSharpOption<T> value, Func<T, Folded<T, TAcc>> fold) =>
            value == null ? null : Some(fold(value.Value));

        /// <summary>
        /// The object enters an ObjectStep carrying its one position. Its merged properties fold
        /// under a further RootPropertiesStep, while every other section folds directly in the
        /// object context c.
        /// </summary>
        public TAcc Object(TCtx ctx, AlObject o)
        {
            var c = Enter(ctx, NodeKind.Declaration, path => NodePath.NewObjectStep(S(path, o, ImmutableArray.Create(o.Position))));
            // An object's triggers are folded as its properties, as a field's are.
            var properties = o.Triggers.IsNoProperties ? o.Properties
                : o.Properties.IsNoProperties ? o.Triggers
                : Property.NewProperties(Tuple.Create(o.Properties, o.Triggers, None));
            // The merged list holds the properties before the triggers when both are present,
            // joined as one pair with no positions, so property combiners see the triggers last.
            var pc = Enter(c, NodeKind.Property, path => NodePath.NewRootPropertiesStep(S(path, properties, None)));
            // Folded once and reused by whichever object combiner runs below; it is also the
            // result for object kinds with no case of their own.
            var props = Properties(pc, properties);
            var code = CodeOf(o);
            // A missing object id is passed as 0.
            int id = o.Id.IsSome ? o.Id.Item : 0;
            string name = o.Identifier.Name;
            var position = ImmutableArray.Create(o.Position);
            // A missing extends target is passed as null.
            var extends = o.Extends?.Value;
            // Fields and keys are wrapped with no positions for every object, but only tables and
            // table extensions fold them.
            var fields = new Fields(o.Fields, None);
            var keys = new Keys(o.Keys, None);
            // Field groups are None when the object has none, so Opt skips them.
            var groups = o.FieldGroups.IsNoFieldGroups ? null : Some(new FieldGroups(o.FieldGroups, None));

            // Each object kind folds only the sections it has. Most kinds call a body combiner on
            // those sections first and then the object combiner, with a tuple of the raw sections
            // as the body's source.
            switch (o.ObjectType)
            {
                case ObjectType.Codeunit:
                    // A codeunit body holds its properties and its code; the implemented
                    // interfaces are passed unfolded.
                    return ob.Codeunit(c, id, name, o.Implements, F(Tuple.Create(properties, code), ob.CodeunitBody(c, props, Code(c, code))), position);
                case ObjectType.Interface:
                    // An interface folds its procedures only, without variables or events, so the
                    // procedure combiners see its declarations directly.
                    return ob.Interface(c, name, o.Implements, F(Tuple.Create(properties, o.Procedures), ob.InterfaceBody(c, props, Procedures(c, o.Procedures))), position);
                case ObjectType.Page:
                {
                    // Each optional page section is folded only when present, because Opt returns
                    // None otherwise.
                    var body = ob.PageBody(c, props, Opt(o.Layout, l => Layout(c, l)), Opt(o.Actions, a => ActionsSection(c, a)),
                        Opt(o.Views, v => Views(c, v)), Opt(o.AnalysisViews, v => AnalysisViews(c, v)), Code(c, code));
                    return ob.Page(c, id, name, F(Tuple.Create(properties, o.Layout, o.Actions, o.Views, o.AnalysisViews, code), body), position);
                }
                case ObjectType.PageExtension:
                {
                    // A page extension passes null where analysis views would go, and the same
                    // null appears in the body's source tuple.
                    var body = ob.PageExtensionBody(c, props, Opt(o.ExtensionLayout, l => ExtensionLayout(c, l)), Opt(o.ExtensionActions, a => ExtensionActions(c, a)),
                        Opt(o.ExtensionViews, v => ExtensionViews(c, v)), null, Code(c, code));
                    return ob.PageExtension(c, id, name, extends, F(Tuple.Create(properties, o.ExtensionLayout, o.ExtensionActions, o.ExtensionViews, (FSharpOption<PageExtensionAnalysisViews>)null, code), body), position);
                }
                case ObjectType.PageCustomization:
                {
                    // A page customization has no code section, so no variables, procedures or
                    // events are folded.
                    var body = ob.PageCustomizationBody(c, props, Opt(o.ExtensionLayout, l => ExtensionLayout(c, l)), Opt(o.ExtensionActions, a => ExtensionActions(c, a)),
                        Opt(o.ExtensionViews, v => ExtensionViews(c, v)), null);
                    return ob.PageCustomization(c, name, extends, F(Tuple.Create(properties, o.ExtensionLayout, o.ExtensionActions, o.ExtensionViews, (FSharpOption<PageExtensionAnalysisViews>)null), body), position);
                }
                case ObjectType.Report:
                {
                    var body = ob.ReportBody(c, props, Opt(o.DataSet, d => DataSet(c, d)), Opt(o.RequestPage, r => RequestPage(c, r)),
                        Opt(o.Rendering, r => Rendering(c, r)), Opt(o.Labels, l => Labels(c, l)), Code(c, code));
                    return ob.Report(c, id, name, F(Tuple.Create(properties, o.DataSet, o.RequestPage, o.Rendering, o.Labels, code), body), position);
                }
                case ObjectType.ReportExtension:
                {
                    // Report extensions fold data set changes and request page changes in place of
                    // a data set and request page; rendering and labels fold as in reports.
                    var body = ob.ReportExtensionBody(c, props, Opt(o.DataSetChanges, d => DataSetChanges(c, d)), Opt(o.RequestPageExtension, r => RequestPageExtension(c, r)),
                        Opt(o.Rendering, r => Rendering(c, r)), Opt(o.Labels, l => Labels(c, l)), Code(c, code));
                    var source = Tuple.Create(properties, o.DataSetChanges, o.RequestPageExtension, o.Rendering, o.Labels, code);
                    return ob.ReportExtension(c, id, name, extends, F(source, body), position);
                }
                case ObjectType.Table:
                case ObjectType.TableExtension:
                {
                    // Tables and table extensions share one body. The flag switches number-0
                    // fields to modifications, and only plain tables receive the system fields.
                    bool extension = o.ObjectType == ObjectType.TableExtension;
                    var body = ob.TableBody(c, props, Fields(c, fields, extension), Keys(c, keys), Opt(groups, g => FieldGroups(c, g)), Code(c, code));
                    var folded = F(Tuple.Create(properties, fields, keys, groups, code), body);
                    return extension
                        ? ob.TableExtension(c, id, name, extends, folded, position)
                        : ob.Table(c, id, name, folded, SystemFieldList(c), position);
                }
                case ObjectType.Query:
                {
                    // Missing query elements become NoQueryElements with no positions, so
                    // QueryElements always runs for a query.
                    var elements = o.Elements?.Value ?? new QueryElements(Syntax.QueryElement.NoQueryElements, None);
                    var body = ob.QueryBody(c, props, QueryElements(c, elements), Code(c, code));
                    return ob.Query(c, id, name, F(Tuple.Create(properties, elements, code), body), position);
                }
                case ObjectType.XmlPort:
                {
                    // An XmlPort folds its optional schema and request page, then its code.
                    var body = ob.XmlPortBody(c, props, Opt(o.Schema, s => Schema(c, s)), Opt(o.RequestPage, r => RequestPage(c, r)), Code(c, code));
                    return ob.XmlPort(c, id, name, F(Tuple.Create(properties, o.Schema, o.RequestPage, code), body), position);
                }
                case ObjectType.ControlAddIn:
                {
                    // A control add-in folds procedures and events but not object variables.
                    var body = ob.ControlAddInBody(c, props, Procedures(c, o.Procedures), Events(c, o.Events));
                    return ob.ControlAddIn(c, name, F(Tuple.Create(properties, o.Procedures, o.Events), body), position);
                }
                case ObjectType.Enum:
                case ObjectType.EnumExtension:
                {
                    // Enums and enum extensions share one body; an enum also passes its
                    // implemented interfaces, and an extension passes its extends target.
                    var folded = F(Tuple.Create(properties, o.EnumValues), ob.EnumBody(c, props, EnumValues(c, o.EnumValues)));
                    return o.ObjectType == ObjectType.Enum
                        ? ob.Enum(c, id, name, o.Implements, folded, position)
                        : ob.EnumExtension(c, id, name, extends, folded, position);
                }
                // Profiles, permission sets and entitlements, with their extensions, have no body
                // combiner: their object combiner receives the folded properties directly.
                case ObjectType.Profile:
                    return ob.Profile(c, name, props, position);
                case ObjectType.ProfileExtension:
                    return ob.ProfileExtension(c, name, extends, props, position);
                case ObjectType.PermissionSet:
                    return ob.PermissionSet(c, id, name, props, position);
                case ObjectType.PermissionSetExtension:
                    return ob.PermissionSetExtension(c, id, name, extends, props, position);
                case ObjectType.Entitlement:
                    return ob.Entitlement(c, name, props, position);
                case ObjectType.DotNet:
                    // A .NET object folds its assemblies and their type declarations under its
                    // properties.
                    return ob.DotNet(c, name, F(Tuple.Create(properties, o.Assemblies), ob.DotNetBody(c, props, Assemblies(c, o.Assemblies))), position);
                default:
                    // An object kind with no case returns the folded properties alone; no object
                    // combiner runs.
                    return props.Result;
            }
        }
    }
}
