/*
 * Builds two asynchronous pipelines for flow-search results as chains of F# async continuation
 * objects. Each object is an FSharpFunc whose Invoke either binds one awaited value to the next
 * step or completes the activation. In the flow search, a bound cancellation token feeds
 * FindNodesStep, which asks the code-graph service for a channel of node ids from the origin.
 * ContextualizeResultsStep turns those ids into node paths, TranslateForestStep builds a forest
 * and view items, and ReturnItems delivers them. The shortest-path chain has the same shape: it
 * updates progress, queries a path between two descriptors, and turns the ids into a
 * sequence-keyed forest. Each step copies the service and results view model into fields and hands
 * them to the step it creates, so the links must run in this order.
 */
using System;
using System.Collections.Immutable;
using System.Diagnostics;
using System.Threading;
using System.Threading.Channels;
using System.Windows;
using Microsoft.FSharp.Control;
using Microsoft.FSharp.Core;
using Vallavan.Basis;
using Vallavan.Graph;
using Vallavan.Prism.Mvvm.ViewModels.Operation;
using Vallavan.Prism.ViewModel;
using Vallavan.Prism.Views;

namespace Vallavan.Prism;

public static partial class WorkspaceDialogs
{
    internal sealed partial class FindFlowStartStep : FSharpFunc<AsyncActivation<ImmutableArray<TreeNodeView<GraphDataViewModel>>>, AsyncReturn>
    {
        /// <summary>
        /// Captures everything FindFlowsStep needs, plus the unit computation that has to finish
        /// before it runs; constructing this object starts no work.
        /// </summary>
        [DebuggerNonUserCode]
        internal FindFlowStartStep(FlowOptions options, ICodeGraphService service, OperationViewModel operationViewModel, FlowSearchResultsViewModel flowSearchResultsViewModel, string operationTitle, int originId, FSharpAsync<Unit> computation)
        {
            this.options = options;
            this.service = service;
            this.operationViewModel = operationViewModel;
            this.flowSearchResultsViewModel = flowSearchResultsViewModel;
            this.operationTitle = operationTitle;
            this.originId = originId;
            this.computation = computation;
        }

        /// <summary>
        /// Runs computation first and only on its success builds FindFlowsStep. The same activation
        /// is passed through, so cancellation and error continuations carry over to every later
        /// step.
        /// </summary>
        public override AsyncReturn Invoke(AsyncActivation<ImmutableArray<TreeNodeView<GraphDataViewModel>>> ctxt)
        {
            return AsyncPrimitives.Bind(ctxt, computation, (FSharpFunc<Unit, FSharpAsync<ImmutableArray<TreeNodeView<GraphDataViewModel>>>>)new FindFlowsStep(options, service, operationViewModel, flowSearchResultsViewModel, operationTitle, originId));
        }
    }

    /// <summary>
    /// Receives the workflow's cancellation token from CancellationTokenBind and starts the node
    /// search from originId.
    /// </summary>
    [Serializable]
    internal sealed class FindNodesStep : FSharpFunc<CancellationToken, FSharpAsync<ImmutableArray<TreeNodeView<GraphDataViewModel>>>>
    {
        public FlowOptions options;

        public ICodeGraphService service;

        public FlowSearchResultsViewModel flowSearchResultsViewModel;

        public int originId;

        [DebuggerNonUserCode]
        internal FindNodesStep(FlowOptions options, ICodeGraphService service, FlowSearchResultsViewModel flowSearchResultsViewModel, int originId)
        {
            this.options = options;
            this.service = service;
            this.flowSearchResultsViewModel = flowSearchResultsViewModel;
            this.originId = originId;
        }

        /// <summary>
        /// The token is wrapped in FSharpOption.Some, so FindNodesAsync observes the same
        /// cancellation as the surrounding workflow. The direction comes from the scenario in
        /// options, and detail is always CodeGraphDetail.Full. MaximumFlowResultSetCount is read
        /// from PrismSettings.Instance on each invocation, so a changed setting applies to the next
        /// search.
        /// </summary>
        public override FSharpAsync<ImmutableArray<TreeNodeView<GraphDataViewModel>>> Invoke(CancellationToken cancellationToken)
        {
            FSharpAsync<ChannelReader<int>> resultsReaderAsync = service.FindNodesAsync(originId, options.Scenario.TryDirection.Value, CodeGraphDetail.Full, FSharpOption<int>.Some(PrismSettings.Instance.MaximumFlowResultSetCount), FSharpOption<CancellationToken>.Some(cancellationToken));
            // The service returns an async that yields the reader rather than the ids themselves.
            // FindNodesBind awaits it and hands the reader on to ContextualizeResultsStep.
            return AsyncPrimitives.MakeAsync<ImmutableArray<TreeNodeView<GraphDataViewModel>>>((FSharpFunc<AsyncActivation<ImmutableArray<TreeNodeView<GraphDataViewModel>>>, AsyncReturn>)new FindNodesBind(service, flowSearchResultsViewModel, resultsReaderAsync));
        }
    }

