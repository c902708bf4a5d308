/*
 * Writes the results of a flow search to an Excel workbook with ClosedXML. Callers fill an Options
 * with a file name, a FlowScenario and a sequence of FlowRow values, then call saveExcelFile.
 * saveExcelFile writes a "Scenario" sheet from the scenario's Kind and Parameters, and a "Flows"
 * sheet where each row's FlowContext decides which columns are filled. NodeDescriptor turns a
 * graph node into text for the shortest-path scenario, using either its declaration path or its
 * ancestors in a forest of graph paths.
 */
using ClosedXML.Excel;
using Microsoft.FSharp.Core;
using Vallavan.Basis;
using Vallavan.Graph;
using Vallavan.Index.Symbol;
using Vallavan.Syntax;
using PrismPath = Vallavan.Syntax.PrismPath.PrismPath;

namespace Vallavan.Prism.Reporting;

/// <summary>
/// The flow search results view's export (its "save to Excel" command): a sheet with the scenario
/// that was searched and a sheet with one row per flow found, each with its context (the AL object
/// or the data type it runs in) and its path through the tree.
/// </summary>
public static class FlowResultsExcelReport
{
    /// <summary>Where a flow runs: in an AL object of a module, on a data type, or unresolved.</summary>
    public abstract class FlowContext
    {
        public sealed class AlObject(string publisher, string module, ObjectType objectType, string objectName) : FlowContext
        {
            public string Publisher { get; } = publisher;
            public string Module { get; } = module;
            public ObjectType ObjectType { get; } = objectType;
            public string ObjectName { get; } = objectName;
        }

        public sealed class DataType(string name) : FlowContext
        {
            public string Name { get; } = name;
        }

        /// <summary>
        /// This type is private, so callers get it only through the shared Unresolved instance, and
        /// saveExcelFile's default branch handles it.
        /// </summary>
        private sealed class UnresolvedContext : FlowContext { }

        public static FlowContext NewAlObject(string publisher, string module, ObjectType objectType, string objectName) =>
            new AlObject(publisher, module, objectType, objectName);

        public static FlowContext NewDataType(string name) => new DataType(name);

        /// <summary>
        /// The instance is created once when the type is initialized, so every unresolved flow
        /// shares it.
        /// </summary>
        public static FlowContext Unresolved { get; } = new UnresolvedContext();
    }

    /// <summary>One flow found: its context, its path (the tree's steps above it) and a remark.</summary>
    public sealed class FlowRow(FlowContext context, string path, string remark)
    {
        public FlowContext Context { get; } = context;
        public string Path { get; } = path;
        public string Remark { get; } = remark;
    }

    /// <summary>A node of the code graph as the report names it: by its declaration's path where it
    /// has one, else by where it sits in the graph paths that lead to it (its module, object and
    /// declaration, from the forest its context gave: "Module {id} ▸ Codeunit Name ▸ ProcedureNode Name").</summary>
    public sealed class NodeDescriptor(int id, FSharpOption<Forest<int, GraphNode>> paths, FSharpOption<PrismPath> path)
    {
        public int Id { get; } = id;
        public FSharpOption<Forest<int, GraphNode>> Paths { get; } = paths;
        public FSharpOption<PrismPath> Path { get; } = path;

        /// <summary>
        /// An F# None option is represented as null, so a non-null Path means Some, and its URI
        /// wins over the graph walk. Otherwise the walk starts at Id and climbs through Topology
        /// parents, inserting each step at the front so the text runs from root to node. Example:
        /// for Id 7, parent 3 and root 1, where 1 is Module 5 and 3 is a codeunit, the result is
        /// "Module 5 ▸ Codeunit … ▸ …". If no step is found, the result is "node 7".
        /// </summary>
        public override string ToString()
        {
            if (Path != null)
                return Path.Value.UriString;
            var steps = new List<string>();
            // The walk stops when Paths is None, when a parent lookup gives no value, or when a
            // key is missing from Nodes. In that last case only the steps found below the missing
            // key are kept.
            for (var key = FSharpValueOption<int>.NewValueSome(Id); Paths != null && key.IsSome && Paths.Value.Nodes.TryGetValue(key.Value, out var node); key = Paths.Value.Topology.TryParentOf(key.Value))
                steps.Insert(0, Step(node));
            return steps.Count > 0 ? string.Join(" ▸ ", steps) : "node " + Id;
        }

