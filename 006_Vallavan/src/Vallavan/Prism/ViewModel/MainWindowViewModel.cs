#pragma warning disable WPF0001
namespace Vallavan.Prism.ViewModel;

using System;
using System.Collections.ObjectModel;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Core;
using Microsoft.FSharp.Control;
using CommunityToolkit.Mvvm.Input;
using CommunityToolkit.Mvvm.Messaging;
using Prism;
using Serilog;

using Vallavan.Basis;
using Vallavan.Basis.Cleanup;
using Vallavan.License;
using Vallavan.Prism;
using Vallavan.Prism.Mvvm.ViewModels.Operation;
using Vallavan.Prism.Mvvm.ViewModels.Pages;
using Vallavan.Prism.Mvvm.ViewModels.Windows;
using Vallavan.Prism.Mvvm.Messaging;
using Vallavan.Prism.Mvvm.Messaging.Messages;
using Vallavan.Prism.Mvvm;
using Vallavan.Prism.Mvvm.ViewModels.Notification;
using Vallavan.Prism.ViewModel;
using Vallavan.Semantics;
using Vallavan.Services;
using Vallavan.Workspace;
using Vallavan.Services.FeatureTelemetry;
using MainClosures = global::h.ae.Container;

/// <summary>
/// The MVVM Main Window.
/// </summary>
[Serializable]
public sealed partial class MainWindowViewModel : NavigationWindowViewModel, IAppShell, IRecipient<LicenseChangedMessage>, IAsyncDisposable
{
    internal FeatureDashboardViewModel featureDashboard;
    internal IPrismService context;
    internal static Trace<MainWindowViewModel> trace;
    internal ResourceTracker<MainWindowViewModel> usage;
    internal Serilog.ILogger logger;
    internal CleanupQueue<MainWindowViewModelTag> cleanup;
    internal global::Vallavan.Prism.Mvvm.ViewModels.Windows.IDialogService dialogService;
    internal OperationsViewModel operations;
    internal IDisposable operationStartedSubscription;
    internal ObservableCollection<WorkspaceViewModel> openWorkspaces;
    internal RecentItemsViewModel recentItems;
    internal StartupViewModel startup;
    internal PackageResolutionDepthViewModel packageResolutionDepth;
    internal bool isResolvingModulesUsingPackageCache;
    internal ObservableCollection<PackageResolutionDepthViewModel> packageResolutionDepths;
    internal PrismMessenger messenger;
    internal string installedVersion;
    internal LicenseStatusViewModel licenseStatus;
    internal ProductUpdateViewModel productUpdate;
    internal SiteNoticeAnnouncer siteNotices;
    internal CodeGraphEphemeralSettingsViewModel grapSettings;
    internal FullGraphFeedbackViewModel fullGraphFeedback;
    internal TroubleshootingViewModel troubleshooting;

    /// <summary>
    /// Creates the view model and registers it with the application messenger so it receives
    /// license-change messages; constructing it directly skips that registration.
    /// </summary>
    public static MainWindowViewModel New(IPrismService context, FeatureDashboardViewModel featureDashboard)
    {
        var viewModel = new MainWindowViewModel(context, featureDashboard);
        PrismMessenger.Application.Register(viewModel);
        return (viewModel);
    }

    /// <summary>
    /// Always reports ReleaseMsix, so IsDebugTarget and IsReleaseTarget are always false and
    /// IsReleaseMsixTarget always true.
    /// </summary>
    public PrismTargetEnvironment TargetEnvironment
    {
        get
        {
            return (PrismTargetEnvironment.ReleaseMsix);
        }
    }

    public bool IsDebugTarget
    {
        get
        {
            return (this.TargetEnvironment.Equals(PrismTargetEnvironment.Debug));
        }
    }

    public bool IsReleaseTarget
    {
        get
        {
            return (this.TargetEnvironment.Equals(PrismTargetEnvironment.Release));
        }
    }

    public bool IsReleaseMsixTarget
    {
        get
        {
            return (this.TargetEnvironment.Equals(PrismTargetEnvironment.ReleaseMsix));
        }
    }

    public bool IsPreview
    {
        get
        {
            return (PrismEnv.IsPreview);
        }
    }

    public Visibility PreviewVisibility
    {
        get
        {
            return (PrismEnv.IsPreview switch { true => Visibility.Visible, false => Visibility.Collapsed });
        }
    }

    public string ChannelDisplayName
    {
        get
        {
            var channel = PrismEnv.ReleaseChannel;
            // Only tag 1 has a display name; every other channel shows an empty string.
            switch (channel.Tag)
            {
                case 1: return("Preview");
                default: return("");
            }
        }
    }

    public OperationsViewModel Operations => this.operations;
    public StartupViewModel Startup => this.startup;

    public PackageResolutionDepthViewModel PackageResolutionDepth
    {
        get
        {
            return (this.packageResolutionDepth);
        }
        set
        {
            this.Set(ref this.packageResolutionDepth, value, nameof(PackageResolutionDepth));
        }
    }

    public ObservableCollection<PackageResolutionDepthViewModel> PackageResolutionDepths => this.packageResolutionDepths;

    public bool IsResolvingModulesUsingPackageCache
    {
        get
        {
            return (this.isResolvingModulesUsingPackageCache);
        }
        set
        {
            this.Set(ref this.isResolvingModulesUsingPackageCache, value, nameof(IsResolvingModulesUsingPackageCache));
        }
    }

    public TroubleshootingViewModel Troubleshooting => this.troubleshooting;

    public CodeGraphEphemeralSettingsViewModel GraphSettings => this.grapSettings;
    public FullGraphFeedbackViewModel FullGraphFeedback => this.fullGraphFeedback;

    public ObservableCollection<WorkspaceViewModel> OpenWorkspaces => this.openWorkspaces;

