/*
 * Defines two immutable, record-shaped containers for grouping items of type T along a path
 * hierarchy. PathGroup<T> is one tree node holding a name, a full name, its own members and an
 * ordered list of child nodes. PathGroups<T> is the top level, holding two flat member lists plus
 * a list of PathGroup<T> trees. Every field is set once by the constructor and exposed through a
 * read-only property. Equality and hashing are structural and cover the same fields, recursing
 * into child lists, so two values built from equal parts compare equal and hash alike.
 */
namespace Vallavan.Prism.ViewModel;
using System;
using Microsoft.FSharp.Core;

/// <summary>
/// One node in a tree of groups: Children nests further PathGroup&lt;T&gt; nodes of the same item
/// type, so a whole subtree is reachable from any node.
/// </summary>
[global::System.Serializable]
[global::Microsoft.FSharp.Core.CompilationMapping(global::Microsoft.FSharp.Core.SourceConstructFlags.RecordType)]
public sealed class PathGroup<T> : global::System.IEquatable<global::Vallavan.Prism.ViewModel.PathGroup<T>>, global::System.Collections.IStructuralEquatable
{
    [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
    internal string name;

    [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
    internal string fullName;

    [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
    internal global::System.Collections.Generic.IReadOnlyList<T> members;

    [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
    internal global::Microsoft.FSharp.Collections.FSharpList<global::Vallavan.Prism.ViewModel.PathGroup<T>> children;

    [global::Microsoft.FSharp.Core.CompilationMapping(global::Microsoft.FSharp.Core.SourceConstructFlags.Field, 0)]
    public string Name
    {
        [global::System.Diagnostics.DebuggerNonUserCode]
        get
        {
            return name;
        }
    }

    [global::Microsoft.FSharp.Core.CompilationMapping(global::Microsoft.FSharp.Core.SourceConstructFlags.Field, 1)]
    public string FullName
    {
        [global::System.Diagnostics.DebuggerNonUserCode]
        get
        {
            return fullName;
        }
    }

    [global::Microsoft.FSharp.Core.CompilationMapping(global::Microsoft.FSharp.Core.SourceConstructFlags.Field, 2)]
    public global::System.Collections.Generic.IReadOnlyList<T> Members
    {
        [global::System.Diagnostics.DebuggerNonUserCode]
        get
        {
            return members;
        }
    }

    [global::Microsoft.FSharp.Core.CompilationMapping(global::Microsoft.FSharp.Core.SourceConstructFlags.Field, 3)]
    public global::Microsoft.FSharp.Collections.FSharpList<global::Vallavan.Prism.ViewModel.PathGroup<T>> Children
    {
        [global::System.Diagnostics.DebuggerNonUserCode]
        get
        {
            return children;
        }
    }

    /// <summary>
    /// Stores the four arguments as given, without copying or validating them; a later change to a
    /// mutable members list shows through Members and changes this node's equality and hash.
    /// </summary>
    [global::System.Diagnostics.CodeAnalysis.DynamicDependency(global::System.Diagnostics.CodeAnalysis.DynamicallyAccessedMemberTypes.PublicFields | global::System.Diagnostics.CodeAnalysis.DynamicallyAccessedMemberTypes.NonPublicFields | global::System.Diagnostics.CodeAnalysis.DynamicallyAccessedMemberTypes.PublicProperties | global::System.Diagnostics.CodeAnalysis.DynamicallyAccessedMemberTypes.NonPublicProperties, typeof(global::Vallavan.Prism.ViewModel.PathGroup<>))]
    public PathGroup(string name, string fullName, global::System.Collections.Generic.IReadOnlyList<T> members, global::Microsoft.FSharp.Collections.FSharpList<global::Vallavan.Prism.ViewModel.PathGroup<T>> children)
    {
        this.name = name;
        this.fullName = fullName;
        this.members = members;
        this.children = children;
    }

    /// <summary>
    /// The "%+A" format prints the record structurally with field names, recursing into Members and
    /// Children, so output grows with the size of the subtree.
    /// </summary>
    public override string ToString()
    {
        return global::Microsoft.FSharp.Core.ExtraTopLevelOperators.PrintFormatToString<global::Microsoft.FSharp.Core.FSharpFunc<global::Vallavan.Prism.ViewModel.PathGroup<T>, string>>(new global::Microsoft.FSharp.Core.PrintfFormat<global::Microsoft.FSharp.Core.FSharpFunc<global::Vallavan.Prism.ViewModel.PathGroup<T>, string>, global::Microsoft.FSharp.Core.Unit, string, string, global::Vallavan.Prism.ViewModel.PathGroup<T>>("%+A")).Invoke(this);
    }

    /// <summary>
    /// Folds the field hashes in reverse declaration order (children, members, fullName, name) into
    /// one accumulator; each step adds the constant, the field hash and a shifted copy of the
    /// running value, so the order of fields affects the result.
    /// </summary>
    public int GetHashCode(global::System.Collections.IEqualityComparer comp)
    {
        if (this != null)
        {
            int num = 0;
            // With num starting at 0 both shifts are 0, so after this step num is just -1640531527
            // plus the children hash; for example a children hash of 10 gives -1640531517. Integer
            // overflow wraps silently in the default unchecked context.
            num = -1640531527 + (children.GetHashCode(comp) + ((num << 6) + (num >> 2)));
            num = -1640531527 + (global::Microsoft.FSharp.Core.LanguagePrimitives.HashCompare.GenericHashWithComparerIntrinsic<global::System.Collections.Generic.IReadOnlyList<T>>(comp, members) + ((num << 6) + (num >> 2)));
            // A null name or full name contributes 0 instead of throwing, matching Equals, which
            // treats two null strings as equal.
            global::System.Collections.Generic.IEqualityComparer<string> iequalityComparer = global::Microsoft.FSharp.Core.LanguagePrimitives.FastGenericEqualityComparer<string>();
            global::System.Collections.Generic.IEqualityComparer<string> iequalityComparer2 = iequalityComparer;
            string text = fullName;
            int num2;
            if (text != null)
            {
                num2 = iequalityComparer2.GetHashCode(text);
            }
            else
            {
                num2 = 0;
            }
            num = -1640531527 + (num2 + ((num << 6) + (num >> 2)));
            global::System.Collections.Generic.IEqualityComparer<string> iequalityComparer3 = global::Microsoft.FSharp.Core.LanguagePrimitives.FastGenericEqualityComparer<string>();
            global::System.Collections.Generic.IEqualityComparer<string> iequalityComparer4 = iequalityComparer3;
            text = name;
            int num3;
            if (text != null)
            {
                num3 = iequalityComparer4.GetHashCode(text);
            }
            else
            {
                num3 = 0;
            }
            num = -1640531527 + (num3 + ((num << 6) + (num >> 2)));
            return num;
        }
        return 0;
    }

    /// <summary>
    /// Uses the F# generic equality comparer so this hash agrees with Equals(PathGroup&lt;T&gt;);
    /// equal nodes must keep producing equal hashes for dictionary and set lookups to work.
    /// </summary>
    public sealed override int GetHashCode()
    {
        return GetHashCode(global::Microsoft.FSharp.Core.LanguagePrimitives.GenericEqualityComparer);
    }

    /// <summary>
    /// Checks cheap string fields first and stops at the first mismatch, so the members and the
    /// recursive children comparison run only when both names already match.
    /// </summary>
    public bool Equals(global::Vallavan.Prism.ViewModel.PathGroup<T> obj, global::System.Collections.IEqualityComparer comp)
    {
        if (this != null)
        {
            if (obj != null)
            {
                // Static String.Equals is an ordinal, case-sensitive comparison that accepts nulls
                // on either side, so "a" and "A" are different names.
                if (global::System.String.Equals(name, obj.name))
                {
                    if (global::System.String.Equals(fullName, obj.fullName))
                    {
                        // Uses the caller's comparer, so structural comparison through
                        // IStructuralEquatable can change how the members of type T are compared.
                        if (global::Microsoft.FSharp.Core.LanguagePrimitives.HashCompare.GenericEqualityWithComparerIntrinsic<global::System.Collections.Generic.IReadOnlyList<T>>(comp, members, obj.members))
                        {
                            global::Microsoft.FSharp.Collections.FSharpList<global::Vallavan.Prism.ViewModel.PathGroup<T>> fsharpList = children;
                            global::Microsoft.FSharp.Collections.FSharpList<global::Vallavan.Prism.ViewModel.PathGroup<T>> fsharpList2 = obj.children;
                            // FSharpList compares element by element with the same comparer, which
                            // calls back into this method for each child, recursing through the
                            // whole subtree.
                            return fsharpList.Equals(fsharpList2, comp);
                        }
                        return false;
                    }
                    return false;
                }
                return false;
            }
            return false;
        }
        return obj == null;
    }

    /// <summary>
    /// Returns false for null or for any object that is not a PathGroup&lt;T&gt; of the same T,
    /// before any field is compared.
    /// </summary>
    public bool Equals(object obj, global::System.Collections.IEqualityComparer comp)
    {
        global::Vallavan.Prism.ViewModel.PathGroup<T> prismViewModelPathGroup = this;
        global::Vallavan.Prism.ViewModel.PathGroup<T> prismViewModelPathGroup2 = obj as global::Vallavan.Prism.ViewModel.PathGroup<T>;
        if (prismViewModelPathGroup2 != null)
        {
            return prismViewModelPathGroup.Equals(prismViewModelPathGroup2, comp);
        }
        return false;
    }

    /// <summary>
    /// Same field order as the comparer overload, but uses F# equivalence-relation equality, under
    /// which a floating-point NaN equals itself.
    /// </summary>
    public bool Equals(global::Vallavan.Prism.ViewModel.PathGroup<T> obj)
    {
        if (this != null)
        {
            if (obj != null)
            {
                if (global::System.String.Equals(name, obj.name))
                {
                    if (global::System.String.Equals(fullName, obj.fullName))
                    {
                        if (global::Microsoft.FSharp.Core.LanguagePrimitives.HashCompare.GenericEqualityERIntrinsic<global::System.Collections.Generic.IReadOnlyList<T>>(members, obj.members))
                        {
                            // Recurses into each child node through this same overload, so two
                            // trees are equal only if they have the same shape and child order.
                            return global::Microsoft.FSharp.Core.LanguagePrimitives.HashCompare.GenericEqualityERIntrinsic<global::Microsoft.FSharp.Collections.FSharpList<global::Vallavan.Prism.ViewModel.PathGroup<T>>>(children, obj.children);
                        }
                        return false;
                    }
                    return false;
                }
                return false;
            }
            return false;
        }
        return obj == null;
    }

    /// <summary>
    /// A PathGroup&lt;int&gt; never equals a PathGroup&lt;string&gt;, even with equal names,
    /// because the type test fails first.
    /// </summary>
    public sealed override bool Equals(object obj)
    {
        global::Vallavan.Prism.ViewModel.PathGroup<T> prismViewModelPathGroup = obj as global::Vallavan.Prism.ViewModel.PathGroup<T>;
        if (prismViewModelPathGroup != null)
        {
            return Equals(prismViewModelPathGroup);
        }
        return false;
    }
}

/// <summary>
/// Top-level result holding two flat item lists and the forest of group trees; it uses the same
/// immutable, structural equality scheme as PathGroup&lt;T&gt;.
/// </summary>
[global::System.Serializable]
[global::Microsoft.FSharp.Core.CompilationMapping(global::Microsoft.FSharp.Core.SourceConstructFlags.RecordType)]
public sealed class PathGroups<T> : global::System.IEquatable<global::Vallavan.Prism.ViewModel.PathGroups<T>>, global::System.Collections.IStructuralEquatable
{
    [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
    internal global::System.Collections.Generic.IReadOnlyList<T> unplaced;

    [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
    internal global::System.Collections.Generic.IReadOnlyList<T> atRoot;

    [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
    internal global::Microsoft.FSharp.Collections.FSharpList<global::Vallavan.Prism.ViewModel.PathGroup<T>> groups;

    [global::Microsoft.FSharp.Core.CompilationMapping(global::Microsoft.FSharp.Core.SourceConstructFlags.Field, 0)]
    public global::System.Collections.Generic.IReadOnlyList<T> Unplaced
    {
        [global::System.Diagnostics.DebuggerNonUserCode]
        get
        {
            return unplaced;
        }
    }

    [global::Microsoft.FSharp.Core.CompilationMapping(global::Microsoft.FSharp.Core.SourceConstructFlags.Field, 1)]
    public global::System.Collections.Generic.IReadOnlyList<T> AtRoot
    {
        [global::System.Diagnostics.DebuggerNonUserCode]
        get
        {
            return atRoot;
        }
    }

    [global::Microsoft.FSharp.Core.CompilationMapping(global::Microsoft.FSharp.Core.SourceConstructFlags.Field, 2)]
    public global::Microsoft.FSharp.Collections.FSharpList<global::Vallavan.Prism.ViewModel.PathGroup<T>> Groups
    {
        [global::System.Diagnostics.DebuggerNonUserCode]
        get
        {
            return groups;
        }
    }

    /// <summary>
    /// Keeps the given lists as they are, without copying or checking them; the Groups trees carry
    /// their own nested structure.
    /// </summary>
    [global::System.Diagnostics.CodeAnalysis.DynamicDependency(global::System.Diagnostics.CodeAnalysis.DynamicallyAccessedMemberTypes.PublicFields | global::System.Diagnostics.CodeAnalysis.DynamicallyAccessedMemberTypes.NonPublicFields | global::System.Diagnostics.CodeAnalysis.DynamicallyAccessedMemberTypes.PublicProperties | global::System.Diagnostics.CodeAnalysis.DynamicallyAccessedMemberTypes.NonPublicProperties, typeof(global::Vallavan.Prism.ViewModel.PathGroups<>))]
    public PathGroups(global::System.Collections.Generic.IReadOnlyList<T> unplaced, global::System.Collections.Generic.IReadOnlyList<T> atRoot, global::Microsoft.FSharp.Collections.FSharpList<global::Vallavan.Prism.ViewModel.PathGroup<T>> groups)
    {
        this.unplaced = unplaced;
        this.atRoot = atRoot;
        this.groups = groups;
    }

    public override string ToString()
    {
        return global::Microsoft.FSharp.Core.ExtraTopLevelOperators.PrintFormatToString<global::Microsoft.FSharp.Core.FSharpFunc<global::Vallavan.Prism.ViewModel.PathGroups<T>, string>>(new global::Microsoft.FSharp.Core.PrintfFormat<global::Microsoft.FSharp.Core.FSharpFunc<global::Vallavan.Prism.ViewModel.PathGroups<T>, string>, global::Microsoft.FSharp.Core.Unit, string, string, global::Vallavan.Prism.ViewModel.PathGroups<T>>("%+A")).Invoke(this);
    }

    /// <summary>
    /// Combines groups, atRoot and unplaced in that order with the same mixing step as
    /// PathGroup&lt;T&gt;; the groups hash already includes every nested node, so hashing a large
    /// forest walks all of it.
    /// </summary>
    public int GetHashCode(global::System.Collections.IEqualityComparer comp)
    {
        if (this != null)
        {
            int num = 0;
            num = -1640531527 + (groups.GetHashCode(comp) + ((num << 6) + (num >> 2)));
            num = -1640531527 + (global::Microsoft.FSharp.Core.LanguagePrimitives.HashCompare.GenericHashWithComparerIntrinsic<global::System.Collections.Generic.IReadOnlyList<T>>(comp, atRoot) + ((num << 6) + (num >> 2)));
            // Moving the same items between Unplaced and AtRoot changes the hash, because each
            // list feeds in at a different position in the fold.
            num = -1640531527 + (global::Microsoft.FSharp.Core.LanguagePrimitives.HashCompare.GenericHashWithComparerIntrinsic<global::System.Collections.Generic.IReadOnlyList<T>>(comp, unplaced) + ((num << 6) + (num >> 2)));
            return num;
        }
        return 0;
    }

    public sealed override int GetHashCode()
    {
        return GetHashCode(global::Microsoft.FSharp.Core.LanguagePrimitives.GenericEqualityComparer);
    }

    /// <summary>
    /// Compares the two flat lists before the group forest, so the recursive comparison of Groups
    /// runs only after both lists match.
    /// </summary>
    public bool Equals(global::Vallavan.Prism.ViewModel.PathGroups<T> obj, global::System.Collections.IEqualityComparer comp)
    {
        if (this != null)
        {
            if (obj != null)
            {
                if (global::Microsoft.FSharp.Core.LanguagePrimitives.HashCompare.GenericEqualityWithComparerIntrinsic<global::System.Collections.Generic.IReadOnlyList<T>>(comp, unplaced, obj.unplaced))
                {
                    if (global::Microsoft.FSharp.Core.LanguagePrimitives.HashCompare.GenericEqualityWithComparerIntrinsic<global::System.Collections.Generic.IReadOnlyList<T>>(comp, atRoot, obj.atRoot))
                    {
                        global::Microsoft.FSharp.Collections.FSharpList<global::Vallavan.Prism.ViewModel.PathGroup<T>> fsharpList = groups;
                        global::Microsoft.FSharp.Collections.FSharpList<global::Vallavan.Prism.ViewModel.PathGroup<T>> fsharpList2 = obj.groups;
                        return fsharpList.Equals(fsharpList2, comp);
                    }
                    return false;
                }
                return false;
            }
            return false;
        }
        return obj == null;
    }

    public bool Equals(object obj, global::System.Collections.IEqualityComparer comp)
    {
        global::Vallavan.Prism.ViewModel.PathGroups<T> prismViewModelPathGroups = this;
        global::Vallavan.Prism.ViewModel.PathGroups<T> prismViewModelPathGroups2 = obj as global::Vallavan.Prism.ViewModel.PathGroups<T>;
        if (prismViewModelPathGroups2 != null)
        {
            return prismViewModelPathGroups.Equals(prismViewModelPathGroups2, comp);
        }
        return false;
    }

    /// <summary>
    /// Uses equivalence-relation equality for all three fields, which keeps it consistent with the
    /// parameterless GetHashCode.
    /// </summary>
    public bool Equals(global::Vallavan.Prism.ViewModel.PathGroups<T> obj)
    {
        if (this != null)
        {
            if (obj != null)
            {
                if (global::Microsoft.FSharp.Core.LanguagePrimitives.HashCompare.GenericEqualityERIntrinsic<global::System.Collections.Generic.IReadOnlyList<T>>(unplaced, obj.unplaced))
                {
                    if (global::Microsoft.FSharp.Core.LanguagePrimitives.HashCompare.GenericEqualityERIntrinsic<global::System.Collections.Generic.IReadOnlyList<T>>(atRoot, obj.atRoot))
                    {
                        return global::Microsoft.FSharp.Core.LanguagePrimitives.HashCompare.GenericEqualityERIntrinsic<global::Microsoft.FSharp.Collections.FSharpList<global::Vallavan.Prism.ViewModel.PathGroup<T>>>(groups, obj.groups);
                    }
                    return false;
                }
                return false;
            }
            return false;
        }
        return obj == null;
    }

    /// <summary>
    /// Returns false for null and for objects of any other type, including a PathGroup&lt;T&gt;.
    /// </summary>
    public sealed override bool Equals(object obj)
    {
        global::Vallavan.Prism.ViewModel.PathGroups<T> prismViewModelPathGroups = obj as global::Vallavan.Prism.ViewModel.PathGroups<T>;
        if (prismViewModelPathGroups != null)
        {
            return Equals(prismViewModelPathGroups);
        }
        return false;
    }
}
