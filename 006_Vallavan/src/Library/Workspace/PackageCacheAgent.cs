/*
 * Keeps an in-memory list of the packages found in the cache folder and deletes package folders on
 * request. The constructor scans once and then starts a FileSystemWatcher whose events call scan
 * again; each scan replaces the packages array under gate, so readers always get a whole list.
 * Deletions first read the pin files in each package's .pins folder, where a pin counts only if
 * its file name parses as the id of a live process, and pins of other processes block the
 * deletion. The deletion paths rescan afterwards so the list follows the disk.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Text.Json;
using System.Threading.Tasks;
using System.Threading;
using System.Globalization;
using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Control;
using Microsoft.FSharp.Core;
using Serilog;
using Vallavan.FileSystem;

namespace Vallavan.Workspace
{
    /// <summary>
    /// The shared package cache on disk: one folder per package, holding the package's app.json,
    /// optionally commit.json (when and by which version it was put there) and .pins/ (one file per
    /// process that uses the package: <c>&lt;process id&gt;.json</c> with its PinOwner). The agent lists
    /// the packages, counts the pins of live processes, wipes packages no other process holds, and
    /// rescans when the folder changes.
    /// </summary>
    public sealed class PackageCacheAgent : IPackageCacheAgent, IDisposable
    {
        /// <summary>
        /// One listed package, with every value fixed when scan read the folder; a later change on
        /// disk shows up only as a new ModuleAgent from the next scan.
        /// </summary>
        internal sealed class ModuleAgent : IPackageCacheModuleAgent
        {
            internal ModuleAgent(FileName fileName, FilePath localPath, Module module, FSharpOption<PackageCommit> commit)
            {
                this.FileName = fileName;
                this.LocalPath = localPath;
                this.Module = module;
                this.Commit = commit;
            }

            public string Descriptor => this.Module.ToString();

            public FileName FileName { get; }

            public FilePath LocalPath { get; }

            public Module Module { get; }

            public FSharpOption<PackageCommit> Commit { get; }

            /// <summary>
            /// Builds a new read-only provider rooted at the package folder on each access; nothing
            /// is cached between calls.
            /// </summary>
            public IFileProvider FileProvider =>
                new PhysicalFileProvider(PhysicalFileProviderOptions.Create(this.LocalPath, Serilog.Log.Logger, ListModule.OfArray(new[] { AccessControl.Read })));

            /// <summary>A package the agent lists was read from its folder: it is ready.</summary>
            public PackageCacheModuleAgentState WorkState => PackageCacheModuleAgentState.Ready;
        }

        internal readonly IFileProvider fileProvider;
        internal readonly ILogger logger;
        /// <summary>
        /// Guards packages and watcher; file IO is kept outside it.
        /// </summary>
        internal readonly object gate = new object();
        /// <summary>
        /// Replaced as a whole and never changed in place, so an array handed out by Packages stays
        /// consistent; it starts empty so Packages works before the first scan.
        /// </summary>
        internal IPackageCacheModuleAgent[] packages = Array.Empty<IPackageCacheModuleAgent>();
        internal FileSystemWatcher watcher;
        /// <summary>
        /// One-slot semaphore handed to LockHandle; only Lock uses it here, and the wipe methods do
        /// not wait on it.
        /// </summary>
        internal readonly SemaphoreSlim cacheLock = new SemaphoreSlim(1, 1);
        internal readonly FSharpEvent<PackageCacheAgentEvent> onEvent = new FSharpEvent<PackageCacheAgentEvent>();

        public IObservable<PackageCacheAgentEvent> OnEvent => this.onEvent.Publish;

        public PackageCacheAgent(IFileProvider fileProvider, ILogger logger)
        {
            this.fileProvider = fileProvider;
            this.logger = logger;
            // The list is filled before watching starts, so a folder change between the two is
            // only seen at the next watcher event or rescan.
            this.scan();
            this.RestartWatching();
        }

        /// <summary>The cache's folder on disk; null when the provider has none.</summary>
        internal string root
        {
            get
            {
                // Read on every use, so a change of the provider's workspace directory is
                // followed; a None option gives null.
                FSharpOption<FilePath> directory = this.fileProvider.GetWorkspaceDirectory();
                return directory == null ? null : directory.Value.ToString();
            }
        }

        /// <summary>
        /// Returns None when there is no commit.json; a missing required property throws
        /// KeyNotFoundException and a bad value throws FormatException, both of which scan catches.
        /// </summary>
        internal static FSharpOption<PackageCommit> readCommit(string folder)
        {
            string file = Path.Combine(folder, "commit.json");
            if (!File.Exists(file))
                return null;
            using JsonDocument document = JsonDocument.Parse(File.ReadAllText(file));
            JsonElement commit = document.RootElement;
            return FSharpOption<PackageCommit>.Some(new PackageCommit(
                commit.GetProperty("packageFileLastWrite").GetDateTimeOffset(),
                Version.Parse(commit.GetProperty("prismVersion").GetString()),
                commit.GetProperty("timestamp").GetDateTimeOffset())
            {
                // Optional fields default to 0 length, an empty signature and 0 entries when
                // absent.
                PackageFileLength = commit.TryGetProperty("packageFileLength", out JsonElement length) ? length.GetInt64() : 0L,
                PackageFileSignature = new PackageSignature(commit.TryGetProperty("packageFileSignature", out JsonElement signature) ? signature.GetString() ?? "" : ""),
                EntryCount = commit.TryGetProperty("entryCount", out JsonElement entries) ? entries.GetInt32() : 0,
            });
        }

        /// <summary>Reads the packages from the cache's folders; a folder that is no package (no app.json, or one that does not read) is left out.</summary>
        internal void scan()
        {
            string folder = this.root;
            var found = new List<IPackageCacheModuleAgent>();
            if (folder != null && Directory.Exists(folder))
            {
                // Only direct subfolders are considered; files in the root are ignored.
                foreach (string directory in Directory.EnumerateDirectories(folder))
                {
                    string name = Path.GetFileName(directory);
                    // Folders with the temporary prefix are skipped with an ordinal,
                    // case-sensitive match.
                    if (name.StartsWith(PackageConstants.TempDirectoryPrefix, StringComparison.Ordinal))
                        continue;
                    string appJson = Path.Combine(directory, "app.json");
                    if (!File.Exists(appJson))
                        continue;
                    try
                    {
                        // A failure to read either app.json or commit.json drops the whole folder
                        // from the list.
                        found.Add(new ModuleAgent(FileName.FromDirectoryName(name), FilePath.New(directory), Module.Parse(File.ReadAllText(appJson)), readCommit(directory)));
                    }
                    catch (Exception ex) when (ex is IOException || ex is JsonException || ex is FormatException || ex is KeyNotFoundException || ex is ArgumentException)
                    {
                        this.logger.Warning(ex, "Package cache folder {Folder} does not read as a package", directory);
                    }
                }
            }
            // The list is built without the lock and published in one assignment, so readers never
            // see a half-built list.
            lock (this.gate)
                this.packages = found.ToArray();
        }

        public IPackageCacheModuleAgent[] Packages
        {
            get
            {
                // Returns the shared array itself; this is safe to read because it is never
                // modified after publishing.
                lock (this.gate)
                    return this.packages;
            }
        }

        public string DefaultStatusMessage
        {
            get
            {
                int count = this.Packages.Length;
                // With one package and root C:\cache this gives "1 package in C:\cache"; with 0 or
                // 2 the plural form is used, and a null root leaves nothing after "in ".
                return count == 1 ? "1 package in " + this.root : count + " packages in " + this.root;
            }
        }

        /// <summary>
        /// GetProcessById throws ArgumentException when no process has the id, and both exceptions
        /// count as dead; an id that has since been reused by another process still counts as
        /// alive.
        /// </summary>
        internal static bool isAlive(int processId)
        {
            try
            {
                using Process process = Process.GetProcessById(processId);
                return !process.HasExited;
            }
            catch (ArgumentException)
            {
                return false;
            }
            catch (InvalidOperationException)
            {
                return false;
            }
        }

        /// <summary>The owners of the pins on the package that live processes other than this one hold.</summary>
        internal static List<PackageCacheLocks.PinOwner> otherPinOwners(string packageFolder)
        {
            var owners = new List<PackageCacheLocks.PinOwner>();
            string pins = Path.Combine(packageFolder, ".pins");
            if (!Directory.Exists(pins))
                return owners;
            int self = Environment.ProcessId;
            foreach (string file in Directory.EnumerateFiles(pins, "*.json"))
            {
                // Files with non-numeric names, this process's own pin and pins of dead processes
                // are skipped; stale pin files are left in place.
                if (!int.TryParse(Path.GetFileNameWithoutExtension(file), out int processId) || processId == self || !isAlive(processId))
                    continue;
                PackageCacheLocks.PinOwner owner;
                try
                {
                    owner = JsonSerializer.Deserialize<PackageCacheLocks.PinOwner>(File.ReadAllText(file));
                }
                catch (JsonException)
                {
                    owner = null;
                }
                // Unreadable JSON, or a JSON null, still counts as an owner, known only by its
                // process id.
                owners.Add(owner ?? new PackageCacheLocks.PinOwner(null, FSharpOption<int>.Some(processId), null, null, null, null, null, null));
            }
            return owners;
        }

        public int TryGetPinCount(FilePath localPath)
        {
            string pins = Path.Combine(localPath.ToString(), ".pins");
            if (!Directory.Exists(pins))
                return 0;
            // Unlike otherPinOwners, this counts this process too: with 100.json as self, 200.json
            // alive and abc.json, the result is 2.
            return Directory.EnumerateFiles(pins, "*.json")
                .Count(file => int.TryParse(Path.GetFileNameWithoutExtension(file), out int processId) && isAlive(processId));
        }

        /// <summary>
        /// Removes the package's folders (every version of the module): refused while another
        /// process pins one of them; a failure to delete is the outcome, not an exception.
        /// </summary>
        public FSharpAsync<PackageWipeOutcome> WipeAsync(Guid id) =>
            FSharpAsync.AwaitTask(Task.Run(() => this.deletePackages(this.Packages.Where(p => p.Module.Id == id).ToArray(), false,
                ex => this.logger.Warning(ex, "Could not wipe package {Id}", id))));

        /// <summary>
        /// Deletes the packages' folders and rescans: refused (nothing removed) while another process pins one
        /// of them, or, when <paramref name="refuseLocalPins"/>, while this process does.
        /// </summary>
        PackageWipeOutcome deletePackages(IPackageCacheModuleAgent[] targets, bool refuseLocalPins, Action<Exception> logFailure)
        {
            // Every target is checked before any folder is deleted, so a single foreign pin on any
            // package blocks the whole batch.
            var owners = targets.SelectMany(p => otherPinOwners(p.LocalPath.ToString())).ToList();
            if (owners.Count > 0)
                return PackageWipeOutcome.NewBlockedAcrossProcesses(ListModule.OfSeq(owners));
            if (refuseLocalPins)
            {
                // For process 4242 this is "4242.json"; invariant culture keeps the file name
                // plain digits.
                string self = Environment.ProcessId.ToString(CultureInfo.InvariantCulture) + ".json";
                var holders = targets.Where(p => File.Exists(Path.Combine(p.LocalPath.ToString(), ".pins", self))).Select(p => p.Descriptor).ToList();
                // Blocked outcomes return before the try block, so no rescan follows them.
                if (holders.Count > 0)
                    return PackageWipeOutcome.NewBlockedLocally(ListModule.OfSeq(holders));
            }
            try
            {
                // Deletion stops at the first folder that fails; folders deleted before it stay
                // deleted, and the outcome is Failed.
                foreach (IPackageCacheModuleAgent package in targets)
                {
                    this.logger.Information("Wiping package {Package} from the package cache", package.Descriptor);
                    Directory.Delete(package.LocalPath.ToString(), true);
                }
                return PackageWipeOutcome.Removed;
            }
            catch (Exception ex) when (ex is IOException || ex is UnauthorizedAccessException)
            {
                logFailure(ex);
                return PackageWipeOutcome.NewFailed(ex);
            }
            finally
            {
                // Rescans after success or failure, since a failed delete may have removed part of
                // a folder.
                this.scan();
            }
        }

        /// <summary>
        /// Runs scan on the thread pool; the null cast is the F# unit value.
        /// </summary>
        public FSharpAsync<Unit> RefreshMetadata() =>
            FSharpAsync.AwaitTask(Task.Run(() =>
            {
                this.scan();
                return (Unit)null;
            }));

        public FSharpAsync<Unit> RescanAsync() => this.RefreshMetadata();

        /// <summary>
        /// The counts exclude this process and are read fresh from the pin files on each call.
        /// </summary>
        public IReadOnlyDictionary<string, int> SnapshotForeignPinCounts() =>
            this.Packages.ToDictionary(p => p.LocalPath.LastNameAsPath.Name, p => otherPinOwners(p.LocalPath.ToString()).Count);

        public FSharpAsync<Unit> WipeCleanPackageAsync(FilePath localPath) =>
            FSharpAsync.AwaitTask(Task.Run(() =>
            {
                string folder = localPath.ToString();
                try
                {
                    var owners = otherPinOwners(folder);
                    // The IOException is raised inside the task, so it surfaces when the async is
                    // awaited; a folder that is already gone is no error.
                    if (owners.Count > 0)
                        throw new IOException("The package " + folder + " is in use by " + string.Join(", ", owners.Select(o => o.Summary)) + ".");
                    if (Directory.Exists(folder))
                        Directory.Delete(folder, true);
                    return (Unit)null;
                }
                finally
                {
                    this.scan();
                }
            }));

        public FSharpAsync<Unit> WipeCleanAsync() =>
            FSharpAsync.AwaitTask(Task.Run(() =>
            {
                string folder = this.root;
                if (folder == null || !Directory.Exists(folder))
                    return (Unit)null;
                var failures = new List<Exception>();
                // Walks every subfolder, including temporary and non-package folders that scan
                // skips.
                foreach (string directory in Directory.EnumerateDirectories(folder))
                {
                    try
                    {
                        // A pinned folder stays and raises WipeCleanPackageRejected on the calling
                        // thread-pool thread.
                        if (otherPinOwners(directory).Count == 0)
                            Directory.Delete(directory, true);
                        else
                            this.onEvent.Trigger(PackageCacheAgentEvent.NewWipeCleanPackageRejected(FilePath.New(directory)));
                    }
                    catch (Exception ex) when (ex is IOException || ex is UnauthorizedAccessException)
                    {
                        // Failures are collected so that one folder failing does not stop the
                        // others; they are thrown together after the rescan.
                        failures.Add(ex);
                    }
                }
                this.scan();
                if (failures.Count > 0)
                    throw new AggregateException("Some packages could not be removed.", failures);
                return (Unit)null;
            }));

        /// <summary>
        /// Blocks the calling thread until the semaphore is free.
        /// </summary>
        public LockHandle Lock() => new LockHandle(this.cacheLock);

        /// <summary>
        /// Removes every package: refused (nothing removed) while other processes pin packages, or
        /// while this process does (its open workspaces, named by the pinned packages).
        /// </summary>
        public PackageCacheWipe Wipe() =>
            new PackageCacheWipe(FSharpAsync.AwaitTask(Task.Run(() => this.deletePackages(this.Packages, true,
                ex => this.logger.Warning(ex, "Could not wipe the package cache")))));

        /// <summary>Watches the cache's folder again (a folder made since is picked up); each change rescans it.</summary>
        public void RestartWatching()
        {
            FileSystemWatcher previous;
            lock (this.gate)
            {
                // The old watcher is taken out under the lock but disposed outside it.
                previous = this.watcher;
                this.watcher = null;
            }
            previous?.Dispose();
            string folder = this.root;
            // Without a folder nothing is watched; a later call picks the folder up once it
            // exists.
            if (folder == null || !Directory.Exists(folder))
                return;
            // Only top-level changes are seen, and Changed is not subscribed, so only creating,
            // deleting or renaming a folder in the root triggers a scan.
            var next = new FileSystemWatcher(folder) { IncludeSubdirectories = false, NotifyFilter = NotifyFilters.DirectoryName | NotifyFilters.LastWrite };
            // Runs scan on the watcher's thread; a burst of changes causes one full rescan each.
            FileSystemEventHandler changed = (_, _) => this.scan();
            next.Created += changed;
            next.Deleted += changed;
            next.Renamed += (_, _) => this.scan();
            next.EnableRaisingEvents = true;
            lock (this.gate)
                this.watcher = next;
        }

        public void Dispose()
        {
            // Stops watching; after this the list changes only through explicit rescans or wipes.
            lock (this.gate)
            {
                this.watcher?.Dispose();
                this.watcher = null;
            }
        }
    }
}
