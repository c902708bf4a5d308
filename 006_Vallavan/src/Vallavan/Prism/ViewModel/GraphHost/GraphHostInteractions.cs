/*
 * Turns the graph viewer's raw mouse and layout events into calls on a hooks record. A press
 * position is stored in one shared cell, and the next MouseUp reads it to tell a click from a
 * drag. Hover, layout start and end, and right-click events go straight to their matching hooks.
 * Nothing is subscribed when the control or its viewer is null.
 */
namespace Vallavan.Prism.ViewModel.GraphHost
{
    using System;
    using System.Reactive.Linq;
    using System.Threading;
    using Microsoft.FSharp.Core;
    using Microsoft.Msagl.Drawing;
    using Microsoft.Msagl.WpfGraphControl;
    using Vallavan.Prism.Mvvm;

    /// <summary>
    /// Wires the control's <c>GraphViewer</c> mouse and layout events through the supplied
    /// <see cref="T:Vallavan.Prism.ViewModel.GraphHost.GraphHostHooks"/> record.
    /// Tracks MouseDown position so a subsequent MouseUp can distinguish a click from
    /// a pan-drag. Disposes every subscription with <c>cancellationToken</c>.
    /// </summary>
    [RequireQualifiedAccess]
    public static partial class GraphHostInteractions
    {
        /// <summary>
        /// The drag test uses a strict greater-than, so a distance of exactly 5 still counts as a
        /// click.
        /// </summary>
        [global::Microsoft.FSharp.Core.LiteralAttribute]
        internal const double ClickDragThresholdPx = 5.00;

        public static void attach(global::Vallavan.Prism.Mvvm.PrismGraphControl control, global::System.Threading.CancellationToken cancellationToken, global::Vallavan.Prism.ViewModel.GraphHost.GraphHostHooks hooks)
        {
            if ((object)control == (object)null)
            {
                return;
            }

            // With a null hooks record replaced by Empty, the handlers below can invoke hooks
            // without null checks.
            GraphHostHooks effectiveHooks = (object)hooks == (object)null ? GraphHostHooks.Empty : hooks;

            GraphViewer viewer = control.GraphViewer;

            if ((object)viewer == (object)null)
            {
                return;
            }

            // This cell is shared by the MouseDown and MouseUp handlers; null means no press is
            // recorded.
            FSharpRef<FSharpOption<Tuple<int, int>>> mouseDownPos = new FSharpRef<FSharpOption<Tuple<int, int>>>(null);

            // Reading the viewer into a local means the remove delegate detaches from the same
            // instance the add delegate attached to, even if control.GraphViewer changes later.
            GraphViewer mouseDownTarget = control.GraphViewer;

            // Each press overwrites the stored position, so only the latest MouseDown is compared
            // at release.
            Observable.FromEvent<EventHandler<MsaglMouseEventArgs>, MsaglMouseEventArgs>(
                    handler => (sender, e) => handler(e),
                    h => mouseDownTarget.MouseDown += h,
                    h => mouseDownTarget.MouseDown -= h)
                .Subscribe(
                    e => mouseDownPos.contents = FSharpOption<Tuple<int, int>>.Some(new Tuple<int, int>(e.X, e.Y)),
                    cancellationToken);

            GraphViewer mouseUpTarget = control.GraphViewer;

            Observable.FromEvent<EventHandler<MsaglMouseEventArgs>, MsaglMouseEventArgs>(
                    handler => (sender, e) => handler(e),
                    h => mouseUpTarget.MouseUp += h,
                    h => mouseUpTarget.MouseUp -= h)
                .Subscribe(
                    e =>
                    {
                        FSharpOption<Tuple<int, int>> downPos = mouseDownPos.contents;
                        // With no recorded press, the release counts as a click. Otherwise, if
                        // dragDistance returns 3 it is a click, and if it returns 8 it is a drag
                        // and no hook runs.
                        bool isDrag = downPos != null
                            && dragDistance(downPos.Value.Item1, downPos.Value.Item2, e.X, e.Y) > ClickDragThresholdPx;

                        if (!isDrag)
                        {
                            GraphHostPointer pointer = clickFromMouseUp(control, e.X, e.Y);
                            // A pointer with no viewer object means the release landed on empty
                            // canvas, so BackgroundClick is raised instead of Click.
                            if ((object)pointer.ViewerObject != (object)null)
                            {
                                effectiveHooks.Click.Invoke(pointer);
                            }
                            else
                            {
                                effectiveHooks.BackgroundClick.Invoke(pointer);
                            }
                        }

                        // The position is cleared after every release, so a later MouseUp without
                        // a new press is not measured against a stale point.
                        mouseDownPos.contents = null;
                    },
                    cancellationToken);

            GraphViewer hoverTarget = control.GraphViewer;

            // The event arguments are ignored; Hover gets the viewer's ObjectUnderMouseCursor as
            // read when the event fires, passed through toOption.
            Observable.FromEvent<EventHandler<ObjectUnderMouseCursorChangedEventArgs>, ObjectUnderMouseCursorChangedEventArgs>(
                    handler => (sender, e) => handler(e),
                    h => hoverTarget.ObjectUnderMouseCursorChanged += h,
                    h => hoverTarget.ObjectUnderMouseCursorChanged -= h)
                .Subscribe(
                    _ => effectiveHooks.Hover.Invoke(toOption<IViewerObject>(viewer.ObjectUnderMouseCursor)),
                    cancellationToken);

            GraphViewer layoutStartedTarget = control.GraphViewer;

            // Layout hooks take no data, so null is passed as the F# unit value.
            Observable.FromEvent<EventHandler, EventArgs>(
                    handler => (sender, e) => handler(e),
                    h => layoutStartedTarget.LayoutStarted += h,
                    h => layoutStartedTarget.LayoutStarted -= h)
                .Subscribe(
                    _ => effectiveHooks.LayoutStarted.Invoke(null),
                    cancellationToken);

            GraphViewer layoutCompleteTarget = control.GraphViewer;

            Observable.FromEvent<EventHandler, EventArgs>(
                    handler => (sender, e) => handler(e),
                    h => layoutCompleteTarget.LayoutComplete += h,
                    h => layoutCompleteTarget.LayoutComplete -= h)
                .Subscribe(
                    _ => effectiveHooks.LayoutComplete.Invoke(null),
                    cancellationToken);

            // Every right-click is reported through RightClick.
            Observable.FromEvent<EventHandler, EventArgs>(
                    handler => (sender, e) => handler(e),
                    h => control.RightMouseUp += h,
                    h => control.RightMouseUp -= h)
                .Subscribe(
                    _ => effectiveHooks.RightClick.Invoke(clickFromRightMouseUp(control)),
                    cancellationToken);
        }
    }
}
