/*
 * Holds the display form of a parse error: summary, location and expected text, plus the excerpt,
 * an immutable F# list of ParseErrorExcerptLine values. The constructor sets the fields once and
 * they are exposed read-only. Ordering compares the three strings ordinally in that order and only
 * then the excerpt. The list handles the excerpt comparison and passes it on to each line's own
 * comparison. Equality and hashing cover the same four fields, so two views match only when their
 * excerpts hold equal lines in the same order.
 */
using System;
using System.Collections;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.Runtime.CompilerServices;
using Microsoft.FSharp.Core;
using Microsoft.FSharp.Collections;
using Operators = Microsoft.FSharp.Core.ExtraTopLevelOperators;

namespace Vallavan.Prism.ViewModel
{
  [Serializable]
  [CompilationMapping(SourceConstructFlags.RecordType)]
  public sealed class ParseErrorView : IEquatable<ParseErrorView>, IStructuralEquatable, IComparable<ParseErrorView>, IComparable, IStructuralComparable
  {
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    internal string summary;
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    internal string location;
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    internal string expected;
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    internal FSharpList<ParseErrorExcerptLine> excerpt;
    [DebuggerNonUserCode, CompilationMapping(SourceConstructFlags.Field, 0)]
    public string Summary {
      get { return this.summary; }
    }

    [DebuggerNonUserCode, CompilationMapping(SourceConstructFlags.Field, 1)]
    public string Location {
      get { return this.location; }
    }

    [DebuggerNonUserCode, CompilationMapping(SourceConstructFlags.Field, 2)]
    public string Expected {
      get { return this.expected; }
    }

    [DebuggerNonUserCode, CompilationMapping(SourceConstructFlags.Field, 3)]
    public FSharpList<ParseErrorExcerptLine> Excerpt {
      get { return this.excerpt; }
    }

    /// <summary>
    /// Stores the arguments without checks; the excerpt list is kept as passed in.
    /// </summary>
    [DynamicDependency(DynamicallyAccessedMemberTypes.PublicFields | DynamicallyAccessedMemberTypes.NonPublicFields | DynamicallyAccessedMemberTypes.PublicProperties | DynamicallyAccessedMemberTypes.NonPublicProperties, typeof(ParseErrorView))]
    public ParseErrorView(string summary, string location, string expected, FSharpList<ParseErrorExcerptLine> excerpt)
    {
      this.summary = summary;
      this.location = location;
      this.expected = expected;
      this.excerpt = excerpt;
    }

    public override string ToString()
    {
      return Operators.PrintFormatToString<FSharpFunc<ParseErrorView, string>>(new PrintfFormat<FSharpFunc<ParseErrorView, string>, Unit, string, string, ParseErrorView>("%+A")).Invoke(this);
    }

    /// <summary>
    /// Compares summary, then location, then expected, returning at the first nonzero ordinal
    /// result. For example, views with equal summaries and locations "a" and "b" return a negative
    /// number before expected or the excerpt are looked at.
    /// </summary>
    public int CompareTo(ParseErrorView obj)
    {
      if (this == null) {
        return obj == (ParseErrorView)null ? 0 : -1;
      }
      if (obj == (ParseErrorView)null) {
        return 1;
      }
      int summaryResult;
      // Of the comparers fetched here, only the one passed to the final list comparison is used to
      // compute the result.
      IComparer comparer = LanguagePrimitives.GenericComparer;
      {
        summaryResult = string.CompareOrdinal(this.summary, obj.summary);
        if (summaryResult < 0) {
          return summaryResult;
        }
        if (summaryResult > 0) {
          return summaryResult;
        }
        comparer = LanguagePrimitives.GenericComparer;
        int locationResult = string.CompareOrdinal(this.location, obj.location);
        if (locationResult < 0) {
          return locationResult;
        }
        if (locationResult > 0) {
          return locationResult;
        }
        comparer = LanguagePrimitives.GenericComparer;
        int expectedResult = string.CompareOrdinal(this.expected, obj.expected);
        if (expectedResult < 0) {
          return expectedResult;
        }
        if (expectedResult > 0) {
          return expectedResult;
        }
        comparer = LanguagePrimitives.GenericComparer;
        FSharpList<ParseErrorExcerptLine> thisExcerpt = this.excerpt;
        FSharpList<ParseErrorExcerptLine> otherExcerpt = obj.excerpt;
        // The list compares line by line through each ParseErrorExcerptLine comparison and stops
        // at the first difference. A list that is a strict prefix of the other sorts first.
        return thisExcerpt.CompareTo((object)otherExcerpt, comparer);
      }
    }

    public int CompareTo(object obj)
    {
      return this.CompareTo((ParseErrorView)obj);
    }

