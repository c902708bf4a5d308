/*
 * Supplies the small function objects a node card uses to connect WPF mouse and click events to F#
 * callbacks, and to build formatted text. Each event uses three kinds of piece. An Add/Remove pair
 * subscribes or unsubscribes a delegate on one captured Border or Button. A shared factory turns a
 * curried F# callback (sender, then event args) into the matching WPF delegate. A handler does the
 * actual work: dimming a glyph, swapping a pill brush, toggling collapse or exploring in a
 * direction. The format closures form chains that take their string and int arguments one at a
 * time, applying the held function at each step and wrapping what remains in the next closure.
 */
namespace Vallavan.Prism.ViewModel.TableRelationsGraph;

using System;
using System.Diagnostics;
using System.Runtime.InteropServices;
using Microsoft.FSharp.Core;

/// <summary>
/// Node card factory.
/// </summary>
public static partial class NodeCardFactory
{
    /// <summary>
    /// Converts a curried F# callback that takes the sender and then MouseButtonEventArgs into a
    /// WPF MouseButtonEventHandler, whose target is the Invoke method of a
    /// MouseButtonCallbackInvoker built around the callback.
    /// </summary>
    [Serializable]
    internal sealed class MouseButtonHandlerFactory : FSharpFunc<FSharpFunc<object, FSharpFunc<System.Windows.Input.MouseButtonEventArgs, Unit>>, System.Windows.Input.MouseButtonEventHandler>
    {
        [DebuggerNonUserCode]
        internal MouseButtonHandlerFactory()
        {
        }

        /// <summary>
        /// Each call builds a new invoker, so two calls with the same callback return delegates
        /// with different targets, and the two delegates do not compare equal. To unsubscribe, pass
        /// the exact delegate instance that was added, not the result of a second conversion.
        /// </summary>
        public override System.Windows.Input.MouseButtonEventHandler Invoke(FSharpFunc<object, FSharpFunc<System.Windows.Input.MouseButtonEventArgs, Unit>> callback)
        {
            return new System.Windows.Input.MouseButtonEventHandler(new MouseButtonCallbackInvoker(callback).Invoke);
        }

        /// <summary>
        /// The class holds no state, so this one shared instance serves every conversion.
        /// </summary>
        internal static readonly MouseButtonHandlerFactory @object = new MouseButtonHandlerFactory();
    }

    /// <summary>
    /// Header click handler that holds the card data. It reads OnToggleCollapsed at click time, not at
    /// construction.
    /// </summary>
    [Serializable]
    internal sealed class HeaderClickHandler : FSharpFunc<System.Windows.Input.MouseButtonEventArgs, Unit>
    {
        [DebuggerNonUserCode]
        internal HeaderClickHandler(NodeCardFactory.NodeCardData data)
        {
            this.data = data;
        }

        public override Unit Invoke(System.Windows.Input.MouseButtonEventArgs e)
        {
            // Marking the routed event handled stops it from bubbling to elements further up the
            // visual tree, so a header click is consumed here.
            e.Handled = true;
            // null is the runtime form of the F# unit value, so this passes () to the toggle
            // callback and returns the unit it gives back.
            return this.data.OnToggleCollapsed.Invoke(null);
        }

        /// <summary>
        /// The field is public and read on every click, so assigning a different NodeCardData after
        /// construction changes the callbacks that later clicks reach.
        /// </summary>
        public NodeCardFactory.NodeCardData data;
    }

    /// <summary>
    /// Subscribes a given delegate to MouseEnter of the captured Border. HostMouseEnterRemove
    /// undoes the subscription only when it receives this same delegate instance.
    /// </summary>
    [Serializable]
    internal sealed class HostMouseEnterAdd : FSharpFunc<System.Windows.Input.MouseEventHandler, Unit>
    {
        [DebuggerNonUserCode]
        internal HostMouseEnterAdd(System.Windows.Controls.Border host)
        {
            this.host = host;
        }

        public override Unit Invoke(System.Windows.Input.MouseEventHandler eventDelegate)
        {
            this.host.MouseEnter += eventDelegate;
            // Returns null, which is F# unit, because the add function has no meaningful result.
            return null;
        }

        public System.Windows.Controls.Border host;
    }

