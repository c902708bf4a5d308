using System;
using System.Collections.Generic;
using System.Collections.Immutable;
using System.Diagnostics;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Reactive.Subjects;
using System.Text.Json;
using System.Threading;
using System.Threading.Tasks;
using System.Xml.Linq;
using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Core;
using Vallavan.Basis;
using Vallavan.FileSystem;
using Vallavan.Index.Symbol;
using Vallavan.Syntax;
using Vallavan.Workspace;

namespace Vallavan.Prism
{
    /// <summary>Where a workspace's startup is: finding its modules, their packages, resolving them, indexing its symbols, done.</summary>
    public enum WorkspaceStartupStage
    {
        DiscoverModules,
        ExtractingReferences,
        ExtractingSymbols,
        IndexSymbols,
        Completed,
    }

    /// <summary>What the discovery is doing: reading the workspace's app.json files, or registering the packages beside them.</summary>
    public enum WorkspaceDiscoveryPhase
    {
        DiscoverModules,
        RegisterPackages,
    }

    /// <summary>One step of the indexing that is shown by its description.</summary>
    public sealed record WorkspaceIndexingStep(string Description);

    /// <summary>Where the indexing is: resolving a module (its step), loading and indexing the files, or keeping the index.</summary>
    public abstract class WorkspaceIndexingStage
    {
        private protected WorkspaceIndexingStage()
        {
        }

        public sealed class Resolve(WorkspaceIndexingStep item) : WorkspaceIndexingStage
        {
            public WorkspaceIndexingStep Item { get; } = item;
        }

        public sealed class Loading : WorkspaceIndexingStage
        {
        }

        public sealed class Saving : WorkspaceIndexingStage
        {
        }
    }

    /// <summary>A workspace as its startup has seen it so far: whether the scan of its files has ended.</summary>
    public interface IWorkspaceSnapshot
    {
        bool ScanCompleted { get; }
    }

    /// <summary>A module the workspace cannot open without: its app.json (or package) and why it failed.</summary>
    public sealed record CriticalModuleError(string Path, string Message)
    {
        public bool EquivalentTo(CriticalModuleError other) =>
            other is not null
            && string.Equals(this.Path, other.Path, PathComparison.Platform.StringComparison)
            && this.Message == other.Message;

        public override string ToString() => $"{this.Path}: {this.Message}";
    }

    /// <summary>The parsing of a workspace's AL files: how many are parsed of how many.</summary>
    public sealed class CompilationUnitParserAgent
    {
        internal ProgressIndex progress = ProgressIndex.Unknown;

        public ProgressIndex Progress => this.progress;
    }

    /// <summary>
    /// Opens a workspace for its startup window: discovers its modules (each app.json under the
    /// workspace's folders, then the packages of their .alpackages folders; or the one module of a
    /// package), checks that each module's dependencies are found, and indexes its AL files through
    /// the language model's WorkspaceSymbolIndex. Stage, phase and progress tell the window where it is.
    /// </summary>
    public sealed class WorkspaceStartupAgent : IAsyncDisposable
    {
        internal readonly WorkspaceSourceRef sourceRef;
        internal readonly CancellationTokenSource cancellation = new();
        internal readonly StartupWorkspace workspace;
        internal readonly CompilationUnitParserAgent parser = new();
        internal readonly List<CriticalModuleError> criticalErrors = new();
        internal readonly List<Module> modules = new();
        internal readonly List<FilePath> packages = new();
        internal FSharpOption<ResetRef<WorkspaceSymbolIndex>> index;
        internal readonly FilePath packageCache;

        /// <summary>A package is extracted into a temporary folder of the package cache (removed at the next start).</summary>
        public WorkspaceStartupAgent(WorkspaceSourceRef sourceRef, FilePath packageCache)
        {
            this.sourceRef = sourceRef;
            this.packageCache = packageCache;
            this.workspace = new StartupWorkspace(sourceRef.ToString());
        }

        public WorkspaceStartupStage Stage { get; private set; } = WorkspaceStartupStage.DiscoverModules;

        public WorkspaceDiscoveryPhase DiscoveryPhase { get; private set; } = WorkspaceDiscoveryPhase.DiscoverModules;

        public WorkspaceIndexingStage IndexingStage { get; private set; } = new WorkspaceIndexingStage.Loading();

