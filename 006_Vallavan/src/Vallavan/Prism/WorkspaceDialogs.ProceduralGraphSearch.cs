/*
 * Turns the result of a procedural flow search into the data for a flow graph, as a chain of F#
 * async continuation objects. The search steps are filtered for Traversal steps, and when there
 * are none a telemetry outcome and an info notice are raised and the chain ends. Otherwise every
 * step is folded into three shared reference cells: node ids, (source, target, depth) edges, and a
 * map from frontier node to depth. Later stages read those same cells. Each stage is wrapped with
 * Delay and Bind, so collection finishes before the declaration check, and the check finishes
 * before the node ids go to the graph service for contextualization. Every continuation keeps its
 * captured state in fields set once by its constructor.
 */
using System;
using System.Collections.Generic;
using System.Collections.Immutable;
using System.Diagnostics;
using Microsoft.FSharp.Core;
using Microsoft.FSharp.Control;
using Microsoft.FSharp.Collections;
using Vallavan.Workspace;
using Vallavan.Basis;
using Vallavan.Graph;
using Vallavan.License;
using FlowDirection = Vallavan.License.FlowDirection;
using Vallavan.Prism.ViewModel;
using Vallavan.Services.FeatureTelemetry;

namespace Vallavan.Prism
{
    public static partial class WorkspaceDialogs
    {
        internal sealed partial class AwaitProceduralSearchScope : FSharpFunc<AsyncActivation<Unit>, AsyncReturn>
        {
            /// <summary>
            /// Captures the search settings so they can be handed on, together with the IDisposable
            /// the scope computation yields, to the next stage. The limit is still optional here,
            /// while the later stages take a plain int.
            /// </summary>
            [DebuggerNonUserCode]
            internal AwaitProceduralSearchScope(WorkspaceDialogContext ctx, FSharpOption<int> limit, FlowDirection direction, int declNodeId, TelemetryEventKind telemetryKind, FSharpAsync<IDisposable> computation)
            {
                this.ctx = ctx;
                this.limit = limit;
                this.direction = direction;
                this.declNodeId = declNodeId;
                this.telemetryKind = telemetryKind;
                this.computation = computation;
            }

            public override AsyncReturn Invoke(AsyncActivation<Unit> ctxt)
            {
                // The IDisposable from computation is passed on to RunProceduralSearchInScope together with the captured
                // search settings.
                return AsyncPrimitives.Bind<Unit, IDisposable>(ctxt, computation, new RunProceduralSearchInScope(ctx, limit, direction, declNodeId, telemetryKind));
            }
        }

        /// <summary>
        /// Continuation that receives the finished search steps and either reports an empty flow or
        /// starts the collect, check and contextualize chain. Its fields come from
        /// AwaitProceduralSearchSteps and are passed down unchanged.
        /// </summary>
        [Serializable]
        internal sealed class HandleFlowResults : FSharpFunc<ImmutableArray<GraphSearchStep>, FSharpAsync<Unit>>
        {
            public WorkspaceDialogContext ctx;

            public FlowDirection direction;

            public int declNodeId;

            public TelemetryEventKind telemetryKind;

            public int limit;

            public ICodeGraphService service;

            [DebuggerNonUserCode]
            internal HandleFlowResults(WorkspaceDialogContext ctx, FlowDirection direction, int declNodeId, TelemetryEventKind telemetryKind, int limit, ICodeGraphService service)
            {
                this.ctx = ctx;
                this.direction = direction;
                this.declNodeId = declNodeId;
                this.telemetryKind = telemetryKind;
                this.limit = limit;
                this.service = service;
            }

