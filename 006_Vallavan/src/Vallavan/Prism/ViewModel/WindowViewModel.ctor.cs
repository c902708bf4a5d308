namespace Vallavan.Prism.Mvvm.ViewModels.Windows;

// The form the window view models construct their base in: the settings and the window's title.
public partial class WindowViewModel
{
    public WindowViewModel()
    {
    }

    public WindowViewModel(PrismSettings settings, string title)
    {
        this.windowTitle = title;
    }

    public WindowViewModel(string title)
    {
        this.windowTitle = title;
    }
}
