/*
 * Models a closed set of three input modes (no input, plain text, JSON) as shared instances, each
 * carrying an integer tag of 0, 1 or 2 that is fixed by the static fields at the end. Every
 * ordering, equality and hash result comes from that tag alone, so two values with the same tag
 * behave as the same mode. Name and OfName convert between a mode and its text label. AllNames
 * lists the labels that OfName recognises, and Default picks the no-input mode.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Core;

namespace Vallavan.Prism
{

[Serializable, StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto), DebuggerDisplay("{__DebugDisplay(),nq}"), CompilationMapping(SourceConstructFlags.SumType)]
[RequireQualifiedAccess]
public sealed class MirrorHookInputMode : IEquatable<MirrorHookInputMode>, IStructuralEquatable, IComparable<MirrorHookInputMode>, IComparable, IStructuralComparable
{
    [DynamicDependency(DynamicallyAccessedMemberTypes.PublicFields | DynamicallyAccessedMemberTypes.NonPublicFields | DynamicallyAccessedMemberTypes.PublicNestedTypes | DynamicallyAccessedMemberTypes.NonPublicNestedTypes | DynamicallyAccessedMemberTypes.PublicProperties | DynamicallyAccessedMemberTypes.NonPublicProperties, typeof(MirrorHookInputMode))]
    [DebuggerNonUserCode]
    internal MirrorHookInputMode(int _tag)
    {
        this._tag = _tag;
    }

    // Tags
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    internal readonly int _tag;

    [DebuggerNonUserCode]
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    public static MirrorHookInputMode NoInput
    {
        [CompilationMapping(SourceConstructFlags.UnionCase, 0)]
        [DebuggerNonUserCode]
        get
        {
            // Returns the shared instance rather than building a new one, so repeated reads give
            // the same object.
            return _unique_NoInput;
        }
    }

    [DebuggerNonUserCode]
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    public bool IsNoInput
    {
        [DebuggerNonUserCode]
        get
        {
            return Tag == 0;
        }
    }

    [DebuggerNonUserCode]
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    public static MirrorHookInputMode PlainText
    {
        [CompilationMapping(SourceConstructFlags.UnionCase, 1)]
        [DebuggerNonUserCode]
        get
        {
            return _unique_PlainText;
        }
    }

    [DebuggerNonUserCode]
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    public bool IsPlainText
    {
        [DebuggerNonUserCode]
        get
        {
            return Tag == 1;
        }
    }

    [DebuggerNonUserCode]
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    public static MirrorHookInputMode Json
    {
        [CompilationMapping(SourceConstructFlags.UnionCase, 2)]
        [DebuggerNonUserCode]
        get
        {
            return _unique_Json;
        }
    }

    [DebuggerNonUserCode]
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    public bool IsJson
    {
        [DebuggerNonUserCode]
        get
        {
            return Tag == 2;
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

    public string Name
    {
        get
        {
            // The label for tag 0 is "None", not the property name NoInput. Any tag other than 1
            // or 2 also ends in the "None" branch.
            if (Tag == 1)
            {
                return "PlainText";
            }
            else if (Tag == 2)
            {
                return "Json";
            }
            else
            {
                return "None";
            }
        }
    }

    public static MirrorHookInputMode Default
    {
        get
        {
            return NoInput;
        }
    }

    public static FSharpList<string> AllNames
    {
        get
        {
            // The labels are in tag order, and each is exactly what Name returns for its mode, so
            // OfName(m.Name) gives back a mode equal to m.
            return FSharpList<string>.Cons("None", FSharpList<string>.Cons("PlainText", FSharpList<string>.Cons("Json", FSharpList<string>.Empty)));
        }
    }

    public static MirrorHookInputMode OfName(string name)
    {
        // Matching is exact and case-sensitive. "json", null or any unknown label falls through to
        // NoInput instead of failing, so a caller cannot tell a bad label from "None".
        if (string.Equals(name, "None"))
        {
            return NoInput;
        }
        else if (string.Equals(name, "PlainText"))
        {
            return PlainText;
        }
        else 
        {
            if (string.Equals(name, "Json"))
            {
                return Json;
            }
            return NoInput;
        }
    }

    public int CompareTo(MirrorHookInputMode obj)
    {
        if (this == null)
        {
            return ((object)obj == null)?0:-1;
        }
        else if ((object)obj == null)
        {
            // A null argument sorts before every mode, so a non-null instance compared with null
            // returns 1.
            return 1;
        }
        else
        {
            var this_tag = _tag;
            var other_tag = obj._tag;
            if(this_tag == other_tag) {
                return 0;
            }
            // The result is the tag difference, which orders NoInput before PlainText before Json.
            // For example, Json against NoInput gives 2 - 0 = 2, and PlainText against Json gives
            // 1 - 2 = -1. Only the sign should be relied on.
            return this_tag - other_tag;
        }
    }

    public int CompareTo(object obj)
    {
        // A non-null object of another type makes the cast throw InvalidCastException. Null casts
        // to null and reaches the branch that returns 1.
        return this.CompareTo((MirrorHookInputMode)obj);
    }

    public int CompareTo(object obj, IComparer comp)
    {
        // The comparer is never consulted, so this gives the same answer as the typed CompareTo.
        var that = (MirrorHookInputMode)obj;
        if (this == null)
        {
            return ((object)that == null)?0:-1;
        }
        else if ((object)that == null)
        {
            return 1;
        }
        else
        {
            int this_tag = _tag;
            int other_tag = that._tag;
            if(this_tag == other_tag) {
                return 0;
            }
            return this_tag - other_tag;
        }
    }

    public int GetHashCode(IEqualityComparer comp)
    {
        if (this != null) {
            // The hash is the tag itself (0, 1 or 2), which keeps equal modes on equal hashes. The
            // comparer argument is ignored.
            return _tag;
        }
        return 0;
    }

    public sealed override int GetHashCode()
    {
        return this.GetHashCode(LanguagePrimitives.GenericEqualityComparer);
    }

    public bool Equals(object obj, IEqualityComparer comp)
    {
        // The "as" cast turns both null and values of other types into false rather than an
        // exception.
        var that = obj as MirrorHookInputMode;
        if ((object)that != null)
        {
            return this.Equals(that, comp);
        }
        return false;
    }

    public bool Equals(MirrorHookInputMode obj, IEqualityComparer comp)
    {
        if (this == null)
        {
            return (object)obj == null;
        }
        else if ((object)obj == null)
        {
            return false;
        }
        else
        {
            int this_tag = _tag;
            int other_tag = obj._tag;
            // Two modes are equal exactly when their tags match. The comparer plays no part.
            return this_tag == other_tag;
        }
    }

    public bool Equals(MirrorHookInputMode obj)
    {
        return this.Equals(obj, LanguagePrimitives.GenericEqualityComparer);
    }

    public sealed override bool Equals(object obj)
    {
        var that = obj as MirrorHookInputMode;
        if ((object)that != null)
        {
            return this.Equals(that);
        }
        return false;
    }

    [DebuggerNonUserCode]
    [SpecialName]
    internal object __DebugDisplay()
    {
        // Formats the value with the F# "%+0.8A" structured printer for the debugger view set in
        // the DebuggerDisplay attribute.
        return ExtraTopLevelOperators.PrintFormatToString<FSharpFunc<MirrorHookInputMode, string>>(new PrintfFormat<FSharpFunc<MirrorHookInputMode, string>, Unit, string, string, string>("%+0.8A")).Invoke(this);
    }

    public override string ToString()
    {
        // Uses the F# "%+A" structured printer, so the text comes from that printer's layout
        // rather than from the Name property.
        return ExtraTopLevelOperators.PrintFormatToString<FSharpFunc<MirrorHookInputMode, string>>(new PrintfFormat<FSharpFunc<MirrorHookInputMode, string>, Unit, string, string, MirrorHookInputMode>("%+A")).Invoke(this);
    }

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    internal static readonly MirrorHookInputMode _unique_NoInput = new MirrorHookInputMode(0);

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    internal static readonly MirrorHookInputMode _unique_PlainText = new MirrorHookInputMode(1);

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    internal static readonly MirrorHookInputMode _unique_Json = new MirrorHookInputMode(2);
}



}
