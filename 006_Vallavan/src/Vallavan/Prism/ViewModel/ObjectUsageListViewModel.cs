/*
 * Holds the usage rows, the kind filters (split into a primary and a "more" collection), the set
 * of selected kind labels and the tree of root nodes. ComputeMetrics rebuilds the filters, builds
 * the tree, applies the filter to get the visible count and then raises change notifications.
 * Toggling a filter updates the selected set and refreshes the view. Dispose releases the filter
 * and settings subscriptions.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Collections.ObjectModel;
using System.Reactive.Subjects;
using Microsoft.FSharp.Core;
using Vallavan.Index;
using Vallavan.License;
using Vallavan.Prism.Mvvm.ViewModels;
using Vallavan.Prism.Mvvm.ViewModels.Al.Module;
using Vallavan.Prism.Mvvm.ViewModels.Al.Object;
using Vallavan.Prism.Mvvm.ViewModels.Tree;
using Vallavan.Semantics;
using Vallavan.Site.SharedNavigation;

namespace Vallavan.Prism.ViewModel;

[Serializable]
public sealed partial class ObjectUsageListViewModel : Vallavan.Prism.Mvvm.ViewModels.ViewModel, IDisposable
{
    internal TextSearchViewModel textSearch;
    internal DependencyListSettingsViewModel settings;

    internal FSharpRef<ObjectUsageListViewModel> @this;
    internal ObservableCollection<ObjectUsageViewModel> items;

    internal int primaryKindFilterCount;
    internal ObservableCollection<DependencyKindFilterViewModel> kindFilters;
    internal ObservableCollection<DependencyKindFilterViewModel> moreKindFilters;
    internal HashSet<string> selectedKinds;
    internal int viewCount;
    internal ObservableCollection<ObservableTreeNode> rootNodes;
    internal IDisposable filterSubscription;
    internal IDisposable settingsSubscription;

    public void ComputeMetrics()
    {
        this.rebuildKindFilters();
        this.buildTree();
        // HiddenViewCount is derived from this count: for example, with 12 items and 9 shown it
        // reports 3.
        this.viewCount = this.applyTreeFilter();
        // Notifying once, after all three steps, means bindings read the rebuilt state. The list
        // names every property that depends on it.
        this.OnPropertiesChanged(["RootNodes", "ViewCount", "HiddenViewCount", "ShowsAllKinds", "HasMoreKindFilters", "IsFilteredByMoreKinds"]);
    }

    public ObservableCollection<ObservableTreeNode> RootNodes => this.rootNodes;

    public ObservableCollection<DependencyKindFilterViewModel> KindFilters => this.kindFilters;

    public ObservableCollection<DependencyKindFilterViewModel> MoreKindFilters => this.moreKindFilters;

    public bool HasMoreKindFilters => this.moreKindFilters.Count != 0;

    public bool IsFilteredByMoreKinds => this.moreKindFilters.Any(filter => filter.IsSelected);

    public bool ShowsAllKinds => this.selectedKinds.Count == 0;

    public ObservableCollection<ObjectUsageViewModel> Items => this.items;
    public int ViewCount => this.viewCount;
    public int HiddenViewCount => this.items.Count - this.viewCount;

    void IDisposable.Dispose()
    {
        this.filterSubscription.Dispose();
        this.settingsSubscription.Dispose();
    }

    // Empty means no filter is applied, so every entry matches.
    internal bool matchesSelectedKinds(object candidate)
    {
        if (this.selectedKinds.Count == 0)
            return true;

        // A candidate that is not a usage row always passes. A row passes when any one of its
        // labels is selected; for example, with {"b"} selected, labels ["a","b"] match and ["a"]
        // do not.
        return candidate is not ObjectUsageViewModel objectUsage || objectUsage.FilterLabels.Any(selectedKinds.Contains);
    }

    internal void onKindFilterChanged(DependencyKindFilterViewModel filter)
    {
        // HashSet Add and Remove ignore an existing or missing label, so repeated events with the
        // same state leave the set as it was.
        if (filter.IsSelected)
            this.selectedKinds.Add(filter.Label);
        else
            this.selectedKinds.Remove(filter.Label);

        this.refreshView();
    }
}
