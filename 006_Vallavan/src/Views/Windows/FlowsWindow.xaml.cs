using System.Windows;
using Vallavan.Prism.ViewModel;

namespace Vallavan.Prism.Views;

public partial class FlowsWindow : Window
{
    public FlowsWindow()
    {
        this.InitializeComponent();
        // The view model's key bindings (+ and - expand and collapse, period and comma their
        // children, Ctrl+C copies) are the results tree's, so the filter text box takes those keys.
        this.DataContextChanged += (_, e) =>
        {
            if (e.NewValue is IKeyBindingsProvider provider)
            {
                foreach (var binding in provider.KeyBindings)
                    this.Results.InputBindings.Add(binding);
            }
        };
    }
}
