using System.Collections.Immutable;
using System.Threading.Channels;
using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Control;
using Microsoft.FSharp.Core;
using Vallavan.Index.Symbol;
using Vallavan.Semantics;
using Vallavan.Syntax;

namespace Vallavan.Graph
{
    /// <summary>A finite stream of values handed to a graph query.</summary>
    public sealed class DataStream<T>
    {
        DataStream(ImmutableArray<T> items) { Items = items; }
        public ImmutableArray<T> Items { get; }
        public static DataStream<T> Of(IEnumerable<T> items) => new(items.ToImmutableArray());
        public static DataStream<T> OfSingle(T item) => new(ImmutableArray.Create(item));
        /// <summary>The items a channel gives until it completes.</summary>
        public static DataStream<T> Of(ChannelReader<T> reader) => new(reader.ReadAllAsync().ToBlockingEnumerable().ToImmutableArray());
    }

    /// <summary>How a query's results are returned.</summary>
    public enum SparqlResultFormat { Tabular, Json, Csv, Xml }

    /// <summary>A node of a code graph with the nodes that contain it, from the outermost (its
    /// module) down to the node.</summary>
    [Serializable]
    public sealed record GraphNodePath(ImmutableArray<GraphNode> Nodes)
    {
        public GraphNode Node => Nodes[Nodes.Length - 1];
    }

    /// <summary>A workspace translated into a code graph, with what could not be translated.</summary>
    [Serializable]
    public sealed partial record WorkspaceCodeGraphIndex(FSharpList<string> SyntaxTranslationErrors, FSharpList<string> NameResolutionTranslationErrors);

    /// <summary>How far a workspace's translation into a graph has come.</summary>
    [Serializable]
    public sealed record WorkspaceCodeGraphTranslatorProgress(WorkspaceCodeGraphTranslatorProgressKind kind, Vallavan.Basis.ProgressIndex progress);

    /// <summary>The two phases of a workspace's translation into a graph.</summary>
    public enum WorkspaceCodeGraphTranslatorProgressKind { SyntaxTranslation, NameResolutionTranslation }

    /// <summary>The settings a code graph service runs with.</summary>
    [Serializable]
    public sealed record CodeGraphServiceConfiguration(WorkspaceCodeGraphIndex WorkspaceGraphIndex, CodeGraphDetail Detail);

    /// <summary>
    /// A code graph service: a server that holds a workspace's declarations and the flows between
    /// them as a graph and answers searches over it. Node ids are the server's.
    /// </summary>
    public interface ICodeGraphService : IDisposable
    {
        /// <summary>The service's identity, as its supervisor reports it.</summary>
        CodeGraphServiceId Id { get; }
        CodeGraphServiceConfiguration Configuration { get; }
        FSharpOption<CodeGraphDetail> Detail { get; }
        CodeGraphStatus Status { get; }
        event FSharpHandler<CodeGraphStatusChangedEvent> StatusChanged;
        /// <summary>The translated workspace, once the graph is built.</summary>
        FSharpOption<WorkspaceCodeGraphIndex> GraphIndex { get; }
        /// <summary>The query endpoint, when the service has one.</summary>
        FSharpOption<Vallavan.Graph.Sparql.ISparqlService> Sparql { get; }
        int NodeCount { get; }
        int EdgeCount { get; }

