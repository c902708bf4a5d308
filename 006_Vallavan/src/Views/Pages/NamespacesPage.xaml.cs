using System.Windows.Controls;
using Vallavan.Prism.Mvvm.ViewModels.Pages;
using Vallavan.Prism.ViewModel;

namespace Vallavan.Prism.Views;

[PrismPage(PrismPageKind.Namespaces)]
public partial class NamespacesPage : Page
{
    public NamespacesPage() => this.InitializeComponent();

    /// <summary>A namespace page picked in the list is selected through the view model.</summary>
    void OnNamespacePageSelected(object sender, SelectionChangedEventArgs e)
    {
        if (((ListBox)sender).SelectedItem is PageNavigationItemViewModel page && this.DataContext is NamespacesPageViewModel namespaces)
            namespaces.SelectNamespacePageByKind(page.PageKind, null);
    }
}
