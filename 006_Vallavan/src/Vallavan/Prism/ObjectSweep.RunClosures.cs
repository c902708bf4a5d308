/*
 * Builds two asynchronous Object Sweep runs out of chained function objects. One saves the report
 * to a file Uri the caller gives; the other saves it under a generated name on the desktop and
 * then opens it. Each run starts from a workflow object whose Invoke delays the real body and
 * wraps it in a try-with whose handler logs the exception and shows a dialog. Inside, each step
 * binds one async result and hands it to the next object, passing forward the captured context,
 * options and path through constructors. The file run reads the ambient cancellation token, while
 * the desktop run passes CancellationToken.None.
 */
using System;
using System.IO;
using System.Threading;
using Microsoft.FSharp.Control;
using Microsoft.FSharp.Core;
using Vallavan.Basis;

namespace Vallavan.Prism;

public static partial class ObjectSweep
{
    internal sealed partial class SweepToFileWithHandler : FSharpFunc<AsyncActivation<Microsoft.FSharp.Core.Unit>, AsyncReturn>
    {
        /// <summary>
        /// Context whose Logger and DialogService the failure handler uses; it is handed on to
        /// ReportSweepFailure unchanged.
        /// </summary>
        public WorkspaceDialogContext ctx;
        public FSharpAsync<Microsoft.FSharp.Core.Unit> computation;

        internal SweepToFileWithHandler(WorkspaceDialogContext ctx, FSharpAsync<Microsoft.FSharp.Core.Unit> computation)
        {
            this.ctx = ctx;
            this.computation = computation;
        }

        /// <summary>
        /// Runs computation under try-with. An exception it raises goes to ReportSweepFailure,
        /// which always returns Some, so the run ends with unit after the dialog instead of failing
        /// its caller.
        /// </summary>
        public override AsyncReturn Invoke(AsyncActivation<Microsoft.FSharp.Core.Unit> ctxt)
        {
            return AsyncPrimitives.TryWith(ctxt, computation, new ReportSweepFailure(ctx));
        }
    }

    /// <summary>
    /// Entry function for the file run; invoking it with unit builds the guarded async but starts
    /// nothing.
    /// </summary>
    [System.Serializable]
    internal sealed class SweepToFileWorkflow : FSharpFunc<Microsoft.FSharp.Core.Unit, FSharpAsync<Microsoft.FSharp.Core.Unit>>
    {
        public WorkspaceDialogContext ctx;

        /// <summary>
        /// File target as a Uri; only its LocalPath is read, when the report is saved.
        /// </summary>
        public Uri outputFile;

        public ObjectSweepOptions options;

        [System.Diagnostics.DebuggerNonUserCodeAttribute]
        internal SweepToFileWorkflow(WorkspaceDialogContext ctx, Uri outputFile, ObjectSweepOptions options)
        {
            this.ctx = ctx;
            this.outputFile = outputFile;
            this.options = options;
        }

        /// <summary>
        /// Starting the returned async twice runs the whole sweep twice, since nothing here caches
        /// a result.
        /// </summary>
        public override FSharpAsync<Microsoft.FSharp.Core.Unit> Invoke(Microsoft.FSharp.Core.Unit unitVar)
        {
            // Delay defers SweepToFileBody until the async starts, so exceptions raised while the
            // body's steps are built and run all fall inside the try-with of
            // SweepToFileWithHandler.
            FSharpAsync<Microsoft.FSharp.Core.Unit> computation = ExtraTopLevelOperators.DefaultAsyncBuilder.Delay(
                new SweepToFileBody(ctx, outputFile, options));
            return AsyncPrimitives.MakeAsync(new SweepToFileWithHandler(ctx, computation));
        }
    }

    /// <summary>
    /// Receives the token bound in SweepToFileWithToken, so cancelling the async that runs the file
    /// workflow can reach runAsync.
    /// </summary>
    [System.Serializable]
    internal sealed class StartSweepToFile : FSharpFunc<System.Threading.CancellationToken, FSharpAsync<Microsoft.FSharp.Core.Unit>>
    {
        public WorkspaceDialogContext ctx;

