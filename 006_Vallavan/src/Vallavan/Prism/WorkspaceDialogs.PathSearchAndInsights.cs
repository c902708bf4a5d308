namespace Vallavan.Prism;

using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Controls;
using System.Windows.Input;
using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Control;
using Microsoft.FSharp.Core;
using Vallavan.Basis;
using Vallavan.Index.Symbol;
using Vallavan.License;
using Vallavan.Prism.Mvvm.ViewModels.Pages;
using Vallavan.Prism.Mvvm.ViewModels.Windows;
using Vallavan.Services.WorkspaceQuery;
using Vallavan.Syntax.PrismPath;

#if OTHER_VERSION // the module's attribute is on its piece in WorkspaceDialogs.FindUsagesWizard.cs
[RequireQualifiedAccess]
#endif
public static partial class WorkspaceDialogs {
#if OTHER_VERSION // another version's palette searches; the build uses commandHits and settingHits (WorkspaceDialogs.Palette.cs)
    internal static FSharpList<SearchPaletteHit> SearchFlags(
            FSharpList<Tuple<string, string, MenuItem>> commands,
            FuzzyQuery fuzzy,
            int limit) =>
        commands
            .MapIndexed((index, command) => Tuple.Create(index, command.Item1, command.Item2, command.Item3))
            .Choose(entry => {
                var (_, category, name, item) = entry;
                return fuzzy.DidMatch(name) is false ? null :
                        new Tuple<(int, int), SearchPaletteHit>(
                            (fuzzy.Score(name), item.Command.Equals(ApplicationCommands.Help) ? -1 : 1),
                            new SearchPaletteHit(
                                name, category,
                                nameof(FlagsPalettePage.FlagsHost),
                                fuzzy.Positions(name),
                                new CommandHitTarget(item), null));
            }).SortBy(x => x.Item1).Truncate(limit).Map(x => x.Item2);

    internal static FSharpList<SearchPaletteHit> SearchSettings(Task<FSharpList<SettingEntry>> settings, string text, int limit) =>
        settingMatches(settings.IsCompletedSuccessfully ? settings.Result : FSharpList<SettingEntry>.Empty, text).Truncate(limit)
            .Map(match => {
                var (setting, positions) = match;
                var (launcher, target) = setting;
                return new SearchPaletteHit(
                    launcher.DisplayName, launcher.Category.ImagePath,
                    nameof(SettingsPalettePage.SettingsHost), positions,
                    new PageHitTarget(
                        target.Page, target.ScrollTarget,
                        target.Focus, target.Reveal), null);
            });

#endif

    internal static int[] GuardedFuzzyPositions(
        FSharpValueOption<FuzzyQuery> highlight,
        string name) {
        return highlight.IsNone ? [] : FuzzyScore.positions(highlight.Item, name);
    }

    internal static FSharpList<SearchPaletteHit> SearchPrismPath(
        WorkspaceSymbolIndex symbols,
        Task<PaletteMember[]> members,
        string text) {
        // Assumes the text starts with "prism:"; everything after it is split on '/', so
        // "prism:A/B/c" gives parts A, B and c.
        var parts = text.Substring("prism:".Length).Split('/');

        FSharpList<SearchPaletteHit> pathHits;
        try {
            // Any parse failure yields no "Go to" hit rather than an error, and fuzzy matches are
            // still returned after it.
            var path = PrismPathModule.parseUriString(text, true);
            pathHits = FSharpList<SearchPaletteHit>.Cons(
                new SearchPaletteHit("Go to " + path.UriString, "Prism Path", "Elements", [], path, null),
                FSharpList<SearchPaletteHit>.Empty);
        } catch (Exception) {
            pathHits = FSharpList<SearchPaletteHit>.Empty;
        }

        FSharpList<SearchPaletteHit> matchHits;
        // One or two parts search objects, with the second part as the fuzzy query (empty when
        // absent); three or more search members of the named objects, with the remaining parts
        // joined back with '/' as the query.
        if (parts.Length <= 2) {
            var query = FuzzyQuery.Parse(parts.Length == 2 ? parts[1].Trim('"') : "");
            matchHits = ListModule.OfSeq(FindObjects(symbols, parts[0])
                .Select(node => MatchObject(query, node))
                .Where(match => match != null)
                .Select(match => match.Value)
                .OrderBy(match => ObjectSortKey(match))
                .Take(20)
                .Select(match => ObjectHit(match)));
        } else if (members.IsCompletedSuccessfully) {
            var objectName = parts[1].Trim('"');
            var objects = new HashSet<ObjectSymbolIndexNode>(
                FindObjects(symbols, parts[0]).Where(node => IsNamedObject(parts, objectName, node)));
            var query = FuzzyQuery.Parse(string.Join("/", parts.Skip(2)));
            matchHits = ListModule.OfSeq(members.Result
                .Where(member => IsMemberOf(objects, member))
                .Select(member => MatchMember(query, member))
                .Where(match => match != null)
                .Select(match => match.Value)
                .OrderBy(match => MemberSortKey(match))
                .Take(30)
                .Select(match => MemberHit(match)));
        } else {
            matchHits = FSharpList<SearchPaletteHit>.Empty;
        }

        // The exact path hit, when present, always comes first.
        return ListModule.Append(pathHits, matchHits);
    }

    internal static FSharpValueOption<FSharpOption<FSharpList<int>>> TryKnownCycle(
        WorkspaceDialogContext ctx,
        (int, int) key) {
        var graphIndex = ctx.Session.ActiveGraphService is { Value: var service } ? service.GraphIndex : null;
        return graphIndex is { Value: var index }
            ? CycleQuery.tryKnown(index, key)
            : FSharpValueOption<FSharpOption<FSharpList<int>>>.ValueNone;
    }

