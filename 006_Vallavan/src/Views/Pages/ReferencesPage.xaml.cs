using System.Windows.Controls;
using Vallavan.Prism.Mvvm.ViewModels.Pages;
using Vallavan.Prism.ViewModel;

namespace Vallavan.Prism.Views;

[PrismPage(PrismPageKind.References)]
public partial class ReferencesPage : Page
{
    public ReferencesPage() => this.InitializeComponent();
}