        FSharpAsync<Unit> StartAsync(CodeGraphDetail detail, IProgress<WorkspaceCodeGraphTranslatorProgress> progress);
        FSharpAsync<Unit> StopAsync(IProgress<Vallavan.Basis.ProgressInfo> progress);
        /// <summary>The node a declaration is, if it is in the graph.</summary>
        FSharpValueOption<int> NodeFromDeclaration(DeclarationReference declaration, WorkspaceSymbolIndex symbols);
        /// <summary>The declaration a node is.</summary>
        FSharpOption<DeclarationReference> DeclarationOfNode(int node, WorkspaceSymbolIndex symbols);
        ChannelReader<GraphNodePath> ContextualizeNodesAsync(DataStream<int> nodes, FSharpOption<CancellationToken> cancellationToken);
        FSharpAsync<ChannelReader<int>> FindNodesAsync(int origin, Vallavan.License.FlowDirection direction, CodeGraphDetail detail, FSharpOption<int> maxResults, FSharpOption<CancellationToken> cancellationToken);
        ChannelReader<GraphSearchStep> FindGraphAsync(int origin, Vallavan.License.FlowDirection direction, FSharpOption<int> maxResults, FSharpOption<int> maxDepth, FSharpOption<CancellationToken> cancellationToken);
        FSharpAsync<ChannelReader<int>> FindShortestPathAsync(int source, int target, CodeGraphDetail detail, FSharpOption<CancellationToken> cancellationToken);
        FSharpAsync<ChannelReader<int>> FindCommitsAsync(int node, FSharpOption<CancellationToken> cancellationToken);
        FSharpAsync<FSharpResult<string, string>> ExecuteSparqlAsync(string query, SparqlResultFormat resultsFormat, IProgress<WorkspaceCodeGraphTranslatorProgress> progress);
    }

    /// <summary>A code graph service on a graph server, answering queries over the graph it holds.</summary>
    public interface ISpecializedCodeGraphService : ICodeGraphService { }

    /// <summary>Watches a workspace's code graph services.</summary>
    public interface ICodeGraphServiceSupervisor
    {
        event FSharpHandler<CodeGraphServiceSupervisorEvent> ServiceChanged;
        /// <summary>Watches a service: each of its status changes is raised as ServiceChanged.</summary>
        void Supervise(ICodeGraphService service);
    }

    /// <summary>Functions on code graph services (the F# module beside the interface).</summary>
    public static class CodeGraphServiceExtensions
    {
        /// <summary>The node of a declaration given with its object.</summary>
        public static FSharpValueOption<int> FindGlobalNodeId(ICodeGraphService service, DeclarationReference declaration, WorkspaceSymbolIndex symbols) =>
            service.NodeFromDeclaration(declaration, symbols);
        public static FSharpValueOption<int> TryGetNodeId(ICodeGraphService service, DeclarationReference declaration, WorkspaceSymbolIndex symbols) =>
            service.NodeFromDeclaration(declaration, symbols);
        /// <summary>The syntax error that kept the object's file out of the graph's translation, if any.</summary>
        public static FSharpOption<string> TrySyntaxTranslationError(ICodeGraphService service, int objectSymbol) =>
            service.GraphIndex != null && service.GraphIndex.Value.ObjectSyntaxTranslationErrors.TryGetValue(objectSymbol, out var error) ? FSharpOption<string>.Some(error) : null;
        /// <summary>A name in the object that the graph's translation could not resolve, if any.</summary>
        public static FSharpOption<string> TryNameResolutionTranslationError(ICodeGraphService service, int objectSymbol) =>
            service.GraphIndex != null && service.GraphIndex.Value.ObjectNameResolutionTranslationErrors.TryGetValue(objectSymbol, out var error) ? FSharpOption<string>.Some(error) : null;
        /// <summary>The node of an object (the root the object's declarations hang from).</summary>
        public static FSharpValueOption<int> findRootNodeByDeclaration(ICodeGraphService service, DeclarationReference declaration, WorkspaceSymbolIndex symbols) =>
            declaration.ObjectRef is { } o ? service.NodeFromDeclaration(DeclarationReference.NewObjectReference(o), symbols) : service.NodeFromDeclaration(declaration, symbols);
        public static FSharpOption<DeclarationReference> tryDeclarationAt(ICodeGraphService service, int node, WorkspaceSymbolIndex symbols) =>
            service.DeclarationOfNode(node, symbols);
        /// <summary>
        /// The flows to the nodes: each node with the nodes that contain it (ContextualizeNodesAsync),
        /// as a forest from the modules down to the nodes.
        /// </summary>
        public static FSharpAsync<FindFlowsResultSet> FindFlowsAsync(ICodeGraphService service, DataStream<int> nodes, FSharpOption<CancellationToken> cancellationToken) =>
            FSharpAsync.AwaitTask(Task.Run(async () =>
            {
                var token = cancellationToken?.Value ?? CancellationToken.None;
                var forest = new Vallavan.Basis.Forest<int, GraphNode>(n => n.Id);
                await foreach (var path in service.ContextualizeNodesAsync(nodes, cancellationToken).ReadAllAsync(token))
                {
                    var parent = FSharpValueOption<int>.ValueNone;
                    foreach (var node in path.Nodes)
                    {
                        forest.Add(parent, node);
                        parent = FSharpValueOption<int>.NewValueSome(node.Id);
                    }
                }
                return new FindFlowsResultSet(forest);
            }, cancellationToken?.Value ?? CancellationToken.None));

