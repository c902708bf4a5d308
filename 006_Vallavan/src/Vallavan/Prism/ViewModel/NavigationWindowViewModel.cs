/*
 * Tracks which navigation page is current in a window and keeps each page's IsSelected flag in
 * step. Setting CurrentPage clears the flag on the page left and sets it on the new one.
 * SelectPageByKind finds a page by kind, optionally sets its data context, and then makes that
 * page current.
 */
using Microsoft.FSharp.Control;
using Microsoft.FSharp.Core;
using System;
using System.Runtime.CompilerServices;

namespace Vallavan.Prism.Mvvm.ViewModels.Windows;
using Vallavan.Prism.ViewModel;
using Vallavan.Prism.Mvvm.ViewModels.Windows;
using Vallavan.Prism.Mvvm.ViewModels.Pages;

#nullable enable

[Serializable]
[CompilationMapping(SourceConstructFlags.ObjectType)]
public partial class NavigationWindowViewModel : WindowViewModel
{
    internal PageCollection? pages = null;
    internal PageNavigationItemViewModel? currentPage = null;
    public PageNavigationItemViewModel? CurrentPage
    {
        get => this.currentPage;
        set
        {
            var before = this.currentPage;
            // The flags change only when SetAndThen returns true, so assigning the current page
            // again touches neither page. Either side may be null.
            switch (this.SetAndThen(ref this.currentPage, value, nameof(CurrentPage)))
            {
                case true:
                    {
                        before?.Set(ref before.isSelected, false, nameof(before.IsSelected));
                        value?.Set(ref value.isSelected, true, nameof(value.IsSelected));
                        break;
                    }
            }
        }
    }

    public void SelectPageByKind(PrismPageKind kind, FSharpOption<object>? dataContext = default)
    {
        // pages must be set before this call. An unknown kind returns early and leaves both the
        // current page and the data context unchanged.
        if (this.pages!.TryFindPageByKind(kind) is not FSharpOption<PageNavigationItemViewModel> { Value: var page })
        {
            return;
        }

        if (dataContext is FSharpOption<object> { Value: var value })
        {
            page.Set(ref page.dataContext, value, nameof(page.DataContext));
        }

        this.CurrentPage = page;
    }
}
