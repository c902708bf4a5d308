using System.Windows;
using Vallavan.Prism.Mvvm.ViewModels.Tree;
using Vallavan.Prism.ViewModel;

namespace Vallavan.Prism.Views;

public partial class SelectObjectsWindow : Window
{
    public SelectObjectsWindow()
    {
        this.InitializeComponent();
        // The part of the picker the window's view model is for gets it; the other part has none and is hidden.
        this.DataContextChanged += (_, _) =>
        {
            this.ObjectPicker.DataContext = this.DataContext as ObjectPickerViewModel;
            this.TablePicker.DataContext = this.DataContext as TableNodePickerViewModel;
            this.ObjectPicker.Visibility = this.ObjectPicker.DataContext == null ? Visibility.Collapsed : Visibility.Visible;
            this.TablePicker.Visibility = this.TablePicker.DataContext == null ? Visibility.Collapsed : Visibility.Visible;
        };
    }

    /// <summary>The node selected in the object tree is the picker's index selection, whose object is the pick.</summary>
    void OnObjectSelected(object sender, RoutedPropertyChangedEventArgs<object> e)
    {
        if (e.NewValue is ObservableTreeNode node && this.DataContext is ObjectPickerViewModel picker)
            picker.ObjectIndex.Forest.SelectedNode = node;
    }

    void OnPick(object sender, RoutedEventArgs e) => this.DialogResult = true;
}
