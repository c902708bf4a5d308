using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Control;
using Microsoft.FSharp.Core;
using Vallavan.Graph;
using Vallavan.Index.Symbol;
using Vallavan.Prism.Mvvm.ViewModels.Windows;
using Vallavan.Prism.ViewModel;
using Vallavan.Semantics;
using Vallavan.Services.WorkspaceQuery;
using PrismPath = Vallavan.Syntax.PrismPath.PrismPath;

namespace Vallavan.Prism;

// The palette's late answers about member hits: their insights and cycles from the code graph, and
// their usage counts.
public static partial class WorkspaceDialogs
{
    /// <summary>
    /// Finds the insights of the members not known yet (one graph query for each object), keeps them
    /// and the names of their cycles, then shows every pending row's insights and cycle.
    /// </summary>
    internal static async Task RequestUnknownInsightsAsync(WorkspaceDialogContext ctx, WorkspaceSymbolIndex symbols, ConcurrentDictionary<(int, int), FSharpList<SearchPaletteInsight>> knownInsights, ConcurrentDictionary<(int, int), string> knownCycleNames, Dictionary<(int, int), DeclarationStaticAnalysisViewModel> analyses, CancellationToken ct, ICodeGraphService graphService, WorkspaceCodeGraphIndex graphIndex, FSharpList<Tuple<SearchPaletteInsights, (int, int)>> pending, FSharpList<Tuple<SearchPaletteInsights, (int, int)>> unknown)
    {
        foreach (var byObject in unknown.GroupBy(entry => entry.Item2.Item1))
        {
            ct.ThrowIfCancellationRequested();
            var results = await FSharpAsync.StartAsTask(
                InsightsQuery.findAsync(new InsightsQueryOptions(graphService, graphIndex, byObject.Key, null, ct, ctx.Logger)), null, FSharpOption<CancellationToken>.Some(ct));
            foreach (var (_, key) in byObject)
            {
                var nodes = InsightsQuery.tryDeclarationNodes(graphIndex, key);
                var own = nodes == null
                    ? FSharpList<StaticAnalysisResult>.Empty
                    : ListModule.OfSeq(results.Where(result => DeclarationNodeOf(result) == nodes.Value.Item2));
                knownInsights[key] = InsightsOf(ctx, symbols, analyses, key, own);
                if (CycleQuery.tryKnown(graphIndex, key) is { IsSome: true } known && known.Item != null)
                    knownCycleNames[key] = string.Join(" → ", known.Item.Value.Select(node => NodeName(symbols, graphService, node)));
            }
        }
        foreach (var (insights, key) in pending)
        {
            if (knownInsights.TryGetValue(key, out var items))
                insights.Items = new List<SearchPaletteInsight>(items);
            var cycle = CycleQuery.tryKnown(graphIndex, key);
            if (cycle.IsSome)
            {
                if (cycle.Item == null)
                    insights.ReachesItself = false;
                else if (knownCycleNames.TryGetValue(key, out var names))
                    ApplyCycle(ctx, symbols, insights, key, cycle.Item.Value, names);
            }
            insights.FadeIn = true;
        }
    }

    /// <summary>The declaration (graph node) an insight is about.</summary>
    static int DeclarationNodeOf(StaticAnalysisResult result) => result switch
    {
        StaticAnalysisResult.Commit c => c.Item.DeclarationNode,
        StaticAnalysisResult.Rimd r => r.Item.DeclarationNode,
        StaticAnalysisResult.UserAction u => u.Item.DeclarationNode,
        StaticAnalysisResult.EventPublisher e => e.Item.DeclarationNode,
        _ => -1,
    };

