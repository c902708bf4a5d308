/*
 * Page code-behind tagged with PrismPageKind.Overview; its constructor only loads the page's XAML
 * markup.
 */
using System.Windows.Controls;
using Vallavan.Prism.Mvvm.ViewModels.Pages;
using Vallavan.Prism.ViewModel;

namespace Vallavan.Prism.Views;

[PrismPage(PrismPageKind.Overview)]
public partial class ModuleOverviewPage : Page
{
    public ModuleOverviewPage() => this.InitializeComponent();
}
