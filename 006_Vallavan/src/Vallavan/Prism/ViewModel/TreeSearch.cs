/*
 * A two-case value, Top or Recurse, kept as a struct holding only an integer tag (0 for Top, 1 for
 * Recurse). Equality, hashing and ordering look at the tag alone, so Top sorts before Recurse and
 * the comparer arguments go unused. Its text forms go through F# structured formatting.
 */
namespace Vallavan.Prism.ViewModel
{

[Microsoft.FSharp.Core.CompilationMapping(Microsoft.FSharp.Core.SourceConstructFlags.SumType)]
[System.Serializable]
[Microsoft.FSharp.Core.StructAttribute()]
[Microsoft.FSharp.Core.RequireQualifiedAccessAttribute()]
[System.Diagnostics.DebuggerDisplay("{__DebugDisplay(),nq}")]
public struct TreeSearch : System.IEquatable<TreeSearch>,
                           System.Collections.IStructuralEquatable,
                           System.IComparable<TreeSearch>,
                           System.IComparable,
                           System.Collections.IStructuralComparable
{
    /// <summary>
    /// The whole state; default(TreeSearch) has tag 0 and so equals Top.
    /// </summary>
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    internal int _tag;

    [Microsoft.FSharp.Core.CompilationMapping(Microsoft.FSharp.Core.SourceConstructFlags.UnionCase, 0)]
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    public static TreeSearch Top
    {
        // Each read builds a fresh value, equal to any other Top since only the tag counts.
        [System.Diagnostics.DebuggerNonUserCode()]
        get => new TreeSearch(0);
    }

    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    public bool IsTop
    {
        [System.Diagnostics.DebuggerNonUserCode()]
        get => _tag == 0;
    }

    [Microsoft.FSharp.Core.CompilationMapping(Microsoft.FSharp.Core.SourceConstructFlags.UnionCase, 1)]
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    public static TreeSearch Recurse
    {
        [System.Diagnostics.DebuggerNonUserCode()]
        get => new TreeSearch(1);
    }

    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    public bool IsRecurse
    {
        [System.Diagnostics.DebuggerNonUserCode()]
        get => _tag == 1;
    }

    [System.Diagnostics.CodeAnalysis.DynamicDependency((System.Diagnostics.CodeAnalysis.DynamicallyAccessedMemberTypes.PublicFields |
                                                        System.Diagnostics.CodeAnalysis.DynamicallyAccessedMemberTypes.NonPublicFields |
                                                        System.Diagnostics.CodeAnalysis.DynamicallyAccessedMemberTypes.PublicProperties |
                                                        System.Diagnostics.CodeAnalysis.DynamicallyAccessedMemberTypes.NonPublicProperties),
                                                       typeof(TreeSearch))]
    [System.Diagnostics.DebuggerNonUserCode()]
    internal TreeSearch(int _tag) : this()
    {
        this._tag = _tag;
    }

    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    public int Tag
    {
        [System.Diagnostics.DebuggerNonUserCode()]
        get => _tag;
    }

    /// <summary>
    /// Text the debugger shows for the value, built with F# structured formatting.
    /// </summary>
    [System.Diagnostics.DebuggerNonUserCode()]
    [System.Runtime.CompilerServices.SpecialName()]
    /*+internal only */internal object __DebugDisplay() => Microsoft.FSharp.Core.ExtraTopLevelOperators.PrintFormatToString(
        new Microsoft.FSharp.Core.PrintfFormat<Microsoft.FSharp.Core.FSharpFunc<TreeSearch, string>, Microsoft.FSharp.Core.Unit, string, string,
                TreeSearch>("%+0.8A")).Invoke(this);

    /// <summary>
    /// Prints the case name through F# structured formatting.
    /// </summary>
    public override string ToString() => Microsoft.FSharp.Core.ExtraTopLevelOperators.PrintFormatToString(
        new Microsoft.FSharp.Core.PrintfFormat<Microsoft.FSharp.Core.FSharpFunc<TreeSearch, string>, Microsoft.FSharp.Core.Unit, string, string,
                TreeSearch>("%+A")).Invoke(this);

    public int CompareTo(TreeSearch obj)
    {
        // Compares tags: Top against Recurse gives -1, Recurse against Top gives 1, equal cases
        // give 0.
        int n1 = _tag, n2 = obj._tag;
        if (n1 == n2)
        {
            return 0;
        }

        if (n1 < n2)
        {
            return -1;
        }

        return 1;
    }

    /// <summary>
    /// The cast throws for an argument that is not a TreeSearch, null included.
    /// </summary>
    public int CompareTo(object obj) => CompareTo((TreeSearch)(obj));

    public int CompareTo(object obj, System.Collections.IComparer comp)
    {
        // Same ordering as the typed CompareTo; comp is ignored, and a non-TreeSearch argument
        // makes the cast throw.
        var otherTag = ((TreeSearch)obj)._tag;

        int n1 = _tag, n2 = otherTag;

        if (n1 == n2)
        {
            return 0;
        }

        if (n1 < n2)
        {
            return -1;
        }

        return 1;
    }

    /// <summary>
    /// The hash is the tag itself, 0 or 1, which agrees with Equals since equal values share a tag.
    /// </summary>
    public int GetHashCode(System.Collections.IEqualityComparer comp) => _tag;

    /// <summary>
    /// Gives the same hash as the comparer overload, since the tag alone decides it.
    /// </summary>
    public override int GetHashCode() => GetHashCode(comp: Microsoft.FSharp.Core.LanguagePrimitives.GenericEqualityComparer);

    public bool Equals(TreeSearch obj, System.Collections.IEqualityComparer comp)
    {
        return _tag == obj._tag;
    }

    public bool Equals(object obj, System.Collections.IEqualityComparer comp)
    {
        // Any object that is not a TreeSearch, null included, is unequal rather than an error.
        if (obj is TreeSearch treeSearch)
        {
            return Equals(treeSearch, comp);
        }

        return false;
    }

    public bool Equals(TreeSearch obj)
    {
        return _tag == obj._tag;
    }

    public override bool Equals(object obj)
    {
        if (obj is TreeSearch treeSearch)
        {
            return Equals(treeSearch);
        }

        return false;
    }
}

}
