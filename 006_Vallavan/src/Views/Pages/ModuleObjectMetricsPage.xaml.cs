/*
 * Page code-behind tagged with PrismPageKind.ObjectMetrics; its constructor does nothing but load
 * the page's XAML markup.
 */
using System.Windows.Controls;
using Vallavan.Prism.Mvvm.ViewModels.Pages;
using Vallavan.Prism.ViewModel;

namespace Vallavan.Prism.Views;

[PrismPage(PrismPageKind.ObjectMetrics)]
public partial class ModuleObjectMetricsPage : Page
{
    public ModuleObjectMetricsPage() => this.InitializeComponent();
}
