using System.Threading.Channels;
using Microsoft.FSharp.Control;
using Microsoft.FSharp.Core;
using Vallavan.Graph;
using Vallavan.Graph.Server;
using Vallavan.Index.Symbol;
using Vallavan.License;
using Vallavan.Semantics;
using Vallavan.Syntax;
using Vallavan.Workspace;

namespace Vallavan.Language.Tests;

/// <summary>A small workspace whose procedures call each other and write a table.</summary>
public sealed class FlowWorkspace : IDisposable
{
    /// <summary>
    /// A fixed id, so tests can build qualified object references with Guid.Parse.
    /// </summary>
    public const string AppId = "8b1f3c2a-6d4e-4f70-9a15-3c2e7d9b0a44";
    /// <summary>
    /// The "N" format has no hyphens; every fixture gets a folder of its own.
    /// </summary>
    public string Root { get; } = Path.Combine(Path.GetTempPath(), "vallavan-graph-" + Guid.NewGuid().ToString("N"));

    public FlowWorkspace()
    {
        Directory.CreateDirectory(Root);
        File.WriteAllText(Path.Combine(Root, "app.json"), "{ \"id\": \"" + AppId + "\", \"name\": \"Flow App\", \"publisher\": \"Demo\", \"version\": \"1.0.0.0\" }");
        File.WriteAllText(Path.Combine(Root, "Order.Table.al"),
            "table 50200 \"Flow Order\"\n{\n    fields\n    {\n        field(1; \"No.\"; Code[20]) { }\n    }\n" +
            "    trigger OnInsert()\n    begin\n    end;\n}\n");
        // CreateOrder calls Check, raises OnBeforeCreate and inserts with Insert(true), which runs
        // the table's OnInsert trigger.
        File.WriteAllText(Path.Combine(Root, "OrderMgt.Codeunit.al"),
            "codeunit 50201 \"Flow Order Mgt.\"\n{\n" +
            "    procedure CreateOrder(No: Code[20])\n    var\n        FlowOrder: Record \"Flow Order\";\n    begin\n" +
            "        Check(No);\n        OnBeforeCreate(No);\n        FlowOrder.\"No.\" := No;\n        FlowOrder.Insert(true);\n    end;\n\n" +
            "    [IntegrationEvent(false, false)]\n    local procedure OnBeforeCreate(No: Code[20])\n    begin\n    end;\n\n" +
            "    local procedure Check(No: Code[20])\n    begin\n        if No = '' then\n            Error('No number');\n    end;\n}\n");
        // Archive is not declared in "Flow Order Mgt.", so this call must end up among the name
        // resolution errors.
        File.WriteAllText(Path.Combine(Root, "OrderApi.Codeunit.al"),
            "codeunit 50202 \"Flow Order Api\"\n{\n" +
            "    var\n        OrderMgt: Codeunit \"Flow Order Mgt.\";\n\n" +
            "    procedure Post(No: Code[20])\n    begin\n        OrderMgt.CreateOrder(No);\n        OrderMgt.Archive(No);\n    end;\n}\n");
        File.WriteAllText(Path.Combine(Root, "Subscribers.Codeunit.al"),
            "codeunit 50204 \"Flow Subscribers\"\n{\n" +
            "    [EventSubscriber(ObjectType::Codeunit, Codeunit::\"Flow Order Mgt.\", 'OnBeforeCreate', '', false, false)]\n" +
            "    local procedure LogCreate(No: Code[20])\n    begin\n    end;\n\n" +
            "    [EventSubscriber(ObjectType::Table, Database::\"Flow Order\", 'OnAfterInsertEvent', '', false, false)]\n" +
            "    local procedure NotifyInserted(var Rec: Record \"Flow Order\")\n    begin\n    end;\n}\n");
        // The closing parenthesis is missing, so this file must end up among the syntax
        // translation errors.
        File.WriteAllText(Path.Combine(Root, "Broken.Codeunit.al"), "codeunit 50203 \"Flow Broken\"\n{\n    procedure Run(Value: Integer\n    begin\n    end;\n}\n");
    }

    public void Dispose() => Directory.Delete(Root, true);
}

