/*
 * Gives WPF windows helpers for finding named elements, measuring the virtual screen, centering,
 * clearing focus and hiding tooltips. VirtualScreenRect and VirtualScreenCenter ignore their
 * window argument. They use the system's virtual screen size with the origin at (0,0).
 * CenterOnScreen places the window from that center point.
 */
using Microsoft.FSharp.Core;
using System;
using System.Runtime.InteropServices;
using System.Windows;
using System.Windows.Input;

namespace Vallavan.Prism
{
  [AutoOpen]
  public static partial class WindowHelperExtensions
  {
    public static WeakReference<TResult> FindNameWeak<TResult>(Window @this, string name) where TResult : class
    {
      // None from TryFindName becomes a weak reference to null; otherwise the found element is
      // held weakly, so the reference does not keep it alive.
      FSharpOption<TResult> fsharpOption = WindowHelperExtensions.TryFindName<TResult>(@this, name);
      TResult result;
      if (fsharpOption != null)
        result = fsharpOption.Value;
      else
        result = default(TResult);
      return new WeakReference<TResult>(result);
    }

    public static Rect VirtualScreenRect(Window window)
    {
      return new Rect(new Point(), new Size(SystemParameters.VirtualScreenWidth, SystemParameters.VirtualScreenHeight));
    }

    public static Point VirtualScreenCenter(Window window)
    {
      Rect screen = new Rect(new Point(), new Size(SystemParameters.VirtualScreenWidth, SystemParameters.VirtualScreenHeight));
      // For a 3840 by 1080 virtual screen this gives (1920, 540).
      return new Point(screen.Width / 2.0, screen.Height / 2.0);
    }

    public static void CenterOnScreen(Window @this, [Optional] FSharpOption<bool> ensureTopLeftVisible)
    {
      Point center = WindowHelperExtensions.VirtualScreenCenter(@this);
      // Uses Width and Height, or the actual size when a window is sized automatically (NaN).
      double left = center.X - (double.IsNaN(((FrameworkElement) @this).Width) ? ((FrameworkElement) @this).ActualWidth : ((FrameworkElement) @this).Width) / 2.0;
      double top = center.Y - (double.IsNaN(((FrameworkElement) @this).Height) ? ((FrameworkElement) @this).ActualHeight : ((FrameworkElement) @this).Height) / 2.0;
      // Example: an 800 by 600 window on a 1920 by 1080 screen gets Left 560 and Top 240.
      @this.Left = left;
      @this.Top = top;
      // Only an explicit Some true calls EnsureTopLeftVisible; None or Some false keeps the
      // centered position.
      if (!LanguagePrimitives.HashCompare.GenericEqualityIntrinsic<FSharpOption<bool>>(ensureTopLeftVisible, FSharpOption<bool>.Some(true)))
        return;
      WindowHelperExtensions.EnsureTopLeftVisible(@this);
    }

    public static void ClearFocus(Window window)
    {
      try
      {
        // Clears logical focus within the window's focus scope and then keyboard focus; any
        // exception is swallowed, so the call never throws.
        DependencyObject focusScope = FocusManager.GetFocusScope((DependencyObject) window);
        FocusManager.SetFocusedElement(focusScope, (IInputElement) null);
        Keyboard.ClearFocus();
      }
      catch (Exception)
      {
      }
    }

    public static void SetToolTipsVisible(Window @this, bool visible)
    {
      // The style sets Visibility to Hidden. Stored under the ToolTip type key in the window's
      // resources, it acts as the implicit tooltip style for that window. Removing the key
      // restores the default style, and the style is built even when visible is true.
      Style style = new Style(typeof (System.Windows.Controls.ToolTip));
      ((System.Collections.ObjectModel.Collection<SetterBase>) style.Setters).Add((SetterBase) new Setter(UIElement.VisibilityProperty, (object) Visibility.Hidden));
      style.Seal();
      if (visible)
        ((FrameworkElement) @this).Resources.Remove(typeof (System.Windows.Controls.ToolTip));
      else
        ((FrameworkElement) @this).Resources[typeof (System.Windows.Controls.ToolTip)] = (object) style;
    }
  }
}
