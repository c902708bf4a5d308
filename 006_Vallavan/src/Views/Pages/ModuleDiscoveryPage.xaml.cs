/*
 * Page code-behind tagged with PrismPageKind.ModuleDiscovery; its constructor does nothing but
 * load the page's XAML markup.
 */
using System.Windows.Controls;
using Vallavan.Prism.Mvvm.ViewModels.Pages;
using Vallavan.Prism.ViewModel;

namespace Vallavan.Prism.Views;

[PrismPage(PrismPageKind.ModuleDiscovery)]
public partial class ModuleDiscoveryPage : Page
{
    public ModuleDiscoveryPage() => this.InitializeComponent();
}
