// The WPF app's own library: the workspace agents as the app's files handle them, and
// the values they give: a workspace's modules and how they were discovered and resolved, the
// package cache and its packages. Here beside the app because modules are the language model's.
// The agents themselves (the workspace's loader and the package cache) are not written yet (see
// the README); these are their contracts, with the members the app's files call.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Threading.Tasks;
using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Control;
using Microsoft.FSharp.Core;
using Vallavan.FileSystem;

namespace Vallavan.Workspace
{
    /// <summary>A module a workspace needs: one by its id (tag 0), or the base application (tag 1), which app.json names by its version only.</summary>
    [Serializable]
    [CompilationMapping(SourceConstructFlags.SumType)]
    public sealed class ModuleRef : IEquatable<ModuleRef>, IComparable<ModuleRef>, IComparable, IStructuralEquatable
    {
        internal ModuleRef(int tag, Guid item)
        {
            this.Tag = tag;
            this.Item = item;
        }

        public int Tag { get; }

        /// <summary>The module's id (ModuleId only).</summary>
        public Guid Item { get; }

        public bool IsModuleId => this.Tag == 0;

        public bool IsApplication => this.Tag == 1;

        public static ModuleRef NewModuleId(Guid item) => new ModuleRef(0, item);

        public static ModuleRef Application { get; } = new ModuleRef(1, Guid.Empty);

        /// <summary>How the reference is shown where its module was not found.</summary>
        public ReferenceInfo Reference => new ReferenceInfo(this.IsApplication ? "Application" : this.Item.ToString());

        /// <summary>A reference's name as it is shown.</summary>
        public sealed record ReferenceInfo(string Name);

        public bool Equals(ModuleRef other) => other is not null && other.Tag == this.Tag && other.Item == this.Item;

        public override bool Equals(object obj) => obj is ModuleRef other && this.Equals(other);

        public bool Equals(object other, IEqualityComparer comparer) => this.Equals(other);

        public override int GetHashCode() => HashCode.Combine(this.Tag, this.Item);

        public int GetHashCode(IEqualityComparer comparer) => this.GetHashCode();

        public int CompareTo(ModuleRef other) =>
            other is null ? 1 : this.Tag != other.Tag ? this.Tag.CompareTo(other.Tag) : this.Item.CompareTo(other.Item);

        public int CompareTo(object obj) => this.CompareTo(obj as ModuleRef);

        public override string ToString() => this.IsApplication ? "Application" : this.Item.ToString();
    }

    /// <summary>Functions on the language model's modules.</summary>
    public static class WorkspaceModuleExtensions
    {
        /// <summary>
        /// Whether showMyCode still counts for the module: it does until the module sets a
        /// resourceExposurePolicy, which replaced it.
        /// </summary>
        public static bool IsShowMyCodeInEffect(Module module) => module.ResourceExposurePolicy is null;

        /// <summary>A module with no id, name or dependencies.</summary>
        public static Module Empty() => new Module();

        /// <summary>Whether the module hands its dependencies on to the modules that depend on it (propagateDependencies in its app.json).</summary>
        public static bool isPropagator(Module module) => module.PropagateDependencies is { Value: true };

        /// <summary>Whether a module is the one a reference names: by its id, or, for the base application, by name and publisher.</summary>
        public static bool Matches(Module module, ModuleRef reference) =>
            reference.IsApplication
                ? string.Equals(module.Name, "Application", StringComparison.OrdinalIgnoreCase)
                  && string.Equals(module.Publisher, "Microsoft", StringComparison.OrdinalIgnoreCase)
                : module.Id == reference.Item;

        /// <summary>What a dependency asks of the module it names: at least the version it gives (none without one).</summary>
        public static FSharpOption<VersionConstraint> DependencyVersionConstraint(ModuleDependency dependency) =>
            dependency.Version is null ? null : FSharpOption<VersionConstraint>.Some(VersionConstraint.NewAtLeast(dependency.Version));
    }

    /// <summary>
    /// A module as discovery found it: an app.json of the workspace (tag 0: its path, size, last
    /// write, where its package cache paths are set, and the module read from it), or a package file
    /// (tag 1: its path, size, last write, the cache folder it is in, its signature, the package
    /// cache path setting it was found by, and the module read from it).
    /// </summary>
    [Serializable]
    [CompilationMapping(SourceConstructFlags.SumType)]
    public abstract class WorkspaceDiscovery : IEquatable<WorkspaceDiscovery>
    {
        private protected WorkspaceDiscovery(int tag) => this.Tag = tag;

        public int Tag { get; }

        public bool IsWorkspaceModule => this.Tag == 0;

        public bool IsPackageModule => this.Tag == 1;

        public abstract FilePath Path { get; }