        public Uri outputFile;

        public ObjectSweepOptions options;

        [System.Diagnostics.DebuggerNonUserCodeAttribute]
        internal StartSweepToFile(WorkspaceDialogContext ctx, Uri outputFile, ObjectSweepOptions options)
        {
            this.ctx = ctx;
            this.outputFile = outputFile;
            this.options = options;
        }

        public override FSharpAsync<Unit> Invoke(System.Threading.CancellationToken cancellationToken)
        {
            // The report computation is not awaited here; AwaitSweepForFile binds it, which keeps
            // the sweep inside the same async chain and its try-with.
            FSharpAsync<ObjectSweepReport> reportComputation = runAsync(
                ctx: ctx,
                options: options,
                cancellationToken: cancellationToken);
            return AsyncPrimitives.MakeAsync(new AwaitSweepForFile(ctx, outputFile, options, reportComputation));
        }
    }

    [System.Serializable]
    internal sealed class SaveSweepToFile : FSharpFunc<ObjectSweepReport, FSharpAsync<Unit>>
    {
        public WorkspaceDialogContext ctx;

        public Uri outputFile;

        public ObjectSweepOptions options;

        [System.Diagnostics.DebuggerNonUserCodeAttribute]
        internal SaveSweepToFile(WorkspaceDialogContext ctx, Uri outputFile, ObjectSweepOptions options)
        {
            this.ctx = ctx;
            this.outputFile = outputFile;
            this.options = options;
        }

        public override FSharpAsync<Unit> Invoke(ObjectSweepReport report)
        {
            var saving = saveAsync(
                ctx: ctx,
                path: outputFile.LocalPath,
                options: options,
                report: report);
            // The saved report is thrown away (IgnoreSavedSweepReport); this path does not open the file, unlike the
            // desktop path.
            return AsyncPrimitives.MakeAsync(new AwaitSweepFileSave(saving));
        }
    }

    /// <summary>
    /// Shared continuation for the file run: drops the report value produced by saveAsync and
    /// finishes with unit.
    /// </summary>
    [System.Serializable]
    internal sealed class IgnoreSavedSweepReport : FSharpFunc<ObjectSweepReport, FSharpAsync<Unit>>
    {
        [System.Diagnostics.DebuggerNonUserCodeAttribute]
        internal IgnoreSavedSweepReport()
        {
        }

        public override FSharpAsync<Unit> Invoke(ObjectSweepReport _arg3)
        {
            return AsyncPrimitives.MakeAsync(CompleteFileSweep.Instance);
        }

        /// <summary>
        /// One shared instance is enough, since the object holds no state.
        /// </summary>
        internal static readonly IgnoreSavedSweepReport Instance = new IgnoreSavedSweepReport();
    }

    /// <summary>
    /// Final step of the file run: completes the activation at once without further async work.
    /// </summary>
    [System.Serializable]
    internal sealed class CompleteFileSweep : FSharpFunc<AsyncActivation<Unit>, AsyncReturn>
    {
        [System.Diagnostics.DebuggerNonUserCodeAttribute]
        internal CompleteFileSweep()
        {
        }

        public override AsyncReturn Invoke(AsyncActivation<Unit> ctxt)
        {
            // F# represents unit as null, so null is the unit result handed to the success
            // continuation.
            return AsyncActivation<Unit>.Success(ctxt, null);
        }

        internal static readonly CompleteFileSweep Instance = new CompleteFileSweep();
    }

    [System.Serializable]
    internal sealed class AwaitSweepFileSave : FSharpFunc<AsyncActivation<Unit>, AsyncReturn>
    {
        [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
        public FSharpAsync<ObjectSweepReport> computation;

        [System.Diagnostics.DebuggerNonUserCodeAttribute]
        internal AwaitSweepFileSave(FSharpAsync<ObjectSweepReport> computation)
        {
            this.computation = computation;
        }

        public override AsyncReturn Invoke(AsyncActivation<Unit> ctxt)
        {
            // Waits for saveAsync to finish; if saving throws, IgnoreSavedSweepReport is skipped
            // and the exception reaches the outer try-with handler.
            return AsyncPrimitives.Bind(ctxt, computation, IgnoreSavedSweepReport.Instance);
        }
    }

