using System.Linq;
using Microsoft.FSharp.Collections;
using Vallavan.Prism.Mvvm.ViewModels;
using Vallavan.Prism.Mvvm.ViewModels.Al.Object;
using Vallavan.Prism.Mvvm.ViewModels.Al.Outline;

namespace Vallavan.Prism.ViewModel;

public sealed partial class OutlineFilterViewModel
{
	/// <summary>How far the type's static fields are set up (the file-level start counts them).</summary>
	internal static int initStage;

	/// <summary>
	/// The filter of an outline of the object type (the key): it starts from the state saved for
	/// that type, or the defaults, with no counts until SetCounts.
	/// </summary>
	public OutlineFilterViewModel(ObjectViewSettingsViewModel objectViewSettings, string objectTypeKey)
	{
		this.objectViewSettings = objectViewSettings;
		this.objectTypeKey = objectTypeKey;
		changed = new Microsoft.FSharp.Control.FSharpEvent<Microsoft.FSharp.Core.Unit>();
		var saved = objectTypeKey == null ? null : OutlineFilterStateModule.parse(PrismSettings.Instance.OutlineFilters).TryFind(objectTypeKey);
		state = saved != null ? saved.Value : OutlineFilterStateModule.defaults;
		typeCounts = MapModule.Empty<OutlineFilterType, int>();
		accessCounts = MapModule.Empty<ProcedureAccess, int>();
		groups = new System.Collections.ObjectModel.ReadOnlyObservableCollection<OutlineFilterGroup>(new System.Collections.ObjectModel.ObservableCollection<OutlineFilterGroup>());
		accessItems = new System.Collections.ObjectModel.ReadOnlyObservableCollection<OutlineFilterItemViewModel>(new System.Collections.ObjectModel.ObservableCollection<OutlineFilterItemViewModel>());
		presets = new FilterOption<string>[0];
		allAccess = SetModule.OfSeq(OutlineFilterTypes.allAccess);
		// The API surface of an object: what other objects may call.
		apiAccess = SetModule.Singleton(ProcedureAccess.Public);
	}

	/// <summary>
	/// Takes a new filter state: it is saved for the object type, the panel's derived properties and
	/// toggles are raised and the outline is told to filter again. An equal state changes nothing.
	/// </summary>
	internal void SetState(OutlineFilterState newState)
	{
		if (newState.Equals(state))
		{
			return;
		}
		state = newState;
		save();
		this.OnPropertiesChanged(new[] { "TypeGroups", "AccessItems", "ObsoleteMode", "ExtensionChangesOnly", "ShowsOnlyExtensionChanges", "ActivePreset", "HasFilter", "FilterSummary" });
		// A preset, a reset or one toggle can change any toggle's check.
		foreach (var item in groups.SelectMany(group => group.Items).Concat(accessItems))
			item.OnPropertyChanged(nameof(item.IsChecked));
		changed.Trigger(null);
	}

	/// <summary>A filter type's toggle: checked while the type is shown.</summary>
	internal OutlineFilterItemViewModel typeItem(OutlineFilterType type)
	{
		OutlineFilterTypeInfo info = OutlineFilterTypes.infoOf(type);
		return new OutlineFilterItemViewModel(type, info.Name, info.IconKey, info.AutomationId, typeCounts[type],
			() => !state.filteredTypes.Contains(type),
			shown => SetState(new OutlineFilterState(shown ? state.filteredTypes.Remove(type) : state.filteredTypes.Add(type),
				state.shownAccess, state.obsoleteMode, state.extensionChangesOnly)));
	}

	/// <summary>An access level's toggle: checked while procedures of that access are shown.</summary>
	internal OutlineFilterItemViewModel accessItem(ProcedureAccess access)
	{
		string name = OutlineFilterTypes.accessName(access);
		return new OutlineFilterItemViewModel(access, name, "", "OutlineFilterPanel_Access" + name + "ToggleButton", accessCounts[access],
			() => state.shownAccess.Contains(access),
			shown => SetState(new OutlineFilterState(state.filteredTypes, shown ? state.shownAccess.Add(access) : state.shownAccess.Remove(access),
				state.obsoleteMode, state.extensionChangesOnly)));
	}
}