        public abstract FSharpResult<Module, Exception> Result { get; }

        /// <summary>The module the discovery read, or none when reading it failed.</summary>
        public FSharpOption<Module> TryGetModule => this.Result.IsOk ? FSharpOption<Module>.Some(this.Result.ResultValue) : null;

        public static WorkspaceDiscovery NewWorkspaceModule(FilePath item1, long item2, DateTimeOffset item3, FSharpList<PackagePathSettingResolution> item4, FSharpResult<Module, Exception> item5) =>
            new WorkspaceModule(item1, item2, item3, item4, item5);

        public static WorkspaceDiscovery NewPackageModule(FilePath item1, long item2, DateTimeOffset item3, FilePath item4, FSharpOption<PackageSignature> item5, PackagePathSettingResolution item6, FSharpResult<Module, Exception> item7) =>
            new PackageModule(item1, item2, item3, item4, item5, item6, item7);

        [Serializable]
        public sealed class WorkspaceModule : WorkspaceDiscovery
        {
            internal WorkspaceModule(FilePath item1, long item2, DateTimeOffset item3, FSharpList<PackagePathSettingResolution> item4, FSharpResult<Module, Exception> item5)
                : base(0)
            {
                this.Item1 = item1;
                this.Item2 = item2;
                this.Item3 = item3;
                this.Item4 = item4;
                this.Item5 = item5;
            }

            public FilePath Item1 { get; }

            public long Item2 { get; }

            public DateTimeOffset Item3 { get; }

            public FSharpList<PackagePathSettingResolution> Item4 { get; }

            public FSharpResult<Module, Exception> Item5 { get; }

            public override FilePath Path => this.Item1;

            public override FSharpResult<Module, Exception> Result => this.Item5;
        }

        [Serializable]
        public sealed class PackageModule : WorkspaceDiscovery
        {
            internal PackageModule(FilePath item1, long item2, DateTimeOffset item3, FilePath item4, FSharpOption<PackageSignature> item5, PackagePathSettingResolution item6, FSharpResult<Module, Exception> item7)
                : base(1)
            {
                this.Item1 = item1;
                this.Item2 = item2;
                this.Item3 = item3;
                this.Item4 = item4;
                this.Item5 = item5;
                this.Item6 = item6;
                this.Item7 = item7;
            }

            public FilePath Item1 { get; }

            public long Item2 { get; }

            public DateTimeOffset Item3 { get; }

            /// <summary>The package cache folder the package was found in.</summary>
            public FilePath Item4 { get; }

            public FSharpOption<PackageSignature> Item5 { get; }

            public PackagePathSettingResolution Item6 { get; }

            public FSharpResult<Module, Exception> Item7 { get; }

            public override FilePath Path => this.Item1;

            public override FSharpResult<Module, Exception> Result => this.Item7;
        }

        public bool Equals(WorkspaceDiscovery other) => other is not null && other.Tag == this.Tag && other.Path.Equals(this.Path);

        public override bool Equals(object obj) => obj is WorkspaceDiscovery other && this.Equals(other);

        public override int GetHashCode() => HashCode.Combine(this.Tag, this.Path);

        public override string ToString() => this.Path.ToString();
    }

    /// <summary>A module a requirement was resolved to: the module, the discovery it came from, and in which order it was resolved.</summary>
    [Serializable]
    public sealed record ResolvedModule(Module Module, FSharpOption<WorkspaceDiscovery> Discovery, uint ResolutionOrder)
    {
        public Version Version => this.Module.Version;

        /// <summary>Where the module was found (empty when it was not discovered).</summary>
        public FilePath Path => this.Discovery == null ? FilePath.Empty : this.Discovery.Value.Path;

        /// <summary>The path, when it names a file or folder on this machine's disk.</summary>
        public FSharpOption<FilePath> PhysicalPath =>
            !this.Path.IsEmpty && (System.IO.File.Exists(this.Path.ToString()) || System.IO.Directory.Exists(this.Path.ToString())) ? FSharpOption<FilePath>.Some(this.Path) : null;

        /// <summary>The package cache for a package module, the workspace for a module of the workspace's own.</summary>
        public ModuleSource Source => this.Discovery != null && this.Discovery.Value is WorkspaceDiscovery.PackageModule ? ModuleSource.PackageCache : ModuleSource.Workspace;

        /// <summary>The package cache's commit of a package module (its folder's commit.json).</summary>
        public FSharpOption<PackageCommit> PackageCommit =>
            this.Discovery != null && this.Discovery.Value is WorkspaceDiscovery.PackageModule package ? PackageCacheAgent.readCommit(package.Item4.ToString()) : null;
    }

