/*
 * Picks a HeaderVisualStyle for an outline header from one of three inputs: a
 * DeclarationReference, a set of OutlineNodeTypes flags, or a NodeLabel. Each of the three public
 * ResolveVisualStyle overloads is a pure lookup with no shared state, so they can be called in any
 * order. The declaration overload switches on the union tag and unwraps external references in a
 * loop until it reaches a case that carries its own style. The flags overload enters a chain of
 * internal Map methods, each testing a fixed list of flags in order and handing anything else to
 * the next method, so the first flag tested wins. The label overload switches on the label's
 * integer value, mostly by numeric ranges.
 */
using System;
using Microsoft.FSharp.Core;
using Vallavan.Semantics; using static Vallavan.Semantics.SemanticAnalysis;
using HeaderVisualStyle = Vallavan.Prism.Mvvm.ViewModels.Al.Object.HeaderVisualStyle;
using NodeLabel = Vallavan.Graph.NodeLabel;

namespace Vallavan.Prism.ViewModel;
using Vallavan.Prism.Mvvm.ViewModels.Al.Object;

/// <summary>
/// These F# attributes mark the class as an auto-opened F# module, so F# code that opens the
/// enclosing namespace can call these functions without qualifying them by the class name.
/// </summary>
[AutoOpen]
[CompilationMapping(SourceConstructFlags.Module)]
public static class HeaderVisualStyleTypeExtension
{
    /// <summary>
    /// Resolves the header visual style for a declaration reference.
    /// </summary>
    public static HeaderVisualStyle ResolveVisualStyle(DeclarationReference declRef)
    {
        // The loop exists only for tag 48: that case replaces declRef and goes round again, while
        // every other case returns. Nested external references are therefore peeled one layer per
        // pass until a tag with its own style is reached.
        while (true)
        {
            // Localize yields the union value whose Tag selects the style; tags that share a style
            // are listed together under one return.
            var match = declRef.Localize;
            switch (match.Tag)
            {
                case 5:
                    {
                        return HeaderVisualStyle.Procedure;
                    }

                case 6:
                    {
                        return HeaderVisualStyle.Event;
                    }

                // Tags 7 and 8 both give Field, so a change to one must be made to both if they
                // are to stay alike.
                case 7:
                case 8:
                    {
                        return HeaderVisualStyle.Field;
                    }

                case 9:
                    {
                        return HeaderVisualStyle.Key;
                    }

                case 10:
                case 11:
                    {
                        return HeaderVisualStyle.FieldGroup;
                    }

                case 12:
                case 13:
                    {
                        return HeaderVisualStyle.Property;
                    }

                case 17:
                    {
                        return HeaderVisualStyle.Trigger;
                    }

                case 18:
                case 19:
                    {
                        return HeaderVisualStyle.TriggerEvent;
                    }

                case 20:
                case 21:
                case 22:
                    {
                        return HeaderVisualStyle.PageControl;
                    }

                case 23:
                case 24:
                case 25:
                    {
                        return HeaderVisualStyle.PageAction;
                    }

                case 26:
                case 27:
                    {
                        return HeaderVisualStyle.PageView;
                    }

                case 28:
                    {
                        return HeaderVisualStyle.RequestPage;
                    }

                // Six tags, not consecutive, share DataItem; tags 30, 37, 38, 42 and 43 interleave
                // with them but go to FieldLike instead.
                case 29:
                case 33:
                case 34:
                case 35:
                case 36:
                case 39:
                    {
                        return HeaderVisualStyle.DataItem;
                    }

                case 30:
                case 37:
                case 38:
                case 42:
                case 43:
                    {
                        return HeaderVisualStyle.FieldLike;
                    }

                case 31:
                    {
                        return HeaderVisualStyle.ReportLayout;
                    }

                case 32:
                    {
                        return HeaderVisualStyle.ReportLabel;
                    }

                case 40:
                case 41:
                    {
                        return HeaderVisualStyle.XmlPortTextNode;
                    }

                case 44:
                    {
                        return HeaderVisualStyle.EnumValue;
                    }

                case 46:
                    {
                        return HeaderVisualStyle.DotNetAssembly;
                    }

                case 47:
                    {
                        return HeaderVisualStyle.DotNetType;
                    }

                case 48:
                    {
                        // The cast is valid only because tag 48 is the ExternalReference case;
                        // Item2 is the wrapped reference that is resolved on the next pass.
                        var external = (DeclarationReference.ExternalReference)match;
                        declRef = external.Item2;
                        continue;
                    }

                case 49:
                    {
                        return HeaderVisualStyle.Object;
                    }

                // Tag 51 gives Unresolved, while any tag not listed (for example 0 to 4, 14 to 16,
                // 45 or 50) falls to Uncategorized below.
                case 51:
                    {
                        return HeaderVisualStyle.Unresolved;
                    }

                // Unknown or newly added tags land here rather than throwing, so they render with
                // the Uncategorized style until a case is added.
                default:
                    {
                        return HeaderVisualStyle.Uncategorized;
                    }
            }
        }
    }

