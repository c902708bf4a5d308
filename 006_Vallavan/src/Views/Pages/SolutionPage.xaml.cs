using System.Windows.Controls;
using Vallavan.Prism.Mvvm.ViewModels.Pages;
using Vallavan.Prism.ViewModel;

namespace Vallavan.Prism.Views;

[PrismPage(PrismPageKind.SolutionView)]
public partial class SolutionPage : Page
{
    public SolutionPage() => this.InitializeComponent();

    /// <summary>A module page picked in the list is selected through the view model.</summary>
    void OnModulePageSelected(object sender, SelectionChangedEventArgs e)
    {
        if (((ListBox)sender).SelectedItem is PageNavigationItemViewModel page && this.DataContext is WorkspaceViewModel workspace)
            workspace.SelectSolutionModulePageByKind(page.PageKind, null);
    }
}
