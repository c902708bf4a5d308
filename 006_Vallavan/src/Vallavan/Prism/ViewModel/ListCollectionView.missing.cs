using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using Microsoft.FSharp.Collections;

namespace Vallavan.Prism.ViewModel
{
    // The members of ListCollectionView<T, C> that its callers use and its file does not hold:
    // the constructor over the source collection and the property path check of the sort and
    // group helpers.
    public partial class ListCollectionView<T, C>
    {
        public ListCollectionView(C source) : base(source)
        {
            this.source = source;
        }

        /// <summary>
        /// Resolves the path one property at a time from the given type: "A.B" needs a public
        /// instance property A on the type and a property B on A's type.
        /// </summary>
        internal static bool hasPropertyPath(Type type, FSharpList<string> pathParts)
        {
            if (pathParts.IsEmpty)
            {
                return true;
            }

            PropertyInfo property = type.GetProperty(pathParts.Head, BindingFlags.Public | BindingFlags.Instance);
            return property is not null && hasPropertyPath(property.PropertyType, pathParts.Tail);
        }

        internal void assertItemTypeHasProperty(string propertyPath)
        {
            if (!this.itemTypeHasPropertyPath(propertyPath))
            {
                throw new ArgumentException($"{typeof(T).Name} has no property path '{propertyPath}'", nameof(propertyPath));
            }
        }
    }
}
