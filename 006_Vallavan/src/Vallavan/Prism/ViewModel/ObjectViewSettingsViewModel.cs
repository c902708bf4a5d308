/*
 * Holds the display options of one object or outline view and reports each change as an
 * ObjectViewSettingsChangedEvent whose flags tell listeners what to refresh: the configuration
 * pane, the node details, or the tree itself. Static factories build presets and Clone copies an
 * instance. Each property setter stores the value and then triggers settingsChanged, which
 * SettingsChanged exposes to subscribers. Four display flags switch on useSettings between a
 * private field and PrismSettings.Instance, so every view built with useSettings true shares and
 * persists them. TreeChangeKind is a two-value tag carried in the event's optional TreeChange.
 */
namespace Vallavan.Prism.ViewModel;

using CommunityToolkit.Mvvm.ComponentModel;
using Microsoft.FSharp.Core;
using Vallavan.Prism.Mvvm.ViewModels;
using Vallavan.Syntax;
using Vallavan.Basis;

/// <summary>
/// A closed two-case tag: the constructor is internal and the two static instances are the values
/// used here. Ordering follows Tag, so Tree (0) sorts before TreeSlicing (1), and as a record two
/// instances with the same Tag are equal.
/// </summary>
public sealed record TreeChangeKind : System.IComparable<TreeChangeKind>, System.IComparable
{
	internal TreeChangeKind(int tag) => Tag = tag;

	public static TreeChangeKind Tree { get; } = new(0);
	public static TreeChangeKind TreeSlicing { get; } = new(1);

	public int Tag { get; }
	public bool IsTree => Tag == 0;
	public bool IsTreeSlicing => Tag == 1;

	/// <summary>
	/// A null argument sorts before this instance, so CompareTo(null) returns 1. Otherwise the
	/// result is the tag difference: Tree compared with TreeSlicing gives 0 - 1 = -1.
	/// </summary>
	public int CompareTo(TreeChangeKind obj) => obj is null ? 1 : Tag - obj.Tag;
	/// <summary>
	/// The cast passes a null object through to the null case above, while an object of another
	/// type throws InvalidCastException.
	/// </summary>
	public int CompareTo(object obj) => CompareTo((TreeChangeKind)obj);

	public override string ToString() => IsTree ? nameof(Tree) : nameof(TreeSlicing);
}
/// <summary> Outline view settings change event. </summary>
public record ObjectViewSettingsChangedEvent(
	bool ConfigurationViewChange, bool NodeDetailChange, FSharpOption<TreeChangeKind> TreeChange);

public sealed partial class ObjectViewSettingsViewModel : ValidatingViewModel
{
	/// <summary>
	/// When true, ShowSyntaxName, ShowTypes, ShowPropertyValues and ShowIndices read and write
	/// PrismSettings.Instance instead of their own fields. The other options stay per instance.
	/// </summary>
	internal bool useSettings;
	internal string instanceLabel;
	internal bool includeVirtual;
	internal string filterExpression;
	internal IdNameFilter searchExpression;
	/// <summary>
	/// No code here sets this field or the other parsed filter fields, and Clone does not copy
	/// them. FilterExpression's setter calls UpdateFilterExpression after a change.
	/// </summary>
	internal string parsedFilterExpression;
	internal TextSearchKind parsedTextSearchKind;

	internal bool showSyntaxName;
	internal bool showTypes;
	internal bool showPropertyValues;
	internal bool showIndices;
	internal bool showInferredModuleMetadata;
	internal bool registerLinks;
	internal bool leftClickToFindUsages;
	internal bool leftClickToNavigate;

	internal bool showSettings;
	internal bool compactSettings;
	internal bool abbreviatedLabelTypes;

	internal static int lastInstanceId = 0;
	internal int instanceId;


	/// <summary>
	/// These aliases forward to the factories below, and each call builds a new instance, so
	/// callers never share a preset object.
	/// </summary>
	public static ObjectViewSettingsViewModel DefaultObjectSettings() => CreateObjectViewDefault();
	public static ObjectViewSettingsViewModel DefaultCompactOutlineObjectSettings() => CreateCompactOutlineViewDefault();
	public static ObjectViewSettingsViewModel DefaultOutlineObjectSettings() => CreateOutlineViewDefault();

