/*
 * Turns a batch of graph node paths into a procedural graph view through an F# async workflow
 * built from FSharpFunc subclasses. GraphNodeContextAsync runs a path-producing computation and
 * hands its result to NodePathsContinuation. That continuation builds a forest from the paths,
 * logs its text form, and checks that every id in the shared node-id set is in the forest before
 * it runs ProceduralGraphStep. That step builds the procedural graph view model, translates the
 * forest into a flat node list and checks its size before delaying ProceduralGraphFollowUp. The
 * FSharpRef cells for node ids, edges and unexplored entries are passed by reference down the
 * chain, so every closure reads the same cells, while the Continuation and Sequence pairs start a
 * second Unit computation only after the first completes.
 */
using System;
using System.Collections.Immutable;
using System.Globalization;
using System.Linq;
using System.Text;
using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Control;
using Microsoft.FSharp.Core;
using Vallavan.Basis;
using Vallavan.Graph;
using Vallavan.License;
using FlowDirection = Vallavan.License.FlowDirection;
using Vallavan.Prism.ViewModel;

namespace Vallavan.Prism
{
    public static partial class WorkspaceDialogs {
        internal sealed partial class NodePathsContinuation : FSharpFunc<ImmutableArray<GraphNodePath>, FSharpAsync<Unit>>
        {
            /// <summary>
            /// Receives the paths yielded by the bound computation. The forest built from them is
            /// shared by the id check and the procedural step, so both judge the same node set.
            /// </summary>
            public override FSharpAsync<Unit> Invoke(ImmutableArray<GraphNodePath> nodePaths)
            {
                Forest<int, GraphNode> forest_ = GraphNodePaths.toForest(nodePaths);
                // The forest is formatted with GraphNodeFormatter and logged before any check
                // runs, so its structure reaches the log even when a later check throws.
                string info_ = ForestEx.unfold<int, GraphNode, IComparable>(forest_, GraphNodeFormatter.Instance, null, null);
                ctx.Logger.Information(info_);

                // Loops over the ids in the shared nodeIds cell as read at this moment.
                // ForestNodeCheck throws on the first id missing from the forest, which fails the
                // whole workflow.
                FSharpAsync<Unit> computation = ExtraTopLevelOperators.DefaultAsyncBuilder.For(nodeIds.Value, new ForestNodeCheck(declNodeId, forest_));
                // Delay holds back ProceduralGraphStep until Combine reaches it, so the view model
                // is built only after every id has passed the check.
                FSharpAsync<Unit> proceduralGraph = ExtraTopLevelOperators.DefaultAsyncBuilder.Delay(new ProceduralGraphStep(ctx, direction, declNodeId, limit, nodeIds, edges, unexplored, forest_));

                // Combine runs the id loop to completion first and only then the procedural step.
                return ExtraTopLevelOperators.DefaultAsyncBuilder.Combine(computation, proceduralGraph);
            }
        }

        /// <summary>
        /// Entry closure of the chain. It keeps the state that must outlive the wait on computation
        /// and forwards it unchanged to NodePathsContinuation.
        /// </summary>
        [Serializable]
        internal sealed class GraphNodeContextAsync : FSharpFunc<AsyncActivation<Unit>, AsyncReturn>
        {
            public WorkspaceDialogContext ctx;
            public FlowDirection direction;
            public int declNodeId;
            public int limit;
            /// <summary>
            /// The same reference is handed to every later closure, so a value stored through it by
            /// one is seen by the rest.
            /// </summary>
            public FSharpRef<FSharpSet<int>> nodeIds;
            /// <summary>
            /// Cell holding a list of integer triples, carried through this closure untouched.
            /// </summary>
            public FSharpRef<FSharpList<Tuple<int, int, int>>> edges;
            /// <summary>
            /// Cell holding an int-to-int map. ProceduralGraphStep passes its current value to
            /// translateForestFlat.
            /// </summary>
            public FSharpRef<FSharpMap<int, int>> unexplored;
            /// <summary>
            /// The async that yields the node paths. It has not run when this object is built, and
            /// it runs only when Invoke binds it.
            /// </summary>
            public FSharpAsync<ImmutableArray<GraphNodePath>> computation;

