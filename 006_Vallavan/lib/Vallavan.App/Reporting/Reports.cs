/*
 * Builds each workspace report from the symbol index and its object graph, and writes it as a
 * text, Excel, CSV or XML file. ReportRows holds the shared pieces: the object order with progress
 * steps, running a write on a thread-pool task, and CSV output whose header comes from the row
 * type's properties. Row sequences are lazy LINQ and iterator code, so reading the index,
 * reporting progress and writing all happen as the writer pulls rows. The async saves wrap their
 * work in ReportRows.Run. The Excel and dependency saves run on the caller's thread.
 */
using System.Globalization;
using System.Xml.Linq;
using ClosedXML.Excel;
using CsvHelper;
using Microsoft.FSharp.Control;
using Microsoft.FSharp.Core;
using Vallavan.Basis;
using Vallavan.Graph;
using Vallavan.Index;
using Vallavan.Index.Symbol;
using Vallavan.Syntax;

namespace Vallavan.Prism.Reporting;

/// <summary>What the reports share: reading the index's objects and reporting progress over them.</summary>
internal static class ReportRows
{
    internal static string TypeName(ObjectType type) => type.ToString();

    /// <summary>
    /// A missing id becomes an empty string, so CSV and XML cells stay blank instead of showing a
    /// placeholder.
    /// </summary>
    internal static string Id(ObjectSymbolIndexNode node) => node.Id.IsValueSome ? node.Id.Value.ToString(CultureInfo.InvariantCulture) : "";

    /// <summary>
    /// F# None is null to C#, so an unknown module id gives an empty name rather than an exception.
    /// </summary>
    internal static string ModuleName(WorkspaceSymbolIndex symbols, Guid moduleId) => symbols.TryGetModule(moduleId)?.Value.Name ?? "";

    /// <summary>The objects in a stable order (module, type, id, name), each reported as a step of the progress.</summary>
    internal static IEnumerable<ObjectSymbolIndexNode> Objects(WorkspaceSymbolIndex symbols, IProgress<ProgressInfo> progress, string title)
    {
        // The list is built before anything is yielded so the total is known for progress. Objects
        // without an id sort after all ids because they use int.MaxValue; for example, id 50000
        // comes before an object with no id in the same module and type.
        var objects = symbols.Objects
            .OrderBy(o => ModuleName(symbols, o.ModuleId), StringComparer.OrdinalIgnoreCase)
            .ThenBy(o => o.ObjectType.SortOrder())
            .ThenBy(o => o.Id.IsValueSome ? o.Id.Value : int.MaxValue)
            .ThenBy(o => o.Name, StringComparer.OrdinalIgnoreCase)
            .ToList();
        var total = FSharpValueOption<uint>.NewValueSome((uint)objects.Count);
        for (var i = 0; i < objects.Count; i++)
        {
            // Each step is reported before its object is yielded, so the index counts the objects
            // already handed out. For three objects the reports are 0, 1 and 2, then 3 after the
            // loop.
            progress?.Report(new ProgressInfo(title, new ProgressIndex((uint)i, total)));
            yield return objects[i];
        }
        // This final report is reached only if the consumer enumerates the sequence to its end.
        progress?.Report(new ProgressInfo(title, new ProgressIndex((uint)objects.Count, total)));
    }

    /// <summary>
    /// Task.Run starts the work as soon as Run is called, and the returned async only awaits that
    /// task. Exceptions from write surface when the async is awaited, and the unit result is null
    /// because F# unit is null to C#.
    /// </summary>
    internal static FSharpAsync<Unit> Run(Action write) =>
        FSharpAsync.AwaitTask(Task.Run(() =>
        {
            write();
            return (Unit)null;
        }));

