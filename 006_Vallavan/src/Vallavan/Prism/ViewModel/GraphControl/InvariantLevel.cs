/*
 * Models a two-valued level, Lax with tag 0 and Strict with tag 1, as shared singleton instances.
 * Equality, hashing and ordering all depend on the tag alone, so Lax sorts before Strict.
 */
using System;
using System.Collections;
using System.Diagnostics;

namespace Vallavan.Prism.ViewModel.GraphControl;

[Serializable]
[DebuggerDisplay("{__DebugDisplay(),nq}")]
public sealed class InvariantLevel : IEquatable<InvariantLevel>, IStructuralEquatable, IComparable<InvariantLevel>, IComparable, IStructuralComparable
{
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	internal readonly int _tag;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	internal static readonly InvariantLevel _unique_Lax = new InvariantLevel(0);

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	internal static readonly InvariantLevel _unique_Strict = new InvariantLevel(1);

	[DebuggerNonUserCode]
	internal InvariantLevel(int tag)
	{
		_tag = tag;
	}

	[DebuggerNonUserCode]
	internal object __DebugDisplay()
	{
		return ToString();
	}

	[DebuggerNonUserCode]
	public override string ToString()
	{
		// Any tag other than 0 prints as Strict.
		return IsLax ? "Lax" : "Strict";
	}

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	[DebuggerNonUserCode]
	public static InvariantLevel Lax
	{
		[DebuggerNonUserCode]
		get
		{
			return _unique_Lax;
		}
	}

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	[DebuggerNonUserCode]
	public bool IsLax
	{
		[DebuggerNonUserCode]
		get
		{
			return Tag == 0;
		}
	}

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	[DebuggerNonUserCode]
	public static InvariantLevel Strict
	{
		[DebuggerNonUserCode]
		get
		{
			return _unique_Strict;
		}
	}

	/// <summary>The strict level as the graph pages name it: every invariant, not only the cheap ones.</summary>
	public static InvariantLevel Superstrict => _unique_Strict;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	[DebuggerNonUserCode]
	public bool IsStrict
	{
		[DebuggerNonUserCode]
		get
		{
			return Tag == 1;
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

	public int CompareTo(InvariantLevel obj)
	{
		if (obj == null)
		{
			// A null argument ranks below every level.
			return 1;
		}
		// Difference of the tags: Strict against Lax gives 1 - 0 = 1, Lax against Strict gives -1,
		// and equal levels give 0.
		return _tag - obj._tag;
	}

	public int CompareTo(object obj)
	{
		// The cast throws InvalidCastException for another type, while null passes through and
		// yields 1.
		return CompareTo((InvariantLevel)obj);
	}

	public int CompareTo(object obj, IComparer comp)
	{
		// Orders by tag exactly like the typed overload; comp is not consulted.
		return CompareTo((InvariantLevel)obj);
	}

	public int GetHashCode(IEqualityComparer comp)
	{
		return _tag;
	}

	public override int GetHashCode()
	{
		// The tag itself is the hash, matching equality by tag.
		return _tag;
	}

	public bool Equals(InvariantLevel obj, IEqualityComparer comp)
	{
		return obj != null && _tag == obj._tag;
	}

	public bool Equals(object obj, IEqualityComparer comp)
	{
		return obj is InvariantLevel other && Equals(other, comp);
	}

	public bool Equals(InvariantLevel obj)
	{
		return obj != null && _tag == obj._tag;
	}

	public override bool Equals(object obj)
	{
		return obj is InvariantLevel other && Equals(other);
	}
}
