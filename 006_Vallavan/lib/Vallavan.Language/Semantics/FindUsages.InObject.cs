/*
 * Finds where variables and parameters are used in one object's procedure and trigger code, and
 * turns each use into a link to its line. findUsages narrows the requested declarations to named
 * variables and parameters. Bodies pairs each body with the names it declares, which LocalNames
 * collects, and the two Names walkers list the identifiers read in that body. Names are compared
 * case-insensitively after WithoutSpecialCharacters. Results are produced lazily, so no body is
 * walked until the caller enumerates.
 */
using System.Collections.Generic;
using System.Linq;
using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Core;
using Vallavan.Index;
using Vallavan.Index.Symbol;
using Vallavan.Syntax;
using Vallavan.Workspace;

namespace Vallavan.Semantics
{
    public static partial class FindUsages
    {
        /// <summary>
        /// The uses, in one object's code, of the variables and parameters asked for: every name in
        /// a procedure's or trigger's code that names one of them, as a link to its code line. A
        /// local declaration (a variable in a procedure or trigger, or a parameter) is looked for
        /// only in the code that declares a local of that name; a global one only in code that does
        /// not hide it with a local of the same name. (The F# module's findUsages; C# cannot name a
        /// method like its class.)
        /// </summary>
        public static IEnumerable<Link> findUsages(FSharpOption<ObjectReference> origin, FSharpSet<DeclarationReference> declarations, AlObject obj, ObjectIndexStore store, WorkspaceSymbolIndex index)
        {
            // Each declaration is localized first, and those without an identifier or of another
            // kind drop out. isLocal is true for every parameter and for a variable whose
            // reference is marked local, so a global variable gets false.
            var wanted = declarations
                .Select(d => (local: d.Localize, id: d.TryGetIdentifier))
                .Where(d => d.id != null && (d.local.IsVariableDeclarationReference || d.local.IsParameterDeclarationReference))
                .Select(d => (name: d.id.Value.WithoutSpecialCharacters(), isLocal: d.local.IsParameterDeclarationReference
                    || (d.local is DeclarationReference.VariableDeclarationReference v && v.Item2.IsLocal)))
                .ToList();
            // When no variable or parameter is among the declarations, no body is walked at all.
            if (wanted.Count == 0)
                yield break;

            // An F# None option is null here. The origin is looked up first, with the object's own
            // name reference as the fallback; if neither resolves, the link is built on an
            // empty-Guid reference.
            var objectRef = (origin != null ? index.TryPickup(origin.Value) : null) ?? index.TryPickup(obj.NameReference);
            var qoref = objectRef != null ? objectRef.Value : new QualifiedObjectReference(System.Guid.Empty, obj.NameReference);

            foreach (var (locals, body) in Bodies(obj))
            {
                // A wanted name is kept for this body only when its locality matches the body's
                // declarations. A local X is searched where X is declared locally, and a global X
                // only where no local X hides it. Matching is by name alone, so a local X is
                // searched in every body that declares a local X.
                var names = wanted
                    .Where(w => w.isLocal == locals.Contains(w.name))
                    .Select(w => w.name)
                    .ToHashSet(System.StringComparer.OrdinalIgnoreCase);
                if (names.Count == 0)
                    continue;
                foreach (var id in Names(body))
                {
                    // Identifiers are stripped the same way as the wanted names before the
                    // case-insensitive lookup.
                    if (names.Contains(id.WithoutSpecialCharacters()))
                    {
                        var p = id.Position;
                        // StartIndex minus Column gives the offset where the identifier's line
                        // begins; for example, index 120 at column 8 gives a line link at 112. The
                        // line number passed on is Line plus one.
                        yield return Link.NewCodeLineLink(p.StartIndex - p.Column).Globalize(qoref, null, null, FSharpOption<int>.Some(p.Line + 1));
                    }
                }
            }
        }

        /// <summary>Each procedure's and trigger's code, with the names of the locals and parameters it declares.</summary>
        internal static IEnumerable<(HashSet<string> locals, Statement body)> Bodies(AlObject obj)
        {
            // A procedure whose body option is None (null) is skipped, and so is a trigger without
            // code below.
            foreach (var procedure in obj.Procedures.Flatten())
                if (procedure.Item2 != null)
                    yield return (LocalNames(procedure.Item1.Item4, procedure.Item2.Value.Item1), procedure.Item2.Value.Item2);
            // Triggers come from the object's own properties and from every field's properties;
            // only trigger properties are kept.
            var triggers = obj.Triggers.SimpleProperties().Concat(obj.Fields.Flatten().SelectMany(f => f.Item2.SimpleProperties())).OfType<Property.TriggerProperty>();
            foreach (var trigger in triggers)
                if (trigger.Item5 != null)
                    yield return (LocalNames(trigger.Item3, trigger.Item5.Value.Item1), trigger.Item5.Value.Item2);
        }

        /// <summary>
        /// Builds one case-insensitive set of the stripped names of the parameters and, when
        /// present, the local variables; a repeated name becomes a single entry.
        /// </summary>
        internal static HashSet<string> LocalNames(ParameterDeclaration parameters, FSharpOption<VariableDeclarations> variables)
        {
            var names = new HashSet<string>(System.StringComparer.OrdinalIgnoreCase);
            foreach (var parameter in parameters.Flatten())
                names.Add(parameter.Item2.WithoutSpecialCharacters());
            if (variables != null)
                foreach (var variable in variables.Value.Flatten())
                    names.Add(variable.Identifier.WithoutSpecialCharacters());
            return names;
        }