            public override FSharpAsync<Unit> Invoke(ImmutableArray<GraphSearchStep> results)
            {
                // Frontier steps alone do not make a graph. An array holding only FrontierNode
                // steps, say one frontier at depth 3 and no traversals, is treated as empty here.
                IEnumerable<GraphSearchStep> relevantResults = SeqModule.Choose<GraphSearchStep, GraphSearchStep>(TraversalOnly.Instance, results);
                if (SeqModule.IsEmpty<GraphSearchStep>(relevantResults))
                {
                    // Only this empty branch records an outcome here; the non-empty path records
                    // no telemetry in this code.
                    FeatureTelemetry.TriggerOutcome(telemetryKind, SearchOutcome.Nothing, FSharpOption<WorkspaceId>.Some(ctx.workspaceId));
                    // Inbound counts as Backward and Outbound as Forward (the graph searches them
                    // so); any other direction records telemetry but shows no notice.
                    switch (direction)
                    {
                        case FlowDirection.Inbound:
                        case FlowDirection.Backward:{
                            NotificationViewModelMapExtensions.info(ctx.mainWindowViewModel.Notifications, "Procedural flow graph is empty", FSharpOption<string>.Some("The declaration has no inbound procedural flow."), null, FSharpOption<bool>.Some(true), FSharpOption<TimeSpan>.Some(TimeSpan.FromSeconds(6.0)), null, null);
                            break;
                        }
                        case FlowDirection.Outbound:
                        case FlowDirection.Forward:{
                            NotificationViewModelMapExtensions.info(ctx.mainWindowViewModel.Notifications, "Procedural flow graph is empty", FSharpOption<string>.Some("The declaration has no outbound procedural flow."), null, FSharpOption<bool>.Some(true), FSharpOption<TimeSpan>.Some(TimeSpan.FromSeconds(6.0)), null, null);
                            break;
                        }
                    }
                    // Zero completes the async at once, so no graph stages run after the notice.
                    return ExtraTopLevelOperators.DefaultAsyncBuilder.Zero();
                }
                // The three cells are shared by reference with CollectFlowStep,
                // CheckDeclarationIncluded and the later stages. Each stage replaces a cell's
                // contents with a new immutable value rather than changing the value in place.
                FSharpRef<FSharpSet<int>> nodeIds = new FSharpRef<FSharpSet<int>>(SetModule.Empty<int>());
                FSharpRef<FSharpList<Tuple<int, int, int>>> edges = new FSharpRef<FSharpList<Tuple<int, int, int>>>(FSharpList<Tuple<int, int, int>>.Empty);
                FSharpRef<FSharpMap<int, int>> unexplored = new FSharpRef<FSharpMap<int, int>>(MapModule.Empty<int, int>());
                // For walks every step in results, Traversal and FrontierNode alike, not just the
                // filtered relevantResults. This is how the frontier map gets filled.
                FSharpAsync<Unit> collect = ExtraTopLevelOperators.DefaultAsyncBuilder.For<GraphSearchStep>(results, new CollectFlowStep(nodeIds, edges, unexplored));
                // Delay defers the work of CheckDeclarationIncluded until it is run, which is
                // after collect has finished. It therefore reads the filled cells rather than the
                // empty starting values.
                FSharpAsync<Unit> rest = ExtraTopLevelOperators.DefaultAsyncBuilder.Delay<Unit>(new CheckDeclarationIncluded(ctx, direction, declNodeId, limit, service, nodeIds, edges, unexplored));
                FSharpFunc<Unit, FSharpAsync<Unit>> part2 = new AfterCollect(rest);
                // CollectThenContinue binds collect to AfterCollect, which just returns rest, so
                // the resulting async is collect followed by rest.
                return AsyncPrimitives.MakeAsync<Unit>(new CollectThenContinue(collect, part2));
            }
        }

        /// <summary>
        /// Continuation that awaits the search computation and hands its step array, with the
        /// captured settings, to HandleFlowResults.
        /// </summary>
        [Serializable]
        internal sealed class AwaitProceduralSearchSteps : FSharpFunc<AsyncActivation<Unit>, AsyncReturn>
        {
            public WorkspaceDialogContext ctx;

            public FlowDirection direction;

            public int declNodeId;

            public TelemetryEventKind telemetryKind;

            public int limit;

            public ICodeGraphService service;

            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public FSharpAsync<ImmutableArray<GraphSearchStep>> computation;

            [DebuggerNonUserCode]
            internal AwaitProceduralSearchSteps(WorkspaceDialogContext ctx, FlowDirection direction, int declNodeId, TelemetryEventKind telemetryKind, int limit, ICodeGraphService service, FSharpAsync<ImmutableArray<GraphSearchStep>> computation)
            {
                this.ctx = ctx;
                this.direction = direction;
                this.declNodeId = declNodeId;
                this.telemetryKind = telemetryKind;
                this.limit = limit;
                this.service = service;
                this.computation = computation;
            }