    /// <summary>
    /// Unsubscribes a delegate from MouseEnter of the captured Border. Removing a delegate that was
    /// never added leaves the handler list unchanged.
    /// </summary>
    [Serializable]
    internal sealed class HostMouseEnterRemove : FSharpFunc<System.Windows.Input.MouseEventHandler, Unit>
    {
        [DebuggerNonUserCode]
        internal HostMouseEnterRemove(System.Windows.Controls.Border host)
        {
            this.host = host;
        }

        public override Unit Invoke(System.Windows.Input.MouseEventHandler eventDelegate)
        {
            this.host.MouseEnter -= eventDelegate;
            return null;
        }

        public System.Windows.Controls.Border host;
    }

    /// <summary>
    /// Turns a curried (sender, MouseEventArgs) F# callback into a MouseEventHandler for the host's
    /// enter event by binding a new HostEnterHandlerAdapter around it on every call.
    /// </summary>
    [Serializable]
    internal sealed class HostEnterHandlerFactory : FSharpFunc<FSharpFunc<object, FSharpFunc<System.Windows.Input.MouseEventArgs, Unit>>, System.Windows.Input.MouseEventHandler>
    {
        [DebuggerNonUserCode]
        internal HostEnterHandlerFactory()
        {
        }

        public override System.Windows.Input.MouseEventHandler Invoke(FSharpFunc<object, FSharpFunc<System.Windows.Input.MouseEventArgs, Unit>> callback)
        {
            return new System.Windows.Input.MouseEventHandler(new HostEnterHandlerAdapter(callback).Invoke);
        }

        /// <summary>
        /// Stateless, so a single shared instance is enough.
        /// </summary>
        internal static readonly HostEnterHandlerFactory @object = new HostEnterHandlerFactory();
    }

