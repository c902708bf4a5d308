using System.Collections.Concurrent;
using System.Collections.Immutable;
using System.Globalization;
using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Core;
using Vallavan.Syntax;
using Vallavan.Workspace;

namespace Vallavan.Index.Symbol
{
    /// <summary>The direction of a topological order over the module dependency graph.</summary>
    public enum TopologicalDirection { BottomUp, TopDown }

    /// <summary>
    /// The symbol index of a workspace: every object of every module, each with a number (its
    /// symbol), looked up by module, type, id and name; the modules and their dependencies; and the
    /// parsed compilation units with their diagnostics.
    /// </summary>
    [Serializable]
    public sealed partial class WorkspaceSymbolIndex
    {
        readonly ImmutableArray<ObjectSymbolIndexNode> objects;
        readonly ImmutableDictionary<Guid, Module> modules;
        readonly ImmutableArray<CompilationUnitInfo> compilationUnits;
        readonly Dictionary<(Guid, ObjectType, string), List<int>> byName = new();
        readonly Dictionary<(Guid, ObjectType, int), List<int>> byId = new();
        readonly Dictionary<(ObjectType, string), List<int>> byNameAnyModule = new();
        readonly Dictionary<(ObjectType, int), List<int>> byIdAnyModule = new();

        WorkspaceSymbolIndex(string workspacePath, IReadOnlyList<(Module module, IReadOnlyList<ParsedCompilationUnit> units)> sources)
        {
            WorkspacePath = workspacePath;
            var objs = ImmutableArray.CreateBuilder<ObjectSymbolIndexNode>();
            var units = ImmutableArray.CreateBuilder<CompilationUnitInfo>();
            var mods = ImmutableDictionary.CreateBuilder<Guid, Module>();
            foreach (var (module, parsedUnits) in sources)
            {
                mods[module.Id] = module;
                foreach (var parsed in parsedUnits)
                {
                    var file = new Filestamp(FileSystem.FilePath.New(parsed.Path ?? ""), File.Exists(parsed.Path) ? File.GetLastWriteTimeUtc(parsed.Path) : DateTime.MinValue);
                    var ns = parsed.Objects.IsEmpty ? NamespaceName.Global : parsed.Objects.Head.Namespace;
                    // The file's objects get the next symbols, in the order the file holds them; each
                    // object's node is given the unit that lists them all.
                    int first = objs.Count;
                    var unit = new CompilationUnitInfo
                    {
                        ModuleId = module.Id,
                        Filestamp = file,
                        Namespace = ns.IsGlobal ? null : FSharpOption<NamespaceName>.Some(ns),
                        Usings = parsed.Objects.IsEmpty ? FSharpList<NamespaceName>.Empty : parsed.Objects.Head.Usings,
                        Diagnostics = parsed.Diagnostics,
                        AlObjects = ListModule.OfSeq(parsed.Objects.Select((obj, i) => new AlObjectInfo(first + i, obj.NameReference, obj.Position,
                            new Position(obj.Position.Line, obj.Position.Column, obj.Position.StopIndex, obj.Position.StopIndex), file))),
                    };
                    foreach (var obj in parsed.Objects)
                        objs.Add(new ObjectSymbolIndexNode(this, objs.Count, module.Id, obj, unit));
                    units.Add(unit);
                }
            }
            objects = objs.ToImmutable();
            modules = mods.ToImmutable();
            compilationUnits = units.ToImmutable();
            foreach (var node in objects)
            {
                var key = NameKey(node.Name);
                Add(byName, (node.ModuleId, node.ObjectType, key), node.Symbol);
                Add(byNameAnyModule, (node.ObjectType, key), node.Symbol);
                // Names qualified with the namespace find the object too.
                if (!node.Object.Namespace.IsGlobal)
                {
                    var qualified = NameKey(node.Object.Namespace + "." + node.Name);
                    Add(byName, (node.ModuleId, node.ObjectType, qualified), node.Symbol);
                    Add(byNameAnyModule, (node.ObjectType, qualified), node.Symbol);
                }
                if (node.Id.IsSome)
                {
                    Add(byId, (node.ModuleId, node.ObjectType, node.Id.Item), node.Symbol);
                    Add(byIdAnyModule, (node.ObjectType, node.Id.Item), node.Symbol);
                }
            }
        }

