/*
 * Holds the page-type map and navigation item provider, both built once by the static constructor,
 * along with the rule that puts settings pages last. Since the scan runs in a static constructor,
 * any exception it raises surfaces as a TypeInitializationException on first access.
 */
using System;
using System.Collections.Immutable;
using Vallavan.Prism.Mvvm.ViewModels.Pages;
using Microsoft.FSharp.Core;
using static Vallavan.Prism.ViewModel.PrismPages;
using static Vallavan.Prism.ViewModel.PageNavigationItems;

namespace Vallavan.Prism.ViewModel.Startup;

internal static class PageNavigationItem
{
    internal static readonly ImmutableDictionary<PrismPageKind, Type> pageTypes;

    static PageNavigationItem()
    {
        pageTypes = findPrismPageTypes();
        provider = new PageNavigationItemProvider();
    }

    /// <summary>The settings page stands at the foot of the menu, after every ordered page.</summary>
    internal static bool jumpToLast(PrismPageKind kind) =>
        kind == PrismPageKind.SettingsPage || kind == PrismPageKind.Settings;

    [Serializable]
    internal sealed class PageNavigationItemProvider : global::Vallavan.Prism.Mvvm.ViewModels.Pages.IPageNavigationItemProvider
    {
        PageNavigationItemViewModel global::Vallavan.Prism.Mvvm.ViewModels.Pages.IPageNavigationItemProvider.Create(PrismPageKind kind, [global::System.Runtime.InteropServices.Optional] bool isSelected, [global::System.Runtime.InteropServices.Optional] object dataContext)
        {
            // isSelected and dataContext are always wrapped in Some, so omitted optional arguments
            // arrive as false and null rather than as None.
            return global::Vallavan.Prism.Mvvm.ViewModels.Pages.PageNavigationItems.Create(kind, FSharpOption<bool>.Some(isSelected), FSharpOption<object>.Some(dataContext));
        }
    }
}
