using System.Windows.Controls;
using Vallavan.Prism.ViewModel;

namespace Vallavan.Prism.Views;

[PrismPage(Vallavan.Prism.ViewModel.PrismPageKind.Object)]
public partial class ObjectPage : Page
{
    public ObjectPage() => this.InitializeComponent();
}
