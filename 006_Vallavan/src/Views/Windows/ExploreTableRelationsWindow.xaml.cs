using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Vallavan.Prism.ViewModel.TableRelationsGraph;

namespace Vallavan.Prism.Views;

public partial class ExploreTableRelationsWindow : Window
{
    public ExploreTableRelationsWindow()
    {
        this.InitializeComponent();
        // A right-click on a node makes it the selection unless it is selected already (the view
        // model's BeforeOpenContextMenu), then the objects menu acts on the selection.
        this.Graph.RightMouseUp += (_, _) =>
        {
            if (this.DataContext is ExploreTableRelationsViewModel viewModel)
            {
                viewModel.BeforeOpenContextMenu();
                this.OpenObjectsMenu(this.Graph);
            }
        };
    }

    void OnListRightButtonUp(object sender, MouseButtonEventArgs e)
    {
        this.OpenObjectsMenu((UIElement)sender);
        e.Handled = true;
    }

    /// <summary>
    /// A new menu each time (the resource is not shared): the view model's commands and texts are
    /// read when it opens, as its RelayCommands do not tell when the selection changes what they allow.
    /// </summary>
    void OpenObjectsMenu(UIElement target)
    {
        var menu = (ContextMenu)this.FindResource("ObjectsMenu");
        menu.DataContext = this.DataContext;
        menu.PlacementTarget = target;
        menu.IsOpen = true;
    }

    void OnClose(object sender, RoutedEventArgs e) => this.Close();
}
