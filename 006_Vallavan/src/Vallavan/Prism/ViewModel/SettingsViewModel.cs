#pragma warning disable WPF0001
namespace Vallavan.Prism.ViewModel;

using System;
using System.IO;
using System.Diagnostics;
using System.Reflection;
using System.Collections.Immutable;
using System.Collections.ObjectModel;
using System.Windows.Interop;
using System.Windows.Media;
using System.Windows;
using System.Threading;
using Microsoft.FSharp.Core;
using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Control;
using Basis;
using Workspace = Vallavan.Workspace;
using Microsoft.Win32;
using Vallavan.Site.SharedNavigation;
using Vallavan.FileSystem;
using CommunityToolkit.Mvvm.Input;
using Vallavan.Prism.Mvvm.ViewModels.Pages;
using Vallavan.Prism.Mvvm.ViewModels.Windows;

[Serializable()]
public sealed partial class SettingsViewModel : WindowViewModel
{
	internal WindowViewModel mainWindowContext;
	internal IPrismService context;
	internal static Trace<SettingsViewModel> trace;
	internal DataAndPrivacySource dataAndPrivacySource;
	internal DataAndPrivacyViewModel dataAndPrivacy;
	internal bool hasUnsavedChanges;
	internal string initialPackageCachePath;
	internal ObservableCollection<PackageResolutionDepthViewModel> packageResolutionDepths;
	internal PrismSettings model;
	internal string defaultTranslationLanguage;
	internal Microsoft.FSharp.Core.FSharpOption<System.Threading.Timer> autoSaveTimer;

	/// <summary>
	/// Debounces saving. Each edit pushes the single pending save 500 ms into the future, so a
	/// burst of edits results in one trySaveLocal call shortly after the last edit.
	/// </summary>
	internal void ScheduleAutoSave()
	{
		// Once created, the timer is kept and re-armed on every later edit rather than replaced.
		// Timeout.Infinite makes it fire once per arming, not periodically.
		var existingTimer = this.autoSaveTimer;
		if (existingTimer != null)
		{
			var t = existingTimer.Value;
			t.Change(500, Timeout.Infinite);
			return;
		}

		// The callback runs on a thread-pool thread, not the UI thread.
		TimerCallback callback = new((state) => {
			this.trySaveLocal();
		});

		var timer = new Timer(callback, null, 500, Timeout.Infinite);

		this.autoSaveTimer = FSharpOption<Timer>.Some(timer);
	}

	/// <summary>
	/// Every setting setter funnels through here. The flag is set before UpdateAll, so command and
	/// dependent-property refreshes see the unsaved state.
	/// </summary>
	internal void SettingChanged()
	{
		this.hasUnsavedChanges = true;

		this.UpdateAll();
		this.ScheduleAutoSave();
	}

	public WindowViewModel MainWindowContext => this.mainWindowContext;

	public string CodeCmdPath
	{
		get => this.model.CodeCmdPath;
		set {
			this.model.CodeCmdPath = value;

			this.SettingChanged();
		}
	}

	[PrismSetting]
	public PackageResolutionDepthViewModel PackageResolutionDepth
	{
		get {
			var value = this.findPackageResolutionDepth(this.model.PackageResolutionDepth);

			return value;
		}
		set {
			var depth = value.depth;

			// The model stores the depth as a string. The getter maps it back through
			// findPackageResolutionDepth, so the chosen depth must be one of the entries in
			// packageResolutionDepths.
			this.model.PackageResolutionDepthString = this.model.serializePackageResolutionDepth(depth);

			this.SettingChanged();
		}
	}

	[PrismSetting]
	public ObservableCollection<PackageResolutionDepthViewModel> PackageResolutionDepths => this.packageResolutionDepths;

	public FSharpList<WorkspaceOpenAction> WorkspaceOpenActions => ListModule.OfArray([WorkspaceOpenAction.ShowSolutionView, WorkspaceOpenAction.NavigateToLastLocation]);

