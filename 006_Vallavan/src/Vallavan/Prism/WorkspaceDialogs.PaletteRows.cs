/*
 * Turns palette search results (command completions, object hits, member hits, history items and
 * pages) into SearchPaletteHit rows and wraps them in SearchPaletteGroup containers. Object and
 * member rows are paired with a key from GroupByValue so callers can bucket them, and KeyedGroup
 * later drops those keys and uses the bucket key as the group title. Both acceptance checks
 * require a node or member to pass a caller-supplied scope function and also the matching
 * PaletteFilterModule test. Member rows take three concurrent caches (insights, cycle names and
 * usages) from the caller and hand them on to NewSearchPaletteMemberHit.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Core;
using Vallavan.Basis;
using Vallavan.Index.Symbol;
using Vallavan.Prism.Mvvm.ViewModels.History;
using Vallavan.Prism.Mvvm.ViewModels.Pages;
using Vallavan.Prism.Mvvm.ViewModels.Windows;
using Vallavan.Services.WorkspaceQuery;
using Vallavan.Syntax;

namespace Vallavan.Prism
{
    public static partial class WorkspaceDialogs
    {
        /// Builds the tree-shaped command results from one flat completion slice.
        private static SearchPaletteGroup CommandGroup(Tuple<PaletteCompletionGroup, FSharpList<PaletteCompletion>> slice)
        {
            var group = slice.Item1;
            var completions = slice.Item2;
            // Each completion becomes one row, in list order; the group gets false where
            // KeyedGroup passes true.
            var rows = new List<SearchPaletteHit>(completions.Select(CompletionHit));
            return new SearchPaletteGroup(group.Title, rows, false, 0, SearchPaletteGroupKind.Default);
        }

        private static SearchPaletteHit CompletionHit(PaletteCompletion completion)
        {
            // The token is both the shown name and the row's SearchPaletteToken payload, and an
            // empty position array means nothing is highlighted.
            var hit = new SearchPaletteHit(completion.Token, completion.Description, "Filters", Array.Empty<int>(), new SearchPaletteToken(completion.Token), null);
            // Command rows share the fixed ValueColumn name width.
            hit.NameWidth = ValueColumn;
            return hit;
        }

        /// Renders a flag token back to the exact text the command line holds.
        private static string PaletteFlagText(Tuple<PaletteFlagId, string> flag)
        {
            // Only the flag id's Word is used, and the string in Item2 plays no part.
            return flag.Item1.Word;
        }

        private static string SubtypeFlagText(CodeunitSubtype subtype)
        {
            return PaletteFlagId.NewSubtype(subtype).Word;
        }

        private static bool MemberOfObject(PaletteFilter filter, int symbol, PaletteMember item)
        {
            // The symbol comparison short-circuits, so the filter is only consulted for members of
            // the given object.
            return item.Object.Symbol == symbol && PaletteFilterModule.acceptsMember(filter, item);
        }

        private static SearchPaletteHit MemberHitRow(
            WorkspaceDialogContext ctx,
            WorkspaceSymbolIndex symbols,
            ConcurrentDictionary<ValueTuple<int, int>, FSharpList<SearchPaletteInsight>> knownInsights,
            ConcurrentDictionary<ValueTuple<int, int>, string> knownCycleNames,
            ConcurrentDictionary<string, ValueTuple<SearchPaletteUsage, string>> knownUsages,
            FSharpValueOption<FuzzyQuery> highlight,
            PaletteMemberHit hit)
        {
            var member = hit.Member;
            // The detail text is the kind label alone, unlike MemberHitRowWithKey, which may
            // append the owning object's name.
            return NewSearchPaletteMemberHit(ctx, symbols, knownInsights, knownCycleNames, knownUsages, member, member.Kind.Label, GuardedFuzzyPositions(highlight, member.Name));
        }

        private static SearchPaletteHit HistoryHit(HistoryItemViewModel item)
        {
            // Example: group "Tables" with label "Tables → Customer" shows main "Customer" and
            // meta "Tables".
            var prefix = item.Group + " → ";
            string main;
            string meta;
            if (item.Label.StartsWith(prefix, StringComparison.Ordinal))
            {
                main = item.Label.Substring(prefix.Length);
                meta = item.Group;
            }
            else if (string.Equals(item.Label, item.Group))
            {
                main = item.Label;
                meta = "";
            }
            else
            {
                // Labels that neither start with the prefix nor equal the group keep both parts as
                // given.
                main = item.Label;
                meta = item.Group;
            }
            return new SearchPaletteHit(main, meta, item.ObjectType, Array.Empty<int>(), item, null);
        }

        private static bool ViewFilterAccepts(IdNameFilter viewFilter, ObjectSymbolIndexNode node)
        {
            return viewFilter.Accept(node.Id, node.Name);
        }

        /// Every membership condition rides the shared filter, under the view the colon scope does not have.
        private static bool ObjectInScope(WorkspaceSymbolIndex symbols, PaletteFilter filter, FSharpFunc<ObjectSymbolIndexNode, bool> inView, ObjectSymbolIndexNode node)
        {
            return PaletteFilterModule.objectScope(symbols, inView, filter, node);
        }

        private static bool ObjectAccepted(PaletteFilter filter, FSharpFunc<ObjectSymbolIndexNode, bool> scope, ObjectSymbolIndexNode node)
        {
            return scope.Invoke(node) && PaletteFilterModule.acceptsObject(filter, node);
        }

        private static Tuple<string, SearchPaletteHit> ObjectHitRow(
            WorkspaceSymbolIndex symbols,
            HashSet<int> bookmarked,
            HashSet<int> visited,
            SearchPaletteRequest request,
            FSharpValueOption<FuzzyQuery> highlight,
            PaletteObjectHit hit)
        {
            var node = hit.Object;
            // The key follows the request's grouping choice and pairs with the row for later
            // bucketing into groups.
            var key = GroupByValue(symbols, request, node);
            var row = new SearchPaletteHit(node.Name, ObjectTypeNameExtensions.label(node.ObjectType), node.ObjectType, GuardedFuzzyPositions(highlight, node.Name), node.QualifiedNameReference, null);
            row.Location = ModuleDescription(symbols, node);
            row.Owner = OwnerFromSymbol(node);
            row.ModuleSource = ModuleSourceToken(symbols, node);
            // Nodes without an id get a null detail number, and others are formatted with the
            // invariant culture so the text does not vary by locale.
            row.DetailNumber = node.Id.IsSome ? node.Id.Item.ToString(CultureInfo.InvariantCulture) : null;
            row.Kind = ObjectTypeNameExtensions.label(node.ObjectType);
            row.ObjectName = ObjectTypeNameExtensions.label(node.ObjectType) + " " + node.Name;
            row.ObjectPath = SymbolsQuery.objectHeaderPath(node);
            row.Pills = PillsOrNull(PaletteFlags.ofObject(node));
            // The bookmark and history sets are keyed by symbol, so lookups use node.Symbol rather
            // than the id or name.
            row.IsBookmarked = bookmarked.Contains(node.Symbol);
            row.IsHistoric = visited.Contains(node.Symbol);
            return new Tuple<string, SearchPaletteHit>(key, row);
        }

        private static bool MemberAccepted(PaletteFilter filter, FSharpFunc<ObjectSymbolIndexNode, bool> scope, PaletteMember item)
        {
            // The scope is tested on the member's owning object, so members of out-of-scope
            // objects are rejected before the member filter runs.
            return scope.Invoke(item.Object) && PaletteFilterModule.acceptsMember(filter, item);
        }

        private static Tuple<string, SearchPaletteHit> MemberHitRowWithKey(
            WorkspaceDialogContext ctx,
            WorkspaceSymbolIndex symbols,
            ConcurrentDictionary<ValueTuple<int, int>, FSharpList<SearchPaletteInsight>> knownInsights,
            ConcurrentDictionary<ValueTuple<int, int>, string> knownCycleNames,
            ConcurrentDictionary<string, ValueTuple<SearchPaletteUsage, string>> knownUsages,
            SearchPaletteRequest request,
            FSharpValueOption<FuzzyQuery> highlight,
            PaletteMemberHit hit)
        {
            var member = hit.Member;
            // When grouping by kind, the detail is just the kind label; under any other grouping,
            // " · " and the object name follow it, e.g. "<kind> · Customer".
            var detail = request.GroupBy == SearchPaletteGroupBy.Kind ? member.Kind.Label : member.Kind.Label + " · " + member.Object.Name;
            return new Tuple<string, SearchPaletteHit>(
                GroupByValue(symbols, request, member.Object),
                NewSearchPaletteMemberHit(ctx, symbols, knownInsights, knownCycleNames, knownUsages, member, detail, GuardedFuzzyPositions(highlight, member.Name)));
        }

        private static FSharpOption<SearchPaletteHit> PageHit(FuzzyQuery fuzzy, Tuple<PrismPageKind, string> page)
        {
            var kind = page.Item1;
            var title = page.Item2;
            // A title with no fuzzy score is dropped by returning null, which F# reads as None.
            if (!FuzzyScore.score(fuzzy, title).IsSome)
            {
                return null;
            }
            // Match positions are computed only for titles that scored, and they drive the
            // highlight.
            return FSharpOption<SearchPaletteHit>.Some(new SearchPaletteHit(title, "Page", "Views", FuzzyScore.positions(fuzzy, title), kind, null));
        }

        private static SearchPaletteHit RowHit(Tuple<string, SearchPaletteHit> row)
        {
            return row.Item2;
        }

        private static string RowKey(Tuple<string, SearchPaletteHit> row)
        {
            return row.Item1;
        }

        private static SearchPaletteGroup KeyedGroup(Tuple<string, FSharpList<Tuple<string, SearchPaletteHit>>> group)
        {
            // Row keys are discarded here because the group's own key becomes its title.
            var rows = new List<SearchPaletteHit>(group.Item2.Select(RowHit));
            return new SearchPaletteGroup(group.Item1, rows, true, 0, SearchPaletteGroupKind.Default);
        }
    }
}
