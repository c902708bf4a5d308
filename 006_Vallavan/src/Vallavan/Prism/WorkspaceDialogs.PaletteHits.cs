/*
 * Builds the rows, groups and messages the search palette shows for workspace symbols.
 * OwnerFromSymbol, ModuleSourceToken and PillsOrNull each turn an index node or a flag list into
 * one part of a SearchPaletteHit, and NewSearchPaletteMemberHit puts those parts together. The
 * caller's concurrent dictionaries of insights, cycle names and usages are passed through to the
 * row builders unchanged. SearchPaletteMemberSearch runs a member query limited to the open object
 * and puts its rows in one pinned group, while SearchPaletteModeHintSearch returns fixed shortcut
 * rows followed by recent history. GroupByValue and SearchPaletteShowMore supply group keys and a
 * trailing row for hidden results.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Globalization;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Core;
using Vallavan.Basis;
using Vallavan.Index.Symbol;
using Vallavan.Prism.ViewModel;
using Vallavan.Prism.Mvvm.ViewModels.Al.Module;
using Vallavan.Prism.Mvvm.ViewModels.Al.Object;
using Vallavan.Prism.Mvvm.ViewModels.History;
using Vallavan.Prism.Mvvm.ViewModels.Windows;
using Vallavan.Services.WorkspaceQuery;
using Vallavan.Workspace;
using Vallavan.Syntax;
using ListModule = Microsoft.FSharp.Collections.ListModule;
using Unit = Microsoft.FSharp.Core.Unit;

namespace Vallavan.Prism;

public static partial class WorkspaceDialogs
{
  /// <summary>
  /// Turns the node's F# options into nulls for the owner record. The namespace becomes its AL
  /// string, and a present Id is formatted with the invariant culture, so 50100 becomes "50100"
  /// with no group separator. An absent namespace or Id gives null, and the name is passed on as
  /// is.
  /// </summary>
  internal static SearchPaletteOwner OwnerFromSymbol(ObjectSymbolIndexNode node)
  {
    var ns = node.Namespace is { } tmp ? FSharpOption<string>.Some(tmp.Value.ToAlString(null)) : null;
    var type = ObjectTypeNameExtensions.ObjectTypeToAlStringHack(node.ObjectType);
    FSharpValueOption<string> id;
    var tmp2 = node.Id;
    if (tmp2.IsSome)
    {
      int n = tmp2.Item;
      id = FSharpValueOption<string>.NewValueSome(n.ToString(null, CultureInfo.InvariantCulture));
    }
    else
      id = FSharpValueOption<string>.ValueNone;

    return new SearchPaletteOwner(ns != null ? ns.Value : null, type, id.IsSome ? id.Item : null, node.Name);
  }

  /// <summary>
  /// The Workspace source check comes before the module scope is looked at, so a workspace module
  /// is never reported as symbols-only.
  /// </summary>
  internal static ModuleSourceType? ModuleSourceToken(WorkspaceSymbolIndex symbols, ObjectSymbolIndexNode node)
  {
    var source = symbols.TryGetModuleSource(node.ModuleId);
    if (source != null && source.Value.Equals(ModuleSource.Workspace))
      return ModuleSourceType.WorkspaceSource;

    bool symbols0;
    // A missing module scope, or a scope with no compilation unit usage, counts as not
    // symbols-only.
    var tmp2 = symbols.FindModuleScope(node.ModuleId);
    if (tmp2.IsSome)
    {
      var m = tmp2.Item;
      var v = m.CompilationUnitTypeUsage;
      symbols0 = v != null && v.Value.Equals(CompilationUnitTypeUsage.Symbol);
    }
    else
      symbols0 = false;

    // Only the symbols-only bit can be set here; a module whose source is not Workspace is a
    // package (its symbols-only kind when the module scope uses its symbols), never null.
    return ModuleSourceTypeExtensions.WithSymbolsOnly(ModuleSourceType.Package, symbols0);
  }

  /// <summary>
  /// Returns null rather than an empty list when there are no flags. Otherwise each flag is mapped
  /// through toPill, keeping its order.
  /// </summary>
  internal static IReadOnlyList<ObjectPillViewModel> PillsOrNull(FSharpList<PaletteFlag> flags)
  {
    return !flags.IsEmpty ? new List<ObjectPillViewModel>(ListModule.Map(FuncConvert.FromFunc<PaletteFlag, ObjectPillViewModel>(toPill), flags)) : null;
  }
  internal static SearchPaletteHit NewSearchPaletteMemberHit(WorkspaceDialogContext ctx, WorkspaceSymbolIndex symbols, ConcurrentDictionary<(int, int), FSharpList<SearchPaletteInsight>> knownInsights, ConcurrentDictionary<(int, int), string> knownCycleNames, ConcurrentDictionary<string, (SearchPaletteUsage, string)> knownUsages, PaletteMember item, string detail, int[] highlights)
  {
    // Name, detail and highlights come from the caller and the icon from the member kind. Every
    // other field is derived from the member's owning object node, and ObjectName reads "<object
    // type> <object name>".
    var hit = new SearchPaletteHit(item.Name, detail, memberIcon(item.Kind), highlights, item.Path, null)
    {
      Insights = TryCreateInsights(ctx, symbols, knownInsights, knownCycleNames, knownUsages, item),
      Location = ModuleDescription(symbols, item.Object),
      Owner = OwnerFromSymbol(item.Object),
      ModuleSource = ModuleSourceToken(symbols, item.Object),
      Kind = item.Kind.Label,
      ObjectName = ObjectTypeNameExtensions.ObjectTypeToAlStringHack(item.Object.ObjectType) + " " + item.Object.Name,
      Pills = PillsOrNull(item.Flags)
    };
    return hit;
  }
  /// <summary>
  /// Checks run in order: with no open object the result is only a prompt message. If the object
  /// name is missing, or the members task has not completed successfully, the result is an empty
  /// list with a waiting message. The task is only inspected and never awaited, so this call does
  /// not block on it.
  /// </summary>
  internal static SearchPaletteResults SearchPaletteMemberSearch(WorkspaceDialogContext ctx, WorkspaceSymbolIndex symbols, Task<PaletteMember[]> members, FSharpOption<int> currentObject, FSharpOption<string> currentObjectName, ConcurrentDictionary<(int, int), FSharpList<SearchPaletteInsight>> knownInsights, ConcurrentDictionary<(int, int), string> knownCycleNames, ConcurrentDictionary<string, (SearchPaletteUsage, string)> knownUsages, CancellationToken ct, string text, PaletteFilter filter, Unit unitVar)
  {
    if (currentObject == null)
      return new SearchPaletteResults(new List<SearchPaletteGroup>(FSharpList<SearchPaletteGroup>.Empty), "Open an object to search its members");

    if (currentObjectName != null && members.IsCompletedSuccessfully)
    {
      int co = currentObject.Value;
      string name = currentObjectName.Value;
      // Drops the first character of text, so "@cust" parses as "cust". The text must therefore
      // hold at least one character.
      var parsed = ParsedQueryModule.parse(text.Substring(1));
      // An empty parse falls back to an empty fuzzy query so the search always has a query. Its
      // fuzzy part is handed to every row builder.
      var query = parsed.IsEmpty ? ParsedQuery.NewFuzzy(FuzzyQuery.Parse("")) : parsed;
      FSharpValueOption<FuzzyQuery> primary = ParsedQueryModule.fuzzyPart(query);
      // MemberOfObject tests each member against the filter and the current object id. Each result
      // of run becomes a row through MemberHitRow, keeping run's order.
      var hits = ListModule.Map(FuncConvert.FromFunc((PaletteMemberHit h) => MemberHitRow(ctx, symbols, knownInsights, knownCycleNames, knownUsages, primary, h)), PaletteMemberSearch.run(members.Result, PaletteUsage.None, FuncConvert.FromFunc((PaletteMember m) => MemberOfObject(filter, co, m)), query, 500, ct));
      // A single pinned group titled with the object name. When nothing matches, the group is
      // still returned, now empty, together with a message.
      FSharpList<SearchPaletteGroup> groups = FSharpList<SearchPaletteGroup>.Cons(new SearchPaletteGroup(name, new List<SearchPaletteHit>(hits), true, 0, SearchPaletteGroupKind.Pinned), FSharpList<SearchPaletteGroup>.Empty);
      string message;
      if (hits.IsEmpty)
        message = "Nothing in this object matches";
      else message = null;

      return new SearchPaletteResults(new List<SearchPaletteGroup>(groups), message);
    }
    else return new SearchPaletteResults(new List<SearchPaletteGroup>(FSharpList<SearchPaletteGroup>.Empty), "The members are still being gathered; the list fills in when they are ready");
  }
  /// <summary>
  /// Shows a fixed hint page. Eight shortcut rows each carry a token, prefix or code-search action
  /// and an optional key gesture, and all are set to the ShortcutColumn name width. A Recent group
  /// built from the history items in their given order follows, and no message is set.
  /// </summary>
  internal static SearchPaletteResults SearchPaletteModeHintSearch(FSharpList<HistoryItemViewModel> recents, Unit unitVar)
  {
    var shortcuts = FSharpList<SearchPaletteHit>.Cons(new SearchPaletteHit("Members", "k:member", "Fields", Array.Empty<int>(), new SearchPaletteToken("k:member"), "Ctrl+Shift+S") { NameWidth = ShortcutColumn }, FSharpList<SearchPaletteHit>.Cons(new SearchPaletteHit("This object", "@", "Fields", Array.Empty<int>(), new SearchPalettePrefix("@"), "Ctrl+Shift+O") { NameWidth = ShortcutColumn }, FSharpList<SearchPaletteHit>.Cons(new SearchPaletteHit("Commands", ">", "Actions", Array.Empty<int>(), new SearchPalettePrefix(">"), "Ctrl+Shift+P") { NameWidth = ShortcutColumn }, FSharpList<SearchPaletteHit>.Cons(new SearchPaletteHit("Prism Path", "prism:", "Elements", Array.Empty<int>(), new SearchPalettePrefix("prism:"), "Ctrl+Shift+G") { NameWidth = ShortcutColumn }, FSharpList<SearchPaletteHit>.Cons(new SearchPaletteHit("Go to line", ":", "Elements", Array.Empty<int>(), new SearchPalettePrefix(":"), null) { NameWidth = ShortcutColumn }, FSharpList<SearchPaletteHit>.Cons(new SearchPaletteHit("Settings", "#", "Properties", Array.Empty<int>(), new SearchPalettePrefix("#"), null) { NameWidth = ShortcutColumn }, FSharpList<SearchPaletteHit>.Cons(new SearchPaletteHit("Search code", "Free Text Search, all objects", "Filters", Array.Empty<int>(), new SearchPaletteCodeSearch(""), "Ctrl+Shift+F") { NameWidth = ShortcutColumn }, FSharpList<SearchPaletteHit>.Cons(new SearchPaletteHit("Filters and more", "?", "Filters", Array.Empty<int>(), new SearchPalettePrefix("?"), null) { NameWidth = ShortcutColumn }, FSharpList<SearchPaletteHit>.Empty))))))));
    var recentHits = ListModule.Map(FuncConvert.FromFunc<HistoryItemViewModel, SearchPaletteHit>(HistoryHit), recents);
    FSharpList<SearchPaletteGroup> groups = FSharpList<SearchPaletteGroup>.Cons(new SearchPaletteGroup("Shortcuts", new List<SearchPaletteHit>(shortcuts), false, 0, SearchPaletteGroupKind.Pinned), FSharpList<SearchPaletteGroup>.Cons(new SearchPaletteGroup("Recent", new List<SearchPaletteHit>(recentHits), false, 0, SearchPaletteGroupKind.Pinned), FSharpList<SearchPaletteGroup>.Empty));
    return new SearchPaletteResults(new List<SearchPaletteGroup>(groups), null);
  }
  /// <summary>
  /// Produces the group key for the request's GroupBy mode. A module that cannot be found gives
  /// "(no module)" and a missing namespace gives "global". Any mode not handled here returns the
  /// empty string.
  /// </summary>
  internal static string GroupByValue(WorkspaceSymbolIndex symbols, SearchPaletteRequest request, ObjectSymbolIndexNode node)
  {
    switch (request.GroupBy)
    {
      case SearchPaletteGroupBy.Module:
      {
        if (symbols.TryGetModule(node.ModuleId) is { } tmp)
        {
          var m = tmp.Value;
          return m.Name;
        }

        return "(no module)";
      }
      case SearchPaletteGroupBy.Namespace:
      {
        if (node.Namespace is { } tmp3)
        {
          var n0 = tmp3.Value;
          return n0.ToAlString(null);
        }

        return "global";
      }
      case SearchPaletteGroupBy.Object:
        return ObjectTypeNameExtensions.ObjectTypeToAlStringHack(node.ObjectType) + " " + node.Name;
    }

    return "";
  }
  internal static FSharpList<SearchPaletteHit> SearchPaletteShowMore(int shown, int total, string noun)
  {
    // Adds one show-more row only when total exceeds shown. The detail counts the hidden hits with
    // invariant thousands separators, so shown 500 and total 1734 give "1,234 not shown".
    // Otherwise the list is empty.
    return total > shown ? FSharpList<SearchPaletteHit>.Cons(new SearchPaletteHit("Show more " + noun, "" + (total - shown).ToString("N0", CultureInfo.InvariantCulture) + " not shown", "Filters", Array.Empty<int>(), new SearchPaletteShowMore(), null), FSharpList<SearchPaletteHit>.Empty) : FSharpList<SearchPaletteHit>.Empty;
  }
}