            internal GraphNodeContextAsync(WorkspaceDialogContext ctx, FlowDirection direction, int declNodeId, int limit, FSharpRef<FSharpSet<int>> nodeIds, FSharpRef<FSharpList<Tuple<int, int, int>>> edges, FSharpRef<FSharpMap<int, int>> unexplored, FSharpAsync<ImmutableArray<GraphNodePath>> computation)
            {
                this.ctx = ctx;
                this.direction = direction;
                this.declNodeId = declNodeId;
                this.limit = limit;
                this.nodeIds = nodeIds;
                this.edges = edges;
                this.unexplored = unexplored;
                this.computation = computation;
            }

            public override AsyncReturn Invoke(AsyncActivation<Unit> activation)
            {
                // Bind starts computation with this activation and calls NodePathsContinuation
                // with the paths it yields. If computation raises an exception, the continuation
                // is not called.
                return AsyncPrimitives.Bind<Unit, ImmutableArray<GraphNodePath>>(activation, computation, new NodePathsContinuation(ctx, direction, declNodeId, limit, nodeIds, edges, unexplored));
            }
        }

        /// <summary>
        /// Appends a one-line label for a node to a StringBuilder. It is stateless, so one shared
        /// Instance is passed to ForestEx.unfold.
        /// </summary>
        [Serializable]
        internal sealed class GraphNodeFormatter : OptimizedClosures.FSharpFunc<GraphNode, StringBuilder, Unit>
        {
            internal static readonly GraphNodeFormatter Instance = new GraphNodeFormatter();

            public override Unit Invoke(GraphNode node, StringBuilder sb)
            {
                switch (node)
                {
                    // Module ids are printed culture-invariant, so the log text does not change
                    // with locale.
                    case GraphNode.Module moduleNode:
                        StringBuilderOperators.op_AdditionAssignment(sb, moduleNode.moduleId.ToString(null, CultureInfo.InvariantCulture));
                        break;
                    case GraphNode.Object objectNode:
                        StringBuilderOperators.op_AdditionAssignment(sb, objectNode.name + ": " + objectNode.objectType.ToString());
                        break;
                    // Example: name Some "x", label L, isFlowNode true and localKey Some 5 give
                    // "x: L~ @5". With no name and no key the output is just the label.
                    case GraphNode.Generic genericNode:
                        if (genericNode.name.IsValueSome)
                            StringBuilderOperators.op_AdditionAssignment(sb, genericNode.name.Item + ": " + genericNode.label.ToString());
                        else
                            StringBuilderOperators.op_AdditionAssignment(sb, genericNode.label.ToString());
                        // A '~' suffix marks flow nodes, and Runtime nodes always get it.
                        if (genericNode.isFlowNode)
                            StringBuilderOperators.op_AdditionAssignment(sb, '~');
                        if (genericNode.localKey.IsValueSome)
                            StringBuilderOperators.op_AdditionAssignment(sb, " @" + genericNode.localKey.Item.ToString(null, CultureInfo.InvariantCulture));
                        break;
                    case GraphNode.Runtime runtimeNode:
                        StringBuilderOperators.op_AdditionAssignment(sb, runtimeNode.Label.ToString());
                        StringBuilderOperators.op_AdditionAssignment(sb, '~');
                        break;
                }
                // Null is how F# represents unit, the only value this closure returns. A node kind
                // not matched above appends nothing.
                return null;
            }
        }

        /// <summary>
        /// Body of the For loop over the shared node ids. It passes each id present in forest.Nodes
        /// and throws for the first one missing, naming declNodeId as the origin.
        /// </summary>
        [Serializable]
        internal sealed class ForestNodeCheck : FSharpFunc<int, FSharpAsync<Unit>>
        {
            public int declNodeId;
            public Forest<int, GraphNode> forest;

            internal ForestNodeCheck(int declNodeId, Forest<int, GraphNode> forest)
            {
                this.declNodeId = declNodeId;
                this.forest = forest;
            }

