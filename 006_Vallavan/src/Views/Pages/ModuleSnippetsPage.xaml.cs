/*
 * Page code-behind tagged with PrismPageKind.Snippets; its constructor only loads the page's XAML
 * markup.
 */
using System.Windows.Controls;
using Vallavan.Prism.Mvvm.ViewModels.Pages;
using Vallavan.Prism.ViewModel;

namespace Vallavan.Prism.Views;

[PrismPage(PrismPageKind.Snippets)]
public partial class ModuleSnippetsPage : Page
{
    public ModuleSnippetsPage() => this.InitializeComponent();
}
