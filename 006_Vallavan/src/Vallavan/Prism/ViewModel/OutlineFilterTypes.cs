using System;
using System.Linq;
using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Core;

namespace Vallavan.Prism.ViewModel;

/// <summary>
/// The outline's filter types (the cases of <see cref="OutlineFilterType"/>) with the node kinds each
/// one covers, its group in the filter panel, its icon key and automation id, in panel order; and the
/// procedure access levels the panel filters by. Types.OutlineFilterTypes.cs is another version of this
/// module, over a longer filter type with one case per node kind.
/// </summary>
public static class OutlineFilterTypes {
  static OutlineFilterTypeInfo info(OutlineFilterType type, string name, OutlineTypeGroup group, OutlineNodeKind kinds) =>
    new OutlineFilterTypeInfo(type, name, group, kinds, "OutlineFilter." + type.ToString(),
                              "OutlineFilterPanel_" + type.ToString() + "ToggleButton");

  /// <summary>
  /// Every filter type with its kinds, in the order of the filter panel (by group, then as listed).
  /// A node kind belongs to the first entry whose kinds it shares a flag with.
  /// </summary>
  public static OutlineFilterTypeInfo[] all { get; } = new[] {
    info(OutlineFilterType.Procedures, "Procedures", OutlineTypeGroup.Code, OutlineNodeKind.Procedure),
    info(OutlineFilterType.EventPublishers, "Event publishers", OutlineTypeGroup.Code, OutlineNodeKind.EventPublisher),
    info(OutlineFilterType.EventSubscribers, "Event subscribers", OutlineTypeGroup.Code, OutlineNodeKind.EventSubscriber),
    info(OutlineFilterType.Events, "Events", OutlineTypeGroup.Code, OutlineNodeKind.Event),
    info(OutlineFilterType.Triggers, "Triggers", OutlineTypeGroup.Code, OutlineNodeKind.Trigger),
    info(OutlineFilterType.TriggerEvents, "Trigger events", OutlineTypeGroup.Code, OutlineNodeKind.TriggerEvent),
    info(OutlineFilterType.Variables, "Variables", OutlineTypeGroup.Code, OutlineNodeKind.Variable),
    info(OutlineFilterType.UsedGlobalVariables, "Used global variables", OutlineTypeGroup.Code, OutlineNodeKind.UsedGlobalVariable),
    info(OutlineFilterType.Parameters, "Parameters", OutlineTypeGroup.Code, OutlineNodeKind.Parameter),
    info(OutlineFilterType.Labels, "Labels", OutlineTypeGroup.Code, OutlineNodeKind.TextConstant),
    info(OutlineFilterType.Fields, "Fields", OutlineTypeGroup.Data,
         OutlineNodeKind.TableField | OutlineNodeKind.SystemField | OutlineNodeKind.TableFieldModification),
    info(OutlineFilterType.Keys, "Keys", OutlineTypeGroup.Data, OutlineNodeKind.TableKey),
    info(OutlineFilterType.FieldGroups, "Field groups", OutlineTypeGroup.Data,
         OutlineNodeKind.TableFieldGroup | OutlineNodeKind.TableFieldGroupModification),
    info(OutlineFilterType.Values, "Values", OutlineTypeGroup.Data, OutlineNodeKind.EnumValue | OutlineNodeKind.OptionValue),
    info(OutlineFilterType.DataItems, "Data items", OutlineTypeGroup.Data,
         OutlineNodeKind.ReportDataItem | OutlineNodeKind.ReportDataItemChange | OutlineNodeKind.ReportModifyDataItem
         | OutlineNodeKind.ReportAddDataItems | OutlineNodeKind.QueryDataItem),
    info(OutlineFilterType.Columns, "Columns", OutlineTypeGroup.Data,
         OutlineNodeKind.ReportColumn | OutlineNodeKind.ReportAddColumns | OutlineNodeKind.QueryColumn),
    info(OutlineFilterType.Filters, "Filters", OutlineTypeGroup.Data, OutlineNodeKind.QueryFilter),
    info(OutlineFilterType.Elements, "Elements", OutlineTypeGroup.Data,
         OutlineNodeKind.XmlPortNode | OutlineNodeKind.XmlPortTableElement | OutlineNodeKind.XmlPortFieldElement
         | OutlineNodeKind.XmlPortTextElement),
    info(OutlineFilterType.Attributes, "Attributes", OutlineTypeGroup.Data,
         OutlineNodeKind.XmlPortFieldAttribute | OutlineNodeKind.XmlPortTextAttribute),
    info(OutlineFilterType.Controls, "Controls", OutlineTypeGroup.Layout,
         OutlineNodeKind.PageControlGroup | OutlineNodeKind.CueGroup | OutlineNodeKind.Fixed | OutlineNodeKind.Grid
         | OutlineNodeKind.Group | OutlineNodeKind.Repeater | OutlineNodeKind.PageControlArea | OutlineNodeKind.PageLabel
         | OutlineNodeKind.PagePart | OutlineNodeKind.PageField | OutlineNodeKind.PageChartPart
         | OutlineNodeKind.PageSystemPart | OutlineNodeKind.PageUserControl | OutlineNodeKind.PageControlChange
         | OutlineNodeKind.AddControls | OutlineNodeKind.ModifyControl | OutlineNodeKind.MoveControls
         | OutlineNodeKind.PageControlDeclaration),
    info(OutlineFilterType.Actions, "Actions", OutlineTypeGroup.Layout,
         OutlineNodeKind.PageActionArea | OutlineNodeKind.PageActionGroup | OutlineNodeKind.PageAction
         | OutlineNodeKind.PageActionRef | OutlineNodeKind.PageCustomAction | OutlineNodeKind.PageSystemAction
         | OutlineNodeKind.PageFileUploadAction | OutlineNodeKind.PageActionSeparator | OutlineNodeKind.PageActionChange
         | OutlineNodeKind.AddActions | OutlineNodeKind.ModifyAction | OutlineNodeKind.MoveActions
         | OutlineNodeKind.PageActionDeclaration),
    info(OutlineFilterType.Views, "Views", OutlineTypeGroup.Layout,
         OutlineNodeKind.PageView | OutlineNodeKind.PageViewChange | OutlineNodeKind.AddViews | OutlineNodeKind.ModifyView
         | OutlineNodeKind.MoveViews | OutlineNodeKind.AnalysisView | OutlineNodeKind.AnalysisViewChange
         | OutlineNodeKind.AddAnalysisViews | OutlineNodeKind.ModifyAnalysisView | OutlineNodeKind.MoveAnalysisViews),
    info(OutlineFilterType.Layouts, "Layouts", OutlineTypeGroup.Layout,
         OutlineNodeKind.ReportLayout | OutlineNodeKind.ReportSection | OutlineNodeKind.ReportSectionControl),
    info(OutlineFilterType.RequestPage, "Request page", OutlineTypeGroup.Layout,
         OutlineNodeKind.RequestPage | OutlineNodeKind.ReportExtensionRequestPage),
    info(OutlineFilterType.ReportLabels, "Report labels", OutlineTypeGroup.Layout, OutlineNodeKind.ReportLabel),
    info(OutlineFilterType.Properties, "Properties", OutlineTypeGroup.Metadata,
         OutlineNodeKind.Property | OutlineNodeKind.TableRelation),
    info(OutlineFilterType.Annotations, "Annotations", OutlineTypeGroup.Metadata, OutlineNodeKind.Annotation),
  };

