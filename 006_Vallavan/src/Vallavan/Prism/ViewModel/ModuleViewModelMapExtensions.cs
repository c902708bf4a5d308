/*
 * Builds a ModuleViewModel from a Module definition, using the workspace symbol index for extra
 * state and wiring commands back to the workspace service. ToModuleViewModel first derives the
 * provenance dictionary, then copies id ranges, dependencies and visibility entries into immutable
 * arrays. It then checks the module's symbol scope to set a symbol-source flag and reason, adjusts
 * the preliminary source type with that flag, and fills one object initializer. The commands
 * capture the workspace and the module's id or name, so they act on the workspace only when
 * executed. CanNavigateToUri returns a shared per-type predicate, while NavigateToUri creates a
 * new action each time that holds the workspace.
 */
using System;
using System.Collections.Generic;
using System.Collections.Immutable;
using System.Collections.ObjectModel;
using CommunityToolkit.Mvvm.Input;
using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Core;
using Vallavan.Index;
using Vallavan.Index.Symbol;
using Vallavan.Prism.Mvvm.ViewModels;
using Vallavan.Prism.Mvvm.ViewModels.Al.Module;
using Vallavan.Services;
using Vallavan.Syntax;
using Vallavan.Workspace;
using WorkspaceQuery = Vallavan.Services.WorkspaceQuery;