	public FSharpList<ReOpenServiceWorkspaceAction> ReOpenServiceWorkspaceActions => ListModule.OfArray([ReOpenServiceWorkspaceAction.Ask, ReOpenServiceWorkspaceAction.AlwaysReDownload, ReOpenServiceWorkspaceAction.AlwaysOpen]);

	[PrismSetting]
	public string PackageCachePath
	{
		get => this.model.PackageCachePath;
		set {
			this.model.PackageCachePath = value;

			// The display text depends on this value, so it gets its own change notification.
			this.OnPropertyChanged("VisualPackageCachePath");

			this.SettingChanged();
		}
	}

	public string VisualPackageCachePath
	{
		get {
			// The default cache directory is shown as "Default" instead of its full path. Any
			// other path is shown exactly as stored.
			if (string.Equals(this.PackageCachePath, Workspace.PackageConstants.DefaultPackageCacheDirectory))
			{
				return "Default";
			}

			var value = this.PackageCachePath;

			return value;
		}
	}

	/// <summary>
	/// When interactive is omitted it defaults to true. A rooted directory is accepted if it
	/// exists, or, in interactive mode, if the user agrees to create it. A cache id always resets
	/// to the default directory. Anything else is rejected and leaves the setting unchanged.
	/// </summary>
	public FSharpAsync<bool> TrySetPackageCachePathAsync(string newPath, [OptionalArgument] FSharpOption<bool> interactive)
	{
		bool trySetPackageCachePath()
		{
			bool isInteractive;

			if (interactive != null)
			{
				isInteractive = interactive.Value;
			}
			else
			{
				isInteractive = true;
			}
			var parsedPath = Workspace.PackageConstants.TryParsePackageCachePath(newPath);

			if (parsedPath.IsRooted)
			{
				var path = parsedPath.Path;

				if (parsedPath.IsDir)
				{
					if (Directory.Exists(FilePath.value(path)))
					{
						this.PackageCachePath = FilePath.value(path);

						return true;
					}

					if (isInteractive)
					{
						if (LegacyAskUser.createFolderIfNotExists(path, this))
						{
							this.PackageCachePath = FilePath.value(path);

							return true;
						}
					}
				}

				// A rooted path that is not a directory, or a folder the user declines to create,
				// returns false without changing the setting.
				return false;
			}

			if (parsedPath.IsCacheId)
			{
				this.PackageCachePath = Workspace.PackageConstants.DefaultPackageCacheDirectory;

				return true;
			}

			return false;
		}

		// The work is wrapped in Delay, so nothing is validated or prompted until the async value
		// is actually run.
		return ExtraTopLevelOperators.DefaultAsyncBuilder.Delay(FSharpFunc<Unit, FSharpAsync<bool>>.FromConverter((_) =>
			ExtraTopLevelOperators.DefaultAsyncBuilder.Return(trySetPackageCachePath())));
	}

	public IAsyncRelayCommand<object> OpenPackageCachePathCommand => Command.Async<object>(async (_parameter) => {
		string packageCachePath = this.PackageCachePath;

		// Falls back to the nearest existing path, so a cache folder that has been deleted still
		// opens its closest surviving location.
		var fileName = FilePath.value(FileIO.tryGetNearestExistingPath_2(packageCachePath, false));

		// Only the parent directory is checked. If it is gone, the user is pointed at the setting
		// instead of being shown a shell error.
		bool directoryExists = Directory.Exists(Path.GetDirectoryName(fileName));

		if (directoryExists)
		{
			var startInfo = new ProcessStartInfo(fileName);

			startInfo.UseShellExecute = true;

			var process = Process.Start(startInfo);

			if (process != null)
			{
				process.Dispose();
			}
			return;
		}
		else
		{
			Interaction.notifyUser($"Directory '{Path.GetFileName(fileName)}' not found. Please change the {Interaction.quote(SettingName.packageCachePath)} setting.", "", NotificationState.Warning);

			return;
		}
	}, null);

	[PrismSetting]
	public bool SearchPackageCache
	{
		get => this.model.SearchPackageCache;
		set {
			this.model.SearchPackageCache = value;

			this.SettingChanged();
		}
	}