    /// <summary>
    /// Turns the stream of node ids from the node search into node paths, then defers to
    /// ContextualizeResultsBind.
    /// </summary>
    [Serializable]
    internal sealed class ContextualizeResultsStep : FSharpFunc<ChannelReader<int>, FSharpAsync<ImmutableArray<TreeNodeView<GraphDataViewModel>>>>
    {
        public ICodeGraphService service;

        public FlowSearchResultsViewModel flowSearchResultsViewModel;

        [DebuggerNonUserCode]
        internal ContextualizeResultsStep(ICodeGraphService service, FlowSearchResultsViewModel flowSearchResultsViewModel)
        {
            this.service = service;
            this.flowSearchResultsViewModel = flowSearchResultsViewModel;
        }

        public override FSharpAsync<ImmutableArray<TreeNodeView<GraphDataViewModel>>> Invoke(ChannelReader<int> resultsReader)
        {
            // DataStream.Of adapts the reader for ContextualizeNodesAsync. toBlockAsync then
            // gathers the resulting stream into one ImmutableArray, so translation sees the whole
            // result set at once rather than item by item.
            FSharpAsync<ImmutableArray<GraphNodePath>> resultsAsync = ChannelReader.toBlockAsync<GraphNodePath>(service.ContextualizeNodesAsync(DataStream<int>.Of(resultsReader), null));
            return AsyncPrimitives.MakeAsync<ImmutableArray<TreeNodeView<GraphDataViewModel>>>((FSharpFunc<AsyncActivation<ImmutableArray<TreeNodeView<GraphDataViewModel>>>, AsyncReturn>)new ContextualizeResultsBind(flowSearchResultsViewModel, resultsAsync));
        }
    }

    /// <summary>
    /// Last computing step of the flow search; it works synchronously on the gathered paths and
    /// awaits nothing further.
    /// </summary>
    [Serializable]
    internal sealed class TranslateForestStep : FSharpFunc<ImmutableArray<GraphNodePath>, FSharpAsync<ImmutableArray<TreeNodeView<GraphDataViewModel>>>>
    {
        public FlowSearchResultsViewModel flowSearchResultsViewModel;

        [DebuggerNonUserCode]
        internal TranslateForestStep(FlowSearchResultsViewModel flowSearchResultsViewModel)
        {
            this.flowSearchResultsViewModel = flowSearchResultsViewModel;
        }

        public override FSharpAsync<ImmutableArray<TreeNodeView<GraphDataViewModel>>> Invoke(ImmutableArray<GraphNodePath> nodePaths)
        {
            // This forest is keyed by int node id, unlike the shortest-path variant, which keys by
            // sequential topology index.
            Forest<int, GraphNode> forest = GraphNodePaths.toForest(nodePaths);
            // The results view model is the instance captured at the start of the chain, so the
            // view items are built for that same view model.
            ImmutableArray<TreeNodeView<GraphDataViewModel>> items = GraphNodeViewModelTranslation.translateForest(flowSearchResultsViewModel, forest, null);
            // Wrapping the finished items in ReturnItems lets them flow through the async
            // machinery like every other step instead of being returned directly.
            return AsyncPrimitives.MakeAsync<ImmutableArray<TreeNodeView<GraphDataViewModel>>>((FSharpFunc<AsyncActivation<ImmutableArray<TreeNodeView<GraphDataViewModel>>>, AsyncReturn>)new ReturnItems(items));
        }
    }

    /// <summary>
    /// Awaits the gathered node paths and passes them to TranslateForestStep.
    /// </summary>
    [Serializable]
    internal sealed class ContextualizeResultsBind : FSharpFunc<AsyncActivation<ImmutableArray<TreeNodeView<GraphDataViewModel>>>, AsyncReturn>
    {
        public FlowSearchResultsViewModel flowSearchResultsViewModel;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        public FSharpAsync<ImmutableArray<GraphNodePath>> computation;

        [DebuggerNonUserCode]
        internal ContextualizeResultsBind(FlowSearchResultsViewModel flowSearchResultsViewModel, FSharpAsync<ImmutableArray<GraphNodePath>> computation)
        {
            this.flowSearchResultsViewModel = flowSearchResultsViewModel;
            this.computation = computation;
        }

