/*
 * Acts as the application object behind the main Prism window: it implements the app, license,
 * notification and dialog service interfaces and receives feedback request messages. Initialize
 * must run once after the window and logger are set. It builds the view model, mirror manager,
 * mirror synchronizer, recent item manager, license watcher and a periodic timer, and hooks the
 * window's Loaded, Closing and Closed events. Dialogs and message boxes go through the window
 * dispatcher, so callers may use them from other threads. Closed object stores are recorded in
 * closedStores, and a delayed forced collection later reports any that are still in memory.
 */
using CommunityToolkit.Mvvm.Messaging;
using Serilog;
using Vallavan.Basis;
using Vallavan.License;
using Vallavan.NavAdapter;
using Vallavan.Prism.Mvvm;
using Vallavan.Prism.Mvvm.Messaging;
using Vallavan.Prism.Mvvm.Messaging.Messages;
using Vallavan.Prism.Mvvm.ViewModels.Operation;
using Vallavan.Prism.Mvvm.ViewModels.Windows;
using Vallavan.Prism.Mvvm.Windows;
using Vallavan.Prism.ViewModel;
using Vallavan.Workspace;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Interop;
using System.Windows.Media;
using System.Windows.Threading;
using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Control;
using Microsoft.FSharp.Core;
using static Vallavan.Basis.Text;

namespace Vallavan.Prism;

#region public partial class PrismApp

