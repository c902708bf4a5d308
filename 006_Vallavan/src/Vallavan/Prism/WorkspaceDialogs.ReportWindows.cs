/*
 * Registers two tool windows with a WorkspaceDialogContext and provides commands that write
 * workspace reports to a chosen file. Each window registration supplies a factory, a show action
 * and a register function that returns a CompositeDisposable. Disposing it detaches the window's
 * Closed handler and the presenter subscription. Each report command gives
 * createAndExecuteOperation a title, an async body that writes the file, and a completion step
 * that shows the written path as a success view. The name-resolution, external-dependency and
 * declaration-usage commands also have a preSync step that pairs the operation view model with a
 * snapshot-update async, which the body unpacks and passes to the report.
 */
using System;
using System.IO;
using System.Reactive.Disposables;
using System.Windows;
using Microsoft.FSharp.Control;
using Microsoft.FSharp.Core;
using Vallavan.Basis;
using Vallavan.Prism.Developer;
using Vallavan.Prism.Mvvm.ViewModels.Operation;
using Vallavan.Prism.Reporting;
using Vallavan.Semantics;
using Vallavan.Workspace;

namespace Vallavan.Prism
{
    public static partial class WorkspaceDialogs
    {
		// START: NavigationExplorerWindow

        [CompiledName("RegisterNavigationExplorerWindow")]
        internal static CompositeDisposable registerNavigationExplorerWindow(WorkspaceDialogContext context)
        {
            // NavigationExplorerWindow.Create() runs when this registration method runs, not when
            // the window is shown, and configureOwnedWindow receives its result; the remaining
            // arguments describe how the window is shown and which subscriptions live as long as
            // it does.
            return context.registerWindow(
                id: "NavigationExplorerWindow",
                create: WorkspaceDialogContext.configureOwnedWindow(
                    window: NavigationExplorerWindow.Create(),
                    context: context
                ),
                show: FuncConvert.FromAction(
                    (Window explorerWindow) =>
                    {
                        // Activate follows Show so the window takes focus as well as becoming
                        // visible.
                        explorerWindow.Show();
                        explorerWindow.Activate();
                    }
                ),
                register: FuncConvert.FromFunc((Window explorerWindow) =>
                {
                    // The resulting function only subscribes a handler to the static
                    // CancelSettingsCountChanged event; it is handed to addWindowPresenter, which
                    // decides what handler to attach.
                    var raiseCancelSettingsCountChanged = FuncConvert.FromAction(
                        (EventHandler eventHandler) => CancelSettingsCountChanged += eventHandler
                    );

                    // The handler is created once and kept, because -= only removes a delegate
                    // equal to the one that was added. A fresh delegate in the removal torvalio
                    // would leave the Closed handler attached.
                    var closedDelegate = new EventHandler(ExplorerWindow_Closed);
                    // The add and remove operations are wrapped as F# functions but still capture
                    // this specific window, so they act on the instance passed to register and not
                    // on any other explorer window.
                    FSharpFunc<EventHandler, Unit> addClosedHandler = FuncConvert.FromAction((EventHandler eventDelegate) => explorerWindow.Closed += eventDelegate);
                    FSharpFunc<EventHandler, Unit> removeClosedHandler = FuncConvert.FromAction((EventHandler eventDelegate) => explorerWindow.Closed -= eventDelegate);

                    // The handler is attached before the disposable exists, so
                    // ExplorerWindow_Closed is live from registration until subscription1 is
                    // disposed.
                    addClosedHandler.Invoke(closedDelegate);
                    // Disposal removes the same closedDelegate instance that was added, which is
                    // what lets -= find and detach it.
                    var subscription1 = Disposable.Create(() => removeClosedHandler.Invoke(closedDelegate));
                    var subscription2 = addWindowPresenter(context, explorerWindow, raiseCancelSettingsCountChanged);

                    // Rx's CompositeDisposable disposes every member when it is disposed, so a
                    // single Dispose call both detaches Closed and ends the presenter
                    // subscription.
                    return new CompositeDisposable { subscription1, subscription2 };
                })
            );
        }

        // END: NavigationExplorerWindow



        // START: OutlineWindow

