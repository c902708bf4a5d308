/*
 * Page code-behind tagged with PrismPageKind.Discovery; its constructor only loads the page's XAML
 * markup.
 */
using System.Windows.Controls;
using Vallavan.Prism.Mvvm.ViewModels.Pages;
using Vallavan.Prism.ViewModel;

namespace Vallavan.Prism.Views;

[PrismPage(PrismPageKind.Discovery)]
public partial class DiscoveryPage : Page
{
    public DiscoveryPage() => this.InitializeComponent();
}
