/*
 * Acts as the application's central service: it holds the main window view model, the open
 * workspaces, the license status and one MCP host slot for each workspace source reference. The
 * public interface members are thin entry points that wrap private core methods in deferred F#
 * async computations, pass UI work through UIThread.Safe, or read a stored field. The Initialize*
 * methods start the background pieces: license watching, version checks, telemetry, the automation
 * channel and cleanup operations. Most of them push their teardown onto serviceCleanup under a
 * PrismServiceTag. The New factory registers the instance with the application messenger so the
 * IRecipient handlers receive settings, license and recent-item messages.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Reactive.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Threading;
using CommunityToolkit.Mvvm.Messaging;
using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Control;
using Microsoft.FSharp.Core;
using Nito.AsyncEx;
using Serilog;
using Vallavan.Basis;
using Vallavan.Basis.Cleanup;
using Vallavan.FileSystem;
using Vallavan.Graph;
using Vallavan.Index.Symbol;
using Vallavan.License;
using Vallavan.Prism.Mvvm.Interfaces;
using Vallavan.Prism.Mvvm.Messaging;
using Vallavan.Prism.Mvvm.Messaging.Messages;
using Vallavan.Prism.Mvvm.ViewModels.Notification;
using Vallavan.Prism.Mvvm.ViewModels.Operation;
using Vallavan.Prism.Mvvm.ViewModels.Windows;
using Vallavan.Prism.ViewModel;
using Vallavan.Prism.WorkspaceSession;
using Vallavan.Services.FeatureTelemetry;
using Vallavan.Services.ModelContextProtocol;
using Vallavan.Services.ModelContextProtocol.Tools;
using Vallavan.Workspace;

namespace Vallavan.Prism;

[Serializable]
[Sealed]
public sealed partial class PrismService : IPrismService, IRecipient<RemoveAllRecentItemsMessage>, IRecipient<RemoveRecentItemMessage>, IRecipient<FeedbackRequestMessage>, IRecipient<SiteEnvironmentSettingChangedMessage>, IRecipient<CodeFontSettingChangedMessage>, IRecipient<LicenseChangedMessage>, ILicenseService, IFeatureTelemetryContext, IAsyncDisposable
{
    /// <summary>
    /// Static trace channel typed to this service, shared by all instances.
    /// </summary>
    internal static Trace<PrismService> trace;

    /// <summary>
    /// Builds the service and registers it with PrismMessenger.Application, so the IRecipient
    /// Receive methods start getting messages as soon as the instance exists.
    /// </summary>
    public static PrismService New(
        PrismLicenseStatus licenseStatus,
        IWindowService windowService,
        Mvvm.ViewModels.Windows.IDialogService dialogService,
        ICodeGraphServiceSupervisor graphServiceSupervisor,
        LocalApplicationDataMirror localApplicationDataMirror,
        IFileProvider packageCacheFileProvider,
        IPackageCacheAgent packageCacheAgent,
        FilePath packageCacheAgentPath,
        Synchronicity loading,
        FeatureDashboardViewModel featureDashboard,
        Vallavan.Prism.BcService.BcServiceClient.Context bcClientService,
        ILogger logger,
        LogService logService
    )
    {
        var result =
            new PrismService(
                licenseStatus,
                windowService, dialogService, 
                graphServiceSupervisor, localApplicationDataMirror,
                packageCacheFileProvider, packageCacheAgent, packageCacheAgentPath,
                loading,
                featureDashboard, bcClientService,
                logger, logService);
        // Registration happens after construction so the messenger never sees a half-built
        // recipient. Without it, settings, license and recent-item messages would not reach this
        // instance.
        PrismMessenger.Application.Register(result);
        return result;
    }

    /// <summary>
    /// Resolves windows by PrismWindowKind for the license refresh, the progress dialog and the
    /// icon design dialog.
    /// </summary>
    internal IWindowService windowService;
    /// <summary>
    /// Returned as IPrismService.PackageCachePath.
    /// </summary>
    internal FilePath packageCacheAgentPath;
    internal IPackageCacheAgent packageCacheAgent;
    internal LogService logService;

    internal LocalApplicationDataMirror localApplicationDataMirror;

    internal Synchronicity loading;

    internal ICodeGraphServiceSupervisor graphServiceSupervisor;

    internal FeatureDashboardViewModel featureDashboard;

    internal Mvvm.ViewModels.Windows.IDialogService dialogService;

    internal Vallavan.Prism.BcService.BcServiceClient.Context bcClientService;

    /// <summary>
    /// Usage tracker that drives asynchronous disposal; DisposeAsync passes disposeServiceAsync to
    /// it as the teardown step.
    /// </summary>
    internal ResourceTracker<PrismService> usage;

    /// <summary>
    /// Lock object for this instance.
    /// </summary>
    internal Lock gate;

    internal ILogger logger;

    /// <summary>
    /// Tagged cleanup queue. The license refresh, the automation channel and the metadata manager
    /// shutdown each push their teardown under their own tag.
    /// </summary>
    internal CleanupQueue<PrismServiceTag> serviceCleanup;

    /// <summary>
    /// Its token is handed to the documentation tip and to the version check schedule.
    /// </summary>
    internal CancellationTokenSource serviceCancellationTokenSource;

    internal PrismMessenger messenger;

    /// <summary>
    /// Flag consulted during shutdown.
    /// </summary>
    internal bool forceShutdown;

    /// <summary>
    /// Exposed read-only through IPrismService.IsClosing.
    /// </summary>
    internal bool isClosing;
    
    /// <summary>
    /// MCP host, graph service provider and workspace provider registered for each workspace source reference.
    /// </summary>
    internal Dictionary<WorkspaceSourceRef, Tuple<IMcpHostService, McpGraphServiceProvider, McpWorkspaceProvider>>
        mcpSlots;

    /// <summary>
    /// Replaced wholesale by UpdateLicenseStatus (a fresh Load) and by LicenseChangedMessage (the
    /// current status). Readers always see one complete status object.
    /// </summary>
    internal PrismLicenseStatus licenseStatus;

    /// <summary>
    /// F# option; None is represented as null. The WorkspaceMetadataManager property reads .Value,
    /// so it requires Some.
    /// </summary>
    internal FSharpOption<WorkspaceMetadataManager> workspaceMetadataManager;

    /// <summary>
    /// Immutable F# list of open workspaces. Readers copy the field once and search that copy.
    /// </summary>
    internal FSharpList<IMemorySafeWorkspaceService>
        workspaces;

    /// <summary>
    /// Async-compatible mutual exclusion from Nito.AsyncEx, so an await can happen while the lock
    /// is held.
    /// </summary>
    internal AsyncLock
        workspaceLoading;

    internal MainWindowViewModel viewModel;

    /// <summary>
    /// Read lazily by the MCP update check source closure, so each host sees the latest value
    /// rather than the one at slot creation.
    /// </summary>
    internal ProductVersionStatus productVersionStatus;

    internal Task versionCheck;

    internal FeatureTelemetryCollector telemetryCollector;

    /// <summary>
    /// Subscribes for the lifetime of the LicenseManager singleton. This handler is not added to
    /// serviceCleanup.
    /// </summary>
    internal void InitializeLicenseStatusChangedHandler()
    {
        LicenseManager licenseManager = LicenseManager.Instance;
        licenseManager.LicenseStatusChanged += (sender, args) => onLicenseStatusChanged();
    }

    /// <summary>
    /// Rechecks the license in three ways: when the license file is created or changed, on a
    /// one-minute timer, and whenever the main window is activated.
    /// </summary>
    internal void InitializeLicenseRefresh()
    {
        FSharpFunc<Unit, Unit> onLicenseFileCreate = FuncConvert.FromAction(() => onLicenseFileChanged());
        var licenseFileWatcher = new LicenseFileWatcher(LicenseManager.Instance.LicenseFilePath, onLicenseFileCreate, logger);
        // Background priority keeps the expiry check behind input and rendering work on the
        // dispatcher. The tick runs on the UI thread that created the timer.
        var licenseCheckForExpirationTimer = new DispatcherTimer(DispatcherPriority.Background);
        licenseCheckForExpirationTimer.Interval = TimeSpan.FromMinutes(1d);
        licenseCheckForExpirationTimer.Tick += (sender, args) => onLicenseTimerTick();
        licenseCheckForExpirationTimer.Start();
        var mainWindow = windowService.GetWindow(PrismWindowKind.Main);
        mainWindow.Activated += (sender, args) => onMainWindowActivated();
        
        // The timer stop and the watcher disposal are both queued under the LicenseRefresh tag, so
        // they are torn down together.
        var cleanup = serviceCleanup.WithTag(PrismServiceTag.LicenseRefresh);
        
        CleanupQueueExtensions.pushAction(cleanup,
            FuncConvert.FromAction(() => licenseCheckForExpirationTimer.Stop()));
        
        CleanupQueueExtensions.pushDisposable(cleanup, licenseFileWatcher);
        
        LicenseExpirationWatch.subscribe(this, null);
    }

    /// <summary>
    /// Starts the remoting server as a tracked operation in the view model's operation list. The
    /// developer-feature flag is passed to StartOperation.
    /// </summary>
    internal void InitializeRemotingServer()
    {
        var onActionAccepted = FuncConvert.FromFunc<OperationViewModel, FSharpAsync<Unit>>(startRemotingServerAsync);
        OperationViewModel operation = OperationsViewModelMapExtensions.StartOperation(viewModel.Operations, onActionAccepted, logger, null, null, FSharpOption<bool>.Some(((IPrismService)this).HasDeveloperFeature));
        // Cancellation is turned off right after the operation is started.
        operation.AllowCancel = false;
    }

    internal void InitializeAutomationChannel()
    {
        // The handle returned by start is queued as a disposable, so cleaning up the
        // AutomationChannel tag stops the channel.
        CleanupQueueExtensions.pushDisposable(serviceCleanup.WithTag(PrismServiceTag.AutomationChannel), AutomationChannelServer.start(this, logger));
    }

    internal void InitializeCleanGraphTempDir()
    {
        var action = FuncConvert.FromFunc<OperationViewModel, FSharpAsync<Unit>>(cleanGraphTempDirAsync);
        OperationViewModel operation = OperationsViewModelMapExtensions.StartOperation(viewModel.Operations, action, logger, null, null, FSharpOption<bool>.Some(((IPrismService)this).HasDeveloperFeature));
        operation.AllowCancel = false;
    }

    /// <summary>
    /// Delay defers the call to requestTelemetryConsentAsync until the computation runs. Start then
    /// runs it on the thread pool without waiting.
    /// </summary>
    internal void InitializeTelemetryConsent()
    {
        var computation = ExtraTopLevelOperators.DefaultAsyncBuilder.Delay<Unit>(FuncConvert.FromFunc(() => requestTelemetryConsentAsync()));
        FSharpAsync.Start(computation, null);
    }

    internal void InitializeTelemetry()
    {
        var computation = ExtraTopLevelOperators.DefaultAsyncBuilder.Delay<Unit>(FuncConvert.FromFunc(() => startTelemetryAsync()));
        FSharpAsync.Start(computation, null);
    }

    /// <summary>
    /// Runs only until the settings record that the tip has been shown. The task is started and not
    /// awaited, and it observes the service cancellation token.
    /// </summary>
    public void InitializeDocumentationTip()
    {
        if (!PrismSettings.Instance.HasShownDocumentationTip)
        {
            CancellationToken cancellationToken = serviceCancellationTokenSource.Token;
            Task<Unit> documentationTip = showDocumentationTipAsync(cancellationToken);
        }
    }

    /// <summary>
    /// runAsync yields a function of a CancellationToken. Invoking it with the service token starts
    /// the schedule, which calls checkProductVersionAsync each time it triggers. The method returns
    /// without awaiting the resulting task.
    /// </summary>
    internal void InitializeVersionCheckSchedule()
    {
        FSharpFunc<Unit, Task> trigger = FuncConvert.FromFunc(() => checkProductVersionAsync());
        Task<Unit> schedule = VersionCheckSchedule.runAsync(
            TimeProvider.System,
            logger,
            trigger
        ).Invoke(serviceCancellationTokenSource.Token);
    }

    public MainWindowViewModel ViewModel
    {
        get
        {
            return this.viewModel;
        }
    }

    /// <summary>
    /// Reads the developer flag once, before starting the license check operation, and passes that
    /// snapshot to StartOperation.
    /// </summary>
    internal void InitializeLicenseCheck()
    {
        var hasDeveloperFeature = ((IPrismService)this).HasDeveloperFeature;
        var check = FuncConvert.FromFunc<OperationViewModel, FSharpAsync<Unit>>(checkLicenseAsync);
        OperationViewModel operation = OperationsViewModelMapExtensions.StartOperation(viewModel.Operations, check, logger, null, null, FSharpOption<bool>.Some(hasDeveloperFeature));
        operation.AllowCancel = false;
    }

    /// <summary>
    /// Queues the metadata manager shutdown as an async cleanup item under the
    /// WorkspaceMetadataManager tag. It is deferred by Delay, so nothing runs until the queue
    /// executes it.
    /// </summary>
    internal void InitializeSessionManagerShutdownHandler()
    {
        CleanupQueueExtensions.pushAsync(serviceCleanup.WithTag(PrismServiceTag.WorkspaceMetadataManager), ExtraTopLevelOperators.DefaultAsyncBuilder.Delay<Unit>(FuncConvert.FromFunc(() => shutdownWorkspaceMetadataManagerAsync())));
    }

    internal void InitializeRemoveAbandonedTempPackageCacheDirectories()
    {
        var action = FuncConvert.FromFunc<OperationViewModel, FSharpAsync<Unit>>(removeAbandonedTempPackageCacheDirectoriesAsync);
        OperationViewModel operation = OperationsViewModelMapExtensions.StartOperation(viewModel.Operations, action, logger, null, null, FSharpOption<bool>.Some(((IPrismService)this).HasDeveloperFeature));
        operation.AllowCancel = false;
    }

    /// <summary>
    /// Nothing runs at call time except starting the stopwatch. Its elapsed time therefore includes
    /// any delay before the returned async is started. The counter is an F# ref cell starting at 0,
    /// shared by reference with initializeServicesAsync so progress updates accumulate across
    /// steps.
    /// </summary>
    public FSharpAsync<Unit> InitializeAsync(ICompleteProgress<string> progress)
    {
        // Switches back to the UI thread at ApplicationIdle priority, after pending input and
        // rendering.
        var switchToUIThread = ThreadingExtensions.SwitchToUIThread(DispatcherPriority.ApplicationIdle);
        FSharpRef<int>
            initializeIndexProgressCounter = new FSharpRef<int>(0);
        var stopWatch = Stopwatch.StartNew();
        var initialization = ExtraTopLevelOperators.DefaultAsyncBuilder.Delay<Unit>(FuncConvert.FromFunc(() => initializeServicesAsync(progress, switchToUIThread, initializeIndexProgressCounter, stopWatch)));
        // The outer computation receives the inner one unstarted, so runInitializationAsync
        // decides when it runs and can measure it with the same stopwatch.
        return ExtraTopLevelOperators.DefaultAsyncBuilder.Delay<Unit>(FuncConvert.FromFunc(() => runInitializationAsync(stopWatch, initialization)));
    }

    /// <summary>
    /// Returns None (null) when no workspace matches. Copying the field to a local means the search
    /// runs over a single version of the list even if the field is replaced meanwhile.
    /// </summary>
    internal FSharpOption<IMemorySafeWorkspaceService> TryFindWorkspace(WorkspaceSourceRef sourceRef)
    {
        var workspaces = this.workspaces;
        return SeqModule.TryFind(FuncConvert.FromFunc<IMemorySafeWorkspaceService, bool>(workspace => hasSourceRef(sourceRef, workspace)), (IEnumerable<IMemorySafeWorkspaceService>)workspaces);
    }

    /// <summary>
    /// Delay makes the returned value reusable: each run calls startupWorkspaceCoreAsync afresh.
    /// </summary>
    internal FSharpAsync<Unit> StartupWorkspaceAsync(WorkspaceSourceRef workspaceSourceRef, [OptionalArgument] FSharpOption<WorkspaceOpenAction> openAction)
    {
        return ExtraTopLevelOperators.DefaultAsyncBuilder.Delay<Unit>(FuncConvert.FromFunc(() => startupWorkspaceCoreAsync(workspaceSourceRef, openAction)));
    }

    ValueTask IAsyncDisposable.DisposeAsync()
    {
        return this.usage.DisposeAsync(FuncConvert.FromFunc(() => disposeServiceAsync()), null);
    }
    
    /// <summary>
    /// Keyed by source reference. On a repeat call with the same key, the existing host and graph
    /// provider are returned. Only the snapshot symbols and advisories are refreshed, so connected
    /// MCP clients keep the same host. The workspace provider stays inside the dictionary slot and
    /// is not returned.
    /// </summary>
    internal Tuple<IMcpHostService, McpGraphServiceProvider> getOrCreateMcpSlot(WorkspaceSourceRef sourceRef, WorkspaceSymbolIndex symbols, FSharpList<NestedProjectAdvisory> nestedProjectAdvisories)
    {
        if (mcpSlots.TryGetValue(sourceRef, out Tuple<IMcpHostService, McpGraphServiceProvider, McpWorkspaceProvider> slot))
        {
            McpWorkspaceProvider existingWorkspaceProvider = slot.Item3;
            IMcpHostService existingHost = slot.Item1;
            McpGraphServiceProvider existingProvider = slot.Item2;

            // When the same source ref is reopened, refresh the symbols and
            // nested project advisories without restarting MCP.
            McpStartupReadiness.hostWorkspaceOpened(existingWorkspaceProvider, symbols);
            existingWorkspaceProvider.SetNestedProjectAdvisories(nestedProjectAdvisories);
            return new Tuple<IMcpHostService, McpGraphServiceProvider>(existingHost, existingProvider);
        }

        // First open of this source reference: the snapshot starts from the supplied symbols, and
        // its second argument is null.
        var graphProvider = new Vallavan.Services.ModelContextProtocol.Tools.McpGraphServiceProvider();
        var snapshot = new Vallavan.Services.ModelContextProtocol.Tools.WorkspaceSnapshot(symbols, null);
        var workspaceProvider = new Vallavan.Services.ModelContextProtocol.Tools.McpWorkspaceProvider(snapshot);
        workspaceProvider.SetNestedProjectAdvisories(nestedProjectAdvisories);

        // The reloader captures this slot's source reference and both providers, so a reload
        // rebuilds into the same provider instances.
        workspaceProvider.Reloader = FSharpOption<FSharpFunc<Unit, FSharpAsync<FSharpResult<WorkspaceSnapshot, string>>>>.Some(
            FuncConvert.FromFunc(() => reloadWorkspaceAsync(sourceRef, graphProvider, workspaceProvider)));

        var updateCheckSource = new Vallavan.Services.ModelContextProtocol.Tools.McpUpdateCheckSource(FuncConvert.FromFunc(() => productVersionStatus));
        var host = McpHostService.New(workspaceProvider, graphProvider, new Vallavan.Services.ModelContextProtocol.Tools.McpLicenseProvider(), updateCheckSource, logger);
        // Stored before returning, so a second call with the same key takes the reuse branch
        // above.
        mcpSlots[sourceRef] = new Tuple<IMcpHostService, McpGraphServiceProvider, McpWorkspaceProvider>(host, graphProvider, workspaceProvider);
        return new Tuple<IMcpHostService, McpGraphServiceProvider>(host, graphProvider);
    }
    
    /// <summary>
    /// Unlike TryFindWorkspace, SeqModule.Find throws KeyNotFoundException when no workspace has
    /// the id. Callers must only pass ids of open workspaces.
    /// </summary>
    internal IMemorySafeWorkspaceService getWorkspace(WorkspaceId workspaceId)
    {
        FSharpList<IMemorySafeWorkspaceService> workspaces = this.workspaces;
        return SeqModule.Find(FuncConvert.FromFunc<IMemorySafeWorkspaceService, bool>(workspace => hasWorkspaceId(workspaceId, workspace)), (IEnumerable<IMemorySafeWorkspaceService>)workspaces);
    }

    string IFeatureTelemetryContext.LicenseMachineCode
    {
        get
        {
            return LicenseManager.Instance.GetLocalMachineCode();
        }
    }

    FSharpValueOption<string> IFeatureTelemetryContext.LicenseHash
    {
        get
        {
            // The F# option uses null for None, so the null check maps it to ValueNone.
            FSharpOption<string> match = licenseStatus.TryGetLicenseHash;
            if (match == null)
            {
                return FSharpValueOption<string>.ValueNone;
            }

            string t = match.Value;
            return FSharpValueOption<string>.NewValueSome(t);
        }
    }

    string IFeatureTelemetryContext.LicenseProfile
    {
        get
        {
            return licenseStatus.ActiveApplicationProfile.Name;
        }
    }

    bool IFeatureTelemetryContext.IsTelemetryAllowed
    {
        get
        {
            return PrismSettings.Instance.AllowTelemetry;
        }
    }

    /// <summary>
    /// Turns telemetry off in the persisted settings as well as in memory, so the choice survives a
    /// restart.
    /// </summary>
    void IFeatureTelemetryContext.ServerDisableTelemetry()
    {
        PrismSettings.Instance.AllowTelemetry = false;
        PrismSettings.Instance.Save();
        logger.Information("Telemetry disabled due to service response");
    }

    /// <summary>
    /// The sequence is lazy, so symbolsOf runs only for the first workspace whose id matches. Later
    /// matches are never mapped.
    /// </summary>
    FSharpValueOption<WorkspaceSymbolIndex> IFeatureTelemetryContext.TryFindSymbols(WorkspaceId id)
    {
        FSharpOption<WorkspaceSymbolIndex> match = SeqModule.TryHead<WorkspaceSymbolIndex>(SeqModule.Map(FuncConvert.FromFunc<IMemorySafeWorkspaceService, WorkspaceSymbolIndex>(symbolsOf), SeqModule.Filter(FuncConvert.FromFunc<IMemorySafeWorkspaceService, bool>(workspace => hasWorkspaceId(id, workspace)), (IEnumerable<IMemorySafeWorkspaceService>)workspaces)));
        if (match == null)
        {
            return FSharpValueOption<WorkspaceSymbolIndex>.ValueNone;
        }

        WorkspaceSymbolIndex t = match.Value;
        return FSharpValueOption<WorkspaceSymbolIndex>.NewValueSome(t);
    }

    FSharpValueOption<WorkspaceSourceRef> IFeatureTelemetryContext.TryFindSourceRef(WorkspaceId id)
    {
        FSharpOption<WorkspaceSourceRef> match = SeqModule.TryHead<WorkspaceSourceRef>(SeqModule.Map(FuncConvert.FromFunc<IMemorySafeWorkspaceService, WorkspaceSourceRef>(sourceRefOf), SeqModule.Filter(FuncConvert.FromFunc<IMemorySafeWorkspaceService, bool>(workspace => hasWorkspaceId(id, workspace)), (IEnumerable<IMemorySafeWorkspaceService>)workspaces)));
        if (match == null)
        {
            return FSharpValueOption<WorkspaceSourceRef>.ValueNone;
        }

        WorkspaceSourceRef t = match.Value;
        return FSharpValueOption<WorkspaceSourceRef>.NewValueSome(t);
    }

    PrismLicenseStatus ILicenseService.LicenseStatus
    {
        get
        {
            return licenseStatus;
        }
    }

    /// <summary>
    /// Reloads from LicenseManager, unlike the LicenseChangedMessage handler, which takes
    /// CurrentLicenseStatus without reloading.
    /// </summary>
    void ILicenseService.UpdateLicenseStatus()
    {
        licenseStatus = LicenseManager.Instance.Load();
    }

    PrismApplicationProfile ILicenseService.ActiveProfile
    {
        get
        {
            return licenseStatus.ActiveApplicationProfile;
        }
    }

    bool ILicenseService.HasDeveloperFeature
    {
        get
        {
            return licenseStatus.ActiveApplicationProfile.HasDeveloperFeatures;
        }
    }

    bool ILicenseService.IsEnabled(PrismFeature feature)
    {
        return LicenseManager.Instance.IsEnabled(feature);
    }
    void ILicenseService.Assert(PrismFeature feature)
    {
        LicenseManager.Instance.Assert(feature);
    }
    PrismLicenseStatus ILicenseService.CheckLicense(string licenseCode)
    {
        return LicenseManager.Instance.Check(licenseCode);
    }
    void ILicenseService.SaveLicense(string licenseCode)
    {
        LicenseManager.Instance.Save(licenseCode);
    }
    void ILicenseService.RemoveLicense()
    {
        LicenseManager.Instance.Save("");
    }
    FSharpList<string> ILicenseService.PreviousLicenseCodes
    {
        get
        {
            return LicenseManager.Instance.PreviousLicenseCodes;
        }
    }
    PrismLicenseStatus ILicenseService.LoadLicense()
    {
        return LicenseManager.Instance.Load();
    }
    string ILicenseService.GetLocalMachineCode()
    {
        return LicenseManager.Instance.GetLocalMachineCode();
    }

    /// <summary>
    /// Each read builds a new F# event wrapper. Add and remove go straight to the singleton's
    /// LicenseStatusChanged, so subscribing through one wrapper and unsubscribing through another
    /// still reaches the same event. The third function adapts a curried F# callback (sender, then
    /// args) into a delegate.
    /// </summary>
    IEvent<FSharpHandler<Unit>, Unit> ILicenseService.LicenseStatusChanged
    {
        get
        {
            var service = LicenseManager.Instance;
            return Microsoft.FSharp.Core.CompilerServices.RuntimeHelpers.CreateEvent<FSharpHandler<Unit>, Unit>(
                FuncConvert.FromAction<FSharpHandler<Unit>>(handler => service.LicenseStatusChanged += handler),
                FuncConvert.FromAction<FSharpHandler<Unit>>(handler => service.LicenseStatusChanged -= handler),
                FuncConvert.FromFunc<FSharpFunc<object, FSharpFunc<Unit, Unit>>, FSharpHandler<Unit>>(callback => (sender, args) => callback.Invoke(sender).Invoke(args)));
        }
    }


    /// <summary>
    /// The startup flag is passed through; ApplySettings calls this with false.
    /// </summary>
    public void ApplySettingsContextually(bool startup)
    {
        UIThread.Safe<Unit>(FuncConvert.FromAction(() => applySettingsNow(startup)), null);
    }
    
    public IPrismService Context
    {
        get
        {
            return this;
        }
    }

    FSharpAsync<Unit> IPrismService.NavigateToAsync(Uri workspaceUri, Uri fileUri, int offset)
    {
        // Goes through Context (this instance) and drops the bool that says whether navigation
        // succeeded.
        return FSharpAsync.Ignore<bool>(this.Context.TryNavigateToAsync(workspaceUri, fileUri, offset));
    }

    FSharpAsync<bool> IPrismService.TryNavigateToAsync(Uri workspaceUri, Uri fileUri, int offset)
    {
        return ExtraTopLevelOperators.DefaultAsyncBuilder.Delay<bool>(FuncConvert.FromFunc(() => tryNavigateToCoreAsync(workspaceUri, fileUri, offset)));
    }

    FSharpAsync<FSharpResult<Unit, Unit>> IPrismService.DownloadSymbolFilesAsync(WorkspaceSourceRef sourceRef, Vallavan.Prism.BcService.BcServiceInfo.ServiceInfo serviceInfo, Vallavan.Prism.BcService.BcServiceInfo.Credentials credentials)
    {
        return ExtraTopLevelOperators.DefaultAsyncBuilder.Delay<FSharpResult<Unit, Unit>>(FuncConvert.FromFunc(() => downloadSymbolFilesCoreAsync(sourceRef, serviceInfo, credentials)));
    }

    FSharpAsync<Unit> IPrismService.CloseWorkspaceAsync(Uri workspaceUri)
    {
        return ExtraTopLevelOperators.DefaultAsyncBuilder.Delay<Unit>(FuncConvert.FromFunc(() => closeWorkspaceCoreAsync(workspaceUri)));
    }
    FSharpAsync<Unit> IPrismService.OpenWorkspaceAsync(WorkspaceSourceRef workspaceSourceRef, [OptionalArgument] FSharpOption<WorkspaceOpenAction> openAction)
    {
        return ExtraTopLevelOperators.DefaultAsyncBuilder.Delay<Unit>(FuncConvert.FromFunc(() => openWorkspaceCoreAsync(workspaceSourceRef, openAction)));
    }

    /// <summary>
    /// Passes 8 to scheduleGC.
    /// </summary>
    void IPrismService.GC()
    {
        this.scheduleGC(8);
    }

    void IPrismService.OpenWorkspaceFileDialog()
    {
        UIThread.Safe<Unit>(FuncConvert.FromAction(() => showOpenWorkspaceFileDialog()), null);
    }

    void IPrismService.OpenWorkspaceDialog()
    {
        UIThread.Safe<Unit>(FuncConvert.FromAction(() => showOpenWorkspaceDialog()), null);
    }

    void IPrismService.OpenPackageFileDialog()
    {
        UIThread.Safe<Unit>(FuncConvert.FromAction(() => showOpenPackageFileDialog()), null);
    }

    FSharpAsync<Unit> IPrismService.OpenFromBcDialogAsync()
    {
        return ExtraTopLevelOperators.DefaultAsyncBuilder.Delay<Unit>(FuncConvert.FromFunc(() => openFromBcDialogCoreAsync()));
    }

    /// <summary>
    /// Lets the user choose a symbol reference JSON file and splits its objects into separate files
    /// beside it. Progress is shown in a non-modal dialog. A null FileInfo means the dialog was
    /// dismissed, and the method returns without doing anything.
    /// </summary>
    void IPrismService.PartitionSymbolReferenceFile()
    {
        FileInfo fileInfo = dialogService.OpenFileDialog("Select symbol reference file.", ".json", "Symbol reference (.json)|*.json", null);
        if (fileInfo == null)
        {
            return;
        }

        FilePath filePath = FilePath.New(new string[]
        {
            fileInfo.FullName
        });
        ReadOnlySpan<char> fileName = filePath.LastName;
        // The provider is rooted at the file's parent directory with read and write access. The
        // split call then addresses the file by its bare name relative to an empty path.
        IFileProvider fileProvider = new PhysicalFileProvider(PhysicalFileProviderOptions.Create(filePath.Parent, logger, ListModule.OfArray(new AccessControl[]
        {
            AccessControl.Read,
            AccessControl.Write
        })));
        var cancellation = new CancellationTokenSource();
        var completeProgressViewModel = new ProgressDialogViewModel("Partitioning " + filePath.Name + ".", "Processing object", cancellation);
        // Each processing status is forwarded to the progress view model through
        // reportPartitionProgressAsync.
        FSharpFunc<PackageCacheProcessingStatus, FSharpAsync<Unit>> action = FuncConvert.FromFunc<PackageCacheProcessingStatus, FSharpAsync<Unit>>(status => reportPartitionProgressAsync(completeProgressViewModel, status));
        FSharpAsync<Unit> computation = Vallavan.Workspace.PackageCache.splitSymbolObjectsIntoSeparateFilesAsync(fileProvider, FilePath.Empty, fileName.ToString(), true, action, logger);
        Window value = windowService.GetWindow(PrismWindowKind.ProgressDialog);
        value.Owner = windowService.GetWindow(PrismWindowKind.Main);
        value.DataContext = completeProgressViewModel;
        // Wraps the window's Closing event as an observable. The adapter forwards only the
        // CancelEventArgs to subscribers.
        IObservable<System.ComponentModel.CancelEventArgs> closing = Observable.FromEvent<System.ComponentModel.CancelEventHandler, System.ComponentModel.CancelEventArgs>(
            handler => (sender, args) => handler(args),
            handler => value.Closing += handler,
            handler => value.Closing -= handler);
        // Take(1) means only the first close attempt is routed to onPartitionWindowClosing. It
        // shares the same CancellationTokenSource as the progress view model, so it can cancel the
        // split.
        IDisposable closingSubscription = closing.Take(1).Subscribe(args => onPartitionWindowClosing(cancellation, completeProgressViewModel, args));
        
        FSharpAsync<Unit> partition = ExtraTopLevelOperators.DefaultAsyncBuilder.Delay<Unit>(FuncConvert.FromFunc(() => runPartitionAsync(computation, value)));
        // The split starts before the window is shown. Show is non-modal, so this method returns
        // while the task keeps running and runPartitionAsync receives the window.
        Task<Unit> partitionTask = FSharpAsync.StartAsTask<Unit>(partition, null, null);
        value.Show();
    }

    void IPrismService.OpenEnvironmentExplorerDialog()
    {
        UIThread.Safe<Unit>(FuncConvert.FromAction(() => showEnvironmentExplorerDialog()), null);
    }

    void IPrismService.FeedbackDialog([OptionalArgument] FSharpOption<Vallavan.Services.FeatureTelemetry.FeedbackContext> context)
    {
        UIThread.Safe<Unit>(FuncConvert.FromAction(() => showFeedbackDialog(context)), null);
    }

    void IPrismService.ShowTermsAndConditions()
    {
        var computation = ExtraTopLevelOperators.DefaultAsyncBuilder.Delay<Unit>(FuncConvert.FromFunc(() => showTermsAndConditionsAsync()));
        // StartImmediate begins running on the calling thread up to the first asynchronous wait.
        FSharpAsync.StartImmediate(computation, null);
    }

    void IPrismService.ShowOpenJdkSourceDistributionOffer()
    {
        var computation = ExtraTopLevelOperators.DefaultAsyncBuilder.Delay<Unit>(FuncConvert.FromFunc(() => showOpenJdkSourceDistributionOfferAsync()));
        FSharpAsync.StartImmediate(computation, null);
    }

    void IPrismService.ShowThirdPartyLicensesDialog()
    {
        var computation = ExtraTopLevelOperators.DefaultAsyncBuilder.Delay<Unit>(FuncConvert.FromFunc(() => showThirdPartyLicensesAsync()));
        FSharpAsync.StartImmediate(computation, null);
    }

    void IPrismService.ShowOpenJDKLicensesDialog()
    {
        UIThread.Safe<Unit>(FuncConvert.FromAction(() => showOpenJdkLicenses()), null);
    }

    FSharpAsync<Unit> IPrismService.CloseAllWorkspacesDialogAsync()
    {
        return ExtraTopLevelOperators.DefaultAsyncBuilder.Delay<Unit>(FuncConvert.FromFunc(() => closeAllWorkspacesDialogCoreAsync()));
    }

    void IPrismService.OpenActivationDialog()
    {
        UIThread.Safe<Unit>(FuncConvert.FromAction(() => showActivationDialog()), null);
    }

    void IPrismService.OpenTrialLicenseRequestDialog()
    {
        UIThread.Safe<Unit>(FuncConvert.FromAction(() => showTrialLicenseRequestDialog()), null);
    }

    void IPrismService.OpenIconDesignDialog()
    {
        Window window = windowService.GetWindow(PrismWindowKind.IconDesign);
        // ShowDialog blocks until the icon design window closes; its result is not used.
        bool? result = window.ShowDialog();
    }

    void IRecipient<RemoveAllRecentItemsMessage>.Receive(RemoveAllRecentItemsMessage _arg4)
    {
        UIThread.Safe<Unit>(FuncConvert.FromAction(() => removeAllRecentItems()), null);
    }

    void IRecipient<RemoveRecentItemMessage>.Receive(RemoveRecentItemMessage message)
    {
        UIThread.Safe<Unit>(FuncConvert.FromAction(() => removeRecentItem(message)), null);
    }

    void IRecipient<FeedbackRequestMessage>.Receive(FeedbackRequestMessage message)
    {
        UIThread.Safe<Unit>(FuncConvert.FromAction(() => handleFeedbackRequest(message)), null);
    }

    void IRecipient<SiteEnvironmentSettingChangedMessage>.Receive(SiteEnvironmentSettingChangedMessage _arg3)
    {
        UIThread.Safe<Unit>(FuncConvert.FromAction(() => applySiteEnvironmentSetting()), null);
    }

    void IRecipient<CodeFontSettingChangedMessage>.Receive(CodeFontSettingChangedMessage _arg2)
    {
        UIThread.Safe<Unit>(FuncConvert.FromAction(() => applyCodeFontSetting()), null);
    }

    void IRecipient<LicenseChangedMessage>.Receive(LicenseChangedMessage _arg1)
    {
        // Takes the status LicenseManager already holds rather than reloading it from disk.
        licenseStatus = LicenseManager.Instance.CurrentLicenseStatus;
    }

    ILogger IPrismService.Logger
    {
        get
        {
            return logger;
        }
    }

    PrismMessenger IPrismService.Messenger
    {
        get
        {
            return messenger;
        }
    }

    LogService IPrismService.LogService
    {
        get
        {
            return logService;
        }
    }

    FeatureTelemetryCollector IPrismService.FeatureTelemetryCollector
    {
        get
        {
            return telemetryCollector;
        }
    }

    IWindowService IPrismService.WindowService
    {
        get
        {
            return windowService;
        }
    }

    Mvvm.ViewModels.Windows.IDialogService IPrismService.DialogService
    {
        get
        {
            return dialogService;
        }
    }

    IFeatureMetricsService IPrismService.FeatureMetricsService
    {
        get
        {
            return this.featureDashboard;
        }
    }

    Vallavan.Prism.BcService.BcServiceClient.Context IPrismService.BcService
    {
        get
        {
            return bcClientService;
        }
    }

    FilePath IPrismService.PackageCachePath
    {
        get
        {
            return packageCacheAgentPath;
        }
    }

    IPackageCacheAgent IPrismService.PackageCache
    {
        get
        {
            return packageCacheAgent;
        }
    }

    FSharpList<IMemorySafeWorkspaceService> IPrismService.Workspaces
    {
        get
        {
            return workspaces;
        }
    }

    FSharpOption<IMcpHostService> IPrismService.TryGetMcpHost(Uri workspaceUri)
    {
        // A URI that does not parse as a workspace source yields None, the same as a known
        // reference with no MCP slot.
        FSharpResult<WorkspaceSourceRef, FSharpOption<WorkspaceSourceType>> uriResult = WorkspaceSourceRef.FromUri(workspaceUri);
        if (uriResult.IsError)
            return null;
        WorkspaceSourceRef sourceRef = uriResult.ResultValue;
        if (mcpSlots.TryGetValue(sourceRef, out Tuple<IMcpHostService, McpGraphServiceProvider, McpWorkspaceProvider> slot))
            return FSharpOption<IMcpHostService>.Some(slot.Item1);
        return null;
    }

    void IPrismService.ApplySettings()
    {
        this.ApplySettingsContextually(false);
    }

    ICodeGraphServiceSupervisor IPrismService.GraphServiceSupervisor
    {
        get
        {
            return graphServiceSupervisor;
        }
    }

    PrismLicenseStatus IPrismService.LicenseStatus
    {
        get
        {
            return this.licenseStatus;
        }
    }

    PrismApplicationProfile IPrismService.ActiveProfile
    {
        get
        {
            return this.licenseStatus.ActiveApplicationProfile;
        }
    }

    ProductVersionStatus IPrismService.ProductVersionStatus
    {
        get
        {
            return productVersionStatus;
        }
    }

    /// <summary>
    /// Asks the active profile whether the Developer feature is enabled, via Context.
    /// ILicenseService.HasDeveloperFeature instead reads the profile's HasDeveloperFeatures
    /// property.
    /// </summary>
    bool IPrismService.HasDeveloperFeature
    {
        get
        {
            PrismService prismService = this;
            return prismService.Context.ActiveProfile.IsEnabled(PrismFeature.Developer);
        }
    }

    /// <summary>
    /// Throws if the manager option is None, so it must not be read before the manager has been
    /// set.
    /// </summary>
    WorkspaceMetadataManager IPrismService.WorkspaceMetadataManager
    {
        get
        {
            return workspaceMetadataManager.Value;
        }
    }

    /// <summary>
    /// Starts shutdownAsync with the optional restart flag and returns without awaiting it.
    /// </summary>
    void IPrismService.Shutdown([OptionalArgument] FSharpOption<bool> restart)
    {
        Task<Unit> shutdown = shutdownAsync(restart);
    }
    
    bool IPrismService.IsClosing
    {
        get
        {
            return isClosing;
        }
    }

    /// <summary>
    /// Same operation list the Initialize* methods add their background operations to.
    /// </summary>
    OperationsViewModel IPrismService.Operations
    {
        get
        {
            return viewModel.Operations;
        }
    }

    NotificationCollectionViewModel IPrismService.Notifications
    {
        get
        {
            return this.viewModel.Notifications;
        }
    }
}