    /// <summary>
    /// Last link of the flag chain, reached only when no flag tested by the earlier Map methods is
    /// set. Module is tested before CompilationUnit and Object, so a value carrying both Module and
    /// Object gives Module. Property and TableRelation both give Property; Type, Variable,
    /// Parameter, TextConstant and Annotation give Uncategorized. A value with none of these flags
    /// yields Unresolved, not Uncategorized.
    /// </summary>
    internal static HeaderVisualStyle MapBaseNodeStyle(OutlineNodeTypes nodeType, Unit unitVar)
    {
        return nodeType.HasFlag(OutlineNodeTypes.Module) ? HeaderVisualStyle.Module : (nodeType.HasFlag(OutlineNodeTypes.CompilationUnit) ? HeaderVisualStyle.CompilationUnit : (nodeType.HasFlag(OutlineNodeTypes.Object) ? HeaderVisualStyle.Object : (nodeType.HasFlag(OutlineNodeTypes.Property) ? HeaderVisualStyle.Property : (nodeType.HasFlag(OutlineNodeTypes.TableRelation) ? HeaderVisualStyle.Property : (nodeType.HasFlag(OutlineNodeTypes.Type) ? HeaderVisualStyle.Uncategorized : (nodeType.HasFlag(OutlineNodeTypes.Variable) ? HeaderVisualStyle.Uncategorized : (nodeType.HasFlag(OutlineNodeTypes.Parameter) ? HeaderVisualStyle.Uncategorized : (nodeType.HasFlag(OutlineNodeTypes.TextConstant) ? HeaderVisualStyle.Uncategorized : (nodeType.HasFlag(OutlineNodeTypes.Annotation) ? HeaderVisualStyle.Uncategorized : HeaderVisualStyle.Unresolved)))))))));
    }

    /// <summary>
    /// XmlPortTextAttribute and XmlPortTextElement both give XmlPortTextNode, while
    /// XmlPortFieldElement gives FieldLike. Query data items give DataItem, and query columns and
    /// filters give FieldLike. Trigger is tested before TriggerEvent, so a value carrying both
    /// gives Trigger.
    /// </summary>
    internal static HeaderVisualStyle MapXmlPortAndQueryStyle(OutlineNodeTypes nodeType, Unit unitVar)
    {
        return nodeType.HasFlag(OutlineNodeTypes.XmlPortTextAttribute) ? HeaderVisualStyle.XmlPortTextNode : (nodeType.HasFlag(OutlineNodeTypes.XmlPortFieldElement) ? HeaderVisualStyle.FieldLike : (nodeType.HasFlag(OutlineNodeTypes.XmlPortTextElement) ? HeaderVisualStyle.XmlPortTextNode : (nodeType.HasFlag(OutlineNodeTypes.Trigger) ? HeaderVisualStyle.Trigger : (nodeType.HasFlag(OutlineNodeTypes.TriggerEvent) ? HeaderVisualStyle.TriggerEvent : (nodeType.HasFlag(OutlineNodeTypes.Event) ? HeaderVisualStyle.Event : (nodeType.HasFlag(OutlineNodeTypes.QueryDataItem) ? HeaderVisualStyle.DataItem : (nodeType.HasFlag(OutlineNodeTypes.QueryColumn) ? HeaderVisualStyle.FieldLike : (nodeType.HasFlag(OutlineNodeTypes.QueryFilter) ? HeaderVisualStyle.FieldLike : MapBaseNodeStyle(nodeType, null)))))))));
    }