        static void Add<TKey>(Dictionary<TKey, List<int>> map, TKey key, int symbol)
        {
            if (!map.TryGetValue(key, out var list)) map[key] = list = new List<int>();
            list.Add(symbol);
        }

        static string NameKey(string name) => QualifiedName.Of(name ?? "").ToString().ToUpperInvariant();

        // ---- building ---------------------------------------------------------------------------

        /// <summary>Builds an index from modules and their parsed files.</summary>
        public static WorkspaceSymbolIndex Create(string workspacePath, IEnumerable<(Module module, IEnumerable<ParsedCompilationUnit> units)> sources) =>
            new WorkspaceSymbolIndex(workspacePath, sources.Select(s => (s.module, (IReadOnlyList<ParsedCompilationUnit>)s.units.ToList())).ToList());

        /// <summary>
        /// Opens a workspace folder: every app.json under it is a module, and every .al file
        /// belongs to the module whose app.json is in its nearest folder. Files are parsed in
        /// parallel; the order of objects follows the files' paths.
        /// </summary>
        public static WorkspaceSymbolIndex LoadFolder(string folder, CancellationToken cancellationToken = default) =>
            LoadFolders(folder, new[] { folder }, cancellationToken);

        /// <summary>
        /// Opens the folders of one workspace (a workspace file's folders) as LoadFolder opens one
        /// folder; the index is the workspace path's, and keeps the folders (its file provider reads
        /// their files and their translations are looked for in them, wherever they are).
        /// </summary>
        public static WorkspaceSymbolIndex LoadFolders(string workspacePath, IEnumerable<string> folders, CancellationToken cancellationToken = default)
        {
            var root = Path.GetFullPath(workspacePath);
            var roots = folders.Select(Path.GetFullPath).ToList();
            List<string> filesOf(string pattern) => roots
                .SelectMany(r => Directory.EnumerateFiles(r, pattern, SearchOption.AllDirectories).Where(p => !IsIgnored(r, p)))
                .Distinct()
                .OrderBy(p => p, StringComparer.Ordinal)
                .ToList();
            var appFiles = filesOf("app.json");
            var moduleFolders = appFiles.ToDictionary(p => Path.GetDirectoryName(p), p => global::Vallavan.Workspace.Module.Parse(File.ReadAllText(p)));
            var alFiles = filesOf("*.al");
            var parsed = new ConcurrentDictionary<string, ParsedCompilationUnit>();
            Parallel.ForEach(alFiles, new ParallelOptions { CancellationToken = cancellationToken }, path => parsed[path] = AlParser.ParseFile(path));

            // A folder without an app.json still opens: its files form one module of its own.
            var fallback = new Module { Id = Guid.Empty, Name = Path.GetFileName(root), Publisher = "" };
            var byModule = new Dictionary<Module, List<ParsedCompilationUnit>>();
            foreach (var path in alFiles)
            {
                var module = ModuleOf(path, moduleFolders) ?? fallback;
                if (!byModule.TryGetValue(module, out var list)) byModule[module] = list = new List<ParsedCompilationUnit>();
                list.Add(parsed[path]);
            }
            foreach (var module in moduleFolders.Values)
                if (!byModule.ContainsKey(module)) byModule[module] = new List<ParsedCompilationUnit>();
            var index = Create(root, byModule.Select(kv => (kv.Key, (IEnumerable<ParsedCompilationUnit>)kv.Value)));
            index.folders.AddRange(roots.Select(Path.TrimEndingDirectorySeparator));
            foreach (var appFile in appFiles)
                index.moduleFiles[moduleFolders[Path.GetDirectoryName(appFile)].Id] =
                    new ModuleFile(moduleFolders[Path.GetDirectoryName(appFile)].Id, new Filestamp(FileSystem.FilePath.New(appFile), File.GetLastWriteTimeUtc(appFile)));
            return index;
        }

