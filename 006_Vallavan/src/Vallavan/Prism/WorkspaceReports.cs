using System;
using System.Collections.Generic;
using System.Globalization;
using System.Threading;
using Microsoft.FSharp.Control;
using Microsoft.FSharp.Core;
using Vallavan.Prism.ViewModel;

namespace Vallavan.Prism
{
#if OTHER_VERSION // the module's attributes are on its piece in WorkspaceReports.FindUsagesReport.cs
    [RequireQualifiedAccess]
#endif
    public static partial class WorkspaceReports
    {
        /// <summary>
        /// Delay defers all work until the async is started. Starting it again reruns the whole
        /// export.
        /// </summary>
        public static FSharpAsync<Unit> exportFindUsagesReportAsync(WorkspaceDialogContext ctx, Uri outputFile, int alObject)
        {
            return ExtraTopLevelOperators.DefaultAsyncBuilder.Delay<Unit>(new FindUsagesReportStart(ctx, outputFile, alObject));
        }

        public static FSharpAsync<Unit> exportWorkspaceDiagnosticsReportAsync(WorkspaceDialogContext ctx, Uri outputFile)
        {
            return ExtraTopLevelOperators.DefaultAsyncBuilder.Delay<Unit>(new DiagnosticsReportBody(ctx, outputFile));
        }

        public static FSharpAsync<Unit> exportImmediateInsightsReportAsync(WorkspaceDialogContext ctx, Uri outputFile, int alObject)
        {
            return ExtraTopLevelOperators.DefaultAsyncBuilder.Delay<Unit>(new StartInsightReport(ctx, outputFile, alObject));
        }

        /// <summary>
        /// Merges the outcome of the main work with the outcome of its cleanup step and invokes
        /// exactly one of the three callbacks.
        /// </summary>
        internal static void combineOutcomes<TResult, TError, TCancel, TCompError, TCompCancel>(
            FSharpChoice<TResult, TError, TCancel> result,
            FSharpChoice<Unit, TCompError, TCompCancel> compensationResult,
            FSharpFunc<TResult, Unit> onSuccess,
            FSharpFunc<Exception, Unit> onError,
            FSharpFunc<TCancel, Unit> onCancelled)
            where TError : Exception where TCompError : Exception where TCompCancel : Exception
        {
            // A cancelled compensation is reported as an error, never as a cancellation, even when
            // the main result succeeded. This keeps the cleanup cancellation from being mistaken
            // for a user-requested one.
            if (compensationResult is FSharpChoice<Unit, TCompError, TCompCancel>.Choice3Of3 compensationCancelled)
            {
                onError.Invoke(new Exception("Unexpected cancellation.", compensationCancelled.Item));
                return;
            }
            // A failed compensation overrides a successful or cancelled result. When both failed,
            // the main failure comes first in the AggregateException and the compensation failure
            // second.
            if (compensationResult is FSharpChoice<Unit, TCompError, TCompCancel>.Choice2Of3 compensationFailed)
            {
                if (result is FSharpChoice<TResult, TError, TCancel>.Choice2Of3 failed)
                    onError.Invoke(new AggregateException(new Exception[] { failed.Item, compensationFailed.Item }));
                else
                    onError.Invoke(compensationFailed.Item);
                return;
            }
            // The main result passes through unchanged only when compensation completed normally.
            if (result is FSharpChoice<TResult, TError, TCancel>.Choice2Of3 error)
                onError.Invoke(error.Item);
            else if (result is FSharpChoice<TResult, TError, TCancel>.Choice3Of3 cancelled)
                onCancelled.Invoke(cancelled.Item);
            else
                onSuccess.Invoke(((FSharpChoice<TResult, TError, TCancel>.Choice1Of3)result).Item);
        }

        /// <summary>
        /// Starts the compensation and feeds its outcome, together with the earlier result, into
        /// the outcome merge. Passing null for the token means no token is supplied, so the
        /// compensation runs under the default cancellation token rather than the report's token.
        /// </summary>
        internal static void runCompensation<TResult, TError, TCancel>(FSharpAsync<Unit> compensation, FSharpChoice<TResult, TError, TCancel> compResult, FSharpFunc<TResult, Unit> onSuccess, FSharpFunc<Exception, Unit> onError, FSharpFunc<TCancel, Unit> onCancelled)
            where TError : Exception
        {
            FSharpAsync.StartWithContinuations<Unit>(
                compensation,
                new CompensationCompleted<TResult, TError, TCancel>(compResult, onSuccess, onError, onCancelled),
                new CompensationFaulted<TResult, TError, TCancel>(compResult, onSuccess, onError, onCancelled),
                new CompensationCanceled<TResult, TError, TCancel>(compResult, onSuccess, onError, onCancelled),
                null);
        }

