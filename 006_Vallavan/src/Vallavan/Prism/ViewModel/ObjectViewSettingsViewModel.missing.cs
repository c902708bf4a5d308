namespace Vallavan.Prism.ViewModel;

using System.Threading;
using Vallavan.Basis;
using Vallavan.Syntax;

public sealed partial class ObjectViewSettingsViewModel
{
	/// <summary>The static-initialisation flag h.ae.OutlineViewSettings sets once the type's statics are set up.</summary>
	internal static int initStage;

	/// <summary>
	/// The label names the instance (a clone's label ends in "_clone"); useSettings makes the four
	/// node-detail options read and write the shared settings. Every instance gets the next id.
	/// </summary>
	public ObjectViewSettingsViewModel(string instanceLabel, bool useSettings)
	{
		this.instanceLabel = instanceLabel;
		this.useSettings = useSettings;
		this.instanceId = Interlocked.Increment(ref lastInstanceId);
		this.searchExpression = IdNameFilter.NotFiltered;
	}

	/// <summary>
	/// Parses the filter text with the outline's text search kind from the settings. The parse
	/// problems are shown on FilterExpression, and the text and kind parsed are kept beside the
	/// result.
	/// </summary>
	internal void UpdateFilterExpression()
	{
		TextSearchKind kind = PrismSettings.Instance.OutlineTextSearchKind;
		this.searchExpression = IdNameFilter.Parse(this.filterExpression ?? "", kind, null, null);
		this.parsedFilterExpression = this.filterExpression;
		this.parsedTextSearchKind = kind;
		SetPropertyErrors(nameof(FilterExpression), this.searchExpression.ValidationErrors);
		OnPropertiesChanged(new[] { nameof(SearchExpression), nameof(HasFilterExpression) });
	}
}
