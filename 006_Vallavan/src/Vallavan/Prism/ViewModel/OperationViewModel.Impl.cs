/*
 * Tracks one asynchronous operation for UI binding: its titles, progress, visibility, cancel and
 * suspend state, and a TaskCompletionSource whose Task is exposed as Completion. Setting Progress
 * to a completed value resolves that source, raises notifications for Completion and
 * CancelCommand, and disposes the cancel registration, while TryFail resolves it with an exception
 * instead. Most setters and the Complete and Cancel methods call checkDisposed first, so they
 * throw after disposal, whereas the Try variants just return false. Commands are rebuilt on every
 * read from the optional token sources.
 */
using System;
using System.Runtime.CompilerServices;
using System.ComponentModel;
using System.Threading;
using System.Threading.Tasks;
using System.Text.Json.Serialization;
using System.Windows.Input;

using Vallavan.Basis;
using Serilog;
using Microsoft.FSharp.Core;
using SuspendResumeTokenSource = Vallavan.Basis.SuspendResumeTokenSource;

namespace Vallavan.Prism.Mvvm.ViewModels.Operation
{
    using Vallavan.Prism.ViewModel;
  using ViewModel = global::Vallavan.Prism.Mvvm.ViewModels.ViewModel;
    // Provides a viewmodel that facilitates UI binding and exposes information about an
    // asynchronous operation (augmented by SuspendResumeTokenSource and CancellationTokenSource).
    [System.Serializable]
    public partial class OperationViewModel : ViewModel, IDisposable
    {
        /// <summary>
        /// Null means the operation cannot be suspended; SupportsSuspension, IsSuspended and both
        /// suspend commands test for that.
        /// </summary>
        internal FSharpOption<SuspendResumeTokenSource>? suspendResumeTokenSource;
        internal ILogger logger;
        internal FSharpOption<CancellationTokenSource>? cancellationTokenSource;
        internal AtomicBool disposed;
        internal string Descriptor;
        internal bool isVisible;
        public bool HasDeveloperFeature => License.LicenseManager.Instance.IsEnabled(License.PrismFeature.Developer);
        internal ProgressIndex progress;
        internal string? title, detailTitle, generalTitle;
        internal object titleCommand, titleCommandToolTip;
        internal string cancelCommandToolTip;
        internal bool allowCancel;
        /// <summary>
        /// Held weakly, so the Tag getter returns null once the target has been collected and this
        /// view model never keeps it alive.
        /// </summary>
        internal WeakReference tag;
        /// <summary>
        /// Every IsTask* property and Completion read this source's Task, so its state is the one
        /// record of how the operation ended.
        /// </summary>
        internal TaskCompletionSource completion;
        internal IDisposable suspendRegistration, resumeRegistration, cancelRegistration;

        /// <summary>
        /// Title is filled only when GeneralTitle actually changes and Title is blank: with Title
        /// "" and GeneralTitle set to "Scan", Title becomes "Scan"; with Title "Step 2" it stays
        /// "Step 2".
        /// </summary>
        public string? GeneralTitle { get => generalTitle; set { checkDisposed(); if (SetAndThen(ref generalTitle, value)) if (string.IsNullOrWhiteSpace(Title)) Title = generalTitle; } }

        public string? Title { get => title; set { checkDisposed(); Set(ref title, value); } }
        public string? DetailTitle { get => detailTitle; set { checkDisposed(); Set(ref detailTitle, value); } }

        public object? TitleCommand { get => titleCommand; set { checkDisposed(); Set(ref titleCommand, value); } }
        public object? TitleCommandToolTip { get => titleCommandToolTip; set { checkDisposed(); Set(ref titleCommandToolTip, value); } }

        /// <summary>
        /// IsCancelable and CancelCommand both depend on this flag, so bindings to them are
        /// notified too.
        /// </summary>
        public bool AllowCancel { get => allowCancel; set { checkDisposed(); if (SetAndThen(ref allowCancel, value)) OnPropertiesChanged(nameof(IsCancelable), nameof(CancelCommand)); } }
        public bool IsVisible { get => isVisible; set => Set(ref isVisible, value); }

        [Obsolete("Use Progress instead")]
        public ProgressIndex Value { get => this.Progress; set => this.Progress = value; }
        public ProgressIndex Progress
        {
            get => progress;
            set
            {
                checkDisposed();

                if (SetAndThen(ref progress, value, nameof(Progress)))
                {
                    // The obsolete Value alias reads the same field, so bindings to it need their
                    // own notification.
                    propertyChanged.Trigger(this, new PropertyChangedEventArgs(nameof(Value)));
                    if (value.HasCompleted)
                    {
                        // TrySetResult returns false once completion is already resolved, for
                        // example after TryFail, so a second completed value neither re-notifies
                        // nor disposes cancelRegistration again.
                        bool result = completion.TrySetResult();
                        if (IsVisible) logger.Debug
                            ("{Descriptor:l} {Title} completed (cts.TrySetResult={Result})", Descriptor, title, result);
                        if (result)
                        {
                            propertyChanged.Trigger(this, new PropertyChangedEventArgs(nameof(Completion)));
                            propertyChanged.Trigger(this, new PropertyChangedEventArgs(nameof(CancelCommand)));
                            cancelRegistration.Dispose();
                        }
                    }
                }
            }
        }

