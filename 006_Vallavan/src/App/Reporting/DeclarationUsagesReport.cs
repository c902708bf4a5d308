/*
 * Usage counts are produced lazily. Rows walks each object and yields a row for each procedure,
 * then each field. Each row blocks on its own usages query. Both the CSV and the XML writer read
 * Rows, and writing starts only after the operation's suspend/resume wait, so the queries run
 * while the file is being produced.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Xml.Linq;
using Microsoft.FSharp.Control;
using Microsoft.FSharp.Core;
using Vallavan.Basis;
using Vallavan.Index.Symbol;
using Vallavan.Semantics;

namespace Vallavan.Prism.Reporting;

/// <summary>
/// How often each procedure and field of the workspace is used: for each, the usage search of the find usages
/// command (UsagesQueryWorkflow) is run over the workspace and its usages are counted.
/// </summary>
public static class DeclarationUsagesReport
{
    /// <summary>
    /// The two sealed subclasses choose the output format; the contents are the same for both.
    /// </summary>
    public class Options
    {
        public Options(string fileName, string profileName, object workspaceSource, WorkspaceSymbolIndex symbols, FSharpAsync<Unit> suspendResume, IProgress<ProgressInfo> progress)
        {
            this.FileName = fileName;
            this.ProfileName = profileName;
            this.WorkspaceSource = workspaceSource;
            this.Symbols = symbols;
            this.SuspendResume = suspendResume;
            this.Progress = progress;
        }

        public string FileName { get; }

        public string ProfileName { get; }

        public object WorkspaceSource { get; }

        public WorkspaceSymbolIndex Symbols { get; }

        /// <summary>Waits while the report's operation is suspended.</summary>
        public FSharpAsync<Unit> SuspendResume { get; }

        public IProgress<ProgressInfo> Progress { get; }
    }

    public sealed class CsvOptions(string fileName, string profileName, object workspaceSource, WorkspaceSymbolIndex symbols, FSharpAsync<Unit> suspendResume, IProgress<ProgressInfo> progress)
        : Options(fileName, profileName, workspaceSource, symbols, suspendResume, progress);

    public sealed class XmlOptions(string fileName, string profileName, object workspaceSource, WorkspaceSymbolIndex symbols, FSharpAsync<Unit> suspendResume, IProgress<ProgressInfo> progress)
        : Options(fileName, profileName, workspaceSource, symbols, suspendResume, progress);

    /// <summary>One declaration: the object it is in, its kind and name, and the number of its usages.</summary>
    public sealed record Row(string Module, string Type, string Id, string Object, string Kind, string Declaration, int Usages);

    /// <summary>
    /// The declaration is addressed as an external reference through its object's qualified name.
    /// It is searched as a single target with no object filter, and the query runs to completion on
    /// the calling thread.
    /// </summary>
    static int usageCount(WorkspaceSymbolIndex symbols, ObjectSymbolIndexNode o, DeclarationReference declaration)
    {
        var target = DeclarationReference.NewExternalReference(o.QualifiedNameReference, declaration);
        var search = new DeclarationReferenceSearchOptions(DeclarationTarget.NewSingle(target), FSharpValueOption<int>.ValueNone,
            SearchObjectFilter.All, FSharpValueOption<bool>.ValueNone, null);
        // Because the token is CancellationToken.None, a count, once started, cannot be cancelled.
        var workflow = new UsagesQueryWorkflow(symbols, search, CancellationToken.None, null);
        workflow.Start();
        // Wait blocks the thread that is enumerating the rows until this one count is done.
        workflow.Completion.Wait();
        return workflow.UsageCount;
    }

    /// <summary>
    /// Worked example: for an object with two procedures and one field, three rows are yielded.
    /// Each count is taken only when its row is enumerated.
    /// </summary>
    internal static IEnumerable<Row> Rows(Options options)
    {
        var symbols = options.Symbols;
        foreach (var o in ReportRows.Objects(symbols, options.Progress, "Declaration usages"))
        {
            // The module, type and id are looked up once per object and shared by all of its rows.
            string module = ReportRows.ModuleName(symbols, o.ModuleId), type = ReportRows.TypeName(o.ObjectType), id = ReportRows.Id(o);
            foreach (var p in o.Procedures)
                yield return new Row(module, type, id, o.Name, "Procedure", p.Name,
                    usageCount(symbols, o, DeclarationReference.NewProcedureDeclarationReference(p.Node.Item1)));
            foreach (var f in o.Fields)
                yield return new Row(module, type, id, o.Name, "Field", f.Name,
                    usageCount(symbols, o, DeclarationReference.NewFieldDeclarationReference(f.TypedIdentifier)));
        }
    }

    /// <summary>
    /// The write action runs only after the operation's suspend/resume wait completes.
    /// </summary>
    static FSharpAsync<Unit> afterResume(Options options, Action write) => ReportRows.RunAfterResume(options.SuspendResume, write);

    public static FSharpAsync<Unit> saveCsvFileAsync(CsvOptions options) =>
        afterResume(options, () => ReportRows.WriteCsv(options.FileName, Rows(options)));

    /// <summary>
    /// The XElement constructor enumerates Rows, so every usage query finishes before Save writes
    /// the file. A null profile or workspace is written as an empty attribute.
    /// </summary>
    public static FSharpAsync<Unit> saveXmlFileAsync(XmlOptions options) =>
        afterResume(options, () =>
            new XDocument(new XElement("DeclarationUsages",
                new XAttribute("profile", options.ProfileName ?? ""),
                new XAttribute("workspace", options.WorkspaceSource?.ToString() ?? ""),
                Rows(options).Select(r => new XElement("Declaration",
                    new XAttribute("module", r.Module), new XAttribute("type", r.Type), new XAttribute("id", r.Id), new XAttribute("object", r.Object),
                    new XAttribute("kind", r.Kind), new XAttribute("name", r.Declaration), new XAttribute("usages", r.Usages)))))
            .Save(options.FileName));
}
