using System;
using System.IO;
using System.Threading;
using Microsoft.FSharp.Control;
using Microsoft.FSharp.Core;
using Vallavan.Basis;

namespace Vallavan.Prism;

public static partial class ObjectSweep
{
    internal sealed partial class blr : FSharpFunc<AsyncActivation<Microsoft.FSharp.Core.Unit>, AsyncReturn>
    {
        public WorkspaceDialogContext ctx;
        public FSharpAsync<Microsoft.FSharp.Core.Unit> computation;

        internal blr(WorkspaceDialogContext ctx, FSharpAsync<Microsoft.FSharp.Core.Unit> computation)
        {
            this.ctx = ctx;
            this.computation = computation;
        }

        public override AsyncReturn Invoke(AsyncActivation<Microsoft.FSharp.Core.Unit> ctxt)
        {
            // The workflow for the user-chosen file is wrapped in a handler as well, so its
            // failures are caught in the same way.
            return AsyncPrimitives.TryWith(ctxt, computation, new bmc(ctx));
        }
    }

    [System.Serializable]
    internal sealed class bls : FSharpFunc<Microsoft.FSharp.Core.Unit, FSharpAsync<Microsoft.FSharp.Core.Unit>>
    {
        /// <summary>
        /// Captured state for one run; the fields are set once in the constructor and copied into
        /// each next step.
        /// </summary>
        public WorkspaceDialogContext ctx;

        public Uri outputFile;

        public ObjectSweepOptions options;

        [System.Diagnostics.DebuggerNonUserCodeAttribute]
        internal bls(WorkspaceDialogContext ctx, Uri outputFile, ObjectSweepOptions options)
        {
            this.ctx = ctx;
            this.outputFile = outputFile;
            this.options = options;
        }

        public override FSharpAsync<Microsoft.FSharp.Core.Unit> Invoke(Microsoft.FSharp.Core.Unit unitVar)
        {
            // Delay defers building the workflow until it runs, so the cancellation token and the
            // sweep are taken per run.
            FSharpAsync<Microsoft.FSharp.Core.Unit> computation = ExtraTopLevelOperators.DefaultAsyncBuilder.Delay(
                new bma(ctx, outputFile, options));
            return AsyncPrimitives.MakeAsync(new blr(ctx, computation));
        }
    }

    [System.Serializable]
    internal sealed class blt : FSharpFunc<System.Threading.CancellationToken, FSharpAsync<Microsoft.FSharp.Core.Unit>>
    {
        public WorkspaceDialogContext ctx;

        public Uri outputFile;

        public ObjectSweepOptions options;

        [System.Diagnostics.DebuggerNonUserCodeAttribute]
        internal blt(WorkspaceDialogContext ctx, Uri outputFile, ObjectSweepOptions options)
        {
            this.ctx = ctx;
            this.outputFile = outputFile;
            this.options = options;
        }

        public override FSharpAsync<Unit> Invoke(System.Threading.CancellationToken cancellationToken)
        {
            // Unlike the desktop path, this sweep receives the workflow's own cancellation token,
            // so cancelling the workflow also cancels the sweep.
            FSharpAsync<ObjectSweepReport> reportComputation = runAsync(
                ctx: ctx,
                options: options,
                cancellationToken: cancellationToken);
            return AsyncPrimitives.MakeAsync(new bly(ctx, outputFile, options, reportComputation));
        }
    }

    [System.Serializable]
    internal sealed class blu : FSharpFunc<ObjectSweepReport, FSharpAsync<Unit>>
    {
        public WorkspaceDialogContext ctx;

        public Uri outputFile;

        public ObjectSweepOptions options;