    /// <summary>
    /// Call after the open workspaces change so the close-all command's enabled state is refreshed,
    /// and the recent items, which leave out the open workspaces, are listed again.
    /// </summary>
    public void UpdatedOpenWorkspaces()
    {
        this.OnPropertiesChanged(nameof(this.CloseOpenWorkspacesCommand));
        this.recentItems.Refresh();
    }

    public RecentItemsViewModel RecentItems => this.recentItems;

    public IFeatureMetricsService Features => this.context.FeatureMetricsService;

    public ProductUpdateViewModel ProductUpdate => this.productUpdate;

    public LicenseStatusViewModel LicenseStatus
    {
        get
        {
            return(this.licenseStatus);
        }
    }

    /// <summary>
    /// Updates the shown version first, then announces it, then re-raises the release notes command
    /// so its can-execute uses the new status.
    /// </summary>
    public void NotifyProductUpdateInformation()
    {
        this.ProductUpdate.Update(this.context.ProductVersionStatus);

        // Notify site that a new version has been detected.
        this.siteNotices.Announce(this.context.ProductVersionStatus);

        this.OnPropertyChanged(nameof(this.ProductReleaseNotesCommand));
    }

    /// <summary>
    /// Builds a new About view model on every read rather than caching one.
    /// </summary>
    public AboutPageViewModel About
    {
        get
        {
            var self = this;

            var installedVersion = this.installedVersion;
            var sha = BuildMetadata.Git.ShortSha;
            var buildTime = BuildMetadata.BuildDateTime;

            string packageKind;
            {
                var package = PrismPackageModule.current.Value;
                // Tags 1, 2 and 3 map to named package kinds; any other tag is reported as not
                // installed from MSIX.
                switch(package.Tag)
                {
                    case 3:
                        packageKind = "Developer";
                        break;
                    case 1:
                        packageKind = "MSIX";
                        break;
                    case 2:
                        packageKind = "MSIX, compatibility (Windows below build 22000)";
                        break;
                    default:
                        packageKind = "None (not installed from MSIX)";
                        break;
                }
            }

            var row = new AboutPageViewModel(context.DialogService)
            {
                Context = this,
                VersionText = $"Vallavan Prism for AL {installedVersion}",
                PackageText = packageKind,
                LicenseText = self.LicenseStatus.LicenseText,
                BuildYear = buildTime.Year,
                BuildSha = sha,
                BuildTimestamp = buildTime.ToString("yyyy-MM-dd HH:mm:ss"),
                BuildExpirationTimestamp = BuildMetadata.HardBuildExpirationDateTime.ToString("yyyy-MM-dd")};

            return row;
        }
    }

    public IRelayCommand<object> ActivateLicenseCommand
    {
        get
        {
            return Command.Sync<object>(new MainClosures.dev(this), null);
        }
    }

    /// <summary>
    /// Visible for an unlicensed status, an invalid license or an expired trial; this matches the
    /// trial command's can-execute.
    /// </summary>
    public Visibility RequestTrialLicenseCommandVisibility
    {
        get
        {
            if(context.LicenseStatus is PrismLicenseStatus.Unlicensed)
            {
                return (Visibility.Visible);
            }
            else if(context.LicenseStatus.HasInvalidLicense || context.LicenseStatus.IsTrial && context.LicenseStatus.IsExpired)
            {
                return (Visibility.Visible);
            }
            else
            {
                return (Visibility.Collapsed);
            }
        }
    }

    public IRelayCommand<object> RequestTrialLicenseCommand
    {
        get
        {
            return Command.Sync<object>(new MainClosures.dex { @this = this }, FSharpOption<FSharpFunc<object, bool>>.Some(new MainClosures.dew { @this = this }));
        }
    }

    public IRelayCommand<object> ExitApplicationCommand
    {
        get
        {
            return Command.Sync<object>(new MainClosures.ExitApplication(this), null);
        }
    }

    public IRelayCommand<object> CloseApplicationCommand
    {
        get
        {
            return Command.Sync<object>(new MainClosures.CloseMainWindowAction(this), null);
        }
    }

    public FeatureDashboardViewModel FeatureDashboard =>
        this.featureDashboard;

    public IRelayCommand<object> MinimizeWindowCommand
    {
        get
        {
            return Command.Sync<object>(new MainClosures.MinimizeMainWindowAction(this), null);
        }
    }

    public IRelayCommand<object> BrowseLearnCommand
    {
        get
        {
            return Command.Sync<object>(new MainClosures.BrowseLearnLink(this), null);
        }
    }

    public IRelayCommand<object> BrowseReleaseNotesCommand
    {
        get
        {
            return Command.Sync<object>(new MainClosures.OpenReleaseNotes { @_ = this }, null);
        }
    }

    public IRelayCommand<object> BrowsePrivacyPolicyCommand
    {
        get
        {
            return Command.Sync<object>(new MainClosures.BrowsePrivacyPolicy(this), null);
        }
    }

    public IRelayCommand<object> FeedbackDialogCommand
    {
        get
        {
            return Command.Sync<object>(new MainClosures.OpenFeedbackDialog(this), null);
        }
    }

    /// <summary>
    /// The settings module view model.
    /// </summary>
    internal SettingsViewModel? settingsViewModel;

    /// <summary>
    /// Gets the settings view model, creating it on first use.
    /// </summary>
    /// <returns>the settings instance</returns>
    public SettingsViewModel GetSettingsViewModel()
    {
        Vallavan.Services.FeatureTelemetry.FeatureTelemetry.Trigger(Vallavan.Services.FeatureTelemetry.TelemetryEventKind.OpenSettingsDialog, null, null, null);

        var settingsViewModel = this.settingsViewModel;

        // The settings view model is created once and reused on later calls.
        if (settingsViewModel is not null)
        {
            return (settingsViewModel);
        }
        else
        {
            var settings = new SettingsViewModel(context, owner: this);
            this.settingsViewModel = settings;
            return (settings);
        }
    }

