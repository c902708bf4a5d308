using System.Windows;

namespace Vallavan.Prism.Views;

public partial class EnvironmentWindow : Window
{
    public EnvironmentWindow() => this.InitializeComponent();
}