        /// <summary>
        /// If gathering the paths faults or is cancelled, Bind routes that through ctxt and
        /// TranslateForestStep is never created.
        /// </summary>
        public override AsyncReturn Invoke(AsyncActivation<ImmutableArray<TreeNodeView<GraphDataViewModel>>> ctxt)
        {
            return AsyncPrimitives.Bind(ctxt, computation, (FSharpFunc<ImmutableArray<GraphNodePath>, FSharpAsync<ImmutableArray<TreeNodeView<GraphDataViewModel>>>>)new TranslateForestStep(flowSearchResultsViewModel));
        }
    }

    /// <summary>
    /// Awaits the channel reader from the node search. service is carried along because the next
    /// step needs it again for contextualization.
    /// </summary>
    [Serializable]
    internal sealed class FindNodesBind : FSharpFunc<AsyncActivation<ImmutableArray<TreeNodeView<GraphDataViewModel>>>, AsyncReturn>
    {
        public ICodeGraphService service;

        public FlowSearchResultsViewModel flowSearchResultsViewModel;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        public FSharpAsync<ChannelReader<int>> computation;

        [DebuggerNonUserCode]
        internal FindNodesBind(ICodeGraphService service, FlowSearchResultsViewModel flowSearchResultsViewModel, FSharpAsync<ChannelReader<int>> computation)
        {
            this.service = service;
            this.flowSearchResultsViewModel = flowSearchResultsViewModel;
            this.computation = computation;
        }

        /// <summary>
        /// Only after the reader async completes is ContextualizeResultsStep built with the reader
        /// as its argument.
        /// </summary>
        public override AsyncReturn Invoke(AsyncActivation<ImmutableArray<TreeNodeView<GraphDataViewModel>>> ctxt)
        {
            return AsyncPrimitives.Bind(ctxt, computation, (FSharpFunc<ChannelReader<int>, FSharpAsync<ImmutableArray<TreeNodeView<GraphDataViewModel>>>>)new ContextualizeResultsStep(service, flowSearchResultsViewModel));
        }
    }

    /// <summary>
    /// First link of the node-search chain shown here; its computation yields the cancellation
    /// token that FindNodesStep forwards to the service.
    /// </summary>
    [Serializable]
    internal sealed class CancellationTokenBind : FSharpFunc<AsyncActivation<ImmutableArray<TreeNodeView<GraphDataViewModel>>>, AsyncReturn>
    {
        public FlowOptions options;

        public ICodeGraphService service;

        public FlowSearchResultsViewModel flowSearchResultsViewModel;

        public int originId;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        public FSharpAsync<CancellationToken> computation;

        [DebuggerNonUserCode]
        internal CancellationTokenBind(FlowOptions options, ICodeGraphService service, FlowSearchResultsViewModel flowSearchResultsViewModel, int originId, FSharpAsync<CancellationToken> computation)
        {
            this.options = options;
            this.service = service;
            this.flowSearchResultsViewModel = flowSearchResultsViewModel;
            this.originId = originId;
            this.computation = computation;
        }

        /// <summary>
        /// Bind hands the token produced by computation to a fresh FindNodesStep. The options,
        /// service, results view model and originId are copied forward unchanged.
        /// </summary>
        public override AsyncReturn Invoke(AsyncActivation<ImmutableArray<TreeNodeView<GraphDataViewModel>>> ctxt)
        {
            return AsyncPrimitives.Bind(ctxt, computation, (FSharpFunc<CancellationToken, FSharpAsync<ImmutableArray<TreeNodeView<GraphDataViewModel>>>>)new FindNodesStep(options, service, flowSearchResultsViewModel, originId));
        }
    }

    /// <summary>
    /// Terminal step shared by both chains; it holds the finished view items until the activation
    /// asks for them.
    /// </summary>
    [Serializable]
    internal sealed class ReturnItems : FSharpFunc<AsyncActivation<ImmutableArray<TreeNodeView<GraphDataViewModel>>>, AsyncReturn>
    {
        public ImmutableArray<TreeNodeView<GraphDataViewModel>> items;

        [DebuggerNonUserCode]
        internal ReturnItems(ImmutableArray<TreeNodeView<GraphDataViewModel>> items)
        {
            this.items = items;
        }

        /// <summary>
        /// Success invokes the activation's success continuation with items, which ends the chain
        /// without binding anything further.
        /// </summary>
        public override AsyncReturn Invoke(AsyncActivation<ImmutableArray<TreeNodeView<GraphDataViewModel>>> ctxt)
        {
            return AsyncActivation<ImmutableArray<TreeNodeView<GraphDataViewModel>>>.Success(ctxt, items);
        }
    }

