using System;
using System.Threading;
using Microsoft.FSharp.Control;
using Microsoft.FSharp.Core;

namespace af
{
    /// <summary>
    /// The try/finally steps the find-usages report writer (h.FindUsagesReport) runs its body and
    /// its compensation through, for a unit result (RunUnitCompensation, StartUnitBody) and a string result (RunStringCompensation, StartStringBody). The
    /// merge of the two outcomes is WorkspaceReports.combineOutcomes.
    /// </summary>
    internal static class FindUsagesReportTryFinally
    {
        /// <summary>Runs the compensation, then merges its outcome with the body's (held in result).</summary>
        internal static void RunUnitCompensation<TNext, TError, TCancel>(FSharpAsync<Unit> compensation, FSharpChoice<TNext, TError, TCancel> result, FSharpFunc<TNext, Unit> onNext, FSharpFunc<Exception, Unit> onError, FSharpFunc<TCancel, Unit> onCancel)
            where TError : Exception =>
            FSharpAsync.StartWithContinuations<Unit>(compensation,
                new h.FindUsagesReport.UnitContinuationOnNext<TNext, TError, TCancel>(result, onNext, onError, onCancel),
                new h.FindUsagesReport.UnitContinuationOnError<TNext, TError, TCancel>(result, onNext, onError, onCancel),
                new h.FindUsagesReport.UnitContinuationOnCancel<TNext, TError, TCancel>(result, onNext, onError, onCancel),
                null);

        /// <summary>Starts the body so that each of its outcomes runs the compensation first.</summary>
        internal static FSharpFunc<Tuple<FSharpFunc<Unit, Unit>, FSharpFunc<Exception, Unit>, FSharpFunc<OperationCanceledException, Unit>>, Unit> StartUnitBody(FSharpAsync<Unit> computation, FSharpAsync<Unit> compensation, CancellationToken ct) =>
            new h.FindUsagesReport.UnitFinallyStart(computation, compensation, ct);

        internal static void RunStringCompensation<TNext, TError, TCancel>(FSharpAsync<Unit> compensation, FSharpChoice<TNext, TError, TCancel> result, FSharpFunc<TNext, Unit> onNext, FSharpFunc<Exception, Unit> onError, FSharpFunc<TCancel, Unit> onCancel)
            where TError : Exception =>
            FSharpAsync.StartWithContinuations<Unit>(compensation,
                new h.FindUsagesReport.StringContinuationOnNext<TNext, TError, TCancel>(result, onNext, onError, onCancel),
                new h.FindUsagesReport.StringContinuationOnError<TNext, TError, TCancel>(result, onNext, onError, onCancel),
                new h.FindUsagesReport.StringContinuationOnCancel<TNext, TError, TCancel>(result, onNext, onError, onCancel),
                null);

        internal static FSharpFunc<Tuple<FSharpFunc<string, Unit>, FSharpFunc<Exception, Unit>, FSharpFunc<OperationCanceledException, Unit>>, Unit> StartStringBody(FSharpAsync<string> computation, FSharpAsync<Unit> compensation, CancellationToken ct) =>
            new h.FindUsagesReport.StringFinallyStart(computation, compensation, ct);
    }
}
