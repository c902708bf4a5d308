using System.Windows.Controls;
using Vallavan.Prism.ViewModel;

namespace Vallavan.Prism.Views;

[PrismPage(Vallavan.Prism.ViewModel.PrismPageKind.Home)]
public partial class HomePage : Page
{
    public HomePage() => this.InitializeComponent();
}
