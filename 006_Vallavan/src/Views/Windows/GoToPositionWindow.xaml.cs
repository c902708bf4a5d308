/*
 * Loads its XAML; OnGo ends the modal dialog with a true result.
 */
using System.Windows;

namespace Vallavan.Prism.Views;

public partial class GoToPositionWindow : Window
{
    public GoToPositionWindow() => this.InitializeComponent();

    void OnGo(object sender, RoutedEventArgs e) => this.DialogResult = true;
}
