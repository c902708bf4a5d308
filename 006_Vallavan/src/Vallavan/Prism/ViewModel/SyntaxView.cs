/*
 * A closed two-case value, Active or Overwritten, stored as an integer tag with one shared
 * instance per case that callers reach through the static properties. Equality, hashing and
 * ordering all use only the tag, so Active (0) sorts before Overwritten (1).
 */
using System;
using System.Diagnostics;
using System.Runtime.InteropServices;
using Microsoft.FSharp.Core;

namespace Vallavan.Prism.ViewModel;

[Serializable]
[StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
[RequireQualifiedAccess]
[DebuggerDisplay("{ToString(),nq}")]
public sealed class SyntaxView :
	IEquatable<SyntaxView>,
	System.Collections.IStructuralEquatable,
	IComparable<SyntaxView>,
	IComparable,
	System.Collections.IStructuralComparable
{
	/// <summary>
	/// 0 means Active and 1 Overwritten; ToString prints Overwritten for any tag other than 0.
	/// </summary>
	internal readonly int _tag;
	internal static readonly SyntaxView _unique_Active = new SyntaxView(0);
	internal static readonly SyntaxView _unique_Overwritten = new SyntaxView(1);

	internal SyntaxView(int _tag)
	{
		this._tag = _tag;
	}

	public static SyntaxView Active => _unique_Active;

	public bool IsActive => Tag == 0;

	public static SyntaxView Overwritten => _unique_Overwritten;

	public bool IsOverwritten => Tag == 1;

	public int Tag => _tag;

	public override string ToString() => IsActive ? "Active" : "Overwritten";

	public int CompareTo(SyntaxView obj)
	{
		if (obj is null)
		{
			return 1;
		}
		// Subtracting the tags gives a sign that matches their order: Active compared with
		// Overwritten gives 0 - 1 = -1. A null argument sorts below every instance.
		return _tag - obj._tag;
	}

	/// <summary>
	/// A null argument casts to null and returns 1; an object of another type makes the cast throw.
	/// </summary>
	public int CompareTo(object obj) => CompareTo((SyntaxView)obj);

	public int CompareTo(object obj, System.Collections.IComparer comp) => CompareTo((SyntaxView)obj);

	/// <summary>
	/// The comparer is ignored; the hash is simply the tag, 0 or 1.
	/// </summary>
	public int GetHashCode(System.Collections.IEqualityComparer comp) => _tag;

	public override int GetHashCode() => GetHashCode(LanguagePrimitives.GenericEqualityComparer);

	public bool Equals(SyntaxView obj, System.Collections.IEqualityComparer comp) => obj is not null && _tag == obj._tag;

	public bool Equals(object obj, System.Collections.IEqualityComparer comp) => obj is SyntaxView other && Equals(other, comp);

	public bool Equals(SyntaxView obj) => obj is not null && _tag == obj._tag;

	public override bool Equals(object obj) => obj is SyntaxView other && Equals(other);
}
