/*
 * Builds a view presenter for a navigation item by looking up the page type registered for its
 * kind, creating that page and binding it to the item's value; a kind with no page gives an empty
 * presenter instead.
 */
using Microsoft.FSharp.Collections;
using System.Collections.Immutable;

namespace Vallavan.Prism.Vm;

static class PageNavigationItem
{
    internal static readonly ImmutableDictionary<Mvvm.ViewModels.Pages.PrismPageKind, Type> pageTable_ = ViewModel.PrismPages.findPrismPageTypes();

    public static ViewModel.ViewPresenterModel build(Mvvm.ViewModels.Pages.PageNavigationItemViewModel pageItem)
    {
        // On a miss, Debug.Fail reports the kind and control falls through to the fallback block
        // below.
        if (!pageTable_.TryGetValue(pageItem.kind, out var pageType))
        {
            System.Diagnostics.Debug.Fail(pageItem.kind.ToString());
        }
        else
        {
            // The page type needs a public parameterless constructor, and a type that is not a
            // UserControl makes the cast throw.
            var item = (System.Windows.Controls.UserControl?)Activator.CreateInstance(pageType);
            if (item != null)
            {
#pragma warning disable
                item.DataContext = pageItem.value;
#pragma warning restore
                var body = ViewModel.Model.newViewPresenter();
                body.content = Microsoft.FSharp.Core.FSharpOption<System.Windows.UIElement>.Some(item);
                body.elementName = Microsoft.FSharp.Core.FSharpOption<string>.Some(pageItem.text);
                return body;
            }
        }
        {
            // Reached on a missing kind or a null instance: returns a presenter with an empty name
            // and no content set here.
            var body = ViewModel.Model.newViewPresenter();
            body.elementName = Microsoft.FSharp.Core.FSharpOption<string>.Some("");
            return body;
        }
    }
}
