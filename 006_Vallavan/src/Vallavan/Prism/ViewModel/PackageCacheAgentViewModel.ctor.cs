namespace Vallavan.Prism.ViewModel;

using System;
using System.Collections.ObjectModel;
using Microsoft.FSharp.Core;
using Vallavan.Prism.Mvvm.ViewModels.Notification;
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
        this.windowService = windowService;
        this.copyDefenderScript = notifyExternalTrigger;
        this.agent = packageCache;
        this.packages = new ObservableCollection<PackageCacheModuleAgentViewModel>();
        this.totalSize = DataLengthViewModel.OfZero;
        this.searchExpression = string.Empty;
        this.searchFilter = ModuleSearchFilter.All;
        this.filterPredicate = item => item is PackageCacheModuleAgentViewModel row && this.filterPackage(row);
        this.packagesView = null;
    }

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
