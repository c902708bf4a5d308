using System.Collections.Concurrent;
using System.Globalization;
using System.Text;
using System.Xml.Linq;
using Microsoft.Extensions.ObjectPool;
using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Control;
using Microsoft.FSharp.Core;
using Vallavan.FileSystem;
using Vallavan.Index.Symbol;
using Vallavan.Semantics;
using Vallavan.Syntax;
using Vallavan.Syntax.Xliff;
using NavTranslation = Microsoft.Dynamics.Nav.CodeAnalysis.Translation;

namespace Vallavan.Syntax.Xliff
{
    /// <summary>A translation unit's id in an XLIFF file, hashed ("Table 1994964448 - Field
    /// 4200184881") and with names ("Table Customer - Field No.").</summary>
    [Serializable]
    public sealed record TranslationId(string Hashed, string Named)
    {
        public override string ToString() => Hashed;
    }

    /// <summary>
    /// Builds a translation unit id from the kinds and names of the elements on the way to it.
    /// Names are hashed as the AL compiler's language files hash them (its served
    /// <c>LanguageFileUtilities.GetNameHash</c>).
    /// </summary>
    public sealed class TranslationIdBuilder
    {
        readonly List<(string Kind, string Name)> segments = new();

        public TranslationIdBuilder Append(string kind, string name)
        {
            segments.Add((kind, name ?? ""));
            return this;
        }
        public void Clear() => segments.Clear();
        public int Count => segments.Count;

        public string ToString(bool hashed)
        {
            var sb = new StringBuilder();
            foreach (var (kind, name) in segments)
            {
                if (sb.Length > 0) sb.Append(" - ");
                sb.Append(kind).Append(' ').Append(hashed ? NavTranslation.LanguageFileUtilities.GetNameHash(name) : name);
            }
            return sb.ToString();
        }
        public override string ToString() => ToString(true);
        public TranslationId ToTranslationId() => new TranslationId(ToString(true), ToString(false));
    }

    /// <summary>The shared pool of id builders (each is cleared when it comes back).</summary>
    public static class TranslationIdBuilderPool
    {
        sealed class Policy : PooledObjectPolicy<TranslationIdBuilder>
        {
            public override TranslationIdBuilder Create() => new TranslationIdBuilder();
            public override bool Return(TranslationIdBuilder obj) { obj.Clear(); return true; }
        }
        public static ObjectPool<TranslationIdBuilder> Instance { get; } = new DefaultObjectPool<TranslationIdBuilder>(new Policy());
    }
}

namespace Vallavan.Semantics.Xliff
{
    /// <summary>Translation ids of the elements node paths lead to (the module Semantics.Xliff).</summary>
    public static class XliffSemanticsExtensions
    {
        static string ObjectKind(ObjectType t) => t switch
        {
            ObjectType.TableExtension => "TableExtension",
            ObjectType.PageExtension => "PageExtension",
            ObjectType.ReportExtension => "ReportExtension",
            ObjectType.EnumExtension => "EnumExtensionType",
            ObjectType.Enum => "EnumType",
            ObjectType.XmlPort => "XmlPort",
            _ => t.ToString(),
        };

        /// <summary>Whether a path names something inside its object that the language file has
        /// a translation id for (a step the id is made of, past the object itself).</summary>
        public static bool HasTranslationId(NodePath path)
        {
            var builder = new TranslationIdBuilder();
            AppendNodePath(builder, path, FSharpOption<bool>.Some(false));
            return builder.Count > 0;
        }