	public static ObjectViewSettingsViewModel CreateObjectViewDefault()
	{
		// useSettings is false, so the flags set below live in this instance's fields rather than
		// in PrismSettings. ShowPropertyValues, IncludeVirtual and AbbreviatedLabelTypes keep
		// whatever the constructor gives them.
		var defaultSettings = new ObjectViewSettingsViewModel("ObjectViewDefault", false);

		defaultSettings.ShowSyntaxName = true;
		defaultSettings.ShowTypes = true;
		defaultSettings.ShowIndices = true;
		defaultSettings.ShowInferredModuleMetadata = true;
		defaultSettings.RegisterLinks = true;
		defaultSettings.LeftClickToFindUsages = true;
		defaultSettings.LeftClickToNavigate = true;
		defaultSettings.ShowSettings = false;
		defaultSettings.CompactSettings = false;

		return defaultSettings;
	}
	public static ObjectViewSettingsViewModel CreateCompactOutlineViewDefault()
	{
		// With useSettings true, the four shared display flags are not set here because they come
		// from PrismSettings. This preset differs from CreateOutlineViewDefault only in
		// CompactSettings.
		var defaultSettings = new ObjectViewSettingsViewModel("CompactObjectViewDefault", true);

		defaultSettings.ShowInferredModuleMetadata = false;
		defaultSettings.RegisterLinks = false;
		defaultSettings.LeftClickToFindUsages = false;
		defaultSettings.LeftClickToNavigate = false;
		defaultSettings.ShowSettings = true;
		defaultSettings.CompactSettings = true;

		return defaultSettings;
	}
	public static ObjectViewSettingsViewModel CreateOutlineViewDefault()
	{
		var defaultSettings = new ObjectViewSettingsViewModel("CompactObjectViewDefault", true);

		defaultSettings.ShowInferredModuleMetadata = false;
		defaultSettings.RegisterLinks = false;
		defaultSettings.LeftClickToFindUsages = false;
		defaultSettings.LeftClickToNavigate = false;
		defaultSettings.ShowSettings = true;
		defaultSettings.CompactSettings = false;

		return defaultSettings;
	}
	public static ObjectViewSettingsViewModel CreateToolTipViewDefault()
	{
		// Sets every display and click option except IncludeVirtual and AbbreviatedLabelTypes, and
		// turns on only ShowSyntaxName and ShowSettings. Because useSettings is false, these
		// values stay local to the tooltip view.
		var defaultSettings = new ObjectViewSettingsViewModel("ToolTip", false);

		defaultSettings.ShowSyntaxName = true;
		defaultSettings.ShowTypes = false;
		defaultSettings.ShowPropertyValues = false;
		defaultSettings.ShowIndices = false;
		defaultSettings.ShowInferredModuleMetadata = false;
		defaultSettings.RegisterLinks = false;
		defaultSettings.LeftClickToFindUsages = false;
		defaultSettings.LeftClickToNavigate = false;
		defaultSettings.ShowSettings = true;
		defaultSettings.CompactSettings = false;

		return defaultSettings;
	}

	public ObjectViewSettingsViewModel Clone()
	{
		// Values are copied through the public setters, so each assignment that changes a value
		// triggers settingsChanged on the new instance, and the FilterExpression assignment can
		// run UpdateFilterExpression. The label gets a suffix, so "ToolTip" becomes
		// "ToolTip_clone". useSettings is passed on, so a clone of a shared view keeps using
		// PrismSettings.
		var viewSettingsViewModel = new ObjectViewSettingsViewModel(instanceLabel + "_clone", useSettings);
		viewSettingsViewModel.IncludeVirtual = includeVirtual;
		viewSettingsViewModel.ShowSyntaxName = showSyntaxName;
		viewSettingsViewModel.ShowTypes = showTypes;
		viewSettingsViewModel.ShowPropertyValues = showPropertyValues;
		viewSettingsViewModel.ShowIndices = showIndices;
		viewSettingsViewModel.ShowInferredModuleMetadata = showInferredModuleMetadata;
		viewSettingsViewModel.RegisterLinks = registerLinks;
		viewSettingsViewModel.LeftClickToFindUsages = leftClickToFindUsages;
		viewSettingsViewModel.LeftClickToNavigate = leftClickToNavigate;
		viewSettingsViewModel.FilterExpression = filterExpression;
		viewSettingsViewModel.ShowSettings = showSettings;
		viewSettingsViewModel.CompactSettings = compactSettings;
		viewSettingsViewModel.AbbreviatedLabelTypes = abbreviatedLabelTypes;

		return viewSettingsViewModel;
	}

