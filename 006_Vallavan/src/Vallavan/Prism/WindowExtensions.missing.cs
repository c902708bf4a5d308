using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using Microsoft.FSharp.Core;

namespace Vallavan.Prism {
    // Lookups the window helpers use: a named element, the page on show, and keeping the top-left
    // corner on the screen.
    public static partial class WindowExtensions {
        /// <summary>The element of that name in the window's name scope, when it is a TResult.</summary>
        internal static FSharpOption<TResult> TryFindElement<TResult>(Window window, string name) where TResult : class =>
            window.FindName(name) is TResult found ? FSharpOption<TResult>.Some(found) : null;

        /// <summary>
        /// Moves the window right or down so that its top-left corner is inside the virtual screen
        /// bounds (anchored at 0,0 as GetVirtualScreenBounds gives them); an unset (NaN) position stays.
        /// </summary>
        internal static void MoveTopLeftOnScreen(Window window) {
            if (window.Left < 0) window.Left = 0;
            if (window.Top < 0) window.Top = 0;
        }

        /// <summary>
        /// The page the window shows: its content when that is a page, else the page of the first
        /// visible frame in its visual tree (breadth first); null when there is none.
        /// </summary>
        public static Page RootContentPage(Window window) {
            if (window == null) return null;
            if (window.Content is Page page) return page;
            var pending = new Queue<DependencyObject>();
            pending.Enqueue(window);
            while (pending.Count > 0) {
                var current = pending.Dequeue();
                if (current is Frame frame && frame.IsVisible && frame.Content is Page framed) return framed;
                int count = VisualTreeHelper.GetChildrenCount(current);
                for (int i = 0; i < count; i++) pending.Enqueue(VisualTreeHelper.GetChild(current, i));
            }
            return null;
        }
    }
}