        static Module ModuleOf(string path, Dictionary<string, Module> moduleFolders)
        {
            for (var dir = Path.GetDirectoryName(path); dir != null; dir = Path.GetDirectoryName(dir))
                if (moduleFolders.TryGetValue(dir, out var module)) return module;
            return null;
        }

        /// <summary>Symbol packages, snapshots and build output hold no workspace source.</summary>
        static bool IsIgnored(string root, string path)
        {
            var relative = Path.GetRelativePath(root, path);
            return relative.Split(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar)
                .Any(s => s is ".alpackages" or ".snapshots" or ".git" or ".vscode" or "node_modules");
        }

        // ---- objects ------------------------------------------------------------------------------

        public string WorkspacePath { get; }
        public int ObjectCount => objects.Length;
        public IEnumerable<ObjectSymbolIndexNode> Objects => objects;
        public IEnumerable<int> ObjectSymbols => Enumerable.Range(0, objects.Length);

        public ObjectSymbolIndexNode Object(int symbol) => objects[symbol];
        public string Name(int symbol) => objects[symbol].Name;
        public string UnqualifiedNameString(int symbol) => objects[symbol].Name;
        public FSharpValueOption<int> Id(int symbol) => objects[symbol].Id;
        public Guid ModuleId(int symbol) => objects[symbol].ModuleId;
        public ObjectType ObjectType(int symbol) => objects[symbol].ObjectType;
        public bool IsTable(int symbol) => objects[symbol].ObjectType == Syntax.ObjectType.Table;
        public FSharpOption<NamespaceName> TryNamespaceName(int symbol) => objects[symbol].Namespace;
        public FSharpOption<QualifiedName> TryNamespace(int symbol) =>
            objects[symbol].Namespace is { } ns ? FSharpOption<QualifiedName>.Some(ns.Value) : null;
        public QualifiedObjectReference Dereference(int symbol) => objects[symbol].QualifiedNameReference;
        public IEnumerable<QualifiedObjectReference> ObjectReferences => objects.Select(o => o.QualifiedNameReference);

        /// <summary>The objects of a type whose name or id matches, in any module.</summary>
        public IEnumerable<int> Lookup(ObjectType type, string name) =>
            byNameAnyModule.TryGetValue((type, NameKey(name)), out var l) ? l : Enumerable.Empty<int>();
        public IEnumerable<int> Lookup(ObjectType type, int id) =>
            byIdAnyModule.TryGetValue((type, id), out var l) ? l : Enumerable.Empty<int>();

        /// <summary>The objects a reference can mean, in any module.</summary>
        public IEnumerable<int> Lookup(ObjectReference reference) =>
            reference.Reference is Reference.IdReference id ? Lookup(reference.Type, id.Item) : Lookup(reference.Type, reference.Reference.qname.ToString());

        IEnumerable<int> LookupInModule(Guid module, ObjectReference reference) =>
            reference.Reference is Reference.IdReference id
                ? (byId.TryGetValue((module, reference.Type, id.Item), out var l1) ? l1 : Enumerable.Empty<int>())
                : (byName.TryGetValue((module, reference.Type, NameKey(reference.Reference.qname.ToString())), out var l2) ? l2 : Enumerable.Empty<int>());

        /// <summary>
        /// The object a qualified reference means, without a referencing object: looked up in the
        /// reference's module first, then in the modules it depends on, then anywhere.
        /// </summary>
        public FSharpValueOption<int> TryContextFreeObjectSymbol(QualifiedObjectReference qoref)
        {
            foreach (var module in ModuleSearchOrder(qoref.Module))
            {
                var found = LookupInModule(module, qoref.Object).ToList();
                if (found.Count > 0) return FSharpValueOption<int>.NewValueSome(found[0]);
            }
            var any = Lookup(qoref.Object).ToList();
            return any.Count > 0 ? FSharpValueOption<int>.NewValueSome(any[0]) : FSharpValueOption<int>.ValueNone;
        }

        public int ContextFreeObjectSymbol(QualifiedObjectReference qoref) =>
            TryContextFreeObjectSymbol(qoref) is { IsSome: true } s ? s.Item
                : throw new KeyNotFoundException("No object " + qoref.Format + " in the workspace.");

