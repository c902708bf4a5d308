/*
 * Builds an in-memory graph of modules, objects and their procedures and triggers from the
 * workspace symbol index, and answers node, path and search queries over it. CodeGraphServiceBase
 * owns the lifecycle: StartAsync builds a ProceduralGraph on a worker thread, offers it to
 * PublishAsync, then stores it and raises StatusChanged, and StopAsync withdraws and drops it. The
 * query methods read the stored graph through Active and hand results out through unbounded
 * channels that a background task fills, so searches run lazily after the call returns.
 * ProceduralGraph.Build creates every node first, then event subscriptions, then call and
 * data-operation edges, because each later pass looks up nodes and subscribers made by the earlier
 * ones.
 */
using System.Collections;
using System.Collections.Concurrent;
using System.Collections.Immutable;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Threading.Channels;
using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Control;
using Microsoft.FSharp.Core;
using Vallavan.Index.Symbol;
using Vallavan.Semantics;
using Vallavan.Syntax;
using Vallavan.Workspace;

namespace Vallavan.Graph.Server
{
    /// <summary>
    /// The procedural code graph, built in the app from the workspace's symbol index: modules,
    /// objects, their procedures and triggers (and field triggers), with containment, the calls
    /// between procedures and the data operations (read, insert, modify, delete, rename) on tables.
    /// Flows follow calls and data operations; the service answers searches over it in process.
    /// </summary>
    public sealed class ProceduralGraphServer : CodeGraphServiceBase
    {
        /// <summary>
        /// Passes the options' symbol index and logger to the base, which keeps them for every
        /// build; construction is only reachable through New, which fills in the id.
        /// </summary>
        ProceduralGraphServer(ProceduralGraphServerOptions options, CodeGraphServiceId id) : base(options.Symbols, options.Logger, id) { }

        /// <summary>A procedural graph service over the options' symbol index (not yet built).</summary>
        public static ProceduralGraphServer New(ProceduralGraphServerOptions options, FSharpOption<CodeGraphServiceId> id) =>
            new(options, id != null ? id.Value : CodeGraphServiceId.NewCodeGraphServiceId(Ulid.NewUlid()));

        /// <summary>The procedural graph holds procedures only, whatever detail is asked for.</summary>
        protected override CodeGraphDetail DetailFor(CodeGraphDetail requested) => CodeGraphDetail.Procedural;
    }

    /// <summary>
    /// A code graph service whose graph is built from the symbol index and searched in process;
    /// the kinds of service differ in the detail they build and in how they are queried.
    /// </summary>
    public abstract class CodeGraphServiceBase : ICodeGraphService
    {
        /// <summary>
        /// The index every build reads; subclasses see it too. The logger below may be null, so
        /// every use of it goes through ?.
        /// </summary>
        protected readonly WorkspaceSymbolIndex symbols;
        protected readonly Serilog.ILogger logger;
        /// <summary>
        /// Null until a build has been published, and null again after StopAsync or Dispose; the
        /// query methods reach it through Active.
        /// </summary>
        ProceduralGraph graph;
        /// <summary>
        /// Assigned in the same statement as graph; Detail reports it only while graph is set.
        /// </summary>
        CodeGraphDetail detail;
        /// <summary>
        /// Starts at Provisioning and changes only through SetStatus.
        /// </summary>
        CodeGraphStatus status = CodeGraphStatus.Provisioning;
        /// <summary>
        /// Null (None) until a build succeeds; StopAsync clears it again.
        /// </summary>
        FSharpOption<WorkspaceCodeGraphIndex> graphIndex;

        protected CodeGraphServiceBase(WorkspaceSymbolIndex symbols, Serilog.ILogger logger, CodeGraphServiceId id)
        {
            this.symbols = symbols;
            this.logger = logger;
            Id = id;
        }

        public CodeGraphServiceId Id { get; }
        /// <summary>
        /// Before the first build this falls back to an index of two empty lists and to the
        /// procedural detail, because detail is still null.
        /// </summary>
        public CodeGraphServiceConfiguration Configuration => new(graphIndex?.Value ?? new(FSharpList<string>.Empty, FSharpList<string>.Empty), detail ?? CodeGraphDetail.Procedural);
        public FSharpOption<CodeGraphDetail> Detail => graph != null ? FSharpOption<CodeGraphDetail>.Some(detail) : null;
        public CodeGraphStatus Status => status;
        public event FSharpHandler<CodeGraphStatusChangedEvent> StatusChanged;
        public FSharpOption<WorkspaceCodeGraphIndex> GraphIndex => graphIndex;
        /// <summary>The query endpoint; an in-process graph has none.</summary>
        public virtual FSharpOption<Vallavan.Graph.Sparql.ISparqlService> Sparql => null;
        /// <summary>
        /// Zero while no graph is held, as is EdgeCount.
        /// </summary>
        public int NodeCount => graph?.Nodes.Count ?? 0;
        public int EdgeCount => graph?.EdgeCount ?? 0;
        /// <summary>
        /// Gives same-assembly code the built graph, or null.
        /// </summary>
        internal ProceduralGraph Graph => graph;

        /// <summary>
        /// Maps the requested detail to the one actually built; Build adds field, key and enum
        /// value nodes only when the result's IsFull holds.
        /// </summary>
        protected abstract CodeGraphDetail DetailFor(CodeGraphDetail requested);
        /// <summary>Hands a built graph on (to a server, say) before the service is active.</summary>
        internal virtual Task PublishAsync(ProceduralGraph graph, CodeGraphDetail detail) => Task.CompletedTask;
        /// <summary>Takes the graph back from where it was handed on.</summary>
        protected virtual Task WithdrawAsync() => Task.CompletedTask;

        /// <summary>
        /// Stores the status before raising StatusChanged, so handlers that read Status see the new
        /// value; handlers run on the caller's thread, which in StartAsync and StopAsync is a
        /// thread-pool thread.
        /// </summary>
        void SetStatus(CodeGraphStatus value)
        {
            status = value;
            StatusChanged?.Invoke(this, new CodeGraphStatusChangedEvent(value));
        }

