using System.Linq;
using Microsoft.FSharp.Collections;
using Vallavan.Prism.Mvvm.ViewModels.Tree;
using UsageClosures = global::h.ae.Container;

namespace Vallavan.Prism.ViewModel;

// What ComputeMetrics, the text search and the settings call and ObjectUsageListViewModel.cs leaves
// out: the kind filters, the usage tree and its filtering.
public sealed partial class ObjectUsageListViewModel
{
    /// <summary>
    /// One filter per label the usages carry, with how many usages carry it, in the labels' order
    /// (DependencyKindLabels.order); the first primaryKindFilterCount are the primary filters, the
    /// others the more filters. No kind is selected afterwards.
    /// </summary>
    internal void rebuildKindFilters()
    {
        this.kindFilters.Clear();
        this.moreKindFilters.Clear();
        this.selectedKinds.Clear();
        var labels = SeqModule.Collect<ObjectUsageViewModel, string[], string>(UsageClosures.UsageFilterLabels.Instance, this.items);
        var counts = SeqModule.CountBy<string, string>(UsageClosures.FilterLabelIdentity.Instance, labels);
        SeqModule.IterateIndexed(new UsageClosures.AddKindFilter { @this = this }, SeqModule.SortBy<System.Tuple<string, int>, int>(UsageClosures.FilterLabelOrder.Instance, counts));
    }

    /// <summary>
    /// The usages as a tree: a node per module (the modules in descending sort order), under it a
    /// node per object type (when the settings group by type) and the usages.
    /// </summary>
    internal void buildTree()
    {
        this.rootNodes.Clear();
        var groups = SeqModule.SortWith(UsageClosures.CompareModuleGroupsDescending.Instance, SeqModule.GroupBy(UsageClosures.UsageModuleOption.Instance, this.items));
        SeqModule.Iterate(new UsageClosures.AddModuleGroupNode { @this = this, roots = this.rootNodes }, groups);
    }

    /// <summary>
    /// Shows the usages that pass the text search and the selected kinds, and the groups that hold
    /// one of them; gives how many usages are shown.
    /// </summary>
    internal int applyTreeFilter() => this.rootNodes.Sum(filterNode);

    int filterNode(ObservableTreeNode node)
    {
        if (node.Data is ObjectUsageViewModel usage)
        {
            bool visible = (this.textSearch.FilterPredicate?.Invoke(usage) ?? true) && this.matchesSelectedKinds(usage);
            node.IsVisible = visible;
            return visible ? 1 : 0;
        }
        int shown = node.Children.Sum(filterNode);
        node.IsVisible = shown > 0;
        return shown;
    }

    /// <summary>Filters the tree again and tells the counts.</summary>
    internal void refreshView()
    {
        this.viewCount = this.applyTreeFilter();
        this.OnPropertiesChanged(["ViewCount", "HiddenViewCount", "ShowsAllKinds", "IsFilteredByMoreKinds"]);
    }
}
