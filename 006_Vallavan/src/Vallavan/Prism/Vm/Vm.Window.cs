/*
 * Helpers for the window's page menu: finding the item for a kind, and ordering menu items by a
 * kind list.
 */
using Microsoft.FSharp.Collections;
using System.Collections.Immutable;

namespace Vallavan.Prism.Vm;

static class WindowModule
{
    public static Mvvm.ViewModels.Pages.PageNavigationItemViewModel selected(ImmutableList<Mvvm.ViewModels.Pages.PageNavigationItemViewModel> menu, Mvvm.ViewModels.Pages.PrismPageKind kind)
        => menu.FirstOrDefault(x => x.kind == kind);

    public static ImmutableArray<Mvvm.ViewModels.Pages.PageNavigationItemViewModel> order(Microsoft.FSharp.Collections.FSharpList<Mvvm.ViewModels.Pages.PrismPageKind> kindList,  ImmutableList<Mvvm.ViewModels.Pages.PageNavigationItemViewModel> pageNavigationItems)
    {
        // Maps each kind to its position in kindList; a repeated kind makes Add throw because its
        // new index differs.
        var kindTable = ImmutableDictionary.Create<Mvvm.ViewModels.Pages.PrismPageKind, int>();
        foreach (var kind in kindList)
        {
            var index = kindTable.Count;
            kindTable = kindTable.Add(kind, index);
        }

        // OrderLast
        {
            // Kinds flagged by jumpToLast all share rank count, so they sort after the listed
            // kinds and keep their input order among themselves because OrderBy is stable; such a
            // kind already in kindList makes Add throw.
            var count = kindTable.Count;
            foreach (var item in pageNavigationItems)
            {
                if (ViewModel.Startup.PageNavigationItem.jumpToLast(item.kind)) kindTable = kindTable.Add(item.kind, count);
            }
        }

        // Remove no ordered
        foreach (var item in pageNavigationItems)
        {
            // The foreach still walks the original list, so reassigning the variable does not
            // disturb the loop. Items with no rank are dropped: kindList [A, B] with items [X
            // (jump to last), C, B, A] gives A, B, X.
            if (!kindTable.ContainsKey(item.kind)) pageNavigationItems = pageNavigationItems.Remove(item);
        }
        return [.. pageNavigationItems.OrderBy(x => kindTable[x.kind])];
    }
}
