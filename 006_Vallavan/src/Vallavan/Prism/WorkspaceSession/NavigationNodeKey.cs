/*
 * Defines an immutable key that identifies a navigation node by its type and name, with equality,
 * hashing and ordering so it can act as a dictionary or sort key. Type is always compared first,
 * and Name only breaks ties, compared ordinally and case-sensitively. The overloads that take an
 * IComparer or IEqualityComparer pass it only to the type part, and the name part keeps ordinal
 * rules.
 */
using Microsoft.FSharp.Core;

namespace Vallavan.Prism.WorkspaceSession;

[System.Serializable, Microsoft.FSharp.Core.StructAttribute, Microsoft.FSharp.Core.CompilationMapping(Microsoft.FSharp.Core.SourceConstructFlags.RecordType)]
public readonly struct NavigationNodeKey : System.IEquatable<NavigationNodeKey>, System.Collections.IStructuralEquatable, System.IComparable<NavigationNodeKey>, System.IComparable, System.Collections.IStructuralComparable
{
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    internal readonly NavigationNodeType _type;
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    internal readonly string _name;
    [Microsoft.FSharp.Core.CompilationMapping(Microsoft.FSharp.Core.SourceConstructFlags.Field, 0)]
    public NavigationNodeType Type
    {
        [System.Diagnostics.DebuggerNonUserCode] get => _type;
    }
    [Microsoft.FSharp.Core.CompilationMapping(Microsoft.FSharp.Core.SourceConstructFlags.Field, 1)]
    public string Name
    {
        [System.Diagnostics.DebuggerNonUserCode] get => _name;
    }

    [System.Diagnostics.CodeAnalysis.DynamicDependency(System.Diagnostics.CodeAnalysis.DynamicallyAccessedMemberTypes.PublicFields | System.Diagnostics.CodeAnalysis.DynamicallyAccessedMemberTypes.NonPublicFields | System.Diagnostics.CodeAnalysis.DynamicallyAccessedMemberTypes.PublicProperties | System.Diagnostics.CodeAnalysis.DynamicallyAccessedMemberTypes.NonPublicProperties, typeof(NavigationNodeKey))]
    public NavigationNodeKey(NavigationNodeType type, string name) => (_type, _name) = (type, name);
    public override string ToString() => ExtraTopLevelOperators.PrintFormatToString<FSharpFunc<NavigationNodeKey, string>>(new PrintfFormat<FSharpFunc<NavigationNodeKey, string>, Unit, string, string, NavigationNodeKey>("%+A")).Invoke(this);
    public int CompareTo(NavigationNodeKey obj)
    {
        int num;
        // Orders by node type first, and a nonzero result settles the order without looking at the
        // name.
        num = _type.CompareTo((object)obj._type, LanguagePrimitives.GenericComparer);
        if (num < 0)
        {
            return num;
        }

        if (num > 0)
        {
            return num;
        }

        // The name decides only when the types are equal, by ordinal character codes, so "B" sorts
        // before "a" and a null name sorts before any non-null one.
        return string.CompareOrdinal(_name, obj._name);
    }
    /// <summary>
    /// Unboxes without a type check, so a null or non-key argument throws instead of returning a
    /// result.
    /// </summary>
    public int CompareTo(object obj) => CompareTo((NavigationNodeKey)obj);
    public int CompareTo(object obj, System.Collections.IComparer comp)
    {
        NavigationNodeKey navigationNodeKey;
        int num;
        navigationNodeKey = (NavigationNodeKey)obj;
        // The supplied comparer reaches only the type comparison, and the name below stays ordinal
        // whatever comp is.
        num = _type.CompareTo((object)navigationNodeKey._type, comp);
        if (num < 0)
        {
            return num;
        }

        if (num > 0)
        {
            return num;
        }

        return string.CompareOrdinal(_name, navigationNodeKey._name);
    }
    public int GetHashCode(System.Collections.IEqualityComparer comp)
    {
        int num;
        int num2;
        int num3;
        num = 0;
        num2 = -1640531527;
        // A null name hashes to 0, so the next step leaves num equal to the constant when Name is
        // null.
        num3 = (((object)_name == null) ? 0 : ((object)_name).GetHashCode());
        num = num2 + (num3 + ((num << 6) + (num >> 2)));
        // Folds the type hash into the running value along with the value shifted left by 6 and
        // right by 2, so both fields affect the result.
        num = -1640531527 + (_type.GetHashCode(comp) + ((num << 6) + (num >> 2)));
        return num;
    }
    public override int GetHashCode() => GetHashCode(LanguagePrimitives.GenericEqualityComparer);
    public bool Equals(NavigationNodeKey obj, System.Collections.IEqualityComparer comp)
    {
        NavigationNodeType navigationNodeType;
        NavigationNodeType navigationNodeType2;
        navigationNodeType = _type;
        navigationNodeType2 = obj._type;
        if (navigationNodeType.Equals(navigationNodeType2, comp))
        {
            // Name equality is ordinal and case-sensitive, so keys that differ only in letter case
            // are unequal here, while NavigationNodeKeyEqualityComparer treats them as equal.
            return string.Equals(_name, obj._name);
        }

        return false;
    }
    public bool Equals(object obj, System.Collections.IEqualityComparer comp)
    {
        // Any non-key object, including null, is simply unequal rather than an error.
        if (obj is NavigationNodeKey)
        {
            NavigationNodeKey other;
            other = (NavigationNodeKey)obj;
            return Equals(other, comp);
        }

        return false;
    }
    public bool Equals(NavigationNodeKey obj)
    {
        if (_type.Equals(obj._type))
        {
            return string.Equals(_name, obj._name);
        }

        return false;
    }
    public override bool Equals(object obj)
    {
        if (obj is NavigationNodeKey)
        {
            return Equals((NavigationNodeKey)obj);
        }

        return false;
    }
}
