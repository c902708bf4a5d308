/*
 * Maps three different descriptions of a code element onto one of 25 header styles: a semantic
 * declaration reference, a set of outline node flags, and a graph node label. Callers can then
 * pick how a header is drawn, whatever source the element came from. The style is a value type
 * holding only an integer tag from 0 to 24. The static properties build each case, the Is
 * properties test it, and CaseNames supplies the display text by the same index. Equality, hashing
 * and ordering all reduce to the tag, so two separately built values for the same case are equal,
 * and values sort in declaration order with Module first and Unresolved last.
 */
namespace Vallavan.Prism.Mvvm.ViewModels.Al.Object;
using Vallavan.Prism.ViewModel;

using Microsoft.FSharp.Core;
using Vallavan.Graph;
using Vallavan.Semantics; using static Vallavan.Semantics.SemanticAnalysis;
using System;
using System.Collections;

/// <summary>
/// A value with a single int payload, so default(HeaderVisualStyle) has tag 0 and reads as Module.
/// It implements the generic, non-generic and structural equality and comparison interfaces, and
/// all of them defer to the tag, so the value behaves the same as a dictionary key, in sorted
/// collections and with FSharp.Core comparers.
/// </summary>
[Serializable]
public struct HeaderVisualStyle : IEquatable<HeaderVisualStyle>, IStructuralEquatable, IComparable<HeaderVisualStyle>, IComparable, IStructuralComparable {
  /// <summary>
  /// Indexed by tag: CaseNames[i] must name the case whose factory passes i, for example index 12
  /// is "Procedure" to match Procedure =&gt; new HeaderVisualStyle(12). Adding or reordering a case
  /// means keeping this array and the numbers below in step, or ToString prints the wrong name.
  /// </summary>
  private static readonly string[] CaseNames = {
    "Module",
    "CompilationUnit",
    "Object",
    "Uncategorized",
    "FieldLike",
    "FieldGroup",
    "Property",
    "DataItem",
    "XmlPortTextNode",
    "PageControl",
    "PageAction",
    "PageView",
    "Procedure",
    "Trigger",
    "TriggerEvent",
    "Field",
    "Key",
    "Event",
    "RequestPage",
    "EnumValue",
    "ReportLayout",
    "ReportLabel",
    "DotNetAssembly",
    "DotNetType",
    "Unresolved"
  };

  /// <summary>
  /// The only state in the struct; every member below reads it, and nothing checks that it lies in
  /// 0..24.
  /// </summary>
  internal readonly int _tag;

  /// <summary>
  /// Internal, so code outside the assembly can get values only through the named static
  /// properties, while code inside it can pass any int.
  /// </summary>
  internal HeaderVisualStyle(int _tag) {
    this._tag = _tag;
  }

  public int Tag => _tag;

  /// <summary>
  /// Each case property builds a fresh value on every read. Because equality is by tag, a
  /// comparison against HeaderVisualStyle.Module gives the same result whichever instance was used.
  /// Each Is property is the matching tag test.
  /// </summary>
  public static HeaderVisualStyle Module => new HeaderVisualStyle(0);
  public bool IsModule => Tag == 0;

  public static HeaderVisualStyle CompilationUnit => new HeaderVisualStyle(1);
  public bool IsCompilationUnit => Tag == 1;

  public static HeaderVisualStyle Object => new HeaderVisualStyle(2);
  public bool IsObject => Tag == 2;

  public static HeaderVisualStyle Uncategorized => new HeaderVisualStyle(3);
  public bool IsUncategorized => Tag == 3;

  public static HeaderVisualStyle FieldLike => new HeaderVisualStyle(4);
  public bool IsFieldLike => Tag == 4;

  public static HeaderVisualStyle FieldGroup => new HeaderVisualStyle(5);
  public bool IsFieldGroup => Tag == 5;

  public static HeaderVisualStyle Property => new HeaderVisualStyle(6);
  public bool IsProperty => Tag == 6;

  public static HeaderVisualStyle DataItem => new HeaderVisualStyle(7);
  public bool IsDataItem => Tag == 7;

  public static HeaderVisualStyle XmlPortTextNode => new HeaderVisualStyle(8);
  public bool IsXmlPortTextNode => Tag == 8;

  public static HeaderVisualStyle PageControl => new HeaderVisualStyle(9);
  public bool IsPageControl => Tag == 9;

  public static HeaderVisualStyle PageAction => new HeaderVisualStyle(10);
  public bool IsPageAction => Tag == 10;

