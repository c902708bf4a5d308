using System.Windows;
using Vallavan.Prism.Mvvm.ViewModels.Tree;
using Vallavan.Prism.ViewModel;
using Vallavan.Prism.ViewModel.FreeTextSearch;

namespace Vallavan.Prism.Views;

public partial class NavigationWindow : Window
{
    public NavigationWindow()
    {
        this.InitializeComponent();
        // The view model's key bindings (the free text search's scopes) act on the whole window.
        this.DataContextChanged += (_, e) =>
        {
            if (e.NewValue is IKeyBindingsProvider provider)
            {
                foreach (var binding in provider.KeyBindings)
                    this.InputBindings.Add(binding);
            }
        };
    }

    /// <summary>A found line, once selected, is shown in the preview.</summary>
    void OnResultSelected(object sender, RoutedPropertyChangedEventArgs<object> e)
    {
        if (e.NewValue is ObservableTreeNode node && this.DataContext is FreeTextSearchViewModel search)
            search.ShowPreview(node);
    }
}
