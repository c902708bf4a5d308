/*
 * Pairs a resource dictionary name with the reflection info of an assembly manifest resource in a
 * holder that outside code can only read. Its text form lists both values by name.
 */
using System;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.Windows;
using System.Windows.Controls;
using ST = Vallavan.Basis;
using Microsoft.FSharp.Core;

namespace Vallavan.Prism;

[Serializable]
public sealed class ManifestResourceDescriptor
{
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    internal string resourceDictionaryName;
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    internal System.Reflection.ManifestResourceInfo info;

    /// <summary>
    /// Both arguments are stored as given, with no null check. The fields are internal and not
    /// readonly, so code in the same assembly can still replace them after construction.
    /// </summary>
    [DynamicDependency(DynamicallyAccessedMemberTypes.PublicFields | DynamicallyAccessedMemberTypes.NonPublicFields | DynamicallyAccessedMemberTypes.PublicProperties | DynamicallyAccessedMemberTypes.NonPublicProperties, typeof(ManifestResourceDescriptor))]
    public ManifestResourceDescriptor(string resourceDictionaryName, System.Reflection.ManifestResourceInfo info)
    {
        this.resourceDictionaryName = resourceDictionaryName;
        this.info = info;
    }

    public string ResourceDictionaryName { [DebuggerNonUserCode()] get { return resourceDictionaryName; } }

    public System.Reflection.ManifestResourceInfo Info { [DebuggerNonUserCode()] get { return info; } }

    /// <summary>
    /// Lists every property by name, including the nested resource
    /// info.
    /// </summary>
    public override string ToString()
    {
        // String concatenation renders a null name or null info as empty text, so ToString does
        // not throw on null values.
        return "ManifestResourceDescriptor { ResourceDictionaryName = " + ResourceDictionaryName
            + "; Info = " + Info + " }";
    }
}
