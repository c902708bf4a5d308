using System.Windows;
using Vallavan.Prism.ViewModel;

namespace Vallavan.Prism.Views;

public partial class SettingsWindow : Window
{
    public SettingsWindow()
    {
        this.InitializeComponent();
        // Closing the window saves what is not saved yet and applies the settings.
        this.Closed += (sender, _) => (this.DataContext as SettingsViewModel)?.SaveIfModified(sender);
    }
}
