/*
 * Represents a closed set of four flow filter modes, each identified by an integer tag from 0 to
 * 3. Four static fields hold one shared instance per case, and the public case properties return
 * those instances. The Is properties, ordering, hashing and equality all read only the tag, so two
 * instances with the same tag behave as the same mode. Text output goes through the F# structured
 * printf formatter.
 */
using System;
using System.Collections;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.Runtime.InteropServices;
using Microsoft.FSharp.Core;

namespace Vallavan.Prism.ViewModel;

[Serializable]
[StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
[RequireQualifiedAccess]
[DebuggerDisplay("{__DebugDisplay(),nq}")]
[CompilationMapping(SourceConstructFlags.SumType)]
public sealed class FlowFilterMode :
  IEquatable<FlowFilterMode>,
  IStructuralEquatable,
  IComparable<FlowFilterMode>,
  IComparable,
  IStructuralComparable
{
  /// <summary>
  /// The case number is 0 for General, 1 for UserAction, 2 for EventPublisher and 3 for RIMD. It is
  /// the only state, and it alone decides every comparison, hash and equality result below.
  /// </summary>
  [DebuggerBrowsable(DebuggerBrowsableState.Never)]
  internal readonly int _tag;

  /// <summary>
  /// Each case has one shared instance, built once when the type is initialized. The case
  /// properties return these instead of allocating.
  /// </summary>
  [DebuggerBrowsable(DebuggerBrowsableState.Never)]
  internal static readonly FlowFilterMode _unique_General =
    new FlowFilterMode(0);

  [DebuggerBrowsable(DebuggerBrowsableState.Never)]
  internal static readonly FlowFilterMode _unique_UserAction =
    new FlowFilterMode(1);

  [DebuggerBrowsable(DebuggerBrowsableState.Never)]
  internal static readonly FlowFilterMode _unique_EventPublisher =
    new FlowFilterMode(2);

  [DebuggerBrowsable(DebuggerBrowsableState.Never)]
  internal static readonly FlowFilterMode _unique_RIMD =
    new FlowFilterMode(3);

  /// <summary>
  /// Stores the tag as given, with no range check. The four static fields pass 0 to 3.
  /// </summary>
  [DynamicDependency(
    DynamicallyAccessedMemberTypes.PublicFields |
    DynamicallyAccessedMemberTypes.NonPublicFields |
    DynamicallyAccessedMemberTypes.PublicNestedTypes |
    DynamicallyAccessedMemberTypes.NonPublicNestedTypes |
    DynamicallyAccessedMemberTypes.PublicProperties |
    DynamicallyAccessedMemberTypes.NonPublicProperties,
    typeof(FlowFilterMode))]
  [DebuggerNonUserCode]
  internal FlowFilterMode(int _tag) { this._tag = _tag; }

  [DebuggerNonUserCode]
  [DebuggerBrowsable(DebuggerBrowsableState.Never)]
  public static FlowFilterMode General {
    [CompilationMapping(SourceConstructFlags.UnionCase, 0)]
    [DebuggerNonUserCode]
    get { return _unique_General; }
  }

  [DebuggerNonUserCode]
  [DebuggerBrowsable(DebuggerBrowsableState.Never)]
  public bool IsGeneral {
    [DebuggerNonUserCode]
    get { return Tag == 0; }
  }

  [DebuggerNonUserCode]
  [DebuggerBrowsable(DebuggerBrowsableState.Never)]
  public static FlowFilterMode UserAction {
    [CompilationMapping(SourceConstructFlags.UnionCase, 1)]
    [DebuggerNonUserCode]
    get { return _unique_UserAction; }
  }

  [DebuggerNonUserCode]
  [DebuggerBrowsable(DebuggerBrowsableState.Never)]
  public bool IsUserAction {
    [DebuggerNonUserCode]
    get { return Tag == 1; }
  }

  [DebuggerNonUserCode]
  [DebuggerBrowsable(DebuggerBrowsableState.Never)]
  public static FlowFilterMode EventPublisher {
    [CompilationMapping(SourceConstructFlags.UnionCase, 2)]
    [DebuggerNonUserCode]
    get { return _unique_EventPublisher; }
  }

  [DebuggerNonUserCode]
  [DebuggerBrowsable(DebuggerBrowsableState.Never)]
  public bool IsEventPublisher {
    [DebuggerNonUserCode]
    get { return Tag == 2; }
  }

  [DebuggerNonUserCode]
  [DebuggerBrowsable(DebuggerBrowsableState.Never)]
  public static FlowFilterMode RIMD {
    [CompilationMapping(SourceConstructFlags.UnionCase, 3)]
    [DebuggerNonUserCode]
    get { return _unique_RIMD; }
  }

  [DebuggerNonUserCode]
  [DebuggerBrowsable(DebuggerBrowsableState.Never)]
  public bool IsRIMD {
    [DebuggerNonUserCode]
    get { return Tag == 3; }
  }

  /// <summary>
  /// Exposes _tag so callers can switch on the case number. Each IsX property compares against it.
  /// </summary>
  [DebuggerNonUserCode]
  [DebuggerBrowsable(DebuggerBrowsableState.Never)]
  public int Tag {
    [DebuggerNonUserCode]
    get { return _tag; }
  }

  [DebuggerNonUserCode]
  [System.Runtime.CompilerServices.SpecialName]
  internal object __DebugDisplay() {
    return ExtraTopLevelOperators
          .PrintFormatToString(
    new PrintfFormat<FSharpFunc<FlowFilterMode, string>, Unit, string, string, FlowFilterMode>(
      "%+0.8A"
    ))
            .Invoke(this);
  }

  /// <summary>
  /// Formats the value with the F# "%+A" structured printer and builds a new format object on each
  /// call.
  /// </summary>
  public override string ToString() {
    return ExtraTopLevelOperators
          .PrintFormatToString(
    new PrintfFormat<FSharpFunc<FlowFilterMode, string>, Unit, string, string, FlowFilterMode>(
      "%+A"
    ))
            .Invoke(this);
  }

  /// <summary>
  /// Orders by tag, so General &lt; UserAction &lt; EventPublisher &lt; RIMD, and a null argument
  /// sorts below any instance. For example, UserAction (1) against RIMD (3) takes the _tag1 &lt;
  /// _tag2 branch and returns -1. Results here are always -1, 0 or 1.
  /// </summary>
  public int CompareTo(FlowFilterMode obj) {
    if (this != null) {
      if (obj != null) {
        int _tag1 = _tag;
        int _tag2 = obj._tag;
        return (_tag1 == _tag2) ? 0 : (_tag1 < _tag2) ? -1 : 1;
      }
      return 1;
    }
    else if (obj != null) {
      return -1;
    }
    else {
      return 0;
    }
  }

  /// <summary>
  /// Uses a hard cast, so an argument of another type throws InvalidCastException instead of
  /// returning a result. A null argument passes through and yields 1.
  /// </summary>
  public int CompareTo(object obj) {
    return CompareTo((FlowFilterMode)obj);
  }

  /// <summary>
  /// Gives the same tag ordering as CompareTo(FlowFilterMode).
  /// </summary>
  public int CompareTo(object obj, IComparer comp) {
    FlowFilterMode objTyped = (FlowFilterMode)obj;
    if (this != null) {
      if ((FlowFilterMode)obj != null) {
        int _tag1 = _tag;
        int _tag2 = objTyped._tag;
        return (_tag1 == _tag2) ? 0 : (_tag1 < _tag2) ? -1 : 1;
      }
      return 1;
    }
    else if ((FlowFilterMode)obj != null) {
      return -1;
    }
    else {
      return 0;
    }
  }

  /// <summary>
  /// The hash is the tag itself, 0 to 3. That keeps it consistent with Equals, since equal modes
  /// share a tag.
  /// </summary>
  public int GetHashCode(IEqualityComparer comp) {
    if (this != null) {
      return _tag;
    }
    return 0;
  }

  /// <summary>
  /// Routes through the comparer overload with the F# generic equality comparer, so the result is
  /// still just the tag.
  /// </summary>
  public sealed override int GetHashCode() {
    return GetHashCode(LanguagePrimitives.GenericEqualityComparer);
  }

  /// <summary>
  /// Two modes are equal exactly when their tags match. A null argument gives false.
  /// </summary>
  public bool Equals(FlowFilterMode obj, IEqualityComparer comp) {
    if (this != null) {
      if (obj != null) {
        int _tag1 = _tag;
        int _tag2 = obj._tag;
        return _tag1 == _tag2;
      }

      return false;
    }

    return obj == null;
  }

  /// <summary>
  /// Returns false for null or for an object of another type, and otherwise defers to the typed
  /// overload.
  /// </summary>
  public bool Equals(object obj, IEqualityComparer comp) {
    FlowFilterMode objTyped = obj as FlowFilterMode;
    if (objTyped != null) {
      return Equals(objTyped, comp);
    }

    return false;
  }

  public bool Equals(FlowFilterMode obj) {
    if (this != null) {
      if (obj != null) {
        int _tag1 = _tag;
        int _tag2 = obj._tag;
        return _tag1 == _tag2;
      }

      return false;
    }

    return obj == null;
  }

  /// <summary>
  /// Returns false for null or for any object that is not a FlowFilterMode, and otherwise defers to
  /// the typed Equals.
  /// </summary>
  public sealed override bool Equals(object obj) {
    FlowFilterMode objTyped = obj as FlowFilterMode;
    if (objTyped != null) {
      return Equals(objTyped);
    }

    return false;
  }
}
