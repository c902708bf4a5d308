/*
 * Represents a three-option answer to a close request (Close, Ask or Stay) as shared singleton
 * instances keyed by an integer tag. Each case is reached through a static property and identified
 * with its Is property or Tag. Equality, hashing and ordering compare only the tag, giving the
 * order Close, then Ask, then Stay. Text output uses F# structured formatting.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using Microsoft.FSharp.Core;

namespace Vallavan.Prism;

[Serializable]
[StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
[RequireQualifiedAccess]
[DebuggerDisplay("{__DebugDisplay(),nq}")]
[CompilationMapping(SourceConstructFlags.SumType)]
public sealed class CloseDecision : IEquatable<CloseDecision>, IStructuralEquatable, IComparable<CloseDecision>, IComparable, IStructuralComparable
{
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    internal readonly int _tag;

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    internal static readonly CloseDecision _unique_Close = new CloseDecision(0);

    [DynamicDependency(DynamicallyAccessedMemberTypes.PublicFields | DynamicallyAccessedMemberTypes.NonPublicFields | DynamicallyAccessedMemberTypes.PublicNestedTypes | DynamicallyAccessedMemberTypes.NonPublicNestedTypes | DynamicallyAccessedMemberTypes.PublicProperties | DynamicallyAccessedMemberTypes.NonPublicProperties, typeof(CloseDecision))]
    [DebuggerNonUserCode]
    internal CloseDecision(int _tag)
    {
        this._tag = _tag;
    }

    [DebuggerNonUserCode]
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    public static CloseDecision Close
    {
        [CompilationMapping(SourceConstructFlags.UnionCase, 0)]
        [DebuggerNonUserCode]
        get
        {
            return _unique_Close;
        }
    }

    [DebuggerNonUserCode]
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    public bool IsClose
    {
        [DebuggerNonUserCode]
        get
        {
            return _tag == 0;
        }
    }

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    internal static readonly CloseDecision _unique_Ask = new CloseDecision(1);

    [DebuggerNonUserCode]
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    public static CloseDecision Ask
    {
        [CompilationMapping(SourceConstructFlags.UnionCase, 1)]
        [DebuggerNonUserCode]
        get
        {
            return _unique_Ask;
        }
    }

    [DebuggerNonUserCode]
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    public bool IsAsk
    {
        [DebuggerNonUserCode]
        get
        {
            return _tag == 1;
        }
    }

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    internal static readonly CloseDecision _unique_Stay = new CloseDecision(2);

    [DebuggerNonUserCode]
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    public static CloseDecision Stay
    {
        [CompilationMapping(SourceConstructFlags.UnionCase, 2)]
        [DebuggerNonUserCode]
        get
        {
            return _unique_Stay;
        }
    }

    [DebuggerNonUserCode]
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    public bool IsStay
    {
        [DebuggerNonUserCode]
        get
        {
            return _tag == 2;
        }
    }

    [DebuggerNonUserCode]
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    public int Tag
    {
        [DebuggerNonUserCode]
        get
        {
            return _tag;
        }
    }

    [SpecialName]
    [DebuggerNonUserCode]
    internal object __DebugDisplay()
    {
        // Backs the DebuggerDisplay attribute, formatting with "%+0.8A" so the debugger shows the
        // case name.
        return ExtraTopLevelOperators.PrintFormatToString(new PrintfFormat<FSharpFunc<CloseDecision, string>, Unit, string, string, string>("%+0.8A")).Invoke(this);
    }

    public override string ToString()
    {
        return ExtraTopLevelOperators.PrintFormatToString(new PrintfFormat<FSharpFunc<CloseDecision, string>, Unit, string, string, CloseDecision>("%+A")).Invoke(this);
    }

    /// <summary>
    /// Returns the tag difference: Stay (2) against Close (0) gives 2, and Ask (1) against Stay (2)
    /// gives -1. Null counts as smaller than any case, so a non-null instance compared with null
    /// gives 1.
    /// </summary>
    public int CompareTo(CloseDecision? obj)
    {
        if (this != null)
        {
            if (obj != null)
            {
                int num = _tag;
                int num2 = obj._tag;
                if (num == num2)
                {
                    return 0;
                }
                return num - num2;
            }
            return 1;
        }
        if (obj != null)
        {
            return -1;
        }
        return 0;
    }

    public int CompareTo([AllowNull] object obj)
    {
        // An object of another non-null type makes the cast throw InvalidCastException, while null
        // is accepted.
        return CompareTo((CloseDecision?)obj);
    }

    /// <summary>
    /// The supplied comparer plays no part; tags are compared directly, exactly as in the typed
    /// overload.
    /// </summary>
    public int CompareTo([AllowNull] object obj, [DisallowNull] IComparer comp)
    {
        CloseDecision? closeDecision = (CloseDecision?)obj;
        if (this != null)
        {
            if ((CloseDecision?)obj != null)
            {
                int num = _tag;
                int num2 = closeDecision!._tag;
                if (num == num2)
                {
                    return 0;
                }
                return num - num2;
            }
            return 1;
        }
        if ((CloseDecision?)obj != null)
        {
            return -1;
        }
        return 0;
    }

    /// <summary>
    /// Returns the raw tag regardless of the comparer, so Close, Ask and Stay hash to 0, 1 and 2.
    /// </summary>
    public int GetHashCode([DisallowNull] IEqualityComparer comp)
    {
        if (this != null)
        {
            return _tag;
        }
        return 0;
    }

    public sealed override int GetHashCode()
    {
        // Delegates to the structural hash so both overloads agree.
        return ((IStructuralEquatable)this).GetHashCode(LanguagePrimitives.GenericEqualityComparer);
    }

    public bool Equals(CloseDecision? obj, [DisallowNull] IEqualityComparer comp)
    {
        if (this != null)
        {
            if (obj != null)
            {
                int num = _tag;
                int num2 = obj._tag;
                return num == num2;
            }
            return false;
        }
        return obj == null;
    }

    /// <summary>
    /// Non-CloseDecision arguments, null included, return false instead of throwing.
    /// </summary>
    public bool Equals([AllowNull] object obj, [DisallowNull] IEqualityComparer comp)
    {
        CloseDecision closeDecision = this;
        CloseDecision? closeDecision2 = obj as CloseDecision;
        if (closeDecision2 != null)
        {
            return closeDecision.Equals(closeDecision2, comp);
        }
        return false;
    }

    /// <summary>
    /// Equality is tag equality, so distinct objects carrying the same tag count as equal.
    /// </summary>
    public bool Equals(CloseDecision? obj)
    {
        if (this != null)
        {
            if (obj != null)
            {
                int num = _tag;
                int num2 = obj._tag;
                return num == num2;
            }
            return false;
        }
        return obj == null;
    }

    /// <summary>
    /// Values of any other type fail the as-cast and are reported unequal.
    /// </summary>
    public sealed override bool Equals(object? obj)
    {
        CloseDecision? closeDecision = obj as CloseDecision;
        if (closeDecision != null)
        {
            return Equals(closeDecision);
        }
        return false;
    }
}
