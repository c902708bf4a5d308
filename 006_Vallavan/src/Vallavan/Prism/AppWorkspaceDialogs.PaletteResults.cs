/*
 * Builds the search palette's results when there is no query, and helps the palette assemble
 * grouped, truncated result lists. DefaultPaletteResults puts a fixed set of shortcut hits ahead
 * of hits mapped from the recent-history tuples, as two groups. PaletteGroupKey chooses the bucket
 * an object falls into from the request's grouping mode. ShowMoreHits gives the optional trailing
 * entry that reports how many matches were cut off. The shortcut columns share the ShortcutColumn
 * width so their names line up.
 */
using System;
using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Core;
using Vallavan.Prism.Mvvm;
using Vallavan.Prism.Mvvm.ViewModels.Windows;

namespace Vallavan.Prism
{
    public static partial class AppWorkspaceDialogs
    {
        /// <summary>
        /// Returns a fresh result set on each call, with no cached state. The unit parameter only
        /// makes this a function call and is never read. The recents list may be empty; the Recent
        /// group is still created, just with no hits.
        /// </summary>
        internal static global::Vallavan.Prism.Mvvm.ViewModels.Windows.SearchPaletteResults DefaultPaletteResults(global::Microsoft.FSharp.Collections.FSharpList<global::System.Tuple<string, string, HistoryLink>> recents, global::Microsoft.FSharp.Core.Unit unitVar)
        {
            // The nested Cons calls build the list in the order written, so the palette shows
            // Members first and Filters and more last. Each of the seven entries carries a token
            // or prefix payload that tells the palette what to do when it is picked. The four
            // entries with a key gesture pass it as the last argument; Prism Path, Go to line and
            // Filters and more pass null instead. All seven get NameWidth = ShortcutColumn, so
            // their first column has the same width.
            global::Microsoft.FSharp.Collections.FSharpList<global::Vallavan.Prism.Mvvm.ViewModels.Windows.SearchPaletteHit> shortcuts = global::Microsoft.FSharp.Collections.FSharpList<global::Vallavan.Prism.Mvvm.ViewModels.Windows.SearchPaletteHit>.Cons(new global::Vallavan.Prism.Mvvm.ViewModels.Windows.SearchPaletteHit("Members", "k:member", "Fields", global::System.Array.Empty<global::System.Int32>(), new global::Vallavan.Prism.Mvvm.ViewModels.Windows.SearchPaletteToken("k:member"), "Ctrl+Shift+S") { NameWidth = ShortcutColumn }, global::Microsoft.FSharp.Collections.FSharpList<global::Vallavan.Prism.Mvvm.ViewModels.Windows.SearchPaletteHit>.Cons(new global::Vallavan.Prism.Mvvm.ViewModels.Windows.SearchPaletteHit("This object", "@", "Fields", global::System.Array.Empty<global::System.Int32>(), new global::Vallavan.Prism.Mvvm.ViewModels.Windows.SearchPalettePrefix("@"), "Ctrl+Shift+O") { NameWidth = ShortcutColumn }, global::Microsoft.FSharp.Collections.FSharpList<global::Vallavan.Prism.Mvvm.ViewModels.Windows.SearchPaletteHit>.Cons(new global::Vallavan.Prism.Mvvm.ViewModels.Windows.SearchPaletteHit("Commands", ">", "Actions", global::System.Array.Empty<global::System.Int32>(), new global::Vallavan.Prism.Mvvm.ViewModels.Windows.SearchPalettePrefix(">"), "Ctrl+Shift+P") { NameWidth = ShortcutColumn }, global::Microsoft.FSharp.Collections.FSharpList<global::Vallavan.Prism.Mvvm.ViewModels.Windows.SearchPaletteHit>.Cons(new global::Vallavan.Prism.Mvvm.ViewModels.Windows.SearchPaletteHit("Prism Path", "prism:", "Elements", global::System.Array.Empty<global::System.Int32>(), new global::Vallavan.Prism.Mvvm.ViewModels.Windows.SearchPalettePrefix("prism:"), null) { NameWidth = ShortcutColumn }, global::Microsoft.FSharp.Collections.FSharpList<global::Vallavan.Prism.Mvvm.ViewModels.Windows.SearchPaletteHit>.Cons(new global::Vallavan.Prism.Mvvm.ViewModels.Windows.SearchPaletteHit("Go to line", ":", "Elements", global::System.Array.Empty<global::System.Int32>(), new global::Vallavan.Prism.Mvvm.ViewModels.Windows.SearchPalettePrefix(":"), null) { NameWidth = ShortcutColumn }, global::Microsoft.FSharp.Collections.FSharpList<global::Vallavan.Prism.Mvvm.ViewModels.Windows.SearchPaletteHit>.Cons(new global::Vallavan.Prism.Mvvm.ViewModels.Windows.SearchPaletteHit("Search code", "Code Lines, all objects", "Properties", global::System.Array.Empty<global::System.Int32>(), new global::Vallavan.Prism.Mvvm.ViewModels.Windows.SearchPaletteCodeSearch(""), "Ctrl+Shift+F") { NameWidth = ShortcutColumn }, global::Microsoft.FSharp.Collections.FSharpList<global::Vallavan.Prism.Mvvm.ViewModels.Windows.SearchPaletteHit>.Cons(new global::Vallavan.Prism.Mvvm.ViewModels.Windows.SearchPaletteHit("Filters and more", "?", "Properties", global::System.Array.Empty<global::System.Int32>(), new global::Vallavan.Prism.Mvvm.ViewModels.Windows.SearchPalettePrefix("?"), null) { NameWidth = ShortcutColumn }, global::Microsoft.FSharp.Collections.FSharpList<global::Vallavan.Prism.Mvvm.ViewModels.Windows.SearchPaletteHit>.Empty)))))));
            // Maps each recent tuple to exactly one hit through xj.drr and keeps the input order,
            // so the Recent group has as many hits as recents has entries.
            global::Microsoft.FSharp.Collections.FSharpList<global::Vallavan.Prism.Mvvm.ViewModels.Windows.SearchPaletteHit> recentHits = ListModule.Map<global::System.Tuple<string, string, HistoryLink>, global::Vallavan.Prism.Mvvm.ViewModels.Windows.SearchPaletteHit>(AppWorkspaceDialogs.xj.drr, recents);
            // The group order is fixed: Shortcuts comes before Recent. Each F# list is copied into
            // a new List<SearchPaletteHit> because the group takes a mutable .NET list, not the
            // immutable F# one.
            global::Microsoft.FSharp.Collections.FSharpList<global::Vallavan.Prism.Mvvm.ViewModels.Windows.SearchPaletteGroup> groups = global::Microsoft.FSharp.Collections.FSharpList<global::Vallavan.Prism.Mvvm.ViewModels.Windows.SearchPaletteGroup>.Cons(new global::Vallavan.Prism.Mvvm.ViewModels.Windows.SearchPaletteGroup("Shortcuts", new global::System.Collections.Generic.List<global::Vallavan.Prism.Mvvm.ViewModels.Windows.SearchPaletteHit>(shortcuts), false, 0), global::Microsoft.FSharp.Collections.FSharpList<global::Vallavan.Prism.Mvvm.ViewModels.Windows.SearchPaletteGroup>.Cons(new global::Vallavan.Prism.Mvvm.ViewModels.Windows.SearchPaletteGroup("Recent", new global::System.Collections.Generic.List<global::Vallavan.Prism.Mvvm.ViewModels.Windows.SearchPaletteHit>(recentHits), false, 0), global::Microsoft.FSharp.Collections.FSharpList<global::Vallavan.Prism.Mvvm.ViewModels.Windows.SearchPaletteGroup>.Empty));
            // The groups are copied into a List for the same reason. The second argument is passed
            // as null.
            return new global::Vallavan.Prism.Mvvm.ViewModels.Windows.SearchPaletteResults(new global::System.Collections.Generic.List<global::Vallavan.Prism.Mvvm.ViewModels.Windows.SearchPaletteGroup>(groups), null);
        }
        /// <summary>
        /// Only request.GroupBy decides the key. Under ObjectType the method reads
        /// item.Reference.TypeName, so item and its Reference must not be null in that mode.
        /// </summary>
        internal static string PaletteGroupKey(global::Vallavan.Prism.Mvvm.ViewModels.Windows.SearchPaletteRequest request, global::Vallavan.Services.WorkspaceQuery.PaletteObject item)
        {
            switch (request.GroupBy)
            {
                // The key is the type name alone, so objects sharing a type land in the same
                // group. Every other grouping mode yields
                // an empty key, which puts all items in one group.
                case global::Vallavan.Prism.Mvvm.ViewModels.Windows.SearchPaletteGroupBy.ObjectType: return item.Reference.TypeName;
                default: return "";
            }
        }
        
