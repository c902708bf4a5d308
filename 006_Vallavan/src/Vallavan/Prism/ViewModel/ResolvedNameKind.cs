/*
 * Marks which of six kinds a resolved name is: Named, SourceExpression, Caption, TypeValue,
 * PartReference or Unnamed. The value is a one-field struct holding an integer tag from 0 to 5.
 * Each case is built on demand by its static getter, and the Is properties test the tag. Equality,
 * hashing and ordering all reduce to the tag, so separately built values of one case are equal and
 * cases sort in declaration order. Because the struct's default value has tag 0, an uninitialised
 * value reads as Named.
 */
using System;
using System.Collections;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.Runtime.InteropServices;
using System.Runtime.CompilerServices;
using Microsoft.FSharp.Core;
using Operators = Microsoft.FSharp.Core.ExtraTopLevelOperators;

namespace Vallavan.Prism.ViewModel
{
  [Serializable]
  [StructLayout(LayoutKind.Sequential, Size = 1, CharSet = CharSet.Auto), Struct, CompilationMapping(SourceConstructFlags.SumType), DebuggerDisplay("{__DebugDisplay(),nq}")]
  public struct ResolvedNameKind : IEquatable<ResolvedNameKind>, IStructuralEquatable, IComparable<ResolvedNameKind>, IComparable, IStructuralComparable
  {
    /// <summary>
    /// A default(ResolvedNameKind) or a slot in a freshly allocated array holds 0 here, which
    /// IsNamed reports as true.
    /// </summary>
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    internal int _tag;
    /// <summary>
    /// Each read builds a new struct with tag 0. Nothing is shared, and equality depends only on
    /// the tag.
    /// </summary>
    [DebuggerNonUserCode]
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    public static ResolvedNameKind Named {
      [DebuggerNonUserCode, CompilationMapping(SourceConstructFlags.UnionCase, 0)]
      get { return new ResolvedNameKind(0); }
    }

    [DebuggerNonUserCode, DebuggerBrowsable(DebuggerBrowsableState.Never)]
    public bool IsNamed {
      [DebuggerNonUserCode]
      get { return this.Tag == 0; }
    }

    [DebuggerNonUserCode]
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    public static ResolvedNameKind SourceExpression {
      [DebuggerNonUserCode, CompilationMapping(SourceConstructFlags.UnionCase, 1)]
      get { return new ResolvedNameKind(1); }
    }

    [DebuggerNonUserCode, DebuggerBrowsable(DebuggerBrowsableState.Never)]
    public bool IsSourceExpression {
      [DebuggerNonUserCode]
      get { return this.Tag == 1; }
    }

    [DebuggerNonUserCode]
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    public static ResolvedNameKind Caption {
      [DebuggerNonUserCode, CompilationMapping(SourceConstructFlags.UnionCase, 2)]
      get { return new ResolvedNameKind(2); }
    }

    [DebuggerNonUserCode, DebuggerBrowsable(DebuggerBrowsableState.Never)]
    public bool IsCaption {
      [DebuggerNonUserCode]
      get { return this.Tag == 2; }
    }

    [DebuggerNonUserCode]
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    public static ResolvedNameKind TypeValue {
      [DebuggerNonUserCode, CompilationMapping(SourceConstructFlags.UnionCase, 3)]
      get { return new ResolvedNameKind(3); }
    }

    [DebuggerNonUserCode, DebuggerBrowsable(DebuggerBrowsableState.Never)]
    public bool IsTypeValue {
      [DebuggerNonUserCode]
      get { return this.Tag == 3; }
    }

    [DebuggerNonUserCode]
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    public static ResolvedNameKind PartReference {
      [DebuggerNonUserCode, CompilationMapping(SourceConstructFlags.UnionCase, 4)]
      get { return new ResolvedNameKind(4); }
    }

    [DebuggerNonUserCode, DebuggerBrowsable(DebuggerBrowsableState.Never)]
    public bool IsPartReference {
      [DebuggerNonUserCode]
      get { return this.Tag == 4; }
    }

    [DebuggerNonUserCode]
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    public static ResolvedNameKind Unnamed {
      [DebuggerNonUserCode, CompilationMapping(SourceConstructFlags.UnionCase, 5)]
      get { return new ResolvedNameKind(5); }
    }

