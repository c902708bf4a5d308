/*
 * Window code-behind that does nothing beyond loading its XAML-defined component.
 */
using System.Windows;

namespace Vallavan.Prism.Views;

public partial class OpenFromServiceWindow : Window
{
    public OpenFromServiceWindow() => this.InitializeComponent();
}