        /// <summary>The current stage's progress.</summary>
        public ProgressIndex Progress { get; private set; } = ProgressIndex.Unknown;

        /// <summary>The packages registered of those found.</summary>
        public ProgressIndex Packages { get; private set; } = ProgressIndex.Unknown;

        public IWorkspace Workspace => this.workspace;

        public CompilationUnitParserAgent Parser => this.parser;

        /// <summary>The index once startup has completed; none before.</summary>
        public FSharpOption<ResetRef<WorkspaceSymbolIndex>> Index => this.index;

        public FSharpList<CriticalModuleError> CriticalErrors
        {
            get
            {
                lock (this.criticalErrors)
                    return ListModule.OfSeq(this.criticalErrors.ToArray());
            }
        }

        /// <summary>
        /// The folder of the workspace (the folder that holds a workspace file's folders, or the
        /// file's own folder when it lists none or they share only the file system's or drive's root;
        /// a package's file); a provider's files have none. The index keeps a workspace file's
        /// folders, whose files its file provider reads and whose translations it finds wherever they are.
        /// </summary>
        internal string folder() => this.sourceRef switch
        {
            WorkspaceSourceRef.Directory d => d.Item.Value,
            WorkspaceSourceRef.Service s => s.Item1.Value,
            WorkspaceSourceRef.WorkspaceFile w => commonFolder(this.folders()) ?? w.Item1.Parent.Value,
            WorkspaceSourceRef.SingleCompilationUnit u => u.modulePath.Value,
            WorkspaceSourceRef.SinglePackage p => p.Item.Value,
            _ => throw new InvalidOperationException($"{this.sourceRef} is not a folder of AL files, which is what a workspace is opened from."),
        };

        /// <summary>
        /// The folders whose files the workspace is: the folders a workspace file lists (one that is
        /// missing is left out, unless the file is read strictly), none for a package, else the folder.
        /// </summary>
        internal IReadOnlyList<string> folders() => this.sourceRef switch
        {
            WorkspaceSourceRef.WorkspaceFile w => WorkspaceFile.folders(w.Item1).Where(f => w.Item2 == Strictness.Strict || Directory.Exists(f)).ToList(),
            WorkspaceSourceRef.SinglePackage => [],
            _ => [this.folder()],
        };

        /// <summary>The deepest folder that holds all the folders; none when there are none or they share none but a root.</summary>
        static string commonFolder(IReadOnlyList<string> folders)
        {
            var comparison = PathComparison.Platform.StringComparison;
            var common = folders.Count == 0 ? null : Path.TrimEndingDirectorySeparator(folders[0]);
            while (common != null && !folders.All(f => string.Equals(Path.TrimEndingDirectorySeparator(f), common, comparison)
                || f.StartsWith(Path.TrimEndingDirectorySeparator(common) + Path.DirectorySeparatorChar, comparison)))
                common = Path.GetDirectoryName(common);
            return common;
        }

