// The WPF app's own library: the piece of OperationsViewModel that its file
// (src/Vallavan/Prism/ViewModel/OperationsViewModel.cs) leaves out: the two lists, moving an
// operation from the one to the other when it ends, running the work of an operation, and disposal.
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.FSharp.Control;
using Microsoft.FSharp.Core;
using Serilog;
using Vallavan.Basis;

namespace Vallavan.Prism.Mvvm.ViewModels.Operation
{
    public sealed partial class OperationsViewModel
    {
        internal readonly SynchronizationContext context;

        public OperationsViewModel(ILogger logger)
        {
            this.logger = logger;
            this.disposed = new AtomicBool(false);
            this.processing = new ObservableCollection<OperationViewModel>();
            this.processed = new ObservableCollection<OperationViewModel>();
            this.context = SynchronizationContext.Current;
            this.Processing = new ReadOnlyObservableCollection<OperationViewModel>(this.processing);
            this.Processed = new ReadOnlyObservableCollection<OperationViewModel>(this.processed);
        }

        /// <summary>The operations that still run.</summary>
        public ReadOnlyObservableCollection<OperationViewModel> Processing { get; }

        /// <summary>The operations that have ended, the latest first.</summary>
        public ReadOnlyObservableCollection<OperationViewModel> Processed { get; }

        /// <summary>Runs the change on the context the lists were made on, which their views read from.</summary>
        internal void onContext(Action change)
        {
            if (this.context is null || SynchronizationContext.Current == this.context)
                change();
            else
                this.context.Post(_ => change(), null);
        }

        /// <summary>Lists the operation as running until it ends, then as ended.</summary>
        internal FSharpAsync<Unit> monitorAsync(OperationViewModel op) =>
            FSharpAsync.AwaitTask(this.monitorTask(op));

        internal async Task monitorTask(OperationViewModel op)
        {
            this.onContext(() =>
            {
                this.processing.Add(op);
                this.OnPropertiesChanged(nameof(this.ProcessingVisibleCount));
                this.OperationStarted?.Invoke(this, new OperationStartedEventArgs(op));
            });
            try
            {
                await op.Completion.ConfigureAwait(false);
            }
            catch (Exception)
            {
                // A failed or cancelled operation ends like any other; its view shows how.
            }
            this.onContext(() =>
            {
                this.processing.Remove(op);
                if (!this.disposed.State)
                    this.processed.Insert(0, op);
                this.OnPropertiesChanged(nameof(this.ProcessingVisibleCount), nameof(this.ProcessedVisibleCount));
            });
        }

        /// <summary>
        /// Runs the work the operation was made for: it completes the operation, or fails it with
        /// the exception. A token source made here, none having been given, is disposed at the end.
        /// </summary>
        internal FSharpAsync<Unit> runOperationAsync(FSharpFunc<OperationViewModel, FSharpAsync<Unit>> createOperation,
            FSharpOption<CancellationTokenSource> cancellationTokenSource, CancellationTokenSource cts, OperationViewModel op) =>
            FSharpAsync.AwaitTask(this.runOperationTask(createOperation, cancellationTokenSource, cts, op));

        internal async Task runOperationTask(FSharpFunc<OperationViewModel, FSharpAsync<Unit>> createOperation,
            FSharpOption<CancellationTokenSource> cancellationTokenSource, CancellationTokenSource cts, OperationViewModel op)
        {
            try
            {
                await FSharpAsync.StartAsTask(createOperation.Invoke(op), null, FSharpOption<CancellationToken>.Some(cts.Token)).ConfigureAwait(false);
                op.TryComplete();
            }
            catch (OperationCanceledException)
            {
                op.TryCancel();
            }
            catch (Exception ex)
            {
                op.TryFail(ex);
            }
            finally
            {
                if (cancellationTokenSource is null)
                    cts.Dispose();
            }
        }

        /// <summary>Cancels and disposes every operation, running or ended.</summary>
        internal FSharpAsync<Unit> disposeAsync() =>
            ExtraTopLevelOperators.DefaultAsyncBuilder.Delay(FuncConvert.FromFunc<Unit, FSharpAsync<Unit>>(_ =>
            {
                if (this.disposed.TrySet())
                {
                    foreach (var op in this.processing.ToArray().Concat(this.processed.ToArray()))
                        op.Dispose();
                }
                return ExtraTopLevelOperators.DefaultAsyncBuilder.Zero();
            }));

        ValueTask IAsyncDisposable.DisposeAsync() =>
            new ValueTask(FSharpAsync.StartAsTask(this.disposeAsync(), null, null));
    }
}
