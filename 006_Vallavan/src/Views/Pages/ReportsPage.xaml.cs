/*
 * Page code-behind tagged with PrismPageKind.References; its constructor only loads the page's
 * XAML markup.
 */
using System.Windows.Controls;
using Vallavan.Prism.Mvvm.ViewModels.Pages;
using Vallavan.Prism.ViewModel;

namespace Vallavan.Prism.Views;

[PrismPage(PrismPageKind.References)]
public partial class ReportsPage : Page
{
    public ReportsPage() => this.InitializeComponent();
}
