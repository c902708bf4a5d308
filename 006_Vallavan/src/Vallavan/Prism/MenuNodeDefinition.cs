/*
 * Holds an immutable description of one menu node: a suite id, suite name, node type and node
 * name. Values compare field by field in that order, with ordinal string comparison. Equality
 * requires all four fields to match, and the hash mixes all four so that it agrees with equality.
 * Every comparison and equality overload repeats the same field sequence, so changing one means
 * changing all of them.
 */
using System;
using Microsoft.FSharp.Core;
using Microsoft.FSharp.Collections;
using System.Collections.Generic;
using System.Collections;
using System.Collections.Immutable;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;

namespace Vallavan.Prism;

[Serializable]
[CompilationMapping(SourceConstructFlags.RecordType)]
public sealed class MenuNodeDefinition : IEquatable<MenuNodeDefinition>, IStructuralEquatable, IComparable<MenuNodeDefinition>, IComparable, IStructuralComparable
{
    /// <summary>
    /// The four backing fields are assigned only in the constructor shown and read through the
    /// public properties.
    /// </summary>
    [System.Diagnostics.DebuggerBrowsable(DebuggerBrowsableState.Never)]
    internal int suiteId;
    [System.Diagnostics.DebuggerBrowsable(DebuggerBrowsableState.Never)]
    internal string suiteName;
    [System.Diagnostics.DebuggerBrowsable(DebuggerBrowsableState.Never)]
    internal string nodeType;
    [System.Diagnostics.DebuggerBrowsable(DebuggerBrowsableState.Never)]
    internal string name;

    [CompilationMapping(SourceConstructFlags.Field, 0)]
    public int SuiteId
    {
        [System.Diagnostics.DebuggerNonUserCode]
        get
        {
            return this.suiteId;
        }
    }

    [CompilationMapping(SourceConstructFlags.Field, 1)]
    public string SuiteName
    {
        [System.Diagnostics.DebuggerNonUserCode]
        get
        {
            return this.suiteName;
        }
    }

    [CompilationMapping(SourceConstructFlags.Field, 2)]
    public string NodeType
    {
        [System.Diagnostics.DebuggerNonUserCode]
        get
        {
            return this.nodeType;
        }
    }

    [CompilationMapping(SourceConstructFlags.Field, 3)]
    public string Name
    {
        [System.Diagnostics.DebuggerNonUserCode]
        get
        {
            return this.name;
        }
    }

    /// <summary>
    /// The values are stored as given; null strings are accepted and handled by comparison,
    /// equality and hashing below.
    /// </summary>
    [DynamicDependency(DynamicallyAccessedMemberTypes.PublicFields | DynamicallyAccessedMemberTypes.NonPublicFields | DynamicallyAccessedMemberTypes.PublicProperties | DynamicallyAccessedMemberTypes.NonPublicProperties, typeof(MenuNodeDefinition))]
    public MenuNodeDefinition(int suiteId, string suiteName, string nodeType, string name)
    {
        this.suiteId = suiteId;
        this.suiteName = suiteName;
        this.nodeType = nodeType;
        this.name = name;
    }

    public override string ToString()
    {
        return ExtraTopLevelOperators.PrintFormatToString<FSharpFunc<MenuNodeDefinition, string>>(new Microsoft.FSharp.Core.PrintfFormat<Microsoft.FSharp.Core.FSharpFunc<Vallavan.Prism.MenuNodeDefinition,System.String>,Microsoft.FSharp.Core.Unit,System.String,System.String,Vallavan.Prism.MenuNodeDefinition>("%+A")).Invoke(this);
    }

    /// <summary>
    /// Ordering is lexicographic over suiteId, then suiteName, nodeType and name. The first field
    /// that differs decides, so suite 1 "Z" sorts before suite 2 "A".
    /// </summary>
    public int CompareTo(MenuNodeDefinition obj)
    {
        if (this != null)
        {
            if (obj != null)
            {
                int num = this.suiteId;
                int num2 = obj.suiteId;
                // Builds the sign from two tests instead of subtracting, so extreme ids cannot
                // overflow. For example, int.MinValue against 1 gives 0 - 1 = -1.
                int num3 = ((num > num2) ? 1 : 0) - ((num < num2) ? 1 : 0);
                if (num3 < 0)
                {
                    return num3;
                }
                if (num3 > 0)
                {
                    return num3;
                }
                // Ordinal comparison goes by character code, so "Zeta" sorts before "alpha". A
                // null name sorts before any non-null string.
                num3 = string.CompareOrdinal(this.suiteName, obj.suiteName);
                if (num3 < 0)
                {
                    return num3;
                }
                if (num3 > 0)
                {
                    return num3;
                }
                num3 = string.CompareOrdinal(this.nodeType, obj.nodeType);
                if (num3 < 0)
                {
                    return num3;
                }
                if (num3 > 0)
                {
                    return num3;
                }
                // The last tie-breaker's result is returned as is. Its magnitude may exceed 1, so
                // callers should test only its sign.
                return string.CompareOrdinal(this.name, obj.name);
            }
            return 1;
        }
        if (obj != null)
        {
            return -1;
        }
        return 0;
    }