        /// <summary>Appends the path's steps the way the language file names them; contextualize
        /// adds the object first.</summary>
        public static void AppendNodePath(TranslationIdBuilder builder, NodePath path, FSharpOption<bool> contextualize)
        {
            bool withObject = contextualize == null || contextualize.Value;
            foreach (var step in path.Descend)
            {
                switch (step)
                {
                    case NodePath.ObjectStep o when withObject:
                        builder.Append(ObjectKind(o.Item.Node.ObjectType), o.Item.Node.Identifier.Name); break;
                    case NodePath.FieldStep f:
                        builder.Append("Field", f.Item.Node.Item3.Name); break;
                    case NodePath.ProcedureStep p when step.TryDeclarationIdentifier is { } pid:
                        builder.Append("Method", pid.Value.Name); break;
                    case NodePath.TriggerStep t:
                        builder.Append("Method", t.Item.Node.Identifier.Name); break;
                    case NodePath.VariableStep v:
                        builder.Append("NamedType", v.Item.Node.Identifier.Name); break;
                    case NodePath.EnumValueStep e when step.TryDeclarationIdentifier is { } eid:
                        builder.Append("EnumValue", eid.Value.Name); break;
                    case NodePath.PageControlStep c:
                        builder.Append("Control", c.Item.Node.Control.Name); break;
                    case NodePath.PageActionStep a:
                        builder.Append("Action", a.Item.Node.Action.Name); break;
                    case NodePath.ReportDataItemStep d:
                        builder.Append("ReportDataItem", d.Item.Node.Name); break;
                    case NodePath.ReportColumnStep c:
                        builder.Append("ReportColumn", c.Item.Node.Name); break;
                    case NodePath.ReportLabelStep l:
                        builder.Append("ReportLabel", l.Item.Node.Name); break;
                    case NodePath.QueryColumnStep q:
                        builder.Append("QueryColumn", q.Item.Node.Name.Name); break;
                    case NodePath.RequestPageStep:
                        builder.Append("RequestPage", "RequestOptionsPage"); break;
                    case NodePath.PropertyStep or NodePath.ExpressionPropertyStep or NodePath.RootPropertiesStep when step.TryDeclarationIdentifier is { } prop:
                        builder.Append("Property", prop.Value.Name); break;
                }
            }
        }
    }
}

namespace Vallavan.Index.Xliff
{
    [Serializable]
    public sealed record XliffTarget(string Text, FSharpOption<string> State);
    /// <summary>A note of a trans-unit: who it is from, what it annotates (source, target, general),
    /// its language and priority when given, and its text.</summary>
    [Serializable]
    public sealed record XliffNote(FSharpValueOption<string> From, FSharpValueOption<string> Annotates, FSharpValueOption<string> Language, FSharpValueOption<int> Priority, string Text);

    /// <summary>One trans-unit of an XLIFF file.</summary>
    [Serializable]
    public sealed record XliffTranslationUnit(string Id, string Source, FSharpOption<XliffTarget> Target, FSharpList<XliffNote> Notes, FilePath File)
    {
        /// <summary>The attributes of the &lt;file&gt; element the unit stands in.</summary>
        public XliffFileHeader Header { get; init; }
    }

    /// <summary>The attributes of an XLIFF &lt;file&gt; element: the original it translates, its
    /// source and target languages and its data type (empty when absent).</summary>
    [Serializable]
    public sealed record XliffFileHeader(string Original, string SourceLanguage, string TargetLanguage, string Datatype);

    /// <summary>A translation unit with the module and file it was read from.</summary>
    [Serializable]
    public sealed record ContextualizedXliffTranslationUnit(
        XliffTranslationUnit TranslationUnit, FilePath FilePath, Guid ContainerModuleId, string ContainerModuleName, bool IsExclusiveToContainerModule)
    {
        /// <summary>The &lt;file&gt; element the unit was read from.</summary>
        public XliffFileHeader File => TranslationUnit.Header;
    }

    /// <summary>How a translation unit was found: by its id, or by its source text.</summary>
    public enum TranslationUnitMatch { ById, BySource }

    /// <summary>
    /// The translations of a workspace's objects: the trans-units of the XLIFF files in each
    /// module's folder (Translations folders included), by target language.
    /// </summary>
    public sealed class WorkspaceLanguageTranslationIndexAgent
    {
        readonly WorkspaceSymbolIndex symbols;
        readonly ConcurrentDictionary<(int, string), IReadOnlyDictionary<string, ContextualizedXliffTranslationUnit>> ready = new();

        public WorkspaceLanguageTranslationIndexAgent(WorkspaceSymbolIndex symbols) { this.symbols = symbols; }

        // The app hands in a LanguageToLanguage pair: its target language is the one the XLIFF files are read for.
        static string Key(object mapping) => (mapping is Vallavan.Basis.LanguageToLanguage pair ? pair.Target.ToString() : mapping?.ToString())?.ToLowerInvariant() ?? "";

        /// <summary>Reads the XLIFF files of the object's module whose target language is the
        /// mapping's, and keeps their units for the object.</summary>
        public FSharpAsync<Unit> CreateAsync(int objectSymbol, object mapping, bool includeExtensions) =>
            FSharpAsync.AwaitTask(Task.Run(() =>
            {
                ready[(objectSymbol, Key(mapping))] = Load(symbols.ModuleId(objectSymbol), Key(mapping));
            }).ContinueWith(_ => (Unit)null));

        public bool HasObjectTranslationsReady(int objectSymbol, object mapping, bool includeExtensions) =>
            ready.ContainsKey((objectSymbol, Key(mapping)));

