/*
 * Page code-behind tagged with PrismPageKind.NavigateTo; its constructor only loads the page's
 * XAML markup.
 */
using System.Windows.Controls;
using Vallavan.Prism.Mvvm.ViewModels.Pages;
using Vallavan.Prism.ViewModel;

namespace Vallavan.Prism.Views;

[PrismPage(PrismPageKind.NavigateTo)]
public partial class NavigateToPage : Page
{
    public NavigateToPage() => this.InitializeComponent();
}
