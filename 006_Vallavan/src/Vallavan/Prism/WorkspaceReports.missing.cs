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
            public FSharpAsync<Unit> compensation;

            public FSharpFunc<Unit, Unit> onNext;

            public FSharpFunc<Exception, Unit> onError;

            public FSharpFunc<OperationCanceledException, Unit> onCancel;
        }

        internal sealed partial class DisposeOutputStream
        {
            public override FSharpAsync<Unit> Invoke(Unit _)
            {
                this.outputStream.Dispose();
                return ExtraTopLevelOperators.DefaultAsyncBuilder.Zero();
            }
        }

        internal sealed partial class ReturnStatus
        {
            public override AsyncReturn Invoke(AsyncActivation<FSharpOption<Vallavan.Graph.CodeGraphStatus>> ctxt) =>
                AsyncActivation<FSharpOption<Vallavan.Graph.CodeGraphStatus>>.Success(ctxt, this.value);
        }

        /// <summary>Runs the compensation, then hands the work's outcome on together with the compensation's (mergeOutcomes).</summary>
        internal static void startEventContinuation<TValue, TError, TCancel>(FSharpAsync<Unit> compensation, FSharpChoice<TValue, TError, TCancel> result, FSharpFunc<TValue, Unit> onNext, FSharpFunc<Exception, Unit> onError, FSharpFunc<TCancel, Unit> onCancel)
            where TError : Exception
        {
            FSharpAsync.StartWithContinuations<Unit>(compensation,
                FuncConvert.FromAction<Unit>(_ => mergeOutcomes(result, FSharpChoice<Unit, Exception, OperationCanceledException>.NewChoice1Of3(null), onNext, onError, onCancel)),
                FuncConvert.FromAction<Exception>(ex => mergeOutcomes(result, FSharpChoice<Unit, Exception, OperationCanceledException>.NewChoice2Of3(ex), onNext, onError, onCancel)),
                FuncConvert.FromAction<OperationCanceledException>(oce => mergeOutcomes(result, FSharpChoice<Unit, Exception, OperationCanceledException>.NewChoice3Of3(oce), onNext, onError, onCancel)),
                null);
        }

        internal static void kaw(FSharpAsync<Unit> compensation, FSharpChoice<Unit, Exception, OperationCanceledException> result, FSharpFunc<Unit, Unit> onNext, FSharpFunc<Exception, Unit> onError, FSharpFunc<OperationCanceledException, Unit> onCancel) =>
            startEventContinuation(compensation, result, onNext, onError, onCancel);

        /// <summary>Starts the work with the continuations it is given, the compensation running after it.</summary>
        internal static FSharpFunc<Tuple<FSharpFunc<Unit, Unit>, FSharpFunc<Exception, Unit>, FSharpFunc<OperationCanceledException, Unit>>, Unit> kax(FSharpAsync<Unit> computation, FSharpAsync<Unit> compensation, CancellationToken ct) =>
            new StartWithCompensation(computation, compensation, ct);

        internal static FSharpFunc<Tuple<FSharpFunc<Unit, Unit>, FSharpFunc<Exception, Unit>, FSharpFunc<OperationCanceledException, Unit>>, Unit> withCompensation(FSharpAsync<Unit> computation, FSharpAsync<Unit> compensation, CancellationToken ct) =>
            new StartWithCompensation(computation, compensation, ct);
    }
}