/// <summary>The code graph built from the symbol index, started as the app starts it: an
/// adaptive service under the supervisor, with the procedural service for procedural detail.</summary>
public class CodeGraphTests : IClassFixture<FlowWorkspace>
{
    readonly WorkspaceSymbolIndex index;

    public CodeGraphTests(FlowWorkspace workspace) { index = WorkspaceSymbolIndex.LoadFolder(workspace.Root); }

    /// <summary>
    /// Single throws if the codeunit has no procedure of that name, or more than one.
    /// </summary>
    DeclarationReference Procedure(string codeunit, string name)
    {
        var symbol = index.TryContextFreeObjectSymbol(new QualifiedObjectReference(Guid.Parse(FlowWorkspace.AppId), ObjectReference.Of(ObjectType.Codeunit, codeunit))).Item;
        var qoref = index.Dereference(symbol);
        var procedure = index.Object(symbol).Procedures.Single(p => p.Name == name);
        return DeclarationReference.NewExternalReference(qoref, DeclarationReference.NewProcedureDeclarationReference(procedure.Node.Item1));
    }

    /// <summary>
    /// Blocks until the writer completes the channel; a channel that is never completed hangs the
    /// test.
    /// </summary>
    static List<T> Read<T>(ChannelReader<T> reader) => reader.ReadAllAsync().ToBlockingEnumerable().ToList();
    static T Run<T>(FSharpAsync<T> computation) => FSharpAsync.RunSynchronously(computation, null, null);

    (ICodeGraphService service, List<CodeGraphServiceSupervisorEvent> events) Start(FSharpFunc<CodeGraphServiceId, ICodeGraphService> runtime = null)
    {
        // The handler is added before Supervise and StartAsync, so the first Activating event is
        // not missed.
        var supervisor = new CodeGraphServiceSupervisor(null);
        var events = new List<CodeGraphServiceSupervisorEvent>();
        // The lock guards the list in case events are raised from several threads.
        supervisor.ServiceChanged += (_, e) => { lock (events) events.Add(e); };
        var procedural = FuncConvert.FromFunc<CodeGraphServiceId, ICodeGraphService>(id => ProceduralGraphServer.New(new ProceduralGraphServerOptions(index, null), FSharpOption<CodeGraphServiceId>.Some(id)));
        // By default the full graph's factory throws, so any switch to full detail fails the test.
        runtime ??= FuncConvert.FromFunc<CodeGraphServiceId, ICodeGraphService>(_ => throw new InvalidOperationException("the full graph is not asked for"));
        var service = AdaptiveGraphService.New(CodeGraphServiceId.NewCodeGraphServiceId(Ulid.NewUlid()), runtime, procedural);
        supervisor.Supervise(service);
        Run(service.StartAsync(CodeGraphDetail.Procedural, null));
        return (service, events);
    }

