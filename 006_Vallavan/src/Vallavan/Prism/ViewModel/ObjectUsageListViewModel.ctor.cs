using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using Microsoft.FSharp.Control;
using Microsoft.FSharp.Core;
using Microsoft.FSharp.Core.CompilerServices;
using Vallavan.Prism.Mvvm.ViewModels.Al.Object;
using Vallavan.Prism.Mvvm.ViewModels.Tree;
using UsageClosures = global::h.ae.Container;

namespace Vallavan.Prism.ViewModel;

// The constructor an object's page calls for its usages and usings lists (ObjectViewModel.missing.cs).
public sealed partial class ObjectUsageListViewModel
{
    /// <summary>How many kind filters are shown as chips; the others are in the more filters.</summary>
    internal const int PrimaryKindFilterCount = 5;

    /// <summary>
    /// An empty usage list filtered by the text search (a new search text filters the tree again) and
    /// laid out by the dependency list settings (grouping by type rebuilds the tree).
    /// </summary>
    public ObjectUsageListViewModel(TextSearchViewModel textSearch, DependencyListSettingsViewModel settings)
    {
        this.textSearch = textSearch;
        this.settings = settings;
        this.@this = new FSharpRef<ObjectUsageListViewModel>(this);
        this.items = new ObservableCollection<ObjectUsageViewModel>();
        this.primaryKindFilterCount = PrimaryKindFilterCount;
        this.kindFilters = new ObservableCollection<DependencyKindFilterViewModel>();
        this.moreKindFilters = new ObservableCollection<DependencyKindFilterViewModel>();
        this.selectedKinds = new HashSet<string>();
        this.rootNodes = new ObservableCollection<ObservableTreeNode>();
        this.filterSubscription = ObservableModule.Subscribe(new UsageClosures.RefreshOnFilterUpdated { @this = this }, textSearch.FilterUpdated);
        var settingsChanged = RuntimeHelpers.CreateEvent<PropertyChangedEventHandler, PropertyChangedEventArgs>(
            new UsageClosures.AddSettingsPropertyChanged(settings), new UsageClosures.RemoveSettingsPropertyChanged(settings), UsageClosures.CreateSettingsPropertyChangedHandler.Instance);
        this.settingsSubscription = ObservableModule.Subscribe(new UsageClosures.RebuildOnGroupsByType { @this = this }, settingsChanged);
    }
}
