/*
 * Page code-behind tagged with PrismPageKind.ModuleProperties; its constructor does nothing but
 * load the page's XAML markup.
 */
using System.Windows.Controls;
using Vallavan.Prism.Mvvm.ViewModels.Pages;
using Vallavan.Prism.ViewModel;

namespace Vallavan.Prism.Views;

[PrismPage(PrismPageKind.ModuleProperties)]
public partial class ModulePropertiesPage : Page
{
    public ModulePropertiesPage() => this.InitializeComponent();
}
