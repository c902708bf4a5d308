using System;
using System.Collections.Immutable;
using System.Diagnostics;
using System.IO;
using System.Threading;
using Microsoft.FSharp.Control;
using Microsoft.FSharp.Core;
using Vallavan.Basis;
using Vallavan.Index.Symbol;
using Vallavan.Semantics;
using Vallavan.Syntax;
using Vallavan.Workspace;

namespace Vallavan.Prism;

/// <summary>
/// Helper for performing report-related operations.
/// </summary>
[global::Microsoft.FSharp.Core.RequireQualifiedAccessAttribute()]
[global::Microsoft.FSharp.Core.CompilationMappingAttribute(
    global::Microsoft.FSharp.Core.SourceConstructFlags.Module)]
public static partial class WorkspaceReports
{
    /// <summary>
    /// Combines the outcome of a computation with the outcome of its compensation.
    /// </summary>
    internal static void mergeOutcomes<a, b, c, d, e>(FSharpChoice<a, b, c> tupledArg0, FSharpChoice<Unit, d, e> tupledArg1, FSharpFunc<a, Unit> f, FSharpFunc<Exception, Unit> g, FSharpFunc<c, Unit> tupledArg2) where b : Exception where d : Exception where e : Exception
    {
        // Matches the main outcome first (success, failure or cancellation), then the cleanup
        // outcome; any cleanup failure or cancellation overrides a main success or cancellation.
        switch (tupledArg0)
        {
            case FSharpChoice<a, b, c>.Choice2Of3 failed:
                switch (tupledArg1)
                {
                    // When both the main step and its cleanup failed, both exceptions go to the
                    // error continuation together in one AggregateException, main failure first,
                    // so neither is lost.
                    case FSharpChoice<Unit, d, e>.Choice2Of3 compensationFailed:
                        g.Invoke(new AggregateException(new Exception[] { failed.Item, compensationFailed.Item }));
                        return;
                    // A cleanup is not expected to be canceled; its cancellation is wrapped as an
                    // ordinary exception and sent to the error path rather than the cancel path.
                    case FSharpChoice<Unit, d, e>.Choice3Of3 compensationCanceled:
                        g.Invoke(new Exception("Unexpected cancellation.", compensationCanceled.Item));
                        return;
                    // Cleanup completed, so the original failure is passed on unchanged.
                    default:
                        g.Invoke(failed.Item);
                        return;
                }
            case FSharpChoice<a, b, c>.Choice3Of3 canceled:
                switch (tupledArg1)
                {
                    // A cleanup failure after a canceled main step turns the whole result into an
                    // error; the cancellation itself is dropped.
                    case FSharpChoice<Unit, d, e>.Choice2Of3 compensationFailed:
                        g.Invoke(compensationFailed.Item);
                        return;
                    case FSharpChoice<Unit, d, e>.Choice3Of3 compensationCanceled:
                        g.Invoke(new Exception("Unexpected cancellation.", compensationCanceled.Item));
                        return;
                    // Only when cleanup completed does the cancellation reach the cancel
                    // continuation.
                    default:
                        tupledArg2.Invoke(canceled.Item);
                        return;
                }
            // Any choice that is neither the second nor the third case is the first, so this cast
            // cannot fail for a three-way choice.
            default:
                FSharpChoice<a, b, c>.Choice1Of3 succeeded = (FSharpChoice<a, b, c>.Choice1Of3)tupledArg0;
                switch (tupledArg1)
                {
                    case FSharpChoice<Unit, d, e>.Choice2Of3 compensationFailed:
                        g.Invoke(compensationFailed.Item);
                        return;
                    case FSharpChoice<Unit, d, e>.Choice3Of3 compensationCanceled:
                        g.Invoke(new Exception("Unexpected cancellation.", compensationCanceled.Item));
                        return;
                    // The success value reaches the success continuation only if cleanup also
                    // completed.
                    default:
                        f.Invoke(succeeded.Item);
                        return;
                }
        }
    }

#if OTHER_VERSION // another version of runCompensation; the built copy is in WorkspaceReports.cs
    /// <summary>
    /// Runs the compensation and then reports the combined outcome.
    /// </summary>
    internal static void runCompensation<a, b, c>(FSharpAsync<Unit> compensation,
      FSharpChoice<a, b, c> compResult,
      FSharpFunc<a, Unit> tupledArg0,
      FSharpFunc<Exception, Unit> tupledArg1,
      FSharpFunc<c, Unit> tupledArg2) where b : Exception
    {
        // Cleanup starts with its own continuations, each carrying the main result so it can be
        // merged once cleanup ends; no cancellation token is passed here.
        FSharpAsync.StartWithContinuations<Unit>(
            compensation,
            new CompensationCompletedContinuation<a, b, c>(compResult, tupledArg0, tupledArg1, tupledArg2),
            new CompensationFaultedContinuation<a, b, c>(compResult, tupledArg0, tupledArg1, tupledArg2),
            new CompensationCanceledContinuation<a, b, c>(compResult, tupledArg0, tupledArg1, tupledArg2),
            null);
    }
#endif