        /// <summary>The plain names read in a statement, in order; a member name after a dot is not one.</summary>
        internal static IEnumerable<Identifier> Names(Statement statement)
        {
            // Uses an explicit stack instead of recursion over statements. The second part of a
            // pair is pushed before the first, so the first is popped and walked first.
            var statements = new Stack<Statement>();
            statements.Push(statement);
            while (statements.Count > 0)
            {
                switch (statements.Pop())
                {
                    case Statement.Sequence s: statements.Push(s.Item2); statements.Push(s.Item1); break;
                    case Statement.Block b: statements.Push(b.Item1); break;
                    // An assignment yields its target's names, then its value's. Statement kinds
                    // not listed in this switch yield nothing.
                    case Statement.Assignment a: foreach (var n in Names(a.Item1).Concat(Names(a.Item3))) yield return n; break;
                    case Statement.ExpressionStatement e: foreach (var n in Names(e.Item)) yield return n; break;
                    case Statement.IfThenElse i: foreach (var n in Names(i.Item1)) yield return n; statements.Push(i.Item3); statements.Push(i.Item2); break;
                    case Statement.IfThen i: foreach (var n in Names(i.Item1)) yield return n; statements.Push(i.Item2); break;
                    case Statement.CaseStatement c:
                        foreach (var n in Names(c.Item1)) yield return n;
                        // The else body is pushed first, so it is walked after every branch body.
                        if (c.Item3 is CaseElse.Else otherwise) statements.Push(otherwise.Item1);
                        // The nested CasePair tree is flattened into branches in source order,
                        // using the same push-second-then-first order.
                        var cases = new Stack<Case>();
                        cases.Push(c.Item2);
                        var branches = new List<Case.CaseBranch>();
                        while (cases.Count > 0)
                        {
                            var next = cases.Pop();
                            if (next is Case.CasePair pair) { cases.Push(pair.Item2); cases.Push(pair.Item1); }
                            else if (next is Case.CaseBranch branch) branches.Add(branch);
                        }
                        // Bodies are pushed last to first so they pop in order. The loop below
                        // still yields every branch value's names before any branch body is
                        // walked.
                        for (var k = branches.Count - 1; k >= 0; k--) statements.Push(branches[k].Item2);
                        foreach (var branch in branches) foreach (var n in Names(branch.Item1)) yield return n;
                        break;
                    case Statement.While w: foreach (var n in Names(w.Item1)) yield return n; statements.Push(w.Item2); break;
                    // A repeat loop yields its condition's names before its body's.
                    case Statement.Repeat r: foreach (var n in Names(r.Item2)) yield return n; statements.Push(r.Item1); break;
                    // Names come from Item1, Item2 and Item4 only; Item3 is not walked.
                    case Statement.For f: foreach (var n in Names(f.Item1).Concat(Names(f.Item2)).Concat(Names(f.Item4))) yield return n; statements.Push(f.Item5); break;
                    case Statement.ForEach f: foreach (var n in Names(f.Item1).Concat(Names(f.Item2))) yield return n; statements.Push(f.Item3); break;
                    case Statement.With w: foreach (var n in Names(w.Item1)) yield return n; statements.Push(w.Item2); break;
                    case Statement.ExitWith x: foreach (var n in Names(x.Item1)) yield return n; break;
                    // Only the inner statement is walked.
                    case Statement.AssertError a: statements.Push(a.Item1); break;
                }
            }
        }

        /// <summary>
        /// Lists an expression's identifiers with the same stack walk, popping the left operand
        /// before the right; literals and unlisted kinds yield nothing.
        /// </summary>
        internal static IEnumerable<Identifier> Names(Expression expression)
        {
            var expressions = new Stack<Expression>();
            expressions.Push(expression);
            while (expressions.Count > 0)
            {
                switch (expressions.Pop())
                {
                    case Expression.Identifier i: yield return i.Item; break;
                    case Expression.UnaryOp u: expressions.Push(u.Item2); break;
                    // For member access the right side is a member name, not a variable, so only
                    // the left side is walked; for Rec.Name, only Rec is yielded.
                    case Expression.BinaryOp b when b.Item2 is BinaryOperator.Dot or BinaryOperator.DotX or BinaryOperator.Lookup: expressions.Push(b.Item1); break;
                    case Expression.BinaryOp b: expressions.Push(b.Item3); expressions.Push(b.Item1); break;
                    case Expression.Call c: expressions.Push(c.Item2); expressions.Push(c.Item1); break;
                    case Expression.Index x: expressions.Push(x.Item2); expressions.Push(x.Item1); break;
                    case Expression.Parenthesized p: expressions.Push(p.Item1); break;
                    case Expression.Tuple t: expressions.Push(t.Item2); expressions.Push(t.Item1); break;
                    case Expression.Range r: expressions.Push(r.Item2); expressions.Push(r.Item1); break;
                }
            }
        }
    }
}
