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
        /// <summary>
        /// Opens and shows the progress window at once, but the returned async must be started to
        /// produce the report.
        /// </summary>
        public static FSharpAsync<ObjectSweepReport>
        asyncRun(WorkspaceDialogContext ctx, ObjectSweepOptions options)
        {
            var builder = ExtraTopLevelOperators.DefaultAsyncBuilder;
            var symbols = ctx.WorkspaceService.Symbols;
            var filterExpr = ctx.Session.ObjectIndex.Filter.SearchExpression;
            var filter = ctx.Session.ObjectIndex.Filter.SearchFilter;
            var reportTitle = string.IsNullOrWhiteSpace(filterExpr)
                ? "Object Sweep"
                : $"Object Sweep ({filterExpr})";
            var cts = new CancellationTokenSource();
            var progress = new ProgressDialogViewModel(reportTitle, "Opening objects...", cts);
            var selected = ObjectSweepReportModule.select(
                options.GraphFilter,
                symbols.ObjectReferences
                    .Select(qoref =>
                    {
                        var found = symbols.TryIdAndName(qoref);
                        // An id of -1 with an empty name marks an unresolved reference; the Where
                        // below relies on this value.
                        var idAndName = found.IsSome ? found.Value : new IdAndName(-1, "");
                        return Tuple.Create(qoref, idAndName);
                    })
                    .Where(pair => pair.Item2.Id == -1 || filter.Accept(pair.Item2.Id, pair.Item2.Name)));
            // Counts the selected objects only, after filtering, so the progress total matches the
            // work done.
            progress.SetTotal((uint)selected.Length);

            Window win = ctx.Windows.GetWindow(PrismWindowKind.ObjectSweepWindow);
            win.Owner = ctx.OwnerWindow;
            // Closing the window before progress completes cancels the token shared with the
            // code-graph wait and report building; closing after completion cancels nothing.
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

            // Left null means no git state; it is set only for a file-based workspace URI with the
            // git option on.
            FSharpOption<ObjectSweepGitState> git = null;
            var workspaceUri = ctx.Workspace.WorkspaceSource.WorkspaceUri;
            if (workspaceUri != null
                && options.IncludeGitState
                && workspaceUri.Value.IsFile)
                git = gitState(workspaceUri.Value.LocalPath);

            var systemInfoComputation = options.IncludeSystemInfo
                ? builder.Delay(FuncConvert.FromFunc((Unit unit) =>
                    {
                        progress.Label = "Capturing system info...";
                        // After the system-info lines arrive, execution returns to the UI thread,
                        // because the steps that follow touch the progress view model and window.
                        return builder.Bind(systemInfoAsync(), FuncConvert.FromFunc((FSharpList<string> lines) =>
                            builder.Bind(Typex_Threading.ResumeOnUiThread(), FuncConvert.FromFunc((Unit resumed) =>
                                builder.Return(FSharpOption<FSharpList<string>>.Some(lines))))));
                    }))
                : builder.Delay(FuncConvert.FromFunc((Unit unit) =>
                    builder.Return(FSharpOption<FSharpList<string>>.None)));

            // Everything below runs only when the returned async is started, after the optional
            // system-info step, so listener registration, the stopwatch and the code-graph wait
            // begin then, not when asyncRun is called.
            return builder.Bind(systemInfoComputation, FuncConvert.FromFunc((FSharpOption<FSharpList<string>> systemInfo) =>
            {
                var bindingMetricsListener =
                    BindingDiagnostics
                        .RegisterMetricsListener(IgnoredBindingErrors.Filter);
                progress.Label = "Waiting for the code graph";
                var sw = Stopwatch.StartNew();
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