	[PrismSetting]
	public string DefaultDownloadPath
	{
		get => this.model.DefaultDownloadPath;
		set {
			this.model.DefaultDownloadPath = value;

			this.SettingChanged();
		}
	}

	public IAsyncRelayCommand<object> ChooseDefaultDownloadPathCommand => Command.Async<object>(async (_parameter) => {
		var realParent = Interaction.Win32.getCurrentObjectIOWindow();

		var folderBrowserDialog = new OpenFolderDialog();

		folderBrowserDialog.Title = "Select folder";
		folderBrowserDialog.FolderName = this.DefaultDownloadPath;

		bool dialogResult;

		// When a current owner window is found, the dialog is parented to it. Otherwise it opens
		// unowned.
		if (realParent != null)
		{
			var win = realParent.Value;

			dialogResult = folderBrowserDialog.ShowDialog(win).GetValueOrDefault();
		}
		else
		{
			dialogResult = folderBrowserDialog.ShowDialog().GetValueOrDefault();
		}

		// A cancelled or closed dialog returns false through GetValueOrDefault and leaves the path
		// unchanged.
		if (dialogResult)
		{
			this.DefaultDownloadPath = folderBrowserDialog.FolderName;
		}
		return;
	}, null);

#if OTHER_VERSION // the other version, on a credentials manager that stands nowhere; the built one clears the service connection's credential store
	public IAsyncRelayCommand<object> ClearCredentialsCache => Command.Async<object>(async (_parameter) => {
		// Credential caches are cleared only when a credentials manager exists. The manager is
		// then re-initialised, and the task configuration's cache is cleared as well when one is
		// present.
		if (ALManagement.credentialsManager != null)
		{
			ALManagement.clearCredentialsManagerCache();

			ALManagement.initializeCredentialsManager();

			var taskConfiguration = ALManagement.taskConfiguration;
			if (taskConfiguration != null)
			{
				var taskConfig = taskConfiguration.Value;

				taskConfig.CredentialsManager.ClearCredentialCache();
			}
		}
		return;
	}, null);
#else
	public IAsyncRelayCommand<object> ClearCredentialsCache => Command.Async<object>(async (_parameter) => {
		// Declining the confirmation leaves the cached credentials untouched. The remembered
		// identifiers of the signed-out accounts are forgotten only after the clear has completed.
		if (this.context.DialogService.ConfirmDialog("Clear credentials cache", "This will clear all cached access tokens for BC Online stored in Prism, do you wish to proceed?"))
		{
			var credentialManager = this.context.BcService.CredentialManager;

			await FSharpAsync.StartAsTask(credentialManager.ClearEntraIdCredentialsAsync(), null, null);

			credentialManager.PruneEntraIdentifiers();
		}
		return;
	}, null);
#endif

	public IAsyncRelayCommand<object> OpenWindowsCredentialManager => Command.Async<object>(async (_parameter) => {
		try
		{
			var startInfo = new ProcessStartInfo("cmd.exe");

			startInfo.Arguments = "/C control keymgr.dll";

			var process = Process.Start(startInfo);

			if (process != null)
			{
				process.Dispose();
			}
			return;
		}
		catch (Exception exn)
		{
			LegacyInteraction.notifyUserWithException(exn, "Open Windows Credential Manager: An unhandled exception has occurred");

			return;
		}
	}, null);

	[PrismSetting]
	public WorkspaceOpenAction OpenWorkspaceAction
	{
		get => this.model.OpenWorkspaceAction;
		set {
			this.model.OpenWorkspaceAction = value;

			this.SettingChanged();
		}
	}

	[PrismSetting]
	public bool OpenWorkspaceWindowMaximized
	{
		get => this.model.OpenWorkspaceWindowMaximized;
		set {
			this.model.OpenWorkspaceWindowMaximized = value;

			this.SettingChanged();
		}
	}

	[PrismSetting]
	public bool UseCompactMainMenu
	{
		get => this.model.UseCompactMainMenu;
		set {
			this.model.UseCompactMainMenu = value;

			this.SettingChanged();
		}
	}

