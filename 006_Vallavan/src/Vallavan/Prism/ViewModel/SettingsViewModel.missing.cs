namespace Vallavan.Prism.ViewModel;

using System;
using System.Collections.ObjectModel;
using Vallavan.Prism.Mvvm.ViewModels.Windows;

// The settings view model's constructor (the main window makes it once, GetSettingsViewModel) and
// the refresh and save steps its setters, auto-save and commands call.
public sealed partial class SettingsViewModel
{
	public SettingsViewModel(IPrismService context, WindowViewModel owner)
	{
		this.context = context;
		this.mainWindowContext = owner;
		this.model = PrismSettings.Instance;
		this.packageResolutionDepths = new ObservableCollection<PackageResolutionDepthViewModel>(PackageResolutionDepthViewModel.Items);
		this.initialPackageCachePath = this.model.PackageCachePath;
		this.defaultTranslationLanguage = this.model.DefaultTranslationLanguage;
		this.dataAndPrivacySource = new DataAndPrivacySource(context.FeatureTelemetryCollector);
		this.dataAndPrivacy = new DataAndPrivacyViewModel(this.dataAndPrivacySource);
	}

	/// <summary>Tells the bindings that every setting, every setting-dependent member and the unsaved state may have changed.</summary>
	internal void UpdateAll()
	{
		this.UpdateSettingProperties();
		this.UpdateSettingDependentProperties();
		this.OnPropertyChanged(nameof(this.HasUnsavedChanges));
	}

	/// <summary>Writes the settings to the user's settings file; a failure is logged and answers false.</summary>
	internal bool trySaveLocal()
	{
		try
		{
			this.model.Save();
			return true;
		}
		catch (Exception exn)
		{
			this.context.Logger.Error(exn, "Could not save the settings");
			return false;
		}
	}

	/// <summary>Saves the settings; once they are written nothing is unsaved any more.</summary>
	internal void trySave()
	{
		if (this.trySaveLocal())
		{
			this.HasUnsavedChanges = false;
		}
	}

	/// <summary>Puts every setting back to its default (and stores the defaults), then refreshes the page.</summary>
	internal void setDefaults()
	{
		this.model.Reset();
		this.initialPackageCachePath = this.model.PackageCachePath;
		this.defaultTranslationLanguage = this.model.DefaultTranslationLanguage;
		this.hasUnsavedChanges = false;
		this.UpdateAll();
	}

	/// <summary>Revert is offered while there are changes that were not saved.</summary>
	internal bool CanRevert(object _) => this.hasUnsavedChanges;

	/// <summary>Whether the page must show its unsaved-changes marker: while there are changes not saved yet.</summary>
	internal bool MustSetMarker(object _) => this.hasUnsavedChanges;
}