        /// <summary>Finds the workspace's modules and the packages beside them.</summary>
        public Task discover() => Task.Run(() =>
        {
            var token = this.cancellation.Token;
            var roots = this.folders();
            if (roots.FirstOrDefault(r => !Directory.Exists(r)) is { } root)
                throw new DirectoryNotFoundException($"The workspace folder {root} does not exist.");
            this.Stage = WorkspaceStartupStage.DiscoverModules;
            this.DiscoveryPhase = WorkspaceDiscoveryPhase.DiscoverModules;
            // A package is its own module, read from its manifest.
            var appFiles = this.sourceRef.IsSinglePackage ? [this.folder()] : roots
                .SelectMany(root => Directory.EnumerateFiles(root, "app.json", SearchOption.AllDirectories).Where(p => !ignored(root, p)))
                .Distinct().OrderBy(p => p, StringComparer.Ordinal).ToList();
            this.Stage = WorkspaceStartupStage.ExtractingReferences;
            this.Progress = new ProgressIndex(0u, FSharpValueOption<uint>.NewValueSome((uint)appFiles.Count));
            foreach (var appFile in appFiles)
            {
                token.ThrowIfCancellationRequested();
                var info = new FileInfo(appFile);
                FSharpResult<Module, Exception> result;
                try
                {
                    Module module;
                    if (this.sourceRef.IsSinglePackage)
                    {
                        using var package = openPackage(appFile);
                        module = manifestModule(package);
                    }
                    else
                        module = Module.Parse(File.ReadAllText(appFile));
                    result = FSharpResult<Module, Exception>.NewOk(module);
                    this.modules.Add(module);
                }
                catch (Exception ex) when (ex is not OperationCanceledException)
                {
                    result = FSharpResult<Module, Exception>.NewError(ex);
                    lock (this.criticalErrors)
                        this.criticalErrors.Add(new CriticalModuleError(appFile, ex.Message));
                }
                this.workspace.discover(WorkspaceDiscovery.NewWorkspaceModule(
                    FilePath.New(appFile), info.Length, info.LastWriteTimeUtc, FSharpList<PackagePathSettingResolution>.Empty, result));
                this.Progress = this.Progress.Increment;
            }

            this.DiscoveryPhase = WorkspaceDiscoveryPhase.RegisterPackages;
            var packageFiles = roots.SelectMany(root => Directory.EnumerateDirectories(root, ".alpackages", SearchOption.AllDirectories))
                .SelectMany(d => Directory.EnumerateFiles(d, "*.app")).Distinct().OrderBy(p => p, StringComparer.Ordinal).ToList();
            this.Packages = new ProgressIndex(0u, FSharpValueOption<uint>.NewValueSome((uint)packageFiles.Count));
            foreach (var package in packageFiles)
            {
                token.ThrowIfCancellationRequested();
                this.packages.Add(FilePath.New(package));
                this.Packages = this.Packages.Increment;
            }
            this.workspace.scanCompleted = true;
            if (this.criticalErrors.Count > 0)
                throw new InvalidOperationException($"{this.criticalErrors.Count} module(s) of the workspace could not be read.");
        });

        /// <summary>
        /// Resolves each module's dependencies against the workspace's modules and packages, then
        /// indexes the AL files; updateUI is called between the steps.
        /// </summary>
        public Task start(Stopwatch clock, Action updateUI) => Task.Run(() =>
        {
            var token = this.cancellation.Token;
            clock.Start();
            this.Stage = WorkspaceStartupStage.ExtractingSymbols;
            this.Progress = new ProgressIndex(0u, FSharpValueOption<uint>.NewValueSome((uint)this.modules.Count));
            var packageNames = this.packages.Select(p => p.LastNameAsPath.Name).ToList();
            uint order = 0;
            foreach (var module in this.modules)
            {
                token.ThrowIfCancellationRequested();
                // A dependency is met by a module of the workspace or a package whose file names it
                // ("Publisher_Name_Version.app").
                var missing = module.Dependencies.Where(d =>
                    !this.modules.Any(m => m.Id == d.Id)
                    && !packageNames.Any(n => n.Contains(d.Name, StringComparison.OrdinalIgnoreCase))).ToList();
                WorkspaceDiscovery discovery;
                lock (this.workspace.discoveries)
                    discovery = this.workspace.discoveries.First(d => d.Result.IsOk && ReferenceEquals(d.Result.ResultValue, module));
                this.workspace.newModule.OnNext(new StartupModule(module, discovery, missing, order++));
                this.Progress = this.Progress.Increment;
                updateUI();
            }

            this.Stage = WorkspaceStartupStage.IndexSymbols;
            var roots = this.folders();
            var files = (uint)roots.Sum(root => Directory.EnumerateFiles(root, "*.al", SearchOption.AllDirectories).Count());
            this.parser.progress = new ProgressIndex(0u, FSharpValueOption<uint>.NewValueSome(files));
            this.Progress = this.parser.progress;
            foreach (var module in this.modules)
            {
                this.IndexingStage = new WorkspaceIndexingStage.Resolve(new WorkspaceIndexingStep($"Resolving {module.Name}"));
                updateUI();
            }
            this.IndexingStage = new WorkspaceIndexingStage.Loading();
            updateUI();
            var symbols = this.sourceRef.IsSinglePackage
                ? this.loadPackage(token)
                : WorkspaceSymbolIndex.LoadFolders(this.folder(), roots, token);
            this.parser.progress = this.parser.progress.Completed;
            this.Progress = this.parser.progress;
            this.IndexingStage = new WorkspaceIndexingStage.Saving();
            updateUI();
            this.index = FSharpOption<ResetRef<WorkspaceSymbolIndex>>.Some(new ResetRef<WorkspaceSymbolIndex>(symbols));
            this.Stage = WorkspaceStartupStage.Completed;
            clock.Stop();
            updateUI();
            this.workspace.complete();
        });

