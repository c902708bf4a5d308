// The controls the view models reach through the window service by kind: each is the element of
// that name in one of the application's open windows (the Entra ID account control, which shows an
// online sign-in's device code, stands in the connect window).
using System.Linq;
using System.Windows;

namespace Vallavan.Prism
{
    public enum ControlKind
    {
        MsEntraAccountControl,
    }

    public static class ControlKindExtensions
    {
        /// <summary>The control of the given kind in an open window, or null when no open window holds one.</summary>
        public static FrameworkElement GetControl(this IWindowService windowService, ControlKind kind) =>
            windowService.Application.Windows.Cast<Window>()
                .Select(window => LogicalTreeHelper.FindLogicalNode(window, kind.ToString()) as FrameworkElement)
                .FirstOrDefault(control => control != null);
    }
}