    public IRelayCommand<object> OpenWorkspaceFileDialogCommand
    {
        get
        {
            return Command.Sync<object>(new MainClosures.OpenWorkspaceFile(this), null);
        }
    }

    public IRelayCommand<object> OpenWorkspaceDialogCommand
    {
        get
        {
            return Command.Sync<object>(new MainClosures.OpenWorkspace(this), null);
        }
    }


    public IRelayCommand<object> OpenPackageFileDialogCommand
    {
        get
        {
            return Command.Sync<object>(new MainClosures.OpenPackageFile(this), null);
        }
    }

    public IAsyncRelayCommand<object> OpenServiceDialogCommand
    {
        get
        {
            return Command.Async<object>(new MainClosures.OpenFromBcAsync(this), null);
        }
    }

    /// <summary>
    /// Creates the package cache view model.
    /// </summary>
    /// <returns>the package cache view model</returns>
    public PackageCacheViewModel GetPackageCacheViewModel()
    {
        Vallavan.Services.FeatureTelemetry.FeatureTelemetry.Trigger(Vallavan.Services.FeatureTelemetry.TelemetryEventKind.OpenPackageCacheDialog, null, null, null);

        // The same function is given to both the agent and the view model: each one's "copy the
        // Windows Defender script" command runs it.
        FSharpFunc<Unit, Unit> copyDefenderScript = FuncConvert.FromAction<Unit>(_ => this.context.CopyWindowsDefenderScriptToClipboard());

        var agent = new PackageCacheAgentViewModel(
            messenger: this.context.Notifications,
            dialogService: this.context.DialogService,
            windowService: this.context.WindowService,
            notifyExternalTrigger: copyDefenderScript,
            packageCache: this.context.PackageCache
            );

        var packageCacheViewModel = new PackageCacheViewModel(copyDefenderScript, agent);

        return (packageCacheViewModel);
    }

    /// <summary>
    /// Opens the package cache window over the main window. Its packages are read from the cache as
    /// it opens; when it closes, the packages' size computations stop.
    /// </summary>
    public IRelayCommand<object> OpenPackageCacheCommand
    {
        get
        {
            return Command.Sync<object>(FuncConvert.FromAction<object>(_ =>
            {
                var packageCacheViewModel = this.GetPackageCacheViewModel();
                var packageCache = packageCacheViewModel.PackageCache;
                var window = this.context.WindowService.GetWindow(PrismWindowKind.PackageCacheWindow);
                window.Owner = this.context.WindowService.GetWindow(PrismWindowKind.Main);
                window.DataContext = packageCacheViewModel;
                window.Closed += (_, _) =>
                {
                    foreach (var package in packageCache.packages)
                        package.cts.Cancel();
                };
                window.Show();
                FSharpAsync.Start(new global::Prism.Core.PackageCache.SwitchToThreadPoolForRescan { @this = packageCache }.Invoke(null), null);
            }), null);
        }
    }

    public IRelayCommand<object> ExploreEnvironmentCommand
    {
        get
        {
            return Command.Sync<object>(new MainClosures.OpenEnvironmentExplorer(this), null);
        }
    }

    public IRelayCommand<object> OpenLogCommand
    {
        get
        {
            return Command.Sync<object>(new MainClosures.OpenLogFile { @this = this }, null);
        }
    }

    public IRelayCommand<object> OpenInMemoryLogCommand
    {
        get
        {
            return Command.Sync<object>(new MainClosures.OpenInMemoryLog { @this = this }, null);
        }
    }

    public IRelayCommand<object> OpenInMemoryLogSinceEventCommand
    {
        get
        {
            return Command.Sync<object>(new MainClosures.OpenLastExecutionLog { @this = this }, null);
        }
    }

    public IRelayCommand<object> VersionCheckCommand
    {
        get
        {
            return Command.Sync<object>(new MainClosures.CheckVersion(this), null);
        }
    }

    public IRelayCommand<object> WipeLogFileCommand
    {
        get
        {
            return Command.Sync<object>(new MainClosures.WipeLogFile(this), null);
        }
    }

    public IRelayCommand<object> ShowLogDirectoryCommand
    {
        get
        {
            return Command.Sync<object>(new MainClosures.RevealLogDirectory(this), null);
        }
    }

    public IRelayCommand<object> AddPowershellExclusionCommand
    {
        get
        {
            return Command.Sync<object>(new MainClosures.CopyDefenderScriptWithNotice { @this = this }, null);
        }
    }

    public IRelayCommand<object> TermsAndConditionsCommand
    {
        get
        {
            return Command.Sync<object>(new MainClosures.ShowTermsAndConditions(this), null);
        }
    }

    public IRelayCommand<object> ThirdPartyLicensesCommand
    {
        get
        {
            return Command.Sync<object>(new MainClosures.ShowThirdPartyLicenses(this), null);
        }
    }

    public IRelayCommand<object> OpenJdkLicensesCommand
    {
        get
        {
            return Command.Sync<object>(new MainClosures.ShowOpenJdkLicenses(this), null);
        }
    }

    public IRelayCommand<object> OpenJdkSourceDistributionOfferCommand
    {
        get
        {
            return Command.Sync<object>(new MainClosures.ShowOpenJdkSourceOffer(this), null);
        }
    }

    public bool IsLogLevelInformation
    {
        get
        {
            return (this.logger.IsEnabled(Serilog.Events.LogEventLevel.Information));
        }
    }

    public bool IsLogLevelVerbose
    {
        get
        {
            return (this.logger.IsEnabled(Serilog.Events.LogEventLevel.Verbose));
        }
    }

