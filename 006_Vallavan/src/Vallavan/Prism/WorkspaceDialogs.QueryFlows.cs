/*
 * Builds the asynchronous workflow that runs a flow query for a workspace dialog, as a chain of
 * function objects that each carry the values the next step needs. QueryFlowsStart obtains a
 * telemetry scope from FeatureTelemetry.TriggerOutcomeOnCancel, QueryFlowsBindTelemetry binds it,
 * and QueryFlowsUsing runs QueryFlowsBody inside an async using block, so the scope is disposed
 * when the body finishes. QueryFlowsBody sets up title, progress and a FlowSearchResultsViewModel,
 * then defers to RunFlowQuery, which in turn defers ComputeFlowForest. ComputeFlowForest chooses a
 * computation by FlowScenario case; the inbound and outbound cases resolve an origin node id and
 * continue through StartOriginQuery and RunOriginQuery. Every step writes to the same
 * OperationViewModel, so title and progress changes from different steps land on one object.
 */
using System;
using System.Collections.Generic;
using System.Collections.Immutable;
using System.Diagnostics;
using System.Threading;
using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Control;
using Microsoft.FSharp.Core;
using Vallavan.Basis;
using Vallavan.Graph;
using Vallavan.Prism.Mvvm.ViewModels.Notification;
using Vallavan.Prism.Mvvm.ViewModels.Operation;
using Vallavan.Prism.ViewModel;
using Vallavan.Semantics;
using Vallavan.Services.FeatureTelemetry;
using Vallavan.Workspace;

namespace Vallavan.Prism;

public static partial class WorkspaceDialogs
{
    /// <summary>
    /// Body of the using block: receives the telemetry scope (unused inside the body itself, since
    /// QueryFlowsUsing owns its disposal) and returns the async work that prepares the dialog state
    /// and runs the query.
    /// </summary>
    [Serializable]
    internal sealed class QueryFlowsBody : FSharpFunc<IDisposable, FSharpAsync<Microsoft.FSharp.Core.Unit>>
    {
        public WorkspaceDialogContext ctx;

        public FlowOptions options;

        public NotificationCollectionViewModel notifications;

        public ICodeGraphService service;

        public OperationViewModel operationViewModel;

        [DebuggerNonUserCode]
        internal QueryFlowsBody(WorkspaceDialogContext ctx, FlowOptions options, NotificationCollectionViewModel notifications, ICodeGraphService service, OperationViewModel operationViewModel)
        {
            this.ctx = ctx;
            this.options = options;
            this.notifications = notifications;
            this.service = service;
            this.operationViewModel = operationViewModel;
        }

