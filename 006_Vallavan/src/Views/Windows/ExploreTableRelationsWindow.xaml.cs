using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace Vallavan.Prism.Views;

public partial class ExploreTableRelationsWindow : Window
{
    public ExploreTableRelationsWindow()
    {
        // A right-click on the graph opens the view model's own menu (OpenContextMenu, subscribed
        // as the graph control is handed to it); the lists open the objects menu.
        this.InitializeComponent();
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
