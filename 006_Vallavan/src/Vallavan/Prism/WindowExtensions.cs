/*
 * Window helpers for finding named elements, centring a window on the virtual screen, clearing
 * focus and hiding or showing tool tips.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Microsoft.FSharp.Core;

namespace Vallavan.Prism {
    public static partial class WindowExtensions {
        public static System.WeakReference<TResult> FindNameWeak<TResult>(Window @this, string name) where TResult : class {
            FSharpOption<TResult> found = TryFindElement<TResult>(@this, name);
            TResult value;
            if (found != null)
                value = found.Value;
            else
                value = default (TResult);
            // When nothing is found, the weak reference targets null, so callers must expect
            // TryGetTarget to return false.
            return new(value);
        }

        public static Rect GetVirtualScreenBounds(Window window) {
            // Only width and height are set, so the rectangle's origin stays at (0,0).
            var rect = new Rect();
            rect.Width = SystemParameters.VirtualScreenWidth;
            rect.Height = SystemParameters.VirtualScreenHeight;
            return rect;
        }

        public static Point GetVirtualScreenCenter(Window window) {
            var bounds = GetVirtualScreenBounds(window);
            // For example, a 3840 by 1080 virtual screen gives a centre of (1920, 540).
            return new(bounds.Width / 2, bounds.Height / 2);
        }

        public static void CenterOnVirtualScreen(Window @this, FSharpOption<bool> ensureTopLeftVisible) {
            Point center = GetVirtualScreenCenter(@this);
            // For example, an 800 by 600 window on a 1920 by 1080 screen gets Left 560 and Top
            // 240; unset Width or Height default to NaN and give NaN here.
            double left = center.X - @this.Width / 2;
            double top = center.Y - @this.Height / 2;
            @this.Left = left;
            @this.Top = top;
            // Only Some true triggers the move; None and Some false skip it.
            if (Equals(ensureTopLeftVisible, FSharpOption<bool>.Some(true)))
                MoveTopLeftOnScreen(@this);
        }

        public static void ClearFocus(Window window) {
            try {
                // Clears both the logical focus in the window's focus scope and keyboard focus,
                // and swallows any exception.
                DependencyObject focusScope = FocusManager.GetFocusScope(window);
                FocusManager.SetFocusedElement(focusScope, null);
                Keyboard.ClearFocus();
            }
            catch (Exception) {
            }
        }

        public static void SetToolTipsVisible(Window @this, bool visible) {
            Style style = new(typeof(ToolTip));
            style.Setters.Add(new Setter(UIElement.VisibilityProperty, Visibility.Collapsed));
            style.Seal();
            // An implicit ToolTip style collapses every tool tip under this window; removing the
            // style restores them.
            if (visible)
                @this.Resources.Remove(typeof(ToolTip));
            else
                @this.Resources[typeof(ToolTip)] = style;
        }
    }
}