        public override FSharpAsync<Microsoft.FSharp.Core.Unit> Invoke(IDisposable telemetryScope)
        {
            // The title comes from the scenario, resolved against the workspace symbols;
            // ComputeFlowForest and RunOriginQuery later overwrite it with the "Executing ...
            // query" text.
            operationViewModel.Title = options.Scenario.Title(ctx.Workspace.Symbols);
            // Progress base passed to ReportProgress, built from a current value of 0 and an
            // optional bound of 4.
            ProgressIndex total = new ProgressIndex(0u, FSharpValueOption<uint>.NewValueSome(4u));
            // UIThread.Progress wraps ReportProgress, so each reported ProgressInfo updates the
            // operation view model through that wrapper rather than directly from the reporting
            // thread.
            IProgress<ProgressInfo> progress1 = UIThread.Progress<ProgressInfo>(new ReportProgress(operationViewModel, total));
            // One results view model is created here and handed down to RunFlowQuery and
            // ComputeFlowForest, which fill it from the query result.
            FlowSearchResultsViewModel flowSearchResultsViewModel = new FlowSearchResultsViewModel(ctx.Workspace, options, null, null);
            FlowScenario scenario = options.Scenario;
            // Only inbound and outbound scenarios that carry a mode change the filter; every other
            // scenario, or one whose mode is null, keeps the filter as the view model constructed
            // it.
            switch (scenario)
            {
                // Any non-null inbound mode selects UserAction; the mode value itself is not read.
                case FlowScenario.InboundFlows inboundFlows when inboundFlows._mode != null:
                    {
                        flowSearchResultsViewModel.Filter.SelectFilterMode(FlowFilterMode.UserAction);
                        break;
                    }
                // For outbound flows the filter follows the mode: its Generalized value is the
                // filter mode selected.
                case FlowScenario.OutboundFlows outboundFlows when outboundFlows._mode != null:
                    {
                        OutboundFlowFilterMode outboundFlowFilterMode = outboundFlows._mode.Value;
                        flowSearchResultsViewModel.Filter.SelectFilterMode(outboundFlowFilterMode.Generalized);
                        break;
                    }
            }
            // A no-op first step; BindComputation below runs it and then continues with the
            // delayed query.
            FSharpAsync<Microsoft.FSharp.Core.Unit> item2 = ExtraTopLevelOperators.DefaultAsyncBuilder.Zero();
            // Delay means RunFlowQuery is not invoked until this async is started, so nothing runs
            // while the workflow is only being built.
            FSharpAsync<Microsoft.FSharp.Core.Unit> fSharpAsync = ExtraTopLevelOperators.DefaultAsyncBuilder.Delay(new RunFlowQuery(ctx, options, notifications, service, operationViewModel, flowSearchResultsViewModel));
            FSharpFunc<Microsoft.FSharp.Core.Unit, FSharpAsync<Microsoft.FSharp.Core.Unit>> part = new ReturnComputation(fSharpAsync);
            // Equivalent to running Zero and then the delayed query, so the result completes when
            // the query computation completes.
            return AsyncPrimitives.MakeAsync(new BindComputation(item2, part));
        }
    }

    /// <summary>
    /// Wraps QueryFlowsBody in DefaultAsyncBuilder.Using, which disposes the given IDisposable once
    /// the body's async ends, whether it succeeds, fails or is cancelled.
    /// </summary>
    [Serializable]
    internal sealed class QueryFlowsUsing : FSharpFunc<IDisposable, FSharpAsync<Microsoft.FSharp.Core.Unit>>
    {
        public WorkspaceDialogContext ctx;

        public FlowOptions options;

        public NotificationCollectionViewModel notifications;

        public ICodeGraphService service;

        public OperationViewModel operationViewModel;

        [DebuggerNonUserCode]
        internal QueryFlowsUsing(WorkspaceDialogContext ctx, FlowOptions options, NotificationCollectionViewModel notifications, ICodeGraphService service, OperationViewModel operationViewModel)
        {
            this.ctx = ctx;
            this.options = options;
            this.notifications = notifications;
            this.service = service;
            this.operationViewModel = operationViewModel;
        }

        public override FSharpAsync<Microsoft.FSharp.Core.Unit> Invoke(IDisposable a)
        {
            return ExtraTopLevelOperators.DefaultAsyncBuilder.Using(a, new QueryFlowsBody(ctx, options, notifications, service, operationViewModel));
        }
    }

    /// <summary>
    /// Continuation that first runs the telemetry computation to get its IDisposable scope, then
    /// feeds that scope to QueryFlowsUsing.
    /// </summary>
    [Serializable]
    internal sealed class QueryFlowsBindTelemetry : FSharpFunc<AsyncActivation<Microsoft.FSharp.Core.Unit>, AsyncReturn>
    {
        public WorkspaceDialogContext ctx;

        public FlowOptions options;

        public NotificationCollectionViewModel notifications;

        public ICodeGraphService service;

        public OperationViewModel operationViewModel;

        /// <summary>
        /// The async that yields the telemetry scope; it is started only when this step is invoked
        /// by AsyncPrimitives.Bind.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        public FSharpAsync<IDisposable> computation;

        [DebuggerNonUserCode]
        internal QueryFlowsBindTelemetry(WorkspaceDialogContext ctx, FlowOptions options, NotificationCollectionViewModel notifications, ICodeGraphService service, OperationViewModel operationViewModel, FSharpAsync<IDisposable> computation)
        {
            this.ctx = ctx;
            this.options = options;
            this.notifications = notifications;
            this.service = service;
            this.operationViewModel = operationViewModel;
            this.computation = computation;
        }