            public override FSharpAsync<Unit> Invoke(int nodeId_)
            {
                // Zero is a no-op async, so a present id costs only the lookup. Example: nodeIds
                // {3, 7} against a forest holding only 3 passes 3 and then throws for 7.
                if (forest.Nodes.ContainsKey(nodeId_))
                    return ExtraTopLevelOperators.DefaultAsyncBuilder.Zero();
                else
                    throw new Exception(FormattableString.Invariant($"Contextualized nodes does not contain node with id={nodeId_} (origin={declNodeId})"));
            }
        }

        /// <summary>
        /// Runs only after every id check has passed. It builds the view model for declNodeId and
        /// direction over the forest and validates the translated node list.
        /// </summary>
        [Serializable]
        internal sealed class ProceduralGraphStep : FSharpFunc<Unit, FSharpAsync<Unit>>
        {
            public WorkspaceDialogContext ctx;
            public FlowDirection direction;
            public int declNodeId;
            public int limit;
            public FSharpRef<FSharpSet<int>> nodeIds;
            public FSharpRef<FSharpList<Tuple<int, int, int>>> edges;
            public FSharpRef<FSharpMap<int, int>> unexplored;
            public Forest<int, GraphNode> forest;

            internal ProceduralGraphStep(WorkspaceDialogContext ctx, FlowDirection direction, int declNodeId, int limit, FSharpRef<FSharpSet<int>> nodeIds, FSharpRef<FSharpList<Tuple<int, int, int>>> edges, FSharpRef<FSharpMap<int, int>> unexplored, Forest<int, GraphNode> forest)
            {
                this.ctx = ctx;
                this.direction = direction;
                this.declNodeId = declNodeId;
                this.limit = limit;
                this.nodeIds = nodeIds;
                this.edges = edges;
                this.unexplored = unexplored;
                this.forest = forest;
            }

            public override FSharpAsync<Unit> Invoke(Unit unitVar)
            {
                // translateForestFlat takes this view model as an argument, and the same instance
                // is then passed on to the follow-up.
                var _procedural_graph_ = new ProceduralGraphViewModel(ctx.Workspace, declNodeId, forest, direction);

                // unexplored.Value is read here, so the translation sees the map as it stands when
                // this step runs, not when the chain was built.
                ImmutableArray<ProceduralGraphNodeViewModel> proceduralNodes = ProceduralCodeGraph.translateForestFlat(_procedural_graph_, forest, unexplored.Value);

                // proceduralNodeIds : FSharpSet<int>
                FSharpSet<int> proceduralNodeIds = SetModule.OfSeq(proceduralNodes.Select(node => node.nodeId));

                // Only sizes are compared. Duplicate ids collapse in the set, so nodes with ids
                // [1, 2, 2] against nodeIds {1, 2, 3} give 2 vs 3 and throw.
                if (proceduralNodeIds.Count != nodeIds.Value.Count)
                    throw new Exception(FormattableString.Invariant($"nodeIds.Count = {nodeIds.Value.Count} but proceduralNodeIds.Count = {proceduralNodeIds.Count}"));

                // The follow-up receives the view model, the nodes and their id set along with
                // limit and the shared cells. direction, declNodeId and the forest are not passed
                // on.
                FSharpAsync<Unit> followUp = ExtraTopLevelOperators.DefaultAsyncBuilder.Delay(new ProceduralGraphFollowUp(ctx, limit, nodeIds, edges, unexplored, _procedural_graph_, proceduralNodes, proceduralNodeIds));

                // Combining with Zero prepends a step that does nothing, so this amounts to
                // running the follow-up.
                return ExtraTopLevelOperators.DefaultAsyncBuilder.Combine(ExtraTopLevelOperators.DefaultAsyncBuilder.Zero(), followUp);
            }
        }