  public static HeaderVisualStyle PageView => new HeaderVisualStyle(11);
  public bool IsPageView => Tag == 11;

  public static HeaderVisualStyle Procedure => new HeaderVisualStyle(12);
  public bool IsProcedure => Tag == 12;

  public static HeaderVisualStyle Trigger => new HeaderVisualStyle(13);
  public bool IsTrigger => Tag == 13;

  public static HeaderVisualStyle TriggerEvent => new HeaderVisualStyle(14);
  public bool IsTriggerEvent => Tag == 14;

  public static HeaderVisualStyle Field => new HeaderVisualStyle(15);
  public bool IsField => Tag == 15;

  public static HeaderVisualStyle Key => new HeaderVisualStyle(16);
  public bool IsKey => Tag == 16;

  public static HeaderVisualStyle Event => new HeaderVisualStyle(17);
  public bool IsEvent => Tag == 17;

  public static HeaderVisualStyle RequestPage => new HeaderVisualStyle(18);
  public bool IsRequestPage => Tag == 18;

  public static HeaderVisualStyle EnumValue => new HeaderVisualStyle(19);
  public bool IsEnumValue => Tag == 19;

  public static HeaderVisualStyle ReportLayout => new HeaderVisualStyle(20);
  public bool IsReportLayout => Tag == 20;

  public static HeaderVisualStyle ReportLabel => new HeaderVisualStyle(21);
  public bool IsReportLabel => Tag == 21;

  public static HeaderVisualStyle DotNetAssembly => new HeaderVisualStyle(22);
  public bool IsDotNetAssembly => Tag == 22;

  public static HeaderVisualStyle DotNetType => new HeaderVisualStyle(23);
  public bool IsDotNetType => Tag == 23;

  public static HeaderVisualStyle Unresolved => new HeaderVisualStyle(24);
  public bool IsUnresolved => Tag == 24;

  /// <summary>
  /// Looks up the case name by tag, so Procedure prints "Procedure". A tag outside 0..24, which
  /// only the internal constructor can produce, throws IndexOutOfRangeException.
  /// </summary>
  public override string ToString() {
    return CaseNames[_tag];
  }

  /// <summary>
  /// Orders by tag, which gives the declaration order of the cases. Since tags lie in 0..24, the
  /// subtraction cannot overflow; for example, Module (0) against Procedure (12) gives -12, so
  /// Module sorts first.
  /// </summary>
  public int CompareTo(HeaderVisualStyle obj) {
    int left = _tag;
    int right = obj._tag;
    if (left == right)
      return 0;
    return left - right;
  }

  /// <summary>
  /// Unboxes the argument, so a null or an object of another type throws instead of returning a
  /// result.
  /// </summary>
  public int CompareTo(object obj) {
    return CompareTo((HeaderVisualStyle)obj);
  }

  /// <summary>
  /// The comparer is ignored; structural comparison uses the same tag ordering.
  /// </summary>
  public int CompareTo(object obj, IComparer comp) {
    return CompareTo((HeaderVisualStyle)obj);
  }

  /// <summary>
  /// The hash is the tag itself and does not depend on the comparer. This keeps it consistent with
  /// every Equals overload, since they also compare only tags.
  /// </summary>
  public int GetHashCode(IEqualityComparer comp) {
    return _tag;
  }

  /// <summary>
  /// Routes through the structural overload with FSharp.Core's generic equality comparer, but the
  /// result is still just the tag.
  /// </summary>
  public override int GetHashCode() {
    return GetHashCode(LanguagePrimitives.GenericEqualityComparer);
  }

  /// <summary>
  /// The comparer is unused: two values are equal exactly when their tags match.
  /// </summary>
  public bool Equals(HeaderVisualStyle obj, IEqualityComparer comp) {
    return _tag == obj._tag;
  }

  /// <summary>
  /// Returns false for null or any non-HeaderVisualStyle object rather than throwing, unlike
  /// CompareTo(object).
  /// </summary>
  public bool Equals(object obj, IEqualityComparer comp) {
    if (obj is HeaderVisualStyle other)
      return Equals(other, comp);
    return false;
  }

  public bool Equals(HeaderVisualStyle obj) {
    return _tag == obj._tag;
  }

  public override bool Equals(object obj) {
    if (obj is HeaderVisualStyle other)
      return Equals(other);
    return false;
  }

