/*
 * Searches a NodePath for a FieldGroupModification match by folding over it with a Folder. Every
 * callback returns the first non-None result among its child accumulators, in a fixed order, so
 * earlier children take priority over later ones. Entry callbacks for query elements and XmlPort
 * nodes start from None. The path's own Fold receives f as its fgm argument, and its Result is
 * returned.
 */
using System.Diagnostics.CodeAnalysis;
using Vallavan.Semantics;
using Vallavan.Semantics.Utilities;
using Vallavan.Syntax;
using Vallavan.Workspace;

namespace Vallavan.Prism;

using Microsoft.FSharp.Core;
using Microsoft.FSharp.Collections;
using static Vallavan.Semantics.SemanticAnalysis;
using System.Collections.Immutable;
using static Vallavan.ImmutableArrayFunctions;
using static Vallavan.Typex;
using Vallavan.Folder;

/// <summary>
/// Provides extension methods to query <see cref="NodePath"/> instances for
/// typed nodes in the S/- AST.
/// </summary>
///
// These extension methods provide a more type-safe interface to the
// SemanticAnalysis NodePath code, which unfortunately exposes the internal
// node type Id as an obviously unsafe 'a type parameter.
public static partial class NodePathExtensions
{
    /// <summary>
    /// Fold over the FieldGroupModifications in a NodePath, returning the
    /// topmost matching node
    /// </summary>
    public static FSharpValueOption<NodePath>
        FieldGroupModification(this NodePath path,
            FSharpFunc<NodePath, FieldGroupModification> f)
    {
        // None is the seed that query-element and XmlPort-node sequences start from, so a sequence
        // that contributes nothing reports no match.
        FSharpValueOption<NodePath> initial = FSharpValueOption<NodePath>.None;

        // Both type arguments are the same option type, so a match found deep in the path can be
        // passed up unchanged through every enclosing callback.
        var folder
            = new Folder<FSharpValueOption<NodePath>, FSharpValueOption<NodePath>>(
                objectReference: (ctx, aidacc, fgm, fieldsacc, pacc) => p =>
                {
                    FSharpValueOption<NodePath> aidResult = aidacc.Result;
                    FSharpValueOption<NodePath> fieldsResult = fieldsacc.Result;
                    FSharpValueOption<NodePath> firstResult, propertiesResult;
                    // The aid result takes precedence over the fields result. For example, if the
                    // aid holds match A and the fields hold match B, firstResult becomes A.
                    if (aidResult.IsNone())
                    {
                        firstResult = fieldsResult;
                    } else
                    {
                        firstResult = aidResult;
                    }
                    // The properties result is used only when neither the aid nor the fields
                    // produced a match.
                    propertiesResult = pacc.Result;
                    if (firstResult.IsNone())
                    {
                        return propertiesResult;
                    } else
                    {
                        return firstResult;
                    }
                },
                fieldGroup: (ctx, fgacc, p) => fgacc.Result,
                queryElement: (ctx, eacc, p) => eacc.Result,
                abstractQueryElement: (ctx, aqeacc, p) => aqeacc.Result,
                queryElementEnter: ctx => initial,
                andThen: (ctx, e1acc, e2acc) =>
                {
                    // This is left-biased. If e1 holds A and e2 holds B, the result is A. If e1 is
                    // None, e2's result is returned even when it is also None.
                    FSharpValueOption<NodePath> first = e1acc.Result;
                    if (first.IsNone())
                    {
                        return e2acc.Result;
                    } else
                    {
                        return first;
                    }
                },
                query:
                    (ctx, id, tref, qeacc, pracc)
                        => qeacc.Result.OrElse(() => pracc.Result),
                table: (ctx, id, fieldacc, pracc) => fieldacc.Result.OrElse(() => pracc.Result),
                tableField: (ctx, name, fieldacc, pracc) => fieldacc.Result.OrElse(() => pracc.Result),
                xmlPortNode: (ctx, nacc, p) => nacc.Result,
                xmlPortNodeEnter: (ctx => initial),
                andThenXP: (ctx, e1acc, e2acc) => e1acc.Result.IsNone()
                    ? e2acc.Result
                    : e1acc.Result,
                abstractXmlPortNode: (ctx, nacc, p) => nacc.Result,
                xmlPortNodeTable: (ctx, name, table, nacc, pacc)
                    => nacc.Result.OrElse(() => pacc.Result),
                xmlPortNodeTableField: (ctx, name, nacc, pacc)
                    => nacc.Result.OrElse(() => pacc.Result),
                propertyAssignment: (ctx, name, eacc, nacc, pacc) =>
                    p => eacc.Result.OrElse(() => nacc.Result.OrElse(() => pacc.Result))
            );

        // The null-forgiving objects argument silences the nullable warning. Because descend
        // returns true for every node, no subtree is skipped during the fold.
        return path.Fold(
            objects: null!,
            fgm: f,
            folder: folder,
            descend: (_,_) => true)
        .Result;
    }
}