    /// <summary>
    /// A member's insights as the palette lists them: that it commits, each data operation with the
    /// tables it works on, that it is reached from a user action, that it raises events; each opens
    /// the member's static analysis on its details.
    /// </summary>
    static FSharpList<SearchPaletteInsight> InsightsOf(WorkspaceDialogContext ctx, WorkspaceSymbolIndex symbols, Dictionary<(int, int), DeclarationStaticAnalysisViewModel> analyses, (int, int) key, FSharpList<StaticAnalysisResult> results)
    {
        var insights = new List<SearchPaletteInsight>();
        if (results.IsEmpty)
            return FSharpList<SearchPaletteInsight>.Empty;
        var command = staticAnalysisCommand(ctx, symbols, analyses, key, results);
        System.Windows.Input.ICommand Details(Func<DeclarationStaticAnalysisViewModel, System.Windows.Input.ICommand> of) =>
            command.Invoke(FuncConvert.FromFunc(of)).Invoke(null);
        if (results.Any(IsFirstResultCase.Instance.Invoke))
            insights.Add(new SearchPaletteInsight("Commits", Details(view => view.CommitDetailsCommand)));
        foreach (var (operation, verb) in new[] { (RimdPlus.Read, "Reads"), (RimdPlus.Insert, "Inserts"), (RimdPlus.Modify, "Modifies"), (RimdPlus.Delete, "Deletes"), (RimdPlus.Rename, "Renames") })
        {
            var names = operationNames(symbols, results, operation);
            if (!names.IsEmpty)
                insights.Add(new SearchPaletteInsight(verb + " " + joinNames(names), Details(view => view.RimdDetailsCommand)));
        }
        if (results.Any(IsThirdResultCase.Instance.Invoke))
            insights.Add(new SearchPaletteInsight("Reached from a user action", Details(view => view.ProceduralGraphCommand)));
        if (results.Any(IsFourthResultCase.Instance.Invoke))
            insights.Add(new SearchPaletteInsight("Raises events", Details(view => view.ProceduralFlowCommand)));
        return ListModule.OfSeq(insights);
    }

    /// <summary>The name of a graph node's declaration (a procedure's or trigger's name); the node's number when it has none.</summary>
    static string NodeName(WorkspaceSymbolIndex symbols, ICodeGraphService graphService, int node) =>
        graphService.DeclarationOfNode(node, symbols) is { } declaration
            ? declaration.Value switch
            {
                DeclarationReference.ExternalReference { Item2: DeclarationReference.ProcedureDeclarationReference p } => p.Item3.Name,
                DeclarationReference.ExternalReference { Item2: DeclarationReference.TriggerDeclarationReference t } => t.Item.Name,
                var other => other.ToString(),
            }
            : "#" + node.ToString(CultureInfo.InvariantCulture);

    /// <summary>
    /// After the pause (a row still shown then is worth counting), counts the usages of the member
    /// the path names for at most the time limit, keeps the count and shows it on the row; a path
    /// that names no declaration, or one of a kind the usages search does not serve (an enum value,
    /// a page control, a report column...), shows that its usages cannot be counted. A
    /// cancelled request (the palette moved on) shows nothing.
    /// </summary>
    internal static async Task MeasureUsagesAsync(WorkspaceDialogContext ctx, WorkspaceSymbolIndex symbols, ConcurrentDictionary<string, (SearchPaletteUsage, string)> knownUsages, TimeSpan usagesPause, TimeSpan usagesTimeLimit, SearchPaletteInsights insights, string name, PrismPath path, CancellationToken ct)
    {
        try
        {
            await Task.Delay(usagesPause, ct);
        }
        catch (OperationCanceledException)
        {
            return;
        }
        var lookup = PrismPathIndexLookup.lookupPrismPath(path, symbols, null);
        if (lookup.IsError || lookup.ResultValue is not PrismPathLookupResult.Declaration { Item: var declaration } || !UsagesQueryWorkflow.Serves(declaration))
        {
            insights.UsageToolTip = "Usages of " + name + ": cannot be counted ("
                + (lookup.IsError ? lookup.ErrorValue : lookup.ResultValue is PrismPathLookupResult.Declaration ? "the usages search does not find its kind" : "not a declaration") + ")";
            return;
        }
        var search = new DeclarationReferenceSearchOptions(DeclarationTarget.NewSingle(declaration), FSharpValueOption<int>.ValueNone, SearchObjectFilter.All, FSharpValueOption<bool>.ValueNone, FuncConvert.FromFunc<Link, bool>(_ => true));
        using var limit = CancellationTokenSource.CreateLinkedTokenSource(ct);
        limit.CancelAfter(usagesTimeLimit);
        var usages = new FindUsagesDataflow(ctx.Workspace, search, limit.Token);
        bool complete;
        try
        {
            usages.Start();
            await usages.inner.Completion;
            complete = true;
        }
        catch (OperationCanceledException) when (!ct.IsCancellationRequested)
        {
            complete = false;
        }
        catch (OperationCanceledException)
        {
            return;
        }
        var count = usages.UsageCount;
        var toolTip = complete
            ? "Usages of " + name + ": " + count.ToString(CultureInfo.InvariantCulture)
            : "Usages of " + name + ": at least " + count.ToString(CultureInfo.InvariantCulture) + " (counting stopped after " + usagesTimeLimit.TotalSeconds.ToString(CultureInfo.InvariantCulture) + " s)";
        RememberUsage(knownUsages, insights, path, new SearchPaletteUsage(count, complete), toolTip);
    }
}
