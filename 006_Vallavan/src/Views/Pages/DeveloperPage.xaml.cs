/*
 * Page code-behind tagged with PrismPageKind.Developer; its constructor only loads the page's XAML
 * markup.
 */
using System.Windows.Controls;
using Vallavan.Prism.Mvvm.ViewModels.Pages;
using Vallavan.Prism.ViewModel;

namespace Vallavan.Prism.Views;

[PrismPage(PrismPageKind.Developer)]
public partial class DeveloperPage : Page
{
    public DeveloperPage() => this.InitializeComponent();
}
