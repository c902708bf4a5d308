/*
 * Wraps F# function values as WPF event handlers, and as small actions that wire up page-layout
 * controls. Labels get an underline that mouse events turn on and off, and a left-click that calls
 * a navigation function. Badges open a context menu showing a caption, a menu item lists other
 * pages that use a field, and buttons get click handlers. Each Add/Remove pair attaches or
 * detaches one delegate on one captured control. Each handler factory turns a curried callback,
 * taking sender and then event args, into a delegate of the matching WPF type.
 */
using System;
using System.Diagnostics;
using System.Windows.Input;
using System.Windows.Controls;
using Microsoft.FSharp.Core;
using Microsoft.FSharp.Collections;
using Vallavan.Services;

namespace Vallavan.Prism.Vm;

public static partial class PageLayoutVisualizer {
  /// <summary>
  /// Adapts a curried F# callback, taking sender and then MouseEventArgs, to the (object,
  /// MouseEventArgs) shape that MouseEventHandler needs. One instance backs each delegate that
  /// LabelHoverMouseEventHandlerFactory creates.
  /// </summary>
  [global::System.Serializable]
  [global::System.Runtime.CompilerServices.SpecialName]
  [global::System.Runtime.InteropServices.StructLayout(global::System.Runtime.InteropServices.LayoutKind.Auto, CharSet = global::System.Runtime.InteropServices.CharSet.Auto)]
  internal sealed class LabelHoverMouseEventInvoker {
    /// <summary>
    /// Set once by the constructor and read on every event the delegate receives.
    /// </summary>
    [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
    public global::Microsoft.FSharp.Core.FSharpFunc<object, global::Microsoft.FSharp.Core.FSharpFunc<global::System.Windows.Input.MouseEventArgs, global::Microsoft.FSharp.Core.Unit>> callback;

    public LabelHoverMouseEventInvoker(global::Microsoft.FSharp.Core.FSharpFunc<object, global::Microsoft.FSharp.Core.FSharpFunc<global::System.Windows.Input.MouseEventArgs, global::Microsoft.FSharp.Core.Unit>> callback)

    {
      this.callback = callback;
    }

    /// <summary>
    /// Target method of the delegate the factory builds, so WPF calls it with the event's sender
    /// and args.
    /// </summary>
    internal void Invoke(object sender, global::System.Windows.Input.MouseEventArgs e)

    {
      // InvokeFast passes both arguments in one call. FSharp.Core then calls a closure directly if
      // it accepts two arguments at once, and otherwise applies sender and then args in turn. The
      // Unit result is dropped because event handlers return void.
      global::Microsoft.FSharp.Core.FSharpFunc<object, global::System.Windows.Input.MouseEventArgs>.InvokeFast<global::Microsoft.FSharp.Core.Unit>(this.callback, sender, e);
    }
  }

  /// <summary>
  /// Stateless function from a curried mouse callback to a MouseEventHandler, shared through the
  /// static Instance.
  /// </summary>
  [global::System.Serializable]
  internal sealed class LabelHoverMouseEventHandlerFactory : global::Microsoft.FSharp.Core.FSharpFunc<global::Microsoft.FSharp.Core.FSharpFunc<object, global::Microsoft.FSharp.Core.FSharpFunc<global::System.Windows.Input.MouseEventArgs, global::Microsoft.FSharp.Core.Unit>>, global::System.Windows.Input.MouseEventHandler> {
    [global::System.Diagnostics.DebuggerNonUserCode]
    internal LabelHoverMouseEventHandlerFactory()
    {
    }

    public override global::System.Windows.Input.MouseEventHandler Invoke(global::Microsoft.FSharp.Core.FSharpFunc<object, global::Microsoft.FSharp.Core.FSharpFunc<global::System.Windows.Input.MouseEventArgs, global::Microsoft.FSharp.Core.Unit>> callback)

    {
      // Each call builds a fresh invoker, so two calls with the same callback give delegates that
      // compare unequal. A handler removed later with -= must be the very delegate instance that
      // was added.
      return new global::System.Windows.Input.MouseEventHandler(new global::Vallavan.Prism.Vm.PageLayoutVisualizer.LabelHoverMouseEventInvoker(callback).Invoke);
    }

    /// <summary>
    /// Shared singleton; the class keeps no state, so one instance serves every caller.
    /// </summary>
    internal static readonly global::Vallavan.Prism.Vm.PageLayoutVisualizer.LabelHoverMouseEventHandlerFactory Instance = new global::Vallavan.Prism.Vm.PageLayoutVisualizer.LabelHoverMouseEventHandlerFactory();
  }

  /// <summary>
  /// Mouse-event action bound to one TextBlock that turns on its underline and ignores the event
  /// args.
  /// </summary>
  [global::System.Serializable]
  internal sealed class UnderlineLabel : global::Microsoft.FSharp.Core.FSharpFunc<global::System.Windows.Input.MouseEventArgs, global::Microsoft.FSharp.Core.Unit> {
    /// <summary>
    /// The label captured when the action is built; each instance affects only this label.
    /// </summary>
    public global::System.Windows.Controls.TextBlock label;

    [global::System.Diagnostics.DebuggerNonUserCode]
    internal UnderlineLabel(global::System.Windows.Controls.TextBlock label)
    {
      this.label = label;
    }

    public override global::Microsoft.FSharp.Core.Unit Invoke(global::System.Windows.Input.MouseEventArgs _arg3)