        /// <summary>The unit with the given id in the object's translations, if read.</summary>
        public FSharpOption<ContextualizedXliffTranslationUnit> TryFind(int objectSymbol, object mapping, string id) =>
            ready.TryGetValue((objectSymbol, Key(mapping)), out var units) && units.TryGetValue(id, out var u) ? FSharpOption<ContextualizedXliffTranslationUnit>.Some(u) : null;

        IReadOnlyDictionary<string, ContextualizedXliffTranslationUnit> Load(Guid module, string language)
        {
            var result = new Dictionary<string, ContextualizedXliffTranslationUnit>();
            var moduleInfo = symbols.TryGetModule(module);
            var folders = symbols.CompilationUnits.Where(u => u.ModuleId == module).Select(u => Path.GetDirectoryName(u.Filestamp.Path.Value)).Where(d => d != null).Distinct();
            foreach (var dir in folders.DefaultIfEmpty(symbols.WorkspacePath).Select(translationsFolder).Where(d => d != null).Distinct())
            {
                foreach (var file in Directory.EnumerateFiles(dir, "*.xlf", SearchOption.AllDirectories))
                {
                    foreach (var unit in Read(file, language))
                        result[unit.Id] = new ContextualizedXliffTranslationUnit(unit, unit.File, module, moduleInfo?.Value.Name ?? "", true);
                }
            }
            return result;
        }

        /// <summary>
        /// The folder whose XLIFF files are a file's folder's translations: the nearest that holds an
        /// app.json, or else the workspace's folder that holds it (one of the folders the index was
        /// loaded from, wherever it is; the workspace path for an index made from sources alone).
        /// </summary>
        string translationsFolder(string folder)
        {
            var top = symbols.folders.Where(f => folder == f || folder.StartsWith(f + Path.DirectorySeparatorChar, StringComparison.Ordinal))
                .OrderBy(f => f.Length).FirstOrDefault() ?? symbols.WorkspacePath;
            for (var dir = folder; dir != null && dir.StartsWith(top ?? "", StringComparison.Ordinal); dir = Path.GetDirectoryName(dir))
            {
                if (File.Exists(Path.Combine(dir, "app.json")) || dir == top)
                    return dir;
            }
            return null;
        }

        /// <summary>The trans-units of an XLIFF 1.2 file, when its target language is the given one
        /// (any language when none is given).</summary>
        public static IEnumerable<XliffTranslationUnit> Read(string file, string language)
        {
            // An attribute by its local name (xml:lang is "lang" in the xml namespace).
            static FSharpValueOption<string> Attr(XElement e, string name) =>
                e.Attributes().FirstOrDefault(a => a.Name.LocalName == name) is { } a ? FSharpValueOption<string>.NewValueSome(a.Value) : FSharpValueOption<string>.ValueNone;
            XDocument doc;
            try { doc = XDocument.Load(file); } catch (System.Xml.XmlException) { yield break; }
            foreach (var f in doc.Descendants().Where(e => e.Name.LocalName == "file"))
            {
                var target = (string)f.Attribute("target-language") ?? "";
                if (language.Length > 0 && !string.Equals(target, language, StringComparison.OrdinalIgnoreCase)) continue;
                var header = new XliffFileHeader((string)f.Attribute("original") ?? "", (string)f.Attribute("source-language") ?? "", target, (string)f.Attribute("datatype") ?? "");
                foreach (var tu in f.Descendants().Where(e => e.Name.LocalName == "trans-unit"))
                {
                    var t = tu.Elements().FirstOrDefault(e => e.Name.LocalName == "target");
                    yield return new XliffTranslationUnit(
                        (string)tu.Attribute("id") ?? "",
                        tu.Elements().FirstOrDefault(e => e.Name.LocalName == "source")?.Value ?? "",
                        t == null ? null : FSharpOption<XliffTarget>.Some(new XliffTarget(t.Value, (string)t.Attribute("state") is { } s ? FSharpOption<string>.Some(s) : null)),
                        ListModule.OfSeq(tu.Elements().Where(e => e.Name.LocalName == "note")
                            .Select(n => new XliffNote(Attr(n, "from"), Attr(n, "annotates"), Attr(n, "lang"),
                                int.TryParse((string)n.Attribute("priority"), out var priority) ? FSharpValueOption<int>.NewValueSome(priority) : FSharpValueOption<int>.ValueNone,
                                n.Value)).ToList()),
                        FilePath.New(file)) { Header = header };
                }
            }
        }
    }
}
