/*
 * Page code-behind tagged with PrismPageKind.PackageDependencies; its constructor does nothing but
 * load the page's XAML markup.
 */
using System.Windows.Controls;
using Vallavan.Prism.Mvvm.ViewModels.Pages;
using Vallavan.Prism.ViewModel;

namespace Vallavan.Prism.Views;

[PrismPage(PrismPageKind.PackageDependencies)]
public partial class PackageDependenciesPage : Page
{
    public PackageDependenciesPage() => this.InitializeComponent();
}
