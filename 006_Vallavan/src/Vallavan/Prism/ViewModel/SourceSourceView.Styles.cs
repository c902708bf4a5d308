using Microsoft.FSharp.Core;
using System;
using System.Collections;

namespace Vallavan.Prism.ViewModel;

/// <summary>
/// Specifies the sorting of a table by an index like "Module_TopologicalSortOrder"
/// </summary>
[Serializable]
[System.Runtime.InteropServices.StructLayout(System.Runtime.InteropServices.LayoutKind.Auto, CharSet = System.Runtime.InteropServices.CharSet.Auto)]
[RequireQualifiedAccess]
[System.Diagnostics.DebuggerDisplay("{__DebugDisplay(),nq}")]
[CompilationMapping(SourceConstructFlags.SumType)]
public sealed class ObjectIndexSort : 
    IEquatable<ObjectIndexSort>, 
    IComparable, 
    IComparable<ObjectIndexSort>, 
    IStructuralEquatable, 
    IStructuralComparable
{
    /// <summary>
    /// The tag is the zero-based index of the case, and it is the only state. Equality, ordering
    /// and hashing all read this field alone.
    /// </summary>
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    internal readonly int _tag;
    /// <summary>
    /// There is one shared instance per case. The public static properties return these instances,
    /// so callers never construct values of their own.
    /// </summary>
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    internal static readonly ObjectIndexSort _unique_Publisher = new ObjectIndexSort(0);
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    internal static readonly ObjectIndexSort _unique_Name = new ObjectIndexSort(1);
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    internal static readonly ObjectIndexSort _unique_Id = new ObjectIndexSort(2);
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    internal static readonly ObjectIndexSort _unique_Topology = new ObjectIndexSort(3);
    /// <summary>
    /// The DynamicDependency attribute keeps the fields, properties and nested types of this type
    /// from being trimmed. F# printing and reflection over union cases need them at run time.
    /// </summary>
    [global::System.Diagnostics.CodeAnalysis.DynamicDependency(global::System.Diagnostics.CodeAnalysis.DynamicallyAccessedMemberTypes.PublicFields | global::System.Diagnostics.CodeAnalysis.DynamicallyAccessedMemberTypes.NonPublicFields | global::System.Diagnostics.CodeAnalysis.DynamicallyAccessedMemberTypes.PublicNestedTypes | global::System.Diagnostics.CodeAnalysis.DynamicallyAccessedMemberTypes.NonPublicNestedTypes | global::System.Diagnostics.CodeAnalysis.DynamicallyAccessedMemberTypes.PublicProperties | global::System.Diagnostics.CodeAnalysis.DynamicallyAccessedMemberTypes.NonPublicProperties, typeof(global::Vallavan.Prism.ViewModel.ObjectIndexSort))]
    [System.Diagnostics.DebuggerNonUserCode]
    internal ObjectIndexSort(int tag)
    {
        // The constructor does not check the tag. A value outside 0..3 would match no Is property,
        // yet it would still compare and hash by its number.
        _tag = tag;
    }
    /// <summary>
    /// Returns the object ordered by its publisher license and object type
    /// e.g. Microsoft.Table.Table.json
    /// </summary>
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    [System.Diagnostics.DebuggerNonUserCode]
    public static ObjectIndexSort Publisher
    {
        [CompilationMapping(SourceConstructFlags.UnionCase, 0), System.Diagnostics.DebuggerNonUserCode]
        get
        {
            return _unique_Publisher;
        }
    }
    /// <summary>Tests if this value is Publisher.</summary>
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    [System.Diagnostics.DebuggerNonUserCode]
    public bool IsPublisher
    {
        [System.Diagnostics.DebuggerNonUserCode]
        get
        {
            // Case tests read Tag, never reference identity. They therefore stay correct for any
            // instance that carries the matching tag.
            return Tag == 0;
        }
    }
    /// <summary>
    /// Returns the object ordered by its name.
    /// e.g. table.json
    /// </summary>
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    [System.Diagnostics.DebuggerNonUserCode]
    public static ObjectIndexSort Name
    {
        [CompilationMapping(SourceConstructFlags.UnionCase, 1), System.Diagnostics.DebuggerNonUserCode]
        get
        {
            return _unique_Name;
        }
    }
    /// <summary>Tests if this value is Name.</summary>
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    [System.Diagnostics.DebuggerNonUserCode]
    public bool IsName
    {
        [System.Diagnostics.DebuggerNonUserCode]
        get
        {
            return Tag == 1;
        }
    }
    /// <summary>
    /// Returns the object ordered by its numeric identifier
    /// e.g. 1.json
    /// </summary>
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    [System.Diagnostics.DebuggerNonUserCode]
    public static ObjectIndexSort Id
    {
        [CompilationMapping(SourceConstructFlags.UnionCase, 2), System.Diagnostics.DebuggerNonUserCode]
        get
        {
            return _unique_Id;
        }
    }
    /// <summary>Tests if this value is Id.</summary>
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    [System.Diagnostics.DebuggerNonUserCode]
    public bool IsId
    {
        [System.Diagnostics.DebuggerNonUserCode]
        get
        {
            return Tag == 2;
        }
    }
    /// <summary>
    /// Returns the object ordered by its refrence within the dependency graph
    /// e.g. Microsoft.Base.dll
    /// </summary>
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    [System.Diagnostics.DebuggerNonUserCode]
    public static ObjectIndexSort Topology
    {
        [CompilationMapping(SourceConstructFlags.UnionCase, 3), System.Diagnostics.DebuggerNonUserCode]
        get
        {
            return _unique_Topology;
        }
    }
    /// <summary>Tests if this value is Topology.</summary>
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    [System.Diagnostics.DebuggerNonUserCode]
    public bool IsTopology
    {
        [System.Diagnostics.DebuggerNonUserCode]
        get
        {
            return Tag == 3;
        }
    }
    /// <summary>Returns the tag of this value.</summary>
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    [System.Diagnostics.DebuggerNonUserCode]
    public int Tag
    {
        [System.Diagnostics.DebuggerNonUserCode]
        get
        {
            return _tag;
        }
    }
    /// <summary>Implements <see cref="T:System.IComparable`1" /> for this type.</summary>
    /// <param name="obj">The value to compare it to.</param>
    /// <returns>&lt; 0 if the first value is less, &gt; 0 if the second value is greater, 0 if they are equal.</returns>
    public int CompareTo(ObjectIndexSort obj)
    {
        // Callers may use `this != null` as in F# union code, so a null value can in principle
        // reach this method. The ordering puts null before any case: null against a case gives -1,
        // a case against null gives 1, and two nulls give 0.
        bool flag = this != null;
        if (flag)
        {
            bool flag2 = obj != null;
            bool flag3 = flag2;
            if (flag3)
            {
                int tag = _tag;
                int tag2 = obj._tag;
                bool flag4 = tag == tag2;
                bool flag5 = flag4;
                int result;
                if (flag5)
                {
                    result = 0;
                }
                else
                {
                    // Cases order by declaration position, because the tag is the case index.
                    // Publisher (0) sorts before Topology (3): 0 - 3 = -3. Tags stay within 0..3,
                    // so the subtraction cannot overflow. Reordering or inserting cases changes
                    // every sort order built on this comparison.
                    result = tag - tag2;
                }
                return result;
            }
            return 1;
        }
        bool flag6 = obj != null;
        bool flag7 = flag6;
        int result2;
        if (flag7)
        {
            result2 = -1;
        }
        else
        {
            result2 = 0;
        }
        return result2;
    }
    /// <summary>Implements <see cref="T:System.IComparable" /> for this type.</summary>
    /// <param name="obj">The value to compare it to.</param>
    /// <returns>&lt; 0 if the first value is less, &gt; 0 if the second value is greater, 0 if they are equal.</returns>
    public int CompareTo(object obj)
    {
        // A non-null argument of another type makes the cast throw InvalidCastException rather
        // than return a result. A null argument goes to the typed overload and compares as null.
        return CompareTo((ObjectIndexSort)obj);
    }
    /// <summary>Implements <see cref="M:System.Collections.IStructuralComparable.CompareTo(System.Object,System.Collections.IComparer)" /> for this type.</summary>
    /// <param name="obj">The value to compare it to.</param>
    /// <returns>&lt; 0 if the first value is less, &gt; 0 if the second value is greater, 0 if they are equal.</returns>
    public int CompareTo(object obj, IComparer comp)
    {
        // The comparer argument is never consulted, since a tag is an int with nothing further to
        // compare. The cast throws for any non-null argument that is not an ObjectIndexSort.
        ObjectIndexSort obj2 = (ObjectIndexSort)obj;
        bool flag = this != null;
        if (flag)
        {
            bool flag2 = (ObjectIndexSort)obj != null;
            bool flag3 = flag2;
            if (flag3)
            {
                int tag = _tag;
                int tag2 = obj2._tag;
                bool flag4 = tag == tag2;
                bool flag5 = flag4;
                int result;
                if (flag5)
                {
                    result = 0;
                }
                else
                {
                    // This gives the same ordering as the typed CompareTo, so the structural and
                    // plain comparisons always agree.
                    result = tag - tag2;
                }
                return result;
            }
            return 1;
        }
        bool flag6 = (ObjectIndexSort)obj != null;
        bool flag7 = flag6;
        int result2;
        if (flag7)
        {
            result2 = -1;
        }
        else
        {
            result2 = 0;
        }
        return result2;
    }
    /// <summary>Implements <see cref="M:System.Collections.IStructuralEquatable.GetHashCode(System.Collections.IEqualityComparer)" /> for this type.</summary>
    /// <returns>A hash code.</returns>
    public int GetHashCode(IEqualityComparer comp)
    {
        bool flag = this != null;
        int result;
        if (flag)
        {
            // The hash is the case index itself, 0 to 3, so two equal values always hash alike.
            // Null hashes to 0, the same as Publisher, which is allowed because the two are
            // unequal only by Equals.
            result = _tag;
        }
        else
        {
            result = 0;
        }
        return result;
    }
    /// <summary>Implements <see cref="M:System.Object.GetHashCode" /> for this type.</summary>
    /// <returns>A hash code.</returns>
    public sealed override int GetHashCode()
    {
        // GetHashCode routes through the structural overload with the F# generic comparer, so
        // hashing matches F# structural equality.
        return GetHashCode(LanguagePrimitives.GenericEqualityComparer);
    }
    /// <summary>
    /// Tests structural equality with another value of this type.
    /// </summary>
    /// <param name="obj">Another value.</param>
    /// <param name="comp">Equality comparer on elements.</param>
    public bool Equals(ObjectIndexSort obj, IEqualityComparer comp)
    {
        bool flag = this != null;
        if (flag)
        {
            bool flag2 = obj != null;
            bool flag3 = flag2;
            if (flag3)
            {
                int tag = _tag;
                int tag2 = obj._tag;
                // Equality compares tags only. Each case has one shared instance, but code in this
                // assembly can call the internal constructor, so a fresh instance with the same
                // tag still counts as equal.
                bool result = tag == tag2;
                bool flag4 = result;
                return flag4;
            }
            return false;
        }
        // Two nulls are equal, and null never equals a case.
        bool flag5 = obj != null;
        bool flag6 = flag5;
        bool result2 = !flag6;
        return result2;
    }
    /// <summary>
    /// Tests structural equality with another value of this type.
    /// </summary>
    /// <param name="obj">Another value.</param>
    /// <param name="comp">Equality comparer on elements.</param>
    public bool Equals(object obj, IEqualityComparer comp)
    {
        ObjectIndexSort objA = this;
        // Any other type, or null, gives false here rather than throwing. This differs from
        // CompareTo(object), which casts and throws.
        ObjectIndexSort objB = obj as ObjectIndexSort;
        bool flag = objB != null;
        if (flag)
        {
            return objA.Equals(objB, comp);
        }
        return false;
    }
    /// <summary>Returns true if the value equals the other, using reference equality if applicable.</summary>
    /// <param name="obj">The value to compare it to.</param>
    /// <returns>True if they are equal.</returns>
    public bool Equals(ObjectIndexSort obj)
    {
        bool flag = this != null;
        if (flag)
        {
            bool flag2 = obj != null;
            bool flag3 = flag2;
            if (flag3)
            {
                int tag = _tag;
                int tag2 = obj._tag;
                bool result = tag == tag2;
                bool flag4 = result;
                return flag4;
            }
            return false;
        }
        bool flag5 = obj != null;
        bool flag6 = flag5;
        bool result2 = !flag6;
        return result2;
    }
    /// <summary>Returns true if the value equals the other, using reference equality if applicable.</summary>
    /// <param name="obj">The value to compare it to.</param>
    /// <returns>True if they are equal.</returns>
    public sealed override bool Equals(object obj)
    {
        // A value of another type, or null, is never equal. Equality with an ObjectIndexSort falls
        // through to tag comparison.
        ObjectIndexSort objA = obj as ObjectIndexSort;
        bool flag = objA != null;
        if (flag)
        {
            return Equals(objA);
        }
        return false;
    }
    [System.Runtime.CompilerServices.SpecialName]
    [System.Diagnostics.DebuggerNonUserCode]
    internal object __DebugDisplay()
    {
        // The debugger display uses F# %A structured printing, so a value shows up as its case
        // name, such as Publisher, and not as a tag number.
        return ExtraTopLevelOperators.PrintFormatToString<
            FSharpFunc<ObjectIndexSort, string>
        >(new PrintfFormat<
            FSharpFunc<ObjectIndexSort, string>, Unit, string, string, string
        >("%+0.8A")).Invoke(this);
    }
    /// <summary>
    /// Prints the value using structured formatting.
    /// </summary>
    /// <returns>The formatted value as a string.</returns>
    public override string ToString()
    {
        // The %+A format prints the value the way F# prints union values. Text that depends on
        // ToString therefore follows the case names, and renaming a case changes that text.
        return ExtraTopLevelOperators.PrintFormatToString<
            FSharpFunc<ObjectIndexSort, string>
        >(new PrintfFormat<
            FSharpFunc<ObjectIndexSort, string>, Unit, string, string, ObjectIndexSort
        >("%+A")).Invoke(this);
    }
}

