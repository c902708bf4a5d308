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
    internal static int initStage;

    /// <summary>
    /// h.ae.Container's static constructor builds both maps; the first read of either runs it, so
    /// the object index's sorting finds them whatever touched the app's statics before.
    /// </summary>
    static ObjectIndexPathCache() => System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(h.ae.Container).TypeHandle);

    /// <summary>The property's path in the object index.</summary>
    public static string To(ObjectIndexProperty property) => propertyPaths[property];

    /// <summary>The property's `data.` path (the node's data object).</summary>
    public static string DataTo(ObjectIndexProperty property) => dataPropertyPaths[property];
}
