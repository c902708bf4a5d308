/*
 * Page code-behind tagged with PrismPageKind.DiagnosticsOverview; its constructor only loads the
 * page's XAML markup.
 */
using System.Windows.Controls;
using Vallavan.Prism.Mvvm.ViewModels.Pages;
using Vallavan.Prism.ViewModel;

namespace Vallavan.Prism.Views;

[PrismPage(PrismPageKind.DiagnosticsOverview)]
public partial class DiagnosticsPage : Page
{
    public DiagnosticsPage() => this.InitializeComponent();
}