    /// <summary>
    /// Report column, layout, label and data-item change flags are tested here before the XmlPort
    /// table element and field attribute. Values matching none of them continue to
    /// MapXmlPortAndQueryStyle.
    /// </summary>
    internal static HeaderVisualStyle MapReportAndXmlStyle(OutlineNodeTypes nodeType, Unit unitVar)
    {
        return nodeType.HasFlag(OutlineNodeTypes.ReportColumn) ? HeaderVisualStyle.FieldLike : (nodeType.HasFlag(OutlineNodeTypes.ReportLayout) ? HeaderVisualStyle.ReportLayout : (nodeType.HasFlag(OutlineNodeTypes.ReportLabel) ? HeaderVisualStyle.ReportLabel : (nodeType.HasFlag(OutlineNodeTypes.ReportModifyDataItem) ? HeaderVisualStyle.DataItem : (nodeType.HasFlag(OutlineNodeTypes.ReportDataItemChange) ? HeaderVisualStyle.DataItem : (nodeType.HasFlag(OutlineNodeTypes.ReportAddColumns) ? HeaderVisualStyle.DataItem : (nodeType.HasFlag(OutlineNodeTypes.ReportAddDataItems) ? HeaderVisualStyle.DataItem : (nodeType.HasFlag(OutlineNodeTypes.XmlPortTableElement) ? HeaderVisualStyle.DataItem : (nodeType.HasFlag(OutlineNodeTypes.XmlPortFieldAttribute) ? HeaderVisualStyle.FieldLike : MapXmlPortAndQueryStyle(nodeType, null)))))))));
    }

    /// <summary>
    /// Action and view modification flags resolve here; ReportDataItem is tested at the end of this
    /// method. Because ReportColumn is only checked in the next method, a value carrying both
    /// ReportDataItem and ReportColumn gives DataItem, not FieldLike.
    /// </summary>
    internal static HeaderVisualStyle MapPageActionViewStyle(OutlineNodeTypes nodeType, Unit unitVar)
    {
        return nodeType.HasFlag(OutlineNodeTypes.AddActions) ? HeaderVisualStyle.PageAction : (nodeType.HasFlag(OutlineNodeTypes.ModifyAction) ? HeaderVisualStyle.PageAction : (nodeType.HasFlag(OutlineNodeTypes.MoveActions) ? HeaderVisualStyle.PageAction : (nodeType.HasFlag(OutlineNodeTypes.PageView) ? HeaderVisualStyle.PageView : (nodeType.HasFlag(OutlineNodeTypes.PageViewChange) ? HeaderVisualStyle.PageView : (nodeType.HasFlag(OutlineNodeTypes.AddViews) ? HeaderVisualStyle.PageView : (nodeType.HasFlag(OutlineNodeTypes.ModifyView) ? HeaderVisualStyle.PageView : (nodeType.HasFlag(OutlineNodeTypes.MoveViews) ? HeaderVisualStyle.PageView : (nodeType.HasFlag(OutlineNodeTypes.ReportDataItem) ? HeaderVisualStyle.DataItem : MapReportAndXmlStyle(nodeType, null)))))))));
    }

    /// <summary>
    /// Each of the nine flags tested here gives PageAction; the order matters only in that any of
    /// them beats every flag tested later in the chain.
    /// </summary>
    internal static HeaderVisualStyle MapPageActionStyle(OutlineNodeTypes nodeType, Unit unitVar)
    {
        return nodeType.HasFlag(OutlineNodeTypes.PageActionArea) ? HeaderVisualStyle.PageAction : (nodeType.HasFlag(OutlineNodeTypes.PageActionGroup) ? HeaderVisualStyle.PageAction : (nodeType.HasFlag(OutlineNodeTypes.PageAction) ? HeaderVisualStyle.PageAction : (nodeType.HasFlag(OutlineNodeTypes.PageActionRef) ? HeaderVisualStyle.PageAction : (nodeType.HasFlag(OutlineNodeTypes.PageCustomAction) ? HeaderVisualStyle.PageAction : (nodeType.HasFlag(OutlineNodeTypes.PageSystemAction) ? HeaderVisualStyle.PageAction : (nodeType.HasFlag(OutlineNodeTypes.PageFileUploadAction) ? HeaderVisualStyle.PageAction : (nodeType.HasFlag(OutlineNodeTypes.PageActionSeparator) ? HeaderVisualStyle.PageAction : (nodeType.HasFlag(OutlineNodeTypes.PageActionChange) ? HeaderVisualStyle.PageAction : MapPageActionViewStyle(nodeType, null)))))))));
    }