    /// <summary>
    /// Holds the callback so that its Invoke method has the (object, MouseEventArgs) signature a
    /// WPF MouseEventHandler needs and can be the delegate target.
    /// </summary>
    [Serializable]
    [CompilationMapping(SourceConstructFlags.Closure)]
    [StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
    internal sealed class HostEnterHandlerAdapter
    {
        public HostEnterHandlerAdapter(FSharpFunc<object, FSharpFunc<System.Windows.Input.MouseEventArgs, Unit>> callback)
        {
            this.callback = callback;
        }

        internal void Invoke(object sender, System.Windows.Input.MouseEventArgs e)
        {
            // InvokeFast passes both arguments in one call when the callback is an optimized
            // two-argument F# closure. Otherwise it applies the sender first, then the event args
            // to the function that comes back. Either way the unit result is discarded because the
            // delegate returns void.
            FSharpFunc<object, System.Windows.Input.MouseEventArgs>.InvokeFast<Unit>(this.callback, sender, e);
        }

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        public FSharpFunc<object, FSharpFunc<System.Windows.Input.MouseEventArgs, Unit>> callback;
    }

    /// <summary>
    /// Ignores the sender and event args and lowers the opacity of the captured glyph TextBlock.
    /// </summary>
    [Serializable]
    internal sealed class GlyphDimHandler : FSharpFunc<System.Windows.Input.MouseEventArgs, Unit>
    {
        [DebuggerNonUserCode]
        internal GlyphDimHandler(System.Windows.Controls.TextBlock glyphTb)
        {
            this.glyphTb = glyphTb;
        }

        public override Unit Invoke(System.Windows.Input.MouseEventArgs e)
        {
            // Opacity runs from 0.0 (invisible) to 1.0 (opaque), so 0.7 leaves the glyph 70
            // percent visible. GlyphRestoreHandler writes 1.0 to the same property, so a TextBlock
            // given to both shows whichever value was set last.
            this.glyphTb.Opacity = 0.7;
            return null;
        }

        public System.Windows.Controls.TextBlock glyphTb;
    }

    /// <summary>
    /// Same as HostMouseEnterAdd, but subscribes to the Border's MouseLeave event.
    /// </summary>
    [Serializable]
    internal sealed class HostMouseLeaveAdd : FSharpFunc<System.Windows.Input.MouseEventHandler, Unit>
    {
        [DebuggerNonUserCode]
        internal HostMouseLeaveAdd(System.Windows.Controls.Border host)
        {
            this.host = host;
        }

        public override Unit Invoke(System.Windows.Input.MouseEventHandler eventDelegate)
        {
            this.host.MouseLeave += eventDelegate;
            return null;
        }

        public System.Windows.Controls.Border host;
    }

    /// <summary>
    /// Unsubscribes from the Border's MouseLeave and needs the same delegate instance that
    /// HostMouseLeaveAdd received.
    /// </summary>
    [Serializable]
    internal sealed class HostMouseLeaveRemove : FSharpFunc<System.Windows.Input.MouseEventHandler, Unit>
    {
        [DebuggerNonUserCode]
        internal HostMouseLeaveRemove(System.Windows.Controls.Border host)
        {
            this.host = host;
        }

        public override Unit Invoke(System.Windows.Input.MouseEventHandler eventDelegate)
        {
            this.host.MouseLeave -= eventDelegate;
            return null;
        }

        public System.Windows.Controls.Border host;
    }

    /// <summary>
    /// Mirrors HostEnterHandlerFactory for MouseLeave and builds an identical wrapper through
    /// HostLeaveHandlerAdapter, with a new adapter on every call.
    /// </summary>
    [Serializable]
    internal sealed class HostLeaveHandlerFactory : FSharpFunc<FSharpFunc<object, FSharpFunc<System.Windows.Input.MouseEventArgs, Unit>>, System.Windows.Input.MouseEventHandler>
    {
        [DebuggerNonUserCode]
        internal HostLeaveHandlerFactory()
        {
        }

        public override System.Windows.Input.MouseEventHandler Invoke(FSharpFunc<object, FSharpFunc<System.Windows.Input.MouseEventArgs, Unit>> callback)
        {
            return new System.Windows.Input.MouseEventHandler(new HostLeaveHandlerAdapter(callback).Invoke);
        }

        internal static readonly HostLeaveHandlerFactory @object = new HostLeaveHandlerFactory();
    }

    /// <summary>
    /// Delegate target for the leave event, holding the curried callback in the same way as
    /// HostEnterHandlerAdapter.
    /// </summary>
    [Serializable]
    [CompilationMapping(SourceConstructFlags.Closure)]
    [StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
    internal sealed class HostLeaveHandlerAdapter
    {
        public HostLeaveHandlerAdapter(FSharpFunc<object, FSharpFunc<System.Windows.Input.MouseEventArgs, Unit>> callback)
        {
            this.callback = callback;
        }

        internal void Invoke(object sender, System.Windows.Input.MouseEventArgs e)
        {
            // Calls the callback with the sender and args together through InvokeFast and discards
            // its unit result.
            FSharpFunc<object, System.Windows.Input.MouseEventArgs>.InvokeFast<Unit>(this.callback, sender, e);
        }

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        public FSharpFunc<object, FSharpFunc<System.Windows.Input.MouseEventArgs, Unit>> callback;
    }

    /// <summary>
    /// Ignores the event args and sets the captured glyph back to full opacity.
    /// </summary>
    [Serializable]
    internal sealed class GlyphRestoreHandler : FSharpFunc<System.Windows.Input.MouseEventArgs, Unit>
    {
        [DebuggerNonUserCode]
        internal GlyphRestoreHandler(System.Windows.Controls.TextBlock glyphTb)
        {
            this.glyphTb = glyphTb;
        }

        public override Unit Invoke(System.Windows.Input.MouseEventArgs e)
        {
            // 1.0 is fully opaque and overwrites the 0.7 written by GlyphDimHandler.
            this.glyphTb.Opacity = 1.0;
            return null;
        }

        public System.Windows.Controls.TextBlock glyphTb;
    }

    /// <summary>
    /// Last step of a string-then-int format chain: it forwards the int to the function that
    /// remained after the string was applied and returns the resulting text.
    /// </summary>
    [Serializable]
    internal sealed class IntFormatClosure : FSharpFunc<int, string>
    {
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        public FSharpFunc<int, string> format;

        [DebuggerNonUserCode]
        internal IntFormatClosure(FSharpFunc<int, string> format)
        {
            this.format = format;
        }

        public override string Invoke(int value)
        {
            return this.format.Invoke(value);
        }
    }

    /// <summary>
    /// Wraps a curried string -&gt; int -&gt; string function so its two arguments can be supplied
    /// one at a time.
    /// </summary>
    [Serializable]
    internal sealed class StringIntFormatClosure : FSharpFunc<string, FSharpFunc<int, string>>
    {
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        public FSharpFunc<string, FSharpFunc<int, string>> format;

        [DebuggerNonUserCode]
        internal StringIntFormatClosure(FSharpFunc<string, FSharpFunc<int, string>> format)
        {
            this.format = format;
        }

        public override FSharpFunc<int, string> Invoke(string value)
        {
            // Applies the string now and defers the int. For example, Invoke("Orders").Invoke(3)
            // returns format.Invoke("Orders").Invoke(3), and the held function sees "Orders" only
            // once for that first call.
            FSharpFunc<int, string> rest = this.format.Invoke(value);
            return new NodeCardFactory.IntFormatClosure(rest);
        }
    }

    /// <summary>
    /// Subscribes a delegate to MouseEnter of the captured Button. ButtonMouseEnterRemove undoes
    /// this only when given the same delegate instance.
    /// </summary>
    [Serializable]
    internal sealed class ButtonMouseEnterAdd : FSharpFunc<System.Windows.Input.MouseEventHandler, Unit>
    {
        [DebuggerNonUserCode]
        internal ButtonMouseEnterAdd(System.Windows.Controls.Button btn)
        {
            this.btn = btn;
        }

        public override Unit Invoke(System.Windows.Input.MouseEventHandler eventDelegate)
        {
            this.btn.MouseEnter += eventDelegate;
            return null;
        }

        public System.Windows.Controls.Button btn;
    }

    /// <summary>
    /// Unsubscribes a delegate from the captured Button's MouseEnter. A delegate that was never
    /// added leaves the handler list unchanged.
    /// </summary>
    [Serializable]
    internal sealed class ButtonMouseEnterRemove : FSharpFunc<System.Windows.Input.MouseEventHandler, Unit>
    {
        [DebuggerNonUserCode]
        internal ButtonMouseEnterRemove(System.Windows.Controls.Button btn)
        {
            this.btn = btn;
        }

        public override Unit Invoke(System.Windows.Input.MouseEventHandler eventDelegate)
        {
            this.btn.MouseEnter -= eventDelegate;
            return null;
        }

        public System.Windows.Controls.Button btn;
    }

    /// <summary>
    /// Turns a curried (sender, MouseEventArgs) F# callback into a MouseEventHandler for the
    /// button's enter event through a new ButtonEnterHandlerAdapter on each call.
    /// </summary>
    [Serializable]
    internal sealed class ButtonEnterHandlerFactory : FSharpFunc<FSharpFunc<object, FSharpFunc<System.Windows.Input.MouseEventArgs, Unit>>, System.Windows.Input.MouseEventHandler>
    {
        [DebuggerNonUserCode]
        internal ButtonEnterHandlerFactory()
        {
        }

        public override System.Windows.Input.MouseEventHandler Invoke(FSharpFunc<object, FSharpFunc<System.Windows.Input.MouseEventArgs, Unit>> callback)
        {
            return new System.Windows.Input.MouseEventHandler(new ButtonEnterHandlerAdapter(callback).Invoke);
        }

        internal static readonly ButtonEnterHandlerFactory @object = new ButtonEnterHandlerFactory();
    }

    /// <summary>
    /// Delegate target for the button's enter event. Its Invoke feeds the sender and args to the
    /// stored curried callback.
    /// </summary>
    [Serializable]
    [CompilationMapping(SourceConstructFlags.Closure)]
    [StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
    internal sealed class ButtonEnterHandlerAdapter
    {
        public ButtonEnterHandlerAdapter(FSharpFunc<object, FSharpFunc<System.Windows.Input.MouseEventArgs, Unit>> callback)
        {
            this.callback = callback;
        }

        internal void Invoke(object sender, System.Windows.Input.MouseEventArgs e)
        {
            // InvokeFast supplies both arguments at once and discards the unit result, matching
            // the void delegate signature.
            FSharpFunc<object, System.Windows.Input.MouseEventArgs>.InvokeFast<Unit>(this.callback, sender, e);
        }

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        public FSharpFunc<object, FSharpFunc<System.Windows.Input.MouseEventArgs, Unit>> callback;
    }

    /// <summary>
    /// Hover effect: ignores the event args and sets the captured pill Border's background to the
    /// hover brush it was built with.
    /// </summary>
    [Serializable]
    internal sealed class PillHoverHandler : FSharpFunc<System.Windows.Input.MouseEventArgs, Unit>
    {
        [DebuggerNonUserCode]
        internal PillHoverHandler(System.Windows.Media.Brush pillHoverBg, System.Windows.Controls.Border pill)
        {
            this.pillHoverBg = pillHoverBg;
            this.pill = pill;
        }

        public override Unit Invoke(System.Windows.Input.MouseEventArgs e)
        {
            // Both fields are read each time the event fires, so reassigning pillHoverBg or pill
            // after construction changes what later hovers affect.
            this.pill.Background = this.pillHoverBg;
            return null;
        }

        public System.Windows.Media.Brush pillHoverBg;

        public System.Windows.Controls.Border pill;
    }

    /// <summary>
    /// Subscribes a delegate to MouseLeave of the captured Button. It pairs with
    /// ButtonMouseLeaveRemove, which needs the same delegate instance.
    /// </summary>
    [Serializable]
    internal sealed class ButtonMouseLeaveAdd : FSharpFunc<System.Windows.Input.MouseEventHandler, Unit>
    {
        [DebuggerNonUserCode]
        internal ButtonMouseLeaveAdd(System.Windows.Controls.Button btn)
        {
            this.btn = btn;
        }

        public override Unit Invoke(System.Windows.Input.MouseEventHandler eventDelegate)
        {
            this.btn.MouseLeave += eventDelegate;
            return null;
        }

        public System.Windows.Controls.Button btn;
    }

    /// <summary>
    /// Unsubscribes a delegate from the captured Button's MouseLeave event.
    /// </summary>
    [Serializable]
    internal sealed class ButtonMouseLeaveRemove : FSharpFunc<System.Windows.Input.MouseEventHandler, Unit>
    {
        [DebuggerNonUserCode]
        internal ButtonMouseLeaveRemove(System.Windows.Controls.Button btn)
        {
            this.btn = btn;
        }

        public override Unit Invoke(System.Windows.Input.MouseEventHandler eventDelegate)
        {
            this.btn.MouseLeave -= eventDelegate;
            return null;
        }

        public System.Windows.Controls.Button btn;
    }

    /// <summary>
    /// Mirrors ButtonEnterHandlerFactory for the button's MouseLeave and wraps each callback in a
    /// new ButtonLeaveHandlerAdapter.
    /// </summary>
    [Serializable]
    internal sealed class ButtonLeaveHandlerFactory : FSharpFunc<FSharpFunc<object, FSharpFunc<System.Windows.Input.MouseEventArgs, Unit>>, System.Windows.Input.MouseEventHandler>
    {
        [DebuggerNonUserCode]
        internal ButtonLeaveHandlerFactory()
        {
        }

        public override System.Windows.Input.MouseEventHandler Invoke(FSharpFunc<object, FSharpFunc<System.Windows.Input.MouseEventArgs, Unit>> callback)
        {
            return new System.Windows.Input.MouseEventHandler(new ButtonLeaveHandlerAdapter(callback).Invoke);
        }

        internal static readonly ButtonLeaveHandlerFactory @object = new ButtonLeaveHandlerFactory();
    }

    /// <summary>
    /// Delegate target for the button's leave event, holding the curried callback like the other
    /// adapters.
    /// </summary>
    [Serializable]
    [CompilationMapping(SourceConstructFlags.Closure)]
    [StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
    internal sealed class ButtonLeaveHandlerAdapter
    {
        public ButtonLeaveHandlerAdapter(FSharpFunc<object, FSharpFunc<System.Windows.Input.MouseEventArgs, Unit>> callback)
        {
            this.callback = callback;
        }

        internal void Invoke(object sender, System.Windows.Input.MouseEventArgs e)
        {
            FSharpFunc<object, System.Windows.Input.MouseEventArgs>.InvokeFast<Unit>(this.callback, sender, e);
        }

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        public FSharpFunc<object, FSharpFunc<System.Windows.Input.MouseEventArgs, Unit>> callback;
    }

    /// <summary>
    /// Counterpart to PillHoverHandler: sets the pill Border's background back to the normal brush
    /// captured at construction.
    /// </summary>
    [Serializable]
    internal sealed class PillRestoreHandler : FSharpFunc<System.Windows.Input.MouseEventArgs, Unit>
    {
        [DebuggerNonUserCode]
        internal PillRestoreHandler(System.Windows.Media.Brush pillBg, System.Windows.Controls.Border pill)
        {
            this.pillBg = pillBg;
            this.pill = pill;
        }

        public override Unit Invoke(System.Windows.Input.MouseEventArgs e)
        {
            // The normal brush is read from the field at event time, so the pill shows whatever
            // pillBg holds when the pointer leaves.
            this.pill.Background = this.pillBg;
            return null;
        }

        public System.Windows.Media.Brush pillBg;

        public System.Windows.Controls.Border pill;
    }

    /// <summary>
    /// Subscribes a RoutedEventHandler to the captured Button's Click event. ButtonClickRemove
    /// needs the same delegate instance to detach it.
    /// </summary>
    [Serializable]
    internal sealed class ButtonClickAdd : FSharpFunc<System.Windows.RoutedEventHandler, Unit>
    {
        [DebuggerNonUserCode]
        internal ButtonClickAdd(System.Windows.Controls.Button btn)
        {
            this.btn = btn;
        }

        public override Unit Invoke(System.Windows.RoutedEventHandler eventDelegate)
        {
            this.btn.Click += eventDelegate;
            return null;
        }

        public System.Windows.Controls.Button btn;
    }

    /// <summary>
    /// Unsubscribes a RoutedEventHandler from the captured Button's Click event.
    /// </summary>
    [Serializable]
    internal sealed class ButtonClickRemove : FSharpFunc<System.Windows.RoutedEventHandler, Unit>
    {
        [DebuggerNonUserCode]
        internal ButtonClickRemove(System.Windows.Controls.Button btn)
        {
            this.btn = btn;
        }

        public override Unit Invoke(System.Windows.RoutedEventHandler eventDelegate)
        {
            this.btn.Click -= eventDelegate;
            return null;
        }

        public System.Windows.Controls.Button btn;
    }

    /// <summary>
    /// Turns a curried (sender, RoutedEventArgs) F# callback into a RoutedEventHandler for
    /// Button.Click by binding a new ClickHandlerAdapter on each call.
    /// </summary>
    [Serializable]
    internal sealed class ClickHandlerFactory : FSharpFunc<FSharpFunc<object, FSharpFunc<System.Windows.RoutedEventArgs, Unit>>, System.Windows.RoutedEventHandler>
    {
        [DebuggerNonUserCode]
        internal ClickHandlerFactory()
        {
        }

        public override System.Windows.RoutedEventHandler Invoke(FSharpFunc<object, FSharpFunc<System.Windows.RoutedEventArgs, Unit>> callback)
        {
            return new System.Windows.RoutedEventHandler(new ClickHandlerAdapter(callback).Invoke);
        }

        internal static readonly ClickHandlerFactory @object = new ClickHandlerFactory();
    }

    /// <summary>
    /// Delegate target for clicks. Its Invoke has the (object, RoutedEventArgs) shape that
    /// RoutedEventHandler requires.
    /// </summary>
    [Serializable]
    [CompilationMapping(SourceConstructFlags.Closure)]
    [StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
    internal sealed class ClickHandlerAdapter
    {
        public ClickHandlerAdapter(FSharpFunc<object, FSharpFunc<System.Windows.RoutedEventArgs, Unit>> callback)
        {
            this.callback = callback;
        }

        internal void Invoke(object sender, System.Windows.RoutedEventArgs e)
        {
            // Passes the sender and args to the callback in one InvokeFast call and discards the
            // unit result.
            FSharpFunc<object, System.Windows.RoutedEventArgs>.InvokeFast<Unit>(this.callback, sender, e);
        }

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        public FSharpFunc<object, FSharpFunc<System.Windows.RoutedEventArgs, Unit>> callback;
    }

    /// <summary>
    /// Click handler that calls the card data's OnExplore with the direction stored at
    /// construction, so each direction needs its own instance.
    /// </summary>
    [Serializable]
    internal sealed class BrowseDirectionHandler : FSharpFunc<System.Windows.RoutedEventArgs, Unit>
    {
        [DebuggerNonUserCode]
        internal BrowseDirectionHandler(NodeCardFactory.NodeCardData data, Vallavan.Prism.ViewModel.GraphControl.DirectionChoice direction)
        {
            this.data = data;
            this.direction = direction;
        }

        public override Unit Invoke(System.Windows.RoutedEventArgs e)
        {
            // Marks the Click handled before calling OnExplore, so the routed event does not
            // bubble to ancestors whatever the callback then does.
            e.Handled = true;
            // The result of OnExplore is passed back as this handler's Unit.
            return this.data.OnExplore.Invoke(this.direction);
        }

        public NodeCardFactory.NodeCardData data;

        /// <summary>
        /// Read on every click, so assigning a new direction after construction changes the
        /// argument passed to OnExplore.
        /// </summary>
        public Vallavan.Prism.ViewModel.GraphControl.DirectionChoice direction;
    }

    /// <summary>
    /// Final step of the string, string, int, int format chain: it forwards the second int and
    /// returns the finished text.
    /// </summary>
    [Serializable]
    internal sealed class LastIntFormatClosure : FSharpFunc<int, string>
    {
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        public FSharpFunc<int, string> format;

        [DebuggerNonUserCode]
        internal LastIntFormatClosure(FSharpFunc<int, string> format)
        {
            this.format = format;
        }

        public override string Invoke(int value)
        {
            return this.format.Invoke(value);
        }
    }

    /// <summary>
    /// Takes the first of the two ints, applies it, and wraps the remaining int -&gt; string
    /// function in LastIntFormatClosure.
    /// </summary>
    [Serializable]
    internal sealed class IntIntFormatClosure : FSharpFunc<int, FSharpFunc<int, string>>
    {
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        public FSharpFunc<int, FSharpFunc<int, string>> format;

        [DebuggerNonUserCode]
        internal IntIntFormatClosure(FSharpFunc<int, FSharpFunc<int, string>> format)
        {
            this.format = format;
        }

        public override FSharpFunc<int, string> Invoke(int value)
        {
            FSharpFunc<int, string> rest = this.format.Invoke(value);
            return new NodeCardFactory.LastIntFormatClosure(rest);
        }
    }

    /// <summary>
    /// Middle step of the four-argument chain. It receives the second string and hands the two ints
    /// on to IntIntFormatClosure.
    /// </summary>
    [Serializable]
    internal sealed class StringIntIntFormatClosure : FSharpFunc<string, FSharpFunc<int, FSharpFunc<int, string>>>
    {
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        public FSharpFunc<string, FSharpFunc<int, FSharpFunc<int, string>>> format;

        [DebuggerNonUserCode]
        internal StringIntIntFormatClosure(FSharpFunc<string, FSharpFunc<int, FSharpFunc<int, string>>> format)
        {
            this.format = format;
        }

        public override FSharpFunc<int, FSharpFunc<int, string>> Invoke(string value)
        {
            FSharpFunc<int, FSharpFunc<int, string>> rest = this.format.Invoke(value);
            return new NodeCardFactory.IntIntFormatClosure(rest);
        }
    }

    /// <summary>
    /// Entry point of a curried format chain that takes string, string, int, int. Trace with held
    /// function f: Invoke("a") gives StringIntIntFormatClosure over f("a"). Invoke("b") then gives
    /// IntIntFormatClosure over f("a")("b"). Invoke(2) gives LastIntFormatClosure over
    /// f("a")("b")(2). Invoke(5) returns f("a")("b")(2)(5).
    /// </summary>
    [Serializable]
    internal sealed class StringStringIntIntFormatClosure : FSharpFunc<string, FSharpFunc<string, FSharpFunc<int, FSharpFunc<int, string>>>>
    {
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        public FSharpFunc<string, FSharpFunc<string, FSharpFunc<int, FSharpFunc<int, string>>>> format;

        [DebuggerNonUserCode]
        internal StringStringIntIntFormatClosure(FSharpFunc<string, FSharpFunc<string, FSharpFunc<int, FSharpFunc<int, string>>>> format)
        {
            this.format = format;
        }

        public override FSharpFunc<string, FSharpFunc<int, FSharpFunc<int, string>>> Invoke(string value)
        {
            FSharpFunc<string, FSharpFunc<int, FSharpFunc<int, string>>> rest = this.format.Invoke(value);
            // Each stage calls the held function as soon as its own argument arrives, so any work
            // the function does for that argument happens at this step, not when the final int is
            // supplied.
            return new NodeCardFactory.StringIntIntFormatClosure(rest);
        }
    }
}
