// The window the dialog service's file dialogs are shown over (DialogService in FeatureCommandsModule.cs).
using System.Linq;
using System.Windows;

namespace Vallavan.Prism
{
    public static class WindowServiceExtensions
    {
        /// <summary>The application's active window, else its main window (null when it has none).</summary>
        public static Window GetActiveWindow(this IWindowService windowService)
        {
            var application = windowService.Application;
            return application.Windows.OfType<Window>().FirstOrDefault(w => w.IsActive) ?? application.MainWindow;
        }
    }
}