        [CompiledName("RegisterOutlineWindow")]
        internal static CompositeDisposable registerOutlineWindow(WorkspaceDialogContext context)
        {
            // Mirrors the navigation explorer registration with its own id, factory and Closed
            // handler; OutlineWindow.Create() is likewise evaluated when this method runs.
            return context.registerWindow(
                id: "OutlineWindow",
                create: WorkspaceDialogContext.configureOwnedWindow(OutlineWindow.Create(), context),
                show: FuncConvert.FromAction
                (
                    (Window outlineWindow) =>
                    {
                        // As with the explorer, Activate after Show gives the outline window
                        // focus.
                        outlineWindow.Show();
                        outlineWindow.Activate();
                    }
                ),
                register: FSharpFunc<Window, CompositeDisposable>.FromConverter
                (
                    (outlineWindow) =>
                    {
                        // Same role as in the explorer registration: a subscriber to the static
                        // CancelSettingsCountChanged event, passed on to addWindowPresenter.
                        var raiseCancelSettingsCountChanged =
                            FuncConvert.FromAction((EventHandler eventHandler) => CancelSettingsCountChanged += eventHandler);

                        // One delegate instance for OutlineWindow_Closed is kept in a local so the
                        // later removal compares equal to the one that was attached.
                        var closedDelegate = new EventHandler(OutlineWindow_Closed);
                        #region Delegate registration functions

                        // Captures outlineWindow, so the subscription is tied to this window
                        // instance only.
                        FSharpFunc<EventHandler, Unit> addClosedHandler =
                            FuncConvert.FromAction((EventHandler eventDelegate) => outlineWindow.Closed += eventDelegate);

                        FSharpFunc<EventHandler, Unit> removeClosedHandler =
                            FuncConvert.FromAction((EventHandler eventDelegate) => outlineWindow.Closed -= eventDelegate);

                        #endregion

                        // Attaching happens before subscription1 is created, so the handler stays
                        // attached until the returned composite is disposed.
                        addClosedHandler.Invoke(closedDelegate);

                        var subscription1 = Disposable.Create(() => removeClosedHandler.Invoke(closedDelegate));
                        // The presenter subscription is the second member of the composite, so
                        // disposing the composite ends it together with the Closed handler.
                        var subscription2 = addWindowPresenter(context, outlineWindow, raiseCancelSettingsCountChanged);

                        return new CompositeDisposable { subscription1, subscription2 };
                    }
                )
            );
        }
        // END: OutlineWindow



        #region Category viewing

        [CompiledName("ShowCategorizedObjectUsages")]
        public static FSharpAsync<Unit> showCategorizedObjectUsages(WorkspaceDialogContext ctx, FileInfo fileInfo)
        {
            // No preSync step here; the body only needs the workspace symbols, so it does not pair
            // op with a snapshot update.
            return createAndExecuteOperation(
                ctx: ctx,
                title: "Saving categorized object usages (CSV)",
                performAsync: (op) => ExtraTopLevelOperators.DefaultAsyncBuilder.Delay(FuncConvert.FromFunc(() =>
                {
                    // Delay defers this body until the async is started, so the title is set and
                    // the options are built only when the operation actually runs.
                    op.GeneralTitle = "Saving categorized object usages (CSV)";
                    // The options bundle the target path, the workspace symbols and a progress
                    // sink; each ProgressInfo given to that sink is copied onto op.
                    var options = new CategorizedObjectUsagesReport.Options(
                        fileInfo.FullName,
                        ctx.WorkspaceService.Symbols,
                        UIThread.Progress<ProgressInfo>(FuncConvert.FromAction((ProgressInfo x) =>
                        {
                            // For example, a ProgressInfo titled "Writing rows" gives op.Title
                            // "Saving categorized object usages (CSV): Writing rows" and
                            // op.DetailTitle "Writing rows".
                            op.Title = "Saving categorized object usages (CSV)" + ": " + x.Title;
                            op.DetailTitle = x.Title;
                            op.Progress = x.Progress;
                        }))
                    );
                    // Bind runs the continuation only after saveCsvFileAsync finishes; if the save
                    // throws, the exception propagates through the async and the file is not
                    // revealed.
                    return ExtraTopLevelOperators.DefaultAsyncBuilder.Bind(
                        CategorizedObjectUsagesReport.saveCsvFileAsync(options),
                        FuncConvert.FromFunc((Unit unit) =>
                        {
                            // The file is revealed from options.FileName, the same full path that
                            // completed later wraps in a FileView.
                            Shell.revealInFileExplorer(options.FileName);
                            return ExtraTopLevelOperators.DefaultAsyncBuilder.Zero();
                        })
                    );
                })),
                completed: (op) => op.NewSuccessView(new FileView(fileInfo.FullName))
            );
        }