    public bool IsLogLevelDebug
    {
        get
        {
            return (this.logger.IsEnabled(Serilog.Events.LogEventLevel.Debug));
        }
    }

    public IRelayCommand<object> SetLogLevelCommand
    {
        get
        {
            return Command.Sync<object>(new MainClosures.SetLogLevel { @this = this }, FSharpOption<FSharpFunc<object, bool>>.Some(new MainClosures.CanSetLogLevel { @this = this }));
        }
    }

    public IAsyncRelayCommand<object> CloseOpenWorkspacesCommand
    {
        get
        {
            return Command.Async<object>(new MainClosures.CloseAllWorkspacesAsync(this), FSharpOption<FSharpFunc<object, bool>>.Some(new MainClosures.HasOpenWorkspaces(this)));
        }
    }

    public IRelayCommand<object> ProductReleaseNotesCommand
    {
        get
        {
            return Command.Sync<object>(new MainClosures.BrowseLatestReleaseNotes<object>(this), FSharpOption<FSharpFunc<object, bool>>.Some(new MainClosures.CanBrowseLatestReleaseNotes<object>(this)));
        }
    }

    public IRelayCommand<object> OpenRecentItemCommand
    {
        get
        {
            return Command.Sync<object>(new MainClosures.OpenRecentItem<object>(this), FSharpOption<FSharpFunc<object, bool>>.Some(new MainClosures.CanOpenRecentItem<object>(this)));
        }
    }

#if OTHER_VERSION // the Prism SE download: its task queue and RetrievePrismSE stand nowhere, and nothing binds the command
    public IRelayCommand<object> DownloadPrismSECommand
    {
        get
        {
            return Command.Sync<object>
            (
                execute: FuncConvert.FromAction<object>(_ =>
                {
                    var message = $"[{nameof(MainWindowViewModel)}] Downloading Prism SE features";

                    // Without the developer feature the command does nothing and shows no message.
                    if(this.context.HasDeveloperFeature)
                    {
                        // When OSS tasks are not allowed, only a warning is raised and no download
                        // is queued.
                        if(IPrismService.AreOssTasksAllowed)
                        {
                            this.context.TaskQueueFactory.NewRealTime.AddWork
                            (
                                name: IUserInterfaceText.RecurrenceProcessName (message),
                                fun: async _ =>
                                {
                                    TaskQueue.notifyInfo(message);
                                    await this.context.RetrievePrismSE (service: null);
                                }
                                );
                        }
                        else
                        {
                            IPrismService.ossTaskNotAllowedWarning(message);
                        }
                    }
                }),
                canExecute: null
            );
        }
    }
#endif


    public bool HasDeveloperFeature =>
        this.context.HasDeveloperFeature;

    public IRelayCommand<SiteEnvironment> SetTargetSiteEnvironmentCommand
    {
        get
        {
            return Command.Developer<SiteEnvironment>
            (
                execute: FuncConvert.FromAction<SiteEnvironment>(targetEnvironment =>
                {
                    // The setter may be null; then the command does nothing.
                    this.context.SetTargetSiteEnvironment?.Invoke(targetEnvironment);
                }),
                canExecute: null
            );
        }
    }

    public IAsyncRelayCommand<object> GarbageCollectCommand
    {
        get
        {
            return Command.DeveloperAsync<object>(MainClosures.CollectGarbageAsync.Instance, null);
        }
    }

    public IAsyncRelayCommand<object> LogResourceMetricsSnapshotCommand
    {
        get
        {
            return Command.DeveloperAsync<object>(new MainClosures.LogLeakMetricsAsync(this), null);
        }
    }

#if OTHER_VERSION // the other version of this command, on members that stand nowhere; the built one follows
    public IAsyncRelayCommand<object> ShowResourceMetricsSnapshotCommand
    {
        get
        {
            return Command.DeveloperAsync<object>
            (
                execute: FuncConvert.FromFunc<object, Task<Unit>>(async _ =>
                {
                    var message = $"Metrics: {this.UsagePhysical}";

                    var dialog = this.context.DialogService.MessageBox(
                        title: "Memory in use",
                        message: message,
                        kind: PrismDialogKind.Informational,
                        confirm: PrismDialogButton.CreateSaveCommand(
                            title: "Save to file",
                            parameter: this,
                            command: this.SaveResourceMetricsSnapshotCommand),
                        close: "Ok",
                        optionalExtraCloseCommandButton: FSharpOption<PrismDialogCommandButton>.None,
                        optionalExtraContent: FSharpOption<string>.None,
                        optionalExtraDetails: FSharpOption<string>.None
                        );

                    return (null!);
                }),
                canExecute: null
            );
        }
    }
#else
    public IAsyncRelayCommand<object> ShowResourceMetricsSnapshotCommand
    {
        get
        {
            return Command.DeveloperAsync<object>
            (
                execute: FuncConvert.FromFunc<object, FSharpAsync<Unit>>(_ =>
                {
                    var message = $"Metrics: {this.UsagePhysical}";

                    // The dialog's primary button saves the same metrics to a file.
                    var answer = this.context.DialogService.ContentDialog("Memory in use", message, null, "Save to file", null, "Ok", ContentDialogButton.Close);
                    if (answer == ContentDialogResult.Primary)
                        this.SaveResourceMetricsSnapshotCommand.Execute(this);

                    return ExtraTopLevelOperators.DefaultAsyncBuilder.Zero();
                }),
                canExecute: null
            );
        }
    }
#endif

#if OTHER_VERSION // the other version of this command, on members that stand nowhere; the built one follows
    public IAsyncRelayCommand<object> SaveResourceMetricsSnapshotCommand
    {
        get
        {
            return Command.DeveloperAsync<object>
            (
                execute: FuncConvert.FromFunc<object, Task<Unit>>(async _ =>
                {
                    try
                    {
                        var text = $"Metrics: {this.UsagePhysical}.";

                        // The name comes from the type's hash code in hexadecimal, so repeated
                        // saves in one process write to the same file and overwrite it.
                        var path = this.GetType().GetHashCode().ToString("X");
                        var fileName = $"Dump-{path}.txt";
                        var outputDirectory = PrismUsage.Instance.Usage.Assemble(uri: [(PackageRootPath.GlobalUsage, suffix: null)], file: fileName).Path;

                        // CreateDirectory does nothing if the directory exists, so it is safe to
                        // call before every write.
                        _ = System.IO.Directory.CreateDirectory(outputDirectory);
                        var dma = outputDirectory.ToDirectoryPath;
                        var fma = dma.File(fileName);
                        var fmal = fma.ToLocalPath;

                        await File.WriteAllTextAsync(fmal, text);

                        var message = $"Dump information has been saved to {fileName}.";
                        this.context.TaskQueueFactory.NewRealTime.AddWork(
                            name: $"{nameof(MainWindowViewModel)}: {message}",
                            executionDelay: TimeSpan.FromMilliseconds(100),
                            fun: async _ => TaskQueue.notifyInfo(message)
                            );

                        this.context.StatusInlet(message, true);

                        this.context.DialogService.OpenProcessAsync(fmal);
                        await Task.Delay(millisecondsDelay: 100);
                    }
                    catch (Exception err)
                    {
                        this.context.Notifications.LogException(err);
                    }

                    return (null!);
                }),
                canExecute: null
            );
        }
    }
#else
    public IAsyncRelayCommand<object> SaveResourceMetricsSnapshotCommand
    {
        get
        {
            return Command.DeveloperAsync<object>
            (
                execute: FuncConvert.FromFunc<object, FSharpAsync<Unit>>(_ => FSharpAsync.AwaitTask(this.saveResourceMetricsSnapshotAsync())),
                canExecute: null
            );
        }
    }

