/*
 * Models a closed set of 27 outline filter kinds, each a single shared instance that carries only
 * an integer tag from 0 to 26. Callers get a kind through its static property and test it with the
 * matching Is property; both read the same tag. Equality, hashing and ordering all work on the tag
 * alone, so two values are equal exactly when their tags match, and they sort in the order the
 * cases are declared. Text for ToString and the debugger comes from F# printf "%A" formatting,
 * which prints the case name.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using Microsoft.FSharp.Core;
using static Microsoft.FSharp.Core.LanguagePrimitives;

namespace Vallavan.Prism.ViewModel;

/// <summary>
/// Sealed, with only an internal constructor, so outside this assembly the shared instances below
/// are the only values. SumType marks the class as an F# union, which lets F# formatting and
/// reflection treat each tag as a named case. RequireQualifiedAccess makes F# code write
/// OutlineFilterType.Fields rather than Fields. DebuggerDisplay shows the text from __DebugDisplay
/// without quotes.
/// </summary>
[Serializable]
[StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
[RequireQualifiedAccess]
[CompilationMapping(SourceConstructFlags.SumType)]
[DebuggerDisplay("{__DebugDisplay(),nq}")]
public sealed class OutlineFilterType : IEquatable<OutlineFilterType>, IStructuralEquatable, IComparable<OutlineFilterType>, IComparable, IStructuralComparable
{
  /// <summary>
  /// The only instance state. Every Is property, comparison, equality check and hash reads it. For
  /// the shared instances it lies in 0 to 26, and each case has a distinct value.
  /// </summary>
  [DebuggerBrowsable(DebuggerBrowsableState.Never)]
  internal readonly int _tag;

  /// <summary>
  /// One cached instance per case, created once when the type is initialised. The case properties
  /// return these objects, so two reads of Procedures give the same reference and allocate nothing.
  /// </summary>
  [DebuggerBrowsable(DebuggerBrowsableState.Never)]
  internal static readonly OutlineFilterType _unique_Procedures = new OutlineFilterType(0);

  [DebuggerBrowsable(DebuggerBrowsableState.Never)]
  internal static readonly OutlineFilterType _unique_EventPublishers = new OutlineFilterType(1);

  [DebuggerBrowsable(DebuggerBrowsableState.Never)]
  internal static readonly OutlineFilterType _unique_EventSubscribers = new OutlineFilterType(2);

  [DebuggerBrowsable(DebuggerBrowsableState.Never)]
  internal static readonly OutlineFilterType _unique_Events = new OutlineFilterType(3);

  [DebuggerBrowsable(DebuggerBrowsableState.Never)]
  internal static readonly OutlineFilterType _unique_Triggers = new OutlineFilterType(4);

  [DebuggerBrowsable(DebuggerBrowsableState.Never)]
  internal static readonly OutlineFilterType _unique_TriggerEvents = new OutlineFilterType(5);

  /// <summary>
  /// Variables (6) and UsedGlobalVariables (7) are separate cases with adjacent tags. Equals tells
  /// them apart, and CompareTo sorts Variables first.
  /// </summary>
  [DebuggerBrowsable(DebuggerBrowsableState.Never)]
  internal static readonly OutlineFilterType _unique_Variables = new OutlineFilterType(6);

  [DebuggerBrowsable(DebuggerBrowsableState.Never)]
  internal static readonly OutlineFilterType _unique_UsedGlobalVariables = new OutlineFilterType(7);

  [DebuggerBrowsable(DebuggerBrowsableState.Never)]
  internal static readonly OutlineFilterType _unique_Parameters = new OutlineFilterType(8);

  [DebuggerBrowsable(DebuggerBrowsableState.Never)]
  internal static readonly OutlineFilterType _unique_Labels = new OutlineFilterType(9);

  [DebuggerBrowsable(DebuggerBrowsableState.Never)]
  internal static readonly OutlineFilterType _unique_Fields = new OutlineFilterType(10);

  [DebuggerBrowsable(DebuggerBrowsableState.Never)]
  internal static readonly OutlineFilterType _unique_Keys = new OutlineFilterType(11);

  [DebuggerBrowsable(DebuggerBrowsableState.Never)]
  internal static readonly OutlineFilterType _unique_FieldGroups = new OutlineFilterType(12);

  [DebuggerBrowsable(DebuggerBrowsableState.Never)]
  internal static readonly OutlineFilterType _unique_Values = new OutlineFilterType(13);

  [DebuggerBrowsable(DebuggerBrowsableState.Never)]
  internal static readonly OutlineFilterType _unique_Controls = new OutlineFilterType(14);

  [DebuggerBrowsable(DebuggerBrowsableState.Never)]
  internal static readonly OutlineFilterType _unique_Actions = new OutlineFilterType(15);

  [DebuggerBrowsable(DebuggerBrowsableState.Never)]
  internal static readonly OutlineFilterType _unique_Views = new OutlineFilterType(16);

  [DebuggerBrowsable(DebuggerBrowsableState.Never)]
  internal static readonly OutlineFilterType _unique_DataItems = new OutlineFilterType(17);

  [DebuggerBrowsable(DebuggerBrowsableState.Never)]
  internal static readonly OutlineFilterType _unique_Columns = new OutlineFilterType(18);

  [DebuggerBrowsable(DebuggerBrowsableState.Never)]
  internal static readonly OutlineFilterType _unique_Filters = new OutlineFilterType(19);

  [DebuggerBrowsable(DebuggerBrowsableState.Never)]
  internal static readonly OutlineFilterType _unique_Layouts = new OutlineFilterType(20);

  [DebuggerBrowsable(DebuggerBrowsableState.Never)]
  internal static readonly OutlineFilterType _unique_RequestPage = new OutlineFilterType(21);

  [DebuggerBrowsable(DebuggerBrowsableState.Never)]
  internal static readonly OutlineFilterType _unique_ReportLabels = new OutlineFilterType(22);

  [DebuggerBrowsable(DebuggerBrowsableState.Never)]
  internal static readonly OutlineFilterType _unique_Elements = new OutlineFilterType(23);

  [DebuggerBrowsable(DebuggerBrowsableState.Never)]
  internal static readonly OutlineFilterType _unique_Attributes = new OutlineFilterType(24);

  [DebuggerBrowsable(DebuggerBrowsableState.Never)]
  internal static readonly OutlineFilterType _unique_Properties = new OutlineFilterType(25);

  /// <summary>
  /// Annotations has the highest tag, 26, so it sorts after every other case. A new case needs the
  /// next free tag, 27, plus its own property pair.
  /// </summary>
  [DebuggerBrowsable(DebuggerBrowsableState.Never)]
  internal static readonly OutlineFilterType _unique_Annotations = new OutlineFilterType(26);

  /// <summary>
  /// Keeps this type's fields, properties and nested types from being removed by IL trimming. The
  /// reflection-based "%A" formatting in ToString and __DebugDisplay reads these members.
  /// </summary>
  [DynamicDependency(DynamicallyAccessedMemberTypes.PublicFields | DynamicallyAccessedMemberTypes.NonPublicFields | DynamicallyAccessedMemberTypes.PublicNestedTypes | DynamicallyAccessedMemberTypes.NonPublicNestedTypes | DynamicallyAccessedMemberTypes.PublicProperties | DynamicallyAccessedMemberTypes.NonPublicProperties, typeof(OutlineFilterType))]
  [DebuggerNonUserCode]
  internal OutlineFilterType(int _tag)
  {
    // The tag is stored without a range check. Only the static fields above call this, each with a
    // distinct literal.
    this._tag = _tag;
  }

  /// <summary>
  /// Returns the cached instance rather than a new object, so reference comparison and Equals agree
  /// for values obtained here.
  /// </summary>
  [DebuggerNonUserCode]
  [DebuggerBrowsable(DebuggerBrowsableState.Never)]
  public static OutlineFilterType Procedures
  {
    // The UnionCase index 0 ties this getter to case 0. It has to match the tag given to
    // _unique_Procedures, or F# tooling would attach the wrong name to the case.
    [CompilationMapping(SourceConstructFlags.UnionCase, 0)]
    [DebuggerNonUserCode]
    get
    {
      return _unique_Procedures;
    }
  }

  [DebuggerNonUserCode]
  [DebuggerBrowsable(DebuggerBrowsableState.Never)]
  public bool IsProcedures
  {
    [DebuggerNonUserCode]
    get
    {
      // The test goes through Tag, not the field. For a shared instance exactly one Is property
      // returns true.
      return Tag == 0;
    }
  }

  [DebuggerNonUserCode]
  [DebuggerBrowsable(DebuggerBrowsableState.Never)]
  public static OutlineFilterType EventPublishers
  {
    [CompilationMapping(SourceConstructFlags.UnionCase, 1)]
    [DebuggerNonUserCode]
    get
    {
      return _unique_EventPublishers;
    }
  }

  [DebuggerNonUserCode]
  [DebuggerBrowsable(DebuggerBrowsableState.Never)]
  public bool IsEventPublishers
  {
    [DebuggerNonUserCode]
    get
    {
      return Tag == 1;
    }
  }

  [DebuggerNonUserCode]
  [DebuggerBrowsable(DebuggerBrowsableState.Never)]
  public static OutlineFilterType EventSubscribers
  {
    [CompilationMapping(SourceConstructFlags.UnionCase, 2)]
    [DebuggerNonUserCode]
    get
    {
      return _unique_EventSubscribers;
    }
  }

  [DebuggerNonUserCode]
  [DebuggerBrowsable(DebuggerBrowsableState.Never)]
  public bool IsEventSubscribers
  {
    [DebuggerNonUserCode]
    get
    {
      return Tag == 2;
    }
  }

  [DebuggerNonUserCode]
  [DebuggerBrowsable(DebuggerBrowsableState.Never)]
  public static OutlineFilterType Events
  {
    [CompilationMapping(SourceConstructFlags.UnionCase, 3)]
    [DebuggerNonUserCode]
    get
    {
      return _unique_Events;
    }
  }

  [DebuggerNonUserCode]
  [DebuggerBrowsable(DebuggerBrowsableState.Never)]
  public bool IsEvents
  {
    [DebuggerNonUserCode]
    get
    {
      return Tag == 3;
    }
  }

  [DebuggerNonUserCode]
  [DebuggerBrowsable(DebuggerBrowsableState.Never)]
  public static OutlineFilterType Triggers
  {
    [CompilationMapping(SourceConstructFlags.UnionCase, 4)]
    [DebuggerNonUserCode]
    get
    {
      return _unique_Triggers;
    }
  }

  [DebuggerNonUserCode]
  [DebuggerBrowsable(DebuggerBrowsableState.Never)]
  public bool IsTriggers
  {
    [DebuggerNonUserCode]
    get
    {
      return Tag == 4;
    }
  }

  [DebuggerNonUserCode]
  [DebuggerBrowsable(DebuggerBrowsableState.Never)]
  public static OutlineFilterType TriggerEvents
  {
    [CompilationMapping(SourceConstructFlags.UnionCase, 5)]
    [DebuggerNonUserCode]
    get
    {
      return _unique_TriggerEvents;
    }
  }

  [DebuggerNonUserCode]
  [DebuggerBrowsable(DebuggerBrowsableState.Never)]
  public bool IsTriggerEvents
  {
    [DebuggerNonUserCode]
    get
    {
      return Tag == 5;
    }
  }

  /// <summary>
  /// Tag 6, the same number carried in the UnionCase mapping and in IsVariables. All three must
  /// change together.
  /// </summary>
  [DebuggerNonUserCode]
  [DebuggerBrowsable(DebuggerBrowsableState.Never)]
  public static OutlineFilterType Variables
  {
    [CompilationMapping(SourceConstructFlags.UnionCase, 6)]
    [DebuggerNonUserCode]
    get
    {
      return _unique_Variables;
    }
  }

  [DebuggerNonUserCode]
  [DebuggerBrowsable(DebuggerBrowsableState.Never)]
  public bool IsVariables
  {
    [DebuggerNonUserCode]
    get
    {
      return Tag == 6;
    }
  }

  [DebuggerNonUserCode]
  [DebuggerBrowsable(DebuggerBrowsableState.Never)]
  public static OutlineFilterType UsedGlobalVariables
  {
    [CompilationMapping(SourceConstructFlags.UnionCase, 7)]
    [DebuggerNonUserCode]
    get
    {
      return _unique_UsedGlobalVariables;
    }
  }

  [DebuggerNonUserCode]
  [DebuggerBrowsable(DebuggerBrowsableState.Never)]
  public bool IsUsedGlobalVariables
  {
    [DebuggerNonUserCode]
    get
    {
      return Tag == 7;
    }
  }

  [DebuggerNonUserCode]
  [DebuggerBrowsable(DebuggerBrowsableState.Never)]
  public static OutlineFilterType Parameters
  {
    [CompilationMapping(SourceConstructFlags.UnionCase, 8)]
    [DebuggerNonUserCode]
    get
    {
      return _unique_Parameters;
    }
  }

  [DebuggerNonUserCode]
  [DebuggerBrowsable(DebuggerBrowsableState.Never)]
  public bool IsParameters
  {
    [DebuggerNonUserCode]
    get
    {
      return Tag == 8;
    }
  }

  [DebuggerNonUserCode]
  [DebuggerBrowsable(DebuggerBrowsableState.Never)]
  public static OutlineFilterType Labels
  {
    [CompilationMapping(SourceConstructFlags.UnionCase, 9)]
    [DebuggerNonUserCode]
    get
    {
      return _unique_Labels;
    }
  }

  [DebuggerNonUserCode]
  [DebuggerBrowsable(DebuggerBrowsableState.Never)]
  public bool IsLabels
  {
    [DebuggerNonUserCode]
    get
    {
      return Tag == 9;
    }
  }

  [DebuggerNonUserCode]
  [DebuggerBrowsable(DebuggerBrowsableState.Never)]
  public static OutlineFilterType Fields
  {
    [CompilationMapping(SourceConstructFlags.UnionCase, 10)]
    [DebuggerNonUserCode]
    get
    {
      return _unique_Fields;
    }
  }

  [DebuggerNonUserCode]
  [DebuggerBrowsable(DebuggerBrowsableState.Never)]
  public bool IsFields
  {
    [DebuggerNonUserCode]
    get
    {
      return Tag == 10;
    }
  }

  [DebuggerNonUserCode]
  [DebuggerBrowsable(DebuggerBrowsableState.Never)]
  public static OutlineFilterType Keys
  {
    [CompilationMapping(SourceConstructFlags.UnionCase, 11)]
    [DebuggerNonUserCode]
    get
    {
      return _unique_Keys;
    }
  }

  [DebuggerNonUserCode]
  [DebuggerBrowsable(DebuggerBrowsableState.Never)]
  public bool IsKeys
  {
    [DebuggerNonUserCode]
    get
    {
      return Tag == 11;
    }
  }

  [DebuggerNonUserCode]
  [DebuggerBrowsable(DebuggerBrowsableState.Never)]
  public static OutlineFilterType FieldGroups
  {
    [CompilationMapping(SourceConstructFlags.UnionCase, 12)]
    [DebuggerNonUserCode]
    get
    {
      return _unique_FieldGroups;
    }
  }

  [DebuggerNonUserCode]
  [DebuggerBrowsable(DebuggerBrowsableState.Never)]
  public bool IsFieldGroups
  {
    [DebuggerNonUserCode]
    get
    {
      return Tag == 12;
    }
  }

  /// <summary>
  /// Values is tag 13. Its hash code is therefore 13, and comparing it with Fields (10) gives 3.
  /// </summary>
  [DebuggerNonUserCode]
  [DebuggerBrowsable(DebuggerBrowsableState.Never)]
  public static OutlineFilterType Values
  {
    [CompilationMapping(SourceConstructFlags.UnionCase, 13)]
    [DebuggerNonUserCode]
    get
    {
      return _unique_Values;
    }
  }

  [DebuggerNonUserCode]
  [DebuggerBrowsable(DebuggerBrowsableState.Never)]
  public bool IsValues
  {
    [DebuggerNonUserCode]
    get
    {
      return Tag == 13;
    }
  }

  [DebuggerNonUserCode]
  [DebuggerBrowsable(DebuggerBrowsableState.Never)]
  public static OutlineFilterType Controls
  {
    [CompilationMapping(SourceConstructFlags.UnionCase, 14)]
    [DebuggerNonUserCode]
    get
    {
      return _unique_Controls;
    }
  }

  [DebuggerNonUserCode]
  [DebuggerBrowsable(DebuggerBrowsableState.Never)]
  public bool IsControls
  {
    [DebuggerNonUserCode]
    get
    {
      return Tag == 14;
    }
  }

  [DebuggerNonUserCode]
  [DebuggerBrowsable(DebuggerBrowsableState.Never)]
  public static OutlineFilterType Actions
  {
    [CompilationMapping(SourceConstructFlags.UnionCase, 15)]
    [DebuggerNonUserCode]
    get
    {
      return _unique_Actions;
    }
  }

  [DebuggerNonUserCode]
  [DebuggerBrowsable(DebuggerBrowsableState.Never)]
  public bool IsActions
  {
    [DebuggerNonUserCode]
    get
    {
      return Tag == 15;
    }
  }

  [DebuggerNonUserCode]
  [DebuggerBrowsable(DebuggerBrowsableState.Never)]
  public static OutlineFilterType Views
  {
    [CompilationMapping(SourceConstructFlags.UnionCase, 16)]
    [DebuggerNonUserCode]
    get
    {
      return _unique_Views;
    }
  }

  [DebuggerNonUserCode]
  [DebuggerBrowsable(DebuggerBrowsableState.Never)]
  public bool IsViews
  {
    [DebuggerNonUserCode]
    get
    {
      return Tag == 16;
    }
  }

  [DebuggerNonUserCode]
  [DebuggerBrowsable(DebuggerBrowsableState.Never)]
  public static OutlineFilterType DataItems
  {
    [CompilationMapping(SourceConstructFlags.UnionCase, 17)]
    [DebuggerNonUserCode]
    get
    {
      return _unique_DataItems;
    }
  }

  [DebuggerNonUserCode]
  [DebuggerBrowsable(DebuggerBrowsableState.Never)]
  public bool IsDataItems
  {
    [DebuggerNonUserCode]
    get
    {
      return Tag == 17;
    }
  }

  [DebuggerNonUserCode]
  [DebuggerBrowsable(DebuggerBrowsableState.Never)]
  public static OutlineFilterType Columns
  {
    [CompilationMapping(SourceConstructFlags.UnionCase, 18)]
    [DebuggerNonUserCode]
    get
    {
      return _unique_Columns;
    }
  }

  [DebuggerNonUserCode]
  [DebuggerBrowsable(DebuggerBrowsableState.Never)]
  public bool IsColumns
  {
    [DebuggerNonUserCode]
    get
    {
      return Tag == 18;
    }
  }

  [DebuggerNonUserCode]
  [DebuggerBrowsable(DebuggerBrowsableState.Never)]
  public static OutlineFilterType Filters
  {
    [CompilationMapping(SourceConstructFlags.UnionCase, 19)]
    [DebuggerNonUserCode]
    get
    {
      return _unique_Filters;
    }
  }

  [DebuggerNonUserCode]
  [DebuggerBrowsable(DebuggerBrowsableState.Never)]
  public bool IsFilters
  {
    [DebuggerNonUserCode]
    get
    {
      return Tag == 19;
    }
  }

  [DebuggerNonUserCode]
  [DebuggerBrowsable(DebuggerBrowsableState.Never)]
  public static OutlineFilterType Layouts
  {
    [CompilationMapping(SourceConstructFlags.UnionCase, 20)]
    [DebuggerNonUserCode]
    get
    {
      return _unique_Layouts;
    }
  }

  [DebuggerNonUserCode]
  [DebuggerBrowsable(DebuggerBrowsableState.Never)]
  public bool IsLayouts
  {
    [DebuggerNonUserCode]
    get
    {
      return Tag == 20;
    }
  }

  [DebuggerNonUserCode]
  [DebuggerBrowsable(DebuggerBrowsableState.Never)]
  public static OutlineFilterType RequestPage
  {
    [CompilationMapping(SourceConstructFlags.UnionCase, 21)]
    [DebuggerNonUserCode]
    get
    {
      return _unique_RequestPage;
    }
  }

  [DebuggerNonUserCode]
  [DebuggerBrowsable(DebuggerBrowsableState.Never)]
  public bool IsRequestPage
  {
    [DebuggerNonUserCode]
    get
    {
      return Tag == 21;
    }
  }

  [DebuggerNonUserCode]
  [DebuggerBrowsable(DebuggerBrowsableState.Never)]
  public static OutlineFilterType ReportLabels
  {
    [CompilationMapping(SourceConstructFlags.UnionCase, 22)]
    [DebuggerNonUserCode]
    get
    {
      return _unique_ReportLabels;
    }
  }

  [DebuggerNonUserCode]
  [DebuggerBrowsable(DebuggerBrowsableState.Never)]
  public bool IsReportLabels
  {
    [DebuggerNonUserCode]
    get
    {
      return Tag == 22;
    }
  }

  [DebuggerNonUserCode]
  [DebuggerBrowsable(DebuggerBrowsableState.Never)]
  public static OutlineFilterType Elements
  {
    [CompilationMapping(SourceConstructFlags.UnionCase, 23)]
    [DebuggerNonUserCode]
    get
    {
      return _unique_Elements;
    }
  }

  [DebuggerNonUserCode]
  [DebuggerBrowsable(DebuggerBrowsableState.Never)]
  public bool IsElements
  {
    [DebuggerNonUserCode]
    get
    {
      return Tag == 23;
    }
  }

  [DebuggerNonUserCode]
  [DebuggerBrowsable(DebuggerBrowsableState.Never)]
  public static OutlineFilterType Attributes
  {
    [CompilationMapping(SourceConstructFlags.UnionCase, 24)]
    [DebuggerNonUserCode]
    get
    {
      return _unique_Attributes;
    }
  }

  [DebuggerNonUserCode]
  [DebuggerBrowsable(DebuggerBrowsableState.Never)]
  public bool IsAttributes
  {
    [DebuggerNonUserCode]
    get
    {
      return Tag == 24;
    }
  }

  [DebuggerNonUserCode]
  [DebuggerBrowsable(DebuggerBrowsableState.Never)]
  public static OutlineFilterType Properties
  {
    [CompilationMapping(SourceConstructFlags.UnionCase, 25)]
    [DebuggerNonUserCode]
    get
    {
      return _unique_Properties;
    }
  }

  [DebuggerNonUserCode]
  [DebuggerBrowsable(DebuggerBrowsableState.Never)]
  public bool IsProperties
  {
    [DebuggerNonUserCode]
    get
    {
      return Tag == 25;
    }
  }

  /// <summary>
  /// The last case. Its mapping index 26 matches the tag in _unique_Annotations.
  /// </summary>
  [DebuggerNonUserCode]
  [DebuggerBrowsable(DebuggerBrowsableState.Never)]
  public static OutlineFilterType Annotations
  {
    [CompilationMapping(SourceConstructFlags.UnionCase, 26)]
    [DebuggerNonUserCode]
    get
    {
      return _unique_Annotations;
    }
  }

  [DebuggerNonUserCode]
  [DebuggerBrowsable(DebuggerBrowsableState.Never)]
  public bool IsAnnotations
  {
    [DebuggerNonUserCode]
    get
    {
      // Tag 26. With the other Is properties, this covers every tag from 0 to 26 exactly once.
      return Tag == 26;
    }
  }

  /// <summary>
  /// Public read-only view of _tag. The Is properties use it to test for their case.
  /// </summary>
  [DebuggerNonUserCode]
  [DebuggerBrowsable(DebuggerBrowsableState.Never)]
  public int Tag
  {
    [DebuggerNonUserCode]
    get
    {
      return _tag;
    }
  }

  /// <summary>
  /// Builds the debugger text with F# printf "%+0.8A" structured formatting. For these cases it
  /// prints the case name, such as Procedures.
  /// </summary>
  [SpecialName]
  [DebuggerNonUserCode]
  internal object __DebugDisplay()
  {
    // PrintFormatToString returns a function expecting one OutlineFilterType, and Invoke applies
    // it to this instance.
    return ExtraTopLevelOperators.PrintFormatToString(
      new PrintfFormat<FSharpFunc<OutlineFilterType, string>, Unit, string, string, string>("%+0.8A"))
      .Invoke(this);
  }

  /// <summary>
  /// Uses F# "%+A" formatting. For example, Fields.ToString() yields "Fields" and
  /// Layouts.ToString() yields "Layouts".
  /// </summary>
  public override string ToString()
  {
    return ExtraTopLevelOperators.PrintFormatToString(
      new PrintfFormat<FSharpFunc<OutlineFilterType, string>, Unit, string, string, OutlineFilterType>("%+A"))
      .Invoke(this);
  }

  /// <summary>
  /// Orders by tag, so the result follows declaration order. A null argument sorts before any
  /// instance and returns 1.
  /// </summary>
  public int CompareTo(OutlineFilterType obj)
  {
    if (this == null)
    {
      return obj == null ? 0 : -1;
    }
    if (obj == null)
    {
      return 1;
    }
    int tag = _tag;
    int tag2 = obj._tag;
    if (tag == tag2)
    {
      return 0;
    }
    // Since the tags lie between 0 and 26, the difference cannot overflow, and only its sign
    // carries meaning. Example: Procedures (0) against Keys (11) returns -11, and Keys against
    // Procedures returns 11.
    return tag - tag2;
  }

  /// <summary>
  /// The cast throws InvalidCastException when obj is some other type. A null obj gets through the
  /// cast and returns 1 from the typed overload.
  /// </summary>
  public int CompareTo(object obj)
  {
    return CompareTo((OutlineFilterType)obj);
  }

  /// <summary>
  /// Structural comparison takes a comparer but never uses it. The result is the same tag
  /// difference as the typed CompareTo.
  /// </summary>
  public int CompareTo(object obj, IComparer comp)
  {
    OutlineFilterType outlineFilterType = (OutlineFilterType)obj;
    if (this == null)
    {
      return outlineFilterType == null ? 0 : -1;
    }
    // Repeats the cast of obj. The result is the same reference as outlineFilterType, so this
    // branch runs exactly when obj is null.
    if ((OutlineFilterType)obj == null)
    {
      return 1;
    }
    int tag = _tag;
    int tag2 = outlineFilterType._tag;
    if (tag == tag2)
    {
      return 0;
    }
    return tag - tag2;
  }

  /// <summary>
  /// The hash is the tag itself and the comparer is ignored. Procedures hashes to 0 and Annotations
  /// to 26, so the 27 cases never collide.
  /// </summary>
  public int GetHashCode(IEqualityComparer comp)
  {
    if (this != null)
    {
      return _tag;
    }
    return 0;
  }

  /// <summary>
  /// Passes F#'s generic equality comparer to the overload above, which ignores it. The hash
  /// therefore equals the tag and stays consistent with Equals.
  /// </summary>
  public sealed override int GetHashCode()
  {
    return GetHashCode(GenericEqualityComparer);
  }

  /// <summary>
  /// Like the hash, this ignores the comparer and compares tags only. Two instances with the same
  /// tag are equal even if they are different objects.
  /// </summary>
  public bool Equals(OutlineFilterType obj, IEqualityComparer comp)
  {
    if (this == null)
    {
      return obj == null;
    }
    if (obj == null)
    {
      return false;
    }
    int tag = _tag;
    int tag2 = obj._tag;
    // Plain integer equality. For example, Fields (10) and Keys (11) are unequal.
    return tag == tag2;
  }

  public bool Equals(object obj, IEqualityComparer comp)
  {
    OutlineFilterType other = this;
    // The type test fails for null and for any other type, so those inputs return false instead of
    // throwing.
    if (obj is OutlineFilterType outlineFilterType)
    {
      return other.Equals(outlineFilterType, comp);
    }
    return false;
  }

  /// <summary>
  /// The IEquatable path, used by generic collections such as Dictionary and HashSet. It applies
  /// the same tag test as the comparer overload, so collection lookups agree with GetHashCode.
  /// </summary>
  public bool Equals(OutlineFilterType obj)
  {
    if (this == null)
    {
      return obj == null;
    }
    if (obj == null)
    {
      return false;
    }
    int tag = _tag;
    int tag2 = obj._tag;
    return tag == tag2;
  }

  /// <summary>
  /// The object override fails the type test for null and for foreign types and returns false.
  /// Otherwise it defers to the typed Equals, so all the equality paths give the same answer.
  /// </summary>
  public sealed override bool Equals(object obj)
  {
    if (obj is OutlineFilterType other)
    {
      return Equals(other);
    }
    return false;
  }
}