            public override AsyncReturn Invoke(AsyncActivation<Unit> ctxt)
            {
                return AsyncPrimitives.Bind<Unit, ImmutableArray<GraphSearchStep>>(ctxt, computation, new HandleFlowResults(ctx, direction, declNodeId, telemetryKind, limit, service));
            }
        }

        /// <summary>
        /// Chooser for SeqModule.Choose. Some keeps a Traversal step, and null (None) drops any
        /// other step. One shared Instance serves every call because the function holds no state.
        /// </summary>
        [Serializable]
        internal sealed class TraversalOnly : FSharpFunc<GraphSearchStep, FSharpOption<GraphSearchStep>>
        {
            [DebuggerNonUserCode]
            internal TraversalOnly()
            {
            }

            public override FSharpOption<GraphSearchStep> Invoke(GraphSearchStep x)
            {
                if (x is GraphSearchStep.Traversal)
                {
                    return FSharpOption<GraphSearchStep>.Some(x);
                }
                return null;
            }

            internal static readonly TraversalOnly Instance = new TraversalOnly();
        }

        /// <summary>
        /// Folds one search step into the shared cells. A Traversal step adds an edge and both of
        /// its end nodes. The else branch relies on every non-Traversal step being a FrontierNode,
        /// since it casts without a check.
        /// </summary>
        [Serializable]
        internal sealed class CollectFlowStep : FSharpFunc<GraphSearchStep, FSharpAsync<Unit>>
        {
            public FSharpRef<FSharpSet<int>> nodeIds;

            public FSharpRef<FSharpList<Tuple<int, int, int>>> edges;

            public FSharpRef<FSharpMap<int, int>> unexplored;

            [DebuggerNonUserCode]
            internal CollectFlowStep(FSharpRef<FSharpSet<int>> nodeIds, FSharpRef<FSharpList<Tuple<int, int, int>>> edges, FSharpRef<FSharpMap<int, int>> unexplored)
            {
                this.nodeIds = nodeIds;
                this.edges = edges;
                this.unexplored = unexplored;
            }

            public override FSharpAsync<Unit> Invoke(GraphSearchStep result)
            {
                if (result is GraphSearchStep.Traversal)
                {
                    GraphSearchStep.Traversal traversal = (GraphSearchStep.Traversal)result;
                    int targetNode = traversal.targetNode;
                    int sourceNode = traversal.sourceNode;
                    int depth = traversal.depth;
                    // Cons puts each new edge at the head, so edges end up in reverse step order.
                    // For example, steps 1→2 at depth 1 then 2→3 at depth 2 give [(2,3,2);
                    // (1,2,1)] and nodeIds {1,2,3}. A repeated edge is stored again, while Set.Add
                    // keeps each node id once.
                    edges.contents = FSharpList<Tuple<int, int, int>>.Cons(new Tuple<int, int, int>(sourceNode, targetNode, depth), edges.contents);
                    nodeIds.contents = nodeIds.contents.Add(sourceNode);
                    nodeIds.contents = nodeIds.contents.Add(targetNode);
                }
                else
                {
                    GraphSearchStep.FrontierNode frontier = (GraphSearchStep.FrontierNode)result;
                    int node = frontier.node;
                    int count = frontier.depth;
                    // The frontier depth is stored under its node id. Map.Add replaces an existing
                    // binding, so if the same node is reported twice only the last depth is kept.
                    // Frontier nodes are not added to nodeIds.
                    unexplored.contents = unexplored.contents.Add(node, count);
                }
                // Zero yields a completed async, so each step finishes without waiting before For
                // moves to the next one.
                return ExtraTopLevelOperators.DefaultAsyncBuilder.Zero();
            }
        }

        /// <summary>
        /// Ignores its unit argument and returns the stored computation, serving as the bind
        /// continuation after collection.
        /// </summary>
        [Serializable]
        internal sealed class AfterCollect : FSharpFunc<Unit, FSharpAsync<Unit>>
        {
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public FSharpAsync<Unit> computation2;

