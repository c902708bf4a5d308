/*
 * Holds small closure objects that the workspace dialogs pass around as F# functions and callbacks
 * for saving reports and moving through code. Each of the three report savers adapts one
 * five-argument report routine to an FSharpFunc over a single tuple, and SaveReportOperation
 * carries one saver with its context, subject and target file until an OperationViewModel arrives
 * and dqu is called. The store-name and store-usage paths each build an F# async in the same
 * order: set the operation title, create a progress sink that posts updates to the window's
 * dispatcher, drain the routine's async sequence with AsyncSeq.iter, then bind to a step that
 * returns unit. Option helpers and navigation handlers wrap single values or F# functions so they
 * can be used as plain callbacks.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Windows.Threading;
using Vallavan.Basis;
using Vallavan.Services;
using Vallavan.Index;
using Vallavan.Index.Symbol;
using Vallavan.Syntax;
using Vallavan.Workspace;
using Vallavan.Prism.Mvvm.ViewModels.Operation;
using FSharp.Control;
using Microsoft.FSharp.Core;
using Microsoft.FSharp.Control;
using Vallavan.Syntax.PrismPath;

namespace Vallavan.Prism;

public static partial class AppWorkspaceDialogs
{
    /// <summary>
    /// Generic over the sequence type TSeq and its item type TItem, so one holder serves any saver
    /// whose result is an IAsyncEnumerable of TItem; the three savers in this file all produce
    /// sequences of Unit. The fields are set in the constructor and read when Invoke runs.
    /// </summary>
    internal sealed class SaveReportOperation<TSeq, TItem> where TSeq : global::FSharp.Control.IAsyncEnumerable<TItem>
    {
        public AppWorkspaceDialogContext ctx;
        public string subject;
        /// <summary>
        /// The report routine as an F# function over one tuple of application, target file, object
        /// store, symbol index and progress sink, in that order.
        /// </summary>
        public FSharpFunc<Tuple<IApp, FileInfo, ObjectStore, WorkspaceSymbolIndex, IProgress<ProgressInfo>>, TSeq> save;
        public FileInfo fileInfo;

        public SaveReportOperation(
            AppWorkspaceDialogContext ctx,
            string subject,
            FSharpFunc<Tuple<IApp, FileInfo, ObjectStore, WorkspaceSymbolIndex, IProgress<ProgressInfo>>, TSeq> save,
            FileInfo fileInfo
        )
        {
            this.ctx = ctx;
            this.subject = subject;
            this.save = save;
            this.fileInfo = fileInfo;
        }

        /// <summary>
        /// Defers the work until an OperationViewModel exists: it passes the stored context,
        /// subject, saver and file together with op to dqu and returns that async unchanged.
        /// </summary>
        internal FSharpAsync<Unit> Invoke(OperationViewModel op)
        {
            return AppWorkspaceDialogs.dqu<TSeq, TItem>(ctx, subject, save, fileInfo, op);
        }
    }

    /// <summary>
    /// Stateless adapter, so one shared Instance is enough; Invoke reads only its tuple argument
    /// and keeps nothing between calls.
    /// </summary>
    internal sealed class SaveObjectUsagesOverview
        : FSharpFunc<Tuple<IApp, FileInfo, ObjectStore, WorkspaceSymbolIndex, IProgress<ProgressInfo>>, global::FSharp.Control.IAsyncEnumerable<Unit>>
    {
        internal SaveObjectUsagesOverview()
        {
        }

        public override global::FSharp.Control.IAsyncEnumerable<Unit> Invoke(
            Tuple<IApp, FileInfo, ObjectStore, WorkspaceSymbolIndex, IProgress<ProgressInfo>> tupledArg
        )
        {
            // Deconstruction order follows the tuple type, and the same five values are passed on
            // to the report routine in that order; swapping two here would hand the routine the
            // wrong file, store or index.
            var (app, fi, store, index, progress) = tupledArg;
            return Vallavan.Prism.Report.SaveObjectUsagesOverviewProcess.saveObjectDependenciesAsync(
                app,
                fi,
                store,
                index,
                progress
            );
        }

        internal static readonly SaveObjectUsagesOverview Instance = new SaveObjectUsagesOverview();
    }

    /// <summary>
    /// Same shape as SaveObjectUsagesOverview, with saveUnreferencedObjectsAsync as the routine
    /// behind it.
    /// </summary>
    internal sealed class SaveUnreferencedObjects
        : FSharpFunc<Tuple<IApp, FileInfo, ObjectStore, WorkspaceSymbolIndex, IProgress<ProgressInfo>>, global::FSharp.Control.IAsyncEnumerable<Unit>>
    {
        internal SaveUnreferencedObjects()
        {
        }

        public override global::FSharp.Control.IAsyncEnumerable<Unit> Invoke(
            Tuple<IApp, FileInfo, ObjectStore, WorkspaceSymbolIndex, IProgress<ProgressInfo>> tupledArg
        )
        {
            var (app, fi, store, index, progress) = tupledArg;
            return Vallavan.Prism.Report.SaveUnreferencedObjectsProcess.saveUnreferencedObjectsAsync(
                app,
                fi,
                store,
                index,
                progress
            );
        }

        internal static readonly SaveUnreferencedObjects Instance = new SaveUnreferencedObjects();
    }

    /// <summary>
    /// Same shape again, with the routine taken from Vallavan.Rules.UniqueDeclarationIndexNumbers.
    /// </summary>
    internal sealed class SaveDuplicateIdViolations
        : FSharpFunc<Tuple<IApp, FileInfo, ObjectStore, WorkspaceSymbolIndex, IProgress<ProgressInfo>>, global::FSharp.Control.IAsyncEnumerable<Unit>>
    {
        internal SaveDuplicateIdViolations()
        {
        }

        public override global::FSharp.Control.IAsyncEnumerable<Unit> Invoke(
            Tuple<IApp, FileInfo, ObjectStore, WorkspaceSymbolIndex, IProgress<ProgressInfo>> tupledArg
        )
        {
            var (app, fi, store, index, progress) = tupledArg;
            return Vallavan.Rules.UniqueDeclarationIndexNumbers.saveDuplicateIdViolationsAsync(
                app,
                fi,
                store,
                index,
                progress
            );
        }

        internal static readonly SaveDuplicateIdViolations Instance = new SaveDuplicateIdViolations();
    }

    /// <summary>
    /// Unwraps an int option. Precondition: the option must be Some; F# represents None as null, so
    /// io.Value on None throws a NullReferenceException. Callers that filter with OptionIsSome
    /// first meet this precondition.
    /// </summary>
    internal sealed class OptionValue : FSharpFunc<FSharpOption<int>, int>
    {
        internal OptionValue()
        {
        }

        public override int Invoke(FSharpOption<int> io)
        {
            return io.Value;
        }

        internal static readonly OptionValue Instance = new OptionValue();
    }

    internal sealed class OptionIsSome : FSharpFunc<FSharpOption<int>, bool>
    {
        internal OptionIsSome()
        {
        }

        public override bool Invoke(FSharpOption<int> io)
        {
            // None is stored as null in F#, so a null check is the IsSome test; for example Some 0
            // is a non-null object and returns true, while None returns false.
            return io is not null;
        }

        internal static readonly OptionIsSome Instance = new OptionIsSome();
    }

    internal sealed class AbsoluteStartIndexOf : FSharpFunc<Vallavan.Prism.ViewModel.CodeLineViewModel, FSharpOption<int>>
    {
        internal AbsoluteStartIndexOf()
        {
        }

        public override FSharpOption<int> Invoke(Vallavan.Prism.ViewModel.CodeLineViewModel cl)
        {
            // Returns the line's option as it is, so a None start index passes through unchanged
            // and has to be filtered before OptionValue is applied.
            return cl.AbsoluteStartIndex;
        }

        internal static readonly AbsoluteStartIndexOf Instance = new AbsoluteStartIndexOf();
    }

    internal sealed partial class GoToDeclaration : FSharpFunc<Unit, Unit>
    {
        /// <summary>
        /// Captured state for a navigation action: the dialog context, a node array, one
        /// declaration node and a source string, all set in the constructor and kept as given.
        /// </summary>
        public AppWorkspaceDialogContext ctx;
        public Vallavan.Prism.Mvvm.Interfaces.ITreeNode[] nodes;
        public Vallavan.Prism.Mvvm.Interfaces.ITreeNode declNode;
        public string source;

        internal GoToDeclaration(
            AppWorkspaceDialogContext ctx,
            Vallavan.Prism.Mvvm.Interfaces.ITreeNode[] nodes,
            Vallavan.Prism.Mvvm.Interfaces.ITreeNode declNode,
            string source
        )
        {
            this.ctx = ctx;
            this.nodes = nodes;
            this.declNode = declNode;
            this.source = source;
        }
    }

    // -- Store names

    internal sealed class ApplyStoreNamesProgress
    {
        /// <summary>
        /// One progress report bound to the operation it updates; a new instance is made for each
        /// report, so later reports never overwrite the values of one still queued.
        /// </summary>
        public OperationViewModel op;
        public ProgressInfo info;

        public ApplyStoreNamesProgress(OperationViewModel op, ProgressInfo info)
        {
            this.op = op;
            this.info = info;
        }

        internal void Invoke()
        {
            // Runs on the UI thread as the posted Action, copying the title first and then the
            // progress value onto op.
            op.DetailTitle = info.Title;
            op.Progress = info.Progress;
        }
    }

    internal sealed partial class StoreNamesProgress : IProgress<ProgressInfo>
    {
        /// <summary>
        /// ctx.window must be a DispatcherObject, because Report casts it; any other window object
        /// would raise an InvalidCastException on the first report.
        /// </summary>
        public AppWorkspaceDialogContext ctx;
        public OperationViewModel op;

        /// <summary>
        /// Called from the job's background thread; the view-model update is posted to the
        /// dispatcher owning ctx.window, so op is only touched on that UI thread. BeginInvoke does not
        /// wait, so reports may land after the job has moved on.
        /// </summary>
        void IProgress<ProgressInfo>.Report(ProgressInfo info)
        {
            ((DispatcherObject)ctx.window).Dispatcher.BeginInvoke(
                new Action(new ApplyStoreNamesProgress(op, info).Invoke),
                Array.Empty<object>()
            );
        }
    }

    /// <summary>
    /// Per-item callback for AsyncSeq.iter; each item is Unit, so it returns null, the F#
    /// representation of unit, and does nothing else.
    /// </summary>
    internal sealed class IgnoreStoreName : FSharpFunc<Unit, Unit>
    {
        internal IgnoreStoreName()
        {
        }

        public override Unit Invoke(Unit _arg1)
        {
            return null;
        }

        internal static readonly IgnoreStoreName Instance = new IgnoreStoreName();
    }

    /// <summary>
    /// Last step of the store-names async: given an activation context, it completes that context
    /// successfully with unit (null) at once.
    /// </summary>
    internal sealed class StoreNamesReturnUnit : FSharpFunc<AsyncActivation<Unit>, AsyncReturn>
    {
        internal StoreNamesReturnUnit()
        {
        }

        public override AsyncReturn Invoke(AsyncActivation<Unit> ctxt)
        {
            return AsyncActivation<Unit>.Success(ctxt, null);
        }

        internal static readonly StoreNamesReturnUnit Instance = new StoreNamesReturnUnit();
    }

    /// <summary>
    /// Continuation handed to Bind as binder: once the sequence has been drained it yields an async
    /// that only returns unit, so the overall result carries no data.
    /// </summary>
    internal sealed class StoreNamesReturnUnitAsync : FSharpFunc<Unit, FSharpAsync<Unit>>
    {
        internal StoreNamesReturnUnitAsync()
        {
        }

        public override FSharpAsync<Unit> Invoke(Unit _arg1)
        {
            return AsyncPrimitives.MakeAsync<Unit>(StoreNamesReturnUnit.Instance);
        }

        internal static readonly StoreNamesReturnUnitAsync Instance = new StoreNamesReturnUnitAsync();
    }

    /// <summary>
    /// Bind step of the async: when started with an activation context it runs computation, passes
    /// its unit result to binder and continues with the async binder returns. Both are stored as
    /// fields so this step can be built before the activation context exists.
    /// </summary>
    internal sealed class BindStoreNames : FSharpFunc<AsyncActivation<Unit>, AsyncReturn>
    {
        public FSharpAsync<Unit> computation;
        public FSharpFunc<Unit, FSharpAsync<Unit>> binder;

        internal BindStoreNames(FSharpAsync<Unit> computation, FSharpFunc<Unit, FSharpAsync<Unit>> binder)
        {
            this.computation = computation;
            this.binder = binder;
        }

        public override AsyncReturn Invoke(AsyncActivation<Unit> ctxt)
        {
            return AsyncPrimitives.Bind<Unit, Unit>(ctxt, computation, binder);
        }
    }

    internal sealed class SaveStoreNames : FSharpFunc<Unit, FSharpAsync<Unit>>
    {
        public AppWorkspaceDialogContext ctx;
        public FileInfo fileInfo;
        public OperationViewModel op;

        internal SaveStoreNames(AppWorkspaceDialogContext ctx, FileInfo fileInfo, OperationViewModel op)
        {
            this.ctx = ctx;
            this.fileInfo = fileInfo;
            this.op = op;
        }

        public override FSharpAsync<Unit> Invoke(Unit unitVar)
        {
            // The title is set at once when this continuation is invoked, before the returned
            // async starts running.
            op.GeneralTitle = "Saving Store Names";
            // A fresh progress sink per run holding ctx and op, so reports from the routine reach
            // only this operation's view model.
            IProgress<ProgressInfo> progress = new StoreNamesProgress(ctx, op);
            // AsyncSeq.iter pulls the whole sequence and calls IgnoreStoreName for each item; the
            // routine's work happens as items are pulled, and this async completes only when the
            // sequence ends or fails.
            FSharpAsync<Unit> saving = AsyncSeq.iter<Unit>(
                IgnoreStoreName.Instance,
                Developer.resolveStoreNamesAsync(ctx.workspace.Application, fileInfo, ctx.objectStore, ctx.workspace.SymbolIndex, progress)
            );
            FSharpFunc<Unit, FSharpAsync<Unit>> finish = StoreNamesReturnUnitAsync.Instance;
            // MakeAsync wraps BindStoreNames so the bind runs when the returned async is started;
            // an exception from the sequence leaves through Bind and the finish step is not
            // reached.
            return AsyncPrimitives.MakeAsync<Unit>(new BindStoreNames(saving, finish));
        }
    }

    /// <summary>
    /// Holds the context and target file until an OperationViewModel is supplied.
    /// </summary>
    internal sealed class SaveStoreNamesOperation
    {
        public AppWorkspaceDialogContext ctx;
        public FileInfo fileInfo;

        public SaveStoreNamesOperation(AppWorkspaceDialogContext ctx, FileInfo fileInfo)
        {
            this.ctx = ctx;
            this.fileInfo = fileInfo;
        }

        internal FSharpAsync<Unit> Invoke(OperationViewModel op)
        {
            // Passes all three values to dqv and returns its async unchanged.
            return AppWorkspaceDialogs.dqv(ctx, fileInfo, op);
        }
    }

    // -- Store usages

    internal sealed class ApplyStoreUsagesProgress
    {
        /// <summary>
        /// Same role as ApplyStoreNamesProgress, one new instance per store-usage report.
        /// </summary>
        public OperationViewModel op;
        public ProgressInfo info;

        public ApplyStoreUsagesProgress(OperationViewModel op, ProgressInfo info)
        {
            this.op = op;
            this.info = info;
        }

        internal void Invoke()
        {
            op.DetailTitle = info.Title;
            op.Progress = info.Progress;
        }
    }

    internal sealed partial class StoreUsagesProgress : IProgress<ProgressInfo>
    {
        /// <summary>
        /// As with StoreNamesProgress, ctx.window must be a DispatcherObject for the cast in Report
        /// to succeed.
        /// </summary>
        public AppWorkspaceDialogContext ctx;
        public OperationViewModel op;

        /// <summary>
        /// Called from the job's background thread; the view-model update is posted to the
        /// dispatcher owning ctx.window, so op is only touched on that UI thread. BeginInvoke does not
        /// wait, so reports may land after the job has moved on.
        /// </summary>
        void IProgress<ProgressInfo>.Report(ProgressInfo info)
        {
            ((DispatcherObject)ctx.window).Dispatcher.BeginInvoke(
                new Action(new ApplyStoreUsagesProgress(op, info).Invoke),
                Array.Empty<object>()
            );
        }
    }

    /// <summary>
    /// Unit item callback for draining the store-usage sequence; returns null as unit.
    /// </summary>
    internal sealed class IgnoreStoreUsage : FSharpFunc<Unit, Unit>
    {
        internal IgnoreStoreUsage()
        {
        }

        public override Unit Invoke(Unit _arg1)
        {
            return null;
        }

        internal static readonly IgnoreStoreUsage Instance = new IgnoreStoreUsage();
    }

    /// <summary>
    /// Completes the activation context with unit (null) as the final step of the store-usages
    /// async.
    /// </summary>
    internal sealed class StoreUsagesReturnUnit : FSharpFunc<AsyncActivation<Unit>, AsyncReturn>
    {
        internal StoreUsagesReturnUnit()
        {
        }

        public override AsyncReturn Invoke(AsyncActivation<Unit> ctxt)
        {
            return AsyncActivation<Unit>.Success(ctxt, null);
        }

        internal static readonly StoreUsagesReturnUnit Instance = new StoreUsagesReturnUnit();
    }

    /// <summary>
    /// Binder for BindStoreUsages; it wraps StoreUsagesReturnUnit so the result after draining is
    /// plain unit.
    /// </summary>
    internal sealed class StoreUsagesReturnUnitAsync : FSharpFunc<Unit, FSharpAsync<Unit>>
    {
        internal StoreUsagesReturnUnitAsync()
        {
        }

        public override FSharpAsync<Unit> Invoke(Unit _arg1)
        {
            return AsyncPrimitives.MakeAsync<Unit>(StoreUsagesReturnUnit.Instance);
        }

        internal static readonly StoreUsagesReturnUnitAsync Instance = new StoreUsagesReturnUnitAsync();
    }

    /// <summary>
    /// Runs computation and then continues with the async that binder returns, just as
    /// BindStoreNames does.
    /// </summary>
    internal sealed class BindStoreUsages : FSharpFunc<AsyncActivation<Unit>, AsyncReturn>
    {
        public FSharpAsync<Unit> computation;
        public FSharpFunc<Unit, FSharpAsync<Unit>> binder;

        internal BindStoreUsages(FSharpAsync<Unit> computation, FSharpFunc<Unit, FSharpAsync<Unit>> binder)
        {
            this.computation = computation;
            this.binder = binder;
        }

        public override AsyncReturn Invoke(AsyncActivation<Unit> ctxt)
        {
            return AsyncPrimitives.Bind<Unit, Unit>(ctxt, computation, binder);
        }
    }

    internal sealed class SaveStoreUsages : FSharpFunc<Unit, FSharpAsync<Unit>>
    {
        public AppWorkspaceDialogContext ctx;
        public FileInfo fileInfo;
        public OperationViewModel op;

        internal SaveStoreUsages(AppWorkspaceDialogContext ctx, FileInfo fileInfo, OperationViewModel op)
        {
            this.ctx = ctx;
            this.fileInfo = fileInfo;
            this.op = op;
        }

        public override FSharpAsync<Unit> Invoke(Unit unitVar)
        {
            // Same order as SaveStoreNames.Invoke, with findStoreUsagesAsync as the routine: the
            // title is set when called, then a StoreUsagesProgress sink is created, then the
            // sequence is drained and bound to the unit step.
            op.GeneralTitle = "Saving Store Usages";
            IProgress<ProgressInfo> progress = new StoreUsagesProgress(ctx, op);
            // Every item is pulled and ignored; only the side effects of enumeration and the
            // progress reports matter.
            FSharpAsync<Unit> saving = AsyncSeq.iter<Unit>(
                IgnoreStoreUsage.Instance,
                Developer.findStoreUsagesAsync(ctx.workspace.Application, fileInfo, ctx.objectStore, ctx.workspace.SymbolIndex, progress)
            );
            FSharpFunc<Unit, FSharpAsync<Unit>> finish = StoreUsagesReturnUnitAsync.Instance;
            // An exception from findStoreUsagesAsync's sequence propagates through the bind, so
            // the unit step runs only after a full drain.
            return AsyncPrimitives.MakeAsync<Unit>(new BindStoreUsages(saving, finish));
        }
    }

    /// <summary>
    /// Holds the context and target file until an OperationViewModel is supplied.
    /// </summary>
    internal sealed class SaveStoreUsagesOperation
    {
        public AppWorkspaceDialogContext ctx;
        public FileInfo fileInfo;

        public SaveStoreUsagesOperation(AppWorkspaceDialogContext ctx, FileInfo fileInfo)
        {
            this.ctx = ctx;
            this.fileInfo = fileInfo;
        }

        internal FSharpAsync<Unit> Invoke(OperationViewModel op)
        {
            // Passes all three values to dqw and returns its async unchanged.
            return AppWorkspaceDialogs.dqw(ctx, fileInfo, op);
        }
    }

    // -- Navigation handlers

    internal sealed class GoToPositionHandler
    {
        /// <summary>
        /// Wraps an F# function from int to bool so it can be bound to a .NET delegate through
        /// Invoke.
        /// </summary>
        public FSharpFunc<int, bool> goToPosition;

        public GoToPositionHandler(FSharpFunc<int, bool> goToPosition)
        {
            this.goToPosition = goToPosition;
        }

        internal bool Invoke(int position)
        {
            // The bool result comes straight from goToPosition; this handler adds no checking of
            // its own.
            return goToPosition.Invoke(position);
        }
    }

    internal sealed class GoToPrismPathHandler
    {
        /// <summary>
        /// Wraps an F# function that takes a Result of PrismPath or Exception and returns bool.
        /// </summary>
        public FSharpFunc<FSharpResult<PrismPath, Exception>, bool> goToPrismPath;

        public GoToPrismPathHandler(FSharpFunc<FSharpResult<PrismPath, Exception>, bool> goToPrismPath)
        {
            this.goToPrismPath = goToPrismPath;
        }

        internal bool Invoke(FSharpResult<PrismPath, Exception> path)
        {
            // The Result is passed on unchanged, so the Ok path and the Error exception case both
            // reach goToPrismPath, which alone decides the bool.
            return goToPrismPath.Invoke(path);
        }
    }
}
