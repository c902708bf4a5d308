using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Controls;
using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Core;
using Vallavan.Index.Symbol;
using Vallavan.Prism.Mvvm.ViewModels.Pages;
using Vallavan.Prism.Mvvm.ViewModels.Windows;
using Vallavan.Services.WorkspaceQuery;
using Vallavan.Syntax.PrismPath;

namespace Vallavan.Prism;

/// <summary>
/// The search palette's pieces that its other files call and that stood nowhere: the search of
/// everything (objects and members through the palette engine, then pages, commands, settings and
/// the code search), the help rows, the prism path search's matching, and the completion groups.
/// </summary>
public static partial class WorkspaceDialogs
{
    /// <summary>The palette's objects, built once per symbol index; the table does not keep an index alive.</summary>
    internal static ConditionalWeakTable<WorkspaceSymbolIndex, PaletteObject[]> paletteObjects { get; } = new ConditionalWeakTable<WorkspaceSymbolIndex, PaletteObject[]>();

    internal sealed partial class CompletionGroupToSearchPaletteGroup
    {
        public override SearchPaletteGroup Invoke(Tuple<PaletteCompletionGroup, FSharpList<PaletteCompletion>> slice) => CommandGroup(slice);
    }

    /// <summary>A help row showing an example query; choosing it starts the query with the example.</summary>
    internal static SearchPaletteHit helpExample(string example, string description) =>
        new SearchPaletteHit(example, description, "Elements", Array.Empty<int>(), new SearchPalettePrefix(example), null) { NameWidth = ValueColumn };

    /// <summary>A help row showing a filter token; choosing it puts the token into the query.</summary>
    internal static SearchPaletteHit helpFilter(string token, string description) =>
        new SearchPaletteHit(token, description, "Filters", Array.Empty<int>(), new SearchPaletteToken(token), null) { NameWidth = ValueColumn };

    /// <summary>The menu commands that match the query, best first (rankCommands), at most limit.</summary>
    internal static FSharpList<SearchPaletteHit> commandHits(FSharpList<Tuple<string, string, MenuItem>> commands, FuzzyQuery fuzzy, int limit) =>
        ListModule.OfSeq(rankCommands(fuzzy, commands).Take(limit));

    /// <summary>The settings that match the text, best first (settingMatches), at most limit; none while the settings are still being read.</summary>
    internal static FSharpList<SearchPaletteHit> settingHits(Task<FSharpList<SettingEntry>> settings, string text, int limit) =>
        settings.IsCompletedSuccessfully
            ? ListModule.OfSeq(settingMatches(settings.Result, text).Take(limit).Select(match => settingHit(match.Item1, match.Item2)))
            : FSharpList<SearchPaletteHit>.Empty;

    /// <summary>What a member's usage row says until its usages are counted.</summary>
    internal static string UsageToolTipFor(PaletteMember item) =>
        item.ChecksUsages ? "Usages of " + item.Kind.Label.ToLowerInvariant() + " " + item.Name + ": not counted yet" : null;

    /// <summary>The objects of the type a prism path starts with (every object while no type is typed; a type typed in part takes the types it starts).</summary>
    internal static IEnumerable<ObjectSymbolIndexNode> FindObjects(WorkspaceSymbolIndex symbols, string typeText) =>
        symbols.Objects.Where(node => node.ObjectType.ToString().StartsWith(typeText ?? "", StringComparison.OrdinalIgnoreCase));

    internal static bool IsNamedObject(string[] parts, string objectName, ObjectSymbolIndexNode node) => nameMatches(node, parts, objectName);

    internal static bool IsMemberOf(HashSet<ObjectSymbolIndexNode> objects, PaletteMember member) => objects.Contains(member.Object);

    /// <summary>An object whose name matches the query, or that the query names as a path's object segment does (a copied path's, with its namespace).</summary>
    internal static (int score, ObjectSymbolIndexNode node)? MatchObject(FuzzyQuery query, ObjectSymbolIndexNode node) =>
        FuzzyScore.score(query, node.Name) is { IsSome: true } score ? (score.Item, node)
            : IsNamedObject(new[] { node.ObjectType.ToString(), query.Text }, query.Text, node) ? (0, node) : null;

    /// <summary>Best score first, then the shorter name.</summary>
    internal static (int, int) ObjectSortKey((int score, ObjectSymbolIndexNode node) match) => (-match.score, match.node.Name.Length);

    internal static SearchPaletteHit ObjectHit((int score, ObjectSymbolIndexNode node) match) => objectHit(match.node);

