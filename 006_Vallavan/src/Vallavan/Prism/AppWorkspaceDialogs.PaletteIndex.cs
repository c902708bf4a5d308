/*
 * Supports a workspace command palette. It flattens a menu tree into (path, shortcut, item)
 * entries, builds the palette's object and member indexes off the calling thread, formats history
 * links into display pairs, and orders those links by counter. The method is lazy, so the menu is
 * walked only as the result is enumerated.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using Microsoft.FSharp.Collections;
using Vallavan.Index;
using Vallavan.Index.Symbol;
using Vallavan.Syntax;
using WorkspaceQuery = Vallavan.Services.WorkspaceQuery;

namespace Vallavan.Prism
{
    public static partial class AppWorkspaceDialogs
    {
        public static IEnumerable<Tuple<string, string, MenuItem>> itemCommands(string separator, FSharpList<string> path, MenuItem item)
        {
            string header = getHeader(item);

            // An empty header or a Hidden or Collapsed item hides the item and its whole subtree.
            if (string.Equals(header, "") || Visibility.Visible != item.Visibility) yield break;
            else
            {
                // Underscores are stripped from headers, so "_File" then "_Save" with separator "
                // > " yields "File > Save". F# lists are immutable, so sibling items never share a
                // path.
                var path0 = ListModule.Append(path, FSharpList<string>.Cons(header.Replace("_", ""), FSharpList<string>.Empty));

                // Only vallavanly declared children are walked; a data-bound menu is treated as a
                // leaf and is listed only if it has a command itself.
                if (item.ItemsSource is null && item.Items.Count > 0)
                {
                    foreach (var _item in item.Items)
                    {
                        if (_item is MenuItem subItem)
                            foreach (var subItemCommands in itemCommands(separator, path0, subItem))
                                yield return subItemCommands;
                    }
                }
                else
                {
                    if (item.Command is not null)
                    {
                        // CanExecute is checked when the sequence is enumerated, so disabled
                        // commands are left out of the list.
                        if (item.Command.CanExecute(item.CommandParameter))
                        {
                            // A missing InputGestureText becomes "", so the shortcut column is
                            // never null.
                            yield return new Tuple<string, string, MenuItem>(string.Join(separator, path0), item.InputGestureText is null ? "" : item.InputGestureText, item);
                        }
                    }
                }
            }
        }

        internal static bool isOtherTable(ObjectReference excludeTable, ObjectReference oref)
        {
            return oref.IsTable && !oref.Equals(excludeTable);
        }

        internal static Task<Tuple<WorkspaceQuery.PaletteObject[], WorkspaceQuery.PaletteMember[]>> buildPaletteIndexes(WorkspaceSymbolIndex symbols)
        {
            return Task.Run(() =>
            {
                // The member index is built from the finished object array, so the two steps must
                // run in this order. They cannot be cancelled.
                var objects = WorkspaceQuery.PaletteObjectIndex.build(symbols);
                return new Tuple<WorkspaceQuery.PaletteObject[], WorkspaceQuery.PaletteMember[]>(objects, WorkspaceQuery.PaletteMemberIndex.build(symbols, objects, CancellationToken.None));
            });
        }

        internal static Tuple<string, string, HistoryLink> formatHistoryLink(WorkspaceSymbolIndex symbols, HistoryLink item)
        {
            string symbol = symbols.Format(item.link.ObjectReference);
            var local = item.link.Localize;

            // A local link shows its own text first, with the symbol as its second column.
            if (local.IsLocal)
            {
                return new Tuple<string, string, HistoryLink>(local.Format, symbol, item);
            }

            return new Tuple<string, string, HistoryLink>(symbol, "", item);
        }

        internal static int compareHistoryLinkCounters(HistoryLink a, HistoryLink b)
        {
            // The arguments are reversed to give a descending order: counters 5 and 2 sort 5
            // first.
            return b.counter.CompareTo(a.counter);
        }
    }
}
