using System.Windows.Controls;
using Vallavan.Prism.ViewModel;

namespace Vallavan.Prism.Views;

[PrismPage(Vallavan.Prism.ViewModel.PrismPageKind.About)]
public partial class AboutPage : Page
{
    public AboutPage() => this.InitializeComponent();
}