    internal static void ApplyCycle(
        WorkspaceDialogContext ctx,
        WorkspaceSymbolIndex symbols,
        SearchPaletteInsights insights,
        (int, int) key,
        FSharpList<int> cycle,
        string names) {
        // A one-element cycle is a self-call, so the label takes only the first name from the
        // arrow-joined names and offers a jump to the call site instead of the shortest-cycle
        // view.
        if (cycle.Length == 1) {
            insights.Cycle = names.Split(" → ")[0] + " calls itself";
            insights.CallsItself = true;
            insights.CycleAction = "Go to where it calls itself";
            insights.CycleCommand = Command.Async<object>(
                FSharpFunc<object, FSharpAsync<Unit>>.FromConverter(_ => goToSelfCall(ctx, symbols, key)),
                null);
        } else {
            insights.Cycle = names;
            insights.CycleAction = "Show shortest cycle";
            insights.CycleCommand = FeatureCommand.NewAsync(
                PrismFeature.FindShortestPath,
                FSharpFunc<object, FSharpAsync<Unit>>.FromConverter(_ => showShortestCycle(ctx, symbols, key, cycle)),
                null,
                FSharpOption<string>.Some("Show Shortest Cycle"),
                null);
        }

        // Set for both branches, so any applied cycle marks the member as reaching itself.
        insights.ReachesItself = true;
    }

    internal static bool HasLocalOrInternalFlag(FSharpList<PaletteFlag> list) =>
        list.Any(flag => flag.Id.Equals(PaletteFlagId.Local) || flag.Id.Equals(PaletteFlagId.Internal));

    internal static SearchPaletteInsights CreateInsights(
        WorkspaceDialogContext ctx,
        WorkspaceSymbolIndex symbols,
        ConcurrentDictionary<(int, int), FSharpList<SearchPaletteInsight>> knownInsights,
        ConcurrentDictionary<(int, int), string> knownCycleNames,
        ConcurrentDictionary<string, (SearchPaletteUsage, string)> knownUsages,
        PaletteMember item,
        FSharpValueOption<int> localKey,
        bool checksUsages) {
        // Insights are keyed by the object symbol paired with the member's local key; with no
        // local key, cycle lookups are skipped and cycles count as known.
        var key = localKey.IsSome
            ? FSharpValueOption<(int, int)>.NewValueSome((item.Object.Symbol, localKey.Item))
            : FSharpValueOption<(int, int)>.ValueNone;

        var insights = new SearchPaletteInsights(key.IsSome ? (object)key.Item : null) {
            ChecksUsages = checksUsages,
            UsageToolTip = UsageToolTipFor(item)
        };

        var cyclesKnown = true;
        if (key.IsSome) {
            var insightKey = key.Item;
            // The cached list is copied so edits to the insights don't change the shared cache
            // entry.
            if (knownInsights.TryGetValue(insightKey, out var known))
                insights.Items = new List<SearchPaletteInsight>(known);

            var cycle = TryKnownCycle(ctx, insightKey);
            var hasNames = knownCycleNames.TryGetValue(insightKey, out var names);
            // ValueNone means no graph index is active or the cycle is not yet computed; ValueSome
            // holding null means the member is known to reach no cycle, so ReachesItself becomes
            // false.
            if (cycle.IsSome) {
                if (cycle.Item is null)
                    insights.ReachesItself = false;
                else if (hasNames)
                    ApplyCycle(ctx, symbols, insights, insightKey, cycle.Item.Value, names);
            }

            // Cycle state counts as known only when cached insights exist and ReachesItself was
            // set, either by a resolved no-cycle result or by ApplyCycle; a cycle found without
            // cached names leaves it unset, so the item is still requested.
            cyclesKnown = knownInsights.ContainsKey(insightKey) && insights.ReachesItself.HasValue;
        }

        var usagesKnown = true;
        if (checksUsages) {
            if (knownUsages.TryGetValue(item.Path.UriString, out var usage)) {
                insights.UsageToolTip = usage.Item2;
                insights.Usage = usage.Item1;
            } else {
                usagesKnown = false;
            }
        }

        // Marks the insights as requested only when both cycle and usage data came from caches, so
        // incomplete entries can be fetched later.
        insights.IsRequested = cyclesKnown && usagesKnown;
        return insights;
    }

    internal static SearchPaletteInsights? TryCreateInsights(
        WorkspaceDialogContext ctx,
        WorkspaceSymbolIndex symbols,
        ConcurrentDictionary<(int, int), FSharpList<SearchPaletteInsight>> knownInsights,
        ConcurrentDictionary<(int, int), string> knownCycleNames,
        ConcurrentDictionary<string, (SearchPaletteUsage, string)> knownUsages,
        PaletteMember item) =>
        item.LocalKey.IsNone && !item.ChecksUsages
            ? null
            : CreateInsights(ctx, symbols, knownInsights, knownCycleNames, knownUsages, item, item.LocalKey, item.ChecksUsages);

    /// <summary>
    /// Empty when the module is not in the index.
    /// </summary>
    internal static string ModuleDescription(WorkspaceSymbolIndex symbols, ObjectSymbolIndexNode node) =>
        symbols.TryGetModule(node.ModuleId) is { Value: var module }
            ? $"{module.Publisher} › {module.Name} {module.Version}"
            : "";
}
