using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Windows;
using System.Windows.Data;
using System.Windows.Media.TextFormatting;
using CommunityToolkit.Mvvm.Input;
using Microsoft.FSharp.Core;
using Microsoft.FSharp.Collections;
using Microsoft.Xaml.Behaviors;
using Vallavan.Basis;
using Vallavan.Index.Symbol;
using Vallavan.Prism.Mvvm.ViewModels;
using Vallavan.Prism.Mvvm.ViewModels.Pages;
using Vallavan.Prism.Mvvm.ViewModels.Windows;
using Vallavan.Prism.ViewModel;
using Vallavan.Semantics;
using Vallavan.Syntax;
using Vallavan.Workspace;

namespace Vallavan.Prism.ViewModel;
using Vallavan.Prism.Mvvm.ViewModels.Async;

[Serializable]
public sealed partial class BuiltInFunctionSearchViewModel : NavigationWindowViewModel
{
    internal IMemorySafeWorkspaceService workspaceService;
    internal int targetObjectSymbol;
    internal string searchFilterExpression;
    internal bool isExpanded;
    internal List<BuiltInFunctionViewModel> systemFunctionViewModels;
    internal ICollectionView systemFunctionsView;
    internal ICollectionView systemFunctionsChosenView;

    public void AddDefaultPages()
    {
        // The search page opens selected; the result page is added next.
        Pages.Add(PageNavigationItems.Create(PrismPageKind.BuiltInFunctionSearch, FSharpOption<bool>.Some(true), null));
        Pages.Add(PageNavigationItems.Create(PrismPageKind.BuiltInFunctionResult, null, null));
    }

    public AsyncValueViewModel TargetNodePath
    {
        get
        {
            // Resolves the target symbol again on every read, so the path follows the workspace's
            // current state rather than a cached value.
            QualifiedObjectReference qualifiedNameReference = workspaceService.Symbols.Object(targetObjectSymbol).QualifiedNameReference;
            return this.PathUiAsync(DeclarationReference.NewObjectReference(qualifiedNameReference));
        }
    }
    public bool IsExpanded
    {
        get => isExpanded;
        set => Set(ref isExpanded, value);
    }

    /// <summary>
    /// A new command is created on every read of the property.
    /// </summary>
    public IRelayCommand<object> CollapseCommand
        => Command.Sync<object>(FuncConvert.FromAction<object>(_ => IsExpanded = false), null);

    public IRelayCommand<object> ExpandCommand
        => Command.Sync<object>(FuncConvert.FromAction<object>(_ => IsExpanded = true), null);

    public string SearchFilterExpression => searchFilterExpression;

    public ICollectionView BuiltInFunctionsView => systemFunctionsView;

    public ICollectionView BuiltInFunctionsChosenView => systemFunctionsChosenView;

    /// <summary>
    /// The search space appears only once something is chosen; CatalogueColumnSpan widens the
    /// catalogue to span 3 columns when it is hidden.
    /// </summary>
    public Visibility SearchSpaceVisibility
        => AnySelected ? Visibility.Visible : Visibility.Collapsed;

    public int CatalogueColumnSpan => AnySelected ? 1 : 3;

    /// <summary>
    /// Builds a fresh view over its own copy of the function list, so two views from this method
    /// can filter the same items independently. Groups come from the RimdGroup property and order
    /// within the view from the GroupSort property (both by property path).
    /// </summary>
    internal ListCollectionView<BuiltInFunctionViewModel, ObservableCollection<BuiltInFunctionViewModel>> newView(FSharpFunc<BuiltInFunctionViewModel, bool> filter)
    {
        ObservableCollection<BuiltInFunctionViewModel> collection = new(systemFunctionViewModels);
        ListCollectionView<BuiltInFunctionViewModel, ObservableCollection<BuiltInFunctionViewModel>> view = new(collection);

        view.AddGroupBy(FuncConvert.FromFunc<BuiltInFunctionViewModel, string>(e => nameof(e.RimdGroup)));
        view.AddSortByAscending(FuncConvert.FromFunc<BuiltInFunctionViewModel, string>(e => nameof(e.GroupSort)));
        view.Filter = FilterPredicate.Of(filter);
        return view;
    }

    public IRelayCommand<object> SearchCommand
        => Command.Sync<object>(
            FuncConvert.FromAction<object>(Search),
            FSharpOption<FSharpFunc<object, bool>>.Some(FuncConvert.FromFunc<object, bool>(CanSearch)));

    /// <summary>
    /// Raised through UIThread.Safe because a Chosen change can come from any thread, and bindings
    /// to these layout properties and to the search (enabled while something is chosen) must be
    /// notified on the UI thread.
    /// </summary>
    public void UpdateSelectionDependencies()
    {
        UIThread.Safe(FuncConvert.FromAction(() =>
        {
            OnPropertiesChanged(
                nameof(SearchSpaceVisibility), 
                nameof(CatalogueColumnSpan),
                nameof(SearchCommand));
        }), null);
    }
}
