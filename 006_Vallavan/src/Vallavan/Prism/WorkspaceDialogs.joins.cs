using System;
using System.Windows.Controls;
using Microsoft.FSharp.Control;
using Microsoft.FSharp.Core;
using Vallavan.Index.Symbol;
using Vallavan.Semantics;

namespace Vallavan.Prism;

// Steps the palette pieces call under other names than the pieces that hold them.
public static partial class WorkspaceDialogs
{
    /// <summary>The item as a menu; None when it is not one.</summary>
    internal static FSharpOption<Menu> asMenu(object item) => item is Menu menu ? FSharpOption<Menu>.Some(menu) : null;

    /// <summary>The declaration the active code graph holds for the palette key (tryGraphDeclaration).</summary>
    internal static FSharpAsync<FSharpOption<DeclarationReference>> findRootAsync(WorkspaceDialogContext ctx, WorkspaceSymbolIndex symbols, ValueTuple<int, int> key) =>
        tryGraphDeclaration(ctx, symbols, key);

    /// <summary>Goes to what the palette hit stands for (activateHit).</summary>
    internal static System.Threading.Tasks.Task NavigateToHitAsync(WorkspaceDialogContext ctx, FSharpFunc<Vallavan.Syntax.PrismPath.PrismPath, FSharpAsync<bool>> goToPrismPath, FSharpFunc<int, bool> goToPosition, Vallavan.Prism.Mvvm.ViewModels.Windows.SearchPaletteHit hit) =>
        activateHit(ctx, goToPrismPath, goToPosition, hit);

    /// <summary>The hits of a node path: open, insights, searches and copy-path (pathActions).</summary>
    internal static System.Collections.Generic.IReadOnlyList<Vallavan.Prism.Mvvm.ViewModels.Windows.SearchPaletteHit> paletteHits(Vallavan.Prism.Mvvm.ViewModels.Windows.SearchPaletteHit openAction, Microsoft.FSharp.Collections.FSharpList<Vallavan.Prism.Mvvm.ViewModels.Windows.SearchPaletteHit> insightActions, Microsoft.FSharp.Collections.FSharpList<Vallavan.Prism.Mvvm.ViewModels.Windows.SearchPaletteHit> searches, Vallavan.Syntax.PrismPath.PrismPath path) =>
        pathActions(openAction, insightActions, searches, path);

    /// <summary>The searches offered for a path, once it is resolved (pathActionsAsync).</summary>
    internal static FSharpAsync<Microsoft.FSharp.Collections.FSharpList<Vallavan.Prism.Mvvm.ViewModels.Windows.SearchPaletteHit>> searchesForPath(WorkspaceSymbolIndex symbols, FSharpFunc<NodePath, FSharpFunc<Vallavan.License.SearchKind, FSharpOption<FeatureCommand>>> tryMemberSearch, Vallavan.Syntax.PrismPath.PrismPath path) =>
        pathActionsAsync(symbols, tryMemberSearch, path);

    /// <summary>
    /// The searches a node offers: for each kind of search, the command tryMemberSearch gives when
    /// it can run now, as a hit (one per command title).
    /// </summary>
    internal static Microsoft.FSharp.Collections.FSharpList<Vallavan.Prism.Mvvm.ViewModels.Windows.SearchPaletteHit> nodeSearches(FSharpFunc<NodePath, FSharpFunc<Vallavan.License.SearchKind, FSharpOption<FeatureCommand>>> tryMemberSearch, NodePath node)
    {
        var hits = new System.Collections.Generic.List<Vallavan.Prism.Mvvm.ViewModels.Windows.SearchPaletteHit>();
        var titles = new System.Collections.Generic.HashSet<string>();
        foreach (var kind in Enum.GetValues<Vallavan.License.SearchKind>())
        {
            var command = FSharpFunc<NodePath, Vallavan.License.SearchKind>.InvokeFast(tryMemberSearch, node, kind);
            if (command != null && CanExecuteCommand.Instance.Invoke(command.Value) && titles.Add(command.Value.Title))
                hits.Add(FeatureCommandToHit.Instance.Invoke(command.Value));
        }
        return Microsoft.FSharp.Collections.ListModule.OfSeq(hits);
    }
}