            [DebuggerNonUserCode]
            internal AfterCollect(FSharpAsync<Unit> computation2)
            {
                this.computation2 = computation2;
            }

            public override FSharpAsync<Unit> Invoke(Unit unitVar0)
            {
                return computation2;
            }
        }

        /// <summary>
        /// Runs computation1 through AsyncPrimitives.Bind on the current activation, then passes
        /// its unit result to part2.
        /// </summary>
        [Serializable]
        internal sealed class CollectThenContinue : FSharpFunc<AsyncActivation<Unit>, AsyncReturn>
        {
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public FSharpAsync<Unit> computation1;

            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public FSharpFunc<Unit, FSharpAsync<Unit>> part2;

            [DebuggerNonUserCode]
            internal CollectThenContinue(FSharpAsync<Unit> computation1, FSharpFunc<Unit, FSharpAsync<Unit>> part2)
            {
                this.computation1 = computation1;
                this.part2 = part2;
            }

            public override AsyncReturn Invoke(AsyncActivation<Unit> ctxt)
            {
                return AsyncPrimitives.Bind<Unit, Unit>(ctxt, computation1, part2);
            }
        }

        /// <summary>
        /// Same shape as AfterCollect, used after the declaration check to return the delayed
        /// contextualization step.
        /// </summary>
        [Serializable]
        internal sealed class AfterCheck : FSharpFunc<Unit, FSharpAsync<Unit>>
        {
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public FSharpAsync<Unit> computation2;

            [DebuggerNonUserCode]
            internal AfterCheck(FSharpAsync<Unit> computation2)
            {
                this.computation2 = computation2;
            }

            public override FSharpAsync<Unit> Invoke(Unit unitVar0)
            {
                return computation2;
            }
        }

        /// <summary>
        /// Same shape as CollectThenContinue, binding the check's zero computation to AfterCheck.
        /// </summary>
        [Serializable]
        internal sealed class CheckThenContinue : FSharpFunc<AsyncActivation<Unit>, AsyncReturn>
        {
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public FSharpAsync<Unit> computation1;

            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public FSharpFunc<Unit, FSharpAsync<Unit>> part2;

            [DebuggerNonUserCode]
            internal CheckThenContinue(FSharpAsync<Unit> computation1, FSharpFunc<Unit, FSharpAsync<Unit>> part2)
            {
                this.computation1 = computation1;
                this.part2 = part2;
            }

            public override AsyncReturn Invoke(AsyncActivation<Unit> ctxt)
            {
                return AsyncPrimitives.Bind<Unit, Unit>(ctxt, computation1, part2);
            }
        }

        /// <summary>
        /// Guards the chain: the declaration's own node must be among the collected node ids before
        /// contextualization runs. It passes the shared cells on unchanged.
        /// </summary>
        [Serializable]
        internal sealed class CheckDeclarationIncluded : FSharpFunc<Unit, FSharpAsync<Unit>>
        {
            public WorkspaceDialogContext ctx;

            public FlowDirection direction;

            public int declNodeId;

            public int limit;

            public ICodeGraphService service;

            public FSharpRef<FSharpSet<int>> nodeIds;

            public FSharpRef<FSharpList<Tuple<int, int, int>>> edges;

            public FSharpRef<FSharpMap<int, int>> unexplored;

            [DebuggerNonUserCode]
            internal CheckDeclarationIncluded(WorkspaceDialogContext ctx, FlowDirection direction, int declNodeId, int limit, ICodeGraphService service, FSharpRef<FSharpSet<int>> nodeIds, FSharpRef<FSharpList<Tuple<int, int, int>>> edges, FSharpRef<FSharpMap<int, int>> unexplored)
            {
                this.ctx = ctx;
                this.direction = direction;
                this.declNodeId = declNodeId;
                this.limit = limit;
                this.service = service;
                this.nodeIds = nodeIds;
                this.edges = edges;
                this.unexplored = unexplored;
            }

