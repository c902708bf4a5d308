/*
 * Defines the sort options for an index view and turns them into `SortDescription` lists.
 * `IndexSort` has four cases, each one shared instance with a numeric tag. `IndexSortDescriptor`
 * pairs an optional `IndexSort` with a `ListSortDirection`, and `IndexLevelDescriptor` pairs an
 * `IndexLevel` with such a descriptor. `IndexSortDescriptor.ToSortDescriptions` takes a level and
 * builds the sort list: the level's tag chooses the family of property names, the sort's tag picks
 * names within that family, and an optional prefix path goes in front of each name. Equality,
 * hashing and ordering are structural: tags are compared first, then fields in order.
 * `IndexSortViewModel` holds a sort and a level and maps the sort to a display name.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using Microsoft.FSharp.Core;
using Microsoft.FSharp.Collections;


namespace Vallavan.Prism.ViewModel;
using ViewModel = global::Vallavan.Prism.Mvvm.ViewModels.ViewModel;


/// <summary>
/// Union-style sort key with four cases: tag 0 Publisher, 1 Name, 2 Id, 3 Topology. Equality,
/// hashing and ordering read only the tag, so two instances with the same tag behave as the same
/// case even when they are different references.
/// </summary>
[System.Serializable]
[System.Runtime.InteropServices.StructLayout(System.Runtime.InteropServices.LayoutKind.Auto, CharSet = System.Runtime.InteropServices.CharSet.Auto)]
[Microsoft.FSharp.Core.RequireQualifiedAccess]
[System.Diagnostics.DebuggerDisplay("{__DebugDisplay(),nq}")]
[Microsoft.FSharp.Core.CompilationMapping(Microsoft.FSharp.Core.SourceConstructFlags.SumType)]
public sealed class IndexSort :
System.IEquatable<IndexSort>,
System.IComparable,
System.IComparable<IndexSort>, 
System.Collections.IStructuralComparable, 
System.Collections.IStructuralEquatable
{
    /// <summary>
    /// Case number read by every `Is*` property, by `Tag`, and by comparison and hashing; callers
    /// such as `ToSortDescriptions` switch on it by number.
    /// </summary>
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    internal readonly int _tag;
    /// <summary>
    /// Shared instances returned by the public static properties, so `IndexSort.Publisher` is the
    /// same reference on every call and the `ReferenceEquals` checks in `Equals` and `CompareTo`
    /// usually return at once.
    /// </summary>
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    internal static readonly IndexSort _unique_Publisher = new IndexSort(0);
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    internal static readonly IndexSort _unique_Name = new IndexSort(1);
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    internal static readonly IndexSort _unique_Id = new IndexSort(2);
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    internal static readonly IndexSort _unique_Topology = new IndexSort(3);

    /// <summary>
    /// The constructor is internal, so code outside the assembly can only get the four shared
    /// instances.
    /// </summary>
    [System.Diagnostics.CodeAnalysis.DynamicDependency(System.Diagnostics.CodeAnalysis.DynamicallyAccessedMemberTypes.PublicFields | System.Diagnostics.CodeAnalysis.DynamicallyAccessedMemberTypes.NonPublicFields | System.Diagnostics.CodeAnalysis.DynamicallyAccessedMemberTypes.PublicNestedTypes | System.Diagnostics.CodeAnalysis.DynamicallyAccessedMemberTypes.NonPublicNestedTypes | System.Diagnostics.CodeAnalysis.DynamicallyAccessedMemberTypes.PublicProperties | System.Diagnostics.CodeAnalysis.DynamicallyAccessedMemberTypes.NonPublicProperties, typeof(IndexSort))]
    
    [System.Diagnostics.DebuggerNonUserCode]
    internal IndexSort(int _tag) { this._tag = _tag; }

    /// <summary>
    /// Backs the `DebuggerDisplay` attribute above and formats the value with F# structured
    /// printing (`%+0.8A`), which shows the case name.
    /// </summary>
    [System.Diagnostics.DebuggerNonUserCode]
    [System.Runtime.CompilerServices.SpecialName]
    internal object __DebugDisplay() { return Microsoft.FSharp.Core.ExtraTopLevelOperators.PrintFormatToString<Microsoft.FSharp.Core.FSharpFunc<IndexSort, System.String>>(new Microsoft.FSharp.Core.PrintfFormat<Microsoft.FSharp.Core.FSharpFunc<IndexSort, System.String>, Microsoft.FSharp.Core.Unit, System.String, System.String, System.String>("%+0.8A")).Invoke(this); }
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)] 
    [Microsoft.FSharp.Core.CompilationMapping(Microsoft.FSharp.Core.SourceConstructFlags.UnionCase, 0)]
    [System.Diagnostics.DebuggerNonUserCode]
    public static IndexSort Publisher { [System.Diagnostics.DebuggerNonUserCode] get { return IndexSort._unique_Publisher; } }
    /// <summary>
    /// Tests the tag, not the reference, so it is also true for any instance built internally with
    /// tag 0; the other `Is*` properties follow the same pattern.
    /// </summary>
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)] 
    [System.Diagnostics.DebuggerNonUserCode]
    public bool IsPublisher { [System.Diagnostics.DebuggerNonUserCode] get { return (this._tag == 0); } }
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)] 
    [Microsoft.FSharp.Core.CompilationMapping(Microsoft.FSharp.Core.SourceConstructFlags.UnionCase, 1)]
    [System.Diagnostics.DebuggerNonUserCode]
    public static IndexSort Name { [System.Diagnostics.DebuggerNonUserCode] get { return IndexSort._unique_Name; } }
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)] 
    [System.Diagnostics.DebuggerNonUserCode]
    public bool IsName { [System.Diagnostics.DebuggerNonUserCode] get { return (this._tag == 1); } }
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)] 
    [Microsoft.FSharp.Core.CompilationMapping(Microsoft.FSharp.Core.SourceConstructFlags.UnionCase, 2)]
    [System.Diagnostics.DebuggerNonUserCode]
    public static IndexSort Id { [System.Diagnostics.DebuggerNonUserCode] get { return IndexSort._unique_Id; } }
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)] 
    [System.Diagnostics.DebuggerNonUserCode]
    public bool IsId { [System.Diagnostics.DebuggerNonUserCode] get { return (this._tag == 2); } }
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)] 
    [Microsoft.FSharp.Core.CompilationMapping(Microsoft.FSharp.Core.SourceConstructFlags.UnionCase, 3)]
    [System.Diagnostics.DebuggerNonUserCode]
    public static IndexSort Topology { [System.Diagnostics.DebuggerNonUserCode] get { return IndexSort._unique_Topology; } }
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)] 
    [System.Diagnostics.DebuggerNonUserCode]
    public bool IsTopology { [System.Diagnostics.DebuggerNonUserCode] get { return (this._tag == 3); } }

    /// <summary>
    /// Raw case number from 0 to 3, matching the `UnionCase` indexes on the static properties.
    /// </summary>
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)] 
    [System.Diagnostics.DebuggerNonUserCode]
    public int Tag { [System.Diagnostics.DebuggerNonUserCode] get { return this._tag; } }

    /// <summary>
    /// Uses F# `%+A` formatting, so the result is the case name, for example "Id", not the type
    /// name.
    /// </summary>
    public override string ToString() { return Microsoft.FSharp.Core.ExtraTopLevelOperators.PrintFormatToString<Microsoft.FSharp.Core.FSharpFunc<IndexSort, System.String>>(new Microsoft.FSharp.Core.PrintfFormat<Microsoft.FSharp.Core.FSharpFunc<IndexSort, System.String>, Microsoft.FSharp.Core.Unit, System.String, System.String, IndexSort>("%+A")).Invoke(this); }
    
    /// <summary>
    /// Same reference gives 0, and a null argument gives 1, so null sorts before any case.
    /// Otherwise the result is the tag difference: `Publisher` compared with `Topology` gives 0 - 3
    /// = -3, so cases order as declared.
    /// </summary>
    public int CompareTo(IndexSort obj) { if (object.ReferenceEquals(this, obj)) return 0; else if (object.ReferenceEquals(null, obj)) return 1; else return this._tag - obj._tag; }
    /// <summary>
    /// A null argument passes the cast and yields 1. A non-null object of another type throws
    /// `InvalidCastException`.
    /// </summary>
    public int CompareTo(object obj) { return this.CompareTo(((IndexSort)obj)); }
    /// <summary>
    /// The comparer argument is not used, because only the integer tag is compared, with the same
    /// null and reference rules as the typed overload.
    /// </summary>
    public int CompareTo(object obj, System.Collections.IComparer comp) { IndexSort _ = ((IndexSort)obj); if (object.ReferenceEquals(this, obj)) return 0; else if (object.ReferenceEquals(null, obj)) return 1; else return this._tag - _._tag; }

    /// <summary>
    /// The hash is the tag itself (`Publisher` hashes to 0, `Topology` to 3), which stays
    /// consistent with tag-based equality.
    /// </summary>
    public int GetHashCode(System.Collections.IEqualityComparer comp) { return (this == null ? 0 : this._tag); }
    public sealed override int GetHashCode() { return this.GetHashCode(Microsoft.FSharp.Core.LanguagePrimitives.GenericEqualityComparer); }
    /// <summary>
    /// The comparer is not consulted; `Object.Equals` on the two boxed ints compares their values.
    /// </summary>
    public bool Equals(IndexSort obj, System.Collections.IEqualityComparer comp) { if (object.ReferenceEquals(this, obj)) return true; else if (object.ReferenceEquals(null, obj)) return false; else return System.Object.Equals(this._tag, obj._tag); }
    /// <summary>
    /// The `as` cast gives null for an object of another type, and the typed overload then returns
    /// false.
    /// </summary>
    public bool Equals(object obj, System.Collections.IEqualityComparer comp) { if (object.ReferenceEquals(this, obj)) return true; else if (obj is null) return false; else return ((this.Equals((obj as IndexSort), comp))); }

    public bool Equals(IndexSort obj) { if (object.ReferenceEquals(this, obj)) return true; else if (object.ReferenceEquals(null, obj)) return false; else return System.Object.Equals(this._tag, obj._tag); }
    public sealed override bool Equals(object obj) { if (object.ReferenceEquals(this, obj)) return true; else if (obj is null) return false; else return this.Equals((obj as IndexSort)); }
}

/// <summary>
/// Record pairing an optional sort key with a direction. A `None` sort means no key was chosen, and
/// `ToSortDescriptions` then produces entries only for level tag 1.
/// </summary>
[System.Serializable]
[Microsoft.FSharp.Core.CompilationMapping(Microsoft.FSharp.Core.SourceConstructFlags.RecordType)]
public sealed class IndexSortDescriptor :
System.IEquatable<IndexSortDescriptor>,
System.IComparable,
System.IComparable<IndexSortDescriptor>, 
System.Collections.IStructuralComparable, 
System.Collections.IStructuralEquatable
{
    /// <summary>
    /// A `None` option is held as null, which is why `ToSortDescriptions` tests `sort != null`
    /// before reading `Value`.
    /// </summary>
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    internal Microsoft.FSharp.Core.FSharpOption<IndexSort> sort;
    /// <summary>
    /// Applied unchanged to every `SortDescription` that `ToSortDescriptions` emits, so all keys of
    /// one level sort in the same direction.
    /// </summary>
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    internal System.ComponentModel.ListSortDirection direction;

    [Microsoft.FSharp.Core.CompilationMapping(Microsoft.FSharp.Core.SourceConstructFlags.Field, 0)]
    public Microsoft.FSharp.Core.FSharpOption<IndexSort> Sort { [System.Diagnostics.DebuggerNonUserCode] get { return this.sort; } }
    [Microsoft.FSharp.Core.CompilationMapping(Microsoft.FSharp.Core.SourceConstructFlags.Field, 1)]
    public System.ComponentModel.ListSortDirection Direction { [System.Diagnostics.DebuggerNonUserCode] get { return this.direction; } }

    [System.Diagnostics.CodeAnalysis.DynamicDependency(System.Diagnostics.CodeAnalysis.DynamicallyAccessedMemberTypes.PublicFields | System.Diagnostics.CodeAnalysis.DynamicallyAccessedMemberTypes.NonPublicFields | System.Diagnostics.CodeAnalysis.DynamicallyAccessedMemberTypes.PublicProperties | System.Diagnostics.CodeAnalysis.DynamicallyAccessedMemberTypes.NonPublicProperties, typeof(IndexSortDescriptor))]
    
    public IndexSortDescriptor(Microsoft.FSharp.Core.FSharpOption<IndexSort> sort, System.ComponentModel.ListSortDirection direction) { this.sort = sort; this.direction = direction; }

    public override string ToString() { return Microsoft.FSharp.Core.ExtraTopLevelOperators.PrintFormatToString<Microsoft.FSharp.Core.FSharpFunc<IndexSortDescriptor, System.String>>(new Microsoft.FSharp.Core.PrintfFormat<Microsoft.FSharp.Core.FSharpFunc<IndexSortDescriptor, System.String>, Microsoft.FSharp.Core.Unit, System.String, System.String, IndexSortDescriptor>("%+A")).Invoke(this); }
    
    /// <summary>
    /// Orders first by the optional sort using F# generic comparison of the option, then by
    /// direction. `ListSortDirection.Ascending` is 0 and `Descending` is 1, so with equal sorts
    /// `Sign(0 - 1)` = -1 puts ascending first.
    /// </summary>
    public int CompareTo(IndexSortDescriptor obj) { IndexSortDescriptor _ = this; if (object.ReferenceEquals(_, obj)) return 0; else if (object.ReferenceEquals(null, obj)) return 1; else { System.Collections.IComparer comp = Microsoft.FSharp.Core.LanguagePrimitives.GenericComparer; int c = Microsoft.FSharp.Core.LanguagePrimitives.HashCompare.GenericComparisonWithComparerIntrinsic<Microsoft.FSharp.Core.FSharpOption<IndexSort>>(comp, _.sort, obj.sort); if (c < 0) return c; else if (c > 0) return c; else { System.ComponentModel.ListSortDirection x = _.direction, y = obj.direction; return System.Math.Sign(((int)x) - ((int)y)); }} }
    public int CompareTo(object obj) { return this.CompareTo(((IndexSortDescriptor)obj)); }
    /// <summary>
    /// Same ordering as the typed overload, but the supplied comparer is passed down to compare the
    /// optional sort; a non-descriptor argument throws on the cast.
    /// </summary>
    public int CompareTo(object obj, System.Collections.IComparer comp) { IndexSortDescriptor _ = ((IndexSortDescriptor)obj); if (object.ReferenceEquals(this, obj)) return 0; else if (object.ReferenceEquals(null, obj)) return 1; else { int c = Microsoft.FSharp.Core.LanguagePrimitives.HashCompare.GenericComparisonWithComparerIntrinsic<Microsoft.FSharp.Core.FSharpOption<IndexSort>>(comp, this.sort, _.sort); if (c < 0) return c; else if (c > 0) return c; else { System.ComponentModel.ListSortDirection x = this.direction, y = _.direction; return System.Math.Sign(((int)x) - ((int)y)); }} }

    /// <summary>
    /// Mixes the fields in the order direction, then sort, each step being n = -1640531527 +
    /// (fieldHash + (n &lt;&lt; 6) + (n &gt;&gt; 2)). With `Ascending` (0) the first step gives n =
    /// -1640531527 + (0 + 0 + 0) = -1640531527. Changing the step order changes every hash value.
    /// </summary>
    public int GetHashCode(System.Collections.IEqualityComparer comp) { if (this == null) return 0; else { int n = 0; n = -1640531527 + (((int)this.direction) + ((n << 6) + (n >> 2))); n = -1640531527 + (Microsoft.FSharp.Core.LanguagePrimitives.HashCompare.GenericHashWithComparerIntrinsic<Microsoft.FSharp.Core.FSharpOption<IndexSort>>(comp, this.sort) + ((n << 6) + (n >> 2))); return n; }}
    public sealed override int GetHashCode() { return this.GetHashCode(Microsoft.FSharp.Core.LanguagePrimitives.GenericEqualityComparer); }
    /// <summary>
    /// Equal only when the optional sorts are equal under the given comparer and the directions
    /// match exactly.
    /// </summary>
    public bool Equals(IndexSortDescriptor obj, System.Collections.IEqualityComparer comp) { IndexSortDescriptor _ = this; if (object.ReferenceEquals(_, obj)) return true; else if (object.ReferenceEquals(null, obj)) return false; else if (Microsoft.FSharp.Core.LanguagePrimitives.HashCompare.GenericEqualityWithComparerIntrinsic<Microsoft.FSharp.Core.FSharpOption<IndexSort>>(comp, _.sort, obj.sort)) { System.ComponentModel.ListSortDirection y = _.direction, y_1 = obj.direction; return y == y_1; } else return false; }
    public bool Equals(object obj, System.Collections.IEqualityComparer comp) { if (object.ReferenceEquals(this, obj)) return true; else if (obj is null) return false; else return ((this.Equals((obj as IndexSortDescriptor), comp))); }
    /// <summary>
    /// Builds the sort list for one index level. Level tag 1 always yields a single "TypeSortOrder"
    /// entry, even when no sort is set. Level tag 2 maps Name, Id and Topology to "Name", "Id" and
    /// "TopologicalSortOrder", and Publisher yields nothing. Any other level tag uses the module
    /// properties, and Id yields nothing there. A `None` sort gives an empty list except at tag 1.
    /// </summary>
    public Microsoft.FSharp.Collections.FSharpList<System.ComponentModel.SortDescription> ToSortDescriptions(IndexLevel level, [Microsoft.FSharp.Core.OptionalArgument] Microsoft.FSharp.Core.FSharpOption<System.String> prefixPath)
    {
        // Gathers entries in the order they are added; `Close` turns them into an immutable F#
        // list, which is empty if nothing was added.
        Microsoft.FSharp.Core.CompilerServices.ListCollector<System.ComponentModel.SortDescription> collector = default(Microsoft.FSharp.Core.CompilerServices.ListCollector<System.ComponentModel.SortDescription>);
        // A missing prefix becomes "", so names are used bare. The prefix is joined with no
        // separator, so it must carry its own trailing dot, for example "Item." giving
        // "Item.Name".
        string path = (prefixPath == null ? "" : prefixPath.Value);
        switch (level.Tag)
        {
            // This level sorts only by the type order, whatever key was chosen, but still uses the
            // descriptor's direction.
            case 1:
                collector.Add(new System.ComponentModel.SortDescription((path + "TypeSortOrder"), this.direction));
                break;
            // Example: prefix "Item.", sort Id, `Descending` gives [SortDescription("Item.Id",
            // Descending)].
            case 2:
                if (this.sort != null)
                {
                    switch (this.sort.Value.Tag)
                    {
                        // Publisher (tag 0) has no case here, so choosing it at this level adds no
                        // entry.
                        case 1:
                            collector.Add(new System.ComponentModel.SortDescription((path + "Name"), this.direction));
                            break;
                        case 2:
                            collector.Add(new System.ComponentModel.SortDescription((path + "Id"), this.direction));
                            break;
                        case 3:
                            collector.Add(new System.ComponentModel.SortDescription((path + "TopologicalSortOrder"), this.direction));
                            break;
                    }
                }
                break;
            // Covers level tag 0 and any tag other than 1 or 2.
            default:
                if (this.sort != null)
                {
                    switch (this.sort.Value.Tag)
                    {
                        // Publisher sorts by publisher name first and then by module name, so
                        // modules from one publisher stay in name order; both entries share the
                        // same direction.
                        case 0:
                            collector.Add(new System.ComponentModel.SortDescription((path + "ModulePublisherName"), this.direction));
                            collector.Add(new System.ComponentModel.SortDescription((path + "ModuleName"), this.direction));
                            break;
                        case 1:
                            collector.Add(new System.ComponentModel.SortDescription((path + "ModuleName"), this.direction));
                            break;
                        // Id (tag 2) has no case at this level, so it produces an empty list.
                        case 3:
                            collector.Add(new System.ComponentModel.SortDescription((path + "ModuleSortOrder"), this.direction));
                            break;
                    }
                }
                break;
        }
        // Entries keep insertion order, and a `CollectionView` applies them as primary and then
        // secondary keys.
        return collector.Close();
    }
    /// <summary>
    /// Uses F# ER equality for the optional sort, then requires identical directions.
    /// </summary>
    public bool Equals(IndexSortDescriptor obj) { IndexSortDescriptor _ = this; if (object.ReferenceEquals(_, obj)) return true; else if (object.ReferenceEquals(null, obj)) return false; else if (Microsoft.FSharp.Core.LanguagePrimitives.HashCompare.GenericEqualityERIntrinsic<Microsoft.FSharp.Core.FSharpOption<IndexSort>>(_.sort, obj.sort)) { System.ComponentModel.ListSortDirection y = _.direction, y_1 = obj.direction; return y == y_1; } else return false; }
    public sealed override bool Equals(object obj) { if (object.ReferenceEquals(this, obj)) return true; else if (obj is null) return false; else return this.Equals((obj as IndexSortDescriptor)); }
}

/// <summary>
/// Record tying an index level to the sort settings used at that level. Comparison, equality and
/// hashing call methods on `level` and `sort` directly, so both fields must be non-null whenever
/// instances are compared or hashed.
/// </summary>
[System.Serializable]
[Microsoft.FSharp.Core.CompilationMapping(Microsoft.FSharp.Core.SourceConstructFlags.RecordType)]
public sealed class IndexLevelDescriptor :
System.IEquatable<IndexLevelDescriptor>,
System.IComparable,
System.IComparable<IndexLevelDescriptor>, 
System.Collections.IStructuralComparable, 
System.Collections.IStructuralEquatable
{
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    internal IndexLevel level;
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    internal IndexSortDescriptor sort;

    [Microsoft.FSharp.Core.CompilationMapping(Microsoft.FSharp.Core.SourceConstructFlags.Field, 0)]
    public IndexLevel Level { [System.Diagnostics.DebuggerNonUserCode] get { return this.level; } }
    [Microsoft.FSharp.Core.CompilationMapping(Microsoft.FSharp.Core.SourceConstructFlags.Field, 1)]
    public IndexSortDescriptor Sort { [System.Diagnostics.DebuggerNonUserCode] get { return this.sort; } }

    [System.Diagnostics.CodeAnalysis.DynamicDependency(System.Diagnostics.CodeAnalysis.DynamicallyAccessedMemberTypes.PublicFields | System.Diagnostics.CodeAnalysis.DynamicallyAccessedMemberTypes.NonPublicFields | System.Diagnostics.CodeAnalysis.DynamicallyAccessedMemberTypes.PublicProperties | System.Diagnostics.CodeAnalysis.DynamicallyAccessedMemberTypes.NonPublicProperties, typeof(IndexLevelDescriptor))]
    
    public IndexLevelDescriptor(IndexLevel level, IndexSortDescriptor sort) { this.level = level; this.sort = sort; }

    public override string ToString() { return Microsoft.FSharp.Core.ExtraTopLevelOperators.PrintFormatToString<Microsoft.FSharp.Core.FSharpFunc<IndexLevelDescriptor, System.String>>(new Microsoft.FSharp.Core.PrintfFormat<Microsoft.FSharp.Core.FSharpFunc<IndexLevelDescriptor, System.String>, Microsoft.FSharp.Core.Unit, System.String, System.String, IndexLevelDescriptor>("%+A")).Invoke(this); }
    
    /// <summary>
    /// Orders by level first and compares the sort descriptors only when the levels tie, using F#
    /// generic comparison for both.
    /// </summary>
    public int CompareTo(IndexLevelDescriptor obj) { IndexLevelDescriptor _ = this; if (object.ReferenceEquals(_, obj)) return 0; else if (object.ReferenceEquals(null, obj)) return 1; else { System.Collections.IComparer comp; IndexLevel x = _.level, y; int c; comp = Microsoft.FSharp.Core.LanguagePrimitives.GenericComparer; y = obj.level; c = x.CompareTo(y, comp); if (c < 0) return c; else if (c > 0) return c; else { System.Collections.IComparer comp_1; IndexSortDescriptor x_1 = _.sort, y_1; int c_1; comp_1 = Microsoft.FSharp.Core.LanguagePrimitives.GenericComparer; y_1 = obj.sort; c_1 = x_1.CompareTo(y_1, comp_1); if (c_1 < 0) return c_1; else if (c_1 > 0) return c_1; else return  0 ;}} }
    public int CompareTo(object obj) { return this.CompareTo(((IndexLevelDescriptor)obj)); }
    /// <summary>
    /// Like the typed overload, but passes the supplied comparer to both fields.
    /// </summary>
    public int CompareTo(object obj, System.Collections.IComparer comp) { IndexLevelDescriptor _ = ((IndexLevelDescriptor)obj); if (object.ReferenceEquals(this, obj)) return 0; else if (object.ReferenceEquals(null, obj)) return 1; else { int c; c = this.level.CompareTo(_.level, comp); if (c < 0) return c; else if (c > 0) return c; else { int c_1; c_1 = this.sort.CompareTo(_.sort, comp); if (c_1 < 0) return c_1; else if (c_1 > 0) return c_1; else return  0 ;}} }

    /// <summary>
    /// Combines `sort` before `level`, the reverse of the field order, with the same mixing step as
    /// `IndexSortDescriptor`. Keep this order if hash values must stay stable.
    /// </summary>
    public int GetHashCode(System.Collections.IEqualityComparer comp) { if (this == null) return 0; else { int n = 0; n = -1640531527 + (this.sort.GetHashCode(comp) + ((n << 6) + (n >> 2))); n = -1640531527 + (this.level.GetHashCode(comp) + ((n << 6) + (n >> 2))); return n; }}
    public sealed override int GetHashCode() { return this.GetHashCode(Microsoft.FSharp.Core.LanguagePrimitives.GenericEqualityComparer); }
    /// <summary>
    /// Levels must be equal under the comparer before the sort descriptors are checked.
    /// </summary>
    public bool Equals(IndexLevelDescriptor obj, System.Collections.IEqualityComparer comp) { IndexLevelDescriptor _ = this; if (object.ReferenceEquals(_, obj)) return true; else if (object.ReferenceEquals(null, obj)) return false; else if (_.level.Equals(obj.level, comp)) { return _.sort.Equals(obj.sort, comp); } else return false; }
    public bool Equals(object obj, System.Collections.IEqualityComparer comp) { if (object.ReferenceEquals(this, obj)) return true; else if (obj is null) return false; else return ((this.Equals((obj as IndexLevelDescriptor), comp))); }

    /// <summary>
    /// Uses the fields' typed `Equals`, so a null `level` in this instance throws and is not
    /// treated as unequal.
    /// </summary>
    public bool Equals(IndexLevelDescriptor obj) { IndexLevelDescriptor _ = this; if (object.ReferenceEquals(_, obj)) return true; else if (object.ReferenceEquals(null, obj)) return false; else if (_.level.Equals(obj.level)) return _.sort.Equals(obj.sort); else return false; }
    public sealed override bool Equals(object obj) { if (object.ReferenceEquals(this, obj)) return true; else if (obj is null) return false; else return this.Equals((obj as IndexLevelDescriptor)); }
}

/// <summary>
/// View model for one sort option in a level's choice list, holding the chosen key and the level
/// view model it belongs to.
/// </summary>
[System.Serializable]
[Microsoft.FSharp.Core.CompilationMapping(Microsoft.FSharp.Core.SourceConstructFlags.ObjectType)]
public class IndexSortViewModel : ViewModel
{
    /// <summary>
    /// Set from within the assembly; `Name` reads its tag, so it must be assigned before `Name` is
    /// read.
    /// </summary>
    internal IndexSort sort;
    internal IndexLevelViewModel level;

    /// <summary>
    /// Maps tags 0 to 2 to fixed labels, and every other tag, including 3, falls to "Topology".
    /// These labels are plain text, not the property names used by `ToSortDescriptions`.
    /// </summary>
    public string Name     { get     { switch(this.sort.Tag) { case 0: return "Publisher"; case 1: return "Name"; case 2: return "Id"; default: return "Topology"; }}}
}
