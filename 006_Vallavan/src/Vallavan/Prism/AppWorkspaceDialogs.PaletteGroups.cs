/*
 * Builds the grouped result list for the search palette from one query: it parses the text,
 * searches the object and member index within a result budget, and adds command, page and
 * code-search rows. The object and member searches run only once the index task has completed
 * successfully. Until then those sections stay empty and a note says the objects are still being
 * gathered. The matches of a fuzzy query are stored in lastMatches so later calls can narrow from
 * them. A non-fuzzy query clears that stored value.
 */
namespace Vallavan.Prism;

using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Controls;
using Basis;
using Microsoft.FSharp.Core;
using Microsoft.FSharp.Collections;
using Prism.Mvvm.ViewModels.Pages;
using Prism.Mvvm.ViewModels.Windows;
using Services;
using Services.WorkspaceQuery;

public static partial class AppWorkspaceDialogs
{
internal static SearchPaletteResults BuildPaletteResults(
AppWorkspaceDialogContext ctx,
    System.Threading.Tasks.Task<Tuple<PaletteObject[], PaletteMember[]>> index,
    FSharpList<Tuple<PrismPageKind, string>> pages,
    FSharpList<Tuple<string, string, MenuItem>> commands,
        FSharpRef<FSharpOption<Services.WorkspaceQuery.PaletteMatches>> lastMatches,
    SearchPaletteRequest request,
    CancellationToken ct,
    FSharpList<SearchPaletteGroup> completionGroups,
    string finished,
    string text,
    PaletteFilter filter,
    Unit unitVar)
{
    var parsed = ParsedQueryModule.parse(text);
    // An empty query with a non-empty filter becomes an empty fuzzy query, so a filter-only search
    // still lists the objects and members in scope.
    var asFuzzy = parsed.IsEmpty && !filter.IsEmpty ? ParsedQuery.NewFuzzy(FuzzyQuery.Parse("")) : parsed;
    var parts = ParsedQueryModule.fuzzyPart(asFuzzy);
    var objectEvaluator = ctx.ObjectList.ObjectFilter.Evaluator;
    var inScope = PaletteFilterModule.objectScope(FuncConvert.FromFunc<PaletteObject, bool>(o => MatchesObjectFilter(objectEvaluator, o)), filter);
    var objectBudget = 0;
    var memberBudget = 0;
    // Budgets scale with More. For example, More = 1 gives kind = 5, so a KindThenRank request
    // allows 100 objects and 250 members instead of 20 and 50. Pinned requests get the much larger
    // 5000/10000 base.
    var kind = 1 + 4 * request.More;
    if (request.Pinned)
    {
        objectBudget = 5000 * kind;
        memberBudget = 10000 * kind;
    }
    else
    {
        if (request.GroupBy == SearchPaletteGroupBy.KindThenRank)
        {
            objectBudget = 20 * kind;
            memberBudget = 50 * kind;
        }
        else
        {
            objectBudget = 50 * kind;
            memberBudget = 100 * kind;
        }
    }

    // Include groupBy in the cache key - the same query with a different grouping must not reuse the old list
    var finishedEd = $"{string.Join(" ", PaletteFilterModule.tokensOf(finished))}|{request.GroupBy}";
    // Earlier matches are offered for reuse only for fuzzy queries whose filter is not InView;
    // otherwise null is passed, so narrowing has no earlier matches to draw on.
    var reusable = asFuzzy.IsFuzzy && !filter.InView ? lastMatches.contents : null;

    (FSharpList<Tuple<string, SearchPaletteHit>> Rows, int Found, FSharpValueOption<(PaletteObject[], int[])> Cached) objectPart;
    // index.Result is read only after IsCompletedSuccessfully, so a pending or faulted index
    // neither blocks nor throws here. Cached pairs the full object array with the int[] returned
    // by the search, for the next call's narrowing.
    if (index.IsCompletedSuccessfully && PaletteFilterModule.wantsObjects(filter))
    {
        var objects = index.Result.Item1;
        var objectData = PaletteObjectSearch.runWithin(objects,
            PaletteNarrowing.objectCandidates(reusable, finishedEd, text, objects),
            FuncConvert.FromFunc<PaletteObject, bool>(o => ObjectInScope(filter, inScope, o)), asFuzzy, objectBudget, ct);
        objectPart = (
            ListModule.Map(FuncConvert.FromFunc<PaletteObjectHit, Tuple<string, SearchPaletteHit>>(hit => ObjectHitRow(request, parts, hit)), objectData.Item1),
            objectData.Item2,
            FSharpValueOption<(PaletteObject[], int[])>.NewValueSome((objects, objectData.Item3)));
    }
    else
    {
        objectPart = (FSharpList<Tuple<string, SearchPaletteHit>>.Empty, 0, FSharpValueOption<(PaletteObject[], int[])>.ValueNone);
    }

    (FSharpList<Tuple<string, SearchPaletteHit>> Rows, int Found, FSharpValueOption<(PaletteMember[], int[])> Cached) memberPart;
    if (index.IsCompletedSuccessfully && PaletteFilterModule.wantsMembers(filter))
    {
        var members = index.Result.Item2;
        var memberData = PaletteMemberSearch.runWithin(members,
            PaletteNarrowing.memberCandidates(reusable, finishedEd, text, members),
            FuncConvert.FromFunc<PaletteMember, bool>(member => MemberInScope(filter, inScope, member)), asFuzzy, memberBudget, ct);
        memberPart = (
            ListModule.Map(FuncConvert.FromFunc<PaletteMemberHit, Tuple<string, SearchPaletteHit>>(hit => MemberHitRow(request, parts, hit)), memberData.Item1),
            memberData.Item2,
            FSharpValueOption<(PaletteMember[], int[])>.NewValueSome((members, memberData.Item3)));
    }
    else
    {
        memberPart = (FSharpList<Tuple<string, SearchPaletteHit>>.Empty, 0, FSharpValueOption<(PaletteMember[], int[])>.ValueNone);
    }

    // The stored entry carries the finishedEd key (tokens plus grouping) and the raw text. Both
    // searches' cached parts go in, and either may be ValueNone when that kind was skipped.
    var matches = asFuzzy.IsFuzzy ? new Services.WorkspaceQuery.PaletteMatches(finishedEd, text, objectPart.Cached, memberPart.Cached) : null;
    lastMatches.contents = matches == null ? null : FSharpOption<Services.WorkspaceQuery.PaletteMatches>.Some(matches);

    // Pages and commands are offered only for a non-empty fuzzy query with no filter. The
    // code-search row below ignores the filter and needs only a non-empty fuzzy query.
    var pagesRows = asFuzzy is ParsedQuery.Fuzzy pageQuery && filter.IsEmpty && !pageQuery.query.IsEmpty
        ? ListModule.Choose(FuncConvert.FromFunc<Tuple<PrismPageKind, string>, FSharpOption<SearchPaletteHit>>(page => PageHit(pageQuery.query, page)), pages)
        : FSharpList<SearchPaletteHit>.Empty;
    var commandRows = asFuzzy is ParsedQuery.Fuzzy commandQuery && filter.IsEmpty && !commandQuery.query.IsEmpty
        ? PaletteCommandHits(commands, commandQuery.query, 5)
        : FSharpList<SearchPaletteHit>.Empty;
    var codeRows = asFuzzy is ParsedQuery.Fuzzy codeQuery && !codeQuery.query.IsEmpty ? new List<SearchPaletteHit> { new SearchPaletteHit($"Search code for \"{text}\"", "Code Lines, all objects", "Properties", [], new SearchPaletteCodeSearch(text), (string)null) } : new List<SearchPaletteHit>();
    // Unparsed filter tokens take priority over the loading note. The message is null when nothing
    // is invalid and the index has finished, including when it faulted, since IsCompleted is
    // checked rather than success.
    var firstInvalid = filter.Invalid.TailOrNull == null ? (index.IsCompleted ? null : "The objects are still being gathered; the list fills in when they are ready") : $"Not understood: {string.Join(", ", filter.Invalid)}";
    var shown = objectPart.Rows.Length + memberPart.Rows.Length;
    var found = objectPart.Found + memberPart.Found;
    // KindThenRank gives separate Objects and Members sections, each with its own cap note.
    // KindThenOwner merges both into one Results section. Any other grouping buckets rows by their
    // first tuple element and adds a More section carrying the overall shown-versus-found note.
    var sections = request.GroupBy switch
    {
        SearchPaletteGroupBy.KindThenRank => new List<SearchPaletteGroup>
        {
            new SearchPaletteGroup("Objects", new List<SearchPaletteHit>(objectPart.Rows.Select(r => r.Item2).Concat(CapNoteRows(objectPart.Rows.Length, objectPart.Found, "objects"))), false, objectPart.Found),
            new SearchPaletteGroup("Members", new List<SearchPaletteHit>(memberPart.Rows.Select(r => r.Item2).Concat(CapNoteRows(memberPart.Rows.Length, memberPart.Found, "members"))), false, memberPart.Found),
        },
        SearchPaletteGroupBy.KindThenOwner => new List<SearchPaletteGroup>
        {
            new SearchPaletteGroup("Results", new List<SearchPaletteHit>(objectPart.Rows.Concat(memberPart.Rows).Select(r => r.Item2).Concat(CapNoteRows(shown, found, "results"))), false, found),
        },
        _ => objectPart.Rows.Concat(memberPart.Rows).GroupBy(row => row.Item1).Select(group => RowGroup(group.Key, group)).Append(new SearchPaletteGroup("More", new List<SearchPaletteHit>(CapNoteRows(shown, found, "results")), false, found)).ToList(),
    };
    // Completion groups come first, then the sections, then Commands, Pages and Search further.
    // These last three are always appended, even when empty, with a count of 0.
    var groups = completionGroups.Concat(sections).Append(new SearchPaletteGroup("Commands", new List<SearchPaletteHit>(commandRows), false, 0)).Append(new SearchPaletteGroup("Pages", new List<SearchPaletteHit>(pagesRows), false, 0)).Append(new SearchPaletteGroup("Search further", new List<SearchPaletteHit>(codeRows), false, 0));
    return new SearchPaletteResults(new List<SearchPaletteGroup>(groups), firstInvalid);
}
}
