using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using Microsoft.FSharp.Core;
using Vallavan.Prism.Mvvm.ViewModels.Async;
using Vallavan.Prism.Mvvm.ViewModels.Windows;
using Vallavan.Syntax;

namespace Vallavan.Prism.ViewModel;
/// <summary>
/// The view model for the system function definitions view.
/// </summary>
[Serializable]

public partial class SystemFunctionSearchViewModel : WindowViewModel
{
    /// <summary>
    /// targetViewModel and target are kept separately; Target exposes the view model and the
    /// commands use the raw reference.
    /// </summary>
    internal ObjectReferenceViewModel targetViewModel;

    internal IAppWorkspace context;

    internal ObjectReference target;

    internal string searchFilterExpression;

    internal bool isExpanded;

    internal List<SystemFunctionViewModel> systemFunctionViewModels;

    internal System.ComponentModel.ICollectionView? systemFunctionsView;

    internal System.ComponentModel.ICollectionView? systemFunctionsChosenView;
    public ObjectReferenceViewModel Target => targetViewModel;

    public string TargetLabel => context.SymbolIndex.Format(target);

    public AsyncValueViewModel TargetNodePath => AsyncValueViewModelMapExtensions.OfAsync(updateValue(() => target)(), null);

    public string SearchFilterExpression
    {
        get { return this.searchFilterExpression; }
        set
        {
            if (!String.Equals(value, this.searchFilterExpression))
            {
                this.searchFilterExpression = value;

                // Throws if the view has not been created yet; setting the filter text before the
                // views exist is unsupported.
                this.systemFunctionsView!.Refresh();

                OnPropertyChanged("SearchFilterExpression");
            }
        }
    }

    public System.ComponentModel.ICollectionView? SystemFunctionsView => systemFunctionsView;

    public System.ComponentModel.ICollectionView? SystemFunctionsChosenView => systemFunctionsChosenView;

    public System.Windows.Visibility SearchSpaceVisibility
    {
        get
        {
            // The search space is shown only once at least one function has been chosen.
            return this.AnySelected ? Visibility.Visible : Visibility.Collapsed;
        }
    }

    public int CatalogueColumnSpan
    {
        get
        {
            // With nothing chosen the catalogue spans all three grid columns; otherwise it takes
            // one so the chosen list has room.
            return this.AnySelected ? 1 : 3;
        }
    }

    public ICommand GoToObjectCommand => FuncCommand.New(FuncConvert.FromAction<object>(_ => opentabT_Force(this.target)));


    public bool IsExpanded
    {
        get { return this.isExpanded; }
        set
        {
            if (value != this.isExpanded)
            {
                this.isExpanded = value;

                OnPropertyChanged("IsExpanded");
            }
        }
    }

    public ICommand CollapseCommand => FuncCommand.New(FuncConvert.FromAction<object>(_ => this.IsExpanded = false));

    public ICommand ExpandCommand => FuncCommand.New(FuncConvert.FromAction<object>(_ => this.IsExpanded = true));

    public FuncCommand SearchCommand => new FuncCommand(
                     FuncConvert.FromFunc<object, bool>(_ => isEnabledSearchCommand()),
                     FuncConvert.FromAction<object>(_ => searchCommand())
                     );

    public ICommand CancelCommand => FuncCommand.New(FuncConvert.FromAction<object>(_ => this.TryClose()));

    public void UpdateSelectionDependencies()
    {
        // The chosen list is refreshed first so that the dependent properties raised after it
        // reflect the new selection.
        this.systemFunctionsChosenView!.Refresh();

        // Raising SearchCommand makes bindings fetch a new command, whose CanExecute then reads
        // the current selection.
        OnPropertyChanged("SearchCommand");
        OnPropertyChanged("SearchSpaceVisibility");
        OnPropertyChanged("CatalogueColumnSpan");
    }

    /// <summary>
    /// Simple method to create a PropertyGroupDescription given a name
    /// <para/>
    /// Can be used to construct a ListCollectionView (or similar) with the needed functionality
    /// </summary>
    /// <param name="name">The name (case-sensitive) of the property to create a group from</param>
    /// <returns>A PropertyGroupDescription for the given name</returns>
    internal System.Windows.Data.PropertyGroupDescription prop(string name) => new System.Windows.Data.PropertyGroupDescription(name);

    /// <summary>
    /// Simple method to create a SortDescription given a name
    /// <para/>
    /// Can be used to construct a ListCollectionView (or similar) with the needed functionality
    /// </summary>
    /// <param name="name">The name (case-sensitive) of the property to create a sort description from</param>
    /// <returns>A SortDescription for the given name</returns>
    internal SortDescription sort(string name) => new (name, System.ComponentModel.ListSortDirection.Ascending);

    /// <summary>
    /// A higher order constructor for a ListCollectionView to be used with <see cref="SystemFunctionDefinitionsControl"/>
    /// <para/>
    /// The ListView is supposed to group by CRUD and sort by name, as well as present a customizable predicate for filtering
    /// </summary>
    /// <param name="filter">The predicate for filtering based on the available functions</param>
    /// <returns>A view as given by the description above</returns>
    internal System.Windows.Data.ListCollectionView newView(FSharpFunc<SystemFunctionViewModel, bool> filter)
    {
        // The list is copied so that each view owns its own collection, separate from
        // systemFunctionViewModels and from other views.
        var sourceCollection = systemFunctionViewModels.ToArray().ToList();
        var viewCollection = new System.Windows.Data.ListCollectionView(sourceCollection);

        viewCollection.GroupDescriptions.Add(this.prop("CrudGroup"));
        // Sorting uses NameSort; the groups themselves appear in the order of their first items.
        viewCollection.SortDescriptions.Add(this.sort("NameSort"));
        // The filter casts every item, so the source must hold only SystemFunctionViewModel
        // instances.
        viewCollection.Filter = new Predicate<object>((x) => filter.Invoke((SystemFunctionViewModel)x));

        return viewCollection;
    }
}