    [System.Serializable]
    internal sealed class AwaitSweepForFile : FSharpFunc<AsyncActivation<Unit>, AsyncReturn>
    {
        public WorkspaceDialogContext ctx;

        public Uri outputFile;

        public ObjectSweepOptions options;

        [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
        public FSharpAsync<ObjectSweepReport> computation;

        [System.Diagnostics.DebuggerNonUserCodeAttribute]
        internal AwaitSweepForFile(WorkspaceDialogContext ctx, Uri outputFile, ObjectSweepOptions options,
            FSharpAsync<ObjectSweepReport> computation)
        {
            this.ctx = ctx;
            this.outputFile = outputFile;
            this.options = options;
            this.computation = computation;
        }

        public override AsyncReturn Invoke(AsyncActivation<Unit> ctxt)
        {
            // Binds the report from runAsync and passes it, with the captured Uri and options, to
            // SaveSweepToFile, so saving starts only after the sweep has produced its report.
            return AsyncPrimitives.Bind(ctxt, computation, new SaveSweepToFile(ctx, outputFile, options));
        }
    }

    /// <summary>
    /// Step that turns the ambient token into an argument for the sweep; without it the file run
    /// would have no token to give runAsync.
    /// </summary>
    [System.Serializable]
    internal sealed class SweepToFileWithToken : FSharpFunc<AsyncActivation<Unit>, AsyncReturn>
    {
        public WorkspaceDialogContext ctx;

        public Uri outputFile;

        public ObjectSweepOptions options;

        [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
        public FSharpAsync<System.Threading.CancellationToken> computation;

        [System.Diagnostics.DebuggerNonUserCodeAttribute]
        internal SweepToFileWithToken(WorkspaceDialogContext ctx, Uri outputFile, ObjectSweepOptions options,
            FSharpAsync<System.Threading.CancellationToken> computation)
        {
            this.ctx = ctx;
            this.outputFile = outputFile;
            this.options = options;
            this.computation = computation;
        }

        public override AsyncReturn Invoke(AsyncActivation<Unit> ctxt)
        {
            // Reads the current token first, then starts the sweep with it in StartSweepToFile.
            return AsyncPrimitives.Bind(ctxt, computation, new StartSweepToFile(ctx, outputFile, options));
        }
    }

    [System.Serializable]
    internal sealed class SweepToFileBody : FSharpFunc<Unit, FSharpAsync<Unit>>
    {
        public WorkspaceDialogContext ctx;

        public Uri outputFile;

        public ObjectSweepOptions options;

        [System.Diagnostics.DebuggerNonUserCodeAttribute]
        internal SweepToFileBody(WorkspaceDialogContext ctx, Uri outputFile, ObjectSweepOptions options)
        {
            this.ctx = ctx;
            this.outputFile = outputFile;
            this.options = options;
        }

        public override FSharpAsync<Unit> Invoke(Unit unitVar)
        {
            // FSharpAsync.CancellationToken is itself an async that yields the token of the
            // running workflow; nothing is read until SweepToFileWithToken binds it.
            FSharpAsync<System.Threading.CancellationToken> cancellationToken = FSharpAsync.CancellationToken;
            return AsyncPrimitives.MakeAsync(new SweepToFileWithToken(ctx, outputFile, options, cancellationToken));
        }
    }

    /// <summary>
    /// Completes an activation with unit at once, the same as CompleteFileSweep, through one shared
    /// instance.
    /// </summary>
    [System.Serializable]
    internal sealed class CompleteSweepWithUnit : FSharpFunc<AsyncActivation<Unit>, AsyncReturn>
    {
        [System.Diagnostics.DebuggerNonUserCodeAttribute]
        internal CompleteSweepWithUnit()
        {
        }

