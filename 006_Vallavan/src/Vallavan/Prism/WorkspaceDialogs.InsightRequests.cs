using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Collections.Immutable;
using System.Globalization;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Input;
using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Control;
using Microsoft.FSharp.Core;
using Vallavan.Graph;
using Vallavan.Index.Symbol;
using Vallavan.License;
using FlowDirection = Vallavan.License.FlowDirection;
using Vallavan.Prism.Mvvm.ViewModels.History;
using Vallavan.Prism.Mvvm.ViewModels.Operation;
using Vallavan.Prism.Mvvm.ViewModels.Pages;
using Vallavan.Prism.Mvvm.ViewModels.Windows;
using Vallavan.Prism.ViewModel;
using Vallavan.Services.FeatureTelemetry;
using Vallavan.Workspace;
using MenuItem = System.Windows.Controls.MenuItem;
using PrismPath = Vallavan.Syntax.PrismPath.PrismPath;

namespace Vallavan.Prism;

public static partial class WorkspaceDialogs
{
    /// <summary>
    /// Marks the insights of the given hits as requested and fetches those that are not yet known,
    /// provided a graph service with a loaded graph index is active.
    /// </summary>
    internal static Task RequestInsightsAsync(WorkspaceDialogContext ctx, WorkspaceSymbolIndex symbols, ConcurrentDictionary<(int, int), FSharpList<SearchPaletteInsight>> knownInsights, ConcurrentDictionary<(int, int), string> knownCycleNames, Dictionary<(int, int), DeclarationStaticAnalysisViewModel> analyses, IReadOnlyList<SearchPaletteHit> hits, CancellationToken ct)
    {
        FSharpOption<ICodeGraphService> activeGraphService = ctx.Session.ActiveGraphService;
        if (activeGraphService != null)
        {
            ICodeGraphService graphService = activeGraphService.Value;
            if (graphService.GraphIndex != null)
            {
                WorkspaceCodeGraphIndex graphIndex = graphService.GraphIndex.Value;
                // Only hits picked by PendingInsightChooser are considered. Every one of them is
                // marked requested, including those whose insights are already in knownInsights.
                FSharpList<Tuple<SearchPaletteInsights, (int, int)>> pending = SeqModule.ToList(SeqModule.Choose(PendingInsightChooser.Instance, hits));
                foreach (Tuple<SearchPaletteInsights, (int, int)> entry in pending)
                {
                    entry.Item1.IsRequested = true;
                }
                // Only the subset whose key is missing from knownInsights needs fetching. Both
                // lists are passed on, so already-known entries can still be handled alongside the
                // fetched ones.
                FSharpList<Tuple<SearchPaletteInsights, (int, int)>> unknown = ListModule.Filter(new UnknownInsightFilter(knownInsights), pending);
                return RequestUnknownInsightsAsync(ctx, symbols, knownInsights, knownCycleNames, analyses, ct, graphService, graphIndex, pending, unknown);
            }
        }
        // Without an active graph service or a loaded graph index, nothing is marked requested and
        // the returned task is already complete.
        return Task.CompletedTask;
    }

    /// <summary>
    /// Remembers the usage figure of a declaration and shows it on its insights row.
    /// </summary>
    internal static void RememberUsage(ConcurrentDictionary<string, (SearchPaletteUsage, string)> knownUsages, SearchPaletteInsights insights, PrismPath path, SearchPaletteUsage usage, string toolTip)
    {
        // This is keyed by the path's URI string, so a later figure for the same declaration
        // replaces the earlier one.
        knownUsages[path.UriString] = new ValueTuple<SearchPaletteUsage, string>(usage, toolTip);
        // FadeIn is set before the tooltip and usage are assigned to the row.
        insights.FadeIn = true;
        insights.UsageToolTip = toolTip;
        insights.Usage = usage;
    }