        /// <summary>
        /// Builds on a thread-pool thread through Task.Run and wraps the task for F#; exceptions
        /// from the build or from PublishAsync do not propagate but end in a Failed status carrying
        /// the message.
        /// </summary>
        public FSharpAsync<Unit> StartAsync(CodeGraphDetail requested, IProgress<WorkspaceCodeGraphTranslatorProgress> progress) =>
            FSharpAsync.AwaitTask(Task.Run(async () =>
            {
                // An active service keeps its graph: a second start returns without rebuilding and
                // without raising StatusChanged.
                if (status.IsActive) return;
                SetStatus(CodeGraphStatus.Activating);
                try
                {
                    var d = DetailFor(requested);
                    // Progress is reported once per object in the node pass and again in the flow
                    // pass.
                    var built = ProceduralGraph.Build(symbols, progress, d.IsFull);
                    // Published before being stored: if PublishAsync throws, graph, detail and the
                    // index keep their earlier values and the status becomes Failed.
                    await PublishAsync(built, d);
                    (graph, detail) = (built, d);
                    // The index is derived from the built graph only after publishing has
                    // succeeded.
                    graphIndex = FSharpOption<WorkspaceCodeGraphIndex>.Some(WorkspaceCodeGraphIndex.Of(built));
                    logger?.Information("Code graph built: {Nodes} nodes, {Edges} edges", built.Nodes.Count, built.EdgeCount);
                    SetStatus(CodeGraphStatus.Active);
                }
                catch (Exception ex)
                {
                    logger?.Error(ex, "Code graph could not be built");
                    SetStatus(CodeGraphStatus.NewFailed(ex.Message));
                }
            }));

        /// <summary>
        /// Tears down on a thread-pool thread; a service already at Exit returns at once.
        /// </summary>
        public FSharpAsync<Unit> StopAsync(IProgress<Vallavan.Basis.ProgressInfo> progress) =>
            FSharpAsync.AwaitTask(Task.Run(async () =>
            {
                if (status.IsExit) return;
                SetStatus(CodeGraphStatus.Deactivating);
                // Withdrawal is asked for only while a graph is held; its failure is logged as a
                // warning and the teardown still goes on to Exit.
                try { if (graph != null) await WithdrawAsync(); }
                catch (Exception ex) { logger?.Warning(ex, "Code graph could not be withdrawn"); }
                // With the graph dropped, every later query through Active throws.
                graph = null;
                graphIndex = null;
                SetStatus(CodeGraphStatus.Exit);
            }));

        /// <summary>
        /// TryFind returns a nullable int; the pattern matches only when it has a value, so an
        /// unknown declaration or an unbuilt graph gives ValueNone.
        /// </summary>
        public FSharpValueOption<int> NodeFromDeclaration(DeclarationReference declaration, WorkspaceSymbolIndex symbols) =>
            graph != null && graph.TryFind(declaration, symbols) is int n ? FSharpValueOption<int>.NewValueSome(n) : FSharpValueOption<int>.ValueNone;

        /// <summary>
        /// The bounds check keeps a stale or negative index from throwing; module nodes carry no
        /// declaration, so they also give None.
        /// </summary>
        public FSharpOption<DeclarationReference> DeclarationOfNode(int node, WorkspaceSymbolIndex symbols) =>
            graph != null && node >= 0 && node < graph.Nodes.Count && graph.Nodes[node].Declaration is { } d ? FSharpOption<DeclarationReference>.Some(d) : null;

        /// <summary>
        /// Turns a lazy sequence into a channel: a background task enumerates it, so the search or
        /// mapping behind the sequence runs after the caller already holds the reader.
        /// </summary>
        static ChannelReader<T> Stream<T>(IEnumerable<T> items, FSharpOption<CancellationToken> cancellationToken)
        {
            // Unbounded, so the writer never waits on a slow reader and TryWrite succeeds while
            // the channel is open.
            var channel = Channel.CreateUnbounded<T>();
            var token = cancellationToken?.Value ?? CancellationToken.None;
            _ = Task.Run(() =>
            {
                try
                {
                    foreach (var item in items)
                    {
                        // Cancellation is checked before each item; the OperationCanceledException
                        // is caught below and completes the channel with it, so readers see the
                        // cancellation as the channel's error.
                        token.ThrowIfCancellationRequested();
                        channel.Writer.TryWrite(item);
                    }
                    // Completion tells readers that no more items come; any exception from the
                    // enumeration, such as a failing graph lookup, completes the channel with that
                    // error instead.
                    channel.Writer.TryComplete();
                }
                catch (Exception ex) { channel.Writer.TryComplete(ex); }
            });
            return channel.Reader;
        }

        /// <summary>
        /// Throws while no graph is held: before a successful start and after a stop or dispose.
        /// </summary>
        ProceduralGraph Active => graph ?? throw new InvalidOperationException("The code graph is not active.");

        /// <summary>
        /// Active and PathOf are evaluated lazily on the channel's task, once per node; an
        /// out-of-range node, or a stop part-way through, ends the channel with the exception.
        /// </summary>
        public ChannelReader<GraphNodePath> ContextualizeNodesAsync(DataStream<int> nodes, FSharpOption<CancellationToken> cancellationToken) =>
            Stream(nodes.Items.Select(n => Active.PathOf(n)), cancellationToken);

        /// <summary>
        /// Active is read when the method is called, so an inactive service throws here rather than
        /// through the channel; a missing maxResults means no limit.
        /// </summary>
        public FSharpAsync<ChannelReader<int>> FindNodesAsync(int origin, Vallavan.License.FlowDirection direction, CodeGraphDetail detail, FSharpOption<int> maxResults, FSharpOption<CancellationToken> cancellationToken) =>
            FSharpAsync.AwaitTask(Task.FromResult(Stream(Active.Reachable(origin, direction, maxResults?.Value ?? int.MaxValue), cancellationToken)));

        /// <summary>
        /// Missing limits become int.MaxValue, i.e. unlimited results and depth; the steps include
        /// the frontier nodes left at the depth limit.
        /// </summary>
        public ChannelReader<GraphSearchStep> FindGraphAsync(int origin, Vallavan.License.FlowDirection direction, FSharpOption<int> maxResults, FSharpOption<int> maxDepth, FSharpOption<CancellationToken> cancellationToken) =>
            Stream(Active.Search(origin, direction, maxResults?.Value ?? int.MaxValue, maxDepth?.Value ?? int.MaxValue), cancellationToken);