        /// <summary>
        /// The declaration a navigation key names: its object's procedure or trigger at the key's
        /// place (procedures first, then triggers); the object when the key names no declaration.
        /// </summary>
        public static FSharpOption<DeclarationReference> DeclarationOfKey(NavigationKey key, WorkspaceSymbolIndex symbols)
        {
            if (!(symbols.TryContextFreeObjectSymbol(key.ObjectReference) is { IsSome: true } s))
                return null;
            var obj = symbols.Object(s.Item);
            var qoref = obj.QualifiedNameReference;
            if (key.LocalKey < 0)
                return FSharpOption<DeclarationReference>.Some(DeclarationReference.NewObjectReference(qoref));
            if (key.LocalKey < obj.Procedures.Length)
                return FSharpOption<DeclarationReference>.Some(DeclarationReference.NewExternalReference(qoref, DeclarationReference.NewProcedureDeclarationReference(obj.Procedures[key.LocalKey].Node.Item1)));
            if (key.LocalKey - obj.Procedures.Length < obj.Triggers.Length)
                return FSharpOption<DeclarationReference>.Some(DeclarationReference.NewExternalReference(qoref, DeclarationReference.NewTriggerDeclarationReference(obj.Triggers[key.LocalKey - obj.Procedures.Length].Identifier)));
            return null;
        }

        /// <summary>The node of the declaration a navigation key names.</summary>
        public static FSharpValueOption<int> TryGetNodeId(ICodeGraphService service, NavigationKey key, WorkspaceSymbolIndex symbols) =>
            DeclarationOfKey(key, symbols) is { } declaration ? service.NodeFromDeclaration(declaration.Value, symbols) : FSharpValueOption<int>.ValueNone;

        /// <summary>The declaration a navigation key names, when the graph holds it.</summary>
        public static FSharpAsync<FSharpOption<DeclarationReference>> DeclarationOfKeyAsync(ICodeGraphService service, NavigationKey key, WorkspaceSymbolIndex symbols) =>
            FSharpAsync.AwaitTask(Task.Run(() =>
                DeclarationOfKey(key, symbols) is { } declaration && service.NodeFromDeclaration(declaration.Value, symbols).IsSome ? declaration : null));

        /// <summary>The declaration a node is.</summary>
        public static FSharpAsync<FSharpOption<DeclarationReference>> DeclarationOfNodeAsync(ICodeGraphService service, int node, WorkspaceSymbolIndex symbols) =>
            FSharpAsync.AwaitTask(Task.Run(() => service.DeclarationOfNode(node, symbols)));

        /// <summary>The node of the declaration whose name is written at a place in an object.</summary>
        public static FSharpValueOption<int> FindNodeIdByItemNameWithinDocumentAtPositionInSpan(ICodeGraphService service, Vallavan.Workspace.QualifiedObjectReference obj, int position, WorkspaceSymbolIndex symbols)
        {
            if (symbols.TryContextFreeObjectSymbol(obj) is not { IsSome: true } s) return FSharpValueOption<int>.ValueNone;
            var node = symbols.Object(s.Item);
            var procedure = node.Procedures.FirstOrDefault(p => p.Position.Contains(position));
            var declaration = procedure != null
                ? DeclarationReference.NewExternalReference(obj, DeclarationReference.NewProcedureDeclarationReference(procedure.Node.Item1))
                : DeclarationReference.NewObjectReference(obj);
            return service.NodeFromDeclaration(declaration, symbols);
        }
    }