	public FSharpList<EmbeddedCodeFont> CodeFonts => EmbeddedCodeFont.All;

	[PrismSetting]
	public EmbeddedCodeFont CodeFont
	{
		get => this.model.CodeFont;
		set {
			this.model.CodeFont = value;

			this.SettingChanged();
		}
	}

	[PrismSetting]
	public double CodeFontSize
	{
		get => this.model.CodeFontSize;
		set {
			this.model.CodeFontSize = value;

			this.SettingChanged();
		}
	}

	public FSharpList<CodeLineSpacing> CodeLineSpacings => CodeLineSpacing.All;

	[PrismSetting]
	public CodeLineSpacing CodeLineSpacing
	{
		get => this.model.CodeLineSpacing;
		set {
			// Only tag 1 is stored as "Standard", and every other case is stored as "Compact". A
			// new spacing case would therefore be saved as "Compact" unless this mapping is
			// extended.
			this.model.CodeLineSpacingString = (value.Tag == 1)
				? "Standard"
				: "Compact";

			this.SettingChanged();
		}
	}

	[PrismSetting]
	public bool RememberCodeLineSelections
	{
		get => this.model.RememberCodeLineSelections;
		set {
			this.model.RememberCodeLineSelections = value;

			this.SettingChanged();
		}
	}

	[PrismSetting]
	public bool ShowCodeLineNumbers
	{
		get => this.model.ShowCodeLineNumbers;
		set {
			this.model.ShowCodeLineNumbers = value;

			this.SettingChanged();
		}
	}

	[PrismSetting]
	public bool ShowScrollBarMarks
	{
		get => this.model.ShowScrollBarMarks;
		set {
			this.model.ShowScrollBarMarks = value;

			this.SettingChanged();
		}
	}

	[PrismSetting]
	public bool DrawObjectAsSurface
	{
		get => this.model.DrawObjectAsSurface;
		set {
			this.model.DrawObjectAsSurface = value;

			this.SettingChanged();
		}
	}

	[PrismSetting]
	public bool ShowObjectNumbers
	{
		get => this.model.ShowObjectNumbers;
		set {
			this.model.ShowObjectNumbers = value;

			this.SettingChanged();
		}
	}

	[PrismSetting]
	public bool ShowUsedGlobalVariables
	{
		get => this.model.ShowUsedGlobalVariables;
		set {
			this.model.ShowUsedGlobalVariables = value;

			this.SettingChanged();
		}
	}

	[PrismSetting]
	public bool ShowInheritedInterfaceProcedures
	{
		get => this.model.ShowInheritedInterfaceProcedures;
		set {
			this.model.ShowInheritedInterfaceProcedures = value;

			this.SettingChanged();
		}
	}

	[PrismSetting]
	public bool ShowCompilationUnitInToolTips
	{
		get => this.model.ShowCompilationUnitInToolTips;
		set {
			this.model.ShowCompilationUnitInToolTips = value;

			this.SettingChanged();
		}
	}

	[PrismSetting]
	public string DefaultTranslationLanguage
	{
		get => this.defaultTranslationLanguage;
		set {
			// Validation runs in a fixed order. Blank input counts as valid, an underscore gets
			// its own specific message, and only then is the tag checked for well-formedness.
			if (string.IsNullOrWhiteSpace(value))
			{
				this.DataErrorInfo.SetValid("DefaultTranslationLanguage");
			}
			else if (value.Contains('_'))
			{
				this.DataErrorInfo.SetErrors(FSharpList<string>.Cons("Please use dash (\'-\') instead of underscore (\'_\')", FSharpList<string>.Empty), "DefaultTranslationLanguage");
			}
			else if (LanguageTagModule.isValid(value))
			{
				this.DataErrorInfo.SetValid("DefaultTranslationLanguage");
			}
			else
			{
				this.DataErrorInfo.SetErrors(FSharpList<string>.Cons("Invalid ISO language tag", FSharpList<string>.Empty), "DefaultTranslationLanguage");
			}

			// The backing field keeps whatever was typed, even invalid text, so the bound field
			// shows the user's entry next to its error.
			this.defaultTranslationLanguage = value;

			// Only valid values reach the model and trigger an auto-save. An invalid entry leaves
			// the previously stored language untouched.
			if (this.DataErrorInfo.IsPropertyValid("DefaultTranslationLanguage"))
			{
				this.model.DefaultTranslationLanguage = value;

				this.SettingChanged();
			}

			return;
		}
	}

