using System.Collections.Generic;
using System.Collections.ObjectModel;
using Microsoft.FSharp.Core;

namespace Vallavan.Basis;

/// <summary>Collection helpers the view models call.</summary>
[CompilationMapping(SourceConstructFlags.Module)]
public static class CollectionSortExtensions
{
    /// <summary>
    /// Inserts the item into a collection kept sorted by the key: after every item whose key is not
    /// greater, so items with equal keys stay in the order they came.
    /// </summary>
    public static void InsertSortedBy<T, K>(Collection<T> collection, T item, IComparer<K> comparer, FSharpFunc<T, K> key)
    {
        var itemKey = key.Invoke(item);
        int index = collection.Count;
        while (index > 0 && comparer.Compare(key.Invoke(collection[index - 1]), itemKey) > 0)
        {
            index--;
        }
        collection.Insert(index, item);
    }
}
