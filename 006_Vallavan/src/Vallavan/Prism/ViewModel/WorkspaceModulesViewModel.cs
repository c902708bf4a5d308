/*
 * Keeps a workspace's module lists for binding: discovered modules, resolved modules and
 * unresolved dependencies, each held in an observable collection and shown through a filterable
 * list view. Every public member first reads initState and fails unless it is at least 1, so
 * nothing may be touched before construction completes. Setting either search expression parses a
 * ModuleSearchFilter, stores it, and queues a refresh of the matching view on the UI thread.
 * Counts, messages and flags are computed on each read from the collections, and the repository
 * update runs as an F# async workflow started in the background.
 */
using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Control;
using Microsoft.FSharp.Core;
using Serilog;
using Vallavan.Basis;
using Vallavan.FileSystem;
using Vallavan.Prism.Mvvm.ViewModels.Git;
using Vallavan.Syntax;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Threading;
using System.Threading.Tasks;
using static Microsoft.FSharp.Core.LanguagePrimitives;

namespace Vallavan.Prism.ViewModel
{
    [CompilationMapping(SourceConstructFlags.ObjectType)]
    [Serializable]
    [Sealed]
    public sealed partial class WorkspaceModulesViewModel : Vallavan.Prism.Mvvm.ViewModels.ViewModel
    {
        internal IMemorySafeWorkspaceService workspaceService;

        internal WorkspaceViewModel workspace;

        internal ILogger logger;

        internal FSharpRef<WorkspaceModulesViewModel> @this;

        internal ObservableCollection<DiscoveredModuleViewModel> discoveries;

        internal DiscoveredModuleViewModel selectedDiscovery;

        /// <summary>
        /// Last search text accepted by the setter; discoverySearchFilter holds its parsed form,
        /// and the setter always replaces both together.
        /// </summary>
        internal string discoverySearchExpression;

        internal ModuleSearchFilter discoverySearchFilter;

        /// <summary>
        /// Filterable view over discoveries; DiscoveryFilterMessage compares how many items it
        /// yields with the size of the backing collection.
        /// </summary>
        internal ListCollectionView<DiscoveredModuleViewModel, ObservableCollection<DiscoveredModuleViewModel>> discoveriesView;

        internal string moduleSummarySearchExpression;

        internal ModuleSearchFilter moduleSummarySearchFilter;

        /// <summary>
        /// Backing collections for the ModuleSummary and UnresolvedModuleSummary views; the
        /// internal Seq properties return these collections directly instead of the views.
        /// </summary>
        internal ObservableCollection<WorkspaceModuleViewModel> moduleSummary;

        internal ObservableCollection<UnresolvedModuleDependencyViewModel> unresolvedModuleSummary;

        internal ListCollectionView<WorkspaceModuleViewModel, ObservableCollection<WorkspaceModuleViewModel>> moduleSummaryView;

        internal ListCollectionView<UnresolvedModuleDependencyViewModel, ObservableCollection<UnresolvedModuleDependencyViewModel>> unresolvedModuleSummaryView;

        internal WorkspaceModuleViewModel[] moduleSummaryArray;

        internal UnresolvedModuleDependencyViewModel selectedUnresolvedModule;

        internal RepositoryViewModel commonRepository;

        internal Dictionary<FilePath, Tuple<string, DateTime, RepositoryViewModel>> repositoryCache;

        /// <summary>
        /// Construction flag read with Volatile.Read by members; any value below 1 makes the member
        /// throw instead of returning a field that may not be set yet.
        /// </summary>
        internal int initState;

        public ObservableCollection<DiscoveredModuleViewModel> Discoveries
        {
            get
            {
                // Volatile.Read makes a flag written on another thread visible here; FailInit
                // throws when the object is used before initialisation finished.
                if (Volatile.Read(ref initState) < 1)
                {
                    IntrinsicFunctions.FailInit();
                }
                return discoveries;
            }
        }

        public ListCollectionView<DiscoveredModuleViewModel, ObservableCollection<DiscoveredModuleViewModel>> DiscoveriesView
        {
            get
            {
                if (Volatile.Read(ref initState) < 1)
                {
                    IntrinsicFunctions.FailInit();
                }
                return discoveriesView;
            }
        }

        public DiscoveredModuleViewModel SelectedDiscovery
        {
            get
            {
                if (Volatile.Read(ref initState) < 1)
                {
                    IntrinsicFunctions.FailInit();
                }
                return selectedDiscovery;
            }
            set
            {
                if (Volatile.Read(ref initState) < 1)
                {
                    IntrinsicFunctions.FailInit();
                }
                Set(ref selectedDiscovery, value, "SelectedDiscovery");
            }
        }