	[PrismSetting]
	public bool UseCodeMemCache
	{
		get => this.model.UseCodeMemCache;
		set {
			this.model.UseCodeMemCache = value;

			this.SettingChanged();
		}
	}

	[PrismSetting]
	public bool UseSoftwareRendering
	{
		get => this.model.UseSoftwareRendering;
		set {
			this.model.UseSoftwareRendering = value;

			this.SettingChanged();
		}
	}

	/// <summary>
	/// Properties with this attribute are discovered by GetSettingDependentProperties through
	/// reflection, so renaming or removing the attribute changes which properties are refreshed.
	/// </summary>
	[PrismSettingDependentProperty]
	public bool IsSoftwareRenderingRestartRequired => RenderOptions.ProcessRenderMode == RenderMode.SoftwareOnly != this.model.UseSoftwareRendering;

	[PrismSetting]
	public ReOpenServiceWorkspaceAction ReOpenServiceWorkspaceAction
	{
		get => this.model.ReOpenServiceWorkspaceAction;
		set {
			this.model.ReOpenServiceWorkspaceActionString = value.SerializedName;

			this.SettingChanged();
		}
	}

	[PrismSetting]
	public bool ShowOutlineNodeKinds
	{
		get => this.model.ShowOutlineNodeKinds;
		set {
			this.model.ShowOutlineNodeKinds = value;

			this.SettingChanged();
		}
	}

	[PrismSetting]
	public bool ShowOutlineNodeTypes
	{
		get => this.model.ShowOutlineNodeTypes;
		set {
			this.model.ShowOutlineNodeTypes = value;

			this.SettingChanged();
		}
	}

	[PrismSetting]
	public bool ShowOutlineNodePropertyValues
	{
		get => this.model.ShowOutlineNodePropertyValues;
		set {
			this.model.ShowOutlineNodePropertyValues = value;

			this.SettingChanged();
		}
	}

	[PrismSetting]
	public bool ShowOutlineNodeIndices
	{
		get => this.model.ShowOutlineNodeIndices;
		set {
			this.model.ShowOutlineNodeIndices = value;

			this.SettingChanged();
		}
	}

	[PrismSetting]
	public string ImmediateInsightButtonStyle
	{
		get => this.model.ImmediateInsightButtonStyleString;
		set {
			this.model.ImmediateInsightButtonStyleString = value;

			this.SettingChanged();
		}
	}

	public ImmutableArray<string> ImmediateInsightButtonStyles => ImmediateInsightButtonStyleSetting.AllStrings;

	[PrismSetting]
	public bool FindUsagesFilterPanelExpanded
	{
		get => this.model.FindUsagesFilterPanelExpanded;
		set {
			this.model.FindUsagesFilterPanelExpanded = value;

			this.SettingChanged();
		}
	}

	[PrismSetting]
	public bool FindUsagesResultGroupsExpanded
	{
		get => this.model.FindUsagesResultGroupsExpanded;
		set {
			this.model.FindUsagesResultGroupsExpanded = value;

			this.SettingChanged();
		}
	}

	[PrismSetting]
	public double FindUsagesWindowWidth
	{
		get => this.model.FindUsagesWindowWidth;
		set {
			this.model.FindUsagesWindowWidth = value;

			this.SettingChanged();
		}
	}

	[PrismSetting]
	public double FindUsagesWindowHeight
	{
		get => this.model.FindUsagesWindowHeight;
		set {
			this.model.FindUsagesWindowHeight = value;

			this.SettingChanged();
		}
	}

	[PrismSetting]
	public bool FindUsagesShowFilterRatioBar
	{
		get => this.model.FindUsagesShowFilterRatioBar;
		set {
			this.model.FindUsagesShowFilterRatioBar = value;

			this.SettingChanged();
		}
	}

