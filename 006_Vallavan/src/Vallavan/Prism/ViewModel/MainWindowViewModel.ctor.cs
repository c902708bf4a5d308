/*
 * Builds the main window view model and wires it to the services taken from the context. Most
 * child view models are created in place, and several receive the notifications collection or the
 * installed version. Those values are assigned earlier in the constructor, so the order of
 * assignments matters. logStartedOperations hooks the Processing collection of the operations view
 * model and returns a disposable that removes the hook again.
 */
namespace Vallavan.Prism.ViewModel;

using System;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Reactive.Disposables;
using Microsoft.FSharp.Core;
using Vallavan.Basis;
using Vallavan.Basis.Cleanup;
using Vallavan.Prism.Mvvm.Messaging;
using Vallavan.Prism.Mvvm.ViewModels.Notification;
using Vallavan.Prism.Mvvm.ViewModels.Operation;
using Vallavan.Workspace;
using MainClosures = global::h.ae.Container;

// The main window view model's constructor (New registers it with the messenger afterwards). Its
// recent items, product update, site notices and troubleshooting take their functions from the
// closures in h.ae.
public sealed partial class MainWindowViewModel
{
    /// <summary>How far the static initialization in h.ae.Container has come.</summary>
    internal static int initStage;

    internal MainWindowViewModel(IPrismService context, FeatureDashboardViewModel featureDashboard)
    {
        this.context = context;
        this.featureDashboard = featureDashboard;
        // The view models get their services from the context once, here; later members read these
        // fields and never read the context again.
        this.usage = new ResourceTracker<MainWindowViewModel>();
        this.logger = context.Logger;
        this.cleanup = new CleanupQueue<MainWindowViewModelTag>();
        this.dialogService = context.DialogService;
        this.messenger = PrismMessenger.Application;
        this.notifications = new NotificationCollectionViewModel();
        // Must follow the logger assignment and precede the subscription below, which reads
        // this.operations.
        this.operations = new OperationsViewModel(this.logger);
        // Disposing this one CompositeDisposable stops both the started-operation logging and the
        // window progress subscription.
        this.operationStartedSubscription = new CompositeDisposable(this.logStartedOperations(), OperationWindowProgress.subscribe(this, this.operations));
        this.openWorkspaces = new ObservableCollection<WorkspaceViewModel>();
        // The version must be set here, before productUpdate and WindowTitle read it further down.
        this.installedVersion = FSharpCore.informationalVersion;
        // Each closure object is handed this view model through @this, so it reads the window's
        // state when it runs rather than when it is built.
        this.recentItems = new RecentItemsViewModel(
            RecentItemViewModelModule.createOpenContext(context),
            new MainClosures.IsWorkspaceOpen { @this = this, sourceRefComparer = new WorkspaceSourceRefEqualityComparer() },
            new MainClosures.GetRecentWorkspaces { @this = this });
        this.startup = new StartupViewModel();
        // The collection is filled from PackageResolutionDepthViewModel.Items, and the Workspace
        // depth is preselected on the next line.
        this.packageResolutionDepths = new ObservableCollection<PackageResolutionDepthViewModel>(PackageResolutionDepthViewModel.Items);
        this.packageResolutionDepth = PackageResolutionDepthViewModel.Workspace;
        this.licenseStatus = new LicenseStatusViewModel(TimeProvider.System, context.LicenseStatus);
        this.productUpdate = new ProductUpdateViewModel(this.installedVersion, PrismEnv.ReleaseChannel, new MainClosures.BrowseProductUpdateUri { @this = this });
        // The site notices and troubleshooting share the single notifications collection created
        // above.
        this.siteNotices = new SiteNoticeAnnouncer(this.notifications, new MainClosures.BrowseSiteNoticeUri { @this = this });
        this.grapSettings = new CodeGraphEphemeralSettingsViewModel();
        this.fullGraphFeedback = new FullGraphFeedbackViewModel(FullGraphFeedbackServices.Live(context));
        this.troubleshooting = new TroubleshootingViewModel(this.notifications, new MainClosures.GetTroubleshootingOptions { @this = this }, this.dialogService);
        // The title is the fixed product prefix followed by the installed version text.
        this.WindowTitle = "Vallavan Prism " + this.installedVersion;
    }

    /// <summary>Each operation that starts is logged; disposing the result stops that.</summary>
    internal IDisposable logStartedOperations()
    {
        // The cast throws InvalidCastException if Processing does not implement
        // INotifyCollectionChanged.
        var processing = (INotifyCollectionChanged)this.operations.Processing;
        NotifyCollectionChangedEventHandler handler = (_, args) =>
        {
            // Only Add events are logged, so removals, resets and moves pass silently.
            if (args.Action == NotifyCollectionChangedAction.Add)
            {
                // One Add event can carry several operations, and each one is logged separately.
                foreach (OperationViewModel operation in args.NewItems)
                {
                    this.logger.Debug("Operation started: {Operation}", operation);
                }
            }
        };
        // The handler is kept in a local so that the disposable removes the very same delegate it
        // added.
        processing.CollectionChanged += handler;
        return System.Reactive.Disposables.Disposable.Create(() => processing.CollectionChanged -= handler);
    }
}