    /// <summary>
    /// Each of the nine flags tested here gives PageControl, so a page field that also carries an
    /// action flag is styled as a control.
    /// </summary>
    internal static HeaderVisualStyle MapPageControlStyle(OutlineNodeTypes nodeType, Unit unitVar)
    {
        return nodeType.HasFlag(OutlineNodeTypes.PageField) ? HeaderVisualStyle.PageControl : (nodeType.HasFlag(OutlineNodeTypes.PageChartPart) ? HeaderVisualStyle.PageControl : (nodeType.HasFlag(OutlineNodeTypes.PageSystemPart) ? HeaderVisualStyle.PageControl : (nodeType.HasFlag(OutlineNodeTypes.PagePart) ? HeaderVisualStyle.PageControl : (nodeType.HasFlag(OutlineNodeTypes.PageUserControl) ? HeaderVisualStyle.PageControl : (nodeType.HasFlag(OutlineNodeTypes.PageControlChange) ? HeaderVisualStyle.PageControl : (nodeType.HasFlag(OutlineNodeTypes.AddControls) ? HeaderVisualStyle.PageControl : (nodeType.HasFlag(OutlineNodeTypes.ModifyControl) ? HeaderVisualStyle.PageControl : (nodeType.HasFlag(OutlineNodeTypes.MoveControls) ? HeaderVisualStyle.PageControl : MapPageActionStyle(nodeType, null)))))))));
    }

    /// <summary>
    /// DotNetType is tested first and is the only flag here not mapped to PageControl.
    /// Container-like flags such as Grid, Group and Repeater come next, ahead of the control and
    /// action methods.
    /// </summary>
    internal static HeaderVisualStyle MapPageLayoutStyle(OutlineNodeTypes nodeType, Unit unitVar)
    {
        return nodeType.HasFlag(OutlineNodeTypes.DotNetType) ? HeaderVisualStyle.DotNetType : (nodeType.HasFlag(OutlineNodeTypes.PageControlArea) ? HeaderVisualStyle.PageControl : (nodeType.HasFlag(OutlineNodeTypes.PageControlGroup) ? HeaderVisualStyle.PageControl : (nodeType.HasFlag(OutlineNodeTypes.CueGroup) ? HeaderVisualStyle.PageControl : (nodeType.HasFlag(OutlineNodeTypes.Fixed) ? HeaderVisualStyle.PageControl : (nodeType.HasFlag(OutlineNodeTypes.Grid) ? HeaderVisualStyle.PageControl : (nodeType.HasFlag(OutlineNodeTypes.Group) ? HeaderVisualStyle.PageControl : (nodeType.HasFlag(OutlineNodeTypes.Repeater) ? HeaderVisualStyle.PageControl : (nodeType.HasFlag(OutlineNodeTypes.PageLabel) ? HeaderVisualStyle.PageControl : MapPageControlStyle(nodeType, null)))))))));
    }

    /// <summary>
    /// First step after the RequestPage check. Table fields, field groups and keys come before
    /// Procedure, so a value carrying both TableField and Procedure traces to Field. DotNetAssembly
    /// is tested here while DotNetType waits for MapPageLayoutStyle, so a value with both gives
    /// DotNetAssembly.
    /// </summary>
    internal static HeaderVisualStyle MapTableAndDotNetStyle(OutlineNodeTypes nodeType, Unit unitVar)
    {
        return nodeType.HasFlag(OutlineNodeTypes.ReportExtensionRequestPage) ? HeaderVisualStyle.RequestPage : (nodeType.HasFlag(OutlineNodeTypes.TableField) ? HeaderVisualStyle.Field : (nodeType.HasFlag(OutlineNodeTypes.TableFieldModification) ? HeaderVisualStyle.Field : (nodeType.HasFlag(OutlineNodeTypes.TableFieldGroup) ? HeaderVisualStyle.FieldGroup : (nodeType.HasFlag(OutlineNodeTypes.TableFieldGroupModification) ? HeaderVisualStyle.FieldGroup : (nodeType.HasFlag(OutlineNodeTypes.TableKey) ? HeaderVisualStyle.Key : (nodeType.HasFlag(OutlineNodeTypes.Procedure) ? HeaderVisualStyle.Procedure : (nodeType.HasFlag(OutlineNodeTypes.EnumValue) ? HeaderVisualStyle.EnumValue : (nodeType.HasFlag(OutlineNodeTypes.DotNetAssembly) ? HeaderVisualStyle.DotNetAssembly : MapPageLayoutStyle(nodeType, null)))))))));
    }

