/*
 * Holds an immutable name and value pair of strings, compared and hashed by content. Ordering uses
 * the name first and then the value, both with ordinal comparison. Equality requires both strings
 * to match, and the hash mixes both so equal pairs hash alike.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using Microsoft.FSharp.Core;
using Microsoft.FSharp.Collections;
using System.Collections.Immutable;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;

namespace Vallavan.Prism.ViewModel;

[Serializable]
[CompilationMapping(SourceConstructFlags.RecordType)]
public sealed class FileInfoRec : IEquatable<FileInfoRec>, IStructuralEquatable, IComparable<FileInfoRec>, IComparable, IStructuralComparable
{
    /// <summary>
    /// Both fields are set only by the constructor and read through Name and Value.
    /// </summary>
    [System.Diagnostics.DebuggerBrowsable(DebuggerBrowsableState.Never)]
    internal string name;
    [System.Diagnostics.DebuggerBrowsable(DebuggerBrowsableState.Never)]
    internal string value;

    [CompilationMapping(SourceConstructFlags.Field, 0)]
    public string Name
    {
        [System.Diagnostics.DebuggerNonUserCode]
        get
        {
            return this.name;
        }
    }

    [CompilationMapping(SourceConstructFlags.Field, 1)]
    public string Value
    {
        [System.Diagnostics.DebuggerNonUserCode]
        get
        {
            return this.value;
        }
    }

    [DynamicDependency(DynamicallyAccessedMemberTypes.PublicFields | DynamicallyAccessedMemberTypes.NonPublicFields | DynamicallyAccessedMemberTypes.PublicProperties | DynamicallyAccessedMemberTypes.NonPublicProperties, typeof(FileInfoRec))]
    public FileInfoRec(string name, string value)
    {
        this.name = name;
        this.value = value;
    }

    public override string ToString()
    {
        return ExtraTopLevelOperators.PrintFormatToString<FSharpFunc<FileInfoRec, string>>(new Microsoft.FSharp.Core.PrintfFormat<Microsoft.FSharp.Core.FSharpFunc<Vallavan.Prism.ViewModel.FileInfoRec,System.String>,Microsoft.FSharp.Core.Unit,System.String,System.String,Vallavan.Prism.ViewModel.FileInfoRec>("%+A")).Invoke(this);
    }

    public int CompareTo(FileInfoRec obj)
    {
        if (this != null)
        {
            if (obj != null)
            {
                // Ordinal name comparison decides first. For example, "Size" sorts before "name"
                // because uppercase letters have lower codes, and null sorts first.
                int num = string.CompareOrdinal(this.name, obj.name);
                if (num < 0)
                {
                    return num;
                }
                if (num > 0)
                {
                    return num;
                }
                // The value only breaks ties between equal names. Its result is returned as is, so
                // only its sign matters.
                return string.CompareOrdinal(this.value, obj.value);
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
        // Throws InvalidCastException if obj is not a FileInfoRec. Null yields 1.
        return CompareTo((FileInfoRec)obj);
    }

    public int CompareTo(object obj, IComparer comp)
    {
        // The comparer argument is ignored, giving the same order as the typed CompareTo.
        FileInfoRec fileInfoRec = (FileInfoRec)obj;
        if (this != null)
        {
            if ((FileInfoRec)obj != null)
            {
                int num = string.CompareOrdinal(this.name, fileInfoRec.name);
                if (num < 0)
                {
                    return num;
                }
                if (num > 0)
                {
                    return num;
                }
                return string.CompareOrdinal(this.value, fileInfoRec.value);
            }
            return 1;
        }
        if ((FileInfoRec)obj != null)
        {
            return -1;
        }
        return 0;
    }

    /// <summary>
    /// Mixes value first and then name. Each step shifts the running value left 6 and right 2 and
    /// adds the string hash plus the constant, with nulls counting 0 and overflow wrapping.
    /// </summary>
    public int GetHashCode(IEqualityComparer comp)
    {
        if (this != null)
        {
            int num = 0;
            num = -1640531527 + ((this.value?.GetHashCode() ?? 0) + ((num << 6) + (num >> 2)));
            num = -1640531527 + ((this.name?.GetHashCode() ?? 0) + ((num << 6) + (num >> 2)));
            return num;
        }
        return 0;
    }

    public sealed override int GetHashCode()
    {
        // Uses randomized per-process string hashes, so the result is only meaningful within one
        // run.
        return ((IStructuralEquatable)this).GetHashCode(LanguagePrimitives.GenericEqualityComparer);
    }

    public bool Equals(FileInfoRec obj, IEqualityComparer comp)
    {
        if (this != null)
        {
            if (obj != null)
            {
                // Ordinal match on name and then value. Two null names count as equal.
                if (string.Equals(this.name, obj.name))
                {
                    return string.Equals(this.value, obj.value);
                }
                return false;
            }
            return false;
        }
        return obj == null;
    }

    public bool Equals(object obj, IEqualityComparer comp)
    {
        FileInfoRec other = this;
        // A null or foreign object gives false instead of throwing.
        FileInfoRec fileInfoRec = obj as FileInfoRec;
        if (fileInfoRec != null)
        {
            return other.Equals(fileInfoRec, comp);
        }
        return false;
    }

    public bool Equals(FileInfoRec obj)
    {
        if (this != null)
        {
            if (obj != null)
            {
                if (string.Equals(this.name, obj.name))
                {
                    return string.Equals(this.value, obj.value);
                }
                return false;
            }
            return false;
        }
        return obj == null;
    }

    public sealed override bool Equals(object obj)
    {
        // Type-tests and then defers to the typed Equals, keeping this consistent with
        // GetHashCode.
        FileInfoRec instance = obj as FileInfoRec;
        if (instance != null)
        {
            return Equals(instance);
        }
        return false;
    }
}
