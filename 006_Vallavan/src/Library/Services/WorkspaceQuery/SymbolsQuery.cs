using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Core;
using Vallavan.Index.Symbol;
using Vallavan.Syntax;
using Vallavan.Syntax.PrismPath;

namespace Vallavan.Services.WorkspaceQuery;

/// <summary>The object paths the symbol search and the palette show and preview, and the flags an object's pills show.</summary>
public static class SymbolsQuery
{
    /// <summary>The path of an object's header: prism:Table/Customer.</summary>
    public static PrismPath objectHeaderPath(ObjectSymbolIndexNode node) =>
        new PrismPath(FSharpList<PrismPathStep>.Empty).Append(node.ObjectType.ToString(), node.Name);

    /// <summary>The path of an object's header as Copy Prism path writes it, the name with its
    /// namespace: prism:Codeunit/Demo.Sales.%22Sales%20Post%22 (an object in no namespace: its header path).</summary>
    public static PrismPath qualifiedObjectHeaderPath(ObjectSymbolIndexNode node) =>
        node.Namespace == null ? objectHeaderPath(node)
            : new PrismPath(FSharpList<PrismPathStep>.Empty).Append(node.ObjectType.ToString(), node.Context.Index.Format(node.Symbol, ObjectReferenceFormat.QualifiedName));

    /// <summary>
    /// What an object's pills show: a codeunit's SubType, a page's PageType, a report that only
    /// processes or shows no request page, a table whose data is not per company, a single
    /// instance codeunit, its obsolete state and its Version List.
    /// </summary>
    [Serializable]
    public sealed record SymbolsQueryFlags(
        FSharpOption<string> SubType,
        FSharpOption<string> PageType,
        bool IsProcessingOnly,
        bool IsGlobalTable,
        bool IsSingleInstance,
        bool HasNoRequestPage,
        FSharpOption<ObsoleteState> ObsoleteState,
        FSharpOption<Vallavan.Syntax.VersionList.VersionList> VersionList);
}