    /// <summary>
    /// Requests the insights of the hits and, for each hit whose usage is still pending,
    /// its usage metrics. Completes once all of these have completed.
    /// </summary>
    internal static Task RequestInsightsAndUsagesAsync(WorkspaceDialogContext ctx, WorkspaceSymbolIndex symbols, ConcurrentDictionary<(int, int), FSharpList<SearchPaletteInsight>> knownInsights, ConcurrentDictionary<(int, int), string> knownCycleNames, ConcurrentDictionary<string, (SearchPaletteUsage, string)> knownUsages, Dictionary<(int, int), DeclarationStaticAnalysisViewModel> analyses, TimeSpan usagesPause, TimeSpan usagesTimeLimit, IReadOnlyList<SearchPaletteHit> hits, CancellationToken ct)
    {
        // The usages still pending are chosen against knownUsages as it stands now, before any
        // insight or usage request starts.
        FSharpList<Tuple<SearchPaletteHit, SearchPaletteInsights, PrismPath>> usagesPending = SeqModule.ToList(SeqModule.Choose(new PendingUsageChooser(knownUsages), hits));
        Task insightsTask = RequestInsightsAsync(ctx, symbols, knownInsights, knownCycleNames, analyses, hits, ct);
        List<Task> tasks = new List<Task> { insightsTask };
        foreach (Tuple<SearchPaletteHit, SearchPaletteInsights, PrismPath> entry in usagesPending)
        {
            SearchPaletteInsights insights = entry.Item2;
            // The hit is flagged as requested before its measurement starts, and this happens for
            // each pending hit in turn.
            insights.IsRequested = true;
            tasks.Add(MeasureUsagesAsync(ctx, symbols, knownUsages, usagesPause, usagesTimeLimit, insights, entry.Item1.Name, entry.Item3, ct));
        }
        // This completes only when the insights request and every usage measurement have finished.
        // It faults if any of them faults. With no usages pending, it waits on the insights
        // request alone.
        return Task.WhenAll(tasks);
    }

    /// <summary>
    /// Maps the target of a palette hit onto the telemetry event recorded when it is opened,
    /// or <c>ValueNone</c> when there is none.
    /// </summary>
    /// <param name="target">The target of the palette hit.</param>
    internal static FSharpValueOption<TelemetryEventKind> TelemetryKindOf(object target)
    {
        // The checks run in order and the first match wins. The general ICommand check comes after
        // the more specific target kinds.
        if (target is QualifiedObjectReference)
        {
            return FSharpValueOption<TelemetryEventKind>.NewValueSome(TelemetryEventKind.SearchPaletteOpenedObject);
        }
        if (target is PrismPath)
        {
            return FSharpValueOption<TelemetryEventKind>.NewValueSome(TelemetryEventKind.SearchPaletteOpenedMember);
        }
        if (target is HistoryItemViewModel)
        {
            return FSharpValueOption<TelemetryEventKind>.NewValueSome(TelemetryEventKind.SearchPaletteOpenedRecent);
        }
        if (target is PrismPageKind)
        {
            return FSharpValueOption<TelemetryEventKind>.NewValueSome(TelemetryEventKind.SearchPaletteOpenedPage);
        }
        if (target is SettingEntry)
        {
            return FSharpValueOption<TelemetryEventKind>.NewValueSome(TelemetryEventKind.SearchPaletteOpenedSetting);
        }
        if (target is MenuItem || target is FeatureCommand)
        {
            return FSharpValueOption<TelemetryEventKind>.NewValueSome(TelemetryEventKind.SearchPaletteOpenedCommand);
        }
        if (target is SearchPaletteCodeSearch)
        {
            return FSharpValueOption<TelemetryEventKind>.NewValueSome(TelemetryEventKind.SearchPaletteOpenedTextSearch);
        }
        if (target is PaletteAction paletteAction)
        {
            // Only CopyPath gets its own event. Every other PaletteAction is recorded as opening a
            // line.
            if (!(paletteAction is PaletteAction.CopyPath))
            {
                return FSharpValueOption<TelemetryEventKind>.NewValueSome(TelemetryEventKind.SearchPaletteOpenedLine);
            }
            return FSharpValueOption<TelemetryEventKind>.NewValueSome(TelemetryEventKind.SearchPaletteOpenedCopyPath);
        }
        if (target is ICommand)
        {
            return FSharpValueOption<TelemetryEventKind>.NewValueSome(TelemetryEventKind.SearchPaletteOpenedCommand);
        }
        // Targets of any other type record no telemetry.
        return FSharpValueOption<TelemetryEventKind>.ValueNone;
    }