        /// <summary>
        /// Writes object dependencies in CSV form; op is passed as Some, so the report receives the
        /// operation view model along with the workspace service and output target.
        /// </summary>
        [CompiledName("ShowObjectDependencies (CSV)")]
        public static FSharpAsync<Unit> showObjectDependenciesInCsvFile(WorkspaceDialogContext ctx, FileInfo fileInfo)
        {
            return createAndExecuteOperation(
                ctx: ctx,
                title: "Saving object dependencies (CSV)",
                performAsync: (op) => Reports.saveObjectDependenciesAsync(ctx.WorkspaceService, Reports.ReportOutput.NewCsv(fileInfo.FullName), FSharpOption<OperationViewModel>.Some(op)),
                completed: (op) => op.NewSuccessView(new FileView(fileInfo.FullName))
            );
        }

        /// <summary>
        /// Identical to the CSV variant apart from the output kind, which is ReportOutput.NewXml on
        /// the same full path.
        /// </summary>
        [CompiledName("ShowObjectDependencies (XML)")]
        public static FSharpAsync<Unit> showObjectDependenciesInXmlFile(WorkspaceDialogContext ctx, FileInfo fileInfo)
        {
            return createAndExecuteOperation(
                ctx: ctx,
                title: "Saving object dependencies (XML)",
                performAsync: (op) => Reports.saveObjectDependenciesAsync(ctx.WorkspaceService, Reports.ReportOutput.NewXml(fileInfo.FullName), FSharpOption<OperationViewModel>.Some(op)),
                completed: (op) => op.NewSuccessView(new FileView(fileInfo.FullName))
            );
        }



        /// <summary>
        /// preSync builds a tuple of op and an async from UpdateSnapshotAsync with a new progress
        /// from op; performAsync is typed to take exactly that tuple, which it unpacks.
        /// </summary>
        [CompiledName("ShowNameResolution (CSV)")]
        public static FSharpAsync<Unit> showNameResolutionInCsvFile(WorkspaceDialogContext ctx, FileInfo fileInfo)
        {
            return createAndExecuteOperation(
                ctx: ctx,
                title: "Saving object usage name resolution (CSV)",
                preSync: (op) => (op, ctx.WorkspaceService.UpdateSnapshotAsync(op.NewProgress())),
                performAsync: (FSharpFunc<Tuple<OperationViewModel, FSharpAsync<Unit>>, FSharpAsync<Unit>>)
                    FSharpFunc<Tuple<OperationViewModel, FSharpAsync<Unit>>, FSharpAsync<Unit>>.FromConverter
                    (
                        (arg) =>
                        {
                            (OperationViewModel op, FSharpAsync<Unit> snapshotUpdatingAsync) = arg;
                            // The filter argument is None here, whereas the external-dependency
                            // commands pass a predicate on IsExternal; the snapshot-update async
                            // is passed to the report, not awaited in this body.
                            return Reports.saveNameResolutionAsync(ctx.WorkspaceService, FSharpOption<FSharpFunc<DeclarationReference, bool>>.None, Reports.ReportOutput.NewCsv(fileInfo.FullName), snapshotUpdatingAsync, FSharpOption<OperationViewModel>.Some(op));
                        }
                    ),
                completed: (op) => op.NewSuccessView(new FileView(fileInfo.FullName))
            );
        }

