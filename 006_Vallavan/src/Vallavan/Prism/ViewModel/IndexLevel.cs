/*
 * Defines a closed set of three index levels, Module, Type and Object, as shared instances told
 * apart by an integer tag of 0, 1 or 2. Equality, hashing and ordering all look only at the tag,
 * so levels compare in declaration order: Module before Type before Object. ToGroupDescription
 * turns a level into a WPF grouping on a property path and gives none for Object. The type follows
 * the F# union shape, so F# code can match on its cases and print it with %A.
 */
using System;
using System.Collections;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

using Microsoft.FSharp.Core;

using static Microsoft.FSharp.Core.ExtraTopLevelOperators;

namespace Vallavan.Prism.ViewModel;

[Serializable]
[RequireQualifiedAccessAttribute]
[DebuggerDisplayAttribute("{__DebugDisplay(),nq}")]
public sealed class IndexLevel : IEquatable<IndexLevel>, IStructuralEquatable, IComparable<IndexLevel>, IComparable, IStructuralComparable
{
    /// <summary>
    /// Case number (0 Module, 1 Type, 2 Object); it is the only state and is what every comparison
    /// reads.
    /// </summary>
    [DebuggerBrowsableAttribute(DebuggerBrowsableState.Never)]
    internal readonly int _tag;

    /// <summary>
    /// One shared instance per case. The public Module, Type and Object properties return these, so
    /// reaching a case through them always gives the same reference.
    /// </summary>
    [DebuggerBrowsableAttribute(DebuggerBrowsableState.Never)]
    internal static readonly IndexLevel _unique_Module = new IndexLevel(0);

    [DebuggerBrowsableAttribute(DebuggerBrowsableState.Never)]
    internal static readonly IndexLevel _unique_Type = new IndexLevel(1);

    [DebuggerBrowsableAttribute(DebuggerBrowsableState.Never)]
    internal static readonly IndexLevel _unique_Object = new IndexLevel(2);
    
    /// <summary>
    /// The constructor is internal, so outside the assembly the cases can only be obtained through
    /// the static properties. The DynamicDependency attribute keeps this type's fields, properties
    /// and nested types when the assembly is trimmed.
    /// </summary>
    [DebuggerNonUserCodeAttribute]
    [DynamicDependencyAttribute(DynamicallyAccessedMemberTypes.PublicFields | DynamicallyAccessedMemberTypes.NonPublicFields | DynamicallyAccessedMemberTypes.PublicNestedTypes | DynamicallyAccessedMemberTypes.NonPublicNestedTypes | DynamicallyAccessedMemberTypes.PublicProperties | DynamicallyAccessedMemberTypes.NonPublicProperties, typeof(IndexLevel))]
    internal IndexLevel(int _tag)
    {
        this._tag = _tag;
    }

    [DebuggerBrowsableAttribute(DebuggerBrowsableState.Never)]
    [DebuggerNonUserCodeAttribute]
    public static IndexLevel Module
    {
        // Marks this getter as union case 0 for F# reflection and pattern matching.
        [CompilationMappingAttribute(SourceConstructFlags.UnionCase, 0)]
        get => _unique_Module;
    }
    [DebuggerBrowsableAttribute(DebuggerBrowsableState.Never)]
    [DebuggerNonUserCodeAttribute]
    public bool IsModule =>
        Tag == 0;

    [DebuggerBrowsableAttribute(DebuggerBrowsableState.Never)]
    [DebuggerNonUserCodeAttribute]
    public static IndexLevel Type
    {
        [CompilationMappingAttribute(SourceConstructFlags.UnionCase, 1)]
        get => _unique_Type;
    }
    [DebuggerBrowsableAttribute(DebuggerBrowsableState.Never)]
    [DebuggerNonUserCodeAttribute]
    public bool IsType =>
        Tag == 1;

    [DebuggerBrowsableAttribute(DebuggerBrowsableState.Never)]
    [DebuggerNonUserCodeAttribute]
    public static IndexLevel Object
    {
        [CompilationMappingAttribute(SourceConstructFlags.UnionCase, 2)]
        get => _unique_Object;
    }

    [DebuggerBrowsableAttribute(DebuggerBrowsableState.Never)]
    [DebuggerNonUserCodeAttribute]
    public bool IsObject =>
        Tag == 2;
    [DebuggerBrowsableAttribute(DebuggerBrowsableState.Never)]
    [DebuggerNonUserCodeAttribute]
    public int Tag => _tag;

    [SpecialName]
    [DebuggerNonUserCodeAttribute]
    internal object __DebugDisplay()
    {
        return PrintFormatToString(
            new PrintfFormat<FSharpFunc<IndexLevel, string>, Unit, string, string, string>("%+0.8A"))
            .Invoke(this);
    }

