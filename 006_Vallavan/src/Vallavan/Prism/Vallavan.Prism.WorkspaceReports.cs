/*
 * Produces tab-separated report files from a workspace object. It first polls an analysis status
 * until it leaves Pending, then writes every item of ctx.ObjectHandle.CurrentObjectLines as one
 * record. There are two wait-and-save pairs: one reads context.staticAnalysis and the other reads
 * context.versionControlAnalysis. The two report methods each run one pair in order. Both save
 * methods read the same CurrentObjectLines collection, so the file holds whatever lines the
 * current object exposes when the save runs.
 */
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading.Tasks;
using CsvHelper;
using CsvHelper.Configuration;
using Vallavan.Basis;
using Vallavan.Prism.ViewModel;

namespace Vallavan.Prism
{
    // --------------------------------------------------------------
    // Workspace reports
    // --------------------------------------------------------------

    public static partial class WorkspaceReports
    {
        public static async Task waitForImmediateInsightsToComplete(WorkspaceDialogContext ctx, Uri outputFile)
        {
            // Wait for the immediate insights to complete
            ObjectStaticAnalysisViewModel staticAnalysis = ctx.ObjectHandle.CurrentObject.context.staticAnalysis;

            // Polls every 100 ms with no timeout; the loop ends only when some other code moves
            // status away from Pending.
            while (staticAnalysis.status == StaticAnalysisStatus.Pending)
                await Task.Delay(100);

            // Any status other than Pending or Ok counts as failure, and the exception propagates
            // to the report method, so the save step never runs.
            if (staticAnalysis.status == StaticAnalysisStatus.Ok)
            {
                ctx.Logger.Information("Immediate insights ready");
            }
            else
            {
                ctx.Logger.Error("Immediate insights failed");
                throw new Exception("Immediate insights failed");
            }
        }

        public static async Task saveImmediateInsightsToFile(WorkspaceDialogContext ctx, Uri outputFile)
        {
            string outputPath = outputFile.LocalPath;

            ctx.Logger.Information("Saving immediate insights report to file at {path}", outputPath);

            using var outputStream = IOExtensions.createWriteStream(outputPath);

            using var writer = new StreamWriter(outputStream);

            // Invariant culture formats values the same whatever the machine's culture, and the
            // tab delimiter makes the output tab-separated rather than comma-separated.
            var csvConfig =
                new CsvConfiguration(CultureInfo.InvariantCulture)
                {
                    Encoding = Encoding.UTF8,
                    AllowComments = true,
                    Delimiter = "\t"
                };

            // With leaveOpen false, disposing the CsvWriter also disposes the StreamWriter. The
            // using declarations dispose in reverse order at method exit, and that disposal is
            // what flushes the buffered rows to the file.
            using var csvStream = new CsvWriter(writer, csvConfig, leaveOpen: false);
            foreach (var row in ctx.ObjectHandle.CurrentObjectLines.Cast<object>())
            {
                csvStream.WriteRecord(row);
                // Each line is written to the csv file as its own record
                await csvStream.NextRecordAsync();
            }

            ctx.Logger.Information("Saved immediate insights to '{output}'", outputPath);

            // Disposal, and so the final flush of the rows, happens only after this one-second
            // delay ends.
            await Task.Delay(TimeSpan.FromSeconds(1));
        }

        public static async Task waitForVersionControlInsightsToComplete(WorkspaceDialogContext ctx, Uri outputFile)
        {
            // Wait for the version control analysis to complete
            var staticAnalysis = ctx.ObjectHandle.CurrentObject.context.versionControlAnalysis;

            // Uses the same polling and failure rule as the immediate-insights wait, applied to
            // the version control analysis status.
            while (staticAnalysis.status == StaticAnalysisStatus.Pending)
                await Task.Delay(100);

            if (staticAnalysis.status == StaticAnalysisStatus.Ok)
            {
                ctx.Logger.Information("Version Control Analysis ready");
            }
            else
            {
                ctx.Logger.Error("Version Control Analysis failed");
                throw new Exception("Version Control Analysis failed");
            }
        }

        public static async Task saveVersionControlInsightsToFile(WorkspaceDialogContext ctx, Uri outputFile, int commitIdx)
        {
            string outputPath = outputFile.LocalPath;

            ctx.Logger.Information("Saving version control insights to file at {path}", outputPath);

            using var outputStream = IOExtensions.createWriteStream(outputPath);
            using var writer = new StreamWriter(outputStream);

            var csvConfig =
                new CsvConfiguration(CultureInfo.InvariantCulture)
                {
                    Encoding = Encoding.UTF8,
                    AllowComments = true,
                    Delimiter = "\t"
                };

            // With leaveOpen true, the StreamWriter stays open when the CsvWriter is disposed. The
            // flushes after the loop therefore push the buffered rows through each layer
            // explicitly before disposal.
            using var csvStream = new CsvWriter(writer, csvConfig, leaveOpen: true);

            foreach (var row in ctx.ObjectHandle.CurrentObjectLines.Cast<object>())
            {
                csvStream.WriteRecord(row);
                // Each line is written to the csv file as its own record
                await csvStream.NextRecordAsync();
            }

            await csvStream.FlushAsync();
            await writer.FlushAsync();
            await outputStream.FlushAsync();

            ctx.Logger.Information("Saved version control insights to '{output}'", outputFile.LocalPath);
        }

        public static async Task immediateInsightsReport(WorkspaceDialogContext ctx, Uri outputFile)
        {
            // The save reads rows only after the wait succeeds; if the wait throws, this call
            // writes no file.
            await waitForImmediateInsightsToComplete(ctx, outputFile);
            await saveImmediateInsightsToFile(ctx, outputFile);
        }

        public static async Task versionControlInsightsReport(WorkspaceDialogContext ctx, Uri outputFile, int commitIdx)
        {
            await waitForVersionControlInsightsToComplete(ctx, outputFile);
            await saveVersionControlInsightsToFile(ctx, outputFile, commitIdx);
        }
    }
}
