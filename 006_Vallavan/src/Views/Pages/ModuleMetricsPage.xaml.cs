/*
 * Page code-behind tagged with PrismPageKind.Metrics; its constructor only loads the page's XAML
 * markup.
 */
using System.Windows.Controls;
using Vallavan.Prism.Mvvm.ViewModels.Pages;
using Vallavan.Prism.ViewModel;

namespace Vallavan.Prism.Views;

[PrismPage(PrismPageKind.Metrics)]
public partial class ModuleMetricsPage : Page
{
    public ModuleMetricsPage() => this.InitializeComponent();
}