        /// <summary>
        /// StringExtensions.quote with Quoting.WhenRequired decides whether a name is quoted.
        /// Generic nodes without a name, and any other kind of node, fall back to the node's Label.
        /// </summary>
        static string Step(GraphNode node) => node switch
        {
            GraphNode.Module m => "Module " + m.moduleId,
            GraphNode.Object o => ReportRows.TypeName(o.objectType) + " " + StringExtensions.quote(o.name, Quoting.WhenRequired, null),
            GraphNode.Generic { name.IsSome: true } g => g.label + " " + StringExtensions.quote(g.name.Value, Quoting.WhenRequired, null),
            GraphNode.Runtime r => r.name,
            _ => node.Label.ToString(),
        };
    }

    /// <summary>The searched scenario, with its source and target resolved to paths.</summary>
    public abstract class FlowScenario
    {
        /// <summary>
        /// Kind goes into cell B1 of the Scenario sheet.
        /// </summary>
        public abstract string Kind { get; }

        /// <summary>
        /// saveExcelFile writes the pairs in the order they are enumerated, one per row starting at
        /// row 2, with the name in column A and the value in column B.
        /// </summary>
        public abstract IEnumerable<(string Name, string Value)> Parameters { get; }

        public sealed class OutboundFlows(PrismPath source) : FlowScenario
        {
            public PrismPath Source { get; } = source;
            public override string Kind => "Outbound flows";
            public override IEnumerable<(string, string)> Parameters => [("Source", Source.UriString)];
        }

        public sealed class InboundFlows(PrismPath target) : FlowScenario
        {
            public PrismPath Target { get; } = target;
            public override string Kind => "Inbound flows";
            public override IEnumerable<(string, string)> Parameters => [("Target", Target.UriString)];
        }

        public sealed class ShortestPath(NodeDescriptor source, NodeDescriptor target) : FlowScenario
        {
            public NodeDescriptor Source { get; } = source;
            public NodeDescriptor Target { get; } = target;
            public override string Kind => "Shortest path";
            public override IEnumerable<(string, string)> Parameters => [("Source", Source.ToString()), ("Target", Target.ToString())];
        }

        public sealed class ReachableCommitting(PrismPath source) : FlowScenario
        {
            public PrismPath Source { get; } = source;
            public override string Kind => "Reachable commits";
            public override IEnumerable<(string, string)> Parameters => [("Source", Source.UriString)];
        }

        public sealed class ReachableRimding(PrismPath source, int table, IReadOnlyDictionary<int, object> descriptors) : FlowScenario
        {
            public PrismPath Source { get; } = source;
            public int Table { get; } = table;
            public IReadOnlyDictionary<int, object> Descriptors { get; } = descriptors;
            public override string Kind => "Reachable table modifications";
            /// <summary>
            /// Source and Table come first, with Table formatted in the invariant culture so the
            /// number does not depend on the user's locale. The descriptors follow, sorted by key.
            /// A null dictionary adds nothing, and a null value becomes an empty string. Example:
            /// table 18 with descriptors {5: a, 2: b} gives Source, Table "18", Node 2, Node 5.
            /// </summary>
            public override IEnumerable<(string, string)> Parameters =>
                new[] { ("Source", Source.UriString), ("Table", Table.ToString(System.Globalization.CultureInfo.InvariantCulture)) }
                    .Concat((Descriptors ?? new Dictionary<int, object>()).OrderBy(d => d.Key).Select(d => ("Node " + d.Key, d.Value?.ToString() ?? "")));
        }

