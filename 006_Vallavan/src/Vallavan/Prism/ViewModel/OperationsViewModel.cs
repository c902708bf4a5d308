using System;
using System.Linq;
using System.Threading.Tasks;
using System.Collections.ObjectModel;
using System.Runtime.CompilerServices;

using Vallavan.Basis;
using Microsoft.FSharp.Core;
using Microsoft.FSharp.Control;
using System.Threading;
using Serilog;

namespace Vallavan.Prism.Mvvm.ViewModels.Operation
{
    using Vallavan.Prism.ViewModel;
  using ViewModel = global::Vallavan.Prism.Mvvm.ViewModels.ViewModel;
    // ---- operation queue viewmodel
    //
    // When the user performs an action, typically one or more OperationViewModels
    // are added to this viewmodel, which keeps track of the operations being
    // processed and those already processed.
    [System.Serializable]
    public sealed partial class OperationsViewModel : ViewModel, IAsyncDisposable, IDisposable
    {
        internal ILogger logger;
        internal AtomicBool disposed;
        internal ObservableCollection<OperationViewModel> processing, processed;

        public static OperationsViewModel DesignTimeSample
        {
            get
            {
                var operations = new OperationsViewModel(Log.Logger);

                // Add some dummy data...
                int
                    maxOperations = Random.Shared.Next(minValue: 1, maxValue: 8),
                    processing = 0, processed;

                var logger = new LoggerConfiguration().CreateLogger();

                // The <= comparison adds maxOperations + 1 samples, between 2 and 8.
                while (processing <= maxOperations)
                {
                    var isRunning = Random.Shared.NextDouble() < 0.7;

                    var operation = isRunning
                        ? new OperationViewModel(logger: logger, suspendResumeTokenSource: null, cancellationTokenSource: FSharpOption<CancellationTokenSource>.Some(new CancellationTokenSource()), isVisible: null)
                        : new OperationViewModel(logger: logger);

                    // Next(0, 5) - 1 gives a value from -1 to 3, so -1, 2 and 3 all fall to the
                    // last case.
                    operation.Title = (Random.Shared.Next(minValue: 0, maxValue: 5) - 1) switch
                    {
                        0 => "Find usages of \"Invoice No.\"",
                        1 => "Found 5 usages of Customer",
                        2 => $"Found 127 usages of \"No.\"",
                        _ => $"Found 127 usages of \"Item No\""
                    };

                    operation.DetailTitle = $"Processing {processing}/{maxOperations}";

                    // The total is a random value from 0 to 99 and progress is advanced by a
                    // smaller random amount, so samples show partial progress. When the total is
                    // 0, Next(0, 0) returns 0.
                    var progress = new ProgressIndex(0u, FSharpValueOption<uint>.NewValueSome(0u)).AddOrSetTotal((uint)(processed = Random.Shared.Next(minValue: 0, maxValue: 100))).IncrementBy((uint)Random.Shared.Next(minValue: 0, maxValue: processed));
                    operation.Progress = progress;

                    operations.Monitor(operation);
                    processing++;
                }

                return operations;
            }
        }

        // The initial idea was about showing all operations whether they have the IsVisible flag set or not
        // the UI would simply translate itself based off of the data, however, since the other operations can
        // be scrolled off after a time, it feels burdensome to the user to continually discover new things that
        // just went by.
        public int ProcessingVisibleCount => processing.Where(bg => bg.IsVisible).Count();
        public int ProcessedVisibleCount => processed.Where(bg => bg.IsVisible).Count();
        /// <summary>
        /// Tags are matched by reference, and only running operations are searched; a tag that has
        /// been collected reads as null and matches nothing.
        /// </summary>
        public bool ContainsTag(object tag) => processing.Any(op => Object.ReferenceEquals(op.Tag, tag));
        public bool TagExists(FSharpFunc<object?, bool> test) => processing.Any(op => test.Invoke(op.Tag));

        // Attaches operation to this viewmodel for processing
        public void Monitor(OperationViewModel op)
        {
            // Monitoring runs in the background with no cancellation token, so Monitor returns
            // immediately and does not wait for the operation.
            FSharpAsync.Start(monitorAsync(op), FSharpOption<CancellationToken>.None);
        }

        // Given an implementation thunk, create an OperationViewModel, and enqueue thunk as a processing task
        public OperationViewModel StartAndMonitor(
            FSharpFunc<OperationViewModel, FSharpAsync<Unit>> createOperation,
            FSharpOption<SuspendResumeTokenSource>? suspendResumeTokenSource = default,
            FSharpOption<CancellationTokenSource>? cancellationTokenSource = default,
            FSharpOption<bool> isVisible = default
        )
        {
            // When no source is passed in, a new one is created so that the operation is always
            // cancelable.
            var cts = cancellationTokenSource is { } y ? y.Value : new CancellationTokenSource();
            var op = new OperationViewModel(logger, suspendResumeTokenSource, FSharpOption<CancellationTokenSource>.Some(cts), isVisible);

            // The task is started with the token, so cancelling before it begins prevents it from
            // starting at all.
            var fsOp = FSharpAsync.StartAsTask(runOperationAsync(createOperation, cancellationTokenSource, cts, op), FSharpOption<TaskCreationOptions>.None, FSharpOption<CancellationToken>.Some(cts.Token));

            // The operation is tied to its task before monitoring begins, so the collection always
            // sees an operation whose completion already follows the task.
            op.Monitor(fsOp);
            this.Monitor(op);
            return op;
        }

        void IDisposable.Dispose()
        {
            // Synchronous dispose starts the asynchronous disposal without waiting for it, so
            // cleanup can still be running after this returns.
            FSharpAsync.Start(disposeAsync(), FSharpOption<CancellationToken>.None);
        }
    }
}
