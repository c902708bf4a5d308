using System;
using System.Collections.Frozen;
using Vallavan.Prism.Mvvm.ViewModels.Al.ObjectIndex;

namespace Vallavan.Prism.ViewModel;

// Index paths per ObjectIndexProperty: the canonical property path and the `data.` path.
[Serializable]
public static class ObjectIndexPathCache
{
    /// <summary>
    /// Both maps are keyed by ObjectIndexProperty and hold one path per property.
    /// </summary>
    internal static FrozenDictionary<ObjectIndexProperty, string> propertyPaths;
    internal static FrozenDictionary<ObjectIndexProperty, string> dataPropertyPaths;

    /// <summary>How far h.ae.Container's static initialization has filled the two maps.</summary>
    internal static int jmd;
}