        /// <summary>
        /// The path is computed lazily on the channel's task and is empty when the target cannot be
        /// reached forwards.
        /// </summary>
        public FSharpAsync<ChannelReader<int>> FindShortestPathAsync(int source, int target, CodeGraphDetail detail, FSharpOption<CancellationToken> cancellationToken) =>
            FSharpAsync.AwaitTask(Task.FromResult(Stream(Active.ShortestPath(source, target), cancellationToken)));

        /// <summary>The graph holds no commit history: no node has commits.</summary>
        public FSharpAsync<ChannelReader<int>> FindCommitsAsync(int node, FSharpOption<CancellationToken> cancellationToken) =>
            FSharpAsync.AwaitTask(Task.FromResult(Stream(Enumerable.Empty<int>(), cancellationToken)));

        /// <summary>
        /// Every call yields an error result instead of throwing; a subclass with an endpoint
        /// overrides this together with Sparql.
        /// </summary>
        public virtual FSharpAsync<FSharpResult<string, string>> ExecuteSparqlAsync(string query, SparqlResultFormat resultsFormat, IProgress<WorkspaceCodeGraphTranslatorProgress> progress) =>
            FSharpAsync.AwaitTask(Task.FromResult(FSharpResult<string, string>.NewError("The procedural code graph has no query endpoint; queries need the full code graph.")));

        /// <summary>
        /// Raises a final Exit status unless already there and drops the graph without calling
        /// WithdrawAsync.
        /// </summary>
        public virtual void Dispose()
        {
            if (!status.IsExit) SetStatus(CodeGraphStatus.Exit);
            graph = null;
        }
    }

    /// <summary>One node of the procedural graph.</summary>
    internal sealed record ProceduralNode(GraphNode Node, int Parent, DeclarationReference Declaration);

    /// <summary>The procedural graph's nodes and labelled edges.</summary>
    internal sealed class ProceduralGraph
    {
        /// <summary>
        /// Indexed by node id: a node's id is its position here, and Out and In hold one list per
        /// node at the same position.
        /// </summary>
        public List<ProceduralNode> Nodes { get; } = new();
        /// <summary>
        /// Outgoing edges per node, including containment edges from parent to child, which Next
        /// leaves out of flows.
        /// </summary>
        public List<List<(int Target, NodeLabel Label)>> Out { get; } = new();
        /// <summary>
        /// Mirror of Out: Edge adds each edge to both lists together.
        /// </summary>
        public List<List<(int Source, NodeLabel Label)>> In { get; } = new();
        /// <summary>
        /// One entry per error diagnostic across all compilation units, formatted as the unit and
        /// the diagnostic.
        /// </summary>
        public List<string> SyntaxErrors { get; } = new();
        /// <summary>
        /// One entry per codeunit member call that matched no procedure, in the order the flows are
        /// walked.
        /// </summary>
        public List<string> NameResolutionErrors { get; } = new();
        /// <summary>The first syntax error of each object's file, and the first name that did not resolve in each object, by the object's symbol.</summary>
        public Dictionary<int, string> ObjectSyntaxErrors { get; } = new();
        public Dictionary<int, string> ObjectNameResolutionErrors { get; } = new();
        /// <summary>
        /// Counts distinct (source, target, label) edges, since Edge skips exact repeats.
        /// </summary>
        public int EdgeCount { get; private set; }
        /// <summary>
        /// The node of each module by its id, filled from AllModules and, for an object whose
        /// module is not listed, on the fly.
        /// </summary>
        readonly Dictionary<Guid, int> moduleNodes = new();
        /// <summary>
        /// Keyed by object symbol, which is also the loop index 0..ObjectCount-1 in Build.
        /// </summary>
        readonly Dictionary<int, int> objectNodes = new();
        /// <summary>The node of each object, by its symbol.</summary>
        public IReadOnlyDictionary<int, int> ObjectNodes => objectNodes;
        /// <summary>The node of each procedure and trigger, by its object's symbol and its place in
        /// the object (procedures first, then triggers: the key the palette knows it by).</summary>
        public Dictionary<(int Symbol, int Local), int> DeclarationNodes { get; } = new();
        /// <summary>The scope a procedure's Scope attribute gives it ([Scope('OnPrem')]), by its node.</summary>
        public Dictionary<int, string> Scopes { get; } = new();
        /// <summary>
        /// Declarations by object symbol and upper-cased name, so lookups ignore case; TryAdd keeps
        /// the first declaration of a name, so later overloads are reached only through
        /// DeclarationNodes. Fields, keys and enum values are stored under their label, a colon and
        /// the name, which keeps them apart from procedures of the same name.
        /// </summary>
        readonly Dictionary<(int Symbol, string Name), int> members = new();

        /// <summary>
        /// The factory receives the new node's id, so the GraphNode can carry its own index; Out
        /// and In grow with Nodes to keep all three aligned.
        /// </summary>
        int Add(Func<int, GraphNode> node, int parent, DeclarationReference declaration)
        {
            var id = Nodes.Count;
            Nodes.Add(new ProceduralNode(node(id), parent, declaration));
            Out.Add(new());
            In.Add(new());
            return id;
        }

        /// <summary>
        /// The same target under another label makes a second edge; only an exact repeat is
        /// dropped, found by a linear scan of the source's edges.
        /// </summary>
        void Edge(int source, int target, NodeLabel label)
        {
            if (Out[source].Contains((target, label))) return;
            Out[source].Add((target, label));
            In[target].Add((source, label));
            EdgeCount++;
        }

        /// <summary>
        /// Upper-casing with the invariant culture makes member and event keys case-insensitive
        /// regardless of the current culture.
        /// </summary>
        static string Key(string name) => name.ToUpperInvariant();