    /// <summary>
    /// Follows the same field order as the typed overload but hands the caller's comparer down to
    /// the excerpt list.
    /// </summary>
    public int CompareTo(object obj, IComparer comp)
    {
      // A non-null argument of another type makes this cast throw InvalidCastException.
      ParseErrorView other = (ParseErrorView)obj;
      if (this == null) {
        return obj == null ? 0 : -1;
      }
      else if ((ParseErrorView)obj == (ParseErrorView)null) {
        return 1;
      }
      int summaryResult;
      summaryResult = string.CompareOrdinal(this.summary, other.summary);
      if (summaryResult < 0) {
        return summaryResult;
      }
      if (summaryResult > 0) {
        return summaryResult;
      }
      int locationResult = string.CompareOrdinal(this.location, other.location);
      if (locationResult < 0) {
        return locationResult;
      }
      if (locationResult > 0) {
        return locationResult;
      }
      int expectedResult = string.CompareOrdinal(this.expected, other.expected);
      if (expectedResult < 0) {
        return expectedResult;
      }
      if (expectedResult > 0) {
        return expectedResult;
      }
      FSharpList<ParseErrorExcerptLine> thisExcerpt = this.excerpt;
      FSharpList<ParseErrorExcerptLine> otherExcerpt = other.excerpt;
      return thisExcerpt.CompareTo((object)otherExcerpt, comp);
    }

    /// <summary>
    /// Mixes the excerpt first, then expected, location and summary. Each step adds the same
    /// constant to the field hash plus the running hash shifted left 6 and right 2. From a starting
    /// hash of 0, the first step yields -1640531527 plus the excerpt's hash, because both shifts of
    /// 0 are 0.
    /// </summary>
    public int GetHashCode(IEqualityComparer comp)
    {
      if (this == null) {
        return 0;
      }
      else {
        int hash = 0;
        // The list hash is computed through comp, which reaches each line's hash. Longer excerpts
        // feed more lines into the result.
        hash = -1640531527 + (this.excerpt.GetHashCode(comp) + (((hash << 6) + (hash >> 2))));
        int seedExpected = -1640531527;
        string text = this.expected;
        // A null string contributes 0, so a view with null text still hashes.
        int expectedHash = text == null ? 0 : text.GetHashCode();
        hash = seedExpected + (expectedHash + (((hash << 6) + (hash >> 2))));
        int seedLocation = -1640531527;
        text = this.location;
        int locationHash = text == null ? 0 : text.GetHashCode();
        hash = seedLocation + (locationHash + (((hash << 6) + (hash >> 2))));
        int seedSummary = -1640531527;
        text = this.summary;
        int summaryHash = text == null ? 0 : text.GetHashCode();
        hash = seedSummary + (summaryHash + (((hash << 6) + (hash >> 2))));
        return hash;
      }
    }

    /// <summary>
    /// Uses the same four fields that Equals compares, so equal views hash alike.
    /// </summary>
    public sealed override int GetHashCode()
    {
      return this.GetHashCode(LanguagePrimitives.GenericEqualityComparer);
    }

    /// <summary>
    /// Strings are checked ordinally and null-safely. The excerpt is compared last through the
    /// list's own equality with comp, which requires equal length and pairwise equal lines.
    /// </summary>
    public bool Equals(ParseErrorView obj, IEqualityComparer comp)
    {
      if (this == null) {
        return obj == (ParseErrorView)null;
      }
      else if (obj == (ParseErrorView)null) {
        return false;
      }
      else if (!string.Equals(this.summary, obj.summary)) {
        return false;
      }
      else if (!string.Equals(this.location, obj.location)) {
        return false;
      }
      else if (!string.Equals(this.expected, obj.expected)) {
        return false;
      }
      FSharpList<ParseErrorExcerptLine> thisExcerpt = this.excerpt;
      FSharpList<ParseErrorExcerptLine> otherExcerpt = obj.excerpt;
      return thisExcerpt.Equals((object)otherExcerpt, comp);
    }

    /// <summary>
    /// A null argument or one of another type returns false.
    /// </summary>
    public bool Equals(object obj, IEqualityComparer comp)
    {
      ParseErrorView self = this;
      var other = obj as ParseErrorView;
      if (other != null) {
        return self.Equals(other, comp);
      }
      return false;
    }

    /// <summary>
    /// Compares the excerpt with F# structural equality, which matches lines pairwise through their
    /// Equals. It is reached only after all three strings match.
    /// </summary>
    public bool Equals(ParseErrorView obj)
    {
      if (this == null) {
        return obj == (ParseErrorView)null;
      }
      else if (obj == (ParseErrorView)null) {
        return false;
      }
      else if (!string.Equals(this.summary, obj.summary)) {
        return false;
      }
      else if (!string.Equals(this.location, obj.location)) {
        return false;
      }
      else if (!string.Equals(this.expected, obj.expected)) {
        return false;
      }
      else if (!LanguagePrimitives.HashCompare.GenericEqualityERIntrinsic<FSharpList<ParseErrorExcerptLine>>(this.excerpt, obj.excerpt)) {
        return false;
      }
      return true;
    }

    /// <summary>
    /// Returns false for null or any other type; otherwise it defers to the typed overload.
    /// </summary>
    public sealed override bool Equals(object obj)
    {
      var other = obj as ParseErrorView;
      if (other != null) {
        return this.Equals(other);
      }
      return false;
    }
  }
}