    /// <summary>
    /// Runs after FindShortestPathBind's unit computation and starts the query between source and
    /// target.
    /// </summary>
    [Serializable]
    internal sealed class FindShortestPathStep : FSharpFunc<Unit, FSharpAsync<ImmutableArray<TreeNodeView<GraphDataViewModel>>>>
    {
        public ICodeGraphService service;

        public OperationViewModel operationViewModel;

        public FlowSearchResultsViewModel flowSearchResultsViewModel;

        public string operationTitle;

        public NodeDescriptor target;

        public NodeDescriptor source;

        [DebuggerNonUserCode]
        internal FindShortestPathStep(ICodeGraphService service, OperationViewModel operationViewModel, FlowSearchResultsViewModel flowSearchResultsViewModel, string operationTitle, NodeDescriptor target, NodeDescriptor source)
        {
            this.service = service;
            this.operationViewModel = operationViewModel;
            this.flowSearchResultsViewModel = flowSearchResultsViewModel;
            this.operationTitle = operationTitle;
            this.target = target;
            this.source = source;
        }

        public override FSharpAsync<ImmutableArray<TreeNodeView<GraphDataViewModel>>> Invoke(Unit _arg11)
        {
            // Progress is read, advanced through Increment and stored back before the title
            // changes. The operation view therefore moves one step forward before the query
            // starts.
            OperationViewModel operationViewModel = this.operationViewModel;
            ProgressIndex progress = this.operationViewModel.Progress;
            operationViewModel.Progress = progress.Increment;
            this.operationViewModel.Title = operationTitle;
            // Unlike the node search, detail comes from the service's current Detail value rather
            // than Full, and no result limit is given. Also, null is passed as the last argument
            // instead of a wrapped cancellation token.
            FSharpAsync<ChannelReader<int>> shortestPathReaderAsync = service.FindShortestPathAsync(source.Id, target.Id, service.Detail.Value, null);
            // FindShortestPathReaderBind receives the pending reader async, together with service
            // and the results view model for the steps that follow.
            return AsyncPrimitives.MakeAsync<ImmutableArray<TreeNodeView<GraphDataViewModel>>>((FSharpFunc<AsyncActivation<ImmutableArray<TreeNodeView<GraphDataViewModel>>>, AsyncReturn>)new FindShortestPathReaderBind(service, flowSearchResultsViewModel, shortestPathReaderAsync));
        }
    }

    /// <summary>
    /// First link of the shortest-path chain; it holds the endpoints and operation details until
    /// its unit computation finishes.
    /// </summary>
    [Serializable]
    internal sealed class FindShortestPathBind : FSharpFunc<AsyncActivation<ImmutableArray<TreeNodeView<GraphDataViewModel>>>, AsyncReturn>
    {
        public ICodeGraphService service;

        public OperationViewModel operationViewModel;

        public FlowSearchResultsViewModel flowSearchResultsViewModel;

        public string operationTitle;

        public NodeDescriptor target;

        public NodeDescriptor source;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        public FSharpAsync<Unit> computation;

        [DebuggerNonUserCode]
        internal FindShortestPathBind(ICodeGraphService service, OperationViewModel operationViewModel, FlowSearchResultsViewModel flowSearchResultsViewModel, string operationTitle, NodeDescriptor target, NodeDescriptor source, FSharpAsync<Unit> computation)
        {
            this.service = service;
            this.operationViewModel = operationViewModel;
            this.flowSearchResultsViewModel = flowSearchResultsViewModel;
            this.operationTitle = operationTitle;
            this.target = target;
            this.source = source;
            this.computation = computation;
        }

        /// <summary>
        /// The Unit result carries no data; FindShortestPathStep ignores it. Binding on it only
        /// makes the progress, title and query wait until computation has succeeded.
        /// </summary>
        public override AsyncReturn Invoke(AsyncActivation<ImmutableArray<TreeNodeView<GraphDataViewModel>>> ctxt)
        {
            return AsyncPrimitives.Bind(ctxt, computation, (FSharpFunc<Unit, FSharpAsync<ImmutableArray<TreeNodeView<GraphDataViewModel>>>>)new FindShortestPathStep(service, operationViewModel, flowSearchResultsViewModel, operationTitle, target, source));
        }
    }

    /// <summary>
    /// Shortest-path counterpart of ContextualizeResultsStep, taking the reader of node ids along
    /// the found path.
    /// </summary>
    [Serializable]
    internal sealed class ContextualizeShortestPathStep : FSharpFunc<ChannelReader<int>, FSharpAsync<ImmutableArray<TreeNodeView<GraphDataViewModel>>>>
    {
        public ICodeGraphService service;

