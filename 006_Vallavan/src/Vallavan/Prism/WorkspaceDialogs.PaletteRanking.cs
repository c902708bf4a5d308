using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Controls;
using Microsoft.FSharp.Control;
using Microsoft.FSharp.Core;
using Vallavan.Basis;
using Vallavan.Graph;
using Vallavan.Index.Symbol;
using Vallavan.Prism.Mvvm.ViewModels.History;
using Vallavan.Prism.Mvvm.ViewModels.Pages;
using Vallavan.Prism.Mvvm.ViewModels.Windows;
using Vallavan.Semantics;
using Vallavan.Services.WorkspaceQuery;
using Vallavan.Syntax;
using Vallavan.Syntax.PrismPath;

namespace Vallavan.Prism;

public static partial class WorkspaceDialogs
{
    /// <summary>Every item of <paramref name="items"/> that is a menu.</summary>
    private static IEnumerable<Menu> menusIn(ItemCollection items)
    {
        foreach (var node in items)
        {
            // Items that are not menus yield null and are skipped.
            var menu = asMenu(node);
            if (menu != null)
                yield return menu.Value;
        }
    }

    /// <summary>Build the member palette of the workspace's symbol index on a worker thread.</summary>
    private static Task<PaletteMember[]> buildPaletteMembers(WorkspaceSymbolIndex symbols)
    {
        // The build runs on the thread pool so the caller's thread stays free. It cannot be
        // cancelled once started.
        return Task.Run(() => PaletteMemberIndex.build(symbols, CancellationToken.None));
    }

    /// <summary>The single object symbol the history item's target refers to, if any.</summary>
    private static FSharpOption<int> historyObjectSymbol(WorkspaceSymbolIndex symbols, HistoryItemViewModel item)
    {
        var reference = item.Link.ObjectReference;
        if (reference == null)
            return null;

        // Only an unambiguous reference yields a symbol. Zero or several matches both return None.
        var found = symbols.TryExactlyOneObjectSymbol(reference);
        return found.IsSome ? FSharpOption<int>.Some(found.Item) : null;
    }

    /// <summary>Menu commands matching the query, best score first, then in menu order.</summary>
    private static SearchPaletteHit[] rankCommands(FuzzyQuery fuzzy, IEnumerable<Tuple<string, string, MenuItem>> commands)
    {
        return commands
            .Select((row, index) => new Tuple<int, string, string, MenuItem>(index, row.Item1, row.Item2, row.Item3))
            .Select(row =>
            {
                var score = FuzzyScore.score(fuzzy, row.Item2);
                if (!score.IsSome)
                    return null;

                var hit = new SearchPaletteHit(row.Item2, "", "Actions", FuzzyScore.positions(fuzzy, row.Item2), row.Item4, row.Item3);
                // The key is (-score, index). Ascending order then puts the highest score first,
                // and equal scores keep their menu order.
                return new Tuple<ValueTuple<int, int>, SearchPaletteHit>((-score.Item, row.Item1), hit);
            })
            .Where(row => row != null)
            .OrderBy(row => row.Item1)
            .Select(row => row.Item2)
            .ToArray();
    }

    private static SearchPaletteHit settingHit(SettingEntry entry, int[] positions)
    {
        return new SearchPaletteHit(entry.Title, entry.Location, "Properties", positions, entry, null);
    }

    /// <summary>Workspace objects whose name matches the query, best score first, then shortest name.</summary>
    private static SearchPaletteHit[] rankObjects(FuzzyQuery fuzzy, IEnumerable<ObjectSymbolIndexNode> nodes)
    {
        return nodes
            .Select(node =>
            {
                var score = FuzzyScore.score(fuzzy, node.Name);
                return score.IsSome ? new Tuple<int, ObjectSymbolIndexNode>(score.Item, node) : null;
            })
            .Where(row => row != null)
            .OrderBy(row => new Tuple<int, int>(-row.Item1, row.Item2.Name.Length))
            .Select(row => objectHit(row.Item2))
            .ToArray();
    }