        /// <summary>The graph of a workspace: procedures and triggers; with full detail also the
        /// fields, keys and enum values (declarations that are no flow nodes).</summary>
        public static ProceduralGraph Build(WorkspaceSymbolIndex symbols, IProgress<WorkspaceCodeGraphTranslatorProgress> progress, bool full = false)
        {
            var g = new ProceduralGraph();
            // Every error diagnostic is recorded, and each object of the unit keeps only the first
            // error of its file.
            foreach (var unit in symbols.CompilationUnits)
                foreach (var d in unit.Diagnostics)
                    if (d.IsError)
                    {
                        g.SyntaxErrors.Add($"{unit}: {d}");
                        foreach (var o in unit.AlObjects) g.ObjectSyntaxErrors.TryAdd(o.ObjectSymbol, $"{unit}: {d}");
                    }
            // Module nodes are roots, with parent -1 and no declaration, which PathOf and
            // DeclarationOfNode rely on.
            foreach (var module in symbols.AllModules)
                g.moduleNodes[module.Id] = g.Add(id => GraphNode.NewModule(id, module.Id), -1, null);
            var count = symbols.ObjectCount;
            // The symbol s doubles as the object's key everywhere below: in objectNodes, members
            // and DeclarationNodes.
            for (var s = 0; s < count; s++)
            {
                var o = symbols.Object(s);
                if (!g.moduleNodes.TryGetValue(o.ModuleId, out var moduleNode))
                    g.moduleNodes[o.ModuleId] = moduleNode = g.Add(id => GraphNode.NewModule(id, o.ModuleId), -1, null);
                var qoref = o.QualifiedNameReference;
                var objectNode = g.Add(id => GraphNode.NewObject(id, o.Name, o.ObjectType), moduleNode, DeclarationReference.NewObjectReference(qoref));
                g.objectNodes[s] = objectNode;
                g.Edge(moduleNode, objectNode, NodeLabel.Module);
                // Counts procedures, then triggers, within the object; for example, an object with
                // procedures A and B and one trigger gives places 0, 1 and 2, while field triggers
                // take no place.
                var local = 0;
                foreach (var p in o.Procedures)
                {
                    var n = g.Add(id => GraphNode.NewGeneric(id, FSharpValueOption<string>.NewValueSome(p.Name), NodeLabel.ProcedureNode, true), objectNode,
                        DeclarationReference.NewExternalReference(qoref, DeclarationReference.NewProcedureDeclarationReference(p.Node.Item1)));
                    g.members.TryAdd((s, Key(p.Name)), n);
                    g.DeclarationNodes[(s, local++)] = n;
                    g.Edge(objectNode, n, NodeLabel.Procedure);
                    // Only a string literal as the Scope attribute's first argument is recorded;
                    // the attribute name is matched without regard to case.
                    if (p.Annotations.FirstOrDefault(a => string.Equals(a.Identifier.Name, "Scope", StringComparison.OrdinalIgnoreCase))?.Arguments.FirstOrDefault() is Expression.String scope)
                        g.Scopes[n] = scope.Item1;
                }
                foreach (var t in o.Triggers)
                {
                    var n = g.Add(id => GraphNode.NewGeneric(id, FSharpValueOption<string>.NewValueSome(t.Name), NodeLabel.TriggerNode, true), objectNode,
                        DeclarationReference.NewExternalReference(qoref, DeclarationReference.NewTriggerDeclarationReference(t.Identifier)));
                    g.members.TryAdd((s, Key(t.Name)), n);
                    g.DeclarationNodes[(s, local++)] = n;
                    g.Edge(objectNode, n, NodeLabel.Trigger);
                }
                foreach (var f in o.Fields)
                    foreach (var t in f.Triggers)
                    {
                        // A field trigger is named field, dot, trigger, which is also its members
                        // key; its declaration reference is the field's own.
                        var n = g.Add(id => GraphNode.NewGeneric(id, FSharpValueOption<string>.NewValueSome(f.Name + "." + t.Item2.Name), NodeLabel.FieldTrigger, true), objectNode,
                            DeclarationReference.NewExternalReference(qoref, DeclarationReference.NewFieldDeclarationReference(f.TypedIdentifier)));
                        g.members.TryAdd((s, Key(f.Name + "." + t.Item2.Name)), n);
                        g.Edge(objectNode, n, NodeLabel.FieldTrigger);
                    }
                // Fields, keys and enum values become nodes only for full detail; they get
                // containment edges but no flows.
                if (full)
                {
                    foreach (var f in o.Fields)
                        g.Declaration(s, objectNode, f.Identifier, NodeLabel.FieldNode, NodeLabel.Field, DeclarationReference.NewExternalReference(qoref, DeclarationReference.NewFieldDeclarationReference(f.TypedIdentifier)));
                    foreach (var k in o.Keys)
                        g.Declaration(s, objectNode, k.Identifier, NodeLabel.KeyNode, NodeLabel.Key, DeclarationReference.NewExternalReference(qoref, DeclarationReference.NewKeyDeclarationReference(k.Identifier)));
                    foreach (var v in o.EnumValues)
                        g.Declaration(s, objectNode, v.Identifier, NodeLabel.EnumValueNode, NodeLabel.EnumValue, DeclarationReference.NewExternalReference(qoref, DeclarationReference.NewEnumValueDeclarationReference(v.Identifier)));
                }
                // Progress counts objects from 1 to count in this pass, and again in the flow
                // pass.
                progress?.Report(new WorkspaceCodeGraphTranslatorProgress(WorkspaceCodeGraphTranslatorProgressKind.SyntaxTranslation, new Vallavan.Basis.ProgressIndex((uint)(s + 1), FSharpValueOption<uint>.NewValueSome((uint)count))));
            }
            // Subscriptions come after every object's nodes exist, since a publisher may be
            // declared later than its subscriber, and before the flows, since Operation reads the
            // subscribers they collect.
            g.AddSubscriptions(symbols);
            // Flows run per object once all members of all objects are known, so a call into any
            // object can be resolved.
            for (var s = 0; s < count; s++)
            {
                g.AddFlows(symbols, s);
                progress?.Report(new WorkspaceCodeGraphTranslatorProgress(WorkspaceCodeGraphTranslatorProgressKind.NameResolutionTranslation, new Vallavan.Basis.ProgressIndex((uint)(s + 1), FSharpValueOption<uint>.NewValueSome((uint)count))));
            }
            return g;
        }