    {
      // Assigning replaces any decorations the label already had instead of adding the underline
      // to them.
      this.label.TextDecorations = global::System.Windows.TextDecorations.Underline;
      // Null is how the F# Unit value appears in C#, so this returns unit.
      return null;
    }
  }

  /// <summary>
  /// Subscribes a given MouseEventHandler to the captured label's MouseLeave event;
  /// RemoveLabelMouseLeave undoes it.
  /// </summary>
  [global::System.Serializable]
  internal sealed class AddLabelMouseLeave : global::Microsoft.FSharp.Core.FSharpFunc<global::System.Windows.Input.MouseEventHandler, global::Microsoft.FSharp.Core.Unit> {
    public global::System.Windows.Controls.TextBlock label;

    [global::System.Diagnostics.DebuggerNonUserCode]
    internal AddLabelMouseLeave(global::System.Windows.Controls.TextBlock label)
    {
      this.label = label;
    }

    public override global::Microsoft.FSharp.Core.Unit Invoke(global::System.Windows.Input.MouseEventHandler eventDelegate)

    {
      // Adding the same delegate twice subscribes it twice, and it then runs twice per event.
      this.label.MouseLeave += eventDelegate;
      return null;
    }
  }

  /// <summary>
  /// Detaches a handler from the label's MouseLeave. Removal takes effect only for a delegate equal
  /// to one already attached; any other delegate leaves the subscriptions unchanged and raises no
  /// error.
  /// </summary>
  [global::System.Serializable]
  internal sealed class RemoveLabelMouseLeave : global::Microsoft.FSharp.Core.FSharpFunc<global::System.Windows.Input.MouseEventHandler, global::Microsoft.FSharp.Core.Unit> {
    public global::System.Windows.Controls.TextBlock label;

    [global::System.Diagnostics.DebuggerNonUserCode]
    internal RemoveLabelMouseLeave(global::System.Windows.Controls.TextBlock label)
    {
      this.label = label;
    }

    public override global::Microsoft.FSharp.Core.Unit Invoke(global::System.Windows.Input.MouseEventHandler eventDelegate)

    {
      this.label.MouseLeave -= eventDelegate;
      return null;
    }
  }

  /// <summary>
  /// Same adapter as LabelHoverMouseEventInvoker; one instance backs each delegate that
  /// LabelLeaveMouseEventHandlerFactory creates.
  /// </summary>
  [global::System.Serializable]
  [global::System.Runtime.CompilerServices.SpecialName]
  [global::System.Runtime.InteropServices.StructLayout(global::System.Runtime.InteropServices.LayoutKind.Auto, CharSet = global::System.Runtime.InteropServices.CharSet.Auto)]
  internal sealed class LabelLeaveMouseEventInvoker {
    [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
    public global::Microsoft.FSharp.Core.FSharpFunc<object, global::Microsoft.FSharp.Core.FSharpFunc<global::System.Windows.Input.MouseEventArgs, global::Microsoft.FSharp.Core.Unit>> callback;

    public LabelLeaveMouseEventInvoker(global::Microsoft.FSharp.Core.FSharpFunc<object, global::Microsoft.FSharp.Core.FSharpFunc<global::System.Windows.Input.MouseEventArgs, global::Microsoft.FSharp.Core.Unit>> callback)

    {
      this.callback = callback;
    }

    /// <summary>
    /// Called by WPF with the event's sender and args, which are forwarded to the curried callback.
    /// </summary>
    internal void Invoke(object sender, global::System.Windows.Input.MouseEventArgs e)

    {
      global::Microsoft.FSharp.Core.FSharpFunc<object, global::System.Windows.Input.MouseEventArgs>.InvokeFast<global::Microsoft.FSharp.Core.Unit>(this.callback, sender, e);
    }
  }

  /// <summary>
  /// Stateless factory turning a curried mouse callback into a MouseEventHandler, shared through
  /// Instance.
  /// </summary>
  [global::System.Serializable]
  internal sealed class LabelLeaveMouseEventHandlerFactory : global::Microsoft.FSharp.Core.FSharpFunc<global::Microsoft.FSharp.Core.FSharpFunc<object, global::Microsoft.FSharp.Core.FSharpFunc<global::System.Windows.Input.MouseEventArgs, global::Microsoft.FSharp.Core.Unit>>, global::System.Windows.Input.MouseEventHandler> {
    [global::System.Diagnostics.DebuggerNonUserCode]
    internal LabelLeaveMouseEventHandlerFactory()
    {
    }

    public override global::System.Windows.Input.MouseEventHandler Invoke(global::Microsoft.FSharp.Core.FSharpFunc<object, global::Microsoft.FSharp.Core.FSharpFunc<global::System.Windows.Input.MouseEventArgs, global::Microsoft.FSharp.Core.Unit>> callback)

    {
      // A new invoker and delegate are made on every call, so keep the returned delegate if it
      // must be detached later.
      return new global::System.Windows.Input.MouseEventHandler(new global::Vallavan.Prism.Vm.PageLayoutVisualizer.LabelLeaveMouseEventInvoker(callback).Invoke);
    }

    internal static readonly global::Vallavan.Prism.Vm.PageLayoutVisualizer.LabelLeaveMouseEventHandlerFactory Instance = new global::Vallavan.Prism.Vm.PageLayoutVisualizer.LabelLeaveMouseEventHandlerFactory();
  }

