/*
 * Page code-behind tagged with PrismPageKind.McpServer; its constructor only loads the page's XAML
 * markup.
 */
using System.Windows.Controls;
using Vallavan.Prism.Mvvm.ViewModels.Pages;
using Vallavan.Prism.ViewModel;

namespace Vallavan.Prism.Views;

[PrismPage(PrismPageKind.McpServer)]
public partial class McpServerPage : Page
{
    public McpServerPage() => this.InitializeComponent();
}