        /// <summary>
        /// Returns a function that takes the success, error and cancellation continuations as one
        /// tuple. Nothing runs until that function is invoked.
        /// </summary>
        internal static FSharpFunc<Tuple<FSharpFunc<Unit, Unit>, FSharpFunc<Exception, Unit>, FSharpFunc<OperationCanceledException, Unit>>, Unit> startWithCompensation(FSharpAsync<Unit> computation, FSharpAsync<Unit> compensation, CancellationToken ct)
        {
            return new StartWithCompensation(computation, compensation, ct);
        }

        /// <summary>
        /// Appends one label for a result. The cast throws when the result is not a
        /// RimdStaticAnalysisViewModel.
        /// </summary>
        internal static FSharpAsync<Unit> addInsightLabel(List<string> insightLabels, StaticAnalysisResultViewModel result, Unit unitVar)
        {
            RimdStaticAnalysisViewModel rimdResult = (RimdStaticAnalysisViewModel)(object)result;
            object operation = rimdResult.operation;
            // The invariant culture keeps labels identical across machine locales. A ToString that
            // returns null yields an empty operation text.
            string operationText = (operation is IFormattable formattable
                ? formattable.ToString(null, CultureInfo.InvariantCulture)
                : operation.ToString()) ?? "";
            string countText = rimdResult.occurrenceCount.ToString(null, CultureInfo.InvariantCulture);
            string label;
            if (rimdResult.HasParameters)
            {
                // Flags are always appended in the order F, T, ?. With parameters but no flag set,
                // the label gets empty parentheses, for example "Open()[2]".
                string flags = "";
                if (rimdResult.hasFalse)
                    flags = string.Concat(flags, "F");
                if (rimdResult.hasTrue)
                    flags = string.Concat(flags, "T");
                if (rimdResult.hasMaybe)
                    flags = string.Concat(flags, "?");
                // For example, with operation "Insert", count 3, hasFalse and hasMaybe set, the
                // label is "Insert(F?)[3]".
                label = string.Concat(new string[] { operationText, "(", flags, ")[", countText, "]" });
            }
            else
            {
                // For example, without parameters the label is "Insert[3]".
                label = string.Concat(operationText, "[", countText, "]");
            }
            insightLabels.Add(label);
            // The label is added eagerly, before the returned async runs. The async itself does
            // nothing.
            return ExtraTopLevelOperators.DefaultAsyncBuilder.Zero();
        }

        /// <summary>
        /// Same merge rules as combineOutcomes.
        /// </summary>
        internal static void combineOutcomes2<TResult, TError, TCancel, TCompError, TCompCancel>(
            FSharpChoice<TResult, TError, TCancel> result,
            FSharpChoice<Unit, TCompError, TCompCancel> compensationResult,
            FSharpFunc<TResult, Unit> onSuccess,
            FSharpFunc<Exception, Unit> onError,
            FSharpFunc<TCancel, Unit> onCancelled)
            where TError : Exception where TCompError : Exception where TCompCancel : Exception
        {
            if (compensationResult is FSharpChoice<Unit, TCompError, TCompCancel>.Choice3Of3 compensationCancelled)
            {
                onError.Invoke(new Exception("Unexpected cancellation.", compensationCancelled.Item));
                return;
            }
            if (compensationResult is FSharpChoice<Unit, TCompError, TCompCancel>.Choice2Of3 compensationFailed)
            {
                if (result is FSharpChoice<TResult, TError, TCancel>.Choice2Of3 failed)
                    onError.Invoke(new AggregateException(new Exception[] { failed.Item, compensationFailed.Item }));
                else
                    onError.Invoke(compensationFailed.Item);
                return;
            }
            if (result is FSharpChoice<TResult, TError, TCancel>.Choice2Of3 error)
                onError.Invoke(error.Item);
            else if (result is FSharpChoice<TResult, TError, TCancel>.Choice3Of3 cancelled)
                onCancelled.Invoke(cancelled.Item);
            else
                onSuccess.Invoke(((FSharpChoice<TResult, TError, TCancel>.Choice1Of3)result).Item);
        }

