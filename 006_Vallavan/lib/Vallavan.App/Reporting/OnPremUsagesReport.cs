using System.Globalization;
using CsvHelper;
using Microsoft.FSharp.Control;
using Microsoft.FSharp.Core;
using Vallavan.Basis;
using Vallavan.Graph;
using Vallavan.Index;
using Vallavan.Index.Symbol;

namespace Vallavan.Prism.Reporting;

/// <summary>
/// The customizations of other objects as CSV: each extension (table, page and other extensions) with the
/// object it extends, and each event subscriber with the object whose event it subscribes to.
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

    static readonly string[] CustomizationKinds =
    {
        nameof(ObjectDependencyKind.Extends), nameof(ObjectDependencyKind.Customizes), nameof(ObjectDependencyKind.EventSubscriber),
    };

    /// <summary>Waits for the operation to be resumed if it is suspended, then writes the rows.</summary>
    public static FSharpAsync<Unit> saveCsvAsync(Options options) =>
        ReportRows.RunAfterResume(options.SuspendResume, () =>
            {
                options.Progress?.Report(new ProgressInfo("OnPrem usages", ProgressIndex.Unknown));
                var rows = ObjectDependenciesReport.Rows(options.Symbols).Where(row => CustomizationKinds.Contains(row.Kind)).ToList();
                using var stream = options.OpenStream.Invoke(null);
                using var writer = new StreamWriter(stream);
                using var csv = new CsvWriter(writer, CultureInfo.InvariantCulture);
                csv.WriteRecords(rows);
                options.Logger?.Information("OnPrem usages: {Count} customizations written", rows.Count);
                options.Progress?.Report(new ProgressInfo("OnPrem usages", new ProgressIndex((uint)rows.Count, FSharpValueOption<uint>.NewValueSome((uint)rows.Count))));
            });
}
