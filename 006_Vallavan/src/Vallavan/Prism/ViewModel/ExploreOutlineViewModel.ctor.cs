using System;
using System.Threading;
using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Control;
using Microsoft.FSharp.Core;
using Serilog;
using Vallavan.Basis.Cleanup;
using Vallavan.Prism.Mvvm.ViewModels.Al.Outline;
using Vallavan.Prism.Mvvm.ViewModels.Tree;

namespace Vallavan.Prism.ViewModel;

public sealed partial class ExploreOutlineViewModel
{
    /// <summary>
    /// The explorer over one object's outline: the generator writes the outline for the settings,
    /// and the filter's state is kept per object type (the key). The handlers are hooked by New.
    /// </summary>
    internal ExploreOutlineViewModel(IMemorySafeWorkspaceService workspaceService, string windowTitle, ObjectViewSettingsViewModel objectViewSettings, string objectTypeKey, FSharpFunc<Tuple<ObjectViewSettingsViewModel, ILogger>, OutlineResult> generator)
        : base(PrismSettings.Instance, windowTitle)
    {
        this.workspaceService = workspaceService;
        this.objectViewSettings = objectViewSettings;
        this.objectTypeKey = objectTypeKey;
        this.generator = generator;
        this.logger = workspaceService.Application.Logger.ForContext<ExploreOutlineViewModel>();
        this.cleanup = new CleanupQueue<string>();
        this.forest = new ObservableForest();
        this.filter = new OutlineFilterViewModel(objectViewSettings, objectTypeKey);
        this.searchDebouncer = new SearchDebouncer(TimeSpan.FromMilliseconds(250));
        this.nodeRevealed = new FSharpEvent<ObservableTreeNode>();
        this.generate();
    }

    /// <summary>Writes the outline anew for the current settings, and counts its nodes.</summary>
    internal void generate()
    {
        var result = this.generator.Invoke(Tuple.Create(this.objectViewSettings, this.logger));
        this.forest.RootNodes.Clear();
        foreach (var view in result.Forest)
        {
            this.forest.RootNodes.Add(view.node);
        }
        this.CountNodes(result);
        this.UpdateNodeCounts();
    }

    /// <summary>
    /// A change of the settings writes the outline anew and searches it again; a change of the
    /// filter searches again after the typing pause; each search the debouncer fires runs here.
    /// Closing the explorer unhooks them. The first search is scheduled here.
    /// </summary>
    internal void handleSettingsChanged(ExploreOutlineViewModel vm)
    {
        FSharpHandler<ObjectViewSettingsChangedEvent> onSettings = (_, _) =>
        {
            vm.generate();
            vm.searchDebouncer.Schedule();
        };
        new h.ae.Container.ExploreOutlineAddSettingsChangedHandler(vm.objectViewSettings).Invoke(onSettings);
        var onFilter = new h.ae.Container.ExploreOutlineFilterChanged { @this = vm };
        FSharpHandler<Unit> onFilterChanged = (_, args) => onFilter.Invoke(args);
        new h.ae.Container.ExploreOutlineAddFilterChangedHandler(vm.filter).Invoke(onFilterChanged);
        var onFire = new h.ae.Container.ExploreOutlineRunSearch { @this = vm };
        FSharpHandler<CancellationTokenSource> onFired = (_, cts) => onFire.Invoke(cts);
        new h.ae.Container.ExploreOutlineAddSearchDebouncerFireHandler(vm.searchDebouncer).Invoke(onFired);
        vm.cleanup.WithTag("outline handlers").Push(ExtraTopLevelOperators.DefaultAsyncBuilder.Delay(FuncConvert.FromFunc<Unit, FSharpAsync<Unit>>(_ =>
        {
            new h.ae.Container.ExploreOutlineRemoveSettingsChangedHandler(vm.objectViewSettings).Invoke(onSettings);
            new h.ae.Container.ExploreOutlineRemoveFilterChangedHandler(vm.filter).Invoke(onFilterChanged);
            new h.ae.Container.ExploreOutlineRemoveSearchDebouncerFireHandler(vm.searchDebouncer).Invoke(onFired);
            vm.searchDebouncer.CancelAndReset();
            return ExtraTopLevelOperators.DefaultAsyncBuilder.Zero();
        })));
        // The outline written by the constructor is filtered once the search is hooked.
        vm.searchDebouncer.Schedule();
    }

