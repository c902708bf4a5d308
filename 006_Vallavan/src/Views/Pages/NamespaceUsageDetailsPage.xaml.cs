/*
 * Page code-behind tagged with PrismPageKind.NamespaceUsage_Details; its constructor does nothing
 * but load the page's XAML markup.
 */
using System.Windows.Controls;
using Vallavan.Prism.Mvvm.ViewModels.Pages;
using Vallavan.Prism.ViewModel;

namespace Vallavan.Prism.Views;

[PrismPage(PrismPageKind.NamespaceUsage_Details)]
public partial class NamespaceUsageDetailsPage : Page
{
    public NamespaceUsageDetailsPage() => this.InitializeComponent();
}