        /// <summary>The object a reference means when exactly one object matches it.</summary>
        public FSharpValueOption<int> TryExactlyOneObjectSymbol(QualifiedObjectReference qoref)
        {
            var found = LookupInModule(qoref.Module, qoref.Object).ToList();
            if (found.Count == 0) found = Lookup(qoref.Object).ToList();
            return found.Count == 1 ? FSharpValueOption<int>.NewValueSome(found[0]) : FSharpValueOption<int>.ValueNone;
        }

        public int ExactlyOneObjectSymbol(QualifiedObjectReference qoref) =>
            TryExactlyOneObjectSymbol(qoref) is { IsSome: true } s ? s.Item
                : throw new KeyNotFoundException("Not exactly one object " + qoref.Format + " in the workspace.");

        public FSharpValueOption<int> TryGetObjectSymbol(QualifiedObjectReference qoref) => TryContextFreeObjectSymbol(qoref);

        /// <summary>
        /// The object a reference means as written in the given object: its own module first, then
        /// the modules that module depends on; a plain name prefers objects in the referencing
        /// object's namespace or in a namespace it uses.
        /// </summary>
        public FSharpValueOption<int> TryObjectSymbol(int contextSymbol, ObjectReference reference)
        {
            var context = objects[contextSymbol];
            foreach (var module in ModuleSearchOrder(context.ModuleId))
            {
                var found = LookupInModule(module, reference).ToList();
                if (found.Count == 0) continue;
                if (found.Count > 1)
                {
                    var visible = new HashSet<NamespaceName>(context.Object.Usings.Append(context.Object.Namespace));
                    var preferred = found.Where(s => visible.Contains(objects[s].Object.Namespace)).ToList();
                    if (preferred.Count > 0) found = preferred;
                }
                return FSharpValueOption<int>.NewValueSome(found[0]);
            }
            var any = Lookup(reference).ToList();
            return any.Count > 0 ? FSharpValueOption<int>.NewValueSome(any[0]) : FSharpValueOption<int>.ValueNone;
        }

        public FSharpValueOption<int> TryObjectSymbol(int contextSymbol, QualifiedObjectReference qoref) => TryObjectSymbol(contextSymbol, qoref.Object);

        /// <summary>The object an extension or page customization extends.</summary>
        public FSharpValueOption<int> TryBaseObjectSymbol(int symbol) =>
            objects[symbol].Extends is { } ext ? TryObjectSymbol(symbol, ext.Value) : FSharpValueOption<int>.ValueNone;
        public FSharpValueOption<int> TryBasisObjectSymbol(int symbol) => TryBaseObjectSymbol(symbol);

        /// <summary>The extensions (table, page, enum... extensions) of an object.</summary>
        public IEnumerable<int> Extensions(int symbol) =>
            objects.Where(o => o.Extends != null && TryBaseObjectSymbol(o.Symbol) is { IsSome: true } b && b.Item == symbol).Select(o => o.Symbol);

        /// <summary>An object's reference by id, when the object it names is in the index.</summary>
        public FSharpOption<ObjectReference> IdReference(ObjectReference reference) =>
            Lookup(reference).Select(s => objects[s].IdReference).FirstOrDefault() is { } r ? FSharpOption<ObjectReference>.Some(r) : null;

        /// <summary>The name of the object a reference means, when it is in the index.</summary>
        public FSharpOption<string> SearchObjectName(ObjectReference reference) =>
            Lookup(reference).Select(s => objects[s].Name).FirstOrDefault() is { } n ? FSharpOption<string>.Some(n) : null;

        /// <summary>A field of the table a reference means (and of that table's extensions).</summary>
        public FSharpOption<FieldSymbolNode<SymbolContext>> SearchField(ObjectReference table, string fieldName)
        {
            foreach (var symbol in Lookup(table))
            {
                if (objects[symbol].TryGetField(fieldName) is { } f) return f;
                foreach (var ext in Extensions(symbol))
                    if (objects[ext].TryGetField(fieldName) is { } e) return e;
            }
            return null;
        }

        // ---- formatting ---------------------------------------------------------------------------

