/*
 * Outline filter state is read back through name-to-value maps built once from OutlineFilterTypes.
 * parseList and NameLookup turn comma-separated text into a set of filter types or access levels,
 * and AccessNamePair builds the access map's name and value pairs. ofNodeKind maps an outline node
 * kind's flag bits to a header style by testing flag groups in a fixed order, where the first
 * group that matches wins.
 */
using System;
using System.Linq;
using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Core;
using Vallavan.Prism.Mvvm.ViewModels.Al.Object;

namespace Vallavan.Prism.ViewModel;

/// <summary>
/// The values the saved outline filter states are read against: the default state (no type hidden,
/// every access level shown, obsolete nodes all shown, external objects shown) and the names the
/// states are written with (each filter type's and access level's own name).
/// </summary>
internal static class OutlineFilterStateValues
{
    /// <summary>
    /// Each entry is keyed by the type's ToString text, in the order of OutlineFilterTypes.all, so
    /// a saved name matches only when it equals that text exactly.
    /// </summary>
    internal static Tuple<string, OutlineFilterType>[] typeEntries { get; } =
        OutlineFilterTypes.all.Select(info => Tuple.Create(info.Type.ToString(), info.Type)).ToArray();

    /// <summary>
    /// Static property initializers run in textual order, so this and typesByName must stay below
    /// typeEntries, or they would read it while it is still null.
    /// </summary>
    internal static int typeEntryCount { get; } = typeEntries.Length;

    /// <summary>
    /// MapModule.OfArray keeps the last entry for a repeated key, so two types with the same
    /// ToString text would leave only the later one reachable by name.
    /// </summary>
    internal static FSharpMap<string, OutlineFilterType> typesByName { get; } = MapModule.OfArray(typeEntries);

    /// <summary>
    /// Built the same way as typesByName, through AccessNamePair, so each access level is found by
    /// its ToString text.
    /// </summary>
    internal static FSharpMap<string, ProcedureAccess> accessByName { get; } =
        MapModule.OfSeq(SeqModule.Map(OutlineFilterStateModule.AccessNamePair.Instance, OutlineFilterTypes.allAccess));

    /// <summary>
    /// The access set is built from allAccess at type initialization, so any level listed there is
    /// shown by default.
    /// </summary>
    internal static OutlineFilterState defaults { get; } =
        new OutlineFilterState(SetModule.Empty<OutlineFilterType>(), SetModule.OfSeq(OutlineFilterTypes.allAccess),
                               ObsoleteStateFilterMode.All, false);
}

public static partial class OutlineFilterStateModule
{
    /// <summary>The known names of a comma-separated list as their values; unknown names are left out.</summary>
    internal static FSharpSet<T> parseList<T>(FSharpMap<string, T> lookup, string text) =>
        SetModule.OfSeq(SeqModule.Choose(new NameLookup<T>(lookup), text.Split(',', StringSplitOptions.RemoveEmptyEntries)));

    internal sealed partial class AccessNamePair
    {
        /// <summary>
        /// The name comes first in the tuple because MapModule.OfSeq takes each tuple's first item
        /// as the key.
        /// </summary>
        public override Tuple<string, ProcedureAccess> Invoke(ProcedureAccess access) =>
            Tuple.Create(access.ToString(), access);
    }

    internal sealed partial class NameLookup<T>
    {
        /// <summary>
        /// Trimming lets "A, B" find "B" despite the space. F# maps compare string keys ordinally,
        /// so the lookup is case-sensitive. A name that is missing gives None, which Choose drops;
        /// for "A, ,B", the blank entry trims to "" and is skipped.
        /// </summary>
        public override FSharpOption<T> Invoke(string name) => MapModule.TryFind(name.Trim(), lookup);
    }
}

