/*
 * Page code-behind tagged with PrismPageKind.SolutionMetrics; its constructor does nothing but
 * load the page's XAML markup.
 */
using System.Windows.Controls;
using Vallavan.Prism.Mvvm.ViewModels.Pages;
using Vallavan.Prism.ViewModel;

namespace Vallavan.Prism.Views;

[PrismPage(PrismPageKind.SolutionMetrics)]
public partial class SolutionMetricsPage : Page
{
    public SolutionMetricsPage() => this.InitializeComponent();
}