	public int InstanceId => instanceId;

	public string InstanceLabel => instanceLabel;

	public string FilterExpression
	{
		get => filterExpression;
		set
		{
			// UpdateFilterExpression runs only when SetAndThen reports a change, so assigning the
			// same text again does no work.
			if (SetAndThen(ref filterExpression, value, nameof(FilterExpression))
			) {
				UpdateFilterExpression();
			}
		}
	}

	/// <summary>
	/// Whitespace counts as no filter: null, "" and "   " all give false.
	/// </summary>
	public bool HasFilterExpression => !string.IsNullOrWhiteSpace(filterExpression);

	public IdNameFilter SearchExpression => searchExpression;

	public bool ShowSyntaxName
	{
		// The shared branch of the setter does not go through SetAndThen, so it always writes,
		// saves and notifies, even when the value is unchanged. The local branch notifies only on
		// a real change.
		get => useSettings ? PrismSettings.Instance.ShowOutlineNodeKinds : showSyntaxName;
		set
		{
			if (useSettings)
			{
				PrismSettings.Instance.ShowOutlineNodeKinds = value;
				PrismSettings.Instance.Save();
				OnPropertyChanged(nameof(ShowSyntaxName));
				// Passing null for TreeChange is F#'s None, so no tree rebuild is requested.
				settingsChanged.Trigger(new(ConfigurationViewChange: true, NodeDetailChange: true, TreeChange: null));
			}
			else
			{
				if (SetAndThen(ref showSyntaxName, value, nameof(ShowSyntaxName))
				) {
					settingsChanged.Trigger(new(ConfigurationViewChange: true, NodeDetailChange: true, TreeChange: null));
				}
			}
		}
	}

	public bool ShowTypes
	{
		get => useSettings ? PrismSettings.Instance.ShowOutlineNodeTypes : showTypes;
		set
		{
			if (useSettings)
			{
				PrismSettings.Instance.ShowOutlineNodeTypes = value;
				PrismSettings.Instance.Save();
				OnPropertyChanged(nameof(ShowTypes));
				settingsChanged.Trigger(new(ConfigurationViewChange: true, NodeDetailChange: true, TreeChange: null));
			}
			else
			{
				if (SetAndThen(ref showTypes, value, nameof(ShowTypes))
				) {
					// A local change of ShowTypes reports ConfigurationViewChange false, unlike
					// its shared branch and the other three shared flags.
					settingsChanged.Trigger(new(ConfigurationViewChange: false, NodeDetailChange: true, TreeChange: null));
				}
			}
		}
	}

	public bool ShowPropertyValues
	{
		get => useSettings ? PrismSettings.Instance.ShowOutlineNodePropertyValues : showPropertyValues;
		set
		{
			if (useSettings)
			{
				PrismSettings.Instance.ShowOutlineNodePropertyValues = value;
				PrismSettings.Instance.Save();
				OnPropertyChanged(nameof(ShowPropertyValues));
				settingsChanged.Trigger(new(ConfigurationViewChange: true, NodeDetailChange: true, TreeChange: null));
			}
			else
			{
				if (SetAndThen(ref showPropertyValues, value, nameof(ShowPropertyValues))
				) {
					settingsChanged.Trigger(new(ConfigurationViewChange: true, NodeDetailChange: true, TreeChange: null));
				}
			}
		}
	}

	public bool ShowIndices
	{
		get => useSettings ? PrismSettings.Instance.ShowOutlineNodeIndices : showIndices;
		set
		{
			if (useSettings)
			{
				PrismSettings.Instance.ShowOutlineNodeIndices = value;
				PrismSettings.Instance.Save();
				OnPropertyChanged(nameof(ShowIndices));
				settingsChanged.Trigger(new(ConfigurationViewChange: true, NodeDetailChange: true, TreeChange: null));
			}
			else
			{
				if (SetAndThen(ref showIndices, value, nameof(ShowIndices))
				) {
					settingsChanged.Trigger(new(ConfigurationViewChange: true, NodeDetailChange: true, TreeChange: null));
				}
			}
		}
	}

