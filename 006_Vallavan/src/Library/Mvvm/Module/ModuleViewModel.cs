// The WPF app's own library: a module (an app) as the module pages show it: what its
// app.json says, where its source comes from, and the commands that select and search it. Here
// beside the app because its source type, dependencies and repository are the app's view models.
using System;
using System.Collections.Generic;
using System.Collections.Immutable;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows.Input;
using Microsoft.FSharp.Collections;
using Vallavan.Prism.Mvvm.ViewModels.Git;
using Vallavan.Prism.Mvvm.ViewModels.Recent;
using Vallavan.Prism.ViewModel;
using Vallavan.Workspace;

namespace Vallavan.Workspace
{
    /// <summary>A property of app.json, by its name as app.json spells it (a nested one with dots: resourceExposurePolicy.allowDebugging).</summary>
    [Serializable]
    public sealed record AppProperty(string Name) : IComparable<AppProperty>, IComparable
    {
        public int CompareTo(AppProperty other) => string.CompareOrdinal(this.Name, other?.Name);

        public int CompareTo(object obj) => this.CompareTo(obj as AppProperty);

        public override string ToString() => this.Name;
    }

    /// <summary>Where a property's value came from: the text as written, and the variables it names (${Name}) that were put in.</summary>
    [Serializable]
    public sealed record ProvenanceNode(string Text, FSharpList<string> VariableRefs)
    {
        public bool HasVariableRefs => !this.VariableRefs.IsEmpty;
    }

    /// <summary>Where the properties of a module's app.json came from.</summary>
    [Serializable]
    public sealed record ModuleProvenance(FSharpMap<AppProperty, ProvenanceNode> Properties);
}

namespace Vallavan.Prism.Mvvm.ViewModels.Al.Module
{
    /// <summary>An id range of a module.</summary>
    public sealed class IdRangeViewModel : ViewModel
    {
        public int From { get; set; }

        public int To { get; set; }

        public override string ToString() => $"{this.From}..{this.To}";
    }

    /// <summary>The commit a module was built from.</summary>
    public sealed class ModuleCommitViewModel : ViewModel
    {
        public string RepositoryUrl { get; set; }

        public string Commit { get; set; }
    }

    /// <summary>How a module was built: by whom, where, when and with which compiler.</summary>
    public sealed class ModuleBuildViewModel : ViewModel
    {
        public string By { get; set; }

        public string Url { get; set; }

        public string Timestamp { get; set; }

        public string CompilerVersion { get; set; }
    }

    /// <summary>What a module lets others do with its resources (unset: the default).</summary>
    public sealed class ResourceExposurePolicyViewModel : ViewModel
    {
        public bool? AllowDebugging { get; set; }

        public bool? AllowDownloadingSource { get; set; }

        public bool? IncludeSourceInSymbolFile { get; set; }
    }

    /// <summary>Where one property's value came from, as the module page shows it.</summary>
    public sealed class ProvenanceNodeViewModel : ViewModel
    {
        public string Text { get; init; }

        public IReadOnlyList<string> VariableRefs { get; init; } = Array.Empty<string>();

        public bool HasVariableRefs => this.VariableRefs.Count > 0;

        public static ProvenanceNodeViewModel FromDomain(ProvenanceNode node) =>
            new ProvenanceNodeViewModel { Text = node.Text, VariableRefs = node.VariableRefs.ToArray() };
    }

    /// <summary>Where a module's source is: its kind, the folder (or package) it is in, and the git repository around it.</summary>
    public sealed class ModuleSourceDetailsViewModel : ViewModel
    {
        public ModuleSourceDetailsViewModel(ModuleSourceType sourceType, RecentItemPathParts folderParts, RepositoryViewModel repository, RecentItemPathParts repositoryParts)
        {
            this.SourceType = sourceType;
            this.FolderParts = folderParts;
            this.Repository = repository;
            this.RepositoryParts = repositoryParts;
        }

        public ModuleSourceType SourceType { get; }

        public RecentItemPathParts FolderParts { get; }

        public RepositoryViewModel Repository { get; }

        public RecentItemPathParts RepositoryParts { get; }

        public bool HasFolder => this.FolderParts is not null;

        public bool HasRepository => this.Repository is not null;

        /// <summary>The details of a source known by its kind only.</summary>
        public static ModuleSourceDetailsViewModel Of(ModuleSourceType sourceType) => new ModuleSourceDetailsViewModel(sourceType, null, null, null);
    }

