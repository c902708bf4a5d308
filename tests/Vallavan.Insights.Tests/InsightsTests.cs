using System.Collections.Frozen;
using Microsoft.FSharp.Control;
using Microsoft.FSharp.Core;
using Vallavan.Graph;
using Vallavan.Graph.Server;
using Vallavan.Index.Symbol;
using Vallavan.Semantics;
using Vallavan.Services.WorkspaceQuery;
using Vallavan.Syntax;
using Vallavan.Workspace;

namespace Vallavan.Insights.Tests;

/// <summary>A small workspace: an order codeunit that writes a table and raises an event, and
/// procedures that call themselves or each other.</summary>
public sealed class InsightsWorkspace : IDisposable
{
    public const string AppId = "5d0c7e21-3b9a-4c6f-8e12-7a4b9c0d1e55";
    public string Root { get; } = Path.Combine(Path.GetTempPath(), "vallavan-insights-" + Guid.NewGuid().ToString("N"));

    public InsightsWorkspace()
    {
        Directory.CreateDirectory(Root);
        File.WriteAllText(Path.Combine(Root, "app.json"), "{ \"id\": \"" + AppId + "\", \"name\": \"Insights App\", \"publisher\": \"Demo\", \"version\": \"1.0.0.0\" }");
        File.WriteAllText(Path.Combine(Root, "Order.Table.al"),
            "table 50300 \"Ins Order\"\n{\n    fields\n    {\n        field(1; \"No.\"; Code[20]) { }\n    }\n}\n");
        File.WriteAllText(Path.Combine(Root, "OrderMgt.Codeunit.al"),
            "codeunit 50301 \"Ins Order Mgt.\"\n{\n" +
            "    procedure CreateOrder(No: Code[20])\n    begin\n        Store(No);\n        OnAfterCreate(No);\n    end;\n\n" +
            "    local procedure Store(No: Code[20])\n    var\n        InsOrder: Record \"Ins Order\";\n    begin\n" +
            "        InsOrder.\"No.\" := No;\n        InsOrder.Insert();\n    end;\n\n" +
            "    [IntegrationEvent(false, false)]\n    local procedure OnAfterCreate(No: Code[20])\n    begin\n    end;\n\n" +
            "    procedure Countdown(N: Integer)\n    begin\n        if N > 0 then\n            Countdown(N - 1);\n    end;\n\n" +
            "    procedure Ping(N: Integer)\n    begin\n        Pong(N);\n    end;\n\n" +
            "    procedure Pong(N: Integer)\n    begin\n        if N > 0 then\n            Ping(N - 1);\n    end;\n}\n");
        File.WriteAllText(Path.Combine(Root, "Log.Codeunit.al"),
            "codeunit 50302 \"Ins Log\"\n{\n" +
            "    [EventSubscriber(ObjectType::Codeunit, Codeunit::\"Ins Order Mgt.\", 'OnAfterCreate', '', false, false)]\n" +
            "    local procedure LogCreate(No: Code[20])\n    begin\n    end;\n}\n");
        File.WriteAllText(Path.Combine(Root, "Overloads.Codeunit.al"),
            "codeunit 50303 \"Ins Overloads\"\n{\n    procedure Post(N: Integer)\n    begin\n    end;\n\n    procedure Post(T: Text)\n    begin\n    end;\n}\n");
    }

    public void Dispose() => Directory.Delete(Root, true);
}

/// <summary>The insights and the cycles the palette and the static analysis view models ask the
/// code graph for, over the procedural graph the app starts.</summary>
public class InsightsTests : IClassFixture<InsightsWorkspace>
{
    readonly WorkspaceSymbolIndex index;
    readonly ICodeGraphService service;
    readonly WorkspaceCodeGraphIndex graphIndex;
    readonly int mgt;

    public InsightsTests(InsightsWorkspace workspace)
    {
        index = WorkspaceSymbolIndex.LoadFolder(workspace.Root);
        service = ProceduralGraphServer.New(new ProceduralGraphServerOptions(index, null), null);
        FSharpAsync.RunSynchronously(service.StartAsync(CodeGraphDetail.Procedural, null), null, null);
        graphIndex = service.GraphIndex.Value;
        mgt = Symbol(ObjectType.Codeunit, "Ins Order Mgt.");
    }

    int Symbol(ObjectType type, string name) =>
        index.TryContextFreeObjectSymbol(new QualifiedObjectReference(Guid.Parse(InsightsWorkspace.AppId), ObjectReference.Of(type, name))).Item;

    /// <summary>The key the palette knows a procedure's insights by: its object and its place.</summary>
    (int, int) Key(string procedure) => (mgt, index.Object(mgt).Procedures.ToList().FindIndex(p => p.Name == procedure));

    int Node(string procedure) => InsightsQuery.tryDeclarationNodes(graphIndex, Key(procedure)).Value.Item2;

    DeclarationReference Procedure(string name) =>
        DeclarationReference.NewExternalReference(index.Dereference(mgt), DeclarationReference.NewProcedureDeclarationReference(index.Object(mgt).Procedures.Single(p => p.Name == name).Node.Item1));