        public override AsyncReturn Invoke(AsyncActivation<Microsoft.FSharp.Core.Unit> ctxt)
        {
            return AsyncPrimitives.Bind(ctxt, computation, new QueryFlowsUsing(ctx, options, notifications, service, operationViewModel));
        }
    }

    /// <summary>
    /// Entry step of the chain: called with unit, it produces the whole flow-query async, with
    /// telemetry keyed by the scenario's event kind and the current workspace id.
    /// </summary>
    [Serializable]
    internal sealed class QueryFlowsStart : FSharpFunc<Microsoft.FSharp.Core.Unit, FSharpAsync<Microsoft.FSharp.Core.Unit>>
    {
        public WorkspaceDialogContext ctx;

        public FlowOptions options;

        public NotificationCollectionViewModel notifications;

        public ICodeGraphService service;

        public OperationViewModel operationViewModel;

        [DebuggerNonUserCode]
        internal QueryFlowsStart(WorkspaceDialogContext ctx, FlowOptions options, NotificationCollectionViewModel notifications, ICodeGraphService service, OperationViewModel operationViewModel)
        {
            this.ctx = ctx;
            this.options = options;
            this.notifications = notifications;
            this.service = service;
            this.operationViewModel = operationViewModel;
        }

        public override FSharpAsync<Microsoft.FSharp.Core.Unit> Invoke(Microsoft.FSharp.Core.Unit unitVar)
        {
            // The telemetry computation is created here but not run; it runs inside
            // QueryFlowsBindTelemetry when the returned async starts.
            FSharpAsync<IDisposable> computation = FeatureTelemetry.TriggerOutcomeOnCancel(options.Scenario.TelemetryEventKind, FSharpOption<WorkspaceId>.Some(ctx.WorkspaceId));
            return AsyncPrimitives.MakeAsync(new QueryFlowsBindTelemetry(ctx, options, notifications, service, operationViewModel, computation));
        }
    }

    /// <summary>
    /// Progress callback: copies the reported title to DetailTitle and sets Progress to the
    /// reported value combined with the captured base through ProgressIndex's + operator.
    /// </summary>
    [Serializable]
    internal sealed class ReportProgress : FSharpFunc<ProgressInfo, Microsoft.FSharp.Core.Unit>
    {
        public OperationViewModel operationViewModel;

        public ProgressIndex total;

        [DebuggerNonUserCode]
        internal ReportProgress(OperationViewModel operationViewModel, ProgressIndex total)
        {
            this.operationViewModel = operationViewModel;
            this.total = total;
        }

        public override Microsoft.FSharp.Core.Unit Invoke(ProgressInfo p)
        {
            operationViewModel.DetailTitle = p.Title;
            operationViewModel.Progress = p.Progress + total;
            // Unit is represented by null here, which is how the callback signals completion with
            // no value.
            return null;
        }
    }

    /// <summary>
    /// Ignores its unit argument and hands back a computation built earlier, letting a prebuilt
    /// async serve as the continuation of a bind.
    /// </summary>
    [Serializable]
    internal sealed class ReturnComputation : FSharpFunc<Microsoft.FSharp.Core.Unit, FSharpAsync<Microsoft.FSharp.Core.Unit>>
    {
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        public FSharpAsync<Microsoft.FSharp.Core.Unit> computation2;

        [DebuggerNonUserCode]
        internal ReturnComputation(FSharpAsync<Microsoft.FSharp.Core.Unit> computation2)
        {
            this.computation2 = computation2;
        }

        public override FSharpAsync<Microsoft.FSharp.Core.Unit> Invoke(Microsoft.FSharp.Core.Unit unitVar0)
        {
            return computation2;
        }
    }