  /// <summary>
  /// Mouse-event action that removes the underline UnderlineLabel sets on the same label; the event
  /// args are ignored.
  /// </summary>
  [global::System.Serializable]
  internal sealed class ClearLabelUnderline : global::Microsoft.FSharp.Core.FSharpFunc<global::System.Windows.Input.MouseEventArgs, global::Microsoft.FSharp.Core.Unit> {
    public global::System.Windows.Controls.TextBlock label;

    [global::System.Diagnostics.DebuggerNonUserCode]
    internal ClearLabelUnderline(global::System.Windows.Controls.TextBlock label)
    {
      this.label = label;
    }

    public override global::Microsoft.FSharp.Core.Unit Invoke(global::System.Windows.Input.MouseEventArgs _arg4)

    {
      // Null clears every decoration on the label, including any set elsewhere, not just the
      // underline.
      this.label.TextDecorations = null;
      return null;
    }
  }

  /// <summary>
  /// Subscribes a MouseButtonEventHandler to the captured label's MouseLeftButtonDown event.
  /// </summary>
  [global::System.Serializable]
  internal sealed class AddLabelMouseLeftButtonDown : global::Microsoft.FSharp.Core.FSharpFunc<global::System.Windows.Input.MouseButtonEventHandler, global::Microsoft.FSharp.Core.Unit> {
    public global::System.Windows.Controls.TextBlock label;

    [global::System.Diagnostics.DebuggerNonUserCode]
    internal AddLabelMouseLeftButtonDown(global::System.Windows.Controls.TextBlock label)
    {
      this.label = label;
    }

    public override global::Microsoft.FSharp.Core.Unit Invoke(global::System.Windows.Input.MouseButtonEventHandler eventDelegate)

    {
      this.label.MouseLeftButtonDown += eventDelegate;
      return null;
    }
  }

  /// <summary>
  /// Detaches a handler from the label's MouseLeftButtonDown; only a delegate equal to one
  /// previously added is removed.
  /// </summary>
  [global::System.Serializable]
  internal sealed class RemoveLabelMouseLeftButtonDown : global::Microsoft.FSharp.Core.FSharpFunc<global::System.Windows.Input.MouseButtonEventHandler, global::Microsoft.FSharp.Core.Unit> {
    public global::System.Windows.Controls.TextBlock label;

    [global::System.Diagnostics.DebuggerNonUserCode]
    internal RemoveLabelMouseLeftButtonDown(global::System.Windows.Controls.TextBlock label)
    {
      this.label = label;
    }

    public override global::Microsoft.FSharp.Core.Unit Invoke(global::System.Windows.Input.MouseButtonEventHandler eventDelegate)

    {
      this.label.MouseLeftButtonDown -= eventDelegate;
      return null;
    }
  }

  /// <summary>
  /// Adapts a curried callback, taking sender and then MouseButtonEventArgs, to a
  /// MouseButtonEventHandler target for label clicks.
  /// </summary>
  [global::System.Serializable]
  [global::System.Runtime.CompilerServices.SpecialName]
  [global::System.Runtime.InteropServices.StructLayout(global::System.Runtime.InteropServices.LayoutKind.Auto, CharSet = global::System.Runtime.InteropServices.CharSet.Auto)]
  internal sealed class LabelClickInvoker {
    [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
    public global::Microsoft.FSharp.Core.FSharpFunc<object, global::Microsoft.FSharp.Core.FSharpFunc<global::System.Windows.Input.MouseButtonEventArgs, global::Microsoft.FSharp.Core.Unit>> callback;

    public LabelClickInvoker(global::Microsoft.FSharp.Core.FSharpFunc<object, global::Microsoft.FSharp.Core.FSharpFunc<global::System.Windows.Input.MouseButtonEventArgs, global::Microsoft.FSharp.Core.Unit>> callback)

    {
      this.callback = callback;
    }

    /// <summary>
    /// Forwards sender and args to the callback in one InvokeFast call and discards the Unit
    /// result.
    /// </summary>
    internal void Invoke(object sender, global::System.Windows.Input.MouseButtonEventArgs e)

    {
      global::Microsoft.FSharp.Core.FSharpFunc<object, global::System.Windows.Input.MouseButtonEventArgs>.InvokeFast<global::Microsoft.FSharp.Core.Unit>(this.callback, sender, e);
    }
  }

  /// <summary>
  /// Stateless factory turning a curried button callback into a MouseButtonEventHandler, shared
  /// through Instance.
  /// </summary>
  [global::System.Serializable]
  internal sealed class LabelClickHandlerFactory : global::Microsoft.FSharp.Core.FSharpFunc<global::Microsoft.FSharp.Core.FSharpFunc<object, global::Microsoft.FSharp.Core.FSharpFunc<global::System.Windows.Input.MouseButtonEventArgs, global::Microsoft.FSharp.Core.Unit>>, global::System.Windows.Input.MouseButtonEventHandler> {
    [global::System.Diagnostics.DebuggerNonUserCode]
    internal LabelClickHandlerFactory()
    {
    }

    public override global::System.Windows.Input.MouseButtonEventHandler Invoke(global::Microsoft.FSharp.Core.FSharpFunc<object, global::Microsoft.FSharp.Core.FSharpFunc<global::System.Windows.Input.MouseButtonEventArgs, global::Microsoft.FSharp.Core.Unit>> callback)

    {
      // Each call wraps the callback in a new LabelClickInvoker, so every returned delegate is a
      // distinct instance.
      return new global::System.Windows.Input.MouseButtonEventHandler(new global::Vallavan.Prism.Vm.PageLayoutVisualizer.LabelClickInvoker(callback).Invoke);
    }

