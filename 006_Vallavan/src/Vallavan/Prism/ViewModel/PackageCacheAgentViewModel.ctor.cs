namespace Vallavan.Prism.ViewModel;

using System;
using System.Collections.ObjectModel;
using Microsoft.FSharp.Core;
using Vallavan.Prism.Mvvm.ViewModels.Notification;
using Vallavan.Basis;
using Vallavan.Syntax;
using Vallavan.Workspace;
using Core = Microsoft.FSharp.Core;

// The package cache view model's constructor, in the shape the main window calls it
// (MainWindowViewModel.GetPackageCacheViewModel), and the row filter its view applies.
public sealed partial class PackageCacheAgentViewModel
{
    public PackageCacheAgentViewModel(
        NotificationCollectionViewModel messenger,
        global::Vallavan.Prism.Mvvm.ViewModels.Windows.IDialogService dialogService,
        IWindowService windowService,
        Core.FSharpFunc<Core.Unit, Core.Unit> notifyExternalTrigger,
        IPackageCacheAgent packageCache)
    {
        this.notifications = messenger;
        this.dialogService = dialogService;
        this.@this = new FSharpRef<PackageCacheAgentViewModel>(null);
        this.windowService = windowService;
        this.copyDefenderScript = notifyExternalTrigger;
        this.agent = packageCache;
        this.packages = new ObservableCollection<PackageCacheModuleAgentViewModel>();
        this.totalSize = DataLengthViewModel.OfZero;
        this.searchExpression = string.Empty;
        this.searchFilter = ModuleSearchFilter.All;
        this.filterPredicate = item => item is PackageCacheModuleAgentViewModel row && this.filterPackage(row);
        this.packagesView = null;
        this.@this.contents = this;
    }

    internal global::Vallavan.Prism.Mvvm.ViewModels.Windows.IDialogService dialogService;

    /// <summary>The view model itself, as the package cache's closures (Prism.Core.PackageCache) reach it.</summary>
    internal FSharpRef<PackageCacheAgentViewModel> @this;

    /// <summary>The package cache's status: a notice that stays until the returned handle is disposed.</summary>
    internal IDisposable SetCommandStatusForever(string message)
    {
        var notice = NotificationViewModelMapExtensions.InformationalTrace(this.notifications, message, null, null, null, null, FSharpOption<bool>.Some(false), FSharpOption<object>.Some(this));
        return System.Reactive.Disposables.Disposable.Create(() => UIThread.Safe(() => notice.Close(), null));
    }

    /// <summary>A status that closes by itself after a few seconds.</summary>
    internal void SetCommandStatus(string message) =>
        NotificationViewModelMapExtensions.SuccessTrace(this.notifications, message, null, null, FSharpOption<bool>.Some(true), FSharpOption<TimeSpan>.Some(TimeSpan.FromSeconds(5)), FSharpOption<bool>.Some(false), null);

    /// <summary>The command is done: the status that stays until then is closed.</summary>
    internal void SetCommandStatusComplete() =>
        this.notifications.CloseWithTag(this);

    internal void SetStatusInfo(string message) =>
        NotificationViewModelMapExtensions.InformationalTrace(this.notifications, message, null, null, FSharpOption<bool>.Some(true), null, FSharpOption<bool>.Some(false), null);

    internal void SetStatusError(Exception error) =>
        NotificationViewModelMapExtensions.ErrorTrace(this.notifications, "Package cache", FSharpOption<string>.Some(error.Message), null, null, null, null, null);

    /// <summary>
    /// A row stays in the view when it is pinned (or only pinned rows are not asked for) and its
    /// module's publisher, name, version or id matches the search.
    /// </summary>
    internal bool filterPackage(PackageCacheModuleAgentViewModel row)
    {
        if (this.showOnlyPinned && !row.IsAnyPinned)
            return false;
        var module = row.agent.Module;
        return this.searchFilter.Accept(FSharpOption<Version>.Some(module.Version), module.Publisher, module.Name, module.Version.ToString(), module.Id.ToString());
    }
}
