/*
 * Models a choice between a fixed layer direction and an automatic one as a closed two-case union:
 * Const wraps a Microsoft.Msagl.Drawing.LayerDirection, and Auto is one shared instance. Callers
 * build values with NewConst or the Auto property and test them with IsConst, IsAuto or Tag.
 * Equality, hashing and ordering are structural: Tag decides first, then the wrapped enum value
 * for Const. The IEqualityComparer and IComparer arguments are never consulted.
 */
using System;
using System.Collections;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using Microsoft.FSharp.Core;

namespace Vallavan.Prism.ViewModel.ModuleDependencyGraph;

[Serializable]
[CompilationMapping(SourceConstructFlags.SumType)]
[StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
[RequireQualifiedAccess]
[DebuggerDisplay("{__DebugDisplay(),nq}")]
public abstract class LayerDirection2 : IEquatable<LayerDirection2>, IStructuralEquatable, IComparable<LayerDirection2>, IComparable, IStructuralComparable
{
    /// <summary>
    /// The Auto property always returns this one instance.
    /// </summary>
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    internal static readonly LayerDirection2 _unique_Auto = new _Auto();

    [DynamicDependency(
        DynamicallyAccessedMemberTypes.PublicFields | DynamicallyAccessedMemberTypes.NonPublicFields | DynamicallyAccessedMemberTypes.PublicNestedTypes | DynamicallyAccessedMemberTypes.NonPublicNestedTypes | DynamicallyAccessedMemberTypes.PublicProperties | DynamicallyAccessedMemberTypes.NonPublicProperties,
        typeof(LayerDirection2))]
    [DebuggerNonUserCode]
    internal LayerDirection2() {  }

    [DebuggerNonUserCode]
    [CompilationMapping(SourceConstructFlags.UnionCase, 0)]
    public static LayerDirection2 NewConst(Microsoft.Msagl.Drawing.LayerDirection item) => new LayerDirection2.Const(item);

    [DebuggerNonUserCode]
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    public bool IsConst
    {
        [DebuggerNonUserCode]
        get => this is LayerDirection2.Const;
    }

    [DebuggerNonUserCode]
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    public static LayerDirection2 Auto
    {
        [CompilationMapping(SourceConstructFlags.UnionCase, 1)]
        [DebuggerNonUserCode]
        get => _unique_Auto;
    }

    [DebuggerNonUserCode]
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    public bool IsAuto
    {
        [DebuggerNonUserCode]
        get => this is _Auto;
    }

    [DebuggerNonUserCode]
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    public int Tag
    {
        // Tag is worked out by type test, not stored: Auto gives 1, and every other instance, that
        // is Const, gives 0.
        [DebuggerNonUserCode]
        get => this switch { _Auto => 1, _ => 0 };
    }

    [SpecialName]
    [DebuggerNonUserCode]
    internal object __DebugDisplay() { return ExtraTopLevelOperators.PrintFormatToString<FSharpFunc<LayerDirection2,string>>((Microsoft.FSharp.Core.PrintfFormat<Microsoft.FSharp.Core.FSharpFunc<LayerDirection2,string>,Microsoft.FSharp.Core.Unit,string,string,string>)new Microsoft.FSharp.Core.PrintfFormat<Microsoft.FSharp.Core.FSharpFunc<LayerDirection2,string>,Microsoft.FSharp.Core.Unit,string,string,string>("%+0.8A")).Invoke(this); }

    public override string ToString() { return ExtraTopLevelOperators.PrintFormatToString<FSharpFunc<LayerDirection2,string>>(new Microsoft.FSharp.Core.PrintfFormat<Microsoft.FSharp.Core.FSharpFunc<LayerDirection2,string>,Microsoft.FSharp.Core.Unit,string,string,LayerDirection2>("%+A")).Invoke(this); }

    /// <summary>
    /// Orders by Tag first, so any Const sorts before Auto: Const against Auto gives 0 - 1 = -1.
    /// Two Const values compare the integer values of their wrapped enums, and two Auto values give
    /// 0. A null argument sorts below this instance and yields 1.
    /// </summary>
    public int CompareTo(LayerDirection2 obj)
    {
        return (this is null) ?
            ((obj is null) ? 0 : -1) :
            ((obj is null) ? 1 :
                ((Tag != obj.Tag) ? Tag - obj.Tag :
                    ((this is LayerDirection2.Const thisConst) ?
                        ((int)thisConst.item).CompareTo((int)((LayerDirection2.Const)obj).item) : 0)));
    }

    public int CompareTo(object obj)
    {
        // The cast throws InvalidCastException for an object that is not a LayerDirection2; a null
        // object casts to null and so returns 1.
        return CompareTo((LayerDirection2)obj);
    }

    public int CompareTo(object obj, IComparer comp)
    {
        // Same ordering as CompareTo(LayerDirection2); the comp argument is never used, and a
        // non-LayerDirection2 argument fails the cast.
        LayerDirection2 left = (LayerDirection2)obj;
        return (this is null) ?
            ((left is null) ? 0 : -1) :
            ((left is null) ? 1 :
                ((Tag != left.Tag) ? Tag - left.Tag :
                    ((this is LayerDirection2.Const thisConst) ?
                        ((int)thisConst.item).CompareTo((int)((LayerDirection2.Const)left).item) : 0)));
    }

    public int GetHashCode(IEqualityComparer comp)
    {
        // Const hashes to -1640531527 plus the enum's integer value, so a Const whose value is 2
        // hashes to -1640531525; Auto hashes to its Tag, 1. Values that Equals treats as equal get
        // the same hash.
        return (this is null) ? 0 :
            ((this is LayerDirection2.Const x) ?
                -1640531527 + (int)x.item : Tag);
    }

    /// <summary>
    /// Routes through the comparer overload, which ignores the comparer, so both hash methods
    /// agree.
    /// </summary>
    public sealed override int GetHashCode() => GetHashCode(LanguagePrimitives.GenericEqualityComparer);

    public bool Equals(LayerDirection2 obj, IEqualityComparer comp)
    {
        // Two values are equal only when their Tags match and, for Const, the wrapped enum values
        // are equal; two Auto values are always equal.
        return (this is null) ? (obj is null) :
                ((obj is null) ? false :
                    ((Tag != obj.Tag) ? false :
                        ((this is LayerDirection2.Const objTmp) ?
                            objTmp.item == ((LayerDirection2.Const)obj).item : true)));
    }

    public bool Equals(object obj, IEqualityComparer comp)
    {
        LayerDirection2 left = this;
        // Returns false for null or any non-LayerDirection2 object instead of throwing.
        return (obj is LayerDirection2 v) ? left.Equals(v, comp) : false;
    }

    /// <summary>
    /// Follows the same rule as the comparer overload, so IEquatable callers such as Dictionary get
    /// the same answer as F# structural equality.
    /// </summary>
    public bool Equals(LayerDirection2 other) => (this is null) ? (other is null) :
            ((other is null) ? false :
                ((Tag != other.Tag) ? false :
                    ((this is LayerDirection2.Const objTmp) ?
                        objTmp.item == ((LayerDirection2.Const)other).item : true)));

    public sealed override bool Equals(object obj)
    {
        return obj is LayerDirection2 v && Equals(v);
    }

    /// <summary>
    /// Const is public and unsealed but has only an internal constructor, so outside this assembly
    /// instances come from NewConst.
    /// </summary>
    [Serializable]
    [SpecialName]
    [DebuggerTypeProxy(typeof(LayerDirection2._Const_DebugTypeProxy))]
    [DebuggerDisplay("{__DebugDisplay(),nq}")]
    public class Const : LayerDirection2
    {
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal readonly Microsoft.Msagl.Drawing.LayerDirection item;

        [DynamicDependency(
            DynamicallyAccessedMemberTypes.PublicFields | DynamicallyAccessedMemberTypes.NonPublicFields | DynamicallyAccessedMemberTypes.PublicProperties | DynamicallyAccessedMemberTypes.NonPublicProperties,
            typeof(LayerDirection2))]
        [DebuggerNonUserCode]
        internal Const(Microsoft.Msagl.Drawing.LayerDirection item) { this.item = item; }

        [CompilationMapping(SourceConstructFlags.Field, 0, 0)]
        [DebuggerNonUserCode]
        public Microsoft.Msagl.Drawing.LayerDirection Item
        {
            [DebuggerNonUserCode]
            get => item;
        }
    }

    /// <summary>
    /// Auto's case class is internal; outside code reaches it through the Auto property and IsAuto.
    /// </summary>
    [Serializable]
    [SpecialName]
    [DebuggerTypeProxy(typeof(LayerDirection2._Auto_DebugTypeProxy))]
    [DebuggerDisplay("{__DebugDisplay(),nq}")]
    internal class _Auto : LayerDirection2
    {
        [DynamicDependency(
            DynamicallyAccessedMemberTypes.PublicFields | DynamicallyAccessedMemberTypes.NonPublicFields | DynamicallyAccessedMemberTypes.PublicProperties | DynamicallyAccessedMemberTypes.NonPublicProperties,
            typeof(LayerDirection2))]
        [DebuggerNonUserCode]
        internal _Auto() { }
    }

    /// <summary>
    /// Debugger view of a Const that shows just its Item.
    /// </summary>
    [SpecialName]
    internal sealed class _Const_DebugTypeProxy
    {
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal Const _obj;

        [DynamicDependency(
            DynamicallyAccessedMemberTypes.PublicFields | DynamicallyAccessedMemberTypes.NonPublicFields | DynamicallyAccessedMemberTypes.PublicProperties | DynamicallyAccessedMemberTypes.NonPublicProperties,
            typeof(LayerDirection2))]
        [DebuggerNonUserCode]
        public _Const_DebugTypeProxy(Const obj) { _obj = obj; }

        [CompilationMapping(SourceConstructFlags.Field, 0, 0)]
        [DebuggerNonUserCode]
        public Microsoft.Msagl.Drawing.LayerDirection Item
        {
            [DebuggerNonUserCode]
            get => _obj.item;
        }
    }

    /// <summary>
    /// Debugger view for Auto; it exposes no members because Auto carries no data.
    /// </summary>
    [SpecialName]
    internal sealed class _Auto_DebugTypeProxy
    {
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal _Auto _obj;

        [DynamicDependency(
            DynamicallyAccessedMemberTypes.PublicFields | DynamicallyAccessedMemberTypes.NonPublicFields | DynamicallyAccessedMemberTypes.PublicProperties | DynamicallyAccessedMemberTypes.NonPublicProperties,
            typeof(LayerDirection2))]
        [DebuggerNonUserCode]
        public _Auto_DebugTypeProxy(_Auto obj) { _obj = obj; }
    }
}
