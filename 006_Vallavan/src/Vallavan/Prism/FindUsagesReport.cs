/*
 * Carries the outcome of one usage search as an immutable record and turns it into JSON or a
 * timestamp string. The constructor stores every value as given, so UsageCount is not derived from
 * Usages and Elapsed is not derived from the two timestamps; the caller keeps them consistent.
 * Both JSON methods only build a delayed async around a helper object, so the stream or string is
 * produced when the caller runs that async.
 */
using Microsoft.FSharp.Core;
using Microsoft.FSharp.Control;
using Microsoft.FSharp.Collections;
using Vallavan.Basis;
using Vallavan.Index.Symbol;
using Vallavan.Semantics;
using Vallavan.Workspace;
using Serilog;
using System;
using System.Collections.Immutable;
using System.Diagnostics.CodeAnalysis;

namespace Vallavan.Prism {
    /// <summary>
    /// A collection of data gathered in a search for usages.
    /// </summary>
    [Serializable]
    [NoComparison]
    [NoEquality]
    [CompilationMapping(SourceConstructFlags.RecordType)]
    public sealed class FindUsagesReport {
        [CompilationMapping(SourceConstructFlags.Field, 0)]
        public WorkspaceSourceRef Workspace { get; }
        [CompilationMapping(SourceConstructFlags.Field, 1)]
        public string ReportFileName { get; }
        [CompilationMapping(SourceConstructFlags.Field, 2)]
        public FSharpOption<CommitInfo> Commit { get; }
        [CompilationMapping(SourceConstructFlags.Field, 3)]
        public bool Is64Bit { get; }
        [CompilationMapping(SourceConstructFlags.Field, 4)]
        public FSharpOption<PendingChangesInfo> PendingChanges { get; }
        /// <summary>
        /// Usages holds the links themselves; UsageCount beside it is a separate value the caller
        /// supplies.
        /// </summary>
        [CompilationMapping(SourceConstructFlags.Field, 5)]
        public ImmutableArray<Link> Usages { get; }
        [CompilationMapping(SourceConstructFlags.Field, 6)]
        public int UsageCount { get; }
        /// <summary>
        /// Start, stop and elapsed time are three independent inputs; none of them is computed from
        /// the others here.
        /// </summary>
        [CompilationMapping(SourceConstructFlags.Field, 7)]
        public DateTimeOffset StartTimestamp { get; }
        [CompilationMapping(SourceConstructFlags.Field, 8)]
        public DateTimeOffset StopTimestamp { get; }
        [CompilationMapping(SourceConstructFlags.Field, 9)]
        public TimeSpan Elapsed { get; }
        [CompilationMapping(SourceConstructFlags.Field, 10)]
        public ProgressIndex Progress { get; }
        [CompilationMapping(SourceConstructFlags.Field, 11)]
        public ImmutableArray<String> Log { get; }
        /// <summary>
        /// Keeps the record's fields and properties from being trimmed, since the %+A printing in
        /// ToString reads them by reflection.
        /// </summary>
        [DynamicDependency(DynamicallyAccessedMemberTypes.PublicFields | DynamicallyAccessedMemberTypes.NonPublicFields | DynamicallyAccessedMemberTypes.PublicProperties | DynamicallyAccessedMemberTypes.NonPublicProperties, typeof(FindUsagesReport))]
        public FindUsagesReport(WorkspaceSourceRef workspace, string reportFileName, FSharpOption<CommitInfo> commit, bool is64Bit, FSharpOption<PendingChangesInfo> pendingChanges, ImmutableArray<Link> usages, int usageCount, DateTimeOffset startTimestamp, DateTimeOffset stopTimestamp, TimeSpan elapsed, ProgressIndex progress, ImmutableArray<String> log) {
            this.Workspace = workspace;
            this.ReportFileName = reportFileName;
            this.Commit = commit;
            this.Is64Bit = is64Bit;
            this.PendingChanges = pendingChanges;
            this.Usages = usages;
            this.UsageCount = usageCount;
            this.StartTimestamp = startTimestamp;
            this.StopTimestamp = stopTimestamp;
            this.Elapsed = elapsed;
            this.Progress = progress;
            this.Log = log;
        }
        /// <summary>
        /// %+A prints every field with its name, including each usage and each log line, so the
        /// text grows with the size of the report.
        /// </summary>
        public override string ToString() {
            return ExtraTopLevelOperators.PrintFormatToString<FSharpFunc<FindUsagesReport, string>>(new PrintfFormat<FSharpFunc<FindUsagesReport, string>, Unit, string, string, FindUsagesReport>("%+A")).Invoke(this);
        }
        /// <summary>
        /// The format gives 14 digits for year through second plus an offset such as +05:30 or
        /// -08:00; removing colons makes that +0530 or -0800, so the result is 19 characters with
        /// no colon anywhere in it.
        /// </summary>
        public static string FormatDateTimeOffset(DateTimeOffset dateTimeOffset) {
            return dateTimeOffset.ToString("yyyyMMddHHmmsszzz").Replace(":", "");
        }
        public string WorkspaceDescriptor {
            get {
                // Throws NullReferenceException if the record was built with a null Workspace,
                // since the constructor does not check it.
                return this.Workspace.ToString();
            }
        }
        /// <summary>
        /// Nothing runs until the returned async is started. The report is written by hand as
        /// indented JSON (h.FindUsagesReport.WriteJsonDelay): workspace, file name, commit, pending
        /// changes, metrics, progress, the usages as text and the log. The stream is flushed but
        /// not closed; the caller still owns it. verboseErrors and logger are not used here.
        /// </summary>
        public FSharpAsync<Unit> WriteJsonAsync(WorkspaceSymbolIndex symbols, System.IO.Stream stream, bool verboseErrors, ILogger logger) {
            // Delay calls into the helper on each run, so starting the returned async twice writes
            // the JSON to the stream twice.
            return ExtraTopLevelOperators.DefaultAsyncBuilder.Delay<Unit>(new h.FindUsagesReport.WriteJsonDelay(this, symbols, stream));
        }
        /// <summary>The same JSON as WriteJsonAsync, as text (written to a memory stream first).</summary>
        public FSharpAsync<string> ToJsonStringAsync(WorkspaceSymbolIndex symbols, bool verboseErrors, ILogger logger) {
            // Unlike WriteJsonAsync, verboseErrors and logger are handed on to the helper here.
            return ExtraTopLevelOperators.DefaultAsyncBuilder.Delay<string>(new h.FindUsagesReport.ToJsonString(this, symbols, verboseErrors, logger));
        }
    }
}