    private static SearchPaletteHit objectHit(ObjectSymbolIndexNode node)
    {
        var path = SymbolsQuery.objectHeaderPath(node);
        // Object hits carry no highlight positions.
        return new SearchPaletteHit(path.UriString, ObjectTypeNameExtensions.label(node.ObjectType), node.ObjectType, Array.Empty<int>(), path, null);
    }

    /// <summary>The member name of a workspace path: what follows the object segment.</summary>
    private static string memberName(PrismPath path)
    {
        // Skip the "prism:" scheme, then drop the first two segments. For example,
        // "prism:ws/Orders/Total" gives "Orders/Total" and then "Total". If a '/' is missing,
        // IndexOf gives -1, so the +1 keeps the whole remaining string.
        var value = path.UriString.Substring(path.UriString.IndexOf('/', "prism:".Length) + 1);
        return value.Substring(value.IndexOf('/') + 1);
    }

    /// <summary>Whether <paramref name="node"/> is named <paramref name="named"/>, or its
    /// header path, with or without its namespace, ends in the second of <paramref name="segments"/>.</summary>
    private static bool nameMatches(ObjectSymbolIndexNode node, string[] segments, string named)
    {
        if (node.Name.Equals(named, StringComparison.OrdinalIgnoreCase))
            return true;

        var candidates = new[] { SymbolsQuery.objectHeaderPath(node).UriString, SymbolsQuery.qualifiedObjectHeaderPath(node).UriString };
        // The caller must pass at least two segments, because segments[1] is read whenever the
        // name itself does not match.
        return candidates.Any(candidate => candidate.EndsWith("/" + segments[1], StringComparison.OrdinalIgnoreCase));
    }

    private static IEnumerable<PaletteMember> membersOf(HashSet<ObjectSymbolIndexNode> objectsNamed, IEnumerable<PaletteMember> members)
    {
        // Membership uses the HashSet's equality for index nodes, so a member is kept only if its
        // object is in the set.
        return members.Where(item => objectsNamed.Contains(item.Object));
    }

    /// <summary>Palette members whose member name matches the query, best score first, then shortest path.</summary>
    private static SearchPaletteHit[] rankMembers(FuzzyQuery fuzzy, IEnumerable<PaletteMember> members)
    {
        return members
            .Select(item =>
            {
                var uri = item.Path.UriString;
                var score = FuzzyScore.score(fuzzy, memberName(item.Path));
                return score.IsSome ? new Tuple<int, string, PaletteMember>(score.Item, uri, item) : null;
            })
            .Where(row => row != null)
            .OrderBy(row => new Tuple<int, int>(-row.Item1, row.Item2.Length))
            .Select(row => new SearchPaletteHit(row.Item2, row.Item3.Kind.Label, memberIcon(row.Item3.Kind), Array.Empty<int>(), row.Item3.Path, null))
            .ToArray();
    }

    /// <summary>The declaration the active code graph holds for <paramref name="key"/>, if a
    /// graph with an index is active and knows the key.</summary>
    private static FSharpAsync<FSharpOption<DeclarationReference>> tryGraphDeclaration(WorkspaceDialogContext ctx, WorkspaceSymbolIndex symbols, ValueTuple<int, int> key)
    {
        var service = ctx.Workspace.ActiveGraphService;
        if (service != null && service.Value.GraphIndex != null)
        {
            // Any missing piece (no active service, no graph index, or a key the index does not
            // know) falls through to the None result below.
            var nodes = InsightsQuery.tryDeclarationNodes(service.Value.GraphIndex.Value, key);
            if (nodes != null)
                return ExtraTopLevelOperators.DefaultAsyncBuilder.Return(CodeGraphServiceExtensions.tryDeclarationAt(service.Value, nodes.Value.Item2, symbols));
        }

        // Return None as a completed async, so callers always get an FSharpAsync and never null.
        return ExtraTopLevelOperators.DefaultAsyncBuilder.Return<FSharpOption<DeclarationReference>>(null);
    }
}