        public void Cancel() => this.cancellation.Cancel();

        public ValueTask DisposeAsync()
        {
            this.cancellation.Cancel();
            this.workspace.complete();
            return ValueTask.CompletedTask;
        }

        /// <summary>A package (.app): a zip archive, after a header when the file has one.</summary>
        static ZipArchive openPackage(string path)
        {
            var bytes = File.ReadAllBytes(path);
            var start = Math.Max(0, bytes.AsSpan().IndexOf("PK\u0003\u0004"u8));
            return new ZipArchive(new MemoryStream(bytes, start, bytes.Length - start), ZipArchiveMode.Read);
        }

        /// <summary>The module a package's manifest (NavxManifest.xml) names: its App and its Dependencies.</summary>
        static Module manifestModule(ZipArchive package)
        {
            var entry = package.GetEntry("NavxManifest.xml") ?? throw new InvalidDataException("The package holds no NavxManifest.xml.");
            XElement manifest;
            using (var stream = entry.Open())
                manifest = XDocument.Load(stream).Root;
            static string attribute(XElement element, string name) => (string)element.Attribute(name) ?? "";
            var app = manifest.Elements().First(e => e.Name.LocalName == "App");
            return new Module
            {
                Id = Guid.Parse(attribute(app, "Id")),
                Name = attribute(app, "Name"),
                Publisher = attribute(app, "Publisher"),
                Version = Version.Parse(attribute(app, "Version")),
                Dependencies = ListModule.OfSeq(manifest.Descendants().Where(e => e.Name.LocalName == "Dependency").Select(d =>
                    new ModuleDependency(Guid.Parse(attribute(d, "Id")), attribute(d, "Name"), attribute(d, "Publisher"), Version.Parse(attribute(d, "MinVersion"))))),
            };
        }

        /// <summary>
        /// The package's index, its one module's: the package is extracted into a temporary folder of
        /// the package cache, and its AL sources are read from there as the package holds them; a
        /// package without sources gives the objects of its symbol file (SymbolReference.json),
        /// which have no source file.
        /// </summary>
        internal WorkspaceSymbolIndex loadPackage(CancellationToken token)
        {
            var folder = Path.Combine(this.packageCache.Value, PackageConstants.TempDirectoryPrefix + Guid.NewGuid().ToString("N"));
            using (var package = openPackage(this.folder()))
                package.ExtractToDirectory(folder);
            token.ThrowIfCancellationRequested();
            var sources = Directory.EnumerateFiles(folder, "*.al", SearchOption.AllDirectories).OrderBy(p => p, StringComparer.Ordinal).Select(AlParser.ParseFile).ToList();
            if (sources.Count == 0)
            {
                using var stream = File.OpenRead(Path.Combine(folder, "SymbolReference.json"));
                using var document = JsonDocument.Parse(stream, new JsonDocumentOptions { AllowTrailingCommas = true, CommentHandling = JsonCommentHandling.Skip });
                var objects = PackageCache.symbolObjects(document.RootElement, "")
                    .Select(o => (type: symbolKind(Path.GetFileName(o.Item1)), space: Path.GetDirectoryName(o.Item1), symbol: o.Item3))
                    .Where(o => o.type.HasValue)
                    .Select(o => new AlObject
                    {
                        ObjectType = o.type.Value,
                        Id = o.symbol.TryGetProperty("Id", out var id) && id.TryGetInt32(out var number) ? FSharpValueOption<int>.NewValueSome(number) : FSharpValueOption<int>.ValueNone,
                        Identifier = new Identifier(o.symbol.TryGetProperty("Name", out var name) ? name.GetString() : "", Position.Zero),
                        Namespace = NamespaceName.Parse(o.space),
                    });
                sources.Add(new ParsedCompilationUnit("", ListModule.OfSeq(objects), ImmutableArray<ParseDiagnostic>.Empty));
            }
            return WorkspaceSymbolIndex.Create(folder, [(this.modules.Single(), sources)]);
        }

