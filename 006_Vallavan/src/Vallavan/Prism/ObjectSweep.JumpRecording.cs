/*
 * Builds F# async workflows for an object sweep that record scroll jumps, finish a scroll
 * measurement, read system information and run the sweep body. Jump recording sends each optional
 * jump value to a shared list and a shared moved flag through JumpRecorder. Finishing a
 * measurement ends any thumb drag, waits for deferred work, and then returns a snapshot of the
 * list with a settled flag. The sweep body runs on the UI thread with a linked cancellation source
 * and a telemetry suspension, both of which it disposes when the sweep ends.
 */
using System;
using System.Collections.Generic;
using System.Collections.Immutable;
using System.Threading;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Control;
using Microsoft.FSharp.Core;
using Vallavan.Basis;
using Vallavan.Services.FeatureTelemetry;

namespace Vallavan.Prism
{
    public static partial class ObjectSweep
    {
        internal sealed partial class JumpRecorder : FSharpFunc<FSharpOption<double>, FSharpAsync<Unit>>
        {
            /// <summary>
            /// A value adds one jump to the list, while None clears the moved flag, so one absent
            /// jump marks the whole measurement as not moved.
            /// </summary>
            public override FSharpAsync<Unit> Invoke(FSharpOption<double> shown)
            {
                if (shown != null)
                {
                    jumps.Add(shown.Value);
                }
                else
                {
                    moved.contents = false;
                }

                // Completes at once and yields unit, because the recording is synchronous and
                // nothing further is awaited.
                return ExtraTopLevelOperators.DefaultAsyncBuilder.Zero();
            }
        }

        internal sealed partial class SuspendedSweep : FSharpFunc<IDisposable, FSharpAsync<ObjectSweepReport>>
        {
            /// <summary>
            /// Both the fields and the cancellation source are handed over by diagnoseBodyAsync,
            /// and that method disposes the source after the workflow ends.
            /// </summary>
            public WorkspaceDialogContext ctx;
            public ObjectSweepOptions options;
            public CancellationTokenSource cts;

            internal SuspendedSweep(WorkspaceDialogContext ctx, ObjectSweepOptions options, CancellationTokenSource cts)
            {
                this.ctx = ctx;
                this.options = options;
                this.cts = cts;
            }
        }

        internal static FSharpAsync<Unit> recordJumpAsync(List<double> jumps, FSharpRef<bool> moved, FSharpAsync<FSharpOption<double>> shownJump)
        {
            // Runs shownJump first and then feeds its result to a recorder that writes into the
            // caller's list and ref cell.
            return ExtraTopLevelOperators.DefaultAsyncBuilder.Bind<FSharpOption<double>, Unit>(shownJump, new JumpRecorder(jumps, moved));
        }

        internal static FSharpAsync<Tuple<FSharpList<double>, bool>> finishScrollMeasurementAsync(ScrollViewer viewer, List<double> jumps, FSharpOption<Thumb> thumb)
        {
            if (thumb != null)
            {
                // Raises a drag-completed event with zero offsets and no cancel, so the thumb's
                // drag ends before deferred work is awaited.
                thumb.Value.RaiseEvent(new DragCompletedEventArgs(0d, 0d, false));
            }

            AsyncBuilder builder = ExtraTopLevelOperators.DefaultAsyncBuilder;

            return builder.Bind<bool, Tuple<FSharpList<double>, bool>>(
                waitForDeferredWorkAsync(),
                FSharpFunc<bool, FSharpAsync<Tuple<FSharpList<double>, bool>>>.FromConverter(settled =>
                {
                    // The viewer goes back to the top only after deferred work reports, and the
                    // jumps are copied afterwards, so jumps added during the wait are included.
                    viewer.ScrollToTop();
                    return builder.Return(new Tuple<FSharpList<double>, bool>(SeqModule.ToList<double>(jumps), settled));
                }));
        }

        internal static FSharpAsync<FSharpList<string>> readSystemInfoAsync()
        {
            AsyncBuilder builder = ExtraTopLevelOperators.DefaultAsyncBuilder;

            // Delay creates the timeout source each time the workflow runs, so the systemInfoLimit
            // countdown starts at run time. Using disposes that source when the read completes.
            FSharpAsync<FSharpList<string>> lines = builder.Delay<FSharpList<string>>(
                FSharpFunc<Unit, FSharpAsync<FSharpList<string>>>.FromConverter(_ =>
                    builder.Using<CancellationTokenSource, FSharpList<string>>(
                        new CancellationTokenSource(systemInfoLimit),
                        FSharpFunc<CancellationTokenSource, FSharpAsync<FSharpList<string>>>.FromConverter(limit =>
                            builder.Bind<ImmutableArray<ProcessDataLine>, FSharpList<string>>(
                                Shell.getSystemInfoAsync(limit.Token),
                                FSharpFunc<ImmutableArray<ProcessDataLine>, FSharpAsync<FSharpList<string>>>.FromConverter(output =>
                                    builder.Return(SeqModule.ToList<string>(SeqModule.Choose<ProcessDataLine, string>(
                                        FSharpFunc<ProcessDataLine, FSharpOption<string>>.FromConverter(standardOutputText),
                                        output)))))))));

            // Any failure, including a timeout cancellation, becomes a one-line list that holds
            // the exception message instead of being raised.
            return builder.TryWith<FSharpList<string>>(
                lines,
                FSharpFunc<Exception, FSharpAsync<FSharpList<string>>>.FromConverter(ex =>
                    builder.Return(FSharpList<string>.Cons("systeminfo failed: " + ex.Message, FSharpList<string>.Empty))));
        }

        private static FSharpOption<string> standardOutputText(ProcessDataLine line)
        {
            // Standard output lines that are empty or whitespace-only are dropped, and so is every
            // other kind of process line.
            if (line is ProcessDataLine.StandardOutput output && !string.IsNullOrWhiteSpace(output.Item))
            {
                return FSharpOption<string>.Some(output.Item);
            }

            return null;
        }

        internal static FSharpAsync<ObjectSweepReport> diagnoseBodyAsync(WorkspaceDialogContext ctx, ObjectSweepOptions options, CancellationToken cancellationToken)
        {
            AsyncBuilder builder = ExtraTopLevelOperators.DefaultAsyncBuilder;

            // The UI switch happens first, so the linked source, the suspension and the sweep are
            // all created on the UI thread. The suspension is disposed before the linked source
            // because the Using scopes unwind in reverse order.
            return builder.Bind<Unit, ObjectSweepReport>(
                UIThreadExtensions.switchToUI(),
                FSharpFunc<Unit, FSharpAsync<ObjectSweepReport>>.FromConverter(_ =>
                    builder.Using<CancellationTokenSource, ObjectSweepReport>(
                        CancellationTokenSource.CreateLinkedTokenSource(cancellationToken),
                        FSharpFunc<CancellationTokenSource, FSharpAsync<ObjectSweepReport>>.FromConverter(cts =>
                            builder.Using<IDisposable, ObjectSweepReport>(
                                FeatureTelemetry.SuspendSerializationCheck(),
                                new SuspendedSweep(ctx, options, cts))))));
        }
    }
}
