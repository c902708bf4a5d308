// The WPF app's own library: the piece of OperationViewModel that its file
// (src/Vallavan/Prism/ViewModel/OperationViewModel.Impl.cs) leaves out: construction, following
// the task of the work, and disposal.
using System;
using System.ComponentModel;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.FSharp.Core;
using Serilog;
using Vallavan.Basis;

namespace Vallavan.Prism.Mvvm.ViewModels.Operation
{
    public partial class OperationViewModel
    {
        internal static int instanceCount;

        /// <summary>
        /// A running operation: cancelable when given a token source, suspendable when given a
        /// suspend source, visible unless told otherwise. Its progress starts unknown.
        /// </summary>
        public OperationViewModel(ILogger logger,
            FSharpOption<SuspendResumeTokenSource> suspendResumeTokenSource = null,
            FSharpOption<CancellationTokenSource> cancellationTokenSource = null,
            FSharpOption<bool> isVisible = null)
        {
            this.logger = logger;
            this.suspendResumeTokenSource = suspendResumeTokenSource;
            this.cancellationTokenSource = cancellationTokenSource;
            this.disposed = new AtomicBool(false);
            this.Descriptor = "Operation#" + Interlocked.Increment(ref instanceCount);
            this.isVisible = isVisible is null || isVisible.Value;
            this.progress = ProgressIndex.Unknown;
            this.tag = new WeakReference(null);
            this.completion = new TaskCompletionSource(TaskCreationOptions.RunContinuationsAsynchronously);
            this.cancelCommandToolTip = "Cancel";
            this.allowCancel = true;
            if (suspendResumeTokenSource is not null)
            {
                var source = suspendResumeTokenSource.Value;
                EventHandler suspended = (_, _) => this.OnPropertiesChanged(nameof(this.IsSuspended), nameof(this.SuspendCommand), nameof(this.ResumeCommand));
                source.Suspended += suspended;
                source.Resumed += suspended;
                this.suspendRegistration = new Registration(() => source.Suspended -= suspended);
                this.resumeRegistration = new Registration(() => source.Resumed -= suspended);
            }
            else
            {
                this.suspendRegistration = new Registration(null);
                this.resumeRegistration = new Registration(null);
            }
            this.cancelRegistration = cancellationTokenSource is null
                ? new Registration(null)
                : cancellationTokenSource.Value.Token.Register(() =>
                {
                    if (this.completion.TrySetCanceled())
                        this.OnPropertiesChanged(nameof(this.Completion), nameof(this.IsCancelable), nameof(this.CancelCommand));
                });
        }

        /// <summary>
        /// Follows the task that does the work: the operation completes, fails or is cancelled
        /// when the task does.
        /// </summary>
        public void Monitor(Task task)
        {
            task.ContinueWith(done =>
            {
                if (done.IsFaulted)
                    this.TryFail(done.Exception.InnerExceptions.Count == 1 ? done.Exception.InnerException : done.Exception);
                else if (done.IsCanceled)
                {
                    if (this.completion.TrySetCanceled())
                        this.OnPropertiesChanged(nameof(this.Completion), nameof(this.IsCancelable), nameof(this.CancelCommand));
                }
                else
                    this.TryComplete();
            }, TaskScheduler.Default);
        }

        /// <summary>
        /// Throws when the operation can no longer hand on a result: it was disposed
        /// (ObjectDisposedException) or cancelled (OperationCanceledException).
        /// </summary>
        public void Validate()
        {
            this.checkDisposed();
            if (this.cancellationTokenSource is not null)
                this.cancellationTokenSource.Value.Token.ThrowIfCancellationRequested();
        }

        /// <summary>Cancels what still runs and lets go of the registrations; later changes throw.</summary>
        public void Dispose()
        {
            if (!this.disposed.TrySet())
                return;
            this.TryCancelImpl(disposing: true);
            this.suspendRegistration.Dispose();
            this.resumeRegistration.Dispose();
            this.cancelRegistration.Dispose();
            this.completion.TrySetCanceled();
        }

        internal sealed class Registration : IDisposable
        {
            internal Action release;

            internal Registration(Action release) => this.release = release;

            public void Dispose() => Interlocked.Exchange(ref this.release, null)?.Invoke();
        }
    }
}
