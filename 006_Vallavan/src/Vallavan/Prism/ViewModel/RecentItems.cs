using System;
using System.Windows.Data;
using Vallavan.Basis;
using Vallavan.Prism.Mvvm.ViewModels.Recent;

namespace Vallavan.Prism.ViewModel;


/// <summary>
///   Functions behind the view of recently opened workspace items
/// </summary>
internal static partial class RecentItems {
    /// <summary>
    /// Runs once, before the class is first used, so the view model's trace is set before any
    /// filtering or search handler runs.
    /// </summary>
    static RecentItems() {
        RecentItemsViewModel.trace = new Trace<RecentItemsViewModel>(PrismActivitySources.activitySource);
    }

    /// <summary>
    ///   Property the recent items are sorted by
    /// </summary>
    internal static string sortProperty(RecentItemViewModel item) => "Time";

    /// <summary>
    ///   Property the recent items are grouped by
    /// </summary>
    internal static string groupProperty(RecentItemViewModel item) => "TimeSegment";

    /// <summary>
    ///   True when the item matches the view model's search expression, or there is none
    /// </summary>
    internal static bool isShown(RecentItemsViewModel viewModel, RecentItemViewModel item) {
        // A blank or whitespace-only expression shows every item.
        var expression = viewModel.recentSearchExpression;
        if (string.IsNullOrWhiteSpace(expression)) {
            return true;
        }
        // The fields are tried in order: name, abbreviated path, then application URL. The first
        // match decides, so later fields are read only when earlier ones miss.
        if (global::af.ae.RecentItems.containsQuery(expression, item.Name) || global::af.ae.RecentItems.containsQuery(expression, item.AbbreviatedPath)) {
            return true;
        }
        return global::af.ae.RecentItems.containsQuery(expression, item.ApplicationUrl);
    }

    /// <summary>
    ///   Announce a changed search expression and filter the view again
    /// </summary>
    internal static void searchExpressionChanged(RecentItemsViewModel viewModel) {
        // The change is announced before the refresh, so bindings see the new expression while the
        // view re-runs isShown on every item.
        viewModel.OnPropertyChanged("SearchExpression");
        ((CollectionView)viewModel.recentItemsView).Refresh();
    }

    /// <summary>
    ///   Orders workspaces with the most recently opened first
    /// </summary>
    internal static int newestFirst(WorkspaceInfo a, WorkspaceInfo b) => DateTime.Compare(b.LastOpened, a.LastOpened);

    /// <summary>
    ///   Name of the workspace file
    /// </summary>
    internal static string name(WorkspaceInfo info) => info.Path.Name;
}
