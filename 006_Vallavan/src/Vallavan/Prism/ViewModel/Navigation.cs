/*
 * Defines two immutable-looking value types for describing locations. NamespaceTerm is either the
 * shared Global instance or an Under case carrying a list of name segments. LocationTerms pairs a
 * list of namespace terms with a list of folder paths, each path being a list of strings. Both
 * types give structural equality, hashing and ordering. NamespaceTerm orders by case tag first and
 * then by segments, and LocationTerms orders by namespaces first and then by folders, delegating
 * list work to FSharpList with either a caller-supplied comparer or the F# generic comparers.
 */
#nullable disable
namespace Vallavan.Prism.ViewModel;

using System;
using System.Collections;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Core;

[Serializable]
[StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
[RequireQualifiedAccess]
[DebuggerDisplay("{__DebugDisplay(),nq}")]
[CompilationMapping(SourceConstructFlags.SumType)]
public abstract class NamespaceTerm :
    IEquatable<NamespaceTerm>, IComparable<NamespaceTerm>, IComparable, IStructuralEquatable, IStructuralComparable {
    /// <summary>
    /// The one shared Global instance, which the Global property returns on every access.
    /// </summary>
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    internal static readonly NamespaceTerm _unique_Global = new NamespaceTerm._Global();
    /// <summary>
    /// Internal, so only the nested case classes in this assembly can derive from the abstract
    /// base.
    /// </summary>
    [DynamicDependency(DynamicallyAccessedMemberTypes.PublicFields | DynamicallyAccessedMemberTypes.NonPublicFields | DynamicallyAccessedMemberTypes.PublicNestedTypes | DynamicallyAccessedMemberTypes.NonPublicNestedTypes | DynamicallyAccessedMemberTypes.PublicProperties | DynamicallyAccessedMemberTypes.NonPublicProperties, typeof(NamespaceTerm))]
    [DebuggerNonUserCode]
    internal NamespaceTerm() { }
    [DebuggerNonUserCode]
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    public static NamespaceTerm Global { [CompilationMapping(SourceConstructFlags.UnionCase, 0)] [DebuggerNonUserCode] get => _unique_Global; }
    [DebuggerNonUserCode]
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    public bool IsGlobal { [DebuggerNonUserCode] get => this is NamespaceTerm._Global; }
    [CompilationMapping(SourceConstructFlags.UnionCase, 1)]
    [DebuggerNonUserCode]
    public static NamespaceTerm NewUnder(FSharpList<string> _segments) => new NamespaceTerm.Under(_segments);
    [DebuggerNonUserCode]
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    public bool IsUnder { [DebuggerNonUserCode] get => this is NamespaceTerm.Under; }
    /// <summary>
    /// Global is 0 and Under is 1; comparisons use the same numbering as their first key, so Global
    /// always sorts before any Under.
    /// </summary>
    [DebuggerNonUserCode]
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    public int Tag { [DebuggerNonUserCode] get => this is NamespaceTerm.Under ? 1 : 0; }
    [SpecialName]
    [DebuggerNonUserCode]
    internal object __DebugDisplay() => ExtraTopLevelOperators.PrintFormatToString<FSharpFunc<NamespaceTerm, string>>(new PrintfFormat<FSharpFunc<NamespaceTerm, string>, Unit, string, string, string>("%+0.8A")).Invoke(this);
    override public string ToString() => ExtraTopLevelOperators.PrintFormatToString<FSharpFunc<NamespaceTerm, string>>(new PrintfFormat<FSharpFunc<NamespaceTerm, string>, Unit, string, string, NamespaceTerm>("%+A")).Invoke(this);
    /// <summary>
    /// Orders by case tag first, then compares Under segment lists element by element with the F#
    /// generic comparer; a null argument sorts before a non-null one. Example: Global against Under
    /// ["A"] gives tags 0 and 1, so the result is 0 - 1 = -1.
    /// </summary>
    public int CompareTo(NamespaceTerm obj) {
        if (this is not null) {
            if (obj is not null) {
                var c = this is NamespaceTerm.Under ? 1 : 0;
                var cj = obj is NamespaceTerm.Under ? 1 : 0;
                if (c == cj) {
                    if (this is NamespaceTerm.Under _Under) {
                        // This cast cannot fail because the tags were just found equal and this
                        // side is Under.
                        var j = (NamespaceTerm.Under)obj;
                        var i = Microsoft.FSharp.Core.LanguagePrimitives.GenericComparer;
                        return _Under._segments.CompareTo(j._segments, i);
                    }
                    // Both sides are Global, which carry no data, so they are equal.
                    return 0;
                }
                return c - cj;
            }
            else return 1;
        }
        return obj is not null ? -1 : 0;
    }
    /// <summary>
    /// Casts the argument, so passing a non-NamespaceTerm throws InvalidCastException instead of
    /// returning an ordering.
    /// </summary>
    public int CompareTo(object obj) => CompareTo((NamespaceTerm)obj);
    /// <summary>
    /// Same ordering as the typed CompareTo, except that segment lists are compared with the
    /// caller's comparer; this lets structural comparison of containing lists or records pass their
    /// comparer down.
    /// </summary>
    public int CompareTo(object obj, IComparer comp) {
        var i = (NamespaceTerm)obj;
        if (this is not null) {
            if (i is not null) {
                var c = this is NamespaceTerm.Under ? 1 : 0;
                var j = i is NamespaceTerm.Under ? 1 : 0;
                if (c == j) {
                    if (this is NamespaceTerm.Under _Under) {
                        var k = (NamespaceTerm.Under)i;
                        return _Under._segments.CompareTo(k._segments, comp);
                    }
                    return 0;
                }
                return c - j;
            }
            else return 1;
        }
        return i is not null ? -1 : 0;
    }
    /// <summary>
    /// Global hashes to 0. Under starts from h = 1 and mixes in the segment hash: -1640531527 +
    /// (segHash + (1 &lt;&lt; 6) + (1 &gt;&gt; 2)) = segHash - 1640531463, with overflow wrapping
    /// in unchecked arithmetic.
    /// </summary>
    public int GetHashCode(IEqualityComparer comp) {
        if (this is not null) {
            var h = 0;
            if (this is NamespaceTerm.Under _Under) {
                h = 1;
                h = -1640531527 + (_Under._segments.GetHashCode(comp) + ((h << 6) + (h >> 2)));
                return h;
            }
            return this is NamespaceTerm.Under ? 1 : 0;
        }
        return 0;
    }
    /// <summary>
    /// Uses the generic equality comparer so that the hash agrees with Equals(object), which relies
    /// on F# generic equality.
    /// </summary>
    public sealed override int GetHashCode() => GetHashCode(Microsoft.FSharp.Core.LanguagePrimitives.GenericEqualityComparer);
    /// <summary>
    /// Cases must match first; two Globals are always equal, and two Unders are equal only if their
    /// segment lists are equal under the supplied comparer.
    /// </summary>
    public bool Equals(NamespaceTerm obj, IEqualityComparer comp) {
        if (this is not null) {
            if (obj is not null) {
                var c = this is NamespaceTerm.Under ? 1 : 0;
                var cj = obj is NamespaceTerm.Under ? 1 : 0;
                if (c == cj) return this is not NamespaceTerm.Under _Under || _Under._segments.Equals(((NamespaceTerm.Under)obj)._segments, comp);
                return false;
            }
            else return false;
        }
        return obj is null;
    }
    /// <summary>
    /// Returns false, rather than throwing, for null or for an object of another type.
    /// </summary>
    public bool Equals(object obj, IEqualityComparer comp) {
        var b = this;
        return obj is NamespaceTerm _NamespaceTerm && b.Equals(_NamespaceTerm, comp);
    }
    /// <summary>
    /// Uses F# generic equality on the segment lists, so two distinct Under objects with the same
    /// segments are equal.
    /// </summary>
    public bool Equals(NamespaceTerm obj) {
        if (this is not null) {
            if (obj is not null) {
                var c = this is NamespaceTerm.Under ? 1 : 0;
                var cj = obj is NamespaceTerm.Under ? 1 : 0;
                if (c == cj) return this is not NamespaceTerm.Under _Under || Microsoft.FSharp.Core.LanguagePrimitives.HashCompare.GenericEqualityERIntrinsic<FSharpList<string>>(_Under._segments, ((NamespaceTerm.Under)obj)._segments);
                return false;
            }
            else return false;
        }
        return obj is null;
    }
    public sealed override bool Equals(object obj) => obj is NamespaceTerm _NamespaceTerm && this.Equals(_NamespaceTerm);
    /// <summary>
    /// Data-free case; only the shared instance is handed out through Global.
    /// </summary>
    [Serializable]
    [DebuggerDisplay("{__DebugDisplay(),nq}")]
    [DebuggerTypeProxy(typeof(GlobalDebugProxy))]
    [SpecialName]
    internal class _Global : NamespaceTerm {
        [DynamicDependency(DynamicallyAccessedMemberTypes.PublicFields | DynamicallyAccessedMemberTypes.NonPublicFields | DynamicallyAccessedMemberTypes.PublicProperties | DynamicallyAccessedMemberTypes.NonPublicProperties, typeof(NamespaceTerm))]
        [DebuggerNonUserCode]
        internal _Global() { }
    }
    [Serializable]
    [DebuggerDisplay("{__DebugDisplay(),nq}")]
    [DebuggerTypeProxy(typeof(UnderDebugProxy))]
    [SpecialName]
    public class Under : NamespaceTerm {
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal readonly FSharpList<string> _segments;
        [DynamicDependency(DynamicallyAccessedMemberTypes.PublicFields | DynamicallyAccessedMemberTypes.NonPublicFields | DynamicallyAccessedMemberTypes.PublicProperties | DynamicallyAccessedMemberTypes.NonPublicProperties, typeof(NamespaceTerm))]
        [DebuggerNonUserCode]
        internal Under(FSharpList<string> _segments) => this._segments = _segments;
        [CompilationMapping(SourceConstructFlags.Field, 1, 0)]
        [DebuggerNonUserCode]
        public FSharpList<string> segments { [DebuggerNonUserCode] get => this._segments; }
    }
    /// <summary>
    /// Shown by the debugger in place of a Global value; it exposes no members because the case has
    /// no data.
    /// </summary>
    [SpecialName]
    internal class GlobalDebugProxy {
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal _Global _obj;
        [DynamicDependency(DynamicallyAccessedMemberTypes.PublicFields | DynamicallyAccessedMemberTypes.NonPublicFields | DynamicallyAccessedMemberTypes.PublicProperties | DynamicallyAccessedMemberTypes.NonPublicProperties, typeof(NamespaceTerm))]
        [DebuggerNonUserCode]
        public GlobalDebugProxy(_Global obj) => this._obj = obj;
    }
    /// <summary>
    /// Shown by the debugger in place of an Under value, surfacing only its segments.
    /// </summary>
    [SpecialName]
    internal class UnderDebugProxy {
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal Under _obj;
        [DynamicDependency(DynamicallyAccessedMemberTypes.PublicFields | DynamicallyAccessedMemberTypes.NonPublicFields | DynamicallyAccessedMemberTypes.PublicProperties | DynamicallyAccessedMemberTypes.NonPublicProperties, typeof(NamespaceTerm))]
        [DebuggerNonUserCode]
        public UnderDebugProxy(Under obj) => this._obj = obj;
        [CompilationMapping(SourceConstructFlags.Field, 1, 0)]
        [DebuggerNonUserCode]
        public FSharpList<string> segments { [DebuggerNonUserCode] get => this._obj._segments; }
    }
}
[Serializable]
[CompilationMapping(SourceConstructFlags.RecordType)]
public sealed partial class LocationTerms :
    IEquatable<LocationTerms>, IComparable<LocationTerms>, IComparable, IStructuralEquatable, IStructuralComparable {
    /// <summary>
    /// Compared before folders in both ordering and equality, so it is the primary key.
    /// </summary>
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    internal FSharpList<NamespaceTerm> _namespaces;
    /// <summary>
    /// Each inner list is one folder path; the outer list order matters for equality and ordering.
    /// </summary>
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    internal FSharpList<FSharpList<string>> _folders;
    [CompilationMapping(SourceConstructFlags.Field, 0)]
    public FSharpList<NamespaceTerm> Namespaces { [DebuggerNonUserCode] get => this._namespaces; }
    [CompilationMapping(SourceConstructFlags.Field, 1)]
    public FSharpList<FSharpList<string>> Folders { [DebuggerNonUserCode] get => this._folders; }
    /// <summary>
    /// Stores both lists as passed, without copying or null checks.
    /// </summary>
    [DynamicDependency(DynamicallyAccessedMemberTypes.PublicFields | DynamicallyAccessedMemberTypes.NonPublicFields | DynamicallyAccessedMemberTypes.PublicProperties | DynamicallyAccessedMemberTypes.NonPublicProperties, typeof(LocationTerms))]
    public LocationTerms(FSharpList<NamespaceTerm> namespaces, FSharpList<FSharpList<string>> folders) {
        this._namespaces = namespaces;
        this._folders = folders;
    }
    override public string ToString() => ExtraTopLevelOperators.PrintFormatToString<FSharpFunc<LocationTerms, string>>(new PrintfFormat<FSharpFunc<LocationTerms, string>, Unit, string, string, LocationTerms>("%+A")).Invoke(this);
    /// <summary>
    /// Lexicographic: returns the namespace comparison if it is nonzero, otherwise the folder
    /// comparison. Example: if the namespaces are equal and the folders are [["a"]] against
    /// [["b"]], the result comes from comparing "a" with "b", which is negative.
    /// </summary>
    public int CompareTo(LocationTerms obj) {
        if (this is not null) {
            if (obj is not null) {
                var h = Microsoft.FSharp.Core.LanguagePrimitives.GenericComparer;
                var a = this._namespaces.CompareTo(obj._namespaces, h);
                if (a < 0) return a;
                if (a > 0) return a;
                h = Microsoft.FSharp.Core.LanguagePrimitives.GenericComparer;
                return this._folders.CompareTo(obj._folders, h);
            }
            else return 1;
        }
        return obj is not null ? -1 : 0;
    }
    /// <summary>
    /// Casts the argument, so a non-LocationTerms argument throws InvalidCastException.
    /// </summary>
    public int CompareTo(object obj) => CompareTo((LocationTerms)obj);
    /// <summary>
    /// Same lexicographic order as the typed overload, but with the caller's comparer passed into
    /// both list comparisons.
    /// </summary>
    public int CompareTo(object obj, IComparer comp) {
        var obj_j = (LocationTerms)obj;
        if (this is not null) {
            if (obj_j is not null) {
                var result = this._namespaces.CompareTo(obj_j._namespaces, comp);
                if (result < 0) return result;
                if (result > 0) return result;
                return this._folders.CompareTo(obj_j._folders, comp);
            }
            else return 1;
        }
        return obj_j is not null ? -1 : 0;
    }
    /// <summary>
    /// Chains the two list hashes starting from h = 0. After namespaces, h = -1640531527 + nsHash;
    /// the folder step then adds folderHash + (h &lt;&lt; 6) + (h &gt;&gt; 2). Because of this
    /// mixing, swapping which list holds which data usually changes the hash.
    /// </summary>
    public int GetHashCode(IEqualityComparer comp) {
        if (this is not null) {
            var h = 0;
            h = -1640531527 + (this._namespaces.GetHashCode(comp) + ((h << 6) + (h >> 2)));
            h = -1640531527 + (this._folders.GetHashCode(comp) + ((h << 6) + (h >> 2)));
            return h;
        }
        return 0;
    }
    /// <summary>
    /// Uses the generic equality comparer so the hash stays consistent with Equals(object).
    /// </summary>
    public sealed override int GetHashCode() => GetHashCode(Microsoft.FSharp.Core.LanguagePrimitives.GenericEqualityComparer);
    /// <summary>
    /// Short-circuits: folders are compared only when the namespace lists are equal under the
    /// supplied comparer.
    /// </summary>
    public bool Equals(LocationTerms obj, IEqualityComparer comp) {
        if (this is not null) {
            if (obj is not null) {
                if (this._namespaces.Equals(obj._namespaces, comp)) {
                    return this._folders.Equals(obj._folders, comp);
                }
                return false;
            }
            else return false;
        }
        return obj is null;
    }
    public bool Equals(object obj, IEqualityComparer comp) {
        var b = this;
        return obj is LocationTerms _LocationTerms && b.Equals(_LocationTerms, comp);
    }
    /// <summary>
    /// Structural equality through F# generic equality on both lists, with namespaces checked
    /// first; two separately built records with equal contents are equal.
    /// </summary>
    public bool Equals(LocationTerms obj) {
        if (this is not null) {
            if (obj is not null) {
                if (Microsoft.FSharp.Core.LanguagePrimitives.HashCompare.GenericEqualityERIntrinsic<FSharpList<NamespaceTerm>>(this._namespaces, obj._namespaces)) {
                    return Microsoft.FSharp.Core.LanguagePrimitives.HashCompare.GenericEqualityERIntrinsic<FSharpList<FSharpList<string>>>(this._folders, obj._folders);
                }
                return false;
            }
            else return false;
        }
        return obj is null;
    }
    /// <summary>
    /// Returns false for null or for any object that is not a LocationTerms, instead of throwing.
    /// </summary>
    public sealed override bool Equals(object obj) => obj is LocationTerms _LocationTerms && this.Equals(_LocationTerms);
}
