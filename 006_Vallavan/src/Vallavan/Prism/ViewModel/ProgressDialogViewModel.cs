/*
 * Tracks a long-running operation for a progress dialog. Callers set a label, report steps and
 * totals, and start and stop a stopwatch, while the view binds to formatted count and time text
 * and to a list of error messages. Start subscribes to a half-second Rx interval, observed on the
 * UI synchronization context, that raises change notifications for the time and count properties,
 * and Stop halts the stopwatch and disposes that subscription. Each change of progress recomputes
 * the cached remaining-time estimate and raises the same notifications at once.
 */
using System;
using System.Collections.ObjectModel;
using System.Diagnostics;
using System.Globalization;
using System.Reactive.Linq;
using System.Threading;
using CommunityToolkit.Mvvm.Input;
using Microsoft.FSharp.Core;
using Vallavan.Basis;
using Vallavan.Prism.Mvvm.ViewModels.Windows;

namespace Vallavan.Prism.ViewModel
{
    /// <summary>
    /// View model for reusable progress dialog. Takes a <see cref="T:ProgressIndex"/>
    /// as input updating the progress bar time text accordingly.
    /// </summary>
    [Serializable]
    public class ProgressDialogViewModel : WindowViewModel, IDisposable
    {
        /// <summary>
        /// The constructor replaces this initial source with the caller's, so cancelling reaches
        /// the caller's token.
        /// </summary>
        internal CancellationTokenSource cts = new CancellationTokenSource();
        /// <summary>
        /// Serializes Start and Stop so the stopwatch and timer are set up or torn down by one
        /// caller at a time.
        /// </summary>
        internal Lock gate = new Lock();

        internal Stopwatch clock = new Stopwatch();
        /// <summary>
        /// Null until Start first runs; Stopped likewise stays null until Stop first runs.
        /// </summary>
        internal FSharpOption<DateTimeOffset> started = null;
        internal FSharpOption<DateTimeOffset> stopped = null;
        internal ProgressIndex progress = ProgressIndex.Zero;
        internal string currentObject = "";
        internal string label = "";
        /// <summary>
        /// Cached estimate, recomputed only in the Progress setter; null means no estimate is
        /// shown.
        /// </summary>
        internal FSharpOption<TimeSpan> remainingTime = null;
        internal IDisposable timer = null;

        internal ObservableCollection<string> errors = new ObservableCollection<string>();

        /// <summary>A progress dialog with its window title and label; cancelling cancels the given source.</summary>
        public ProgressDialogViewModel(string title, string label, CancellationTokenSource cancellation)
        {
            this.windowTitle = title;
            this.label = label;
            this.cts = cancellation;
            // The errors heading counts the errors, so it is read again as they are added.
            this.errors.CollectionChanged += (_, _) => this.OnPropertyChanged(nameof(ErrorsHeading));
        }

        // UI Controls

        public string Label
        {
            get => label;
            set => this.Set(ref label, value, nameof(Label));
        }

        // Command handling

        public void Start()
        {
            lock (gate)
            {
                // Started is never cleared, so only the first call starts the clock and timer, and
                // later calls do nothing.
                if (started == null)
                {
                    clock.Start();
                    started = FSharpOption<DateTimeOffset>.Some(DateTimeOffset.Now);
                    timer =
                        Observable
                            .Interval(TimeSpan.FromSeconds(0.5))
                            .ObserveOn(UIThreadSynchronizationContext.Current)
                            .Subscribe(_ => this.HandleTimeElapsed());
                }
            }
        }

        public void Stop()
        {
            lock (gate)
            {
                // Stopped is never cleared, so only the first call stops the clock and disposes
                // the timer.
                if (stopped == null)
                {
                    clock.Stop();
                    stopped = FSharpOption<DateTimeOffset>.Some(DateTimeOffset.Now);
                    if (timer != null) timer.Dispose();
                }
            }
        }

        // State management

        public ProgressIndex Progress
        {
            get => progress;
            set
            {
                // Everything below runs only when SetAndThen reports that the value changed.
                if (this.SetAndThen(ref progress, value, nameof(Progress)))
                {
                    if (clock.IsRunning)
                    {
                        // An estimate needs a known total; without one, or with the clock not
                        // running, the estimate is cleared.
                        if (progress.Total.IsSome)
                        {
                            var remaining = progress.RemainingTime(clock.Elapsed);
                            remainingTime = remaining.IsSome ? FSharpOption<TimeSpan>.Some(remaining.Value) : null;
                        }
                        else remainingTime = null;
                    }
                    else remainingTime = null;

                    // Refreshes the text right away instead of waiting for the next half-second
                    // tick.
                    this.HandleTimeElapsed();
                }
            }
        }

