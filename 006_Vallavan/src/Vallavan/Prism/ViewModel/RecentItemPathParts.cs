/*
 * Holds three strings, lead, key and trail, as a record with value semantics. Equality and hashing
 * use all three fields, and ordering compares lead, then key, then trail with ordinal string
 * comparison. The typed and untyped Equals, CompareTo and GetHashCode overloads all funnel into
 * the same field-by-field logic, and the comparer arguments are not consulted. Empty is a shared
 * instance with all three parts empty.
 */
using System.Diagnostics;
using Microsoft.FSharp.Core;

namespace Vallavan.Prism.Mvvm.ViewModels.Recent {

    using Vallavan.Prism.ViewModel;
  /// <summary>
  /// In the shown code the fields are assigned only by the constructor.
  /// </summary>
  [System.Serializable]
  [CompilationMapping(SourceConstructFlags.RecordType)]
  public sealed class RecentItemPathParts : System.IEquatable<RecentItemPathParts>, System.Collections.IStructuralEquatable, System.IComparable<RecentItemPathParts>, System.IComparable, System.Collections.IStructuralComparable {
    /// <summary>
    /// The DynamicDependency attribute tells the trimmer to keep this type's fields and properties,
    /// which reflection-based printing such as the %+A format in ToString reads.
    /// </summary>
    [System.Diagnostics.CodeAnalysis.DynamicDependencyAttribute((System.Diagnostics.CodeAnalysis.DynamicallyAccessedMemberTypes)(System.Diagnostics.CodeAnalysis.DynamicallyAccessedMemberTypes.PublicFields | System.Diagnostics.CodeAnalysis.DynamicallyAccessedMemberTypes.NonPublicFields | System.Diagnostics.CodeAnalysis.DynamicallyAccessedMemberTypes.PublicProperties | System.Diagnostics.CodeAnalysis.DynamicallyAccessedMemberTypes.NonPublicProperties), typeof(RecentItemPathParts))]
    public RecentItemPathParts(string lead, string key, string trail) {
      // Values are stored as given, and null strings are accepted. Equality, comparison and
      // hashing all tolerate null parts.
      this.lead = lead;
      this.key = key;
      this.trail = trail;
    }
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    internal string lead;
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    internal string key;
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    internal string trail;
    /// <summary>The parts of an entry with no folder: all three empty.</summary>
    public static RecentItemPathParts Empty { get; } = new RecentItemPathParts("", "", "");
    [CompilationMapping(SourceConstructFlags.Field, 0)]
    public string Lead { [DebuggerNonUserCode] get { return this.lead; } }
    [CompilationMapping(SourceConstructFlags.Field, 1)]
    public string Key { [DebuggerNonUserCode] get { return this.key; } }
    [CompilationMapping(SourceConstructFlags.Field, 2)]
    public string Trail { [DebuggerNonUserCode] get { return this.trail; } }
    /// <summary>Print using <code>%+A</code> format. </summary>
    public override string ToString() {
      return ExtraTopLevelOperators.PrintFormatToString<FSharpFunc<RecentItemPathParts, string>>(new PrintfFormat<FSharpFunc<RecentItemPathParts, string>, Unit, string, string, RecentItemPathParts>("%+A")).Invoke(this);
    }
    /// <summary>
    /// Ordering is lead first, then key, then trail, and the first part that differs decides. For
    /// example, ("a","z","") against ("b","a","") is negative because of lead alone. Ordinal
    /// comparison puts "B" before "a", and it returns a character difference, not just -1 or 1. A
    /// null argument sorts before this instance, so the method returns 1.
    /// </summary>
    public int CompareTo(RecentItemPathParts obj) {
      if (this == null) return obj == null ? 0 : -1;
      else {
        if (obj != null) {
          int num = string.CompareOrdinal(this.lead, obj.lead);
          if (num < 0) return num;
          else if (num > 0) return num;
          else {
            int num2 = string.CompareOrdinal(this.key, obj.key);
            if (num2 < 0) return num2;
            else if (num2 > 0) return num2;
            else return string.CompareOrdinal(this.trail, obj.trail);
          }
        }
        
        return 1;
      }
    }
    /// <summary>
    /// Casting an object of another type throws InvalidCastException. A null argument passes the
    /// cast and yields 1.
    /// </summary>
    public int CompareTo(object obj) { return this.CompareTo((RecentItemPathParts)obj); }
    /// <summary>
    /// Uses the same ordering as the typed overload and ignores comp. The cast runs before the null
    /// check, so another type throws here as well.
    /// </summary>
    public int CompareTo(object obj, System.Collections.IComparer comp) {
      RecentItemPathParts that = (RecentItemPathParts)obj;
      if (this == null) return obj == null ? 0 : -1;
      else {
        if (obj != null) {
          int num = string.CompareOrdinal(this.lead, that.lead);
          if (num < 0) return num;
          else if (num > 0) return num;
          else {
            int num2 = string.CompareOrdinal(this.key, that.key);
            if (num2 < 0) return num2;
            else if (num2 > 0) return num2;
            else return string.CompareOrdinal(this.trail, that.trail);
          }
        }
        
        return 1;
      }
    }
    /// <summary>
    /// The hash folds trail, key and lead in that order, starting from 0. Each step computes seed +
    /// stringHash + (previous &lt;&lt; 6) + (previous &gt;&gt; 2) with the fixed seed -1640531527.
    /// A null part contributes 0, and the sums wrap in C#'s default unchecked context. comp is
    /// ignored.
    /// </summary>
    public int GetHashCode(System.Collections.IEqualityComparer comp) {
      if (this == null) return 0;
      else {
        int num = 0;
        int num2 = -1640531527;
        string str = this.trail;
        int num3 = ((object)str) == null ? 0 : str.GetHashCode();
        int num4 = num2 + num3 + ((num << 6) + (num >> 2));
        int num5 = -1640531527;
        str = this.key;
        int num6 = ((object)str) == null ? 0 : str.GetHashCode();
        int num7 = num5 + num6 + ((num4 << 6) + (num4 >> 2));
        int num8 = -1640531527;
        str = this.lead;
        int num9 = ((object)str) == null ? 0 : str.GetHashCode();
        int num10 = num8 + num9 + ((num7 << 6) + (num7 >> 2));
        return num10;
      }
    }
    public sealed override int GetHashCode() {
      // Passes the F# generic equality comparer, which the overload ignores, so both hash methods
      // return the same value.
      return this.GetHashCode(LanguagePrimitives.GenericEqualityComparer);
    }
    /// <summary>
    /// Two instances are equal only when all three parts match ordinally; string.Equals treats two
    /// nulls as equal.
    /// </summary>
    public bool Equals(RecentItemPathParts obj, System.Collections.IEqualityComparer comp) {
      if (this == null) return obj == null;
      else {
        return obj != null && (string.Equals(this.lead, obj.lead) && (string.Equals(this.key, obj.key) && string.Equals(this.trail, obj.trail)));
      }
    }
    /// <summary>
    /// A null argument, or one of another type, returns false before any field is compared.
    /// </summary>
    public bool Equals(object obj, System.Collections.IEqualityComparer comp) {
      RecentItemPathParts that = obj as RecentItemPathParts;
      if (that == null) return false;
      else return this.Equals(that, comp);
    }
    public bool Equals(RecentItemPathParts obj) {
      if (this == null) return obj == null;
      else {
        return obj != null && (string.Equals(this.lead, obj.lead) && (string.Equals(this.key, obj.key) && string.Equals(this.trail, obj.trail)));
      }
    }
    /// <summary>
    /// Goes through the typed Equals, so it agrees with GetHashCode; a null or a different type
    /// gives false.
    /// </summary>
    public sealed override bool Equals(object obj) {
      RecentItemPathParts that = obj as RecentItemPathParts;
      if (that == null) return false;
      else return this.Equals(that);
    }
  }
}
