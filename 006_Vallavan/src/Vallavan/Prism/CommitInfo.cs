/*
 * Holds one repository commit as an immutable record of hash, author, message and timestamp, and
 * gives it value semantics. Ordering and equality both walk the fields in the order Sha, Author,
 * Message, Timestamp, compare the strings ordinally and stop at the first difference, while the
 * hash mixes the same fields in the reverse order. The overloads that take an IComparer or
 * IEqualityComparer pass it only to the timestamp step, so the strings are compared ordinally
 * whichever comparer is given. The parameterless forms use the F# generic comparer and equality
 * helpers from FSharp.Core.
 */
using System;
using System.Collections;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using Microsoft.FSharp.Core;

namespace Vallavan.Prism
{
    /// <summary>Repository commit information.</summary>
    /// <param name="Sha">Commit hash.</param>
    /// <param name="Author">Author name.</param>
    /// <param name="Message">Commit message.</param>
    /// <param name="Timestamp">Commit timestamp.</param>
    [Serializable]
    [DebuggerDisplay("{Sha}")]
    [CompilationMapping(SourceConstructFlags.RecordType)]
    public sealed class CommitInfo : IEquatable<CommitInfo>, IStructuralEquatable, IComparable<CommitInfo>, IComparable, IStructuralComparable
    {
        /// <summary>
        /// Each backing field is set only by the constructor within this type, and the properties
        /// return it unchanged, so a null string passed in is read back as null.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal string sha;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal string author;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal string message;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal DateTimeOffset timestamp;

        [CompilationMapping(SourceConstructFlags.Field, 0)]
        public string Sha
        {
            [DebuggerNonUserCode]
            get
            {
                string str = this.sha;
                return str;
            }
        }

        [CompilationMapping(SourceConstructFlags.Field, 1)]
        public string Author
        {
            [DebuggerNonUserCode]
            get
            {
                string str = this.author;
                return str;
            }
        }

        [CompilationMapping(SourceConstructFlags.Field, 2)]
        public string Message
        {
            [DebuggerNonUserCode]
            get
            {
                string str = this.message;
                return str;
            }
        }

        [CompilationMapping(SourceConstructFlags.Field, 3)]
        public DateTimeOffset Timestamp
        {
            [DebuggerNonUserCode]
            get
            {
                DateTimeOffset dateTimeOffset = this.timestamp;
                return dateTimeOffset;
            }
        }

        /// <summary>
        /// Stores the arguments without checks, so null strings are accepted; the comparison,
        /// equality and hash members below each cope with a null field (CompareOrdinal sorts null
        /// first, string.Equals matches two nulls, and the hash adds 0).
        /// </summary>
        [DynamicDependency(DynamicallyAccessedMemberTypes.PublicFields | DynamicallyAccessedMemberTypes.NonPublicFields | DynamicallyAccessedMemberTypes.PublicProperties | DynamicallyAccessedMemberTypes.NonPublicProperties, typeof(CommitInfo))]
        public CommitInfo(string sha, string author, string message, DateTimeOffset timestamp)
        {
            this.sha = sha;
            this.author = author;
            this.message = message;
            this.timestamp = timestamp;
        }

        /// <summary>
        /// Formats with the F# %+A pattern, which prints the record's fields by name, while the
        /// debugger display shows only Sha.
        /// </summary>
        public override string ToString() => ExtraTopLevelOperators.PrintFormatToString<FSharpFunc<CommitInfo, string>>(new PrintfFormat<FSharpFunc<CommitInfo, string>, Unit, string, string, CommitInfo>("%+A")).Invoke(this);

        /// <summary>
        /// Orders by Sha, then Author, then Message with ordinal string comparison, and uses
        /// Timestamp only when all three match; for example, shas "a1" and "b2" give a negative
        /// result at once, and the later fields are never read. A null argument returns 1, so null
        /// sorts before any instance.
        /// </summary>
        public int CompareTo(CommitInfo obj)
        {
            if (this != null)
            {
                if (obj != null)
                {
                    int num = string.CompareOrdinal(this.sha, obj.sha);
                    if (num < 0)
                        return num;
                    if (num > 0)
                        return num;
                    int y = string.CompareOrdinal(this.author, obj.author);
                    if (y < 0)
                        return y;
                    if (y > 0)
                        return y;
                    int z = string.CompareOrdinal(this.message, obj.message);
                    if (z < 0)
                        return z;
                    if (z > 0)
                        return z;
                    // Timestamp is the last tie-breaker and its result is returned as is, so 0
                    // here means every field matched.
                    return LanguagePrimitives.HashCompare.GenericComparisonWithComparerIntrinsic<DateTimeOffset>(LanguagePrimitives.GenericComparer, this.timestamp, obj.timestamp);
                }
                else
                    return 1;
            }
            else
                return obj != null ? -1 : 0;
        }