    /// <summary>
    /// Runs computation1, discards its unit result, then runs the async that part2 returns; the
    /// whole sequence completes when that second async does.
    /// </summary>
    [Serializable]
    internal sealed class BindComputation : FSharpFunc<AsyncActivation<Microsoft.FSharp.Core.Unit>, AsyncReturn>
    {
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        public FSharpAsync<Microsoft.FSharp.Core.Unit> computation1;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        public FSharpFunc<Microsoft.FSharp.Core.Unit, FSharpAsync<Microsoft.FSharp.Core.Unit>> part2;

        [DebuggerNonUserCode]
        internal BindComputation(FSharpAsync<Microsoft.FSharp.Core.Unit> computation1, FSharpFunc<Microsoft.FSharp.Core.Unit, FSharpAsync<Microsoft.FSharp.Core.Unit>> part2)
        {
            this.computation1 = computation1;
            this.part2 = part2;
        }

        public override AsyncReturn Invoke(AsyncActivation<Microsoft.FSharp.Core.Unit> ctxt)
        {
            return AsyncPrimitives.Bind(ctxt, computation1, part2);
        }
    }

    /// <summary>
    /// Delays ComputeFlowForest and passes the resulting async, with notifications and the results
    /// view model, on to the byw step.
    /// </summary>
    [Serializable]
    internal sealed class RunFlowQuery : FSharpFunc<Microsoft.FSharp.Core.Unit, FSharpAsync<Microsoft.FSharp.Core.Unit>>
    {
        public WorkspaceDialogContext ctx;

        public FlowOptions options;

        public NotificationCollectionViewModel notifications;

        public ICodeGraphService service;

        public OperationViewModel operationViewModel;

        public FlowSearchResultsViewModel flowSearchResultsViewModel;

        [DebuggerNonUserCode]
        internal RunFlowQuery(WorkspaceDialogContext ctx, FlowOptions options, NotificationCollectionViewModel notifications, ICodeGraphService service, OperationViewModel operationViewModel, FlowSearchResultsViewModel flowSearchResultsViewModel)
        {
            this.ctx = ctx;
            this.options = options;
            this.notifications = notifications;
            this.service = service;
            this.operationViewModel = operationViewModel;
            this.flowSearchResultsViewModel = flowSearchResultsViewModel;
        }

        public override FSharpAsync<Microsoft.FSharp.Core.Unit> Invoke(Microsoft.FSharp.Core.Unit unitVar)
        {
            // Delayed so that the scenario switch, node id lookup and any exception they raise
            // happen only when the async runs.
            FSharpAsync<ImmutableArray<TreeNodeView<GraphDataViewModel>>> computation = ExtraTopLevelOperators.DefaultAsyncBuilder.Delay(new ComputeFlowForest(ctx, options, service, operationViewModel, flowSearchResultsViewModel));
            return AsyncPrimitives.MakeAsync(new byw(ctx, options, notifications, operationViewModel, flowSearchResultsViewModel, computation));
        }
    }

    [Serializable]
    internal sealed class ComputeFlowForest : FSharpFunc<Microsoft.FSharp.Core.Unit, FSharpAsync<ImmutableArray<TreeNodeView<GraphDataViewModel>>>>
    {
        public WorkspaceDialogContext ctx;

        public FlowOptions options;

        public ICodeGraphService service;

        public OperationViewModel operationViewModel;

        public FlowSearchResultsViewModel flowSearchResultsViewModel;

        [DebuggerNonUserCode]
        internal ComputeFlowForest(WorkspaceDialogContext ctx, FlowOptions options, ICodeGraphService service, OperationViewModel operationViewModel, FlowSearchResultsViewModel flowSearchResultsViewModel)
        {
            this.ctx = ctx;
            this.options = options;
            this.service = service;
            this.operationViewModel = operationViewModel;
            this.flowSearchResultsViewModel = flowSearchResultsViewModel;
        }