        [Serializable]
        internal sealed partial class ProceduralGraphFollowUp : FSharpFunc<Unit, FSharpAsync<Unit>>
        {
            /// <summary>
            /// Holds the state ProceduralGraphStep hands over. limit and the three cells come
            /// unchanged from the start of the chain.
            /// </summary>
            public WorkspaceDialogContext ctx;
            public int limit;
            public FSharpRef<FSharpSet<int>> nodeIds;
            public FSharpRef<FSharpList<Tuple<int, int, int>>> edges;
            public FSharpRef<FSharpMap<int, int>> unexplored;
            public ProceduralGraphViewModel proceduralGraphViewModel;
            /// <summary>
            /// The flat node list translated from the forest. proceduralNodeIds is its id set,
            /// already checked to equal nodeIds in size.
            /// </summary>
            public ImmutableArray<ProceduralGraphNodeViewModel> proceduralNodes;
            public FSharpSet<int> proceduralNodeIds;

            internal ProceduralGraphFollowUp(WorkspaceDialogContext ctx, int limit, FSharpRef<FSharpSet<int>> nodeIds, FSharpRef<FSharpList<Tuple<int, int, int>>> edges, FSharpRef<FSharpMap<int, int>> unexplored, ProceduralGraphViewModel proceduralGraphViewModel, ImmutableArray<ProceduralGraphNodeViewModel> proceduralNodes, FSharpSet<int> proceduralNodeIds)
            {
                this.ctx = ctx;
                this.limit = limit;
                this.nodeIds = nodeIds;
                this.edges = edges;
                this.unexplored = unexplored;
                this.proceduralGraphViewModel = proceduralGraphViewModel;
                this.proceduralNodes = proceduralNodes;
                this.proceduralNodeIds = proceduralNodeIds;
            }
        }

        /// <summary>
        /// Ignores its Unit argument and returns the stored computation, so it can serve as the
        /// second half of a Bind.
        /// </summary>
        [Serializable]
        internal sealed class FollowUpContinuation : FSharpFunc<Unit, FSharpAsync<Unit>>
        {
            public FSharpAsync<Unit> computation2;

            internal FollowUpContinuation(FSharpAsync<Unit> computation2)
            {
                this.computation2 = computation2;
            }

            public override FSharpAsync<Unit> Invoke(Unit unitVar0)
            {
                return computation2;
            }
        }

        /// <summary>
        /// Runs computation1 and then calls part2 with its Unit result. If computation1 fails,
        /// part2 never runs.
        /// </summary>
        [Serializable]
        internal sealed class FollowUpSequence : FSharpFunc<AsyncActivation<Unit>, AsyncReturn>
        {
            public FSharpAsync<Unit> computation1;
            public FSharpFunc<Unit, FSharpAsync<Unit>> part2;

            internal FollowUpSequence(FSharpAsync<Unit> computation1, FSharpFunc<Unit, FSharpAsync<Unit>> part2)
            {
                this.computation1 = computation1;
                this.part2 = part2;
            }

            public override AsyncReturn Invoke(AsyncActivation<Unit> activation)
            {
                return AsyncPrimitives.Bind<Unit, Unit>(activation, computation1, part2);
            }
        }

        /// <summary>
        /// Same shape as FollowUpContinuation: it returns the stored computation whatever its
        /// argument.
        /// </summary>
        [Serializable]
        internal sealed class FinalContinuation : FSharpFunc<Unit, FSharpAsync<Unit>>
        {
            public FSharpAsync<Unit> computation2;

            internal FinalContinuation(FSharpAsync<Unit> computation2)
            {
                this.computation2 = computation2;
            }

            public override FSharpAsync<Unit> Invoke(Unit unitVar0)
            {
                return computation2;
            }
        }

        /// <summary>
        /// Same sequencing as FollowUpSequence: computation1 completes first, then part2 supplies
        /// the next computation.
        /// </summary>
        [Serializable]
        internal sealed class FinalSequence : FSharpFunc<AsyncActivation<Unit>, AsyncReturn>
        {
            public FSharpAsync<Unit> computation1;
            public FSharpFunc<Unit, FSharpAsync<Unit>> part2;

            internal FinalSequence(FSharpAsync<Unit> computation1, FSharpFunc<Unit, FSharpAsync<Unit>> part2)
            {
                this.computation1 = computation1;
                this.part2 = part2;
            }

            public override AsyncReturn Invoke(AsyncActivation<Unit> activation)
            {
                return AsyncPrimitives.Bind<Unit, Unit>(activation, computation1, part2);
            }
        }
    }
}