    internal async Task saveResourceMetricsSnapshotAsync()
    {
        try
        {
            var text = $"Metrics: {this.UsagePhysical}.";

            // The name comes from the type's hash code in hexadecimal, so repeated saves in one
            // process write to the same file and overwrite it.
            var fileName = $"Dump-{this.GetType().GetHashCode():X}.txt";
            var outputDirectory = Path.Combine(PrismEnv.LocalApplicationDataPath, "Usage");
            _ = Directory.CreateDirectory(outputDirectory);
            var path = Path.Combine(outputDirectory, fileName);

            await File.WriteAllTextAsync(path, text);

            var message = $"Dump information has been saved to {fileName}.";
            this.logger.Information(message);
            this.context.Notifications.Publish(message, null, null, null, null, null, null);

            Shell.openResourceProcess(path)?.Dispose();
        }
        catch (Exception err)
        {
            this.logger.Error(err, "Saving the resource metrics snapshot failed");
        }
    }
#endif

#if OTHER_VERSION // the other version of this command, on members that stand nowhere; the built one follows
    public IRelayCommand<object> CollectTelemetryCommand
    {
        get
        {
            return Command.Developer<object>
            (
                execute: FuncConvert.FromAction<object>(_ =>
                {
                    var consent = this.context.SharedSettings.properties.TelemetryConsent;
                    // Only an explicit true consent collects and reports; null or false skips
                    // straight to refreshing the debug panel.
                    if(consent is true)
                    {
                        this.context.TaskQueueFactory.NewRealTime.AddWork
                        (
                            name: $"{nameof(MainWindowViewModel)}: Refreshing telemetry",
                            executionDelay: TimeSpan.FromMilliseconds(10),
                            fun:(async _ =>
                            {
                                var telemetry = SharedGlobalErrorManagerViewModel.New
                                (
                                    context: this.context,
                                    source: this,
                                    name: nameof(MainWindowViewModel),
                                    introduction: IUserInterfaceText.deviceTelemetryCollectedIntroduction
                                );
                                var mintedPrismClient = this.context.BuildClient;
                                await telemetry.CollectAndReport(mintedPrismClient);

                                var prismPackage = ("Prism package",
                                    PrismPackageModule.current.Value.Equals(PrismPackage.MsixPackagedApplication) ? "MSIX" : "Unpackaged");

                                var genuine = ("Prism genuine", this.context.LicenseStatus switch
                                    {
                                        PrismLicenseStatus.Genuine => "Yes",
                                        _ => "No"
                                    });
                                var genuineStatus = ("Prism license status", this.context.LicenseStatus switch
                                    {
                                        PrismLicenseStatus.Expired expired => $"License expired {expired.msg}",
                                        PrismLicenseStatus.Genuine => $"License active",
                                        PrismLicenseStatus.Invalid invalid => $"Invalid license {invalid.msg}",
                                        _ => ""
                                    });
                                var machineName = ("Machine name", System.Environment.MachineName);
                                var environmentInformation = new[] {prismPackage, genuine, genuineStatus, machineName};

                                var message = telemetry.CompoundMessage(IUserInterfaceText.deviceTelemetryCompoundMessage with { @prism = environmentInformation });
                                SharedMessageNotifier.Application.Global(value: new NotifyMessage(message));

                                // The panel refresh is marshalled to the UI thread because this
                                // runs inside queued background work.
                                UIThread.Safe<Unit>(FuncConvert.FromAction<Unit>(_ => this.context.MainWindow.RefreshDebugPanel()));
                            })
                        );
                    }
                    else
                    {
                        UIThread.Safe<Unit>(FuncConvert.FromAction<Unit>(_ => this.context.MainWindow.RefreshDebugPanel()));
                    }
                }),
                canExecute: null
            );
        }
    }
#else
    public IRelayCommand<object> CollectTelemetryCommand
    {
        get
        {
            return Command.Developer<object>(new global::Vallavan.Prism.ViewModel.Container.ForceTelemetryCollectionHandler(this), null);
        }
    }
#endif

#if OTHER_VERSION // the other version of this command, on members that stand nowhere; the built one follows
    public IAsyncRelayCommand<object> WipeCleanPackageCacheCommand
    {
        get
        {
            return Command.DeveloperAsync<object>
            (
                execute: FuncConvert.FromFunc<object, Task<Unit>>(async _ =>
                {
                    var message = $"[{nameof(MainWindowViewModel)}] Clearing package cache";

                    // Only a first-case result that reports IsGood posts the info notice; every
                    // other result is passed over silently.
                    var r = await this.context.WipeCleanAll(fromShutdown: false);
                    switch (r)
                    {
                        case Choice1Of4 table when table.IsGood:
                            TaskQueue.notifyInfo(message);
                            break;
                    }
                    return (null!);
                }),
                canExecute: null
            );
        }
    }
#else
    public IAsyncRelayCommand<object> WipeCleanPackageCacheCommand
    {
        get
        {
            return Command.DeveloperAsync<object>(new global::Vallavan.Prism.ViewModel.Container.ClearPackageCacheHandler { @this = this }, null);
        }
    }
#endif