        public void RefreshSelectedDiscovery()
        {
            if (Volatile.Read(ref initState) < 1)
            {
                IntrinsicFunctions.FailInit();
            }
            // Notifies a change for SelectedDiscovery without replacing the stored value, for when
            // the selected object changed internally.
            OnPropertyChanged("SelectedDiscovery");
        }

        public string DiscoverySearchExpression
        {
            get
            {
                if (Volatile.Read(ref initState) < 1)
                {
                    IntrinsicFunctions.FailInit();
                }
                return discoverySearchExpression;
            }
            set
            {
                if (Volatile.Read(ref initState) < 1)
                {
                    IntrinsicFunctions.FailInit();
                }
                // The comparison ignores case, so changing "Foo" to "foo" keeps the old expression
                // and filter and queues no refresh; null compared with null also counts as equal.
                if (!string.Equals(value, discoverySearchExpression, StringComparison.OrdinalIgnoreCase))
                {
                    discoverySearchExpression = value;
                    // The filter is parsed with substring-with-wildcards matching and Some(true),
                    // and is assigned before the refresh is queued.
                    discoverySearchFilter = ModuleSearchFilter.Parse(value, TextSearchKind.SubstringWithWildcards, FSharpOption<bool>.Some(true), null);
                    // The refresh goes through UIThread.Invoke rather than running directly on the
                    // setter's thread.
                    UIThread.Invoke<Unit>(new Container.RefreshDiscoveriesView(this), null);
                }
            }
        }

        public string DiscoveryFilterMessage
        {
            get
            {
                if (Volatile.Read(ref initState) < 1)
                {
                    IntrinsicFunctions.FailInit();
                }
                // num is the collection size and num2 what the view yields: 120 discoveries with
                // 30 passing gives "30 of 120 discoveries", and an unfiltered view gives "120
                // discoveries".
                int num = discoveries.Count;
                // The view is enumerated as a non-generic IEnumerable and counted item by item, so
                // each read walks the whole view.
                int num2 = SeqModule.Length(((IEnumerable)discoveriesView).Cast<object>());
                if (num2 == num)
                {
                    // N0 under the invariant culture adds group separators and no decimals, so
                    // 1200 prints as 1,200.
                    return FormattableString.Invariant(FormattableStringFactory.Create("{0:N0} discoveries", new object[1] { num }));
                }
                return FormattableString.Invariant(FormattableStringFactory.Create("{0:N0} of {1:N0} discoveries", new object[2] { num2, num }));
            }
        }

        public bool HasDiscoveryStatusMessages
        {
            get
            {
                if (Volatile.Read(ref initState) < 1)
                {
                    IntrinsicFunctions.FailInit();
                }
                ObservableCollection<DiscoveredModuleViewModel> source = discoveries;
                // Becomes true as soon as one discovery passes Container.HasStatusMessage; an
                // empty collection gives false.
                return SeqModule.Exists(FuncConvert.FromFunc<DiscoveredModuleViewModel, bool>(Container.HasStatusMessage), source);
            }
        }

        public ListCollectionView<WorkspaceModuleViewModel, ObservableCollection<WorkspaceModuleViewModel>> ModuleSummary
        {
            get
            {
                if (Volatile.Read(ref initState) < 1)
                {
                    IntrinsicFunctions.FailInit();
                }
                return moduleSummaryView;
            }
        }

        public ListCollectionView<UnresolvedModuleDependencyViewModel, ObservableCollection<UnresolvedModuleDependencyViewModel>> UnresolvedModuleSummary
        {
            get
            {
                if (Volatile.Read(ref initState) < 1)
                {
                    IntrinsicFunctions.FailInit();
                }
                return unresolvedModuleSummaryView;
            }
        }

        public string ModuleSummarySearchExpression
        {
            get
            {
                if (Volatile.Read(ref initState) < 1)
                {
                    IntrinsicFunctions.FailInit();
                }
                return moduleSummarySearchExpression;
            }
            set
            {
                if (Volatile.Read(ref initState) < 1)
                {
                    IntrinsicFunctions.FailInit();
                }
                // Same rule as DiscoverySearchExpression: a change in letter case only is ignored,
                // otherwise the filter is reparsed and a module summary refresh is queued on the
                // UI thread.
                if (!string.Equals(value, moduleSummarySearchExpression, StringComparison.OrdinalIgnoreCase))
                {
                    moduleSummarySearchExpression = value;
                    moduleSummarySearchFilter = ModuleSearchFilter.Parse(value, TextSearchKind.SubstringWithWildcards, FSharpOption<bool>.Some(true), null);
                    UIThread.Invoke<Unit>(new Container.RefreshModuleSummaryView(this), null);
                }
            }
        }

