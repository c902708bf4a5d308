using System;
using System.Collections;
using Microsoft.FSharp.Core;

namespace Vallavan.Prism;

/// <summary>
/// The field steps of GitLogEntry's structural comparison and hash after the sha: the remaining
/// fields in declaration order, the first difference deciding.
/// </summary>
internal static class GitLogEntryComparison
{
	internal static int CompareFields(GitLogEntry x, GitLogEntry y, object unused)
	{
		return CompareFieldsWith(LanguagePrimitives.GenericComparer, x, y, unused);
	}

	internal static int CompareFieldsWith(IComparer comp, GitLogEntry x, GitLogEntry y, object unused)
	{
		int c = string.CompareOrdinal(x.authorName, y.authorName);
		if (c != 0) return c;
		c = string.CompareOrdinal(x.committerName, y.committerName);
		if (c != 0) return c;
		c = string.CompareOrdinal(x.committerEmail, y.committerEmail);
		if (c != 0) return c;
		c = LanguagePrimitives.HashCompare.GenericComparisonWithComparerIntrinsic(comp, x.when, y.when);
		if (c != 0) return c;
		return string.CompareOrdinal(x.subject, y.subject);
	}

	/// <summary>Every field, the sha included, folded as an F# record hash.</summary>
	internal static int HashFields(IEqualityComparer comp, GitLogEntry x, object unused)
	{
		int h = 0;
		h = -1640531527 + ((x.subject?.GetHashCode() ?? 0) + ((h << 6) + (h >> 2)));
		h = -1640531527 + (LanguagePrimitives.HashCompare.GenericHashWithComparerIntrinsic(comp, x.when) + ((h << 6) + (h >> 2)));
		h = -1640531527 + ((x.committerEmail?.GetHashCode() ?? 0) + ((h << 6) + (h >> 2)));
		h = -1640531527 + ((x.committerName?.GetHashCode() ?? 0) + ((h << 6) + (h >> 2)));
		h = -1640531527 + ((x.authorName?.GetHashCode() ?? 0) + ((h << 6) + (h >> 2)));
		return -1640531527 + ((x.sha?.GetHashCode() ?? 0) + ((h << 6) + (h >> 2)));
	}
}
