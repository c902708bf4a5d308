/*
 * Models a value with exactly two cases, Workspace (tag 0) and OperationStartedSubscription (tag
 * 1), as a class whose instances carry only an integer tag. Each case is handed out through a
 * static property that returns one shared instance, and the Is… properties test the tag. Equality,
 * hashing and ordering look only at the tag, so two instances with the same tag are equal and sort
 * by tag value.
 */
namespace Vallavan.Prism.ViewModel
{
using System;
using System.Collections;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.Runtime.CompilerServices;
using Microsoft.FSharp.Core;

[Serializable]
[RequireQualifiedAccess]
[DebuggerDisplay("{__DebugDisplay(),nq}")]
public sealed class MainWindowViewModelTag : IEquatable<MainWindowViewModelTag>, IStructuralEquatable, IComparable<MainWindowViewModelTag>, IComparable, IStructuralComparable
{
	/// <summary>
	/// The case number; 0 means Workspace and 1 means OperationStartedSubscription, and it is set
	/// only in the constructor.
	/// </summary>
	internal readonly int _tag;
	/// <summary>
	/// Built once when the type is initialized, so each static property returns the same object
	/// every time; Equals compares tags rather than references.
	/// </summary>
	internal static readonly MainWindowViewModelTag _unique_Workspace = new MainWindowViewModelTag(0);
	internal static readonly MainWindowViewModelTag _unique_OperationStartedSubscription = new MainWindowViewModelTag(1);

	[DynamicDependency(
		DynamicallyAccessedMemberTypes.PublicFields | DynamicallyAccessedMemberTypes.NonPublicFields
		| DynamicallyAccessedMemberTypes.PublicNestedTypes | DynamicallyAccessedMemberTypes.NonPublicNestedTypes
		| DynamicallyAccessedMemberTypes.PublicProperties | DynamicallyAccessedMemberTypes.NonPublicProperties,
		typeof(MainWindowViewModelTag))]
	[DebuggerNonUserCode]
	internal MainWindowViewModelTag(int _tag)
	{
		this._tag = _tag;
	}

	[DebuggerNonUserCode]
	public static MainWindowViewModelTag Workspace
	{
		[DebuggerNonUserCode]
		get { return _unique_Workspace; }
	}

	[DebuggerNonUserCode]
	public bool IsWorkspace
	{
		[DebuggerNonUserCode]
		get { return _tag == 0; }
	}

	[DebuggerNonUserCode]
	public static MainWindowViewModelTag OperationStartedSubscription
	{
		[DebuggerNonUserCode]
		get { return _unique_OperationStartedSubscription; }
	}

	[DebuggerNonUserCode]
	public bool IsOperationStartedSubscription
	{
		[DebuggerNonUserCode]
		get { return _tag == 1; }
	}

	[DebuggerNonUserCode]
	public int Tag
	{
		[DebuggerNonUserCode]
		get { return _tag; }
	}

	[SpecialName]
	[DebuggerNonUserCode]
	internal object __DebugDisplay()
	{
		// Formats this instance with F# structured printing (%A) for the debugger display named in
		// the DebuggerDisplay attribute.
		return ExtraTopLevelOperators.PrintFormatToString<FSharpFunc<MainWindowViewModelTag,string>>(
			new PrintfFormat<FSharpFunc<MainWindowViewModelTag,string>,Unit,string,string,string>("%+0.8A")
		).Invoke(this);
	}

	public override string ToString()
	{
		return "MainWindowViewModelTag { Tag = " + Tag + " }";
	}

	public int CompareTo(MainWindowViewModelTag obj)
	{
		if (obj != null)
		{
			var tmp1 = this._tag;
			var tmp2 = obj._tag;
			// Orders by tag difference: Workspace (0) compared with OperationStartedSubscription
			// (1) gives 0 - 1 = -1, so Workspace sorts first.
			return (tmp1 == tmp2) ? 0 : tmp1 - tmp2;
		}
		// A null argument counts as smaller, so any instance compares greater than null.
		return 1;
	}

	/// <summary>
	/// The cast throws InvalidCastException for an object of another type, while null passes
	/// through and yields 1.
	/// </summary>
	public int CompareTo(object obj) => CompareTo((MainWindowViewModelTag)obj);

	public int CompareTo(object obj, IComparer comp)
	{
		var obj2 = (MainWindowViewModelTag)obj;
		if (obj2 != null)
		{
			var tmp1 = this._tag;
			var tmp2 = obj2._tag;
			return (tmp1 == tmp2) ? 0 : tmp1 - tmp2;
		}
		return 1;
	}

	/// <summary>
	/// The tag itself is the hash, so the two cases hash to 0 and 1 whatever comparer is passed.
	/// </summary>
	public int GetHashCode(IEqualityComparer comp) => _tag;

	public sealed override int GetHashCode() => GetHashCode(LanguagePrimitives.GenericEqualityComparer);

	public bool Equals(MainWindowViewModelTag obj, IEqualityComparer comp) => obj != null && _tag == obj._tag;

	public bool Equals(object obj, IEqualityComparer comp) => obj is MainWindowViewModelTag other && Equals(other, comp);

	public bool Equals(MainWindowViewModelTag obj) => obj != null && _tag == obj._tag;

	public sealed override bool Equals(object obj) => obj is MainWindowViewModelTag other && Equals(other);
}

}
