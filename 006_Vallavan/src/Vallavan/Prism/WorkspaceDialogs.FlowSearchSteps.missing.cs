/*
 * Chains the flow search from F# function objects that carry their values as fields. FindFlowsStep
 * is applied to unit once the preceding computation has finished: it advances the operation's
 * stage, sets its title, then returns an async around CancellationTokenBind, which gets the
 * options, the service, the results view model, the origin and a computation that yields the
 * current cancellation token. FindShortestPathReaderBind is an async body that runs its
 * computation to get a ChannelReader<int> of node ids and passes that reader on to
 * ContextualizeShortestPathStep.
 */
using System;
using System.Collections.Immutable;
using System.Diagnostics;
using System.Threading;
using System.Threading.Channels;
using Microsoft.FSharp.Control;
using Microsoft.FSharp.Core;
using Vallavan.Graph;
using Vallavan.Prism.Mvvm.ViewModels.Operation;
using Vallavan.Prism.ViewModel;

namespace Vallavan.Prism;

// The links of the flow search chains that WorkspaceDialogs.FlowSearchSteps names but does not hold.
public static partial class WorkspaceDialogs
{
    internal sealed partial class FindFlowStartStep
    {
        /// <summary>
        /// These are the six values that FindFlowsStep's constructor takes, plus the computation
        /// that runs before them; they are public and mutable, so they can be assigned after
        /// construction.
        /// </summary>
        public FlowOptions options;

        public ICodeGraphService service;

        public OperationViewModel operationViewModel;

        public FlowSearchResultsViewModel flowSearchResultsViewModel;

        public string operationTitle;

        public int originId;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        public FSharpAsync<Unit> computation;
    }

    /// <summary>
    /// Reachability continuation, run after the preceding computation finishes: moves the
    /// operation to its next stage and title, then searches from originId with the operation's
    /// cancellation token.
    /// </summary>
    [Serializable]
    internal sealed class FindFlowsStep : FSharpFunc<Unit, FSharpAsync<ImmutableArray<TreeNodeView<GraphDataViewModel>>>>
    {
        public FlowOptions options;

        public ICodeGraphService service;

        public OperationViewModel operationViewModel;

        public FlowSearchResultsViewModel flowSearchResultsViewModel;

        public string operationTitle;

        public int originId;

        [DebuggerNonUserCode]
        internal FindFlowsStep(FlowOptions options, ICodeGraphService service, OperationViewModel operationViewModel, FlowSearchResultsViewModel flowSearchResultsViewModel, string operationTitle, int originId)
        {
            this.options = options;
            this.service = service;
            this.operationViewModel = operationViewModel;
            this.flowSearchResultsViewModel = flowSearchResultsViewModel;
            this.operationTitle = operationTitle;
            this.originId = originId;
        }

        public override FSharpAsync<ImmutableArray<TreeNodeView<GraphDataViewModel>>> Invoke(Unit unitVar)
        {
            // Both UI updates happen when Invoke runs, before the search starts, so the operation
            // already shows the new stage and title while the search is under way.
            this.operationViewModel.Progress = this.operationViewModel.Progress.Increment;
            this.operationViewModel.Title = this.operationTitle;
            // This is not a token but a computation that yields the token of whichever async run
            // executes it; it is handed over unstarted, so the token comes from the run of the
            // returned async and not from anything captured now.
            FSharpAsync<CancellationToken> token = FSharpAsync.CancellationToken;
            // operationViewModel and operationTitle are not passed on: past this point, the search
            // sees only the options, the service, the results view model and originId.
            return AsyncPrimitives.MakeAsync<ImmutableArray<TreeNodeView<GraphDataViewModel>>>(new CancellationTokenBind(this.options, this.service, this.flowSearchResultsViewModel, this.originId, token));
        }
    }

    /// <summary>
    /// Runs the shortest-path search and hands its reader to ContextualizeShortestPathStep.
    /// </summary>
    [Serializable]
    internal sealed class FindShortestPathReaderBind : FSharpFunc<AsyncActivation<ImmutableArray<TreeNodeView<GraphDataViewModel>>>, AsyncReturn>
    {
        public ICodeGraphService service;

        public FlowSearchResultsViewModel flowSearchResultsViewModel;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        public FSharpAsync<ChannelReader<int>> computation;

        [DebuggerNonUserCode]
        internal FindShortestPathReaderBind(ICodeGraphService service, FlowSearchResultsViewModel flowSearchResultsViewModel, FSharpAsync<ChannelReader<int>> computation)
        {
            this.service = service;
            this.flowSearchResultsViewModel = flowSearchResultsViewModel;
            this.computation = computation;
        }

        /// <summary>
        /// Standard F# async bind: computation runs inside ctxt, and its reader goes to a new
        /// ContextualizeShortestPathStep built from the stored service and view model; an exception
        /// or a cancellation in computation goes to ctxt's continuations instead.
        /// </summary>
        public override AsyncReturn Invoke(AsyncActivation<ImmutableArray<TreeNodeView<GraphDataViewModel>>> ctxt)
        {
            return AsyncPrimitives.Bind(ctxt, this.computation, (FSharpFunc<ChannelReader<int>, FSharpAsync<ImmutableArray<TreeNodeView<GraphDataViewModel>>>>)new ContextualizeShortestPathStep(this.service, this.flowSearchResultsViewModel));
        }
    }
}