	[PrismSetting]
	public bool FindUsagesShowFilterButtonEffect
	{
		get => this.model.FindUsagesShowFilterButtonEffect;
		set {
			this.model.FindUsagesShowFilterButtonEffect = value;

			this.SettingChanged();
		}
	}

	[PrismSetting]
	public bool FindUsagesUseCandidateObjectSelection
	{
		get => this.model.FindUsagesUseCandidateObjectSelection;
		set {
			this.model.FindUsagesUseCandidateObjectSelection = value;

			this.SettingChanged();
		}
	}

	[PrismSetting]
	public int MaximumFlowResultSetCount
	{
		get => this.model.MaximumFlowResultSetCount;
		set {
			this.model.MaximumFlowResultSetCount = value;

			this.SettingChanged();
		}
	}

	[PrismSetting]
	public uint GraphServerMinHeapSize
	{
		get => this.model.GraphServerMinHeapSize;
		set {
			// Raising the minimum drags the maximum up with it, so the pair never ends with min
			// above max. Example: with max 2048, setting min to 4096 also sets max to 4096, while
			// setting min to 1024 leaves max at 2048.
			var maxHeapSize = this.model.GraphServerMaxHeapSize;

			this.model.GraphServerMaxHeapSize = (value < maxHeapSize)
				? maxHeapSize
				: value;

			// The minimum is written after the maximum has been adjusted, so both values are
			// consistent before SettingChanged refreshes bindings and schedules the save.
			this.model.GraphServerMinHeapSize = value;

			this.SettingChanged();
		}
	}

	[PrismSetting]
	public uint GraphServerMaxHeapSize
	{
		get => this.model.GraphServerMaxHeapSize;
		set {
			// Lowering the maximum pulls the minimum down with it. Example: with min 1024, setting
			// max to 512 also sets min to 512, while setting max to 4096 leaves min at 1024.
			var minHeapSize = this.model.GraphServerMinHeapSize;

			this.model.GraphServerMinHeapSize = (value < minHeapSize)
				? value
				: minHeapSize;

			this.model.GraphServerMaxHeapSize = value;

			this.SettingChanged();
		}
	}

	[PrismSetting]
	public uint GraphLoaderMinHeapSize
	{
		get => this.model.GraphLoaderMinHeapSize;
		set {
			// Same clamping rule as the graph server pair: the loader maximum is raised to at
			// least the new minimum.
			var maxHeapSize = this.model.GraphLoaderMaxHeapSize;

			this.model.GraphLoaderMaxHeapSize = (value < maxHeapSize)
				? maxHeapSize
				: value;

			this.model.GraphLoaderMinHeapSize = value;

			this.SettingChanged();
		}
	}

	[PrismSetting]
	public uint GraphLoaderMaxHeapSize
	{
		get => this.model.GraphLoaderMaxHeapSize;
		set {
			// Same clamping rule as the graph server pair: the loader minimum is lowered to at
			// most the new maximum.
			var minHeapSize = this.model.GraphLoaderMinHeapSize;

			this.model.GraphLoaderMinHeapSize = (value < minHeapSize)
				? value
				: minHeapSize;

			this.model.GraphLoaderMaxHeapSize = value;

			this.SettingChanged();
		}
	}

	[PrismSetting]
	public bool GraphFullDetail
	{
		get => this.model.GraphFullDetail;
		set {
			this.model.GraphFullDetail = value;

			this.SettingChanged();
		}
	}

	[PrismSetting]
	public bool GraphAutoLaunch
	{
		get => this.model.GraphAutoLaunch;
		set {
			this.model.GraphAutoLaunch = value;

			this.SettingChanged();
		}
	}

	[PrismSetting]
	public bool IsToolbarButtonLabelVisible
	{
		get => this.model.IsToolbarButtonLabelVisible;
		set {
			this.model.IsToolbarButtonLabelVisible = value;

			this.SettingChanged();
		}
	}