    /// <summary>
    /// Marks the palette as opened, records the telemetry event of the hit's target, if any,
    /// and navigates to the hit.
    /// </summary>
    internal static Task OpenHitAsync(WorkspaceDialogContext ctx, FSharpFunc<PrismPath, FSharpAsync<bool>> goToPrismPath, FSharpFunc<int, bool> goToPosition, FSharpRef<bool> opened, SearchPaletteHit hit)
    {
        // The flag is set before telemetry and navigation. It stays true even if navigation later
        // fails or returns false.
        opened.contents = true;
        FSharpValueOption<TelemetryEventKind> fSharpValueOption = TelemetryKindOf(hit.Target);
        if (fSharpValueOption.IsValueSome)
        {
            TelemetryEventKind value = fSharpValueOption.Value;
            FeatureTelemetry.Trigger(value, FSharpOption<WorkspaceId>.Some(ctx.WorkspaceId), null, null);
        }
        return NavigateToHitAsync(ctx, goToPrismPath, goToPosition, hit);
    }

    /// <summary>
    /// The search window's title, naming the full query once one is entered.
    /// </summary>
    internal static string SearchWindowTitle(SearchPaletteViewModel viewModel, Unit _unitVar0)
    {
        string value = viewModel.FullQuery;
        // Only an empty query gives the bare title. A null query falls through and yields "Search:
        // ", because concatenating null adds nothing.
        if (value != null && value.Length == 0)
        {
            return "Search";
        }
        return "Search: " + value;
    }

    /// <summary>
    /// The Find Usages title: the number of usages shown once completed, the number found so far
    /// while running, or the declaration being searched while nothing is found yet.
    /// </summary>
    internal static string FindUsagesTitle(string declTitle, int usageCount, bool completed)
    {
        // Only a count of exactly 1 is singular, so 0 gives "usages". For example, 3 completed
        // gives "Showing 3 usages of X".
        string text = ((usageCount == 1) ? "usage" : "usages");
        string text2 = text;
        if (completed)
        {
            // The invariant culture keeps the digits free of culture-specific formatting.
            return string.Concat("Showing ", usageCount.ToString(null, CultureInfo.InvariantCulture), " ", text2, " of ", declTitle);
        }
        // While running with no usages found yet, the title names the declaration instead of a
        // count of 0.
        if (usageCount > 0)
        {
            return string.Concat("Found ", usageCount.ToString(null, CultureInfo.InvariantCulture), " ", text2, " of ", declTitle);
        }
        return "Find usages of " + declTitle;
    }

    /// <summary>
    /// Updates the operation strip's title from the current state of the usages search.
    /// </summary>
    internal static void UpdateOperationTitle(OperationViewModel operationViewModel, string declTitle, FindUsagesDataflow findUsagesDataflow, Unit _unitVar0)
    {
        // IsCompletedSuccessfully is false for a faulted or cancelled search, so those keep the
        // "Found" or "Find usages of" wording.
        operationViewModel.Title = FindUsagesTitle(declTitle, findUsagesDataflow.inner.UsageCount, findUsagesDataflow.inner.Completion.IsCompletedSuccessfully);
    }

    /// <summary>
    /// Submits the result tree to the flow-search results.
    /// </summary>
    internal static FSharpAsync<Unit> ShowFlowSearchResults(WorkspaceDialogContext ctx, FlowSearchResultsViewModel flowSearchResultsViewModel, ImmutableArray<TreeNodeView<GraphDataViewModel>> items, Unit _unitVar0)
    {
        // Delay defers the submission until the returned async is run. Building it has no effect
        // by itself.
        return ExtraTopLevelOperators.DefaultAsyncBuilder.Delay(new FlowSearchResultsSubmission(ctx, flowSearchResultsViewModel, items));
    }

    /// <summary>
    /// Warms the graph view of a single declaration on demand.
    /// </summary>
    internal static FSharpFunc<A, FSharpAsync<Unit>> DeclarationGraphWarmup<A>(WorkspaceDialogContext ctx, FSharpOption<int> limit, FlowDirection direction, int declNodeId, TelemetryEventKind telemetryKind)
    {
        // Nothing is warmed here. The work happens only when the returned function is applied and
        // its async is run.
        return new DeclarationGraphWarmer<A>(ctx, limit, direction, declNodeId, telemetryKind);
    }
}