        /// <summary>
        /// Adds a declaration node that takes no part in flows, with a containment edge; its
        /// members key is the label, a colon and the name, the form TryFind builds for fields, keys
        /// and enum values.
        /// </summary>
        void Declaration(int symbol, int objectNode, Identifier identifier, NodeLabel label, NodeLabel edge, DeclarationReference declaration)
        {
            var n = Add(id => GraphNode.NewGeneric(id, FSharpValueOption<string>.NewValueSome(identifier.Name), label, false), objectNode, declaration);
            members.TryAdd((symbol, Key(label + ":" + identifier.Name)), n);
            Edge(objectNode, n, edge);
        }

        // The record methods that are data operations on the record's table.
        static readonly Dictionary<string, NodeLabel> recordOperations = new(StringComparer.OrdinalIgnoreCase)
        {
            ["Get"] = NodeLabel.ReadRecord, ["Find"] = NodeLabel.ReadRecord, ["FindFirst"] = NodeLabel.ReadRecord,
            ["FindLast"] = NodeLabel.ReadRecord, ["FindSet"] = NodeLabel.ReadRecord, ["Next"] = NodeLabel.ReadRecord,
            ["IsEmpty"] = NodeLabel.ReadRecord, ["Count"] = NodeLabel.ReadRecord, ["CalcFields"] = NodeLabel.ReadRecord,
            ["CalcSums"] = NodeLabel.ReadRecord, ["GetBySystemId"] = NodeLabel.ReadRecord,
            ["Insert"] = NodeLabel.InsertRecord,
            ["Modify"] = NodeLabel.ModifyRecord, ["ModifyAll"] = NodeLabel.ModifyRecord,
            ["Delete"] = NodeLabel.DeleteRecord, ["DeleteAll"] = NodeLabel.DeleteRecord,
            ["Rename"] = NodeLabel.Rename,
        };
        /// <summary>
        /// Maps a persistent data operation to its temporary-record form; Rename has none, so a
        /// rename on a temporary record keeps the persistent label.
        /// </summary>
        static readonly Dictionary<NodeLabel, NodeLabel> temporaryOperations = new()
        {
            [NodeLabel.ReadRecord] = NodeLabel.ReadTempRec, [NodeLabel.InsertRecord] = NodeLabel.InsertTempRec,
            [NodeLabel.ModifyRecord] = NodeLabel.ModifyTempRec, [NodeLabel.DeleteRecord] = NodeLabel.DeleteTempRec,
        };
        // The table triggers a data operation with trigger runs.
        static readonly Dictionary<NodeLabel, string> operationTriggers = new()
        {
            [NodeLabel.InsertRecord] = "OnInsert", [NodeLabel.ModifyRecord] = "OnModify",
            [NodeLabel.DeleteRecord] = "OnDelete", [NodeLabel.Rename] = "OnRename",
        };

        /// <summary>The table a record-typed object works on implicitly (Rec): the table itself, the
        /// extended table, or the page's or report's source table.</summary>
        static FSharpValueOption<int> ImplicitRecord(WorkspaceSymbolIndex symbols, int s)
        {
            // Pages and reports fall through to their SourceTable property, and so does a table
            // extension without Extends.
            var o = symbols.Object(s);
            if (o.ObjectType == Syntax.ObjectType.Table) return FSharpValueOption<int>.NewValueSome(s);
            // The extended table is resolved relative to the extension's own symbol.
            if (o.ObjectType == Syntax.ObjectType.TableExtension && o.Extends != null) return symbols.TryObjectSymbol(s, o.Extends.Value);
            // A page extension takes the implicit record of its base page, which in turn comes
            // from that page's SourceTable.
            if (o.ObjectType == Syntax.ObjectType.PageExtension && symbols.TryBaseObjectSymbol(s) is { IsSome: true } b) return ImplicitRecord(symbols, b.Item);
            var source = o.TryGetProperty("SourceTable");
            if (source != null && source.Value.Node is Property.ObjectReferenceProperty r) return symbols.TryObjectSymbol(s, r.Item2);
            // Without a table, calls without a receiver are never treated as data operations.
            return FSharpValueOption<int>.ValueNone;
        }

        // The subscribers of each event, by the publishing object and the event's name.
        readonly Dictionary<(int Publisher, string Event), List<int>> subscribers = new();

        /// <summary>An event subscriber runs when its event is raised: an edge from the publishing
        /// procedure to each subscriber (table events are followed from the data operations).</summary>
        void AddSubscriptions(WorkspaceSymbolIndex symbols)
        {
            // Walks every procedure of every object, looking at its event-subscriber attributes.
            for (var s = 0; s < symbols.ObjectCount; s++)
                foreach (var p in symbols.Object(s).Procedures)
                    foreach (var subscription in p.Annotations.Where(a => a.IsEventSubscriber))
                    {
                        var args = subscription.Arguments.ToList();
                        // The third attribute argument must be a string literal naming the event;
                        // other subscriptions are skipped.
                        if (args.Count < 3 || args[2] is not Expression.String eventName) continue;
                        // The publishing object comes from the attribute and is resolved relative
                        // to the subscriber's object, so subscriptions to objects outside the
                        // index are dropped.
                        if (WorkspaceSymbolIndex.SubscribedObject(subscription) is not { } publisher) continue;
                        if (symbols.TryObjectSymbol(s, publisher) is not { IsSome: true } publisherSymbol) continue;
                        // Event names are upper-cased like member keys; for example,
                        // 'OnAfterInsertEvent' on a table becomes (table symbol,
                        // ONAFTERINSERTEVENT), the form Operation looks up.
                        var key = (publisherSymbol.Item, Key(eventName.Item1));
                        if (!subscribers.TryGetValue(key, out var list)) subscribers[key] = list = new List<int>();
                        // The subscriber is the node registered first under the procedure's name.
                        list.Add(members[(s, Key(p.Name))]);
                    }
            // Only events with a member of that name in the publisher get an edge from that
            // member; table events without one are used by Operation alone.
            foreach (var ((publisher, eventName), list) in subscribers)
                if (members.TryGetValue((publisher, eventName), out var raiser))
                    foreach (var subscriber in list) Edge(raiser, subscriber, NodeLabel.TriggerEventSubscriber);
        }

