using System.Net;
using System.Net.Sockets;
using System.Reflection;
using Microsoft.FSharp.Control;
using Microsoft.FSharp.Core;
using Vallavan.Graph;
using Vallavan.Graph.Server;
using Vallavan.Index.Symbol;
using Vallavan.Prism.Reporting;
using Vallavan.Semantics;

namespace Vallavan.App.Reports.Tests;

public sealed class ReferenceReportTests : IDisposable
{
    private readonly string root = Directory.CreateTempSubdirectory("reference-reports-").FullName;
    private readonly WorkspaceSymbolIndex index;

    public ReferenceReportTests()
    {
        File.WriteAllText(Path.Combine(this.root, "app.json"),
            "{ \"id\": \"3c2b1a09-8f7e-4d6c-9b5a-4f3e2d1c0b9a\", \"name\": \"Reference App\", \"publisher\": \"Demo\", \"version\": \"1.0.0.0\" }");
        File.WriteAllText(Path.Combine(this.root, "Item.Table.al"),
            "table 50300 \"Demo Item\"\n{\n    fields\n    {\n        field(1; \"No.\"; Code[20]) { }\n    }\n}\n");
        File.WriteAllText(Path.Combine(this.root, "ItemExt.TableExt.al"),
            "tableextension 50301 \"Demo Item Ext\" extends \"Demo Item\"\n{\n    fields\n    {\n        field(50300; Extra; Code[10]) { }\n    }\n}\n");
        File.WriteAllText(Path.Combine(this.root, "ItemMgt.Codeunit.al"),
            "codeunit 50302 \"Demo Item Mgt.\"\n{\n    [Scope('OnPrem')]\n    procedure Purge()\n    begin\n        Touch();\n    end;\n\n" +
            "    procedure Touch()\n    var\n        Item: Record \"Demo Item\";\n        Gone: Record \"Missing Table\";\n    begin\n        Purge();\n    end;\n}\n");
        this.index = WorkspaceSymbolIndex.LoadFolder(this.root);
    }

    public void Dispose() => Directory.Delete(this.root, true);

    private string Output(string name) => Path.Combine(this.root, name);

    private async Task<string[]> NameResolution(string name, FSharpFunc<DeclarationReference, bool> filter)
    {
        var options = new NameResolutionReport.CsvFileOptions(this.Output(name), "Unlicensed", this.root, this.index, filter,
            ExtraTopLevelOperators.DefaultAsyncBuilder.Zero(), null);
        await FSharpAsync.StartAsTask(NameResolutionReport.saveCsvFileAsync(options), null, null);
        return File.ReadAllLines(this.Output(name)).Skip(1).ToArray();
    }

    [Fact]
    public async Task Each_object_reference_is_written_with_what_it_resolves_to()
    {
        var rows = await this.NameResolution("names.csv", null);

        Assert.Contains(rows, row => row.Contains("Touch,Item,") && row.Contains(",Local,") && row.EndsWith("Demo Item"));
        Assert.Contains(rows, row => row.Contains("Touch,Gone,") && row.Contains(",Unresolved,"));
    }

    [Fact]
    public async Task The_missing_symbols_filter_keeps_only_the_unresolved_references()
    {
        var rows = await this.NameResolution("missing.csv", FuncConvert.FromFunc<DeclarationReference, bool>(reference => reference.IsUnresolved));

        var row = Assert.Single(rows);
        Assert.Contains("Gone", row);
    }

    [Fact]
    public async Task The_onprem_usages_list_each_call_of_an_onprem_procedure_with_its_caller()
    {
        // The graph server's stand-in runs here, on a free port the app's setting points at.
        var listener = new TcpListener(IPAddress.Loopback, 0);
        listener.Start();
        Environment.SetEnvironmentVariable("VALLAVAN_GRAPH_SERVER_URL", $"http://localhost:{((IPEndPoint)listener.LocalEndpoint).Port}/");
        Environment.SetEnvironmentVariable("VALLAVAN_GRAPH_SERVICE_DATA", this.root);
        listener.Stop();
        new Thread(() => Assembly.Load("CodeGraphServer").EntryPoint.Invoke(null, [Array.Empty<string>()])) { IsBackground = true }.Start();
        using var graph = GraphServerService.New(new GraphServerServiceOptions(null, null, this.index, null, null, null), null);
        for (var tries = 0; !graph.Status.IsActive && tries < 50; tries++)
        {
            // Until the stand-in listens, the graph's load fails and is tried again.
            await Task.Delay(tries == 0 ? 0 : 200);
            await FSharpAsync.StartAsTask(graph.StartAsync(CodeGraphDetail.Full, null), null, null);
        }

        var options = new OnPremUsagesReport.Options(graph, this.index, FuncConvert.FromFunc<Unit, Stream>(_ => File.Create(this.Output("onprem.csv"))),
            ExtraTopLevelOperators.DefaultAsyncBuilder.Zero(), null, null);
        await FSharpAsync.StartAsTask(OnPremUsagesReport.saveCsvAsync(options), null, null);

        var rows = File.ReadAllLines(this.Output("onprem.csv")).Skip(1).ToArray();
        Assert.Equal("Codeunit,Demo Item Mgt.,Purge,Codeunit,Demo Item Mgt.,Touch", Assert.Single(rows));
    }
}
