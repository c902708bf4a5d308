using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Data;
using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Core;

namespace Vallavan.Prism.ViewModel
{
    /// <summary>
    /// ListCollectionView with the item type T and the source collection type C
    /// as generic parameters, so that property paths used for sorting and grouping
    /// are checked against the item type.
    /// </summary>
    [Serializable]
    public partial class ListCollectionView<T, C> : System.Windows.Data.ListCollectionView
        where C : IList<T>, IList
    {
        internal C source;

        // configuration is easier in F#,
        // but it is included here for C# code that lacks records with defaults

        public T Default => default(T);

        /// <summary>
        /// The action gets default(T), null for reference types, so it may only use the item to
        /// build property paths and must not read its values.
        /// </summary>
        public void Configure(FSharpFunc<T, Unit> action)
        {
            action.Invoke(default(T));
        }

        public void AddSortByAscending(FSharpFunc<T, string> getPropertyPath)
        {
            // The path function gets default(T), so it may only form a path such as "Name" or
            // "Owner.Name" and must not dereference the item.
            var propertyName = getPropertyPath.Invoke(default(T));
            // Checks the path before it is added, so a misspelled name is caught here rather than
            // silently ignored by the view.
            assertItemTypeHasProperty(propertyName);
            SortDescriptions.Add(new SortDescription(propertyName, ListSortDirection.Ascending));
        }

        public void AddSortByDescending(FSharpFunc<T, string> getPropertyPath)
        {
            var pathParts = getPropertyPath.Invoke(default(T));
            assertItemTypeHasProperty(pathParts);
            SortDescriptions.Add(new SortDescription(pathParts, ListSortDirection.Descending));
        }

        public void AddGroupBy(FSharpFunc<T, string> getPropertyPath)
        {
            var pathParts = getPropertyPath.Invoke(default(T));
            assertItemTypeHasProperty(pathParts);
            GroupDescriptions.Add(new PropertyGroupDescription(pathParts));
        }

        public void AddGroupBy(FSharpFunc<T, string> getPropertyPath, IValueConverter converter)
        {
            var pathParts = getPropertyPath.Invoke(default(T));
            assertItemTypeHasProperty(pathParts);
            GroupDescriptions.Add(new PropertyGroupDescription(pathParts, converter));
        }

        internal bool itemTypeHasPropertyPath(string propertyPath)
        {
            // A path "A.B" becomes the list ["A"; "B"], which is resolved one part at a time
            // starting from T.
            var pathParts = ListModule.OfArray(propertyPath.Split('.'));
            return hasPropertyPath(typeof(T), pathParts);
        }
    }
}
