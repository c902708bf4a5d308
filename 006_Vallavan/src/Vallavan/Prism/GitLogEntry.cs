/*
 * Immutable F# record describing one git log entry: commit sha, author name, committer name and
 * email, timestamp and subject line. Equality checks all six fields in declaration order and stops
 * at the first mismatch. Ordering compares the sha ordinally first and hands ties to
 * GitLogEntryComparison for the remaining fields, and hashing is also delegated there. ToString
 * renders the record with F#'s "%+A" structured formatting.
 */
using System;
using System.Collections;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using Microsoft.FSharp.Core;

namespace Vallavan.Prism;

[Serializable]
[CompilationMapping(SourceConstructFlags.RecordType)]
public sealed class GitLogEntry : IEquatable<GitLogEntry>, IStructuralEquatable, IComparable<GitLogEntry>, IComparable, IStructuralComparable
{
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	internal readonly string sha;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	internal readonly string authorName;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	internal readonly string committerName;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	internal readonly string committerEmail;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	internal readonly DateTimeOffset when;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	internal readonly string subject;

	[CompilationMapping(SourceConstructFlags.Field, 0)]
	public string Sha
	{
		[DebuggerNonUserCode]
		get
		{
			return sha;
		}
	}

	[CompilationMapping(SourceConstructFlags.Field, 1)]
	public string AuthorName
	{
		[DebuggerNonUserCode]
		get
		{
			return authorName;
		}
	}

	[CompilationMapping(SourceConstructFlags.Field, 2)]
	public string CommitterName
	{
		[DebuggerNonUserCode]
		get
		{
			return committerName;
		}
	}

	[CompilationMapping(SourceConstructFlags.Field, 3)]
	public string CommitterEmail
	{
		[DebuggerNonUserCode]
		get
		{
			return committerEmail;
		}
	}

	[CompilationMapping(SourceConstructFlags.Field, 4)]
	public DateTimeOffset When
	{
		[DebuggerNonUserCode]
		get
		{
			return when;
		}
	}

	[CompilationMapping(SourceConstructFlags.Field, 5)]
	public string Subject
	{
		[DebuggerNonUserCode]
		get
		{
			return subject;
		}
	}

	[DynamicDependency(DynamicallyAccessedMemberTypes.PublicFields | DynamicallyAccessedMemberTypes.NonPublicFields | DynamicallyAccessedMemberTypes.PublicProperties | DynamicallyAccessedMemberTypes.NonPublicProperties, typeof(GitLogEntry))]
	public GitLogEntry(string sha, string authorName, string committerName, string committerEmail, DateTimeOffset when, string subject)
	{
		this.sha = sha;
		this.authorName = authorName;
		this.committerName = committerName;
		this.committerEmail = committerEmail;
		this.when = when;
		this.subject = subject;
	}

	public override string ToString()
	{
		return ExtraTopLevelOperators.PrintFormatToString<FSharpFunc<GitLogEntry, string>>(new PrintfFormat<FSharpFunc<GitLogEntry, string>, Unit, string, string, GitLogEntry>("%+A")).Invoke(this);
	}

	/// <summary>
	/// A null instance sorts before any non-null one, and two nulls compare as 0. A differing sha
	/// decides the order alone: "a1" against "b2" returns the negative ordinal result without
	/// looking at other fields.
	/// </summary>
	public int CompareTo(GitLogEntry obj)
	{
		if (this != null)
		{
			if (obj != null)
			{
				int result;
				int num = string.CompareOrdinal(sha, obj.sha);
				if (num < 0)
				{
					result = num;
				}
				else
				{
					if (num <= 0)
					{
						// Only equal shas reach here, so the remaining fields break the tie.
						return GitLogEntryComparison.CompareFields(this, obj, null);
					}
					result = num;
				}
				return result;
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
		// A non-null argument of another type makes the cast throw InvalidCastException instead of
		// returning an order.
		return CompareTo((GitLogEntry)obj);
	}

	/// <summary>
	/// Works like the typed CompareTo, but passes the caller's comparer on for the tie-break
	/// fields; the sha itself is still compared ordinally.
	/// </summary>
	public int CompareTo(object obj, IComparer comp)
	{
		GitLogEntry gitLogEntry = (GitLogEntry)obj;
		if (this != null)
		{
			if ((GitLogEntry)obj != null)
			{
				int result;
				int num = string.CompareOrdinal(sha, gitLogEntry.sha);
				if (num < 0)
				{
					result = num;
				}
				else
				{
					if (num <= 0)
					{
						return GitLogEntryComparison.CompareFieldsWith(comp, this, gitLogEntry, null);
					}
					result = num;
				}
				return result;
			}
			return 1;
		}
		if ((GitLogEntry)obj != null)
		{
			return -1;
		}
		return 0;
	}

	public int GetHashCode(IEqualityComparer comp)
	{
		if (this != null)
		{
			// A null instance hashes to 0; otherwise the hash combines fields through the given
			// comparer.
			return GitLogEntryComparison.HashFields(comp, this, null);
		}
		return 0;
	}

	public sealed override int GetHashCode()
	{
		// Uses F#'s generic equality comparer so this hash stays consistent with Equals(object).
		return GetHashCode(LanguagePrimitives.GenericEqualityComparer);
	}

	/// <summary>
	/// Only the timestamp goes through the supplied comparer; the four strings and the subject
	/// always use ordinal, case-sensitive string.Equals.
	/// </summary>
	public bool Equals(GitLogEntry obj, IEqualityComparer comp)
	{
		if (this != null)
		{
			if (obj != null)
			{
				if (string.Equals(sha, obj.sha))
				{
					if (string.Equals(authorName, obj.authorName))
					{
						if (string.Equals(committerName, obj.committerName))
						{
							if (string.Equals(committerEmail, obj.committerEmail))
							{
								if (LanguagePrimitives.HashCompare.GenericEqualityWithComparerIntrinsic(comp, when, obj.when))
								{
									return string.Equals(subject, obj.subject);
								}
								return false;
							}
							return false;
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
		GitLogEntry obj2 = this;
		// Null or any other type yields false rather than an exception.
		if (obj is GitLogEntry obj3)
		{
			return obj2.Equals(obj3, comp);
		}
		return false;
	}

	public bool Equals(GitLogEntry obj)
	{
		if (this != null)
		{
			if (obj != null)
			{
				if (string.Equals(sha, obj.sha))
				{
					if (string.Equals(authorName, obj.authorName))
					{
						if (string.Equals(committerName, obj.committerName))
						{
							if (string.Equals(committerEmail, obj.committerEmail))
							{
								// DateTimeOffset equality compares UTC instants, so 10:00 at
								// +02:00 equals 08:00 at +00:00 even though the offsets differ.
								if (LanguagePrimitives.HashCompare.GenericEqualityERIntrinsic(when, obj.when))
								{
									return string.Equals(subject, obj.subject);
								}
								return false;
							}
							return false;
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

	public sealed override bool Equals(object obj)
	{
		// Routes through the typed Equals, so object equality and IEquatable agree.
		if (obj is GitLogEntry obj2)
		{
			return Equals(obj2);
		}
		return false;
	}
}