    /// <summary>What a workspace requires of one module: the version constraints put on it, and the module it was resolved to, if any.</summary>
    [Serializable]
    public sealed class RequiredModuleStatus : IEquatable<RequiredModuleStatus>, IStructuralEquatable
    {
        public RequiredModuleStatus(FSharpList<TraceableVersionConstraint> constraints, FSharpValueOption<ResolvedModule> resolution)
        {
            this.Constraints = constraints;
            this.Resolution = resolution;
        }

        public FSharpList<TraceableVersionConstraint> Constraints { get; }

        public FSharpValueOption<ResolvedModule> Resolution { get; }

        public bool IsResolved => this.Resolution.IsValueSome;

        /// <summary>The module the requirement was resolved to (an error while it is unresolved).</summary>
        public Module ModuleInfo => this.Resolution.Value.Module;

        public string Publisher => this.ModuleInfo.Publisher;

        public bool Equals(RequiredModuleStatus other) =>
            other is not null && Equals(other.Constraints, this.Constraints) && other.Resolution.Equals(this.Resolution);

        public override bool Equals(object obj) => obj is RequiredModuleStatus other && this.Equals(other);

        public bool Equals(object other, IEqualityComparer comparer) => this.Equals(other);

        public override int GetHashCode() => HashCode.Combine(this.Constraints, this.Resolution);

        public int GetHashCode(IEqualityComparer comparer) => this.GetHashCode();
    }

    /// <summary>The discovery of a workspace's modules: each one as it is found, whether a found one is used, and the modules required.</summary>
    public interface IWorkspaceDiscoveryAgent
    {
        IObservable<WorkspaceDiscovery> OnDiscovery { get; }

        bool IsDiscoveryUsed(FilePath path);

        FSharpMap<ModuleRef, RequiredModuleStatus> Modules { get; }
    }

    /// <summary>One module of an open workspace as it is loaded: what it requires, its package in the cache, and when loading it ends.</summary>
    public interface IWorkspaceModule
    {
        Guid Id { get; }

        RequiredModuleStatus Module { get; }

        FSharpOption<IPackageCacheModuleAgent> Cache { get; }

        Task Completion { get; }
    }

    /// <summary>An open workspace's agent: what it is, its modules as they come, and their discovery.</summary>
    public interface IWorkspace
    {
        string Descriptor { get; }

        IEnumerable<IWorkspaceModule> Modules { get; }

        IObservable<IWorkspaceModule> OnNewModule { get; }

        IWorkspaceDiscoveryAgent Discovery { get; }
    }

    /// <summary>A package's extraction into the package cache: its file's write time, the Prism version and when it was done.</summary>
    [Serializable]
    public sealed record PackageCommit(DateTimeOffset PackageFileLastWrite, Version PrismVersion, DateTimeOffset Timestamp)
    {
        /// <summary>The package file's length in bytes.</summary>
        public long PackageFileLength { get; init; }

        /// <summary>The package file's signature.</summary>
        public PackageSignature PackageFileSignature { get; init; } = new PackageSignature("");

        /// <summary>How many entries were extracted from the package file.</summary>
        public int EntryCount { get; init; }
    }

    /// <summary>One package of the package cache and the module it holds.</summary>
    public interface IPackageCacheModuleAgent
    {
        string Descriptor { get; }

        FileName FileName { get; }

        FilePath LocalPath { get; }

        Module Module { get; }

        FSharpOption<PackageCommit> Commit { get; }

        /// <summary>The package's own files.</summary>
        IFileProvider FileProvider { get; }

        /// <summary>The package's state in the cache.</summary>
        PackageCacheModuleAgentState WorkState { get; }
    }

    /// <summary>
    /// What wiping a package gave: removed (tag 0), in use by workspaces open in this process (1,
    /// their names), pinned by other processes (2, their owners), still being extracted (3), or
    /// failed (4, the error).
    /// </summary>
    [Serializable]
    public abstract class PackageWipeOutcome
    {
        public static class Tags
        {
            public const int Removed = 0;
            public const int BlockedLocally = 1;
            public const int BlockedAcrossProcesses = 2;
            public const int Blocked = 3;
            public const int Failed = 4;
        }

        private protected PackageWipeOutcome(int tag) => this.Tag = tag;

        public int Tag { get; }

        public bool IsRemoved => this.Tag == Tags.Removed;

        public static PackageWipeOutcome Removed { get; } = new Simple(Tags.Removed);

        public static PackageWipeOutcome Blocked { get; } = new Simple(Tags.Blocked);

        public static PackageWipeOutcome NewBlockedLocally(FSharpList<string> holders) => new BlockedLocally(holders);

        public static PackageWipeOutcome NewBlockedAcrossProcesses(FSharpList<PackageCacheLocks.PinOwner> owners) => new BlockedAcrossProcesses(owners);

