/*
 * Keeps the recent workspaces in a collection with a sorted, grouped and filtered view over it,
 * and rebuilds that collection from workspace metadata. The constructor stores the open context,
 * the is-open test and the metadata source, then sets up the view through the RecentItems
 * functions. refresh reads the metadata, orders it, drops entries, works out the folder lines,
 * replaces the items and then re-runs the search step.
 */
namespace Vallavan.Prism.ViewModel
{
    using System;
    using System.Collections.ObjectModel;
    using System.Linq;
    using Microsoft.FSharp.Collections;
    using Microsoft.FSharp.Core;
    using Vallavan.Prism.Mvvm.ViewModels.Recent;
    using Vallavan.Workspace;

    // The recent items' constructor and their refresh from the workspace metadata.
    public sealed partial class RecentItemsViewModel
    {
        public RecentItemsViewModel(IRecentItemOpenContext openContext, FSharpFunc<WorkspaceSourceRef, bool> isOpen, FSharpFunc<Unit, FSharpList<WorkspaceInfo>> getRecentItems)
        {
            this.openContext = openContext;
            this.isOpen = isOpen;
            this.getRecentItems = getRecentItems;
            this.recentSearchExpression = "";
            this.recentItems = new ObservableCollection<RecentItemViewModel>();
            this.recentItemsView = new ListCollectionView<RecentItemViewModel, ObservableCollection<RecentItemViewModel>>(this.recentItems);
            this.recentItemsView.AddSortByDescending(FuncConvert.FromFunc<RecentItemViewModel, string>(RecentItems.sortProperty));
            this.recentItemsView.AddGroupBy(FuncConvert.FromFunc<RecentItemViewModel, string>(RecentItems.groupProperty));
            // The filter reads this view model on each call, so it follows whatever search state
            // is current.
            this.recentItemsView.Filter = item => RecentItems.isShown(this, (RecentItemViewModel)item);
        }

        /// <summary>
        /// Lists the recent workspaces again, newest first, each with the part of its folder that
        /// tells it apart from the others; a workspace that is open now is left out.
        /// </summary>
        internal void refresh()
        {
            var infos = ListModule.SortWith(FuncConvert.FromFunc<WorkspaceInfo, WorkspaceInfo, int>(RecentItems.newestFirst), this.getRecentItems.Invoke(null))
                .Where(info => !this.isOpen.Invoke(info.SourceRef))
                .ToList();
            // All paths go in together so each folder line can be worked out against the others;
            // lines[i] belongs to infos[i] only because both come from the same ordered list.
            var lines = RecentItemLocation.folderLines(ListModule.OfSeq(infos.Select(info => info.SourceRef.Path.ToString()))).ToList();
            this.recentItems.Clear();
            for (int i = 0; i < infos.Count; i++)
            {
                var info = infos[i];
                var (pathParts, contextPath) = lines[i];
                this.recentItems.Add(RecentItemViewModelModule.create(this.openContext, info.SourceRef, info.AlFolderConfig, info.LastOpened, info.SourceRef.Path, i, pathParts, contextPath));
            }
            // Runs the same step a search change runs, now over the new items.
            RecentItems.searchExpressionChanged(this);
            this.OnPropertyChanged(nameof(this.ItemsVisibility));
        }

        /// <summary>Lists the recent workspaces again.</summary>
        public void Refresh() => this.refresh();
    }
}
