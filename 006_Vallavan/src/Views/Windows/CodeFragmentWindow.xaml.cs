using System.Windows;
using Vallavan.Prism.ViewModel;

namespace Vallavan.Prism.Views;

public partial class CodeFragmentWindow : Window
{
    public CodeFragmentWindow() => this.InitializeComponent();

    /// <summary>Shows the code the fragment is from.</summary>
    void OnGoToCode(object sender, RoutedEventArgs e) => (this.DataContext as CodeFragmentViewModel)?.Dereference();
}