    /// <summary>A member matched on the part of its path after its object.</summary>
    internal static (int score, PaletteMember member)? MatchMember(FuzzyQuery query, PaletteMember member) =>
        FuzzyScore.score(query, memberName(member.Path)) is { IsSome: true } score ? (score.Item, member) : null;

    /// <summary>Best score first, then the shorter path.</summary>
    internal static (int, int) MemberSortKey((int score, PaletteMember member) match) => (-match.score, match.member.Path.UriString.Length);

    internal static SearchPaletteHit MemberHit((int score, PaletteMember member) match) =>
        new SearchPaletteHit(match.member.Path.UriString, match.member.Kind.Label, memberIcon(match.member.Kind), Array.Empty<int>(), match.member.Path, null);

    /// <summary>
    /// The search of everything for text that has no prefix: the objects and members the filter
    /// takes that match the query (through the palette engine, narrowed from the last matches while
    /// the text only grows), grouped as the request asks, then, for a plain query, the pages,
    /// commands and settings that match it and the code search.
    /// </summary>
    internal static SearchPaletteResults everythingResults(WorkspaceDialogContext ctx, WorkspaceSymbolIndex symbols, Task<PaletteMember[]> members, HashSet<int> bookmarked, HashSet<int> visited, PaletteUsage usage, FSharpList<Tuple<PrismPageKind, string>> pages, FSharpList<Tuple<string, string, MenuItem>> commands, Task<FSharpList<SettingEntry>> settings, ConcurrentDictionary<ValueTuple<int, int>, FSharpList<SearchPaletteInsight>> knownInsights, ConcurrentDictionary<ValueTuple<int, int>, string> knownCycleNames, ConcurrentDictionary<string, ValueTuple<SearchPaletteUsage, string>> knownUsages, FSharpRef<FSharpOption<PaletteMatches>> lastMatches, SearchPaletteRequest request, CancellationToken ct, FSharpList<SearchPaletteGroup> completionGroups, string finished, string text, PaletteFilter filter, Unit unitVar)
    {
        var parsed = ParsedQueryModule.parse(text);
        // Filters alone list what they take, as an empty fuzzy query.
        var query = parsed.IsEmpty ? ParsedQuery.NewFuzzy(FuzzyQuery.Parse("")) : parsed;
        var highlight = ParsedQueryModule.fuzzyPart(query);
        var viewFilter = ctx.ViewModel.ObjectIndex.Filter.SearchFilter;
        var inView = FuncConvert.FromFunc<ObjectSymbolIndexNode, bool>(node => ViewFilterAccepts(viewFilter, node));
        var scope = FuncConvert.FromFunc<ObjectSymbolIndexNode, bool>(node => ObjectInScope(symbols, filter, inView, node));
        var factor = 1 + 4 * request.More;
        var objectLimit = (request.Pinned ? 5000 : 50) * factor;
        var memberLimit = (request.Pinned ? 10000 : 100) * factor;
        // The same text under other filters or another grouping does not reuse the last matches.
        var key = string.Join(" ", PaletteFilterModule.tokensOf(finished)) + "|" + request.GroupBy;
        var reusable = query.IsFuzzy && !filter.InView ? lastMatches.contents : null;

        var objectRows = FSharpList<Tuple<string, SearchPaletteHit>>.Empty;
        var objectsFound = 0;
        var objectsCached = FSharpValueOption<(PaletteObject[], int[])>.ValueNone;
        if (PaletteFilterModule.wantsObjects(filter))
        {
            var objects = paletteObjects.GetValue(symbols, PaletteObjectIndex.build);
            var found = PaletteObjectSearch.runWithin(objects, PaletteNarrowing.objectCandidates(reusable, key, text, objects),
                FuncConvert.FromFunc<PaletteObject, bool>(item => ObjectAccepted(filter, scope, item)), query, objectLimit, ct);
            objectRows = ListModule.Map(FuncConvert.FromFunc<PaletteObjectHit, Tuple<string, SearchPaletteHit>>(hit => ObjectHitRow(symbols, bookmarked, visited, request, highlight, hit)), found.Item1);
            objectsFound = found.Item2;
            objectsCached = FSharpValueOption<(PaletteObject[], int[])>.NewValueSome((objects, found.Item3));
        }

        var memberRows = FSharpList<Tuple<string, SearchPaletteHit>>.Empty;
        var membersFound = 0;
        var membersCached = FSharpValueOption<(PaletteMember[], int[])>.ValueNone;
        if (members.IsCompletedSuccessfully && PaletteFilterModule.wantsMembers(filter))
        {
            var all = members.Result;
            var found = PaletteMemberSearch.runWithin(all, PaletteNarrowing.memberCandidates(reusable, key, text, all), usage,
                FuncConvert.FromFunc<PaletteMember, bool>(item => MemberAccepted(filter, scope, item)), query, memberLimit, ct);
            memberRows = ListModule.Map(FuncConvert.FromFunc<PaletteMemberHit, Tuple<string, SearchPaletteHit>>(hit => MemberHitRowWithKey(ctx, symbols, knownInsights, knownCycleNames, knownUsages, request, highlight, hit)), found.Item1);
            membersFound = found.Item2;
            membersCached = FSharpValueOption<(PaletteMember[], int[])>.NewValueSome((all, found.Item3));
        }

        // Only fuzzy matches narrow: the next keystroke after any other query searches everything.
        lastMatches.contents = query.IsFuzzy ? FSharpOption<PaletteMatches>.Some(new PaletteMatches(key, text, objectsCached, membersCached)) : null;

        var groups = new List<SearchPaletteGroup>(completionGroups);
        if (request.GroupBy == SearchPaletteGroupBy.None)
        {
            if (!objectRows.IsEmpty)
                groups.Add(new SearchPaletteGroup("Objects", new List<SearchPaletteHit>(objectRows.Select(RowHit).Concat(SearchPaletteShowMore(objectRows.Length, objectsFound, "objects"))), false, objectsFound));
            if (!memberRows.IsEmpty)
                groups.Add(new SearchPaletteGroup("Members", new List<SearchPaletteHit>(memberRows.Select(RowHit).Concat(SearchPaletteShowMore(memberRows.Length, membersFound, "members"))), false, membersFound));
        }
        else
        {
            // Under Kind the rows are keyed by their kind; the other groupings key them by module,
            // namespace or object.
            var rows = ListModule.Append(objectRows, memberRows);
            if (request.GroupBy == SearchPaletteGroupBy.Kind)
                rows = ListModule.Map(FuncConvert.FromFunc<Tuple<string, SearchPaletteHit>, Tuple<string, SearchPaletteHit>>(row => Tuple.Create(row.Item2.Kind ?? "", row.Item2)), rows);
            groups.AddRange(ListModule.Map(FuncConvert.FromFunc<Tuple<string, FSharpList<Tuple<string, SearchPaletteHit>>>, SearchPaletteGroup>(KeyedGroup),
                ListModule.GroupBy(FuncConvert.FromFunc<Tuple<string, SearchPaletteHit>, string>(RowKey), rows)));
            var more = ListModule.Append(SearchPaletteShowMore(objectRows.Length, objectsFound, "objects"), SearchPaletteShowMore(memberRows.Length, membersFound, "members"));
            if (!more.IsEmpty)
                groups.Add(new SearchPaletteGroup("More", new List<SearchPaletteHit>(more), false, 0));
        }

        // Pages, commands and settings are matched only by a plain name query without filters;
        // the code search is offered for any name query.
        if (query is ParsedQuery.Fuzzy fuzzy && !fuzzy.query.IsEmpty)
        {
            if (filter.IsEmpty)
            {
                var pageHits = ListModule.Choose(FuncConvert.FromFunc<Tuple<PrismPageKind, string>, FSharpOption<SearchPaletteHit>>(page => PageHit(fuzzy.query, page)), pages);
                if (!pageHits.IsEmpty)
                    groups.Add(new SearchPaletteGroup("Pages", new List<SearchPaletteHit>(pageHits), false, 0, SearchPaletteGroupKind.Group));
                var commandRows = commandHits(commands, fuzzy.query, 5);
                if (!commandRows.IsEmpty)
                    groups.Add(new SearchPaletteGroup("Commands", new List<SearchPaletteHit>(commandRows), false, 0, SearchPaletteGroupKind.Group));
                var settingRows = settingHits(settings, text, 3);
                if (!settingRows.IsEmpty)
                    groups.Add(new SearchPaletteGroup("Settings", new List<SearchPaletteHit>(settingRows), false, 0, SearchPaletteGroupKind.Group));
            }
            groups.Add(new SearchPaletteGroup("Search code", new List<SearchPaletteHit> { new SearchPaletteHit("Search code for \"" + text + "\"", "Free Text Search, all objects", "Filters", Array.Empty<int>(), new SearchPaletteCodeSearch(text), null) }, false, 0, SearchPaletteGroupKind.Group));
        }

        // Filter tokens not understood are told first; then that the members are still being
        // gathered; then that nothing matched.
        string message =
            !filter.Invalid.IsEmpty ? "Not understood: " + string.Join(", ", filter.Invalid)
            : !members.IsCompleted ? "The members are still being gathered; the list fills in when they are ready"
            : objectRows.IsEmpty && memberRows.IsEmpty ? "Nothing matches"
            : null;
        return new SearchPaletteResults(groups, message);
    }
}
