namespace Vallavan.Basis.Graph;

/// <summary>A map from each key to the values added under it, in the order they were added.</summary>
public interface IMultiMap<TKey, TValue>
{
    /// <summary>The values under the key; empty when none were added.</summary>
    IReadOnlyList<TValue> this[TKey key] { get; }

    IEnumerable<TKey> Keys { get; }

    void Add(TKey key, TValue value);

    bool ContainsKey(TKey key);
}

public sealed class MultiMap<TKey, TValue> : IMultiMap<TKey, TValue> where TKey : notnull
{
    private readonly Dictionary<TKey, List<TValue>> values = new();

    public IReadOnlyList<TValue> this[TKey key] => this.values.TryGetValue(key, out var found) ? found : Array.Empty<TValue>();

    public IEnumerable<TKey> Keys => this.values.Keys;

    public void Add(TKey key, TValue value)
    {
        if (!this.values.TryGetValue(key, out var list))
        {
            list = new List<TValue>();
            this.values.Add(key, list);
        }
        list.Add(value);
    }

    public bool ContainsKey(TKey key) => this.values.ContainsKey(key);
}
