/*
 * Wraps Task-based workflows as F# async values and uses them for three workspace actions: saving
 * an OnPrem usages CSV, saving one symbol's object as XML, and dumping the symbol index to a
 * directory. The CSV and dump entry points collect a target, enqueue an operation view model for
 * progress, then await a private worker that does the work and reveals the output in the file
 * explorer. The XML save runs inline without an operation. Failures of the CSV and XML saves are
 * reported through the app's notifications, and the CSV worker also rethrows.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.ExceptionServices;
using System.Threading.Tasks;
using Microsoft.FSharp.Control;
using Microsoft.FSharp.Core;
using Vallavan.Basis;
using Vallavan.Index;
using Vallavan.Index.Symbol;
using Vallavan.Prism.GUI;
using Vallavan.Prism.Mvvm.ViewModels.Operation;
using Vallavan.Prism.Mvvm.ViewModels.Tree;
using Vallavan.Prism.Reporting;
using Vallavan.Prism.ViewModel;
using Vallavan.Xform;

namespace Vallavan.Prism
{
    public static partial class WorkspaceDialogs
    {
        /// <summary>
        /// Delay defers calling body until the returned async is run, so each run starts a fresh
        /// task instead of sharing one created when Run is called.
        /// </summary>
        private static FSharpAsync<Unit> Run(Func<Task> body) =>
            ExtraTopLevelOperators.DefaultAsyncBuilder.Delay(
                FuncConvert.FromFunc<Unit, FSharpAsync<Unit>>(_ => FSharpAsync.AwaitTask(body())));

        /// <summary>
        /// Starts the F# computation as a Task with default options and no cancellation token, so
        /// it can be awaited inside the async lambdas.
        /// </summary>
        private static Task<T> Await<T>(FSharpAsync<T> computation) =>
            FSharpAsync.StartAsTask(computation, null, null);

        /// Saves a CSV listing OnPrem customizations referenced by extension
        /// (tableextension, pageextension) and codeunit Event-subscriber objects,
        /// asynchronously, then reveals it in the system file explorer.
        public static FSharpAsync<Unit> reportOnPremUsages(WorkspaceDialogContext ctx) =>
            Run(async () =>
            {
                var browser = new IntegratedFileDialog();
                browser.Title = "Save report";
                browser.Filter = IO.Csv;
                browser.FileName = "onprem-usages.csv";

                // If the dialog returns false, nothing else happens: no notification, operation or
                // file.
                if (browser.ShowDialog(ctx.Owner))
                {
                    NotificationViewModelMapExtensions.Info(
                        ctx.App.Notifications,
                        "OnPrem Usages",
                        FSharpOption<string>.Some($"Report started: {browser.FileName}"),
                        null, null, null, null, null);

                    // The operation is created before the worker so the report's progress callback
                    // has a view model to update.
                    var op = ctx.App.Operations.Enqueue("OnPrem Usages (CSV)", 0, "");

                    var fileInfo = new FileInfo(browser.FileName);

                    await Await(onPremUsagesOperation(ctx, fileInfo, op, AsyncM.empty));
                }
            });

        private static FSharpAsync<Unit> onPremUsagesOperation(WorkspaceDialogContext ctx, FileInfo fileInfo, OperationViewModel op, FSharpAsync<Unit> suspendResume) =>
            Run(async () =>
            {
                op.GeneralTitle = "Saving OnPrem usages (CSV)";

                // The stream factory is a function, so the output file is created only when the
                // report invokes it. Each ProgressInfo is adapted by UIThread.Progress and then
                // copied onto op's titles and progress.
                var options =
                    new OnPremUsagesReport.Options(
                        ctx.App.ActiveGraphService.Value,
                        ctx.App.Symbols,
                        FuncConvert.FromFunc<Stream>(() => IOExtensions.CreateFile(fileInfo.FullName)),
                        suspendResume,
                        UIThread.Progress<ProgressInfo>(FuncConvert.FromAction<ProgressInfo>(x =>
                        {
                            op.Title = $"Saving OnPrem usages (CSV): {x.Title}";
                            op.DetailTitle = x.Title;
                            op.Progress = x.Progress;
                        })),
                        ctx.Decorations);

                try
                {
                    await Await(OnPremUsagesReport.saveCsvAsync(options));

                    // Reached only when the save completes, since any exception jumps to the
                    // catch.
                    Shell.revealInFileExplorer(fileInfo.FullName);
                }
                catch (Exception ex)
                {
                    NotificationViewModelMapExtensions.Error(
                        ctx.App.Notifications,
                        "OnPrem usages report failed",
                        FSharpOption<string>.Some(ex.Message),
                        null, null, null, null, null);
                    // Rethrows with the original stack trace preserved, so reportOnPremUsages and
                    // its caller fault too after the error notification.
                    ExceptionDispatchInfo.Capture(ex).Throw();
                }
            });

        public static FSharpAsync<Unit> saveVisibleObject(WorkspaceDialogContext ctx, int sym) =>
            Run(async () =>
            {
                var browser = new IntegratedFileDialog();
                browser.Title = "Save Object AST";
                browser.Filter = IO.Xml;
                // The default name is the first workspace file's FilenameRoot plus the XML
                // extension.
                browser.FileName = $"{ctx.App.Workspace.Files[0].FilenameRoot}{Ext.Xml}";

                if (browser.ShowDialog(ctx.Owner))
                {
                    var fileInfo = new FileInfo(browser.FileName);

                    try
                    {
                        // The object is fetched from the symbol index and its Item converted to
                        // XML and saved to the chosen file; errors are only notified, not
                        // rethrown.
                        var noInfo = await Await(WorkspaceSymbolIndexExtensions.GetObject(ctx.App.Symbols, sym));
                        XmlXform.ToXml(noInfo.Item).Save(fileInfo);
                    }
                    catch (Exception ex)
                    {
                        NotificationViewModelMapExtensions.Error(
                            ctx.App.Notifications,
                            "Save Object AST failed",
                            FSharpOption<string>.Some(ex.Message),
                            null, null, null, null, null);
                    }
                }
            });

        public static FSharpAsync<Unit> dumpSymbolIndex(WorkspaceDialogContext ctx, string rawWorkspacePath, int[] filteredObjects, string outputDir) =>
            Run(async () =>
            {
                // All three output flags are set, and the caller's object ids and output directory
                // pass through unchanged.
                var info =
                    new WorkspaceSymbolIndexDumpInfo
                    {
                        RawWorkspacePath = rawWorkspacePath,
                        InputObjectsIds = filteredObjects,
                        OutputDirectory = outputDir,
                        OutputResolvedNodes = true,
                        OutputUnresolvedNodes = true,
                        CollectRawSymbols = true
                    };

                var op = ctx.App.Operations.Enqueue("Dump Symbol Index", 0, "Starting...");

                // No dialog is shown here; the output directory comes from the caller.
                await Await(dumpSymbolIndexOperation(ctx, info, op));
            });

        private static FSharpAsync<Unit> dumpSymbolIndexOperation(WorkspaceDialogContext ctx, WorkspaceSymbolIndexDumpInfo info, OperationViewModel op) =>
            Run(async () =>
            {
                // Progress flows to op through its ProgressHandler; there is no catch, so a failed
                // dump propagates to the caller and skips the reveal.
                await Await(ctx.App.Symbols.DumpAsync(info, op.ProgressHandler));

                Shell.revealInFileExplorer(info.OutputDirectory);
            });

        /// <summary>
        /// Predicate over index-to-node entries that keeps only nodes whose IsVisible is true.
        /// </summary>
        internal static bool isVisibleNode(KeyValuePair<int, ObservableTreeNode> kv) =>
            kv.Value.IsVisible;
    }
}
