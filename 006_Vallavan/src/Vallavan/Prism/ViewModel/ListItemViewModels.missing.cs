/*
 * Filters an F# list of list items by their wrapped values into a new observable collection,
 * keeping the list's order. ItemFilter wraps the caller's F# predicate, and its Invoke unwraps
 * each item's Value first, so the predicate sees plain T values.
 */
namespace Vallavan.Prism.ViewModel
{
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using Microsoft.FSharp.Collections;
    using Microsoft.FSharp.Core;
    using Vallavan.Prism.Mvvm.ViewModels;

    /// <summary>
    /// The list items whose values a filter lets through, as an observable collection (the other
    /// piece is in h/aa/Vm.FileSystemPath.Segments.cs).
    /// </summary>
    public static partial class ListItemViewModels
    {
        public static ObservableCollection<ListItemViewModel<T>> toObservableCollection<T>(FSharpFunc<T, bool> filter, FSharpList<ListItemViewModel<T>> items)
        {
            ItemFilter<T> itemFilter = new ItemFilter<T>(filter);
            List<ListItemViewModel<T>> kept = new List<ListItemViewModel<T>>();
            // The filter runs once per item, in list order; an empty list gives an empty
            // collection.
            foreach (ListItemViewModel<T> item in items)
            {
                if (itemFilter.Invoke(item))
                {
                    kept.Add(item);
                }
            }
            // The kept items are copied into the new collection.
            return new ObservableCollection<ListItemViewModel<T>>(kept);
        }

        internal sealed partial class ItemFilter<T>
        {
            public override bool Invoke(ListItemViewModel<T> item)
            {
                return this.filter.Invoke(item.Value);
            }
        }
    }
}