    /// <summary>Waits for the operation to be resumed if it is suspended, then writes (Run).</summary>
    internal static FSharpAsync<Unit> RunAfterResume(FSharpAsync<Unit> suspendResume, Action write) =>
        ExtraTopLevelOperators.DefaultAsyncBuilder.Bind(suspendResume, FSharpFunc<Unit, FSharpAsync<Unit>>.FromConverter(_ => Run(write)));

    /// <summary>
    /// StreamWriter creates or truncates the file. CsvHelper writes a header from T's public
    /// properties, then enumerates rows lazily while writing.
    /// </summary>
    internal static void WriteCsv<T>(string fileName, IEnumerable<T> rows)
    {
        using var writer = new StreamWriter(fileName);
        using var csv = new CsvWriter(writer, CultureInfo.InvariantCulture);
        csv.WriteRecords(rows);
    }
}

/// <summary>The parse errors and warnings of every source file of the workspace, as text: one block per file.</summary>
public static class ParseErrorsReport
{
    public sealed class Options
    {
        public Options(string fileName, WorkspaceSymbolIndex symbols, IProgress<ProgressInfo> progress)
        {
            this.FileName = fileName;
            this.Symbols = symbols;
            this.Progress = progress;
        }

        public string FileName { get; }

        public WorkspaceSymbolIndex Symbols { get; }

        public IProgress<ProgressInfo> Progress { get; }
    }

    /// <summary>
    /// Each file with diagnostics: its path, then a line per diagnostic, "line:column severity id:
    /// message" (lines and columns from 1); then the totals.
    /// </summary>
    public static FSharpAsync<Unit> saveTextFileAsync(Options options) =>
        ReportRows.Run(() =>
        {
            // The file is created or truncated before any diagnostics are read.
            using var writer = new StreamWriter(options.FileName);
            // Only diagnostics at Warning or higher severity count, so a file whose diagnostics
            // are all below Warning gets no block. Paths are sorted without regard to case.
            var units = options.Symbols.CompilationUnits.Where(u => u.Diagnostics.Any(d => d.Severity >= ParseDiagnosticSeverity.Warning))
                .OrderBy(u => u.Filestamp.Path.Value, StringComparer.OrdinalIgnoreCase).ToList();
            int errors = 0, warnings = 0;
            for (var i = 0; i < units.Count; i++)
            {
                options.Progress?.Report(new ProgressInfo("Parse errors", new ProgressIndex((uint)i, FSharpValueOption<uint>.NewValueSome((uint)units.Count))));
                writer.WriteLine(units[i].Filestamp.Path.Value);
                foreach (var d in units[i].Diagnostics.Where(d => d.Severity >= ParseDiagnosticSeverity.Warning))
                {
                    // Any diagnostic that passed the filter and is not IsError is counted as a
                    // warning.
                    if (d.IsError) errors++; else warnings++;
                    writer.WriteLine($"  {d.Position.Line + 1}:{d.Position.Column + 1} {d.Severity.ToString().ToLowerInvariant()} {d.Id}: {d.Message}");
                }
                // The blank line separates one file's block from the next.
                writer.WriteLine();
            }
            writer.WriteLine($"{units.Count} files, {errors} errors, {warnings} warnings");
        });
}

/// <summary>The size of the workspace as an Excel workbook: a sheet of modules (objects by type) and a sheet of objects (their declarations).</summary>
public static class SolutionMetricsReport
{
    public sealed class Options
    {
        public Options(string fileName, WorkspaceSymbolIndex symbols, IProgress<ProgressInfo> progress)
        {
            this.FileName = fileName;
            this.Symbols = symbols;
            this.Progress = progress;
        }

        public string FileName { get; }

        public WorkspaceSymbolIndex Symbols { get; }

        public IProgress<ProgressInfo> Progress { get; }
    }

    /// <summary>
    /// These headers fill columns 1 to 11 in the same order as the cells written for each object
    /// below.
    /// </summary>
    private static readonly string[] ObjectColumns = ["Module", "Type", "Id", "Name", "Fields", "Keys", "Procedures", "Triggers", "Variables", "Enum values", "Parse errors"];

