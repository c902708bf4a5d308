using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading;
using Microsoft.FSharp.Control;
using Microsoft.FSharp.Core;
using Serilog;
using Vallavan.Basis;
using Vallavan.FileSystem;
using Vallavan.Prism.Mvvm.ViewModels.Git;
using Vallavan.Syntax;
using Vallavan.Workspace;

namespace Vallavan.Prism.ViewModel
{
    /// <summary>
    /// What the workspace's modules page is made of: the discoveries (as the workspace's discovery
    /// agent reports them), the resolved modules (the index's, in reverse topological order), the
    /// modules required and not resolved, each list behind a view that its search filters.
    /// </summary>
    public sealed partial class WorkspaceModulesViewModel
    {
        internal IDisposable discoverySubscription;

        internal WorkspaceModulesViewModel(IMemorySafeWorkspaceService workspaceService, WorkspaceViewModel workspace, ILogger logger)
        {
            this.@this = new FSharpRef<WorkspaceModulesViewModel>(null);
            this.workspaceService = workspaceService;
            this.workspace = workspace;
            this.logger = logger;
            this.repositoryCache = new Dictionary<FilePath, Tuple<string, DateTime, RepositoryViewModel>>();

            this.discoveries = new ObservableCollection<DiscoveredModuleViewModel>();
            this.discoverySearchExpression = "";
            this.discoverySearchFilter = ModuleSearchFilter.All;
            this.discoveriesView = new ListCollectionView<DiscoveredModuleViewModel, ObservableCollection<DiscoveredModuleViewModel>>(this.discoveries);
            var discoveryFilter = new h.ae.Container.DiscoverySearchFilterPredicate { @this = this };
            this.discoveriesView.Filter = item => discoveryFilter.Invoke((DiscoveredModuleViewModel)item);

            // The agent reports the discoveries made so far when subscribed to, so the resolved
            // modules below find theirs.
            this.discoverySubscription = workspaceService.Workspace.Discovery.OnDiscovery.Subscribe(
                new DiscoveryObserver(this));

            this.moduleSummarySearchExpression = "";
            this.moduleSummarySearchFilter = ModuleSearchFilter.All;
            this.moduleSummaryArray = new h.ae.Container.ModuleViewModelSequence { @this = this }
                .OrderBy(module => module.ReverseTopologicalSortOrder)
                .ToArray();
            this.moduleSummary = new ObservableCollection<WorkspaceModuleViewModel>(this.moduleSummaryArray);
            this.moduleSummaryView = new ListCollectionView<WorkspaceModuleViewModel, ObservableCollection<WorkspaceModuleViewModel>>(this.moduleSummary);
            this.moduleSummaryView.Filter = item => this.acceptsModule((WorkspaceModuleViewModel)item);

            this.unresolvedModuleSummary = new ObservableCollection<UnresolvedModuleDependencyViewModel>(
                workspaceService.Workspace.Discovery.Modules
                    .Where(pair => !pair.Value.IsResolved)
                    .Select(pair => new UnresolvedModuleDependencyViewModel(workspaceService, pair.Key, pair.Value)));
            this.unresolvedModuleSummaryView = new ListCollectionView<UnresolvedModuleDependencyViewModel, ObservableCollection<UnresolvedModuleDependencyViewModel>>(this.unresolvedModuleSummary);

            this.@this.contents = this;
            Volatile.Write(ref this.initState, 1);

            this.updateRepositoryInformation(false);
        }

        /// <summary>The module summary's search: a module passes when its publisher, name, version or id matches.</summary>
        internal bool acceptsModule(WorkspaceModuleViewModel module)
        {
            var filter = this.moduleSummarySearchFilter;
            if (filter.IsAll)
                return true;
            var md = module.Module;
            return filter.Accept(FSharpOption<Version>.Some(md.Version), md.Publisher, md.Name, md.Version.ToString(), md.Id.ToString());
        }

        /// <summary>Each discovery the agent reports becomes a row, on the UI thread.</summary>
        internal sealed class DiscoveryObserver : IObserver<WorkspaceDiscovery>
        {
            private readonly WorkspaceModulesViewModel owner;

            internal DiscoveryObserver(WorkspaceModulesViewModel owner) => this.owner = owner;

            public void OnNext(WorkspaceDiscovery discovery) =>
                UIThread.Invoke<Unit>(FuncConvert.FromAction<Unit>(_ =>
                {
                    this.owner.discoveries.Add(new DiscoveredModuleViewModel(this.owner.workspace, discovery, this.owner.workspaceService));
                    this.owner.OnPropertiesChanged("DiscoveryFilterMessage", "HasDiscoveryStatusMessages", "RuntimePackageDiscoveryCount", "HasPossibleRuntimePackageIssues");
                }), null);

            public void OnError(Exception error) =>
                this.owner.logger.Error(error, "Module discovery failed.");

            public void OnCompleted()
            {
            }
        }
    }

    internal static partial class Container
    {
        /// <summary>The discoveries' search changed: the view filters again and its count is shown again.</summary>
        [Serializable]
        internal sealed class RefreshDiscoveriesView : FSharpFunc<Unit, Unit>
        {
            public WorkspaceModulesViewModel @this;

            internal RefreshDiscoveriesView(WorkspaceModulesViewModel @this) => this.@this = @this;

            public override Unit Invoke(Unit _)
            {
                @this.discoveriesView.Refresh();
                @this.OnPropertiesChanged("DiscoveriesView", "DiscoveryFilterMessage", "DiscoverySearchExpression");
                return null;
            }
        }

        /// <summary>The module summary's search changed: the view filters again.</summary>
        [Serializable]
        internal sealed class RefreshModuleSummaryView : FSharpFunc<Unit, Unit>
        {
            public WorkspaceModulesViewModel @this;

            internal RefreshModuleSummaryView(WorkspaceModulesViewModel @this) => this.@this = @this;

            public override Unit Invoke(Unit _)
            {
                @this.moduleSummaryView.Refresh();
                @this.OnPropertiesChanged("ModuleSummary", "ModuleSummarySearchExpression");
                return null;
            }
        }

        /// <summary>
        /// Finds each module's git repository (read again when forced, or when its state changed
        /// since it was cached), then gives the modules theirs, marks a single one as common and
        /// counts the modules' objects.
        /// </summary>
        [Serializable]
        internal sealed class UpdateRepositoryInformationAsync : FSharpFunc<Unit, FSharpAsync<Unit>>
        {
            public WorkspaceModulesViewModel @this;
            public bool forceDiff;

            internal UpdateRepositoryInformationAsync(WorkspaceModulesViewModel @this, bool forceDiff)
            {
                this.@this = @this;
                this.forceDiff = forceDiff;
            }

            public override FSharpAsync<Unit> Invoke(Unit _)
            {
                var repositoryMap = new Dictionary<FilePath, RepositoryViewModel>();
                var foldersByRepository = new Dictionary<FilePath, List<string>>();
                var computation1 = ExtraTopLevelOperators.DefaultAsyncBuilder.For(
                    @this.moduleSummaryArray,
                    new h.ae.Container.AddRepositoryForModule { @this = @this, forceDiff = forceDiff, repositoryMap = repositoryMap, foldersByRepository = foldersByRepository });
                var computation2 = ExtraTopLevelOperators.DefaultAsyncBuilder.Delay(
                    new h.ae.Container.AssignRepositoriesStep { @this = @this, repositoryMap = repositoryMap });
                return AsyncPrimitives.MakeAsync(new h.ae.Container.DiscoverBind(computation1, new h.ae.Container.DiscoverContinuation(computation2)));
            }
        }
    }
}