    internal static readonly global::Vallavan.Prism.Vm.PageLayoutVisualizer.LabelClickHandlerFactory Instance = new global::Vallavan.Prism.Vm.PageLayoutVisualizer.LabelClickHandlerFactory();
  }

  /// <summary>
  /// Left-click action that calls the captured navigation function with the pair (sym, field name).
  /// The click args are ignored, and nav's Unit result is returned as is.
  /// </summary>
  [global::System.Serializable]
  internal sealed class NavigateToField : global::Microsoft.FSharp.Core.FSharpFunc<global::System.Windows.Input.MouseButtonEventArgs, global::Microsoft.FSharp.Core.Unit> {
    /// <summary>
    /// Field whose Name is read on every click, not when the action is built.
    /// </summary>
    public global::Vallavan.Services.WorkspaceQuery.LayoutField f;

    /// <summary>
    /// Integer passed unchanged as the first element of the tuple given to nav.
    /// </summary>
    public int sym;

    /// <summary>
    /// Navigation function that receives (sym, field name).
    /// </summary>
    public global::Microsoft.FSharp.Core.FSharpFunc<global::System.Tuple<int, string>, global::Microsoft.FSharp.Core.Unit> nav;

    [global::System.Diagnostics.DebuggerNonUserCode]
    internal NavigateToField(global::Vallavan.Services.WorkspaceQuery.LayoutField f, int sym, global::Microsoft.FSharp.Core.FSharpFunc<global::System.Tuple<int, string>, global::Microsoft.FSharp.Core.Unit> nav)
    {
      this.f = f;
      this.sym = sym;
      this.nav = nav;
    }

    public override global::Microsoft.FSharp.Core.Unit Invoke(global::System.Windows.Input.MouseButtonEventArgs _arg5)

    {
      // Builds a new tuple on every click; for example, sym 3 and field name "Total" send (3,
      // "Total").
      return this.nav.Invoke(new global::System.Tuple<int, string>(this.sym, this.f.Name));
    }
  }

  /// <summary>
  /// Subscribes a click handler to the captured badge TextBlock's MouseLeftButtonDown event.
  /// </summary>
  [global::System.Serializable]
  internal sealed class AddBadgeMouseLeftButtonDown : global::Microsoft.FSharp.Core.FSharpFunc<global::System.Windows.Input.MouseButtonEventHandler, global::Microsoft.FSharp.Core.Unit> {
    public global::System.Windows.Controls.TextBlock b;

    [global::System.Diagnostics.DebuggerNonUserCode]
    internal AddBadgeMouseLeftButtonDown(global::System.Windows.Controls.TextBlock b)
    {
      this.b = b;
    }

    public override global::Microsoft.FSharp.Core.Unit Invoke(global::System.Windows.Input.MouseButtonEventHandler eventDelegate)

    {
      this.b.MouseLeftButtonDown += eventDelegate;
      return null;
    }
  }

  /// <summary>
  /// Detaches a handler from the badge's MouseLeftButtonDown; removal needs the same delegate that
  /// was added.
  /// </summary>
  [global::System.Serializable]
  internal sealed class RemoveBadgeMouseLeftButtonDown : global::Microsoft.FSharp.Core.FSharpFunc<global::System.Windows.Input.MouseButtonEventHandler, global::Microsoft.FSharp.Core.Unit> {
    public global::System.Windows.Controls.TextBlock b;

    [global::System.Diagnostics.DebuggerNonUserCode]
    internal RemoveBadgeMouseLeftButtonDown(global::System.Windows.Controls.TextBlock b)
    {
      this.b = b;
    }

    public override global::Microsoft.FSharp.Core.Unit Invoke(global::System.Windows.Input.MouseButtonEventHandler eventDelegate)

    {
      this.b.MouseLeftButtonDown -= eventDelegate;
      return null;
    }
  }

  /// <summary>
  /// Adapts a curried callback, taking sender and then MouseButtonEventArgs, to a
  /// MouseButtonEventHandler target for badge clicks.
  /// </summary>
  [global::System.Serializable]
  [global::System.Runtime.CompilerServices.SpecialName]
  [global::System.Runtime.InteropServices.StructLayout(global::System.Runtime.InteropServices.LayoutKind.Auto, CharSet = global::System.Runtime.InteropServices.CharSet.Auto)]
  internal sealed class BadgeClickInvoker {
    [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
    public global::Microsoft.FSharp.Core.FSharpFunc<object, global::Microsoft.FSharp.Core.FSharpFunc<global::System.Windows.Input.MouseButtonEventArgs, global::Microsoft.FSharp.Core.Unit>> callback;

    public BadgeClickInvoker(global::Microsoft.FSharp.Core.FSharpFunc<object, global::Microsoft.FSharp.Core.FSharpFunc<global::System.Windows.Input.MouseButtonEventArgs, global::Microsoft.FSharp.Core.Unit>> callback)

    {
      this.callback = callback;
    }

    /// <summary>
    /// Forwards both arguments to the callback in one InvokeFast call and returns nothing.
    /// </summary>
    internal void Invoke(object sender, global::System.Windows.Input.MouseButtonEventArgs e)

    {
      global::Microsoft.FSharp.Core.FSharpFunc<object, global::System.Windows.Input.MouseButtonEventArgs>.InvokeFast<global::Microsoft.FSharp.Core.Unit>(this.callback, sender, e);
    }
  }

