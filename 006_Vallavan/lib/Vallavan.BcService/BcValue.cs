using System.Collections;
using Microsoft.FSharp.Core;

namespace Vallavan.Prism.BcService;

/// <summary>
/// Base of this namespace's F#-style unions and records: equality, hashing and ordering are
/// structural over the values Fields lists (a union puts its tag first), as the callers compare
/// them field by field (ConnectToServiceError, the recent items).
/// </summary>
[Serializable]
public abstract class BcValue<T> : IEquatable<T>, IComparable<T>, IComparable, IStructuralEquatable, IStructuralComparable
    where T : BcValue<T>
{
    private protected abstract object[] Fields { get; }

    public bool Equals(T obj) => obj is not null && this.Equals(obj, LanguagePrimitives.GenericEqualityComparer);

    public override bool Equals(object obj) => obj is T other && this.Equals(other);

    public bool Equals(object obj, IEqualityComparer comp)
    {
        if (obj is not T other)
            return false;
        object[] a = this.Fields, b = other.Fields;
        if (a.Length != b.Length)
            return false;
        for (var i = 0; i < a.Length; i++)
        {
            if (!comp.Equals(a[i], b[i]))
                return false;
        }
        return true;
    }

    public override int GetHashCode() => this.GetHashCode(LanguagePrimitives.GenericEqualityComparer);

    public int GetHashCode(IEqualityComparer comp)
    {
        var hash = 0;
        foreach (var field in this.Fields)
            hash = hash * 31 + (field is null ? 0 : comp.GetHashCode(field));
        return hash;
    }

    public int CompareTo(T obj) => this.CompareTo(obj, LanguagePrimitives.GenericComparer);

    public int CompareTo(object obj) => this.CompareTo(obj, LanguagePrimitives.GenericComparer);

    public int CompareTo(object obj, IComparer comp)
    {
        if (obj is null)
            return 1;
        object[] a = this.Fields, b = ((T)obj).Fields;
        for (var i = 0; i < Math.Min(a.Length, b.Length); i++)
        {
            var result = comp.Compare(a[i], b[i]);
            if (result != 0)
                return result;
        }
        return a.Length.CompareTo(b.Length);
    }
}