    public static void saveExcelFile(Options options)
    {
        var symbols = options.Symbols;
        using var workbook = new XLWorkbook();
        var objects = workbook.Worksheets.Add("Objects");
        for (var c = 0; c < ObjectColumns.Length; c++)
            objects.Cell(1, c + 1).Value = ObjectColumns[c];
        // Row 1 holds the headers, so data starts at row 2.
        var row = 2;
        foreach (var node in ReportRows.Objects(symbols, options.Progress, "Solution metrics"))
        {
            objects.Cell(row, 1).Value = ReportRows.ModuleName(symbols, node.ModuleId);
            objects.Cell(row, 2).Value = ReportRows.TypeName(node.ObjectType);
            // An object without an id leaves the Id cell empty.
            if (node.Id.IsValueSome)
                objects.Cell(row, 3).Value = node.Id.Value;
            objects.Cell(row, 4).Value = node.Name;
            objects.Cell(row, 5).Value = node.Fields.Length;
            objects.Cell(row, 6).Value = node.Keys.Length;
            objects.Cell(row, 7).Value = node.Procedures.Length;
            objects.Cell(row, 8).Value = node.Triggers.Length;
            objects.Cell(row, 9).Value = node.Variables.Length;
            objects.Cell(row, 10).Value = node.EnumValues.Length;
            objects.Cell(row, 11).Value = node.CompilationUnit.ErrorCount;
            row++;
        }

        // The Objects sheet is added first, so it comes before Modules in the workbook.
        var modules = workbook.Worksheets.Add("Modules");
        // Type columns are made only for types that occur in some object, ordered by SortOrder,
        // and they start at column 5 after the four fixed columns. If only two types occur, they
        // fill columns 5 and 6.
        var types = symbols.Objects.Select(o => o.ObjectType).Distinct().OrderBy(t => t.SortOrder()).ToList();
        modules.Cell(1, 1).Value = "Module";
        modules.Cell(1, 2).Value = "Publisher";
        modules.Cell(1, 3).Value = "Version";
        modules.Cell(1, 4).Value = "Objects";
        for (var c = 0; c < types.Count; c++)
            modules.Cell(1, c + 5).Value = ReportRows.TypeName(types[c]);
        row = 2;
        // A module with no objects still gets a row, with zero counts.
        foreach (var module in symbols.AllModules)
        {
            // Each module scans every object, so the cost grows with modules times objects.
            var own = symbols.Objects.Where(o => o.ModuleId == module.Id).ToList();
            modules.Cell(row, 1).Value = module.Name;
            modules.Cell(row, 2).Value = module.Publisher;
            modules.Cell(row, 3).Value = module.Version.ToString();
            modules.Cell(row, 4).Value = own.Count;
            for (var c = 0; c < types.Count; c++)
                modules.Cell(row, c + 5).Value = own.Count(o => o.ObjectType == types[c]);
            row++;
        }
        // Styling and column widths are applied after both sheets are filled, so the widths fit
        // the final contents.
        foreach (var sheet in workbook.Worksheets)
        {
            sheet.Row(1).Style.Font.Bold = true;
            sheet.Columns().AdjustToContents();
        }
        workbook.SaveAs(options.FileName);
    }
}

/// <summary>Every dependency between objects (object dependency graph), as CSV or XML; a target outside the workspace is named by its reference.</summary>
public static partial class ObjectDependenciesReport
{
    /// <summary>
    /// The class is not sealed so that the CSV, XML and SQL options can derive from it. The SQL
    /// options reuse FileName as the connection string.
    /// </summary>
    public class Options
    {
        public Options(string fileName, string profileName, object workspaceSource, WorkspaceSymbolIndex symbols)
        {
            this.FileName = fileName;
            this.ProfileName = profileName;
            this.WorkspaceSource = workspaceSource;
            this.Symbols = symbols;
        }

        public string FileName { get; }

