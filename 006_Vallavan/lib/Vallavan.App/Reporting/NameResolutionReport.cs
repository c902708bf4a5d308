/*
 * Builds a report of how object references in the workspace resolve, and writes it as CSV, XML or
 * rows of a SQL table. Rows goes through each object that ReportRows.Objects yields and gathers
 * its object-typed variables, parameters and SourceTable property. It resolves each one through
 * the symbol index and yields a Row unless the filter rejects the DeclarationReference built for
 * it. Each save method passes its writer to ReportRows.RunAfterResume with the options'
 * SuspendResume, and the lazy Rows sequence is enumerated only when that writer runs. The Options
 * subclass chosen selects the output format.
 */
using System.Xml.Linq;
using Microsoft.FSharp.Control;
using Microsoft.FSharp.Core;
using Vallavan.Basis;
using Vallavan.Index.Symbol;
using Vallavan.Semantics;
using Vallavan.Syntax;

namespace Vallavan.Prism.Reporting;

/// <summary>
/// How the workspace's object references resolve: each object-typed variable and parameter (global or of a
/// procedure) and each source table, with the object it names in this workspace, in another module
/// (external) or nowhere (unresolved); only the references the filter accepts are written.
/// </summary>
public static class NameResolutionReport
{
    /// <summary>
    /// This is the shared base of the CSV, XML and SQL options. FileName holds a path for the file
    /// formats and the connection string for SQL.
    /// </summary>
    public class Options
    {
        public Options(string fileName, string profileName, object workspaceSource, WorkspaceSymbolIndex symbols, FSharpFunc<DeclarationReference, bool> filter, FSharpAsync<Unit> suspendResume, IProgress<ProgressInfo> progress)
        {
            this.FileName = fileName;
            this.ProfileName = profileName;
            this.WorkspaceSource = workspaceSource;
            this.Symbols = symbols;
            this.Filter = filter;
            this.SuspendResume = suspendResume;
            this.Progress = progress;
        }

        public string FileName { get; }

        public string ProfileName { get; }

        public object WorkspaceSource { get; }

        public WorkspaceSymbolIndex Symbols { get; }

        /// <summary>
        /// A null filter accepts every reference, as checked in Rows.
        /// </summary>
        public FSharpFunc<DeclarationReference, bool> Filter { get; }

        /// <summary>Waits while the report's operation is suspended.</summary>
        public FSharpAsync<Unit> SuspendResume { get; }

        public IProgress<ProgressInfo> Progress { get; }
    }

    public sealed class CsvFileOptions(string fileName, string profileName, object workspaceSource, WorkspaceSymbolIndex symbols, FSharpFunc<DeclarationReference, bool> filter, FSharpAsync<Unit> suspendResume, IProgress<ProgressInfo> progress)
        : Options(fileName, profileName, workspaceSource, symbols, filter, suspendResume, progress);

    public sealed class XmlFileOptions(string fileName, string profileName, object workspaceSource, WorkspaceSymbolIndex symbols, FSharpFunc<DeclarationReference, bool> filter, FSharpAsync<Unit> suspendResume, IProgress<ProgressInfo> progress)
        : Options(fileName, profileName, workspaceSource, symbols, filter, suspendResume, progress);

    public sealed class SqlOptions(string connectionString, string profileName, object workspaceSource, WorkspaceSymbolIndex symbols, FSharpFunc<DeclarationReference, bool> filter, FSharpAsync<Unit> suspendResume, IProgress<ProgressInfo> progress)
        : Options(connectionString, profileName, workspaceSource, symbols, filter, suspendResume, progress)
    {
        /// <summary>
        /// The SQL options pass their connection string into the base FileName slot, and this
        /// property reads it back under its own name.
        /// </summary>
        public string ConnectionString => this.FileName;
    }

    /// <summary>One reference: where it is written (object, procedure or "global", name), what is written, and what it resolves to.</summary>
    public sealed record Row(string SourceModule, string SourceType, string SourceId, string SourceName, string Scope, string Name, string Reference, string Resolution, string TargetModule, string TargetType, string TargetId, string TargetName);

