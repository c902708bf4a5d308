// The WPF app's own library: making a window's page navigation items. Here beside the
// app because the items are the app's PageNavigationItemViewModel, made by the app's
// PageNavigationItems module (titles and icons by page kind).
using System;
using Microsoft.FSharp.Core;

namespace Vallavan.Prism.Mvvm.ViewModels.Pages
{
    /// <summary>Makes the navigation item of a page kind.</summary>
    public interface IPageNavigationItemProvider
    {
        PageNavigationItemViewModel Create(PrismPageKind kind, bool isSelected = false, object dataContext = null);
    }

    public static class PageNavigationItems
    {
        /// <summary>The navigation item of the page kind, selected or not (not when None), showing the data context given.</summary>
        public static PageNavigationItemViewModel Create(PrismPageKind kind, FSharpOption<bool> isSelected, FSharpOption<object> dataContext)
        {
            var item = Vallavan.Prism.PageNavigationItems.create(kind, isSelected is not null && isSelected.Value);
            if (dataContext is not null)
                item.DataContext = dataContext.Value;
            return item;
        }
    }
}