        public string Format(int symbol, ObjectReferenceFormat format)
        {
            var o = objects[symbol];
            var type = ObjectTypeNameExtensions.ObjectTypeToAlStringHack(o.ObjectType);
            var name = QualifiedName.NeedsQuotes(o.Name) ? "\"" + o.Name + "\"" : o.Name;
            var id = o.Id.IsSome ? o.Id.Item.ToString(CultureInfo.InvariantCulture) : null;
            return format switch
            {
                ObjectReferenceFormat.Short => o.Name,
                ObjectReferenceFormat.SimpleNameOrId => name,
                ObjectReferenceFormat.Full => id != null ? $"{type} {id} {name}" : $"{type} {name}",
                ObjectReferenceFormat.QualifiedName => o.Object.Namespace.IsGlobal ? name : o.Object.Namespace + "." + name,
                ObjectReferenceFormat.Reference => id ?? name,
                _ => $"{type} {name}",
            };
        }

        public string FormatFull(ObjectReference reference) =>
            Lookup(reference).Select(s => (int?)s).FirstOrDefault() is int symbol ? Format(symbol, ObjectReferenceFormat.Full) : reference.Format;

        public static string FormatObjectReference(WorkspaceSymbolIndex index, QualifiedObjectReference qoref, ObjectReferenceFormat format) =>
            index.TryContextFreeObjectSymbol(qoref) is { IsSome: true } s ? index.Format(s.Item, format) : qoref.Format;

        // ---- modules ------------------------------------------------------------------------------

        public IEnumerable<Module> AllModules => modules.Values.OrderBy(m => m.Name, StringComparer.OrdinalIgnoreCase);
        public bool ContainsModule(Guid id) => modules.ContainsKey(id);
        public FSharpOption<Module> TryGetModule(Guid id) => modules.TryGetValue(id, out var m) ? FSharpOption<Module>.Some(m) : null;

        /// <summary>The modules a module depends on, directly or through others.</summary>
        public ImmutableHashSet<Guid> ModuleDependencies(Guid id)
        {
            var seen = new HashSet<Guid>();
            var stack = new Stack<Guid>();
            stack.Push(id);
            while (stack.Count > 0)
            {
                var m = stack.Pop();
                if (!modules.TryGetValue(m, out var module)) continue;
                foreach (var d in module.Dependencies)
                    if (seen.Add(d.Id)) stack.Push(d.Id);
            }
            seen.Remove(id);
            return seen.ToImmutableHashSet();
        }

        /// <summary>The modules that depend on a module, directly or through others.</summary>
        public ImmutableHashSet<Guid> ModuleDependents(Guid id) =>
            modules.Keys.Where(m => m != id && ModuleDependencies(m).Contains(id)).ToImmutableHashSet();

        IEnumerable<Guid> ModuleSearchOrder(Guid module)
        {
            yield return module;
            foreach (var d in ModuleDependencies(module).OrderBy(TopologicalSortOrder)) yield return d;
        }

        /// <summary>A module's place when modules are ordered so that each comes after the modules
        /// it depends on (bottom up) or before them (top down).</summary>
        public int TopologicalSortOrder(Guid module, TopologicalDirection direction)
        {
            int depth = Depth(module, new HashSet<Guid>());
            return direction == TopologicalDirection.BottomUp ? depth : -depth;
        }
        public int TopologicalSortOrder(Guid module) => TopologicalSortOrder(module, TopologicalDirection.BottomUp);
        /// <summary>An object's place in the bottom-up module order.</summary>
        public int TopologicalSortOrder(int symbol) => TopologicalSortOrder(objects[symbol].ModuleId);

        int Depth(Guid module, HashSet<Guid> visiting)
        {
            if (!modules.TryGetValue(module, out var m) || !visiting.Add(module)) return 0;
            int depth = 0;
            foreach (var d in m.Dependencies) depth = Math.Max(depth, 1 + Depth(d.Id, visiting));
            visiting.Remove(module);
            return depth;
        }

        // ---- compilation units --------------------------------------------------------------------

