using Microsoft.FSharp.Core;
using Vallavan.Prism.ViewModel;
using Vallavan.Semantics;

namespace Vallavan.Prism;

// The dialogs the workspace dialog service's closures open under these names.
public static partial class WorkspaceDialogs
{
    /// <summary>The free text search in the scope, with no text yet.</summary>
    public static void freeTextSearchDialog(WorkspaceDialogContext ctx, SearchScopeEnum searchScope) =>
        openFreeTextSearch(ctx, searchScope, null);

    /// <summary>Saves how every name of the workspace resolves.</summary>
    public static void saveNameResolutionDialog(WorkspaceDialogContext ctx) =>
        saveNameResolutionImpl(ctx, "Save name resolution", null);
}
