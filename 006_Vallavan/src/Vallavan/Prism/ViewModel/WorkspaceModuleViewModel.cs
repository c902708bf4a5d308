using System;
using Microsoft.FSharp.Core;
using System.Linq;
using System.Collections.Immutable;
using System.Collections.ObjectModel;
using Vallavan.Prism.Mvvm.ViewModels.Al.Module;
using Vallavan.Prism.Mvvm.ViewModels.Recent;
using Vallavan.Prism.ViewModel;
using Vallavan.Workspace;
using Vallavan.FileSystem;
using Vallavan.Index.Symbol;
using CommunityToolkit.Mvvm.Input;
using PrismEnv = Vallavan.Basis.PrismEnv;
using static Vallavan.Basis.ObjectExtensions;
using IO = System.IO;
using RecentItemPathParts = Vallavan.Prism.Mvvm.ViewModels.Recent.RecentItemPathParts;
using RepositoryViewModel = Vallavan.Prism.Mvvm.ViewModels.Git.RepositoryViewModel;
using ModuleSourceDetailsViewModel = Vallavan.Prism.Mvvm.ViewModels.Al.Module.ModuleSourceDetailsViewModel;
using ModuleSettingsViewModel = Vallavan.Prism.Mvvm.ViewModels.Pages.ModuleSettingsViewModel;
using LaunchSettingsViewModel = Vallavan.Prism.Mvvm.ViewModels.Pages.LaunchSettingsViewModel;
using DirectoryAppPropsViewModel = Vallavan.Prism.Mvvm.ViewModels.Pages.DirectoryAppPropsViewModel;
using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Control;
using ModuleRequirements = Vallavan.Prism.ViewModel.ModuleRequirements;
namespace Vallavan.Prism.ViewModel
{
    [Serializable]
    public sealed partial class WorkspaceModuleViewModel : Mvvm.ViewModels.ViewModel, Mvvm.Interfaces.IClipboardTextFormattable
    {
        internal IMemorySafeWorkspaceService workspaceService;
        internal WorkspaceViewModel workspace;
        internal Guid moduleId;
        internal DiscoveredModuleViewModel discovery;
        internal ResolvedModule resolution;
        internal ResolvedModuleViewModel resolutionViewModel;
        internal IFileProvider fileProvider;
        internal Lazy<NamespaceCollectionViewModel> namespaces;
        internal FilePath scopePath;
        internal FSharpOption<FileName> physicalFileNameOpt;
        internal string path;
        internal Module moduleDef;
        internal Lazy<ModuleViewModel> moduleDefViewModel;
        internal int topologicalSortOrder;
        internal int reverseTopologicalSortOrder;
        internal Version sortableVersion;
        internal VersionConstraintViewModel versionConstraint;
        internal ObservableCollection<ApplicableTranslationFileViewModel> applicableTranslationFiles;
        internal ModuleSettingsViewModel moduleSettings;
        internal LaunchSettingsViewModel launchSettings;
        internal DirectoryAppPropsViewModel directoryAppProps;
        internal string configurationSearchQuery;
        internal RepositoryViewModel? repository;
        internal ObjectMetrics objectMetrics;
        internal FSharpMap<Guid, WorkspaceModuleViewModel> resolvedModuleMap;
        internal ObservableCollection<WorkspaceDiscoveryCandidateViewModel> candidateDiscoveries;
        internal ObservableCollection<InboundModuleDependencyViewModel> usedByModules;
        internal ObservableCollection<OutboundModuleDependencyViewModel> usingModules;
        /// <summary>
        /// Gets the discovery for this module.
        /// </summary>
        public DiscoveredModuleViewModel Discovery => discovery;
        /// <summary>
        /// Fills UsedByModules and UsingModules from the symbol index. It only appends and never
        /// clears either collection, so a second call adds every dependency again.
        /// </summary>
        public void SetModuleMap(FSharpMap<Guid, WorkspaceModuleViewModel> resolvedMap)
        {
            resolvedModuleMap = resolvedMap;
            ResolvableVersionConstraints constraints;
            // A module with no recorded constraints is treated as unconstrained, so every
            // dependent is still listed.
            if (workspaceService.Workspace.Discovery.Modules.TryFind(ModuleRef.NewModuleId(moduleDef.Id)) is { } required)
            {
                constraints = new ResolvableVersionConstraints(ImmutableHashSet.CreateRange(required.Value.Constraints));
            }
            else
            {
                constraints = ResolvableVersionConstraints.Unconstrained;
            }
            FSharpList<ModuleRequirements.DependentRequirement> dependents = ModuleRequirements.ofDependents(constraints, workspaceService.Symbols.ModuleDependents(moduleDef.Id));
            foreach (ModuleRequirements.DependentRequirement requirement in dependents)
            {
                Guid depId = requirement.dependentId;
                // "?" marks a dependent that the symbol index knows about but that is not in the
                // resolved map. Its row still appears, with placeholder identity.
                string publisher = "?";
                string name = "?";
                string version = "?";
                // TryFind returns a null option when the key is absent, so null here means the
                // dependent was not resolved in this workspace.
                FSharpOption<WorkspaceModuleViewModel> dependent = resolvedMap.TryFind(depId);
                if (dependent != null)
                {
                    WorkspaceModuleViewModel x = dependent.Value;
                    publisher = x.Module.Publisher;
                    name = x.Module.Name;
                    version = x.Module.Version.ToString();
                }
                InboundModuleDependencyViewModel inbound = new InboundModuleDependencyViewModel();
                inbound.workspace = workspace;
                inbound.id = depId;
                inbound.publisher = publisher;
                inbound.name = name;
                inbound.Version = version;
                // A requirement without a constraint gets an empty constraint view model, so the
                // row never holds null.
                inbound.VersionConstraint = requirement.requirement != null
                    ? VersionConstraintViewModel.Create(requirement.requirement.Value)
                    : new VersionConstraintViewModel();
                inbound.IsDeciding = requirement.isDeciding;
                // Inbound rows are always marked as resolved and carry no source. Only outbound
                // rows can show unresolved state.
                inbound.Source = null;
                // The row's select command selects its own dependent, by the id set above.
                inbound.isResolved = true;
                inbound.isUnresolvedWorkspaceDependency = false;
                inbound.isUnresolvedNonWorkspaceDependency = false;
                usedByModules.Add(inbound);
            }
            ImmutableHashSet<Guid> dependencies = workspaceService.Symbols.ModuleDependencies(moduleDef.Id);
            foreach (Guid depId in dependencies)
            {
                // Outbound rows use empty strings where inbound rows use "?". A dependency that is
                // missing from DiscoveryModules or from moduleDef.Dependencies shows blank
                // identity.
                string publisher = "";
                string name = "";
                string version = "";
                FSharpOption<ModuleSource> source = null;
                FSharpOption<DependencyMagic> magic = null;
                VersionConstraintViewModel dependencyConstraint;
                FSharpOption<RequiredModuleStatus> status = workspaceService.Workspace.Discovery.Modules.TryFind(ModuleRef.NewModuleId(depId));
                // When discovery has no entry, the row reuses this module's own constraint
                // instance rather than a per-dependency one.
                if (status == null)
                {
                    dependencyConstraint = versionConstraint;
                }
                else
                {
                    FSharpValueOption<ResolvedModule> resolved = status.Value.Resolution;
                    if (resolved.IsSome)
                    {
                        // The version is filled only when discovery resolved the dependency.
                        // Publisher and name come from the declaring dependency below, so they can
                        // be set while the version stays empty.
                        version = resolved.Item.Module.Version.ToString();
                    }
                    dependencyConstraint = new VersionConstraintViewModel();
                    // The first declared dependency with a matching id wins. Any later duplicates
                    // with the same id are ignored.
                    ModuleDependency dependency = moduleDef.Dependencies.FirstOrDefault(d => d.Id == depId);
                    if (dependency != null)
                    {
                        publisher = dependency.Publisher;
                        name = dependency.Name;
                        magic = dependency.Magic;
                        FSharpOption<VersionConstraint> constraint = FSharpOption<VersionConstraint>.Some(Vallavan.Workspace.VersionConstraint.NewAtLeast(dependency.Version));
                        if (constraint != null)
                        {
                            dependencyConstraint = VersionConstraintViewModel.Create(constraint.Value);
                        }
                        // The source recorded here is this module's own resolution source, not the
                        // dependency's. The unresolved-workspace and unresolved-non-workspace
                        // flags below depend on it.
                        source = FSharpOption<ModuleSource>.Some(resolution.Discovery is { } found && found.Value.IsWorkspaceModule ? ModuleSource.Workspace : ModuleSource.PackageCache);
                    }
                }
                OutboundModuleDependencyViewModel outbound = new OutboundModuleDependencyViewModel();
                outbound.workspace = workspace;
                ((CommonModuleDependencyViewModel)outbound).id = depId;
                outbound.publisher = publisher;
                outbound.name = name;
                outbound.Version = version;
                outbound.VersionConstraint = dependencyConstraint;
                outbound.Source = source != null ? source.Value : null;
                // Magic is copied only when discovery knew the dependency. Otherwise the row keeps
                // the default that its constructor gives it.
                if (status != null)
                {
                    outbound.Magic = magic != null ? magic.Value : null;
                }
                outbound.isResolved = workspaceService.Symbols.ContainsModule(depId);
                // The two unresolved flags exclude each other. Both stay false when the dependency
                // resolves or when no source was recorded, which happens when there is no
                // declaring dependency or no discovery entry.
                outbound.isUnresolvedWorkspaceDependency = !workspaceService.Symbols.ContainsModule(depId)
                    && source != null
                    && source.Value.Equals(ModuleSource.Workspace);
                outbound.isUnresolvedNonWorkspaceDependency = !workspaceService.Symbols.ContainsModule(depId)
                    && source != null
                    && !source.Value.Equals(ModuleSource.Workspace);
                usingModules.Add(outbound);
            }
        }
        /// <summary>
        /// Gets the path of the Git repository that contains the physical module file, when one is found.
        /// </summary>
        public FSharpOption<FilePath> DiscoverRepositoryPath
        {
            get
            {
                // Modules that have no physical file, such as those without a local path, skip Git
                // discovery entirely.
                if (physicalFileNameOpt == null)
                {
                    return null;
                }
                // This runs a Git discovery on every get, with no caching, so bindings that read
                // it often repeat the lookup.
                return LibGit2SharpHelper.Discover(physicalFileNameOpt.Value.Path.Value);
            }
        }
        /// <summary>
        /// Gets a value indicating whether the current application has the developer feature enabled.
        /// </summary>
        public bool HasDeveloperFeature => workspaceService.Application.HasDeveloperFeature;
        /// <summary>
        /// Gets the workspace view model that owns this module view model.
        /// </summary>
        public WorkspaceViewModel Workspace => workspace;
        /// <summary>
        /// Gets the unique identifier for this module.
        /// </summary>
        public Guid ModuleId => moduleId;
        /// <summary>
        /// Gets the path for this module scope.
        /// </summary>
        public string AgentPath => scopePath.Name;
        /// <summary>
        /// Gets the workspace-relative path of the module file.
        /// </summary>
        public string Path => path;
        /// <summary>
        /// Gets the path to the Git repository containing this module.
        /// </summary>
        public string? RepositoryPath
        {
            get
            {
                return repository?.Path;
            }
        }
        /// <summary>
        /// Gets the local physical file path for this module, when one exists.
        /// </summary>
        public string? PhysicalPath
        {
            get
            {
                return physicalFileNameOpt != null ? physicalFileNameOpt.Value.Name : null;
            }
        }
        /// <summary>
        /// This mirrors PhysicalPath but gives the file URI, and is null when there is no physical
        /// file.
        /// </summary>
        public Uri? PhysicalPathUri
        {
            get
            {
                return physicalFileNameOpt != null ? physicalFileNameOpt.Value.Path.FileUri : null;
            }
        }
        /// <summary>
        /// Gets the namespace collection associated with this module view model.
        /// </summary>
        public NamespaceCollectionViewModel Namespaces => namespaces.Value;
        /// <summary>
        /// Gets the command that opens the physical module file in the configured editor.
        /// </summary>
        public IAsyncRelayCommand<object> OpenPathCommand => Command.Async<object>(FuncConvert.FromFunc<object, FSharpAsync<Unit>>(param => InvokeEditorPathAsync(this)), null);
        /// <summary>
        /// Gets the command that shows module-relationship analysis for the current module.
        /// </summary>
        public IRelayCommand<object> ShowModuleRelationsCommand => Command.Sync<object>(FuncConvert.FromAction<object>(param => ShowModuleRelations(this)), null);
        /// <summary>
        /// Gets the command that selects this module in the workspace.
        /// </summary>
        public IRelayCommand<object> SelectModuleCommand => Command.Sync<object>(FuncConvert.FromAction<object>(param => SelectModule(this)), null);
        /// <summary>
        /// Gets the discovery candidates associated with this module view model.
        /// </summary>
        public ObservableCollection<WorkspaceDiscoveryCandidateViewModel> CandidateDiscoveries => candidateDiscoveries;
        /// <summary>
        /// Gets the collection of modules that depend on the current module.
        /// </summary>
        public ObservableCollection<InboundModuleDependencyViewModel> UsedByModules => usedByModules;
        /// <summary>
        /// Gets the collection of modules used by the current module.
        /// </summary>
        public ObservableCollection<OutboundModuleDependencyViewModel> UsingModules => usingModules;
        /// <summary>
        /// Gets a value that indicates whether the module has at least one unresolved dependency.
        /// </summary>
        public bool IsUsingUnresolvedStatusDependency => usingModules.Any(dependency => !dependency.IsResolved);
        /// <summary>
        /// Gets a value indicating whether the module has at least one unresolved workspace dependency.
        /// </summary>
        public bool IsUsingUnresolvedWorkspaceDependency => usingModules.Any(dependency => dependency.IsUnresolvedWorkspaceDependency);
        /// <summary>
        /// Gets a value indicating whether the module has at least one unresolved package or symbol dependency.
        /// </summary>
        public bool IsUsingUnresolvedNonWorkspaceDependency => usingModules.Any(dependency => dependency.IsUnresolvedNonWorkspaceDependency);
        /// <summary>
        /// Gets a value that determines whether the module represents the system module.
        /// </summary>
        /// <value>
        /// <c>true</c> if the module identifier matches the defined system module identifier; otherwise, <c>false</c>.
        /// </value>
        public bool IsSystemModule => moduleDef.Id == global::Vallavan.Workspace.Modules.System.Id;
        /// <summary>
        /// Gets the classified role of the module.
        /// </summary>
        public ModuleRoleKind RoleKind
        {
            get
            {
                Guid id = moduleDef.Id;
                // SystemApplication is grouped with System as the same role. Identity checks come
                // before the Test check, so a well-known module is never classified as Test.
                if (id == global::Vallavan.Workspace.Modules.System.Id)
                {
                    return ModuleRoleKind.System;
                }
                else if (id == global::Vallavan.Workspace.Modules.SystemApplication.Id)
                {
                    return ModuleRoleKind.System;
                }
                else if (id == global::Vallavan.Workspace.Modules.BaseApplication.Id)
                {
                    return ModuleRoleKind.Base;
                }
                else if (id == global::Vallavan.Workspace.Modules.Application.Id)
                {
                    return ModuleRoleKind.Application;
                }
                else if (moduleDef.Test != null)
                {
                    return ModuleRoleKind.Test;
                }
                else
                {
                    return ModuleRoleKind.Other;
                }
            }
        }
        /// <summary>
        /// Gets a value indicating whether the module's inbound dependencies are shown.
        /// </summary>
        public bool IsUsedByVisible
        {
            get
            {
                // The System module never shows its inbound list, however many modules depend on
                // it.
                if (moduleDef.Id == global::Vallavan.Workspace.Modules.System.Id)
                {
                    return false;
                }
                else
                {
                    return usedByModules.Count > 0;
                }
            }
        }
        /// <summary>
        /// Gets the workspace module definition for this view model.
        /// </summary>
        /// <returns>The underlying <see cref="Vallavan.Workspace.Module"/> backing this view model.</returns>
        public Module Module => moduleDef;
        /// <summary>
        /// Gets the cached module view model.
        /// </summary>
        public ModuleViewModel ModuleView => moduleDefViewModel.Value;
        public int TopologicalSortOrder => topologicalSortOrder;
        public int ReverseTopologicalSortOrder => reverseTopologicalSortOrder;
        /// <summary>
        /// Gets a value indicating whether the module has explicit propagate-dependencies intent.
        /// </summary>
        public bool PropagateDependencies
        {
            get
            {
                return ModuleExtensions.GetPropagateDependencies(moduleDef);
            }
        }
        /// <summary>
        /// Gets the show-my-code state requested by module properties.
        /// </summary>
        public bool ShowMyCode
        {
            get
            {
                return ModuleExtensions.GetShowMyCode(moduleDef);
            }
        }
        /// <summary>
        /// Gets the parsed version of this module.
        /// </summary>
        /// <returns>A <see cref="Version"/> instance used for version-based ordering and comparisons.</returns>
        public Version Version => sortableVersion;
        /// <summary>
        /// Gets the current version constraint for this module.
        /// </summary>
        public VersionConstraintViewModel VersionConstraint => versionConstraint;
        /// <summary>
        /// Gets the object metrics.
        /// </summary>
        public ObjectMetrics ObjectMetrics
        {
            get
            {
                return objectMetrics;
            }
            set
            {
                ObjectMetrics _prev1 = objectMetrics;
                // The value is compared with object.Equals, so a value that is equal but a
                // different instance raises no change notification.
                if (!(Equals(value, _prev1)))
                {
                    objectMetrics = value;
                    OnPropertyChanged("ObjectMetrics");
                }
            }
        }
        /// <summary>
        /// Gets the resolved source of this module.
        /// </summary>
        public ResolvedModuleViewModel? Resolution => resolutionViewModel;
        /// <summary>
        /// This is true only when a symbol scope exists and its usage is symbol-only-detached.
        /// SymbolSourceReason follows the same rule and returns text only in that case.
        /// </summary>
        public bool IsSymbolSource
        {
            get
            {
                FSharpValueOption<ModuleSymbolIndex> _localScopeIndex = workspaceService.Symbols.FindModuleScope(moduleDef.Id);
                if (_localScopeIndex.IsSome)
                {
                    FSharpOption<CompilationUnitTypeUsage> usage = _localScopeIndex.Item.CompilationUnitTypeUsage;
                    return usage != null && usage.Value.IsOnlySymbolDetached;
                }
                else
                {
                    return false;
                }
            }
        }
        public string? SymbolSourceReason
        {
            get
            {
                FSharpValueOption<ModuleSymbolIndex> _localScopeIndex = workspaceService.Symbols.FindModuleScope(moduleDef.Id);
                if (_localScopeIndex.IsSome)
                {
                    FSharpOption<CompilationUnitTypeUsage> usage = _localScopeIndex.Item.CompilationUnitTypeUsage;
                    if (usage != null && usage.Value.IsOnlySymbolDetached)
                    {
                        return "Source code is unavailable because the package does not contain AL source files.";
                    }
                    return null;
                }
                else
                {
                    return null;
                }
            }
        }
        /// <summary>
        /// Gets a value indicating whether this module's source is the workspace, not an external package.
        /// </summary>
        /// <value>
        /// <see langword="true"/> if the module source is the workspace, otherwise <see langword="false"/>.
        /// </value>
        public bool IsWorkspaceSource => resolution.Discovery is { } found && found.Value.IsWorkspaceModule;
        /// <summary>
        /// A workspace module with no repository is neither tracked nor untracked, and SourceType
        /// falls back to Workspace.
        /// </summary>
        public bool IsUntrackedGitWorkspaceSource => this.IsWorkspaceSource && repository != null && !repository.IsTracked;
        /// <summary>
        /// Gets a value indicating whether the module's workspace source is tracked by Git.
        /// </summary>
        public bool IsTrackedGitWorkspaceSource => this.IsWorkspaceSource && repository != null && repository.IsTracked;
        /// <summary>
        /// Every non-workspace source counts as a package, whatever its kind.
        /// </summary>
        public bool IsPackageSource => (!(this.IsWorkspaceSource));
        /// <summary>
        /// Gets the settings view model for the current workspace module, or <see langword="null"/> when the module is not a workspace source.
        /// </summary>
        public ModuleSettingsViewModel? ModuleSettings
        {
            get
            {
                WorkspaceModuleViewModel self = this;
                // The settings page is created once and cached. Only DisposeModuleSettings clears
                // it, and it is rebuilt on the next get.
                if (moduleSettings != null)
                {
                    return moduleSettings;
                }
                if (!self.IsWorkspaceSource)
                {
                    return null;
                }
                WorkspaceSourceRef profile = workspaceService.WorkspaceSource;
                bool isFolder = profile.Type == WorkspaceSourceType.Directory;
                // The parent path is passed only for folder workspaces that have a workspace path.
                // Otherwise it is null.
                string parentPath = isFolder && profile.WorkspacePath != null ? profile.WorkspacePath.Value.Value : null;
                string moduleDirectory = physicalFileNameOpt != null ? physicalFileNameOpt.Value.Path.Parent.Value : null;
                // The search query in effect when the page is created is copied here. Later
                // changes reach the page through ConfigurationSearchQuery.
                self.moduleSettings = new ModuleSettingsViewModel(isFolder, PrismEnv.UserSettingsPath, parentPath, moduleDirectory, null) { SearchQuery = configurationSearchQuery };
                return self.moduleSettings;
            }
        }
        /// <summary>
        /// Disposes and clears the cached settings and launch pages so that the next get rebuilds
        /// them. DirectoryAppProps is not cleared here and stays cached.
        /// </summary>
        public void DisposeModuleSettings()
        {
            if (moduleSettings != null)
            {
                moduleSettings.Dispose();
                moduleSettings = null;
            }
            if (launchSettings != null)
            {
                launchSettings.Dispose();
                launchSettings = null;
            }
        }
        /// <summary>
        /// Gets the launch settings view model for the current workspace module, or <see langword="null"/> when the module is not a workspace source.
        /// </summary>
        public LaunchSettingsViewModel? LaunchSettings
        {
            get
            {
                if (launchSettings != null)
                {
                    return launchSettings;
                }
                if (!IsWorkspaceSource)
                {
                    return null;
                }
                string moduleDirectory = physicalFileNameOpt != null ? physicalFileNameOpt.Value.Path.Parent.Value : null;
                launchSettings = new LaunchSettingsViewModel(moduleDirectory);
                return launchSettings;
            }
        }
        /// <summary>
        /// Gets the directory app properties view model for the current workspace module, or <see langword="null"/> when the module is not a workspace source.
        /// </summary>
        public DirectoryAppPropsViewModel? DirectoryAppProps
        {
            get
            {
                if (directoryAppProps != null)
                {
                    return directoryAppProps;
                }
                if (!IsWorkspaceSource)
                {
                    return null;
                }
                string moduleDirectory = physicalFileNameOpt != null ? physicalFileNameOpt.Value.Path.Parent.Value : null;
                directoryAppProps = new DirectoryAppPropsViewModel(moduleDirectory) { SearchQuery = configurationSearchQuery };
                return directoryAppProps;
            }
        }
        /// <summary>
        /// Gets or sets the search query applied to the module's configuration pages.
        /// </summary>
        public string ConfigurationSearchQuery
        {
            get
            {
                return configurationSearchQuery;
            }
            set
            {
                configurationSearchQuery = value;
                // Reading these properties builds the pages if they do not exist yet, so setting a
                // query eagerly creates them for workspace modules. For package modules the query
                // is only stored.
                ModuleSettingsViewModel? settings = ModuleSettings;
                if (settings != null)
                {
                    settings.SearchQuery = value;
                }
                DirectoryAppPropsViewModel? appProps = DirectoryAppProps;
                if (appProps != null)
                {
                    appProps.SearchQuery = value;
                }
            }
        }
        /// <summary>
        /// Gets the kind of source this module comes from.
        /// </summary>
        public ModuleSourceType SourceType
        {
            get
            {
                if (IsWorkspaceSource)
                {
                    if (IsUntrackedGitWorkspaceSource)
                    {
                        return ModuleSourceType.WorkspaceSourceUntrackedGit;
                    }
                    if (IsTrackedGitWorkspaceSource)
                    {
                        return ModuleSourceType.WorkspaceSourceTrackedGit;
                    }
                    return ModuleSourceType.WorkspaceSource;
                }
                // Package modules reachable only through other packages are told apart from direct
                // packages. Both kinds are then marked as symbols-only when IsSymbolSource is
                // true.
                if (TransitiveOnlyPackageModules.get(workspaceService.Application.Logger, workspaceService.Symbols).Contains(moduleId))
                {
                    return ModuleSourceTypeExtensions.WithSymbolsOnly(ModuleSourceType.TransitivePackage, IsSymbolSource);
                }
                return ModuleSourceTypeExtensions.WithSymbolsOnly(ModuleSourceType.Package, IsSymbolSource);
            }
        }
        /// <summary>
        /// Gets the details describing where this module's source is located.
        /// </summary>
        public ModuleSourceDetailsViewModel SourceDetails
        {
            get
            {
                string physicalPath = PhysicalPath;
                // With no physical file, the details carry only the source type and no locations.
                if (physicalPath == null)
                {
                    return new ModuleSourceDetailsViewModel(SourceType, null, null, null);
                }
                if (!IsWorkspaceSource)
                {
                    // The path is cut just after the first ".app", matched without regard to case,
                    // so that a path into a package points at the package file. For example,
                    // "C:\p\X.app\src\a.al" becomes "C:\p\X.app". A path without ".app" is kept as
                    // it is.
                    int appIndex = physicalPath.IndexOf(".app", StringComparison.OrdinalIgnoreCase);
                    string packagePath = appIndex == -1 ? physicalPath : physicalPath.Substring(0, appIndex + ".app".Length);
                    return new ModuleSourceDetailsViewModel(SourceType, af.ae.Container.SplitRecentPath(packagePath), null, null);
                }
                string directory = System.IO.Path.GetDirectoryName(physicalPath);
                RecentItemPathParts folderParts = directory == null
                    ? null
                    : RecentItemContext.parts(FSharpList<string>.Empty, af.ae.Container.AliasPath(directory));
                RecentItemPathParts repositoryParts;
                RepositoryViewModel? repo = repository;
                if (repo == null)
                {
                    repositoryParts = null;
                }
                else
                {
                    // The working directory is preferred over the repository path. The repository
                    // path is used when the working directory is null.
                    string repositoryDirectory = repo.WorkingDirectory ?? repo.Path;
                    repositoryParts = RecentItemContext.parts(FSharpList<string>.Empty, af.ae.Container.AliasPath(repositoryDirectory));
                }
                return new ModuleSourceDetailsViewModel(SourceType, folderParts, repository, repositoryParts);
            }
        }
        /// <summary>
        /// Gets or sets the Git repository that contains this module.
        /// </summary>
        public RepositoryViewModel? Repository
        {
            get
            {
                return repository;
            }
            set
            {
                // The dependent source properties are raised only when the value actually changes.
                // UpdateAgent still runs on every set, so the module view model is refreshed even
                // when the same repository is assigned again.
                if (this.SetAndThen(ref repository, value, "Repository"))
                {
                    OnPropertiesChanged(new string[] { "IsUntrackedGitWorkspaceSource", "IsTrackedGitWorkspaceSource", "SourceType", "SourceDetails", "RepositoryPath" });
                }
                UpdateAgent();
            }
        }
        /// <summary>
        /// Pushes the current source type, source details and back-reference to the module
        /// definition view model. The cached instance is used when one exists; otherwise the
        /// workspace is asked for it.
        /// </summary>
        public void UpdateAgent()
        {
            ModuleViewModel _model;
            if (moduleDefViewModel.IsValueCreated && moduleDefViewModel.Value != null)
            {
                _model = moduleDefViewModel.Value;
            }
            else
            {
                _model = workspace.GetModuleDefinitionOrDefault(moduleDef.Id);
            }
            if (_model == null)
            {
                // If no definition exists yet, a fresh lazy is installed so that a later read
                // retries the workspace lookup, and nothing is pushed now.
                moduleDefViewModel = new Lazy<ModuleViewModel>(() => workspace.GetModuleDefinitionOrDefault(moduleDef.Id));
                return;
            }
            if (!(moduleDefViewModel.IsValueCreated && moduleDefViewModel.Value != null))
            {
                // A model fetched directly is stored as an already-created lazy, so ModuleView
                // returns the same instance that was just updated.
                moduleDefViewModel = LazyExtensions.CreateFromValue(_model);
            }
            _model.SourceType = SourceType;
            _model.SourceDetails = SourceDetails;
            _model.Agent = this;
        }
    }
}
