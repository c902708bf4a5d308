using System.Windows;

namespace Vallavan.Prism.Views;

public partial class SettingsWindow : Window
{
    public SettingsWindow() => this.InitializeComponent();
}