    /// <summary>
    /// This is a lazy iterator, so no object is visited until a writer enumerates it, and each
    /// enumeration walks the workspace again.
    /// </summary>
    internal static IEnumerable<Row> Rows(Options options)
    {
        var symbols = options.Symbols;
        foreach (var o in ReportRows.Objects(symbols, options.Progress, "Name resolution"))
        {
            // For each object, references are collected in this order: globals, then each
            // procedure's parameters followed by its variables, then SourceTable.
            var references = new List<(string Scope, string Name, ObjectReference Reference)>();
            // An array is unwrapped once to its element type, so an array of records counts as a
            // reference to that record's object. Types that have no object reference are skipped.
            void Add(string scope, string name, TypeDefinition type)
            {
                if (type is TypeDefinition.TypeArray array)
                    type = array.Item2;
                if (type.TryObjectRef is { } reference)
                    references.Add((scope, name, reference.Value));
            }
            foreach (var v in o.Variables)
                Add("global", v.Name, v.TypeDefinition);
            foreach (var p in o.Procedures)
            {
                foreach (var a in p.Parameters)
                    Add(p.Name, a.Name, a.TypeDefinition);
                foreach (var v in p.Variables)
                    Add(p.Name, v.Name, v.TypeDefinition);
            }
            // A source table has no variable name, so "SourceTable" is used as both the scope and
            // the name.
            if (o.TryGetObjectReferenceProperty("SourceTable") is { } sourceTable)
                references.Add(("SourceTable", "SourceTable", sourceTable.Value));
            foreach (var (scope, name, reference) in references)
            {
                var resolved = symbols.TryObjectSymbol(o.Symbol, reference);
                DeclarationReference declaration;
                string resolution;
                // These defaults describe an unresolved reference: its type and text as written,
                // with the module and id left empty.
                string targetModule = "", targetType = ReportRows.TypeName(reference.Type), targetId = "", targetName = reference.ToString();
                if (resolved.IsSome)
                {
                    var target = symbols.Object(resolved.Value);
                    var objectReference = DeclarationReference.NewObjectReference(target.QualifiedNameReference);
                    // A target in a different module than the referencing object is wrapped in an
                    // ExternalReference, so the filter can tell external references from local
                    // ones.
                    var external = target.ModuleId != o.ModuleId;
                    declaration = external ? DeclarationReference.NewExternalReference(target.QualifiedNameReference, objectReference) : objectReference;
                    resolution = external ? "External" : "Local";
                    targetModule = ReportRows.ModuleName(symbols, target.ModuleId);
                    targetType = ReportRows.TypeName(target.ObjectType);
                    targetId = ReportRows.Id(target);
                    targetName = target.Name;
                }
                else
                {
                    declaration = DeclarationReference.NewUnresolvableReference(reference.ToString());
                    resolution = "Unresolved";
                }
                // The filter judges the DeclarationReference and not the finished Row, so a
                // rejected reference produces no output at all.
                if (options.Filter == null || options.Filter.Invoke(declaration))
                    yield return new Row(ReportRows.ModuleName(symbols, o.ModuleId), ReportRows.TypeName(o.ObjectType), ReportRows.Id(o), o.Name,
                        scope, name, reference.ToString(), resolution, targetModule, targetType, targetId, targetName);
            }
        }
    }

    static FSharpAsync<Unit> afterResume(Options options, Action write) => ReportRows.RunAfterResume(options.SuspendResume, write);

    public static FSharpAsync<Unit> saveCsvFileAsync(CsvFileOptions options) =>
        afterResume(options, () => ReportRows.WriteCsv(options.FileName, Rows(options)));

    /// <summary>
    /// The whole document is built in memory before it is saved. A null profile or workspace
    /// becomes an empty attribute, and each Row becomes one Reference element with Source and
    /// Target children.
    /// </summary>
    public static FSharpAsync<Unit> saveXmlFileAsync(XmlFileOptions options) =>
        afterResume(options, () =>
            new XDocument(new XElement("NameResolution",
                new XAttribute("profile", options.ProfileName ?? ""),
                new XAttribute("workspace", options.WorkspaceSource?.ToString() ?? ""),
                Rows(options).Select(r => new XElement("Reference",
                    new XAttribute("scope", r.Scope), new XAttribute("name", r.Name), new XAttribute("reference", r.Reference), new XAttribute("resolution", r.Resolution),
                    new XElement("Source", new XAttribute("module", r.SourceModule), new XAttribute("type", r.SourceType), new XAttribute("id", r.SourceId), new XAttribute("name", r.SourceName)),
                    new XElement("Target", new XAttribute("module", r.TargetModule), new XAttribute("type", r.TargetType), new XAttribute("id", r.TargetId), new XAttribute("name", r.TargetName))))))
            .Save(options.FileName));

    /// <summary>Writes the references into the NameResolution table.</summary>
    public static FSharpAsync<Unit> saveSqlAsync(SqlOptions options) =>
        afterResume(options, () => ReportSql.Write(options.ConnectionString, "NameResolution", options.ProfileName, options.WorkspaceSource, Rows(options)));
}