        /// <summary>
        /// Gathers the names in view of each body and walks it for calls; each body gets its own
        /// scope copy, so one procedure's locals do not leak into another.
        /// </summary>
        void AddFlows(WorkspaceSymbolIndex symbols, int s)
        {
            var o = symbols.Object(s);
            // Object-level variables, looked up without regard to case, form the base of every
            // scope.
            var globals = new Dictionary<string, TypeDefinition>(StringComparer.OrdinalIgnoreCase);
            foreach (var v in o.Variables) globals[v.Name] = v.TypeDefinition;
            // The extended object, if any, lets unqualified calls reach its procedures.
            var baseSymbol = o.Extends != null ? symbols.TryObjectSymbol(s, o.Extends.Value) : FSharpValueOption<int>.ValueNone;
            var rec = ImplicitRecord(symbols, s);
            foreach (var p in o.Procedures)
            {
                // Procedures without a body produce no flows.
                if (p.Node.Item2 == null) continue;
                var scope = new Dictionary<string, TypeDefinition>(globals, StringComparer.OrdinalIgnoreCase);
                // Parameters go in before locals, so a local with a parameter's name wins; both
                // shadow globals.
                foreach (var a in p.Parameters) scope[a.Name] = a.TypeDefinition;
                foreach (var v in p.Variables) scope[v.Name] = v.TypeDefinition;
                // The flow source is the node registered first under the procedure's name, so the
                // flows of every overload start there.
                Flows(symbols, s, baseSymbol, rec, members[(s, Key(p.Name))], scope, p.Node.Item2.Value.Item2);
            }
            foreach (var t in o.Triggers)
            {
                // Triggers without a body are skipped; their scope has locals but no parameters.
                if (t.Node.Item5 == null) continue;
                var scope = new Dictionary<string, TypeDefinition>(globals, StringComparer.OrdinalIgnoreCase);
                foreach (var v in t.Variables) scope[v.Name] = v.TypeDefinition;
                Flows(symbols, s, baseSymbol, rec, members[(s, Key(t.Name))], scope, t.Node.Item5.Value.Item2);
            }
            // Field triggers see only the object's globals.
            foreach (var f in o.Fields)
                foreach (var t in f.Triggers)
                    if (t.Item5 != null)
                        Flows(symbols, s, baseSymbol, rec, members[(s, Key(f.Name + "." + t.Item2.Name))], new Dictionary<string, TypeDefinition>(globals, StringComparer.OrdinalIgnoreCase), t.Item5.Value.Item2);
        }

        void Flows(WorkspaceSymbolIndex symbols, int s, FSharpValueOption<int> baseSymbol, FSharpValueOption<int> rec, int source, Dictionary<string, TypeDefinition> scope, Statement body)
        {
            // Calls arrive in any order; Edge drops duplicates.
            foreach (var call in Calls(body))
            {
                switch (call.Item1)
                {
                    // A call of a procedure of the object itself (or of the object it extends).
                    case Expression.Identifier id:
                        // A bare name is tried first as the object's own member, then as a member
                        // of the extended object, and only then as a record method on the implicit
                        // record, so a procedure named like a record method wins.
                        if (members.TryGetValue((s, Key(id.Item.Name)), out var local)) Edge(source, local, NodeLabel.Procedure);
                        else if (baseSymbol.IsSome && members.TryGetValue((baseSymbol.Item, Key(id.Item.Name)), out var inherited)) Edge(source, inherited, NodeLabel.Procedure);
                        else if (rec.IsSome && recordOperations.TryGetValue(id.Item.Name, out var implicitOperation)) Operation(symbols, source, rec.Item, implicitOperation, call.Item2);
                        break;
                    // A call of a member of a variable: a procedure of the variable's object, or a
                    // data operation on a record's table.
                    case Expression.BinaryOp { Item2: var op, Item1: Expression.Identifier target, Item3: Expression.Identifier member } when op == BinaryOperator.Dot:
                        // Only receiver.member calls whose receiver is a plain identifier reach
                        // this case; other receivers match no case and give no edge.
                        var name = target.Item.Name;
                        FSharpValueOption<int> targetSymbol;
                        var temporary = false;
                        bool isRecord;
                        // A declared variable takes precedence over the implicit Rec and xRec
                        // names.
                        if (scope.TryGetValue(name, out var type))
                        {
                            // For an array variable, the element type decides the target.
                            if (type is TypeDefinition.TypeArray array) type = array.Item2;
                            // Variables whose type is not an object reference produce no edge.
                            if (type.TryObjectRef is not { } oref) break;
                            targetSymbol = symbols.TryObjectSymbol(s, oref.Value);
                            isRecord = type.IsEntityType_TypeDefinition;
                            // A temporary record switches the operation to its temporary form
                            // below.
                            temporary = type.IsTypeTemporaryRecord;
                        }
                        else if (string.Equals(name, "Rec", StringComparison.OrdinalIgnoreCase) || string.Equals(name, "xRec", StringComparison.OrdinalIgnoreCase))
                        {
                            // Rec and xRec both stand for the implicit record; when there is none,
                            // the check below drops the call.
                            targetSymbol = rec;
                            isRecord = true;
                        }
                        else break;
                        // An object reference that does not resolve yields no edge.
                        if (!targetSymbol.IsSome) break;
                        // A procedure of the target object wins over a record method of the same
                        // name.
                        if (members.TryGetValue((targetSymbol.Item, Key(member.Item.Name)), out var callee)) Edge(source, callee, NodeLabel.Procedure);
                        else if (isRecord && recordOperations.TryGetValue(member.Item.Name, out var operation))
                            Operation(symbols, source, targetSymbol.Item, temporary && temporaryOperations.TryGetValue(operation, out var t) ? t : operation, call.Item2);
                        else if (symbols.ObjectType(targetSymbol.Item) == Syntax.ObjectType.Codeunit && !string.Equals(member.Item.Name, "Run", StringComparison.OrdinalIgnoreCase))
                        {
                            NameResolutionErrors.Add($"{symbols.Name(s)}: {name}.{member.Item.Name} is not a procedure of codeunit {symbols.Name(targetSymbol.Item)}");
                            // Each object keeps only its first such error.
                            ObjectNameResolutionErrors.TryAdd(s, NameResolutionErrors[^1]);
                        }
                        break;
                }
            }
        }