        public int UnresolvedModuleCount
        {
            get
            {
                if (Volatile.Read(ref initState) < 1)
                {
                    IntrinsicFunctions.FailInit();
                }
                // Counts the whole unresolved collection, not the view, so the search text does
                // not change this number.
                return unresolvedModuleSummary.Count;
            }
        }

        public int RuntimePackageDiscoveryCount
        {
            get
            {
                if (Volatile.Read(ref initState) < 1)
                {
                    IntrinsicFunctions.FailInit();
                }
                ObservableCollection<DiscoveredModuleViewModel> first = discoveries;
                // Filters the full discoveries collection through
                // Container.HasRuntimePackageSignature and counts the result, walking every item
                // on each read.
                return SeqModule.Length(SeqModule.Filter(FuncConvert.FromFunc<DiscoveredModuleViewModel, bool>(Container.HasRuntimePackageSignature), first));
            }
        }

        public bool HasPossibleRuntimePackageIssues
        {
            get
            {
                WorkspaceModulesViewModel workspaceModulesViewModel = this;
                if (Volatile.Read(ref initState) < 1)
                {
                    IntrinsicFunctions.FailInit();
                }
                // Both counts must be positive: 3 unresolved modules with 2 matching discoveries
                // gives true, while 0 unresolved returns false without computing the discovery
                // count.
                if (workspaceModulesViewModel.UnresolvedModuleCount > 0)
                {
                    return workspaceModulesViewModel.RuntimePackageDiscoveryCount > 0;
                }
                return false;
            }
        }

        public UnresolvedModuleDependencyViewModel SelectedUnresolvedModule
        {
            get
            {
                if (Volatile.Read(ref initState) < 1)
                {
                    IntrinsicFunctions.FailInit();
                }
                return selectedUnresolvedModule;
            }
            set
            {
                if (Volatile.Read(ref initState) < 1)
                {
                    IntrinsicFunctions.FailInit();
                }
                Set(ref selectedUnresolvedModule, value, "SelectedUnresolvedModule");
            }
        }

        public RepositoryViewModel CommonRepository
        {
            get
            {
                if (Volatile.Read(ref initState) < 1)
                {
                    IntrinsicFunctions.FailInit();
                }
                return commonRepository;
            }
            set
            {
                if (Volatile.Read(ref initState) < 1)
                {
                    IntrinsicFunctions.FailInit();
                }
                Set(ref commonRepository, value, "CommonRepository");
            }
        }

        /// <summary>
        /// Factory that only forwards its three arguments to the constructor.
        /// </summary>
        public static WorkspaceModulesViewModel New(IMemorySafeWorkspaceService workspaceService, WorkspaceViewModel workspace, ILogger logger)
        {
            return new WorkspaceModulesViewModel(workspaceService, workspace, logger);
        }

        public void UpdateRepositoryInformation(bool forceDiff)
        {
            WorkspaceModulesViewModel workspaceModulesViewModel = this;
            if (Volatile.Read(ref initState) < 1)
            {
                IntrinsicFunctions.FailInit();
            }
            // The public entry adds the init check; the internal method does the work and returns
            // before the update has finished.
            workspaceModulesViewModel.updateRepositoryInformation(forceDiff);
        }

        /// <summary>
        /// Hands internal callers the unfiltered collection, so the search filters applied to the
        /// views do not affect what they see.
        /// </summary>
        internal IEnumerable<WorkspaceModuleViewModel> ResolvedModuleSeq
        {
            get
            {
                if (Volatile.Read(ref initState) < 1)
                {
                    IntrinsicFunctions.FailInit();
                }
                return moduleSummary;
            }
        }

        internal IEnumerable<UnresolvedModuleDependencyViewModel> UnresolvedModuleSeq
        {
            get
            {
                if (Volatile.Read(ref initState) < 1)
                {
                    IntrinsicFunctions.FailInit();
                }
                return unresolvedModuleSummary;
            }
        }

        internal void updateRepositoryInformation(bool forceDiff)
        {
            Task<Unit> val = null;
            FSharpAsyncBuilder defaultAsyncBuilder = ExtraTopLevelOperators.DefaultAsyncBuilder;
            // Delay wraps the Container workflow, so its body does not run until the workflow is
            // started.
            FSharpFunc<Unit, FSharpAsync<Unit>> computation = new Container.UpdateRepositoryInformationAsync(this, forceDiff);
            FSharpAsync<Unit> asyncParameter = defaultAsyncBuilder.Delay(computation);
            // StartAsTask with default options and no cancellation token runs the workflow on the
            // thread pool and returns at once; this method is void, so callers get no completion
            // signal and any exception stays inside the task.
            val = FSharpAsync.StartAsTask(asyncParameter, null, null);
        }
    }
}
