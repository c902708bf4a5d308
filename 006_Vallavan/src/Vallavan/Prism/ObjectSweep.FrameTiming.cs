using System;
using System.ComponentModel;
using System.Diagnostics;
using System.Reactive.Disposables;
using System.Threading.Tasks;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Threading;
using Vallavan.Prism.ViewModel;

namespace Vallavan.Prism
{
    public static partial class ObjectSweep
    {
        /// <summary>
        /// Runs the action once, after the next rendered frame that follows the first change
        /// of the view model's current object to a non-null value. Disposing the result
        /// stops listening to the view model.
        /// </summary>
        public static IDisposable once(WorkspaceViewModel viewModel, Action record)
        {
            var armed = true;
            PropertyChangedEventHandler onChanged = (_, e) =>
            {
                if (armed && String.Equals(e.PropertyName, nameof(viewModel.CurrentObject)))
                {
                    // A change to null is ignored, and the handler keeps waiting for a non-null
                    // value.
                    if (viewModel.CurrentObject != null)
                    {
                        // Disarming before scheduling means later changes of the current object
                        // queue nothing more, even though the handler stays subscribed until
                        // disposed.
                        armed = false;
                        afterNextFrame(record);
                    }
                }
            };
            viewModel.PropertyChanged += onChanged;
            // Disposing only detaches the handler; an action already passed to afterNextFrame
            // still runs.
            return Disposable.Create(() => viewModel.PropertyChanged -= onChanged);
        }

        /// <summary>On the next rendering pass, queues the action on the current dispatcher at Loaded priority.</summary>
        public static void afterNextFrame(Action action)
        {
            EventHandler onRendering = null;
            onRendering = (_, __) =>
            {
                // Rendering fires on every frame, so the handler removes itself first to make sure
                // the action is queued only once.
                CompositionTarget.Rendering -= onRendering;
                // Rendering is raised on the UI thread, so CurrentDispatcher here is that thread's
                // dispatcher.
                Dispatcher.CurrentDispatcher.BeginInvoke(DispatcherPriority.Loaded, new Action(() => action()));
            };
            CompositionTarget.Rendering += onRendering;
        }

        /// <summary>
        /// Completes <paramref name="shown"/> with the elapsed milliseconds once the viewer's vertical
        /// offset differs from <paramref name="offset"/>, or with null when ten frames have passed without that.
        /// </summary>
        public static void measureShowLatency(ScrollViewer viewer, double offset, Stopwatch clock, TaskCompletionSource<double?> shown, int frames)
        {
            afterNextFrame(() =>
            {
                if (viewer.VerticalOffset != offset)
                {
                    shown.SetResult(clock.Elapsed.TotalMilliseconds);
                }
                else if (frames >= 10)
                {
                    shown.SetResult(null);
                }
                else
                {
                    // Each retry checks one frame later; starting from 0, the offset is checked 11
                    // times before null is reported.
                    measureShowLatency(viewer, offset, clock, shown, frames + 1);
                }
            });
        }
    }
}