  /// <summary>
  /// Resolves a semantic declaration reference to a style. Localize is applied first. When the
  /// localized result is an external reference, the loop restarts on its second item, so chains of
  /// external references are followed until a non-external reference is reached. Only that final
  /// reference's tag is switched on.
  /// </summary>
  public static HeaderVisualStyle Of(DeclarationReference declRef) {
    while (true) {
      DeclarationReference declarationReference = declRef.Localize;
      if (declarationReference is DeclarationReference.ExternalReference externalReference) {
        declRef = externalReference.Item2;
        continue;
      }
      // The numbers are the localized reference's case tags, and several can map to one style: for
      // example, tags 7 and 8 both give Field, and tags 19 to 21 give PageControl.
      switch (declarationReference.Tag) {
        case 5:
          return Procedure;
        case 6:
          return Event;
        case 7:
        case 8:
          return Field;
        case 9:
          return Key;
        case 10:
        case 11:
          return FieldGroup;
        case 12:
        case 13:
          return Property;
        case 16:
          return Trigger;
        case 17:
        case 18:
          return TriggerEvent;
        case 19:
        case 20:
        case 21:
          return PageControl;
        case 22:
        case 23:
        case 24:
          return PageAction;
        case 25:
        case 26:
          return PageView;
        case 27:
          return RequestPage;
        case 28:
        case 32:
        case 33:
        case 34:
        case 35:
        case 38:
          return DataItem;
        case 29:
        case 36:
        case 37:
        case 41:
        case 42:
          return FieldLike;
        case 30:
          return ReportLayout;
        case 31:
          return ReportLabel;
        case 39:
        case 40:
          return XmlPortTextNode;
        case 43:
          return EnumValue;
        case 44:
          return DotNetAssembly;
        case 45:
          return DotNetType;
        case 47:
          return Object;
        case 49:
          return Unresolved;
        // Tags not listed fall here, namely 0 to 4, 14, 15, 46, 48 and anything above 49.
        default:
          return Uncategorized;
      }
    }
  }

  /// <summary>
  /// Order matters: the tests run in turn, so a value carrying the RequestPage or
  /// ReportExtensionRequestPage bit maps to RequestPage even when other bits would have matched a
  /// later test. Anything matching nothing maps to Uncategorized.
  /// </summary>
  public static HeaderVisualStyle Of(OutlineNodeTypes nodeType) {
    // The kinds are the outline's flags (OutlineNodeTypes.Generated.cs): a type is one kind with
    // its scope, positioning and state bits, so each test asks whether the kind is among them.
    bool any(params OutlineNodeTypes[] kinds) {
      // None is skipped because Enum.HasFlag with a zero value is always true, so without the
      // check a None argument would match every node type.
      foreach (OutlineNodeTypes kind in kinds)
        if (!kind.Equals(OutlineNodeTypes.None) && nodeType.HasFlag(kind))
          return true;
      return false;
    }
    if (any(OutlineNodeTypes.RequestPage, OutlineNodeTypes.ReportExtensionRequestPage))
      return RequestPage;
    // TriggerEvent outline nodes are drawn with the Procedure style, not the TriggerEvent style. A
    // value carrying both the Procedure and Property bits returns Procedure, because this test
    // runs before the Property one.
    if (any(OutlineNodeTypes.Procedure, OutlineNodeTypes.TriggerEvent))
      return Procedure;
    if (any(OutlineNodeTypes.TableKey))
      return Key;
    if (any(OutlineNodeTypes.TableFieldGroup, OutlineNodeTypes.TableFieldGroupModification))
      return FieldGroup;
    if (any(OutlineNodeTypes.TableField, OutlineNodeTypes.SystemField, OutlineNodeTypes.TableFieldModification))
      return Field;
    if (any(OutlineNodeTypes.Trigger))
      return Trigger;
    if (any(OutlineNodeTypes.Property, OutlineNodeTypes.TableRelation))
      return Property;
    if (any(OutlineNodeTypes.EventPublisher, OutlineNodeTypes.EventSubscriber, OutlineNodeTypes.Event))
      return Event;
    if (any(OutlineNodeTypes.PageControlDeclaration, OutlineNodeTypes.PageControlArea, OutlineNodeTypes.PageControlChange, OutlineNodeTypes.ReportSectionControl))
      return PageControl;
    if (any(OutlineNodeTypes.PageActionDeclaration, OutlineNodeTypes.PageActionArea, OutlineNodeTypes.PageActionChange))
      return PageAction;
    if (any(OutlineNodeTypes.PageView, OutlineNodeTypes.PageViewChange, OutlineNodeTypes.AnalysisView, OutlineNodeTypes.AnalysisViewChange))
      return PageView;
    // Module and CompilationUnit are tested only after the member kinds above, so a value whose
    // bits include both a member kind and Module gets the member's style.
    if (any(OutlineNodeTypes.Module))
      return Module;
    if (any(OutlineNodeTypes.CompilationUnit))
      return CompilationUnit;
    if (any(OutlineNodeTypes.ReportLayout))
      return ReportLayout;
    if (any(OutlineNodeTypes.ReportLabel))
      return ReportLabel;
    if (any(OutlineNodeTypes.ReportColumn, OutlineNodeTypes.ReportDataItem, OutlineNodeTypes.ReportDataItemChange, OutlineNodeTypes.QueryDataItem, OutlineNodeTypes.QueryColumn, OutlineNodeTypes.XmlPortTableElement, OutlineNodeTypes.XmlPortFieldElement, OutlineNodeTypes.XmlPortFieldAttribute))
      return DataItem;
    if (any(OutlineNodeTypes.XmlPortTextElement, OutlineNodeTypes.XmlPortTextAttribute))
      return XmlPortTextNode;
    // OptionValue shares the EnumValue style.
    if (any(OutlineNodeTypes.EnumValue, OutlineNodeTypes.OptionValue))
      return EnumValue;
    if (any(OutlineNodeTypes.DotNetAssembly))
      return DotNetAssembly;
    if (any(OutlineNodeTypes.DotNetType))
      return DotNetType;
    // Variables, parameters and text constants are the last named kinds tested. Checked case by
    // case, this method never returns Object, Unresolved or TriggerEvent.
    if (any(OutlineNodeTypes.Variable, OutlineNodeTypes.Parameter, OutlineNodeTypes.TextConstant))
      return FieldLike;
    return Uncategorized;
  }

