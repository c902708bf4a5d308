/*
 * Builds the Object Sweep report as an F# async computation. It keeps the object references that
 * pass the session's search filter and opens a progress window that shares a linked cancellation
 * source with the run. It also reads the non-default settings and, if enabled, git state, then
 * hands everything to buildReportAsync. The window and the settings snapshot are set up as soon as
 * asyncRun is called, while system info capture and the code graph wait happen only when the
 * returned computation runs.
 */
using System;
using System.Diagnostics;
using System.Linq;
using System.Threading;
using System.Windows;
using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Control;
using Microsoft.FSharp.Core;
using Vallavan.Prism.ViewModel;
using Vallavan.Prism.Mvvm.Helpers.Bindings;
using Vallavan.Prism.Mvvm.ViewModels.Windows;
using Vallavan.Syntax;

namespace Vallavan.Prism
{
    /// <summary>
    /// Computes the contents of the Object Sweep report.
    /// </summary>
    public static partial class ObjectSweep
    {
        public static FSharpAsync<ObjectSweepReport>
        asyncRun(WorkspaceDialogContext ctx, ObjectSweepOptions options, CancellationToken cancellationToken)
        {
            var builder = ExtraTopLevelOperators.DefaultAsyncBuilder;
            var symbols = ctx.WorkspaceService.Symbols;
            var filterExpr = ctx.Session.ObjectIndex.Filter.SearchExpression;
            var filter = ctx.Session.ObjectIndex.Filter.SearchFilter;
            var reportTitle = string.IsNullOrWhiteSpace(filterExpr)
                ? "Object Sweep"
                : $"Object Sweep ({filterExpr})";
            // Cancelling the caller's token cancels the sweep as closing its window does.
            var cts = CancellationTokenSource.CreateLinkedTokenSource(cancellationToken);
            var progress = new ProgressDialogViewModel(reportTitle, "Opening objects...", cts);
            var selected = ObjectSweepReportModule.select(
                options.Sample,
                symbols.ObjectReferences
                    .Select(qoref =>
                    {
                        var found = symbols.TryIdAndName(qoref);
                        // A reference with no resolved id and name gets the placeholder id -1 and
                        // an empty name instead of being dropped.
                        var idAndName = found.IsSome ? found.Value : new IdAndName(-1, "");
                        return Tuple.Create(qoref, idAndName);
                    })
                    .Where(pair => pair.Item2.Id == -1 || filter.Accept(pair.Item2.Id, pair.Item2.Name)));
            // The progress total is the length of the selection made with options.Sample, not the
            // count of all references.
            progress.SetTotal((uint)selected.Length);

            Window win = ctx.Windows.GetWindow(PrismWindowKind.ObjectSweepWindow);
            win.Owner = ctx.OwnerWindow;
            // Closing the window cancels the sweep only while progress has not completed, so
            // closing a finished report leaves the token alone.
            win.Closing += (sender, e) =>
            {
                var p = progress.Progress;
                if (!p.HasCompleted)
                    cts.Cancel();
            };
            win.DataContext = progress;
            win.Show();

            var settings = ExtraTopLevelOperators.CreateDictionary(
                                PrismSettings.Instance.NonDefaultSettings());

            // Left null means no git state; it is set only for a workspace on disk with the git
            // option on.
            FSharpOption<ObjectSweepGitState> git = null;
            var workspacePath = ctx.Workspace.WorkspaceSource.WorkspacePath;
            if (workspacePath != null
                && options.Git)
                git = gitState(workspacePath.Value.Value);

            // Both branches are delayed, so the progress label is set and system info is captured
            // only when the computation runs. After systemInfoAsync the code awaits switchToUI
            // before returning the lines.
            var systemInfoComputation = options.SystemInfo
                ? builder.Delay(FuncConvert.FromFunc((Unit unit) =>
                    {
                        progress.Label = "Capturing system info...";
                        return builder.Bind(systemInfoAsync(), FuncConvert.FromFunc((FSharpList<string> lines) =>
                            builder.Bind(UIThreadExtensions.switchToUI(), FuncConvert.FromFunc((Unit resumed) =>
                                builder.Return(FSharpOption<FSharpList<string>>.Some(lines))))));
                    }))
                : builder.Delay(FuncConvert.FromFunc((Unit unit) =>
                    builder.Return(FSharpOption<FSharpList<string>>.None)));

            // The stopwatch starts before the code graph wait, so its timing includes that wait.
            return builder.Bind(systemInfoComputation, FuncConvert.FromFunc((FSharpOption<FSharpList<string>> systemInfo) =>
            {
                var bindingMetricsListener = BindingFailureListener.Start();
                progress.Label = "Waiting for the code graph";
                var sw = Stopwatch.StartNew();
                // The wait uses the linked token, so closing the window also cancels it.
                var codeGraphLoaded =
                    waitForCodeGraphAsync(
                        ctx.Session.WorkspaceCodeGraph,
                        cts.Token);
                return buildReportAsync(
                    ctx,
                    options,
                    cts,
                    symbols,
                    filterExpr,
                    progress,
                    selected,
                    win,
                    settings,
                    git,
                    systemInfo,
                    bindingMetricsListener,
                    sw,
                    codeGraphLoaded);
            }));
        }
    }
}