        /// <summary>
        /// Null again stands for the unit result.
        /// </summary>
        public override AsyncReturn Invoke(AsyncActivation<Unit> ctxt)
        {
            return AsyncActivation<Unit>.Success(ctxt, null);
        }

        internal static readonly CompleteSweepWithUnit Instance = new CompleteSweepWithUnit();
    }

    /// <summary>
    /// Handler for both runs' try-with: receives the caught exception and chooses the async that
    /// replaces the failed run.
    /// </summary>
    [System.Serializable]
    internal sealed class ReportSweepFailure : FSharpFunc<Exception, FSharpOption<FSharpAsync<Microsoft.FSharp.Core.Unit>>>
    {
        public WorkspaceDialogContext ctx;

        [System.Diagnostics.DebuggerNonUserCodeAttribute]
        internal ReportSweepFailure(WorkspaceDialogContext ctx)
        {
            this.ctx = ctx;
        }

        public override FSharpOption<FSharpAsync<Unit>> Invoke(Exception ex)
        {
            // The log entry keeps the whole exception and is written before any switch to the UI,
            // on the thread where the handler runs.
            ctx.Logger.Error(ex, "Object Sweep failed");
            // Bind first to the computation returned by switchToUI, then show the dialog in ShowSweepFailureDialog; the
            // dialog call runs only after that computation has completed.
            var switchComputation = UIThreadExtensions.switchToUI();
            // Returning Some marks the exception handled: the returned async replaces the failed
            // run, so the workflow completes normally once the dialog step is done.
            return FSharpOption<FSharpAsync<Unit>>.Some(AsyncPrimitives.MakeAsync(new ShowSweepFailureOnUI(ctx, ex, switchComputation)));
        }
    }

    /// <summary>
    /// Same guard as the file run: wraps the desktop body in a try-with routed to
    /// ReportSweepFailure.
    /// </summary>
    [System.Serializable]
    internal sealed class SweepToDesktopWithHandler : FSharpFunc<AsyncActivation<Microsoft.FSharp.Core.Unit>, AsyncReturn>
    {
        public WorkspaceDialogContext ctx;

        [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
        public FSharpAsync<Microsoft.FSharp.Core.Unit> computation;

        [System.Diagnostics.DebuggerNonUserCodeAttribute]
        internal SweepToDesktopWithHandler(WorkspaceDialogContext ctx, FSharpAsync<Microsoft.FSharp.Core.Unit> computation)
        {
            this.ctx = ctx;
            this.computation = computation;
        }

        public override AsyncReturn Invoke(AsyncActivation<Microsoft.FSharp.Core.Unit> ctxt)
        {
            return AsyncPrimitives.TryWith(ctxt, computation, new ReportSweepFailure(ctx));
        }
    }

    /// <summary>
    /// Entry function for the desktop run; unlike the file run it captures no output path, since
    /// the path can be chosen only after the report exists.
    /// </summary>
    [System.Serializable]
    internal sealed class SweepToDesktopWorkflow : FSharpFunc<Microsoft.FSharp.Core.Unit, FSharpAsync<Microsoft.FSharp.Core.Unit>>
    {
        /// <summary>
        /// Captured state for the desktop run; the caller's options here are only a base that StartSweepToDesktop
        /// overrides.
        /// </summary>
        public WorkspaceDialogContext ctx;

        /// <summary>
        /// Passed through StartSweepToDesktop unchanged to both runAsync and saveAsync.
        /// </summary>
        public ObjectSweepOptions options;

        [System.Diagnostics.DebuggerNonUserCodeAttribute]
        internal SweepToDesktopWorkflow(WorkspaceDialogContext ctx, ObjectSweepOptions options)
        {
            this.ctx = ctx;
            this.options = options;
        }

