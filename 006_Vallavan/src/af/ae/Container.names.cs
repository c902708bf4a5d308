using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Documents;
using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Core;
using Serilog.Events;
using ObjectDependencyKind = Vallavan.Index.ObjectDependencyKind;

namespace af.ae
{
    /// <summary>
    /// The module's functions under the names the closures of h.ae call them by (the names follow
    /// the functions' order in Container.cs).
    /// </summary>
    internal static partial class Container
    {
        internal static Vallavan.Basis.XamlPath.XamlPath lfo() => ElementPath();

        internal static Tuple<ObjectDependencyKind, string, string>[] lfp() => DependencyKinds();

        internal static string[] lfq() => DependencyKindTitles();

        internal static LogEventLevel lgf<T>(T levelName) => ParseLogLevel(levelName);

        internal static bool MatchesText(Vallavan.Prism.ViewModel.DiscoveredModuleViewModel viewModel, Vallavan.Syntax.ModuleSearchFilter filter, Unit unitVar) =>
            ModuleMatches(viewModel, filter, unitVar);

        internal static bool MatchesModule(Vallavan.Prism.ViewModel.DiscoveredModuleViewModel viewModel, Vallavan.Syntax.ModuleSearchFilter filter, Unit unitVar) =>
            ModuleDefinitionMatches(viewModel, filter, unitVar);

        internal static Vallavan.Prism.Mvvm.ViewModels.Git.RepositoryViewModel lgn(Vallavan.Prism.ViewModel.WorkspaceModulesViewModel @this, Dictionary<Vallavan.FileSystem.FilePath, List<string>> foldersByRepository, Vallavan.FileSystem.FilePath repositoryPath) =>
            CreateRepositoryViewModel(@this, foldersByRepository, repositoryPath);

        internal static Vallavan.Prism.Mvvm.ViewModels.Al.Outline.OutlineFilterItemViewModel lhg(Vallavan.Prism.ViewModel.OutlineFilterViewModel @this, Vallavan.Prism.ViewModel.OutlineFilterTypeInfo info) =>
            CreateFilterItem(@this, info);

        internal static bool lhj(Vallavan.Prism.ViewModel.OutlineFilterViewModel @this, FSharpSet<Vallavan.Prism.ViewModel.OutlineFilterType> shown, Vallavan.Prism.Mvvm.ViewModels.Al.Object.FilterOption<string> option, FSharpList<Tuple<string, string, FSharpSet<Vallavan.Prism.ViewModel.OutlineFilterType>, FSharpSet<Vallavan.Prism.ViewModel.ProcedureAccess>>> definitions) =>
            HasMatchingPreset(@this, shown, option, definitions);

        internal static FSharpOption<Vallavan.Syntax.ObjectReference> ljd(Vallavan.Prism.ViewModel.ObjectReferenceViewModel @this, int symbol) =>
            TryGetSourceTable(@this, symbol);

        internal static void ljf(Vallavan.Prism.ViewModel.ObjectReferenceViewModel objectReference, FSharpOption<Vallavan.Semantics.Link> sourceLink, Vallavan.Semantics.DeclarationReference declRef, RoutedEventArgs args) =>
            NavigateToDeclaration(objectReference, sourceLink, declRef, args);

        internal static Vallavan.Services.WorkspaceQuery.LayoutField ljq(Vallavan.Prism.ViewModel.ObjectReferenceViewModel @this, int baseSym, Guid pageModuleId, FSharpOption<int> tableSymOpt, Vallavan.Services.WorkspaceQuery.LayoutField f) =>
            EnrichLayoutField(@this, baseSym, pageModuleId, tableSymOpt, f);

        internal static bool ljr(FSharpList<Vallavan.Services.WorkspaceQuery.FastTab> list) => HasCueGroup(list);

        internal static void ljy(Vallavan.Prism.ViewModel.ObjectReferenceViewModel @this, Vallavan.Semantics.Link source) => DereferenceFrom(@this, source);

        internal static Run lkd(Vallavan.Prism.ViewModel.AnnotationViewModel @this, Vallavan.Semantics.Link sourceLink, Run run, FSharpOption<Vallavan.Semantics.DeclarationReference> declRefOpt) =>
            StyleAnnotationRun(@this, sourceLink, run, declRefOpt);

        internal static void lkg(Vallavan.Prism.ViewModel.TextContentContainer container, string str, Vallavan.Services.WorkspaceQuery.CodeKind key) => AppendCode(container, str, key);

        internal static void lkh(Vallavan.Prism.ViewModel.TextContentContainer container, string str, Vallavan.Prism.Skin.Header.TextElement key) => AppendHeader(container, str, key);

        internal static void lkj(Vallavan.Prism.ViewModel.AnnotationViewModel @this, Vallavan.Prism.ViewModel.TextContentContainer container, Vallavan.Syntax.Expression arg) => AppendExpressionValue(@this, container, arg);

        internal static void lkk(Vallavan.Prism.ViewModel.TextContentContainer container, System.Collections.Immutable.ImmutableArray<Tuple<int, Vallavan.Syntax.Expression>> args, FSharpFunc<int, FSharpFunc<Vallavan.Syntax.Expression, bool>> handler) =>
            AppendArguments(container, args, handler);

        internal static void lkl(Vallavan.Prism.ViewModel.AnnotationViewModel @this, Vallavan.Prism.ViewModel.TextContentContainer container, System.Collections.Immutable.ImmutableArray<Tuple<int, Vallavan.Syntax.Expression>> args, Unit unitVar0) =>
            AppendArgumentList(@this, container, args, unitVar0);

        internal static void lkm(Vallavan.Prism.ViewModel.AnnotationViewModel @this, Vallavan.Prism.ViewModel.TextContentContainer container, System.Collections.Immutable.ImmutableArray<Tuple<int, Vallavan.Syntax.Expression>> args, string[] names) =>
            AppendNamedArguments(@this, container, args, names);

        internal static string lkv(FSharpValueOption<Vallavan.Syntax.QualifiedName> qname) => QualifiedNameText(qname);
    }
}