        public static PackageWipeOutcome NewFailed(Exception item) => new Failed(item);

        public static PackageWipeOutcome OfException(Exception error) => NewFailed(error);

        internal sealed class Simple : PackageWipeOutcome
        {
            internal Simple(int tag) : base(tag)
            {
            }
        }

        public sealed class BlockedLocally : PackageWipeOutcome
        {
            internal BlockedLocally(FSharpList<string> holders) : base(Tags.BlockedLocally) => this.holders = holders;

            public readonly FSharpList<string> holders;
        }

        public sealed class BlockedAcrossProcesses : PackageWipeOutcome
        {
            internal BlockedAcrossProcesses(FSharpList<PackageCacheLocks.PinOwner> owners) : base(Tags.BlockedAcrossProcesses) => this.owners = owners;

            public readonly FSharpList<PackageCacheLocks.PinOwner> owners;
        }

        public sealed class Failed : PackageWipeOutcome
        {
            internal Failed(Exception item) : base(Tags.Failed) => this.Item = item;

            public Exception Item { get; }
        }
    }

    /// <summary>The pins processes hold on packages of the shared package cache.</summary>
    public static class PackageCacheLocks
    {
        /// <summary>What this process tells others about itself when it pins packages: its kind, and optionally its user, machine and workspace.</summary>
        [Serializable]
        public sealed record PinHostDescription(string Kind, string User, string Machine, string Workspace);

        /// <summary>
        /// A process holding a pin, as it described itself (each part only when it told it): its
        /// instance and process ids, process name, host kind ("desktop", "mcp-http", "mcp-stdio",
        /// "cli"), port, workspace, command and start time.
        /// </summary>
        [Serializable]
        public sealed record PinOwner(
            FSharpOption<string> ProcessInstanceId,
            FSharpOption<int> ProcessId,
            FSharpOption<string> ProcessName,
            FSharpOption<string> Host,
            FSharpOption<int> Port,
            FSharpOption<string> Workspace,
            FSharpOption<string> Mode,
            FSharpOption<DateTime> StartedUtc)
        {
            /// <summary>The owner in one line, e.g. "Prism MCP server (process 42, workspace Sales)".</summary>
            public string Summary
            {
                get
                {
                    var kind = this.Host?.Value switch
                    {
                        "desktop" => "Prism",
                        "mcp-http" or "mcp-stdio" => "Prism MCP server",
                        "cli" => "Prism command line",
                        _ => "Another Prism process",
                    };
                    var parts = new List<string>();
                    if (this.ProcessId is { Value: var pid })
                        parts.Add($"process {pid}");
                    if (this.Workspace is { Value: var workspace } && !string.IsNullOrEmpty(workspace))
                        parts.Add($"workspace {workspace}");
                    return parts.Count == 0 ? kind : $"{kind} ({string.Join(", ", parts)})";
                }
            }

            public string Describe() => this.Summary;
        }

        internal static PinHostDescription host = new PinHostDescription("desktop", null, null, null);

        /// <summary>The description this process's pins carry from now on.</summary>
        public static void describeHost(FSharpOption<PinHostDescription> description) =>
            host = description is null ? new PinHostDescription("desktop", null, null, null) : description.Value;

        public static PinHostDescription Host => host;
    }

    /// <summary>The shared package cache: its packages, their pins, and wiping them.</summary>
    public interface IPackageCacheAgent
    {
        IPackageCacheModuleAgent[] Packages { get; }

        string DefaultStatusMessage { get; }

        int TryGetPinCount(FilePath localPath);

        FSharpAsync<PackageWipeOutcome> WipeAsync(Guid id);

        FSharpAsync<Unit> RefreshMetadata();

        void RestartWatching();

        /// <summary>Reads the cache's packages again.</summary>
        FSharpAsync<Unit> RescanAsync();

        /// <summary>The pins other live processes hold, by the package folder's name.</summary>
        IReadOnlyDictionary<string, int> SnapshotForeignPinCounts();

        /// <summary>Removes the package in that folder; fails while another process pins it.</summary>
        FSharpAsync<Unit> WipeCleanPackageAsync(FilePath localPath);

        /// <summary>Removes every package no other process pins, and the temporary folders.</summary>
        FSharpAsync<Unit> WipeCleanAsync();

        /// <summary>Takes the cache's lock (waiting for the holder before); the handle releases it.</summary>
        LockHandle Lock();

        /// <summary>Wipes the whole cache: refused while a package is pinned (by this process or others).</summary>
        PackageCacheWipe Wipe();

        /// <summary>What the agent reports while it works (a package a wipe clean left in place).</summary>
        IObservable<PackageCacheAgentEvent> OnEvent { get; }
    }
}
