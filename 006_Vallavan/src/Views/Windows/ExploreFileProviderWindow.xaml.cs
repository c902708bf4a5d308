using System.Collections.ObjectModel;
using System.Windows;
using Vallavan.Prism.Mvvm.ViewModels.Tree;
using Vallavan.Prism.ViewModel;

namespace Vallavan.Prism.Views;

public partial class ExploreFileProviderWindow : Window
{
    public ExploreFileProviderWindow() => this.InitializeComponent();

    /// <summary>
    /// A row lists its entries (GenerateChildren) the first time it is shown, so it shows an
    /// expander when it has any; a row's rows are shown only when it is expanded.
    /// </summary>
    void OnRowLoaded(object sender, RoutedEventArgs e)
    {
        var data = ((FrameworkElement)sender).DataContext;
        if (data is ObservableTreeNode node)
            data = node.Data;
        if (data is FileTreeNodeViewModel row && row.Children == null)
            row.Children = new ObservableCollection<FileTreeNodeViewModel>(row.GenerateChildren());
    }
}
