/*
 * Defines the static table all, one entry per outline filter type with its name, category, flags
 * and node-kind mask, and derives the other collections from it: a lookup map, tuple pairs, the
 * last index, the classification precedence, and the child entries left out of primaryTypes.
 * Static initializers run top to bottom, so anything reading all or primaryTypes must stay below
 * them; placed above, it would see null and the type initializer would throw. classify picks a
 * node's filter type from its kind mask, typesOf turns that into a list, and hiddenBy tests the
 * list against a hidden set.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reactive.Linq;
using Microsoft.FSharp.Core;
using Microsoft.FSharp.Collections;
using Vallavan.Syntax;

namespace Vallavan.Prism.ViewModel;

/// <summary>
/// This is a single flat list of all outline node type filter types. The values
/// are in the order their check boxes appear in the filter menu, so that any
/// rendering with an ordinal index is rendering in the right order.
/// </summary>
/// 
/// <remarks>
/// 
/// <para>
/// This is, effectively, an inventory of the node types the "Outline" view can
/// include, organized into filterable checkboxes, which we collect into an
/// enumerator type <see cref="OutlineFilterType"/> that will be used to build
/// the UI data for rendering the checkboxes.
/// </para>
/// 
/// <para>
/// This abstraction is so we avoid hard-coding the number of checkboxes and we
/// use a flat list for easy rendering if desired. We should always be
/// programming counts and lengths to the actual collection, never anticipating
/// a hard-coded number in the rendering or logic. This collection and its
/// derivative members provide that information in the forms most commonly
/// required by programmers.
/// </para>
/// 
/// </remarks>
///
public static class OutlineFilterTypes {
  /// <summary>
  /// Each of these properties reads OK from the matching OutlineFilterType on every access, so the
  /// all initializer below can call them wherever they are declared; turned into initialized
  /// auto-properties placed after all, they would still hold their default value while all is
  /// built. rootKind through codeunitsKind feed the six opening Document entries, all flagged
  /// Never. Root is not listed in primaryTypes, so its entry lands in childTypeInfos.
  /// </summary>
  internal static OutlineNodeKind rootKind => OutlineFilterType.Root.OK;
  internal static OutlineNodeKind pagesKind => OutlineFilterType.Pages.OK;
  internal static OutlineNodeKind reportsKind => OutlineFilterType.Reports.OK;
  internal static OutlineNodeKind xmlPortsKind => OutlineFilterType.XmlPorts.OK;
  internal static OutlineNodeKind queriesKind => OutlineFilterType.Queries.OK;
  internal static OutlineNodeKind codeunitsKind => OutlineFilterType.Codeunits.OK;
  /// <summary>
  /// pageKind through codeunitKind feed the five singular Document entries, also flagged Never;
  /// together with the six above, the first eleven indexes of all are Document entries, and
  /// primaryTypes lists each plural type next to its singular one.
  /// </summary>
  internal static OutlineNodeKind pageKind => OutlineFilterType.Page.OK;
  internal static OutlineNodeKind reportKind => OutlineFilterType.Report.OK;
  internal static OutlineNodeKind xmlPortKind => OutlineFilterType.XmlPort.OK;
  internal static OutlineNodeKind queryKind => OutlineFilterType.Query.OK;
  internal static OutlineNodeKind codeunitKind => OutlineFilterType.Codeunit.OK;
  /// <summary>
  /// Feeds the Triggers entry, the first in all to carry OutlineFilterFlags.Default; it is in the
  /// Events category and sits directly before the "Event" entry built from procedureEventKind.
  /// </summary>
  internal static OutlineNodeKind triggersKind => OutlineFilterType.Triggers.OK;
  /// <summary>
  /// These three feed the Procedures entries labelled Local, Internal and Public Procedures, all
  /// flagged Default; they are in primaryTypes, so none of them counts toward childTypeCount.
  /// </summary>
  internal static OutlineNodeKind localProceduresKind => OutlineFilterType.LocalProcedures.OK;
  internal static OutlineNodeKind internalProceduresKind => OutlineFilterType.InternalProcedures.OK;
  internal static OutlineNodeKind publicProceduresKind => OutlineFilterType.PublicProcedures.OK;
  /// <summary>
  /// Subscribers and Publishers are Events entries but sit after the Procedures entries in all, so
  /// category and position in all are independent of each other; typesOf can return both of these
  /// types for a single node.
  /// </summary>
  internal static OutlineNodeKind eventSubscribersKind => OutlineFilterType.EventSubscribers.OK;
  internal static OutlineNodeKind eventPublishersKind => OutlineFilterType.EventPublishers.OK;
  /// <summary>
  /// globalVariablesKind and localVariablesKind feed the Procedures entries labelled Globals and
  /// Locals; they are separate from variableGlobalKind and variableLocalKind further down, which
  /// feed the ChildNodes entries GlobalVars and LocalVars, and all four types are listed in
  /// primaryTypes.
  /// </summary>
  internal static OutlineNodeKind globalVariablesKind => OutlineFilterType.GlobalVariables.OK;
  internal static OutlineNodeKind localVariablesKind => OutlineFilterType.LocalVariables.OK;
  /// <summary>
  /// Feeds the Variables entry, the last Procedures entry in all.
  /// </summary>
  internal static OutlineNodeKind variablesKind => OutlineFilterType.Variables.OK;
  /// <summary>
  /// regionKind and foldsKind feed the two Blocks entries, Regions and Folds; Region comes last in
  /// displayOrder although its entry in all sits near the middle.
  /// </summary>
  internal static OutlineNodeKind regionKind => OutlineFilterType.Region.OK;
  internal static OutlineNodeKind foldsKind => OutlineFilterType.Folds.OK;
  /// <summary>
  /// Feeds the TableID entry, the first ChildNodes entry in all and the only ChildNodes entry
  /// flagged Never; every entry from here to the end of all is in ChildNodes. TableNoAndCaption is
  /// still listed in primaryTypes, after the other table types.
  /// </summary>
  internal static OutlineNodeKind tableNoAndCaptionKind => OutlineFilterType.TableNoAndCaption.OK;
  internal static OutlineNodeKind tableDataKind => OutlineFilterType.TableData.OK;
  internal static OutlineNodeKind tableExtensionKind => OutlineFilterType.TableExtension.OK;
  /// <summary>
  /// Feeds the PageExtId entry; pageExtensionKind further down feeds a separate PageExtension
  /// entry, and both types are in primaryTypes.
  /// </summary>
  internal static OutlineNodeKind pageExtensionFullKind => OutlineFilterType.PageExtensionFull.OK;
  internal static OutlineNodeKind enumKind => OutlineFilterType.Enum.OK;
  internal static OutlineNodeKind enumValueKind => OutlineFilterType.EnumValue.OK;
  internal static OutlineNodeKind reportExtensionKind => OutlineFilterType.ReportExtension.OK;
  internal static OutlineNodeKind enumExtensionKind => OutlineFilterType.EnumExtension.OK;
  internal static OutlineNodeKind interfaceKind => OutlineFilterType.Interface.OK;
  /// <summary>
  /// Declared among the later kinds but feeds the "Event" entry placed right after Triggers in all;
  /// the order of these declarations has no effect on the order of the table.
  /// </summary>
  internal static OutlineNodeKind procedureEventKind => OutlineFilterType.ProcedureEvent.OK;
  internal static OutlineNodeKind variableGlobalKind => OutlineFilterType.VariableGlobal.OK;
  internal static OutlineNodeKind variableLocalKind => OutlineFilterType.VariableLocal.OK;
  /// <summary>
  /// permissionSetsKind, permissionSetExtensionKind, controlAddInKind and profileKind feed
  /// ChildNodes entries that primaryTypes also lists, so they stay out of childTypeInfos.
  /// </summary>
  internal static OutlineNodeKind permissionSetsKind => OutlineFilterType.PermissionSets.OK;
  internal static OutlineNodeKind permissionSetExtensionKind => OutlineFilterType.PermissionSetExtension.OK;
  internal static OutlineNodeKind controlAddInKind => OutlineFilterType.ControlAddIn.OK;
  internal static OutlineNodeKind profileKind => OutlineFilterType.Profile.OK;
  /// <summary>
  /// Feeds the DotNET entry, which, unlike the neighbouring ChildNodes entries, is not in
  /// primaryTypes and is therefore counted in childTypeInfos.
  /// </summary>
  internal static OutlineNodeKind dotNetKind => OutlineFilterType.DotNET.OK;
  internal static OutlineNodeKind pageVariableGlobalKind => OutlineFilterType.PageVariableGlobal.OK;
  internal static OutlineNodeKind pageVariableLocalKind => OutlineFilterType.PageVariableLocal.OK;
  /// <summary>
  /// Feeds PageLayouts, a child type; in displayOrder it follows Folds at the start of the child
  /// block.
  /// </summary>
  internal static OutlineNodeKind pageLayoutsKind => OutlineFilterType.PageLayouts.OK;
  internal static OutlineNodeKind pageExtensionKind => OutlineFilterType.PageExtension.OK;
  /// <summary>
  /// The four table-extension kinds feed the TableExtFields, TableExtKeys, TableExtFltrGrps and
  /// TableExtModProps entries, all child types kept in the same order in displayOrder.
  /// </summary>
  internal static OutlineNodeKind tableExtensionFieldKind => OutlineFilterType.TableExtensionField.OK;
  internal static OutlineNodeKind tableExtensionKeyKind => OutlineFilterType.TableExtensionKey.OK;
  internal static OutlineNodeKind tableExtensionFilterGroupKind => OutlineFilterType.TableExtensionFilterGroup.OK;
  internal static OutlineNodeKind tableExtensionModifyPropertyKind => OutlineFilterType.TableExtensionModifyProperty.OK;
  /// <summary>
  /// The placeholder, element, action and part kinds below feed six child entries that appear in
  /// the same order in all and in displayOrder.
  /// </summary>
  internal static OutlineNodeKind pageExtensionPlaceholderKind => OutlineFilterType.PageExtensionPlaceholder.OK;
  internal static OutlineNodeKind pageExtensionElementKind => OutlineFilterType.PageExtensionElement.OK;
  internal static OutlineNodeKind pageExtensionActionPlaceholderKind => OutlineFilterType.PageExtensionActionPlaceholder.OK;
  internal static OutlineNodeKind pageExtensionActionKind => OutlineFilterType.PageExtensionAction.OK;
  internal static OutlineNodeKind pageExtensionPartPlaceholderKind => OutlineFilterType.PageExtensionPartPlaceholder.OK;
  internal static OutlineNodeKind pageExtensionPartElementKind => OutlineFilterType.PageExtensionPartElement.OK;
  /// <summary>
  /// The four page-extension scope kinds feed entries ordered First, Last, After, Before in all and
  /// in displayOrder, which differs from the Before, After, First, Last order in which
  /// PositioningText tests positioning flags.
  /// </summary>
  internal static OutlineNodeKind pageExtensionScopeAddFirstKind => OutlineFilterType.PageExtensionScopeAddFirst.OK;
  internal static OutlineNodeKind pageExtensionScopeAddLastKind => OutlineFilterType.PageExtensionScopeAddLast.OK;
  internal static OutlineNodeKind pageExtensionScopeAddAfterKind => OutlineFilterType.PageExtensionScopeAddAfter.OK;
  internal static OutlineNodeKind pageExtensionScopeAddBeforeKind => OutlineFilterType.PageExtensionScopeAddBefore.OK;
  /// <summary>
  /// testPagesKind and testPageKind feed the TestPages and TestPage entries; both types are in
  /// primaryTypes even though their entries sit among child entries in all.
  /// </summary>
  internal static OutlineNodeKind testPagesKind => OutlineFilterType.TestPages.OK;
  internal static OutlineNodeKind testPageKind => OutlineFilterType.TestPage.OK;
  /// <summary>
  /// Feeds EnumExtValue, a primary type that primaryTypes lists next to the other enum types
  /// although its entry in all comes much later.
  /// </summary>
  internal static OutlineNodeKind enumExtensionValueKind => OutlineFilterType.EnumExtensionValue.OK;
  /// <summary>
  /// These two feed a pair that the collections split: PageCustomization is in primaryTypes and
  /// PageCustomizations is not, so only the plural entry is counted in childTypeInfos.
  /// </summary>
  internal static OutlineNodeKind pageCustomizationsKind => OutlineFilterType.PageCustomizations.OK;
  internal static OutlineNodeKind pageCustomizationKind => OutlineFilterType.PageCustomization.OK;
  /// <summary>
  /// These three feed ReportExtColumn, ReportExtDataItem and ReportExtLabel, all child types in the
  /// same order in displayOrder.
  /// </summary>
  internal static OutlineNodeKind reportExtensionColumnKind => OutlineFilterType.ReportExtensionColumn.OK;
  internal static OutlineNodeKind reportExtensionDataItemKind => OutlineFilterType.ReportExtensionDataItem.OK;
  internal static OutlineNodeKind reportExtensionLabelKind => OutlineFilterType.ReportExtensionLabel.OK;
  /// <summary>
  /// The report-extension scope kinds follow the page-extension ones with the same First, Last,
  /// After, Before order, both in all and in displayOrder.
  /// </summary>
  internal static OutlineNodeKind reportExtensionScopeAddFirstKind => OutlineFilterType.ReportExtensionScopeAddFirst.OK;
  internal static OutlineNodeKind reportExtensionScopeAddLastKind => OutlineFilterType.ReportExtensionScopeAddLast.OK;
  internal static OutlineNodeKind reportExtensionScopeAddAfterKind => OutlineFilterType.ReportExtensionScopeAddAfter.OK;
  internal static OutlineNodeKind reportExtensionScopeAddBeforeKind => OutlineFilterType.ReportExtensionScopeAddBefore.OK;
  /// <summary>
  /// Feeds PageCustAction; in all it follows the report-extension scopes, while displayOrder places
  /// it directly after PageCustomization.
  /// </summary>
  internal static OutlineNodeKind pageCustomizationActionKind => OutlineFilterType.PageCustomizationAction.OK;
  /// <summary>
  /// pageActionRefKind, pageExtensionActionRefKind and pageActionDefKind feed three adjacent child
  /// entries that keep their order in displayOrder.
  /// </summary>
  internal static OutlineNodeKind pageActionRefKind => OutlineFilterType.PageActionRef.OK;
  internal static OutlineNodeKind pageExtensionActionRefKind => OutlineFilterType.PageExtensionActionRef.OK;
  internal static OutlineNodeKind pageActionDefKind => OutlineFilterType.PageActionDef.OK;
  /// <summary>
  /// The three report data-set kinds feed child entries that directly precede Region at the end of
  /// displayOrder.
  /// </summary>
  internal static OutlineNodeKind reportDataSetColumnKind => OutlineFilterType.ReportDataSetColumn.OK;
  internal static OutlineNodeKind reportDataItemKind => OutlineFilterType.ReportDataItem.OK;
  internal static OutlineNodeKind reportDataSetVariableKind => OutlineFilterType.ReportDataSetVariable.OK;
  /// <summary>
  /// Feeds the Assemblies entry, the last in all, so its index equals lastIndex, which is 76 for
  /// the 77 entries listed; a filter type appended after it moves lastIndex up by one and, unless
  /// it is also added to primaryTypes, raises childTypeCount by one.
  /// </summary>
  internal static OutlineNodeKind assemblyKind => OutlineFilterType.Assembly.OK;

  /// <summary>
  /// All filter types with their metadata, in menu order.
  /// </summary>
  public static OutlineFilterTypeInfo[] all { get; } = new OutlineFilterTypeInfo[] {
    // These are grouped and ordered by color or menu breaks, not by priority.

    new OutlineFilterTypeInfo(OutlineFilterType.Root, "Root",
                              OutlineFilterCategory.Document,
                              OutlineFilterFlags.Never,
                              rootKind),

    new OutlineFilterTypeInfo(OutlineFilterType.Pages, "Pages",
                              OutlineFilterCategory.Document,
                              OutlineFilterFlags.Never,
                              pagesKind),

    new OutlineFilterTypeInfo(OutlineFilterType.Reports, "Reports",
                              OutlineFilterCategory.Document,
                              OutlineFilterFlags.Never,
                              reportsKind),

    new OutlineFilterTypeInfo(OutlineFilterType.XmlPorts, "XmlPorts",
                              OutlineFilterCategory.Document,
                              OutlineFilterFlags.Never,
                              xmlPortsKind),

    new OutlineFilterTypeInfo(OutlineFilterType.Queries, "Queries",
                              OutlineFilterCategory.Document,
                              OutlineFilterFlags.Never,
                              queriesKind),

    new OutlineFilterTypeInfo(OutlineFilterType.Codeunits, "Codeunits",
                              OutlineFilterCategory.Document,
                              OutlineFilterFlags.Never,
                              codeunitsKind),
    new OutlineFilterTypeInfo(OutlineFilterType.Page, "Page",
                              OutlineFilterCategory.Document,
                              OutlineFilterFlags.Never,
                              pageKind),

    new OutlineFilterTypeInfo(OutlineFilterType.Report, "Report",
                              OutlineFilterCategory.Document,
                              OutlineFilterFlags.Never,
                              reportKind),

    new OutlineFilterTypeInfo(OutlineFilterType.XmlPort, "XmlPort",
                              OutlineFilterCategory.Document,
                              OutlineFilterFlags.Never,
                              xmlPortKind),

    new OutlineFilterTypeInfo(OutlineFilterType.Query, "Query",
                              OutlineFilterCategory.Document,
                              OutlineFilterFlags.Never,
                              queryKind),

    new OutlineFilterTypeInfo(OutlineFilterType.Codeunit, "Codeunit",
                              OutlineFilterCategory.Document,
                              OutlineFilterFlags.Never,
                              codeunitKind),
    new OutlineFilterTypeInfo(OutlineFilterType.Triggers, "Triggers",
                              OutlineFilterCategory.Events,
                              OutlineFilterFlags.Default,
                              triggersKind),

    new OutlineFilterTypeInfo(OutlineFilterType.ProcedureEvent, "Event",
                              OutlineFilterCategory.Events,
                              OutlineFilterFlags.Never,
                              procedureEventKind),

    new OutlineFilterTypeInfo(OutlineFilterType.LocalProcedures, "Local Procedures",
                              OutlineFilterCategory.Procedures,
                              OutlineFilterFlags.Default,
                              localProceduresKind),

    new OutlineFilterTypeInfo(OutlineFilterType.InternalProcedures, "Internal Procedures",
                              OutlineFilterCategory.Procedures,
                              OutlineFilterFlags.Default,
                              internalProceduresKind),

    new OutlineFilterTypeInfo(OutlineFilterType.PublicProcedures, "Public Procedures",
                              OutlineFilterCategory.Procedures,
                              OutlineFilterFlags.Default,
                              publicProceduresKind),

    new OutlineFilterTypeInfo(OutlineFilterType.EventSubscribers, "Subscribers",
                              OutlineFilterCategory.Events,
                              OutlineFilterFlags.Default,
                              eventSubscribersKind
    ),


    new OutlineFilterTypeInfo(OutlineFilterType.EventPublishers, "Publishers",
                              OutlineFilterCategory.Events,
                              OutlineFilterFlags.Default,
                              eventPublishersKind
    ),

    new OutlineFilterTypeInfo(OutlineFilterType.GlobalVariables, "Globals",
                              OutlineFilterCategory.Procedures,
                              OutlineFilterFlags.Default,
                              globalVariablesKind),

    new OutlineFilterTypeInfo(OutlineFilterType.LocalVariables, "Locals",
                              OutlineFilterCategory.Procedures,
                              OutlineFilterFlags.Default,
                              localVariablesKind),

    new OutlineFilterTypeInfo(OutlineFilterType.Variables, "Variables",
                              OutlineFilterCategory.Procedures,
                              OutlineFilterFlags.Default,
                              variablesKind),
    new OutlineFilterTypeInfo(OutlineFilterType.Region, "Regions",
                              OutlineFilterCategory.Blocks,
                              OutlineFilterFlags.Default,
                              regionKind),

    new OutlineFilterTypeInfo(OutlineFilterType.Folds, "Folds",
                              OutlineFilterCategory.Blocks,
                              OutlineFilterFlags.Default,
                              foldsKind),
    new OutlineFilterTypeInfo(OutlineFilterType.TableNoAndCaption, "TableID",
                              OutlineFilterCategory.ChildNodes,
                              OutlineFilterFlags.Never,
                              tableNoAndCaptionKind),

    new OutlineFilterTypeInfo(OutlineFilterType.TableData, "Tables",
                              OutlineFilterCategory.ChildNodes,
                              OutlineFilterFlags.Default,
                              tableDataKind),

    new OutlineFilterTypeInfo(OutlineFilterType.TableExtension, "TableExtension",
                              OutlineFilterCategory.ChildNodes,
                              OutlineFilterFlags.Default,
                              tableExtensionKind),

    new OutlineFilterTypeInfo(OutlineFilterType.PageExtensionFull, "PageExtId",
                              OutlineFilterCategory.ChildNodes,
                              OutlineFilterFlags.Default,
                              pageExtensionFullKind),

    new OutlineFilterTypeInfo(OutlineFilterType.Enum, "Enums",
                              OutlineFilterCategory.ChildNodes,
                              OutlineFilterFlags.Default,
                              enumKind),

    new OutlineFilterTypeInfo(OutlineFilterType.EnumValue, "EnumValues",
                              OutlineFilterCategory.ChildNodes,
                              OutlineFilterFlags.Default,
                              enumValueKind),

    new OutlineFilterTypeInfo(OutlineFilterType.ReportExtension, "ReportExtension",
                              OutlineFilterCategory.ChildNodes,
                              OutlineFilterFlags.Default,
                              reportExtensionKind),

    new OutlineFilterTypeInfo(OutlineFilterType.EnumExtension, "EnumExtension",
                              OutlineFilterCategory.ChildNodes,
                              OutlineFilterFlags.Default,
                              enumExtensionKind),

    new OutlineFilterTypeInfo(OutlineFilterType.Interface, "Interface",
                              OutlineFilterCategory.ChildNodes,
                              OutlineFilterFlags.Default,
                              interfaceKind),

    new OutlineFilterTypeInfo(OutlineFilterType.VariableGlobal, "GlobalVars",
                              OutlineFilterCategory.ChildNodes,
                              OutlineFilterFlags.Default,
                              variableGlobalKind),

    new OutlineFilterTypeInfo(OutlineFilterType.VariableLocal, "LocalVars",
                              OutlineFilterCategory.ChildNodes,
                              OutlineFilterFlags.Default,
                              variableLocalKind),

    new OutlineFilterTypeInfo(OutlineFilterType.PermissionSets, "PermissionSets",
                              OutlineFilterCategory.ChildNodes,
                              OutlineFilterFlags.Default,
                              permissionSetsKind),

    new OutlineFilterTypeInfo(OutlineFilterType.PermissionSetExtension, "PermSetExt",
                              OutlineFilterCategory.ChildNodes,
                              OutlineFilterFlags.Default,
                              permissionSetExtensionKind),

    new OutlineFilterTypeInfo(OutlineFilterType.ControlAddIn, "ControlAddIn",
                              OutlineFilterCategory.ChildNodes,
                              OutlineFilterFlags.Default,
                              controlAddInKind),

    new OutlineFilterTypeInfo(OutlineFilterType.Profile, "Profile",
                              OutlineFilterCategory.ChildNodes,
                              OutlineFilterFlags.Default,
                              profileKind),

    new OutlineFilterTypeInfo(OutlineFilterType.DotNET, "DotNET",
                              OutlineFilterCategory.ChildNodes,
                              OutlineFilterFlags.Default,
                              dotNetKind),

    new OutlineFilterTypeInfo(OutlineFilterType.PageVariableGlobal, "PageVarGlobal",
                              OutlineFilterCategory.ChildNodes,
                              OutlineFilterFlags.Default,
                              pageVariableGlobalKind),

    new OutlineFilterTypeInfo(OutlineFilterType.PageVariableLocal, "PageVarLocal",
                              OutlineFilterCategory.ChildNodes,
                              OutlineFilterFlags.Default,
                              pageVariableLocalKind),

    new OutlineFilterTypeInfo(OutlineFilterType.PageLayouts, "PageLayouts",
                              OutlineFilterCategory.ChildNodes,
                              OutlineFilterFlags.Default,
                              pageLayoutsKind),

    new OutlineFilterTypeInfo(OutlineFilterType.PageExtension, "PageExtension",
                              OutlineFilterCategory.ChildNodes,
                              OutlineFilterFlags.Default,
                              pageExtensionKind),

    new OutlineFilterTypeInfo(OutlineFilterType.TableExtensionField, "TableExtFields",
                              OutlineFilterCategory.ChildNodes,
                              OutlineFilterFlags.Default,
                              tableExtensionFieldKind),
    new OutlineFilterTypeInfo(OutlineFilterType.TableExtensionKey, "TableExtKeys",
                              OutlineFilterCategory.ChildNodes,
                              OutlineFilterFlags.Default,
                              tableExtensionKeyKind),

    new OutlineFilterTypeInfo(OutlineFilterType.TableExtensionFilterGroup, "TableExtFltrGrps",
                              OutlineFilterCategory.ChildNodes,
                              OutlineFilterFlags.Default,
                              tableExtensionFilterGroupKind),

    new OutlineFilterTypeInfo(OutlineFilterType.TableExtensionModifyProperty, "TableExtModProps",
                              OutlineFilterCategory.ChildNodes,
                              OutlineFilterFlags.Default,
                              tableExtensionModifyPropertyKind),

    new OutlineFilterTypeInfo(OutlineFilterType.PageExtensionPlaceholder, "PageExtPlaceholders",
                              OutlineFilterCategory.ChildNodes,
                              OutlineFilterFlags.Default,
                              pageExtensionPlaceholderKind),

    new OutlineFilterTypeInfo(OutlineFilterType.PageExtensionElement, "PageExtElements",
                              OutlineFilterCategory.ChildNodes,
                              OutlineFilterFlags.Default,
                              pageExtensionElementKind),

    new OutlineFilterTypeInfo(OutlineFilterType.PageExtensionActionPlaceholder, "PageExtActionsPLs",
                              OutlineFilterCategory.ChildNodes,
                              OutlineFilterFlags.Default,
                              pageExtensionActionPlaceholderKind),

    new OutlineFilterTypeInfo(OutlineFilterType.PageExtensionAction, "PageExtActions",
                              OutlineFilterCategory.ChildNodes,
                              OutlineFilterFlags.Default,
                              pageExtensionActionKind),

    new OutlineFilterTypeInfo(OutlineFilterType.PageExtensionPartPlaceholder, "PageExtPartsPLs",
                              OutlineFilterCategory.ChildNodes,
                              OutlineFilterFlags.Default,
                              pageExtensionPartPlaceholderKind),

    new OutlineFilterTypeInfo(OutlineFilterType.PageExtensionPartElement, "PageExtPartElements",
                              OutlineFilterCategory.ChildNodes,
                              OutlineFilterFlags.Default,
                              pageExtensionPartElementKind),

    new OutlineFilterTypeInfo(OutlineFilterType.PageExtensionScopeAddFirst, "PageExtScopeAddFirst",
                              OutlineFilterCategory.ChildNodes,
                              OutlineFilterFlags.Default,
                              pageExtensionScopeAddFirstKind),

    new OutlineFilterTypeInfo(OutlineFilterType.PageExtensionScopeAddLast, "PageExtScopeAddLast",
                              OutlineFilterCategory.ChildNodes,
                              OutlineFilterFlags.Default,
                              pageExtensionScopeAddLastKind),

    new OutlineFilterTypeInfo(OutlineFilterType.PageExtensionScopeAddAfter, "PageExtScopeAddAfter",
                              OutlineFilterCategory.ChildNodes,
                              OutlineFilterFlags.Default,
                              pageExtensionScopeAddAfterKind),

    new OutlineFilterTypeInfo(OutlineFilterType.PageExtensionScopeAddBefore, "PageExtScopeAddBefore",
                              OutlineFilterCategory.ChildNodes,
                              OutlineFilterFlags.Default,
                              pageExtensionScopeAddBeforeKind),

    new OutlineFilterTypeInfo(OutlineFilterType.TestPages, "TestPages",
                              OutlineFilterCategory.ChildNodes,
                              OutlineFilterFlags.Default,
                              testPagesKind),

    new OutlineFilterTypeInfo(OutlineFilterType.TestPage, "TestPage",
                              OutlineFilterCategory.ChildNodes,
                              OutlineFilterFlags.Default,
                              testPageKind),

    new OutlineFilterTypeInfo(OutlineFilterType.EnumExtensionValue, "EnumExtValue",
                              OutlineFilterCategory.ChildNodes,
                              OutlineFilterFlags.Default,
                              enumExtensionValueKind),

    new OutlineFilterTypeInfo(OutlineFilterType.PageCustomizations, "PageCustomizations",
                              OutlineFilterCategory.ChildNodes,
                              OutlineFilterFlags.Default,
                              pageCustomizationsKind),

    new OutlineFilterTypeInfo(OutlineFilterType.PageCustomization, "PageCustomization",
                              OutlineFilterCategory.ChildNodes,
                              OutlineFilterFlags.Default,
                              pageCustomizationKind),

    new OutlineFilterTypeInfo(OutlineFilterType.ReportExtensionColumn, "ReportExtColumn",
                              OutlineFilterCategory.ChildNodes,
                              OutlineFilterFlags.Default,
                              reportExtensionColumnKind),

    new OutlineFilterTypeInfo(OutlineFilterType.ReportExtensionDataItem, "ReportExtDataItem",
                              OutlineFilterCategory.ChildNodes,
                              OutlineFilterFlags.Default,
                              reportExtensionDataItemKind),

    new OutlineFilterTypeInfo(OutlineFilterType.ReportExtensionLabel, "ReportExtLabel",
                              OutlineFilterCategory.ChildNodes,
                              OutlineFilterFlags.Default,
                              reportExtensionLabelKind),

    new OutlineFilterTypeInfo(OutlineFilterType.ReportExtensionScopeAddFirst, "ReportExtScopeAddFirst",
                              OutlineFilterCategory.ChildNodes,
                              OutlineFilterFlags.Default,
                              reportExtensionScopeAddFirstKind),

    new OutlineFilterTypeInfo(OutlineFilterType.ReportExtensionScopeAddLast, "ReportExtScopeAddLast",
                              OutlineFilterCategory.ChildNodes,
                              OutlineFilterFlags.Default,
                              reportExtensionScopeAddLastKind),

    new OutlineFilterTypeInfo(OutlineFilterType.ReportExtensionScopeAddAfter, "ReportExtScopeAddAfter",
                              OutlineFilterCategory.ChildNodes,
                              OutlineFilterFlags.Default,
                              reportExtensionScopeAddAfterKind),

    new OutlineFilterTypeInfo(OutlineFilterType.ReportExtensionScopeAddBefore, "ReportExtScopeAddBefore",
                              OutlineFilterCategory.ChildNodes,
                              OutlineFilterFlags.Default,
                              reportExtensionScopeAddBeforeKind),

    new OutlineFilterTypeInfo(OutlineFilterType.PageCustomizationAction, "PageCustAction",
                              OutlineFilterCategory.ChildNodes,
                              OutlineFilterFlags.Default,
                              pageCustomizationActionKind),

    new OutlineFilterTypeInfo(OutlineFilterType.PageActionRef, "PageActionRef",
                              OutlineFilterCategory.ChildNodes,
                              OutlineFilterFlags.Default,
                              pageActionRefKind),


    new OutlineFilterTypeInfo(OutlineFilterType.PageExtensionActionRef, "PageExtActionRef",
                              OutlineFilterCategory.ChildNodes,
                              OutlineFilterFlags.Default,
                              pageExtensionActionRefKind),

    new OutlineFilterTypeInfo(OutlineFilterType.PageActionDef, "PageActionDef",
                              OutlineFilterCategory.ChildNodes,
                              OutlineFilterFlags.Default,
                              pageActionDefKind),

    new OutlineFilterTypeInfo(OutlineFilterType.ReportDataSetColumn, "ReportDataSetColumn",
                              OutlineFilterCategory.ChildNodes,
                              OutlineFilterFlags.Default,
                              reportDataSetColumnKind),

    new OutlineFilterTypeInfo(OutlineFilterType.ReportDataItem, "ReportDataItem",
                              OutlineFilterCategory.ChildNodes,
                              OutlineFilterFlags.Default,
                              reportDataItemKind),

    new OutlineFilterTypeInfo(OutlineFilterType.ReportDataSetVariable, "ReportDataSetVariable",
                              OutlineFilterCategory.ChildNodes,
                              OutlineFilterFlags.Default,
                              reportDataSetVariableKind),

    new OutlineFilterTypeInfo(OutlineFilterType.Assembly, "Assemblies",
                              OutlineFilterCategory.ChildNodes,
                              OutlineFilterFlags.Default,
                              assemblyKind),
  };


  /// <summary>
  /// This is an indexing map of node type filter types to their metadata for
  /// easier navigation and manipulation.
  /// </summary>
  internal static FSharpMap<OutlineFilterType, OutlineFilterTypeInfo> byType { get; } =
    new FSharpMap<OutlineFilterType, OutlineFilterTypeInfo>(
      all.Select(x => new Tuple<OutlineFilterType, OutlineFilterTypeInfo>(x.type, x)));

  /// <summary>
  /// An array of key/value pairs that were mapped from <see cref="all"/>. This
  /// provides for dictionary navigation if needed.
  /// </summary>
  internal static Tuple<OutlineFilterType, OutlineFilterTypeInfo>[] typePairs { get; } =
    all
    .Select(x => new Tuple<OutlineFilterType, OutlineFilterTypeInfo>(x.type, x))
    .ToArray();

  /// <summary>
  /// The last index into <see cref="all"/>.
  /// </summary>
  internal static int lastIndex { get; } = all.Length - 1;

  /// <summary>
  /// The filter types that take part in node classification, in the order they
  /// are tried. The first one that matches a node kind wins.
  /// </summary>
  internal static OutlineFilterTypeInfo[] precedence { get; } =
    all.Where((info) => info.shouldClassify != OutlineFilterFlags.Never)
       .ToArray();

  /// <summary>
  /// The filter types for documents, their members and blocks.
  /// </summary>
  internal static OutlineFilterType[] primaryTypes { get; } =
    new OutlineFilterType[] {
      OutlineFilterType.Reports,
      OutlineFilterType.Report,
      OutlineFilterType.ReportExtension,

      OutlineFilterType.XmlPorts,
      OutlineFilterType.XmlPort,

      OutlineFilterType.Queries,
      OutlineFilterType.Query,

      OutlineFilterType.Pages,
      OutlineFilterType.Page,

      OutlineFilterType.Codeunits,
      OutlineFilterType.Codeunit,

      OutlineFilterType.TableData,
      OutlineFilterType.TableExtension,
      OutlineFilterType.TableNoAndCaption, // Should appear last for rendering grouping.

      OutlineFilterType.PageExtensionFull,
      OutlineFilterType.PageExtension,
      OutlineFilterType.PageCustomization,
      OutlineFilterType.TestPages,
      OutlineFilterType.TestPage,

      OutlineFilterType.Enum,
      OutlineFilterType.EnumValue,
      OutlineFilterType.EnumExtension,
      OutlineFilterType.EnumExtensionValue,

      OutlineFilterType.Interface,

      OutlineFilterType.Triggers,
      OutlineFilterType.ProcedureEvent,

      OutlineFilterType.LocalProcedures,
      OutlineFilterType.InternalProcedures,
      OutlineFilterType.PublicProcedures,
      OutlineFilterType.EventSubscribers,
      OutlineFilterType.EventPublishers,

      OutlineFilterType.Variables,
      OutlineFilterType.GlobalVariables,
      OutlineFilterType.LocalVariables,
      OutlineFilterType.VariableGlobal,
      OutlineFilterType.VariableLocal,
      OutlineFilterType.PageVariableGlobal,
      OutlineFilterType.PageVariableLocal,

      OutlineFilterType.Region,
      OutlineFilterType.Folds,

      OutlineFilterType.PermissionSets,
      OutlineFilterType.PermissionSetExtension,
      OutlineFilterType.ControlAddIn,
      OutlineFilterType.Profile,
      OutlineFilterType.Assembly,
    };

  /// <summary>
  /// All filter types in display order.
  /// </summary>
  internal static OutlineFilterType[] displayOrder { get; } =
    new OutlineFilterType[] {
      OutlineFilterType.Root,

      OutlineFilterType.Pages,
      OutlineFilterType.Reports,
      OutlineFilterType.Queries,
      OutlineFilterType.XmlPorts,
      OutlineFilterType.Codeunits,

      OutlineFilterType.Page,
      OutlineFilterType.Report,
      OutlineFilterType.XmlPort,
      OutlineFilterType.Query,
      OutlineFilterType.Codeunit,

      OutlineFilterType.TableData,

      OutlineFilterType.TableExtension,
      OutlineFilterType.PageExtension,
      OutlineFilterType.PageExtensionFull,
      OutlineFilterType.ReportExtension,
      OutlineFilterType.EnumExtension,

      OutlineFilterType.Enum,
      OutlineFilterType.EnumValue,
      OutlineFilterType.EnumExtensionValue,

      OutlineFilterType.TableNoAndCaption,

      OutlineFilterType.PermissionSets,
      OutlineFilterType.PermissionSetExtension,
      OutlineFilterType.ControlAddIn,
      OutlineFilterType.Profile,
      OutlineFilterType.DotNET,
      OutlineFilterType.Interface,
      OutlineFilterType.Assembly,

      OutlineFilterType.Triggers,
      OutlineFilterType.ProcedureEvent,

      OutlineFilterType.LocalProcedures,
      OutlineFilterType.InternalProcedures,
      OutlineFilterType.PublicProcedures,
      OutlineFilterType.GlobalVariables,
      OutlineFilterType.LocalVariables,
      OutlineFilterType.Variables,

      OutlineFilterType.EventSubscribers,
      OutlineFilterType.EventPublishers,

      OutlineFilterType.VariableGlobal,
      OutlineFilterType.VariableLocal,
      OutlineFilterType.PageVariableGlobal,
      OutlineFilterType.PageVariableLocal,

      //// NOTE Anything added to "ChildNode" category belongs in here.
      OutlineFilterType.Folds,
      OutlineFilterType.PageLayouts,

      OutlineFilterType.TableExtensionField,
      OutlineFilterType.TableExtensionKey,
      OutlineFilterType.TableExtensionFilterGroup,
      OutlineFilterType.TableExtensionModifyProperty,

      OutlineFilterType.PageExtensionPlaceholder,
      OutlineFilterType.PageExtensionElement,
      OutlineFilterType.PageExtensionActionPlaceholder,
      OutlineFilterType.PageExtensionAction,
      OutlineFilterType.PageExtensionPartPlaceholder,
      OutlineFilterType.PageExtensionPartElement,
      OutlineFilterType.PageExtensionScopeAddFirst,
      OutlineFilterType.PageExtensionScopeAddLast,
      OutlineFilterType.PageExtensionScopeAddAfter,
      OutlineFilterType.PageExtensionScopeAddBefore,

      OutlineFilterType.TestPages,
      OutlineFilterType.TestPage,

      OutlineFilterType.PageCustomizations,
      OutlineFilterType.PageCustomization,
      OutlineFilterType.PageCustomizationAction,

      OutlineFilterType.PageActionRef,
      OutlineFilterType.PageExtensionActionRef,
      OutlineFilterType.PageActionDef,

      OutlineFilterType.ReportExtensionColumn,
      OutlineFilterType.ReportExtensionDataItem,
      OutlineFilterType.ReportExtensionLabel,
      OutlineFilterType.ReportExtensionScopeAddFirst,
      OutlineFilterType.ReportExtensionScopeAddLast,
      OutlineFilterType.ReportExtensionScopeAddAfter,
      OutlineFilterType.ReportExtensionScopeAddBefore,

      OutlineFilterType.ReportDataSetColumn,
      OutlineFilterType.ReportDataItem,
      OutlineFilterType.ReportDataSetVariable,
      OutlineFilterType.Region,
    };

  /// <summary>
  /// The filter types of <see cref="all"/> that are not in
  /// <see cref="primaryTypes"/>.
  /// </summary>
  internal static OutlineFilterTypeInfo[] childTypeInfos { get; } =
    all.Where(info => !primaryTypes.Contains(info.type))
       .ToArray();

  /// <summary>
  /// The number of entries in <see cref="childTypeInfos"/>.
  /// </summary>
  internal static int childTypeCount { get; } = childTypeInfos.Length;

  /// <summary>
  /// Classifies a node kind by the first entry of <see cref="precedence"/>
  /// whose kind shares any flag with it.
  /// </summary>
  public static FSharpValueOption<OutlineFilterType> classify(OutlineNodeKind kind) {
    // Starts as ValueNone, which is also the result when kind has no bits set, when no entry's
    // mask overlaps it, or when precedence is empty.
    var match = FSharpValueOption<OutlineFilterType>.ValueNone;
    // index walks precedence, which keeps the entries of all whose shouldClassify is not Never in
    // their original order, so an earlier position in all means higher priority.
    var index = 0;

    // The loop ends as soon as match is set, so the first overlapping entry decides and later
    // entries are never tested; with a kind of 0b0110 and entries masked 0b0100 and then 0b0011,
    // the first wins although the second also overlaps.
    while (match.IsNone && index < precedence.Length) {
      var entry = precedence[index];

      // Any shared bit counts, not containment as in NextOKMatch, so a kind carrying several bits
      // is claimed by whichever overlapping entry comes first; an entry whose mask is zero can
      // never match.
      if ((kind.value & entry.kind.value) != UInt128.Zero) {
        match = FSharpValueOption<OutlineFilterType>
                .NewValueSome(entry.type);
      }

      // Incremented after a match as well, but the loop condition then stops on the set match, and
      // index is not read afterwards.
      index += 1;
    }

    // ValueSome carries only the entry's filter type, not its info, so a caller needing the name
    // or category must look it up, for example in byType.
    return match;
  }


  /// <summary>
  /// Returns the filter types that apply to a node kind.
  /// </summary>
  public static FSharpList<OutlineFilterType> typesOf(OutlineNodeKind kind) {
    // Everything rests on classify: an unclassified kind gives an empty list, and only the event
    // case below yields two types.
    FSharpValueOption<OutlineFilterType> matchingKey = classify(kind);

    if (matchingKey.IsSome) {
      // Only ProcedureEvent gets special handling; every other classified type goes to the else
      // branch.
      if (matchingKey.Value == OutlineFilterType.ProcedureEvent) {
        // An event subscriber is listed under EventPublishers and then EventSubscribers, so
        // hiddenBy keeps the node shown unless both of those types are hidden.
        if (kind.IsEventSubscriber) {
          return FSharpList<OutlineFilterType>.Cons(OutlineFilterType.EventPublishers,
                                                    FSharpList<OutlineFilterType>.
                                                    Cons(OutlineFilterType.EventSubscribers,
                                                         FSharpList<OutlineFilterType>.
                                                         Empty));
        }

        // Any ProcedureEvent kind that is not an event subscriber stays under ProcedureEvent
        // alone.
        OutlineFilterType definedPublisher = matchingKey.Value;

        return FSharpList<OutlineFilterType>.Cons(definedPublisher,
                                                  FSharpList<OutlineFilterType>.Empty);
      } else {
        // Every other classified kind gets a one-element list holding its classify result.
        OutlineFilterType matchedType = matchingKey.Value;

        return FSharpList<OutlineFilterType>.Cons(matchedType,
                                                  FSharpList<OutlineFilterType>.Empty);
      }
    }

    // Reached only when classify finds nothing; hiddenBy returns true for this empty list with any
    // hidden set, even an empty one.
    return FSharpList<OutlineFilterType>.Empty;
  }

  /// <summary>
  /// Checks whether every filter type in <paramref name="list"/> is in the
  /// <paramref name="hidden"/> set, so that a node is only hidden when none of
  /// its types is left unhidden.
  /// </summary>
  /// 
  /// <param name="hidden">
  /// The set of hidden filter types
  /// </param>
  /// 
  /// <param name="list">
  /// The filter types of the node
  /// </param>
  /// 
  /// <returns>
  /// `true` if all of the node's filter types are hidden; otherwise `false`.
  /// </returns>
  internal static Boolean hiddenBy(FSharpSet<OutlineFilterType> hidden,
                                   FSharpList<OutlineFilterType> list) {
    // Walks the F# list cell by cell; emptiness is checked first, so the tail and head below are
    // read only from non-empty cells, where TailOrNull yields the rest of the list and
    // HeadOrDefault the real head.
    while (!list.IsEmpty) {
      FSharpList<OutlineFilterType> tmp = list;

      list = tmp.TailOrNull;
      OutlineFilterType item = tmp.HeadOrDefault;

      // Returns false at the first type not in hidden; with hidden = {EventPublishers} and list =
      // [EventPublishers; EventSubscribers], the first passes, the second is not hidden, and the
      // node stays shown.
      if (!hidden.Contains(item)) {
        return false;
      }
    }

    // Reached when every listed type is hidden, or when the list is empty.
    return true;
  }

  /// <summary>
  /// Maps node attribute flags to an access level by testing Local, then Internal, then Protected,
  /// so when several scope flags are set the earliest test wins; HasFlag is true only when every
  /// bit of the tested flag is present in attrs.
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

    // Attrs with none of the three tested flags come out Public; ScopeGlobal, which
    // OfProcedureScope gives for scopes other than Local, Internal and Protected, is not tested
    // here, so such nodes are Public unless ScopeGlobal shares bits with a tested flag.
    return ProcedureAccess.Public;
  }

  /// <summary>
  /// List of known procedure access levels, with *Global* excluded since this is
  /// not a filtration property; it's a runtime attribute of `var` declarations
  /// that are *also* generally, but not strictly, filterable.
  /// </summary>
  public static FSharpList<ProcedureAccess> allAccess { get; } =
    FSharpList<ProcedureAccess>.Cons(ProcedureAccess.Local,
                                     FSharpList<ProcedureAccess>.Cons(ProcedureAccess.
                                                                        Internal,
                                                                      FSharpList<
                                                                       ProcedureAccess
                                                                      >.Cons(
                                                                       ProcedureAccess
                                                                        .Protected,
                                                                       FSharpList<
                                                                        ProcedureAccess
                                                                       >.Cons(
                                                                        ProcedureAccess
                                                                         .Public,
                                                                        FSharpList<
                                                                         ProcedureAccess
                                                                        >.
                                                                          Empty))));


  /// <summary>
  /// The display name of a procedure access level.
  /// </summary>
  public static String accessName(ProcedureAccess access) {
    // Switches on the union tag and names Internal, Protected and Local; the default branch
    // returns "Public" for the Public tag and for any other tag the type may have.
    switch (access.Tag) {
      case ProcedureAccess.Tags.Internal:
        return "Internal";
      case ProcedureAccess.Tags.Protected:
        return "Protected";
      case ProcedureAccess.Tags.Local:
        return "Local";
      default:
        return "Public";
    }
  }
}
