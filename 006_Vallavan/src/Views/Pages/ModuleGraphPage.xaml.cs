/*
 * Page code-behind tagged with PrismPageKind.ModuleRelations; its constructor only loads the
 * page's XAML markup.
 */
using System.Windows.Controls;
using Vallavan.Prism.Mvvm.ViewModels.Pages;
using Vallavan.Prism.ViewModel;

namespace Vallavan.Prism.Views;

[PrismPage(PrismPageKind.ModuleRelations)]
public partial class ModuleGraphPage : Page
{
    public ModuleGraphPage() => this.InitializeComponent();
}