    /// <summary>
    /// This method is used to support cancellation scenarios.
    /// </summary>
    internal static
      FSharpFunc<Tuple<FSharpFunc<Unit, Unit>,
      FSharpFunc<Exception, Unit>,
      FSharpFunc<OperationCanceledException, Unit>>, Unit> tryFinallyWithCompensation(FSharpAsync<Unit> computation,
      FSharpAsync<Unit> compensation, CancellationToken ct) =>
        new StartWithCompensation(computation, compensation, ct);

    /// <summary>
    /// First step of the report: turns the chosen object into a qualified reference, then reads the
    /// ambient cancellation token and continues with the search.
    /// </summary>
    internal sealed class FindUsagesReportStart : FSharpFunc<Unit, FSharpAsync<Unit>>
    {
        public WorkspaceDialogContext ctx;
        public Uri outputFile;
        public int alObject;

        internal FindUsagesReportStart(WorkspaceDialogContext ctx, Uri outputFile, int alObject)
        {
            this.ctx = ctx;
            this.outputFile = outputFile;
            this.alObject = alObject;
        }

        public override FSharpAsync<Unit> Invoke(Unit unitVar)
        {
            ctx.logger.Information("Find usages report started");
            // The module id, object type and name are all looked up from the same object number,
            // so the reference below points back at that object.
            Guid moduleId = ctx.session.Symbols.Module(alObject).Id;
            WorkspaceSymbolIndex symbols = ctx.session.Symbols;
            ObjectType objectType = symbols.Object(alObject).ObjectType;
            string name = ctx.session.Symbols.Name(alObject);
            // The identifier gets a zero position because it is built for lookup, not taken from
            // any source text.
            Identifier identifier = new Identifier(StringExtensions.ToName(name), new Position(0, 0, 0, 0));
            // The object is referenced by its plain name inside its module, which makes a one-part
            // qualified name.
            QualifiedObjectReference qoref = new QualifiedObjectReference(moduleId, ObjectReferenceExtensions.Create(objectType, Reference.NewNameReference(new QualifiedName(ImmutableArray.Create<Identifier>(identifier)))));
            ctx.logger.Debug<QualifiedObjectReference>("Find usages report searching object {qoref}", qoref);
            // The token of the running async is captured so the search can be stopped when the
            // report is canceled.
            FSharpAsync<CancellationToken> cancellationToken = FSharpAsync.CancellationToken;
            return AsyncPrimitives.MakeAsync<Unit>(new FindUsagesBindCancellation(ctx, outputFile, qoref, cancellationToken));
        }
    }

    /// <summary>
    /// Sets up and starts the usage search for one object, then waits for it to finish before
    /// exporting.
    /// </summary>
    internal sealed class FindUsagesSearch : FSharpFunc<CancellationToken, FSharpAsync<Unit>>
    {
        public WorkspaceDialogContext ctx;
        public Uri outputFile;
        public QualifiedObjectReference qoref;

        internal FindUsagesSearch(WorkspaceDialogContext ctx, Uri outputFile, QualifiedObjectReference qoref)
        {
            this.ctx = ctx;
            this.outputFile = outputFile;
            this.qoref = qoref;
        }

        public override FSharpAsync<Unit> Invoke(CancellationToken cancellationToken)
        {
            // The target is that single object, with every object kind included and every link
            // accepted; the two options left unset keep their defaults.
            DeclarationReferenceSearchOptions searchOptions = new DeclarationReferenceSearchOptions(
                DeclarationTarget.NewSingle(DeclarationReference.NewObjectReference(qoref)),
                FSharpValueOption<int>.ValueNone,
                SearchObjectFilter.All,
                FSharpValueOption<bool>.ValueNone,
                AcceptAllLinks.Instance);
            // The token passed in here is what lets the dataflow stop when the report is canceled.
            FindUsagesDataflowOptions dataflowOptions = new FindUsagesDataflowOptions(ctx.session, searchOptions, cancellationToken, ctx.logger);
            FindUsagesDataflow dataflow = new FindUsagesDataflow(dataflowOptions);
            ctx.logger.Debug("Find usages report starting dataflow");
            // The wall-clock start time and the stopwatch are taken just before the dataflow
            // starts, so the measured time covers only the search and the export.
            Stopwatch clock = new Stopwatch();
            DateTimeOffset startedTimestamp = DateTimeOffset.Now;
            clock.Start();
            // The dataflow has to be started before its completion task is awaited; otherwise the
            // wait would never end.
            dataflow.inner.Start();
            ctx.logger.Debug("Find usages report dataflow started and waiting for completion");
            FSharpAsync<Unit> completion = FSharpAsync.AwaitTask(dataflow.inner.Completion);
            return AsyncPrimitives.MakeAsync<Unit>(new FindUsagesAwaitCompletion(ctx, outputFile, dataflow, clock, startedTimestamp, completion));
        }
    }