        public static FlowScenario NewOutboundFlows(PrismPath source) => new OutboundFlows(source);
        public static FlowScenario NewInboundFlows(PrismPath target) => new InboundFlows(target);
        public static FlowScenario NewShortestPath(NodeDescriptor source, NodeDescriptor target) => new ShortestPath(source, target);
        public static FlowScenario NewReachableCommitting(PrismPath source) => new ReachableCommitting(source);
        public static FlowScenario NewReachableRimding(PrismPath source, int table, IReadOnlyDictionary<int, object> descriptors) =>
            new ReachableRimding(source, table, descriptors);
    }

    public sealed class Options(string fileName, FlowScenario scenario, IEnumerable<FlowRow> rows, WorkspaceSymbolIndex symbols)
    {
        public string FileName { get; } = fileName;
        public FlowScenario Scenario { get; } = scenario;
        public IEnumerable<FlowRow> Rows { get; } = rows;
        public WorkspaceSymbolIndex Symbols { get; } = symbols;
    }

    /// <summary>
    /// The position of each header, plus one, is the column index the flow rows write to: Context
    /// is 1, Data type is 6 and Remark is 8.
    /// </summary>
    private static readonly string[] FlowColumns = ["Context", "Publisher", "Module", "Object type", "Object name", "Data type", "Path", "Remark"];

    public static void saveExcelFile(Options options)
    {
        using var workbook = new XLWorkbook();
        var scenario = workbook.Worksheets.Add("Scenario");
        scenario.Cell(1, 1).Value = "Scenario";
        scenario.Cell(1, 2).Value = options.Scenario.Kind;
        // Row 1 holds the Kind, so the parameters start at row 2.
        var row = 2;
        foreach (var (name, value) in options.Scenario.Parameters)
        {
            scenario.Cell(row, 1).Value = name;
            scenario.Cell(row, 2).Value = value;
            row++;
        }

        var flows = workbook.Worksheets.Add("Flows");
        for (var c = 0; c < FlowColumns.Length; c++)
            flows.Cell(1, c + 1).Value = FlowColumns[c];
        // The counter is reused and reset because row 1 of the Flows sheet holds the headers.
        row = 2;
        foreach (var flow in options.Rows)
        {
            // Only the columns that belong to the matched context are written, and the rest stay
            // blank. An AlObject fills columns 2–5, a DataType fills column 6, and any other
            // context only writes "Unresolved".
            switch (flow.Context)
            {
                case FlowContext.AlObject o:
                    flows.Cell(row, 1).Value = "AL object";
                    flows.Cell(row, 2).Value = o.Publisher;
                    flows.Cell(row, 3).Value = o.Module;
                    flows.Cell(row, 4).Value = ReportRows.TypeName(o.ObjectType);
                    flows.Cell(row, 5).Value = o.ObjectName;
                    break;
                case FlowContext.DataType t:
                    flows.Cell(row, 1).Value = "Data type";
                    flows.Cell(row, 6).Value = t.Name;
                    break;
                default:
                    flows.Cell(row, 1).Value = "Unresolved";
                    break;
            }
            flows.Cell(row, 7).Value = flow.Path;
            flows.Cell(row, 8).Value = flow.Remark;
            row++;
        }
        // Styling and sizing run after both sheets are filled, so AdjustToContents measures the
        // final text. Column A is bold only on Scenario, where it holds the parameter names, while
        // row 1 is bold on both sheets.
        foreach (var sheet in workbook.Worksheets)
        {
            sheet.Column(1).Style.Font.Bold = sheet.Name == "Scenario";
            sheet.Row(1).Style.Font.Bold = true;
            sheet.Columns().AdjustToContents();
        }
        // The file is saved inside the using scope, before the workbook is disposed.
        workbook.SaveAs(options.FileName);
    }
}