    [DebuggerNonUserCode, DebuggerBrowsable(DebuggerBrowsableState.Never)]
    public bool IsUnnamed {
      [DebuggerNonUserCode]
      get { return this.Tag == 5; }
    }

    /// <summary>
    /// Being internal, this constructor cannot be called from outside the assembly, so code there
    /// gets values only from the six static getters or default.
    /// </summary>
    [DynamicDependency(DynamicallyAccessedMemberTypes.PublicFields | DynamicallyAccessedMemberTypes.NonPublicFields | DynamicallyAccessedMemberTypes.PublicProperties | DynamicallyAccessedMemberTypes.NonPublicProperties, typeof(ResolvedNameKind))]
    [DebuggerNonUserCode]
    internal ResolvedNameKind(int _tag)
    {
      this._tag = _tag;
    }

    [DebuggerNonUserCode, DebuggerBrowsable(DebuggerBrowsableState.Never)]
    public int Tag {
      [DebuggerNonUserCode]
      get { return this._tag; }
    }

    /// <summary>
    /// Backs the DebuggerDisplay attribute and renders the case through F# formatting with the
    /// "%+0.8A" format.
    /// </summary>
    [SpecialName, DebuggerNonUserCode]
    internal object __DebugDisplay()
    {
      return Operators.PrintFormatToString<FSharpFunc<ResolvedNameKind, string>>(new PrintfFormat<FSharpFunc<ResolvedNameKind, string>, Unit, string, string, string>("%+0.8A")).Invoke(this);
    }

    public override string ToString()
    {
      return Operators.PrintFormatToString<FSharpFunc<ResolvedNameKind, string>>(new PrintfFormat<FSharpFunc<ResolvedNameKind, string>, Unit, string, string, ResolvedNameKind>("%+A")).Invoke(this);
    }

    /// <summary>
    /// Subtracts tags, so the sign gives the order. For example, Named (0) against Caption (2)
    /// gives -2, and Unnamed (5) against SourceExpression (1) gives 4. Tags stay within 0 to 5, so
    /// the difference never overflows.
    /// </summary>
    public int CompareTo(ResolvedNameKind obj)
    {
      int _tag1 = this._tag;
      int _tag2 = obj._tag;
      if (_tag1 == _tag2) {
        return 0;
      }
      return _tag1 - _tag2;
    }

    public int CompareTo(object obj)
    {
      // Unboxes the argument: null throws NullReferenceException and any other type throws
      // InvalidCastException.
      return CompareTo((ResolvedNameKind)obj);
    }

    public int CompareTo(object obj, IComparer comp)
    {
      ResolvedNameKind other = (ResolvedNameKind)obj;
      int _tag1 = this._tag;
      int _tag2 = other._tag;
      if (_tag1 == _tag2) {
        return 0;
      }
      return _tag1 - _tag2;
    }

    /// <summary>
    /// The hash is the tag itself, so each case hashes to its own number from 0 to 5 and equal
    /// cases hash alike.
    /// </summary>
    public int GetHashCode(IEqualityComparer comp)
    {
      return this._tag;
    }

    public override int GetHashCode()
    {
      return GetHashCode(LanguagePrimitives.GenericEqualityComparer);
    }

    public bool Equals(ResolvedNameKind obj, IEqualityComparer comp)
    {
      int _tag1 = this._tag;
      int _tag2 = obj._tag;
      return _tag1 == _tag2;
    }

    /// <summary>
    /// A null or a boxed value of any other type returns false instead of throwing.
    /// </summary>
    public bool Equals(object obj, IEqualityComparer comp)
    {
      if (obj is ResolvedNameKind) {
        ResolvedNameKind other = (ResolvedNameKind)obj;
        return this.Equals(other, comp);
      }
      return false;
    }

    /// <summary>
    /// Two values are equal exactly when their tags match, which also makes CompareTo return 0.
    /// </summary>
    public bool Equals(ResolvedNameKind obj)
    {
      int _tag1 = this._tag;
      int _tag2 = obj._tag;
      return _tag1 == _tag2;
    }

    /// <summary>
    /// Returns false for null or any other type; otherwise it compares tags.
    /// </summary>
    public override bool Equals(object obj)
    {
      if (obj is ResolvedNameKind) {
        return this.Equals((ResolvedNameKind)obj);
      }
      return false;
    }
  }
}