  /// <summary>
  /// Stateless factory turning a curried button callback into a MouseButtonEventHandler, shared
  /// through Instance.
  /// </summary>
  [global::System.Serializable]
  internal sealed class BadgeClickHandlerFactory : global::Microsoft.FSharp.Core.FSharpFunc<global::Microsoft.FSharp.Core.FSharpFunc<object, global::Microsoft.FSharp.Core.FSharpFunc<global::System.Windows.Input.MouseButtonEventArgs, global::Microsoft.FSharp.Core.Unit>>, global::System.Windows.Input.MouseButtonEventHandler> {
    [global::System.Diagnostics.DebuggerNonUserCode]
    internal BadgeClickHandlerFactory()
    {
    }

    public override global::System.Windows.Input.MouseButtonEventHandler Invoke(global::Microsoft.FSharp.Core.FSharpFunc<object, global::Microsoft.FSharp.Core.FSharpFunc<global::System.Windows.Input.MouseButtonEventArgs, global::Microsoft.FSharp.Core.Unit>> callback)

    {
      // Each call yields a new invoker and delegate, so the delegate to detach must be the one
      // kept from this call.
      return new global::System.Windows.Input.MouseButtonEventHandler(new global::Vallavan.Prism.Vm.PageLayoutVisualizer.BadgeClickInvoker(callback).Invoke);
    }

    internal static readonly global::Vallavan.Prism.Vm.PageLayoutVisualizer.BadgeClickHandlerFactory Instance = new global::Vallavan.Prism.Vm.PageLayoutVisualizer.BadgeClickHandlerFactory();
  }

  /// <summary>
  /// Badge click action that opens a one-item context menu showing the caption text cf.
  /// </summary>
  [global::System.Serializable]
  internal sealed class ShowCaptionMenu : global::Microsoft.FSharp.Core.FSharpFunc<global::System.Windows.Input.MouseButtonEventArgs, global::Microsoft.FSharp.Core.Unit> {
    /// <summary>
    /// Badge the menu is placed against when it opens.
    /// </summary>
    public global::System.Windows.Controls.TextBlock b;

    /// <summary>
    /// Caption text shown as the menu's only item.
    /// </summary>
    public string cf;

    [global::System.Diagnostics.DebuggerNonUserCode]
    internal ShowCaptionMenu(global::System.Windows.Controls.TextBlock b, string cf)
    {
      this.b = b;
      this.cf = cf;
    }

    /// <summary>
    /// Builds a new ContextMenu on every click, so nothing carries over from an earlier menu.
    /// </summary>
    public override global::Microsoft.FSharp.Core.Unit Invoke(global::System.Windows.Input.MouseButtonEventArgs e)

    {
      global::System.Windows.Controls.ContextMenu contextMenu = new global::System.Windows.Controls.ContextMenu();
      // The single item is disabled, so it shows the caption but cannot be chosen. The menu is
      // anchored to the badge through PlacementTarget before it opens, so it appears next to the
      // badge. The click is then marked Handled, so MouseLeftButtonDown stops routing to handlers
      // further up the tree unless they ask for handled events.
      int num = ((global::System.Windows.Controls.ItemsControl)contextMenu).Items.Add(new global::System.Windows.Controls.MenuItem {
        Header = this.cf,
        IsEnabled = false
      });
      ((global::System.Windows.Controls.ContextMenu)contextMenu).PlacementTarget = (global::System.Windows.UIElement)this.b;
      ((global::System.Windows.Controls.ContextMenu)contextMenu).IsOpen = true;
      ((global::System.Windows.RoutedEventArgs)e).Handled = true;
      return null;
    }
  }

  /// <summary>
  /// Subscribes a RoutedEventHandler to the captured menu item's Click event.
  /// </summary>
  [global::System.Serializable]
  internal sealed class AddFindItemClick : global::Microsoft.FSharp.Core.FSharpFunc<global::System.Windows.RoutedEventHandler, global::Microsoft.FSharp.Core.Unit> {
    public global::System.Windows.Controls.MenuItem findItem;

    [global::System.Diagnostics.DebuggerNonUserCode]
    internal AddFindItemClick(global::System.Windows.Controls.MenuItem findItem)
    {
      this.findItem = findItem;
    }

    public override global::Microsoft.FSharp.Core.Unit Invoke(global::System.Windows.RoutedEventHandler eventDelegate)

    {
      this.findItem.Click += eventDelegate;
      return null;
    }
  }

  /// <summary>
  /// Detaches a Click handler from the menu item; only a delegate equal to one already added is
  /// removed.
  /// </summary>
  [global::System.Serializable]
  internal sealed class RemoveFindItemClick : global::Microsoft.FSharp.Core.FSharpFunc<global::System.Windows.RoutedEventHandler, global::Microsoft.FSharp.Core.Unit> {
    public global::System.Windows.Controls.MenuItem findItem;

    [global::System.Diagnostics.DebuggerNonUserCode]
    internal RemoveFindItemClick(global::System.Windows.Controls.MenuItem findItem)
    {
      this.findItem = findItem;
    }

    public override global::Microsoft.FSharp.Core.Unit Invoke(global::System.Windows.RoutedEventHandler eventDelegate)

    {
      this.findItem.Click -= eventDelegate;
      return null;
    }
  }