        /// <summary>The licence profile the report was made under, written into the XML.</summary>
        public string ProfileName { get; }

        /// <summary>
        /// The source is only ever written through ToString.
        /// </summary>
        public object WorkspaceSource { get; }

        public WorkspaceSymbolIndex Symbols { get; }
    }

    public sealed class CsvOptions(string fileName, string profileName, object workspaceSource, WorkspaceSymbolIndex symbols)
        : Options(fileName, profileName, workspaceSource, symbols);

    public sealed class XmlOptions(string fileName, string profileName, object workspaceSource, WorkspaceSymbolIndex symbols)
        : Options(fileName, profileName, workspaceSource, symbols);

    /// <summary>One dependency: the object that depends, how, and what it depends on.</summary>
    public sealed record Row(string SourceModule, string SourceType, string SourceId, string SourceName, string Kind, string TargetModule, string TargetType, string TargetId, string TargetName);

    /// <summary>
    /// The query is lazy: the graph's edges are read, described and sorted only when the writer
    /// enumerates the rows.
    /// </summary>
    internal static IEnumerable<Row> Rows(WorkspaceSymbolIndex symbols)
    {
        (string Module, string Type, string Id, string Name) Describe(ObjectGraphNode node)
        {
            // A symbolic node is resolved through the index to a full object. Any node that is
            // neither Symbolic nor Syntactic would fail the cast below with InvalidCastException.
            if (node is ObjectGraphNode.Symbolic s)
            {
                var o = symbols.Object(s.Item);
                return (ReportRows.ModuleName(symbols, o.ModuleId), ReportRows.TypeName(o.ObjectType), ReportRows.Id(o), o.Name);
            }
            var reference = ((ObjectGraphNode.Syntactic)node).Item;
            // A target outside the workspace has no module or id, and its name is the reference's
            // ToString.
            return ("", ReportRows.TypeName(reference.Type), "", reference.ToString());
        }
        // Ids are not a sort key, and OrderBy is stable. Edges whose module, type, kind and names
        // are all equal therefore keep the graph's edge order.
        return symbols.ObjectGraph.Edges
            .Select(e => (Source: Describe(e.Source), e.Kind, Target: Describe(e.Target)))
            .OrderBy(e => e.Source.Module, StringComparer.OrdinalIgnoreCase).ThenBy(e => e.Source.Type).ThenBy(e => e.Source.Name, StringComparer.OrdinalIgnoreCase)
            .ThenBy(e => e.Kind).ThenBy(e => e.Target.Type).ThenBy(e => e.Target.Name, StringComparer.OrdinalIgnoreCase)
            .Select(e => new Row(e.Source.Module, e.Source.Type, e.Source.Id, e.Source.Name, e.Kind.ToString(),
                e.Target.Module, e.Target.Type, e.Target.Id, e.Target.Name));
    }

    /// <summary>
    /// Unlike the async reports, this runs on the caller's thread.
    /// </summary>
    public static void saveCsvFile(CsvOptions options) => ReportRows.WriteCsv(options.FileName, Rows(options.Symbols));

    public static void saveXmlFile(XmlOptions options)
    {
        XElement Object(string name, string module, string type, string id, string objectName) =>
            new XElement(name, new XAttribute("module", module), new XAttribute("type", type), new XAttribute("id", id), new XAttribute("name", objectName));
        // The profile and workspace become attributes of the root element and are empty when null.
        // Each row becomes a Dependency element with its kind and a Source and Target child.
        new XDocument(new XElement("ObjectDependencies",
            new XAttribute("profile", options.ProfileName ?? ""),
            new XAttribute("workspace", options.WorkspaceSource?.ToString() ?? ""),
            Rows(options.Symbols).Select(r => new XElement("Dependency", new XAttribute("kind", r.Kind),
                Object("Source", r.SourceModule, r.SourceType, r.SourceId, r.SourceName),
                Object("Target", r.TargetModule, r.TargetType, r.TargetId, r.TargetName)))))
            .Save(options.FileName);
    }
}