            public override FSharpAsync<Unit> Invoke(Unit unitVar)
            {
                // The declaration has to appear as a source or target of some Traversal step,
                // because frontier node ids never enter nodeIds. The exception is raised while the
                // delayed computation runs, so it ends the chain as a failed async instead of
                // returning a value.
                if (!nodeIds.contents.Contains(declNodeId))
                {
                    throw new Exception("Declaration itself is not included in nodeIds set");
                }
                // Binding this zero to AfterCheck places ContextualizeNodes after the check as its
                // own Delay step; the zero itself does no work.
                FSharpAsync<Unit> a = ExtraTopLevelOperators.DefaultAsyncBuilder.Zero();
                FSharpAsync<Unit> computation2 = ExtraTopLevelOperators.DefaultAsyncBuilder.Delay<Unit>(new ContextualizeNodes(ctx, direction, declNodeId, limit, service, nodeIds, edges, unexplored));
                FSharpFunc<Unit, FSharpAsync<Unit>> part2 = new AfterCheck(computation2);
                return AsyncPrimitives.MakeAsync<Unit>(new CheckThenContinue(a, part2));
            }
        }

        /// <summary>
        /// Sends the collected node ids to the graph service, then passes the gathered paths, with
        /// the settings and all shared cells, to GraphNodeContextAsync.
        /// </summary>
        [Serializable]
        internal sealed class ContextualizeNodes : FSharpFunc<Unit, FSharpAsync<Unit>>
        {
            public WorkspaceDialogContext ctx;

            public FlowDirection direction;

            public int declNodeId;

            public int limit;

            public ICodeGraphService service;

            public FSharpRef<FSharpSet<int>> nodeIds;

            public FSharpRef<FSharpList<Tuple<int, int, int>>> edges;

            public FSharpRef<FSharpMap<int, int>> unexplored;

            [DebuggerNonUserCode]
            internal ContextualizeNodes(WorkspaceDialogContext ctx, FlowDirection direction, int declNodeId, int limit, ICodeGraphService service, FSharpRef<FSharpSet<int>> nodeIds, FSharpRef<FSharpList<Tuple<int, int, int>>> edges, FSharpRef<FSharpMap<int, int>> unexplored)
            {
                this.ctx = ctx;
                this.direction = direction;
                this.declNodeId = declNodeId;
                this.limit = limit;
                this.service = service;
                this.nodeIds = nodeIds;
                this.edges = edges;
                this.unexplored = unexplored;
            }

            public override FSharpAsync<Unit> Invoke(Unit unitVar)
            {
                // The ids are read from nodeIds at this moment, after collection and the check,
                // and the second argument is passed as null. toBlockAsync gathers the service's
                // streamed GraphNodePath results into one ImmutableArray before the next stage
                // receives them.
                FSharpAsync<ImmutableArray<GraphNodePath>> nodesTask = ChannelReader.toBlockAsync<GraphNodePath>(service.ContextualizeNodesAsync(DataStream<int>.Of(nodeIds.contents), null));
                return AsyncPrimitives.MakeAsync<Unit>(new GraphNodeContextAsync(ctx, direction, declNodeId, limit, nodeIds, edges, unexplored, nodesTask));
            }
        }

        [Serializable]
        internal sealed partial class NodePathsContinuation : FSharpFunc<ImmutableArray<GraphNodePath>, FSharpAsync<Unit>>
        {
            /// <summary>
            /// Continuation typed to receive the gathered node paths. It carries the same context,
            /// settings and shared cells as ContextualizeNodes, but not the service.
            /// </summary>
            public WorkspaceDialogContext ctx;

            public FlowDirection direction;

            public int declNodeId;

            public int limit;

            public FSharpRef<FSharpSet<int>> nodeIds;

            public FSharpRef<FSharpList<Tuple<int, int, int>>> edges;

            public FSharpRef<FSharpMap<int, int>> unexplored;

            [DebuggerNonUserCode]
            internal NodePathsContinuation(WorkspaceDialogContext ctx, FlowDirection direction, int declNodeId, int limit, FSharpRef<FSharpSet<int>> nodeIds, FSharpRef<FSharpList<Tuple<int, int, int>>> edges, FSharpRef<FSharpMap<int, int>> unexplored)
            {
                this.ctx = ctx;
                this.direction = direction;
                this.declNodeId = declNodeId;
                this.limit = limit;
                this.nodeIds = nodeIds;
                this.edges = edges;
                this.unexplored = unexplored;
            }
        }
    }
}
