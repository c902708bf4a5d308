/*
 * Page code-behind tagged with PrismPageKind.NamespacesNamespaceEvents; its constructor does
 * nothing but load the page's XAML markup.
 */
using System.Windows.Controls;
using Vallavan.Prism.Mvvm.ViewModels.Pages;
using Vallavan.Prism.ViewModel;

namespace Vallavan.Prism.Views;

[PrismPage(PrismPageKind.NamespacesNamespaceEvents)]
public partial class NamespaceEventsPage : Page
{
    public NamespaceEventsPage() => this.InitializeComponent();
}
