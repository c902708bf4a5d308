/*
 * Page code-behind tagged with PrismPageKind.NamespacesNamespaceTables; its constructor does
 * nothing but load the page's XAML markup.
 */
using System.Windows.Controls;
using Vallavan.Prism.Mvvm.ViewModels.Pages;
using Vallavan.Prism.ViewModel;

namespace Vallavan.Prism.Views;

[PrismPage(PrismPageKind.NamespacesNamespaceTables)]
public partial class NamespaceTablesPage : Page
{
    public NamespaceTablesPage() => this.InitializeComponent();
}
