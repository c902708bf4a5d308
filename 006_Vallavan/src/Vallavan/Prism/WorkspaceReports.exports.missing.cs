/*
 * Two exported reports built as F# async workflows that do nothing until the returned async is
 * run. The find-usages export stops its stopwatch, collects the search's facts into an anonymous
 * object and writes it as indented JSON. The insight report is a chain: navigate to the object,
 * wait for one application-idle dispatcher cycle, then run a delayed body that opens the output
 * file, feeds each current object line to WriteInsightLine, and pairs that loop with a
 * compensation that disposes the CSV writer.
 */
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using System.Text.Json;
using System.Windows.Threading;
using CsvHelper;
using CsvHelper.Configuration;
using Microsoft.FSharp.Control;
using Microsoft.FSharp.Core;
using Vallavan.Semantics;
using Vallavan.Workspace;

namespace Vallavan.Prism
{
    // The bodies of the exported reports: find usages (once its search is done) and immediate insights
    // (the object's page opened, then its declarations' insights written as CSV).
    public static partial class WorkspaceReports
    {
        internal sealed partial class FindUsagesExport
        {
            /// <summary>
            /// Writes the finished search as JSON: the workspace, the times, the usage count and each usage as the
            /// link's text.
            /// </summary>
            public override FSharpAsync<Unit> Invoke(Unit unitVar)
            {
                // Stopping first means ElapsedMilliseconds and the logged elapsed time both come
                // from the same stopped clock.
                clock.Stop();
                Vallavan.Index.Symbol.WorkspaceSymbolIndex symbols = ctx.session.Symbols;
                // UsageCount comes from dataflow.UsageCount rather than the length of the Usages
                // array, so the two values are read separately.
                var report = new
                {
                    Workspace = ctx.WorkspaceSource.ToString(),
                    Started = startedTimestamp,
                    Stopped = DateTimeOffset.Now,
                    ElapsedMilliseconds = clock.Elapsed.TotalMilliseconds,
                    UsageCount = dataflow.UsageCount,
                    Usages = dataflow.Usages.Select(link => link.Format(symbols, true)).ToArray(),
                };
                // UTF8Encoding(false) writes no byte-order mark, and WriteAllText replaces any
                // existing file at that path.
                File.WriteAllText(outputFile.LocalPath, JsonSerializer.Serialize(report, new JsonSerializerOptions { WriteIndented = true }), new UTF8Encoding(false));
                ctx.logger.Information("Find usages report: {Count} usages in {Elapsed} written to {Path}", report.UsageCount, clock.Elapsed, outputFile.LocalPath);
                return ExtraTopLevelOperators.DefaultAsyncBuilder.Zero();
            }
        }

        internal sealed partial class InsightAnalysisReportDelay
        {
            internal InsightAnalysisReportDelay(WorkspaceDialogContext ctx, string path)
            {
                this.ctx = ctx;
                this.path = path;
            }

            /// <summary>
            /// Writes a tab-separated row for each declaration of the open object that has insights; the file is
            /// closed whether the writing ends, fails or is cancelled.
            /// </summary>
            public override FSharpAsync<Unit> Invoke(Unit unitVar)
            {
                ctx.Logger.Information("Saving immediate insights report to file at {path}", path);
                // The false argument truncates an existing file instead of appending. The file is
                // opened only when this delayed body runs, not when the workflow is built.
                StreamWriter writer = new StreamWriter(path, false, new UTF8Encoding(false));
                // The final false is CsvHelper's leaveOpen, so disposing csvWriter also disposes
                // the StreamWriter. That is why the compensation disposes only csvWriter.
                CsvWriter csvWriter = new CsvWriter(writer, new CsvConfiguration(CultureInfo.InvariantCulture) { Delimiter = "\t" }, false);
                // ToList takes a snapshot of the lines when the workflow runs, so the loop does
                // not see later changes to CurrentObjectLines.
                FSharpAsync<Unit> computation = ExtraTopLevelOperators.DefaultAsyncBuilder.For(
                    ctx.ViewModel.CurrentObjectLines.Cast<object>().ToList(), new WriteInsightLine(csvWriter));
                // Wrapping the compensation in Delay defers disposal and the log line until the
                // compensation is started after the loop, instead of running them here.
                FSharpAsync<Unit> compensation = ExtraTopLevelOperators.DefaultAsyncBuilder.Delay(FSharpFunc<Unit, FSharpAsync<Unit>>.FromConverter(_ =>
                {
                    csvWriter.Dispose();
                    ctx.Logger.Information("Saved immediate insights to '{output}'", path);
                    return ExtraTopLevelOperators.DefaultAsyncBuilder.Zero();
                }));
                return ExtraTopLevelOperators.DefaultAsyncBuilder.Delay(new DelayWithCompensation(computation, compensation));
            }
        }

        /// <summary>Opens the object's page, lets the page settle, then writes its insights (InsightAnalysisReportDelay).</summary>
        [Serializable]
        internal sealed class OpenObjectThenInsightReport : FSharpFunc<Unit, FSharpAsync<Unit>>
        {
            public WorkspaceDialogContext ctx;
            public Uri outputFile;
            public QualifiedObjectReference objectRef;

            internal OpenObjectThenInsightReport(WorkspaceDialogContext ctx, Uri outputFile, QualifiedObjectReference objectRef)
            {
                this.ctx = ctx;
                this.outputFile = outputFile;
                this.objectRef = objectRef;
            }

            public override FSharpAsync<Unit> Invoke(Unit unitVar)
            {
                FSharpAsyncBuilder builder = ExtraTopLevelOperators.DefaultAsyncBuilder;
                // ValueNone means the link carries no usage metadata; only the object reference is
                // used to navigate.
                Link link = Link.NewExternalObjectLink(objectRef, FSharpValueOption<ObjectUsageMetadata>.ValueNone);
                FSharpAsync<Unit> open = ctx.WorkspaceService.NavigateToLinkAsync(new LinkNavigationOptions(link, null, null));
                // Each step is bound to the previous one, so the lines are read only after the
                // navigation and one ApplicationIdle cycle have finished.
                return builder.Bind(open, FSharpFunc<Unit, FSharpAsync<Unit>>.FromConverter(_ =>
                    builder.Bind(UIThreadExtensions.cycle(DispatcherPriority.ApplicationIdle), FSharpFunc<Unit, FSharpAsync<Unit>>.FromConverter(__ =>
                        builder.Delay(new InsightAnalysisReportDelay(ctx, outputFile.LocalPath))))));
            }
        }
    }
}
