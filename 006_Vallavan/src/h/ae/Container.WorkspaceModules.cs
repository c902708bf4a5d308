/*
 * Supplies the F# function values that the workspace modules view model uses for property names,
 * discovery filtering, per-module view models, dependency candidates, rejection text and an
 * asynchronous repository refresh. ModuleViewModelSequence walks the resolved modules of the
 * workspace discovery and pairs each with a matching discovered module, a file provider taken from
 * the loaded modules, and its candidate discoveries. The repository refresh makes two passes over
 * moduleSummaryArray. RepositoryFolderCollector first groups module folders by repository path,
 * then RepositoryUpdateSequence runs AddRepositoryForModule over the summaries and ends with
 * AssignRepositoriesStep. All of these steps share the dictionaries created in
 * RepositoryReconciliation, so the collecting pass has to finish before the update pass reads
 * them.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Control;
using Microsoft.FSharp.Core;
using Vallavan.FileSystem;
using Vallavan.Prism.Mvvm.ViewModels.Git;
using Vallavan.Prism.ViewModel;
using Vallavan.Syntax;
using Vallavan.Workspace;

namespace h.ae
{
    internal static partial class Container
    {
        internal sealed partial class KindPropertyName : FSharpFunc<DiscoveredModuleViewModel, string>
        {
            /// <summary>
            /// Ignores its argument and always returns the constant "Kind".
            /// </summary>
            public override string Invoke(DiscoveredModuleViewModel x)
            {
                return "Kind";
            }

            /// <summary>
            /// Holds no state, so one shared instance serves every caller.
            /// </summary>
            internal static readonly KindPropertyName Instance = new KindPropertyName();
        }

        internal sealed class PathPropertyName : FSharpFunc<DiscoveredModuleViewModel, string>
        {
            internal PathPropertyName()
            {
            }

            public override string Invoke(DiscoveredModuleViewModel x)
            {
                return "Path";
            }

            internal static readonly PathPropertyName Instance = new PathPropertyName();
        }

        internal sealed class DiscoverySearchFilterPredicate : FSharpFunc<DiscoveredModuleViewModel, bool>
        {
            /// <summary>
            /// Read on every call rather than copied, so a change to discoverySearchFilter takes
            /// effect without building a new predicate.
            /// </summary>
            public WorkspaceModulesViewModel @this;

            /// <summary>
            /// The checks run in a fixed order. IsAll accepts every item, and a text filter goes to
            /// ModuleMatches. Any other filter needs a module definition, so items without one are
            /// rejected before ModuleDefinitionMatchesFilter is called.
            /// </summary>
            public override bool Invoke(DiscoveredModuleViewModel viewModel)
            {
                ModuleSearchFilter filter = @this.discoverySearchFilter;
                if (filter.IsAll)
                {
                    return true;
                }
                if (filter.IsText)
                {
                    return af.ae.Container.ModuleMatches(viewModel, filter, null);
                }
                if (viewModel.ModuleDefinition == null)
                {
                    return false;
                }
                return af.ae.Container.ModuleDefinitionMatchesFilter(viewModel, filter, null);
            }
        }

        internal sealed class ModuleViewModelSequence : IEnumerable<WorkspaceModuleViewModel>
        {
            public WorkspaceModulesViewModel @this;

            /// <summary>
            /// A lazy iterator that builds new view models each time it is enumerated. It yields
            /// one item for each required module whose Resolution is Some and skips unresolved
            /// ones.
            /// </summary>
            public IEnumerator<WorkspaceModuleViewModel> GetEnumerator()
            {
                // The workspace's required modules that were resolved, as its discovery holds them.
                foreach (KeyValuePair<ModuleRef, RequiredModuleStatus> required in @this.workspaceService.Workspace.Discovery.Modules)
                {
                    if (required.Value.Resolution.IsNone)
                    {
                        continue;
                    }
                    ResolvedModule resolved = required.Value.Resolution.Value;
                    Guid moduleId = resolved.Module.Id;

                    DiscoveredModuleViewModel selectedDiscovery = null;
                    FSharpOption<WorkspaceDiscovery> discovery = resolved.Discovery;
                    // An F# None option is represented as null, so this null test is the None
                    // check. A resolution without a discovery leaves selectedDiscovery null.
                    if (discovery != null)
                    {
                        // Takes the first discovered view model whose Path equals the file name of
                        // the discovery path.
                        FSharpOption<DiscoveredModuleViewModel> found =
                            SeqModule.TryFind(new DiscoveryPathMatcher(discovery.Value), @this.discoveries);
                        if (found != null)
                        {
                            selectedDiscovery = found.Value;
                        }
                    }

                    // Stays None unless a loaded module has the same id and a cache. The first
                    // such module wins.
                    FSharpOption<IFileProvider> fileProvider = null;
                    foreach (IWorkspaceModule loaded in @this.workspaceService.Workspace.Modules)
                    {
                        if (loaded.Id == moduleId && loaded.Cache != null)
                        {
                            fileProvider = FSharpOption<IFileProvider>.Some(loaded.Cache.Value.FileProvider);
                            break;
                        }
                    }

                    var viewModel = new WorkspaceModuleViewModel(@this.workspaceService, moduleId, fileProvider, @this.workspace, selectedDiscovery);

                    // Collects the discoveries that could serve this module. Items without a
                    // module definition are skipped. When Symbols has no module for the id,
                    // Empty() is matched in its place.
                    foreach (DiscoveredModuleViewModel candidate in @this.discoveries)
                    {
                        if (candidate.ModuleDefinition == null)
                        {
                            continue;
                        }

                        FSharpOption<Module> candidateModule = @this.workspaceService.Symbols.TryGetModule(candidate.ModuleDefinition.Id);
                        Module module = candidateModule != null ? candidateModule.Value : WorkspaceModuleExtensions.Empty();

                        // A resolved module named "Application" in any letter case, such as
                        // "application", also accepts a discovery whose module matches
                        // ModuleRef.Application, even when the ids differ.
                        bool matches =
                            WorkspaceModuleExtensions.Matches(module, ModuleRef.NewModuleId(resolved.Module.Id))
                            || (string.Equals(resolved.Module.Name, "Application", StringComparison.OrdinalIgnoreCase)
                                && WorkspaceModuleExtensions.Matches(module, ModuleRef.Application));
                        if (!matches)
                        {
                            continue;
                        }

                        // Candidates are recorded only when a selected discovery exists. The one
                        // whose Path equals the selected Path, compared ordinally, is marked as
                        // selected.
                        if (selectedDiscovery != null)
                        {
                            bool isSelected = string.Equals(candidate.Path, selectedDiscovery.Path);
                            viewModel.CandidateDiscoveries.Add(new WorkspaceDiscoveryCandidateViewModel(candidate, isSelected));
                        }
                    }

                    yield return viewModel;
                }
            }

            IEnumerator IEnumerable.GetEnumerator()
            {
                return GetEnumerator();
            }
        }

        internal sealed class DiscoveryPathMatcher : FSharpFunc<DiscoveredModuleViewModel, bool>
        {
            /// <summary>
            /// Captured by the constructor; its Path is compared against each view model's Path.
            /// </summary>
            public WorkspaceDiscovery discovery;

            internal DiscoveryPathMatcher(WorkspaceDiscovery discovery)
            {
                this.discovery = discovery;
            }

            /// <summary>
            /// A discovery without a path never matches. Otherwise only the Name of the path is
            /// compared, so a directory part plays no role.
            /// </summary>
            public override bool Invoke(DiscoveredModuleViewModel viewModel)
            {
                FSharpOption<FilePath> path = discovery.Path;
                if (path == null)
                {
                    return false;
                }
                return string.Equals(path.Value.Name, viewModel.Path);
            }
        }

        /// <summary>
        /// Key selector that orders module view models by their ReverseTopologicalSortOrder value.
        /// </summary>
        internal sealed class ReverseTopologicalSortOrderKey : FSharpFunc<WorkspaceModuleViewModel, int>
        {
            internal ReverseTopologicalSortOrderKey()
            {
            }

            public override int Invoke(WorkspaceModuleViewModel viewModel)
            {
                return viewModel.ReverseTopologicalSortOrder;
            }

            internal static readonly ReverseTopologicalSortOrderKey Instance = new ReverseTopologicalSortOrderKey();
        }

        internal sealed class DependencyDiscoveryChooser : FSharpFunc<DiscoveredModuleViewModel, FSharpOption<Tuple<DiscoveredModuleViewModel, Module>>>
        {
            public ModuleDependency dep;

            internal DependencyDiscoveryChooser(ModuleDependency dep)
            {
                this.dep = dep;
            }

            /// <summary>
            /// Returns Some of the discovery paired with its module when that module matches the
            /// dependency id, or when the dependency is named "Application" in any case and the
            /// module matches ModuleRef.Application. Returns None when nothing was discovered or
            /// neither test holds.
            /// </summary>
            public override FSharpOption<Tuple<DiscoveredModuleViewModel, Module>> Invoke(DiscoveredModuleViewModel discovery)
            {
                FSharpOption<Module> discovered = discovery.DiscoveredModule;
                if (discovered == null)
                {
                    return FSharpOption<Tuple<DiscoveredModuleViewModel, Module>>.None;
                }

                Module module = discovered.Value;
                bool matches =
                    WorkspaceModuleExtensions.Matches(module, ModuleRef.NewModuleId(dep.Id))
                    || (string.Equals(dep.Name, "Application", StringComparison.OrdinalIgnoreCase)
                        && WorkspaceModuleExtensions.Matches(module, ModuleRef.Application));
                if (!matches)
                {
                    return FSharpOption<Tuple<DiscoveredModuleViewModel, Module>>.None;
                }

                return FSharpOption<Tuple<DiscoveredModuleViewModel, Module>>.Some(new Tuple<DiscoveredModuleViewModel, Module>(discovery, module));
            }
        }

        internal sealed class CandidateRejections : FSharpFunc<Tuple<DiscoveredModuleViewModel, Module>, FSharpList<ResolutionExplanation.Rejection>>
        {
            /// <summary>
            /// Status map for the required modules, captured so every candidate is checked against
            /// the same state.
            /// </summary>
            public FSharpMap<ModuleRef, RequiredModuleStatus> modules;

            internal CandidateRejections(FSharpMap<ModuleRef, RequiredModuleStatus> modules)
            {
                this.modules = modules;
            }

            /// <summary>
            /// Only the Module half of the pair is used; the discovery view model is ignored.
            /// </summary>
            public override FSharpList<ResolutionExplanation.Rejection> Invoke(Tuple<DiscoveredModuleViewModel, Module> candidate)
            {
                return ResolutionExplanation.rejections(modules, candidate.Item2);
            }
        }

        internal sealed class RejectionTextOf : FSharpFunc<ResolutionExplanation.Rejection, string>
        {
            internal RejectionTextOf()
            {
            }

            /// <summary>
            /// Passes each rejection to ResolutionExplanation.rejectionText.
            /// </summary>
            public override string Invoke(ResolutionExplanation.Rejection rejection)
            {
                return ResolutionExplanation.rejectionText(rejection);
            }

            internal static readonly RejectionTextOf Instance = new RejectionTextOf();
        }

        internal sealed class RepositoryReconciliation : FSharpFunc<Unit, FSharpAsync<Unit>>
        {
            public WorkspaceModulesViewModel @this;
            /// <summary>
            /// Passed through unchanged to RepositoryUpdateSequence and, from there, to
            /// AddRepositoryForModule.
            /// </summary>
            public bool forceDiff;

            public override FSharpAsync<Unit> Invoke(Unit unitVar)
            {
                // New dictionaries on every invocation, so one refresh never sees the groupings of
                // an earlier one.
                var repositoryMap = new Dictionary<FilePath, RepositoryViewModel>();
                var foldersByRepository = new Dictionary<FilePath, List<string>>();
                FSharpAsyncBuilder builder = ExtraTopLevelOperators.DefaultAsyncBuilder;

                // The collector does all its work synchronously and returns Zero, so this step
                // only fills foldersByRepository.
                FSharpAsync<Unit> collectFolders = builder.For(@this.moduleSummaryArray, new RepositoryFolderCollector(foldersByRepository));
                // Delay puts off building the update pass until the Combine runs it, which is
                // after collectFolders has filled the shared dictionary.
                FSharpAsync<Unit> updateRepositories = builder.Delay(new RepositoryUpdateSequence
                {
                    @this = @this,
                    forceDiff = forceDiff,
                    repositoryMap = repositoryMap,
                    foldersByRepository = foldersByRepository
                });
                return builder.Combine(collectFolders, updateRepositories);
            }
        }

        internal sealed class RepositoryFolderCollector : FSharpFunc<WorkspaceModuleViewModel, FSharpAsync<Unit>>
        {
            public Dictionary<FilePath, List<string>> foldersByRepository;

            internal RepositoryFolderCollector(Dictionary<FilePath, List<string>> foldersByRepository)
            {
                this.foldersByRepository = foldersByRepository;
            }

            /// <summary>
            /// Modules without both a repository path and a physical path add nothing.
            /// </summary>
            public override FSharpAsync<Unit> Invoke(WorkspaceModuleViewModel moduleAgentViewModel)
            {
                FSharpOption<FilePath> repositoryPath = moduleAgentViewModel.DiscoverRepositoryPath;
                string physicalPath = moduleAgentViewModel.PhysicalPath;
                if (repositoryPath != null && physicalPath != null)
                {
                    FilePath repository = repositoryPath.Value;
                    string folder;
                    // A directory path is kept as it is. A file path is replaced by its parent, so
                    // /repo/mod/module.json becomes /repo/mod. When GetDirectoryName returns null,
                    // as for a root, the path itself is used.
                    if (System.IO.Directory.Exists(physicalPath))
                    {
                        folder = physicalPath;
                    }
                    else
                    {
                        folder = System.IO.Path.GetDirectoryName(physicalPath) ?? physicalPath;
                    }

                    // Folders are appended without removing duplicates. Two modules in the same
                    // folder add it twice under their repository.
                    if (foldersByRepository.TryGetValue(repository, out List<string> folders))
                    {
                        folders.Add(folder);
                    }
                    else
                    {
                        foldersByRepository[repository] = new List<string> { folder };
                    }
                }
                return ExtraTopLevelOperators.DefaultAsyncBuilder.Zero();
            }
        }

        internal sealed class RepositoryUpdateSequence : FSharpFunc<Unit, FSharpAsync<Unit>>
        {
            public WorkspaceModulesViewModel @this;
            public bool forceDiff;
            public Dictionary<FilePath, RepositoryViewModel> repositoryMap;
            public Dictionary<FilePath, List<string>> foldersByRepository;

            /// <summary>
            /// Builds the second pass. AddRepositoryForModule runs once per summary with the shared
            /// dictionaries, then AssignRepositoriesStep is delayed until every iteration is done
            /// and receives the same repositoryMap.
            /// </summary>
            public override FSharpAsync<Unit> Invoke(Unit unitVar)
            {
                FSharpAsyncBuilder builder = ExtraTopLevelOperators.DefaultAsyncBuilder;

                FSharpAsync<Unit> updateEach = builder.For(@this.moduleSummaryArray, new AddRepositoryForModule { @this = @this, forceDiff = forceDiff, repositoryMap = repositoryMap, foldersByRepository = foldersByRepository });
                FSharpAsync<Unit> applyMap = builder.Delay(new AssignRepositoriesStep { @this = @this, repositoryMap = repositoryMap });
                return builder.Combine(updateEach, applyMap);
            }
        }
    }
}
