using System.Collections.Generic;
using Vallavan.Syntax;

namespace Vallavan.Prism.ViewModel;

/// <summary>
/// The order of the objects in a result tree (the code line search's object rows): by object type
/// (its sort order), then by the reference (ids before names, ids in number order).
/// </summary>
public sealed class ObjectReferenceComparer : IComparer<ObjectReference>
{
    public static readonly ObjectReferenceComparer Instance = new ObjectReferenceComparer();

    public int Compare(ObjectReference x, ObjectReference y)
    {
        if (ReferenceEquals(x, y)) return 0;
        if (x is null) return -1;
        if (y is null) return 1;
        var byType = x.TypeSortOrder.CompareTo(y.TypeSortOrder);
        return byType != 0 ? byType : x.CompareTo(y);
    }
}
