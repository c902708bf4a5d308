/*
 * Runs the Prism service's lifetime: it builds the shared state, chains the startup steps, opens
 * and closes workspaces, and shuts everything down in order. The open workspaces live in an
 * immutable list that is replaced under the gate lock, so any loop that reads the field works on a
 * snapshot that later closes cannot change. Opening holds an async lock for the whole start, and a
 * started workspace is listed only through its weakly referenced wrapper. The workspace metadata
 * manager is absent until the recent-workspaces startup step creates it, and every helper that
 * uses it does nothing before then. Many methods call their inner async method at once, so its
 * work begins when the method is called and the returned F# async only waits for it.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Media;
using System.Windows.Threading;
using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Control;
using Microsoft.FSharp.Core;
using Nito.AsyncEx;
using Serilog;
using Vallavan.Basis;
using Vallavan.Basis.Cleanup;
using Vallavan.FileSystem;
using Vallavan.Graph;
using Vallavan.Graph.Server;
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
using Boot = global::Prism.BootApplication;

namespace Vallavan.Prism;

// The service's constructor and the helpers its other piece calls: opening and closing workspaces,
// its dialogs, the startup steps, the licence refresh and the shutdown.
public sealed partial class PrismService
{
    /// <summary>The package cache as files, kept for the cache's housekeeping.</summary>
    internal IFileProvider packageCacheFileProvider;

    /// <summary>
    /// Runs once, before the type is first used, so every instance shares the one trace tied to the
    /// Prism activity source.
    /// </summary>
    static PrismService()
    {
        trace = new Trace<PrismService>(PrismActivitySources.activitySource);
    }

    /// <summary>
    /// Makes the service and, with it, the main window's view model; New registers the service
    /// with the application messenger afterwards.
    /// </summary>
    internal PrismService(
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
        LogService logService)
    {
        // The arguments are stored as given. The state below them starts empty, idle or unchecked.
        this.licenseStatus = licenseStatus;
        this.windowService = windowService;
        this.dialogService = dialogService;
        this.graphServiceSupervisor = graphServiceSupervisor;
        this.localApplicationDataMirror = localApplicationDataMirror;
        this.packageCacheFileProvider = packageCacheFileProvider;
        this.packageCacheAgent = packageCacheAgent;
        this.packageCacheAgentPath = packageCacheAgentPath;
        this.loading = loading;
        this.featureDashboard = featureDashboard;
        this.bcClientService = bcClientService;
        this.logger = logger;
        this.logService = logService;
        this.usage = new ResourceTracker<PrismService>();
        // Guards each replacement of the workspaces list. The list itself is immutable, so code
        // that only reads this.workspaces gets a consistent snapshot without taking the lock.
        this.gate = new Lock();
        // Disposables pushed here with a tag, such as the remoting server, are released when
        // disposeServiceAsync drains the queue.
        this.serviceCleanup = new CleanupQueue<PrismServiceTag>();
        // Its token stops the workspace start runs and the scheduled collections.
        // disposeServiceAsync cancels it first and disposes it last.
        this.serviceCancellationTokenSource = new CancellationTokenSource();
        this.messenger = PrismMessenger.Application;
        // One entry per workspace source, holding its MCP host and both providers. Shutdown
        // disposes each entry's host and then clears the map.
        this.mcpSlots = new Dictionary<WorkspaceSourceRef, Tuple<IMcpHostService, McpGraphServiceProvider, McpWorkspaceProvider>>();
        // Null is F# None. It stays None until the "Loading recent workspaces" step, and until
        // then postMetadata drops messages and recentWorkspaces returns an empty list.
        this.workspaceMetadataManager = null;
        // New workspaces are consed on, so the list holds the newest first.
        this.workspaces = FSharpList<IMemorySafeWorkspaceService>.Empty;
        // Serializes openWorkspaceCoreAsync, so only one open or start runs at a time.
        this.workspaceLoading = new AsyncLock();
        this.productVersionStatus = ProductVersionStatus.Unchecked;
        // Starts out as a completed task, so anything awaiting the version check before the first
        // check finishes at once. checkProductVersionAsync replaces it.
        this.versionCheck = Task.CompletedTask;
        this.telemetryCollector = new FeatureTelemetryCollector(this, logger);
        // Made last, so every field above is already set when the service itself is handed over.
        this.viewModel = MainWindowViewModel.New(this, featureDashboard);
    }

    #region Initialization

    /// <summary>
    /// The startup steps, on the UI thread once it is idle, each reported to progress as it starts:
    /// the licence, the settings, the workspace metadata and recent items, the feature dashboard,
    /// then the background work.
    /// </summary>
    internal FSharpAsync<Unit> initializeServicesAsync(ICompleteProgress<string> progress, FSharpAsync<Unit> switchToUIThread, FSharpRef<int> initializeIndexProgressCounter, Stopwatch stopWatch)
    {
        var builder = ExtraTopLevelOperators.DefaultAsyncBuilder;
        // The action sits inside Delay, so it runs when the chain reaches it, not when the array
        // is built. After it runs, the counter goes up by one and the elapsed time is logged. Four
        // steps use this helper, so a full run raises the counter by 4. The feature-metrics step
        // does not raise it.
        FSharpAsync<Unit> step(string status, Action action) =>
            Boot.ReportStep(progress, status, builder.Delay(FuncConvert.FromFunc(() =>
            {
                action();
                initializeIndexProgressCounter.contents += 1;
                this.logger.Debug("Initialized {Step} after {ElapsedMs:F0} ms", status, stopWatch.Elapsed.TotalMilliseconds);
                return builder.Zero();
            })));
        // Runs first, throws away its unit result, then runs next. This makes the steps strictly
        // sequential.
        FSharpAsync<Unit> then(FSharpAsync<Unit> first, FSharpAsync<Unit> next) =>
            builder.Bind(first, FuncConvert.FromFunc<Unit, FSharpAsync<Unit>>(_ => next));

        // Building this array runs nothing. The feature-metrics entry is wrapped by hand because
        // it awaits the dashboard's task instead of running an action.
        var steps = new[]
        {
            step("Checking licence", () =>
            {
                this.InitializeLicenseStatusChangedHandler();
                this.InitializeLicenseRefresh();
                this.InitializeLicenseCheck();
            }),
            step("Applying settings", () => this.ApplySettingsContextually(true)),
            step("Loading recent workspaces", () =>
            {
                // Created here, and from then on postMetadata, recentWorkspaces and the metadata
                // shutdown reach its agent.
                this.workspaceMetadataManager = FSharpOption<WorkspaceMetadataManager>.Some(new WorkspaceMetadataManager(this.localApplicationDataMirror, this.logger));
                this.InitializeSessionManagerShutdownHandler();
                this.refreshRecentItems();
            }),
            Boot.ReportStep(progress, "Loading feature metrics", builder.Delay(FuncConvert.FromFunc(() => FSharpAsync.AwaitTask(this.featureDashboard.InitializeAsync(this))))),
            step("Starting background services", () =>
            {
                this.InitializeTelemetryConsent();
                this.InitializeTelemetry();
                this.InitializeRemoveAbandonedTempPackageCacheDirectories();
                this.InitializeCleanGraphTempDir();
                this.InitializeAutomationChannel();
                this.InitializeRemotingServer();
                this.InitializeVersionCheckSchedule();
                this.InitializeDocumentationTip();
            }),
        };
        // With switchToUIThread as the seed, the fold builds then(then(switch, licence),
        // settings)… So the thread switch comes first and the steps follow in array order. An
        // exception in one step skips all later ones.
        return steps.Aggregate(switchToUIThread, then);
    }

    /// <summary>
    /// Runs the initialization and logs how long it took; a failure is logged and passed on, so the
    /// startup ends with it.
    /// </summary>
    internal FSharpAsync<Unit> runInitializationAsync(Stopwatch stopWatch, FSharpAsync<Unit> initialization)
    {
        async Task<Unit> run()
        {
            try
            {
                // Null options mean the default cancellation token.
                await FSharpAsync.StartAsTask(initialization, null, null);
            }
            catch (Exception ex)
            {
                this.logger.Error(ex, "Initialization failed after {ElapsedMs:F0} ms", stopWatch.Elapsed.TotalMilliseconds);
                // A bare throw rethrows with the original stack, so the startup sees the same
                // failure that was logged.
                throw;
            }
            this.logger.Information("Initialized in {ElapsedMs:F0} ms", stopWatch.Elapsed.TotalMilliseconds);
            // Null is F# unit.
            return null;
        }
        // run() is called here, so the initialization starts when this method is called. The
        // returned async only waits for it.
        return FSharpAsync.AwaitTask(run());
    }

    #endregion

    #region Licence

    /// <summary>The licence changed: the service takes the new status and tells every recipient.</summary>
    internal void onLicenseStatusChanged()
    {
        // The status field and the broadcast both go through UIThread.Safe, so recipients read the
        // new status together with the message.
        UIThread.Safe<Unit>(FuncConvert.FromAction(() =>
        {
            this.licenseStatus = LicenseManager.Instance.CurrentLicenseStatus;
            this.messenger.Send(new LicenseChangedMessage());
        }), null);
    }

    /// <summary>The licence file was written: it is read again (which raises LicenseStatusChanged on a change).</summary>
    internal void onLicenseFileChanged() => this.reloadLicense();

    /// <summary>Once a minute: a licence may have expired meanwhile.</summary>
    internal void onLicenseTimerTick() => this.reloadLicense();

    /// <summary>
    /// Activating the main window reads the licence again too, so a licence activated elsewhere
    /// shows up when the user comes back.
    /// </summary>
    internal void onMainWindowActivated() => this.reloadLicense();

    /// <summary>
    /// A read failure is only logged as a warning. this.licenseStatus is not touched here.
    /// </summary>
    internal void reloadLicense()
    {
        try
        {
            LicenseManager.Instance.Load();
        }
        catch (Exception ex)
        {
            this.logger.Warning(ex, "Could not read the licence");
        }
    }

    /// <summary>
    /// The startup's licence check: the licence is read again, and a licence that is invalid or has
    /// expired is told to the user.
    /// </summary>
    internal FSharpAsync<Unit> checkLicenseAsync(OperationViewModel operation)
    {
        // Delay makes the read happen when the async runs, not when it is created.
        return ExtraTopLevelOperators.DefaultAsyncBuilder.Delay(FuncConvert.FromFunc(() =>
        {
            // Unlike reloadLicense, a failure here is not caught and reaches whoever runs the
            // async.
            PrismLicenseStatus status = LicenseManager.Instance.Load();
            this.licenseStatus = status;
            // Example: an expired trial is reported. An expired licence that is not a trial is
            // reported only when HasInvalidLicense is also true.
            if (status.HasInvalidLicense || (status.IsTrial && status.IsExpired))
            {
                this.logger.Warning("Licence is not valid: {LicenseProfile}", status.ActiveApplicationProfile.Name);
                NotificationViewModelMapExtensions.Notify(this.viewModel.Notifications, "Licence", FSharpOption<string>.Some(this.viewModel.LicenseStatus.LicenseText), null, null, null, null, null, null);
            }
            return ExtraTopLevelOperators.DefaultAsyncBuilder.Zero();
        }));
    }

    /// <summary>
    /// The activation window is modal and owned by the main window. Once it closes, the licence is
    /// read again, so a key entered in it takes effect at once.
    /// </summary>
    internal void showActivationDialog()
    {
        Window window = this.windowService.GetWindow(PrismWindowKind.LicenseKeyWindow);
        window.Owner = this.windowService.GetWindow(PrismWindowKind.Main);
        window.DataContext = new ActivationViewModel(this.viewModel.Notifications, this.logger, this, this.dialogService);
        window.ShowDialog();
        this.reloadLicense();
    }

    /// <summary>The trial licence is requested on the site's trial page (the main window's trial command comes here).</summary>
    internal void showTrialLicenseRequestDialog()
    {
        SharedNavigation.Instance.OpenTrialLicensePage(null, TelemetryArgumentsViewModel.InformedByPrism);
    }

    #endregion

    #region Workspaces

    /// <summary>
    /// A disposed workspace never matches, even while it is still in the list. hasWorkspaceId below
    /// does not check for disposal.
    /// </summary>
    internal static bool hasSourceRef(WorkspaceSourceRef sourceRef, IMemorySafeWorkspaceService workspace) =>
        !workspace.IsDisposed && workspace.WorkspaceSource.Equals(sourceRef);

    internal static bool hasWorkspaceId(WorkspaceId workspaceId, IMemorySafeWorkspaceService workspace) =>
        workspace.Id.Equals(workspaceId);

    internal static WorkspaceSymbolIndex symbolsOf(IMemorySafeWorkspaceService workspace) => workspace.Symbols;

    internal static WorkspaceSourceRef sourceRefOf(IMemorySafeWorkspaceService workspace) => workspace.WorkspaceSource;

    /// <summary>
    /// A workspace that is open already is brought to the front; any other is started. One opening
    /// at a time, so the same workspace cannot be opened twice at once.
    /// </summary>
    internal FSharpAsync<Unit> openWorkspaceCoreAsync(WorkspaceSourceRef sourceRef, FSharpOption<WorkspaceOpenAction> openAction)
    {
        async Task<Unit> open()
        {
            // The lock is held until StartupWorkspaceAsync finishes, so a second request waits for
            // the first start to end before it looks for an open workspace.
            using (await this.workspaceLoading.LockAsync())
            {
                FSharpOption<IMemorySafeWorkspaceService> open = this.TryFindWorkspace(sourceRef);
                // Null is F# None: no open workspace has this source.
                if (open != null)
                {
                    this.logger.Information("Workspace {Workspace} is open already", sourceRef);
                    open.Value.Activate();
                    // Returning inside the using block still releases the lock.
                    return null;
                }
                await FSharpAsync.StartAsTask(this.StartupWorkspaceAsync(sourceRef, openAction), null, null);
            }
            return null;
        }
        // open() is called at once, so the lock is requested when this method is called, not when
        // the async runs.
        return FSharpAsync.AwaitTask(open());
    }

    /// <summary>
    /// On the UI thread: loads the workspace (discovery and indexing, shown in its startup window unless loading is
    /// synchronous), makes its workspace service and window, lists it, and shows it. A cancelled or
    /// failed start leaves nothing open; the failure stays in the startup window for the user.
    /// </summary>
    internal FSharpAsync<Unit> startupWorkspaceCoreAsync(WorkspaceSourceRef sourceRef, FSharpOption<WorkspaceOpenAction> openAction)
    {
        async Task<Unit> start()
        {
            FeatureTelemetry.Trigger(TelemetryEventKind.OpenWorkspaceWindow, null, null, null);
            var startup = new WorkspaceStartupViewModel(this, sourceRef);
            Window startupWindow = null;
            // Only asynchronous loading shows a startup window. Under synchronous loading a
            // failure is only logged.
            if (this.loading == Synchronicity.Asynchronous)
            {
                startupWindow = this.windowService.GetWindow(PrismWindowKind.LoadingWindow);
                startupWindow.Owner = this.windowService.GetWindow(PrismWindowKind.Main);
                startupWindow.DataContext = startup;
                // Closing the window answers a failure shown in it, as OK does.
                startupWindow.Closed += (_, _) => startup.ok.TrySetResult();
                startupWindow.Show();
            }
            FSharpOption<ResetRef<WorkspaceSymbolIndex>> index;
            try
            {
                // Shutdown cancels this token. That surfaces here as an exception and takes the
                // failure path. A null result is the other way a start ends without a workspace.
                index = await FSharpAsync.StartAsTask(startup.RunAsync(), null, FSharpOption<CancellationToken>.Some(this.serviceCancellationTokenSource.Token));
            }
            catch (Exception ex)
            {
                this.logger.Error(ex, "Workspace {Workspace} did not open", sourceRef);
                if (startupWindow != null)
                {
                    // The failure and its diagnostics stay shown until the user closes them (OK,
                    // Cancel or the window's close). RunAsync has put the failure in the state's
                    // field without telling the window, so the state is set through its property
                    // from the running one, which builds the diagnostics and tells the window.
                    startup.workflowState = new WorkflowState.Running();
                    startup.WorkflowState = new WorkflowState.Exception(ex);
                    // This waits until the user answers the failure. A cancellation from it counts
                    // as an answer, so the window closes either way.
                    try
                    {
                        await FSharpAsync.StartAsTask(startup.StartAsync(), null, null);
                    }
                    catch (OperationCanceledException)
                    {
                    }
                    startupWindow.Close();
                }
                // Nothing was listed, added to the view model or recorded as recent, so a failed
                // start leaves no trace.
                return null;
            }
            // Reached on success and on a null (cancelled) result. Both close the startup window.
            startupWindow?.Close();
            if (index == null)
            {
                this.logger.Information("Opening workspace {Workspace} was cancelled", sourceRef);
                return null;
            }

            // The outer Value unwraps the option, and the inner Value reads the ResetRef.
            WorkspaceSymbolIndex symbols = index.Value.Value;
            // The slot is looked up or made with no nested-project advisories, and its MCP host
            // goes to the new service.
            var mcp = this.getOrCreateMcpSlot(sourceRef, symbols, FSharpList<NestedProjectAdvisory>.Empty);
            var service = WorkspaceService.New(this, this.viewModel, this.viewModel.GraphSettings, sourceRef, startup.Workspace, symbols, mcp.Item1);
            // The wrapper, not the concrete service, is what the list, the close handler and the
            // lookups hold. The service is told its wrapper before anything else uses it.
            IMemorySafeWorkspaceService memorySafe = WeaklyReferencedWorkspaceService.Of(service);
            ((IMemoryUnsafeWorkspaceService)service).Initialize(memorySafe);
            lock (this.gate)
            {
                // Replaced under the gate, so readers keep their old snapshot.
                this.workspaces = FSharpList<IMemorySafeWorkspaceService>.Cons(memorySafe, this.workspaces);
            }
            this.viewModel.OpenWorkspaces.Add(service.ViewModel);
            this.viewModel.UpdatedOpenWorkspaces();
            // Recorded with local time, and dropped when the metadata manager does not exist yet.
            this.postMetadata(Manager.Message.NewSetRecentWorkspace(sourceRef, DateTime.Now));
            // The session's bookmarks are read back onto their objects' references.
            if (this.workspaceMetadataManager != null)
            {
                var bookmarks = await this.workspaceMetadataManager.Value.LoadBookmarksAsync(sourceRef);
                foreach (var bookmarked in WorkspaceMetadata.BookmarkedObjects(symbols, bookmarks))
                    service.ViewModel.GetObjectReference(bookmarked).IsBookmarked = true;
            }
            // The Closed handler is attached only after the window has been shown.
            await memorySafe.ShowAsync();
            // A workspace closed from its own window leaves the list and the main window too.
            memorySafe.Window.Closed += (_, _) => _ = this.closeWorkspace(memorySafe, true);
            // Null openAction is None. Only ShowSolutionView selects a page, and every other
            // action leaves the window's default page.
            if (openAction != null && openAction.Value.Equals(WorkspaceOpenAction.ShowSolutionView))
            {
                memorySafe.SelectPage(Vallavan.Prism.Mvvm.ViewModels.Pages.PrismPageKind.SolutionView);
            }
            return null;
        }
        // Unlike the other helpers, start() is called inside the continuation, so it runs only
        // after the switch to the UI thread.
        return ExtraTopLevelOperators.DefaultAsyncBuilder.Bind(ThreadingExtensions.SwitchToUIThread(), FuncConvert.FromFunc<Unit, FSharpAsync<Unit>>(_ => FSharpAsync.AwaitTask(start())));
    }

    /// <summary>Closes the workspace the URI names, if it is open.</summary>
    internal FSharpAsync<Unit> closeWorkspaceCoreAsync(Uri workspaceUri)
    {
        async Task<Unit> close()
        {
            FSharpResult<WorkspaceSourceRef, FSharpOption<WorkspaceSourceType>> source = WorkspaceSourceRef.FromUri(workspaceUri);
            // A URI that does not parse as a workspace source is logged and ignored.
            if (source.IsError)
            {
                this.logger.Warning("No workspace is named by {WorkspaceUri}", workspaceUri);
                return null;
            }
            FSharpOption<IMemorySafeWorkspaceService> open = this.TryFindWorkspace(source.ResultValue);
            if (open != null)
            {
                // A non-forced close, so the user can still keep the workspace open.
                await this.closeWorkspace(open.Value, false);
            }
            return null;
        }
        return FSharpAsync.AwaitTask(close());
    }

    /// <summary>
    /// Closes a workspace and takes it off the list and out of the main window; forced, it does not
    /// ask, else a workspace the user keeps open stays.
    /// </summary>
    internal async Task closeWorkspace(IMemorySafeWorkspaceService workspace, bool force)
    {
        // Forced, the close does not ask. Otherwise the workspace itself decides, and may ask the
        // user.
        await FSharpAsync.StartAsTask(force ? workspace.ForceCloseAsync() : workspace.CloseAsync(), null, null);
        // Example: the user declines a non-forced close, so the workspace is not disposed, this
        // returns, and it stays listed and shown.
        if (!force && !workspace.IsDisposed)
            return;
        lock (this.gate)
        {
            // Matching on reference removes only this wrapper, even if another entry shares its
            // source.
            this.workspaces = ListModule.Filter(FuncConvert.FromFunc<IMemorySafeWorkspaceService, bool>(w => !ReferenceEquals(w, workspace)), this.workspaces);
        }
        UIThread.Safe<Unit>(FuncConvert.FromAction(() =>
        {
            // The view-model entry is matched by workspace Id, and only the first match is
            // removed.
            var shown = this.viewModel.OpenWorkspaces.FirstOrDefault(w => w.Id.Equals(workspace.Id));
            if (shown != null)
                this.viewModel.OpenWorkspaces.Remove(shown);
            this.viewModel.UpdatedOpenWorkspaces();
        }), null);
        // With the internal reference cleared, a full collection is scheduled for 8 seconds later.
        workspace.ClearInternalWeakReference();
        this.scheduleGC(8);
    }

    /// <summary>Closes every open workspace after asking once, when the setting says to ask.</summary>
    internal FSharpAsync<Unit> closeAllWorkspacesDialogCoreAsync()
    {
        async Task<Unit> closeAll()
        {
            // A snapshot: closeWorkspace replaces the field while this loop keeps iterating the
            // old list.
            FSharpList<IMemorySafeWorkspaceService> open = this.workspaces;
            if (open.IsEmpty)
                return null;
            // The one confirmation covers every workspace, and a "no" closes none.
            if (PrismSettings.Instance.ConfirmClosingObjectStore
                && !this.dialogService.ConfirmDialog("Close all workspaces", "Are you sure you wish to close all open workspaces?"))
                return null;
            foreach (var workspace in open)
            {
                // Forced, so no workspace asks again after the user has confirmed.
                await this.closeWorkspace(workspace, true);
            }
            return null;
        }
        return FSharpAsync.AwaitTask(closeAll());
    }

    /// <summary>A workspace folder: the folder with its app.json files and .al sources.</summary>
    internal void showOpenWorkspaceDialog()
    {
        string folder = this.dialogService.OpenDirectoryDialog("Open workspace folder", null, PrismSettings.Instance.DefaultDownloadPath);
        // An empty or null answer means the dialog was cancelled.
        if (string.IsNullOrEmpty(folder))
            return;
        this.startOpening(WorkspaceSourceRef.NewDirectory(FilePath.New(new[] { folder })));
    }

    /// <summary>A workspace file (.code-workspace), whose folders are the workspace.</summary>
    internal void showOpenWorkspaceFileDialog()
    {
        FileInfo file = this.dialogService.OpenFileDialog("Open workspace file", ".code-workspace", "Code workspace files|*.code-workspace|All files|*.*", null);
        if (file == null)
            return;
        // The workspace file is read with relaxed strictness.
        this.startOpening(WorkspaceSourceRef.NewWorkspaceFile(FilePath.New(new[] { file.FullName }), Strictness.Relaxed));
    }

    /// <summary>A single package (.app) opened as a workspace.</summary>
    internal void showOpenPackageFileDialog()
    {
        // The dialog starts in the package cache agent's folder.
        FileInfo file = this.dialogService.OpenFileDialog("Open package", ".app", "AL packages|*.app|All files|*.*", this.packageCacheAgentPath.ToString());
        if (file == null)
            return;
        this.startOpening(WorkspaceSourceRef.NewSinglePackage(FilePath.New(new[] { file.FullName })));
    }

    /// <summary>Opening starts on the UI thread's context and is not awaited; its failures are logged there.</summary>
    internal void startOpening(WorkspaceSourceRef sourceRef)
    {
        // StartImmediate runs on the calling thread until the first await and is not waited for.
        FSharpAsync.StartImmediate(this.Context.OpenWorkspaceAsync(sourceRef, null), null);
    }

    /// <summary>Navigates the workspace the URI names to the offset in the file; false when that workspace is not open or reads no object from the file.</summary>
    internal FSharpAsync<bool> tryNavigateToCoreAsync(Uri workspaceUri, Uri fileUri, int offset)
    {
        async Task<bool> navigate()
        {
            FSharpResult<WorkspaceSourceRef, FSharpOption<WorkspaceSourceType>> source = WorkspaceSourceRef.FromUri(workspaceUri);
            // Each false return leaves the UI unchanged: the URI names no workspace source, the
            // workspace is not open, or no object covers the offset in that file.
            if (source.IsError)
                return false;
            FSharpOption<IMemorySafeWorkspaceService> open = this.TryFindWorkspace(source.ResultValue);
            FilePath file = FilePath.New(new[] { fileUri.LocalPath });
            if (open == null || WorkspaceService.objectOfFile(open.Value.Symbols, file, offset).IsNone)
                return false;
            // The window is brought forward before navigating, so the user sees the jump.
            open.Value.Activate();
            await FSharpAsync.StartAsTask(open.Value.NavigateToFileAsync(file, offset), null, null);
            return true;
        }
        // navigate() starts when this method is called. The async only waits for its answer.
        return FSharpAsync.AwaitTask(navigate());
    }

    /// <summary>Builds the workspace's snapshot again for its MCP slot, from the workspace's current symbols.</summary>
    internal FSharpAsync<FSharpResult<WorkspaceSnapshot, string>> reloadWorkspaceAsync(WorkspaceSourceRef sourceRef, McpGraphServiceProvider graphProvider, McpWorkspaceProvider workspaceProvider)
    {
        return ExtraTopLevelOperators.DefaultAsyncBuilder.Delay(FuncConvert.FromFunc(() =>
        {
            FSharpOption<IMemorySafeWorkspaceService> open = this.TryFindWorkspace(sourceRef);
            // A closed workspace gives an error text that names the source. An open one gets a
            // fresh snapshot of its current symbols.
            FSharpResult<WorkspaceSnapshot, string> result = open == null
                ? FSharpResult<WorkspaceSnapshot, string>.NewError("The workspace " + sourceRef + " is not open.")
                : FSharpResult<WorkspaceSnapshot, string>.NewOk(new WorkspaceSnapshot(open.Value.Symbols, null));
            return ExtraTopLevelOperators.DefaultAsyncBuilder.Return(result);
        }));
    }

    #endregion

    #region Recent items and metadata

    /// <summary>
    /// Posts without waiting, and does nothing before the manager exists.
    /// </summary>
    internal void postMetadata(Manager.Message message)
    {
        if (this.workspaceMetadataManager != null)
            this.workspaceMetadataManager.Value.agent.Post(message);
    }

    internal FSharpList<WorkspaceInfo> recentWorkspaces()
    {
        if (this.workspaceMetadataManager == null)
            return FSharpList<WorkspaceInfo>.Empty;
        // PostAndReply blocks the calling thread until the agent replies, with no timeout.
        return this.workspaceMetadataManager.Value.agent.PostAndReply(
            FuncConvert.FromFunc<FSharpAsyncReplyChannel<FSharpList<WorkspaceInfo>>, Manager.Message>(Manager.Message.NewGetRecentItems), null);
    }

    internal void refreshRecentItems() => this.viewModel.RecentItems.Refresh();

    internal void removeAllRecentItems()
    {
        // Each recent item gets its own remove message. The list is refreshed once after the loop.
        foreach (var info in this.recentWorkspaces())
        {
            this.postMetadata(Manager.Message.NewRemoveRecentWorkspace(info.SourceRef, true));
        }
        this.refreshRecentItems();
    }

    internal void removeRecentItem(RemoveRecentItemMessage message)
    {
        this.postMetadata(Manager.Message.NewRemoveRecentWorkspace(message.SourceRef, true));
        this.refreshRecentItems();
    }

    internal FSharpAsync<Unit> shutdownWorkspaceMetadataManagerAsync()
    {
        if (this.workspaceMetadataManager == null)
            return ExtraTopLevelOperators.DefaultAsyncBuilder.Zero();
        var manager = this.workspaceMetadataManager.Value;
        // The save is posted with a reply channel and waited on, so the returned async ends only
        // once the agent has replied. Ignore drops the unit reply.
        return FSharpAsync.Ignore(manager.agent.PostAndAsyncReply(
            FuncConvert.FromFunc<FSharpAsyncReplyChannel<Unit>, Manager.Message>(reply => Manager.Message.NewSave(true, reply)), null));
    }

    #endregion

    #region Settings and messages

    /// <summary>
    /// Software rendering can be switched on in a running process, not off again: switching it off
    /// asks for a restart. The code font follows the settings.
    /// </summary>
    internal Unit applySettingsNow(bool startup)
    {
        // Trace: setting on, so software rendering is switched on at any call. Setting off at
        // startup, so nothing happens. Setting off later while the process renders in software, so
        // the restart notice is shown and the mode stays as it is.
        bool softwareRendering = PrismSettings.Instance.UseSoftwareRendering;
        if (softwareRendering)
        {
            RenderOptions.ProcessRenderMode = System.Windows.Interop.RenderMode.SoftwareOnly;
            this.logger.Warning("Hardware acceleration is turned off");
        }
        else if (!startup && RenderOptions.ProcessRenderMode == System.Windows.Interop.RenderMode.SoftwareOnly)
        {
            this.dialogService.InformationDialog("Restart required", "Prism must be restarted before hardware-accelerated graphics can be re-enabled.", "");
        }
        // The code font is applied in every case, including startup.
        CodeFontResources.applySettings();
        return null;
    }

    internal void applyCodeFontSetting() => CodeFontResources.applySettings();

    /// <summary>The site changed: what the service knows from the site (the product's versions) is asked again.</summary>
    internal void applySiteEnvironmentSetting()
    {
        // The version check that follows is not awaited.
        this.logger.Information("Site environment is now {SiteEnvironment}", global::Vallavan.Services.VallavanSite.Current.Environment);
        _ = this.checkProductVersionAsync();
    }

    internal void handleFeedbackRequest(FeedbackRequestMessage message)
    {
        this.showFeedbackDialog(message.Context);
    }

    #endregion

    #region Dialogs

    internal void showFeedbackDialog(FSharpOption<Vallavan.Services.FeatureTelemetry.FeedbackContext> context)
    {
        var feedback = new FeedbackViewModel(this, context);
        // Modal, and owned by the main window.
        Window window = this.windowService.GetWindow(PrismWindowKind.FeedbackWindow);
        window.Owner = this.windowService.GetWindow(PrismWindowKind.Main);
        window.DataContext = feedback;
        window.ShowDialog();
    }

    internal void showEnvironmentExplorerDialog()
    {
        Shell.revealInFileExplorer(PrismEnv.LocalApplicationDataPath);
    }

    /// <summary>Opens a legal document beside the installation, or says it is not there.</summary>
    internal FSharpAsync<Unit> showLegalDocumentAsync(LegalDocument document, string title)
    {
        return ExtraTopLevelOperators.DefaultAsyncBuilder.Delay(FuncConvert.FromFunc(() =>
        {
            // None means the document is not installed beside the program.
            FSharpOption<string> path = LegalDocuments.tryFind(document);
            if (path == null)
                this.dialogService.InformationDialog(title, "The document is not installed.", "");
            else
                Shell.openResourceProcess(path.Value)?.Dispose();
            return ExtraTopLevelOperators.DefaultAsyncBuilder.Zero();
        }));
    }

    internal FSharpAsync<Unit> showTermsAndConditionsAsync()
    {
        FeatureTelemetry.Trigger(TelemetryEventKind.OpenTermsAndConditions, null, null, null);
        return this.showLegalDocumentAsync(LegalDocument.PrismEULA, "Terms and conditions");
    }

    internal FSharpAsync<Unit> showThirdPartyLicensesAsync()
    {
        FeatureTelemetry.Trigger(TelemetryEventKind.OpenThirdPartyLicensesDialog, null, null, null);
        return this.showLegalDocumentAsync(LegalDocument.ThirdPartyLicenses, "Third-party licences");
    }

    /// <summary>
    /// Opens the same third-party document under its own title, with no telemetry event.
    /// </summary>
    internal FSharpAsync<Unit> showOpenJdkSourceDistributionOfferAsync() =>
        this.showLegalDocumentAsync(LegalDocument.ThirdPartyLicenses, "OpenJDK source distribution offer");

    internal void showOpenJdkLicenses()
    {
        FeatureTelemetry.Trigger(TelemetryEventKind.OpenJdkLicensesDialog, null, null, null);
        // Started on the current thread and not awaited.
        FSharpAsync.StartImmediate(this.showLegalDocumentAsync(LegalDocument.ThirdPartyLicenses, "OpenJDK licences"), null);
    }

    /// <summary>
    /// Shows the open-from-service window over the main window (made on the UI thread with its view
    /// model); once it has downloaded the service's symbol files into its folder, that folder opens
    /// as the service's workspace.
    /// </summary>
    internal FSharpAsync<Unit> openFromBcDialogCoreAsync()
    {
        // The window and its view model are made after switching to the UI thread.
        var created = ExtraTopLevelOperators.DefaultAsyncBuilder.Bind(UIThreadExtensions.switchToUI(),
            FSharpFunc<Unit, FSharpAsync<Tuple<Mvvm.ViewModels.Services.BusinessCentral.OpenFromServiceWindowViewModel, Window>>>.FromConverter(_ =>
                OpenFromServiceWindowViewModelMapExtensions.CreateWindowAsync(this, null)));
        return ExtraTopLevelOperators.DefaultAsyncBuilder.Bind(created,
            FSharpFunc<Tuple<Mvvm.ViewModels.Services.BusinessCentral.OpenFromServiceWindowViewModel, Window>, FSharpAsync<Unit>>.FromConverter(dialog =>
            {
                // Modal. ConnectResult is read only after the window has closed.
                dialog.Item2.ShowDialog();
                var connected = dialog.Item1.ConnectResult;
                // An Ok result opens a service workspace from the first and third parts of the
                // connection tuple. An error, or a window closed without connecting, opens
                // nothing.
                return connected.IsOk
                    ? ((IPrismService)this).OpenWorkspaceAsync(WorkspaceSourceRef.NewService(connected.ResultValue.Item3, connected.ResultValue.Item1), null)
                    : ExtraTopLevelOperators.DefaultAsyncBuilder.Zero();
            }));
    }

    internal FSharpAsync<FSharpResult<Unit, Unit>> downloadSymbolFilesCoreAsync(WorkspaceSourceRef sourceRef, Vallavan.Prism.BcService.BcServiceInfo.ServiceInfo serviceInfo, Vallavan.Prism.BcService.BcServiceInfo.Credentials credentials)
    {
        async Task<FSharpResult<Unit, Unit>> download()
        {
            // The symbols go where the workspace's compiler looks for them: .alpackages in its folder.
            string folder = Path.Combine(sourceRef.Path.ToString(), ".alpackages");
            // This source belongs to this download alone. It goes to the progress view model, so
            // the progress window can cancel the download.
            var cancellation = new CancellationTokenSource();
            var (progress, window) = DownloadSymbolsProgressViewModel.Create(this, cancellation);
            window.Show();
            try
            {
                var result = await this.bcClientService.DownloadSymbolsAsync(serviceInfo, credentials, folder, false, progress, cancellation.Token);
                if (result.IsError)
                {
                    // The error carries the endpoint and the error text, which are logged. The
                    // caller gets only an empty error.
                    this.logger.Warning("Downloading symbols from {Service} failed at {EndPoint}: {Error}", serviceInfo, result.ErrorValue.Item1, result.ErrorValue.Item2);
                    return FSharpResult<Unit, Unit>.NewError(null);
                }
                this.logger.Information("Downloaded {Count} symbol packages into {Folder}", result.ResultValue, folder);
                return FSharpResult<Unit, Unit>.NewOk(null);
            }
            finally
            {
                window.Close();
                cancellation.Dispose();
            }
        }
        return FSharpAsync.AwaitTask(download());
    }

    #endregion

    #region Partition of a symbol reference file

    internal FSharpAsync<Unit> reportPartitionProgressAsync(ProgressDialogViewModel progress, PackageCacheProcessingStatus status)
    {
        // The status is not read. Each report adds one increment, made through UIThread.Safe.
        return ExtraTopLevelOperators.DefaultAsyncBuilder.Delay(FuncConvert.FromFunc(() =>
        {
            UIThread.Safe<Unit>(FuncConvert.FromAction(() => progress.Increment()), null);
            return ExtraTopLevelOperators.DefaultAsyncBuilder.Zero();
        }));
    }

    /// <summary>Closing the window while the work runs cancels it instead.</summary>
    internal void onPartitionWindowClosing(CancellationTokenSource cancellation, ProgressDialogViewModel progress, System.ComponentModel.CancelEventArgs args)
    {
        // Null Stopped is F# None, meaning the work is still running. Closing after it has stopped
        // cancels nothing.
        if (progress.Stopped == null)
        {
            cancellation.Cancel();
        }
    }

    internal FSharpAsync<Unit> runPartitionAsync(FSharpAsync<Unit> computation, Window window)
    {
        async Task<Unit> run()
        {
            try
            {
                await FSharpAsync.StartAsTask(computation, null, null);
            }
            catch (OperationCanceledException)
            {
                this.logger.Information("Partitioning the symbol reference file was cancelled");
            }
            catch (Exception ex)
            {
                this.logger.Error(ex, "Partitioning the symbol reference file failed");
                NotificationViewModelMapExtensions.Notify(this.viewModel.Notifications, "Partitioning failed", FSharpOption<string>.Some(ex.Message), null, FSharpOption<NotificationStatus>.Some(NotificationStatus.Error), null, null, null, null);
            }
            // Reached after success and after either handled case, so the window always closes.
            UIThread.Safe<Unit>(FuncConvert.FromAction(() => window.Close()), null);
            return null;
        }
        return FSharpAsync.AwaitTask(run());
    }

    #endregion

    #region Background work

    internal FSharpAsync<Unit> startRemotingServerAsync(OperationViewModel operation)
    {
        return ExtraTopLevelOperators.DefaultAsyncBuilder.Delay(FuncConvert.FromFunc(() =>
        {
            // The server is pushed with the RemotingServer tag, so it is disposed when
            // disposeServiceAsync drains the cleanup queue.
            CleanupQueueExtensions.pushDisposable(this.serviceCleanup.WithTag(PrismServiceTag.RemotingServer), RemotingServer.start(this, this.logger));
            return ExtraTopLevelOperators.DefaultAsyncBuilder.Zero();
        }));
    }

    /// <summary>Deletes what graph services left in the temporary folder, unless the setting keeps it.</summary>
    internal FSharpAsync<Unit> cleanGraphTempDirAsync(OperationViewModel operation)
    {
        // When the environment variable says to keep the files, nothing is deleted.
        if (!EnvironmentVariables.DeleteTempGraphServerFiles)
            return ExtraTopLevelOperators.DefaultAsyncBuilder.Zero();
        return IOExtensions.DeleteDirectoryAsync(GraphServerEnv.serviceDataRoot, true, 10u, FSharpOption<TimeSpan>.Some(TimeSpan.FromSeconds(1)), null);
    }

    /// <summary>Asks for telemetry consent once, while the user has not decided.</summary>
    internal FSharpAsync<Unit> requestTelemetryConsentAsync()
    {
        return ExtraTopLevelOperators.DefaultAsyncBuilder.Delay(FuncConvert.FromFunc(() =>
        {
            // Asked only while the user has not decided. Either answer is saved, so the question
            // is not asked again.
            if (!PrismSettings.Instance.HasUserDecidedAllowTelemetry)
            {
                bool allow = this.dialogService.ConfirmDialog("Telemetry", "May Prism send anonymous usage data to help improve the product?");
                ((ITelemetryConsent)PrismSettings.Instance).SaveConsentChoice(allow);
            }
            return ExtraTopLevelOperators.DefaultAsyncBuilder.Zero();
        }));
    }

    /// <summary>Collects telemetry every hour until the service stops.</summary>
    internal FSharpAsync<Unit> startTelemetryAsync()
    {
        return this.telemetryCollector.CollectPeriodicAsync(TimeSpan.FromHours(1), TimeSpan.FromSeconds(30));
    }

    /// <summary>After a minute, points the user once at the documentation.</summary>
    internal async Task<Unit> showDocumentationTipAsync(CancellationToken cancellationToken)
    {
        // A cancelled token makes Delay throw, so the notification is not shown and the flag is
        // not saved.
        await Task.Delay(TimeSpan.FromMinutes(1), cancellationToken);
        NotificationViewModelMapExtensions.Notify(this.viewModel.Notifications, "Documentation", FSharpOption<string>.Some("Press F1 in any window to open its documentation."), null, null, null, null, null, null);
        PrismSettings.Instance.HasShownDocumentationTip = true;
        PrismSettings.Instance.Save();
        return null;
    }

    internal Task checkProductVersionAsync()
    {
        // The continuation runs after success, failure or cancellation, on the default scheduler.
        // Example: a failed check stores CheckError with the base exception's message. A cancelled
        // check has no exception, so it stores "cancelled".
        this.versionCheck = ProductVersionCheck.checkAsync(this.logger).ContinueWith(check =>
        {
            this.productVersionStatus = check.IsCompletedSuccessfully ? check.Result : new ProductVersionStatus.CheckError(check.Exception?.GetBaseException().Message ?? "cancelled");
            UIThread.Safe<Unit>(FuncConvert.FromAction(() => this.viewModel.NotifyProductUpdateInformation()), null);
        }, TaskScheduler.Default);
        // Both returned and stored is the continuation, so awaiting versionCheck waits until the
        // status is set and the view model has been told.
        return this.versionCheck;
    }

    /// <summary>Removes the package cache's temporary folders that a stopped process left behind.</summary>
    internal FSharpAsync<Unit> removeAbandonedTempPackageCacheDirectoriesAsync(OperationViewModel operation)
    {
        return ExtraTopLevelOperators.DefaultAsyncBuilder.Delay(FuncConvert.FromFunc(() =>
        {
            string root = this.packageCacheAgentPath.ToString();
            if (Directory.Exists(root))
            {
                // Only folders that match the temp pattern are deleted. A folder in use
                // (IOException) is logged and skipped. Any other exception ends the loop and fails
                // the async.
                foreach (string directory in Directory.EnumerateDirectories(root, PackageConstants.TempDirectoryPattern))
                {
                    try
                    {
                        Directory.Delete(directory, true);
                    }
                    catch (IOException ex)
                    {
                        this.logger.Debug(ex, "Temporary package cache folder {Folder} is in use", directory);
                    }
                }
            }
            return ExtraTopLevelOperators.DefaultAsyncBuilder.Zero();
        }));
    }

    /// <summary>A full collection after the given number of seconds, when the environment allows it.</summary>
    internal void scheduleGC(int seconds)
    {
        // When the environment forbids it, no collection is scheduled at all.
        if (!PrismEnv.AllowManagedMemoryGarbageCollection)
            return;
        var builder = ExtraTopLevelOperators.DefaultAsyncBuilder;
        // Example: scheduleGC(8) sleeps 8 × 1000 = 8000 ms and then collects. Cancelling the
        // service token drops any collection still pending.
        FSharpAsync.Start(builder.Bind(FSharpAsync.Sleep(seconds * 1000), FuncConvert.FromFunc<Unit, FSharpAsync<Unit>>(_ => GarbageCollection.collect1sAsync())), FSharpOption<CancellationToken>.Some(this.serviceCancellationTokenSource.Token));
    }

    #endregion

    #region Shutdown

    /// <summary>
    /// Closes the workspaces (forced when the shutdown was forced), then the main window, which ends
    /// the application; restart starts the program again first.
    /// </summary>
    internal async Task<Unit> shutdownAsync(FSharpOption<bool> restart)
    {
        // A second call, or a call after disposal has begun, returns at once.
        if (this.isClosing)
            return null;
        this.isClosing = true;
        // Iterates the list as it was at this point, because each close replaces the field.
        foreach (var workspace in this.workspaces)
        {
            // When the shutdown is not forced, a workspace the user keeps open stays open. The
            // main window is still closed below.
            await this.closeWorkspace(workspace, this.forceShutdown);
        }
        if (restart != null && restart.Value && Environment.ProcessPath != null)
        {
            // The new process starts before the main window closes, from the same executable and
            // without the shell.
            Process.Start(new ProcessStartInfo(Environment.ProcessPath) { UseShellExecute = false })?.Dispose();
        }
        UIThread.Safe<Unit>(FuncConvert.FromAction(() => this.windowService.GetWindow(PrismWindowKind.Main).Close()), null);
        return null;
    }

    /// <summary>
    /// Stops the background work, closes what is still open, drains the cleanup queue, and lets the
    /// collector save its last data.
    /// </summary>
    internal async Task<Unit> disposeServiceAsync()
    {
        this.isClosing = true;
        // Cancelled first, so pending collections and running starts stop before anything is torn
        // down.
        this.serviceCancellationTokenSource.Cancel();
        foreach (var workspace in this.workspaces)
        {
            // Forced, so disposal never waits on a question to the user.
            await this.closeWorkspace(workspace, true);
        }
        foreach (var slot in this.mcpSlots.Values)
        {
            await slot.Item1.DisposeAsync();
        }
        this.mcpSlots.Clear();
        await FSharpAsync.StartAsTask(this.serviceCleanup.DisposeAsync(), null, null);
        // Given two seconds to finish before the collector is disposed.
        this.telemetryCollector.Shutdown(TimeSpan.FromSeconds(2));
        await ((IAsyncDisposable)this.telemetryCollector).DisposeAsync();
        // Unregistered before the view model goes, so no message reaches the service while its
        // view model is being disposed.
        PrismMessenger.Application.Unregister(this);
        await ((IAsyncDisposable)this.viewModel).DisposeAsync();
        // Disposed last, because the steps above still used its token.
        this.serviceCancellationTokenSource.Dispose();
        return null;
    }

    #endregion

    #region IPrismService

    void IPrismService.VersionCheck()
    {
        // Not awaited. The result arrives through productVersionStatus and the view model.
        _ = this.checkProductVersionAsync();
    }

    FSharpAsync<Unit> IPrismService.NavigateToPrismPathAsync(Uri workspaceUri, Vallavan.Syntax.PrismPath.PrismPath path)
    {
        return ExtraTopLevelOperators.DefaultAsyncBuilder.Delay(FuncConvert.FromFunc(() =>
        {
            FSharpResult<WorkspaceSourceRef, FSharpOption<WorkspaceSourceType>> source = WorkspaceSourceRef.FromUri(workspaceUri);
            // A bad URI and a workspace that is not open are treated the same way: the async does
            // nothing.
            FSharpOption<IMemorySafeWorkspaceService> open = source.IsError ? null : this.TryFindWorkspace(source.ResultValue);
            return open == null ? ExtraTopLevelOperators.DefaultAsyncBuilder.Zero() : open.Value.NavigateToPathAsync(path, null);
        }));
    }

    /// <summary>The open workspace an export is of; an export of a workspace that is not open fails.</summary>
    internal WorkspaceDialogContext exportContext(Uri workspaceUri)
    {
        FSharpResult<WorkspaceSourceRef, FSharpOption<WorkspaceSourceType>> source = WorkspaceSourceRef.FromUri(workspaceUri);
        FSharpOption<IMemorySafeWorkspaceService> open = source.IsError ? null : this.TryFindWorkspace(source.ResultValue);
        // Exports need an open workspace. A URI that names no source also ends here.
        if (open == null)
            throw new InvalidOperationException("The workspace " + workspaceUri + " is not open.");
        // The concrete service is reached through the wrapper's impl field, and supplies the
        // dialog context.
        return ((WorkspaceService)MemoryManagement.Deref(((WeaklyReferencedWorkspaceService)open.Value).impl)).DialogContext();
    }

    internal int exportObject(WorkspaceDialogContext context, Guid moduleId, Vallavan.Syntax.ObjectType objectType, string objectName)
    {
        // The object is looked up by module, type and name. A miss throws, and its message names
        // all three.
        FSharpValueOption<int> symbol = context.WorkspaceService.Symbols.TryObjectSymbol(moduleId, objectType, objectName);
        if (symbol.IsNone)
            throw new InvalidOperationException("No " + objectType + " " + objectName + " in module " + moduleId + ".");
        return symbol.Value;
    }

    Task<Unit> IPrismService.ExportObjectSweepReportAsync(Uri workspaceUri, Uri outputFile, ObjectSweepOptions options, CancellationToken cancellationToken) =>
        FSharpAsync.StartAsTask(ObjectSweep.exportAsync(this.exportContext(workspaceUri), outputFile, options), null, FSharpOption<CancellationToken>.Some(cancellationToken));

    Task<Unit> IPrismService.ExportFindUsagesReportAsync(Uri workspaceUri, Uri outputFile, Guid moduleId, Vallavan.Syntax.ObjectType objectType, string objectName, CancellationToken cancellationToken)
    {
        var context = this.exportContext(workspaceUri);
        // The object lookup also runs before the task starts, so an unknown object throws
        // synchronously.
        return FSharpAsync.StartAsTask(WorkspaceReports.exportFindUsagesReportAsync(context, outputFile, this.exportObject(context, moduleId, objectType, objectName)), null, FSharpOption<CancellationToken>.Some(cancellationToken));
    }

    Task<Unit> IPrismService.ExportImmediateInsightsReportAsync(Uri workspaceUri, Uri outputFile, Guid moduleId, Vallavan.Syntax.ObjectType objectType, string objectName, CancellationToken cancellationToken)
    {
        var context = this.exportContext(workspaceUri);
        return FSharpAsync.StartAsTask(WorkspaceReports.exportImmediateInsightsReportAsync(context, outputFile, this.exportObject(context, moduleId, objectType, objectName)), null, FSharpOption<CancellationToken>.Some(cancellationToken));
    }

    Task<Unit> IPrismService.ExportWorkspaceDiagnosticsReportAsync(Uri workspaceUri, Uri outputFile, CancellationToken cancellationToken) =>
        FSharpAsync.StartAsTask(WorkspaceReports.exportWorkspaceDiagnosticsReportAsync(this.exportContext(workspaceUri), outputFile), null, FSharpOption<CancellationToken>.Some(cancellationToken));

    /// <summary>The PowerShell line that excludes the package cache from Windows Defender's scans.</summary>
    void IPrismService.CopyWindowsDefenderScriptToClipboard()
    {
        // The path is wrapped in double quotes, so a path with spaces stays one argument.
        string script = "Add-MpPreference -ExclusionPath \"" + this.packageCacheAgentPath + "\"";
        // The clipboard is set through UIThread.Safe.
        UIThread.Safe<Unit>(FuncConvert.FromAction(() => Clipboard.SetText(script)), null);
    }

    #endregion
}