	/// <summary>
	/// This option and the click and label options after it are per instance whatever useSettings
	/// holds. They ask listeners to refresh node details only.
	/// </summary>
	public bool ShowInferredModuleMetadata
	{
		get => showInferredModuleMetadata;
		set
		{
			if (SetAndThen(ref showInferredModuleMetadata, value, nameof(ShowInferredModuleMetadata))
			) {
				settingsChanged.Trigger(new(ConfigurationViewChange: false, NodeDetailChange: true, TreeChange: null));
			}
		}
	}

	public bool AbbreviatedLabelTypes
	{
		get => abbreviatedLabelTypes;
		set
		{
			if (SetAndThen(ref abbreviatedLabelTypes, value, nameof(AbbreviatedLabelTypes))
			) {
				settingsChanged.Trigger(new(ConfigurationViewChange: false, NodeDetailChange: true, TreeChange: null));
			}
		}
	}

	public bool RegisterLinks
	{
		get => registerLinks;
		set
		{
			if (SetAndThen(ref registerLinks, value, nameof(RegisterLinks))
			) {
				settingsChanged.Trigger(new(ConfigurationViewChange: false, NodeDetailChange: true, TreeChange: null));

			}
		}
	}
	public bool LeftClickToNavigate
	{
		get => leftClickToNavigate;
		set
		{
			if (SetAndThen(ref leftClickToNavigate, value, nameof(LeftClickToNavigate))
			) {
				settingsChanged.Trigger(new(ConfigurationViewChange: false, NodeDetailChange: true, TreeChange: null));

			}
		}
	}
	public bool LeftClickToFindUsages
	{
		get => leftClickToFindUsages;
		set
		{
			if (SetAndThen(ref leftClickToFindUsages, value, nameof(LeftClickToFindUsages))
			) {
				settingsChanged.Trigger(new(ConfigurationViewChange: false, NodeDetailChange: true, TreeChange: null));
			}
		}
	}
	public string FindUsagesGestureText
	{
		// This value is computed from the field and raises no notification of its own, because
		// LeftClickToFindUsages's setter names only its own property.
		get => leftClickToFindUsages ? "LeftClick" : "";
	}



	public bool ShowSettings
	{
		get => showSettings;
		set
		{
			// Only the configuration pane is affected, so the event leaves NodeDetailChange false.
			if (SetAndThen(ref showSettings, value, nameof(ShowSettings))
			) {
				settingsChanged.Trigger(new(ConfigurationViewChange: true, NodeDetailChange: false, TreeChange: null));
			}
		}
	}
	public bool CompactSettings
	{
		get => compactSettings;
		set
		{
			if (SetAndThen(ref compactSettings, value, nameof(CompactSettings))
			) {
				settingsChanged.Trigger(new(ConfigurationViewChange: true, NodeDetailChange: false, TreeChange: null));
			}
		}
	}

	public bool IncludeVirtual
	{
		get => includeVirtual;
		set
		{
			if (SetAndThen(ref includeVirtual, value, nameof(IncludeVirtual))
			) {
				OnPropertyChanged(nameof(IncludeVirtual));
				// This is the only setter here that sets TreeChange, and it asks for TreeSlicing
				// rather than Tree. Both other flags are false, so listeners act on the tree
				// option alone.
				settingsChanged.Trigger(new(ConfigurationViewChange: false, NodeDetailChange: false, TreeChange: FSharpOption<TreeChangeKind>.Some(TreeChangeKind.TreeSlicing)));
			}
		}
	}

	/// <summary>
	/// The field is internal, so code in this assembly can trigger it. SettingsChanged forwards add
	/// and remove to its Publish, which lets subscribers use standard event syntax.
	/// </summary>
	internal readonly Microsoft.FSharp.Control.FSharpEvent<ObjectViewSettingsChangedEvent> settingsChanged = new();
	public event Microsoft.FSharp.Control.FSharpHandler<ObjectViewSettingsChangedEvent> SettingsChanged
	{
		add => settingsChanged.Publish.AddHandler(value);
		remove => settingsChanged.Publish.RemoveHandler(value);
	}
}