        /// <summary>An edge from a procedure to the table it works on and, when the operation
        /// runs the table's trigger (its argument is true), to that trigger.</summary>
        void Operation(WorkspaceSymbolIndex symbols, int source, int table, NodeLabel operation, Expression arguments)
        {
            // A table without an object node gets no edge at all.
            if (!objectNodes.TryGetValue(table, out var tableNode)) return;
            Edge(source, tableNode, operation);
            // The table's events of the operation run their subscribers, trigger or not.
            var persistent = temporaryOperations.Where(t => t.Value == operation).Select(t => t.Key).DefaultIfEmpty(operation).First();
            if (operationTriggers.TryGetValue(persistent, out var tableTrigger))
                foreach (var moment in new[] { "OnBefore", "OnAfter" })
                    if (subscribers.TryGetValue((table, Key(moment + tableTrigger.Substring(2) + "Event")), out var list))
                        foreach (var subscriber in list) Edge(source, subscriber, NodeLabel.TriggerEventSubscriber);
            // The trigger edge uses the operation as given, so temporary operations never reach
            // the table trigger; it also needs a literal true as first argument, so Insert(true)
            // reaches OnInsert while Insert() or Insert with a variable argument does not.
            if (operationTriggers.TryGetValue(operation, out var trigger)
                && Vallavan.Syntax.Extensions.ArgumentExpressions(arguments).FirstOrDefault() is Expression.Boolean b && b.Item.Item1
                && members.TryGetValue((table, Key(trigger)), out var triggerNode))
                Edge(source, triggerNode, NodeLabel.Procedure);
        }

        // The calls in a body, found by walking its statements and expressions (the cases' items).
        static readonly ConcurrentDictionary<Type, PropertyInfo[]> items = new();
        /// <summary>
        /// The node kinds the walk descends into; values of any other type are not searched.
        /// </summary>
        static bool IsCode(object value) => value is Expression or Statement or Case or CaseElse or ConditionExpression;

        /// <summary>
        /// Iterative depth-first walk with an explicit stack, so deep nesting does not grow the
        /// call stack; calls nested in arguments are found because a call is expanded like any
        /// other node.
        /// </summary>
        internal static IEnumerable<Expression.Call> Calls(object root)
        {
            var stack = new Stack<object>();
            stack.Push(root);
            while (stack.Count > 0)
            {
                var node = stack.Pop();
                // The order follows the stack, so calls come out last-pushed first rather than in
                // source order.
                if (node is Expression.Call call) yield return call;
                // Reflection over the public, non-indexed properties named Item, or Item followed
                // by one digit (Item1 to Item9), the field names of F# union cases; the list per
                // type is cached in a static ConcurrentDictionary that every build shares.
                var properties = items.GetOrAdd(node.GetType(), t => t.GetProperties(BindingFlags.Public | BindingFlags.Instance)
                    .Where(p => p.GetIndexParameters().Length == 0 && (p.Name == "Item" || p.Name.StartsWith("Item", StringComparison.Ordinal) && p.Name.Length == 5 && char.IsDigit(p.Name[4])))
                    .ToArray());
                foreach (var p in properties)
                    Push(stack, p.GetValue(node));
            }
        }

        /// <summary>
        /// Decides which part of a field value is walked: code nodes directly, tuples, F# lists and
        /// options element by element; anything else is dropped.
        /// </summary>
        static void Push(Stack<object> stack, object value)
        {
            switch (value)
            {
                // Null also covers an F# option's None.
                case null: return;
                case var v when IsCode(v): stack.Push(v); return;
                case ITuple tuple:
                    for (var i = 0; i < tuple.Length; i++) Push(stack, tuple[i]);
                    return;
                // Strings hold no code; returning here keeps them out of the enumerable case.
                case string: return;
                // Only F# lists are enumerated; other enumerables are not walked.
                case IEnumerable list when value.GetType().IsGenericType && value.GetType().GetGenericTypeDefinition() == typeof(FSharpList<>):
                    foreach (var item in list) Push(stack, item);
                    return;
            }
            var type = value.GetType();
            // A Some is unwrapped by reading its Value property through reflection, since the
            // element type is not known here.
            if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(FSharpOption<>))
                Push(stack, type.GetProperty("Value").GetValue(value));
        }

        /// <summary>The node of a declaration: an object, or a procedure, trigger or field trigger in
        /// one (a procedure or object trigger by its place, so an overload is its own).</summary>
        public int? TryFind(DeclarationReference declaration, WorkspaceSymbolIndex symbols)
        {
            // Falls back from the declaration's place, to its name, to its object's node.
            switch (declaration)
            {
                case DeclarationReference.ObjectReference o:
                    // Objects resolve without the context of a referring object.
                    return symbols.TryContextFreeObjectSymbol(o.Item) is { IsSome: true } s && objectNodes.TryGetValue(s.Item, out var n) ? n : null;
                case DeclarationReference.ExternalReference e:
                    if (symbols.TryContextFreeObjectSymbol(e.Item1) is not { IsSome: true } os) return null;
                    // A procedure or object trigger is the node at its place in the object (an overload its own).
                    var place = e.Item2 switch
                    {
                        DeclarationReference.ProcedureDeclarationReference p => Link.PlaceIndex(symbols, e.Item1, "Procedure", p.Item3),
                        DeclarationReference.TriggerDeclarationReference t => Link.PlaceIndex(symbols, e.Item1, "Trigger", t.Item),
                        _ => -1,
                    };
                    // The place key finds the exact overload; when it is missing, the name lookup
                    // below gives the first declaration of that name.
                    if (place >= 0 && DeclarationNodes.TryGetValue((os.Item, place), out var declared)) return declared;
                    // Fields, keys and enum values are looked up under the labelled keys that
                    // Declaration stored, which exist only in a full build.
                    string name = e.Item2 switch
                    {
                        DeclarationReference.ProcedureDeclarationReference p => p.Item3.Name,
                        DeclarationReference.TriggerDeclarationReference t => t.Item.Name,
                        DeclarationReference.FieldDeclarationReference f => NodeLabel.FieldNode + ":" + f.Item.Identifier.Name,
                        DeclarationReference.KeyDeclarationReference k => NodeLabel.KeyNode + ":" + k.Item.Name,
                        DeclarationReference.EnumValueDeclarationReference v => NodeLabel.EnumValueNode + ":" + v.Item.Name,
                        _ => null,
                    };
                    if (name != null && members.TryGetValue((os.Item, Key(name)), out var m)) return m;
                    // A member that resolves to nothing gives the node of its object, so a field
                    // reference in a procedural build lands on the object; field triggers share
                    // their field's reference and are never returned here.
                    return objectNodes.TryGetValue(os.Item, out var objectNode) ? objectNode : null;
                default:
                    return null;
            }
        }

