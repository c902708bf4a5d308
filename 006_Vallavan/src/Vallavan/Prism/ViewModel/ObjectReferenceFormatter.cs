/*
 * Turns an object reference into a sequence of coloured text runs: an optional numeric id, then
 * the reference's qualified name. format emits the id run itself and then defers to
 * qualifiedNameRunsIfAny. That method yields nothing when the reference has no qualified name, and
 * otherwise passes the name to qualifiedNameRuns. qualifiedNameRuns chooses a parent prefix from
 * the QualifiedNameFormat, sometimes asking the symbol index for a namespace. It writes each
 * prefix identifier followed by a dot, then writes the last identifier as a member run. Every run
 * carries the same accent colour context.
 */
using System.Collections.Generic;
using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Core;
using TextContent = global::Vallavan.Prism.ViewModel.TextContent;
using Identifier = global::Vallavan.Syntax.Identifier;
using IFormattableObjectReference = global::Vallavan.Syntax.IFormattableObjectReference;
using ObjectGraphNode = global::Vallavan.Index.ObjectGraphNode;
using ObjectReferenceFormat = global::Vallavan.Syntax.ObjectReferenceFormat;
using QualifiedName = global::Vallavan.Syntax.QualifiedName;
using QualifiedNameFormat = global::Vallavan.Syntax.QualifiedNameFormat;
using WorkspaceSymbolIndex = global::Vallavan.Index.Symbol.WorkspaceSymbolIndex;

namespace Vallavan.Prism.ViewModel;

/// <summary>
/// Marked as a module with qualified access, so callers reach its members through
/// ObjectReferenceFormatter.
/// </summary>
[RequireQualifiedAccess]
[CompilationMapping(SourceConstructFlags.Module)]
public static class ObjectReferenceFormatter
{
    public static IEnumerable<TextContent> format(
        ObjectGraphNode node,
        IFormattableObjectReference formattable,
        WorkspaceSymbolIndex symbols,
        ObjectReferenceFormat objectReferenceFormat,
        QualifiedNameFormat qualifiedNameFormat,
        TextColorContext accent)
    {
        FSharpValueOption<int> id = formattable.Id;
        // Tag 1 is the ValueSome case. An id of 42 yields the run "42 ", formatted with the
        // invariant culture so the digits do not depend on locale, and the trailing space
        // separates the id from the name.
        if (id.Tag == 1)
        {
            yield return TextContent.Run($"{id.Item.ToString(null, System.Globalization.CultureInfo.InvariantCulture)} ", global::Vallavan.Services.WorkspaceQuery.CodeKind.Number, accent);
        }

        // The qualifier and member runs come from qualifiedNameRunsIfAny, which gives them only when there is a qualified name.
        foreach (TextContent item in SeqModule.Delay<TextContent>(FSharpFunc<Unit, IEnumerable<TextContent>>.FromConverter(_ => qualifiedNameRunsIfAny(symbols, qualifiedNameFormat, node, formattable, accent, null))))
        {
            yield return item;
        }
    }

    /// <summary>
    /// Produces the same id run that format emits first, on its own, and ignores its unit argument.
    /// </summary>
    internal static IEnumerable<TextContent> idRuns(IFormattableObjectReference formattable, TextColorContext accent, Unit unitVar0)
    {
        FSharpValueOption<int> id = formattable.Id;
        if (id.Tag == 1)
        {
            yield return TextContent.Run($"{id.Item.ToString(null, System.Globalization.CultureInfo.InvariantCulture)} ", global::Vallavan.Services.WorkspaceQuery.CodeKind.Number, accent);
        }
    }

