using Vallavan.Prism.Mvvm.ViewModels.Pages;

namespace Vallavan.Prism.Mvvm.ViewModels.Windows;

using Vallavan.Prism.ViewModel;

#nullable enable

// The navigation window made by the dialogs (namespaces, namespace usage details): its pages, the
// provider its page items come from and its title.
public partial class NavigationWindowViewModel
{
    internal IPageNavigationItemProvider? provider;
    internal PrismSettings? settings;

    public NavigationWindowViewModel()
    {
    }

    public NavigationWindowViewModel(IPageNavigationItemProvider provider, PrismSettings settings, string title)
    {
        this.provider = provider;
        this.settings = settings;
        this.pages = new PageCollection();
        this.WindowTitle = title;
    }

    /// <summary>The window's pages, in the order they are shown; made empty on first use.</summary>
    public PageCollection Pages => this.pages ??= new PageCollection();
}
