/*
 * Represents how a modal dialog closed as three cases, each a single preallocated instance exposed
 * through a static property and an Is check. Comparison, hashing and text output read only the
 * integer tag. Results therefore order as Undefined, Ok, Cancel, and the structural overloads
 * ignore their comparer arguments.
 */
using System;
using System.Collections;
using System.Collections.Generic;

namespace Vallavan.Prism.ViewModel;

/// <summary>
/// Describes how a modal dialog closed.
/// </summary>
[Serializable]
public sealed class PrismDialogResult : IEquatable<PrismDialogResult>, IStructuralEquatable, IComparable<PrismDialogResult>, IComparable, IStructuralComparable
{
    /// <summary>
    /// This is the only state, so equal tags mean equal results whatever the reference identity.
    /// </summary>
    internal readonly int _tag;

    internal static readonly PrismDialogResult _unique_Undefined = new PrismDialogResult(0);
    internal static readonly PrismDialogResult _unique_Ok = new PrismDialogResult(1);
    internal static readonly PrismDialogResult _unique_Cancel = new PrismDialogResult(2);

    internal PrismDialogResult(int tag)
    {
        _tag = tag;
    }

    /// <summary>
    /// None of the other options should apply.
    /// </summary>
    public static PrismDialogResult Undefined => _unique_Undefined;

    public bool IsUndefined => Tag == 0;

    /// <summary>
    /// User approved the action.
    /// </summary>
    public static PrismDialogResult Ok => _unique_Ok;

    public bool IsOk => Tag == 1;

    /// <summary>
    /// User cancelled the action.
    /// </summary>
    public static PrismDialogResult Cancel => _unique_Cancel;

    public bool IsCancel => Tag == 2;

    public int Tag => _tag;

    public override string ToString()
    {
        return _tag switch
        {
            0 => "Undefined",
            1 => "Ok",
            2 => "Cancel",
            _ => _tag.ToString()
        };
    }

    /// <summary>
    /// Null sorts first, so any instance compared with null returns 1. Otherwise the tag difference
    /// is returned; for example, Cancel (2) against Ok (1) gives 1.
    /// </summary>
    public int CompareTo(PrismDialogResult obj)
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

    public int CompareTo(object obj)
    {
        return CompareTo((PrismDialogResult)obj);
    }

    /// <summary>
    /// The comparer is never consulted. The cast throws InvalidCastException for a non-null object
    /// of another type.
    /// </summary>
    public int CompareTo(object obj, IComparer comp)
    {
        return CompareTo((PrismDialogResult)obj);
    }

    public int GetHashCode(IEqualityComparer comp)
    {
        return _tag;
    }

    public override int GetHashCode()
    {
        // The default comparer passed here is ignored, so the hash is just the tag, for example 2
        // for Cancel.
        return GetHashCode(EqualityComparer<object>.Default);
    }

    public bool Equals(PrismDialogResult obj, IEqualityComparer comp)
    {
        return obj != null && _tag == obj._tag;
    }

    public bool Equals(object obj, IEqualityComparer comp)
    {
        if (obj is PrismDialogResult other)
        {
            return Equals(other, comp);
        }
        return false;
    }

    public bool Equals(PrismDialogResult obj)
    {
        return obj != null && _tag == obj._tag;
    }

    public override bool Equals(object obj)
    {
        if (obj is PrismDialogResult other)
        {
            return Equals(other);
        }
        return false;
    }
}
