/*
 * Page code-behind tagged with PrismPageKind.About; its constructor only loads the page's XAML
 * markup.
 */
using System.Windows.Controls;
using Vallavan.Prism.Mvvm.ViewModels.Pages;
using Vallavan.Prism.ViewModel;

namespace Vallavan.Prism.Views;

[PrismPage(PrismPageKind.About)]
public partial class AboutPage : Page
{
    public AboutPage() => this.InitializeComponent();
}