        /// <summary>
        /// The cast throws InvalidCastException for an argument that is not a CommitInfo; a null
        /// argument reaches the typed overload and gives 1.
        /// </summary>
        public int CompareTo(object obj) => this.CompareTo((CommitInfo)obj);

        /// <summary>
        /// Follows the typed overload field by field, but the supplied comparer decides only the
        /// timestamp step, and the strings stay ordinal.
        /// </summary>
        public int CompareTo(object obj, IComparer comp)
        {
            CommitInfo other = (CommitInfo)obj;
            if (this != null)
            {
                if (other != null)
                {
                    int x = string.CompareOrdinal(this.sha, other.sha);
                    if (x < 0)
                        return x;
                    if (x > 0)
                        return x;
                    int y = string.CompareOrdinal(this.author, other.author);
                    if (y < 0)
                        return y;
                    if (y > 0)
                        return y;
                    int z = string.CompareOrdinal(this.message, other.message);
                    if (z < 0)
                        return z;
                    if (z > 0)
                        return z;
                    return LanguagePrimitives.HashCompare.GenericComparisonWithComparerIntrinsic<DateTimeOffset>(comp, this.timestamp, other.timestamp);
                }
                else
                    return 1;
            }
            else
                return other != null ? -1 : 0;
        }

        /// <summary>
        /// Starts from 0 and folds in Timestamp, Message, Author and Sha in that order; each step
        /// adds a fixed constant, the field's hash and the running hash shifted left by 6 and right
        /// by 2. Because of this, equal values in different fields still change the result
        /// differently. A null string contributes 0, and only the timestamp is hashed through the
        /// supplied comparer.
        /// </summary>
        public int GetHashCode(IEqualityComparer comp)
        {
            if (this == null)
                return 0;
            int hash = 0;
            hash = -1640531527 + (LanguagePrimitives.HashCompare.GenericHashWithComparerIntrinsic<DateTimeOffset>(comp, this.timestamp) + ((hash << 6) + (hash >> 2)));
            hash = -1640531527 + ((this.message == null ? 0 : this.message.GetHashCode()) + ((hash << 6) + (hash >> 2)));
            hash = -1640531527 + ((this.author == null ? 0 : this.author.GetHashCode()) + ((hash << 6) + (hash >> 2)));
            hash = -1640531527 + ((this.sha == null ? 0 : this.sha.GetHashCode()) + ((hash << 6) + (hash >> 2)));
            return hash;
        }

        /// <summary>
        /// Uses the F# generic equality comparer, which keeps this hash in line with the
        /// parameterless Equals.
        /// </summary>
        public sealed override int GetHashCode() => this.GetHashCode(LanguagePrimitives.GenericEqualityComparer);

        /// <summary>
        /// True only when the argument is non-null, the three strings match exactly under
        /// string.Equals, and the comparer finds the timestamps equal.
        /// </summary>
        public bool Equals(CommitInfo obj, IEqualityComparer comp)
        {
            return this != null ? obj != null && string.Equals(this.sha, obj.sha) && (string.Equals(this.author, obj.author) && string.Equals(this.message, obj.message)) && LanguagePrimitives.HashCompare.GenericEqualityWithComparerIntrinsic<DateTimeOffset>(comp, this.timestamp, obj.timestamp) : obj == null;
        }

        /// <summary>
        /// An argument that is null or not a CommitInfo gives false without calling the typed
        /// overload.
        /// </summary>
        public bool Equals(object obj, IEqualityComparer comp)
        {
            CommitInfo commitInfo = obj as CommitInfo;
            return commitInfo != null && this.Equals(commitInfo, comp);
        }

        /// <summary>
        /// Follows the same rule as the comparer overload but uses F# equality for the timestamp; a
        /// null argument gives false.
        /// </summary>
        public bool Equals(CommitInfo obj)
        {
            if (this != null)
            {
                if (obj != null)
                {
                    if (string.Equals(this.sha, obj.sha) && string.Equals(this.author, obj.author) && string.Equals(this.message, obj.message))
                        return LanguagePrimitives.HashCompare.GenericEqualityERIntrinsic<DateTimeOffset>(this.timestamp, obj.timestamp);
                    return false;
                }
                else
                    return false;
            }
            else
                return obj == null;
        }

        /// <summary>
        /// An argument that is null or of another type gives false.
        /// </summary>
        public sealed override bool Equals(object obj)
        {
            CommitInfo other = obj as CommitInfo;
            if (other != null)
                return this.Equals(other);
            return false;
        }
    }
}
