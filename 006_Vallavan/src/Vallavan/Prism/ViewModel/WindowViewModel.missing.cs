namespace Vallavan.Prism.Mvvm.ViewModels.Windows;

// What the window view models call to close their window (consent, feedback, usages, package
// cache, connect to service): the window's view closes when CloseTrigger turns true.
public partial class WindowViewModel
{
    public void CloseWindow() => this.CloseTrigger = true;
}