    /// <summary>
    /// Entry point of the flag chain: RequestPage, then MapTableAndDotNetStyle, MapPageLayoutStyle,
    /// MapPageControlStyle, MapPageActionStyle, MapPageActionViewStyle, MapReportAndXmlStyle,
    /// MapXmlPortAndQueryStyle and MapBaseNodeStyle. Moving a flag test to an earlier method raises
    /// its priority over every flag tested after it.
    /// </summary>
    public static HeaderVisualStyle ResolveVisualStyle(OutlineNodeTypes nodeType)
    {
        return nodeType.HasFlag(OutlineNodeTypes.RequestPage) ? HeaderVisualStyle.RequestPage : MapTableAndDotNetStyle(nodeType, null);
    }

    public static HeaderVisualStyle ResolveVisualStyle(NodeLabel nodeLabel)
    {
        // The label is compared as its underlying integer, so the ranges below cover every enum
        // value inside them. For example, 105 gives PageAction, 110 gives PageControl and 112
        // gives PageView.
        switch ((int)nodeLabel)
        {
            case 78:
                {
                    return HeaderVisualStyle.Procedure;
                }

            case 79:
                {
                    return HeaderVisualStyle.Event;
                }

            case 85:
            case 88:
                {
                    return HeaderVisualStyle.Field;
                }

            case 86:
                {
                    return HeaderVisualStyle.Key;
                }

            case 87:
                {
                    return HeaderVisualStyle.FieldGroup;
                }

            // Two separate blocks, 90 to 97 and 109 to 111, give PageControl; 98 sits in neither
            // these nor the later cases and falls to Uncategorized.
            case >= 90 and <= 97:
            case >= 109 and <= 111:
                {
                    return HeaderVisualStyle.PageControl;
                }

            // The PageView values are scattered: 99, 112 and 116 to 118 sit between the
            // PageControl and PageAction ranges.
            case 99:
            case 112:
            case >= 116 and <= 118:
                {
                    return HeaderVisualStyle.PageView;
                }

            // The PageAction ranges 100 to 108 and 113 to 115 surround the PageControl and
            // PageView values above, so a new label placed inside one of these ranges is styled as
            // an action.
            case >= 100 and <= 108:
            case >= 113 and <= 115:
                {
                    return HeaderVisualStyle.PageAction;
                }

            case 119:
                {
                    return HeaderVisualStyle.Trigger;
                }

            case 120:
                {
                    return HeaderVisualStyle.Property;
                }

            // The whole block 190 to 212 gives TriggerEvent; 213 and 214 are not listed and give
            // Uncategorized.
            case >= 190 and <= 212:
                {
                    return HeaderVisualStyle.TriggerEvent;
                }

            case 215:
                {
                    return HeaderVisualStyle.Module;
                }

            // All of 220 to 239 give Object; 215 gives Module, and 216 to 219 fall through to
            // Uncategorized.
            case >= 220 and <= 239:
                {
                    return HeaderVisualStyle.Object;
                }

            case 304:
                {
                    return HeaderVisualStyle.ReportLabel;
                }

            // FieldLike and DataItem values interleave within the 500s, so each number must be
            // placed in the right list individually.
            case 500:
            case 501:
            case 504:
            case 516:
            case 517:
                {
                    return HeaderVisualStyle.FieldLike;
                }

            case 502:
            case 505:
            case 511:
            case 512:
            case 518:
                {
                    return HeaderVisualStyle.DataItem;
                }

            case 507:
                {
                    return HeaderVisualStyle.RequestPage;
                }

            case 508:
                {
                    return HeaderVisualStyle.ReportLayout;
                }

            case 515:
                {
                    return HeaderVisualStyle.XmlPortTextNode;
                }

            case 520:
                {
                    return HeaderVisualStyle.EnumValue;
                }

            case 521:
                {
                    return HeaderVisualStyle.DotNetType;
                }

            case 522:
                {
                    return HeaderVisualStyle.DotNetAssembly;
                }

            // Any label not listed, such as 89 or 300, gives Uncategorized; this overload never
            // returns Unresolved, unlike the flag chain.
            default:
                {
                    return HeaderVisualStyle.Uncategorized;
                }
        }
    }
}