  /// <summary>
  /// Maps a graph node label to a style with a plain switch. Unlike the flag overload, order does
  /// not matter here, because each label can appear in only one case. No label in this switch
  /// yields CompilationUnit, PageControl, PageAction or Unresolved.
  /// </summary>
  public static HeaderVisualStyle Of(NodeLabel nodeLabel) {
    HeaderVisualStyle headerVisualStyle;
    switch (nodeLabel) {
      case NodeLabel.Action:
      case NodeLabel.FieldTrigger:
        headerVisualStyle = HeaderVisualStyle.Trigger;
        break;
      // Caption entries, code symbols and the containing-page candidate share the Field style with
      // NodeLabel.Field further down.
      case NodeLabel.CaptionMLEntry:
      case NodeLabel.CaptionML:
      case NodeLabel.CodeSymbol:
      case NodeLabel.ContainingCorePageRefCandidate:
        headerVisualStyle = HeaderVisualStyle.Field;
        break;
      // Control add-ins, control triggers and the XmlPort type label all map to Object; this is
      // the only overload that can return Object for a known input.
      case NodeLabel.ControlAddin:
      case NodeLabel.ControlTrigger:
      case NodeLabel.ControlTriggerEvtSubr:
      case NodeLabel.ControlTriggerMethod:
      case NodeLabel.XmlMethodReturnRefCandidate:
      case NodeLabel.XmlPortType:
        headerVisualStyle = HeaderVisualStyle.Object;
        break;
      case NodeLabel.Code:
      case NodeLabel.Controls:
      case NodeLabel.ReportExtensionContainingReportRef:
      case NodeLabel.ReportExtensionNewContainingReportRef:
      case NodeLabel.ReportExtensionNewReportRef:
      case NodeLabel.ReportExtensionReportRef:
        headerVisualStyle = HeaderVisualStyle.FieldLike;
        break;
      case NodeLabel.DataItem:
      case NodeLabel.DataSetField:
      case NodeLabel.PageExtReferenceToPageRef:
      case NodeLabel.PageExtRefContainingPgType:
      case NodeLabel.PageExtRefContainingTableTable:
      case NodeLabel.PageExtRefIsSourceTableVar:
      case NodeLabel.PageExtRefPageType:
      case NodeLabel.PageExtRefSourceTable:
      case NodeLabel.PageExtRefSourceTableVar:
      case NodeLabel.PageExtRefToPageExt:
      case NodeLabel.PageRef:
      case NodeLabel.ReferenceToTableVariableOfContainingObject:
      case NodeLabel.ReportColumnDescendant:
      case NodeLabel.ReportDesignNxtRef:
      case NodeLabel.ReportGroup:
      case NodeLabel.ReportRowDescendant:
      case NodeLabel.TableVarAndTableRelationRef:
      case NodeLabel.TableVarDataItemRef:
      case NodeLabel.XmlPortFieldWithXmlPortCDataOrText:
      case NodeLabel.XmlPortRef:
        headerVisualStyle = HeaderVisualStyle.DataItem;
        break;
      case NodeLabel.EnumValue:
        headerVisualStyle = HeaderVisualStyle.EnumValue;
        break;
      case NodeLabel.Event:
        headerVisualStyle = HeaderVisualStyle.Event;
        break;
      case NodeLabel.Field:
      case NodeLabel.JsonMethodRetValRefCandidate:
        headerVisualStyle = HeaderVisualStyle.Field;
        break;
      case NodeLabel.FieldGroup:
        headerVisualStyle = HeaderVisualStyle.FieldGroup;
        break;
      case NodeLabel.Key:
        headerVisualStyle = HeaderVisualStyle.Key;
        break;
      case NodeLabel.LabelTranslation:
      case NodeLabel.Labels:
      case NodeLabel.ReportExtensionLabelRef:
        headerVisualStyle = HeaderVisualStyle.ReportLabel;
        break;
      case NodeLabel.Layout:
      case NodeLabel.ReportDesignAttributeContainingRdlcNode:
        headerVisualStyle = HeaderVisualStyle.ReportLayout;
        break;
      case NodeLabel.Module:
        headerVisualStyle = HeaderVisualStyle.Module;
        break;
      case NodeLabel.Procedure:
        headerVisualStyle = HeaderVisualStyle.Procedure;
        break;
      case NodeLabel.Property:
        headerVisualStyle = HeaderVisualStyle.Property;
        break;
      case NodeLabel.RequestPage:
      case NodeLabel.RequestPageActionRef:
      case NodeLabel.RequestPageProperty:
      case NodeLabel.ReportExtReqPageContainingReportExtRef:
      case NodeLabel.ReportExtensionRequestPage:
      case NodeLabel.ReportExtReqPageAppAreaRef:
      case NodeLabel.ReportExtReqPageContainWRB:
      case NodeLabel.ReportExtReqPageContainWRBRef:
      case NodeLabel.ReportExtReqPageContainWRBRefExtends:
      case NodeLabel.ReportExtReqPagePropertyWebSvcRef:
      case NodeLabel.ReportExtReqPageReqPageRef:
      case NodeLabel.ReportExtReqPageRptExtRef:
      case NodeLabel.ReportExtReqPageRptExtRef2:
      case NodeLabel.ReportExtReqPageWdgtRefWebSvc:
      case NodeLabel.ReportExtReqPageWRBRef:
      case NodeLabel.XmlPortRequestPageXmlPort:
      case NodeLabel.XmlPortRequestPageXmlPortStaticRef:
        headerVisualStyle = HeaderVisualStyle.RequestPage;
        break;
      // TableRef maps to Module, not to DataItem like the table references in the DataItem group
      // above.
      case NodeLabel.TableRef:
        headerVisualStyle = HeaderVisualStyle.Module;
        break;
      case NodeLabel.TriggerEvent:
      case NodeLabel.TriggerEventSubscriber:
      case NodeLabel.TableTriggerEvtSubr:
      case NodeLabel.ReportTrigEvtSubsc:
      case NodeLabel.XmlPortTrigEvtSubr:
        headerVisualStyle = HeaderVisualStyle.TriggerEvent;
        break;
      // Variable maps to Property here, whereas the outline-flag overload maps variables to
      // FieldLike.
      case NodeLabel.Variable:
        headerVisualStyle = HeaderVisualStyle.Property;
        break;
      case NodeLabel.View:
        headerVisualStyle = HeaderVisualStyle.PageView;
        break;
      case NodeLabel.XmlPortCDataOrXmlPortText:
      case NodeLabel.XmlPortCDataOrXmlText:
      case NodeLabel.XmlPortElement:
        headerVisualStyle = HeaderVisualStyle.XmlPortTextNode;
        break;
      case NodeLabel.DotNetAssembly:
        headerVisualStyle = HeaderVisualStyle.DotNetAssembly;
        break;
      case NodeLabel.DotNetType:
        headerVisualStyle = HeaderVisualStyle.DotNetType;
        break;
      // Any label not listed above gets Uncategorized, the same fallback the other two overloads
      // use.
      default:
        headerVisualStyle = HeaderVisualStyle.Uncategorized;
        break;
    }
    return headerVisualStyle;
  }
}
