using System;
using System.Threading;
using Microsoft.FSharp.Control;
using Microsoft.FSharp.Core;

namespace af
{
    /// <summary>
    /// The try/finally steps the find-usages report writer (h.FindUsagesReport) runs its body and
    /// its compensation through, for a unit result (myt, myu, myv) and a string result (myw, myx,
    /// myy). The merge of the two outcomes follows WorkspaceReports.combineOutcomes.
    /// </summary>
    internal static class hff
    {
        /// <summary>Merges the body's outcome with the compensation's and calls one continuation.</summary>
        internal static void myt<TNext, TError, TCancel, TCompError, TCompCancel>(FSharpChoice<TNext, TError, TCancel> result, FSharpChoice<Unit, TCompError, TCompCancel> compensationResult, FSharpFunc<TNext, Unit> onNext, FSharpFunc<Exception, Unit> onError, FSharpFunc<TCancel, Unit> onCancel)
            where TError : Exception where TCompError : Exception where TCompCancel : Exception =>
            Vallavan.Prism.WorkspaceReports.combineOutcomes(result, compensationResult, onNext, onError, onCancel);

        /// <summary>Runs the compensation, then merges its outcome with the body's (held in result).</summary>
        internal static void myu<TNext, TError, TCancel>(FSharpAsync<Unit> compensation, FSharpChoice<TNext, TError, TCancel> result, FSharpFunc<TNext, Unit> onNext, FSharpFunc<Exception, Unit> onError, FSharpFunc<TCancel, Unit> onCancel)
            where TError : Exception =>
            FSharpAsync.StartWithContinuations<Unit>(compensation,
                new h.FindUsagesReport.UnitContinuationOnNext<TNext, TError, TCancel>(result, onNext, onError, onCancel),
                new h.FindUsagesReport.UnitContinuationOnError<TNext, TError, TCancel>(result, onNext, onError, onCancel),
                new h.FindUsagesReport.UnitContinuationOnCancel<TNext, TError, TCancel>(result, onNext, onError, onCancel),
                null);

        /// <summary>Starts the body so that each of its outcomes runs the compensation first.</summary>
        internal static FSharpFunc<Tuple<FSharpFunc<Unit, Unit>, FSharpFunc<Exception, Unit>, FSharpFunc<OperationCanceledException, Unit>>, Unit> myv(FSharpAsync<Unit> computation, FSharpAsync<Unit> compensation, CancellationToken ct) =>
            new h.FindUsagesReport.UnitFinallyStart(computation, compensation, ct);

        internal static void myw<TNext, TError, TCancel, TCompError, TCompCancel>(FSharpChoice<TNext, TError, TCancel> result, FSharpChoice<Unit, TCompError, TCompCancel> compensationResult, FSharpFunc<TNext, Unit> onNext, FSharpFunc<Exception, Unit> onError, FSharpFunc<TCancel, Unit> onCancel)
            where TError : Exception where TCompError : Exception where TCompCancel : Exception =>
            Vallavan.Prism.WorkspaceReports.combineOutcomes(result, compensationResult, onNext, onError, onCancel);

        internal static void myx<TNext, TError, TCancel>(FSharpAsync<Unit> compensation, FSharpChoice<TNext, TError, TCancel> result, FSharpFunc<TNext, Unit> onNext, FSharpFunc<Exception, Unit> onError, FSharpFunc<TCancel, Unit> onCancel)
            where TError : Exception =>
            FSharpAsync.StartWithContinuations<Unit>(compensation,
                new h.FindUsagesReport.StringContinuationOnNext<TNext, TError, TCancel>(result, onNext, onError, onCancel),
                new h.FindUsagesReport.StringContinuationOnError<TNext, TError, TCancel>(result, onNext, onError, onCancel),
                new h.FindUsagesReport.StringContinuationOnCancel<TNext, TError, TCancel>(result, onNext, onError, onCancel),
                null);

        internal static FSharpFunc<Tuple<FSharpFunc<string, Unit>, FSharpFunc<Exception, Unit>, FSharpFunc<OperationCanceledException, Unit>>, Unit> myy(FSharpAsync<string> computation, FSharpAsync<Unit> compensation, CancellationToken ct) =>
            new h.FindUsagesReport.StringFinallyStart(computation, compensation, ct);
    }
}