    /// <summary>
    /// Binds the cancellation-token query to the search step, so the search runs with the token of
    /// the current async.
    /// </summary>
    internal sealed class FindUsagesBindCancellation : FSharpFunc<AsyncActivation<Unit>, AsyncReturn>
    {
        public WorkspaceDialogContext ctx;
        public Uri outputFile;
        public QualifiedObjectReference qoref;
        public FSharpAsync<CancellationToken> computation;

        internal FindUsagesBindCancellation(WorkspaceDialogContext ctx, Uri outputFile, QualifiedObjectReference qoref, FSharpAsync<CancellationToken> computation)
        {
            this.ctx = ctx;
            this.outputFile = outputFile;
            this.qoref = qoref;
            this.computation = computation;
        }

        public override AsyncReturn Invoke(AsyncActivation<Unit> ctxt) =>
            AsyncPrimitives.Bind<Unit, CancellationToken>(ctxt, computation, new FindUsagesSearch(ctx, outputFile, qoref));
    }

    /// <summary>
    /// Link filter that lets every link through, so no usage is dropped by link type.
    /// </summary>
    internal sealed class AcceptAllLinks : FSharpFunc<Link, bool>
    {
        internal AcceptAllLinks()
        {
        }

        public override bool Invoke(Link link) => true;

        /// <summary>
        /// One shared instance is enough because the filter holds no state.
        /// </summary>
        internal static readonly AcceptAllLinks Instance = new AcceptAllLinks();
    }

    internal sealed partial class FindUsagesExport : FSharpFunc<Unit, FSharpAsync<Unit>>
    {
        public WorkspaceDialogContext ctx;
        public Uri outputFile;
        public FindUsagesDataflow dataflow;
        public Stopwatch clock;
        public DateTimeOffset startedTimestamp;

        internal FindUsagesExport(WorkspaceDialogContext ctx, Uri outputFile, FindUsagesDataflow dataflow, Stopwatch clock, DateTimeOffset startedTimestamp)
        {
            this.ctx = ctx;
            this.outputFile = outputFile;
            this.dataflow = dataflow;
            this.clock = clock;
            this.startedTimestamp = startedTimestamp;
        }
    }

    /// <summary>
    /// Waits for the dataflow's completion task, then passes the same dataflow and timing data on
    /// to the export step.
    /// </summary>
    internal sealed class FindUsagesAwaitCompletion : FSharpFunc<AsyncActivation<Unit>, AsyncReturn>
    {
        public WorkspaceDialogContext ctx;
        public Uri outputFile;
        public FindUsagesDataflow dataflow;
        public Stopwatch clock;
        public DateTimeOffset startedTimestamp;
        public FSharpAsync<Unit> computation;

        internal FindUsagesAwaitCompletion(WorkspaceDialogContext ctx, Uri outputFile, FindUsagesDataflow dataflow, Stopwatch clock, DateTimeOffset startedTimestamp, FSharpAsync<Unit> computation)
        {
            this.ctx = ctx;
            this.outputFile = outputFile;
            this.dataflow = dataflow;
            this.clock = clock;
            this.startedTimestamp = startedTimestamp;
            this.computation = computation;
        }

        public override AsyncReturn Invoke(AsyncActivation<Unit> ctxt) =>
            AsyncPrimitives.Bind<Unit, Unit>(ctxt, computation, new FindUsagesExport(ctx, outputFile, dataflow, clock, startedTimestamp));
    }

    /// <summary>
    /// Finishes an async step right away with the unit result.
    /// </summary>
#if OTHER_VERSION // another version of ReturnUnit; the built copy is in WorkspaceReports.DiagnosticsReport.cs
    internal sealed class ReturnUnit : FSharpFunc<AsyncActivation<Unit>, AsyncReturn>
    {
        internal ReturnUnit()
        {
        }

        public override AsyncReturn Invoke(AsyncActivation<Unit> ctxt) =>
            AsyncActivation<Unit>.Success(ctxt, null);

        internal static readonly ReturnUnit Instance = new ReturnUnit();
    }
#endif

    internal sealed partial class DisposeOutputStream : FSharpFunc<Unit, FSharpAsync<Unit>>
    {
        public Stream outputStream;

        internal DisposeOutputStream(Stream outputStream)
        {
            this.outputStream = outputStream;
        }
    }

