using System.Windows;
using Vallavan.Prism.Mvvm.ViewModels.Tree;
using Vallavan.Prism.ViewModel;

namespace Vallavan.Prism.Views;

public partial class ExploreOutlineWindow : Window
{
    public ExploreOutlineWindow() => this.InitializeComponent();

    /// <summary>The node picked is the outline's selection, which goes to its declaration.</summary>
    void OnNodeSelected(object sender, RoutedPropertyChangedEventArgs<object> e)
    {
        if (e.NewValue is ObservableTreeNode node && this.DataContext is ExploreOutlineViewModel outline)
            outline.Forest.SelectedNode = node;
    }
}
