using System.Windows;
using System.Windows.Controls;
using Vallavan.Prism.Mvvm.ViewModels.Pages;
using Vallavan.Prism.Mvvm.ViewModels.Tree;
using Vallavan.Prism.ViewModel;

namespace Vallavan.Prism.Views;

public partial class WorkspaceWindow : Window
{
    public WorkspaceWindow() => this.InitializeComponent();

    /// <summary>
    /// The node selected in the object tree is the object index's selection (kept when the index is
    /// built again); an object's node makes its object the current one, whose page is shown.
    /// </summary>
    void OnObjectIndexSelectionChanged(object sender, RoutedPropertyChangedEventArgs<object> e)
    {
        if (e.NewValue is not ObservableTreeNode node)
            return;
        if (this.DataContext is WorkspaceViewModel workspace)
            workspace.ObjectIndex.Forest.SelectedNode = node;
        if (node.Data is ObjectReferenceViewModel reference)
            reference.Dereference(ReloadPolicy.Load);
    }

    /// <summary>A page picked in the page list is selected through the view model, which makes it the current page.</summary>
    void OnPageSelected(object sender, SelectionChangedEventArgs e)
    {
        if (this.Pages.SelectedItem is PageNavigationItemViewModel page && this.DataContext is WorkspaceViewModel workspace)
            workspace.SelectPageByKind(page.PageKind, null);
    }
}