namespace Vallavan.Prism.ViewModel
{

[AutoOpen]
public static partial class ModuleViewModelMapExtensions
{
/// <summary>
/// provenance defaults to null, which is how F# None appears in C#, so callers that omit it get a
/// null Provenance on the result.
/// </summary>
public static ModuleViewModel ToModuleViewModel(IMemorySafeWorkspaceService workspace, Module moduleDefinition, ModuleSourceType preliminarySourceType, FSharpOption<ModuleProvenance> provenance = null)
{
    // The index is read twice: once to find the module's scope for the symbol-source flag, and
    // once in the initializer for the topological sort order.
    WorkspaceSymbolIndex index = workspace.Symbols;

    // Mirrors the `FSharpMap.map` + `ExtraTopLevelOperators.create_dictionary` compose.
    FSharpOption<IReadOnlyDictionary<AppProperty, ProvenanceNodeViewModel>> propertiesDict;
    // The null check must come first because reading provenance.Value on None would throw. An
    // empty property map also takes the else branch, so it produces no dictionary.
    if (provenance != null
        && !provenance.Value.Properties.IsEmpty)
    {
        // Each ProvenanceNode is converted to a view model, and only entries whose view model
        // reports HasVariableRefs are kept. For example, with three properties where just one has
        // variable references, the result is a one-entry map. If none have them, the map is empty.
        FSharpMap<AppProperty, ProvenanceNodeViewModel> innerMap = MapModule.Filter<AppProperty, ProvenanceNodeViewModel>(
            FuncConvert.FromFunc<AppProperty, ProvenanceNodeViewModel, bool>((_, nodeViewModel) => nodeViewModel.HasVariableRefs),
            MapModule.Map<AppProperty, ProvenanceNode, ProvenanceNodeViewModel>(
                FuncConvert.FromFunc<AppProperty, ProvenanceNode, ProvenanceNodeViewModel>((_, node) => ProvenanceNodeViewModel.FromDomain(node)),
                provenance.Value.Properties));
        // A map that is empty after filtering becomes None rather than an empty dictionary, so
        // Provenance stays null unless at least one entry survives. The ReadOnlyDictionary wrapper
        // stops the dictionary from being changed through the returned interface.
        propertiesDict = innerMap.IsEmpty
            ? null
            : FSharpOption<IReadOnlyDictionary<AppProperty, ProvenanceNodeViewModel>>.Some(
                new ReadOnlyDictionary<AppProperty, ProvenanceNodeViewModel>(
                    ExtraTopLevelOperators.CreateDictionary<AppProperty, ProvenanceNodeViewModel>(
                        MapModule.ToSeq(innerMap))));
    }
    else
    {
        propertiesDict = null;
    }

    // SeqModule.Map is lazy. ImmutableArray.CreateRange enumerates it here, so the view model
    // holds a fixed snapshot in source order.
    var idRanges = ImmutableArray.CreateRange(
        SeqModule.Map<IdRange, IdRangeViewModel>(
            FuncConvert.FromFunc<IdRange, IdRangeViewModel>(range => new IdRangeViewModel
            {
                From = range.From,
                To = range.To
            }),
            moduleDefinition.IdRanges));
    // Each dependency field is copied one to one, and the order of moduleDefinition.Dependencies
    // is kept.
    var dependencies = ImmutableArray.CreateRange(
        SeqModule.Map<ModuleDependency, ModuleDependencyViewModel>(
            FuncConvert.FromFunc<ModuleDependency, ModuleDependencyViewModel>(dependency => new ModuleDependencyViewModel
            {
                Id = dependency.Id,
                Name = dependency.Name,
                Publisher = dependency.Publisher,
                Version = dependency.Version,
                MinVersion = dependency.MinVersion,
                CompatibilityId = dependency.CompatibilityId
            }),
            moduleDefinition.Dependencies));
    // Only Id, Name and Publisher are carried over for each visibility entry.
    var internalsVisibleTo = ImmutableArray.CreateRange(
        SeqModule.Map<ModuleVisibility, ModuleVisibilityViewModel>(
            FuncConvert.FromFunc<ModuleVisibility, ModuleVisibilityViewModel>(visibility => new ModuleVisibilityViewModel
            {
                Id = visibility.Id,
                Name = visibility.Name,
                Publisher = visibility.Publisher
            }),
            moduleDefinition.InternalsVisibleTo));

    // A missing policy gives null. Each of the three flags is an F# option and becomes a nullable
    // bool, so an unset flag stays null instead of turning into false.
    Vallavan.Prism.Mvvm.ViewModels.Al.Module.ResourceExposurePolicyViewModel resourceExposurePolicy = moduleDefinition.ResourceExposurePolicy != null
        ? new Vallavan.Prism.Mvvm.ViewModels.Al.Module.ResourceExposurePolicyViewModel
        {
            AllowDebugging = moduleDefinition.ResourceExposurePolicy.Value.AllowDebugging != null
                ? new bool?(moduleDefinition.ResourceExposurePolicy.Value.AllowDebugging.Value)
                : null,
            AllowDownloadingSource = moduleDefinition.ResourceExposurePolicy.Value.AllowDownloadingSource != null
                ? new bool?(moduleDefinition.ResourceExposurePolicy.Value.AllowDownloadingSource.Value)
                : null,
            IncludeSourceInSymbolFile = moduleDefinition.ResourceExposurePolicy.Value.IncludeSourceInSymbolFile != null
                ? new bool?(moduleDefinition.ResourceExposurePolicy.Value.IncludeSourceInSymbolFile.Value)
                : null
        }
        : null;

    // Three states: null when no symbol scope or compilation-unit usage is found, and true or
    // false depending on the compilation-unit case.
    bool? symbolSourceAvailable = null;
    string symbolSourceReason = null;
    // FindModuleScope returns a value option, so IsSome must be checked before Item is read.
    FSharpValueOption<ModuleSymbolIndex> optModuleIndex = index.FindModuleScope(moduleDefinition.Id);
    if (optModuleIndex.IsSome)
    {
        ModuleSymbolIndex symbolModuleIndex = optModuleIndex.Item;
        FSharpOption<CompilationUnitTypeUsage> compilationUnitSymbol = symbolModuleIndex.CompilationUnitTypeUsage;
        // If the scope exists but CompilationUnitTypeUsage is None, the flag and the reason both
        // stay null.
        if (compilationUnitSymbol != null)
        {
            FSharpOption<CompilationUnitTypeUsage> compilationUnit = compilationUnitSymbol;
            // Tag is the union case index. Case 1 sets the flag to true and supplies a reason
            // text. Every other case sets it to false and clears the reason.
            switch (compilationUnit.Value.Tag)
            {
                case 1:
                    symbolSourceAvailable = true;
                    symbolSourceReason = "Source code is unavailable because the package does not contain AL source files.";
                    break;
                default:
                    symbolSourceAvailable = false;
                    symbolSourceReason = null;
                    break;
            }
        }
    }
    else
    {
        symbolSourceAvailable = null;
    }

    // Only a definite true passes true. Null and false both pass false, so a module missing from
    // the index is handled the same as one whose case is not 1.
    ModuleSourceType effectivePrelimSourceType = preliminarySourceType.WithSymbolsOnly(symbolSourceAvailable != null && symbolSourceAvailable.Value);

    // Option-typed fields are unwrapped to their value or null. The Uri fields go through
    // convertText. SourceType and SourceDetails both come from the same adjusted source type, so
    // they agree.
    return new ModuleViewModel
    {
        Id = moduleDefinition.Id,
        Name = moduleDefinition.Name,
        Publisher = moduleDefinition.Publisher,
        Version = moduleDefinition.Version,
        Brief = moduleDefinition.Brief,
        Description = moduleDefinition.Description != null ? moduleDefinition.Description.Value : null,
        PrivacyStatement = convertText<Uri>(moduleDefinition.PrivacyStatement),
        Eula = convertText<Uri>(moduleDefinition.Eula),
        Help = convertText<Uri>(moduleDefinition.Help),
        Url = convertText<Uri>(moduleDefinition.Url),
        HelpBaseUrl = convertText<Uri>(moduleDefinition.HelpBaseUrl),
        Logo = moduleDefinition.Logo != null ? moduleDefinition.Logo.Value : null,
        ContextSensitiveHelpUrl = convertText<Uri>(moduleDefinition.ContextSensitiveHelpUrl),
        Platform = moduleDefinition.Platform != null ? moduleDefinition.Platform.Value : null,
        Target = moduleDefinition.Target != null ? moduleDefinition.Target.Value : null,
        Runtime = moduleDefinition.Runtime != null ? moduleDefinition.Runtime.Value : null,
        SourceType = effectivePrelimSourceType,
        SourceDetails = ModuleSourceDetailsViewModel.Of(effectivePrelimSourceType),
        ShowMyCodeNullable = moduleDefinition.ShowMyCode != null ? new bool?(moduleDefinition.ShowMyCode.Value) : null,
        IsShowMyCodeVisible = WorkspaceModuleExtensions.IsShowMyCodeInEffect(moduleDefinition),
        ResourceExposurePolicy = resourceExposurePolicy,
        CompatibilityId = moduleDefinition.CompatibilityId != null ? moduleDefinition.CompatibilityId.Value : null,
        IdRanges = ObservableList.Of(idRanges),
        Dependencies = dependencies,
        InternalsVisibleTo = ObservableList.Of(internalsVisibleTo),
        IsCompilationUnitSymbolSource = symbolSourceAvailable,
        SymbolSourceReason = symbolSourceReason,
        Application = moduleDefinition.Application != null ? moduleDefinition.Application.Value : null,
        PropagateDependenciesNullable = moduleDefinition.PropagateDependencies != null ? new bool?(moduleDefinition.PropagateDependencies.Value) : null,
        PrettyDescriptor = moduleDefinition.ToString(),
        PreprocessorSymbols = ImmutableArray.CreateRange(
            SeqModule.Map<PreprocessorSymbol, string>(
                FuncConvert.FromFunc<PreprocessorSymbol, string>(symbol => symbol.Item),
                moduleDefinition.PreprocessorSymbols)),
        KeyVaultURLs = ImmutableArray.CreateRange(moduleDefinition.KeyVaultUrls),
        SuppressWarnings = ImmutableArray.CreateRange(moduleDefinition.SuppressWarnings),
        ApplicationInsightsKey = moduleDefinition.ApplicationInsightsKey != null ? moduleDefinition.ApplicationInsightsKey.Value : null,
        ApplicationInsightsConnectionString = moduleDefinition.ApplicationInsightsConnectionString != null ? moduleDefinition.ApplicationInsightsConnectionString.Value : null,
        Features = ImmutableArray.CreateRange(moduleDefinition.Features),
        Screenshots = ImmutableArray.CreateRange(moduleDefinition.Screenshots),
        SupportedLocales = ImmutableArray.CreateRange(moduleDefinition.SupportedLocales),
        AlternateIds = ImmutableArray.CreateRange(moduleDefinition.AlternateIds),
        ResourceFolders = ImmutableArray.CreateRange(moduleDefinition.ResourceFolders),
        Source = moduleDefinition.Source == null
            ? null
            : new ModuleCommitViewModel
            {
                RepositoryUrl = moduleDefinition.Source.Value.RepositoryUrl != null ? moduleDefinition.Source.Value.RepositoryUrl.Value : null,
                Commit = moduleDefinition.Source.Value.Commit != null ? moduleDefinition.Source.Value.Commit.Value : null
            },
        Build = moduleDefinition.Build == null
            ? null
            : new ModuleBuildViewModel
            {
                By = moduleDefinition.Build.Value.By != null ? moduleDefinition.Build.Value.By.Value : null,
                Url = moduleDefinition.Build.Value.Url != null ? moduleDefinition.Build.Value.Url.Value : null,
                Timestamp = moduleDefinition.Build.Value.Timestamp != null ? moduleDefinition.Build.Value.Timestamp.Value : null,
                CompilerVersion = moduleDefinition.Build.Value.CompilerVersion != null ? moduleDefinition.Build.Value.CompilerVersion.Value : null
            },
        Test = moduleDefinition.Test != null ? moduleDefinition.Test.Value : null,
        TopologicalSortOrderBottomUp = index.ContainsModule(moduleDefinition.Id)
            ? index.TopologicalSortOrder(moduleDefinition.Id, TopologicalDirection.BottomUp)
            : -1,
        SelectModuleCommand = Command.Sync<object>(
            FuncConvert.FromFunc<object, Unit>(_ =>
            {
                // Runs when the command executes, using the module id captured when the view model
                // was built, not at the time of mapping.
                workspace.SelectModule(moduleDefinition.Id);
                // F# unit is represented as null in C#.
                return null;
            }),
            null),
        SearchInModuleCommand = Command.Sync<object>(
            FuncConvert.FromFunc<object, Unit>(_ =>
            {
                // Opens the search palette with a one-element list holding the token built by
                // makeToken from "m" and the module name, so the search starts filtered to this
                // module.
                workspace.WorkspaceDialogService.SearchPaletteDialog(
                    FSharpList<string>.Cons(WorkspaceQuery.PaletteFilterModule.makeToken("m", moduleDefinition.Name), FSharpList<string>.Empty));
                return null;
            }),
            null),
        NavigateToUriCommand = Command.Sync<object>(NavigateToUri<object>(workspace), FSharpOption<FSharpFunc<object, bool>>.Some(CanNavigateToUri<object>())),
        Provenance = propertiesDict != null ? propertiesDict.Value : null
    };
}

/// <summary>
/// Returns the cached Instance instead of allocating a new one. This is the can-execute predicate
/// passed to NavigateToUriCommand.
/// </summary>
internal static FSharpFunc<T, bool> CanNavigateToUri<T>()
    where T : class
{
    return CanNavigateToUriFunc<T>.Instance;
}

/// <summary>
/// A new object is created on each call because it has to hold the given workspace.
/// </summary>
internal static FSharpFunc<T, Unit> NavigateToUri<T>(IMemorySafeWorkspaceService workspace)
{
    return new NavigateToUriFunc<T>(workspace);
}

internal sealed partial class CanNavigateToUriFunc<T> : FSharpFunc<T, bool>
    where T : class
{
    /// <summary>
    /// One instance exists per closed generic type T, created when that type is initialized and
    /// shared by every caller of CanNavigateToUri for that T.
    /// </summary>
    internal static readonly CanNavigateToUriFunc<T> Instance = new CanNavigateToUriFunc<T>();

    internal CanNavigateToUriFunc()
    {
    }
}

internal sealed partial class NavigateToUriFunc<T> : FSharpFunc<T, Unit>
{
    /// <summary>
    /// Holds the workspace passed to the constructor. It is a public, non-readonly field.
    /// </summary>
    public IMemorySafeWorkspaceService workspace;

    internal NavigateToUriFunc(IMemorySafeWorkspaceService workspace)
    {
        this.workspace = workspace;
    }
}

}
}