    /// <summary>
    /// For example, Type prints as "IndexLevel { Tag = 1 }".
    /// </summary>
    public override string ToString()
    {
        return "IndexLevel { Tag = " + Tag + " }";
    }
    /// <summary>
    /// Orders by tag, so Module &lt; Type &lt; Object, and a null argument gives 1. For example,
    /// Object.CompareTo(Module) compares tags 2 and 0 and returns 1.
    /// </summary>
    public int CompareTo(IndexLevel obj)
    {
        if (object.ReferenceEquals(this, obj))
        {
            return 0;
        }
        else
        {
            if (this is null)
            {
                return -1;
            }
            else
            {
                if (obj is null)
                {
                    return 1;
                }
                else
                {
                    int tag = _tag;
                    int tag2 = obj._tag;
                    if (tag == tag2)
                    {
                        return 0;
                    }
                    else
                    {
                        return tag < tag2 ? -1 : 1;
                    }
                }
            }
        }
    }
    /// <summary>
    /// Casts directly, so an argument that is not an IndexLevel throws InvalidCastException instead
    /// of returning a result.
    /// </summary>
    public int CompareTo(object obj)
    {
        return CompareTo((IndexLevel)obj);
    }
    /// <summary>
    /// Same tag ordering as the typed overload; the comparer argument is not consulted.
    /// </summary>
    public int CompareTo(object obj, IComparer comp)
    {
        IndexLevel obj2 = (IndexLevel)obj;
        if (object.ReferenceEquals(this, obj))
        {
            return 0;
        }
        else
        {
            if (this is null)
            {
                return -1;
            }
            else
            {
                if (obj is null)
                {
                    return 1;
                }
                else
                {
                    int tag = _tag;
                    int tag2 = obj2._tag;
                    if (tag == tag2)
                    {
                        return 0;
                    }
                    else
                    {
                        return tag < tag2 ? -1 : 1;
                    }
                }
            }
        }
    }
    /// <summary>
    /// The hash is the tag itself (0, 1 or 2), which matches the tag-based Equals; the comparer is
    /// not used.
    /// </summary>
    public int GetHashCode(IEqualityComparer comp)
    {
        if (this is null)
        {
            return 0;
        }
        else
        {
            int tag = _tag;
            return tag;
        }
    }
    /// <summary>
    /// Goes through the comparer overload with the F# generic equality comparer, so both overloads
    /// give the same value.
    /// </summary>
    public sealed override int GetHashCode()
    {
        return this.GetHashCode(LanguagePrimitives.GenericEqualityComparer);
    }
    /// <summary>
    /// Equal exactly when the tags match; a null argument is never equal to a level.
    /// </summary>
    public bool Equals(IndexLevel obj, IEqualityComparer comp)
    {
        if (object.ReferenceEquals(this, obj))
        {
            return true;
        }
        else
        {
            if (this is null)
            {
                return false;
            }
            else
            {
                if (obj is null)
                {
                    return false;
                }
                else
                {
                    int tag = _tag;
                    int tag2 = obj._tag;
                    bool retval = tag == tag2;
                    return retval;
                }
            }
        }
    }
    /// <summary>
    /// Any object that is not an IndexLevel, null included, gives false.
    /// </summary>
    public bool Equals(object obj, IEqualityComparer comp)
    {
        if (obj is IndexLevel)
        {
            return Equals((IndexLevel)obj, comp);
        }
        else
        {
            return false;
        }
    }
    /// <summary>
    /// Module, and any other unexpected tag, groups on "Module", and Type groups on
    /// "ObjectTypeView", each with prefixPath in front when one is given: a prefix of "Node." with
    /// Type gives "Node.ObjectTypeView". Object returns null, the F# None, meaning no grouping.
    /// </summary>
    public FSharpOption<System.Windows.Data.PropertyGroupDescription> ToGroupDescription([Optional] FSharpOption<string> prefixPath)
    {
        // A null option means no prefix, so the bare property name is used.
        var prefix_path = prefixPath is null ? "" : prefixPath.Value;
        switch (this.Tag) {
        case 1: // Type
            return FSharpOption<System.Windows.Data.PropertyGroupDescription>.Some(new System.Windows.Data.PropertyGroupDescription($"{prefix_path}ObjectTypeView"));
        case 2: // Object
            return null;
        case 0: // Module
        default:
            return FSharpOption<System.Windows.Data.PropertyGroupDescription>.Some(new System.Windows.Data.PropertyGroupDescription($"{prefix_path}Module"));
        }
    }
    public bool Equals(IndexLevel obj)
    {
        if (object.ReferenceEquals(this, obj))
        {
            return true;
        }
        else
        {
            if (this is null)
            {
                return false;
            }
            else
            {
                if (obj is null)
                {
                    return false;
                }
                else
                {
                    int tag = _tag;
                    int tag2 = obj._tag;
                    bool retval = tag == tag2;
                    return retval;
                }
            }
        }
    }
    /// <summary>
    /// Uses an as-cast, so null or another type gives false instead of throwing.
    /// </summary>
    public sealed override bool Equals(object obj)
    {
        IndexLevel obj2 = obj as IndexLevel;
        if (!(obj2 is null))
        {
            return Equals(obj2);
        }
        else
        {
            return false;
        }
    }
}