        public override FSharpAsync<Microsoft.FSharp.Core.Unit> Invoke(Microsoft.FSharp.Core.Unit unitVar)
        {
            // Delay defers StartSweepToDesktop until the async starts, so exceptions from runAsync
            // also fall inside the try-with.
            FSharpAsync<Microsoft.FSharp.Core.Unit> computation = ExtraTopLevelOperators.DefaultAsyncBuilder.Delay(
                new StartSweepToDesktop(ctx, options));
            return AsyncPrimitives.MakeAsync(new SweepToDesktopWithHandler(ctx, computation));
        }
    }

    [System.Serializable]
    internal sealed class StartSweepToDesktop : FSharpFunc<Microsoft.FSharp.Core.Unit, FSharpAsync<Microsoft.FSharp.Core.Unit>>
    {
        public WorkspaceDialogContext ctx;

        public ObjectSweepOptions options;

        [System.Diagnostics.DebuggerNonUserCodeAttribute]
        internal StartSweepToDesktop(WorkspaceDialogContext ctx, ObjectSweepOptions options)
        {
            this.ctx = ctx;
            this.options = options;
        }

        public override FSharpAsync<Microsoft.FSharp.Core.Unit> Invoke(Microsoft.FSharp.Core.Unit unitVar)
        {
            // The desktop sweep runs with the caller's options.
            var sweepOptions = options;
            // CancellationToken.None gives runAsync no token to cancel by, so cancelling the async
            // that runs this workflow is not passed to the sweep.
            FSharpAsync<ObjectSweepReport> reportComputation = runAsync(
                ctx: ctx,
                options: sweepOptions,
                cancellationToken: System.Threading.CancellationToken.None);
            return AsyncPrimitives.MakeAsync(new AwaitSweepForDesktop(ctx, sweepOptions, reportComputation));
        }
    }

    /// <summary>
    /// Continuation that receives the finished report and turns it into a save on the desktop.
    /// </summary>
    [System.Serializable]
    internal sealed class SaveSweepToDesktop : FSharpFunc<ObjectSweepReport, FSharpAsync<Microsoft.FSharp.Core.Unit>>
    {
        public WorkspaceDialogContext ctx;

        public ObjectSweepOptions options;

        [System.Diagnostics.DebuggerNonUserCodeAttribute]
        internal SaveSweepToDesktop(WorkspaceDialogContext ctx, ObjectSweepOptions options)
        {
            this.ctx = ctx;
            this.options = options;
        }

        public override FSharpAsync<Unit> Invoke(ObjectSweepReport report)
        {
            // defaultFileName takes the report's Stopped value and PrismBuild, so the file name
            // can only be known after the sweep finishes.
            string fileName = ObjectSweepReportModule.defaultFileName(report.Stopped, report.PrismBuild);
            // The name is derived from the report's stop time and build and is then made
            // unique within the desktop folder, so repeated sweeps do not overwrite earlier
            // reports.
            var path = Shell.generateUniqueFileName(Path.Combine(Environment.GetFolderPath(
                    Environment.SpecialFolder.Desktop),
                fileName));
            // saveAsync yields the saved report, which AwaitSweepDesktopSave binds before the file
            // is opened.
            var saving = saveAsync(
                ctx: ctx,
                path: path,
                options: options,
                report: report);
            // The final path is captured so the file opened afterwards is the one actually
            // written, not the name from before it was made unique.
            return AsyncPrimitives.MakeAsync(new AwaitSweepDesktopSave(path, saving));
        }
    }

    /// <summary>
    /// Bridge between the sweep and the save in the desktop run; it keeps the options for the save
    /// step.
    /// </summary>
    [System.Serializable]
    internal sealed class AwaitSweepForDesktop : FSharpFunc<AsyncActivation<Microsoft.FSharp.Core.Unit>, AsyncReturn>
    {
        public WorkspaceDialogContext ctx;

        public ObjectSweepOptions options;

