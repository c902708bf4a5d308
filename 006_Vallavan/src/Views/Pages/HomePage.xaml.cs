/*
 * Page code-behind tagged with PrismPageKind.Home; its constructor only loads the page's XAML
 * markup.
 */
using System.Windows.Controls;
using Vallavan.Prism.Mvvm.ViewModels.Pages;
using Vallavan.Prism.ViewModel;

namespace Vallavan.Prism.Views;

[PrismPage(PrismPageKind.Home)]
public partial class HomePage : Page
{
    public HomePage() => this.InitializeComponent();
}
