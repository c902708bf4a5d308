/*
 * Holds the settings for filtering graph nodes: search text and how to compare it, a flow filter
 * mode, three inclusion flags and a RimdFilter value. The constructor copies the seven values into
 * fields, which are exposed through get-only properties. Ordering and equality check the fields in
 * declaration order and stop at the first difference, while hashing folds all of them in reverse
 * order. Adding a field therefore means updating CompareTo(object, IComparer), both typed Equals
 * overloads and GetHashCode(IEqualityComparer) together.
 */
using System;
using System.Collections;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using Microsoft.FSharp.Core;

namespace Vallavan.Prism.ViewModel;

[Serializable]
[CompilationMapping(SourceConstructFlags.RecordType)]
public sealed class GraphNodeFilter :
  IEquatable<GraphNodeFilter>,
  IStructuralEquatable,
  IComparable<GraphNodeFilter>,
  IComparable,
  IStructuralComparable {

  /// <summary>
  /// May be null. A null text sorts before any text in CompareTo and hashes as 0.
  /// </summary>
  [DebuggerBrowsable(DebuggerBrowsableState.Never)]
  internal string searchText;

  /// <summary>
  /// Equality and ordering here compare searchText ordinally and case-sensitively, whatever this
  /// holds. This value itself is compared by its numeric enum value.
  /// </summary>
  [DebuggerBrowsable(DebuggerBrowsableState.Never)]
  internal StringComparison stringComparison;

  /// <summary>
  /// Compared through FlowFilterMode's tag-based CompareTo, Equals and GetHashCode.
  /// </summary>
  [DebuggerBrowsable(DebuggerBrowsableState.Never)]
  internal FlowFilterMode mode;

  [DebuggerBrowsable(DebuggerBrowsableState.Never)]
  internal bool includeUnpinned;

  [DebuggerBrowsable(DebuggerBrowsableState.Never)]
  internal bool includeIntermediateFlowChildSteps;

  [DebuggerBrowsable(DebuggerBrowsableState.Never)]
  internal bool includeFlowChildSteps;

  /// <summary>
  /// Compared and hashed by its int value.
  /// </summary>
  [DebuggerBrowsable(DebuggerBrowsableState.Never)]
  internal RimdFilter rimd;

  [CompilationMapping(SourceConstructFlags.Field, 0)]
  public string SearchText {
    [DebuggerNonUserCode]
    get { return searchText; }
  }

  [CompilationMapping(SourceConstructFlags.Field, 1)]
  public StringComparison StringComparison {
    [DebuggerNonUserCode]
    get { return stringComparison; }
  }

  [CompilationMapping(SourceConstructFlags.Field, 2)]
  public FlowFilterMode Mode {
    [DebuggerNonUserCode]
    get { return mode; }
  }

  [CompilationMapping(SourceConstructFlags.Field, 3)]
  public bool IncludeUnpinned {
    [DebuggerNonUserCode]
    get { return includeUnpinned; }
  }

  [CompilationMapping(SourceConstructFlags.Field, 4)]
  public bool IncludeIntermediateFlowChildSteps {
    [DebuggerNonUserCode]
    get { return includeIntermediateFlowChildSteps; }
  }

  [CompilationMapping(SourceConstructFlags.Field, 5)]
  public bool IncludeFlowChildSteps {
    [DebuggerNonUserCode]
    get { return includeFlowChildSteps; }
  }

  [CompilationMapping(SourceConstructFlags.Field, 6)]
  public RimdFilter Rimd {
    [DebuggerNonUserCode]
    get { return rimd; }
  }

  /// <summary>
  /// Copies each argument unchanged, with no argument checked.
  /// </summary>
  [DynamicDependency(
    DynamicallyAccessedMemberTypes.PublicFields |
    DynamicallyAccessedMemberTypes.NonPublicFields |
    DynamicallyAccessedMemberTypes.PublicProperties |
    DynamicallyAccessedMemberTypes.NonPublicProperties,
    typeof(GraphNodeFilter))]
  public GraphNodeFilter(
    string searchText,
    StringComparison stringComparison,
    FlowFilterMode mode,
    bool includeUnpinned,
    bool includeIntermediateFlowChildSteps,
    bool includeFlowChildSteps,
    RimdFilter rimd
  ) {
    this.searchText = searchText;
    this.stringComparison = stringComparison;
    this.mode = mode;
    this.includeUnpinned = includeUnpinned;
    this.includeIntermediateFlowChildSteps = includeIntermediateFlowChildSteps;
    this.includeFlowChildSteps = includeFlowChildSteps;
    this.rimd = rimd;
  }

  public override string ToString() {
    return ExtraTopLevelOperators
          .PrintFormatToString(
    new PrintfFormat<FSharpFunc<GraphNodeFilter, string>, Unit, string, string, GraphNodeFilter>(
      "%+A"
    ))
            .Invoke(this);
  }

  /// <summary>
  /// Compares search text ordinally, then the comparison kind, then the mode; the remaining fields
  /// are compared as CompareTo(object, IComparer) does.
  /// </summary>
  public int CompareTo(GraphNodeFilter obj) {
    if (this != null) {
      if (obj != null) {
        int num;
        IComparer genericComparer = LanguagePrimitives.GenericComparer;
        // CompareOrdinal may return any negative or positive value, not only -1 or 1, and that
        // value is returned unchanged. Callers must therefore test only the sign.
        num = string.CompareOrdinal(searchText, obj.searchText);
        if (num < 0) {
          return num;
        }

        if (num > 0) {
          return num;
        }

        genericComparer = LanguagePrimitives.GenericComparer;
        int num2;
        StringComparison thisComparison = stringComparison;
        StringComparison other = obj.stringComparison;
        // Parses as a > b ? 1 : (0 - (a < b ? 1 : 0)), which gives 1, -1 or 0. For example,
        // OrdinalIgnoreCase (5) against Ordinal (4) gives 1.
        num2 = (int)thisComparison > (int)other ? 1 : 0 - (((int)thisComparison < (int)other) ? 1 : 0);
        if (num2 < 0) {
          return num2;
        }

        if (num2 > 0) {
          return num2;
        }

        genericComparer = LanguagePrimitives.GenericComparer;
        int num3;
        FlowFilterMode flowFilterMode = mode;
        FlowFilterMode obj2 = obj.mode;
        // The mode comparison receives the F# generic comparer, and FlowFilterMode orders by tag.
        num3 = flowFilterMode.CompareTo(obj2, genericComparer);
        if (num3 < 0) {
          return num3;
        }

        // When text, comparison kind and mode all tie, the full comparer overload runs. It repeats
        // those three checks before reaching the flags and rimd.
        return num3 > 0 ? num3 : CompareTo((object)obj, genericComparer);
      }

      return 1;
    }

    if (obj != null) {
      return -1;
    }

    return 0;
  }

  public int CompareTo(object obj) {
    // Uses a hard cast, so a non-GraphNodeFilter argument throws InvalidCastException. A null
    // argument yields 1.
    return CompareTo((GraphNodeFilter)obj);
  }

  /// <summary>
  /// Performs the full field-by-field ordering that the typed CompareTo falls back to on ties. The
  /// comparer is handed only to the mode comparison.
  /// </summary>
  public int CompareTo(object obj, IComparer comp) {
    GraphNodeFilter graphNodeFilter = (GraphNodeFilter)obj;
    if (this != null) {
      if ((GraphNodeFilter)obj != null) {
        int num = string.CompareOrdinal(searchText, graphNodeFilter.searchText);
        if (num < 0) {
          return num;
        }

        if (num > 0) {
          return num;
        }

        int num2;
        StringComparison thisComparison = stringComparison;
        StringComparison other = graphNodeFilter.stringComparison;
        num2 = (int)thisComparison > (int)other ? 1 : 0 - (((int)thisComparison < (int)other) ? 1 : 0);
        if (num2 < 0) {
          return num2;
        }

        if (num2 > 0) {
          return num2;
        }

        int num3;
        FlowFilterMode flowFilterMode = mode;
        FlowFilterMode obj2 = graphNodeFilter.mode;
        num3 = flowFilterMode.CompareTo(obj2, comp);
        if (num3 < 0) {
          return num3;
        }

        if (num3 > 0) {
          return num3;
        }

        int num4;
        bool flag = includeUnpinned;
        bool flag2 = graphNodeFilter.includeUnpinned;
        // Booleans subtract as 0 or 1, so false sorts before true. For example, true against false
        // gives 1 - 0 = 1.
        num4 = (flag ? 1 : 0) - (flag2 ? 1 : 0);
        if (num4 < 0) {
          return num4;
        }

        if (num4 > 0) {
          return num4;
        }

        flag = includeIntermediateFlowChildSteps;
        flag2 = graphNodeFilter.includeIntermediateFlowChildSteps;
        int num5 = (flag ? 1 : 0) - (flag2 ? 1 : 0);
        if (num5 < 0) {
          return num5;
        }

        if (num5 > 0) {
          return num5;
        }

        flag = includeFlowChildSteps;
        flag2 = graphNodeFilter.includeFlowChildSteps;
        int num6 = (flag ? 1 : 0) - (flag2 ? 1 : 0);
        if (num6 < 0) {
          return num6;
        }

        if (num6 > 0) {
          return num6;
        }

        RimdFilter rimdFilter = rimd;
        RimdFilter other2 = graphNodeFilter.rimd;
        // This is the last tiebreaker. It uses the same three-way pattern as the StringComparison
        // step, on rimd's int value.
        return (int)rimdFilter > (int)other2 ? 1 : 0 - (((int)rimdFilter < (int)other2) ? 1 : 0);
      }

      return 1;
    }

    if ((GraphNodeFilter)obj != null) {
      return -1;
    }

    return 0;
  }

  public int GetHashCode(IEqualityComparer comp) {
    if (this != null) {
      int num = 0;
      // Fields are folded from last to first, with each step computing num = C + (value + (num <<
      // 6) + (num >> 2)). For example, starting from num = 0 with rimd = 2, the first step gives
      // -1640531527 + 2 = -1640531525.
      num = -1640531527 + ((int)rimd + ((num << 6) + (num >> 2)));
      num = -1640531527 + ((includeFlowChildSteps ? 1 : 0) + ((num << 6) + (num >> 2)));
      num = -1640531527 + ((includeIntermediateFlowChildSteps ? 1 : 0) + ((num << 6) + (num >> 2)));
      num = -1640531527 + ((includeUnpinned ? 1 : 0) + ((num << 6) + (num >> 2)));
      // Only the mode hash receives the comparer, and it equals the mode's tag.
      num = -1640531527 + (mode.GetHashCode(comp) + ((num << 6) + (num >> 2)));
      num = -1640531527 + ((int)stringComparison + ((num << 6) + (num >> 2)));
      int num2 = -1640531527;
      string? text = searchText;
      int num3;
      // A null searchText contributes 0, which matches Equals treating two null texts as equal.
      if (text == null) {
        num3 = 0;
      }
      else {
        object obj = text;
        // Uses string's own hash, which is case-sensitive and so agrees with the ordinal
        // string.Equals used in Equals.
        num3 = obj.GetHashCode();
      }

      num = num2 + (num3 + ((num << 6) + (num >> 2)));
      return num;
    }

    return 0;
  }

  public sealed override int GetHashCode() {
    return GetHashCode(LanguagePrimitives.GenericEqualityComparer);
  }

  /// <summary>
  /// Makes the same checks as Equals(GraphNodeFilter), except that the comparer is passed to the
  /// mode comparison. The first differing field returns false.
  /// </summary>
  public bool Equals(GraphNodeFilter obj, IEqualityComparer comp) {
    if (this != null) {
      if (obj != null) {
        // Static string.Equals is ordinal and null-safe. So "Abc" and "abc" differ even when
        // stringComparison is OrdinalIgnoreCase.
        if (!string.Equals(searchText, obj.searchText)) {
          return false;
        }

        if (stringComparison != obj.stringComparison) {
          return false;
        }

        FlowFilterMode flowFilterMode = mode;
        FlowFilterMode obj2 = obj.mode;
        if (!flowFilterMode.Equals(obj2, comp)) {
          return false;
        }

        if (includeUnpinned != obj.includeUnpinned) {
          return false;
        }

        if (includeIntermediateFlowChildSteps != obj.includeIntermediateFlowChildSteps) {
          return false;
        }

        if (includeFlowChildSteps != obj.includeFlowChildSteps) {
          return false;
        }

        if (rimd != obj.rimd) {
          return false;
        }

        return true;
      }

      return false;
    }

    return obj == null;
  }

  /// <summary>
  /// Returns false for null or for an object of another type, instead of throwing as
  /// CompareTo(object) does.
  /// </summary>
  public bool Equals(object obj, IEqualityComparer comp) {
    GraphNodeFilter objTyped = obj as GraphNodeFilter;
    if (objTyped != null) {
      return Equals(objTyped, comp);
    }

    return false;
  }

  /// <summary>
  /// All seven fields must match, with mode checked by tag through FlowFilterMode.Equals.
  /// </summary>
  public bool Equals(GraphNodeFilter obj) {
    if (this != null) {
      if (obj != null) {
        if (!string.Equals(searchText, obj.searchText)) {
          return false;
        }

        if (stringComparison != obj.stringComparison) {
          return false;
        }

        FlowFilterMode flowFilterMode = mode;
        FlowFilterMode obj2 = obj.mode;
        if (!flowFilterMode.Equals(obj2)) {
          return false;
        }

        if (includeUnpinned != obj.includeUnpinned) {
          return false;
        }

        if (includeIntermediateFlowChildSteps != obj.includeIntermediateFlowChildSteps) {
          return false;
        }

        if (includeFlowChildSteps != obj.includeFlowChildSteps) {
          return false;
        }

        if (rimd != obj.rimd) {
          return false;
        }

        return true;
      }

      return false;
    }

    return obj == null;
  }

  /// <summary>
  /// Hash-based collections use this together with GetHashCode. Null or an object of another type
  /// gives false.
  /// </summary>
  public sealed override bool Equals(object obj) {
    GraphNodeFilter objTyped = obj as GraphNodeFilter;
    if (objTyped != null) {
      return Equals(objTyped);
    }

    return false;
  }
}
