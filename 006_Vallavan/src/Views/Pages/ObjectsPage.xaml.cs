using System.Windows.Controls;
using Vallavan.Prism.Mvvm.ViewModels.Pages;
using Vallavan.Prism.ViewModel;

namespace Vallavan.Prism.Views;

[PrismPage(PrismPageKind.Index)]
public partial class ObjectsPage : Page
{
    public ObjectsPage() => this.InitializeComponent();

    /// <summary>A sort the user picks for a level becomes the level's sort (its SelectSortingCommand).</summary>
    void OnSortingChosen(object sender, SelectionChangedEventArgs e)
    {
        if (sender is ComboBox { DataContext: ObjectIndexLevelViewModel level, SelectedItem: ObjectIndexSortViewModel sorting } && sorting != level.SelectedSorting)
            level.SelectSortingCommand.Execute(sorting);
    }
}