/// <summary>The objects no other object of the workspace depends on (by any kind of dependency), as CSV.</summary>
public static class UnreferencedObjectsReport
{
    public sealed class Options
    {
        public Options(string fileName, WorkspaceSymbolIndex symbols, IProgress<ProgressInfo> progress)
        {
            this.FileName = fileName;
            this.Symbols = symbols;
            this.Progress = progress;
        }

        public string FileName { get; }

        public WorkspaceSymbolIndex Symbols { get; }

        public IProgress<ProgressInfo> Progress { get; }
    }

    public sealed record Row(string Module, string Type, string Id, string Name);

    /// <summary>
    /// An object counts as unreferenced when no user other than itself is found, so an object that
    /// only refers to itself is still listed.
    /// </summary>
    internal static IEnumerable<Row> Rows(Options options)
    {
        var graph = options.Symbols.ObjectGraph;
        // The progress steps come from ReportRows.Objects as the CSV writer pulls rows, which
        // happens on the task started by Run.
        return ReportRows.Objects(options.Symbols, options.Progress, "Unreferenced objects")
            .Where(o => !graph.UsagesAsSymbols(o.Symbol, null).Any(user => user != o.Symbol))
            .Select(o => new Row(ReportRows.ModuleName(options.Symbols, o.ModuleId), ReportRows.TypeName(o.ObjectType), ReportRows.Id(o), o.Name));
    }

    public static FSharpAsync<Unit> saveCsvFileAsync(Options options) =>
        ReportRows.Run(() => ReportRows.WriteCsv(options.FileName, Rows(options)));
}

/// <summary>For each object, how many objects depend on it, by kind of dependency, as CSV (one column per kind that occurs).</summary>
public static class CategorizedObjectUsagesReport
{
    public sealed class Options
    {
        public Options(string fileName, WorkspaceSymbolIndex symbols, IProgress<ProgressInfo> progress)
        {
            this.FileName = fileName;
            this.Symbols = symbols;
            this.Progress = progress;
        }

        public string FileName { get; }

        public WorkspaceSymbolIndex Symbols { get; }

        public IProgress<ProgressInfo> Progress { get; }
    }

    public static FSharpAsync<Unit> saveCsvFileAsync(Options options) =>
        ReportRows.Run(() =>
        {
            var symbols = options.Symbols;
            var graph = symbols.ObjectGraph;
            // Only kinds that some edge has get a column, in the order of the kind values, so the
            // header changes with the graph.
            var kinds = graph.Edges.Select(e => e.Kind).Distinct().OrderBy(k => k).ToList();
            using var writer = new StreamWriter(options.FileName);
            using var csv = new CsvWriter(writer, CultureInfo.InvariantCulture);
            // The header is written field by field because the columns depend on the kinds found,
            // so CsvHelper cannot derive them from a record type.
            foreach (var header in new[] { "Module", "Type", "Id", "Name", "Total" }.Concat(kinds.Select(k => k.ToString())))
                csv.WriteField(header);
            csv.NextRecord();
            foreach (var o in ReportRows.Objects(symbols, options.Progress, "Categorized object usages"))
            {
                // Each kind's count excludes the object itself as a source. Total is the sum over
                // kinds, so counts of 2 and 1 give a Total of 3.
                var counts = kinds.Select(k => graph.GetSourcesSeq(o.Symbol, k).Count(user => user != o.Symbol)).ToList();
                csv.WriteField(ReportRows.ModuleName(symbols, o.ModuleId));
                csv.WriteField(ReportRows.TypeName(o.ObjectType));
                csv.WriteField(ReportRows.Id(o));
                csv.WriteField(o.Name);
                csv.WriteField(counts.Sum());
                foreach (var count in counts)
                    csv.WriteField(count);
                csv.NextRecord();
            }
        });
}
