/*
 * Models a two-case choice between a List and a Tree outline view as a union type with one shared
 * instance per case, both created in the static constructor. The _tag field, 0 for List and 1 for
 * Tree, drives everything: IsList, IsTree and Tag read it, equality and hashing compare it, and
 * ordering sorts List before Tree. ToString and the debugger display print the value through F#
 * structured formatting.
 */
using System;
using System.Collections;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using Microsoft.FSharp.Control;
using Microsoft.FSharp.Core;

namespace Vallavan.Prism.ViewModel;
#nullable disable

[Serializable]
[CompilationMapping(SourceConstructFlags.SumType)]
[DebuggerDisplay("{__DebugDisplay(),nq}")]
[StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
[RequireQualifiedAccess]
public sealed class OutlineViewType : IEquatable<OutlineViewType>, IStructuralEquatable, IComparable<OutlineViewType>, IComparable, IStructuralComparable
{
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    internal readonly int _tag;

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    internal static readonly OutlineViewType _unique_List;

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    internal static readonly OutlineViewType _unique_Tree;

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    [DebuggerNonUserCode]
    public static OutlineViewType List
    {
        [CompilationMapping(SourceConstructFlags.UnionCase, 0)]
        get
        {
            return _unique_List;
        }
    }

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    [DebuggerNonUserCode]
    public bool IsList
    {
        [DebuggerNonUserCode]
        get
        {
            return _tag == 0;
        }
    }

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    [DebuggerNonUserCode]
    public static OutlineViewType Tree
    {
        [CompilationMapping(SourceConstructFlags.UnionCase, 1)]
        get
        {
            return _unique_Tree;
        }
    }

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    [DebuggerNonUserCode]
    public bool IsTree
    {
        [DebuggerNonUserCode]
        get
        {
            return _tag == 1;
        }
    }

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    [DebuggerNonUserCode]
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
        // The debugger shows this string in place of the field view, since the fields are hidden
        // from it.
        return ExtraTopLevelOperators.PrintFormatToString(new PrintfFormat<FSharpFunc<OutlineViewType, string>, Unit, string, string, string>("%+0.8A")).Invoke(this);
    }

    [DebuggerNonUserCode]
    [DynamicDependency(DynamicallyAccessedMemberTypes.PublicFields | DynamicallyAccessedMemberTypes.NonPublicFields | DynamicallyAccessedMemberTypes.PublicNestedTypes | DynamicallyAccessedMemberTypes.NonPublicNestedTypes | DynamicallyAccessedMemberTypes.PublicProperties | DynamicallyAccessedMemberTypes.NonPublicProperties, typeof(OutlineViewType))]
    internal OutlineViewType(int _tag)
    {
        this._tag = _tag;
    }

    public override string ToString()
    {
        return ExtraTopLevelOperators.PrintFormatToString(new PrintfFormat<FSharpFunc<OutlineViewType, string>, Unit, string, string, OutlineViewType>("%+A")).Invoke(this);
    }

    public int CompareTo(OutlineViewType obj)
    {
        // Orders by tag: List (0) comes before Tree (1), and null sorts before any value. For
        // example, Tree.CompareTo(null) returns 1, and List.CompareTo(Tree) compares 0 with 1 and
        // returns -1.
        if (this != null)
        {
            if (obj != null)
            {
                int x = _tag;
                int y = obj._tag;
                if (x == y)
                    return 0;
                return Operators.Compare(x, y);
            }
            return 1;
        }
        if (obj != null)
            return -1;
        return 0;
    }

    public int CompareTo(object obj)
    {
        // The cast is unchecked, so a non-OutlineViewType argument throws InvalidCastException,
        // while null casts fine and yields 1.
        return CompareTo((OutlineViewType)obj);
    }

    /// <summary>
    /// The comparer argument is not used, so the result always matches the single-argument
    /// overload.
    /// </summary>
    public int CompareTo(object obj, IComparer comp)
    {
        OutlineViewType outlineViewType = (OutlineViewType)obj;
        if (this != null)
        {
            if ((OutlineViewType)obj != null)
            {
                int x = _tag;
                int y = outlineViewType._tag;
                if (x == y)
                    return 0;
                return Operators.Compare(x, y);
            }
            return 1;
        }
        if ((OutlineViewType)obj != null)
            return -1;
        return 0;
    }

    public int GetHashCode(IEqualityComparer comp)
    {
        // The hash is the tag itself, 0 or 1, which stays consistent with equality because
        // equality compares tags only.
        if (this != null)
            return _tag;
        return 0;
    }

    public sealed override int GetHashCode()
    {
        return GetHashCode(LanguagePrimitives.GenericEqualityComparer);
    }

    public bool Equals(OutlineViewType obj, IEqualityComparer comp)
    {
        if (this != null)
        {
            if (obj != null)
            {
                int x = _tag;
                int y = obj._tag;
                return x == y;
            }
            return false;
        }
        return !(obj != null);
    }

    public bool Equals(object obj, IEqualityComparer comp)
    {
        OutlineViewType outlineViewType = this;
        // This is false for null or an object of another type before any tags are compared; the
        // comparer is passed on but not used by the typed overload.
        return outlineViewType != null && obj is OutlineViewType outlineViewType1 && outlineViewType.Equals(outlineViewType1, comp);
    }

    public bool Equals(OutlineViewType obj)
    {
        if (this != null)
        {
            if (obj != null)
            {
                int x = _tag;
                int y = obj._tag;
                return x == y;
            }
            return false;
        }
        return !(obj != null);
    }

    public sealed override bool Equals(object obj)
    {
        // Any object that is not an OutlineViewType, including null, is unequal without comparing
        // tags.
        return obj is OutlineViewType outlineViewType && Equals(outlineViewType);
    }

    static OutlineViewType()
    {
        // These tags must match the indices in the UnionCase attributes on List (0) and Tree (1)
        // and the checks in IsList and IsTree.
        _unique_List = new OutlineViewType(0);
        _unique_Tree = new OutlineViewType(1);
    }
}
