/*
 * An immutable record holds one commit's repository, hash, author, message, timestamp and added,
 * modified and deleted counts, with hand-written ordering, hashing and equality in the shape F#
 * records use. Ordering compares the eight fields in declaration order and stops at the first
 * difference. Equality checks the same eight fields. The IComparer and IEqualityComparer overloads
 * let F# structural comparison pass its own comparer for the timestamp and counts.
 */
using System.Collections;
using Microsoft.FSharp.Core;

namespace Vallavan.Prism;

[Serializable]
[CompilationMapping(SourceConstructFlags.RecordType)]
public sealed record ObjectSweepGitState(
    [property: CompilationMapping(SourceConstructFlags.Field, 0)] string Repository,
    [property: CompilationMapping(SourceConstructFlags.Field, 1)] string Sha,
    [property: CompilationMapping(SourceConstructFlags.Field, 2)] string Author,
    [property: CompilationMapping(SourceConstructFlags.Field, 3)] string Message,
    [property: CompilationMapping(SourceConstructFlags.Field, 4)] DateTimeOffset Timestamp,
    [property: CompilationMapping(SourceConstructFlags.Field, 5)] int Added,
    [property: CompilationMapping(SourceConstructFlags.Field, 6)] int Modified,
    [property: CompilationMapping(SourceConstructFlags.Field, 7)] int Deleted)
    : IComparable<ObjectSweepGitState>, IComparable, IStructuralComparable, IStructuralEquatable
{
    public override string ToString()
    {
        // Formatting goes through FSharp.Core's printf machinery, which builds a format object and
        // a function on each call before applying it to this record.
        return ExtraTopLevelOperators.PrintFormatToString<FSharpFunc<ObjectSweepGitState, string>>(
            new PrintfFormat<FSharpFunc<ObjectSweepGitState, string>, Unit, string, string, ObjectSweepGitState>("%+A"))
            .Invoke(this);
    }

    public int CompareTo(ObjectSweepGitState? obj)
    {
        // Every instance compares greater than null.
        if (obj is null)
        {
            return 1;
        }

        // CompareOrdinal compares UTF-16 code units without culture, so "B" (66) sorts before "a"
        // (97) and null sorts before any string.
        int result = string.CompareOrdinal(Repository, obj.Repository);
        if (result != 0)
        {
            return result;
        }

        result = string.CompareOrdinal(Sha, obj.Sha);
        if (result != 0)
        {
            return result;
        }

        result = string.CompareOrdinal(Author, obj.Author);
        if (result != 0)
        {
            return result;
        }

        result = string.CompareOrdinal(Message, obj.Message);
        if (result != 0)
        {
            return result;
        }

        // DateTimeOffset compares by UTC instant, so the same moment written with different
        // offsets ties here and falls through to the counts.
        result = Timestamp.CompareTo(obj.Timestamp);
        if (result != 0)
        {
            return result;
        }

        result = Added.CompareTo(obj.Added);
        if (result != 0)
        {
            return result;
        }

        result = Modified.CompareTo(obj.Modified);
        if (result != 0)
        {
            return result;
        }

        return Deleted.CompareTo(obj.Deleted);
    }

    public int CompareTo(object? obj)
    {
        // The cast throws InvalidCastException for another type, while null reaches the null
        // branch and yields 1.
        return CompareTo((ObjectSweepGitState?)obj);
    }

    public int CompareTo(object? obj, IComparer comp)
    {
        // Strings are still compared ordinally; only the timestamp and the three counts go through
        // comp, boxed.
        var other = (ObjectSweepGitState?)obj;
        if (other is null)
        {
            return 1;
        }

        int result = string.CompareOrdinal(Repository, other.Repository);
        if (result != 0)
        {
            return result;
        }

        result = string.CompareOrdinal(Sha, other.Sha);
        if (result != 0)
        {
            return result;
        }

        result = string.CompareOrdinal(Author, other.Author);
        if (result != 0)
        {
            return result;
        }

        result = string.CompareOrdinal(Message, other.Message);
        if (result != 0)
        {
            return result;
        }

        result = comp.Compare(Timestamp, other.Timestamp);
        if (result != 0)
        {
            return result;
        }

        result = comp.Compare(Added, other.Added);
        if (result != 0)
        {
            return result;
        }

        result = comp.Compare(Modified, other.Modified);
        if (result != 0)
        {
            return result;
        }

        return comp.Compare(Deleted, other.Deleted);
    }

    public int GetHashCode(IEqualityComparer comp)
    {
        // Fields are folded in reverse declaration order starting from 0, and a null string
        // contributes 0.
        int hash = 0;
        hash = Combine(hash, Deleted);
        hash = Combine(hash, Modified);
        hash = Combine(hash, Added);
        hash = Combine(hash, comp.GetHashCode(Timestamp));
        hash = Combine(hash, Message is null ? 0 : comp.GetHashCode(Message));
        hash = Combine(hash, Author is null ? 0 : comp.GetHashCode(Author));
        hash = Combine(hash, Sha is null ? 0 : comp.GetHashCode(Sha));
        hash = Combine(hash, Repository is null ? 0 : comp.GetHashCode(Repository));
        return hash;

        // Each step adds the value to the running hash shifted left 6 plus shifted right 2, then
        // adds the constant; int arithmetic wraps on overflow. Example: current 0, value 5 gives
        // -1640531522.
        static int Combine(int current, int value) =>
            -1640531527 + (value + ((current << 6) + (current >> 2)));
    }

    public override int GetHashCode()
    {
        // F#'s generic equality comparer makes the parameterless hash match the structural one.
        return GetHashCode(LanguagePrimitives.GenericEqualityComparer);
    }

    public bool Equals(ObjectSweepGitState? obj, IEqualityComparer comp)
    {
        if (obj is null)
        {
            return false;
        }

        // Strings are compared ordinally and case-sensitively; comp is applied only to the
        // timestamp.
        return string.Equals(Repository, obj.Repository)
            && string.Equals(Sha, obj.Sha)
            && string.Equals(Author, obj.Author)
            && string.Equals(Message, obj.Message)
            && comp.Equals(Timestamp, obj.Timestamp)
            && Added == obj.Added
            && Modified == obj.Modified
            && Deleted == obj.Deleted;
    }

    public bool Equals(object? obj, IEqualityComparer comp)
    {
        // Null and any object of another type return false.
        if (obj is ObjectSweepGitState other)
        {
            return Equals(other, comp);
        }

        return false;
    }

    public bool Equals(ObjectSweepGitState? obj)
    {
        if (obj is null)
        {
            return false;
        }

        // The same eight fields feed GetHashCode, so records that are equal here also hash alike.
        return string.Equals(Repository, obj.Repository)
            && string.Equals(Sha, obj.Sha)
            && string.Equals(Author, obj.Author)
            && string.Equals(Message, obj.Message)
            && Timestamp.Equals(obj.Timestamp)
            && Added == obj.Added
            && Modified == obj.Modified
            && Deleted == obj.Deleted;
    }
}
