namespace Vallavan.Prism.ViewModel.GraphHost
{
    using System;
    using System.Windows;
    using System.Windows.Input;
    using Microsoft.FSharp.Core;
    using Microsoft.Msagl.Drawing;

    /// <summary>
    /// The pointer helpers attach uses: the distance between press and release, and the pointer
    /// record of a click.
    /// </summary>
    public static partial class GraphHostInteractions
    {
        /// <summary>
        /// Straight-line distance in pixels between the press and the release position.
        /// </summary>
        internal static double dragDistance(int x0, int y0, int x1, int y1)
        {
            double dx = x1 - x0;
            double dy = y1 - y0;
            return Math.Sqrt(dx * dx + dy * dy);
        }

        /// <summary>
        /// None for a null reference, else Some.
        /// </summary>
        internal static FSharpOption<T> toOption<T>(T value) where T : class
        {
            return (object)value == null ? null : FSharpOption<T>.Some(value);
        }

        /// <summary>
        /// A held Ctrl key adds the clicked object to the current selection.
        /// </summary>
        internal static bool isAdditiveSelection()
        {
            return (Keyboard.Modifiers & ModifierKeys.Control) == ModifierKeys.Control;
        }

        /// <summary>
        /// The click at the viewer position of a left mouse release: the object under the cursor
        /// (None over the background) and that position.
        /// </summary>
        internal static GraphHostPointer clickFromMouseUp(global::Vallavan.Prism.Mvvm.PrismGraphControl control, int x, int y)
        {
            IViewerObject hit = control.GraphViewer?.ObjectUnderMouseCursor;
            return new GraphHostPointer(toOption(hit), new Point(x, y), isAdditiveSelection());
        }

        /// <summary>
        /// The click of a right mouse release over the control, at the mouse position relative to it.
        /// </summary>
        internal static GraphHostPointer clickFromRightMouseUp(global::Vallavan.Prism.Mvvm.PrismGraphControl control)
        {
            IViewerObject hit = control.GraphViewer?.ObjectUnderMouseCursor;
            return new GraphHostPointer(toOption(hit), Mouse.GetPosition(control), isAdditiveSelection());
        }
    }
}