        /// <summary>
        /// Same as runCompensation, including the default cancellation token.
        /// </summary>
        internal static void runCompensation2<TResult, TError, TCancel>(FSharpAsync<Unit> compensation, FSharpChoice<TResult, TError, TCancel> compResult, FSharpFunc<TResult, Unit> onSuccess, FSharpFunc<Exception, Unit> onError, FSharpFunc<TCancel, Unit> onCancelled)
            where TError : Exception
        {
            FSharpAsync.StartWithContinuations<Unit>(
                compensation,
                new CompensationCompleted<TResult, TError, TCancel>(compResult, onSuccess, onError, onCancelled),
                new CompensationFaulted<TResult, TError, TCancel>(compResult, onSuccess, onError, onCancelled),
                new CompensationCanceled<TResult, TError, TCancel>(compResult, onSuccess, onError, onCancelled),
                null);
        }

        internal static FSharpFunc<Tuple<FSharpFunc<Unit, Unit>, FSharpFunc<Exception, Unit>, FSharpFunc<OperationCanceledException, Unit>>, Unit> startWithCompensation2(FSharpAsync<Unit> computation, FSharpAsync<Unit> compensation, CancellationToken ct)
        {
            return new StartWithCompensation(computation, compensation, ct);
        }

        /// <summary>
        /// Same merge rules as combineOutcomes.
        /// </summary>
        internal static void combineOutcomes3<TResult, TError, TCancel, TCompError, TCompCancel>(
            FSharpChoice<TResult, TError, TCancel> result,
            FSharpChoice<Unit, TCompError, TCompCancel> compensationResult,
            FSharpFunc<TResult, Unit> onSuccess,
            FSharpFunc<Exception, Unit> onError,
            FSharpFunc<TCancel, Unit> onCancelled)
            where TError : Exception where TCompError : Exception where TCompCancel : Exception
        {
            if (compensationResult is FSharpChoice<Unit, TCompError, TCompCancel>.Choice3Of3 compensationCancelled)
            {
                onError.Invoke(new Exception("Unexpected cancellation.", compensationCancelled.Item));
                return;
            }
            if (compensationResult is FSharpChoice<Unit, TCompError, TCompCancel>.Choice2Of3 compensationFailed)
            {
                if (result is FSharpChoice<TResult, TError, TCancel>.Choice2Of3 failed)
                    onError.Invoke(new AggregateException(new Exception[] { failed.Item, compensationFailed.Item }));
                else
                    onError.Invoke(compensationFailed.Item);
                return;
            }
            if (result is FSharpChoice<TResult, TError, TCancel>.Choice2Of3 error)
                onError.Invoke(error.Item);
            else if (result is FSharpChoice<TResult, TError, TCancel>.Choice3Of3 cancelled)
                onCancelled.Invoke(cancelled.Item);
            else
                onSuccess.Invoke(((FSharpChoice<TResult, TError, TCancel>.Choice1Of3)result).Item);
        }

        /// <summary>
        /// Same as runCompensation, including the default cancellation token.
        /// </summary>
        internal static void runCompensation3<TResult, TError, TCancel>(FSharpAsync<Unit> compensation, FSharpChoice<TResult, TError, TCancel> compResult, FSharpFunc<TResult, Unit> onSuccess, FSharpFunc<Exception, Unit> onError, FSharpFunc<TCancel, Unit> onCancelled)
            where TError : Exception
        {
            FSharpAsync.StartWithContinuations<Unit>(
                compensation,
                new CompensationCompleted<TResult, TError, TCancel>(compResult, onSuccess, onError, onCancelled),
                new CompensationFaulted<TResult, TError, TCancel>(compResult, onSuccess, onError, onCancelled),
                new CompensationCanceled<TResult, TError, TCancel>(compResult, onSuccess, onError, onCancelled),
                null);
        }

        internal static FSharpFunc<Tuple<FSharpFunc<Unit, Unit>, FSharpFunc<Exception, Unit>, FSharpFunc<OperationCanceledException, Unit>>, Unit> startWithCompensation3(FSharpAsync<Unit> computation, FSharpAsync<Unit> compensation, CancellationToken ct)
        {
            return new StartWithCompensation(computation, compensation, ct);
        }
    }
}