    [Fact]
    public void AnObjectsInsightsFollowItsDeclarationsFlows()
    {
        Assert.Equal(graphIndex.ObjectIndex[mgt], InsightsQuery.tryDeclarationNodes(graphIndex, Key("CreateOrder")).Value.Item1);
        var results = FSharpAsync.RunSynchronously(InsightsQuery.findAsync(
            new InsightsQueryOptions(service, graphIndex, mgt, FrozenSet<int>.Empty, CancellationToken.None, null)), null, null);

        // CreateOrder inserts into the table through Store, at Store's node; Store itself too.
        var table = Symbol(ObjectType.Table, "Ins Order");
        var rimd = results.OfType<StaticAnalysisResult.Rimd>().Select(r => r.Item).ToList();
        Assert.Contains(rimd, r => r.DeclarationNode == Node("CreateOrder") && r.Node == Node("Store") && r.DiscoveryObjectSymbol == table && r.DiscoveryType.Equals(NodeLabel.InsertRecord));
        Assert.Contains(rimd, r => r.DeclarationNode == Node("Store"));
        Assert.DoesNotContain(rimd, r => r.DeclarationNode == Node("Countdown") || r.DeclarationNode == Node("OnAfterCreate"));

        // The event raised with a subscriber: CreateOrder's flow reaches the publisher.
        var events = results.OfType<StaticAnalysisResult.EventPublisher>().Select(r => r.Item).ToList();
        Assert.Contains(events, r => r.DeclarationNode == Node("CreateOrder") && r.Node == Node("OnAfterCreate"));
        Assert.DoesNotContain(events, r => r.DeclarationNode == Node("Store"));

        // Results name their declaration: the key the declaration's analysis view is found by.
        var create = results.First(r => r.Declaration.Equals(Procedure("CreateOrder")));
        Assert.Equal(new NavigationKey(index.Dereference(mgt), "Procedure") { LocalKey = Key("CreateOrder").Item2, Label = "CreateOrder" }, create.NavigationKey(index));
        // The object page prepares the procedure's row under its link's key, and groups the row's
        // data operations by operation: the insight reaches that row as an Insert.
        var row = Link.NewProcedureLink(Procedure("CreateOrder").Localize.TryGetIdentifier.Value, FSharpValueOption<Identifier>.ValueNone, CodeUsageFlags.None).Globalize(index.Dereference(mgt));
        Assert.Contains(results.OfType<StaticAnalysisResult.Rimd>(), r => r.NavigationKey(index).Equals(row.NavigationKey(index).Item)
            && NodeLabelClassificationExtensions.TryRimd(r.Item.DiscoveryType).Item.Equals(RimdPlus.Insert));
        Assert.Equal(StaticAnalysisResult.Tags.Rimd, rimd.Count > 0 ? results.First(r => r is StaticAnalysisResult.Rimd).Tag : -1);
    }

    [Fact]
    public void AnOverloadsRowIsItsOwnNode()
    {
        var overloads = Symbol(ObjectType.Codeunit, "Ins Overloads");
        var procedures = index.Object(overloads).Procedures.ToList();
        for (var k = 0; k < procedures.Count; k++)
        {
            // The key the object page prepares the overload's analysis row under (its link's).
            var row = Link.NewProcedureLink(procedures[k].Identifier, FSharpValueOption<Identifier>.ValueNone, CodeUsageFlags.None).Globalize(index.Dereference(overloads));
            Assert.Equal(InsightsQuery.tryDeclarationNodes(graphIndex, (overloads, k)).Value.Item2, CodeGraphServiceExtensions.TryGetNodeId(service, row.NavigationKey(index).Item, index).Value);
        }
    }

    [Fact]
    public void TheRimdInvocationSitesAreThePlacesThatOperateOnTheTable()
    {
        var table = Symbol(ObjectType.Table, "Ins Order");
        var sites = FSharpAsync.RunSynchronously(InsightsQuery.findRimdingAsync(graphIndex, Node("CreateOrder"), table), null, null);
        var site = Assert.Single(sites);
        Assert.Equal(Node("Store"), site.Node);
        Assert.Equal(NodeLabel.InsertRecord, site.DispatchType);
        // Another table (here the codeunit itself) is operated on nowhere.
        Assert.Empty(FSharpAsync.RunSynchronously(InsightsQuery.findRimdingAsync(graphIndex, Node("CreateOrder"), mgt), null, null));
    }

    [Fact]
    public void CyclesAreTheShortestWayBackToTheDeclaration()
    {
        var self = CycleQuery.tryKnown(graphIndex, Key("Countdown"));
        Assert.Equal(new[] { Node("Countdown") }, self.Item.Value);
        var mutual = CycleQuery.tryKnown(graphIndex, Key("Ping"));
        Assert.Equal(new[] { Node("Ping"), Node("Pong") }, mutual.Item.Value);
        // Known to reach no cycle, and unknown for a key the graph does not hold.
        var none = CycleQuery.tryKnown(graphIndex, Key("CreateOrder"));
        Assert.True(none.IsSome);
        Assert.Null(none.Item);
        Assert.True(CycleQuery.tryKnown(graphIndex, (mgt, 99)).IsNone);
    }

    [Fact]
    public async Task ASelfCallIsFoundAtItsLine()
    {
        var link = await CycleQuery.tryFindSelfCallAsync(index, Procedure("Countdown"), null).Invoke(CancellationToken.None);
        var info = Assert.IsType<Link.ExternalReferenceLink>(link.Value).Item;
        Assert.Equal(index.Dereference(mgt), info.Object);
        Assert.Equal("Countdown", Assert.IsType<Link.ProcedureLink>(info.Local).Item1.Name);
        // The line of the call, counted from 0 as the parsed positions are.
        Assert.Equal(24, info.LineNo.Item);
        // Ping calls itself only through Pong: no direct self-call.
        Assert.Null(await CycleQuery.tryFindSelfCallAsync(index, Procedure("Ping"), null).Invoke(CancellationToken.None));
    }
}
