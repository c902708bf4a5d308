using System;
using System.Collections;
using System.Collections.Generic;

namespace Vallavan.Prism.ViewModel;

/// <summary>
/// Describes user intent to display text with an accented (semantic) or default (passive) background.
/// </summary>
[Serializable]
public struct TextColorContext : IEquatable<TextColorContext>, IStructuralEquatable, IComparable<TextColorContext>, IComparable, IStructuralComparable
{
    /// <summary>
    /// A zero tag means Default, so default(TextColorContext) and an uninitialised field both read
    /// as Default.
    /// </summary>
    internal int _tag;

    internal TextColorContext(int tag)
    {
        _tag = tag;
    }

    /// <summary>
    /// Describes "passive" text that is displayed on a
    /// container with a <see cref="TextColorContext.Default"/> value.
    /// </summary>
    public static TextColorContext Default => new TextColorContext(0);

    public bool IsDefault => Tag == 0;

    /// <summary>
    /// Describes text that is displayed on a semantic container with an
    /// <see cref="TextColorContext.Accented"/> value.
    /// </summary>
    public static TextColorContext Accented => new TextColorContext(1);

    public bool IsAccented => Tag == 1;

    public int Tag => _tag;

    public override string ToString()
    {
        // Tags other than 0 and 1 can only come from the internal constructor; they print as their
        // number.
        return _tag switch
        {
            0 => "Default",
            1 => "Accented",
            _ => _tag.ToString()
        };
    }

    public int CompareTo(TextColorContext obj)
    {
        if (_tag == obj._tag)
        {
            return 0;
        }
        // Tags are small non-negative values, so the difference cannot overflow. For example,
        // Accented minus Default gives 1, which orders Default first.
        return _tag - obj._tag;
    }

    public int CompareTo(object obj)
    {
        // Unboxing throws if the argument is null or is another type, so mixed collections cannot
        // be sorted.
        return CompareTo((TextColorContext)obj);
    }

    /// <summary>
    /// The comparer is ignored, so ordering by tag is the same as the single-argument overload.
    /// </summary>
    public int CompareTo(object obj, IComparer comp)
    {
        var other = (TextColorContext)obj;
        if (_tag == other._tag)
        {
            return 0;
        }
        return _tag - other._tag;
    }

    public int GetHashCode(IEqualityComparer comp)
    {
        // The tag itself is the hash, which keeps it consistent with Equals for every comparer.
        return _tag;
    }

    public override int GetHashCode()
    {
        // The hash does not depend on the comparer passed here.
        return GetHashCode(EqualityComparer<object>.Default);
    }

    public bool Equals(TextColorContext obj, IEqualityComparer comp)
    {
        return _tag == obj._tag;
    }

    public bool Equals(object obj, IEqualityComparer comp)
    {
        if (obj is TextColorContext other)
        {
            return Equals(other, comp);
        }
        return false;
    }

    public bool Equals(TextColorContext obj)
    {
        return _tag == obj._tag;
    }

    public override bool Equals(object obj)
    {
        if (obj is TextColorContext other)
        {
            return Equals(other);
        }
        return false;
    }
}
