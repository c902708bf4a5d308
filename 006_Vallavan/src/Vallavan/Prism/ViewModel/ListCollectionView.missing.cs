using System;
using System.Collections;
using System.Collections.Generic;
using Microsoft.FSharp.Collections;

namespace Vallavan.Prism.ViewModel
{
    // The constructor and the property path check that ListCollectionView.cs calls.
    public partial class ListCollectionView<T, C>
    {
        public ListCollectionView(C source)
            : base(source)
        {
            this.source = source;
        }

        /// <summary>Throws when T has no public property path such as "Name" or "Owner.Name".</summary>
        internal void assertItemTypeHasProperty(string propertyPath)
        {
            if (!itemTypeHasPropertyPath(propertyPath))
                throw new ArgumentException($"{typeof(T).Name} has no property path '{propertyPath}'", nameof(propertyPath));
        }

        /// <summary>Each part names a public property of the type the previous part gives.</summary>
        internal static bool hasPropertyPath(Type type, FSharpList<string> pathParts)
        {
            if (pathParts.IsEmpty)
                return true;
            var property = type.GetProperty(pathParts.Head);
            return property != null && hasPropertyPath(property.PropertyType, pathParts.Tail);
        }
    }
}