        /// <summary>A node with the nodes that contain it, from its module down.</summary>
        public GraphNodePath PathOf(int node)
        {
            // Follows parent links up to a module, whose parent is -1, then reverses; a procedure,
            // for example, gives module, object, procedure.
            var path = new List<GraphNode>();
            for (var n = node; n >= 0; n = Nodes[n].Parent) path.Add(Nodes[n].Node);
            path.Reverse();
            return new GraphNodePath(path.ToImmutableArray());
        }

        /// <summary>
        /// Edges between a node and its parent or its children are containment and are skipped, so
        /// forwards an object node has no neighbours, while backwards it yields the procedures that
        /// operate on it as a table.
        /// </summary>
        internal IEnumerable<int> Next(int node, Vallavan.License.FlowDirection direction)
        {
            // Containment (module to object to declaration) is not a flow; calls and data operations are.
            if (IsBackward(direction))
                return In[node].Where(e => Nodes[node].Parent != e.Source).Select(e => e.Source);
            return Out[node].Where(e => Nodes[e.Target].Parent != node).Select(e => e.Target);
        }

        /// <summary>Inbound, backward and inward flows go from callee to caller; the others from
        /// caller to callee.</summary>
        static bool IsBackward(Vallavan.License.FlowDirection direction) =>
            direction is Vallavan.License.FlowDirection.Inbound or Vallavan.License.FlowDirection.Backward or Vallavan.License.FlowDirection.Inward;

        /// <summary>
        /// Yields just the given direction; Search loops over it as a list of directions.
        /// </summary>
        static IEnumerable<Vallavan.License.FlowDirection> Directions(Vallavan.License.FlowDirection direction) => new[] { direction };

        /// <summary>The nodes a flow reaches from a node (breadth first, the node itself left out).</summary>
        public IEnumerable<int> Reachable(int origin, Vallavan.License.FlowDirection direction, int maxResults) =>
            Search(origin, direction, maxResults, int.MaxValue).OfType<GraphSearchStep.Traversal>()
                .Select(t => IsBackward(direction) ? t.sourceNode : t.targetNode).Take(maxResults);

        /// <summary>The breadth-first search from a node: each edge to a node not yet seen, and the
        /// nodes left unexpanded at the depth limit.</summary>
        public IEnumerable<GraphSearchStep> Search(int origin, Vallavan.License.FlowDirection direction, int maxResults, int maxDepth)
        {
            // The origin counts as seen, so it is never reported, and each node is reported at
            // most once, at the depth where it was first reached.
            var seen = new HashSet<int> { origin };
            var frontier = new List<int> { origin };
            var found = 0;
            // Depth is the number of edges from the origin to the nodes of the current frontier.
            for (var depth = 0; frontier.Count > 0; depth++)
            {
                // At the limit the frontier is not expanded, and only its nodes that still have
                // unseen neighbours are reported; with maxDepth 1, depth 0 expands the origin and
                // depth 1 reports the frontier.
                if (depth >= maxDepth)
                {
                    foreach (var n in frontier)
                        if (Directions(direction).Any(d => Next(n, d).Any(m => !seen.Contains(m))))
                            yield return GraphSearchStep.NewFrontierNode(n, depth);
                    yield break;
                }
                var next = new List<int>();
                foreach (var n in frontier)
                    foreach (var d in Directions(direction))
                        foreach (var m in Next(n, d))
                            if (seen.Add(m))
                            {
                                // A backward step is reported as (newly reached node, frontier
                                // node), so source and target always read in the forward direction
                                // of the edge.
                                yield return IsBackward(d) ? GraphSearchStep.NewTraversal(m, n, depth + 1) : GraphSearchStep.NewTraversal(n, m, depth + 1);
                                next.Add(m);
                                // The limit is checked after the step is yielded, so the step that
                                // reaches it is included.
                                if (++found >= maxResults) yield break;
                            }
                // The nodes first reached at this depth form the next frontier.
                frontier = next;
            }
        }

        /// <summary>The nodes of a shortest forward flow from source to target, both included;
        /// empty when the target is not reached.</summary>
        public IEnumerable<int> ShortestPath(int source, int target)
        {
            // Each reached node maps to the node it was reached from; -1 marks the source and
            // stops the walk back.
            var previous = new Dictionary<int, int> { [source] = -1 };
            var queue = new Queue<int>();
            queue.Enqueue(source);
            // Stops as soon as the target is discovered; when source equals target the loop never
            // runs and the path is just the source.
            while (queue.Count > 0 && !previous.ContainsKey(target))
            {
                var n = queue.Dequeue();
                foreach (var m in Next(n, Vallavan.License.FlowDirection.Forward))
                    if (previous.TryAdd(m, n)) queue.Enqueue(m);
            }
            if (!previous.ContainsKey(target)) return Enumerable.Empty<int>();
            var path = new List<int>();
            // Walks predecessors back; for example, previous {3:-1, 7:3, 9:7} with target 9 gives
            // 9, 7, 3, reversed to 3, 7, 9.
            for (var n = target; n >= 0; n = previous[n]) path.Add(n);
            path.Reverse();
            return path;
        }
    }
}