    /// <summary>A module as its pages show it: its app.json, where its source is, its place among the modules, and its commands.</summary>
    public sealed class ModuleViewModel : ViewModel
    {
        private ModuleSourceType sourceType;
        private ModuleSourceDetailsViewModel sourceDetails;
        private object agent;

        public Guid Id { get; set; }

        public string Name { get; set; }

        public string Publisher { get; set; }

        public Version Version { get; set; }

        public string Brief { get; set; }

        public string Description { get; set; }

        public Uri PrivacyStatement { get; set; }

        public Uri Eula { get; set; }

        public Uri Help { get; set; }

        public Uri Url { get; set; }

        public Uri HelpBaseUrl { get; set; }

        public string Logo { get; set; }

        public Uri ContextSensitiveHelpUrl { get; set; }

        public Version Platform { get; set; }

        public Version Application { get; set; }

        public Version Test { get; set; }

        public string Target { get; set; }

        public Version Runtime { get; set; }

        public ModuleSourceType SourceType
        {
            get => this.sourceType;
            set => this.Set(ref this.sourceType, value, nameof(this.SourceType));
        }

        public ModuleSourceDetailsViewModel SourceDetails
        {
            get => this.sourceDetails;
            set => this.Set(ref this.sourceDetails, value, nameof(this.SourceDetails));
        }

        /// <summary>The agent view model of the module in the open workspace, once it is known.</summary>
        public object Agent
        {
            get => this.agent;
            set => this.Set(ref this.agent, value, nameof(this.Agent));
        }

        public bool? ShowMyCodeNullable { get; set; }

        /// <summary>Whether showMyCode still counts (before resourceExposurePolicy replaced it).</summary>
        public bool IsShowMyCodeVisible { get; set; }

        public ResourceExposurePolicyViewModel ResourceExposurePolicy { get; set; }

        public string CompatibilityId { get; set; }

        public ReadOnlyObservableCollection<IdRangeViewModel> IdRanges { get; set; }

        public ImmutableArray<ModuleDependencyViewModel> Dependencies { get; set; } = ImmutableArray<ModuleDependencyViewModel>.Empty;

        public ReadOnlyObservableCollection<ModuleVisibilityViewModel> InternalsVisibleTo { get; set; }

        /// <summary>Whether the module's source is only its symbols (None when the index does not say).</summary>
        public bool? IsCompilationUnitSymbolSource { get; set; }

        public string SymbolSourceReason { get; set; }

        public bool? PropagateDependenciesNullable { get; set; }

        /// <summary>"Name by Publisher Version".</summary>
        public string PrettyDescriptor { get; set; }

        public ImmutableArray<string> PreprocessorSymbols { get; set; } = ImmutableArray<string>.Empty;

        public ImmutableArray<string> KeyVaultURLs { get; set; } = ImmutableArray<string>.Empty;

        public ImmutableArray<string> SuppressWarnings { get; set; } = ImmutableArray<string>.Empty;

        public string ApplicationInsightsKey { get; set; }

        public string ApplicationInsightsConnectionString { get; set; }

        public ImmutableArray<string> Features { get; set; } = ImmutableArray<string>.Empty;

        public ImmutableArray<string> Screenshots { get; set; } = ImmutableArray<string>.Empty;

        public ImmutableArray<string> SupportedLocales { get; set; } = ImmutableArray<string>.Empty;

        public ImmutableArray<Guid> AlternateIds { get; set; } = ImmutableArray<Guid>.Empty;

        public ImmutableArray<string> ResourceFolders { get; set; } = ImmutableArray<string>.Empty;

        public ModuleCommitViewModel Source { get; set; }

        public ModuleBuildViewModel Build { get; set; }

        /// <summary>The module's place when the modules are ordered dependencies first (-1: not in the index).</summary>
        public int TopologicalSortOrderBottomUp { get; set; } = -1;

        public ICommand SelectModuleCommand { get; set; }

        public ICommand SearchInModuleCommand { get; set; }

        public ICommand NavigateToUriCommand { get; set; }

        /// <summary>Where app.json's properties came from, for those that name variables; null when none does.</summary>
        public IReadOnlyDictionary<AppProperty, ProvenanceNodeViewModel> Provenance { get; set; }

        public override string ToString() => this.PrettyDescriptor ?? this.Name;
    }
}
