using System.Windows;

namespace Vallavan.Prism.Views;

public partial class FlowsWindow : Window
{
    public FlowsWindow() => this.InitializeComponent();
}
