using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Core;

namespace Vallavan.Prism.ViewModel;

public static partial class PathGroup
{
    /// <summary>
    /// Groups items by their path (its segments, joined by the separator in the groups' full names):
    /// items with no path are unplaced, items with an empty path stand at the root, and every other
    /// item is a member of the group its last segment names, under the groups of the segments
    /// before it. Segments are compared with the comparer; groups are ordered by name.
    /// </summary>
    public static PathGroups<T> build<T>(string separator, StringComparer comparer, FSharpFunc<T, FSharpOption<IReadOnlyList<string>>> segmentsOf, IReadOnlyList<T> items)
    {
        var unplaced = new List<T>();
        var atRoot = new List<T>();
        var root = new Trie<T> { segment = "", children = new Dictionary<string, Trie<T>>(comparer), members = new List<T>() };
        foreach (var item in items)
        {
            var segments = segmentsOf.Invoke(item);
            if (segments == null)
            {
                unplaced.Add(item);
                continue;
            }
            if (segments.Value.Count == 0)
            {
                atRoot.Add(item);
                continue;
            }
            var node = root;
            foreach (var segment in segments.Value)
            {
                if (!node.children.TryGetValue(segment, out var child))
                {
                    child = new Trie<T> { segment = segment, children = new Dictionary<string, Trie<T>>(comparer), members = new List<T>() };
                    node.children.Add(segment, child);
                }
                node = child;
            }
            node.members.Add(item);
        }
        return new PathGroups<T>(unplaced, atRoot, groupsOf(root, null, separator, comparer));
    }

    static FSharpList<PathGroup<T>> groupsOf<T>(Trie<T> node, string prefix, string separator, StringComparer comparer) =>
        ListModule.OfSeq(node.children.Values
            .OrderBy(child => child.segment, comparer)
            .Select(child =>
            {
                var fullName = prefix == null ? child.segment : prefix + separator + child.segment;
                return new PathGroup<T>(child.segment, fullName, child.members, groupsOf(child, fullName, separator, comparer));
            }));
}

/// <summary>The terms a search text of the object index narrows it to one namespace or one folder with.</summary>
public static class ObjectIndexSearchText
{
    /// <summary>The namespace term: "ns:A.B", or "ns:global" for objects in no namespace.</summary>
    public static string namespaceTerm(FSharpOption<string> fullName) =>
        LocationTermsModule.namespaceText(fullName == null
            ? NamespaceTerm.Global
            : NamespaceTerm.NewUnder(ListModule.OfArray(fullName.Value.Split('.', StringSplitOptions.RemoveEmptyEntries | StringSplitOptions.TrimEntries))));

    /// <summary>The folder term: "path:a/b".</summary>
    public static string locationTerm(string fullName) =>
        LocationTermsModule.folderText(ListModule.OfArray(fullName.Split(new[] { '/', '\\' }, StringSplitOptions.RemoveEmptyEntries | StringSplitOptions.TrimEntries)));
}
