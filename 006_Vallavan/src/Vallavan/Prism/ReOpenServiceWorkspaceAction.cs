/*
 * Models a three-way setting for what happens when a service workspace is reopened: Ask,
 * AlwaysReDownload or AlwaysOpen. Each case is one shared instance told apart only by an integer
 * tag of 0, 1 or 2. Equality, hashing and ordering all reduce to that tag, so Ask sorts before
 * AlwaysReDownload, which sorts before AlwaysOpen. SerializedName and TryParse convert between
 * cases and their stored names, Label gives display text, and ToString and the debugger view use
 * F# %A formatting.
 */
namespace Vallavan.Prism;

using System;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.Runtime.InteropServices;
using Microsoft.FSharp.Core;

[Serializable]
[StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
[RequireQualifiedAccess]
[DebuggerDisplay("{__DebugDisplay(),nq}")]
[CompilationMapping(SourceConstructFlags.SumType)]
public sealed class ReOpenServiceWorkspaceAction :
    IEquatable<ReOpenServiceWorkspaceAction>,
    System.Collections.IStructuralEquatable,
    IComparable<ReOpenServiceWorkspaceAction>,
    IComparable,
    System.Collections.IStructuralComparable
{
    /// <summary>
    /// The tag is the only state, so every comparison, hash and name lookup reads it.
    /// </summary>
    internal readonly int _tag;

    /// <summary>
    /// The Ask, AlwaysReDownload and AlwaysOpen properties each return their stored instance, so
    /// repeated reads give the same object.
    /// </summary>
    internal static readonly ReOpenServiceWorkspaceAction _unique_Ask = new ReOpenServiceWorkspaceAction(0);

    public static ReOpenServiceWorkspaceAction Ask
    {
        get { return _unique_Ask; }
    }

    public bool IsAsk
    {
        get { return _tag == 0; }
    }

    internal static readonly ReOpenServiceWorkspaceAction _unique_AlwaysReDownload = new ReOpenServiceWorkspaceAction(1);

    public static ReOpenServiceWorkspaceAction AlwaysReDownload
    {
        get { return _unique_AlwaysReDownload; }
    }

    public bool IsAlwaysReDownload
    {
        get { return _tag == 1; }
    }

    internal static readonly ReOpenServiceWorkspaceAction _unique_AlwaysOpen = new ReOpenServiceWorkspaceAction(2);

    public static ReOpenServiceWorkspaceAction AlwaysOpen
    {
        get { return _unique_AlwaysOpen; }
    }

    public bool IsAlwaysOpen
    {
        get { return _tag == 2; }
    }

    /// <summary>
    /// Exposes the raw case number, so AlwaysOpen gives 2.
    /// </summary>
    public int Tag
    {
        get { return _tag; }
    }

    internal object __DebugDisplay()
    {
        return ExtraTopLevelOperators.PrintFormatToString(
            new PrintfFormat<FSharpFunc<ReOpenServiceWorkspaceAction, string>, Unit, string, string>("%+0.8A")).Invoke(this);
    }

    public override string ToString()
    {
        return ExtraTopLevelOperators.PrintFormatToString(
            new PrintfFormat<FSharpFunc<ReOpenServiceWorkspaceAction, string>, Unit, string, string, ReOpenServiceWorkspaceAction>("%+A")).Invoke(this);
    }

    /// <summary>
    /// Ordering follows the tags, so comparing Ask (0) with AlwaysOpen (2) gives a negative number,
    /// and a null argument gives 1.
    /// </summary>
    public int CompareTo(ReOpenServiceWorkspaceAction? obj)
    {
        if (obj is null) return this is null ? 0 : 1;
        if (this is null) return -1;
        return _tag.CompareTo(obj._tag);
    }

    /// <summary>
    /// The as-cast turns an object of another type into null, so comparing with a string returns 1
    /// instead of throwing.
    /// </summary>
    public int CompareTo(object? obj)
    {
        return CompareTo(obj as ReOpenServiceWorkspaceAction);
    }

    /// <summary>
    /// The comparer is not used, and obj is cast directly, so a non-null object of another type
    /// throws InvalidCastException.
    /// </summary>
    public int CompareTo(object? obj, System.Collections.IComparer comp)
    {
        if (obj is null) return this is null ? 0 : 1;
        if (((ReOpenServiceWorkspaceAction)obj) == null) return this is null ? 0 : 1;
        ReOpenServiceWorkspaceAction val = (ReOpenServiceWorkspaceAction)obj;
        if (this is null) return -1;
        return _tag.CompareTo(val._tag);
    }

    /// <summary>
    /// The hash is the tag itself, so Ask hashes to 0 and AlwaysOpen to 2, and the comparer is
    /// ignored.
    /// </summary>
    public int GetHashCode(System.Collections.IEqualityComparer comp)
    {
        return this == null ? 0 : _tag;
    }

    public sealed override int GetHashCode()
    {
        return GetHashCode(LanguagePrimitives.GenericEqualityComparer);
    }

    /// <summary>
    /// Two values are equal exactly when their tags match, and the comparer plays no part.
    /// </summary>
    public bool Equals(ReOpenServiceWorkspaceAction? obj, System.Collections.IEqualityComparer comp)
    {
        if (obj is null) return this is null;
        if (this is null) return false;
        if (((ReOpenServiceWorkspaceAction)obj) == null) return false;
        ReOpenServiceWorkspaceAction val = (ReOpenServiceWorkspaceAction)obj;
        return _tag == val._tag;
    }

    /// <summary>
    /// Null or an object of another type gives false before any tag is compared.
    /// </summary>
    public bool Equals(object? obj, System.Collections.IEqualityComparer comp)
    {
        if (!(obj is ReOpenServiceWorkspaceAction other))
        {
            return false;
        }
        return Equals(other, comp);
    }

    /// <summary>
    /// Matching is ordinal and case-sensitive, so null, "ask" or " Ask" all give ValueNone, and
    /// TryParse(x.SerializedName) returns x for every case.
    /// </summary>
    public static FSharpValueOption<ReOpenServiceWorkspaceAction> TryParse(string? value)
    {
        if (string.Equals(value, "Ask"))
        {
            return FSharpValueOption<ReOpenServiceWorkspaceAction>.NewValueSome(Ask);
        }

        if (string.Equals(value, "AlwaysReDownload"))
        {
            return FSharpValueOption<ReOpenServiceWorkspaceAction>.NewValueSome(AlwaysReDownload);
        }

        if (string.Equals(value, "AlwaysOpen"))
        {
            return FSharpValueOption<ReOpenServiceWorkspaceAction>.NewValueSome(AlwaysOpen);
        }

        return FSharpValueOption<ReOpenServiceWorkspaceAction>.ValueNone;
    }

    public string Label
    {
        get
        {
            // Tag 0, or any other tag outside 1 and 2, falls to the default arm and produces
            // "Ask".
            return _tag switch {
                1 => "Download symbols and open workspace",
                2 => "Open workspace",
                _ => "Ask",
            };
        }
    }

    public string SerializedName
    {
        get
        {
            // These names must match the strings TryParse accepts, or a stored setting will no
            // longer parse back.
            return _tag switch {
                1 => "AlwaysReDownload",
                2 => "AlwaysOpen",
                _ => "Ask",
            };
        }
    }
    public bool Equals(ReOpenServiceWorkspaceAction? obj)
    {
        if (obj is null) return this is null;
        if (this is null) return false;
        ReOpenServiceWorkspaceAction val = (ReOpenServiceWorkspaceAction)obj;
        if (val == null) return false;
        return _tag == val._tag;
    }

    /// <summary>
    /// Objects that are not this type become null through the as-cast and compare unequal.
    /// </summary>
    public sealed override bool Equals(object? obj)
    {
        return Equals(obj as ReOpenServiceWorkspaceAction);
    }

    /// <summary>
    /// Tells the trimmer to keep this type's fields, properties and nested types, which
    /// reflection-based code such as %A formatting may read.
    /// </summary>
    [DynamicDependency(
        DynamicallyAccessedMemberTypes.PublicFields | DynamicallyAccessedMemberTypes.NonPublicFields |
        DynamicallyAccessedMemberTypes.PublicNestedTypes | DynamicallyAccessedMemberTypes.NonPublicNestedTypes |
        DynamicallyAccessedMemberTypes.PublicProperties | DynamicallyAccessedMemberTypes.NonPublicProperties,
        typeof(ReOpenServiceWorkspaceAction))]
    internal ReOpenServiceWorkspaceAction(int _tag)
    {
        this._tag = _tag;
    }
}
