namespace Vallavan.Prism.ViewModel;

/// <summary>
/// Surface the shell exposes to ViewModels that need to reach its commands and settings.
/// </summary>
[Microsoft.FSharp.Core.InterfaceAttribute]
[Microsoft.FSharp.Core.CompilationMappingAttribute(Microsoft.FSharp.Core.SourceConstructFlags.ObjectType)]
public interface IAppShell : System.ComponentModel.INotifyPropertyChanged
{
    /// <summary>
    /// Log commands come first, grouped so the shell can bind them to one menu; the three
    /// IsLogLevel flags report which level SetLogLevelCommand last applied.
    /// </summary>
    System.Windows.Input.ICommand OpenLogCommand { get; }
    System.Windows.Input.ICommand OpenInMemoryLogCommand { get; }
    System.Windows.Input.ICommand OpenInMemoryLogSinceEventCommand { get; }
    System.Windows.Input.ICommand WipeLogFileCommand { get; }
    System.Windows.Input.ICommand SetLogLevelCommand { get; }
    /// <summary>
    /// These flags are read-only here and raise change notifications through
    /// INotifyPropertyChanged, which this interface extends.
    /// </summary>
    bool IsLogLevelInformation { get; }
    bool IsLogLevelDebug { get; }
    bool IsLogLevelVerbose { get; }
    System.Windows.Input.ICommand FeedbackDialogCommand { get; }
    System.Windows.Input.ICommand BrowseLearnCommand { get; }
    System.Windows.Input.ICommand VersionCheckCommand { get; }
    System.Windows.Input.ICommand ActivateLicenseCommand { get; }
    System.Windows.Input.ICommand ScreenRecordingCommand { get; }
    System.Windows.Input.ICommand GarbageCollectCommand { get; }
    System.Windows.Input.ICommand LogResourceMetricsSnapshotCommand { get; }
    /// <summary>
    /// License state is exposed as a view model so views can bind to it directly.
    /// </summary>
    Vallavan.Prism.ViewModel.LicenseStatusViewModel LicenseStatus { get; }

    /// <summary>
    /// A method rather than a property, so callers obtain the settings view model on demand.
    /// </summary>
    Vallavan.Prism.ViewModel.SettingsViewModel GetSettingsViewModel();

    /// <summary>Shows the file or folder at the path selected in the file explorer.</summary>
    void RevealUri(string path);

    /// <summary>Opens the page in the web browser.</summary>
    void RevealUri(System.Uri uri);

    /// <summary>Opens the folder of the path (the path itself when it is a folder) in the file explorer.</summary>
    void Explore(string path);

    /// <summary>Shows the settings window over the main window, until it is closed; with a setting, its page selected and the setting focused.</summary>
    void ShowConfigurationWindow(Vallavan.Prism.Mvvm.ViewModels.Pages.SettingEntry setting = null);

    /// <summary>Shows the file dialog over the main window; true when the user confirms.</summary>
    bool ShowDialog(Microsoft.Win32.CommonDialog dialog);

    /// <summary>Shows a short-lived tip: what kind of answer, the expression it is about, and the message.</summary>
    void ShowTooltip(Vallavan.Prism.Mvvm.ViewModels.Tooltip.Tooltip kind, string expression, string message);
}