    public IRelayCommand<object> PartitionSymbolReferenceFileCommand
    {
        get
        {
            return Command.Developer<object>(FuncConvert.FromAction<object>(_ => this.context.PartitionSymbolReferenceFile()), null);
        }
    }

    public IRelayCommand<object> OpenIconDesignWindowCommand
    {
        get
        {
            return Command.Developer<object>(FuncConvert.FromAction<object>(_ => this.context.OpenIconDesignDialog()), null);
        }
    }

#if OTHER_VERSION // the other version of this command, on members that stand nowhere; the built one follows
    public IRelayCommand<System.Runtime.GCLatencyMode> SetGCLatencyModeCommand
    {
        get
        {
            return Command.Developer<System.Runtime.GCLatencyMode>
            (
                execute: FuncConvert.FromAction<System.Runtime.GCLatencyMode>(value =>
                {
                    // The restart notice appears before the override is stored; the new mode takes
                    // effect only after a restart.
                    this.context.DialogService.ShowApplicationRestartNotice();
                    this.context.SharedSettings.properties.GCLatencyModeOverride = value.ToString();
                }),
                canExecute: FSharpOption<FSharpFunc<System.Runtime.GCLatencyMode, bool>>.Some(FuncConvert.FromFunc<System.Runtime.GCLatencyMode, bool>(value => value.ToString() != this.context.SharedSettings.properties.GCLatencyModeOverride))
            );
        }
    }
#else
    public IRelayCommand<System.Runtime.GCLatencyMode> SetGCLatencyModeCommand
    {
        get
        {
            return Command.Developer<System.Runtime.GCLatencyMode>
            (
                new global::Vallavan.Prism.ViewModel.Container.SetGCLatencyModeHandler { @this = this },
                FSharpOption<FSharpFunc<System.Runtime.GCLatencyMode, bool>>.Some(global::Vallavan.Prism.ViewModel.Container.CanSetGCLatencyMode.Instance)
            );
        }
    }
#endif

