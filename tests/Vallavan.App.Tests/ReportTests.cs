using ClosedXML.Excel;
using Microsoft.FSharp.Control;
using Microsoft.FSharp.Core;
using Vallavan.Basis;
using Vallavan.Graph;
using Vallavan.Index.Symbol;
using Vallavan.Prism.Reporting;
using Vallavan.Syntax;

namespace Vallavan.App.Tests;

/// <summary>
/// Each test gets its own temporary folder with one app, a table, a codeunit that uses the table
/// and a codeunit that does not parse. Reports are written into the same folder and deleted with it
/// on dispose.
/// </summary>
public sealed class ReportTests : IDisposable
{
    private readonly string root = Directory.CreateTempSubdirectory("reports-").FullName;
    private readonly WorkspaceSymbolIndex index;

    public ReportTests()
    {
        File.WriteAllText(Path.Combine(this.root, "app.json"),
            "{ \"id\": \"7a1f0c3e-2b4d-4e6f-8a9b-0c1d2e3f4a5b\", \"name\": \"Report App\", \"publisher\": \"Demo\", \"version\": \"1.0.0.0\" }");
        File.WriteAllText(Path.Combine(this.root, "Item.Table.al"),
            "table 50200 \"Demo Item\"\n{\n    fields\n    {\n        field(1; \"No.\"; Code[20]) { }\n    }\n}\n");
        File.WriteAllText(Path.Combine(this.root, "ItemMgt.Codeunit.al"),
            "codeunit 50201 \"Demo Item Mgt.\"\n{\n    procedure Touch()\n    var\n        Item: Record \"Demo Item\";\n    begin\n    end;\n}\n");
        // The parameter list is never closed, so this file must show up in the parse errors report
        // while the other files stay out of it.
        File.WriteAllText(Path.Combine(this.root, "Broken.Codeunit.al"),
            "codeunit 50202 \"Demo Broken\"\n{\n    procedure Run(\n    begin\n    end;\n}\n");
        this.index = WorkspaceSymbolIndex.LoadFolder(this.root);
    }

    public void Dispose() => Directory.Delete(this.root, true);

    private string Output(string name) => Path.Combine(this.root, name);

    [Fact]
    public async Task The_dependency_reports_follow_the_object_graph()
    {
        ObjectDependenciesReport.saveCsvFile(new ObjectDependenciesReport.CsvOptions(this.Output("dependencies.csv"), "Unlicensed", this.root, this.index));
        await FSharpAsync.StartAsTask(UnreferencedObjectsReport.saveCsvFileAsync(new UnreferencedObjectsReport.Options(this.Output("unreferenced.csv"), this.index, null)), null, null);

        var dependencies = File.ReadAllLines(this.Output("dependencies.csv"));
        // A dependency row names the using object, the kind of use and, last, the object it
        // depends on.
        Assert.Contains(dependencies, line => line.Contains("Demo Item Mgt.") && line.Contains("RecordVariable") && line.EndsWith("Demo Item"));
        // Skip(1) drops the header row before the rows are searched.
        var unreferenced = File.ReadAllLines(this.Output("unreferenced.csv")).Skip(1).ToList();
        Assert.Contains(unreferenced, line => line.Contains("Demo Item Mgt."));
        // The table is used by the codeunit's record variable, so it must not be listed as
        // unreferenced.
        Assert.DoesNotContain(unreferenced, line => line.EndsWith(",Demo Item"));
    }

    [Fact]
    public async Task Parse_errors_and_metrics_count_what_the_index_holds()
    {
        var reports = new List<ProgressInfo>();
        await FSharpAsync.StartAsTask(ParseErrorsReport.saveTextFileAsync(new ParseErrorsReport.Options(this.Output("errors.txt"), this.index, null)), null, null);
        SolutionMetricsReport.saveExcelFile(new SolutionMetricsReport.Options(this.Output("metrics.xlsx"), this.index, new Recorder(reports)));

        var errors = File.ReadAllText(this.Output("errors.txt"));
        Assert.Contains("Broken.Codeunit.al", errors);
        Assert.DoesNotContain("Item.Table.al", errors);
        using var workbook = new XLWorkbook(this.Output("metrics.xlsx"));
        var modules = workbook.Worksheet("Modules");
        Assert.Equal("Report App", modules.Cell(2, 1).GetString());
        // The constructor writes three .al files, and both expected counts are that number.
        Assert.Equal(3, modules.Cell(2, 4).GetValue<int>());
        Assert.Equal(3u, reports.Last().Progress.Index);
    }

    private sealed class Recorder(List<ProgressInfo> reports) : IProgress<ProgressInfo>
    {
        public void Report(ProgressInfo value) => reports.Add(value);
    }

    [Fact]
    public void The_flow_report_writes_where_a_shortest_path_node_without_declaration_sits()
    {
        var module = Guid.NewGuid();
        var forest = GraphNodePaths.toForest([new GraphNodePath([GraphNode.NewModule(0, module), GraphNode.NewObject(1, "Demo Item Mgt.", ObjectType.Codeunit),
            GraphNode.NewGeneric(2, FSharpValueOption<string>.NewValueSome("Touch"), NodeLabel.ProcedureNode, true)])]);
        // Only the start node carries a forest, so it is written as its path. The end node 9 has
        // neither forest nor declaration and is written as "node 9".
        var scenario = FlowResultsExcelReport.FlowScenario.NewShortestPath(
            new FlowResultsExcelReport.NodeDescriptor(2, FSharpOption<Forest<int, GraphNode>>.Some(forest), null), new FlowResultsExcelReport.NodeDescriptor(9, null, null));
        FlowResultsExcelReport.saveExcelFile(new FlowResultsExcelReport.Options(this.Output("flows.xlsx"), scenario, [], this.index));

        using var workbook = new XLWorkbook(this.Output("flows.xlsx"));
        // The forest's nodes are joined with " ▸ ", from the module down to the procedure.
        Assert.Equal($"Module {module} ▸ Codeunit \"Demo Item Mgt.\" ▸ ProcedureNode Touch", workbook.Worksheet("Scenario").Cell(2, 2).GetString());
        Assert.Equal("node 9", workbook.Worksheet("Scenario").Cell(3, 2).GetString());
    }
}