        public object? Tag
        {
            get => tag.IsAlive ? tag.Target : default;
            set
            {
                checkDisposed();
                tag.Target = value;
                propertyChanged.Trigger(this, new(nameof(Tag)));
            }
        }

        public bool TryComplete()
        {
            if (disposed.State) return false;
            // Completion goes through the Progress setter, so it gets the same notifications and
            // logging as a completed progress report.
            if (completion.Task.IsCompleted) return false;
            Progress = Progress.Completed; // This will eventually trigger completion.TrySetResult
            return true;
        }

        public void Complete()
        {
            checkDisposed();
            var result = TryComplete();
        }

        /// <summary>
        /// False once disposed, when cancelling is not allowed, when there is no token source, or
        /// when the task already ended as cancelled.
        /// </summary>
        public bool IsCancelable { get => !disposed.State && AllowCancel && cancellationTokenSource != null && !completion.Task.IsCanceled; }
        public bool IsSuspended => suspendResumeTokenSource?.Value.IsSuspended ?? false;
        public bool TryCancelImpl(bool disposing)
        {
            // With disposing true, cancellation still runs after the disposed flag has been set.
            if (cancellationTokenSource is { } option && (disposing || !disposed.State))
            {
                var cts = option.Value;
                if (completion.Task.IsCanceled) return false;

                try
                {
                    // Cancel can throw, for instance on a disposed source or when a registered
                    // callback throws; the catch turns that into a false result.
                    cts.Cancel();
                    // The completion source is not resolved here; only the notification for
                    // Completion is raised.
                    propertyChanged.Trigger(this, new PropertyChangedEventArgs(nameof(Completion)));
                    return true;
                }
                catch (Exception)
                {
                }
            }

            return false;
        }
        public bool TryCancel() => TryCancelImpl(disposing: false);
        public void Cancel() { checkDisposed(); var result = TryCancel(); }

        public bool TryFail(Exception ex)
        {
            if (disposed.State) return false;
            // TrySetException returns false if the task already ended, and in that case no
            // Completion notification is raised.
            var result = completion.TrySetException(ex);
            if (IsVisible) logger.Error(ex, "{Descriptor:l} {Title} failed (cts.TrySetException={Result})", Descriptor, title, result);
            if (result)
            {
                propertyChanged.Trigger(this, new PropertyChangedEventArgs(nameof(Completion)));
                return true;
            }

            return false;
        }

        public string CancelCommandToolTip { get => cancelCommandToolTip; set => Set(ref cancelCommandToolTip, value); }

        public bool IsTaskCompleted => completion.Task.IsCompleted;
        public bool IsTaskCompletedSuccessfully => completion.Task.IsCompletedSuccessfully;
        public bool IsTaskCanceled => completion.Task.IsCanceled;
        public bool IsTaskFaulted => completion.Task.IsFaulted;
        public Exception? TaskException => completion.Task.Exception;
        public Task Completion => completion.Task;

        public string CompletedTitle
        {
            get
            {
                // Fallback order is GeneralTitle, then Title, then DetailTitle: with GeneralTitle
                // blank and Title "Import" the result is "Import"; when all three are blank it is
                // "(Untitled)".
                var str = IsTaskCompleted
                    ? String.IsNullOrWhiteSpace(GeneralTitle) ? String.IsNullOrWhiteSpace(Title) ? DetailTitle : Title : GeneralTitle
                    : "(Task not completed)";

                return String.IsNullOrWhiteSpace(str) ? "(Untitled)" : str;
            }
        }

        /// <summary>
        /// A new Progress&lt;T&gt; is built on each read and captures the current
        /// SynchronizationContext, so reports are posted to the thread that read this property.
        /// </summary>
        public IProgress<ProgressInfo> ProgressHandler => new Progress<ProgressInfo>(info =>
        {
            this.Title = info.Title;
            this.Progress = info.Progress;
        });

        public IProgress<string> TitleProgressHandler => new Progress<string>(info =>
        {
            this.Title = info;
        });
        
        public FSharpOption<SuspendResumeTokenSource>? SuspendResumeTokenSource => suspendResumeTokenSource;
        public bool SupportsSuspension => suspendResumeTokenSource != null;
        public void Suspend() => suspendResumeTokenSource?.Value.Suspend();
        public void Resume() => suspendResumeTokenSource?.Value.Resume();

        /// <summary>
        /// A new command is built on each read; its CanExecute checks the live suspension state
        /// when it is called rather than when the command is created.
        /// </summary>
        public ICommand? SuspendCommand => suspendResumeTokenSource is { } o
            ? new FuncCommand(FuncConvert.FromFunc<object, bool>(_ => !o.Value.IsSuspended), FuncConvert.FromAction<object>(_ => o.Value.Suspend()))
            : null;

        public ICommand? ResumeCommand => suspendResumeTokenSource is { } o
            ? new FuncCommand(FuncConvert.FromFunc<object, bool>(_ => o.Value.IsSuspended), FuncConvert.FromAction<object>(_ => o.Value.Resume()))
            : null;

        /// <summary>
        /// Executing calls Cancel, which throws ObjectDisposedException if the view model has been
        /// disposed.
        /// </summary>
        public ICommand? CancelCommand => cancellationTokenSource != null ? new FuncCommand(FuncConvert.FromFunc<object, bool>(_ => IsCancelable), FuncConvert.FromAction<object>(_ => Cancel())) : null;

        internal void checkDisposed()
        {
            if (disposed.State) throw new ObjectDisposedException("Operations");
        }
    }
}