    internal string LirumLarum => "Lorem ipsum dolor sit amet, consectetur adipiscing elit, sed do eiusmod tempor incididunt ut labore et dolore magna aliqua. Ut enim ad minim veniam, quis nostrud exercitation ullamco laboris nisi ut aliquip ex ea commodo consequat. Duis aute irure dolor in reprehenderit in voluptate velit esse cillum dolore eu fugiat nulla pariatur. Excepteur sint occaecat cupidatat non proident, sunt in culpa qui officia deserunt mollit anim id est laborum.";

#if OTHER_VERSION // the other version of this command, on members that stand nowhere; the built one follows
    public IRelayCommand<object> NotifyCommand
    {
        get
        {
            return Command.Sync<object>
            (
                execute: FuncConvert.FromAction<object>(_ =>
                {
                    SharedMessageNotifier.Application.Global(value:new NotifyMessage("Your message a-m-a-z-i-n-g message what's in it? An actual message!"));
                }),
                canExecute: null
            );
        }
    }
#else
    public IRelayCommand<object> NotifyCommand
    {
        get
        {
            return Command.Sync<object>
            (
                execute: FuncConvert.FromAction<object>(_ =>
                {
                    this.context.Notifications.Publish("Your message a-m-a-z-i-n-g message what's in it? An actual message!", null, null, null, null, null, null);
                }),
                canExecute: null
            );
        }
    }
#endif

#if OTHER_VERSION // the other version of this command, on members that stand nowhere; the built one follows
    public IRelayCommand<string> ContentDialogCommand
    {
        get
        {
            return
                Command.Developer<string>(
                    execute: FuncConvert.FromAction<string>(type =>
                    {
                        // Takes the text before the first '^'; a parameter without '^' makes
                        // IndexOf return -1 and Substring throw. For example "3^x" selects "3".
                        var caret = type.IndexOf('^', StringComparison.Ordinal);
                        var str = type.Substring(0, caret);

                        // Digits 1 to 9 and 0 each pick one dialog option set; any other prefix
                        // yields null and no dialog is shown.
                        global::Vallavan.Prism.Mvvm.ViewModels.Collections.RestartableContentDialogOptions? dialog = str switch
                        {
                            "1" => this.context.DialogService.GetImmediateRestartableDialogOptions(),
                            "2" => this.context.DialogService.GetImmediateRestartableCloseDialogOptions(),
                            "3" => this.context.DialogService.GetParameterPrimaryContentDialogOptions(parameter:string.Empty),
                            "4" => this.context.DialogService.GetContentDialogOptions(),
                            "5" => this.context.DialogService.GetShutdownRequestContentDialogOptions(),
                            "6" => this.context.DialogService.GetImmediateShutdownContentDialogOptions(),
                            "7" => this.context.DialogService.GetContentDialogOptionsNoCloseButton(),
                            "8" => this.context.DialogService.GetOwnedContentDialogOptions(),
                            "9" => this.context.DialogService.GetOwnedImmediateShutdownContentDialogOptions(),
                            "0" => this.context.DialogService.GetContentDialogCustomTitleBarOptions(),
                            _ => null,
                        };

                        if(dialog != null)
                        {
                            _ = PrismDialog.ContentDialog(dialog);
                        }
                    })
                );
        }
    }
#else
    public IRelayCommand<string> ContentDialogCommand
    {
        get
        {
            return
                Command.Developer<string>(
                    execute: FuncConvert.FromAction<string>(type =>
                    {
                        // Takes the text before the first '^'; a parameter without '^' makes
                        // IndexOf return -1 and Substring throw. For example "3^x" selects "3".
                        var caret = type.IndexOf('^', StringComparison.Ordinal);
                        var str = type.Substring(0, caret);

                        // Digits 1 to 9 and 0 each pick one dialog's buttons; any other prefix
                        // shows no dialog.
                        (string caption, string primary, string secondary, string close, ContentDialogButton focus)? dialog = str switch
                        {
                            "1" => ("Restart required", "Restart now", null, "Later", ContentDialogButton.Primary),
                            "2" => ("Restart required", "Restart now", null, "Close", ContentDialogButton.Close),
                            "3" => ("Parameter", string.Empty, null, "Close", ContentDialogButton.Primary),
                            "4" => ("Content", "Ok", "No", "Cancel", ContentDialogButton.Primary),
                            "5" => ("Shut down?", "Shut down", null, "Cancel", ContentDialogButton.Close),
                            "6" => ("Shutting down", "Shut down now", null, null, ContentDialogButton.Primary),
                            "7" => ("Content", "Ok", "No", null, ContentDialogButton.Primary),
                            "8" => ("Owned content", "Ok", "No", "Cancel", ContentDialogButton.Primary),
                            "9" => ("Owned, shutting down", "Shut down now", null, null, ContentDialogButton.Primary),
                            "0" => ("Custom title bar", "Ok", null, "Cancel", ContentDialogButton.Primary),
                            _ => null,
                        };

                        if(dialog is { } d)
                        {
                            _ = this.context.DialogService.ContentDialog(d.caption, this.LirumLarum, null, d.primary, d.secondary, d.close, d.focus);
                        }
                    }),
                    canExecute: null
                );
        }
    }
#endif

#if OTHER_VERSION // the other version of this command, on members that stand nowhere; the built one follows
    public IRelayCommand<object> ScreenRecordingCommand
    {
        get
        {
            return Command.Sync<object>
            (
                execute: FuncConvert.FromAction<object>(_ =>
                {
                    // False records the whole window rather than the chrome alone.
                    var captureChromeOnly = false;
                    global::Vallavan.Prism.ViewModel.Controls.SpectorWindow.Enact(context.MainWindow, app: context, captureChromeOnly:captureChromeOnly);
                }),
                canExecute: null
            );
        }
    }
#else
    public IRelayCommand<object> ScreenRecordingCommand
    {
        get
        {
            return Command.Sync<object>
            (
                execute: FuncConvert.FromAction<object>(_ =>
                {
                    // False records the whole window rather than the chrome alone.
                    var captureChromeOnly = false;
                    global::Vallavan.Prism.ViewModel.Controls.SpectorWindow.Enact(context.WindowService.GetWindow(PrismWindowKind.Main), app: context, captureChromeOnly:captureChromeOnly);
                }),
                canExecute: null
            );
        }
    }
#endif

#if OTHER_VERSION // the other version of this command, on members that stand nowhere; the built one follows
    public IRelayCommand<object> OpenTelemetryConsentCommand
    {
        get
        {
            return Command.Developer<object>
            (
                execute: FuncConvert.FromAction<object>(_ =>
                {
                    var fallbackUri = "device://open/cache";
                    var rawPath = this.context.GetProductWorkFilePathTo(
                        kind: PackageRootPath.LocalAppData(global::Vallavan.Prism.ViewModel.Prism.PrismOrganization.LocalAppCacheDirectory(this.context.ApplicationFolder)),
                        expression: "telemetry-consent-request-1.md",
                        location: global::Vallavan.Prism.ViewModel.Prism.Location(fallbackUri.ToApplicationPath())
                        );
                    var path = this.context.DialogService.NormalizeUserPath(rawPath);

                    // When consent is null or false, the stored consent entry is reset to an empty
                    // nullable and its timestamp cleared; a recorded true is kept as is.
                    var properties = this.context.SharedSettings.properties.TelemetryConsent switch
                    {
                        null or false =>
                            this.context.SharedSettings.properties with
                                {
                                    BeyondNotUsedProperties =
                                        this.context.SharedSettings.properties.BeyondNotUsedProperties.SetItem("TelemetryConsent", new bool?()),
                                    TelemetryConsentTimestamp = null
                                },
                        _ =>
                            this.context.SharedSettings.properties
                    };
                    this.context.SharedSettings.properties = properties;
                    // Saved with force so the reset reaches disk before the consent document is
                    // opened.
                    this.context.SharedSettings.Save(force: true);

                    var model = this.context.TelemetryConsentModel;
                    // The consent model may be absent; when present it is reset so the dialog
                    // treats consent as not yet seen or decided.
                    if(model is not null)
                    {
                        model.HasViewed = false;
                        model.HasCompletedDialog = false;
                        model.DialogResult = PrismDialogResult.None;
                        model.Decision = TelemetryConsentRecorded.NoConsentRecordedOnDisk.Instance;
                    }

                    this.context.DialogService.OpenProcessAsync(path);
                }),
                canExecute: null
            );
        }
    }
#else
    public IRelayCommand<object> OpenTelemetryConsentCommand
    {
        get
        {
            return Command.Developer<object>(new global::Vallavan.Prism.ViewModel.Container.AskTelemetryConsentHandler(this), null);
        }
    }
#endif

#if OTHER_VERSION // the other version of this command, on members that stand nowhere; the built one follows
    public IRelayCommand<System.Windows.ThemeMode> ThemeModeCommand
    {
        get
        {
            return Command.Developer<System.Windows.ThemeMode>
            (
                execute: FuncConvert.FromAction<System.Windows.ThemeMode>(value =>
                {
                    this.context.SetTheme(value);
                    global::Vallavan.Prism.ViewModel.Prism.ThemeManager.SetRequestedTheme(value);
                }),
                canExecute: null
            );
        }
    }
#else
    public IRelayCommand<System.Windows.ThemeMode> ThemeModeCommand
    {
        get
        {
            return Command.Developer<System.Windows.ThemeMode>(global::Vallavan.Prism.ViewModel.Container.SwitchApplicationThemeModeHandler.Instance, null);
        }
    }
#endif