public static partial class HeaderVisualStyleMapExtensions
{
	/// <summary>
	/// The header style of a node kind: request pages first (a kind carrying that flag is drawn as a
	/// request page whatever else it carries), then the kind's own family; anything else is
	/// uncategorized.
	/// </summary>
	public static HeaderVisualStyle ofNodeKind(OutlineNodeKind kind)
	{
		// A group matches when the kind shares at least one bit with any of its flags, so a zero
		// kind matches nothing and ends as Uncategorized.
		bool any(params OutlineNodeKind[] kinds) => kinds.Any(k => (kind & k).value != UInt128.Zero);
		// The order of these tests is the priority: a kind carrying a request page bit together
		// with page control or object bits is still drawn as a request page.
		if (any(OutlineNodeKind.RequestPage, OutlineNodeKind.ReportExtensionRequestPage)) return HeaderVisualStyle.RequestPage;
		if (any(OutlineNodeKind.Module)) return HeaderVisualStyle.Module;
		if (any(OutlineNodeKind.CompilationUnit)) return HeaderVisualStyle.CompilationUnit;
		if (any(OutlineNodeKind.Procedure, OutlineNodeKind.TriggerEvent)) return HeaderVisualStyle.Procedure;
		if (any(OutlineNodeKind.EventPublisher, OutlineNodeKind.EventSubscriber, OutlineNodeKind.Event)) return HeaderVisualStyle.Event;
		if (any(OutlineNodeKind.Trigger)) return HeaderVisualStyle.Trigger;
		if (any(OutlineNodeKind.TableKey)) return HeaderVisualStyle.Key;
		if (any(OutlineNodeKind.TableFieldGroup, OutlineNodeKind.TableFieldGroupModification)) return HeaderVisualStyle.FieldGroup;
		if (any(OutlineNodeKind.TableField, OutlineNodeKind.SystemField, OutlineNodeKind.TableFieldModification)) return HeaderVisualStyle.Field;
		if (any(OutlineNodeKind.Variable, OutlineNodeKind.Parameter, OutlineNodeKind.TextConstant, OutlineNodeKind.UsedGlobalVariable)) return HeaderVisualStyle.FieldLike;
		if (any(OutlineNodeKind.Property, OutlineNodeKind.TableRelation)) return HeaderVisualStyle.Property;
		// Page controls, their extension changes and their declarations share one style, so a page
		// extension's control edits look like the page's own controls.
		if (any(OutlineNodeKind.PageControlGroup, OutlineNodeKind.CueGroup, OutlineNodeKind.Fixed, OutlineNodeKind.Grid,
				OutlineNodeKind.Group, OutlineNodeKind.Repeater, OutlineNodeKind.PageControlArea, OutlineNodeKind.PageLabel,
				OutlineNodeKind.PagePart, OutlineNodeKind.PageField, OutlineNodeKind.PageChartPart, OutlineNodeKind.PageSystemPart,
				OutlineNodeKind.PageUserControl, OutlineNodeKind.PageControlChange, OutlineNodeKind.AddControls,
				OutlineNodeKind.ModifyControl, OutlineNodeKind.MoveControls, OutlineNodeKind.PageControlDeclaration))
			return HeaderVisualStyle.PageControl;
		if (any(OutlineNodeKind.PageActionArea, OutlineNodeKind.PageActionGroup, OutlineNodeKind.PageAction,
				OutlineNodeKind.PageActionRef, OutlineNodeKind.PageCustomAction, OutlineNodeKind.PageSystemAction,
				OutlineNodeKind.PageFileUploadAction, OutlineNodeKind.PageActionSeparator, OutlineNodeKind.PageActionChange,
				OutlineNodeKind.AddActions, OutlineNodeKind.ModifyAction, OutlineNodeKind.MoveActions,
				OutlineNodeKind.PageActionDeclaration))
			return HeaderVisualStyle.PageAction;
		if (any(OutlineNodeKind.PageView, OutlineNodeKind.PageViewChange, OutlineNodeKind.AddViews, OutlineNodeKind.ModifyView,
				OutlineNodeKind.MoveViews, OutlineNodeKind.AnalysisView, OutlineNodeKind.AnalysisViewChange,
				OutlineNodeKind.AddAnalysisViews, OutlineNodeKind.ModifyAnalysisView, OutlineNodeKind.MoveAnalysisViews))
			return HeaderVisualStyle.PageView;
		if (any(OutlineNodeKind.ReportLayout)) return HeaderVisualStyle.ReportLayout;
		if (any(OutlineNodeKind.ReportLabel)) return HeaderVisualStyle.ReportLabel;
		// Report, query and XmlPort data nodes share one style, while XmlPort text nodes are
		// tested separately just below.
		if (any(OutlineNodeKind.ReportDataItem, OutlineNodeKind.ReportColumn, OutlineNodeKind.ReportDataItemChange,
				OutlineNodeKind.ReportModifyDataItem, OutlineNodeKind.ReportAddColumns, OutlineNodeKind.ReportAddDataItems,
				OutlineNodeKind.QueryDataItem, OutlineNodeKind.QueryColumn, OutlineNodeKind.QueryFilter,
				OutlineNodeKind.XmlPortNode, OutlineNodeKind.XmlPortTableElement, OutlineNodeKind.XmlPortFieldElement,
				OutlineNodeKind.XmlPortFieldAttribute))
			return HeaderVisualStyle.DataItem;
		if (any(OutlineNodeKind.XmlPortTextElement, OutlineNodeKind.XmlPortTextAttribute)) return HeaderVisualStyle.XmlPortTextNode;
		if (any(OutlineNodeKind.EnumValue, OutlineNodeKind.OptionValue)) return HeaderVisualStyle.EnumValue;
		if (any(OutlineNodeKind.DotNetAssembly)) return HeaderVisualStyle.DotNetAssembly;
		if (any(OutlineNodeKind.DotNetType)) return HeaderVisualStyle.DotNetType;
		// Object bits are tested last, so a node that also carries a more specific family bit
		// keeps that family's style.
		if ((kind & OutlineNodeKind._AnyObject).value != UInt128.Zero || any(OutlineNodeKind.Object)) return HeaderVisualStyle.Object;
		return HeaderVisualStyle.Uncategorized;
	}
}
