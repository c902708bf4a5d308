/*
 * Window code-behind whose constructor only loads the XAML-defined window content.
 */
using System.Windows;

namespace Vallavan.Prism.Views;

public partial class ConnectProgressWindow : Window
{
    public ConnectProgressWindow() => this.InitializeComponent();
}