    [Fact]
    public void TheProceduralGraphFollowsCallsAndDataOperations()
    {
        var (service, events) = Start();
        Assert.True(service.Status.IsActive);
        Assert.Equal(new[] { CodeGraphStatus.Activating, CodeGraphStatus.Active }, events.Select(e => e.Event.Status));
        Assert.All(events, e => Assert.Equal(service.Id, e.ServiceId));

        var post = service.NodeFromDeclaration(Procedure("Flow Order Api", "Post"), index).Item;
        var create = service.NodeFromDeclaration(Procedure("Flow Order Mgt.", "CreateOrder"), index).Item;
        var check = service.NodeFromDeclaration(Procedure("Flow Order Mgt.", "Check"), index).Item;
        string Name(int node) => Read(service.ContextualizeNodesAsync(DataStream<int>.OfSingle(node), null)).Single().Node switch
        {
            GraphNode.Object o => o.name,
            GraphNode.Generic g => g.name.Item,
            var n => n.ToString(),
        };

        // Forward from Post: the procedure it calls through a codeunit variable, the local calls
        // from there, the event raised and its subscriber, the table written, its OnInsert trigger
        // (Insert(true) runs it) and the subscriber of its OnAfterInsertEvent.
        var reached = Read(Run(service.FindNodesAsync(post, FlowDirection.Forward, CodeGraphDetail.Procedural, null, null))).Select(Name).ToList();
        // Both sides are sorted because the traversal order is not part of what is checked.
        Assert.Equal(new[] { "CreateOrder", "Check", "OnBeforeCreate", "LogCreate", "Flow Order", "OnInsert", "NotifyInserted" }.OrderBy(n => n), reached.OrderBy(n => n));
        // Backward from Check: who calls it, and who calls them.
        var callers = Read(Run(service.FindNodesAsync(check, FlowDirection.Backward, CodeGraphDetail.Procedural, null, null))).Select(Name);
        Assert.Equal(new[] { "CreateOrder", "Post" }, callers.OrderBy(n => n));

        var path = Read(Run(service.FindShortestPathAsync(post, check, CodeGraphDetail.Procedural, null)));
        Assert.Equal(new[] { post, create, check }, path);
        // Calls are followed in their direction only: nothing leads from Check back to Post, so
        // the path is empty.
        Assert.Empty(Read(Run(service.FindShortestPathAsync(check, post, CodeGraphDetail.Procedural, null))));

        // A node sits in its object and module, and turns back into its declaration.
        var context = Read(service.ContextualizeNodesAsync(DataStream<int>.OfSingle(check), null)).Single();
        Assert.Collection(context.Nodes,
            n => Assert.Equal(Guid.Parse(FlowWorkspace.AppId), Assert.IsType<GraphNode.Module>(n).moduleId),
            n => Assert.Equal("Flow Order Mgt.", Assert.IsType<GraphNode.Object>(n).name),
            n => Assert.Equal("Check", Assert.IsType<GraphNode.Generic>(n).name.Item));
        Assert.Equal(Procedure("Flow Order Mgt.", "Check"), service.DeclarationOfNode(check, index).Value);

        // What could not be translated: the broken file, and the call of a procedure the
        // codeunit does not have.
        Assert.Contains(service.GraphIndex.Value.SyntaxTranslationErrors, e => e.Contains("Broken.Codeunit.al"));
        Assert.Contains(service.GraphIndex.Value.NameResolutionTranslationErrors, e => e.Contains("OrderMgt.Archive"));
        // The procedural service gives an error result for SPARQL rather than throwing.
        Assert.True(Run(service.ExecuteSparqlAsync("SELECT * WHERE { ?s ?p ?o }", SparqlResultFormat.Json, null)).IsError);
    }

    [Fact]
    public void ASearchStopsAtItsDepthAndStoppingTheServiceShutsItDown()
    {
        // The full graph's service is the procedural one here (the graph server is not at hand):
        // what is watched is the switch from one service to the other.
        var runtimeServices = new List<ICodeGraphService>();
        // The factory records each service it builds, so the test can check that the switch asked
        // for exactly one.
        var (service, events) = Start(FuncConvert.FromFunc<CodeGraphServiceId, ICodeGraphService>(id =>
        {
            var s = ProceduralGraphServer.New(new ProceduralGraphServerOptions(index, null), FSharpOption<CodeGraphServiceId>.Some(id));
            runtimeServices.Add(s);
            return s;
        }));
        Run(service.StartAsync(CodeGraphDetail.Full, null));
        // The procedural service was stopped unseen: the watchers saw a second start.
        Assert.Equal(new[] { CodeGraphStatus.Activating, CodeGraphStatus.Active, CodeGraphStatus.Activating, CodeGraphStatus.Active }, events.Select(e => e.Event.Status));
        Assert.Single(runtimeServices);
        var post = service.NodeFromDeclaration(Procedure("Flow Order Api", "Post"), index).Item;
        // A depth of 1 keeps only Post's own edges.
        var steps = Read(service.FindGraphAsync(post, FlowDirection.Forward, null, FSharpOption<int>.Some(1), null));
        var traversal = Assert.IsType<GraphSearchStep.Traversal>(steps[0]);
        Assert.Equal(post, traversal.sourceNode);
        // CreateOrder has callees beyond the depth: it is left as a frontier node.
        Assert.Equal(traversal.targetNode, Assert.IsType<GraphSearchStep.FrontierNode>(Assert.Single(steps.Skip(1))).node);

        Run(service.StopAsync(null));
        Assert.True(events.Last().Event.Status.IsShutdown);
        // After the stop, the call throws as soon as it is made, not when its channel is read.
        Assert.Throws<InvalidOperationException>(() => service.FindGraphAsync(post, FlowDirection.Forward, null, null, null));
    }
}

