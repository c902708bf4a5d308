/*
 * Holds the outline's filter state (hidden types, shown procedure access levels, obsolete mode and
 * the extension-changes flag), builds the filter menus from counts of the current view, and
 * decides for each outline node whether it passes. SetCounts stores the counts and rebuilds the
 * type groups, access items and presets, and most getters derive from the state combined with
 * those counts. Setters build a new OutlineFilterState with one field replaced and pass it to
 * SetState. Match applies the type, access and obsolete rules to one node descriptor. loadState
 * and save read and write per-object-type state in PrismSettings.OutlineFilters under
 * objectTypeKey, and both do nothing when that key is null.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Configuration;
using System.Linq;

using CommunityToolkit.Mvvm.Input;

using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Control;
using Microsoft.FSharp.Core;
using Microsoft.FSharp.Core.CompilerServices;

using Vallavan.Basis;
using Vallavan.Prism.Mvvm.ViewModels;
using Vallavan.Prism.Mvvm.ViewModels.Al.Outline;
using Vallavan.Prism.Mvvm.ViewModels.Al.Object;

#nullable enable
namespace Vallavan.Prism.ViewModel;

/// <summary>
/// Filters for the outline: types, procedure access, obsolete members and extension changes.
/// </summary>
[Serializable]
public sealed partial class OutlineFilterViewModel : ValidatingViewModel
{
	public ObjectViewSettingsViewModel ObjectViewSettings
	{
		get
		{
			return objectViewSettings;
		}
	}

	/// <summary>
	/// Adding or removing a handler is forwarded to the Publish side of the changed F# event.
	/// </summary>
	public event FSharpHandler<Unit> Changed
	{
		add
		{
			((IDelegateEvent<FSharpHandler<Unit>>)changed.Publish).AddHandler(value);
		}
		remove
		{
			((IDelegateEvent<FSharpHandler<Unit>>)changed.Publish).RemoveHandler(value);
		}
	}

	/// <summary>
	/// Takes the counts of the current view and derives the groups, access items and presets.
	/// </summary>
	public void SetCounts(FSharpMap<OutlineFilterType, int> types, FSharpMap<ProcedureAccess, int> access, int obsolete, bool extensionImports)
	{
		// The fields are stored first because the lambdas below and all the count-derived getters
		// read them.
		typeCounts = types;
		accessCounts = access;
		obsoleteCount = obsolete;
		hasExtensionImports = extensionImports;
		// Walks the four groups in the fixed order Code, Data, Layout, Metadata and keeps only the
		// types of each group that have an entry in typeCounts. A group with no such type is
		// dropped, so a view with no Layout types gets no Layout group at all.
		OutlineFilterGroup[] array = ArrayModule.Choose<Tuple<OutlineTypeGroup, string>, OutlineFilterGroup>(FuncConvert.FromFunc<Tuple<OutlineTypeGroup, string>, FSharpOption<OutlineFilterGroup>>(group =>
		{
			FSharpList<OutlineFilterType> present = ListModule.Filter<OutlineFilterType>(FuncConvert.FromFunc<OutlineFilterType, bool>(type => typeCounts.ContainsKey(type)), typesOfGroup(group.Item1));
			if (present.IsEmpty)
			{
				// A null FSharpOption is None, which makes Choose skip this group.
				return null;
			}
			return FSharpOption<OutlineFilterGroup>.Some(new OutlineFilterGroup(group.Item2, ObservableList.Of<OutlineFilterItemViewModel>(ListModule.Map<OutlineFilterType, OutlineFilterItemViewModel>(FuncConvert.FromFunc<OutlineFilterType, OutlineFilterItemViewModel>(type => typeItem(type)), present))));
		}), new Tuple<OutlineTypeGroup, string>[]
		{
			new Tuple<OutlineTypeGroup, string>(OutlineTypeGroup.Code, "Code"),
			new Tuple<OutlineTypeGroup, string>(OutlineTypeGroup.Data, "Data"),
			new Tuple<OutlineTypeGroup, string>(OutlineTypeGroup.Layout, "Layout"),
			new Tuple<OutlineTypeGroup, string>(OutlineTypeGroup.Metadata, "Metadata")
		});
		groups = ObservableList.Of<OutlineFilterGroup>((IEnumerable<OutlineFilterGroup>)array);
		// The access items keep the order of OutlineFilterTypes.allAccess and leave out levels
		// that have no entry in the access counts.
		FSharpMap<ProcedureAccess, int> counts = accessCounts;
		FSharpList<OutlineFilterItemViewModel> fsharpList = ListModule.Map<ProcedureAccess, OutlineFilterItemViewModel>(FuncConvert.FromFunc<ProcedureAccess, OutlineFilterItemViewModel>(item => accessItem(item)), ListModule.Filter<ProcedureAccess>(FuncConvert.FromFunc<ProcedureAccess, bool>(item => counts.ContainsKey(item)), OutlineFilterTypes.allAccess));
		accessItems = ObservableList.Of<OutlineFilterItemViewModel>((IEnumerable<OutlineFilterItemViewModel>)fsharpList);
		// Each preset becomes an option with the preset key as its value, the display name as its
		// title, and the key prefixed with "OutlineFilterPanel_Preset" as its third argument.
		presets = ArrayModule.OfList<FilterOption<string>>(ListModule.Map<Tuple<string, string, FSharpSet<OutlineFilterType>, FSharpSet<ProcedureAccess>>, FilterOption<string>>(FuncConvert.FromFunc<Tuple<string, string, FSharpSet<OutlineFilterType>, FSharpSet<ProcedureAccess>>, FilterOption<string>>(preset => new FilterOption<string>(preset.Item1, preset.Item2, "OutlineFilterPanel_Preset" + preset.Item1)), offeredPresets()));
		// These are the properties whose values depend on the counts, so bindings refresh here;
		// any new count-derived property needs its name added to this list.
		this.OnPropertiesChanged(new[] { "TypeGroups", "AccessItems", "HasAccessChoice", "Presets", "ActivePreset", "HasObsoleteChoice", "ObsoleteCount", "HasExtensionImports", "CanShowPropertyValues", "CanShowFieldNumbers", "HasFilter", "FilterSummary" });
	}

	/// <summary>
	/// Whether <c>SetCounts</c> ran.
	/// </summary>
	public bool HasCounts
	{
		get
		{
			// A SetCounts call with an empty type map still leaves this false.
			return !MapModule.IsEmpty<OutlineFilterType, int>(typeCounts);
		}
	}

	/// <summary>
	/// Whether "Show values" applies.
	/// </summary>
	public bool CanShowPropertyValues
	{
		get
		{
			bool result;
			// True only when the view has properties and the Properties type is not filtered out.
			if (!MapModule.ContainsKey<OutlineFilterType, int>(OutlineFilterType.Properties, typeCounts))
			{
				result = false;
			}
			else
			{
				result = !SetModule.Contains<OutlineFilterType>(OutlineFilterType.Properties, state.filteredTypes);
			}
			return result;
		}
	}

	/// <summary>
	/// Whether "Show field numbers" applies.
	/// </summary>
	public bool CanShowFieldNumbers
	{
		get
		{
			bool result;
			// Same rule as CanShowPropertyValues, applied to the Fields type.
			if (!MapModule.ContainsKey<OutlineFilterType, int>(OutlineFilterType.Fields, typeCounts))
			{
				result = false;
			}
			else
			{
				result = !SetModule.Contains<OutlineFilterType>(OutlineFilterType.Fields, state.filteredTypes);
			}
			return result;
		}
	}

	public ReadOnlyObservableCollection<OutlineFilterGroup> TypeGroups
	{
		get
		{
			return groups;
		}
	}

	public ReadOnlyObservableCollection<OutlineFilterItemViewModel> AccessItems
	{
		get
		{
			return accessItems;
		}
	}

	/// <summary>
	/// A menu with one option is dead weight, so hide it then.
	/// </summary>
	public bool HasAccessChoice
	{
		get
		{
			bool result;
			// Even with a single access item, the menu stays visible while shownAccess differs
			// from allAccess, so a narrowing saved earlier can still be undone; for example, a
			// view with only public procedures but a state that hides local ones still shows the
			// menu.
			if (accessItems.Count > 1)
			{
				result = true;
			}
			else
			{
				FSharpSet<ProcedureAccess> shownAccess = state.shownAccess;
				FSharpSet<ProcedureAccess> allAccess = this.allAccess;
				result = !shownAccess.Equals(allAccess);
			}
			return result;
		}
	}

	/// <summary>
	/// Obsolete members in the current view.
	/// </summary>
	public int ObsoleteCount
	{
		get
		{
			return obsoleteCount;
		}
	}

	/// <summary>
	/// Whether the Obsolete column has anything to filter by.
	/// </summary>
	public bool HasObsoleteChoice
	{
		get
		{
			bool result;
			// With no obsolete members, the column stays visible while the mode is not All, so the
			// user can switch it back.
			if (obsoleteCount > 0)
			{
				result = true;
			}
			else
			{
				result = state.obsoleteMode != ObsoleteStateFilterMode.All;
			}
			return result;
		}
	}

	public FilterOption<ObsoleteStateFilterMode>[] ObsoleteModeOptions
	{
		get
		{
			return obsoleteModeOptions;
		}
	}

	/// <summary>
	/// The Obsolete column's current selection.
	/// </summary>
	public FilterOption<ObsoleteStateFilterMode> ObsoleteMode
	{
		get
		{
			FilterOption<ObsoleteStateFilterMode>[] obsoleteModeOptions = OutlineFilterViewModel.obsoleteModeOptions;
			// Throws if the shared static options array is null.
			if (obsoleteModeOptions == null)
			{
				throw new ArgumentNullException("array");
			}
			// Falls back to the first option when no option matches the stored mode.
			return Array.Find(obsoleteModeOptions, option => option.Value == state.obsoleteMode) ?? obsoleteModeOptions[0];
		}
		set
		{
			// A null selection is ignored; the other three state fields are copied unchanged into
			// the new state.
			if (value != null)
			{
				OutlineFilterState state = this.state;
				OutlineFilterState state2 = new OutlineFilterState(state.filteredTypes, state.shownAccess, value.Value, state.extensionChangesOnly);
				SetState(state2);
			}
		}
	}

	/// <summary>
	/// Whether there are extension imports to spotlight.
	/// </summary>
	public bool HasExtensionImports
	{
		get
		{
			return hasExtensionImports;
		}
	}

	/// <summary>
	/// Whether "Show extension changes" actually does something right now.
	/// </summary>
	public bool ShowsOnlyExtensionChanges
	{
		get
		{
			bool result;
			// The stored flag is kept even without imports, but it only takes effect while the
			// view has extension imports.
			if (state.extensionChangesOnly)
			{
				result = hasExtensionImports;
			}
			else
			{
				result = false;
			}
			return result;
		}
	}

	/// <summary>
	/// The Extension column's "Show extension changes".
	/// </summary>
	public bool ExtensionChangesOnly
	{
		get
		{
			return state.extensionChangesOnly;
		}
		set
		{
			// SetState is called on every assignment, even when the value is unchanged.
			OutlineFilterState state = this.state;
			OutlineFilterState state2 = new OutlineFilterState(state.filteredTypes, state.shownAccess, state.obsoleteMode, value);
			SetState(state2);
		}
	}

	/// <summary>
	/// Whether virtual nodes are included; remembered in the settings when there is an object type.
	/// </summary>
	public bool ShowGroups
	{
		get
		{
			return objectViewSettings.includeVirtual;
		}
		set
		{
			// Acts only on a real change. The global ShowOutlineGroups setting is written and
			// saved only when there is an object type key. The getter reads the includeVirtual
			// field, while this setter goes through the IncludeVirtual property.
			if (value != objectViewSettings.includeVirtual)
			{
				if (objectTypeKey != null)
				{
					PrismSettings.Instance.ShowOutlineGroups = value;
					((SettingsBase)PrismSettings.Instance).Save();
				}
				objectViewSettings.IncludeVirtual = value;
				this.OnPropertyChanged("ShowGroups");
			}
		}
	}

	/// <summary>
	/// Options for how the search text is read.
	/// </summary>
	public FilterOption<TextSearchKind>[] SearchSyntaxOptions
	{
		get
		{
			return searchSyntaxOptions;
		}
	}

	public FilterOption<TextSearchKind> SearchSyntax
	{
		get
		{
			FilterOption<TextSearchKind>[] searchSyntaxOptions = OutlineFilterViewModel.searchSyntaxOptions;
			if (searchSyntaxOptions == null)
			{
				throw new ArgumentNullException("array");
			}
			// The current syntax is parsed from the settings string on every read, and the first
			// option is the fallback when nothing matches.
			TextSearchKind current = TextSearchKindSetting.parseOrDefault(PrismSettings.Instance.OutlineTextSearchKindString);
			return Array.Find(searchSyntaxOptions, option => option.Value.Equals(current)) ?? searchSyntaxOptions[0];
		}
		set
		{
			if (value != null)
			{
				TextSearchKind value2;
				value2 = value.Value;
				PrismSettings instance;
				instance = PrismSettings.Instance;
				TextSearchKind textSearchKind;
				textSearchKind = TextSearchKindSetting.parseOrDefault(instance.OutlineTextSearchKindString);
				// Compares with the stored value so an unchanged choice causes no save. After
				// saving, the object view settings are asked to update their filter expression so
				// it follows the new syntax.
				if (!value2.Equals(textSearchKind))
				{
					value2 = value.Value;
					instance = PrismSettings.Instance;
					instance.OutlineTextSearchKindString = TextSearchKindSetting.toString(value2);
					((SettingsBase)PrismSettings.Instance).Save();
					objectViewSettings.UpdateFilterExpression();
					this.OnPropertyChanged("SearchSyntax");
				}
			}
		}
	}

	public FilterOption<string>[] Presets
	{
		get
		{
			return presets;
		}
	}

	/// <summary>
	/// The preset whose filters are exactly on, or none for a custom arrangement.
	/// </summary>
	public FilterOption<string>? ActivePreset
	{
		get
		{
			// Matches the shown types (present and not filtered) and shownAccess against the
			// preset definitions; the first offered preset whose sets are equal wins. With every
			// present type shown and allAccess shown, "All" matches.
			FSharpSet<OutlineFilterType> fsharpSet = shownTypes();
			FSharpList<Tuple<string, string, FSharpSet<OutlineFilterType>, FSharpSet<ProcedureAccess>>> fsharpList = presetDefinitions();
			FSharpOption<FilterOption<string>> fsharpOption = ArrayModule.TryFind<FilterOption<string>>(FuncConvert.FromFunc<FilterOption<string>, bool>(option => fsharpList.Any(preset => preset.Item1 == option.Value && preset.Item3.Equals(fsharpSet) && preset.Item4.Equals(state.shownAccess))), presets);
			if (fsharpOption == null)
			{
				return null;
			}
			return fsharpOption.Value;
		}
		set
		{
			// A null option, or a key that has no definition, leaves the state untouched.
			if (value == null)
			{
				return;
			}
			FSharpOption<Tuple<string, string, FSharpSet<OutlineFilterType>, FSharpSet<ProcedureAccess>>> fsharpOption = ListModule.TryFind<Tuple<string, string, FSharpSet<OutlineFilterType>, FSharpSet<ProcedureAccess>>>(FuncConvert.FromFunc<Tuple<string, string, FSharpSet<OutlineFilterType>, FSharpSet<ProcedureAccess>>, bool>(preset => preset.Item1 == value.Value), presetDefinitions());
			if (fsharpOption == null)
			{
				return;
			}
			FSharpSet<OutlineFilterType> item;
			item = fsharpOption.Value.Item3;
			FSharpSet<ProcedureAccess> item2;
			item2 = fsharpOption.Value.Item4;
			ShowOnly(item, item2);
		}
	}

	/// <summary>
	/// Only types present in the view are toggled: each one is unfiltered if it is in types and
	/// filtered otherwise, while absent types keep their status. Access is replaced as a whole. For
	/// example, with Fields and Procedures present and types = {Procedures}, Fields is added to
	/// filteredTypes and Procedures is removed.
	/// </summary>
	internal void ShowOnly(FSharpSet<OutlineFilterType> types, FSharpSet<ProcedureAccess> access)
	{
		OutlineFilterType[] array = presentTypes();
		FSharpSet<OutlineFilterType> fsharpSet = this.state.filteredTypes;
		for (int i = 0; i < array.Length; i++)
		{
			OutlineFilterType outlineFilterType = array[i];
			if (SetModule.Contains<OutlineFilterType>(outlineFilterType, types))
			{
				fsharpSet = SetModule.Remove<OutlineFilterType>(outlineFilterType, fsharpSet);
			}
			else
			{
				fsharpSet = SetModule.Add<OutlineFilterType>(outlineFilterType, fsharpSet);
			}
		}
		OutlineFilterState state = this.state;
		OutlineFilterState state2 = new OutlineFilterState(fsharpSet, access, state.obsoleteMode, state.extensionChangesOnly);
		SetState(state2);
	}

	public IRelayCommand<OutlineFilterItemViewModel> OnlyTypeCommand
	{
		get
		{
			// Builds a new command on every read. The clicked item's Key is cast to a type, and
			// only that type is shown while the current access set is kept.
			return Command.Sync<OutlineFilterItemViewModel>(FuncConvert.FromAction<OutlineFilterItemViewModel>(item => ShowOnly(SetModule.Singleton<OutlineFilterType>((OutlineFilterType)item.Key), state.shownAccess)), null);
		}
	}

	/// <summary>
	/// Put the filters back to the defaults ("All").
	/// </summary>
	public void Reset()
	{
		SetState(OutlineFilterStateModule.defaults);
	}

	public IRelayCommand<object> ResetCommand
	{
		get
		{
			return Command.Sync<object>(FuncConvert.FromAction<object>(_ => Reset()), null);
		}
	}

	/// <summary>
	/// Whether any filter differs from the defaults, judged over the types present.
	/// </summary>
	public bool HasFilter
	{
		get
		{
			// Filtered types are compared with the defaults only within the present types, so
			// hidden types missing from this view don't count as a filter.
			FSharpSet<OutlineFilterType> fsharpSet = SetModule.OfArray<OutlineFilterType>(presentTypes());
			FSharpSet<OutlineFilterType> fsharpSet2 = SetModule.Intersect<OutlineFilterType>(state.filteredTypes, fsharpSet);
			FSharpSet<OutlineFilterType> fsharpSet3 = SetModule.Intersect<OutlineFilterType>(OutlineFilterStateModule.defaults.filteredTypes, fsharpSet);
			if (fsharpSet2.Equals(fsharpSet3))
			{
				FSharpSet<ProcedureAccess> shownAccess = state.shownAccess;
				FSharpSet<ProcedureAccess> allAccess = this.allAccess;
				bool flag;
				if (!shownAccess.Equals(allAccess))
				{
					// A narrowed access set counts as a filter only when the view has procedure
					// access counts at all.
					flag = !MapModule.IsEmpty<ProcedureAccess, int>(accessCounts);
				}
				else
				{
					flag = false;
				}
				if (!flag && state.obsoleteMode == ObsoleteStateFilterMode.All)
				{
					if (state.extensionChangesOnly)
					{
						// The extension flag counts as a filter only when there are imports for it
						// to act on.
						return hasExtensionImports;
					}
					return false;
				}
			}
			return true;
		}
	}

	/// <summary>
	/// One line per filter column that's on, or none when nothing's filtered.
	/// </summary>
	public FilterSummaryLine[] FilterSummary
	{
		get
		{
			OutlineFilterType[] array = presentTypes();
			// Item1 holds the shown present types and Item2 the hidden ones.
			Tuple<OutlineFilterType[], OutlineFilterType[]> tuple = ArrayModule.Partition<OutlineFilterType>(FuncConvert.FromFunc<OutlineFilterType, bool>(type => !state.filteredTypes.Contains(type)), array);
			OutlineFilterType[] item = tuple.Item1;
			OutlineFilterType[] item2 = tuple.Item2;
			FSharpOption<string>? fsharpOption;
			FilterOption<string>? activePreset = ActivePreset;
			// A matching preset names the Types line, except "All", which means no type filter and
			// so gives no line.
			if (activePreset != null)
			{
				if (string.Equals(activePreset.Value, "All"))
				{
					fsharpOption = null;
				}
				else
				{
					fsharpOption = FSharpOption<string>.Some(activePreset.Title);
				}
			}
			else if (item2.Length != 0)
			{
				// Lists the shorter side: with five present types and four hidden, the line reads
				// "Only" plus the one shown type, and on a tie the hidden types are listed. Names
				// come from the enum's ToString.
				if (item2.Length > item.Length)
					fsharpOption = FSharpOption<string>.Some("Only " + string.Join(", ", item));
				else fsharpOption = FSharpOption<string>.Some("Hiding " + string.Join(", ", item2));
			}
			else
			{
				fsharpOption = null;
			}
			IEnumerable<ProcedureAccess> seq;
			// Only hidden levels that actually occur in the view are reported, in the map's key
			// order, lowercased and followed by "procedures".
			seq = SeqModule.Filter<ProcedureAccess>(FuncConvert.FromFunc<ProcedureAccess, bool>(access => !state.shownAccess.Contains(access)), (IEnumerable<ProcedureAccess>)accessCounts.Keys);
			FSharpList<ProcedureAccess> fsharpList;
			fsharpList = SeqModule.ToList<ProcedureAccess>(seq);
			FSharpOption<string>? item3;
			if (fsharpList.IsEmpty)
			{
				item3 = null;
			}
			else
			{
				string text = "Hiding ";
				FSharpList<string> fsharpList2;
				fsharpList2 = ListModule.Map<ProcedureAccess, string>(FuncConvert.FromFunc<ProcedureAccess, string>(access => access.ToString().ToLowerInvariant()), fsharpList);
				item3 = FSharpOption<string>.Some(text + StringModule.Concat(", ", (IEnumerable<string>)fsharpList2) + " procedures");
			}
			FSharpOption<string>? fsharpOption3;
			fsharpOption3 = item3;
			FSharpOption<string>? fsharpOption4;
			switch (state.obsoleteMode)
			{
			case ObsoleteStateFilterMode.Hide:
				fsharpOption4 = FSharpOption<string>.Some("Hidden");
				break;
			case ObsoleteStateFilterMode.Only:
				fsharpOption4 = FSharpOption<string>.Some("Only obsolete members");
				break;
			default:
				fsharpOption4 = null;
				break;
			}
			FSharpOption<string>? fsharpOption5;
			fsharpOption5 = fsharpOption4;
			ArrayCollector<FilterSummaryLine> arrayCollector;
			arrayCollector = default(ArrayCollector<FilterSummaryLine>);
			// Lines come out in the order Types, Access, Obsolete, Extensions, Search, and each is
			// added only when its part is active, so an unfiltered view yields an empty array.
			if (fsharpOption != null)
			{
				string value;
				value = fsharpOption.Value;
				arrayCollector.Add(new FilterSummaryLine("Types", value));
			}
			if (fsharpOption3 != null)
			{
				string value;
				value = fsharpOption3.Value;
				arrayCollector.Add(new FilterSummaryLine("Access", value));
			}
			if (fsharpOption5 != null)
			{
				string value;
				value = fsharpOption5.Value;
				arrayCollector.Add(new FilterSummaryLine("Obsolete", value));
			}
			if (ShowsOnlyExtensionChanges)
			{
				arrayCollector.Add(new FilterSummaryLine("Extensions", "Only changes from extensions"));
			}
			ObjectViewSettingsViewModel objectViewSettingsViewModel;
			objectViewSettingsViewModel = objectViewSettings;
			// The search text is shown in quotes only when it is not blank.
			if (!string.IsNullOrWhiteSpace(objectViewSettingsViewModel.filterExpression))
			{
				arrayCollector.Add(new FilterSummaryLine("Search", "\"" + objectViewSettings.filterExpression + "\""));
			}
			return arrayCollector.Close();
		}
	}

	/// <summary>
	/// Type and access rejections drop the node together with its descendants, and access is
	/// checked only for nodes classified as Procedures. A node counts as obsolete when it has
	/// either the pending or the removed flag. Hide mode rejects obsolete subtrees with
	/// RejectDescendantsAndSelf, while Only mode returns the plain Reject value for a node that is
	/// not obsolete.
	/// </summary>
	public NodeMatch Match(OutlineNodeDescriptor descriptor)
	{
		FSharpValueOption<OutlineFilterType> fsharpValueOption;
		fsharpValueOption = OutlineFilterTypes.classify(descriptor.kind);
		bool rejected;
		if (!OutlineFilterTypes.hides(state.filteredTypes, descriptor.kind))
		{
			if (fsharpValueOption.IsSome && fsharpValueOption.Value.Equals(OutlineFilterType.Procedures))
			{
				rejected = !state.shownAccess.Contains(OutlineFilterTypes.accessOf(descriptor.attrs));
			}
			else
			{
				rejected = false;
			}
		}
		else
		{
			rejected = true;
		}
		if (rejected)
		{
			return NodeMatch.RejectDescendantsAndSelf;
		}
		bool obsolete;
		if (descriptor.attrs.HasFlag(OutlineNodeAttrs.ObsoletePending))
		{
			obsolete = true;
		}
		else
		{
			obsolete = descriptor.attrs.HasFlag(OutlineNodeAttrs.ObsoleteRemoved);
		}
		switch (state.obsoleteMode)
		{
		case ObsoleteStateFilterMode.Hide:
			if (obsolete)
			{
				return NodeMatch.RejectDescendantsAndSelf;
			}
			break;
		case ObsoleteStateFilterMode.Only:
			if (!obsolete)
			{
				return NodeMatch.Reject;
			}
			break;
		}
		return NodeMatch.Accept;
	}

	/// <summary>
	/// Returns the defaults when there is no object type key or no saved entry; the whole settings
	/// string is parsed on each call.
	/// </summary>
	internal OutlineFilterState loadState()
	{
		string objectTypeKey;
		objectTypeKey = this.objectTypeKey;
		if (objectTypeKey == null)
		{
			return OutlineFilterStateModule.defaults;
		}
		FSharpOption<OutlineFilterState> fsharpOption;
		fsharpOption = MapModule.TryFind<string, OutlineFilterState>(objectTypeKey, OutlineFilterStateModule.parse(PrismSettings.Instance.OutlineFilters));
		if (fsharpOption == null)
		{
			return OutlineFilterStateModule.defaults;
		}
		return fsharpOption.Value;
	}

	/// <summary>
	/// The types with counts in the current view, in column order.
	/// </summary>
	internal OutlineFilterType[] presentTypes()
	{
		// The order follows OutlineFilterTypes.all, not the order of the map.
		OutlineFilterTypeInfo[] array = ArrayModule.Filter<OutlineFilterTypeInfo>(FuncConvert.FromFunc<OutlineFilterTypeInfo, bool>(info => typeCounts.ContainsKey(info.type)), OutlineFilterTypes.all);
		OutlineFilterType[] array2;
		int num = array.Length;
		OutlineFilterType[] array3;
		if (num == 0)
		{
			array3 = Array.Empty<OutlineFilterType>();
		}
		else
		{
			array3 = new OutlineFilterType[num];
		}
		array2 = array3;
		num = 0;
		for (; num < array2.Length; num++)
		{
			array2[num] = array[num].type;
		}
		return array2;
	}

	/// <summary>
	/// The present types that aren't filtered out.
	/// </summary>
	internal FSharpSet<OutlineFilterType> shownTypes()
	{
		return SetModule.OfArray<OutlineFilterType>(ArrayModule.Filter<OutlineFilterType>(FuncConvert.FromFunc<OutlineFilterType, bool>(type => !state.filteredTypes.Contains(type)), presentTypes()));
	}

	/// <summary>
	/// Of these types, the ones that are present.
	/// </summary>
	internal FSharpSet<OutlineFilterType> presentOf(FSharpList<OutlineFilterType> types)
	{
		// The result has set order, not list order.
		return SetModule.Intersect<OutlineFilterType>(SetModule.OfArray<OutlineFilterType>(presentTypes()), new FSharpSet<OutlineFilterType>((IEnumerable<OutlineFilterType>)types));
	}

	/// <summary>
	/// The types in a group.
	/// </summary>
	internal FSharpList<OutlineFilterType> typesOfGroup(OutlineTypeGroup group)
	{
		// Keeps the order of OutlineFilterTypes.all for the types whose group equals the given
		// one.
		OutlineFilterTypeInfo[] array = ArrayModule.Filter<OutlineFilterTypeInfo>(FuncConvert.FromFunc<OutlineFilterTypeInfo, bool>(info => info.group.Equals(group)), OutlineFilterTypes.all);
		OutlineFilterType[] array2;
		int num = array.Length;
		OutlineFilterType[] array3;
		if (num == 0)
		{
			array3 = Array.Empty<OutlineFilterType>();
		}
		else
		{
			array3 = new OutlineFilterType[num];
		}
		array2 = array3;
		num = 0;
		for (; num < array2.Length; num++)
		{
			array2[num] = array[num].type;
		}
		return ListModule.OfArray<OutlineFilterType>(array2);
	}

	/// <summary>
	/// Key, name, types and access of each preset, "All" first.
	/// </summary>
	internal FSharpList<Tuple<string, string, FSharpSet<OutlineFilterType>, FSharpSet<ProcedureAccess>>> presetDefinitions()
	{
		// Each type set is limited to present types; "All" takes every present type. Code and
		// Events list their types explicitly rather than using a group, and only ApiSurface
		// narrows access, using apiAccess.
		return ListModule.OfArray<Tuple<string, string, FSharpSet<OutlineFilterType>, FSharpSet<ProcedureAccess>>>(new[]
		{
			Tuple.Create("All", "All", SetModule.OfArray<OutlineFilterType>(presentTypes()), allAccess),
			Tuple.Create("DataModel", "Data model", presentOf(typesOfGroup(OutlineTypeGroup.Data)), allAccess),
			Tuple.Create("Layout", "Layout", presentOf(typesOfGroup(OutlineTypeGroup.Layout)), allAccess),
			Tuple.Create("Code", "Code", presentOf(ListModule.OfArray<OutlineFilterType>(new[] { OutlineFilterType.Procedures, OutlineFilterType.EventPublishers, OutlineFilterType.EventSubscribers, OutlineFilterType.Events, OutlineFilterType.Triggers, OutlineFilterType.TriggerEvents })), allAccess),
			Tuple.Create("Events", "Events", presentOf(ListModule.OfArray<OutlineFilterType>(new[] { OutlineFilterType.EventPublishers, OutlineFilterType.EventSubscribers, OutlineFilterType.Events, OutlineFilterType.TriggerEvents })), allAccess),
			Tuple.Create("ApiSurface", "API surface", presentOf(ListModule.OfArray<OutlineFilterType>(new[] { OutlineFilterType.Procedures, OutlineFilterType.EventPublishers, OutlineFilterType.Events })), apiAccess)
		});
	}

	/// <summary>
	/// The presets, minus a folder view with nothing under it.
	/// </summary>
	internal FSharpList<Tuple<string, string, FSharpSet<OutlineFilterType>, FSharpSet<ProcedureAccess>>> offeredPresets()
	{
		FSharpList<Tuple<string, string, FSharpSet<OutlineFilterType>, FSharpSet<ProcedureAccess>>> fsharpList;
		fsharpList = presetDefinitions();
		FSharpSet<OutlineFilterType> fsharpSet;
		fsharpSet = SetModule.OfArray<OutlineFilterType>(presentTypes());
		// Presets with no present type are dropped, then DistinctBy on the (types, access) pair
		// keeps the first of any equal ones, so "All" survives ahead of later duplicates. For
		// example, when only Data group types are present, DataModel has the same sets as All and
		// is dropped, and Layout is dropped because it shares no type with the view.
		return ListModule.DistinctBy<Tuple<string, string, FSharpSet<OutlineFilterType>, FSharpSet<ProcedureAccess>>, Tuple<FSharpSet<OutlineFilterType>, FSharpSet<ProcedureAccess>>>(FuncConvert.FromFunc<Tuple<string, string, FSharpSet<OutlineFilterType>, FSharpSet<ProcedureAccess>>, Tuple<FSharpSet<OutlineFilterType>, FSharpSet<ProcedureAccess>>>(preset => Tuple.Create(preset.Item3, preset.Item4)), ListModule.Filter<Tuple<string, string, FSharpSet<OutlineFilterType>, FSharpSet<ProcedureAccess>>>(FuncConvert.FromFunc<Tuple<string, string, FSharpSet<OutlineFilterType>, FSharpSet<ProcedureAccess>>, bool>(preset => !SetModule.Intersect<OutlineFilterType>(preset.Item3, fsharpSet).IsEmpty), fsharpList));
	}

	internal void save()
	{
		string objectTypeKey;
		objectTypeKey = this.objectTypeKey;
		if (objectTypeKey == null)
		{
			return;
		}
		string key;
		key = objectTypeKey;
		FSharpMap<string, OutlineFilterState> fsharpMap;
		fsharpMap = OutlineFilterStateModule.parse(PrismSettings.Instance.OutlineFilters);
		FSharpMap<string, OutlineFilterState> fsharpMap2;
		// A state equal to the defaults is removed from the map instead of stored, so the settings
		// keep only non-default entries; the comparison is structural.
		if (state.Equals(OutlineFilterStateModule.defaults, LanguagePrimitives.GenericEqualityComparer))
		{
			fsharpMap2 = MapModule.Remove<string, OutlineFilterState>(key, fsharpMap);
		}
		else
		{
			fsharpMap2 = MapModule.Add<string, OutlineFilterState>(key, state, fsharpMap);
		}
		PrismSettings.Instance.OutlineFilters = OutlineFilterStateModule.serialize(fsharpMap2);
		((SettingsBase)PrismSettings.Instance).Save();
	}

	/// <summary>
	/// Shared search and grouping settings; the filter expression and includeVirtual are read from
	/// here.
	/// </summary>
	internal ObjectViewSettingsViewModel objectViewSettings;

	/// <summary>
	/// A null key turns off all persistence: loadState returns defaults, and save and the
	/// ShowGroups write are skipped.
	/// </summary>
	internal string objectTypeKey;

	/// <summary>
	/// Static, so every instance shares the same options; the getter throws when this is null.
	/// </summary>
	internal static FilterOption<ObsoleteStateFilterMode>[] obsoleteModeOptions;

	internal static FilterOption<TextSearchKind>[] searchSyntaxOptions;

	internal FSharpEvent<Unit> changed;

	/// <summary>
	/// Replaced as a whole by the setters through SetState, never changed field by field here.
	/// </summary>
	internal OutlineFilterState state;

	/// <summary>
	/// A type counts as present when it has a key here, whatever the count.
	/// </summary>
	internal FSharpMap<OutlineFilterType, int> typeCounts;

	internal FSharpMap<ProcedureAccess, int> accessCounts;

	internal int obsoleteCount;

	internal bool hasExtensionImports;

	internal ReadOnlyObservableCollection<OutlineFilterGroup> groups;

	internal ReadOnlyObservableCollection<OutlineFilterItemViewModel> accessItems;

	internal FilterOption<string>[] presets;

	/// <summary>
	/// shownAccess is compared with this set to detect an access filter, and the "All" preset uses
	/// it.
	/// </summary>
	internal FSharpSet<ProcedureAccess> allAccess;

	/// <summary>
	/// Access set of the ApiSurface preset.
	/// </summary>
	internal FSharpSet<ProcedureAccess> apiAccess;
}