        /// <summary>
        /// Each scenario yields the flow forest as tree node views; for example an InboundFlows
        /// scenario takes its target as origin, looks up its node id and continues through
        /// StartOriginQuery, while ReachableCommitting translates a forest it already holds without
        /// touching the service.
        /// </summary>
        public override FSharpAsync<ImmutableArray<TreeNodeView<GraphDataViewModel>>> Invoke(Microsoft.FSharp.Core.Unit unitVar)
        {
            // With a ShortTitle of "inbound flows" this produces "Executing inbound flows query".
            string operationTitle = $"Executing {options.Scenario.ShortTitle} query";
            FlowScenario scenario = options.Scenario;
            DeclarationReference origin;
            switch (scenario)
            {
                // Inbound and outbound cases only set origin and break; they share the node id
                // lookup after the switch.
                case FlowScenario.InboundFlows inboundFlows:
                    {
                        origin = inboundFlows._target;
                        break;
                    }
                case FlowScenario.ShortestPath shortestPath:
                    {
                        NodeDescriptor target = shortestPath._target;
                        NodeDescriptor source = shortestPath._source;
                        // The thread-pool switch is created here and handed to byi together with
                        // both path endpoints, so it runs as part of that step.
                        FSharpAsync<Microsoft.FSharp.Core.Unit> item = UIThreadExtensions.SwitchToThreadPool();
                        return AsyncPrimitives.MakeAsync(new byi(service, operationViewModel, flowSearchResultsViewModel, operationTitle, target, source, item));
                    }
                case FlowScenario.ShortestCycle shortestCycle:
                    {
                        FSharpList<int> handle = shortestCycle._cycle;
                        // The cycle's node ids are streamed to ContextualizeNodesAsync, and
                        // toBlockAsync collects the streamed paths into a single ImmutableArray
                        // before byp receives them.
                        FSharpAsync<ImmutableArray<GraphNodePath>> fSharpAsync = ChannelReader.toBlockAsync(service.ContextualizeNodesAsync(DataStream<int>.Of(handle), null));
                        return AsyncPrimitives.MakeAsync(new byp(flowSearchResultsViewModel, fSharpAsync));
                    }
                case FlowScenario.ReachableCommitting reachableCommitting:
                    {
                        FindFlowsResultSet resultSet1 = reachableCommitting._resultSet;
                        Forest<int, GraphNode> flowForest = resultSet1.FlowForest;
                        // Translation runs synchronously while the async is being built; byr only
                        // returns the finished array.
                        ImmutableArray<TreeNodeView<GraphDataViewModel>> item2 = GraphNodeViewModelTranslation.translateForest(flowSearchResultsViewModel, flowForest, FSharpOption<IReadOnlyDictionary<int, object>>.None);
                        return AsyncPrimitives.MakeAsync(new byr(item2));
                    }
                case FlowScenario.ReachableRimding reachableRimding:
                    {
                        FindFlowsResultSet resultSet = reachableRimding._resultSet;
                        IReadOnlyDictionary<int, object> descriptors = reachableRimding._descriptors;
                        Forest<int, GraphNode> flowForest = resultSet.FlowForest;
                        // Same as the ReachableCommitting case, except that the scenario's
                        // descriptors are passed to translateForest.
                        ImmutableArray<TreeNodeView<GraphDataViewModel>> item2 = GraphNodeViewModelTranslation.translateForest(flowSearchResultsViewModel, flowForest, FSharpOption<IReadOnlyDictionary<int, object>>.Some(descriptors));
                        return AsyncPrimitives.MakeAsync(new bys(item2));
                    }
                default:
                    {
                        // Any scenario not matched above is cast to OutboundFlows; a value of
                        // another type throws InvalidCastException here.
                        origin = ((FlowScenario.OutboundFlows)scenario)._source;
                        break;
                    }
            }
            // The origin declaration must map to a graph node id in the service; if TryGetNodeId
            // yields ValueNone the query stops with an exception before any thread switch.
            FSharpValueOption<int> fSharpValueOption = CodeGraphServiceExtensions.TryGetNodeId(service, origin, ctx.Workspace.Symbols);
            if (!fSharpValueOption.IsSome)
            {
                throw new Exception("Unsupported operation for node type");
            }
            int originId = fSharpValueOption.Value;
            FSharpAsync<Microsoft.FSharp.Core.Unit> computation = UIThreadExtensions.SwitchToThreadPool();
            // The thread-pool switch is stored in StartOriginQuery, which receives the resolved
            // originId and the title for the query.
            return AsyncPrimitives.MakeAsync(new StartOriginQuery(options, service, operationViewModel, flowSearchResultsViewModel, operationTitle, originId, computation));
        }
    }