/// <summary>Specifies sorting for an object in a table by a property.</summary>
[Serializable]
[System.Runtime.InteropServices.StructLayout(System.Runtime.InteropServices.LayoutKind.Auto, CharSet = System.Runtime.InteropServices.CharSet.Auto)]
[RequireQualifiedAccess]
[System.Diagnostics.DebuggerDisplay("{__DebugDisplay(),nq}")]
[CompilationMapping(SourceConstructFlags.SumType)]
public sealed class ObjectIndexProperty : 
    IEquatable<ObjectIndexProperty>, 
    IComparable, 
    IComparable<ObjectIndexProperty>, 
    IStructuralEquatable, 
    IStructuralComparable
{
    /// <summary>
    /// The tag is the case index from 0 to 8. It alone decides equality, ordering and hashing.
    /// </summary>
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    internal readonly int _tag;
    /// <summary>
    /// Each of the nine cases has a single shared instance, handed out by the matching static
    /// property.
    /// </summary>
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    internal static readonly ObjectIndexProperty _unique_Module_Publisher = new ObjectIndexProperty(0);
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    internal static readonly ObjectIndexProperty _unique_Module_Name = new ObjectIndexProperty(1);
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    internal static readonly ObjectIndexProperty _unique_Module_TopologicalSortOrder = new ObjectIndexProperty(2);
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    internal static readonly ObjectIndexProperty _unique_ObjectType_SortOrder = new ObjectIndexProperty(3);
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    internal static readonly ObjectIndexProperty _unique_Object_Name = new ObjectIndexProperty(4);
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    internal static readonly ObjectIndexProperty _unique_Object_Id = new ObjectIndexProperty(5);
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    internal static readonly ObjectIndexProperty _unique_Object_Type = new ObjectIndexProperty(6);
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    internal static readonly ObjectIndexProperty _unique_Object_Module = new ObjectIndexProperty(7);
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    internal static readonly ObjectIndexProperty _unique_Object_TopologicalSortOrder = new ObjectIndexProperty(8);
    /// <summary>
    /// This attribute keeps the union's members through trimming, so F# printing and reflection can
    /// still find them.
    /// </summary>
    [global::System.Diagnostics.CodeAnalysis.DynamicDependency(global::System.Diagnostics.CodeAnalysis.DynamicallyAccessedMemberTypes.PublicFields | global::System.Diagnostics.CodeAnalysis.DynamicallyAccessedMemberTypes.NonPublicFields | global::System.Diagnostics.CodeAnalysis.DynamicallyAccessedMemberTypes.PublicNestedTypes | global::System.Diagnostics.CodeAnalysis.DynamicallyAccessedMemberTypes.NonPublicNestedTypes | global::System.Diagnostics.CodeAnalysis.DynamicallyAccessedMemberTypes.PublicProperties | global::System.Diagnostics.CodeAnalysis.DynamicallyAccessedMemberTypes.NonPublicProperties, typeof(global::Vallavan.Prism.ViewModel.ObjectIndexProperty))]
    [System.Diagnostics.DebuggerNonUserCode]
    internal ObjectIndexProperty(int tag)
    {
        // The tag is stored unchecked. A tag outside 0..8 matches no case test, yet it still sorts
        // by its number.
        _tag = tag;
    }
    /// <summary>
    /// Returns an module by the alphanumeric ordering of the name
    /// of the lead publisher.
    /// </summary>
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    [System.Diagnostics.DebuggerNonUserCode]
    public static ObjectIndexProperty Module_Publisher
    {
        [CompilationMapping(SourceConstructFlags.UnionCase, 0), System.Diagnostics.DebuggerNonUserCode]
        get
        {
            return _unique_Module_Publisher;
        }
    }
    /// <summary>Tests if this value is Module_Publisher.</summary>
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    [System.Diagnostics.DebuggerNonUserCode]
    public bool IsModule_Publisher
    {
        [System.Diagnostics.DebuggerNonUserCode]
        get
        {
            return Tag == 0;
        }
    }
    /// <summary>
    /// Returns an module by the alphanumeric ordering of the module name.
    /// </summary>
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    [System.Diagnostics.DebuggerNonUserCode]
    public static ObjectIndexProperty Module_Name
    {
        [CompilationMapping(SourceConstructFlags.UnionCase, 1), System.Diagnostics.DebuggerNonUserCode]
        get
        {
            return _unique_Module_Name;
        }
    }
    /// <summary>Tests if this value is Module_Name.</summary>
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    [System.Diagnostics.DebuggerNonUserCode]
    public bool IsModule_Name
    {
        [System.Diagnostics.DebuggerNonUserCode]
        get
        {
            return Tag == 1;
        }
    }
    /// <summary>
    /// Returns an module by its toplogical order within a dependency graph.
    /// </summary>
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    [System.Diagnostics.DebuggerNonUserCode]
    public static ObjectIndexProperty Module_TopologicalSortOrder
    {
        [CompilationMapping(SourceConstructFlags.UnionCase, 2), System.Diagnostics.DebuggerNonUserCode]
        get
        {
            return _unique_Module_TopologicalSortOrder;
        }
    }
    /// <summary>Tests if this value is Module_TopologicalSortOrder.</summary>
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    [System.Diagnostics.DebuggerNonUserCode]
    public bool IsModule_TopologicalSortOrder
    {
        [System.Diagnostics.DebuggerNonUserCode]
        get
        {
            return Tag == 2;
        }
    }
    /// <summary>
    /// Returns an object by the canoncial order of its type name within its module.
    /// </summary>
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    [System.Diagnostics.DebuggerNonUserCode]
    public static ObjectIndexProperty ObjectType_SortOrder
    {
        [CompilationMapping(SourceConstructFlags.UnionCase, 3), System.Diagnostics.DebuggerNonUserCode]
        get
        {
            return _unique_ObjectType_SortOrder;
        }
    }
    /// <summary>Tests if this value is ObjectType_SortOrder.</summary>
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    [System.Diagnostics.DebuggerNonUserCode]
    public bool IsObjectType_SortOrder
    {
        [System.Diagnostics.DebuggerNonUserCode]
        get
        {
            return Tag == 3;
        }
    }
    /// <summary>
    /// Returns an object by the alphanumeric ordering of the object name.
    /// </summary>
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    [System.Diagnostics.DebuggerNonUserCode]
    public static ObjectIndexProperty Object_Name
    {
        [CompilationMapping(SourceConstructFlags.UnionCase, 4), System.Diagnostics.DebuggerNonUserCode]
        get
        {
            return _unique_Object_Name;
        }
    }
    /// <summary>Tests if this value is Object_Name.</summary>
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    [System.Diagnostics.DebuggerNonUserCode]
    public bool IsObject_Name
    {
        [System.Diagnostics.DebuggerNonUserCode]
        get
        {
            return Tag == 4;
        }
    }
    /// <summary>
    /// Returns an object by its numeric identifier, in an attribute, or from unique index.
    /// </summary>
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    [System.Diagnostics.DebuggerNonUserCode]
    public static ObjectIndexProperty Object_Id
    {
        [CompilationMapping(SourceConstructFlags.UnionCase, 5), System.Diagnostics.DebuggerNonUserCode]
        get
        {
            return _unique_Object_Id;
        }
    }
    /// <summary>Tests if this value is Object_Id.</summary>
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    [System.Diagnostics.DebuggerNonUserCode]
    public bool IsObject_Id
    {
        [System.Diagnostics.DebuggerNonUserCode]
        get
        {
            return Tag == 5;
        }
    }
    /// <summary>
    /// Returns an object by the canonical ordered type.
    /// </summary>
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    [System.Diagnostics.DebuggerNonUserCode]
    public static ObjectIndexProperty Object_Type
    {
        [CompilationMapping(SourceConstructFlags.UnionCase, 6), System.Diagnostics.DebuggerNonUserCode]
        get
        {
            return _unique_Object_Type;
        }
    }
    /// <summary>Tests if this value is Object_Type.</summary>
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    [System.Diagnostics.DebuggerNonUserCode]
    public bool IsObject_Type
    {
        [System.Diagnostics.DebuggerNonUserCode]
        get
        {
            return Tag == 6;
        }
    }
    /// <summary>
    /// Returns the object according to the module where it is defined.
    /// </summary>
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    [System.Diagnostics.DebuggerNonUserCode]
    public static ObjectIndexProperty Object_Module
    {
        [CompilationMapping(SourceConstructFlags.UnionCase, 7), System.Diagnostics.DebuggerNonUserCode]
        get
        {
            return _unique_Object_Module;
        }
    }
    /// <summary>Tests if this value is Object_Module.</summary>
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    [System.Diagnostics.DebuggerNonUserCode]
    public bool IsObject_Module
    {
        [System.Diagnostics.DebuggerNonUserCode]
        get
        {
            return Tag == 7;
        }
    }
    /// <summary>
    /// Returns the object according to the topological order of modules in the dependency graph.
    /// </summary>
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    [System.Diagnostics.DebuggerNonUserCode]
    public static ObjectIndexProperty Object_TopologicalSortOrder
    {
        [CompilationMapping(SourceConstructFlags.UnionCase, 8), System.Diagnostics.DebuggerNonUserCode]
        get
        {
            return _unique_Object_TopologicalSortOrder;
        }
    }
    /// <summary>Tests if this value is Object_TopologicalSortOrder.</summary>
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    [System.Diagnostics.DebuggerNonUserCode]
    public bool IsObject_TopologicalSortOrder
    {
        [System.Diagnostics.DebuggerNonUserCode]
        get
        {
            return Tag == 8;
        }
    }
    /// <summary>Returns the tag of this value.</summary>
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    [System.Diagnostics.DebuggerNonUserCode]
    public int Tag
    {
        [System.Diagnostics.DebuggerNonUserCode]
        get
        {
            return _tag;
        }
    }
    /// <summary>Implements <see cref="T:System.IComparable`1" /> for this type.</summary>
    /// <param name="obj">The value to compare it to.</param>
    /// <returns>&lt; 0 if the first value is less, &gt; 0 if the second value is greater, 0 if they are equal.</returns>
    public int CompareTo(ObjectIndexProperty obj)
    {
        // As with ObjectIndexSort, null sorts before every case, and two nulls compare as 0.
        bool flag = this != null;
        if (flag)
        {
            bool flag2 = obj != null;
            bool flag3 = flag2;
            if (flag3)
            {
                int tag = _tag;
                int tag2 = obj._tag;
                bool flag4 = tag == tag2;
                bool flag5 = flag4;
                int result;
                if (flag5)
                {
                    result = 0;
                }
                else
                {
                    // Property options order by case index from 0 to 8: Module_Publisher first and
                    // Object_TopologicalSortOrder last. For example, Object_Id (5) against
                    // ObjectType_SortOrder (3) gives 5 - 3 = 2. The tags are small, so the
                    // subtraction cannot overflow. Moving a case changes this order.
                    result = tag - tag2;
                }
                return result;
            }
            return 1;
        }
        bool flag6 = obj != null;
        bool flag7 = flag6;
        int result2;
        if (flag7)
        {
            result2 = -1;
        }
        else
        {
            result2 = 0;
        }
        return result2;
    }
    /// <summary>Implements <see cref="T:System.IComparable" /> for this type.</summary>
    /// <param name="obj">The value to compare it to.</param>
    /// <returns>&lt; 0 if the first value is less, &gt; 0 if the second value is greater, 0 if they are equal.</returns>
    public int CompareTo(object obj)
    {
        // A non-null argument of another type makes the cast throw InvalidCastException.
        return CompareTo((ObjectIndexProperty)obj);
    }
    /// <summary>Implements <see cref="M:System.Collections.IStructuralComparable.CompareTo(System.Object,System.Collections.IComparer)" /> for this type.</summary>
    /// <param name="obj">The value to compare it to.</param>
    /// <returns>&lt; 0 if the first value is less, &gt; 0 if the second value is greater, 0 if they are equal.</returns>
    public int CompareTo(object obj, IComparer comp)
    {
        // The comparer argument is not used, because only the int tag is compared.
        ObjectIndexProperty obj2 = (ObjectIndexProperty)obj;
        bool flag = this != null;
        if (flag)
        {
            bool flag2 = (ObjectIndexProperty)obj != null;
            bool flag3 = flag2;
            if (flag3)
            {
                int tag = _tag;
                int tag2 = obj2._tag;
                bool flag4 = tag == tag2;
                bool flag5 = flag4;
                int result;
                if (flag5)
                {
                    result = 0;
                }
                else
                {
                    result = tag - tag2;
                }
                return result;
            }
            return 1;
        }
        bool flag6 = (ObjectIndexProperty)obj != null;
        bool flag7 = flag6;
        int result2;
        if (flag7)
        {
            result2 = -1;
        }
        else
        {
            result2 = 0;
        }
        return result2;
    }
    /// <summary>Implements <see cref="M:System.Collections.IStructuralEquatable.GetHashCode(System.Collections.IEqualityComparer)" /> for this type.</summary>
    /// <returns>A hash code.</returns>
    public int GetHashCode(IEqualityComparer comp)
    {
        bool flag = this != null;
        int result;
        if (flag)
        {
            // The hash equals the tag, 0 to 8, so it is identical for equal values. Null also
            // hashes to 0, the same as Module_Publisher.
            result = _tag;
        }
        else
        {
            result = 0;
        }
        return result;
    }
    /// <summary>Implements <see cref="M:System.Object.GetHashCode" /> for this type.</summary>
    /// <returns>A hash code.</returns>
    public sealed override int GetHashCode()
    {
        return GetHashCode(LanguagePrimitives.GenericEqualityComparer);
    }
    /// <summary>
    /// Tests structural equality with another value of this type.
    /// </summary>
    /// <param name="obj">Another value.</param>
    /// <param name="comp">Equality comparer on elements.</param>
    public bool Equals(ObjectIndexProperty obj, IEqualityComparer comp)
    {
        bool flag = this != null;
        if (flag)
        {
            bool flag2 = obj != null;
            bool flag3 = flag2;
            if (flag3)
            {
                int tag = _tag;
                int tag2 = obj._tag;
                // Values are equal exactly when their tags match. The same-named case in
                // ObjectIndexSort is never equal, because the type test fails first.
                bool result = tag == tag2;
                bool flag4 = result;
                return flag4;
            }
            return false;
        }
        bool flag5 = obj != null;
        bool flag6 = flag5;
        bool result2 = !flag6;
        return result2;
    }
    /// <summary>
    /// Tests structural equality with another value of this type.
    /// </summary>
    /// <param name="obj">Another value.</param>
    /// <param name="comp">Equality comparer on elements.</param>
    public bool Equals(object obj, IEqualityComparer comp)
    {
        ObjectIndexProperty objA = this;
        // A mismatched type or null gives false without throwing.
        ObjectIndexProperty objB = obj as ObjectIndexProperty;
        bool flag = objB != null;
        if (flag)
        {
            return objA.Equals(objB, comp);
        }
        return false;
    }
    /// <summary>Returns true if the value equals the other, using reference equality if applicable.</summary>
    /// <param name="obj">The value to compare it to.</param>
    /// <returns>True if they are equal.</returns>
    public bool Equals(ObjectIndexProperty obj)
    {
        bool flag = this != null;
        if (flag)
        {
            bool flag2 = obj != null;
            bool flag3 = flag2;
            if (flag3)
            {
                int tag = _tag;
                int tag2 = obj._tag;
                bool result = tag == tag2;
                bool flag4 = result;
                return flag4;
            }
            return false;
        }
        bool flag5 = obj != null;
        bool flag6 = flag5;
        bool result2 = !flag6;
        return result2;
    }
    /// <summary>Returns true if the value equals the other, using reference equality if applicable.</summary>
    /// <param name="obj">The value to compare it to.</param>
    /// <returns>True if they are equal.</returns>
    public sealed override bool Equals(object obj)
    {
        // A different type or null is never equal, even when it carries the same tag number.
        ObjectIndexProperty objA = obj as ObjectIndexProperty;
        bool flag = objA != null;
        if (flag)
        {
            return Equals(objA);
        }
        return false;
    }
    [System.Runtime.CompilerServices.SpecialName]
    [System.Diagnostics.DebuggerNonUserCode]
    internal object __DebugDisplay()
    {
        // The debugger shows the F# case name, such as Object_Module.
        return ExtraTopLevelOperators.PrintFormatToString<
            FSharpFunc<ObjectIndexProperty, string>
        >(new PrintfFormat<
            FSharpFunc<ObjectIndexProperty, string>, Unit, string, string, string
        >("%+0.8A")).Invoke(this);
    }
    /// <summary>
    /// Prints the value using structured formatting.
    /// </summary>
    /// <returns>The formatted value as a string.</returns>
    public override string ToString()
    {
        // The printed text is the F# case name. Any text that depends on it changes whenever a
        // case is renamed.
        return ExtraTopLevelOperators.PrintFormatToString<
            FSharpFunc<ObjectIndexProperty, string>
        >(new PrintfFormat<
            FSharpFunc<ObjectIndexProperty, string>, Unit, string, string, ObjectIndexProperty
        >("%+A")).Invoke(this);
    }
}
