using System.Windows;
using Vallavan.Prism.ViewModel;

namespace Vallavan.Prism.Views;

public partial class FlowsWindow : Window
{
    public FlowsWindow()
    {
        this.InitializeComponent();
        // The view model's key bindings (+ and - expand and collapse, period and comma their
        // children, Ctrl+C copies) are the window's.
        this.DataContextChanged += (_, e) =>
        {
            if (e.NewValue is IKeyBindingsProvider provider)
            {
                foreach (var binding in provider.KeyBindings)
                    this.InputBindings.Add(binding);
            }
        };
    }
}