        [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
        public FSharpAsync<ObjectSweepReport> computation;

        [System.Diagnostics.DebuggerNonUserCodeAttribute]
        internal AwaitSweepForDesktop(WorkspaceDialogContext ctx, ObjectSweepOptions options,
            FSharpAsync<ObjectSweepReport> computation)
        {
            this.ctx = ctx;
            this.options = options;
            this.computation = computation;
        }

        public override AsyncReturn Invoke(AsyncActivation<Microsoft.FSharp.Core.Unit> ctxt)
        {
            // Waits for the sweep report, then picks a desktop path and saves it in SaveSweepToDesktop.
            return AsyncPrimitives.Bind(ctxt, computation, new SaveSweepToDesktop(ctx, options));
        }
    }

    /// <summary>
    /// Last step of the desktop run: opens the written report, ignoring the report value it
    /// receives.
    /// </summary>
    [System.Serializable]
    internal sealed class OpenSavedSweepReport : FSharpFunc<ObjectSweepReport, FSharpAsync<Unit>>
    {
        public string path;

        [System.Diagnostics.DebuggerNonUserCodeAttribute]
        internal OpenSavedSweepReport(string path)
        {
            this.path = path;
        }

        public override FSharpAsync<Unit> Invoke(ObjectSweepReport _arg2)
        {
            // Runs synchronously inside the continuation, only after saveAsync has completed, so
            // the file exists when it is opened.
            Shell.openTextFile(path, false);
            // Zero finishes the desktop run with unit.
            return ExtraTopLevelOperators.DefaultAsyncBuilder.Zero();
        }
    }

    [System.Serializable]
    internal sealed class AwaitSweepDesktopSave : FSharpFunc<AsyncActivation<Unit>, AsyncReturn>
    {
        public string path;

        [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
        public FSharpAsync<ObjectSweepReport> computation;

        [System.Diagnostics.DebuggerNonUserCodeAttribute]
        internal AwaitSweepDesktopSave(string path, FSharpAsync<ObjectSweepReport> computation)
        {
            this.path = path;
            this.computation = computation;
        }

        public override AsyncReturn Invoke(AsyncActivation<Unit> ctxt)
        {
            // If saving fails, OpenSavedSweepReport is skipped and the exception goes to
            // ReportSweepFailure instead.
            return AsyncPrimitives.Bind(ctxt, computation, new OpenSavedSweepReport(path));
        }
    }

    /// <summary>
    /// Shows the failure to the user once the switchToUI computation bound before it has completed.
    /// </summary>
    [System.Serializable]
    internal sealed class ShowSweepFailureDialog : FSharpFunc<Unit, FSharpAsync<Unit>>
    {
        public WorkspaceDialogContext ctx;

        public Exception ex;

        [System.Diagnostics.DebuggerNonUserCodeAttribute]
        internal ShowSweepFailureDialog(WorkspaceDialogContext ctx, Exception ex)
        {
            this.ctx = ctx;
            this.ex = ex;
        }

        public override FSharpAsync<Unit> Invoke(Unit _arg4)
        {
            // Only ex.Message is shown; the full exception went to the log in ReportSweepFailure.
            ctx.DialogService.InformationDialog("Object Sweep failed", ex.Message, null);
            return ExtraTopLevelOperators.DefaultAsyncBuilder.Zero();
        }
    }

    /// <summary>
    /// Holds the exception and the switchToUI computation so the dialog step can be sequenced after
    /// that computation.
    /// </summary>
    [System.Serializable]
    internal sealed class ShowSweepFailureOnUI : FSharpFunc<AsyncActivation<Unit>, AsyncReturn>
    {
        public WorkspaceDialogContext ctx;

        public Exception ex;

        [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
        public FSharpAsync<Unit> computation;

        [System.Diagnostics.DebuggerNonUserCodeAttribute]
        internal ShowSweepFailureOnUI(WorkspaceDialogContext ctx, Exception ex, FSharpAsync<Unit> computation)
        {
            this.ctx = ctx;
            this.ex = ex;
            this.computation = computation;
        }

        public override AsyncReturn Invoke(AsyncActivation<Unit> ctxt)
        {
            // Bind to the result of switchToUI first, then show the failure dialog in ShowSweepFailureDialog.
            return AsyncPrimitives.Bind(ctxt, computation, new ShowSweepFailureDialog(ctx, ex));
        }
    }
}