	[PrismSetting]
	public bool ConfirmClosingObjectStore
	{
		get => this.model.ConfirmClosingObjectStore;
		set {
			this.model.ConfirmClosingObjectStore = value;

			this.SettingChanged();
		}
	}

	[PrismSetting]
	public bool EscapeToCloseWindow
	{
		get => this.model.EscapeToCloseWindow;
		set {
			this.model.EscapeToCloseWindow = value;

			this.SettingChanged();
		}
	}

	[PrismSetting]
	public double DeclarationCursorFlashCount
	{
		get => this.model.DeclarationCursorFlashCount;
		set {
			this.model.DeclarationCursorFlashCount = value;

			this.SettingChanged();
		}
	}

	[PrismSetting]
	public double DeclarationCursorScaleFactor
	{
		get => this.model.DeclarationCursorScaleFactor;
		set {
			this.model.DeclarationCursorScaleFactor = value;

			this.SettingChanged();
		}
	}

	[PrismSetting]
	public bool AllowTelemetry
	{
		get => this.model.AllowTelemetry;
		set {
			this.model.AllowTelemetry = value;
			this.model.HasUserDecidedAllowTelemetry = true;

			this.SettingChanged();
		}
	}

	public DataAndPrivacyViewModel DataAndPrivacy => this.dataAndPrivacy;

	[PrismSetting]
	public ThemeModeKind ThemeModeKind
	{
		get => this.model.ThemeModeKind;
		set {
			this.model.ThemeModeKind = value;

			this.SettingChanged();

			// ThemeMode is derived from ThemeModeKind and has no setter of its own, so it is
			// raised explicitly here.
			this.OnPropertyChanged("ThemeMode");
		}
	}

	public FSharpList<ThemeModeKind> ThemeModeKinds => ListModule.OfArray([ThemeModeKind.Light, ThemeModeKind.Dark, ThemeModeKind.System]);

	public System.Windows.ThemeMode ThemeMode
	{
		get {
			var themeModeKind = this.model.ThemeModeKind;

			return ThemeModeKindConversionExtensions.ToWpfThemeMode(themeModeKind);
		}
	}

	/// <summary>
	/// Scans the public instance properties for the dependent-property marker. Only these
	/// properties, not every setting, need re-notifying when the unsaved state changes.
	/// </summary>
	internal System.Collections.Generic.IEnumerable<PropertyInfo> GetSettingDependentProperties()
	{
		return SeqModule.Filter(FSharpFunc<PropertyInfo, bool>.FromConverter((prop) => {
			var attr = prop.GetCustomAttribute<PrismSettingDependentPropertyAttribute>();

			return attr != null;
		}), this.GetType().GetProperties(BindingFlags.Instance | BindingFlags.Public));
	}

	internal void ModelSettingChanged(string name)
	{
		this.OnPropertyChanged(name);
	}

	public bool HasUnsavedChanges
	{
		get => this.hasUnsavedChanges;
		// Only a real change triggers UpdateAll, which avoids redundant refreshes when the flag is
		// set to the value it already has.
		set {
			if (value != this.hasUnsavedChanges)
			{
				this.hasUnsavedChanges = value;

				this.UpdateAll();
			}
		}
	}

	public IRelayCommand<object> LookupCodeCmdFile => Command.Sync<object>((_parameter) => {
		var pd = new Microsoft.Win32.OpenFileDialog();

		pd.Title = "Lookup Code.cmd";
		pd.Filter = "Code.cmd|Code.cmd";
		pd.Multiselect = false;

		// Only a confirmed choice updates CodeCmdPath, and through its setter, which marks the
		// change and schedules the save.
		if (pd.ShowDialog().GetValueOrDefault())
		{
			this.CodeCmdPath = pd.FileName;
		}

		return;
	}, null);

	[PrismSettingDependentProperty]
	public IRelayCommand<object> SaveCommand => Command.Sync<object>((_parameter) => {
		this.trySave();

		return;
	}, FSharpOption<FSharpFunc<object, bool>>.Some(FSharpFunc<object, bool>.FromConverter(this.MustSetMarker)));