  /// <summary>The entry of a filter type.</summary>
  public static OutlineFilterTypeInfo infoOf(OutlineFilterType type) =>
    all.First(entry => entry.Type.Equals(type));

  /// <summary>
  /// The filter type of a node kind: the first entry of <see cref="all"/> that shares a flag with it;
  /// none for kinds no filter covers (objects, modules, namespaces).
  /// </summary>
  public static FSharpValueOption<OutlineFilterType> classify(OutlineNodeKind kind) {
    foreach (var entry in all) {
      if ((kind.value & entry.Kinds.value) != UInt128.Zero) {
        return FSharpValueOption<OutlineFilterType>.NewValueSome(entry.Type);
      }
    }
    return FSharpValueOption<OutlineFilterType>.ValueNone;
  }

  /// <summary>
  /// Whether the hidden filter types hide a node of this kind; a kind no filter covers is never hidden.
  /// </summary>
  public static bool hides(FSharpSet<OutlineFilterType> hidden, OutlineNodeKind kind) {
    var type = classify(kind);
    return type.IsSome && hidden.Contains(type.Value);
  }

  /// <summary>
  /// The access level of a procedure from its scope flags; the narrowest set flag wins (local, then
  /// internal, then protected), and anything else is public.
  /// </summary>
  public static ProcedureAccess accessOf(OutlineNodeAttrs attrs) {
    if (attrs.HasFlag(OutlineNodeAttrs.ScopeLocal)) {
      return ProcedureAccess.Local;
    }
    if (attrs.HasFlag(OutlineNodeAttrs.ScopeInternal)) {
      return ProcedureAccess.Internal;
    }
    if (attrs.HasFlag(OutlineNodeAttrs.ScopeProtected)) {
      return ProcedureAccess.Protected;
    }
    return ProcedureAccess.Public;
  }

  /// <summary>The access levels the filter panel offers, narrowest first.</summary>
  public static FSharpList<ProcedureAccess> allAccess { get; } =
    ListModule.OfArray(new[] { ProcedureAccess.Local, ProcedureAccess.Internal, ProcedureAccess.Protected, ProcedureAccess.Public });

  /// <summary>The display name of an access level.</summary>
  public static string accessName(ProcedureAccess access) {
    if (access.Equals(ProcedureAccess.Local)) {
      return "Local";
    }
    if (access.Equals(ProcedureAccess.Internal)) {
      return "Internal";
    }
    if (access.Equals(ProcedureAccess.Protected)) {
      return "Protected";
    }
    return "Public";
  }
}