        /// <summary>
        /// Same flow as the CSV name-resolution command, differing only in ReportOutput.NewXml.
        /// </summary>
        [CompiledName("ShowNameResolution (XML)")]
        public static FSharpAsync<Unit> showNameResolutionInXmlFile(WorkspaceDialogContext ctx, FileInfo fileInfo)
        {
            return createAndExecuteOperation(
                ctx: ctx,
                title: "Saving object usage name resolution (XML)",
                preSync: (op) => (op, ctx.WorkspaceService.UpdateSnapshotAsync(op.NewProgress())),
                performAsync: (FSharpFunc<Tuple<OperationViewModel, FSharpAsync<Unit>>, FSharpAsync<Unit>>)
                    FSharpFunc<Tuple<OperationViewModel, FSharpAsync<Unit>>, FSharpAsync<Unit>>.FromConverter
                    (
                        (arg) =>
                        {
                            (OperationViewModel op, FSharpAsync<Unit> snapshotUpdatingAsync) = arg;
                            // Again no declaration filter is given, and the snapshot-update async
                            // from preSync goes to the report unchanged.
                            return Reports.saveNameResolutionAsync(ctx.WorkspaceService, FSharpOption<FSharpFunc<DeclarationReference, bool>>.None, Reports.ReportOutput.NewXml(fileInfo.FullName), snapshotUpdatingAsync, FSharpOption<OperationViewModel>.Some(op));
                        }
                    ),
                completed: (op) => op.NewSuccessView(new FileView(fileInfo.FullName))
            );
        }

        /// <summary>
        /// Shares the name-resolution flow, but restricts the report with a predicate on
        /// DeclarationReference.
        /// </summary>
        [CompiledName("ShowExternalDependencies (CSV)")]
        public static FSharpAsync<Unit> showExternalDependenciesInCsvFile(WorkspaceDialogContext ctx, FileInfo fileInfo)
        {
            return createAndExecuteOperation(
                ctx: ctx,
                title: "Saving object usage name resolution (CSV)",
                preSync: (op) => (op, ctx.WorkspaceService.UpdateSnapshotAsync(op.NewProgress())),
                performAsync: (arg) =>
                {
                    (OperationViewModel op, FSharpAsync<Unit> snapshotUpdatingAsync) = arg;
                    // The predicate returns declRef.IsExternal, so the report is given a filter
                    // that accepts a reference only when that property is true.
                    return Reports.saveNameResolutionAsync
                    (
                        ctx.WorkspaceService, FSharpOption<FSharpFunc<DeclarationReference, bool>>.Some(FuncConvert.FromFunc((DeclarationReference declRef) => declRef.IsExternal)),
                        Reports.ReportOutput.NewCsv(fileInfo.FullName), snapshotUpdatingAsync, FSharpOption<OperationViewModel>.Some(op)
                    );
                },
                completed: (op) => op.NewSuccessView(new FileView(fileInfo.FullName))
            );
        }

        /// <summary>
        /// XML counterpart of the external-dependency CSV command, with the same IsExternal
        /// predicate.
        /// </summary>
        [CompiledName("ShowExternalDependencies (XML)")]
        public static FSharpAsync<Unit> showExternalDependenciesInXmlFile(WorkspaceDialogContext ctx, FileInfo fileInfo)
        {
            return createAndExecuteOperation(
                ctx: ctx,
                title: "Saving object usage name resolution (XML)",
                preSync: (op) => (op, ctx.WorkspaceService.UpdateSnapshotAsync(op.NewProgress())),
                performAsync: (arg) =>
                {
                    (OperationViewModel op, FSharpAsync<Unit> snapshotUpdatingAsync) = arg;
                    // Only the output kind differs from the CSV variant; the filter,
                    // snapshot-update async and op are passed the same way.
                    return Reports.saveNameResolutionAsync
                    (
                        ctx.WorkspaceService, FSharpOption<FSharpFunc<DeclarationReference, bool>>.Some(FuncConvert.FromFunc((DeclarationReference declRef) => declRef.IsExternal)),
                        Reports.ReportOutput.NewXml(fileInfo.FullName), snapshotUpdatingAsync, FSharpOption<OperationViewModel>.Some(op)
                    );
                },
                completed: (op) => op.NewSuccessView(new FileView(fileInfo.FullName))
            );
        }



