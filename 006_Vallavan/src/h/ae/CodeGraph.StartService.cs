/*
 * Starts the code graph service for a workspace view model as a chain of F# async closures that
 * share the view model's workspace, logger, operationCts, startOperation and graphService.
 * Invoking the body does three things at once: it sends start telemetry, logs, and installs a new
 * cancellation source. The start itself is deferred; it is wrapped in a try-with and handed to
 * RunWithCancellation and TryIgnoreErrors. While the service starts, a one-second periodic refresh
 * copies node and edge counts onto the start operation on the UI thread, and after the start the
 * chain waits for the dispatcher at ApplicationIdle priority. On failure the handler records the
 * span, telemetry and log, then moves to the UI thread and reports a trimmed message only when the
 * failure is not a cancellation.
 */
using System;
using System.Diagnostics;
using System.Threading;
using System.Windows.Threading;
using Microsoft.FSharp.Control;
using Microsoft.FSharp.Core;
using Vallavan.Basis;
using Vallavan.Prism;
using Vallavan.Prism.ViewModel;
using Vallavan.Services.FeatureTelemetry;
using Vallavan.Workspace;

namespace h.ae;

internal static partial class CodeGraph
    {
        internal sealed partial class StartServiceBody : FSharpFunc<Activity, FSharpAsync<Unit>>
        {
            /// <summary>
            /// Only telemetry, the verbose log and the new CancellationTokenSource happen when
            /// Invoke is called; everything else is wrapped in Delay, so service work starts only
            /// when the returned async is run.
            /// </summary>
            public override FSharpAsync<Unit> Invoke(Activity span)
            {
                FeatureTelemetry.Trigger(
                    TelemetryEventKind.CodegraphStart,
                    FSharpOption<WorkspaceId>.Some(this.@this.workspace.Id),
                    null,
                    null);
                this.@this.logger.Verbose(
                    "CodeGraphViewModels.StartServiceAsync");
                // Every start replaces operationCts with a new source. ReportErrorUnlessCancelled
                // reads this field when a failure arrives, so it must hold the source for this
                // start before the computation runs.
                this.@this.operationCts = new CancellationTokenSource();
                // Delay defers building StartServiceTry, and through it the call to
                // graphService.StartAsync, until the async runs.
                FSharpAsync<Unit> computation =
                    ExtraTopLevelOperators.DefaultAsyncBuilder.Delay<Unit>(
                        (FSharpFunc<Unit, FSharpAsync<Unit>>)
                        new CodeGraph.StartServiceTry(this.@this, span));
                // StartServiceErrorHandler returns Some for every exception, so failures in the
                // start stop at this try-with. Only errors raised by the handler's own reporting
                // async can reach the RunWithCancellation and TryIgnoreErrors wrappers.
                FSharpAsync<Unit> a =
                    ExtraTopLevelOperators.DefaultAsyncBuilder.Delay<Unit>(
                        (FSharpFunc<Unit, FSharpAsync<Unit>>)
                        new CodeGraph.RunWithCancellation(this.@this, computation));
                return AsyncPrimitives.MakeAsync<Unit>(
                    (FSharpFunc<AsyncActivation<Unit>, AsyncReturn>)
                    new CodeGraph.TryIgnoreErrors(a));
            }
        }

        [Serializable]
        internal sealed partial class StartServiceErrorHandler : FSharpFunc<Exception, FSharpOption<FSharpAsync<Unit>>>
        {
            /// <summary>
            /// View model supplying the workspace id, logger and operationCts for the error path.
            /// </summary>
            public WorkspaceCodeGraphViewModel @this;
            /// <summary>
            /// Span on which the exception is recorded before any other reporting.
            /// </summary>
            public Activity span;

            /// <summary>
            /// Always returns Some, so TryWith treats every exception as handled, cancellations
            /// included; they are told apart later in ReportErrorUnlessCancelled. The span record,
            /// telemetry and error log run synchronously on the calling thread; only the
            /// user-facing report is deferred into the returned async.
            /// </summary>
            public override FSharpOption<FSharpAsync<Unit>> Invoke(Exception ex)
            {
                OTelExtensions.RecordException(this.span, ex);
                FeatureTelemetry.Trigger(
                    TelemetryEventKind.CodegraphStartupError,
                    FSharpOption<WorkspaceId>.Some(this.@this.workspace.Id),
                    null,
                    FSharpOption<object>.Some((object)ex));
                LoggerErrorExtensions.LogError(
                    this.@this.logger,
                    ex,
                    "Error starting code graph service",
                    new object[0]);
                // The UI switch is only built here; ReportErrorBind runs it first, so the
                // cancellation check and the report happen on the UI thread.
                FSharpAsync<Unit> a = UIThreadExtensions.switchToUI();
                return FSharpOption<FSharpAsync<Unit>>.Some(
                    AsyncPrimitives.MakeAsync<Unit>(
                        (FSharpFunc<AsyncActivation<Unit>, AsyncReturn>)
                        new CodeGraph.ReportErrorBind(this.@this, ex, a)));
            }
        }

        [Serializable]
        internal sealed partial class StartServiceTryWith :
            FSharpFunc<AsyncActivation<Unit>, AsyncReturn>
        {
            /// <summary>
            /// View model and span are passed on to the error handler built for each run.
            /// </summary>
            public WorkspaceCodeGraphViewModel @this;
            public Activity span;
            /// <summary>
            /// Delayed RunServiceWithPeriodic computation that the try-with protects.
            /// </summary>
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public FSharpAsync<Unit> computation;

            /// <summary>
            /// Runs computation under ctxt and routes any exception to a new
            /// StartServiceErrorHandler. A value from the handler's Some async becomes the result
            /// of the whole try-with.
            /// </summary>
            public override AsyncReturn Invoke(AsyncActivation<Unit> ctxt) =>
                AsyncPrimitives.TryWith<Unit>(
                    ctxt,
                    computation,
                    (FSharpFunc<Exception, FSharpOption<FSharpAsync<Unit>>>)
                    new CodeGraph.StartServiceErrorHandler(this.@this, span));
        }

        [Serializable]
        internal sealed partial class StartServiceTry :
            FSharpFunc<Unit, FSharpAsync<Unit>>
        {
            public WorkspaceCodeGraphViewModel @this;
            public Activity span;

            /// <summary>
            /// Delaying RunServiceWithPeriodic means StartAsync is called inside the try-with.
            /// Without this, an exception thrown while building the start would escape the handler.
            /// </summary>
            public override FSharpAsync<Unit> Invoke(Unit unitVar)
            {
                FSharpAsync<Unit> a = ExtraTopLevelOperators.DefaultAsyncBuilder.Delay<Unit>(
                    (FSharpFunc<Unit, FSharpAsync<Unit>>)
                    new CodeGraph.RunServiceWithPeriodic(this.@this));
                return AsyncPrimitives.MakeAsync<Unit>(
                    (FSharpFunc<AsyncActivation<Unit>, AsyncReturn>)
                    new CodeGraph.StartServiceTryWith(this.@this, this.span, a));
            }
        }

        [Serializable]
        internal sealed partial class RunServiceWithPeriodic :
            FSharpFunc<Unit, FSharpAsync<Unit>>
        {
            public WorkspaceCodeGraphViewModel @this;

            /// <summary>
            /// Builds the delayed count refresh and obtains the start async from graphService. Both
            /// go to AsyncEx.withPeriodic with a one-second TimeSpan, and BindWaitForIdle then adds
            /// the idle wait after the combined computation.
            /// </summary>
            public override FSharpAsync<Unit> Invoke(Unit unitVar)
            {
                FSharpAsync<Unit> computation =
                    ExtraTopLevelOperators.DefaultAsyncBuilder.Delay<Unit>(
                        (FSharpFunc<Unit, FSharpAsync<Unit>>)
                        new CodeGraph.RefreshCounts(this.@this));
                // flowDetail.Value is read once, when this closure runs, and passed to StartAsync
                // along with the startProgress object.
                FSharpAsync<Unit> c2 =
                    this.@this.graphService.StartAsync(
                        this.@this.graphSettings.flowDetail.Value,
                        this.@this.startProgress);
                FSharpAsync<Unit> b1 =
                    AsyncEx.withPeriodic<Unit>(
                        TimeSpan.FromSeconds(1d), computation, c2);
                // Once the combined start completes, WaitForIdle runs before the chain finishes.
                return AsyncPrimitives.MakeAsync<Unit>(
                    (FSharpFunc<AsyncActivation<Unit>, AsyncReturn>)
                    new CodeGraph.BindWaitForIdle(b1));
            }
        }

        [Serializable]
        internal sealed partial class RefreshCounts :
            FSharpFunc<Unit, FSharpAsync<Unit>>
        {
            public WorkspaceCodeGraphViewModel @this;

            /// <summary>
            /// Reads startOperation on each refresh. When it is null there is nothing to update, so
            /// Zero is returned without a thread switch. Otherwise op is captured now, so the
            /// counts land on this operation even if the field changes during the switch.
            /// </summary>
            public override FSharpAsync<Unit> Invoke(Unit unitVar)
            {
                StartCodeGraphServiceOperationViewModel op = this.@this.startOperation;
                if (op is null)
                    return ExtraTopLevelOperators.DefaultAsyncBuilder.Zero();

                return AsyncPrimitives.MakeAsync<Unit>(
                    (FSharpFunc<AsyncActivation<Unit>, AsyncReturn>)
                    new CodeGraph.SetCountsBind(
                        this.@this,
                        op,
                        UIThreadExtensions.switchToUI()));
            }
        }

        [Serializable]
        internal sealed partial class SetCounts :
            FSharpFunc<Unit, FSharpAsync<Unit>>
        {
            public WorkspaceCodeGraphViewModel @this;
            public StartCodeGraphServiceOperationViewModel op;

            /// <summary>
            /// Runs after switchToUI, so both count properties are set on the UI thread. Each value
            /// is read from graphService at that moment, so one refresh can show a node count and
            /// edge count taken a moment apart.
            /// </summary>
            public override FSharpAsync<Unit> Invoke(Unit _arg10)
            {
                this.op.NodeCount = this.@this.graphService.NodeCount;
                this.op.EdgeCount = this.@this.graphService.EdgeCount;
                return ExtraTopLevelOperators.DefaultAsyncBuilder.Zero();
            }
        }

        [Serializable]
        internal sealed partial class SetCountsBind :
            FSharpFunc<AsyncActivation<Unit>, AsyncReturn>
        {
            public WorkspaceCodeGraphViewModel @this;
            public StartCodeGraphServiceOperationViewModel op;
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public FSharpAsync<Unit> computation;

            /// <summary>
            /// Runs the UI switch in computation, then SetCounts for the captured op.
            /// </summary>
            public override AsyncReturn Invoke(AsyncActivation<Unit> ctxt) =>
                AsyncPrimitives.Bind<Unit, Unit>(
                    ctxt,
                    this.computation,
                    (FSharpFunc<Unit, FSharpAsync<Unit>>)
                    new CodeGraph.SetCounts(this.@this, this.op));
        }

        /// <summary>
        /// Completes the activation with unit at once; it holds no state, so one shared Instance
        /// serves every use.
        /// </summary>
        [Serializable]
        internal sealed class ReturnUnitActivation : FSharpFunc<AsyncActivation<Unit>, AsyncReturn>
        {
            [DebuggerNonUserCode]
            internal ReturnUnitActivation()
            {
            }

            public override AsyncReturn Invoke(AsyncActivation<Unit> ctxt) =>
                AsyncActivation<Unit>.Success(ctxt, (Unit)null);

            internal static readonly
                CodeGraph.ReturnUnitActivation Instance =
                    new
                        ReturnUnitActivation();
        }

        /// <summary>
        /// Ignores its argument and returns an async that succeeds with unit through the shared
        /// ReturnUnitActivation.
        /// </summary>
        [Serializable]
        internal sealed class ReturnUnit : FSharpFunc<Unit, FSharpAsync<Unit>>
        {
            [DebuggerNonUserCode]
            internal ReturnUnit()
            {
            }

            public override FSharpAsync<Unit> Invoke(Unit _arg12) =>
                AsyncPrimitives.MakeAsync<Unit>(
                    (FSharpFunc<AsyncActivation<Unit>, AsyncReturn>)
                    CodeGraph.ReturnUnitActivation.Instance);

            internal static readonly
                CodeGraph.ReturnUnit Instance =
                    new
                        ReturnUnit();
        }

        /// <summary>
        /// Runs computation and discards its unit result by continuing with ReturnUnit, so the
        /// whole step completes with unit only after computation does.
        /// </summary>
        [Serializable]
        internal sealed class BindReturnUnit :
            FSharpFunc<AsyncActivation<Unit>, AsyncReturn>
        {
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public FSharpAsync<Unit> computation;

            [DebuggerNonUserCode]
            internal BindReturnUnit(FSharpAsync<Unit> computation) =>
                this.computation = computation;

            public override AsyncReturn Invoke(AsyncActivation<Unit> ctxt) =>
                AsyncPrimitives.Bind<Unit, Unit>(
                    ctxt,
                    this.computation,
                    (FSharpFunc<Unit, FSharpAsync<Unit>>)CodeGraph.ReturnUnit.Instance);
        }

        /// <summary>
        /// Passes DispatcherPriority.ApplicationIdle to UIThreadExtensions.cycleUI and completes
        /// once that async does. The start chain therefore finishes only after the dispatcher has
        /// reached application-idle priority.
        /// </summary>
        [Serializable]
        internal sealed class WaitForIdle :
            FSharpFunc<Unit, FSharpAsync<Unit>>
        {
            [DebuggerNonUserCode]
            internal WaitForIdle()
            {
            }

            public override FSharpAsync<Unit> Invoke(Unit _arg11) =>
                AsyncPrimitives.MakeAsync<Unit>(
                    (FSharpFunc<AsyncActivation<Unit>, AsyncReturn>)
                    new CodeGraph.BindReturnUnit(
                        UIThreadExtensions.cycleUI(DispatcherPriority.ApplicationIdle)));

            internal static readonly
                CodeGraph.WaitForIdle Instance =
                    new
                        WaitForIdle();
        }

        /// <summary>
        /// Runs computation, the periodic start, and then continues with the shared WaitForIdle.
        /// </summary>
        [Serializable]
        internal sealed class BindWaitForIdle : FSharpFunc<AsyncActivation<Unit>, AsyncReturn>
        {
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public FSharpAsync<Unit> computation;

            [DebuggerNonUserCode]
            internal BindWaitForIdle(FSharpAsync<Unit> computation) =>
                this.computation = computation;

            public override AsyncReturn Invoke(AsyncActivation<Unit> ctxt) =>
                AsyncPrimitives.Bind<Unit, Unit>(
                    ctxt,
                    this.computation,
                    (FSharpFunc<Unit, FSharpAsync<Unit>>)CodeGraph.WaitForIdle.Instance);
        }

        [Serializable]
        internal sealed partial class ReportErrorUnlessCancelled : FSharpFunc<Unit, FSharpAsync<Unit>>
        {
            public WorkspaceCodeGraphViewModel @this;
            public Exception ex;

            /// <summary>
            /// Runs on the UI thread after ReportErrorBind's switch. A null operationCts counts as
            /// not cancelled. The report goes ahead only when Ex.isCancel is false for ex and the
            /// token has not been cancelled; for example, if the start is cancelled through
            /// operationCts and then fails, the method returns Zero and nothing is shown.
            /// </summary>
            public override FSharpAsync<Unit> Invoke(Unit _arg14)
            {
                CancellationTokenSource cts = this.@this.operationCts;
                bool cancelled = cts is not null && cts.IsCancellationRequested;

                if (!Ex.isCancel(this.ex) && !cancelled)
                    return AsyncPrimitives.MakeAsync<Unit>(
                        (FSharpFunc<AsyncActivation<Unit>, AsyncReturn>)
                        new CodeGraph.TrimStackTraceBind(
                            this.@this,
                            this.ex,
                            UIThreadExtensions.switchToUI()));

                return ExtraTopLevelOperators.DefaultAsyncBuilder.Zero();
            }
        }

        [Serializable]
        internal sealed partial class ReportErrorBind :
            FSharpFunc<AsyncActivation<Unit>, AsyncReturn>
        {
            /// <summary>
            /// The view model and exception are carried to ReportErrorUnlessCancelled once
            /// computation, the UI switch, completes.
            /// </summary>
            public WorkspaceCodeGraphViewModel @this;
            public Exception ex;
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public FSharpAsync<Unit> computation;

            /// <summary>
            /// Runs the UI switch, then the cancellation check for this exception.
            /// </summary>
            public override AsyncReturn Invoke(AsyncActivation<Unit> ctxt) =>
                AsyncPrimitives.Bind<Unit, Unit>(
                    ctxt,
                    this.computation,
                    (FSharpFunc<Unit, FSharpAsync<Unit>>)
                    new CodeGraph.ReportErrorUnlessCancelled(this.@this, this.ex));
        }

        [Serializable]
        internal sealed partial class TrimStackTrace : FSharpFunc<Unit, FSharpAsync<Unit>>
        {
            public WorkspaceCodeGraphViewModel @this;
            public Exception ex;

            /// <summary>
            /// The message is copied into an FSharpRef cell so TruncateMessage and ReportFailure
            /// can shorten and read the same value; ex.Message itself is left as it is.
            /// </summary>
            public override FSharpAsync<Unit> Invoke(Unit _arg15)
            {
                FSharpRef<string> fsharpRef =
                    new FSharpRef<string>(this.ex.Message);
                // Position of the inner stack trace marker, or -1 when the message has none.
                int num = fsharpRef.Value.IndexOf("Inner stack trace:");
                FSharpAsync<Unit> a;
                // Only a marker after position 0 cuts the message. For "Boom\nInner stack trace:
                // ...", num is 5 and the cell becomes "Boom\n". A message that starts with the
                // marker or lacks it stays whole.
                if (num > 0)
                {
                    fsharpRef.Value = fsharpRef.Value.Substring(0, num);
                    a = ExtraTopLevelOperators.DefaultAsyncBuilder.Zero();
                }
                else
                    a = ExtraTopLevelOperators.DefaultAsyncBuilder.Zero();

                FSharpAsync<Unit> computation1 = a;
                // Delayed, so TruncateMessage reads the cell after the cut above.
                FSharpAsync<Unit> computation2 =
                    ExtraTopLevelOperators.DefaultAsyncBuilder.Delay<Unit>(
                        (FSharpFunc<Unit, FSharpAsync<Unit>>)
                        new
                            TruncateMessage(
                                this.@this,
                                this.ex,
                                fsharpRef));
                FSharpFunc<Unit, FSharpAsync<Unit>> part2 =
                    (FSharpFunc<Unit, FSharpAsync<Unit>>)
                    new CodeGraph.ContinueAfterTrimStackTrace(computation2);
                // Runs the Zero step first, then part2, which yields the delayed TruncateMessage
                // async.
                return AsyncPrimitives.MakeAsync<Unit>(
                    (FSharpFunc<AsyncActivation<Unit>, AsyncReturn>)
                    new
                        TrimStackTraceSequence(computation1, part2));
            }
        }

        [Serializable]
        internal sealed partial class TrimStackTraceBind :
            FSharpFunc<AsyncActivation<Unit>, AsyncReturn>
        {
            public WorkspaceCodeGraphViewModel @this;
            public Exception ex;
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public FSharpAsync<Unit> computation;

            /// <summary>
            /// Switches to the UI thread in computation, then runs TrimStackTrace for ex.
            /// </summary>
            public override AsyncReturn Invoke(AsyncActivation<Unit> ctxt) =>
                AsyncPrimitives.Bind<Unit, Unit>(
                    ctxt,
                    this.computation,
                    (FSharpFunc<Unit, FSharpAsync<Unit>>)
                    new CodeGraph.TrimStackTrace(this.@this, this.ex));
        }

        /// <summary>
        /// Ignores its unit argument and returns the stored async, letting a ready computation
        /// serve as a Bind continuation.
        /// </summary>
        [Serializable]
        internal sealed class ContinueAfterTrimStackTrace :
            FSharpFunc<Unit, FSharpAsync<Unit>>
        {
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public FSharpAsync<Unit> computation2;

            [DebuggerNonUserCode]
            internal ContinueAfterTrimStackTrace(FSharpAsync<Unit> computation2) =>
                this.computation2 = computation2;

            public override FSharpAsync<Unit> Invoke(Unit unitVar0) =>
                this.computation2;
        }

        /// <summary>
        /// Sequences computation1 before part2 so that the continuation starts only after the first
        /// step completes.
        /// </summary>
        [Serializable]
        internal sealed class TrimStackTraceSequence :
            FSharpFunc<AsyncActivation<Unit>, AsyncReturn>
        {
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public FSharpAsync<Unit> computation1;
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public
                FSharpFunc<Unit, FSharpAsync<Unit>>
                part2;

            [DebuggerNonUserCode]
            internal TrimStackTraceSequence(
                FSharpAsync<Unit> computation1,
                FSharpFunc<Unit, FSharpAsync<Unit>> part2)
            {
                // Both parts are fixed at construction; Invoke builds nothing new.
                this.computation1 = computation1;
                this.part2 = part2;
            }

            public override AsyncReturn Invoke(AsyncActivation<Unit> ctxt) =>
                AsyncPrimitives.Bind<Unit, Unit>(
                    ctxt,
                    this.computation1,
                    this.part2);
        }

        [Serializable]
        internal sealed partial class TruncateMessage : FSharpFunc<Unit, FSharpAsync<Unit>>
        {
            public WorkspaceCodeGraphViewModel @this;
            public Exception ex;
            public FSharpRef<string> msg;

            /// <summary>
            /// Caps the shared message at 300 characters: a 450-character message keeps its first
            /// 300, and one of exactly 300 is unchanged. ReportFailure then receives the view
            /// model, ex and the cell, so it sees the trimmed and capped text.
            /// </summary>
            public override FSharpAsync<Unit> Invoke(Unit unitVar)
            {
                FSharpAsync<Unit> a;
                if (this.msg.Value.Length > 300)
                {
                    this.msg.Value = this.msg.Value.Substring(0, 300);
                    a = ExtraTopLevelOperators.DefaultAsyncBuilder.Zero();
                }
                else
                    a = ExtraTopLevelOperators.DefaultAsyncBuilder.Zero();

                FSharpAsync<Unit> computation1 = a;
                // Delayed, so ReportFailure is built only after the cap has been applied to the
                // cell.
                FSharpAsync<Unit> computation2 =
                    ExtraTopLevelOperators.DefaultAsyncBuilder.Delay<Unit>(
                        (FSharpFunc<Unit, FSharpAsync<Unit>>)
                        new
                            ReportFailure(
                                this.@this,
                                this.ex,
                                this.msg));
                FSharpFunc<Unit, FSharpAsync<Unit>> part2 =
                    (FSharpFunc<Unit, FSharpAsync<Unit>>)
                    new CodeGraph.ContinueAfterTruncate(computation2);
                // The Zero step and the ReportFailure continuation are passed to BindContinuation,
                // in the same shape TrimStackTraceSequence uses for the stack trace cut.
                return AsyncPrimitives.MakeAsync<Unit>(
                    (FSharpFunc<AsyncActivation<Unit>, AsyncReturn>)
                    new
                        BindContinuation(computation1, part2));
            }
        }

        /// <summary>
        /// Like ContinueAfterTrimStackTrace, this returns its stored computation whatever unit it
        /// receives.
        /// </summary>
        [Serializable]
        internal sealed class ContinueAfterTruncate :
            FSharpFunc<Unit, FSharpAsync<Unit>>
        {
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public FSharpAsync<Unit> computation2;

            [DebuggerNonUserCode]
            internal ContinueAfterTruncate(FSharpAsync<Unit> computation2) =>
                this.computation2 = computation2;

            public override FSharpAsync<Unit> Invoke(Unit unitVar0) =>
                this.computation2;
        }
    }