    public IRelayCommand<object> RestartCommand
    {
        get
        {
            return Command.Developer<object>
            (
                execute: FuncConvert.FromAction<object>(_ => this.context.Shutdown(FSharpOption<bool>.Some(true))),
                canExecute: null
            );
        }
    }

    public IRelayCommand<object> ClearTelemetryConsentSettingCommand
    {
        get
        {
            return Command.Developer<object>
            (
                execute: FuncConvert.FromAction<object>(_ => this.context.ClearTelemetryConsent()),
                canExecute: null
            );
        }
    }

    public IRelayCommand<object> ClearIsInitialTelemetryPingSentSettingCommand
    {
        get
        {
            return Command.Developer<object>
            (
                execute: FuncConvert.FromAction<object>(_ => this.context.ClearIsInitialTelemetryPingSentSetting()),
                canExecute: null
            );
        }
    }

    public IRelayCommand<object> ClearHasShownDocumentationTipSettingCommand
    {
        get
        {
            return Command.Developer<object>
            (
                execute: FuncConvert.FromAction<object>(_ => this.context.ClearHasShownDocumentationTipSetting()),
                canExecute: null
            );
        }
    }

    public IRelayCommand<object> ClearHasCheckedForMsiSettingCommand
    {
        get
        {
            return Command.Developer<object>
            (
                execute: FuncConvert.FromAction<object>(_ => this.context.ClearHasCheckedForMsiSetting()),
                canExecute: null
            );
        }
    }

    public IAsyncRelayCommand<object> ExceptionCommand
    {
        get
        {
            return Command.DeveloperAsync<object>(MainClosures.ThrowTestExceptionCommand.Instance, null);
        }
    }

    /// <summary>
    /// Disposal is delegated to the usage tracker; its follow-up step disposes the open workspaces,
    /// the operation subscription and the cleanup queue.
    /// </summary>
    ValueTask IAsyncDisposable.DisposeAsync() =>
        usage.DisposeAsync(
            next: new MainClosures.DisposeMainWindowCleanup(this));

    #region Messaging

    /// <summary>
    /// License changes may arrive off the UI thread, so the update is marshalled onto it: the
    /// license status view model, the trial command and its visibility, the developer flag, and a
    /// notice when the license expires soon.
    /// </summary>
    void IRecipient<LicenseChangedMessage>.Receive(LicenseChangedMessage message) =>
        UIThread.Safe<Unit>(new MainClosures.deu { @this = this }, null);

    #endregion

    #region IAppShell

    System.Windows.Input.ICommand IAppShell.OpenLogCommand => this.OpenLogCommand;
    System.Windows.Input.ICommand IAppShell.OpenInMemoryLogCommand => this.OpenInMemoryLogCommand;
    System.Windows.Input.ICommand IAppShell.OpenInMemoryLogSinceEventCommand => this.OpenInMemoryLogSinceEventCommand;
    System.Windows.Input.ICommand IAppShell.WipeLogFileCommand => this.WipeLogFileCommand;
    System.Windows.Input.ICommand IAppShell.SetLogLevelCommand => this.SetLogLevelCommand;
    bool IAppShell.IsLogLevelInformation => IsLogLevelInformation;
    bool IAppShell.IsLogLevelDebug => IsLogLevelDebug;
    bool IAppShell.IsLogLevelVerbose => IsLogLevelVerbose;
    System.Windows.Input.ICommand IAppShell.FeedbackDialogCommand => this.FeedbackDialogCommand;
    System.Windows.Input.ICommand IAppShell.BrowseLearnCommand => this.BrowseLearnCommand;
    System.Windows.Input.ICommand IAppShell.VersionCheckCommand => this.VersionCheckCommand;
    System.Windows.Input.ICommand IAppShell.ActivateLicenseCommand => this.ActivateLicenseCommand;
    System.Windows.Input.ICommand IAppShell.ScreenRecordingCommand => this.ScreenRecordingCommand;
    System.Windows.Input.ICommand IAppShell.GarbageCollectCommand => this.GarbageCollectCommand;
    System.Windows.Input.ICommand IAppShell.LogResourceMetricsSnapshotCommand => this.LogResourceMetricsSnapshotCommand;
    LicenseStatusViewModel IAppShell.LicenseStatus => this.LicenseStatus;
    SettingsViewModel IAppShell.GetSettingsViewModel() => this.GetSettingsViewModel();

    #endregion

}
