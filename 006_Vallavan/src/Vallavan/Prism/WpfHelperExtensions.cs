/*
 * Adds small WPF helpers: mapping a modal dialog's nullable result to a PrismDialogResult,
 * exposing mouse presses as observables, and appending sort descriptions built from a XAML path.
 * LeftMouseDowns wraps an element's MouseDown event through add, remove and handler-factory
 * function objects, then filters it to the left button. SingleClicks and DoubleClicks filter that
 * stream again by click count. The predicate and factory objects hold no state and are shared
 * through static Instance fields, while the add and remove objects keep the element they attach
 * to.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Control;
using Microsoft.FSharp.Core;
using Vallavan.Basis.XamlPath;
using Vallavan.Prism;
using Vallavan.Prism.ViewModel;

namespace Vallavan.Prism
{
    [AutoOpen]
    [CompilationMapping(SourceConstructFlags.Module)]
    public static partial class WpfHelperExtensions
    {
        /// <summary>
        /// Shows this window as a dialog then maps the nullable result to a
        /// <see cref="T:Vallavan.Prism.ViewModel.PrismDialogResult"/>.
        /// </summary>
        [CompilationArgumentCounts(new int[] {1, 0})]
        public static PrismDialogResult ShowDialogAsPrismResult(Window a)
        {
            FSharpValueOption<bool> fsharpValueOption;
            // ShowDialog blocks until the window closes. Its nullable result is copied into an F#
            // value option so the three outcomes can be told apart.
            bool? nullable = a.ShowDialog();
            if (nullable.HasValue)
                fsharpValueOption = FSharpValueOption<bool>.NewValueSome(nullable.GetValueOrDefault());
            else
                fsharpValueOption = FSharpValueOption<bool>.ValueNone;
            FSharpValueOption<bool> fsharpValueOption1 = fsharpValueOption;
            // A null result becomes Undefined, true becomes Ok and false becomes Cancel.
            if (fsharpValueOption1.IsValueNone)
                return PrismDialogResult.Undefined;
            if (fsharpValueOption1.Value)
                return PrismDialogResult.Ok;
            return PrismDialogResult.Cancel;
        }

        /// <summary>
        /// Each subscription to the returned observable attaches a fresh MouseDown handler through
        /// AddMouseDownHandler, and disposing that subscription detaches it through
        /// RemoveMouseDownHandler.
        /// </summary>
        [CompilationArgumentCounts(new int[] {1, 0})]
        public static IObservable<MouseButtonEventArgs> LeftMouseDowns(UIElement a)
        {
            IEvent<MouseButtonEventHandler, MouseButtonEventArgs> @event =
                Microsoft.FSharp.Core.CompilerServices.RuntimeHelpers.CreateEvent<MouseButtonEventHandler, MouseButtonEventArgs>(
                    new AddMouseDownHandler(a),
                    new RemoveMouseDownHandler(a),
                    CreateMouseDownHandler.Instance);
            // MouseDown fires for every button, so only presses whose ChangedButton is Left pass;
            // right and middle presses are dropped.
            return ObservableModule.Filter<MouseButtonEventArgs>(IsLeftButton.Instance, @event);
        }

        [CompilationArgumentCounts(new int[] {1, 0})]
        public static IObservable<MouseButtonEventArgs> SingleClicks(UIElement a)
        {
            // In a rapid sequence each left press arrives with a rising ClickCount, and only the
            // press with ClickCount 1 passes here. The first press of a double click therefore
            // also appears as a single click.
            return ObservableModule.Filter<MouseButtonEventArgs>(IsSingleClick.Instance, LeftMouseDowns(a));
        }

        [CompilationArgumentCounts(new int[] {1, 0})]
        public static IObservable<MouseButtonEventArgs> DoubleClicks(UIElement a)
        {
            // Passes only ClickCount exactly 2. In a quick triple click the presses carry 1, 2 and
            // 3, so only the second is emitted here and the third passes neither this nor
            // SingleClicks.
            return ObservableModule.Filter<MouseButtonEventArgs>(IsDoubleClick.Instance, LeftMouseDowns(a));
        }

        /// <summary>
        /// Adds a sort description whose property path the builder makes from an empty XAML path.
        /// </summary>
        [CompilationArgumentCounts(new int[] {1, 2})]
        public static void AddSortDescription(ICollectionView @this, ListSortDirection direction,
            FSharpFunc<XamlPath, XamlPath> builder)
        {
            // The builder starts from a XamlPath with no steps and returns the extended path.
            // Build then renders that path as the property path string for the SortDescription.
            FSharpList<XamlPathStep> fsharpList = FSharpList<XamlPathStep>.Empty;
            XamlPath xamlPath = new XamlPath(fsharpList);
            XamlPath xamlPath1 = builder.Invoke(xamlPath);
            string str = xamlPath1.Build();
            // The description is appended after any existing ones, so the view sorts by the
            // earlier descriptions first and uses this one to order ties.
            @this.SortDescriptions.Add(new SortDescription(str, direction));
        }

        /// <summary>
        /// Adapts a curried F# callback, which takes the sender and then the event args, to the
        /// two-argument shape MouseButtonEventHandler needs. This lets the F# event machinery
        /// attach it as an ordinary WPF handler.
        /// </summary>
        [Serializable]
        [CompilationMapping(SourceConstructFlags.Closure)]
        [StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
        [SpecialName]
        internal sealed class MouseDownCallback
        {
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public FSharpFunc<object, FSharpFunc<MouseButtonEventArgs, Unit>> callback;

            public MouseDownCallback(FSharpFunc<object, FSharpFunc<MouseButtonEventArgs, Unit>> callback)
            {
                this.callback = callback;
            }

            internal void Invoke(object sender, MouseButtonEventArgs e)
            {
                FSharpFunc<object, MouseButtonEventArgs>.InvokeFast(callback, sender, e);
            }
        }

        [Serializable]
        internal sealed partial class AddMouseDownHandler : FSharpFunc<MouseButtonEventHandler, Unit>
        {
            /// <summary>
            /// This is the element whose MouseDown event gets the handler. It must be set before
            /// Invoke runs, or the += dereferences null.
            /// </summary>
            public UIElement @this;

            public override Unit Invoke(MouseButtonEventHandler eventDelegate)
            {
                @this.MouseDown += eventDelegate;
                return null;
            }
        }

        [Serializable]
        internal sealed partial class RemoveMouseDownHandler : FSharpFunc<MouseButtonEventHandler, Unit>
        {
            public UIElement @this;

            public override Unit Invoke(MouseButtonEventHandler eventDelegate)
            {
                // Removal only takes effect with a delegate equal to the one added, which the
                // event machinery keeps for each subscription.
                @this.MouseDown -= eventDelegate;
                return null;
            }
        }

        [Serializable]
        internal sealed class CreateMouseDownHandler : FSharpFunc<FSharpFunc<object, FSharpFunc<MouseButtonEventArgs, Unit>>,
            MouseButtonEventHandler>
        {
            [DebuggerNonUserCode]
            internal CreateMouseDownHandler()
            {
            }

            public override MouseButtonEventHandler Invoke(FSharpFunc<object, FSharpFunc<MouseButtonEventArgs, Unit>> callback)
            {
                // Each call wraps the callback in a new MouseDownCallback and returns a delegate
                // bound to that object's Invoke method.
                return new MouseButtonEventHandler(new MouseDownCallback(callback).Invoke);
            }

            internal static readonly CreateMouseDownHandler Instance = new CreateMouseDownHandler();
        }

        [Serializable]
        internal sealed class IsLeftButton : FSharpFunc<MouseButtonEventArgs, bool>
        {
            [DebuggerNonUserCode]
            internal IsLeftButton()
            {
            }

            public override bool Invoke(MouseButtonEventArgs e)
            {
                return e.ChangedButton == MouseButton.Left ;
            }

            internal static readonly IsLeftButton Instance = new IsLeftButton();
        }

        [Serializable]
        internal sealed class IsSingleClick : FSharpFunc<MouseButtonEventArgs, bool>
        {
            [DebuggerNonUserCode]
            internal IsSingleClick()
            {
            }

            public override bool Invoke(MouseButtonEventArgs e)
            {
                return e.ClickCount == 1;
            }

            internal static readonly IsSingleClick Instance = new IsSingleClick();
        }

        [Serializable]
        internal sealed class IsDoubleClick : FSharpFunc<MouseButtonEventArgs, bool>
        {
            [DebuggerNonUserCode]
            internal IsDoubleClick()
            {
            }

            public override bool Invoke(MouseButtonEventArgs e)
            {
                return e.ClickCount == 2;
            }

            internal static readonly IsDoubleClick Instance = new IsDoubleClick();
        }

        [Serializable]
        internal sealed class AddPreviewRightButtonDownHandler : FSharpFunc<MouseButtonEventHandler, Unit>
        {
            public UIElement @this;

            public override Unit Invoke(MouseButtonEventHandler eventDelegate)
            {
                // Same wiring as AddMouseDownHandler, but for right-button presses in the preview
                // phase, which WPF raises before the MouseDown phase.
                @this.PreviewMouseRightButtonDown += eventDelegate;
                return null;
            }
        }

        [Serializable]
        internal sealed class RemovePreviewRightButtonDownHandler : FSharpFunc<MouseButtonEventHandler, Unit>
        {
            public UIElement @this;

            public override Unit Invoke(MouseButtonEventHandler eventDelegate)
            {
                @this.PreviewMouseRightButtonDown -= eventDelegate;
                return null;
            }
        }

        /// <summary>
        /// Same adapter as MouseDownCallback, used to build handlers for the preview right-button
        /// event.
        /// </summary>
        [Serializable]
        [CompilationMapping(SourceConstructFlags.Closure)]
        [StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
        [SpecialName]
        internal sealed class PreviewRightButtonDownCallback
        {
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public FSharpFunc<object, FSharpFunc<MouseButtonEventArgs, Unit>> callback;

            public PreviewRightButtonDownCallback(FSharpFunc<object, FSharpFunc<MouseButtonEventArgs, Unit>> callback)
            {
                this.callback = callback;
            }

            internal void Invoke(object sender, MouseButtonEventArgs e)
            {
                FSharpFunc<object, MouseButtonEventArgs>.InvokeFast(callback, sender, e);
            }
        }

        [Serializable]
        internal sealed class CreatePreviewRightButtonDownHandler : FSharpFunc<FSharpFunc<object, FSharpFunc<MouseButtonEventArgs, Unit>>,
            MouseButtonEventHandler>
        {
            [DebuggerNonUserCode]
            internal CreatePreviewRightButtonDownHandler()
            {
            }

            public override MouseButtonEventHandler Invoke(FSharpFunc<object, FSharpFunc<MouseButtonEventArgs, Unit>> callback)
            {
                // Each call creates a separate adapter, so every subscription gets its own
                // delegate to add and later remove.
                return new MouseButtonEventHandler(new PreviewRightButtonDownCallback(callback).Invoke);
            }

            internal static readonly CreatePreviewRightButtonDownHandler Instance = new CreatePreviewRightButtonDownHandler();
        }


        /// <summary>
        /// Setting Handled to true stops WPF from calling later handlers on the event's route,
        /// except handlers registered to receive handled events too.
        /// </summary>
        [Serializable]
        [CompilationMapping(SourceConstructFlags.Closure)]
        [StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
        [SpecialName]
        internal static class MarkHandled
        {
            internal static void Invoke(MouseButtonEventArgs e)
            {
                e.Handled = true;
            }
        }
    }
}