/// <summary>
/// The homogenous intrinsic application object.
/// </summary>
[Serializable]
public partial class PrismApp :
    ViewModel.ViewModel,
    ILicenseService,
    INotificationService,
    IDialogService,
    IApp,
    IRecipient<FeedbackRequestMessage>,
    IDisposable
{
    internal IWindowService windowService;
    internal Window window;
    internal ILogger logger;
    internal LogService logService;
    /// <summary>
    /// Created with the object so SetBusy can cycle the busy cursor before Initialize has run.
    /// </summary>
    internal BusyCursorHandler busyCursor = new BusyCursorHandler();
    internal CodeStyle codeStyle;
    internal PrismLicenseStatus dec;
    /// <summary>
    /// Created in Initialize for the path LicenseManager reports; each change calls
    /// OnLicenseFileChanged.
    /// </summary>
    internal LicenseFileWatcher licenseFileWatcher;
    internal FSharpOption<ObjectStorePath> loadingObjectStorePath;
    internal DispatcherTimer dispatcherTimer;
    /// <summary>
    /// None until Initialize builds the manager; once set it stays set even if later mirror setup
    /// fails.
    /// </summary>
    internal FSharpOption<MirrorManager> mirrorManager;
    internal MirrorsViewModel mirrorsViewModel;
    internal MirrorSynchronizer mirrorSynchronizer;
    /// <summary>
    /// Token source whose token is handed to the mirror synchronizer when it starts.
    /// </summary>
    internal CancellationTokenSource mirrorSynchronizerCts;
    internal MirrorSyncStatus mirrorSynchronizerStatus;
    internal FSharpOption<RecentObjectStoreManager.RecentItemManager> recentItemManager;
    /// <summary>
    /// Open workspaces; DisposeStore removes entries by reference, and tryFindWorkspace looks them
    /// up by path kind and literal.
    /// </summary>
    internal FSharpList<IAppWorkspace> applicationStoreList;
    internal ClosedStores closedStores;
    /// <summary>
    /// True while a closed-store check is scheduled, so several disposals in quick succession
    /// schedule only one check.
    /// </summary>
    internal bool closedStoreCheckPending;
    internal AppExitState exitState;
    /// <summary>
    /// The software rendering setting as last applied, so a later call can tell whether it changed.
    /// </summary>
    internal bool appliedSoftwareRendering;
    /// <summary>
    /// Callbacks queued before the window loads; the Loaded handler runs and removes them in
    /// insertion order.
    /// </summary>
    internal List<FSharpFunc<Unit, Unit>> openingActions;
    internal bool disposed;
    internal AppViewModel viewModel;
    internal ProductVersionStatus productVersionStatus;
    /// <summary>
    /// Completion task of the most recent version check started through IApp.VersionCheck.
    /// </summary>
    internal Task versionCheck;
    internal CancellationTokenSource versionCheckScheduleCts;

    #region ApplySettingsContextually

    /// <summary>
    /// Applies the rendering mode and code font settings; startup is true only for the first call
    /// from Initialize.
    /// </summary>
    public void ApplySettingsContextually(bool startup)
    {
        var self = this;
        var isOff = PrismSettings.Instance.SoftwareRenderingMode;
        // At startup the previous value is taken to be the current setting, so decide sees no
        // change; later calls compare with the value applied last time.
        var wasOff =
            startup switch
            {
                true => isOff,
                false => this.appliedSoftwareRendering
            };
        // Stored before deciding so the next call compares with this setting, whichever branch
        // runs below.
        this.appliedSoftwareRendering = isOff;
        // The decision also depends on the process render mode currently in effect.
        var decision = RenderModeChangeModule.decide(wasOff, isOff, RenderOptions.ProcessRenderMode);
        switch (decision.Tag)
        {
            // The user is only told that a restart is needed here; the process render mode is left
            // unchanged.
            case RenderModeStartupDecision.Tags.AlreadyDisabled:
                self.Context.Toast(
                    "Restart required",
                    "Prism must be restarted before hardware-accelerated graphics can be re-enabled.",
                    MessageBoxImage.Information);
                break;
            case RenderModeStartupDecision.Tags.Disable:
                // Switches every window in the process to software rendering.
                RenderOptions.ProcessRenderMode = RenderMode.SoftwareOnly;
                logger.Warning("Hardware accelleration is turned off");
                break;
            default:
                break;
        }

        // Runs on every call, whatever the render decision was.
        CodeFontResources.applySettings();
    }

    #endregion

    #region StartVersionCheckSchedule

    /// <summary>
    /// Starts the periodic version check schedule, which calls ScheduledVersionCheck each time it
    /// fires; it runs under the token of versionCheckScheduleCts and is started from the window's
    /// Loaded handler.
    /// </summary>
    internal void StartVersionCheckSchedule() =>
        VersionCheckSchedule
            .runAsync(TimeProvider.System, this.logger, FuncConvert.FromFunc<Unit, Task>(_ => this.ScheduledVersionCheck()))
            .Invoke(this.versionCheckScheduleCts.Token);

    #endregion

    #region CheckClosedStores

    // Forces a full GC, then logs each closed store that is still in memory.
    public FSharpList<ClosedStoreSurvivor> CheckClosedStores()
    {
        // A forced collection of all generations means only stores that are still reachable stay
        // in memory, so the survivors found next are real leaks and not garbage waiting to be
        // collected.
        GC.Collect(GC.MaxGeneration, GCCollectionMode.Forced);
        var survivors = this.closedStores.Survivors();
        // Walks the F# list from head to tail; an empty list logs nothing and is returned as is.
        for (var self = survivors; !self.IsEmpty; self = self.Tail)
        {
            // Each survivor carries its path, the time since it closed and the names of the
            // objects still alive; the time is cut to whole seconds, so 12.7 s is logged as 12 s.
            var s = self.Head;
            this.logger.Warning(
                "Closed store {Store} is still in memory {ClosedFor} after it closed, although a store opened and closed since: {Alive}",
                s.Path,
                TimeSpan.FromSeconds(Math.Floor(s.Time.TotalSeconds)),
                string.Join(", ", s.Objects));
        }

        // The same list is returned so callers can inspect the survivors as well.
        return survivors;
    }

    #endregion

    #region Initialize

    /// <summary>
    /// Wires the application to its window; window, logger, dec, closedStores and openingActions
    /// must be set before it is called.
    /// </summary>
    public void Initialize()
    {
        var self = this;
        // Render mode is applied first, before the window renders its content.
        self.ApplySettingsContextually(true);

        // The UI context must be captured before the view model is built, because the view model
        // takes it.
        this.uiContext = this.window.Dispatcher.onContext();
        this.viewModel = new(this, this.uiContext);
        // Both the view model and this object receive application messages once registered here.
        PrismMessenger.Application.Register(this.viewModel);
        PrismMessenger.Application.Register(this);
        this.viewModel.UnstructruedDirectoryStoreFiltered = PrismSettings.IsDirectoryStoreFiltered;
        var timeProvider = TimeProvider.System;

        #region  Mirror manager.

        var appViewModel = this.viewModel;
        // Mirror data lives under the local application data folder in Vallavan\Prism; the
        // callbacks let the manager refresh the mirror list, build a navigation adapter for a
        // mirror and get the current default encoding.
        var mirrorManager = new MirrorManager(
            Path.Combine(
                Environment.GetFolderPath(
                    Environment.SpecialFolder
                        .LocalApplicationData),
                "Vallavan",
                "Prism"),
            FuncConvert.FromAction<Unit>(_ => appViewModel.RefreshMirrors()),
            FuncConvert.FromFunc<Mirror, INavAdapter>(CreateNavAdapter),
            FuncConvert.FromFunc<Unit, Encoding>(_ => ((IApp)self).DefaultObjectEncoding()),
            timeProvider);

        this.mirrorManager = FSharpOption<MirrorManager>.Some(mirrorManager);

        // The recent item list keeps up to 100 entries, is stored in recent.xml in the same folder
        // as the mirror data, and refreshes the recent store list in the view model when it
        // changes.
        var recentItemManager =
            new RecentObjectStoreManager.RecentItemManager(
                this.mirrorManager.Value,
                FuncConvert.FromAction<Unit>(_ => appViewModel.RefreshRecentObjectStores()))
            { CacheSize = 100, fileInfo = new(Path.Combine(Environment.GetFolderPath(
                Environment.SpecialFolder
                    .LocalApplicationData), "Vallavan", "Prism",
                "recent.xml")), timeStamp = null };
        // Set outside the try below, so the recent item manager exists even if mirror loading
        // fails.
        this.recentItemManager = FSharpOption<RecentObjectStoreManager.RecentItemManager>.Some(
            recentItemManager);

        // Any failure from here to the synchronizer start is logged and startup carries on; the
        // synchronizer may then never be created or started.
        try
        {
            this.mirrorManager.Value.Load();

            // Runs when a mirror update has been applied, with the mirror, the updated label and a
            // summary.
            void onUpdateApplied(Tuple<Mirror, string, MirrorUpdateSummary> tup)
            {
                var mirror = tup.Item1;
                var label = tup.Item2;
                var sc = this.viewModel.ObjectStoreCollection;
                for (var i = 0; i < sc.Count; i++)
                {
                    var ovn = sc[i];
                    // Only open stores backed by this exact mirror instance are refreshed.
                    if (ovn.IsMirrored && ReferenceEquals(ovn.objectStore.Mirror, mirror))
                    {
                        // Every store on the updated mirror gets its depot text refreshed.
                        XamlHelpers.refreshBinding(
                            ovn.objectStore,
                            ObjectStore.ObjectDepotTextProperty);

                        // The model expression is refreshed only for stores opened by mirror path
                        // with the same label as the update; a store on another label keeps its
                        // model.
                        if (ovn.objectStore.ObjectStorePath.Tag == ObjectStorePath.Tags.Mirror)
                            if (((ObjectStorePath.MirrorPath)ovn.objectStore.ObjectStorePath).label
                                == label)
                                XamlHelpers.refreshBinding(
                                    ovn.objectStore,
                                    ObjectStore.ModelExpressionProperty);
                    }
                }
            }

            var updatesApplied =
                FuncConvert.FromAction<Tuple<Mirror, string, MirrorUpdateSummary>>(onUpdateApplied);

            // The same callback is subscribed to the manager's UpdatesApplied stream and passed to
            // the mediator below.
            CommonExtensions.AddToObservable(this.mirrorManager.Value.UpdatesApplied, updatesApplied);
            // The mediator posts synchronizer events through the window dispatcher and sends them
            // to this object's status, update, change, in-use and error handlers.
            var mirrorSynchronizationMediator =
                new MirrorSynchronizationMediator(
                    new WpfDispatcher(this.window.Dispatcher),
                    FuncConvert.FromAction<MirrorSyncStatus>(status => self.OnMirrorSyncStatusChanged(status)),
                    FuncConvert.FromAction<Tuple<MirrorUpdateStatus, Mirror>>(
                        update => self.OnMirrorUpdateStatusChanged(update.Item1, update.Item2)),
                    FuncConvert.FromAction<Mirror>(mirror => self.OnMirrorChanged(mirror)),
                    FuncConvert.FromFunc<Mirror, bool>(mirror => self.IsMirrorInUse(mirror)),
                    FuncConvert.FromAction<Tuple<FSharpOption<Mirror>, Exception>>(
                        error => self.OnMirrorSyncError(error.Item1, error.Item2)),
                    updatesApplied);

            // Each sync operation is given a two minute timeout; the interval between syncs comes
            // from the settings in minutes.
            var timeOut = TimeSpan.FromMinutes(2);
            var mirrorUpdateInterval = TimeSpan.FromMinutes(PrismSettings.Instance.MirrorSyncIntervalMinutes);
            var versionEquality = VersionEquality.OfName(PrismSettings.Instance.VersionEquality);

            this.mirrorSynchronizer = new MirrorSynchronizer(
                this.mirrorManager.Value,
                mirrorSynchronizationMediator,
                versionEquality,
                timeOut,
                mirrorUpdateInterval,
                timeProvider);

            var cts = new CancellationTokenSource();

            this.mirrorSynchronizerCts = cts;

            // Synchronization starts at once, before the window is shown.
            this.mirrorSynchronizer.Start(cts.Token);
        }
        catch (Exception ex)
        {
            this.logger.Warning(ex, "Could not initialize mirror handling");
        }

        #endregion

        try
        {
            // The recent list is loaded only if its file already exists; a load failure is logged
            // and startup continues.
            if (this.recentItemManager.Value.fileInfo is { })
                if (this.recentItemManager.Value.fileInfo.Exists)
                    this.recentItemManager.Value.Load();
        }
        catch (Exception ex)
        {
            this.logger.Warning(ex, "Could not load recent items file");
        }

        // Bindings in the window resolve against the view model from this point.
        this.window.DataContext = this.viewModel;

        this.licenseFileWatcher = new(
            LicenseManager.Instance.LicenseFilePath,
            FuncConvert.FromAction<Unit>(_ => self.OnLicenseFileChanged()),
            this.logger);

        // Closing the main window disposes the whole application object.
        this.window.Closed += (_, args) => ((IDisposable)self).Dispose();

        self.dispatcherTimer = new();

        // Setting a timer
        self.dispatcherTimer.Interval = new(0, 0, 3);

        // The timer ticks every three seconds and calls dispatcherTimer_Tick.
        self.dispatcherTimer.Tick += (_, args) => self.dispatcherTimer_Tick(self, args);

        self.dispatcherTimer.Start();

        // Opening the startup stores is queued so it runs only after the window has loaded.
        this.openingActions.Add(FuncConvert.FromAction<Unit>(_ => self.OpenStartupStores()));

        this.window.Loaded +=
            (_, args) =>
            {
                // Always takes the first entry and removes it only after it has run, so actions
                // added while the queue runs are also run before the version schedule starts.
                while (self.openingActions.Count > 0)
                {
                    var action = self.openingActions[0];
                    action.Invoke(null);
                    self.openingActions.RemoveAt(0);
                }

                self.StartVersionCheckSchedule();
            };

        // This source is passed to the Closing handler so it can be used with the startup license
        // check.
        var startupCts = new CancellationTokenSource();
        var licenseCheck =
            ExtraTopLevelOperators.DefaultAsyncBuilder.Delay(
                FuncConvert.FromFunc<Unit, FSharpAsync<Unit>>(_ => self.CheckLicenseAsync()));

        // The license check runs only for non-trial status; for a trial it is never started.
        if (!this.dec.IsTrial)
            FSharpAsync.StartAsTask(
                licenseCheck,
                FSharpOption<TaskCreationOptions>.Some(TaskCreationOptions.None),
                FSharpOption<CancellationToken>.Some(startupCts.Token));

        this.window.Closing += (_, args) => self.OnWindowClosing(args, startupCts);
    }

    #endregion


    /// <summary>
    /// Operations are taken from the view model, so this needs Initialize to have run.
    /// </summary>
    OperationsViewModel IApp.Operations => this.viewModel.operations;

    /// <summary>
    /// Displays a message box that has a message.
    /// </summary>
    void IApp.Toast(string caption, string message, MessageBoxImage icon) =>
        this.window.Dispatcher.Invoke(() => System.Windows.MessageBox.Show(this.window, message, caption, MessageBoxButton.OK));

    /// <summary>
    /// Asks a yes/no question modally over the main window; only Yes returns true, and No or
    /// closing the box returns false.
    /// </summary>
    bool IApp.ConfirmDialog(string title, string question)
    {
        var self = this;
        // Invoke runs on the window dispatcher and blocks the caller until the box closes.
        return self.window.Dispatcher.Invoke<bool>(
            () =>
            {
                var result =
                    System.Windows.MessageBox.Show(
                        self.window,
                        question,
                        $"{SettingsModule.productDetails().ApplicationName} - {title}",
                        MessageBoxButton.YesNo);

                return result switch { MessageBoxResult.Yes => true, _ => false };
            });
    }

    /// <summary>
    /// Shows a modal content dialog with up to three buttons and returns which kind of button
    /// closed it.
    /// </summary>
    ContentDialogResult IApp.ContentDialog(
        string caption,
        string message,
        string detail,
        string primaryText,
        string secondaryText,
        string closeText)
    {
        var self = this;
        return self.window.Dispatcher.Invoke<ContentDialogResult>(
            () =>
            {
                // Owner keeps the dialog centred on and above the main window.
                var contentDialog = new PrismContentDialog
                {
                    // Show the dialog over the main window.
                    Owner = this.window,
                };

                // Build the default content dialog using parameters.
                BuildContentDialog(
                    contentDialog,
                    header: caption,
                    message: message,
                    detail: detail,
                    showProgressBar: false,
                    progressBarLabel: "",
                    progressBarTooltip: "",
                    primary: primaryText,
                    secondary: secondaryText,
                    close: closeText,
                    defaultButtonEnum: ContentDialogButton.Primary);

                // ccr is set by the click handlers below and read after the modal ShowDialog
                // returns; if no handler sets it, the result is None.
                var ccr = ContentDialogResult.None;
                // Handlers must be attached before ShowDialog, which does not return until the
                // dialog closes.
                view();

                contentDialog.ShowDialog();
                return ccr;

                void view()
                {
                    // A click inside the message view counts as Primary and closes the dialog.
                    contentDialog.MessageView!.ButtonClicked += (_, __) =>
                    {
                        contentDialog.Result = ContentDialogResult.Primary;
                        ccr = ContentDialogResult.Primary;
                        contentDialog.DialogResult = true;
                    };
                    // A change in the secondary view closes the dialog without setting ccr.
                    contentDialog.SecondaryViewResultChanged += (_, _) => contentDialog.DialogResult = true;

                    contentDialog.PrimaryButtonClick += delegate { ccr = ContentDialogResult.Primary; };

                    contentDialog.SecondaryButtonClick += delegate { ccr = ContentDialogResult.Secondary; };

                    contentDialog.CloseButtonClick += delegate { ccr = ContentDialogResult.None; };
                }

                // Builds the header, message, progress and detail panels and the button labels and
                // styles on the dialog.
                void BuildContentDialog(
                    PrismContentDialog contentDialog,
                    string header = "",
                    string message = "",
                    string detail = "",
                    bool showProgressBar = false,
                    string progressBarLabel = "",
                    string progressBarTooltip = "",
                    string primary = "",
                    string secondary = "",
                    string close = "",
                    ContentDialogButton defaultButtonEnum = ContentDialogButton.None)
                {
                    // Used for the secondary view padding; the bottom is padValue minus 24, which
                    // is 0.
                    const int padValue = 24;

                    //-------------------------------------------------------
                    // Header and Message.

                    // Create a new stack panel to display a header and a message.
                    var panelHeaderMessage = new StackPanel();

                    // Header.
                    panelHeaderMessage.Children.Add(
                        new TextBlock
                        {
                            Text = header,
                            HorizontalAlignment = HorizontalAlignment.Left,
                            TextWrapping = TextWrapping.Wrap,
                            Style = SkinResources.lookupAs<Style>("MessageDialogHeaderStyle"),
                        });

                    // Message.
                    panelHeaderMessage.Children.Add(
                        new TextBlock
                        {
                            Text = message,
                            HorizontalAlignment = HorizontalAlignment.Left,
                            TextWrapping = TextWrapping.Wrap,
                            Margin = new System.Windows.Thickness(0, 12, 0, 0),
                            Style = SkinResources.lookupAs<Style>("MessageDialogMessageStyle"),
                        });

                    //-------------------------------------------------------
                    // Progress Bar.

                    // Create a progress bar.
                    var progressBar = new ProgressBar
                    {
                        Margin = new System.Windows.Thickness(0, 12, 0, 0),
                        Width = 450, // Set the same width as Message.
                        Height = 25,
                        IsIndeterminate = true,
                        Visibility = showProgressBar ? Visibility.Visible : Visibility.Collapsed,
                        Style = SkinResources.lookupAs<Style>("DialogProgressBarStyle"),
                    };

                    // Create a progress bar label.
                    var label =
                        new TextBlock
                        {
                            Text = progressBarLabel,
                            HorizontalAlignment = HorizontalAlignment.Left,
                            TextWrapping = TextWrapping.Wrap,
                            Margin = new System.Windows.Thickness(0, 0, 0, 0),
                            Style = SkinResources.lookupAs<Style>("ProgressBarLabelStyle"),
                        };

                    // Create a progress bar tooltip.
                    label.ToolTip = new ToolTip
                    {
                        Content = new TextBlock
                        {
                            Text = progressBarTooltip,
                            Width = 350,
                            Style = SkinResources.lookupAs<Style>("DialogProgressBarTooltipStyle"),
                        },
                    };

                    // Create a stack panel to display a progress bar and its label.
                    var panelProgressBar = new StackPanel();
                    // The progress bar is collapsed unless showProgressBar is true, which
                    // ContentDialog never passes.
                    panelProgressBar.Children.Add(progressBar);
                    panelProgressBar.Children.Add(label);

                    //-------------------------------------------------------
                    // Error Message.

                    // Create an error message.
                    var panelErrorMessage = new StackPanel();
                    // The detail text is shown in a fixed width block of up to 380 high, scrolled
                    // by the viewer below.
                    panelErrorMessage.Children.Add(
                        new TextBlock
                        {
                            Text = detail,
                            HorizontalAlignment = HorizontalAlignment.Left,
                            TextWrapping = TextWrapping.Wrap,
                            Width = 450, // Set the same width as Message.
                            MaxHeight = 380,
                            Style = SkinResources.lookupAs<Style>("ErrorMessageStyle"),
                        });

                    // Create a ScrollViewer for the error message panel.
                    var scroller = new ScrollViewer
                    {
                        Margin = new System.Windows.Thickness(24, -24, -35, 0),
                        Height = 380,
                        HorizontalScrollBarVisibility = ScrollBarVisibility.Disabled,
                        VerticalScrollBarVisibility = ScrollBarVisibility.Auto,
                    };
                    // Only vertical scrolling is enabled, so long detail text wraps and scrolls
                    // down.
                    scroller.Content = panelErrorMessage;

                    //-------------------------------------------------------
                    // Button Labels.

                    // Known included button labels.
                    if (primary == "" && secondary == "" && close == "")
                        close = "OK";

                    // Primary button
                    contentDialog.PrimaryButtonText = primary;

                    // A button styled here also needs a non-empty label.
                    if (primary != "")
                        contentDialog.PrimaryButtonStyle = SkinResources.lookupAs<Style>("ExtraButtonStyle");

                    // Secondary button
                    contentDialog.SecondaryButtonText = secondary;

                    // A secondary label with no primary label gets its style through
                    // PrimaryButtonStyle.
                    if (secondary != "")
                    {
                        if (primary == "")
                            contentDialog.PrimaryButtonStyle =
                                SkinResources.lookupAs<Style>("ExtraButtonStyle");
                        else
                            contentDialog.SecondaryButtonStyle =
                                SkinResources.lookupAs<Style>("ExtraButtonStyle");
                    }

                    // Close button
                    contentDialog.CloseButtonText = close;

                    // With all three labels empty the close label was set to OK above, so that
                    // case still gets a styled close button.
                    if (close != "")
                        contentDialog.CloseButtonStyle = SkinResources.lookupAs<Style>("ExtraButtonStyle");

                    //-------------------------------------------------------

                    // Set content dialog properties.
                    contentDialog.Title = $"{SettingsModule.productDetails().ApplicationName} - {header}";
                    // The header and message form the main content; progress and detail go into
                    // the secondary view.
                    contentDialog.Content = panelHeaderMessage;
                    // Every dialog from here shows the informational header image.
                    contentDialog.HeaderImage.Source =
                        IconResources.lookupAs<System.Windows.Media.DrawingImage>("InformationalMessage");
                    // The negative right margin offsets the left margin so the grid keeps its
                    // width.
                    contentDialog.MainGrid.Margin = new System.Windows.Thickness(12, 24, -12, 24);

                    //--------------------------------
                    // Optionally, to add a panel for additional text below Message.
                    contentDialog.SecondaryView.Children.Add(panelProgressBar);
                    // Added after the progress panel, so the detail scroller sits below it.
                    contentDialog.SecondaryView.Children.Add(scroller);
                    contentDialog.SecondaryViewPadding =
                        new System.Windows.Thickness(padValue, padValue, padValue, padValue - 24);

                    //--------------------------------

                    contentDialog.DefaultButton = defaultButtonEnum;
                }
            });
    }

    /// <summary>
    /// Reads the encoding name from settings, for example a code page name; blank or whitespace
    /// gives the OEM code page.
    /// </summary>
    System.Text.Encoding IApp.DefaultObjectEncoding()
    {
        // Called each time a store is opened, so a settings change applies to stores opened later.
        var codePageSetting = PrismSettings.Instance.DefaultObjectEncoding;

        if (string.IsNullOrWhiteSpace(codePageSetting))
            return OemCodePage;

        try
        {
            // GetEncoding throws for an unknown name; that case is logged and falls back to the
            // OEM code page below.
            return Encoding.GetEncoding(codePageSetting);
        }
        catch (Exception ex)
        {
            this.logger.Error(
                ex,
                $"Could not load encoding '{codePageSetting}'. Using '{OemCodePage.CodePage}'.");

            return OemCodePage;
        }
    }

    /// <summary>
    /// Expects an IAppWorkspace; any other object makes the cast throw.
    /// </summary>
    void IApp.DisposeStore(object store)
    {
        var appWorkspace = (IAppWorkspace)store;
        // Removes the store by reference, so another workspace with the same path stays in the
        // list.
        this.applicationStoreList = ListModule.Filter(
            FuncConvert.FromFunc<IAppWorkspace, bool>(x => !ReferenceEquals(x, appWorkspace)),
            this.applicationStoreList);
        // The workspace object is tracked under the store's path literal so a later check can tell
        // whether it is still in memory.
        this.closedStores.Closed(
            appWorkspace.ObjectStorePath.Literal,
            appWorkspace,
            FSharpList<object>.Cons(appWorkspace.Workspace, FSharpList<object>.Empty));
        // While a check is pending another closure adds its store to the same check.
        if (this.closedStoreCheckPending) return;
        this.closedStoreCheckPending = true;
        // The check is run through the window dispatcher after a delay, so it happens after the
        // caller has released its references.
        XamlHelpers.Delay(this.window.Dispatcher, 1d, FuncConvert.FromAction<Unit>(_ => this.CheckClosedStores()), this);
    }

    /// <summary>
    /// Sets the busy cursor through the handler's Cycle.
    /// </summary>
    void IApp.SetBusy() => this.busyCursor.Cycle(null);

    void IApp.OpenObjectFileDialog()
    {
        // The window's icon is cleared through XamlHelpers before the dialog is shown.
        XamlHelpers.deIcon(this.window);
        var dialog = new Microsoft.Win32.OpenFileDialog();

        // Set filter for file extension and default file extension
        dialog.Title = "Open Object Text File";
        // Only .txt files are offered, and .txt is added to names typed without an extension.
        dialog.DefaultExt = ".txt";
        dialog.Filter = "Object Text Files(.txt)|*.txt";

        // Display OpenFileDialog by calling ShowDialog method
        var result = dialog.ShowDialog();

        // Open the selected file as an object store
        if (result.HasValue && result.Value)
        {
            // ShowDialog returns true only when a file was chosen; the file opens as an object
            // text store with the current default encoding.
            FileInfo file = new(dialog.FileName);
            ((IApp)this).OpenStore(ObjectStorePath.NewObjectTextFilePath(file), ((IApp)this).DefaultObjectEncoding());
        }
    }

    /// <summary>
    /// Starts a monitored version check operation and keeps its completion task.
    /// </summary>
    void IApp.VersionCheck()
    {
        // The last argument is true only when the active profile has the developer feature
        // enabled.
        var op =
            this.viewModel.operations.StartAndMonitor(
                operation => this.RunVersionCheck(operation),
                null,
                null,
                this.dec.ActiveApplicationProfile.DeveloperFeature.Equals(ApplicationFeature.Enabled));

        this.versionCheck = op.Completion;
    }

    void IApp.CloseAllStoresDialog()
    {
        // Nothing happens when no store is open, not even a confirmation prompt.
        if (this.applicationStoreList.Length <= 0) return;

        // The prompt appears only when the settings ask for confirmation; otherwise all stores
        // close at once.
        if (PrismSettings.Instance.ConfirmClosingObjectStore)
        {
            if (((IApp)this).ConfirmDialog(
                    "Close all open object stores",
                    "Are you sure you wish to close all open object stores?"))
                this.CloseAllStores();
        }
        else
        {
            this.CloseAllStores();
        }
    }

    /// <summary>
    /// Shows the activation window modally with a summary of the installed license.
    /// </summary>
    void IApp.OpenActivationDialog()
    {
        var w = this.windowService.GetWindow(WindowKind.ActivationWindow, null);

        var status = ((ILicenseService)this).LicenseStatus;
        // A neutral installed status skips the date-based severity; otherwise severity and label
        // are worked out from the current time.
        var severity = LicenseKeyPreview.installedIsNeutral(status)
            ? LicenseSeverity.Neutral
            : LicenseStatusLine.severity(DateTime.Now, status);
        var (statusLabel, tooltip) = LicenseStatusLine.labelAndTooltip(DateTime.Now, status);
        string? to = null;
        string? tc = null;
        // Licensed-to user and company are filled only for a licensed status and stay null for any
        // other.
        if (status is PrismLicenseStatus.Licensed licensed)
        {
            to = licensed.Item.LicensedToUser;
            tc = licensed.Item.LicensedToCompany;
        }

        // The success flag and brush both follow the severity, so a license that is not in success
        // shows the matching glyph and colour.
        var installed = new InstalledLicenseLine(
            LicenseKeyPreview.installedTitle(status),
            to,
            tc,
            LicenseKeyPreview.installedStatus(status, statusLabel),
            tooltip,
            LicenseStatusLine.glyph(severity),
            severity.Equals(LicenseSeverity.Success),
            SkinResources.lookupAs<SolidColorBrush>(LicenseStatusLine.brushKey(severity)));

        // This object fills three service roles for the activation view model.
        var vm = new ActivationViewModel(
            this.logger,
            this,
            this,
            this,
            installed,
            PrismSettings.Instance);

        w.Owner = this.window;
        w.DataContext = vm;

        // The result is not used; the refresh and version check below run however the dialog
        // closed.
        var result = w.ShowDialog();

        // License-dependent properties are refreshed after activation, and a new version check
        // starts for the profile now in effect.
        this.viewModel.UpdateLicenseDependentProperties();
        ((IApp)this).VersionCheck();
    }

    /// <summary>
    /// Opens Explorer on the file or folder behind a store path; kinds not matched below, such as
    /// mirror paths, do nothing.
    /// </summary>
    void IApp.Explore(ObjectStorePath objectStorePath)
    {
        switch (objectStorePath)
        {
            // Text file stores select the file itself in Explorer.
            case ObjectStorePath.ObjectTextFilePath ots:
                ((IApp)this).Explore(ots.Item.FullName);
                break;

            // Directory store kinds select their directory; any other kind maps to null and is
            // skipped.
            default:
                var path =
                    objectStorePath switch
                    {
                        ObjectStorePath.DefaultObjectDirectoryPath x => x.Item.FullName,
                        ObjectStorePath.ReVisionObjectDirectoryPath x => x.Item.FullName,
                        ObjectStorePath.StarObjectDirectoryPath x => x.Item.FullName,
                        _ => null,
                    };
                if (path is not null)
                    ((IApp)this).Explore(path);
                break;
        }
    }

    /// <summary>
    /// Paths that no longer exist are ignored without an error.
    /// </summary>
    void IApp.Explore(string path)
    {
        if (File.Exists(path) || Directory.Exists(path))
        {
            // Quoting keeps paths with spaces in one argument, and /select highlights the item in
            // its parent folder.
            var argument = $@"/select, ""{path}""";
            // Disposing releases only the Process handle; Explorer keeps running.
            Process.Start("explorer", argument).Dispose();
        }
    }

    /// <summary>
    /// Returns the first active window of the application to own a dialog, or the main window when
    /// none is active.
    /// </summary>
    internal Window dialogOwner()
    {
        var active = SeqModule.TryFind(
            FuncConvert.FromFunc<Window, bool>(x => x.IsActive),
            SeqModule.Cast<Window>(System.Windows.Application.Current.Windows));
        return active is null ? this.window : active.Value;
    }

    /// <summary>
    /// Matches on both path kind and literal, so two stores with the same literal but different
    /// kinds are different.
    /// </summary>
    internal FSharpOption<IAppWorkspace> tryFindWorkspace(ObjectStorePath path) =>
        ListModule.TryFind(
            FuncConvert.FromFunc<IAppWorkspace, bool>(x => x.ObjectStorePath.KindId == path.KindId && x.ObjectStorePath.Literal == path.Literal),
            this.applicationStoreList);
}
#endregion
