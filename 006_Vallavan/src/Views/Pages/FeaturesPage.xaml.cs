/*
 * Page code-behind tagged with PrismPageKind.Features; its constructor only loads the page's XAML
 * markup.
 */
using System.Windows.Controls;
using Vallavan.Prism.Mvvm.ViewModels.Pages;
using Vallavan.Prism.ViewModel;

namespace Vallavan.Prism.Views;

[PrismPage(PrismPageKind.Features)]
public partial class FeaturesPage : Page
{
    public FeaturesPage() => this.InitializeComponent();
}
