using System.Windows.Controls;
using Vallavan.Prism.Mvvm.ViewModels.Pages;
using Vallavan.Prism.ViewModel;

namespace Vallavan.Prism.Views;

[PrismPage(PrismPageKind.ModuleRelations)]
public partial class ModuleRelationsPage : Page
{
    public ModuleRelationsPage() => this.InitializeComponent();
}