    public static class NodeLabelExtensions
    {
        public static bool IsField(this NodeLabel l) => l is NodeLabel.Field or NodeLabel.FieldNode or NodeLabel.FieldDeclaration;
        public static bool IsRIMD(this NodeLabel l) => NodeLabelClassificationExtensions.TryRimdClassification(l) != null;
        public static bool IsRimd(this NodeLabel l) => l.IsRIMD();
        public static bool IsUserAction(this NodeLabel l) => l is NodeLabel.Action or NodeLabel.PageCustomAction or NodeLabel.PageActionRef;
    }

    /// <summary>What node labels say about data operations.</summary>
    public static class NodeLabelClassificationExtensions
    {
        /// <summary>The data operation and its certainty a label stands for.</summary>
        public static FSharpOption<Tuple<RimdPlus, Certainty>> TryRimdClassification(NodeLabel l)
        {
            Tuple<RimdPlus, Certainty> T(RimdPlus r, Certainty c) => Tuple.Create(r, c);
            var t = l switch
            {
                NodeLabel.Read or NodeLabel.ReadRecord or NodeLabel.ReadTempRec => T(RimdPlus.Read, Certainty.True),
                NodeLabel.InsertTrue or NodeLabel.InsertRecord => T(RimdPlus.Insert, Certainty.True),
                NodeLabel.InsertFalse => T(RimdPlus.Insert, Certainty.False),
                NodeLabel.InsertMaybe or NodeLabel.InsertShare or NodeLabel.InsertTempRec => T(RimdPlus.Insert, Certainty.Maybe),
                NodeLabel.ModifyTrue or NodeLabel.ModifyRecord => T(RimdPlus.Modify, Certainty.True),
                NodeLabel.ModifyFalse => T(RimdPlus.Modify, Certainty.False),
                NodeLabel.ModifyMaybe or NodeLabel.ModifyTempRec => T(RimdPlus.Modify, Certainty.Maybe),
                NodeLabel.DeleteTrue or NodeLabel.DeleteRecord => T(RimdPlus.Delete, Certainty.True),
                NodeLabel.DeleteFalse => T(RimdPlus.Delete, Certainty.False),
                NodeLabel.DeleteMaybe or NodeLabel.DeleteShare or NodeLabel.DeleteTempRec => T(RimdPlus.Delete, Certainty.Maybe),
                NodeLabel.Rename => T(RimdPlus.Rename, Certainty.True),
                _ => null,
            };
            return t == null ? null : FSharpOption<Tuple<RimdPlus, Certainty>>.Some(t);
        }

        /// <summary>The certainty of the data operation a label stands for.</summary>
        public static FSharpValueOption<Certainty> TryCertainty(NodeLabel l) =>
            TryRimdClassification(l) is { } r ? FSharpValueOption<Certainty>.NewValueSome(r.Value.Item2) : FSharpValueOption<Certainty>.ValueNone;

        /// <summary>The data operation a label stands for, whatever its certainty.</summary>
        public static FSharpValueOption<RimdPlus> TryRimd(NodeLabel l) =>
            TryRimdClassification(l) is { } r ? FSharpValueOption<RimdPlus>.NewValueSome(r.Value.Item1) : FSharpValueOption<RimdPlus>.ValueNone;

        /// <summary>How much a label matters when a flow is shown: data operations most.</summary>
        public static int Severity(NodeLabel l) =>
            TryRimdClassification(l) is { } r ? (r.Value.Item2.IsTrue ? 3 : r.Value.Item2.IsMaybe ? 2 : 1) : 0;
    }
}
