using Microsoft.FSharp.Collections;

namespace Vallavan.Basis;

/// <summary>Where a node stands in a tree, told by the way down to it.</summary>
public static class TreeTrace
{
    /// <summary>
    /// A node's place in a forest built from sequences: the keys met from the root down to it,
    /// root first. Sequences that start alike share their first places; a key met again further
    /// down takes a place of its own.
    /// </summary>
    public sealed record SequentialTopologyIndex(FSharpList<int> Trace)
    {
        public SequentialTopologyIndex Then(int key) => new SequentialTopologyIndex(ListModule.OfSeq(System.Linq.Enumerable.Append(this.Trace, key)));

        public static SequentialTopologyIndex Root(int key) => new SequentialTopologyIndex(ListModule.Singleton(key));
    }
}
