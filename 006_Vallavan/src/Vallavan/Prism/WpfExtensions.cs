/*
 * Exposes a UIElement's left-button MouseDown events as Rx observables, with click variants
 * filtered by ClickCount. Each subscription attaches its own handler and detaches it on dispose.
 */
using System;
using System.Reactive.Linq;
using System.Windows;
using System.Windows.Input;

namespace Vallavan.Prism {
    public static partial class WpfExtensions {
        public static IObservable<MouseButtonEventArgs> LeftMouseDown(UIElement element) {
            return Observable.FromEvent<MouseButtonEventHandler, MouseButtonEventArgs>(
                    handler => (sender, e) => handler(e),
                    handler => element.MouseDown += handler,
                    handler => element.MouseDown -= handler)
                .Where(e => e.ChangedButton == MouseButton.Left);
        }

        public static IObservable<MouseButtonEventArgs> LeftMouseClick(UIElement element) {
            return LeftMouseDown(element).Where(e => e.ClickCount == 1);
        }

        public static IObservable<MouseButtonEventArgs> LeftMouseDoubleClick(UIElement element) {
            // A double click first raises an event with ClickCount 1, so LeftMouseClick also fires
            // for it.
            return LeftMouseDown(element).Where(e => e.ClickCount == 2);
        }
    }
}
