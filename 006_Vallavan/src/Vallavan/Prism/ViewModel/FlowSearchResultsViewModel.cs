namespace Vallavan.Prism.ViewModel
{
    using System;
    using System.Collections.Immutable;
    using System.Linq;
    using System.Windows.Input;
    using System.Windows.Threading;
    using CommunityToolkit.Mvvm.Input;
    using Microsoft.FSharp.Collections;
    using Microsoft.FSharp.Control;
    using Microsoft.FSharp.Core;
    using Serilog;
    using Vallavan;
    using Vallavan.Basis;
    using Vallavan.Basis.Cleanup;
    using Vallavan.Graph;
    using Vallavan.Index;
    using Vallavan.Prism.Automation;
    using Vallavan.Prism.Mvvm.Interfaces;
    using Vallavan.Prism.Mvvm.ViewModels.Pages;
    using Vallavan.Prism.Mvvm.ViewModels.Tree;
    using Vallavan.Prism.Mvvm.ViewModels.Windows;
    using Vallavan.Semantics;
    using Vallavan.Syntax;
    using Vallavan.Workspace;
    using Key = System.Windows.Input.Key;

    /// <summary>
    /// Represents the complete results of a workspace data flow search operation, including the hierarchical structure of
    /// matching nodes, applied limits, and filter state.
    /// </summary>
    /// <remarks>The FlowSearchResultsViewModel provides access to both the original result set and any filtered
    /// subset defined by the current filter. Use this type to display, export, or further process flow search results in
    /// user interfaces or analysis workflows. The object supports interactive filtering and expansion of result trees, and
    /// exposes properties to report total and visible result counts, as well as limit-related information.</remarks>
    [Serializable]
    public sealed partial class FlowSearchResultsViewModel
        : NavigationWindowViewModel, IDisposable, IKeyBindingsProvider, IFilterBarDataProvider, IGraphNodeViewModelContext
    {
        internal IMemorySafeWorkspaceService workspaceService;
        internal FSharpOption<int> unlimitedResultCount;
        internal FlowOptions searchOptions;
        internal FSharpOption<int> resultLimitCount;
        internal static Trace<FlowSearchResultsViewModel> trace;
        /// <summary>Set once the type's static part (the trace) is initialised; see FlowSearchClosures.FlowSearchResults.</summary>
        internal static int initStage;
        internal ResourceTracker<FlowSearchResultsViewModel> usage;
        internal ILogger logger;
        internal NodeLabelCounter counter;
        internal ObservableForest forest;
        internal FlowSearchResultsFilterViewModel filter;
        internal bool isLimited;
        internal int totalResultCount;
        internal int visibleResultCount;
        internal bool isFilterPanelVisible;
        internal IDisposable refreshSubscription;
        internal IDisposable handleSelectedNodeChanged;

        /// <summary>
        /// One results view per query: the forest starts empty and is filled by the flow dialog;
        /// its nodes are counted by label as each view pass runs (CountResults). maxResultCount is
        /// the count the search gave before the limit, isLimitationApplied whether the limit cut it.
        /// </summary>
        public FlowSearchResultsViewModel(
            IMemorySafeWorkspaceService workspaceService,
            FlowOptions searchOptions,
            [OptionalArgument] FSharpOption<int> maxResultCount,
            [OptionalArgument] FSharpOption<bool> isLimitationApplied)
            : base()
        {
            var counter = new NodeLabelCounter();
            // The limit is the UI upper bound plus one, so a bound of 1000 gives a Limit of 1001.
            this.resultLimitCount = FSharpOption<int>.Some(PrismSettings.Instance.MaximumFlowResultSetCount + 1);
            this.workspaceService = workspaceService;
            this.unlimitedResultCount = maxResultCount;
            // The tracker is disposed in Dispose, which runs the cleanup steps that release this
            // instance's shared state.
            this.usage = ResourceTracker.CreateSync<FlowSearchResultsViewModel>();
            this.logger = Log.Logger.ForContext<FlowSearchResultsViewModel>();
            this.counter = counter;
            this.forest = new ObservableForest();
            this.filter = new FlowSearchResultsFilterViewModel(counter, CodeGraphDetail.Full);
            this.searchOptions = searchOptions;
            this.isLimited = isLimitationApplied != null && isLimitationApplied.Value;
            this.isFilterPanelVisible = PrismSettings.Instance.FindUsagesFilterPanelExpanded;
            this.refreshSubscription = null;
            this.totalResultCount = 0;
            this.visibleResultCount = 0;
            this.handleSelectedNodeChanged = null;
            this.Subscribe();
        }

        /// <summary>
        /// Walks the whole forest with every node accepted: the label counts and the total start
        /// out covering all nodes, and every node counts as visible before any filter runs.
        /// </summary>
        internal void CountResults()
        {
            Array.Clear(this.counter.counters);
            this.counter.eventPublisherCount = 0;
            this.counter.rimdCount = 0;
            this.counter.userActionCount = 0;
            var count = this.forest.Count<GraphDataViewModel>(FuncConvert.FromFunc<TreeNodeView<GraphDataViewModel>, bool>(view =>
            {
                if (!view.HasData)
                {
                    return false;
                }
                // Counting label occurrence to display on UI.
                this.counter.Increment(view.Data.Label);
                if (view.Data.IsEventPublisher)
                {
                    this.counter.IncrementEventPublisher();
                }
                return true;
            }));
            this.totalResultCount = count;
            this.visibleResultCount = count;
        }

        public void AddDefaultPages()
        {
            this.Pages.Add(PageNavigationItems.Create(PrismPageKind.FindUsagesSearchOptions, FSharpOption<bool>.Some(true), null));
            this.Pages.Add(PageNavigationItems.Create(PrismPageKind.Legend, null, null));
        }

        /// Gets the window title to be displayed.
        public override string WindowTitle => this.searchOptions.Scenario.Title(this.workspaceService.Symbols);

        public string QueryTitle => "Query — " + this.searchOptions.Scenario.ShortTitle.ToLower();

        public ObservableForest Forest => this.forest;

        public FlowSearchResultsFilterViewModel Filter => this.filter;

        // Define the action to perform when ViewModel is shown.
        internal void ValidateView()
        {
            BusyCursor.Start(FSharpOption<DispatcherPriority>.Some(DispatcherPriority.Background)).Dispose();

            // Runs the match filter over every node before expansion and selection are restored,
            // so both act on the tree as filtered by the current settings.
            this.CountResults();
            this.forest.Search<GraphDataViewModel>(FuncConvert.FromFunc<TreeNodeView<GraphDataViewModel>, NodeMatch>(this.matches));
            this.visibleResultCount = this.forest.MatchNodeCount;

            // expansion
            this.ApplyDefaultExpansion();
            this.RestoreSelectedNode();

            // filter bar
            this.OnPropertiesChanged(
                nameof(this.VisibleResultCount),
                nameof(this.InvisibleResultCount),
                nameof(this.AreAllResultsShown),
                nameof(this.FilterMessage),
                nameof(this.ResultsHeader),
                nameof(this.IncludedResultsFilterFactor),
                nameof(this.RimdNodeCount),
                nameof(this.EventPublisherNodeCount),
                nameof(this.UserActionNodeCount),
                nameof(this.ShowFilterBar),
                nameof(this.FilterBarRatio));
        }

        /// <summary>
        /// Invalidating does not mark anything stale. It runs the full validation pass at once.
        /// </summary>
        public void InvalidateView() => this.ValidateView();

        ///<summary>
        /// Gets a value indicating whether all results are currently visible in the view.
        ///</summary>
        ///<returns>
        /// <c>true</c> if all results are shown; otherwise, <c>false</c>.
        ///</returns>
        public bool AreAllResultsShown => this.visibleResultCount == this.totalResultCount;

        ///<summary>Gets whether the result set is limited.</summary>
        ///<returns>A <see cref="bool"/> where <c>true</c> indicates the query has a certain <see cref="Limit"/>
        /// and the result is not an unlimited one; otherwise, <c>false</c>.</returns>
        public bool IsLimited => this.isLimited;

        ///<summary>Gets the maximum number of results that may be returned by the query.</summary>
        ///<remarks>The result could be limited because the user did not select the maximum possible
        /// result limitation.</remarks>
        ///<returns>The limit of the query.</returns>
        public int Limit => this.resultLimitCount == null ? 0 : this.resultLimitCount.Value;

        ///<summary>Gets the amount of results rendered before filtering based on the limit count.</summary>
        public int UnlimitedCount => this.unlimitedResultCount == null ? 0 : this.unlimitedResultCount.Value;

        ///<summary>Gets the amount of results hidden from the output due to the limit.</summary>
        ///<remarks>When the limit is lower than the actual search result, this is the amount of results hidden.</remarks>
        ///<returns>The amount of hidden results.</returns>
        public int ExcludedByLimitCount => this.UnlimitedCount - this.Limit;

        ///<summary>Gets the ratio of visible. In other words, the percentage of displayed result from the retrieved one.</summary>
        ///<returns>
        /// A <see cref="double"/> which is greater than or equal to 0 and less than or equal to 1.
        ///</returns>
        public double IncludedResultsFilterFactor =>
            this.totalResultCount == 0 ? 0.0 : (double)this.visibleResultCount / (double)this.totalResultCount;

        /// <summary>
        /// Invariant culture keeps the separators stable, so 1234 shows as "1,234" on every
        /// machine.
        /// </summary>
        public string FilterMessage =>
            this.visibleResultCount == this.totalResultCount
                ? FormattableString.Invariant($"{this.totalResultCount:N0} flow nodes")
                : FormattableString.Invariant($"{this.visibleResultCount:N0} of {this.totalResultCount:N0} flow nodes");

        public string ResultsHeader
        {
            get
            {
                var count = this.InvisibleResultCount;
                // With nothing filtered out, the header is an empty string so no text is shown.
                if (count == 0)
                {
                    return "";
                }
                return FormattableString.Invariant($"{count:N0} filtered out");
            }
        }

        public int VisibleResultCount => this.visibleResultCount;

        ///<summary>
        /// Gets the number of results that are filtered out.
        ///</summary>
        ///<returns>
        /// The difference between the total and the visible result count.
        ///</returns>
        public int InvisibleResultCount => this.totalResultCount - this.visibleResultCount;

        public bool HasDeveloperFeature => this.workspaceService.Application.HasDeveloperFeature;

        public object QueryDescriptor
        {
            get
            {
                // Each read builds a new descriptor view model. Scenarios not listed here give
                // null.
                switch (this.searchOptions.Scenario)
                {
                    case FlowScenario.InboundFlows inbound:
                        return new FlowsToScenarioViewModel(this.workspaceService, inbound._target);
                    case FlowScenario.OutboundFlows outbound:
                        return new FlowsFromScenarioViewModel(this.workspaceService, outbound._source);
                    case FlowScenario.ReachableCommitting committing:
                        return new ReachableCommittingScenarioModel(this.workspaceService, committing._source);
                    case FlowScenario.ReachableRimding rimding:
                        return new ReachableRimdingScenarioModel(this.workspaceService, rimding._source, rimding._table);
                    case FlowScenario.ShortestPath path:
                        return new ShortestPathScenarioViewModel(this.workspaceService, path._source, path._target);
                    case FlowScenario.ShortestCycle cycle:
                        // A cycle is shown as a shortest path from its first node back to itself.
                        // ListModule.Head throws if the cycle list is empty.
                        var node = new NodeDescriptor(ListModule.Head(cycle._cycle), FSharpOption<DeclarationReference>.Some(cycle._source));
                        return new ShortestPathScenarioViewModel(this.workspaceService, node, node);
                    default:
                        return null;
                }
            }
        }

        // stats
        public int RimdNodeCount => this.counter.rimdCount;
        public int EventPublisherNodeCount => this.counter.eventPublisherCount;
        public int UserActionNodeCount => this.counter.userActionCount;

        public bool IsFilterPanelVisible
        {
            get => this.isFilterPanelVisible;
            // The name passed here must match the property name, or bound views will not see the
            // change.
            set => this.Set(ref this.isFilterPanelVisible, value, "IsFilterPanelVisible");
        }

        public void SetExpansion(ExpansionCommand command)
        {
            // Expansion is applied only to module and object data nodes.
            this.forest.SetExpansionWithTypes<ModuleGraphDataViewModel, ObjectGraphDataViewModel>(command);
        }

        public void ToggleFilterPanel() => this.IsFilterPanelVisible = !this.IsFilterPanelVisible;

        /// <summary>
        /// Every read creates a new command instance, so key bindings hold the instances that
        /// existed when the bindings were read.
        /// </summary>
        public IRelayCommand<ExpansionCommand> ChangeExpansionStateCommand =>
            Command.Sync<ExpansionCommand>(FuncConvert.FromAction<ExpansionCommand>(status => this.SetExpansion(status)), null);

        /// <summary>Copies the nodes the text filter matches, one CSV line each.</summary>
        public void CopyToClipboard() =>
            XamlHelpers.CopyToClipboard(
                string.Join(
                    Environment.NewLine,
                    this.Forest.Collect(true, (view, _) => view.Data.NormalMatch(this.filter.searchRegularExpression))
                        .Select(v => v.ToCsvString(runtimeObjectAsFileName: true, detailed: true))));

        public IRelayCommand<Unit> CopyToClipboardCommand =>
            Command.Sync<Unit>(FuncConvert.FromAction<Unit>(_ => this.CopyToClipboard()), null);

        public IAsyncRelayCommand<Unit> SaveToExcelFileCommand =>
            Command.Async<Unit>(FuncConvert.FromFunc<Unit, FSharpAsync<Unit>>(_ => this.SaveToExcelFileAsync()), null);

        public IRelayCommand<Unit> ToggleFilterPanelCommand =>
            Command.Sync<Unit>(FuncConvert.FromAction<Unit>(_ => this.ToggleFilterPanel()), null);

        ///<summary>
        /// Determines whether the filter bar should be displayed.
        ///</summary>
        ///<returns>
        /// <c>true</c> if the filter bar should be shown; otherwise, <c>false</c>.
        ///</returns>
        public bool ShowFilterBar
        {
            get
            {
                // The bar shows only when the setting is on and at least one node is filtered out.
                if (PrismSettings.Instance.FindUsagesShowFilterRatioBar)
                {
                    return !this.AreAllResultsShown;
                }
                return false;
            }
        }

        public double FilterBarRatio => this.IncludedResultsFilterFactor;

        IMemorySafeWorkspaceService IGraphNodeViewModelContext.Workspace => this.workspaceService;

        FlowOptions IGraphNodeViewModelContext.SearchOptions => this.searchOptions;

        bool IFilterBarDataProvider.ShowFilterBar => this.ShowFilterBar;

        double IFilterBarDataProvider.FilterBarRatio => this.FilterBarRatio;

        /// <summary>
        /// The bindings are rebuilt on each read. Plus and minus expand or collapse the node,
        /// period and comma do the same for children, and Ctrl+C copies.
        /// </summary>
        FSharpList<KeyBinding> IKeyBindingsProvider.KeyBindings =>
            ListModule.OfArray(new[]
            {
                new KeyBinding(
                    this.ChangeExpansionStateCommand,
                    Key.OemPlus, ModifierKeys.None)
                {
                    CommandParameter = ExpansionCommand.Expand
                },
                new KeyBinding(
                    this.ChangeExpansionStateCommand,
                    Key.OemMinus, ModifierKeys.None)
                {
                    CommandParameter = ExpansionCommand.Collapse
                },
                new KeyBinding(
                    this.ChangeExpansionStateCommand,
                    Key.OemPeriod, ModifierKeys.None)
                {
                    CommandParameter = ExpansionCommand.ExpandChildren
                },
                new KeyBinding(
                    this.ChangeExpansionStateCommand,
                    Key.OemComma, ModifierKeys.None)
                {
                    CommandParameter = ExpansionCommand.CollapseChildren
                },
                new KeyBinding(
                    this.CopyToClipboardCommand,
                    Key.C, ModifierKeys.Control),
            });

        void IDisposable.Dispose()
        {
            this.usage.DisposeSync(new global::FlowSearchClosures.FlowSearchResults.ViewModelCapture(this));
        }

        internal NodeMatch matches(TreeNodeView<GraphDataViewModel> view)
        {
            var data = view.Data;
            var mode = this.filter.filterMode.mode;

            // The filter mode picks which node kinds qualify. Any mode not listed here lets every
            // node pass this check.
            bool byFilterMode;
            if (mode.IsUserAction)
            {
                byFilterMode = data.Label.IsUserAction();
            }
            else if (mode.IsEventPublisher)
            {
                byFilterMode = data.IsEventPublisher;
            }
            else if (mode.IsRIMD)
            {
                // Only Rimd labels can pass in this mode. Each listed label is gated by one
                // RimdFilter flag, and any other label fails.
                if (data.Label.IsRimd())
                {
                    switch (data.Label)
                    {
                        case NodeLabel.InsertRecord: byFilterMode = this.filter.rimdFilter.HasFlag(RimdFilter.Insert); break;
                        case NodeLabel.ReadRecord: byFilterMode = this.filter.rimdFilter.HasFlag(RimdFilter.Read); break;
                        case NodeLabel.ModifyRecord: byFilterMode = this.filter.rimdFilter.HasFlag(RimdFilter.Modify); break;
                        case NodeLabel.DeleteRecord: byFilterMode = this.filter.rimdFilter.HasFlag(RimdFilter.Delete); break;
                        case NodeLabel.InsertTempRec: byFilterMode = this.filter.rimdFilter.HasFlag(RimdFilter.Insert); break;
                        case NodeLabel.ModifyTempRec: byFilterMode = this.filter.rimdFilter.HasFlag(RimdFilter.Modify); break;
                        case NodeLabel.ReadTempRec: byFilterMode = this.filter.rimdFilter.HasFlag(RimdFilter.Read); break;
                        case NodeLabel.InsertShare: byFilterMode = this.filter.rimdFilter.HasFlag(RimdFilter.Insert); break;
                        case NodeLabel.DeleteShare: byFilterMode = this.filter.rimdFilter.HasFlag(RimdFilter.Delete); break;
                        case NodeLabel.DeleteTempRec: byFilterMode = this.filter.rimdFilter.HasFlag(RimdFilter.Delete); break;
                        default: byFilterMode = false; break;
                    }
                }
                else
                {
                    byFilterMode = false;
                }
            }
            else
            {
                byFilterMode = true;
            }

            // A node passes when it is pinned or unpinned nodes are included. In the general mode,
            // flow child steps also need includeFlowChildSteps, and a child that is not the last
            // sibling needs includeIntermediateFlowChildSteps. A missing isLastSibling counts as
            // last.
            var pinned =
                (view.node.IsPinned || this.filter.includeUnpinned)
                && (!mode.IsGeneral
                    || ((this.filter.includeFlowChildSteps || !data.isFlowChild)
                        && (this.filter.includeIntermediateFlowChildSteps
                            || !data.isFlowChild
                            || (data.isLastSibling ?? true))));

            var regex = this.filter.searchRegularExpression;
            // With no pattern set, every node passes the text check.
            var regexPassed = regex == null || data.NodeMatches(regex.Value);

            var accepted = regexPassed && pinned && byFilterMode;

            // Failing the pin check drops the node and its whole subtree. Failing only the mode or
            // text check rejects just this node, so its descendants are still tested.
            if (pinned)
            {
                return accepted ? NodeMatch.Accept : NodeMatch.Reject;
            }
            return NodeMatch.RejectDescendantsAndSelf;
        }
    }
}
