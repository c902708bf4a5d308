// The WPF app's own library: whether Escape closes a window. Here beside the app because
// the window's view model is the app's WindowViewModel.
namespace Vallavan.Prism.Mvvm.ViewModels.Windows
{
    /// <summary>Says whether pressing Escape closes a window.</summary>
    public interface IEscapeClosesWindow
    {
        bool EscapeClosesWindow(WindowViewModel windowViewModel);
    }
}
