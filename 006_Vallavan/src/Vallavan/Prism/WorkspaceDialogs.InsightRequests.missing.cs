/*
 * Picks out the search palette hits that still wait for insights or usage counts, as F# functions
 * that return Some, or None as null, in the shape that choose and filter take.
 * PendingInsightChooser takes unrequested insight rows that have an (int, int) key;
 * UnknownInsightFilter then drops the keys already in the shared knownInsights;
 * PendingUsageChooser matches usage rows by their path's UriString against knownUsages. Both
 * dictionaries belong to the caller and are only read here. DeclarationGraphWarmer and
 * FlowSearchResultsSubmission store their arguments and, when applied, pass them to
 * performTelemetryFeatureOperation and AddRootNodeAsync.
 */
using System;
using System.Collections.Concurrent;
using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Core;
using Vallavan.Prism.Mvvm.ViewModels.Windows;
using Vallavan.Syntax.PrismPath;

namespace Vallavan.Prism;

// The choices RequestInsightsAsync and RequestInsightsAndUsagesAsync make among the palette's hits.
public static partial class WorkspaceDialogs
{
    /// <summary>A hit whose insights row is keyed by a member and not requested yet, with its key.</summary>
    internal sealed class PendingInsightChooser : FSharpFunc<SearchPaletteHit, FSharpOption<Tuple<SearchPaletteInsights, (int, int)>>>
    {
        /// <summary>
        /// It holds no state, so one shared instance serves every call.
        /// </summary>
        internal static readonly PendingInsightChooser Instance = new PendingInsightChooser();

        /// <summary>
        /// Returning null means F# None. Example: an unrequested row with Key (3, 7) gives
        /// Some(insights, (3, 7)); a null Insights, a row already requested, or a Key that is not
        /// an (int, int) gives None.
        /// </summary>
        public override FSharpOption<Tuple<SearchPaletteInsights, (int, int)>> Invoke(SearchPaletteHit hit) =>
            hit.Insights is { IsRequested: false } insights && insights.Key is ValueTuple<int, int> key
                ? FSharpOption<Tuple<SearchPaletteInsights, (int, int)>>.Some(Tuple.Create(insights, key))
                : null;
    }

    /// <summary>A pending row whose insights are not known yet.</summary>
    internal sealed class UnknownInsightFilter : FSharpFunc<Tuple<SearchPaletteInsights, (int, int)>, bool>
    {
        internal readonly ConcurrentDictionary<(int, int), FSharpList<SearchPaletteInsight>> knownInsights;

        internal UnknownInsightFilter(ConcurrentDictionary<(int, int), FSharpList<SearchPaletteInsight>> knownInsights) => this.knownInsights = knownInsights;

        /// <summary>
        /// True keeps the row. Once knownInsights holds the key (3, 7), any pending row with that
        /// key is dropped, whatever its insights object.
        /// </summary>
        public override bool Invoke(Tuple<SearchPaletteInsights, (int, int)> pending) => !this.knownInsights.ContainsKey(pending.Item2);
    }

    /// <summary>A member hit whose row shows usages, whose usage is not measured or asked for yet.</summary>
    internal sealed class PendingUsageChooser : FSharpFunc<SearchPaletteHit, FSharpOption<Tuple<SearchPaletteHit, SearchPaletteInsights, PrismPath>>>
    {
        internal readonly ConcurrentDictionary<string, (SearchPaletteUsage, string)> knownUsages;

        internal PendingUsageChooser(ConcurrentDictionary<string, (SearchPaletteUsage, string)> knownUsages) => this.knownUsages = knownUsages;

