using System.Collections.Immutable;
using Microsoft.FSharp.Core;

namespace Vallavan.Basis;

/// <summary>The shape of a forest: its roots in order, each node's children in order, and each child's parent.</summary>
public sealed class ForestTopology<TKey>
{
    internal readonly Dictionary<TKey, List<TKey>> children = new Dictionary<TKey, List<TKey>>();
    internal readonly Dictionary<TKey, TKey> parents = new Dictionary<TKey, TKey>();
    internal readonly List<TKey> trees = new List<TKey>();

    /// <summary>The roots, in the order they were added.</summary>
    public ImmutableArray<TKey> Trees => this.trees.ToImmutableArray();

    public ImmutableArray<TKey> ChildrenOf(TKey key) =>
        this.children.TryGetValue(key, out var list) ? list.ToImmutableArray() : ImmutableArray<TKey>.Empty;

    public FSharpValueOption<TKey> TryParentOf(TKey key) =>
        this.parents.TryGetValue(key, out var parent) ? FSharpValueOption<TKey>.NewValueSome(parent) : FSharpValueOption<TKey>.ValueNone;
}

/// <summary>
/// Trees of values, each value known by its key: Nodes holds the values, Topology how they hang
/// together. A value is added under a parent key, or as a root when it has none.
/// </summary>
public sealed class Forest<TKey, TValue>
{
    internal readonly Func<TValue, TKey> keyOf;

    public Forest(Func<TValue, TKey> keyOf) => this.keyOf = keyOf;

    public Dictionary<TKey, TValue> Nodes { get; } = new Dictionary<TKey, TValue>();

    public ForestTopology<TKey> Topology { get; } = new ForestTopology<TKey>();

    public TKey KeyOf(TValue value) => this.keyOf(value);

    /// <summary>Adds the value under the parent (None: as a root); a key already present is left as it is.</summary>
    public void Add(FSharpValueOption<TKey> parent, TValue value) => this.Add(parent, this.keyOf(value), value);

    /// <summary>As Add, under a key given by the caller (a forest whose keys are places, not values).</summary>
    public void Add(FSharpValueOption<TKey> parent, TKey key, TValue value)
    {
        if (this.Nodes.ContainsKey(key))
            return;
        this.Nodes.Add(key, value);
        if (parent.IsSome)
        {
            this.Topology.parents[key] = parent.Value;
            if (!this.Topology.children.TryGetValue(parent.Value, out var list))
                this.Topology.children[parent.Value] = list = new List<TKey>();
            list.Add(key);
        }
        else
        {
            this.Topology.trees.Add(key);
        }
    }
}

public static class Forest
{
    /// <summary>The parent of the value in the forest; None for a root or a value not in it.</summary>
    public static FSharpValueOption<TValue> tryFindParent<TValue, TKey>(TValue value, Forest<TKey, TValue> forest)
    {
        var parent = forest.Topology.TryParentOf(forest.KeyOf(value));
        return parent.IsSome && forest.Nodes.TryGetValue(parent.Value, out var node)
            ? FSharpValueOption<TValue>.NewValueSome(node)
            : FSharpValueOption<TValue>.ValueNone;
    }
}
