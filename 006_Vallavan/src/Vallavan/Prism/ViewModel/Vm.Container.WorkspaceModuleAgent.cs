/*
 * Presents one workspace module to the UI by wrapping its agent, resolution and module definition,
 * and exposes paths, source classification, dependency lists, object counts and commands for
 * binding. SetModuleMap must be called with the map of all module view models keyed by module id.
 * It fills the inbound list from the symbol service's dependents, and the outbound list from its
 * dependencies, taking names and version constraints from discovery status and this module's
 * declared dependencies. The source flags and SourceType are recomputed on each read from the
 * resolution source and the repository, and the Repository setter raises change notifications for
 * them. CalculateObjectMetrics walks the agent's files to tally objects, and UpdateAgent makes the
 * module view model point back at this instance whether or not it has been created yet.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using CommunityToolkit.Mvvm.Input;
using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Control;
using Microsoft.FSharp.Core;
using Vallavan.Basis;
using Vallavan.FileSystem;
using Vallavan.Prism.Mvvm.ViewModels.Al.Module;
using Vallavan.Prism.Mvvm.ViewModels.Git;
using Vallavan.Syntax;
using Vallavan.Workspace;

namespace Vallavan.Prism.ViewModel;

[Serializable]
public sealed partial class WorkspaceModuleAgentViewModel : Vallavan.Prism.Mvvm.ViewModels.ViewModel, IModuleAgentViewModel {
    /// <summary>
    /// Source of symbol lookups (dependents, dependencies, ContainsModule), discovery status and
    /// application features; SetModuleMap and several properties dereference it, so it must be set
    /// before they are used.
    /// </summary>
    internal IMemorySafeWorkspaceService workspaceService;

    /// <summary>
    /// Workspace view model whose SelectedModuleViewModel is set by SelectModuleCommand.
    /// </summary>
    internal WorkspaceViewModel workspace;

    internal WorkspaceDiscoveryViewModel2 discovery;

    /// <summary>
    /// Agent that supplies the module's files, path, status, file tally and completion tasks;
    /// CalculateObjectMetrics reads its file list.
    /// </summary>
    internal IWorkspaceModuleAgent agent;

    /// <summary>
    /// Its Source decides IsWorkspaceSource and, in SetModuleMap, becomes the Source of outbound
    /// entries that have discovery status and a matching declared dependency.
    /// </summary>
    internal ResolvedModule resolution;

    internal ResolvedModuleViewModel resolutionViewModel;

    /// <summary>
    /// Created on the first read of Namespaces and then reused.
    /// </summary>
    internal Lazy<NamespaceCollectionViewModel> namespaces;

    /// <summary>
    /// Null (F# None) when the module has no physical file; PhysicalPath, PhysicalPathUri and
    /// DiscoverRepositoryPath then return null.
    /// </summary>
    internal FSharpOption<FileName> physicalFileNameOpt;

    internal string path;

    /// <summary>
    /// Module definition: its Id keys dependency lookups and the System check, and its Dependencies
    /// supply publisher, name, magic and version constraint for outbound entries.
    /// </summary>
    internal Module moduleDef;

    /// <summary>
    /// UpdateAgent may replace this lazy with a wrapping one, so always read the module view model
    /// through this field rather than through a copy taken earlier.
    /// </summary>
    internal Lazy<ModuleViewModel> moduleDefViewModel;

    /// <summary>
    /// Returned unchanged by TopologicalSortOrder.
    /// </summary>
    internal int topologicalSortOrder;

    /// <summary>
    /// Returned unchanged by ReverseTopologicalSortOrder.
    /// </summary>
    internal int reverseTopologicalSortOrder;

    /// <summary>
    /// Returned by the Version property.
    /// </summary>
    internal Version sortableVersion;

    /// <summary>
    /// Used as the constraint of outbound entries whose dependency has no discovery status.
    /// </summary>
    internal VersionConstraintViewModel versionConstraint;

    internal ObservableCollection<ApplicableTranslationFileViewModel> applicableTranslationFiles;

    /// <summary>
    /// Null when the module has no repository; RepositoryPath and the Git source flags check for
    /// that before reading it.
    /// </summary>
    internal RepositoryViewModel repository;

    /// <summary>
    /// Read and written through the ObjectMetrics property; CalculateObjectMetrics only returns a
    /// tally and does not write here.
    /// </summary>
    internal ObjectMetrics objectMetrics;

    /// <summary>
    /// Stored by SetModuleMap; maps a module id to its view model.
    /// </summary>
    internal FSharpMap<Guid, WorkspaceModuleAgentViewModel> resolvedModuleMap;

    /// <summary>
    /// Exposed as CandidateDiscoveries.
    /// </summary>
    internal ObservableCollection<WorkspaceDiscoveryCandidateViewModel> candidateDiscoveries;

    /// <summary>
    /// Filled by SetModuleMap with one entry per module that depends on this one.
    /// </summary>
    internal ObservableCollection<InboundModuleDependencyViewModel> usedByModules;

    /// <summary>
    /// Filled by SetModuleMap with one entry per module this one depends on; the IsUsingUnresolved
    /// flags scan it.
    /// </summary>
    internal ObservableCollection<OutboundModuleDependencyViewModel> usingModules;

    public WorkspaceDiscoveryViewModel2 Discovery {
        get {
            return this.discovery;
        }
    }

    /// <summary>
    /// Returns the agent's Module value, which is typed as a RequiredModuleStatus.
    /// </summary>
    public RequiredModuleStatus GetStatus() {
        return this.agent.Module;
    }

    /// <summary>
    /// Appends one inbound entry per dependent id and one outbound entry per dependency id that the
    /// symbol service reports for this module's id. Neither list is cleared first, so calling this
    /// a second time adds a second set of entries. resolvedMap only supplies display fields for
    /// inbound entries, and an id missing from it still gets an entry.
    /// </summary>
    public void SetModuleMap(FSharpMap<Guid, WorkspaceModuleAgentViewModel> resolvedMap) {
        this.resolvedModuleMap = resolvedMap;
        Guid moduleId = moduleDef.Id;
        // The enumerator is disposed in the finally block, so the sequence is released even when
        // building an entry throws.
        IEnumerator<Guid> enumerator = ((IEnumerable<Guid>)
                this.workspaceService.Symbols.ModuleDependents(moduleId)).GetEnumerator();

        string publisher, name, version;

        try {
            while (enumerator.MoveNext()) {
                Guid dependentId = enumerator.Current;
                ObservableCollection<InboundModuleDependencyViewModel> usedBy = this.usedByModules;
                // Placeholders for a dependent that is not in resolvedMap; they are reset on each
                // pass so one dependent's values never carry over to the next.
                publisher = "?";
                name = "?";
                version = "?";
                // TryFind yields null (None) when the id is not in the map, and the placeholders
                // then stay.
                FSharpOption<WorkspaceModuleAgentViewModel> dependentOpt = resolvedMap.TryFind(dependentId);
                if (dependentOpt != null) {
                    WorkspaceModuleAgentViewModel dependent = dependentOpt.Value;
                    publisher = dependent.Module.Publisher;
                    name = dependent.Module.Name;
                    version = ObjectExtensions.ToDisplayString(dependent.Module.Version);
                }
                // Inbound entries are always flagged resolved and never unresolved, whether or not
                // the id was found in the map.
                InboundModuleDependencyViewModel value = new() {
                    Id = dependentId,
                    Publisher = publisher,
                    Name = name,
                    Version = version,
                    Source = null,
                    SelectModuleCommand = (IRelayCommand)Command.Sync<object>(FuncConvert.FromAction<object>(a => {
                        // The lambda captures this iteration's dependentId, so each entry's
                        // command selects its own module.
                        this.SelectModule(dependentId);
                    }), null),
                    IsResolved = true,
                    IsUnresolvedWorkspaceDependency = false,
                    IsUnresolvedNonWorkspaceDependency = false
                };
                usedBy.Add(value);
            }
        } finally {
            enumerator.Dispose();
        }
        // The variable is reused for the dependency sequence, which is likewise disposed in a
        // finally block.
        enumerator = ((IEnumerable<Guid>)
                this.workspaceService.Symbols.ModuleDependencies(moduleId)).GetEnumerator();

        try {
            while (enumerator.MoveNext()) {
                Guid dependencyId = enumerator.Current;
                ObservableCollection<OutboundModuleDependencyViewModel> usingList = this.usingModules;
                // Outbound defaults are empty strings rather than the "?" used for inbound
                // entries.
                publisher = "";
                name = "";
                version = "";
                // Both stay None unless this module's own dependency list names the id and
                // discovery has a status for it.
                FSharpOption<ModuleSource> source = null;
                FSharpOption<DependencyMagic> magic = null;
                // Looks up discovery status by module id; null means discovery holds no record of
                // this dependency.
                FSharpOption<RequiredModuleStatus> statusOpt = this.workspaceService.Workspace.Discovery.Modules.TryFind(ModuleRef.NewModuleId(dependencyId));
                OutboundModuleDependencyViewModel value2;
                // In this branch source is still null, so both unresolved flags evaluate to false
                // and only IsResolved reflects ContainsModule; the entry also reuses this module's
                // own versionConstraint.
                if (statusOpt == null) {
                    value2 = new() {
                        Id = dependencyId,
                        Publisher = publisher,
                        Name = name,
                        Version = version,
                        Source = null,
                        VersionConstraint = versionConstraint,
                        SelectModuleCommand = (IRelayCommand)Command.Sync<object>(FuncConvert.FromAction<object>(a => {
                            this.SelectModule(dependencyId);
                        }), null),
                        IsResolved = this.workspaceService.Symbols.ContainsModule(dependencyId),
                        IsUnresolvedWorkspaceDependency =
                            !this.workspaceService.Symbols.ContainsModule(dependencyId)
                            && source != null &&
                            source.Value.Equals(ModuleSource.Workspace, LanguagePrimitives.GenericEqualityComparer),
                        IsUnresolvedNonWorkspaceDependency =
                            !this.workspaceService.Symbols.ContainsModule(dependencyId)
                            && source != null &&
                            !source.Value.Equals(ModuleSource.Workspace, LanguagePrimitives.GenericEqualityComparer)
                    };
                } else {
                    RequiredModuleStatus status = statusOpt.Value;
                    FSharpValueOption<ResolvedModule> resolution = status.Resolution;
                    // Tag 1 is ValueSome; only a resolved status supplies a version, otherwise
                    // version stays empty.
                    if (resolution.Tag == 1) {
                        ResolvedModule resolvedModule = resolution.Item;
                        version = resolvedModule.Module.Version;
                    }
                    // Default empty constraint, kept when no declared dependency matches or the
                    // match has no constraint.
                    VersionConstraintViewModel versionConstraintViewModel = new VersionConstraintViewModel();
                    // Takes the first declared dependency whose ModuleId equals the id; later
                    // duplicates are ignored.
                    FSharpOption<ModuleDependency> dependencyOpt = SeqModule.TryHead<ModuleDependency>(
                            SeqModule.Filter<ModuleDependency>(
                                FSharpFunc<ModuleDependency, bool>.FromConverter(a => a.ModuleId.Equals(dependencyId)),
                                (IEnumerable<ModuleDependency>)moduleDef.Dependencies));
                    if (dependencyOpt != null) {
                        ModuleDependency dependency = dependencyOpt.Value;
                        publisher = dependency.Publisher;
                        name = dependency.Name;
                        magic = dependency.Magic;
                        // TryGetVersionConstraint yields null (None) when the declaration carries
                        // no constraint.
                        FSharpOption<VersionConstraint> constraintOpt = WorkspaceModuleExtensions.TryGetVersionConstraint(dependency);
                        if (constraintOpt != null) {
                            VersionConstraint constraint = constraintOpt.Value;
                            versionConstraintViewModel = VersionConstraintViewModel.Create(constraint);
                        }
                        // Source comes from this module's own resolution and is set only when a
                        // declared dependency matched.
                        source = FSharpOption<ModuleSource>.Some(this.resolution.Source);
                    }
                    value2 = new() {
                        Id = dependencyId,
                        Publisher = publisher,
                        Name = name,
                        Version = version,
                        Source = source != null ? source.Value : null,
                        Magic = magic != null ? magic.Value : null,
                        VersionConstraint = versionConstraintViewModel,
                        SelectModuleCommand = (IRelayCommand)Command.Sync<object>(FuncConvert.FromAction<object>(a => {
                            this.SelectModule(dependencyId);
                        }), null),
                        IsResolved = this.workspaceService.Symbols.ContainsModule(dependencyId),
                        IsUnresolvedWorkspaceDependency =
                            !this.workspaceService.Symbols.ContainsModule(dependencyId)
                            && source != null &&
                            source.Value.Equals(ModuleSource.Workspace, LanguagePrimitives.GenericEqualityComparer),
                        IsUnresolvedNonWorkspaceDependency =
                            !this.workspaceService.Symbols.ContainsModule(dependencyId)
                            && source != null &&
                            !source.Value.Equals(ModuleSource.Workspace, LanguagePrimitives.GenericEqualityComparer)
                    };
                }
                // Entries are added in the order the symbol service lists the dependencies.
                usingList.Add(value2);
            }
        } finally {
            enumerator.Dispose();
        }
    }

    /// <summary>
    /// Passes the name of the physical file's path to LibGit2SharpHelper.Discover and returns its
    /// result, or null when there is no physical file.
    /// </summary>
    public FSharpOption<FilePath> DiscoverRepositoryPath {
        get {
            FSharpOption<FileName> physicalFileName = this.physicalFileNameOpt;
            if (physicalFileName == null) {
                return null;
            }
            FileName value = physicalFileName.Value;
            FilePath path = value.Path;
            return LibGit2SharpHelper.Discover(path.Name);
        }
    }

    /// <summary>
    /// Builds a fresh tally from Empty on each call by walking agent.Files, counting
    /// compilation-unit files only. In a parsed file each AL object adds one to a single counter
    /// chosen by its kind, and a file whose parse failed adds one to Unknown. Other file kinds add
    /// nothing. The result is not stored, so assign it to ObjectMetrics to keep it. Example: two
    /// parsed files holding three objects between them plus one failed file give three single
    /// increments spread over the kind counters, and Unknown 1.
    /// </summary>
    public ObjectMetrics CalculateObjectMetrics() {
        ObjectMetrics result = Vallavan.Prism.ViewModel.ObjectMetrics.Empty;
        FSharpList<WorkspaceFile> files = agent.Files;
        // F# list walk: TailOrNull is null only on the empty list, so the loop handles
        // HeadOrDefault while the current list has a head and then moves to the tail.
        FSharpList<WorkspaceFile> tailOrNull = files.TailOrNull;
        while (tailOrNull != null) {
            WorkspaceFile workspaceFile = files.HeadOrDefault;
            // Files that are not compilation units fall through without changing the tally.
            if (workspaceFile is WorkspaceFile.CompilationUnitFile compilationUnitFile) {
                CompilationUnitFile item = compilationUnitFile.Item;
                FSharpResult<CompilationUnitInfo, Exception> compilationUnit = item.CompilationUnit;
                // Tag 0 is the Ok case; an Error result goes to the else branch below.
                if (compilationUnit.Tag == 0) {
                    CompilationUnitInfo resultValue = compilationUnit.ResultValue;
                    FSharpList<AlObjectInfo> aLObjects = resultValue.ALObjects;
                    FSharpList<AlObjectInfo> tailOrNull2 = aLObjects.TailOrNull;
                    while (tailOrNull2 != null) {
                        AlObjectInfo alObjectInfo = aLObjects.HeadOrDefault;
                        ObjectReference nameReference = alObjectInfo.NameReference;
                        Syntax.ObjectKind type = nameReference.Type;
                        // ObjectMetrics is rebuilt in each case with one of its 21 positional
                        // arguments incremented and the rest copied, so the constructor's argument
                        // order must be kept exactly when editing any case.
                        switch (type) {
                            case Syntax.ObjectKind.Unknown:
                                result = new ObjectMetrics(result.Unknown, result.ALObjects + 1,
                                    result.AssemblyReferences, result.CompilationUnits,
                                    result.PackageModuleReferences, result.EntitlementAssignments,
                                    result.EntitlementSetRequestPages, result.EntitlementSets,
                                    result.EntitlementSetReadPermissions,
                                    result.EntitlementSetInsertPermissions,
                                    result.EntitlementSetModifyPermissions,
                                    result.EntitlementSetDeletePermissions,
                                    result.EntitlementSetExecutePermissions, result.PermissionSets,
                                    result.PermissionSetExtensions,
                                    result.PermissionSetExtensionObjectAccesses,
                                    result.PermissionSetRequestPages, result.ModuleExtensionObjects,
                                    result.TranslationDefinitions, result.Tables, result.Pages);
                                break;
                            case Syntax.ObjectKind.Table:
                                result = new ObjectMetrics(result.Unknown, result.ALObjects,
                                    result.AssemblyReferences + 1, result.CompilationUnits,
                                    result.PackageModuleReferences, result.EntitlementAssignments,
                                    result.EntitlementSetRequestPages, result.EntitlementSets,
                                    result.EntitlementSetReadPermissions,
                                    result.EntitlementSetInsertPermissions,
                                    result.EntitlementSetModifyPermissions,
                                    result.EntitlementSetDeletePermissions,
                                    result.EntitlementSetExecutePermissions, result.PermissionSets,
                                    result.PermissionSetExtensions,
                                    result.PermissionSetExtensionObjectAccesses,
                                    result.PermissionSetRequestPages, result.ModuleExtensionObjects,
                                    result.TranslationDefinitions, result.Tables, result.Pages);
                                break;
                            case Syntax.ObjectKind.EntitlementSetRequestPage:
                                result = new ObjectMetrics(result.Unknown, result.ALObjects,
                                    result.AssemblyReferences, result.CompilationUnits + 1,
                                    result.PackageModuleReferences, result.EntitlementAssignments,
                                    result.EntitlementSetRequestPages, result.EntitlementSets,
                                    result.EntitlementSetReadPermissions,
                                    result.EntitlementSetInsertPermissions,
                                    result.EntitlementSetModifyPermissions,
                                    result.EntitlementSetDeletePermissions,
                                    result.EntitlementSetExecutePermissions, result.PermissionSets,
                                    result.PermissionSetExtensions,
                                    result.PermissionSetExtensionObjectAccesses,
                                    result.PermissionSetRequestPages, result.ModuleExtensionObjects,
                                    result.TranslationDefinitions, result.Tables, result.Pages);
                                break;
                            case Syntax.ObjectKind.PermissionSetRequestPage:
                                result = new ObjectMetrics(result.Unknown, result.ALObjects,
                                    result.AssemblyReferences, result.CompilationUnits,
                                    result.PackageModuleReferences + 1, result.EntitlementAssignments,
                                    result.EntitlementSetRequestPages, result.EntitlementSets,
                                    result.EntitlementSetReadPermissions,
                                    result.EntitlementSetInsertPermissions,
                                    result.EntitlementSetModifyPermissions,
                                    result.EntitlementSetDeletePermissions,
                                    result.EntitlementSetExecutePermissions, result.PermissionSets,
                                    result.PermissionSetExtensions,
                                    result.PermissionSetExtensionObjectAccesses,
                                    result.PermissionSetRequestPages, result.ModuleExtensionObjects,
                                    result.TranslationDefinitions, result.Tables, result.Pages);
                                break;
                            case Syntax.ObjectKind.EntitlementAssignment:
                                result = new ObjectMetrics(result.Unknown, result.ALObjects,
                                    result.AssemblyReferences, result.CompilationUnits,
                                    result.PackageModuleReferences, result.EntitlementAssignments + 1,
                                    result.EntitlementSetRequestPages, result.EntitlementSets,
                                    result.EntitlementSetReadPermissions,
                                    result.EntitlementSetInsertPermissions,
                                    result.EntitlementSetModifyPermissions,
                                    result.EntitlementSetDeletePermissions,
                                    result.EntitlementSetExecutePermissions, result.PermissionSets,
                                    result.PermissionSetExtensions,
                                    result.PermissionSetExtensionObjectAccesses,
                                    result.PermissionSetRequestPages, result.ModuleExtensionObjects,
                                    result.TranslationDefinitions, result.Tables, result.Pages);
                                break;
                            case Syntax.ObjectKind.EntitlementSet:
                                result = new ObjectMetrics(result.Unknown, result.ALObjects,
                                    result.AssemblyReferences, result.CompilationUnits,
                                    result.PackageModuleReferences, result.EntitlementAssignments,
                                    result.EntitlementSetRequestPages + 1, result.EntitlementSets,
                                    result.EntitlementSetReadPermissions,
                                    result.EntitlementSetInsertPermissions,
                                    result.EntitlementSetModifyPermissions,
                                    result.EntitlementSetDeletePermissions,
                                    result.EntitlementSetExecutePermissions, result.PermissionSets,
                                    result.PermissionSetExtensions,
                                    result.PermissionSetExtensionObjectAccesses,
                                    result.PermissionSetRequestPages, result.ModuleExtensionObjects,
                                    result.TranslationDefinitions, result.Tables, result.Pages);
                                break;
                            case Syntax.ObjectKind.EntitlementSetReadPermission:
                                result = new ObjectMetrics(result.Unknown, result.ALObjects,
                                    result.AssemblyReferences, result.CompilationUnits,
                                    result.PackageModuleReferences, result.EntitlementAssignments,
                                    result.EntitlementSetRequestPages, result.EntitlementSets + 1,
                                    result.EntitlementSetReadPermissions,
                                    result.EntitlementSetInsertPermissions,
                                    result.EntitlementSetModifyPermissions,
                                    result.EntitlementSetDeletePermissions,
                                    result.EntitlementSetExecutePermissions, result.PermissionSets,
                                    result.PermissionSetExtensions,
                                    result.PermissionSetExtensionObjectAccesses,
                                    result.PermissionSetRequestPages, result.ModuleExtensionObjects,
                                    result.TranslationDefinitions, result.Tables, result.Pages);
                                break;
                            case Syntax.ObjectKind.EntitlementSetInsertPermission:
                                result = new ObjectMetrics(result.Unknown, result.ALObjects,
                                    result.AssemblyReferences, result.CompilationUnits,
                                    result.PackageModuleReferences, result.EntitlementAssignments,
                                    result.EntitlementSetRequestPages, result.EntitlementSets,
                                    result.EntitlementSetReadPermissions + 1,
                                    result.EntitlementSetInsertPermissions,
                                    result.EntitlementSetModifyPermissions,
                                    result.EntitlementSetDeletePermissions,
                                    result.EntitlementSetExecutePermissions, result.PermissionSets,
                                    result.PermissionSetExtensions,
                                    result.PermissionSetExtensionObjectAccesses,
                                    result.PermissionSetRequestPages, result.ModuleExtensionObjects,
                                    result.TranslationDefinitions, result.Tables, result.Pages);
                                break;
                            case Syntax.ObjectKind.EntitlementSetModifyPermission:
                                result = new ObjectMetrics(result.Unknown, result.ALObjects,
                                    result.AssemblyReferences, result.CompilationUnits,
                                    result.PackageModuleReferences, result.EntitlementAssignments,
                                    result.EntitlementSetRequestPages, result.EntitlementSets,
                                    result.EntitlementSetReadPermissions,
                                    result.EntitlementSetInsertPermissions + 1,
                                    result.EntitlementSetModifyPermissions,
                                    result.EntitlementSetDeletePermissions,
                                    result.EntitlementSetExecutePermissions, result.PermissionSets,
                                    result.PermissionSetExtensions,
                                    result.PermissionSetExtensionObjectAccesses,
                                    result.PermissionSetRequestPages, result.ModuleExtensionObjects,
                                    result.TranslationDefinitions, result.Tables, result.Pages);
                                break;
                            case Syntax.ObjectKind.EntitlementSetDeletePermission:
                                result = new ObjectMetrics(result.Unknown, result.ALObjects,
                                    result.AssemblyReferences, result.CompilationUnits,
                                    result.PackageModuleReferences, result.EntitlementAssignments,
                                    result.EntitlementSetRequestPages, result.EntitlementSets,
                                    result.EntitlementSetReadPermissions,
                                    result.EntitlementSetInsertPermissions,
                                    result.EntitlementSetModifyPermissions + 1,
                                    result.EntitlementSetDeletePermissions,
                                    result.EntitlementSetExecutePermissions, result.PermissionSets,
                                    result.PermissionSetExtensions,
                                    result.PermissionSetExtensionObjectAccesses,
                                    result.PermissionSetRequestPages, result.ModuleExtensionObjects,
                                    result.TranslationDefinitions, result.Tables, result.Pages);
                                break;
                            case Syntax.ObjectKind.EntitlementSetExecutePermission:
                                result = new ObjectMetrics(result.Unknown, result.ALObjects,
                                    result.AssemblyReferences, result.CompilationUnits,
                                    result.PackageModuleReferences, result.EntitlementAssignments,
                                    result.EntitlementSetRequestPages, result.EntitlementSets,
                                    result.EntitlementSetReadPermissions,
                                    result.EntitlementSetInsertPermissions,
                                    result.EntitlementSetModifyPermissions,
                                    result.EntitlementSetDeletePermissions + 1,
                                    result.EntitlementSetExecutePermissions, result.PermissionSets,
                                    result.PermissionSetExtensions,
                                    result.PermissionSetExtensionObjectAccesses,
                                    result.PermissionSetRequestPages, result.ModuleExtensionObjects,
                                    result.TranslationDefinitions, result.Tables, result.Pages);
                                break;
                            case Syntax.ObjectKind.PermissionSet:
                                result = new ObjectMetrics(result.Unknown, result.ALObjects,
                                    result.AssemblyReferences, result.CompilationUnits,
                                    result.PackageModuleReferences, result.EntitlementAssignments,
                                    result.EntitlementSetRequestPages, result.EntitlementSets,
                                    result.EntitlementSetReadPermissions,
                                    result.EntitlementSetInsertPermissions,
                                    result.EntitlementSetModifyPermissions,
                                    result.EntitlementSetDeletePermissions,
                                    result.EntitlementSetExecutePermissions + 1,
                                    result.PermissionSets, result.PermissionSetExtensions,
                                    result.PermissionSetExtensionObjectAccesses,
                                    result.PermissionSetRequestPages, result.ModuleExtensionObjects,
                                    result.TranslationDefinitions, result.Tables, result.Pages);
                                break;
                            case Syntax.ObjectKind.PermissionSetExtension:
                                result = new ObjectMetrics(result.Unknown, result.ALObjects,
                                    result.AssemblyReferences, result.CompilationUnits,
                                    result.PackageModuleReferences, result.EntitlementAssignments,
                                    result.EntitlementSetRequestPages, result.EntitlementSets,
                                    result.EntitlementSetReadPermissions,
                                    result.EntitlementSetInsertPermissions,
                                    result.EntitlementSetModifyPermissions,
                                    result.EntitlementSetDeletePermissions,
                                    result.EntitlementSetExecutePermissions, result.PermissionSets + 1,
                                    result.PermissionSetExtensions,
                                    result.PermissionSetExtensionObjectAccesses,
                                    result.PermissionSetRequestPages, result.ModuleExtensionObjects,
                                    result.TranslationDefinitions, result.Tables, result.Pages);
                                break;
                            case Syntax.ObjectKind.PermissionSetExtensionObjectAccess:
                                result = new ObjectMetrics(result.Unknown, result.ALObjects,
                                    result.AssemblyReferences, result.CompilationUnits,
                                    result.PackageModuleReferences, result.EntitlementAssignments,
                                    result.EntitlementSetRequestPages, result.EntitlementSets,
                                    result.EntitlementSetReadPermissions,
                                    result.EntitlementSetInsertPermissions,
                                    result.EntitlementSetModifyPermissions,
                                    result.EntitlementSetDeletePermissions,
                                    result.EntitlementSetExecutePermissions, result.PermissionSets,
                                    result.PermissionSetExtensions + 1,
                                    result.PermissionSetExtensionObjectAccesses,
                                    result.PermissionSetRequestPages, result.ModuleExtensionObjects,
                                    result.TranslationDefinitions, result.Tables, result.Pages);
                                break;
                            case Syntax.ObjectKind.PermissionSetRequestPage2:
                                result = new ObjectMetrics(result.Unknown, result.ALObjects,
                                    result.AssemblyReferences, result.CompilationUnits,
                                    result.PackageModuleReferences, result.EntitlementAssignments,
                                    result.EntitlementSetRequestPages, result.EntitlementSets,
                                    result.EntitlementSetReadPermissions,
                                    result.EntitlementSetInsertPermissions,
                                    result.EntitlementSetModifyPermissions,
                                    result.EntitlementSetDeletePermissions,
                                    result.EntitlementSetExecutePermissions, result.PermissionSets,
                                    result.PermissionSetExtensions,
                                    result.PermissionSetExtensionObjectAccesses + 1,
                                    result.PermissionSetRequestPages, result.ModuleExtensionObjects,
                                    result.TranslationDefinitions, result.Tables, result.Pages);
                                break;
                            case Syntax.ObjectKind.ModuleExtensionObject:
                                result = new ObjectMetrics(result.Unknown, result.ALObjects,
                                    result.AssemblyReferences, result.CompilationUnits,
                                    result.PackageModuleReferences, result.EntitlementAssignments,
                                    result.EntitlementSetRequestPages, result.EntitlementSets,
                                    result.EntitlementSetReadPermissions,
                                    result.EntitlementSetInsertPermissions,
                                    result.EntitlementSetModifyPermissions,
                                    result.EntitlementSetDeletePermissions,
                                    result.EntitlementSetExecutePermissions, result.PermissionSets,
                                    result.PermissionSetExtensions,
                                    result.PermissionSetExtensionObjectAccesses,
                                    result.PermissionSetRequestPages, result.ModuleExtensionObjects,
                                    result.TranslationDefinitions, result.Tables + 1, result.Pages);
                                break;
                            case Syntax.ObjectKind.TranslationDefinition:
                                result = new ObjectMetrics(result.Unknown, result.ALObjects,
                                    result.AssemblyReferences, result.CompilationUnits,
                                    result.PackageModuleReferences, result.EntitlementAssignments,
                                    result.EntitlementSetRequestPages, result.EntitlementSets,
                                    result.EntitlementSetReadPermissions,
                                    result.EntitlementSetInsertPermissions,
                                    result.EntitlementSetModifyPermissions,
                                    result.EntitlementSetDeletePermissions,
                                    result.EntitlementSetExecutePermissions, result.PermissionSets,
                                    result.PermissionSetExtensions,
                                    result.PermissionSetExtensionObjectAccesses,
                                    result.PermissionSetRequestPages, result.ModuleExtensionObjects,
                                    result.TranslationDefinitions, result.Tables, result.Pages + 1);
                                break;
                            case Syntax.ObjectKind.Page:
                                result = new ObjectMetrics(result.Unknown, result.ALObjects,
                                    result.AssemblyReferences, result.CompilationUnits,
                                    result.PackageModuleReferences, result.EntitlementAssignments,
                                    result.EntitlementSetRequestPages, result.EntitlementSets,
                                    result.EntitlementSetReadPermissions,
                                    result.EntitlementSetInsertPermissions,
                                    result.EntitlementSetModifyPermissions,
                                    result.EntitlementSetDeletePermissions,
                                    result.EntitlementSetExecutePermissions, result.PermissionSets,
                                    result.PermissionSetExtensions,
                                    result.PermissionSetExtensionObjectAccesses,
                                    result.PermissionSetRequestPages + 1, result.ModuleExtensionObjects,
                                    result.TranslationDefinitions, result.Tables, result.Pages);
                                break;
                            case Syntax.ObjectKind.Codeunit:
                                result = new ObjectMetrics(result.Unknown, result.ALObjects,
                                    result.AssemblyReferences, result.CompilationUnits,
                                    result.PackageModuleReferences, result.EntitlementAssignments,
                                    result.EntitlementSetRequestPages, result.EntitlementSets,
                                    result.EntitlementSetReadPermissions,
                                    result.EntitlementSetInsertPermissions,
                                    result.EntitlementSetModifyPermissions,
                                    result.EntitlementSetDeletePermissions,
                                    result.EntitlementSetExecutePermissions, result.PermissionSets,
                                    result.PermissionSetExtensions,
                                    result.PermissionSetExtensionObjectAccesses,
                                    result.PermissionSetRequestPages, result.ModuleExtensionObjects + 1,
                                    result.TranslationDefinitions, result.Tables, result.Pages);
                                break;
                            case Syntax.ObjectKind.Report:
                                result = new ObjectMetrics(result.Unknown, result.ALObjects,
                                    result.AssemblyReferences, result.CompilationUnits,
                                    result.PackageModuleReferences, result.EntitlementAssignments,
                                    result.EntitlementSetRequestPages, result.EntitlementSets,
                                    result.EntitlementSetReadPermissions,
                                    result.EntitlementSetInsertPermissions,
                                    result.EntitlementSetModifyPermissions,
                                    result.EntitlementSetDeletePermissions,
                                    result.EntitlementSetExecutePermissions, result.PermissionSets,
                                    result.PermissionSetExtensions,
                                    result.PermissionSetExtensionObjectAccesses,
                                    result.PermissionSetRequestPages, result.ModuleExtensionObjects,
                                    result.TranslationDefinitions + 1, result.Tables, result.Pages);
                                break;
                            // Any kind without a case throws MatchFailureException and aborts the
                            // whole tally, so a new ObjectKind member needs a case here.
                            default: throw new MatchFailureException(
                                "C:\\workspace\\repos\\vallavan-prism\\PrismForAL\\src\\Prism.Core\\Vm.Container.fs",
                                5993, 30);
                        }

                        // Steps the inner walk to the next AL object in this file.
                        aLObjects = tailOrNull2;
                        tailOrNull2 = aLObjects.TailOrNull;
                    }
                } else {
                    // A failed compilation unit counts once in Unknown, however many objects it
                    // would have held.
                    result = new ObjectMetrics(result.Unknown + 1, result.ALObjects,
                        result.AssemblyReferences, result.CompilationUnits,
                        result.PackageModuleReferences, result.EntitlementAssignments,
                        result.EntitlementSetRequestPages, result.EntitlementSets,
                        result.EntitlementSetReadPermissions,
                        result.EntitlementSetInsertPermissions,
                        result.EntitlementSetModifyPermissions,
                        result.EntitlementSetDeletePermissions,
                        result.EntitlementSetExecutePermissions, result.PermissionSets,
                        result.PermissionSetExtensions,
                        result.PermissionSetExtensionObjectAccesses,
                        result.PermissionSetRequestPages, result.ModuleExtensionObjects,
                        result.TranslationDefinitions, result.Tables, result.Pages);
                }
            }

            // Steps the outer walk to the next file.
            files = tailOrNull;
            tailOrNull = files.TailOrNull;
        }

        return result;
    }

    public bool HasDeveloperFeature {
        get {
            // Read from the application on each access, not cached.
            return this.workspaceService.Application.HasDeveloperFeature;
        }
    }

    public WorkspaceViewModel Workspace {
        get {
            return this.workspace;
        }
    }

    public IWorkspaceModuleAgent Agent {
        get {
            return this.agent;
        }
    }

    public string AgentPath {
        get {
            // Read from the agent on each access, unlike Path, which returns the stored field.
            FilePath path = agent.Path;
            return path.Name;
        }
    }

    public string Path {
        get {
            return this.path;
        }
    }

    public string RepositoryPath {
        get {
            RepositoryViewModel repositoryViewModel = repository;
            // Null when there is no repository, so callers must handle a missing path.
            if (repositoryViewModel == null) {
                return null;
            }
            return repository.Path;
        }
    }

    /// <summary>
    /// The physical file's name, or null when there is no physical file.
    /// </summary>
    public string PhysicalPath {
        get {
            FSharpOption<string> pathOpt;
            FSharpOption<FileName> physicalFileName = this.physicalFileNameOpt;
            if (physicalFileName == null) {
                pathOpt = null;
            } else {
                FileName value = physicalFileName.Value;
                pathOpt = FSharpOption<string>.Some(value.Name);
            }

            if (pathOpt == null) {
                return null;
            }

            return pathOpt.Value;
        }
    }

    /// <summary>
    /// The file URI of the physical file's path, or null when there is no physical file.
    /// </summary>
    public Uri PhysicalPathUri {
        get {
            FSharpOption<Uri> uriOpt;
            FSharpOption<FileName> physicalFileName = this.physicalFileNameOpt;
            if (physicalFileName == null) {
                uriOpt = null;
            } else {
                FileName value = physicalFileName.Value;
                FilePath path = value.Path;
                uriOpt = FSharpOption<Uri>.Some(path.FileUri);
            }

            if (uriOpt == null) {
                return null;
            }

            return uriOpt.Value;
        }
    }

    public NamespaceCollectionViewModel Namespaces {
        get {
            // The first read creates the collection and later reads return the same instance.
            return namespaces.Value;
        }
    }

    /// <summary>
    /// Each read creates a new command, which runs AsyncCore.OpenPath with this view model and the
    /// command parameter.
    /// </summary>
    public IAsyncRelayCommand<object> OpenPathCommand {
        get {
            return Command.Async<object>(
                FSharpFunc<object, FSharpAsync<Unit>>.FromConverter(a => AsyncCore.OpenPath(this, a)), null);
        }
    }

    /// <summary>
    /// Each read creates a new command that ignores its parameter and calls
    /// PrismAbortExceptionModule.Abort.
    /// </summary>
    public IRelayCommand<object> ShowModuleRelationsCommand {
        get {
            return Command.Sync<object>(FuncConvert.FromAction<object>(a => {
                PrismAbortExceptionModule.Abort();
            }), null);
        }
    }

    /// <summary>
    /// Each read creates a new command that makes this view model the workspace's selected module.
    /// </summary>
    public IRelayCommand<object> SelectModuleCommand {
        get {
            return Command.Sync<object>(FuncConvert.FromAction<object>(a => {
                this.Workspace.SelectedModuleViewModel = this;
            }), null);
        }
    }

    public ObservableCollection<WorkspaceDiscoveryCandidateViewModel> CandidateDiscoveries {
        get {
            return candidateDiscoveries;
        }
    }

    public ObservableCollection<InboundModuleDependencyViewModel> UsedByModules {
        get {
            return usedByModules;
        }
    }

    public ObservableCollection<OutboundModuleDependencyViewModel> UsingModules {
        get {
            return usingModules;
        }
    }

    /// <summary>
    /// True when any outbound entry is not resolved; false when the list is empty, including before
    /// SetModuleMap runs.
    /// </summary>
    public bool IsUsingUnresolvedStatusDependency {
        get {
            return SeqModule.Exists<OutboundModuleDependencyViewModel>(
                FSharpFunc<OutboundModuleDependencyViewModel, bool>.FromConverter(a => !a.IsResolved), usingModules);
        }
    }

    /// <summary>
    /// True when any outbound entry is flagged workspace-unresolved; only entries with a known
    /// source can be.
    /// </summary>
    public bool IsUsingUnresolvedWorkspaceDependency {
        get {
            return SeqModule.Exists<OutboundModuleDependencyViewModel>(
                FSharpFunc<OutboundModuleDependencyViewModel, bool>.FromConverter(a => {
                    return a.IsUnresolvedWorkspaceDependency;
                }), usingModules);
        }
    }

    /// <summary>
    /// True when any outbound entry is flagged non-workspace-unresolved; only entries with a known
    /// source can be.
    /// </summary>
    public bool IsUsingUnresolvedNonWorkspaceDependency {
        get {
            return SeqModule.Exists<OutboundModuleDependencyViewModel>(
                FSharpFunc<OutboundModuleDependencyViewModel, bool>.FromConverter(a => {
                    return a.IsUnresolvedNonWorkspaceDependency;
                }), usingModules);
        }
    }

    public bool IsSystemModule {
        get {
            // Compares this module's id with the System module's id using F# generic equality.
            return LanguagePrimitives.HashCompare.GenericEqualityIntrinsic<Guid>(moduleDef.Id, Modules.System.Id);
        }
    }

    public bool IsUsedByVisible {
        get {
            // The System module never shows its used-by list; any other module shows it once at
            // least one inbound entry exists.
            bool isSystem = LanguagePrimitives.HashCompare.GenericEqualityIntrinsic<Guid>(moduleDef.Id,
                Modules.System.Id);
            bool result;
            if (isSystem) {
                result = false;
            } else {
                result = this.usedByModules.Count > 0;
            }

            return result;
        }
    }

    public TaskViewModel<uint> FileTallyTask {
        get {
            // Each read wraps the agent's task in a new view model.
            return new TaskViewModel<uint>(agent.FileTally);
        }
    }

    public TaskViewModel<Unit> CompletionTask {
        get {
            // Each read wraps the agent's completion task in a new view model.
            return new TaskViewModel<Unit>(agent.Completion);
        }
    }

    public Module Module {
        get {
            return moduleDef;
        }
    }

    public ModuleViewModel ModuleView {
        get {
            // Reading Value creates the module view model if needed; through UpdateAgent, creation
            // also sets its Agent to this instance.
            return moduleDefViewModel.Value;
        }
    }

    public int TopologicalSortOrder {
        get {
            return topologicalSortOrder;
        }
    }

    public int ReverseTopologicalSortOrder {
        get {
            return reverseTopologicalSortOrder;
        }
    }

    public bool PropagateDependencies {
        get {
            // Computed from the module definition on each read.
            return WorkspaceModuleExtensions.GetPropagateDependencies(moduleDef);
        }
    }

    public bool ShowMyCode {
        get {
            // Computed from the module definition on each read.
            return WorkspaceModuleExtensions.GetShowMyCode(moduleDef);
        }
    }

    public Version Version {
        get {
            return sortableVersion;
        }
    }

    public VersionConstraintViewModel VersionConstraint {
        get {
            return versionConstraint;
        }
    }

    public ObjectMetrics ObjectMetrics {
        get {
            return objectMetrics;
        }
        // Stores the value only when it differs from the current one by F# structural equality.
        set {
            ObjectMetrics objectMetrics = this.objectMetrics;
            if (!value.Equals(objectMetrics, LanguagePrimitives.GenericEqualityComparer)) {
                this.objectMetrics = value;
            }
        }
    }

    public ResolvedModuleViewModel Resolution {
        get {
            return resolutionViewModel;
        }
    }

    public bool IsSymbolSource {
        get {
            // A package-sourced module without source code counts as a symbol source.
            return !WorkspaceModuleExtensions.HasSourceCode(moduleDef) && this.IsPackageSource;
        }
    }

    public bool IsWorkspaceSource {
        get {
            // Workspace source when the resolution's Source equals ModuleSource.Workspace by
            // structural equality.
            ModuleSource source = resolution.Source;
            ModuleSource workspace = ModuleSource.Workspace;
            return source.Equals(workspace, LanguagePrimitives.GenericEqualityComparer);
        }
    }

    public bool IsUntrackedGitWorkspaceSource {
        get {
            // Requires a workspace source and a repository that reports itself untracked.
            return this.IsWorkspaceSource && repository != null && !repository.IsTracked;
        }
    }

    public bool IsTrackedGitWorkspaceSource {
        get {
            // Requires a workspace source and a repository that reports itself tracked.
            return this.IsWorkspaceSource && repository != null && repository.IsTracked;
        }
    }

    public bool IsPackageSource {
        get {
            return !this.IsWorkspaceSource;
        }
    }

    public ModuleSourceType SourceType {
        get {
            // Example: a non-workspace source gives Package; a workspace source with an untracked
            // repository gives WorkspaceUntrackedGit, with a tracked one WorkspaceTrackedGit, and
            // with no repository Workspace.
            return !this.IsWorkspaceSource
                ? ModuleSourceType.Package
                : !this.IsUntrackedGitWorkspaceSource
                    ? this.IsTrackedGitWorkspaceSource
                        ? ModuleSourceType.WorkspaceTrackedGit
                        : ModuleSourceType.Workspace
                    : ModuleSourceType.WorkspaceUntrackedGit;
        }
    }

    public RepositoryViewModel Repository {
        get {
            return repository;
        }
        set {
            // SetAndThen returns true only when the value changed; the properties derived from the
            // repository are then notified together.
            bool changed = this.SetAndThen(ref repository, value, "Repository");
            if (changed) {
                base.OnPropertiesChanged(
                    new string[] {
                        "IsUntrackedGitWorkspaceSource", "IsTrackedGitWorkspaceSource", "SourceType",
                        "RepositoryPath"
                    });
            }

            // Runs on every set, changed or not, so the module view model's Agent is refreshed
            // each time.
            UpdateAgent();
        }
    }

    /// <summary>
    /// Makes the module view model's Agent point to this instance. If it already exists, Agent is
    /// set directly, skipping a null value. Otherwise the lazy is wrapped so that Agent is set when
    /// the value is first created.
    /// </summary>
    public void UpdateAgent() {
        bool isValueCreated = moduleDefViewModel.IsValueCreated;
        if (isValueCreated) {
            ModuleViewModel value = moduleDefViewModel.Value;
            if (value != null) {
                value.Agent = this;
            }
        } else {
            // Captures the current lazy for the wrapper to call; each call made before creation
            // adds one more wrapping layer, and every layer sets Agent to this.
            Lazy<ModuleViewModel> origLazy = moduleDefViewModel;
            moduleDefViewModel = LazyExtensions.Create<ModuleViewModel>(
                FSharpFunc<Unit, ModuleViewModel>.FromConverter(_unit => {
                    ModuleViewModel result = origLazy.Value;
                    result.Agent = this;
                    return result;
                }));
        }
    }

    /// <summary>
    /// The explicit interface member returns the same value as the public SourceType.
    /// </summary>
    ModuleSourceType IModuleAgentViewModel.SourceType {
        get {
            return this.SourceType;
        }
    }
}