  /// <summary>
  /// Adapts a curried callback, taking sender and then RoutedEventArgs, to a RoutedEventHandler
  /// target for the find menu item.
  /// </summary>
  [global::System.Serializable]
  [global::System.Runtime.CompilerServices.SpecialName]
  [global::System.Runtime.InteropServices.StructLayout(global::System.Runtime.InteropServices.LayoutKind.Auto, CharSet = global::System.Runtime.InteropServices.CharSet.Auto)]
  internal sealed class FindItemClickInvoker {
    [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
    public global::Microsoft.FSharp.Core.FSharpFunc<object, global::Microsoft.FSharp.Core.FSharpFunc<global::System.Windows.RoutedEventArgs, global::Microsoft.FSharp.Core.Unit>> callback;

    public FindItemClickInvoker(global::Microsoft.FSharp.Core.FSharpFunc<object, global::Microsoft.FSharp.Core.FSharpFunc<global::System.Windows.RoutedEventArgs, global::Microsoft.FSharp.Core.Unit>> callback)

    {
      this.callback = callback;
    }

    /// <summary>
    /// Forwards sender and args to the callback in one InvokeFast call and drops the Unit result.
    /// </summary>
    internal void Invoke(object sender, global::System.Windows.RoutedEventArgs e)

    {
      global::Microsoft.FSharp.Core.FSharpFunc<object, global::System.Windows.RoutedEventArgs>.InvokeFast<global::Microsoft.FSharp.Core.Unit>(this.callback, sender, e);
    }
  }

  /// <summary>
  /// Stateless factory turning a curried routed-event callback into a RoutedEventHandler, shared
  /// through Instance.
  /// </summary>
  [global::System.Serializable]
  internal sealed class FindItemClickHandlerFactory : global::Microsoft.FSharp.Core.FSharpFunc<global::Microsoft.FSharp.Core.FSharpFunc<object, global::Microsoft.FSharp.Core.FSharpFunc<global::System.Windows.RoutedEventArgs, global::Microsoft.FSharp.Core.Unit>>, global::System.Windows.RoutedEventHandler> {
    [global::System.Diagnostics.DebuggerNonUserCode]
    internal FindItemClickHandlerFactory()
    {
    }

    public override global::System.Windows.RoutedEventHandler Invoke(global::Microsoft.FSharp.Core.FSharpFunc<object, global::Microsoft.FSharp.Core.FSharpFunc<global::System.Windows.RoutedEventArgs, global::Microsoft.FSharp.Core.Unit>> callback)

    {
      // Each call makes a new FindItemClickInvoker, so repeated calls with one callback give
      // delegates that compare unequal.
      return new global::System.Windows.RoutedEventHandler(new global::Vallavan.Prism.Vm.PageLayoutVisualizer.FindItemClickInvoker(callback).Invoke);
    }

    internal static readonly global::Vallavan.Prism.Vm.PageLayoutVisualizer.FindItemClickHandlerFactory Instance = new global::Vallavan.Prism.Vm.PageLayoutVisualizer.FindItemClickHandlerFactory();
  }

  /// <summary>
  /// Click action for the find menu item. It looks up usages of the field's name and lists them in
  /// a context menu anchored to the value TextBox.
  /// </summary>
  [global::System.Serializable]
  internal sealed class ShowFieldUsagesMenu : global::Microsoft.FSharp.Core.FSharpFunc<global::System.Windows.RoutedEventArgs, global::Microsoft.FSharp.Core.Unit> {
    /// <summary>
    /// Field whose Name is the key passed to findUsages.
    /// </summary>
    public global::Vallavan.Services.WorkspaceQuery.LayoutField f;

    /// <summary>
    /// TextBox the usages menu is placed against.
    /// </summary>
    public global::System.Windows.Controls.TextBox value;

    /// <summary>
    /// Maps a field name to a list of (name, detail) pairs; each pair becomes one menu row.
    /// </summary>
    public global::Microsoft.FSharp.Core.FSharpFunc<string, global::Microsoft.FSharp.Collections.FSharpList<global::System.Tuple<string, string>>> findUsages;

    [global::System.Diagnostics.DebuggerNonUserCode]
    internal ShowFieldUsagesMenu(global::Vallavan.Services.WorkspaceQuery.LayoutField f, global::System.Windows.Controls.TextBox value, global::Microsoft.FSharp.Core.FSharpFunc<string, global::Microsoft.FSharp.Collections.FSharpList<global::System.Tuple<string, string>>> findUsages)
    {
      this.f = f;
      this.value = value;
      this.findUsages = findUsages;
    }

    public override global::Microsoft.FSharp.Core.Unit Invoke(global::System.Windows.RoutedEventArgs _arg6)

