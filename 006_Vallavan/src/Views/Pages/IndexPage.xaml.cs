using System.Windows.Controls;
using Vallavan.Prism.Mvvm.ViewModels.Pages;
using Vallavan.Prism.ViewModel;

namespace Vallavan.Prism.Views;

[PrismPage(PrismPageKind.Index)]
public partial class IndexPage : Page
{
    public IndexPage() => this.InitializeComponent();
}