        [System.Diagnostics.DebuggerNonUserCodeAttribute]
        internal blu(WorkspaceDialogContext ctx, Uri outputFile, ObjectSweepOptions options)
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
            // The saved report is thrown away (blv); this path does not open the file, unlike the
            // desktop path.
            return AsyncPrimitives.MakeAsync(new blx(saving));
        }
    }

    [System.Serializable]
    internal sealed class blv : FSharpFunc<ObjectSweepReport, FSharpAsync<Unit>>
    {
        [System.Diagnostics.DebuggerNonUserCodeAttribute]
        internal blv()
        {
        }

        public override FSharpAsync<Unit> Invoke(ObjectSweepReport _arg3)
        {
            // Single shared instance; the continuation does nothing but complete with unit.
            return AsyncPrimitives.MakeAsync(blw.kea);
        }

        /// <summary>
        /// Stateless, so one shared instance serves every run.
        /// </summary>
        internal static readonly blv kdz = new blv();
    }

    [System.Serializable]
    internal sealed class blw : FSharpFunc<AsyncActivation<Unit>, AsyncReturn>
    {
        [System.Diagnostics.DebuggerNonUserCodeAttribute]
        internal blw()
        {
        }

        public override AsyncReturn Invoke(AsyncActivation<Unit> ctxt)
        {
            // Completes the activation with unit, which F# represents as null.
            return AsyncActivation<Unit>.Success(ctxt, null);
        }

        /// <summary>
        /// Stateless, so one shared instance serves every run.
        /// </summary>
        internal static readonly blw kea = new blw();
    }

    [System.Serializable]
    internal sealed class blx : FSharpFunc<AsyncActivation<Unit>, AsyncReturn>
    {
        [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
        public FSharpAsync<ObjectSweepReport> computation;

        [System.Diagnostics.DebuggerNonUserCodeAttribute]
        internal blx(FSharpAsync<ObjectSweepReport> computation)
        {
            this.computation = computation;
        }

        public override AsyncReturn Invoke(AsyncActivation<Unit> ctxt)
        {
            // Waits for the save to finish before completing, so save errors reach the enclosing
            // handler.
            return AsyncPrimitives.Bind(ctxt, computation, blv.kdz);
        }
    }

    [System.Serializable]
    internal sealed class bly : FSharpFunc<AsyncActivation<Unit>, AsyncReturn>
    {
        public WorkspaceDialogContext ctx;

        public Uri outputFile;

        public ObjectSweepOptions options;

        [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
        public FSharpAsync<ObjectSweepReport> computation;

        [System.Diagnostics.DebuggerNonUserCodeAttribute]
        internal bly(WorkspaceDialogContext ctx, Uri outputFile, ObjectSweepOptions options,
            FSharpAsync<ObjectSweepReport> computation)
        {
            this.ctx = ctx;
            this.outputFile = outputFile;
            this.options = options;
            this.computation = computation;
        }

        public override AsyncReturn Invoke(AsyncActivation<Unit> ctxt)
        {
            // The sweep must finish before its report is passed on to be saved to outputFile.
            return AsyncPrimitives.Bind(ctxt, computation, new blu(ctx, outputFile, options));
        }
    }

    [System.Serializable]
    internal sealed class blz : FSharpFunc<AsyncActivation<Unit>, AsyncReturn>
    {
        public WorkspaceDialogContext ctx;

        public Uri outputFile;

        public ObjectSweepOptions options;

        [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
        public FSharpAsync<System.Threading.CancellationToken> computation;

        [System.Diagnostics.DebuggerNonUserCodeAttribute]
        internal blz(WorkspaceDialogContext ctx, Uri outputFile, ObjectSweepOptions options,
            FSharpAsync<System.Threading.CancellationToken> computation)
        {
            this.ctx = ctx;
            this.outputFile = outputFile;
            this.options = options;
            this.computation = computation;
        }

        public override AsyncReturn Invoke(AsyncActivation<Unit> ctxt)
        {
            // Reads the current token first, then starts the sweep with it in blt.
            return AsyncPrimitives.Bind(ctxt, computation, new blt(ctx, outputFile, options));
        }
    }

    [System.Serializable]
    internal sealed class bma : FSharpFunc<Unit, FSharpAsync<Unit>>
    {
        public WorkspaceDialogContext ctx;

        public Uri outputFile;

        public ObjectSweepOptions options;

        [System.Diagnostics.DebuggerNonUserCodeAttribute]
        internal bma(WorkspaceDialogContext ctx, Uri outputFile, ObjectSweepOptions options)
        {
            this.ctx = ctx;
            this.outputFile = outputFile;
            this.options = options;
        }

        public override FSharpAsync<Unit> Invoke(Unit unitVar)
        {
            // The token is read when the workflow runs, not when it is built, so the sweep gets
            // the token of whichever run started it.
            FSharpAsync<System.Threading.CancellationToken> cancellationToken = FSharpAsync.CancellationToken;
            return AsyncPrimitives.MakeAsync(new blz(ctx, outputFile, options, cancellationToken));
        }
    }

    [System.Serializable]
    internal sealed class bmb : FSharpFunc<AsyncActivation<Unit>, AsyncReturn>
    {
        [System.Diagnostics.DebuggerNonUserCodeAttribute]
        internal bmb()
        {
        }

        public override AsyncReturn Invoke(AsyncActivation<Unit> ctxt)
        {
            return AsyncActivation<Unit>.Success(ctxt, null);
        }

        /// <summary>
        /// Stateless, so one shared instance serves every run.
        /// </summary>
        internal static readonly bmb keb = new bmb();
    }

    [System.Serializable]
    internal sealed class bmc : FSharpFunc<Exception, FSharpOption<FSharpAsync<Microsoft.FSharp.Core.Unit>>>
    {
        public WorkspaceDialogContext ctx;

        [System.Diagnostics.DebuggerNonUserCodeAttribute]
        internal bmc(WorkspaceDialogContext ctx)
        {
            this.ctx = ctx;
        }

        public override FSharpOption<FSharpAsync<Unit>> Invoke(Exception ex)
        {
            // Each failure is logged before the dialog is shown, so the log entry exists even if
            // showing the dialog fails.
            ctx.Logger.Error(ex, "Object Sweep failed");
            // Bind first to the computation returned by orr, then show the dialog in bmk; the
            // dialog call runs only after that computation has completed.
            var switchComputation = UIThreadExtensions.orr();
            // Returning Some tells TryWith the exception is handled, so it does not propagate past
            // this workflow after the dialog.
            return FSharpOption<FSharpAsync<Unit>>.Some(AsyncPrimitives.MakeAsync(new bml(ctx, ex, switchComputation)));
        }
    }

    [System.Serializable]
    internal sealed class bmd : FSharpFunc<AsyncActivation<Microsoft.FSharp.Core.Unit>, AsyncReturn>
    {
        public WorkspaceDialogContext ctx;

        [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
        public FSharpAsync<Microsoft.FSharp.Core.Unit> computation;

        [System.Diagnostics.DebuggerNonUserCodeAttribute]
        internal bmd(WorkspaceDialogContext ctx, FSharpAsync<Microsoft.FSharp.Core.Unit> computation)
        {
            this.ctx = ctx;
            this.computation = computation;
        }

        public override AsyncReturn Invoke(AsyncActivation<Microsoft.FSharp.Core.Unit> ctxt)
        {
            // The whole desktop-save workflow runs inside this handler, so sweep, save and open
            // failures all end in the same log entry and dialog.
            return AsyncPrimitives.TryWith(ctxt, computation, new bmc(ctx));
        }
    }

    [System.Serializable]
    internal sealed class bme : FSharpFunc<Microsoft.FSharp.Core.Unit, FSharpAsync<Microsoft.FSharp.Core.Unit>>
    {
        /// <summary>
        /// Captured state for the desktop run; the caller's options here are only a base that bmf
        /// overrides.
        /// </summary>
        public WorkspaceDialogContext ctx;

        public ObjectSweepOptions options;

        [System.Diagnostics.DebuggerNonUserCodeAttribute]
        internal bme(WorkspaceDialogContext ctx, ObjectSweepOptions options)
        {
            this.ctx = ctx;
            this.options = options;
        }

        public override FSharpAsync<Microsoft.FSharp.Core.Unit> Invoke(Microsoft.FSharp.Core.Unit unitVar)
        {
            // Delay keeps the sweep from starting until the workflow runs, and it makes exceptions
            // thrown while building the sweep land inside the TryWith.
            FSharpAsync<Microsoft.FSharp.Core.Unit> computation = ExtraTopLevelOperators.DefaultAsyncBuilder.Delay(
                new bmf(ctx, options));
            return AsyncPrimitives.MakeAsync(new bmd(ctx, computation));
        }
    }

    [System.Serializable]
    internal sealed class bmf : FSharpFunc<Microsoft.FSharp.Core.Unit, FSharpAsync<Microsoft.FSharp.Core.Unit>>
    {
        public WorkspaceDialogContext ctx;

        public ObjectSweepOptions options;

        [System.Diagnostics.DebuggerNonUserCodeAttribute]
        internal bmf(WorkspaceDialogContext ctx, ObjectSweepOptions options)
        {
            this.ctx = ctx;
            this.options = options;
        }

        public override FSharpAsync<Microsoft.FSharp.Core.Unit> Invoke(Microsoft.FSharp.Core.Unit unitVar)
        {
            // The desktop sweep runs with the caller's options.
            var sweepOptions = options;
            FSharpAsync<ObjectSweepReport> reportComputation = runAsync(
                ctx: ctx,
                options: sweepOptions,
                cancellationToken: System.Threading.CancellationToken.None);
            // The save step gets sweepOptions, not the caller's options, so the saved report
            // matches the settings the sweep actually ran with.
            return AsyncPrimitives.MakeAsync(new bmh(ctx, sweepOptions, reportComputation));
        }
    }

    [System.Serializable]
    internal sealed class bmg : FSharpFunc<ObjectSweepReport, FSharpAsync<Microsoft.FSharp.Core.Unit>>
    {
        public WorkspaceDialogContext ctx;

        public ObjectSweepOptions options;

        [System.Diagnostics.DebuggerNonUserCodeAttribute]
        internal bmg(WorkspaceDialogContext ctx, ObjectSweepOptions options)
        {
            this.ctx = ctx;
            this.options = options;
        }

        public override FSharpAsync<Unit> Invoke(ObjectSweepReport report)
        {
            string fileName = ObjectSweepReportModule.defaultFileName(report.Stopped, report.PrismBuild);
            // The name is derived from the report's stop time and build and is then made
            // unique within the desktop folder, so repeated sweeps do not overwrite earlier
            // reports.
            var path = Shell.generateUniqueFileName(Path.Combine(Environment.GetFolderPath(
                    Environment.SpecialFolder.Desktop),
                fileName));
            var saving = saveAsync(
                ctx: ctx,
                path: path,
                options: options,
                report: report);
            return AsyncPrimitives.MakeAsync(new bmj(path, saving));
        }
    }

    [System.Serializable]
    internal sealed class bmh : FSharpFunc<AsyncActivation<Microsoft.FSharp.Core.Unit>, AsyncReturn>
    {
        public WorkspaceDialogContext ctx;

        public ObjectSweepOptions options;

        [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
        public FSharpAsync<ObjectSweepReport> computation;

        [System.Diagnostics.DebuggerNonUserCodeAttribute]
        internal bmh(WorkspaceDialogContext ctx, ObjectSweepOptions options,
            FSharpAsync<ObjectSweepReport> computation)
        {
            this.ctx = ctx;
            this.options = options;
            this.computation = computation;
        }

        public override AsyncReturn Invoke(AsyncActivation<Microsoft.FSharp.Core.Unit> ctxt)
        {
            // Waits for the sweep report, then picks a desktop path and saves it in bmg.
            return AsyncPrimitives.Bind(ctxt, computation, new bmg(ctx, options));
        }
    }

    [System.Serializable]
    internal sealed class bmi : FSharpFunc<ObjectSweepReport, FSharpAsync<Unit>>
    {
        public string path;

        [System.Diagnostics.DebuggerNonUserCodeAttribute]
        internal bmi(string path)
        {
            this.path = path;
        }

        public override FSharpAsync<Unit> Invoke(ObjectSweepReport _arg2)
        {
            // The file is opened only after the save has finished; if saving throws, this step is
            // skipped and the surrounding handler reports the failure.
            Shell.openTextFile(path, false);
            // Zero ends the step with unit and no further work.
            return ExtraTopLevelOperators.DefaultAsyncBuilder.Zero();
        }
    }

    [System.Serializable]
    internal sealed class bmj : FSharpFunc<AsyncActivation<Unit>, AsyncReturn>
    {
        public string path;

        [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
        public FSharpAsync<ObjectSweepReport> computation;

        [System.Diagnostics.DebuggerNonUserCodeAttribute]
        internal bmj(string path, FSharpAsync<ObjectSweepReport> computation)
        {
            this.path = path;
            this.computation = computation;
        }

        public override AsyncReturn Invoke(AsyncActivation<Unit> ctxt)
        {
            // Waits for the save to finish, then opens the file at the same path.
            return AsyncPrimitives.Bind(ctxt, computation, new bmi(path));
        }
    }

    [System.Serializable]
    internal sealed class bmk : FSharpFunc<Unit, FSharpAsync<Unit>>
    {
        public WorkspaceDialogContext ctx;

        public Exception ex;

        [System.Diagnostics.DebuggerNonUserCodeAttribute]
        internal bmk(WorkspaceDialogContext ctx, Exception ex)
        {
            this.ctx = ctx;
            this.ex = ex;
        }

        public override FSharpAsync<Unit> Invoke(Unit _arg4)
        {
            // The dialog shows only the exception message; the full exception has already gone to
            // the log.
            ctx.DialogService.InformationDialog("Object Sweep failed", ex.Message, null);
            // Zero ends the handler with unit after the dialog.
            return ExtraTopLevelOperators.DefaultAsyncBuilder.Zero();
        }
    }

    [System.Serializable]
    internal sealed class bml : FSharpFunc<AsyncActivation<Unit>, AsyncReturn>
    {
        public WorkspaceDialogContext ctx;

        public Exception ex;

        [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
        public FSharpAsync<Unit> computation;

        [System.Diagnostics.DebuggerNonUserCodeAttribute]
        internal bml(WorkspaceDialogContext ctx, Exception ex, FSharpAsync<Unit> computation)
        {
            this.ctx = ctx;
            this.ex = ex;
            this.computation = computation;
        }

        public override AsyncReturn Invoke(AsyncActivation<Unit> ctxt)
        {
            // Bind to the result of orr first, then show the failure dialog in bmk.
            return AsyncPrimitives.Bind(ctxt, computation, new bmk(ctx, ex));
        }
    }
}
