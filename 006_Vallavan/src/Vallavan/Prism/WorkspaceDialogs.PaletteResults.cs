/*
 * Builds the search palette's grouped results for one request. searchPaletteResults is the entry
 * point: it derives completions from the raw query, drops the unfinished token, and splits the
 * rest into a filter and free text. It answers a bare "?" with a help group and otherwise hands
 * everything to prefixedResults. prefixedResults routes on the text's leading characters, and
 * anything it does not claim falls to lineOrEverythingResults, which handles line jumps or calls
 * everythingResults. The concurrent caches and lastMatches are not touched here; they are only
 * threaded through to the searches that use them, and each trailing Unit parameter is filled with
 * null.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Globalization;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Controls;
using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Core;
using Vallavan.Basis;
using Vallavan.Index.Symbol;
using Vallavan.Prism.Mvvm.ViewModels.History;
using Vallavan.Prism.Mvvm.ViewModels.Pages;
using Vallavan.Prism.Mvvm.ViewModels.Windows;
using Vallavan.Services.WorkspaceQuery;
using HitList = Microsoft.FSharp.Collections.FSharpList<Vallavan.Prism.Mvvm.ViewModels.Windows.SearchPaletteHit>;
using GroupList = Microsoft.FSharp.Collections.FSharpList<Vallavan.Prism.Mvvm.ViewModels.Windows.SearchPaletteGroup>;

namespace Vallavan.Prism;

public static partial class WorkspaceDialogs {
  internal static SearchPaletteResults lineOrEverythingResults(WorkspaceDialogContext ctx, WorkspaceSymbolIndex symbols, Task<PaletteMember[]> members, FSharpList<HistoryItemViewModel> recents, HashSet<int> bookmarked, HashSet<int> visited, PaletteUsage usage, FSharpList<Tuple<PrismPageKind, string>> pages, FSharpList<Tuple<string, string, MenuItem>> commands, Task<FSharpList<SettingEntry>> settings, FSharpOption<string> currentObjectName, ConcurrentDictionary<ValueTuple<int, int>, FSharpList<SearchPaletteInsight>> knownInsights, ConcurrentDictionary<ValueTuple<int, int>, string> knownCycleNames, ConcurrentDictionary<string, ValueTuple<SearchPaletteUsage, string>> knownUsages, FSharpRef<FSharpOption<PaletteMatches>> lastMatches, SearchPaletteRequest request, CancellationToken ct, FSharpList<PaletteCompletion> completions, FSharpList<SearchPaletteGroup> completionGroups, string finished, string text, PaletteFilter filter, Unit unitVar) {
    // A text matching lineQuery takes the line branch even when a filter is present. The captured
    // "line" group may be empty or may not parse as an int, for example when it is out of int
    // range.
    if (WorkspaceDialogs.lineQuery.IsMatch(text)) {
      string lineText = WorkspaceDialogs.lineQuery.Match(text).Groups["line"].Value;
      int line = 0;
      // If parsing fails, isNumber is false and line stays 0, so no hit is built from it.
      bool isNumber = int.TryParse(lineText, out line);
      FSharpList<SearchPaletteHit> hits = currentObjectName != null && isNumber
        ? HitList.Cons(new SearchPaletteHit("Go to line " + line.ToString(null, CultureInfo.InvariantCulture),
            currentObjectName.Value, "Elements", Array.Empty<int>(), PaletteAction.NewGoToLine(line), null),
          HitList.Empty)
        : HitList.Empty;
      // With no open object, the message asks the user to open one, whatever was typed. With an
      // open object and an empty capture, it prompts for a number. Any other case, including a
      // number that did not parse, gets no message.
      string message = currentObjectName == null
        ? "Open an object to go to one of its lines"
        : lineText.Length == 0 ? "Type a line number" : null;
      // The "Lines" group is returned even when it holds no hits.
      FSharpList<SearchPaletteGroup> groups = ListModule.Singleton(new SearchPaletteGroup("Lines",
        new List<SearchPaletteHit>(hits), false, 0, SearchPaletteGroupKind.Group));
      return new SearchPaletteResults(new List<SearchPaletteGroup>(groups), message);
    }

    // An empty list has a null TailOrNull. So with no text, no filter and no completions, the
    // palette shows the search-mode hint built from the recent items. Otherwise everythingResults
    // runs with the completion groups, while the raw completions, recents and current object name
    // are not passed on.
    return text.Length == 0 && filter.IsEmpty && completions.TailOrNull == null
      ? SearchPaletteModeHintSearch(recents, null)
      : everythingResults(ctx, symbols, members, bookmarked, visited, usage, pages, commands, settings, knownInsights,
        knownCycleNames, knownUsages, lastMatches, request, ct, completionGroups, finished, text, filter, null);
  }

  internal static SearchPaletteResults prefixedResults(WorkspaceDialogContext ctx, WorkspaceSymbolIndex symbols, Task<PaletteMember[]> members, FSharpList<HistoryItemViewModel> recents, HashSet<int> bookmarked, HashSet<int> visited, PaletteUsage usage, FSharpList<Tuple<PrismPageKind, string>> pages, FSharpList<Tuple<string, string, MenuItem>> commands, Task<FSharpList<SettingEntry>> settings, FSharpOption<int> currentObject, FSharpOption<string> currentObjectName, ConcurrentDictionary<ValueTuple<int, int>, FSharpList<SearchPaletteInsight>> knownInsights, ConcurrentDictionary<ValueTuple<int, int>, string> knownCycleNames, ConcurrentDictionary<string, ValueTuple<SearchPaletteUsage, string>> knownUsages, FSharpRef<FSharpOption<PaletteMatches>> lastMatches, SearchPaletteRequest request, CancellationToken ct, FSharpList<PaletteCompletion> completions, FSharpList<SearchPaletteGroup> completionGroups, string finished, string text, PaletteFilter filter, Unit unitVar) {
    // ">" selects commands only. The rest of the text is parsed as a fuzzy query, and commandHits
    // receives 50 where settingHits receives int.MaxValue.
    if (text.StartsWith(">")) {
      FSharpList<SearchPaletteGroup> groups = ListModule.Singleton(new SearchPaletteGroup("Commands",
        new List<SearchPaletteHit>(commandHits(commands, FuzzyQuery.Parse(text.Substring(1)), 50)), false, 0, SearchPaletteGroupKind.Group));
      return new SearchPaletteResults(new List<SearchPaletteGroup>(groups), null);
    }

    // "#" selects settings. The text after the sign is passed as given, not parsed as a fuzzy
    // query.
    if (text.StartsWith("#")) {
      FSharpList<SearchPaletteHit> hits = settingHits(settings, text.Substring(1), int.MaxValue);
      // The settings task is checked before the hit count. While reading is still in progress, an
      // empty list shows the loading message rather than "No setting matches".
      string message = !settings.IsCompleted
        ? "The settings are still being read; the list fills in when they are ready"
        : hits.TailOrNull == null ? "No setting matches" : null;
      FSharpList<SearchPaletteGroup> groups = ListModule.Singleton(new SearchPaletteGroup("Settings",
        new List<SearchPaletteHit>(hits), false, 0, SearchPaletteGroupKind.Group));
      return new SearchPaletteResults(new List<SearchPaletteGroup>(groups), message);
    }

    // The order of checks decides routing. ">" and "#" are tested first, then "prism:" regardless
    // of case, then "@". Unlike the first two, the path and member searches receive the whole text
    // with its prefix still on. Everything else, including line queries, goes to
    // lineOrEverythingResults.
    return text.StartsWith("prism:", StringComparison.OrdinalIgnoreCase)
      ? new SearchPaletteResults(
          new List<SearchPaletteGroup>(ListModule.Singleton(new SearchPaletteGroup("Paths",
            new List<SearchPaletteHit>(SearchPrismPath(symbols, members, text)), false, 0, SearchPaletteGroupKind.Group))),
          null)
      : text.StartsWith("@")
        ? SearchPaletteMemberSearch(ctx, symbols, members, currentObject, currentObjectName, knownInsights, knownCycleNames, knownUsages,
            ct, text, filter, null)
        : lineOrEverythingResults(ctx, symbols, members, recents, bookmarked, visited, usage, pages, commands, settings, currentObjectName,
            knownInsights, knownCycleNames, knownUsages, lastMatches, request, ct, completions, completionGroups,
            finished, text, filter, null);
  }

  internal static SearchPaletteResults searchPaletteResults(WorkspaceDialogContext ctx, WorkspaceSymbolIndex symbols, Task<PaletteMember[]> members, FSharpList<HistoryItemViewModel> recents, HashSet<int> bookmarked, HashSet<int> visited, PaletteUsage usage, FSharpList<Tuple<PrismPageKind, string>> pages, FSharpList<Tuple<string, string, MenuItem>> commands, Task<FSharpList<SettingEntry>> settings, FSharpOption<int> currentObject, FSharpOption<string> currentObjectName, ConcurrentDictionary<ValueTuple<int, int>, FSharpList<SearchPaletteInsight>> knownInsights, ConcurrentDictionary<ValueTuple<int, int>, string> knownCycleNames, ConcurrentDictionary<string, ValueTuple<SearchPaletteUsage, string>> knownUsages, FSharpRef<FSharpOption<PaletteMatches>> lastMatches, SearchPaletteRequest request, CancellationToken ct) {
    string query = request.Query;
    // Completions come from the raw query before the unfinished token is dropped, so the word
    // still being typed can drive them. The value 12 is passed to the completion lookup.
    FSharpList<PaletteCompletion> completions = PaletteFilterModule.completions(symbols, query, 12);
    // Completions are grouped by completionGroup, and each group becomes one SearchPaletteGroup.
    FSharpList<SearchPaletteGroup> completionGroups = ListModule.Map(new CompletionGroupToSearchPaletteGroup(),
      ListModule.GroupBy(FuncConvert.FromFunc<PaletteCompletion, PaletteCompletionGroup>(completionGroup), completions));
    // The filter split and the routing below work only on the finished part of the query.
    string finished = PaletteFilterModule.dropUnfinishedToken(query);
    // Item1 of the split is the filter and Item2 is the remaining free text.
    ValueTuple<PaletteFilter, string> split = PaletteFilterModule.split(finished);
    string text = split.Item2;
    PaletteFilter filter = split.Item1;
    // Only the free text is compared with "?", so a query holding a filter plus "?" still gets the
    // help group, and the filter is ignored.
    if (string.Equals(text, "?")) {
      // The help lists examples first and filters after. The flag names and codeunit subtypes are
      // read from PaletteFlags.isFlags and PaletteFlags.subtypes, so those help lines follow
      // whatever those lists hold. The group is marked SearchPaletteGroupKind.Help.
      FSharpList<SearchPaletteGroup> groups = GroupList.Cons(new SearchPaletteGroup("Help",
        new List<SearchPaletteHit>(HitList.Cons(helpExample("cust", "A name, matched letter by letter: word starts and capitals rank first"), HitList.Cons(helpExample("\"sales line\"", "Names that contain the quoted text, ignoring case; no fuzzy matches"), HitList.Cons(helpExample("18, 50000..59999, 18|21, Sales*", "Ids, id ranges, alternatives and wildcards"), HitList.Cons(helpExample("cu 80, t18, page cust", "An object type, then a name or an id"), HitList.Cons(helpExample("prism:codeunit/…", "A Prism Path, completed with Tab"), HitList.Cons(helpExample(":120", "A line of the open object"), HitList.Cons(helpExample("@post", "The open object's members"), HitList.Cons(helpExample("#theme", "Settings, by name, description or place"), HitList.Cons(helpFilter("k:table", "Kinds: an object type, field, procedure, trigger, key, …, object or member"), HitList.Cons(helpFilter("m:", "A module"), HitList.Cons(helpFilter("from:app", "The workspace's own apps; from:deps for every dependency"), HitList.Cons(helpFilter("ns:", "A namespace and those below it"), HitList.Cons(helpFilter("ext:off", "Leave extension objects out"), HitList.Cons(helpFilter("is:publisher", "Event publishers; is:subscriber, is:procedure"), HitList.Cons(helpFilter("is:obsolete", "Flags: " + string.Join(", ",
            ListModule.Map(FuncConvert.FromFunc<Tuple<PaletteFlagId, string>, string>(PaletteFlagText),
                PaletteFlags.isFlags))), HitList.Cons(helpFilter("subtype:test", "Codeunits by subtype: " + string.Join(", ",
            ListModule.Map(FuncConvert.FromFunc<Vallavan.Syntax.CodeunitSubtype, string>(SubtypeFlagText),
                PaletteFlags.subtypes))), HitList.Cons(helpFilter("pagetype:card", "Pages by page type"), HitList.Cons(helpFilter("in:view", "The objects the objects panel's filter shows"), HitList.Cons(helpFilter("of:", "One object's members"), HitList.Empty)))))))))))))))))))), false, 0, SearchPaletteGroupKind.Help), GroupList.Empty);
      return new SearchPaletteResults(new List<SearchPaletteGroup>(groups), null);
    }

    // Completions, completion groups, the finished query, text and filter are passed along so the
    // routing below need not recompute them.
    return prefixedResults(ctx, symbols, members, recents, bookmarked, visited, usage, pages, commands, settings, currentObject,
          currentObjectName, knownInsights, knownCycleNames, knownUsages, lastMatches, request, ct, completions, completionGroups, finished, text, filter,
          null);
  }
}