    {
      // The lookup runs on every click, so the menu shows the usages at that moment, not when the
      // action was built.
      global::Microsoft.FSharp.Collections.FSharpList<global::System.Tuple<string, string>> usages = this.findUsages.Invoke(this.f.Name);
      global::System.Windows.Controls.ContextMenu contextMenu = new global::System.Windows.Controls.ContextMenu();
      global::System.Tuple<string, string> tuple;
      int num;
      // In an F# list only the empty list has a null tail, so this tests for no usages. That case
      // shows one disabled placeholder row rather than an empty menu.
      if (usages.TailOrNull == null) {
        num = ((global::System.Windows.Controls.ItemsControl)contextMenu).Items.Add(new global::System.Windows.Controls.MenuItem {
          Header = "(no other pages)",
          IsEnabled = false
        });
      }
      else {
        global::Microsoft.FSharp.Collections.FSharpList<global::System.Tuple<string, string>> list = usages;
        // Walks the list by following tails until it reaches the empty list, taking each head as
        // one usage; rows keep the list's order.
        while (list.TailOrNull != null) {
          tuple = list.HeadOrDefault;
          string name = tuple.Item1;
          string detail = tuple.Item2;
          global::System.Windows.Controls.ItemCollection items = ((global::System.Windows.Controls.ItemsControl)contextMenu).Items;
          global::System.Windows.Controls.MenuItem menuItem = new global::System.Windows.Controls.MenuItem();
          // The format puts the name first and the detail in brackets after two spaces, so
          // ("Orders", "Header") becomes "Orders  [Header]". The format function is wrapped in
          // ApplyFormatFirst, and both strings are applied in one InvokeFast call.
          global::Microsoft.FSharp.Core.FSharpFunc<string, global::Microsoft.FSharp.Core.FSharpFunc<string, string>> fSharpFunc = global::Microsoft.FSharp.Core.PrintfModule.PrintFormatToStringThen<global::Microsoft.FSharp.Core.FSharpFunc<string, global::Microsoft.FSharp.Core.FSharpFunc<string, string>>>(new global::Microsoft.FSharp.Core.PrintfFormat<global::Microsoft.FSharp.Core.FSharpFunc<string, global::Microsoft.FSharp.Core.FSharpFunc<string, string>>, global::Microsoft.FSharp.Core.Unit, string, string, global::System.Tuple<string, string>>("%s  [%s]"));
          ((global::System.Windows.Controls.HeaderedItemsControl)menuItem).Header = (object)global::Microsoft.FSharp.Core.FSharpFunc<string, string>.InvokeFast<string>((global::Microsoft.FSharp.Core.FSharpFunc<string, global::Microsoft.FSharp.Core.FSharpFunc<string, string>>)new global::Vallavan.Prism.Vm.PageLayoutVisualizer.ApplyFormatFirst(fSharpFunc), name, detail);
          num = items.Add((object)menuItem);
          list = list.TailOrNull;
        }
      }
      ((global::System.Windows.Controls.ContextMenu)contextMenu).PlacementTarget = (global::System.Windows.UIElement)this.value;
      // Opened after PlacementTarget is set, so the menu is positioned against the TextBox; both
      // branches give the menu at least one item.
      contextMenu.IsOpen = true;
      return null;
    }
  }

  /// <summary>
  /// Holds the format function after its first string is applied and forwards the second string to
  /// it, returning the finished text.
  /// </summary>
  [global::System.Serializable]
  internal sealed class ApplyFormatSecond : global::Microsoft.FSharp.Core.FSharpFunc<string, string> {
    [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
    public global::Microsoft.FSharp.Core.FSharpFunc<string, string> clo2;

    [global::System.Diagnostics.DebuggerNonUserCode]
    internal ApplyFormatSecond(global::Microsoft.FSharp.Core.FSharpFunc<string, string> clo2)
    {
      this.clo2 = clo2;
    }

    /// <summary>
    /// Returns exactly what the wrapped function returns for this string.
    /// </summary>
    public override string Invoke(string arg20)

    {
      return this.clo2.Invoke(arg20);
    }
  }

  /// <summary>
  /// Wraps a curried two-string format. Applying the first string calls the wrapped function and
  /// wraps the partial result in ApplyFormatSecond. Applying both strings therefore gives the same
  /// text as applying the format directly.
  /// </summary>
  [global::System.Serializable]
  internal sealed class ApplyFormatFirst : global::Microsoft.FSharp.Core.FSharpFunc<string, global::Microsoft.FSharp.Core.FSharpFunc<string, string>> {
    [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
    public global::Microsoft.FSharp.Core.FSharpFunc<string, global::Microsoft.FSharp.Core.FSharpFunc<string, string>> clo1;

    [global::System.Diagnostics.DebuggerNonUserCode]
    internal ApplyFormatFirst(global::Microsoft.FSharp.Core.FSharpFunc<string, global::Microsoft.FSharp.Core.FSharpFunc<string, string>> clo1)
    {
      this.clo1 = clo1;
    }

    /// <summary>
    /// Each call makes a new ApplyFormatSecond, so a partial application can be reused without
    /// affecting others.
    /// </summary>
    public override global::Microsoft.FSharp.Core.FSharpFunc<string, string> Invoke(string arg10)

    {
      global::Microsoft.FSharp.Core.FSharpFunc<string, string> fSharpFunc = this.clo1.Invoke(arg10);
      global::Microsoft.FSharp.Core.FSharpFunc<string, string> fSharpFunc2 = (global::Microsoft.FSharp.Core.FSharpFunc<string, string>)new global::Vallavan.Prism.Vm.PageLayoutVisualizer.ApplyFormatSecond(fSharpFunc);
      return fSharpFunc2;
    }
  }

  /// <summary>
  /// Predicate that keeps a field unless its Visible option is exactly Some false. None passes,
  /// Some true passes, and only Some false fails.
  /// </summary>
  [global::System.Serializable]
  internal sealed class IsFieldNotHidden : global::Microsoft.FSharp.Core.FSharpFunc<global::Vallavan.Services.WorkspaceQuery.LayoutField, bool> {
    [global::System.Diagnostics.DebuggerNonUserCode]
    internal IsFieldNotHidden()
    {
    }

