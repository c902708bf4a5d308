using System.Windows;

namespace Vallavan.Prism.Views;

public partial class NavigationWindow : Window
{
    public NavigationWindow() => this.InitializeComponent();
}
