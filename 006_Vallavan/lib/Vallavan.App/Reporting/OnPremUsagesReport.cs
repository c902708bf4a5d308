using System.Globalization;
using CsvHelper;
using Microsoft.FSharp.Control;
using Microsoft.FSharp.Core;
using Vallavan.Basis;
using Vallavan.Graph;
using Vallavan.Index.Symbol;

namespace Vallavan.Prism.Reporting;

/// <summary>
/// The calls of OnPrem procedures as CSV: each procedure whose Scope attribute is OnPrem, with its object, and each
/// procedure or trigger that calls it, with its object. The rows are asked of the code graph the report is given
/// (SPARQL, so the full graph on the graph server; the procedural graph answers with an error, which fails the report).
/// </summary>
public static class OnPremUsagesReport
{
    public sealed class Options
    {
        public Options(ICodeGraphService graphService, WorkspaceSymbolIndex symbols, FSharpFunc<Unit, Stream> openStream, FSharpAsync<Unit> suspendResume, IProgress<ProgressInfo> progress, Serilog.ILogger logger)
        {
            this.GraphService = graphService;
            this.Symbols = symbols;
            this.OpenStream = openStream;
            this.SuspendResume = suspendResume;
            this.Progress = progress;
            this.Logger = logger;
        }

        public ICodeGraphService GraphService { get; }

        public WorkspaceSymbolIndex Symbols { get; }

        /// <summary>Opens the stream the CSV is written to; the report closes it.</summary>
        public FSharpFunc<Unit, Stream> OpenStream { get; }

        /// <summary>Waits while the report's operation is suspended.</summary>
        public FSharpAsync<Unit> SuspendResume { get; }

        public IProgress<ProgressInfo> Progress { get; }

        public Serilog.ILogger Logger { get; }
    }

    /// <summary>One call of an OnPrem procedure: the procedure with its object, and its caller with the caller's object.</summary>
    public sealed record Row(string ObjectType, string Object, string Procedure, string CallerObjectType, string CallerObject, string Caller);

    static readonly string Query = Vallavan.Graph.Rdf.RdfNamespaces.sparqlPrefixes + @"
SELECT ?ObjectType ?Object ?Procedure ?CallerObjectType ?CallerObject ?Caller WHERE {
  ?procedure al:scope ?scope ; al:name ?Procedure .
  FILTER (LCASE(STR(?scope)) = ""onprem"")
  ?caller al:calls ?procedure ; al:name ?Caller .
  ?object al:contains ?procedure ; al:objectType ?ObjectType ; al:name ?Object .
  ?callerObject al:contains ?caller ; al:objectType ?CallerObjectType ; al:name ?CallerObject .
}
ORDER BY ?ObjectType ?Object ?Procedure ?CallerObjectType ?CallerObject ?Caller";

    /// <summary>Waits for the operation to be resumed if it is suspended, then asks the graph for the calls and writes them.</summary>
    public static FSharpAsync<Unit> saveCsvAsync(Options options) =>
        ReportRows.RunAfterResume(options.SuspendResume, () =>
            {
                options.Progress?.Report(new ProgressInfo("OnPrem usages", ProgressIndex.Unknown));
                var answer = FSharpAsync.RunSynchronously(options.GraphService.ExecuteSparqlAsync(Query, SparqlResultFormat.Csv, null), null, null);
                if (answer.IsError)
                    throw new InvalidOperationException("The code graph could not list the OnPrem usages: " + answer.ErrorValue);
                using var reader = new CsvReader(new StringReader(answer.ResultValue), CultureInfo.InvariantCulture);
                var rows = reader.GetRecords<Row>().ToList();
                using var stream = options.OpenStream.Invoke(null);
                // The stream may be an existing file opened for writing: what it held is replaced, not overwritten in part.
                stream.SetLength(0);
                using var writer = new StreamWriter(stream);
                using var csv = new CsvWriter(writer, CultureInfo.InvariantCulture);
                csv.WriteRecords(rows);
                options.Logger?.Information("OnPrem usages: {Count} calls written", rows.Count);
                options.Progress?.Report(new ProgressInfo("OnPrem usages", new ProgressIndex((uint)rows.Count, FSharpValueOption<uint>.NewValueSome((uint)rows.Count))));
            });
}