    /// <summary>Picking a node in the outline goes to its declaration (unless revealing picked it).</summary>
    internal void handleSelectedNodeChanged(ExploreOutlineViewModel vm)
    {
        var onSelected = new h.ae.Container.ExploreOutlineSelectedNodeChanged { @this = vm, this0 = vm };
        EventHandler<SelectedNodeChangedEventArgs> onSelectedChanged = (_, args) => onSelected.Invoke(args);
        new h.ae.Container.ExploreOutlineAddSelectedNodeChangedHandler(vm.forest).Invoke(onSelectedChanged);
        vm.cleanup.WithTag("outline selection").Push(ExtraTopLevelOperators.DefaultAsyncBuilder.Delay(FuncConvert.FromFunc<Unit, FSharpAsync<Unit>>(_ =>
        {
            new h.ae.Container.ExploreOutlineRemoveSelectedNodeChangedHandler(vm.forest).Invoke(onSelectedChanged);
            return ExtraTopLevelOperators.DefaultAsyncBuilder.Zero();
        })));
    }

    /// <summary>Filters the outline with the current filter and search; a newer search cancels it.</summary>
    internal void RunSearch(CancellationTokenSource cts)
    {
        FSharpAsync.StartImmediate(h.ae.Container.SearchOutlineAsync(this, cts), FSharpOption<CancellationToken>.Some(cts.Token));
    }

    /// <summary>
    /// Goes to the declaration of the selected node in the workspace window; nodes without a linked
    /// declaration go nowhere.
    /// </summary>
    internal void NavigateToSelectedNode(bool ensureObjectPageShown)
    {
        if (this.forest.SelectedNode?.Data is OutlineDataViewModel { declaration: DeclarationLinkableViewModel linkable }
            && linkable.GetLink() is { } link)
        {
            var behavior = new LinkNavigationBehaviorOptions(FSharpValueOption<bool>.ValueNone, ReloadPolicy.Load, ensureObjectPageShown, false, NavigationErrorPolicy.Dialog);
            this.workspaceService.NavigateToLink(new LinkNavigationOptions(link.Value, null, FSharpOption<LinkNavigationBehaviorOptions>.Some(behavior)));
        }
    }

    public void SetExpansion(ExpansionCommand command) => this.forest.SetExpansion(command, null);
}

/// <summary>Counting an outline's nodes for its filter panel.</summary>
internal static class Generator
{
    /// <summary>
    /// Adds up the nodes of the outline (virtual ones left out) by filter type, the procedures by
    /// access, and the obsolete nodes (pending or removed).
    /// </summary>
    internal static void iter_counting(FSharpRef<FSharpMap<OutlineFilterType, int>> typeCounts, FSharpRef<FSharpMap<ProcedureAccess, int>> accessCounts, FSharpRef<int> obsoleteCount, FSharpList<TreeNodeView<OutlineDataViewModel>> forest)
    {
        foreach (var view in forest)
        {
            count(typeCounts, accessCounts, obsoleteCount, view.node);
        }
    }

    static void count(FSharpRef<FSharpMap<OutlineFilterType, int>> typeCounts, FSharpRef<FSharpMap<ProcedureAccess, int>> accessCounts, FSharpRef<int> obsoleteCount, ObservableTreeNode node)
    {
        if (node.Data is OutlineDataViewModel data && !data.descriptor.attrs.HasFlag(OutlineNodeAttrs.Virtual))
        {
            var type = OutlineFilterTypes.classify(data.descriptor.kind);
            if (type.IsSome)
            {
                typeCounts.Value = add(typeCounts.Value, type.Value);
                if (type.Value.Equals(OutlineFilterType.Procedures))
                {
                    accessCounts.Value = add(accessCounts.Value, OutlineFilterTypes.accessOf(data.descriptor.attrs));
                }
            }
            if (data.descriptor.attrs.HasFlag(OutlineNodeAttrs.ObsoletePending) || data.descriptor.attrs.HasFlag(OutlineNodeAttrs.ObsoleteRemoved))
            {
                obsoleteCount.Value++;
            }
        }
        foreach (var child in node.Children)
        {
            count(typeCounts, accessCounts, obsoleteCount, child);
        }
    }

    static FSharpMap<TKey, int> add<TKey>(FSharpMap<TKey, int> counts, TKey key) =>
        counts.Add(key, (counts.TryFind(key) is { } n ? n.Value : 0) + 1);
}