        /// <summary>
        /// All five tests must pass: the row checks usages, is not requested, has no Usage yet, the
        /// hit's Target is a PrismPath, and knownUsages has no entry for its UriString. The hit
        /// itself is returned along with its insights and path.
        /// </summary>
        public override FSharpOption<Tuple<SearchPaletteHit, SearchPaletteInsights, PrismPath>> Invoke(SearchPaletteHit hit) =>
            hit.Insights is { ChecksUsages: true, IsRequested: false, Usage: null } insights && hit.Target is PrismPath path && !this.knownUsages.ContainsKey(path.UriString)
                ? FSharpOption<Tuple<SearchPaletteHit, SearchPaletteInsights, PrismPath>>.Some(Tuple.Create(hit, insights, path))
                : null;
    }
}

public static partial class WorkspaceDialogs
{
    /// <summary>
    /// Warms the code graph for one declaration: runs its graph search and drops the steps
    /// (performTelemetryFeatureOperation), so a later view of the declaration's graph is quick.
    /// </summary>
    internal sealed class DeclarationGraphWarmer<A> : FSharpFunc<A, Microsoft.FSharp.Control.FSharpAsync<Unit>>
    {
        internal readonly WorkspaceDialogContext ctx;
        internal readonly FSharpOption<int> limit;
        internal readonly Vallavan.License.FlowDirection direction;
        internal readonly int declNodeId;
        internal readonly Vallavan.Services.FeatureTelemetry.TelemetryEventKind telemetryKind;

        internal DeclarationGraphWarmer(WorkspaceDialogContext ctx, FSharpOption<int> limit, Vallavan.License.FlowDirection direction, int declNodeId, Vallavan.Services.FeatureTelemetry.TelemetryEventKind telemetryKind)
        {
            this.ctx = ctx;
            this.limit = limit;
            this.direction = direction;
            this.declNodeId = declNodeId;
            this.telemetryKind = telemetryKind;
        }

        /// <summary>
        /// The operation function is built from the stored fields on each call and applied to
        /// argument at once; A stays generic, so the warmer accepts whatever input that function
        /// takes.
        /// </summary>
        public override Microsoft.FSharp.Control.FSharpAsync<Unit> Invoke(A argument) =>
            performTelemetryFeatureOperation<A>(this.ctx, this.telemetryKind, this.limit, this.direction, this.declNodeId).Invoke(argument);
    }
}

public static partial class WorkspaceDialogs
{
    /// <summary>Puts the found flows into the results, each as a root of its forest (AddRootNodeAsync).</summary>
    internal sealed class FlowSearchResultsSubmission : FSharpFunc<Unit, Microsoft.FSharp.Control.FSharpAsync<Unit>>
    {
        internal readonly WorkspaceDialogContext ctx;
        internal readonly Vallavan.Prism.ViewModel.FlowSearchResultsViewModel flowSearchResultsViewModel;
        internal readonly System.Collections.Immutable.ImmutableArray<Vallavan.Prism.ViewModel.TreeNodeView<Vallavan.Prism.ViewModel.GraphDataViewModel>> items;

        internal FlowSearchResultsSubmission(WorkspaceDialogContext ctx, Vallavan.Prism.ViewModel.FlowSearchResultsViewModel flowSearchResultsViewModel, System.Collections.Immutable.ImmutableArray<Vallavan.Prism.ViewModel.TreeNodeView<Vallavan.Prism.ViewModel.GraphDataViewModel>> items)
        {
            this.ctx = ctx;
            this.flowSearchResultsViewModel = flowSearchResultsViewModel;
            this.items = items;
        }

        /// <summary>
        /// For runs AddRootNodeAsync one item at a time, in the array's order, starting the next
        /// only after the previous one finishes; an empty array gives an async that does nothing.
        /// </summary>
        public override Microsoft.FSharp.Control.FSharpAsync<Unit> Invoke(Unit unitVar) =>
            ExtraTopLevelOperators.DefaultAsyncBuilder.For(this.items, FuncConvert.FromFunc<Vallavan.Prism.ViewModel.TreeNodeView<Vallavan.Prism.ViewModel.GraphDataViewModel>, Microsoft.FSharp.Control.FSharpAsync<Unit>>(
                item => AddRootNodeAsync(this.flowSearchResultsViewModel, item)));
    }
}
