/*
 * Holds the captured state and small steps of the async closures that report code uses.
 * ReportWrittenLog carries a dialog context and a path. CompensateOnNext and FinallyResultOnNext
 * carry a compensation or a three-way result together with one handler per outcome. Other steps
 * dispose an output stream, complete with a stored code graph status, or bind a first computation
 * to a second. Two static members hand their arguments unchanged to runCompensation and
 * startWithCompensation.
 */
using System;
using System.Threading;
using Microsoft.FSharp.Control;
using Microsoft.FSharp.Core;
using Microsoft.FSharp.Core.CompilerServices;

namespace Vallavan.Prism
{
    // The reports' pieces their closures use and no file holds: the fields of ReportWrittenLog, and
    // the compensation steps (a clean-up that runs after the work, whatever its outcome).
    public static partial class WorkspaceReports
    {
        internal sealed partial class ReportWrittenLog
        {
            public WorkspaceDialogContext ctx;

            public string path;
        }

        internal sealed partial class CompensateOnNext
        {
            /// <summary>
            /// The async run after the work has finished; it is handed to the compensation helpers
            /// alongside the three handlers below.
            /// </summary>
            public FSharpAsync<Unit> compensation;

            public FSharpFunc<Unit, Unit> onNext;

            public FSharpFunc<Exception, Unit> onError;

            /// <summary>
            /// Takes the cancellation case; failures of any other exception type go to onError.
            /// </summary>
            public FSharpFunc<OperationCanceledException, Unit> onCancel;
        }

        internal sealed partial class DisposeOutputStream
        {
            public override FSharpAsync<Unit> Invoke(Unit _)
            {
                // The dispose is synchronous and happens when the step is invoked, before the
                // returned async is run.
                this.outputStream.Dispose();
                // Zero is an async that completes with unit at once, so this step fits where an
                // FSharpAsync<Unit> continuation is expected.
                return ExtraTopLevelOperators.DefaultAsyncBuilder.Zero();
            }
        }

        internal sealed partial class ReturnStatus
        {
            /// <summary>
            /// Completes the activation at once with the stored option; a null value is the F#
            /// None.
            /// </summary>
            public override AsyncReturn Invoke(AsyncActivation<FSharpOption<Vallavan.Graph.CodeGraphStatus>> ctxt) =>
                AsyncActivation<FSharpOption<Vallavan.Graph.CodeGraphStatus>>.Success(ctxt, this.value);
        }

        /// <summary>The compensation steps under the other names their callers use (runCompensation, combineOutcomes, startWithCompensation).</summary>
        internal static void startEventContinuation<TValue, TError, TCancel>(FSharpAsync<Unit> compensation, FSharpChoice<TValue, TError, TCancel> result, FSharpFunc<TValue, Unit> onNext, FSharpFunc<Exception, Unit> onError, FSharpFunc<TCancel, Unit> onCancel)
            where TError : Exception => runCompensation(compensation, result, onNext, onError, onCancel);

        /// <summary>
        /// Gives back a function over the three handlers as a tuple, so the computation and
        /// compensation are fixed first and the handlers supplied later.
        /// </summary>
        internal static FSharpFunc<Tuple<FSharpFunc<Unit, Unit>, FSharpFunc<Exception, Unit>, FSharpFunc<OperationCanceledException, Unit>>, Unit> withCompensation(FSharpAsync<Unit> computation, FSharpAsync<Unit> compensation, CancellationToken ct) =>
            startWithCompensation(computation, compensation, ct);

        internal sealed partial class ReturnCodeGraphStatus
        {
            public FSharpOption<Vallavan.Graph.CodeGraphStatus> value;
        }

        internal sealed partial class AwaitGraphThenInsightReport
        {
            /// <summary>Runs the wait, then the report's second part.</summary>
            public override AsyncReturn Invoke(AsyncActivation<Unit> ctxt) =>
                AsyncPrimitives.Bind<Unit, Unit>(ctxt, this.computation1, this.part2);
        }

        internal sealed partial class FinallyResultOnNext<a, b, c>
        {
            /// <summary>
            /// One case is passed to each of the handlers below: the first to tupledArg0, the
            /// second (as an Exception) to tupledArg1, the third to tupledArg2.
            /// </summary>
            public FSharpChoice<a, b, c> compResult;

            public FSharpFunc<a, Unit> tupledArg0;

            public FSharpFunc<Exception, Unit> tupledArg1;

            public FSharpFunc<c, Unit> tupledArg2;
        }
    }
}