        public IEnumerable<CompilationUnitInfo> CompilationUnits => compilationUnits;
        public CompilationUnitInfo CompilationUnit(int symbol) =>
            compilationUnits.First(u => u.AlObjects.Any(o => o.ObjectSymbol == symbol));
        public FSharpOption<CompilationUnitInfo> TryGetCompilationUnit(FileSystem.FilePath path) =>
            compilationUnits.FirstOrDefault(u => u.Filestamp.Path.Equals(path)) is { } u
                ? FSharpOption<CompilationUnitInfo>.Some(u) : null;
        /// <summary>The files of the workspace's modules and their compilation units.</summary>
        public IEnumerable<CompilationUnitFile> CompilationUnitFiles =>
            compilationUnits.Select(ToFile);
        static CompilationUnitFile ToFile(CompilationUnitInfo u) =>
            new(u.ModuleId, u.Filestamp, FSharpResult<CompilationUnitInfo, Exception>.NewOk(u), u.Kind);
        /// <summary>The file an object is read from.</summary>
        public FSharpOption<CompilationUnitFile> TryGetCompilationUnitFile(int symbol) =>
            symbol >= 0 && symbol < objects.Length && compilationUnits.FirstOrDefault(u => u.AlObjects.Any(o => o.ObjectSymbol == symbol)) is { } u
                ? FSharpOption<CompilationUnitFile>.Some(ToFile(u)) : null;
        /// <summary>The module a source file belongs to.</summary>
        public FSharpOption<Guid> TryGetCompilationUnitModule(FileSystem.FilePath path) =>
            TryGetCompilationUnit(path) is { } u ? FSharpOption<Guid>.Some(u.Value.ModuleId) : null;
        /// <summary>The exception that stopped the index from reading a file, else one that gives
        /// the file's parse errors, if it has any.</summary>
        public FSharpOption<Exception> TryGetIndexFileError(FileSystem.FilePath path) =>
            TryGetCompilationUnit(path)?.Value is { HasException: true } u
                ? u.Exception ?? FSharpOption<Exception>.Some(new Exception(string.Join("; ", u.Diagnostics.Where(d => d.IsError))))
                : null;

        /// <summary>The number of parse errors in all files.</summary>
        public int CompilationUnitErrorCount => compilationUnits.Sum(u => u.ErrorCount);
        public IEnumerable<ParseDiagnostic> Diagnostics => compilationUnits.SelectMany(u => u.Diagnostics);

        public override string ToString() => $"{ObjectCount} objects in {modules.Count} modules";
    }

    /// <summary>Functions on the index (the F# module beside the type).</summary>
    public static class WorkspaceSymbolIndexExtensions
    {
        public static ObjectSymbolIndexNode GetObjectNode(WorkspaceSymbolIndex index, QualifiedObjectReference qoref) =>
            index.Object(index.ContextFreeObjectSymbol(qoref));
        public static AlObject GetObject(WorkspaceSymbolIndex index, QualifiedObjectReference qoref) => GetObjectNode(index, qoref).Object;
        public static string ObjectName(WorkspaceSymbolIndex index, int symbol) => index.Name(symbol);
        public static string ObjectFullName(WorkspaceSymbolIndex index, int symbol) => index.Format(symbol, ObjectReferenceFormat.Full);
        /// <summary>A graph node's name: the indexed object's name, or for a node known only by its
        /// syntax, the name it is referenced by.</summary>
        public static string ObjectName(WorkspaceSymbolIndex index, ObjectGraphNode node) =>
            node is ObjectGraphNode.Symbolic s ? index.Name(s.Item) : ((ObjectGraphNode.Syntactic)node).Item.Display().Name;
        /// <summary>A graph node's full name; none for a node known only by its syntax.</summary>
        public static FSharpValueOption<string> ObjectFullName(WorkspaceSymbolIndex index, ObjectGraphNode node) =>
            node is ObjectGraphNode.Symbolic s ? FSharpValueOption<string>.NewValueSome(index.Format(s.Item, ObjectReferenceFormat.Full)) : FSharpValueOption<string>.ValueNone;
        public static string FormatObjectReference(WorkspaceSymbolIndex index, QualifiedObjectReference qoref, ObjectReferenceFormat format) =>
            WorkspaceSymbolIndex.FormatObjectReference(index, qoref, format);
    }
}