        /// <summary>
        /// Gives at most one hit, meant to be added after the shown matches. When nothing was cut
        /// off it returns the empty list, so callers can append the result without checking it
        /// first.
        /// </summary>
        internal static global::Microsoft.FSharp.Collections.FSharpList<global::Vallavan.Prism.Mvvm.ViewModels.Windows.SearchPaletteHit> ShowMoreHits(
          int shown,
          int total,
          string noun)
        {
            // The entry appears only when total is strictly greater than shown. For example, shown
            // 50 and total 1234 gives a hit named "Show more " plus the noun, with the detail
            // "1,184 not shown" under a culture that uses comma grouping, because N0 adds group
            // separators and drops decimals. If shown is 50 and total is 50 or less, the result is
            // empty.
            if (total > shown)
                return global::Microsoft.FSharp.Collections.FSharpList<global::Vallavan.Prism.Mvvm.ViewModels.Windows.SearchPaletteHit>.Cons(new global::Vallavan.Prism.Mvvm.ViewModels.Windows.SearchPaletteHit("Show more " + noun, global::Microsoft.FSharp.Core.PrintfModule.PrintFormatToStringThen<string>(new global::Microsoft.FSharp.Core.PrintfFormat<string, global::Microsoft.FSharp.Core.Unit, string, string, int>("%P(N0) not shown", new object[1]
                {
                  (object) (total - shown)
                }, (global::System.Type[]) null)), (object) "Properties", global::System.Array.Empty<int>(), (object) new global::Vallavan.Prism.Mvvm.ViewModels.Windows.SearchPaletteShowMore(), (string) null), global::Microsoft.FSharp.Collections.FSharpList<global::Vallavan.Prism.Mvvm.ViewModels.Windows.SearchPaletteHit>.Empty);
            else
                return global::Microsoft.FSharp.Collections.FSharpList<global::Vallavan.Prism.Mvvm.ViewModels.Windows.SearchPaletteHit>.Empty;
        }
    }
}
