using System.Collections.ObjectModel;
using System.Linq;
using Microsoft.FSharp.Core;
using Vallavan.Prism.Mvvm.ViewModels.Pages;

namespace Vallavan.Prism.ViewModel;

public sealed partial class PageCollection
{
    /// <summary>Removes the pages of this kind.</summary>
    public void RemovePageByKind(PrismPageKind kind)
    {
        foreach (var page in this.Where(p => p.PageKind == kind).ToList())
            this.Remove(page);
    }
}

public static class ObservableCollectionExtensions
{
    /// <summary>Inserts the item before the first item the comparison puts after it (the
    /// collection is taken to be in that order already), else at the end.</summary>
    public static void InsertSorted<T>(ObservableCollection<T> collection, T item, FSharpFunc<T, FSharpFunc<T, int>> compare)
    {
        int index = 0;
        while (index < collection.Count && compare.Invoke(collection[index]).Invoke(item) <= 0)
            index++;
        collection.Insert(index, item);
    }
}