    public int CompareTo(object obj)
    {
        // Throws InvalidCastException for other types. Null yields 1.
        return CompareTo((MenuNodeDefinition)obj);
    }

    public int CompareTo(object obj, IComparer comp)
    {
        // The comparer argument is ignored, so this overload orders exactly like
        // CompareTo(MenuNodeDefinition).
        MenuNodeDefinition menuNodeDefinition = (MenuNodeDefinition)obj;
        if (this != null)
        {
            if ((MenuNodeDefinition)obj != null)
            {
                int num = this.suiteId;
                int num2 = menuNodeDefinition.suiteId;
                int num3 = ((num > num2) ? 1 : 0) - ((num < num2) ? 1 : 0);
                if (num3 < 0)
                {
                    return num3;
                }
                if (num3 > 0)
                {
                    return num3;
                }
                num3 = string.CompareOrdinal(this.suiteName, menuNodeDefinition.suiteName);
                if (num3 < 0)
                {
                    return num3;
                }
                if (num3 > 0)
                {
                    return num3;
                }
                num3 = string.CompareOrdinal(this.nodeType, menuNodeDefinition.nodeType);
                if (num3 < 0)
                {
                    return num3;
                }
                if (num3 > 0)
                {
                    return num3;
                }
                return string.CompareOrdinal(this.name, menuNodeDefinition.name);
            }
            return 1;
        }
        if ((MenuNodeDefinition)obj != null)
        {
            return -1;
        }
        return 0;
    }

    /// <summary>
    /// Folds the fields in reverse declaration order: name first, suiteId last. Each step shifts
    /// the running value left 6 and right 2, then adds the field hash and the constant. Null
    /// strings contribute 0, and the arithmetic wraps on overflow. Starting from num = 0, the first
    /// step gives -1640531527 + hash(name).
    /// </summary>
    public int GetHashCode(IEqualityComparer comp)
    {
        if (this != null)
        {
            int num = 0;
            num = -1640531527 + ((this.name?.GetHashCode() ?? 0) + ((num << 6) + (num >> 2)));
            num = -1640531527 + ((this.nodeType?.GetHashCode() ?? 0) + ((num << 6) + (num >> 2)));
            num = -1640531527 + ((this.suiteName?.GetHashCode() ?? 0) + ((num << 6) + (num >> 2)));
            // The suite id is added directly as its own hash.
            num = -1640531527 + (this.suiteId + ((num << 6) + (num >> 2)));
            return num;
        }
        return 0;
    }

    public sealed override int GetHashCode()
    {
        // String hashes are randomized per process on modern .NET, so this value should not be
        // stored or compared across runs.
        return ((IStructuralEquatable)this).GetHashCode(LanguagePrimitives.GenericEqualityComparer);
    }

    public bool Equals(MenuNodeDefinition obj, IEqualityComparer comp)
    {
        if (this != null)
        {
            if (obj != null)
            {
                // Checks the fields in ordering order and stops at the first mismatch.
                // string.Equals is ordinal and treats two nulls as equal.
                if (this.suiteId == obj.suiteId)
                {
                    if (string.Equals(this.suiteName, obj.suiteName))
                    {
                        if (string.Equals(this.nodeType, obj.nodeType))
                        {
                            return string.Equals(this.name, obj.name);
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

    public bool Equals(object obj, IEqualityComparer comp)
    {
        MenuNodeDefinition other = this;
        // Null or a foreign type returns false rather than throwing.
        MenuNodeDefinition menuNodeDefinition = obj as MenuNodeDefinition;
        if (menuNodeDefinition != null)
        {
            return other.Equals(menuNodeDefinition, comp);
        }
        return false;
    }

    public bool Equals(MenuNodeDefinition obj)
    {
        if (this != null)
        {
            if (obj != null)
            {
                if (this.suiteId == obj.suiteId)
                {
                    if (string.Equals(this.suiteName, obj.suiteName))
                    {
                        if (string.Equals(this.nodeType, obj.nodeType))
                        {
                            return string.Equals(this.name, obj.name);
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
    /// Delegates to the typed Equals after a type test, so it agrees with GetHashCode for any two
    /// equal definitions.
    /// </summary>
    public sealed override bool Equals(object obj)
    {
        MenuNodeDefinition instance = obj as MenuNodeDefinition;
        
        if (instance != null)
        {
            return Equals(instance);
        }
        return false;
    }
}
