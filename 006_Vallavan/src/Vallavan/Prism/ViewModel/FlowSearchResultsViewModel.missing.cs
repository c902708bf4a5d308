namespace Vallavan.Prism.ViewModel
{
    using System;
    using System.Reactive.Disposables;
    using Microsoft.FSharp.Control;
    using Microsoft.FSharp.Core;
    using Vallavan.Prism.Mvvm.ViewModels.Tree;

    // The flow results view's listeners: a filter change redraws the view, a selected node is
    // opened in the workspace window.
    public sealed partial class FlowSearchResultsViewModel
    {
        /// <summary>
        /// Subscribes the view to its filter's changes and its forest's selection; both are released
        /// by ClearSubscriptions when the view is disposed.
        /// </summary>
        internal void Subscribe()
        {
            FSharpHandler<Unit> refresh = (_, __) => this.InvalidateView();
            this.filter.FilterChanged += refresh;
            this.refreshSubscription = Disposable.Create(() => this.filter.FilterChanged -= refresh);

            EventHandler<SelectedNodeChangedEventArgs> selected = (_, __) => this.NavigateToSelectedNode(false);
            this.forest.SelectedNodeChanged += selected;
            this.handleSelectedNodeChanged = Disposable.Create(() => this.forest.SelectedNodeChanged -= selected);
        }

        /// <summary>
        /// Opens or closes the module and object groups as the find-usages setting for result
        /// groups says.
        /// </summary>
        internal void ApplyDefaultExpansion()
            => this.SetExpansion(PrismSettings.Instance.FindUsagesResultGroupsExpanded ? ExpansionCommand.ExpandAll : ExpansionCommand.CollapseAll);

        /// <summary>
        /// Brings the node that was selected before the view pass back into sight when the filter
        /// still shows it.
        /// </summary>
        internal void RestoreSelectedNode()
        {
            var selected = this.forest.SelectedNode;
            if (selected != null && selected.IsVisible)
            {
                this.forest.ExpandToAndSelect(selected);
            }
        }

        /// <summary>
        /// Writes every flow row of the forest (roots in order, visible or not) with the query's
        /// scenario into an Excel report; nothing runs until the returned async starts.
        /// </summary>
        public FSharpAsync<Unit> SaveToExcelFileAsync()
            => ExtraTopLevelOperators.DefaultAsyncBuilder.Delay(new global::FlowSearchClosures.FlowSearchResults.ExportFlowRows { @this = this });

        internal void ClearSubscriptions()
        {
            this.refreshSubscription?.Dispose();
            this.refreshSubscription = null;
            this.handleSelectedNodeChanged?.Dispose();
            this.handleSelectedNodeChanged = null;
        }

        /// <summary>
        /// Goes to the code of the selected flow node in the workspace window; nodes without a link
        /// go nowhere.
        /// </summary>
        internal void NavigateToSelectedNode(bool ensureObjectPageShown)
        {
            if (this.forest.SelectedNode?.Data is GraphDataViewModel data && data.Link.IsValueSome)
            {
                this.workspaceService.NavigateToLink(new LinkNavigationOptions(data.Link.Item, null, FSharpOption<LinkNavigationBehaviorOptions>.Some(NavigationBehavior(ensureObjectPageShown))));
            }
        }

        /// <summary>Links open the loaded document (no reload) and report a missing target in a dialog.</summary>
        static LinkNavigationBehaviorOptions NavigationBehavior(bool ensureObjectPageShown) =>
            new LinkNavigationBehaviorOptions(FSharpValueOption<bool>.ValueNone, ReloadPolicy.Load, ensureObjectPageShown, false, NavigationErrorPolicy.Dialog);

        /// <summary>A node's own navigate command opens its link as a selected node does.</summary>
        FSharpOption<LinkNavigationBehaviorOptions> IGraphNodeViewModelContext.UxState => FSharpOption<LinkNavigationBehaviorOptions>.Some(NavigationBehavior(false));
    }
}
