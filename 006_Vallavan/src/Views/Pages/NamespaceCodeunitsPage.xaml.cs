/*
 * Page code-behind tagged with PrismPageKind.NamespacesNamespaceCodeunits; its constructor does
 * nothing but load the page's XAML markup.
 */
using System.Windows.Controls;
using Vallavan.Prism.Mvvm.ViewModels.Pages;
using Vallavan.Prism.ViewModel;

namespace Vallavan.Prism.Views;

[PrismPage(PrismPageKind.NamespacesNamespaceCodeunits)]
public partial class NamespaceCodeunitsPage : Page
{
    public NamespaceCodeunitsPage() => this.InitializeComponent();
}