        public TimeSpan Elapsed => clock.Elapsed;

        public FSharpOption<TimeSpan> ElapsedPerItem
        {
            get
            {
                var total = progress.Total;
                // A zero total is rejected to avoid dividing by zero.
                if (total.IsSome && total.Value != 0u)
                    return FSharpOption<TimeSpan>.Some(clock.Elapsed / (double)total.Value);
                return null;
            }
        }

        public FSharpOption<DateTimeOffset> Started => started;

        public FSharpOption<DateTimeOffset> Stopped => stopped;

        public string ElapsedTime => fmtTimeSpan(clock.Elapsed);

        public string RemainingTime
        {
            get
            {
                var ts = remainingTime;
                if (ts != null) return fmtTimeSpan(ts.Value);
                return null;
            }
        }

        public string CountText
        {
            get
            {
                var total = progress.Total;
                // For example, index 3 with total 10 gives "3 of 10"; with no total the count is
                // blank.
                if (total.IsSome) return $"{progress.Index} of {total.Value}";
                return "";
            }
        }

        public string TimeText
        {
            get
            {
                var remainingTime = this.RemainingTime;
                // For example, "42 s elapsed" without an estimate, or "2 min elapsed · about 30 s
                // left" with one.
                if (remainingTime == null) return $"{this.ElapsedTime} elapsed";
                return $"{this.ElapsedTime} elapsed · about {remainingTime} left";
            }
        }

        public string ErrorsHeading
        {
            get
            {
                // Singular only for exactly one; zero gives "0 errors".
                if (errors.Count == 1) return "1 error";
                return errors.Count.ToString(CultureInfo.InvariantCulture) + " errors";
            }
        }

        public string CurrentObject
        {
            get => currentObject;
            set => this.Set(ref currentObject, value, nameof(CurrentObject));
        }

        public ObservableCollection<string> Errors => errors;

        // Methods

        public void Increment()
        {
            // Goes through the Progress setter so the estimate and notifications follow the
            // change.
            this.Progress = progress.Increment;
        }

        public void SetStep(uint index)
        {
            // Keeps the current total and replaces only the index.
            this.Progress = new ProgressIndex(index, progress.Total);
        }

        public void SetTotal(uint value)
        {
            // Keeps the current index and sets a known total.
            this.Progress = new ProgressIndex(progress.Index, FSharpValueOption<uint>.NewValueSome(value));
        }

        /// <summary>
        /// A function to force the initial time text to be updated
        /// even when no progress has been reported yet.
        /// </summary>
        public void HandleTimeElapsed()
        {
            // These strings must match the property names exactly, or bound text will not refresh.
            this.OnPropertiesChanged(new string[] { "ElapsedTime", "RemainingTime", "TimeText", "CountText" });
        }

        // Commands

        public IRelayCommand<object> CancelCommand => Command.Sync<object>(FuncConvert.FromAction<object>(_ => cts.Cancel()), null);

        public IRelayCommand<object> CopyCommand => Command.Sync<object>(FuncConvert.FromAction<object>(_ =>
        {
            // Copies all error messages, one per line.
            global::Vallavan.Prism.Commands.Clipboard.copy(string.Join(Environment.NewLine, errors));
        }), null);

        void IDisposable.Dispose()
        {
            // Stopping also disposes the timer subscription, so no further ticks reach this
            // object.
            this.Stop();
        }

        // Internals

        /// <summary>Formats elapsed <see cref="T:TimeSpan"/> in shortest terms possible: s, min, h</summary>
        internal string fmtTimeSpan(TimeSpan ts)
        {
            // Values are truncated, not rounded: 90 s gives "1 min", and 3725 s gives 1 whole hour
            // plus the 2-minute component, "1 h 2 min".
            if (ts.TotalSeconds < 60d)
                return ((int)ts.TotalSeconds).ToString(CultureInfo.InvariantCulture) + " s";
            if (ts.TotalMinutes < 60d)
                return ((int)ts.TotalMinutes).ToString(CultureInfo.InvariantCulture) + " min";
            return ((int)ts.TotalHours).ToString(CultureInfo.InvariantCulture) + " h "
                + ts.Minutes.ToString(CultureInfo.InvariantCulture) + " min";
        }
    }
}
