using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Microsoft.FSharp.Core;

namespace Vallavan.Basis;

/// <summary>Forests written out as text.</summary>
public static class ForestEx
{
    /// <summary>
    /// The forest as an indented outline, one node a line (two spaces a level), each node written by
    /// format; children in the order given by sortKey when there is one, else in the order added.
    /// With a depth limit, nodes deeper than it are left out.
    /// </summary>
    public static string unfold<TKey, TValue, TSort>(Forest<TKey, TValue> forest, FSharpFunc<TValue, FSharpFunc<StringBuilder, Unit>> format, FSharpOption<FSharpFunc<TValue, TSort>> sortKey, FSharpOption<int> maxDepth)
        where TSort : IComparable
    {
        var sb = new StringBuilder();
        IEnumerable<TKey> ordered(IEnumerable<TKey> keys) =>
            sortKey == null ? keys : keys.OrderBy(key => sortKey.Value.Invoke(forest.Nodes[key]));
        void write(TKey key, int depth)
        {
            if (maxDepth != null && depth > maxDepth.Value)
                return;
            sb.Append(' ', depth * 2);
            FSharpFunc<TValue, StringBuilder>.InvokeFast(format, forest.Nodes[key], sb);
            sb.AppendLine();
            foreach (var child in ordered(forest.Topology.ChildrenOf(key)))
                write(child, depth + 1);
        }
        foreach (var root in ordered(forest.Topology.Trees))
            write(root, 0);
        return sb.ToString();
    }
}
