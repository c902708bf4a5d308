/*
 * Models a closed set of five choices, Auto, LR, RL, TB and BT, each held as one shared instance
 * told apart only by an integer tag from 0 to 4. Callers take a case from the static properties
 * and test it with the Is properties or Tag. Equality, hashing and ordering all reduce to the tag,
 * so the cases order as declared, with Auto lowest and BT highest. Text output goes through F#
 * printf structured formatting.
 */
using System;
using System.Collections;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Runtime.Versioning;
using Microsoft.FSharp.Core;

namespace Vallavan.Prism.ViewModel.GraphControl;

[Serializable]
[StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
[CompilationMapping(SourceConstructFlags.SumType)]
[DebuggerDisplay("{__DebugDisplay(),nq}")]
[RequireQualifiedAccess]
public sealed class LayerDirectionChoice : IEquatable<LayerDirectionChoice>, IStructuralEquatable, IComparable<LayerDirectionChoice>, IComparable, IStructuralComparable
{
    /// <summary>
    /// The only state an instance has; every equality, hash and comparison below reads nothing
    /// else.
    /// </summary>
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    internal readonly int _tag;

    /// <summary>
    /// The five cases are built once when the type initializes and are returned by the static
    /// properties. Equality does not depend on this sharing: a separately built instance with the
    /// same tag still compares equal.
    /// </summary>
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    internal static readonly LayerDirectionChoice _unique_Auto = new LayerDirectionChoice(0);

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    internal static readonly LayerDirectionChoice _unique_LR = new LayerDirectionChoice(1);

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    internal static readonly LayerDirectionChoice _unique_RL = new LayerDirectionChoice(2);

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    internal static readonly LayerDirectionChoice _unique_TB = new LayerDirectionChoice(3);

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    internal static readonly LayerDirectionChoice _unique_BT = new LayerDirectionChoice(4);

    [DynamicDependency(DynamicallyAccessedMemberTypes.PublicFields | DynamicallyAccessedMemberTypes.NonPublicFields | DynamicallyAccessedMemberTypes.PublicNestedTypes | DynamicallyAccessedMemberTypes.NonPublicNestedTypes | DynamicallyAccessedMemberTypes.PublicProperties | DynamicallyAccessedMemberTypes.NonPublicProperties, typeof(LayerDirectionChoice))]
    [DebuggerNonUserCode]
    internal LayerDirectionChoice(int _tag)
    {
        this._tag = _tag;
    }

    [CompilationMapping(SourceConstructFlags.UnionCase, 0)]
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    public static LayerDirectionChoice Auto => _unique_Auto;

    /// <summary>
    /// Each Is property tests Tag against the fixed number of its case, so exactly one is true for
    /// each of the five shared instances.
    /// </summary>
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    public bool IsAuto => Tag == 0;

    [CompilationMapping(SourceConstructFlags.UnionCase, 1)]
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    public static LayerDirectionChoice LR => _unique_LR;

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    public bool IsLR => Tag == 1;

    [CompilationMapping(SourceConstructFlags.UnionCase, 2)]
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    public static LayerDirectionChoice RL => _unique_RL;

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    public bool IsRL => Tag == 2;

    [CompilationMapping(SourceConstructFlags.UnionCase, 3)]
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    public static LayerDirectionChoice TB => _unique_TB;

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    public bool IsTB => Tag == 3;

    [CompilationMapping(SourceConstructFlags.UnionCase, 4)]
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    public static LayerDirectionChoice BT => _unique_BT;

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    public bool IsBT => Tag == 4;

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    public int Tag => _tag;

    [SpecialName]
    [DebuggerNonUserCode]
    internal object __DebugDisplay()
    {
        // Backs the DebuggerDisplay attribute on the class; the nq specifier drops the quotes the
        // debugger would otherwise put around the returned string.
        return ExtraTopLevelOperators.PrintFormatToString((PrintfFormat<FSharpFunc<LayerDirectionChoice, string>, Unit, string, string>)(object)new PrintfFormat<FSharpFunc<LayerDirectionChoice, string>, Unit, string, string, LayerDirectionChoice>("%+0.8A")).Invoke(this);
    }

    public override string ToString()
    {
        // Uses the F# %A structured formatter, so the text names the case rather than showing its
        // tag number.
        return ExtraTopLevelOperators.PrintFormatToString((PrintfFormat<FSharpFunc<LayerDirectionChoice, string>, Unit, string, string>)(object)new PrintfFormat<FSharpFunc<LayerDirectionChoice, string>, Unit, string, string, LayerDirectionChoice>("%+A")).Invoke(this);
    }

    public int CompareTo(LayerDirectionChoice obj)
    {
        if (this != null)
        {
            // A null argument sorts below any case, so this returns 1.
            if (obj != null)
            {
                if (_tag == obj._tag)
                {
                    return 0;
                }
                // Different tags compare as integers: LR (1) against TB (3) gives a negative
                // result, and TB against LR gives a positive one.
                return _tag.CompareTo(obj._tag);
            }
            return 1;
        }
        if (obj != null)
        {
            return -1;
        }
        return 0;
    }

    public int CompareTo(object obj)
    {
        // A non-null argument of another type throws InvalidCastException here; a null argument
        // passes the cast and returns 1.
        return CompareTo((LayerDirectionChoice)obj);
    }

    public int CompareTo(object obj, IComparer comp)
    {
        LayerDirectionChoice other = (LayerDirectionChoice)obj;
        if (this != null)
        {
            if ((LayerDirectionChoice)obj != null)
            {
                if (_tag == other._tag)
                {
                    return 0;
                }
                // Unlike the one-argument overload, the supplied comparer decides the order of
                // differing tags, and it receives them as boxed integers.
                return comp.Compare(_tag, other._tag);
            }
            return 1;
        }
        if ((LayerDirectionChoice)obj != null)
        {
            return -1;
        }
        return 0;
    }

    public int GetHashCode(IEqualityComparer comp)
    {
        if (this != null)
        {
            // The hash is the tag itself, so the five cases hash to 0 through 4 and comp is not
            // consulted. Equal tags give equal hashes, as Equals requires.
            return _tag;
        }
        return 0;
    }

    public override int GetHashCode()
    {
        return GetHashCode(LanguagePrimitives.GenericEqualityComparer);
    }

    public bool Equals(LayerDirectionChoice obj, IEqualityComparer comp)
    {
        if (this != null)
        {
            if (obj != null)
            {
                return _tag == obj._tag;
            }
            return false;
        }
        return obj == null;
    }

    public bool Equals(object obj, IEqualityComparer comp)
    {
        // The as cast turns an object of another type into null, which the typed overload then
        // reports as unequal.
        if (this.Equals(obj as LayerDirectionChoice, comp))
        {
            return true;
        }
        return false;
    }

    public bool Equals(LayerDirectionChoice obj)
    {
        if (this != null)
        {
            if (obj != null)
            {
                return _tag == obj._tag;
            }
            return false;
        }
        return obj == null;
    }

    public override bool Equals(object obj)
    {
        if (!(obj is LayerDirectionChoice obj2))
        {
            return false;
        }
        return Equals(obj2);
    }
}
