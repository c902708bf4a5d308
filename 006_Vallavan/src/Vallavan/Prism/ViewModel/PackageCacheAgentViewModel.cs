namespace Vallavan.Prism.ViewModel;
using ViewModel = global::Vallavan.Prism.Mvvm.ViewModels.ViewModel;

using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Diagnostics;
using System.Linq;
using System.Threading;
using System.Windows.Data;
using CommunityToolkit.Mvvm.Input;
using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Control;
using Microsoft.FSharp.Core;
using Vallavan.Basis;
using Vallavan.FileSystem;
using Vallavan.Prism.Mvvm.ViewModels;
using Vallavan.Prism.Mvvm.ViewModels.Notification;
using Vallavan.Syntax;
using Vallavan.Workspace;
using Core = Microsoft.FSharp.Core;

[Serializable]
public sealed partial class PackageCacheAgentViewModel : ViewModel
{
    internal IWindowService windowService;
    internal NotificationCollectionViewModel notifications;
    internal Core.FSharpFunc<Core.Unit, Core.Unit> copyDefenderScript;
    internal IPackageCacheAgent agent;
    internal static Trace<PackageCacheAgentViewModel> trace;

    /// <summary>Set once the trace above is made (by the static constructor of Prism.Core.PackageCache).</summary>
    internal static int initStage;
    internal ObservableCollection<PackageCacheModuleAgentViewModel> packages;
    internal PackageCacheModuleAgentViewModel selectedPackage;
    internal DataLengthViewModel totalSize;
    internal long maxPackageSizeInBytes;
    internal string searchExpression;
    internal ModuleSearchFilter searchFilter;
    internal bool showOnlyPinned;
    internal DateTimeOffset? lastRefreshed;
    internal bool wipeInFlight;
    internal Predicate<object> filterPredicate;
    internal Core.FSharpOption<ListCollectionView> packagesView;
    /// <summary>
    /// Compared case-insensitively because Windows paths differ only in case still name the same
    /// directory.
    /// </summary>
    public bool HasDefaultPackageCachePath
    {
        get
        {
            var settings = PrismSettings.Instance;
            return PackageConstants.DefaultPackageCacheDirectory.Equals(settings.PackageCachePath, StringComparison.InvariantCultureIgnoreCase);
        }
    }
    public string VisualPackageCachePath
    {
        get
        {
            return HasDefaultPackageCachePath
                ? "Default"
                : PrismSettings.Instance.PackageCachePath;
        }
    }
    public ObservableCollection<PackageCacheModuleAgentViewModel> Packages => packages;
    /// <summary>
    /// Built lazily on the UI thread and then reused, so the filter and sort set once keep applying
    /// across refreshes.
    /// </summary>
    public ICollectionView PackagesView => getPackagesView();
    public int TryGetPinCount(FilePath localPath) => agent.TryGetPinCount(localPath);
    public DateTimeOffset? LastRefreshed => lastRefreshed;
    public int PinnedCount
    {
        get
        {
            var count = 0;
            var last = packages.Count - 1;
            for (var i = 0; i <= last; ++i)
            {
                if (packages[i].IsAnyPinned)
                    count += 1;
            }
            return count;
        }
    }
    public bool HasPinnedPackages => PinnedCount > 0;
    public bool ShowOnlyPinned
    {
        get
        {
            return showOnlyPinned;
        }
        set
        {
            // The view is refreshed only when the value actually changed, so rebinding the same
            // value costs no re-filter.
            if (SetAndThen(ref showOnlyPinned, value, nameof(ShowOnlyPinned)))
                refreshPackagesView();
        }
    }
    public IRelayCommand<object> RefreshCommand =>
        Command.Sync<object>(FuncConvert.FromAction<object>(_ =>
        {
            refreshAllMetadata();
        }), null);
    public string SearchExpression
    {
        get
        {
            return searchExpression;
        }
        set
        {
            if (SetAndThen(ref searchExpression, value, nameof(SearchExpression)))
            {
                // Blank or whitespace input means no filtering rather than a parse of an empty
                // pattern.
                searchFilter = string.IsNullOrWhiteSpace(searchExpression)
                    ? ModuleSearchFilter.All
                    : ModuleSearchFilter.Parse(searchExpression, TextSearchKind.SubstringWithWildcards, Core.FSharpOption<bool>.Some(true), null);
                refreshPackagesView();
            }
        }
    }
    public DataLengthViewModel TotalSize => totalSize;
    public long TotalSizeInBytes => totalSize.LengthInBytes;
    public long MaxPackageSizeInBytes => maxPackageSizeInBytes;
    /// <summary>
    /// Runs on the UI thread because it reads the observable collection the view is bound to.
    /// Example: sizes 10, 40 and 25 bytes give a total of 75 and a maximum of 40; an empty cache
    /// gives 0 for both.
    /// </summary>
    public void CalculateTotalSize() =>
        UIThread.Safe<Core.Unit>(FuncConvert.FromFunc<Core.Unit, Core.Unit>(_ =>
        {
            // The total restarts from a fresh zero value each time so repeated calls do not
            // accumulate onto the previous sum.
            totalSize = DataLengthViewModel.OfZero;
            for (var i = 0; i <= packages.Count - 1; ++i)
            {
                var package = packages[i];
                totalSize.Add(package.Size);
            }
            maxPackageSizeInBytes = 0L;
            for (var i = 0; i <= packages.Count - 1; ++i)
            {
                var package = packages[i];
                maxPackageSizeInBytes = Math.Max(maxPackageSizeInBytes, (long)(package.Size.LengthInBytes));
            }
            OnPropertyChanged("TotalSizeInBytes");
            OnPropertyChanged("Packages");
            // The total is a new value, and the view is refreshed so its rows show and sort by
            // the new sizes.
            OnPropertyChanged(nameof(TotalSize));
            refreshPackagesView();
            return null;
        }), null);
    public PackageCacheModuleAgentViewModel SelectedPackage
    {
        get
        {
            return selectedPackage;
        }
        set
        {
            // The wipe commands are rebuilt per read and capture the selection at that moment, so
            // their change must be raised for bindings to pick up the new package.
            if (SetAndThen(ref selectedPackage, value, nameof(SelectedPackage)))
                OnPropertiesChanged(
                [
                    nameof(SelectedPackage),
                    nameof(HasSelectedPackage),
                    nameof(WipeSelectedPackageCommand),
                    nameof(WipeAllPackagesCommand)
                ]);
        }
    }
    public bool HasSelectedPackage => selectedPackage != null;
    /// <summary>
    /// Delayed so each start issues a new agent call; the retry relies on this to wipe again rather
    /// than reuse an earlier result.
    /// </summary>
    internal FSharpAsync<PackageWipeOutcome> WipeOnceAsync(PackageCacheModuleAgentViewModel packageViewModel) =>
        Core.ExtraTopLevelOperators.DefaultAsyncBuilder.Delay(FuncConvert.FromFunc<Core.Unit, FSharpAsync<PackageWipeOutcome>>(_ =>
        {
            return agent.WipeAsync(packageViewModel.Id);
        }));
    /// <summary>
    /// Maps a single-package wipe result onto the row's delete state. Returns a blocked entry only
    /// for the two in-use cases, which the caller shows in the dialog; extraction, failure and
    /// success return none.
    /// </summary>
    internal Core.FSharpOption<BlockedPackageViewModel> ApplyWipeOutcome(PackageCacheModuleAgentViewModel packageViewModel, PackageWipeOutcome outcome)
    {
        switch (outcome.Tag)
        {
            case PackageWipeOutcome.Tags.BlockedLocally:
            {
                var blockedLocally = (PackageWipeOutcome.BlockedLocally)outcome;
                var holders = blockedLocally.holders;
                // An empty holder list still gets a generic holder, so the dialog never shows a
                // blocked package with nobody listed.
                var reason = 
                (holders.TailOrNull != null)
                    ? $"In use by {string.Join(", ", holders)}."
                    : "In use by a workspace open in this Prism.";
                packageViewModel.SetDeleteState(PackageDeleteState.Blocked, Core.FSharpOption<string>.Some(reason));
                var holderViewModels = (holders.TailOrNull != null)
                    ? ListModule.Map(FuncConvert.FromFunc<string, PackageHolderViewModel>(holder => PackageHolderViewModel.OfLocalWorkspace(holder)), holders)
                    : FSharpList<PackageHolderViewModel>.Cons(PackageHolderViewModel.OfLocalWorkspace("A workspace open in this Prism"), FSharpList<PackageHolderViewModel>.Empty);
                return Core.FSharpOption<BlockedPackageViewModel>.Some(BlockedPackageViewModel.OfPackage(packageViewModel, holderViewModels));
            }
            case PackageWipeOutcome.Tags.BlockedAcrossProcesses:
            {
                var blockedAcrossProcesses = (PackageWipeOutcome.BlockedAcrossProcesses)outcome;
                var owners = blockedAcrossProcesses.owners;
                var reason = 
                (owners.TailOrNull != null)
                    ? $"In use by {string.Join(", ", ListModule.Map(FuncConvert.FromFunc<PackageCacheLocks.PinOwner, string>(owner => owner.Describe()), owners))}."
                    : "In use by another process.";
                packageViewModel.SetDeleteState(PackageDeleteState.Blocked, Core.FSharpOption<string>.Some(reason));
                var holderViewModels = (owners.TailOrNull != null)
                    ? ListModule.Map(FuncConvert.FromFunc<PackageCacheLocks.PinOwner, PackageHolderViewModel>(owner => PackageHolderViewModel.OfPinOwner(owner)), owners)
                    : FSharpList<PackageHolderViewModel>.Cons(new PackageHolderViewModel("foreign|unknown", "Another Prism process", "\ue9f3", false, FSharpList<PackageHolderDetailViewModel>.Empty), FSharpList<PackageHolderViewModel>.Empty);
                return Core.FSharpOption<BlockedPackageViewModel>.Some(BlockedPackageViewModel.OfPackage(packageViewModel, holderViewModels));
            }
            case PackageWipeOutcome.Tags.Blocked:
            {
                // This case carries no holders, so no dialog is shown; the row just explains it
                // can be deleted after extraction.
                packageViewModel.SetDeleteState(PackageDeleteState.Blocked, Core.FSharpOption<string>.Some("Still being extracted; it can be deleted once extraction finishes."));
                return null;
            }
            case PackageWipeOutcome.Tags.Failed:
            {
                var failed = (PackageWipeOutcome.Failed)outcome;
                var error = failed.Item;
                packageViewModel.SetDeleteState(PackageDeleteState.Failed, Core.FSharpOption<string>.Some(error.Message));
                return null;
            }
            default:
            {
                // Any other outcome, including success, returns the row to idle.
                packageViewModel.SetDeleteState(PackageDeleteState.Idle, null);
                return null;
            }
        }
    }
    internal void ShowPackagesInUse(FSharpList<BlockedPackageViewModel> blocked, Core.FSharpOption<Core.FSharpFunc<Core.Unit, Core.Unit>> retry) =>
        UIThread.Safe<Core.Unit>(FuncConvert.FromFunc<Core.Unit, Core.Unit>(_ =>
        {
#if OTHER_VERSION // the other version, on a view binder that stands nowhere; the built one shows the window through the package cache's closure
            var viewModel = new PackagesInUseViewModel(blocked, retry);
            var binder = requireViewBinder();
            binder.show<PackagesInUseViewModel>(viewModel);
            return null;
#else
            return new global::Prism.Core.PackageCache.ShowPackagesInUse(this, blocked, retry).Invoke(null);
#endif
        }), null);
    public IRelayCommand<object> WipeSelectedPackageCommand
    {
        get
        {
            // The selection is captured when the command is read, not when it runs, so a later
            // selection change needs a fresh command; the can-execute check keeps this from
            // running with none.
            var packageViewModelOption = 
                (selectedPackage != null)
                    ? Core.FSharpOption<PackageCacheModuleAgentViewModel>.Some(selectedPackage)
                    : null;
            return Command.Sync<object>(FuncConvert.FromAction<object>(_ =>
            {
                var packageViewModel = packageViewModelOption.Value;
                // Marked before the prompt so the row shows it is awaiting confirmation.
                packageViewModel.DeleteState = PackageDeleteState.ConfirmingDelete;
                var wipe = Core.ExtraTopLevelOperators.DefaultAsyncBuilder.Delay(FuncConvert.FromFunc<Core.Unit, FSharpAsync<Core.Unit>>(_1 =>
                {
                    // Only one single-package wipe runs at a time; a second one started meanwhile
                    // finishes at once and does nothing.
                    if (wipeInFlight == true)
                        return Core.ExtraTopLevelOperators.DefaultAsyncBuilder.Zero();
                    wipeInFlight = true;
                    // The flag is cleared in a finally so a wipe that throws does not block every
                    // later delete.
                    return Core.ExtraTopLevelOperators.DefaultAsyncBuilder.TryFinally(Core.ExtraTopLevelOperators.DefaultAsyncBuilder.Delay(FuncConvert.FromFunc<Core.Unit, FSharpAsync<Core.Unit>>(_2 =>
                    {
                        packageViewModel.SetDeleteState(PackageDeleteState.Deleting, null);
                        // The retry runs one more wipe attempt without the in-flight guard and
                        // without applying the outcome to the row or reopening the dialog.
                        var retry = FuncConvert.FromAction<Core.Unit>(_3 =>
                        {
                            FSharpAsync.Start(FSharpAsync.Ignore(WipeOnceAsync(packageViewModel)), null);
                        });
                        return Core.ExtraTopLevelOperators.DefaultAsyncBuilder.Bind(WipeOnceAsync(packageViewModel), FuncConvert.FromFunc<PackageWipeOutcome, FSharpAsync<Core.Unit>>(outcome =>
                        {
                            var blockedOption = ApplyWipeOutcome(packageViewModel, outcome);
                            if (blockedOption != null)
                            {
                                var blocked = blockedOption.Value;
                                ShowPackagesInUse(FSharpList<BlockedPackageViewModel>.Cons(blocked, FSharpList<BlockedPackageViewModel>.Empty), Core.FSharpOption<Core.FSharpFunc<Core.Unit, Core.Unit>>.Some(retry));
                            }
                            return Core.ExtraTopLevelOperators.DefaultAsyncBuilder.Zero();
                        }));
                    })), FuncConvert.FromAction<Core.Unit>(_2 =>
                    {
                        wipeInFlight = false;
                    }));
                }));
                var workflow = Core.ExtraTopLevelOperators.DefaultAsyncBuilder.TryWith(Core.ExtraTopLevelOperators.DefaultAsyncBuilder.Delay(FuncConvert.FromFunc<Core.Unit, FSharpAsync<Core.Unit>>(_1 =>
                {
                    var confirmed = packageViewModel.promptConfirmDelete();
                    switch (confirmed)
                    {
                        case true:
                        {
                            // Each confirmed delete takes a new token, so an undo surfaced for an
                            // earlier delete can be told apart from the current one.
                            var token = Interlocked.Increment(ref packageViewModel.deleteUndoToken);
                            packageViewModel.SetDeleteState(PackageDeleteState.PendingDelete, null);
                            var surfaced = packageViewModel.surfaceUndoableDelete(token, wipe);
                            // When no undo could be surfaced the wipe runs now; otherwise the undo
                            // surface owns starting it.
                            if (surfaced == false)
                                return wipe;
                            return Core.ExtraTopLevelOperators.DefaultAsyncBuilder.Zero();
                        }
                        default:
                            packageViewModel.SetDeleteState(PackageDeleteState.Idle, null);
                            return Core.ExtraTopLevelOperators.DefaultAsyncBuilder.Zero();
                    }
                })), FuncConvert.FromFunc<Exception, FSharpAsync<Core.Unit>>(e =>
                {
                    // Any exception from the prompt or the wipe is reported and the row goes back
                    // to idle rather than staying stuck in an interim state.
#if OTHER_VERSION // IWindowService.showError stands nowhere; the built one shows the dialog service's message
                    windowService.showError(string.Concat("Package wipe failed at ", e.StackTrace, Environment.NewLine, e.Message));
#else
                    dialogService.InformationDialog("Package cache", string.Concat("Package wipe failed at ", e.StackTrace, Environment.NewLine, e.Message), null);
#endif
                    packageViewModel.SetDeleteState(PackageDeleteState.Idle, null);
                    return Core.ExtraTopLevelOperators.DefaultAsyncBuilder.Zero();
                }));
                FSharpAsync.Start(workflow, null);
            }), Core.FSharpOption<Core.FSharpFunc<object, bool>>.Some(FuncConvert.FromFunc<object, bool>(_ =>
            {
                return this.HasSelectedPackage == true;
            })));
        }
    }
    public IRelayCommand<object> WipeAllPackagesCommand
    {
        get
        {
            return Command.Sync<object>(FuncConvert.FromAction<object>(_ =>
            {
                // The agent lock is held for the prompt and the whole wipe and released by Using
                // even when the wipe throws.
                var workflow = Core.ExtraTopLevelOperators.DefaultAsyncBuilder.Using(agent.Lock(), FuncConvert.FromFunc<LockHandle, FSharpAsync<Core.Unit>>(lockHandle =>
                {
                    // The command is enabled only while the cache has packages, so the largest
                    // package exists for the confirmation text.
                    var head = packages.OrderByDescending(package => package.Size.LengthInBytes).FirstOrDefault();
                    // Taken before the wipe so the success branch can reset the total without
                    // building a new value there.
                    var emptyTotalSize = DataLengthViewModel.OfLength(0L);
#if OTHER_VERSION // IWindowService.showYesNoQuestion stands nowhere; the built one asks through the dialog service
                    var confirmed = windowService.showYesNoQuestion(
                        $"You are about to wipe package directory {VisualPackageCachePath}.\nTotal Size: {totalSize.VisualFormat}\nPackage Count: {packages.Count}\nHighest: {head.DisplayName} ({head.Size.Name})\n",
                        false);
#else
                    var confirmed = dialogService.ConfirmDialog(
                        "Wipe package cache",
                        $"You are about to wipe package directory {VisualPackageCachePath}.\nTotal Size: {totalSize.VisualFormat}\nPackage Count: {packages.Count}\nHighest: {head.DisplayName} ({head.Size.Name})\n");
#endif
                    if (confirmed != true)
                        return Core.ExtraTopLevelOperators.DefaultAsyncBuilder.Zero();
                    var wipedOutcome = agent.Wipe();
                    return Core.ExtraTopLevelOperators.DefaultAsyncBuilder.Bind(wipedOutcome.asAsync, FuncConvert.FromFunc<PackageWipeOutcome, FSharpAsync<Core.Unit>>(outcome =>
                    {
                        switch (outcome.Tag)
                        {
                            case PackageWipeOutcome.Tags.BlockedLocally:
                            {
                                var blockedLocally = (PackageWipeOutcome.BlockedLocally)outcome;
                                var holderViewModels = ListModule.Map(FuncConvert.FromFunc<string, PackageHolderViewModel>(holder => PackageHolderViewModel.OfLocalWorkspace(holder)), blockedLocally.holders);
                                var blocked = new BlockedPackageViewModel("the package cache", "prism://package-cache/?highlight", "\ue8fd", false, holderViewModels);
                                ShowPackagesInUse(FSharpList<BlockedPackageViewModel>.Cons(blocked, FSharpList<BlockedPackageViewModel>.Empty), Core.FSharpOption<Core.FSharpFunc<Core.Unit, Core.Unit>>.Some(FuncConvert.FromAction<Core.Unit>(_1 =>
                                {
                                    // Retry re-runs the whole command, which asks for confirmation
                                    // again and takes the lock anew.
                                    WipeAllPackagesCommand.Execute(null);
                                })));
                                SetStatusInfo(string.Concat("In use by ", string.Join(", ", blockedLocally.holders), "."));
                                return Core.ExtraTopLevelOperators.DefaultAsyncBuilder.Zero();
                            }
                            case PackageWipeOutcome.Tags.BlockedAcrossProcesses:
                            {
                                var blockedAcrossProcesses = (PackageWipeOutcome.BlockedAcrossProcesses)outcome;
                                SetStatusInfo(string.Concat("In use by ", string.Join(", ", ListModule.Map(FuncConvert.FromFunc<PackageCacheLocks.PinOwner, string>(owner => owner.Describe()), blockedAcrossProcesses.owners)), "."));
                                return Core.ExtraTopLevelOperators.DefaultAsyncBuilder.Zero();
                            }
                            case PackageWipeOutcome.Tags.Blocked:
                            {
                                return Core.ExtraTopLevelOperators.DefaultAsyncBuilder.Zero();
                            }
                            case PackageWipeOutcome.Tags.Failed:
                            {
                                var failed = (PackageWipeOutcome.Failed)outcome;
                                var error = failed.Item;
#if OTHER_VERSION // IWindowService.showError stands nowhere; the built one shows the dialog service's message
                                windowService.showError(string.Concat("Package wipe failed: ", error.Message));
#else
                                dialogService.InformationDialog("Package cache", string.Concat("Package wipe failed: ", error.Message), null);
#endif
                                SetStatusError(error);
                                return Core.ExtraTopLevelOperators.DefaultAsyncBuilder.Zero();
                            }
                            default:
                            {
                                UIThread.Safe<Core.Unit>(FuncConvert.FromFunc<Core.Unit, Core.Unit>(_2 =>
                                {
                                    // The collection is cleared on the UI thread because the bound
                                    // view observes it; the size fields after it are plain fields.
                                    packages.Clear();
                                    return null;
                                }), null);
                                totalSize = emptyTotalSize;
                                maxPackageSizeInBytes = 0L;
                                OnPropertyChanged("TotalSizeInBytes");
                                OnPropertyChanged("Packages");
                                OnPropertyChanged(nameof(TotalSize));
                                return Core.ExtraTopLevelOperators.DefaultAsyncBuilder.Zero();
                            }
                        }
                    }));
                }));
                FSharpAsync.Start(workflow, null);
            }), Core.FSharpOption<Core.FSharpFunc<object, bool>>.Some(FuncConvert.FromFunc<object, bool>(_ =>
            {
                return (packages.Count > 0) == true;
            })));
        }
    }
    public IRelayCommand<object> CopyPowershellScriptToClipboardCommand =>
        Command.Sync<object>(FuncConvert.FromAction<object>(_ =>
        {
            this.copyDefenderScript.Invoke(null);
        }), null);
    /// <summary>
    /// Publisher, then name, then version, compared in that order.
    /// </summary>
    internal Tuple<string, string, string> sortOrder(IPackageCacheModuleAgent p)
    {
        var module = p.Module;
        return new Tuple<string, string, string>(module.Publisher, module.Name, module.Version.ToString());
    }
    internal ListCollectionView createPackagesView()
    {
        var view = new ListCollectionView(packages);
        view.Filter = filterPredicate;
        // Largest packages first.
        view.SortDescriptions.Add(new SortDescription("Size.LengthInBytes", ListSortDirection.Descending));
        return view;
    }
    internal ListCollectionView getPackagesView() =>
        UIThread.Safe<ListCollectionView>(FuncConvert.FromFunc<Core.Unit, ListCollectionView>(_ =>
        {
            if (packagesView != null)
                return packagesView.Value;
            var view = createPackagesView();
            packagesView = Core.FSharpOption<ListCollectionView>.Some(view);
            return view;
        }), null);
    internal void refreshPackagesView() =>
        UIThread.Safe<Core.Unit>(FuncConvert.FromFunc<Core.Unit, Core.Unit>(_ =>
        {
            getPackagesView().Refresh();
            return null;
        }), null);
    internal FSharpAsync<Core.Unit> refreshAllMetadataAsync() =>
        Core.ExtraTopLevelOperators.DefaultAsyncBuilder.Delay(FuncConvert.FromFunc<Core.Unit, FSharpAsync<Core.Unit>>(_ =>
        {
            var stopWatch = new Stopwatch();
            stopWatch.Start();
            // The status stays until disposed in the finally below, so a failed refresh still
            // clears it.
            var status = SetCommandStatusForever(agent.DefaultStatusMessage);
            return Core.ExtraTopLevelOperators.DefaultAsyncBuilder.TryFinally(Core.ExtraTopLevelOperators.DefaultAsyncBuilder.Bind(agent.RefreshMetadata(), FuncConvert.FromFunc<Core.Unit, FSharpAsync<Core.Unit>>(_1 =>
            {
                // The rows follow the packages the cache now has.
                reconcilePackages();
                CalculateTotalSize();
                OnPropertiesChanged(
                [
                    nameof(Packages),
                    nameof(PackagesView),
                    nameof(PinnedCount),
                    nameof(HasPinnedPackages),
                    nameof(LastRefreshed)
                ]);
                stopWatch.Stop();
                SetCommandStatus($"Successfully refreshed package cache in {stopWatch.ElapsedMilliseconds} ms.");
                SetCommandStatusComplete();
                // Watching restarts only after a successful refresh; a refresh that throws skips
                // it.
                agent.RestartWatching();
                return Core.ExtraTopLevelOperators.DefaultAsyncBuilder.Zero();
            })), FuncConvert.FromAction<Core.Unit>(_1 =>
            {
                status.Dispose();
            }));
        }));
    internal void refreshAllMetadata()
    {
        var workflow = refreshAllMetadataAsync();
        FSharpAsync.Start(workflow, null);
    }
}