/// <summary>The code graph as RDF triples, as the graph server is given it.</summary>
public class RdfGraphTests : IClassFixture<FlowWorkspace>
{
    readonly WorkspaceSymbolIndex index;

    public RdfGraphTests(FlowWorkspace workspace) { index = WorkspaceSymbolIndex.LoadFolder(workspace.Root); }

    [Fact]
    public void TheFullGraphsTriplesHoldDeclarationsCallsAndDataOperations()
    {
        var text = new StringWriter();
        var (nodes, edges) = Vallavan.Graph.Rdf.RdfGraphWriter.WriteNTriples(index, CodeGraphDetail.Full, text);
        var lines = text.ToString().Split('\n', StringSplitOptions.RemoveEmptyEntries);
        // Single fails if two nodes share the name. The subject is the line's first
        // space-separated token.
        string NodeNamed(string name) => lines.Single(l => l.Contains("<urn:vallavan:al#name> \"" + name + "\" .")).Split(' ')[0];

        // Full detail keeps the table's field, typed and named.
        var field = NodeNamed("No.");
        Assert.Contains($"{field} <http://www.w3.org/1999/02/22-rdf-syntax-ns#type> <urn:vallavan:al#FieldNode> .", lines);
        var table = NodeNamed("Flow Order");
        Assert.Contains($"{table} <urn:vallavan:al#contains> {field} .", lines);
        Assert.Contains($"{table} <urn:vallavan:al#objectId> \"50200\"^^<http://www.w3.org/2001/XMLSchema#integer> .", lines);
        // The call, and the insert as an edge and as a statement with its certainty.
        var create = NodeNamed("CreateOrder");
        Assert.Contains($"{NodeNamed("Post")} <urn:vallavan:al#calls> {create} .", lines);
        Assert.Contains($"{create} <urn:vallavan:al#inserts> {table} .", lines);
        // The insert is also reified as a statement; its subject is what carries the certainty.
        var statement = lines.Single(l => l.EndsWith($"<http://www.w3.org/1999/02/22-rdf-syntax-ns#predicate> <urn:vallavan:al#inserts> .")).Split(' ')[0];
        Assert.Contains($"{statement} <urn:vallavan:al#certainty> \"True\" .", lines);
        Assert.True(nodes > 0 && edges > 0);
    }
}

/// <summary>A query template's variables replaced by the values its parameters bind.</summary>
public class SparqlTemplateTests
{
    [Fact]
    public void BoundVariablesBecomeTermsOfTheirKind()
    {
        // Only the bound variables are replaced: ?name but not ?nameLength, and ?n stays as it is.
        var query = "SELECT ?n WHERE { ?n a ?label . ?n al:name ?name . ?n ?edge ?target . FILTER(?nameLength > ?min) }";
        var bindings = new[]
        {
            new Vallavan.Graph.Sparql.TypedVariableBinding("label", NodeLabel.ProcedureNode),
            new Vallavan.Graph.Sparql.TypedVariableBinding("edge", Vallavan.Graph.Rdf.EdgeLabel.calls),
            new Vallavan.Graph.Sparql.TypedVariableBinding("target", 42),
            new Vallavan.Graph.Sparql.TypedVariableBinding("name", "Say \"hi\""),
            new Vallavan.Graph.Sparql.TypedVariableBinding("min", 3L),
        };
        // ?nameLength is another variable than ?name and stays; so does the unbound ?n.
        Assert.Equal(
            "SELECT ?n WHERE { ?n a al:ProcedureNode . ?n al:name \"Say \\\"hi\\\"\" . ?n al:calls aln:42 . FILTER(?nameLength > \"3\"^^<http://www.w3.org/2001/XMLSchema#integer>) }",
            Vallavan.Graph.Sparql.SparqlMetadata.replaceVariables(bindings, query));

        // A prefixed xsd name parses to its type; an IRI outside xsd is an error.
        Assert.Equal("integer", Vallavan.Graph.Services.XsType.StandardName(Vallavan.Graph.Sparql.SparqlXsdUtil.parseTypeIri("xsd:integer").ResultValue));
        Assert.True(Vallavan.Graph.Sparql.SparqlXsdUtil.parseTypeIri("urn:other#type").IsError);
    }
}