        /// <summary>
        /// Declaration usages follow the same preSync pattern: op is paired with a snapshot-update
        /// async that the report receives.
        /// </summary>
        [CompiledName("ShowDeclarationUsages (CSV)")]
        public static FSharpAsync<Unit> showDeclarationUsagesInCsvFile(WorkspaceDialogContext ctx, FileInfo fileInfo)
        {
            return createAndExecuteOperation(
                ctx: ctx,
                title: "Saving declaration usages (CSV)",
                preSync: (op) => (op, ctx.WorkspaceService.UpdateSnapshotAsync(op.NewProgress())),
                performAsync: (FSharpFunc<Tuple<OperationViewModel, FSharpAsync<Unit>>, FSharpAsync<Unit>>)
                    (FSharpFunc<Tuple<OperationViewModel, FSharpAsync<Unit>>, FSharpAsync<Unit>>.FromConverter)
                    (
                        (arg) =>
                        {
                            (OperationViewModel op, FSharpAsync<Unit> snapshotUpdatingAsync) = arg;
                            // Unlike saveNameResolutionAsync, this report call takes no
                            // declaration filter argument.
                            return Reports.saveDeclarationUsagesAsync(ctx.WorkspaceService, Reports.ReportOutput.NewCsv(fileInfo.FullName), snapshotUpdatingAsync, FSharpOption<OperationViewModel>.Some(op));
                        }
                    ),
                completed: (op) => op.NewSuccessView(new FileView(fileInfo.FullName))
            );
        }

        /// <summary>
        /// XML counterpart of the declaration-usages CSV command.
        /// </summary>
        [CompiledName("ShowDeclarationUsages (XML)")]
        public static FSharpAsync<Unit> showDeclarationUsagesInXmlFile(WorkspaceDialogContext ctx, FileInfo fileInfo)
        {
            return createAndExecuteOperation(
                ctx: ctx,
                title: "Saving declaration usages (XML)",
                preSync: (op) => (op, ctx.WorkspaceService.UpdateSnapshotAsync(op.NewProgress())),
                performAsync: (FSharpFunc<Tuple<OperationViewModel, FSharpAsync<Unit>>, FSharpAsync<Unit>>)
                    (FSharpFunc<Tuple<OperationViewModel, FSharpAsync<Unit>>, FSharpAsync<Unit>>.FromConverter)
                    (
                        (arg) =>
                        {
                            (OperationViewModel op, FSharpAsync<Unit> snapshotUpdatingAsync) = arg;
                            // Passes the same snapshot-update async and op, writing XML to the
                            // chosen full path.
                            return Reports.saveDeclarationUsagesAsync(ctx.WorkspaceService, Reports.ReportOutput.NewXml(fileInfo.FullName), snapshotUpdatingAsync, FSharpOption<OperationViewModel>.Some(op));
                        }
                    ),
                completed: (op) => op.NewSuccessView(new FileView(fileInfo.FullName))
            );
        }



        /// <summary>
        /// Same shape as the categorized-usages command: a deferred body sets the titles, builds
        /// options with a progress sink, saves the CSV and then reveals the file.
        /// </summary>
        [CompiledName("ShowUnreferencedObjects")]
        public static FSharpAsync<Unit> showUnreferencedObjects(WorkspaceDialogContext ctx, FileInfo fileInfo)
        {
            return createAndExecuteOperation(
                ctx: ctx,
                title: "Saving unreferenced objects (CSV)",
                performAsync: (op) => ExtraTopLevelOperators.DefaultAsyncBuilder.Delay(FuncConvert.FromFunc(() =>
                {
                    // This is set when the deferred body starts, before any progress from the
                    // report arrives.
                    op.GeneralTitle = "Saving unreferenced objects (CSV)";
                    var options = new UnreferencedObjectsReport.Options(
                        fileInfo.FullName,
                        ctx.WorkspaceService.Symbols,
                        UIThread.Progress<ProgressInfo>(FuncConvert.FromAction((ProgressInfo x) =>
                        {
                            // The general title is repeated in front of each progress title, for
                            // example "Saving unreferenced objects (CSV): Scanning" for a
                            // ProgressInfo titled "Scanning".
                            op.Title = "Saving unreferenced objects (CSV)" + ": " + x.Title;
                            op.DetailTitle = x.Title;
                            op.Progress = x.Progress;
                        }))
                    );
                    // The reveal step runs only after saveCsvFileAsync succeeds; a failed save
                    // skips it.
                    return ExtraTopLevelOperators.DefaultAsyncBuilder.Bind(
                        UnreferencedObjectsReport.saveCsvFileAsync(options),
                        FuncConvert.FromFunc((Unit unit) =>
                        {
                            // Uses the path stored in options, which is fileInfo.FullName.
                            Shell.revealInFileExplorer(options.FileName);
                            return ExtraTopLevelOperators.DefaultAsyncBuilder.Zero();
                        })
                    );
                })),
                completed: (op) => op.NewSuccessView(new FileView(fileInfo.FullName))
            );
        }

        #endregion
    }
}
