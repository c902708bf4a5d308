using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Microsoft.FSharp.Control;
using Microsoft.FSharp.Core;
using Vallavan.FileSystem;
using Vallavan.Index.Symbol;
using Vallavan.Workspace;

namespace Vallavan.Prism.ViewModel
{
    public sealed partial class WorkspaceModuleViewModel
    {
        /// <summary>
        /// A resolved module of the workspace: how discovery resolved it (or the index's module
        /// when discovery did not), where its file is, its place in the dependency order, the
        /// version its dependents require, and its translation files.
        /// </summary>
        public WorkspaceModuleViewModel(IMemorySafeWorkspaceService workspaceService, Guid moduleId, FSharpOption<IFileProvider> fileProvider, WorkspaceViewModel workspace, DiscoveredModuleViewModel discovery)
        {
            this.workspaceService = workspaceService;
            this.workspace = workspace;
            this.moduleId = moduleId;
            this.discovery = discovery;
            this.fileProvider = fileProvider?.Value;
            var symbols = workspaceService.Symbols;
            // The first discovered module resolved to this id is taken. Later ones with the same
            // id are ignored.
            var required = workspaceService.Workspace.Discovery.Modules
                .Select(pair => pair.Value)
                .FirstOrDefault(status => status.Resolution.IsValueSome && status.Resolution.Value.Module.Id == moduleId);
            // A module that discovery did not resolve comes from the symbol index. If the index
            // lacks it too, an empty module is used, with no discovery and 0.
            this.resolution = required is not null
                ? required.Resolution.Value
                : new ResolvedModule(symbols.TryGetModule(moduleId)?.Value ?? WorkspaceModuleExtensions.Empty(), null, 0u);
            this.moduleDef = this.resolution.Module;
            var file = this.resolution.Discovery?.Value.Path;
            this.physicalFileNameOpt = file is null ? null : FSharpOption<FileName>.Some(FileName.NewFile(file));
            // Without a file, the workspace source path is used as the scope.
            this.scopePath = file ?? workspaceService.WorkspaceSource.Path;
            // The discovery's path comes first, then the file name, and the empty string when
            // there is neither.
            this.path = discovery?.Path ?? file?.Name ?? "";
            this.topologicalSortOrder = symbols.TopologicalSortOrder(moduleId, TopologicalDirection.BottomUp);
            this.reverseTopologicalSortOrder = symbols.TopologicalSortOrder(moduleId, TopologicalDirection.TopDown);
            this.sortableVersion = this.moduleDef.Version;
            // A constraint is shown only when the module was discovered and its constraints
            // resolve. Otherwise it is created empty.
            this.versionConstraint = required is not null && new ResolvableVersionConstraints(System.Collections.Immutable.ImmutableHashSet.CreateRange(required.Constraints)).Resolve is { IsOk: true } resolved
                ? VersionConstraintViewModel.Create(resolved.ResultValue)
                : VersionConstraintViewModel.Create((FSharpOption<VersionConstraint>)null);
            // Built on first use, so IsWorkspaceSource is read at that time, not here.
            this.moduleDefViewModel = new Lazy<Mvvm.ViewModels.Al.Module.ModuleViewModel>(() =>
                ModuleViewModelMapExtensions.ToModuleViewModel(workspaceService, this.moduleDef, this.IsWorkspaceSource ? ModuleSourceType.WorkspaceSource : ModuleSourceType.Package));
            this.namespaces = new Lazy<NamespaceCollectionViewModel>(this.moduleNamespaces);
            // The disk is read once, here. Files added later do not appear.
            this.applicableTranslationFiles = new ObservableCollection<ApplicableTranslationFileViewModel>(translationFiles(file, this));
            this.candidateDiscoveries = new ObservableCollection<WorkspaceDiscoveryCandidateViewModel>();
            this.usedByModules = new ObservableCollection<InboundModuleDependencyViewModel>();
            this.usingModules = new ObservableCollection<OutboundModuleDependencyViewModel>();
            this.objectMetrics = ObjectMetrics.Empty;
            this.configurationSearchQuery = "";
        }

        public ObservableCollection<ApplicableTranslationFileViewModel> ApplicableTranslationFiles => applicableTranslationFiles;

        /// <summary>The XLIFF files in the Translations folder beside the module's app.json.</summary>
        internal static IEnumerable<ApplicableTranslationFileViewModel> translationFiles(FilePath appJson, WorkspaceModuleViewModel module)
        {
            // With no app.json there are no files. A root path has no directory name, which makes
            // "Translations" relative.
            var folder = appJson is null ? null : System.IO.Path.Combine(System.IO.Path.GetDirectoryName(appJson.Name) ?? "", "Translations");
            if (folder is null || !System.IO.Directory.Exists(folder))
                return Enumerable.Empty<ApplicableTranslationFileViewModel>();
            // Files are sorted case-insensitively and read into a list now, while the directory is
            // known to exist.
            return System.IO.Directory.EnumerateFiles(folder, "*.xlf")
                .OrderBy(f => f, StringComparer.OrdinalIgnoreCase)
                .Select(f => new ApplicableTranslationFileViewModel(FilePath.New(f), module, module))
                .ToList();
        }

        /// <summary>The workspace's namespaces that the module's objects are in.</summary>
        internal NamespaceCollectionViewModel moduleNamespaces()
        {
            var symbols = this.workspaceService.Symbols;
            // Objects without a namespace are skipped, and the set removes duplicate names.
            var names = symbols.ObjectSymbols
                .Where(symbol => symbols.ModuleId(symbol) == this.moduleId)
                .Select(symbols.TryNamespaceName)
                .Where(name => name is not null)
                .Select(name => name.Value)
                .ToHashSet();
            var elements = this.workspace.Namespaces.Namespaces.items
                .Where(element => names.Contains(element.Namespace.NamespaceName))
                .ToList();
            return new NamespaceCollectionViewModel(elements);
        }

        /// <summary>Opens the module's file (its app.json, or its package) in the editor, at its start.</summary>
        internal static FSharpAsync<Unit> InvokeEditorPathAsync(WorkspaceModuleViewModel module) =>
            ExtraTopLevelOperators.DefaultAsyncBuilder.Delay(FuncConvert.FromFunc<Unit, FSharpAsync<Unit>>(_ =>
            {
                // A module with no physical file opens nothing.
                if (module.physicalFileNameOpt is { } file)
                    module.workspaceService.GotoLineInVSCode(file.Value.Path.Value, 0);
                return ExtraTopLevelOperators.DefaultAsyncBuilder.Zero();
            }));

        /// <summary>Shows the module dependency graph around the module.</summary>
        internal static void ShowModuleRelations(WorkspaceModuleViewModel module) =>
            module.workspaceService.WorkspaceDialogService.ModuleDependencyGraph(FSharpOption<System.Guid>.Some(module.moduleId));

        /// <summary>Selects the module in the workspace.</summary>
        internal static void SelectModule(WorkspaceModuleViewModel module) =>
            module.workspace.SelectModule(module.moduleId);
    }
}
