using System.Windows;

namespace Vallavan.Prism.Views;

public partial class WorkspaceWindow : Window
{
    public WorkspaceWindow() => this.InitializeComponent();
}