	[PrismSettingDependentProperty]
	public IRelayCommand<object> RevertCommand => Command.Sync<object>((_parameter) => {
		try
		{
			// Reloads the stored settings into the same model instance, so existing bindings keep
			// working, and then persists them. If nothing was ever saved, the user is told so, and
			// the privacy section is still reverted and the unsaved flag still cleared.
#if OTHER_VERSION // the other version, on PrismSettings members that stand nowhere; the built one reloads the same instance
			var savedSettings = PrismSettings.tryLoad(this.context);
			if (savedSettings != null)
			{
				var s = savedSettings.Value;

				PrismSettings.assignTo(this.model, s);

				this.model.trySave(this.context);
			}
#else
			this.model.Reload();
			if (this.model.LastUpdated != DateTime.MinValue)
			{
				this.trySaveLocal();
			}
#endif
			else
			{
				Interaction.notifyUser("The PRISM settings were never saved.", "Revert", NotificationState.Information);
			}

			this.dataAndPrivacy.Revert();

			this.HasUnsavedChanges = false;

			return;
		}
		catch (Exception exn)
		{
#if OTHER_VERSION // the other version: IPrismService.handle stands nowhere; the built one logs and shows the error
			this.context.handle("Revert", exn);
#else
			this.context.Logger.Error(exn, "Revert failed");
			this.context.DialogService.ExceptionToast("Revert", exn);
#endif

			return;
		}
	}, FSharpOption<FSharpFunc<object, bool>>.Some(FSharpFunc<object, bool>.FromConverter(this.CanRevert)));

	[PrismSettingDependentProperty]
	public IRelayCommand<object> SetDefaultSettingCommand => Command.Sync<object>((_parameter) => {
		this.setDefaults();

		return;
	}, FSharpOption<FSharpFunc<object, bool>>.Some(FSharpFunc<object, bool>.FromConverter(this.MustSetMarker)));

	internal void showWhatsSent()
	{
		var whatsSentMessage = @"What's sent (see e.g. output channel named ""PRISM""):
- Information about running workspaces (e.g. the number of workspaces)
- Which workspaces you open (e.g. blank or source based)

Additionally, please enable Diagnostic Data in VS Code:
https://code.visualstudio.com/docs/getstarted/telemetry";

		// The message box is built on the UI thread and centred on the main window as its owner.
#if OTHER_VERSION // the other version, on a message box window that stands nowhere; the built one shows the dialog service's message
		UIThread.Safe(() => {
			var messageBox = new MessageBox();

			messageBox.Width = 500;

			messageBox.Title = "Telemetry";

			var question = "";

			var messageBoxText = StringModule.Join(Environment.NewLine, ListModule.OfArray([question, "", whatsSentMessage]));

			messageBox.MessageBlock.Text = messageBoxText;

			messageBox.addButton(new MessageButtonInfo(NotificationBoxID.OK, "OK", true));

			messageBox.WindowStartupLocation = WindowStartupLocation.CenterOwner;
			messageBox.Owner = Application.Current.MainWindow;
			messageBox.SizeToContent = SizeToContent.WidthAndHeight;
			messageBox.ShowInTaskbar = false;

			messageBox.ShowDialog();
		}, null);
#else
		// The message is shown on the UI thread, over the main window.
		UIThread.Safe(() => {
			var question = "";

			var messageBoxText = string.Join(Environment.NewLine, new[] { question, "", whatsSentMessage });

			this.context.DialogService.InformationDialog("Telemetry", messageBoxText, null);
		}, null);
#endif
	}

	/// <summary>
	/// SeqModule.Find throws KeyNotFoundException when no entry matches, so every depth the model
	/// can hold must have a matching view model in the collection.
	/// </summary>
	internal PackageResolutionDepthViewModel findPackageResolutionDepth(Workspace.PackageResolutionDepth depth)
	{
		var depths = this.packageResolutionDepths;

		return SeqModule.Find(FSharpFunc<PackageResolutionDepthViewModel, bool>.FromConverter((ele) => {
			return ele.depth.Equals(depth);
		}), depths);
	}
}
