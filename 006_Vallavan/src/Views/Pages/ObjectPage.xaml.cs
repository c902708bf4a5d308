using System.Windows.Controls;
using Vallavan.Prism.Mvvm.ViewModels.Pages;
using Vallavan.Prism.ViewModel;

namespace Vallavan.Prism.Views;

[PrismPage(PrismPageKind.ObjectDefinition)]
public partial class ObjectPage : Page
{
    public ObjectPage() => this.InitializeComponent();
}
