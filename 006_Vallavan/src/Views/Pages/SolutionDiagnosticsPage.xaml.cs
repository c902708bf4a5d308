/*
 * Page code-behind tagged with PrismPageKind.SolutionDiagnostics; its constructor does nothing but
 * load the page's XAML markup.
 */
using System.Windows.Controls;
using Vallavan.Prism.Mvvm.ViewModels.Pages;
using Vallavan.Prism.ViewModel;

namespace Vallavan.Prism.Views;

[PrismPage(PrismPageKind.SolutionDiagnostics)]
public partial class SolutionDiagnosticsPage : Page
{
    public SolutionDiagnosticsPage() => this.InitializeComponent();
}