    /// <summary>
    /// Async step that completes at once with a value computed in advance, passing it to the
    /// activation's success continuation.
    /// </summary>
    [Serializable]
    internal sealed class ReturnFlowForest : FSharpFunc<AsyncActivation<ImmutableArray<TreeNodeView<GraphDataViewModel>>>, AsyncReturn>
    {
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        public ImmutableArray<TreeNodeView<GraphDataViewModel>> value;

        [DebuggerNonUserCode]
        internal ReturnFlowForest(ImmutableArray<TreeNodeView<GraphDataViewModel>> value)
        {
            this.value = value;
        }

        public override AsyncReturn Invoke(AsyncActivation<ImmutableArray<TreeNodeView<GraphDataViewModel>>> ctxt)
        {
            return AsyncActivation<ImmutableArray<TreeNodeView<GraphDataViewModel>>>.Success(ctxt, value);
        }
    }

    /// <summary>
    /// Invoked after the origin id is known: advances progress by one step, shows the query title,
    /// then reads the current cancellation token for byf.
    /// </summary>
    [Serializable]
    internal sealed class RunOriginQuery : FSharpFunc<Microsoft.FSharp.Core.Unit, FSharpAsync<ImmutableArray<TreeNodeView<GraphDataViewModel>>>>
    {
        public FlowOptions options;

        public ICodeGraphService service;

        public OperationViewModel operationViewModel;

        public FlowSearchResultsViewModel flowSearchResultsViewModel;

        public string operationTitle;

        public int originId;

        [DebuggerNonUserCode]
        internal RunOriginQuery(FlowOptions options, ICodeGraphService service, OperationViewModel operationViewModel, FlowSearchResultsViewModel flowSearchResultsViewModel, string operationTitle, int originId)
        {
            this.options = options;
            this.service = service;
            this.operationViewModel = operationViewModel;
            this.flowSearchResultsViewModel = flowSearchResultsViewModel;
            this.operationTitle = operationTitle;
            this.originId = originId;
        }

        public override FSharpAsync<ImmutableArray<TreeNodeView<GraphDataViewModel>>> Invoke(Microsoft.FSharp.Core.Unit unitVar)
        {
            // Progress is read and written back on the shared view model, so each call moves it
            // one Increment further.
            operationViewModel.Progress = operationViewModel.Progress.Increment;
            operationViewModel.Title = operationTitle;
            // FSharpAsync.CancellationToken is itself an async; the token is read only when byf's
            // step runs, giving the token of the running workflow.
            FSharpAsync<CancellationToken> cancellationToken = FSharpAsync.CancellationToken;
            return AsyncPrimitives.MakeAsync(new byf(options, service, flowSearchResultsViewModel, originId, cancellationToken));
        }
    }

    [Serializable]
    internal sealed partial class StartOriginQuery : FSharpFunc<AsyncActivation<ImmutableArray<TreeNodeView<GraphDataViewModel>>>, AsyncReturn>
    {
        /// <summary>
        /// Holds the state for the origin-based query: options, service, view models, the title to
        /// show and the resolved origin id.
        /// </summary>
        public FlowOptions options;

        public ICodeGraphService service;

        public OperationViewModel operationViewModel;

        public FlowSearchResultsViewModel flowSearchResultsViewModel;

        public string operationTitle;

        /// <summary>
        /// Node id found by TryGetNodeId in ComputeFlowForest; it is only set after that lookup
        /// succeeds.
        /// </summary>
        public int originId;

        /// <summary>
        /// The thread-pool switch computation created in ComputeFlowForest just before this step is
        /// built.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        public FSharpAsync<Microsoft.FSharp.Core.Unit> computation;
    }
}