        public FlowSearchResultsViewModel flowSearchResultsViewModel;

        [DebuggerNonUserCode]
        internal ContextualizeShortestPathStep(ICodeGraphService service, FlowSearchResultsViewModel flowSearchResultsViewModel)
        {
            this.service = service;
            this.flowSearchResultsViewModel = flowSearchResultsViewModel;
        }

        public override FSharpAsync<ImmutableArray<TreeNodeView<GraphDataViewModel>>> Invoke(ChannelReader<int> shortestPathReader)
        {
            // Gathers the same way as the flow search: ContextualizeNodesAsync turns ids into node
            // paths, and toBlockAsync collects them into one array before translation.
            FSharpAsync<ImmutableArray<GraphNodePath>> ctxShortestPathReader = ChannelReader.toBlockAsync<GraphNodePath>(service.ContextualizeNodesAsync(DataStream<int>.Of(shortestPathReader), null));
            return AsyncPrimitives.MakeAsync<ImmutableArray<TreeNodeView<GraphDataViewModel>>>((FSharpFunc<AsyncActivation<ImmutableArray<TreeNodeView<GraphDataViewModel>>>, AsyncReturn>)new ContextualizeShortestPathBind(flowSearchResultsViewModel, ctxShortestPathReader));
        }
    }

    /// <summary>
    /// Final computing step for the shortest path, run synchronously on the gathered paths.
    /// </summary>
    [Serializable]
    internal sealed class TranslateShortestPathForestStep : FSharpFunc<ImmutableArray<GraphNodePath>, FSharpAsync<ImmutableArray<TreeNodeView<GraphDataViewModel>>>>
    {
        public FlowSearchResultsViewModel flowSearchResultsViewModel;

        [DebuggerNonUserCode]
        internal TranslateShortestPathForestStep(FlowSearchResultsViewModel flowSearchResultsViewModel)
        {
            this.flowSearchResultsViewModel = flowSearchResultsViewModel;
        }

        public override FSharpAsync<ImmutableArray<TreeNodeView<GraphDataViewModel>>> Invoke(ImmutableArray<GraphNodePath> ctxShortestPath)
        {
            // The forest is keyed by TreeTrace.SequentialTopologyIndex rather than int node id.
            // translateShortestPathForest is the translation that accepts that key type, so the
            // two calls must change together.
            Forest<TreeTrace.SequentialTopologyIndex, GraphNode> sequenceForest = GraphNodePaths.toSequentialForest(ctxShortestPath);
            ImmutableArray<TreeNodeView<GraphDataViewModel>> items = GraphNodeViewModelTranslation.translateShortestPathForest(flowSearchResultsViewModel, sequenceForest, null);
            // Completes through the same ReturnItems step as the flow search, so both chains end
            // with the same result type.
            return AsyncPrimitives.MakeAsync<ImmutableArray<TreeNodeView<GraphDataViewModel>>>((FSharpFunc<AsyncActivation<ImmutableArray<TreeNodeView<GraphDataViewModel>>>, AsyncReturn>)new ReturnItems(items));
        }
    }

    /// <summary>
    /// Awaits the gathered shortest-path node paths and passes them to
    /// TranslateShortestPathForestStep.
    /// </summary>
    [Serializable]
    internal sealed class ContextualizeShortestPathBind : FSharpFunc<AsyncActivation<ImmutableArray<TreeNodeView<GraphDataViewModel>>>, AsyncReturn>
    {
        public FlowSearchResultsViewModel flowSearchResultsViewModel;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        public FSharpAsync<ImmutableArray<GraphNodePath>> computation;

        [DebuggerNonUserCode]
        internal ContextualizeShortestPathBind(FlowSearchResultsViewModel flowSearchResultsViewModel, FSharpAsync<ImmutableArray<GraphNodePath>> computation)
        {
            this.flowSearchResultsViewModel = flowSearchResultsViewModel;
            this.computation = computation;
        }

        /// <summary>
        /// A fault or cancellation while gathering paths goes to ctxt, and the forest translation
        /// is then skipped.
        /// </summary>
        public override AsyncReturn Invoke(AsyncActivation<ImmutableArray<TreeNodeView<GraphDataViewModel>>> ctxt)
        {
            return AsyncPrimitives.Bind(ctxt, computation, (FSharpFunc<ImmutableArray<GraphNodePath>, FSharpAsync<ImmutableArray<TreeNodeView<GraphDataViewModel>>>>)new TranslateShortestPathForestStep(flowSearchResultsViewModel));
        }
    }
}
