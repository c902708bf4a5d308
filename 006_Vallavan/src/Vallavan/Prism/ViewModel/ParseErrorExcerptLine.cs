/*
 * Holds one line of a parse-error excerpt as an immutable value. It stores the line number, the
 * text split into the part before a token, the token and the part after, and a flag for the line
 * the error sits on. The constructor sets the fields once and the getters only read them.
 * Equality, ordering and hashing all walk the same five fields. ParseErrorView keeps these lines
 * in its excerpt list, and its comparisons reach down into these members.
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
  public sealed class ParseErrorExcerptLine : IEquatable<ParseErrorExcerptLine>, IStructuralEquatable, IComparable<ParseErrorExcerptLine>, IComparable, IStructuralComparable
  {
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    internal int number;
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    internal string before;
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    internal string token;
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    internal string after;
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    internal bool isErrorLine;
    [DebuggerNonUserCode, CompilationMapping(SourceConstructFlags.Field, 0)]
    public int Number {
      get { return this.number; }
    }

    [DebuggerNonUserCode, CompilationMapping(SourceConstructFlags.Field, 1)]
    public string Before {
      get { return this.before; }
    }

    [DebuggerNonUserCode, CompilationMapping(SourceConstructFlags.Field, 2)]
    public string Token {
      get { return this.token; }
    }

    [DebuggerNonUserCode, CompilationMapping(SourceConstructFlags.Field, 3)]
    public string After {
      get { return this.after; }
    }

    [DebuggerNonUserCode, CompilationMapping(SourceConstructFlags.Field, 4)]
    public bool IsErrorLine {
      get { return this.isErrorLine; }
    }

    /// <summary>
    /// Stores the arguments as given without checking them, so null strings are accepted. Equality,
    /// ordering and hashing treat a null string as a value of its own rather than failing.
    /// </summary>
    [DynamicDependency(DynamicallyAccessedMemberTypes.PublicFields | DynamicallyAccessedMemberTypes.NonPublicFields | DynamicallyAccessedMemberTypes.PublicProperties | DynamicallyAccessedMemberTypes.NonPublicProperties, typeof(ParseErrorExcerptLine))]
    public ParseErrorExcerptLine(int number, string before, string token, string after, bool isErrorLine)
    {
      this.number = number;
      this.before = before;
      this.token = token;
      this.after = after;
      this.isErrorLine = isErrorLine;
    }

    public override string ToString()
    {
      return Operators.PrintFormatToString<FSharpFunc<ParseErrorExcerptLine, string>>(new PrintfFormat<FSharpFunc<ParseErrorExcerptLine, string>, Unit, string, string, ParseErrorExcerptLine>("%+A")).Invoke(this);
    }

    public int CompareTo(ParseErrorExcerptLine obj)
    {
      if (this == null) {
        return obj == (ParseErrorExcerptLine)null ? 0 : -1;
      }
      // A null argument sorts after this line, so nulls come first in an ascending sort.
      if (obj == (ParseErrorExcerptLine)null) {
        return 1;
      }
      int result = this.number.CompareTo(obj.number);
      if (result != 0) {
        return result;
      }
      // CompareOrdinal puts a null string before any non-null one and compares two nulls as equal.
      result = string.CompareOrdinal(this.before, obj.before);
      if (result != 0) {
        return result;
      }
      result = string.CompareOrdinal(this.token, obj.token);
      if (result != 0) {
        return result;
      }
      result = string.CompareOrdinal(this.after, obj.after);
      if (result != 0) {
        return result;
      }
      // False sorts before true, so the error line follows an otherwise identical non-error line.
      return this.isErrorLine.CompareTo(obj.isErrorLine);
    }

    public int CompareTo(object obj)
    {
      // A non-null argument of another type makes the cast throw InvalidCastException. A null
      // argument casts to null and yields 1.
      return this.CompareTo((ParseErrorExcerptLine)obj);
    }

    /// <summary>
    /// Uses the same field order and ordinal rules as the typed overload.
    /// </summary>
    public int CompareTo(object obj, IComparer comp)
    {
      ParseErrorExcerptLine other = (ParseErrorExcerptLine)obj;
      if (this == null) {
        return obj == null ? 0 : -1;
      }
      else if ((ParseErrorExcerptLine)obj == (ParseErrorExcerptLine)null) {
        return 1;
      }
      int result = this.number.CompareTo(other.number);
      if (result != 0) {
        return result;
      }
      result = string.CompareOrdinal(this.before, other.before);
      if (result != 0) {
        return result;
      }
      result = string.CompareOrdinal(this.token, other.token);
      if (result != 0) {
        return result;
      }
      result = string.CompareOrdinal(this.after, other.after);
      if (result != 0) {
        return result;
      }
      return this.isErrorLine.CompareTo(other.isErrorLine);
    }

    /// <summary>
    /// Folds the fields in reverse order: flag, after, token, before, then number. Each step adds
    /// the same constant to the field's hash plus the running hash shifted left 6 and right 2. That
    /// mixing makes the result depend on field order, not just on the set of values.
    /// </summary>
    public int GetHashCode(IEqualityComparer comp)
    {
      if (this == null) {
        return 0;
      }
      else {
        int hash = 0;
        // Worked from hash 0 with the flag set: the shifts contribute 0, so hash becomes
        // -1640531527 + 1 = -1640531526.
        hash = -1640531527 + ((this.isErrorLine ? 1 : 0) + (((hash << 6) + (hash >> 2))));
        int seedAfter = -1640531527;
        string text = this.after;
        // A null string contributes 0 instead of throwing.
        int afterHash = text == null ? 0 : text.GetHashCode();
        hash = seedAfter + (afterHash + (((hash << 6) + (hash >> 2))));
        int seedToken = -1640531527;
        text = this.token;
        int tokenHash = text == null ? 0 : text.GetHashCode();
        hash = seedToken + (tokenHash + (((hash << 6) + (hash >> 2))));
        int seedBefore = -1640531527;
        text = this.before;
        int beforeHash = text == null ? 0 : text.GetHashCode();
        hash = seedBefore + (beforeHash + (((hash << 6) + (hash >> 2))));
        hash = -1640531527 + (this.number + (((hash << 6) + (hash >> 2))));
        return hash;
      }
    }

    /// <summary>
    /// Hashes the same fields that Equals compares, so equal lines give equal hashes.
    /// </summary>
    public sealed override int GetHashCode()
    {
      return this.GetHashCode(LanguagePrimitives.GenericEqualityComparer);
    }

    /// <summary>
    /// Checks fields in the same order as CompareTo. Static string.Equals is ordinal and null-safe,
    /// so two null tokens count as equal. It returns true exactly when CompareTo would return 0.
    /// </summary>
    public bool Equals(ParseErrorExcerptLine obj, IEqualityComparer comp)
    {
      if (this == null) {
        return obj == (ParseErrorExcerptLine)null;
      }
      else if (obj == (ParseErrorExcerptLine)null) {
        return false;
      }
      else if (this.number != obj.number) {
        return false;
      }
      else if (!string.Equals(this.before, obj.before)) {
        return false;
      }
      else if (!string.Equals(this.token, obj.token)) {
        return false;
      }
      else if (!string.Equals(this.after, obj.after)) {
        return false;
      }
      else if (this.isErrorLine != obj.isErrorLine) {
        return false;
      }
      return true;
    }

    /// <summary>
    /// A null argument or any other type returns false without reaching the field checks.
    /// </summary>
    public bool Equals(object obj, IEqualityComparer comp)
    {
      ParseErrorExcerptLine self = this;
      var other = obj as ParseErrorExcerptLine;
      if (other != null) {
        return self.Equals(other, comp);
      }
      return false;
    }

    public bool Equals(ParseErrorExcerptLine obj)
    {
      if (this == null) {
        return obj == (ParseErrorExcerptLine)null;
      }
      else if (obj == (ParseErrorExcerptLine)null) {
        return false;
      }
      else if (this.number != obj.number) {
        return false;
      }
      else if (!string.Equals(this.before, obj.before)) {
        return false;
      }
      else if (!string.Equals(this.token, obj.token)) {
        return false;
      }
      else if (!string.Equals(this.after, obj.after)) {
        return false;
      }
      else if (this.isErrorLine != obj.isErrorLine) {
        return false;
      }
      return true;
    }

    /// <summary>
    /// Returns false for null or any other type; otherwise it defers to the typed overload.
    /// </summary>
    public sealed override bool Equals(object obj)
    {
      var other = obj as ParseErrorExcerptLine;
      if (other != null) {
        return this.Equals(other);
      }
      return false;
    }
  }
}