        /// <summary>The object type of a symbol file's kind of objects ("Tables", "EnumTypes", "Queries", ...).</summary>
        static ObjectType? symbolKind(string kind) => kind switch
        {
            "Queries" => ObjectType.Query,
            "EnumTypes" => ObjectType.Enum,
            "EnumExtensionTypes" => ObjectType.EnumExtension,
            "DotNetPackages" => ObjectType.DotNet,
            _ => System.Enum.TryParse<ObjectType>(kind.TrimEnd('s'), out var type) ? type : null,
        };

        static bool ignored(string root, string path) =>
            Path.GetRelativePath(root, path).Split(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar)
                .Any(s => s is ".alpackages" or ".snapshots" or ".git" or ".vscode" or "node_modules");

        /// <summary>The workspace as the startup loads it: its modules as they are resolved and their discovery.</summary>
        internal sealed class StartupWorkspace(string descriptor) : IWorkspace, IWorkspaceSnapshot, IWorkspaceDiscoveryAgent
        {
            // Replayed: the workspace's modules page subscribes once the startup is done, and is told
            // the discoveries made so far (as newModule tells its modules).
            internal readonly ReplaySubject<WorkspaceDiscovery> discovered = new();
            internal readonly ReplaySubject<IWorkspaceModule> newModule = new();
            internal readonly List<WorkspaceDiscovery> discoveries = new();
            internal volatile bool scanCompleted;

            public string Descriptor => descriptor;

            public IEnumerable<IWorkspaceModule> Modules
            {
                get
                {
                    var list = new List<IWorkspaceModule>();
                    using (this.newModule.Subscribe(list.Add))
                        return list;
                }
            }

            public IObservable<IWorkspaceModule> OnNewModule => this.newModule;

            public IWorkspaceDiscoveryAgent Discovery => this;

            public IObservable<WorkspaceDiscovery> OnDiscovery => this.discovered;

            public bool ScanCompleted => this.scanCompleted;

            /// <summary>Whether the module found at the path was read, so the workspace uses it.</summary>
            public bool IsDiscoveryUsed(FilePath path)
            {
                lock (this.discoveries)
                    return this.discoveries.Any(d => d.Path.Equals(path) && d.Result.IsOk);
            }

            /// <summary>The workspace's modules, and the dependencies of theirs that neither the workspace nor its packages hold (unresolved, with what each dependent asks).</summary>
            FSharpMap<ModuleRef, RequiredModuleStatus> IWorkspaceDiscoveryAgent.Modules
            {
                get
                {
                    var modules = this.Modules.Cast<StartupModule>().ToList();
                    var missing = modules.SelectMany(m => m.Missing).GroupBy(r => r.Item1).Select(g => Tuple.Create(g.Key,
                        new RequiredModuleStatus(ListModule.OfSeq(g.Select(r => r.Item2)), FSharpValueOption<ResolvedModule>.ValueNone)));
                    return MapModule.OfSeq(modules.Select(m => Tuple.Create(ModuleRef.NewModuleId(m.Id), m.Module)).Concat(missing));
                }
            }

            internal void discover(WorkspaceDiscovery discovery)
            {
                lock (this.discoveries)
                    this.discoveries.Add(discovery);
                this.discovered.OnNext(discovery);
            }

            internal void complete()
            {
                this.discovered.OnCompleted();
                this.newModule.OnCompleted();
            }
        }

        /// <summary>A module of the workspace, resolved (at step order) to the app.json it was read from, once its dependencies were looked for.</summary>
        internal sealed class StartupModule(Module module, WorkspaceDiscovery discovery, List<ModuleDependency> missing, uint order) : IWorkspaceModule
        {
            public Guid Id => module.Id;

            public RequiredModuleStatus Module => new RequiredModuleStatus(
                FSharpList<TraceableVersionConstraint>.Empty,
                FSharpValueOption<ResolvedModule>.NewValueSome(new ResolvedModule(module, FSharpOption<WorkspaceDiscovery>.Some(discovery), order)));

            /// <summary>Each dependency not found, with the version this module asks of it.</summary>
            internal IEnumerable<(ModuleRef, TraceableVersionConstraint)> Missing => missing.Select(d => (ModuleRef.NewModuleId(d.Id),
                (TraceableVersionConstraint)new TraceableVersionConstraint.Dependency(discovery.Path, module, d, VersionConstraint.NewAtLeast(d.Version), ModuleSource.Workspace)));

            public FSharpOption<IPackageCacheModuleAgent> Cache => null;

            public Task Completion => Task.CompletedTask;
        }
    }
}
