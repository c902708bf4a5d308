/*
 * Page code-behind tagged with PrismPageKind.NamespacesNamespaceForms; its constructor does
 * nothing but load the page's XAML markup.
 */
using System.Windows.Controls;
using Vallavan.Prism.Mvvm.ViewModels.Pages;
using Vallavan.Prism.ViewModel;

namespace Vallavan.Prism.Views;

[PrismPage(PrismPageKind.NamespacesNamespaceForms)]
public partial class NamespaceFormsPage : Page
{
    public NamespaceFormsPage() => this.InitializeComponent();
}