    public override bool Invoke(global::Vallavan.Services.WorkspaceQuery.LayoutField f)

    {
      global::Microsoft.FSharp.Core.FSharpOption<bool> visible = f.Visible;
      global::Microsoft.FSharp.Core.FSharpOption<bool> other = global::Microsoft.FSharp.Core.FSharpOption<bool>.Some(false);
      // F# structural equality handles None, which is null at runtime, without throwing and treats
      // it as unequal to Some false, so a field with no Visible value counts as not hidden.
      return !global::Microsoft.FSharp.Core.LanguagePrimitives.HashCompare.GenericEqualityIntrinsic<global::Microsoft.FSharp.Core.FSharpOption<bool>>(visible, other);
    }

    internal static readonly global::Vallavan.Prism.Vm.PageLayoutVisualizer.IsFieldNotHidden Instance = new global::Vallavan.Prism.Vm.PageLayoutVisualizer.IsFieldNotHidden();
  }

  /// <summary>
  /// Same test as IsFieldNotHidden with its own shared Instance; it returns false only when Visible
  /// is Some false.
  /// </summary>
  [global::System.Serializable]
  internal sealed class IsLayoutFieldNotHidden : global::Microsoft.FSharp.Core.FSharpFunc<global::Vallavan.Services.WorkspaceQuery.LayoutField, bool> {
    [global::System.Diagnostics.DebuggerNonUserCode]
    internal IsLayoutFieldNotHidden()
    {
    }

    public override bool Invoke(global::Vallavan.Services.WorkspaceQuery.LayoutField f)

    {
      global::Microsoft.FSharp.Core.FSharpOption<bool> visible = f.Visible;
      global::Microsoft.FSharp.Core.FSharpOption<bool> other = global::Microsoft.FSharp.Core.FSharpOption<bool>.Some(false);
      // Negated equality: Some(false) gives false, while None and Some(true) give true.
      return !global::Microsoft.FSharp.Core.LanguagePrimitives.HashCompare.GenericEqualityIntrinsic<global::Microsoft.FSharp.Core.FSharpOption<bool>>(visible, other);
    }

    internal static readonly global::Vallavan.Prism.Vm.PageLayoutVisualizer.IsLayoutFieldNotHidden Instance = new global::Vallavan.Prism.Vm.PageLayoutVisualizer.IsLayoutFieldNotHidden();
  }

  /// <summary>
  /// Subscribes a RoutedEventHandler to the captured button's Click event.
  /// </summary>
  [global::System.Serializable]
  internal sealed class AddButtonClick : global::Microsoft.FSharp.Core.FSharpFunc<global::System.Windows.RoutedEventHandler, global::Microsoft.FSharp.Core.Unit> {
    public global::System.Windows.Controls.Button btn;

    [global::System.Diagnostics.DebuggerNonUserCode]
    internal AddButtonClick(global::System.Windows.Controls.Button btn)
    {
      this.btn = btn;
    }

    public override global::Microsoft.FSharp.Core.Unit Invoke(global::System.Windows.RoutedEventHandler eventDelegate)

    {
      this.btn.Click += eventDelegate;
      return null;
    }
  }

  /// <summary>
  /// Detaches a Click handler from the button; only a delegate equal to one already added is
  /// removed.
  /// </summary>
  [global::System.Serializable]
  internal sealed class RemoveButtonClick : global::Microsoft.FSharp.Core.FSharpFunc<global::System.Windows.RoutedEventHandler, global::Microsoft.FSharp.Core.Unit> {
    public global::System.Windows.Controls.Button btn;

    [global::System.Diagnostics.DebuggerNonUserCode]
    internal RemoveButtonClick(global::System.Windows.Controls.Button btn)
    {
      this.btn = btn;
    }

    public override global::Microsoft.FSharp.Core.Unit Invoke(global::System.Windows.RoutedEventHandler eventDelegate)

    {
      this.btn.Click -= eventDelegate;
      return null;
    }
  }

  /// <summary>
  /// Adapts a curried callback, taking sender and then RoutedEventArgs, to a RoutedEventHandler
  /// target for button clicks.
  /// </summary>
  [global::System.Serializable]
  [global::System.Runtime.CompilerServices.SpecialName]
  [global::System.Runtime.InteropServices.StructLayout(global::System.Runtime.InteropServices.LayoutKind.Auto, CharSet = global::System.Runtime.InteropServices.CharSet.Auto)]
  internal sealed class ButtonClickInvoker {
    [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
    public global::Microsoft.FSharp.Core.FSharpFunc<object, global::Microsoft.FSharp.Core.FSharpFunc<global::System.Windows.RoutedEventArgs, global::Microsoft.FSharp.Core.Unit>> callback;

    public ButtonClickInvoker(global::Microsoft.FSharp.Core.FSharpFunc<object, global::Microsoft.FSharp.Core.FSharpFunc<global::System.Windows.RoutedEventArgs, global::Microsoft.FSharp.Core.Unit>> callback)

    {
      this.callback = callback;
    }

    /// <summary>
    /// Forwards sender and args to the callback in one InvokeFast call and discards the Unit
    /// result.
    /// </summary>
    internal void Invoke(object sender, global::System.Windows.RoutedEventArgs e)

    {
      global::Microsoft.FSharp.Core.FSharpFunc<object, global::System.Windows.RoutedEventArgs>.InvokeFast<global::Microsoft.FSharp.Core.Unit>(this.callback, sender, e);
    }
  }
}
