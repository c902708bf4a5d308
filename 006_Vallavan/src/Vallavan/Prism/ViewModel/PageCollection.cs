/*
 * An observable list of navigation items that is searched by page kind.
 * EvaluateConditionalPageByKind keeps a kind's page in step with a condition. When the page should
 * be present and none of that kind exists, a new item is created and inserted in sorted position.
 * When one already exists, nothing happens. When it should be absent, the kind is passed to
 * RemovePageByKind.
 */
using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Core;
using Vallavan.Basis;
using System;
using System.Collections.ObjectModel;
using System.Runtime.CompilerServices;
using Vallavan.Prism.Mvvm.ViewModels.Pages;

namespace Vallavan.Prism.ViewModel;

#nullable enable

[Serializable]
[CompilationMapping(SourceConstructFlags.ObjectType)]
public sealed partial class PageCollection : ObservableCollection<PageNavigationItemViewModel>
{
    public bool HasPageLike(PrismPageKind kind)
    {
        return SeqModule.Exists(FSharpFunc<PageNavigationItemViewModel, bool>.FromConverter(i => (i.PageKind == kind)), this);
    }
    public FSharpOption<PageNavigationItemViewModel> TryFindPageByKind(PrismPageKind kind)
    {
        return SeqModule.TryFind(FSharpFunc<PageNavigationItemViewModel, bool>.FromConverter(i => (i.PageKind == kind)), this);
    }
    public void EvaluateConditionalPageByKind(PrismPageKind kind, bool isPresent, FSharpOption<FSharpFunc<PageNavigationItemViewModel, FSharpFunc<PageNavigationItemViewModel, int>>>? compare = null)
    {
        switch (isPresent)
        {
            case true when !this.HasPageLike(kind):
                {
                    var page = PageNavigationItems.Create(kind, null, null);
                    // A null or None comparer falls back to comparing PageKind values, so kinds
                    // that compare lower sort earlier.
                    ObservableCollectionExtensions.InsertSorted(this, page, compare is { } c ? c.Value : FuncConvert.FromFunc<PageNavigationItemViewModel, PageNavigationItemViewModel, int>((a, b) => a.PageKind.CompareTo(b.PageKind)));
                    break;
                }
            case true:
                {
                    break;
                }
            default:
                {
                    this.RemovePageByKind(kind);
                    break;
                }
        }
    }
}
