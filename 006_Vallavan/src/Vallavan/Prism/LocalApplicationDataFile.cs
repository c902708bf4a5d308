/*
 * Models a fixed set of well-known local data files as a tagged class. Each case is one
 * preallocated instance held in a static field and reached through its static property. Equality,
 * hashing, ordering and the text form all read only the integer tag. The comparer arguments of the
 * structural overloads play no part.
 */
using System;
using System.Collections;
using System.Collections.Generic;

namespace Vallavan.Prism;

/// <summary>
/// Well-known files.
/// </summary>
[Serializable]
public sealed class LocalApplicationDataFile : IEquatable<LocalApplicationDataFile>, IStructuralEquatable, IComparable<LocalApplicationDataFile>, IComparable, IStructuralComparable
{
    /// <summary>
    /// This is the only state and is set once in the constructor, so two instances with the same
    /// tag are equal even when they are different objects.
    /// </summary>
    internal readonly int _tag;

    /// <summary>
    /// These constants mirror the tags given to the singleton instances below, so callers can
    /// switch on Tag by name.
    /// </summary>
    public static class Tags
    {
        public const int License = 0;
        public const int Workspaces = 1;
        public const int FeatureMetrics = 2;
    }

    internal static readonly LocalApplicationDataFile _unique_License = new LocalApplicationDataFile(0);
    internal static readonly LocalApplicationDataFile _unique_Workspaces = new LocalApplicationDataFile(1);
    internal static readonly LocalApplicationDataFile _unique_FeatureMetrics = new LocalApplicationDataFile(2);

    /// <summary>
    /// The constructor is internal, so code in this assembly could create a tag outside 0 to 2.
    /// ToString then prints the bare number.
    /// </summary>
    internal LocalApplicationDataFile(int tag)
    {
        _tag = tag;
    }

    /// <summary>
    /// Local cache of the license file, retrieved from the linked
    /// Cytano account.
    /// </summary>
    public static LocalApplicationDataFile License => _unique_License;

    public bool IsLicense => Tag == 0;

    /// <summary>
    /// List of recently used file, folder, and workspace paths.
    /// </summary>
    public static LocalApplicationDataFile Workspaces => _unique_Workspaces;

    public bool IsWorkspaces => Tag == 1;

    /// <summary>
    /// List of recently used features.
    /// </summary>
    public static LocalApplicationDataFile FeatureMetrics => _unique_FeatureMetrics;

    public bool IsFeatureMetrics => Tag == 2;

    public int Tag => _tag;

    public override string ToString()
    {
        return _tag switch
        {
            0 => "License",
            1 => "Workspaces",
            2 => "FeatureMetrics",
            _ => _tag.ToString()
        };
    }

    /// <summary>
    /// Any instance sorts after null; otherwise the tag difference is returned. For example,
    /// License (0) against FeatureMetrics (2) gives -2.
    /// </summary>
    public int CompareTo(LocalApplicationDataFile obj)
    {
        if (obj == null)
        {
            return 1;
        }
        if (_tag == obj._tag)
        {
            return 0;
        }
        return _tag - obj._tag;
    }

    /// <summary>
    /// A null argument casts to null and returns 1. An object of another type makes the cast throw
    /// InvalidCastException.
    /// </summary>
    public int CompareTo(object obj)
    {
        return CompareTo((LocalApplicationDataFile)obj);
    }

    public int CompareTo(object obj, IComparer comp)
    {
        return CompareTo((LocalApplicationDataFile)obj);
    }

    public int GetHashCode(IEqualityComparer comp)
    {
        return _tag;
    }

    /// <summary>
    /// The hash is the tag itself, for example 1 for Workspaces, which matches Equals comparing
    /// only tags.
    /// </summary>
    public override int GetHashCode()
    {
        return GetHashCode(EqualityComparer<object>.Default);
    }

    public bool Equals(LocalApplicationDataFile obj, IEqualityComparer comp)
    {
        return obj != null && _tag == obj._tag;
    }

    public bool Equals(object obj, IEqualityComparer comp)
    {
        if (obj is LocalApplicationDataFile other)
        {
            return Equals(other, comp);
        }
        return false;
    }

    public bool Equals(LocalApplicationDataFile obj)
    {
        return obj != null && _tag == obj._tag;
    }

    public override bool Equals(object obj)
    {
        if (obj is LocalApplicationDataFile other)
        {
            return Equals(other);
        }
        return false;
    }
}