    internal static IEnumerable<TextContent> qualifiedNameRuns(
        WorkspaceSymbolIndex symbols,
        QualifiedNameFormat qualifiedNameFormat,
        ObjectGraphNode node,
        TextColorContext accent,
        FSharpValueOption<QualifiedName> matchValue,
        Unit unitVar)
    {
        // Reads the ValueSome payload without checking the tag, because qualifiedNameRunsIfAny
        // calls this only after it confirms a name is present.
        QualifiedName a = matchValue.Item;
        FSharpValueOption<QualifiedName> qnameParent;
        switch (qualifiedNameFormat)
        {
            case QualifiedNameFormat.QualifiedName:
                // Drops the last identifier to form the parent: for A.B.C the parent is A.B, while
                // a one-part name has no parent.
                qnameParent = a.Identifiers.Length > 1 ? FSharpValueOption<QualifiedName>.NewValueSome(new QualifiedName(a.Identifiers.Slice(0, a.Identifiers.Length - 1))) : FSharpValueOption<QualifiedName>.ValueNone;
                break;
            case QualifiedNameFormat.NamespaceAndQualifiedName:
                FSharpValueOption<QualifiedName> local = a.Identifiers.Length > 1 ? FSharpValueOption<QualifiedName>.NewValueSome(new QualifiedName(a.Identifiers.Slice(0, a.Identifiers.Length - 1))) : FSharpValueOption<QualifiedName>.ValueNone;
                // A multi-part name keeps its own parent, and only a single-part name falls back
                // to a namespace lookup.
                if (local.Tag == 1)
                {
                    qnameParent = local;
                }
                else if (node is ObjectGraphNode.Syntactic)
                {
                    qnameParent = FSharpValueOption<QualifiedName>.ValueNone;
                }
                else
                {
                    ObjectGraphNode.Symbolic symbolic = (ObjectGraphNode.Symbolic)node;
                    int tree = symbolic.Item;
                    // A symbolic node carries an int key, and the namespace the index returns for
                    // it, when present (non-null option), becomes the prefix.
                    FSharpOption<QualifiedName> nsOpt = symbols.TryNamespace(tree);
                    if (nsOpt != null)
                    {
                        FSharpOption<QualifiedName> value = nsOpt;
                        qnameParent = FSharpValueOption<QualifiedName>.NewValueSome(value.Value);
                    }
                    else
                    {
                        qnameParent = FSharpValueOption<QualifiedName>.ValueNone;
                    }
                }

                break;
            case QualifiedNameFormat.Full:
                // Full sets no prefix here, so only the final identifier is rendered.
                qnameParent = FSharpValueOption<QualifiedName>.ValueNone;
                break;
            // Any other format value throws a match failure.
            default:
                throw new MatchFailureException("C:\\workspace\\repos\\vallavan-prism\\PrismForAL\\src\\Prism.Core\\ObjectReferenceFormatter.fs", 70, 34);
        }

        IEnumerable<TextContent> parentSeg;
        if (qnameParent.Tag == 1)
        {
            QualifiedName q = qnameParent.Item;
            // Each parent identifier becomes a namespace run followed by a dot run, so A.B yields
            // "A", ".", "B", "." and the member run then completes A.B.C.
            parentSeg = q.Identifiers.Length > 0 && q.Identifiers.Length > 0
                    ? SeqModule.Collect<Identifier, IEnumerable<TextContent>, TextContent>(FSharpFunc<Identifier, IEnumerable<TextContent>>.FromConverter(nsId =>
                    {
                        return SeqModule.Append<TextContent>(SeqModule.Singleton<TextContent>(TextContent.Run(nsId.Name, global::Vallavan.Services.WorkspaceQuery.CodeKind.Namespace, accent)), SeqModule.Delay<TextContent>(FSharpFunc<Unit, IEnumerable<TextContent>>.FromConverter(_ =>
                        {
                            return SeqModule.Singleton<TextContent>(TextContent.Run(".", global::Vallavan.Services.WorkspaceQuery.CodeKind.Punctuation, accent));
                        })));
                    }), q.Identifiers)
                    : SeqModule.Empty<TextContent>();
        }
        else
        {
            parentSeg = SeqModule.Empty<TextContent>();
        }

        // The member run is delayed, so the final identifier is read only when enumeration reaches
        // it after the prefix.
        return SeqModule.Append<TextContent>(parentSeg, SeqModule.Delay<TextContent>(FSharpFunc<Unit, IEnumerable<TextContent>>.FromConverter(_ =>
        {
            return SeqModule.Singleton<TextContent>(TextContent.Run(a.Identifiers[a.Identifiers.Length - 1].Name, global::Vallavan.Services.WorkspaceQuery.CodeKind.Member, accent));
        })));
    }

    internal static IEnumerable<TextContent> qualifiedNameRunsIfAny(WorkspaceSymbolIndex symbols, QualifiedNameFormat qualifiedNameFormat, ObjectGraphNode node, IFormattableObjectReference formattable, TextColorContext accent, Unit unitVar0)
    {
        // With no qualified name nothing is yielded here, and format emits at most the id run.
        FSharpValueOption<QualifiedName> qnameOpt = formattable.QualifiedName;
        if (qnameOpt.Tag == 1)
        {
            foreach (TextContent item in qualifiedNameRuns(symbols, qualifiedNameFormat, node, accent, qnameOpt, null))
            {
                yield return item;
            }
        }
    }
}
