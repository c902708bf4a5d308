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
}