    /// <summary>
    /// Runs when cleanup completes normally, and merges that with the main result kept earlier.
    /// </summary>
    internal sealed class CompensationCompleted<a, b, c> : FSharpFunc<Unit, Unit> where b : Exception
    {
        public FSharpChoice<a, b, c> compResult;
        public FSharpFunc<a, Unit> tupledArg0;
        public FSharpFunc<Exception, Unit> tupledArg1;
        public FSharpFunc<c, Unit> tupledArg2;

        internal CompensationCompleted(FSharpChoice<a, b, c> compResult, FSharpFunc<a, Unit> tupledArg0, FSharpFunc<Exception, Unit> tupledArg1, FSharpFunc<c, Unit> tupledArg2)
        {
            this.compResult = compResult;
            this.tupledArg0 = tupledArg0;
            this.tupledArg1 = tupledArg1;
            this.tupledArg2 = tupledArg2;
        }

        public override Unit Invoke(Unit unitVar0)
        {
            combineOutcomes<a, b, c, Exception, Exception>(compResult, FSharpChoice<Unit, Exception, Exception>.NewChoice1Of3(null), tupledArg0, tupledArg1, tupledArg2);
            return null;
        }
    }

    /// <summary>
    /// Runs when cleanup throws, and merges the cleanup's exception with the main result.
    /// </summary>
    internal sealed class CompensationFaulted<a, b, c> : FSharpFunc<Exception, Unit> where b : Exception
    {
        public FSharpChoice<a, b, c> compResult;
        public FSharpFunc<a, Unit> tupledArg0;
        public FSharpFunc<Exception, Unit> tupledArg1;
        public FSharpFunc<c, Unit> tupledArg2;

        internal CompensationFaulted(FSharpChoice<a, b, c> compResult, FSharpFunc<a, Unit> tupledArg0, FSharpFunc<Exception, Unit> tupledArg1, FSharpFunc<c, Unit> tupledArg2)
        {
            this.compResult = compResult;
            this.tupledArg0 = tupledArg0;
            this.tupledArg1 = tupledArg1;
            this.tupledArg2 = tupledArg2;
        }

        public override Unit Invoke(Exception exn)
        {
            combineOutcomes<a, b, c, Exception, Exception>(compResult, FSharpChoice<Unit, Exception, Exception>.NewChoice2Of3(exn), tupledArg0, tupledArg1, tupledArg2);
            return null;
        }
    }

    /// <summary>
    /// Runs when cleanup is canceled; that cancellation is merged as the third choice, which the
    /// merge turns into an error.
    /// </summary>
    internal sealed class CompensationCanceled<a, b, c> : FSharpFunc<OperationCanceledException, Unit> where b : Exception
    {
        public FSharpChoice<a, b, c> compResult;
        public FSharpFunc<a, Unit> tupledArg0;
        public FSharpFunc<Exception, Unit> tupledArg1;
        public FSharpFunc<c, Unit> tupledArg2;

        internal CompensationCanceled(FSharpChoice<a, b, c> compResult, FSharpFunc<a, Unit> tupledArg0, FSharpFunc<Exception, Unit> tupledArg1, FSharpFunc<c, Unit> tupledArg2)
        {
            this.compResult = compResult;
            this.tupledArg0 = tupledArg0;
            this.tupledArg1 = tupledArg1;
            this.tupledArg2 = tupledArg2;
        }

        public override Unit Invoke(OperationCanceledException exn)
        {
            combineOutcomes<a, b, c, Exception, OperationCanceledException>(compResult, FSharpChoice<Unit, Exception, OperationCanceledException>.NewChoice3Of3(exn), tupledArg0, tupledArg1, tupledArg2);
            return null;
        }
    }

    /// <summary>
    /// Runs when the main step succeeds: cleanup still runs, and only after it ends is the success
    /// reported, merged with the cleanup's outcome.
    /// </summary>
    internal sealed class ComputationCompleted : FSharpFunc<Unit, Unit>
    {
        public FSharpAsync<Unit> compensation;
        public FSharpFunc<Unit, Unit> onNext;
        public FSharpFunc<Exception, Unit> onError;
        public FSharpFunc<OperationCanceledException, Unit> onCancel;

        internal ComputationCompleted(FSharpAsync<Unit> compensation, FSharpFunc<Unit, Unit> onNext, FSharpFunc<Exception, Unit> onError, FSharpFunc<OperationCanceledException, Unit> onCancel)
        {
            this.compensation = compensation;
            this.onNext = onNext;
            this.onError = onError;
            this.onCancel = onCancel;
        }

        public override Unit Invoke(Unit x)
        {
            runCompensation<Unit, Exception, OperationCanceledException>(compensation, FSharpChoice<Unit, Exception, OperationCanceledException>.NewChoice1Of3(x), onNext, onError, onCancel);
            return null;
        }
    }
}
