/*
 * Keeps exact folder sizes cached in a graph of per-directory nodes and publishes each folder's
 * total, children included, as a snapshot. Measure scans a root under workerGate and reuses fresh
 * snapshots, while watcher events and Invalidate only queue paths under eventsGate and mark
 * snapshots stale. ProcessChanges later drains those queues, re-reading single files, parent
 * listings or whole subtrees, then republishing ancestors. When maxDirectories or maxTrackedFiles
 * is reached, completed branches collapse into coarse nodes that keep only aggregate totals. Save
 * and Load persist the graph as versioned JSON, which is restored stale until a journal replay or
 * rescan confirms it.
 */
using System.Collections.Concurrent;
using System.Diagnostics;
using System.IO.Enumeration;
using System.Text.Json;

namespace Prism.Core;

/// <summary>Exact per-folder size index sharing file metadata across overlapping folder scans.</summary>
public sealed class FolderSizeIndex : IDisposable
{
    /// <summary>
    /// Budget for per-file stamps summed over all nodes; when AddFile would exceed it, that node
    /// drops its whole stamp dictionary instead of failing the scan.
    /// </summary>
    private readonly int maxTrackedFiles;
    /// <summary>
    /// Upper bound on nodes.Count; Scan throws CapacityException when a new node would exceed it
    /// and compaction cannot free room.
    /// </summary>
    private readonly int maxDirectories;
    private readonly bool watchChanges;
    /// <summary>
    /// Cap on entries in roots; EnsureWatch evicts one root and its cached tree when a new
    /// uncovered root would exceed it.
    /// </summary>
    private readonly int maxWatchedRoots;
    private readonly bool useJournal;
    /// <summary>
    /// Keyed by normalized full path, case-insensitive; a plain Dictionary, so it is only touched
    /// while workerGate is held (and inside the merge lock during a parallel scan).
    /// </summary>
    private readonly Dictionary<string, Node> nodes = new(StringComparer.OrdinalIgnoreCase);
    /// <summary>
    /// Concurrent because NotifyChange and Invalidate mark entries stale from watcher threads
    /// without taking workerGate.
    /// </summary>
    private readonly ConcurrentDictionary<string, FolderSizeSnapshot> snapshots = new(StringComparer.OrdinalIgnoreCase);
    /// <summary>
    /// A null value means the root is tracked but has no working watcher, so snapshots under it are
    /// published as not live unless watching is off.
    /// </summary>
    private readonly Dictionary<string, FileSystemWatcher?> roots = new(StringComparer.OrdinalIgnoreCase);
    /// <summary>
    /// Individual changed paths; once it holds 4096 entries NotifyChange coalesces them into one
    /// resync ancestor.
    /// </summary>
    private readonly HashSet<string> pending = new(StringComparer.OrdinalIgnoreCase);
    /// <summary>
    /// Subtrees that need a full rescan; the entry "*" stands for every watched root.
    /// </summary>
    private readonly HashSet<string> resync = new(StringComparer.OrdinalIgnoreCase);
    /// <summary>
    /// Directories whose Scan is in progress; read by ActiveTotal for progress, protected from
    /// compaction, and skipped by Save.
    /// </summary>
    private readonly HashSet<string> activeScans = new(StringComparer.OrdinalIgnoreCase);
    /// <summary>
    /// Guards pending and resync only; it is always taken inside workerGate or alone, never the
    /// other way round.
    /// </summary>
    private readonly object eventsGate = new();
    /// <summary>
    /// Serializes every method that reads or writes nodes; Monitor is re-entrant, so hooks invoked
    /// during a scan may call back into locked methods on the same thread.
    /// </summary>
    private readonly object workerGate = new();
    /// <summary>
    /// Equals the sum of Files.Count over all nodes with non-null Files; every place that adds,
    /// drops or replaces a node or stamp adjusts it.
    /// </summary>
    private int trackedFiles;
    private volatile bool disposed;
    /// <summary>
    /// Shared across scans so the Checkpoint hook fires at most once per 30 seconds of work.
    /// </summary>
    private readonly Stopwatch checkpointPace = Stopwatch.StartNew();
    /// <summary>
    /// Depth passed to the first Scan of Measure; child indexes in ScanParallelRoot set it to 1 so
    /// the 255-level limit counts from the real root.
    /// </summary>
    private int initialDepth;
    /// <summary>
    /// One captured journal position per measured root, taken only the first time that root is
    /// measured with journaling enabled.
    /// </summary>
    private readonly Dictionary<string, JournalCheckpoint> journalCheckpoints = new(StringComparer.OrdinalIgnoreCase);
    /// <summary>
    /// Loaded paths whose saved snapshot was fresh and complete; RecoverJournalChanges may clear
    /// their stale flag after a complete replay.
    /// </summary>
    private readonly HashSet<string> restoredComplete = new(StringComparer.OrdinalIgnoreCase);

    /// <summary>
    /// Limits are stored unchecked; Measure validates them, so bad values surface on the first
    /// measurement.
    /// </summary>
    public FolderSizeIndex(int maxTrackedFiles = 100000, int maxDirectories = 20000, bool watchChanges = true, int maxWatchedRoots = 8, bool useJournal = false)
    {
        this.maxTrackedFiles = maxTrackedFiles;
        this.maxDirectories = maxDirectories;
        this.watchChanges = watchChanges;
        this.maxWatchedRoots = maxWatchedRoots;
        this.useJournal = useJournal;
    }

    /// <summary>
    /// These hooks run synchronously on the scanning thread while workerGate is held; in a parallel
    /// scan SkippedItem and ExcludePath are also invoked from worker threads.
    /// </summary>
    public Action<string, string>? SkippedItem { get; set; }
    public Action<CancellationToken>? YieldScan { get; set; }
    public Action<CatalogEntry>? EntryObserved { get; set; }
    public Action<CatalogEntry>? EntryChanged { get; set; }
    public Action<string>? DirectoryCompleted { get; set; }
    public Action<string>? PathRemoved { get; set; }
    public Func<string, bool>? ExcludePath { get; set; }
    public Action? Checkpoint { get; set; }
    /// <summary>
    /// Raised from whichever thread reported the change, often a watcher thread; the queued work is
    /// applied only when ProcessChanges or Measure runs.
    /// </summary>
    public event Action? ChangesPending;
    /// <summary>
    /// Counters are updated under workerGate (or the merge lock) and read without synchronization.
    /// </summary>
    public long MetadataReads { get; private set; }
    public long DirectoryReads { get; private set; }
    public long CacheCompactions { get; private set; }
    public int TrackedFiles => trackedFiles;
    public int CachedDirectories => snapshots.Count;
    public bool HasPending
    {
        get { lock (eventsGate) return pending.Count > 0 || resync.Count > 0; }
    }

    /// <summary>
    /// Lock-free read; the snapshot may be stale or not live, so callers must check its flags.
    /// </summary>
    public bool TryGet(string path, out FolderSizeSnapshot? value) => snapshots.TryGetValue(Normalize(path), out value);

    /// <summary>
    /// "C:\Data\" and "C:\Data" map to the same key; a drive root such as "C:\" keeps its separator
    /// because TrimEndingDirectorySeparator leaves roots intact.
    /// </summary>
    private static string Normalize(string path) => Path.TrimEndingDirectorySeparator(Path.GetFullPath(path));
    /// <summary>
    /// Appending a separator before the prefix test keeps "C:\Data2" from counting as inside
    /// "C:\Data"; a path is also within itself.
    /// </summary>
    private static bool Within(string path, string root) => path.Equals(root, StringComparison.OrdinalIgnoreCase) || path.StartsWith(Path.EndsInDirectorySeparator(root) ? root : root + Path.DirectorySeparatorChar, StringComparison.OrdinalIgnoreCase);

    /// <summary>
    /// Returns the cached snapshot when it is fresh, live and complete; otherwise scans (in
    /// parallel for an untouched root) and republishes every cached ancestor.
    /// </summary>
    public FolderSizeSnapshot Measure(string path, IProgress<FolderSizeResult>? progress = null, CancellationToken cancellation = default, bool reconcile = false, int parallelism = 1)
    {
        lock (workerGate)
        {
            ObjectDisposedException.ThrowIf(disposed, this);
            cancellation.ThrowIfCancellationRequested();
            path = Normalize(path);
            // Limit checks happen here rather than in the constructor.
            ArgumentOutOfRangeException.ThrowIfLessThan(maxDirectories, 1);
            ArgumentOutOfRangeException.ThrowIfNegative(maxTrackedFiles);
            ArgumentOutOfRangeException.ThrowIfLessThan(maxWatchedRoots, 1);
            PathSafety.RejectReparsePoints(path);
            // Captured before EnsureWatch and the scan, and only once per root path, so a later
            // Measure of the same root keeps the original position.
            if (useJournal && !journalCheckpoints.ContainsKey(path))
            {
                JournalCheckpoint? checkpoint = NtfsJournal.Capture(path);
                if (checkpoint is not null) journalCheckpoints[path] = checkpoint;
            }
            // The watcher is installed before the cache is trusted so changes made during the scan
            // are queued rather than lost.
            EnsureWatch(path);
            // Queued changes are applied first so the cached snapshot checked next reflects them.
            ProcessChanges(cancellation);
            snapshots.TryGetValue(path, out FolderSizeSnapshot? cached);
            // A partial result or a requested reconcile always forces a scan even when the
            // snapshot is otherwise fresh.
            if (!reconcile && cached is { IsStale: false, IsLive: true, Result.IsPartial: false })
                return cached;
            // A brand-new root with the graph full: if compaction fails, the first enumerated key
            // is walked up to its highest cached ancestor and that whole tree is dropped to make
            // room.
            if (!nodes.ContainsKey(path) && nodes.Count >= maxDirectories && !CompactCompletedBranch())
            {
                string oldest = nodes.Keys.First();
                for (string? parent = Path.GetDirectoryName(oldest); parent is not null; parent = Path.GetDirectoryName(parent))
                    if (nodes.ContainsKey(parent)) oldest = parent;
                RemoveTree(oldest);
            }
            var timer = Stopwatch.StartNew();
            var paceScan = Stopwatch.StartNew();
            try
            {
                // Parallel scanning only applies to a root with no cached snapshot or nodes inside
                // it and no EntryObserved or DirectoryCompleted hook; maxDirectories of at least
                // 16 keeps each child index's share of the budget non-trivial.
                if (parallelism > 1 && cached is null && !nodes.Keys.Any(key => Within(key, path)) && EntryObserved is null && DirectoryCompleted is null && maxDirectories >= 16)
                    ScanParallelRoot(path, parallelism, progress, cancellation);
                else
                    Scan(path, reconcile || cached?.Result.IsPartial == true, initialDepth, progress, cancellation, paceScan);
            }
            catch (OperationCanceledException)
            {
                // On cancellation a previously cached or reconciling root is queued in resync and
                // its subtree marked stale without raising ChangesPending; a first scan only marks
                // ancestors stale.
                if (cached is not null || reconcile) InvalidateCore(path, false);
                else MarkStale(path);
                throw;
            }
            catch
            {
                // Any other failure invalidates the root and raises ChangesPending before
                // rethrowing.
                Invalidate(path);
                throw;
            }
            // Ancestors are republished so their totals include the new result.
            RecomputeParents(path);
            // Only the measured root carries Elapsed; every snapshot built by Total has
            // TimeSpan.Zero.
            var result = snapshots[path] with { Result = snapshots[path].Result with { Elapsed = timer.Elapsed } };
            snapshots[path] = result;
            progress?.Report(result.Result);
            return result;
        }
    }

    /// <summary>
    /// Ensures one tracked root covers path, replacing narrower roots inside it and evicting one
    /// root when maxWatchedRoots would be exceeded.
    /// </summary>
    private void EnsureWatch(string path)
    {
        // Already covered by an existing root or its own entry, so nothing changes.
        if (roots.Keys.Any(root => Within(path, root))) return;
        string[] covered = roots.Keys.Where(root => Within(root, path)).ToArray();
        // Roots inside path do not count toward the limit because they are about to be replaced;
        // with 8 allowed, 8 existing and none covered, one is evicted.
        if (roots.Count - covered.Length >= maxWatchedRoots)
        {
            string root = roots.Keys.First();
            roots[root]?.Dispose(); roots.Remove(root); RemoveTree(root);
        }
        FileSystemWatcher? watcher = null;
        if (watchChanges && Directory.Exists(path))
        {
            try
            {
                watcher = new FileSystemWatcher(path)
                {
                    IncludeSubdirectories = true,
                    InternalBufferSize = 65536,
                    NotifyFilter = NotifyFilters.FileName | NotifyFilters.DirectoryName |
                                   NotifyFilters.Attributes | NotifyFilters.Size |
                                   NotifyFilters.LastWrite | NotifyFilters.Security
                };
                watcher.Created += (_, e) => NotifyChange(e.FullPath);
                watcher.Changed += (_, e) => NotifyChange(e.FullPath);
                watcher.Deleted += (_, e) => NotifyChange(e.FullPath);
                // A rename reports both names so the old entry is removed and the new one added.
                watcher.Renamed += (_, e) => { NotifyChange(e.OldFullPath); NotifyChange(e.FullPath); };
                // Any watcher error, including buffer overflow, turns into a full rescan request
                // for this root.
                watcher.Error += (_, _) => Invalidate(path);
                watcher.EnableRaisingEvents = true;
            }
            catch (Exception ex) when (ex is IOException or UnauthorizedAccessException or ArgumentException)
            {
                // Creation failure leaves a null watcher; the root is still recorded so its
                // snapshots publish as not live.
                watcher?.Dispose(); watcher = null;
            }
        }
        // Narrower roots are dropped only when the new root really watches (or watching is off),
        // so a failed watcher never discards working ones; their cached nodes remain since they
        // lie inside path.
        if (watcher is not null || !watchChanges)
        {
            foreach (string? root in covered) { roots[root]?.Dispose(); roots.Remove(root); }
        }
        roots[path] = watcher;
    }

    /// <summary>Marks a path stale and queues its faster targeted reconciliation.</summary>
    public void NotifyChange(string path)
    {
        // Checked without a lock; Dispose sets the flag before clearing state.
        if (disposed) return;
        path = Normalize(path);
        // Prism's own index must not move the volume clock it is trying to observe.
        if (ExcludePath?.Invoke(path) == true) return;
        lock (eventsGate)
        {
            // Overflow: the new path's parent is widened until it contains every pending item,
            // pending is cleared, and that ancestor is queued for a rescan; e.g. pending under
            // C:\A\B plus a change in C:\A\C gives C:\A.
            if (pending.Count >= 4096)
            {
                // Coalesce by directory, never by arbitrary file: a shared parent
                // is reconciled once instead of once per descendant.
                string? parent = Path.GetDirectoryName(path);
                foreach (string item in pending)
                    for (; parent is not null && !Within(item, parent); parent = Path.GetDirectoryName(parent)) { }
                pending.Clear();
                // No common ancestor (for example paths on different drives) or 256 queued
                // subtrees already degrades to a rescan of every watched root.
                if (parent is null || resync.Count >= 256) { resync.Clear(); resync.Add("*"); }
                else { resync.Add(parent); }
            }
            else pending.Add(path);
        }
        // Runs outside eventsGate; it only touches the concurrent snapshot dictionary.
        MarkStale(path);
        ChangesPending?.Invoke();
    }

    /// <summary>Invalidates any cache overlapping a changed file or directory.</summary>
    public void Invalidate(string path)
    {
        if (disposed) return;
        InvalidateCore(Normalize(path), true);
    }

    /// <summary>
    /// Queues path for a full rescan, flags every cached snapshot inside it and above it stale, and
    /// optionally raises ChangesPending.
    /// </summary>
    private void InvalidateCore(string path, bool notify)
    {
        lock (eventsGate) resync.Add(path);
        // Preserve the old known total as a labelled estimate while its scan runs.
        foreach (KeyValuePair<string, FolderSizeSnapshot> cached in snapshots)
            if (Within(cached.Key, path)) snapshots.TryUpdate(cached.Key, cached.Value with { IsStale = true }, cached.Value);
        // Ancestors are flagged too because their totals include this subtree.
        MarkStale(path);
        if (notify) ChangesPending?.Invoke();
    }
    private void MarkStale(string path)
    {
        // Walks from path to the drive root; for C:\A\B\f it tries C:\A\B\f, C:\A\B, C:\A and C:\.
        // TryUpdate against the value just read lets a newer concurrent publish win.
        for (string? current = path; current is not null; current = Path.GetDirectoryName(current))
            if (snapshots.TryGetValue(current, out FolderSizeSnapshot? snapshot))
                snapshots.TryUpdate(current, snapshot with { IsStale = true }, snapshot);
    }
    /// <summary>
    /// Drains the queues, rescans whole subtrees, re-reads listings of parents without stamps,
    /// applies single-path deltas, then republishes changed folders deepest first.
    /// </summary>
    public void ProcessChanges(CancellationToken cancellation = default)
    {
        lock (workerGate)
        {
            ObjectDisposedException.ThrowIf(disposed, this);
            string[] changed, full;
            lock (eventsGate)
            {
                // Copied and cleared atomically, so events arriving during processing wait for the
                // next pass instead of being lost.
                changed = pending.ToArray(); full = resync.ToArray();
                pending.Clear(); resync.Clear();
            }
            // Each requested subtree becomes the cached nodes responsible for it; "*" expands to
            // every watched root.
            full = full.Contains("*")
                ? [.. roots.Keys.SelectMany(ReconciliationRoots).Distinct(StringComparer.OrdinalIgnoreCase)]
                : [.. full.SelectMany(ReconciliationRoots).Distinct(StringComparer.OrdinalIgnoreCase)];
            try
            {
                var changedFolders = new HashSet<string>(StringComparer.OrdinalIgnoreCase);
                var coarseChildren = new HashSet<string>(StringComparer.OrdinalIgnoreCase);
                // For each changed path the loop keeps overwriting coarse, so the highest coarse
                // ancestor is chosen; coarse nodes hold no children or stamps and must be
                // rescanned as a whole.
                foreach (string child in changed)
                {
                    string? coarse = null;
                    for (string? parent = Path.GetDirectoryName(child); parent is not null; parent = Path.GetDirectoryName(parent))
                        if (nodes.TryGetValue(parent, out Node? node) && node.Coarse) coarse = parent;
                    if (coarse is not null) coarseChildren.Add(coarse);
                }
                // Sorted by length so ancestors come first, then only paths not inside an already
                // kept one survive; [C:\A\B, C:\A, C:\X] becomes [C:\A, C:\X].
                full = [.. full.Concat(coarseChildren).OrderBy(x => x.Length)
                    .Aggregate(new List<string>(), (list, path) => { if (!list.Any(root => Within(path, root))) list.Add(path); return list; })];
                foreach (string path in full.OrderBy(x => x.Length))
                    if (nodes.ContainsKey(path)) Reconcile(path, cancellation, descendants: true);
                // Parents without stamps cannot subtract an old file size, so their listing is
                // re-read once without recursion unless a full rescan already covers them.
                string[] changedParents = [.. changed.Select(Path.GetDirectoryName).OfType<string>().Distinct(StringComparer.OrdinalIgnoreCase)
                    .Where(parent => nodes.TryGetValue(parent, out Node? node) && node.Files is null && !full.Any(root => Within(parent, root)))];
                foreach (string parent in changedParents) Reconcile(parent, cancellation, descendants: false);
                foreach (string path in changed.OrderBy(x => x.Length))
                {
                    cancellation.ThrowIfCancellationRequested();
                    // Paths covered by a full rescan or a re-read parent are already accounted for
                    // and are skipped.
                    if (!full.Any(root => Within(path, root)) && !changedParents.Contains(Path.GetDirectoryName(path), StringComparer.OrdinalIgnoreCase)) UpdatePath(path, cancellation, changedFolders);
                }
                // Deepest first so each parent's Total reads its children's already updated
                // snapshots.
                foreach (string path in changedFolders.OrderByDescending(x => x.Length))
                    if (nodes.TryGetValue(path, out Node? node)) PublishNode(node);
            }
            catch
            {
                // Any failure, including cancellation, puts the drained work back so the next call
                // retries it.
                lock (eventsGate)
                {
                    foreach (string path in changed) pending.Add(path);
                    foreach (string path in full) resync.Add(path);
                }
                throw;
            }
        }
    }

    /// <summary>
    /// Returns the nearest cached ancestor-or-self; with none, every cached node inside path; and
    /// an empty set when path touches no cached node.
    /// </summary>
    private IEnumerable<string> ReconciliationRoots(string path)
    {
        for (string? current = path; current is not null; current = Path.GetDirectoryName(current))
            if (nodes.ContainsKey(current))
                return [current];
        return nodes.Keys.Where(key => Within(key, path)).ToArray();
    }

    private void Reconcile(string path, CancellationToken cancellation, bool descendants = true)
    {
        cancellation.ThrowIfCancellationRequested();
        // A coarse node has an empty Children set, so Scan's removal of vanished children cannot
        // find cached entries beneath it; they are dropped here and their stamps released.
        if (nodes.TryGetValue(path, out Node? coarse) && coarse.Coarse)
        {
            foreach (string stale in nodes.Keys.Where(key => !key.Equals(path, StringComparison.OrdinalIgnoreCase) && Within(key, path)).ToArray())
            {
                Dictionary<string, Stamp>? staleFiles = nodes[stale].Files;
                if (staleFiles is not null) trackedFiles -= staleFiles.Count;
                nodes.Remove(stale);
                snapshots.TryRemove(stale, out _);
            }
        }
        // descendants doubles as force: false re-reads only this listing and keeps child folders
        // whose snapshots are fresh and live.
        Scan(path, descendants, 0, null, cancellation, Stopwatch.StartNew());
        RecomputeParents(path);
    }

    /// <summary>
    /// Applies one changed file or directory as a delta to its cached parent, falling back to a
    /// rescan whenever the delta cannot be exact.
    /// </summary>
    private void UpdatePath(string path, CancellationToken cancellation, HashSet<string> changedFolders)
    {
        // Any coarse ancestor, the nearest one found first, owns the path's total, so that branch
        // is rescanned instead.
        for (string? ancestor = Path.GetDirectoryName(path); ancestor is not null; ancestor = Path.GetDirectoryName(ancestor))
        {
            if (nodes.TryGetValue(ancestor, out Node? coarse) && coarse.Coarse)
            {
                Reconcile(ancestor, cancellation);
                return;
            }
        }
        string? parent = Path.GetDirectoryName(path);
        // The parent is not cached: only a coarse or cached node at the path itself triggers a
        // rescan; otherwise the change lies outside the cached graph and is ignored.
        if (parent is null || !nodes.TryGetValue(parent, out Node? node))
        {
            for (string? current = path; current is not null; current = Path.GetDirectoryName(current))
                if (nodes.TryGetValue(current, out Node? existing) && existing.Coarse)
                {
                    Reconcile(current, cancellation);
                    return;
                }
            if (nodes.ContainsKey(path)) Reconcile(path, cancellation);
            return;
        }
        // A coarse parent, a parent without stamps or a name containing '~' is never patched in
        // place; the parent is rescanned, recursively for the coarse and '~' cases.
        if (node.Coarse || node.Files is null || Path.GetFileName(path).Contains('~')) { Reconcile(parent, cancellation, node.Coarse || Path.GetFileName(path).Contains('~')); return; }
        string name = Path.GetFileName(path);
        try
        {
            PathSafety.RejectReparsePoints(parent);
            var info = new FileInfo(path);
            MetadataReads++;
            bool exists = true;
            FileAttributes attributes = 0;
            // A missing path surfaces here as exists = false rather than an exception.
            try { attributes = File.GetAttributes(path); }
            catch (Exception ex) when (ex is FileNotFoundException or DirectoryNotFoundException) { exists = false; }
            // A vanished path or one that became a reparse point is reported as removed; anything
            // else is reported with size 0 for directories.
            if (!exists || (attributes & FileAttributes.ReparsePoint) != 0) PathRemoved?.Invoke(path);
            else if ((attributes & FileAttributes.ReparsePoint) == 0)
                EntryChanged?.Invoke(new CatalogEntry(path, name, (attributes & FileAttributes.Directory) != 0, (attributes & FileAttributes.Directory) != 0 ? 0 : info.Length, info.LastWriteTimeUtc));
            if (exists && (attributes & FileAttributes.ReparsePoint) == 0 && (attributes & FileAttributes.Directory) != 0)
            {
                // A file of the same name may have been replaced by this directory, so its stamp
                // is removed first.
                RemoveFile(node, name);
                // A new or uncached subdirectory is scanned without forcing and attached; a known
                // coarse one is rescanned; a known fine-grained one only republishes its unchanged
                // total.
                if (!node.Children.Contains(path) || !nodes.ContainsKey(path))
                {
                    Scan(path, false, 0, null, cancellation, Stopwatch.StartNew());
                    node.Children.Add(path);
                }
                else if (nodes[path].Coarse)
                {
                    Reconcile(path, cancellation);
                }
                else
                {
                    PublishNode(nodes[path]);
                }
            }
            else
            {
                // A directory that became a file or disappeared loses its cached tree, then the
                // file stamp is replaced; reparse points get a zero-byte skipped stamp.
                if (node.Children.Remove(path)) RemoveTree(path);
                RemoveFile(node, name);
                if (exists) { bool linked = (attributes & FileAttributes.ReparsePoint) != 0; AddFile(node, name, new Stamp(linked ? 0 : info.Length, linked)); }
            }
            // Every cached ancestor is queued for republishing by ProcessChanges.
            for (string? current = parent; current is not null && nodes.ContainsKey(current); current = Path.GetDirectoryName(current))
                changedFolders.Add(current);
        }
        catch (Exception ex) when (ex is IOException or UnauthorizedAccessException or CapacityException)
        {
            // Any read failure, access failure or capacity shortage falls back to re-reading the
            // whole parent.
            Reconcile(parent, cancellation);
        }
    }
    /// <summary>
    /// Recursively scans one directory into a fresh node, replacing any previous node, and
    /// publishes its total; capacity pressure collapses the node and switches remaining subfolders
    /// to FolderSizer.ScanFast.
    /// </summary>
    private void Scan(string path, bool force, int depth, IProgress<FolderSizeResult>? progress, CancellationToken cancellation, Stopwatch pace)
    {
        cancellation.ThrowIfCancellationRequested();
        if (!force && snapshots.TryGetValue(path, out FolderSizeSnapshot? cached) && !cached.IsStale && cached.IsLive) return;
        // CapacityException propagates to the parent Scan, which collapses the parent node.
        if (!nodes.ContainsKey(path) && nodes.Count >= maxDirectories && !CompactCompletedBranch()) throw new CapacityException();
        activeScans.Add(path);
        // The previous node is replaced immediately; its stamp count is released now and its old
        // child list kept to remove folders that no longer exist.
        string[] oldChildren = nodes.TryGetValue(path, out Node? previous) ? previous.Children.ToArray() : [];
        if (previous?.Files is not null) trackedFiles -= previous.Files.Count;
        var node = new Node(path); nodes[path] = node;
        try
        {
            // Reparse-point directories are refused; the IOException is caught below and counted
            // as one skipped item.
            if ((File.GetAttributes(path) & FileAttributes.ReparsePoint) != 0) throw new IOException("Linked directory skipped.");
            var options = new EnumerationOptions { AttributesToSkip = 0, IgnoreInaccessible = false, BufferSize = 65536 };
            // File names are materialized only when something will use them: stamps still tracked
            // for this node, or a hook that needs the name. LastWriteTimeUtc is read only for
            // EntryObserved.
            var entries = new FileSystemEnumerable<Entry>(path, (ref FileSystemEntry entry) =>
                new Entry(!entry.IsDirectory && node.Files is null && EntryObserved is null && ExcludePath is null && (SkippedItem is null || (entry.Attributes & FileAttributes.ReparsePoint) == 0) ? null : entry.FileName.ToString(), entry.Length, entry.Attributes,
                    EntryObserved is null ? default : entry.LastWriteTimeUtc.UtcDateTime), options);
            DirectoryReads++;
            foreach (Entry entry in entries)
            {
                cancellation.ThrowIfCancellationRequested();
                MetadataReads++;
                // Called once per entry, so the hook can pause or cancel between entries.
                YieldScan?.Invoke(cancellation); // Foreground interaction outranks a measurement batch.
                if (ExcludePath?.Invoke(Path.Combine(path, entry.Name!)) == true)
                {
                    node.Skipped++;
                    SkippedItem?.Invoke(Path.Combine(path, entry.Name!), "Prism's changing index file is excluded");
                    continue;
                }
                bool linked = (entry.Attributes & FileAttributes.ReparsePoint) != 0;
                if (!linked) EntryObserved?.Invoke(new CatalogEntry(Path.Combine(path, entry.Name!), entry.Name!, (entry.Attributes & FileAttributes.Directory) != 0, entry.Bytes, entry.Modified));
                if (linked) SkippedItem?.Invoke(Path.Combine(path, entry.Name ?? "(linked item)"), "Link or junction: excluded to prevent loops and double counting");
                if (!linked && (entry.Attributes & FileAttributes.Directory) != 0)
                {
                    // At depth 255 the subfolder is not entered; it counts as one skipped item and
                    // one folder.
                    if (depth >= 255) { node.Skipped++; node.CoarseFolders++; SkippedItem?.Invoke(Path.Combine(path, entry.Name!), "Maximum folder depth reached"); continue; }
                    string childPath = Path.Combine(path, entry.Name!);
                    if (!node.Coarse)
                    {
                        // The child is attached only after its scan succeeds; on CapacityException
                        // this node collapses and the same child falls through to the fast scanner
                        // below.
                        try { Scan(childPath, force, depth + 1, progress, cancellation, pace); node.Children.Add(childPath); }
                        catch (CapacityException) { Collapse(node); }
                    }
                    // Once coarse, every remaining subfolder in this listing is measured without
                    // caching nodes.
                    if (node.Coarse)
                    {
                        // Huge/deep trees have no safe live residency bound. Switch the
                        // whole branch to the cancellable constant-depth fast scanner.
                        FolderSizeResult? baseline = progress is null ? null : ActiveTotal();
                        // Progress combines the cached totals of all active scans with the fast
                        // scanner's running total, plus one folder for the child itself, throttled
                        // by the shared 200 ms pace.
                        var inline = baseline is null ? null : new InlineProgress(value => {
                            if (pace.ElapsedMilliseconds < 200) return;
                            progress!.Report(new FolderSizeResult(baseline.Bytes + value.Bytes, baseline.Files + value.Files, baseline.Folders + value.Folders + 1, baseline.Skipped + value.Skipped, value.Elapsed));
                            pace.Restart(); });
                        // The remaining depth allowance keeps the overall 255-level limit; at
                        // depth 10 the fast scanner gets 245.
                        FolderSizeResult child = FolderSizer.ScanFast(childPath, inline, cancellation, 255 - depth, SkippedItem, YieldScan, EntryObserved, DirectoryCompleted, ExcludePath);
                        // The child folder itself adds 1 to CoarseFolders on top of its
                        // subfolders; checked addition throws on overflow instead of wrapping the
                        // byte total.
                        node.Bytes = checked(node.Bytes + child.Bytes); node.Count += child.Files; node.Skipped += child.Skipped; node.CoarseFolders += child.Folders + 1;
                        MetadataReads += child.Files + child.Folders;
                        DirectoryReads += child.DirectoryReads;
                    }
                }
                else
                    AddFile(node, entry.Name!, new Stamp(linked ? 0 : Math.Max(0L, entry.Bytes), linked));
                if (progress is not null && pace.ElapsedMilliseconds >= 200) { progress.Report(ActiveTotal()); pace.Restart(); }
            }
            // Only a fully enumerated directory reports completion.
            DirectoryCompleted?.Invoke(path);
        }
        catch (Exception ex) when (ex is IOException or UnauthorizedAccessException)
        {
            // Avoid caching a misleading zero for a denied/vanished/unavailable folder.
            node.Skipped++;
            // The directory still gets a node and snapshot, with the failure counted in Skipped.
            SkippedItem?.Invoke(path, ex is UnauthorizedAccessException ? "Access denied" : ex.Message);
        }
        catch
        {
            // Other failures (cancellation, overflow) restore the previous node, re-adding its
            // stamps only if they fit the budget; a directory with no previous node is removed.
            if (node.Files is not null) trackedFiles -= node.Files.Count;
            if (previous is not null)
            {
                nodes[path] = previous;
                if (previous.Files is not null)
                    if (trackedFiles + previous.Files.Count > maxTrackedFiles) previous.Files = null;
                    else trackedFiles += previous.Files.Count;
            }
            else nodes.Remove(path);
            throw;
        }
        finally { activeScans.Remove(path); }
        // Children seen last time but not this time have their cached subtrees removed.
        foreach (string removed in oldChildren)
            if (!node.Children.Contains(removed)) RemoveTree(removed);
        PublishNode(node);
        // Checkpoint runs inside Scan with workerGate held, after a directory completes.
        if (Checkpoint is not null && checkpointPace.ElapsedMilliseconds >= 30000) { Checkpoint(); checkpointPace.Restart(); }
        // Only the top-level call reports the finished total.
        if (depth == 0) progress?.Report(snapshots[path].Result);
    }

    /// <summary>
    /// Totals always include the stamp; the stamp itself is kept only while the global budget
    /// allows.
    /// </summary>
    private void AddFile(Node node, string name, Stamp stamp)
    {
        if (stamp.Skipped) node.Skipped++; else { node.Bytes = checked(node.Bytes + stamp.Bytes); node.Count++; }
        // A budget shortage drops only file-level reconciliation granularity for
        // this branch, leaving its proven total and live marker intact.
        if (node.Files is null) return;
        // Budget reached: this node's whole dictionary is dropped and its count released; with max
        // 100000, tracked 100000 and 40 stamps here, tracked becomes 99960 and later changes
        // re-read the listing.
        if (trackedFiles >= maxTrackedFiles)
        {
            trackedFiles -= node.Files.Count;
            node.Files = null;
            return;
        }
        node.Files[name] = stamp; trackedFiles++;
    }
    private void RemoveFile(Node node, string name)
    {
        // Only a stamped file can be subtracted exactly; without a stamp nothing changes, which is
        // why callers re-read listings for such nodes.
        if (node.Files?.Remove(name, out Stamp stamp) != true) return;
        trackedFiles--;
        if (stamp.Skipped) node.Skipped--; else { node.Bytes -= stamp.Bytes; node.Count--; }
    }
    private void PublishNode(Node node) => Publish(node.Path, Total(node));
    /// <summary>
    /// Sums the node's own counts with its children's published snapshots; children without a
    /// snapshot add nothing but still count as folders. Two children with 3 folders each and
    /// CoarseFolders 1 give 2 + 1 + 6 = 9.
    /// </summary>
    private FolderSizeResult Total(Node node)
    {
        long bytes = node.Bytes, files = node.Count, folders = node.Children.Count + node.CoarseFolders, skipped = node.Skipped;
        foreach (string childPath in node.Children)
        {
            if (!snapshots.TryGetValue(childPath, out FolderSizeSnapshot? child)) continue;
            bytes = checked(bytes + child.Result.Bytes); files += child.Result.Files; folders += child.Result.Folders; skipped += child.Result.Skipped;
        }
        return new FolderSizeResult(bytes, files, folders, skipped, TimeSpan.Zero);
    }
    /// <summary>
    /// Collapses fresh completed branches until residency drops to 75% of maxDirectories, then
    /// reports whether any room exists.
    /// </summary>
    private bool CompactCompletedBranch()
    {
        // Cached ancestors are exactly the ancestors of active scans. Removing a
        // live ancestor would force its whole, possibly unfinished, scan to restart
        // and could process an eligible root repeatedly instead of compacting.
        HashSet<string> protectedPaths = new(activeScans, StringComparer.OrdinalIgnoreCase);
        // Every ancestor of an active scan is protected as well.
        foreach (string active in activeScans)
            for (string? parent = Path.GetDirectoryName(active); parent is not null && protectedPaths.Add(parent); parent = Path.GetDirectoryName(parent)) { }
        // Compact only cached parents, only completed branches, and stop early
        // once 75% residency is reached. This avoids turning one pressure point
        // into repeated global O(n) rewrites.
        Node[] candidates = nodes.Values
            .Where(item => item.Children.Count > 0 && !protectedPaths.Contains(item.Path) && snapshots.TryGetValue(item.Path, out FolderSizeSnapshot? current) && !current.IsStale)
            .OrderByDescending(item => item.Children.Count).ToArray();
        // With maxDirectories 20000 compaction stops at 15000 nodes.
        int low = Math.Max(0, maxDirectories * 3 / 4);
        foreach (Node parent in candidates)
        {
            // An earlier collapse may already have removed or replaced this candidate.
            if (!nodes.TryGetValue(parent.Path, out Node? live) || !ReferenceEquals(parent, live) || parent.Children.Count == 0) continue;
            // Publishing again keeps the same totals; only the granularity changes.
            Collapse(parent); PublishNode(parent);
            if (nodes.Count <= low) break;
        }
        return nodes.Count < maxDirectories;
    }
    /// <summary>
    /// Running total across the chain of active scans; folders starts at Count - 1 to count the
    /// in-progress subfolders themselves, so scanning C:\A\B\C starts at 2.
    /// </summary>
    private FolderSizeResult ActiveTotal()
    {
        long bytes = 0, files = 0, folders = Math.Max(0, activeScans.Count - 1), skipped = 0;
        foreach (string active in activeScans) { FolderSizeResult item = Total(nodes[active]); bytes += item.Bytes; files += item.Files; folders += item.Folders; skipped += item.Skipped; }
        return new FolderSizeResult(bytes, files, folders, skipped, TimeSpan.Zero);
    }
    /// <summary>
    /// Folds every descendant into this node's own counters and deletes their nodes and snapshots;
    /// Total afterwards returns the same numbers.
    /// </summary>
    private void Collapse(Node node)
    {
        // Computed before deletion because it reads the children's snapshots.
        FolderSizeResult aggregate = Total(node);
        // An explicit stack avoids recursion on deep trees.
        var stack = new Stack<string>(node.Children);
        while (stack.TryPop(out string? path))
        {
            if (nodes.Remove(path, out Node? child))
            {
                foreach (string nested in child.Children) stack.Push(nested);
                if (child.Files is not null) trackedFiles -= child.Files.Count;
                snapshots.TryRemove(path, out _);
            }
        }
        if (node.Files is not null) trackedFiles -= node.Files.Count;
        node.Files = null; node.Children.Clear(); node.Coarse = true;
        // The aggregate's folder count moves into CoarseFolders, which Total adds since Children
        // is now empty.
        node.Bytes = aggregate.Bytes; node.Count = aggregate.Files; node.Skipped = aggregate.Skipped; node.CoarseFolders = aggregate.Folders;
        CacheCompactions++;
    }
    private void Publish(string path, FolderSizeResult result)
    {
        // Live means watching is off or a working watcher's root covers the path.
        bool live = !watchChanges || roots.Any(pair => pair.Value is not null && Within(path, pair.Key));
        // A new publish always clears the stale flag and records local time.
        snapshots[path] = new FolderSizeSnapshot(result, DateTime.Now, false, live);
    }
    private void RecomputeParents(string path)
    {
        // Stops at the first uncached ancestor, so unrelated roots above are not touched.
        for (string? parent = Path.GetDirectoryName(path); parent is not null && nodes.TryGetValue(parent, out Node? node); parent = Path.GetDirectoryName(parent))
            PublishNode(node);
    }
    private void RemoveTree(string path)
    {
        // Includes path itself; each removed node's stamps are released.
        foreach (string stale in nodes.Keys.Where(key => Within(key, path)).ToArray())
        {
            Dictionary<string, Stamp>? files = nodes[stale].Files;
            if (files is not null) trackedFiles -= files.Count; nodes.Remove(stale); snapshots.TryRemove(stale, out _);
        }
    }
    public void Dispose()
    {
        // Set before taking the lock so new notifications return early and waiting callers throw
        // once they acquire it.
        disposed = true;
        lock (workerGate)
        {
            foreach (FileSystemWatcher? watcher in roots.Values) watcher?.Dispose();
            roots.Clear(); nodes.Clear(); snapshots.Clear();
        }
        lock (eventsGate) { pending.Clear(); resync.Clear(); }
    }

    /// <summary>
    /// Counts root files directly and measures each subdirectory in a separate unwatched index in
    /// parallel, merging each finished child under one lock.
    /// </summary>
    private void ScanParallelRoot(string path, int parallelism, IProgress<FolderSizeResult>? progress, CancellationToken cancellation)
    {
        // At most four workers.
        parallelism = Math.Clamp(parallelism, 1, 4);
        object merge = new();
        Stopwatch pace = Stopwatch.StartNew();
        Node node = new(path); nodes[path] = node;
        activeScans.Add(path);
        try
        {
            // Subdirectories are enumerated lazily, so root files are counted while children are
            // already being measured.
            Parallel.ForEach(EnumerateDirectory(), new ParallelOptions { MaxDegreeOfParallelism = parallelism, CancellationToken = cancellation }, child =>
        {
            // Each child index gets an even share of the budgets, e.g. 100000 / 8 = 12500 stamps
            // with parallelism 4, and starts at depth 1.
            using var child_detector = new FolderSizeIndex(maxTrackedFiles / (parallelism * 2), Math.Max(1, maxDirectories / (parallelism * 2)), watchChanges: false, useJournal: false) { initialDepth = 1, ExcludePath = ExcludePath, SkippedItem = SkippedItem };
            FolderSizeSnapshot snapshot;
            try { snapshot = child_detector.Measure(child, cancellation: cancellation, parallelism: 1); }
            catch (Exception ex) when (ex is IOException or UnauthorizedAccessException)
            { snapshot = new FolderSizeSnapshot(new FolderSizeResult(0, 0, 0, 1, TimeSpan.Zero), DateTime.Now, false, true); SkippedItem?.Invoke(child, ex.Message); }
            lock (merge)
            {
                MetadataReads += child_detector.MetadataReads; DirectoryReads += child_detector.DirectoryReads;
                // Avoid a large temporary merged graph. Attach only when this
                // child's completed subtree itself respects the cache budget.
                if (!node.Coarse && nodes.Count + child_detector.nodes.Count > maxDirectories) CompactCompletedBranch();
                if (!node.Coarse && nodes.Count + Math.Max(1, child_detector.nodes.Count) <= maxDirectories)
                {
                    foreach (KeyValuePair<string, Node> imported in child_detector.nodes)
                    {
                        Node value = imported.Value;
                        if (value.Files is not null)
                            if (trackedFiles + value.Files.Count > maxTrackedFiles) value.Files = null;
                            else trackedFiles += value.Files.Count;
                        nodes[imported.Key] = value;
                    }
                    // Snapshots are republished under this index's watchers so their liveness
                    // matches this index, not the unwatched child index.
                    foreach (KeyValuePair<string, FolderSizeSnapshot> imported in child_detector.snapshots) Publish(imported.Key, imported.Value.Result);
                    // A child that left no node of its own is recorded as a coarse node holding
                    // its total.
                    if (!nodes.ContainsKey(child)) { nodes[child] = CoarseNode(child, snapshot.Result); Publish(child, snapshot.Result); }
                    node.Children.Add(child);
                }
                else if (!node.Coarse && nodes.Count < maxDirectories) { nodes[child] = CoarseNode(child, snapshot.Result); Publish(child, snapshot.Result); node.Children.Add(child); }
                else
                {
                    // The clean aggregate owns this child; no second tree, no
                    // unbounded cached object graph, and stale values stay marked.
                    if (!node.Coarse) Collapse(node);
                    // No room at all: the root collapses and absorbs the child's total, plus one
                    // folder for the child itself.
                    node.Bytes = checked(node.Bytes + snapshot.Result.Bytes); node.Count += snapshot.Result.Files; node.Skipped += snapshot.Result.Skipped; node.CoarseFolders += snapshot.Result.Folders + 1;
                }
                if (progress is not null && pace.ElapsedMilliseconds >= 200) { progress.Report(Total(node)); pace.Restart(); }
            }
        });
        }
        catch (AggregateException ex) when (ex.Flatten().InnerExceptions.All(e => e is IOException or UnauthorizedAccessException))
        {
            node.Skipped++;
            SkippedItem?.Invoke(path, ex.GetBaseException().Message);
        }
        finally { activeScans.Remove(path); }
        // Checked after the finally block so a cancelled run never publishes the root.
        cancellation.ThrowIfCancellationRequested();
        PublishNode(node); progress?.Report(snapshots[path].Result);

        // Runs on the threads pulling from Parallel.ForEach, so root-node updates and counters
        // take the merge lock.
        IEnumerable<string> EnumerateDirectory()
        {
            var options = new EnumerationOptions { AttributesToSkip = 0, IgnoreInaccessible = false, BufferSize = 65536 };
            DirectoryReads++;
            foreach (Entry entry in new FileSystemEnumerable<Entry>(path, static (ref FileSystemEntry item) => new Entry(item.FileName.ToString(), item.Length, item.Attributes, default), options))
            {
                cancellation.ThrowIfCancellationRequested();
                string full = Path.Combine(path, entry.Name!);
                bool linked = (entry.Attributes & FileAttributes.ReparsePoint) != 0;
                lock (merge)
                {
                    MetadataReads++;
                    if (linked || ExcludePath?.Invoke(full) == true) { node.Skipped++; SkippedItem?.Invoke(full, linked ? "Link or junction: excluded to prevent loops and double counting" : "Prism's changing index file is excluded"); continue; }
                    if ((entry.Attributes & FileAttributes.Directory) == 0) AddFile(node, entry.Name!, new Stamp(entry.Bytes, false));
                }
                if ((entry.Attributes & FileAttributes.Directory) != 0) yield return full;
            }
        }
    }

    /// <summary>
    /// Holds a finished subtree total with no stamps or children.
    /// </summary>
    private static Node CoarseNode(string path, FolderSizeResult total) => new(path) { Files = null, Coarse = true, Bytes = total.Bytes, Count = total.Files, Skipped = total.Skipped, CoarseFolders = total.Folders };

    /// <summary>
    /// Holds the reason from the most recent journal replay.
    /// </summary>
    public string RecoveryStatus { get; private set; } = "Saved totals require verification";

    /// <summary>
    /// Replaces the whole index from a saved file and returns the restored node count; a missing
    /// file, wrong version or too many folders returns 0 and leaves state untouched.
    /// </summary>
    public int Load(string file)
    {
        lock (workerGate)
        {
        ObjectDisposedException.ThrowIf(disposed, this); if (!File.Exists(file)) return 0;
        // Size is checked before parsing, capping the file at 64 MiB.
        if (new FileInfo(file).Length > 64L * 1024 * 1024) throw new IOException("Saved size index exceeds its limit.");
        using FileStream stream = File.OpenRead(file);
        SavedIndex? saved = JsonSerializer.Deserialize<SavedIndex>(stream);
        if (saved?.Version != 1) return 0;
        if (saved.Folders is null) throw new IOException("Invalid size checkpoint.");
        // More saved folders than the node limit is rejected quietly, not treated as corruption.
        if (saved.Folders.Length > maxDirectories) return 0;
        // Validate the complete graph before replacing live state: a corrupt
        // checkpoint must never partially erase a verified in-memory session.
        var validated = new Dictionary<string, SavedFolder>(StringComparer.OrdinalIgnoreCase);
        // count accumulates stamps across all folders so the total is checked against
        // maxTrackedFiles.
        long count = 0; char[] invalidFileNameChars = Path.GetInvalidFileNameChars();
        foreach (SavedFolder item in saved.Folders)
        {
            if (item is null || item.Children is null || item.Snapshot?.Result is null || string.IsNullOrWhiteSpace(item.Path))
                throw new IOException("Invalid size checkpoint.");
            // Keys use ScanLocations.Normalize, and every later lookup uses these keys.
            string normalized = ScanLocations.Normalize(item.Path);
            if (item.Bytes < 0 || item.Count < 0 || item.Skipped < 0 || item.CoarseFolders < 0 ||
                item.Snapshot.Result.Bytes < 0 || item.Snapshot.Result.Files < 0 || item.Snapshot.Result.Folders < 0 || item.Snapshot.Result.Skipped < 0 || !validated.TryAdd(normalized, item))
                throw new IOException("Invalid size checkpoint.");
            count += item.Files?.Length ?? 0; if (count > maxTrackedFiles) throw new IOException("Size checkpoint exceeds its metadata budget.");
            var children = new HashSet<string>(StringComparer.OrdinalIgnoreCase);
            // Children must be unique and direct children of this folder; C:\A may list C:\A\B but
            // not C:\X\B.
            foreach (string child in item.Children)
                if (string.IsNullOrWhiteSpace(child) || !children.Add(child) ||
                    !string.Equals(Path.GetDirectoryName(ScanLocations.Normalize(child)), normalized, StringComparison.OrdinalIgnoreCase))
                    throw new IOException("Invalid child in size checkpoint.");
            var names = new HashSet<string>(StringComparer.OrdinalIgnoreCase);
            // File names must be unique, non-blank, free of invalid characters, and not "." or
            // "..".
            foreach (SavedFile entry in item.Files ?? [])
                if (entry is null || string.IsNullOrWhiteSpace(entry.Name) || entry.Bytes < 0 ||
                    entry.Name.IndexOfAny(invalidFileNameChars) >= 0 || entry.Name is "." or ".." || !names.Add(entry.Name))
                    throw new IOException("Invalid file in size checkpoint.");
        }
        // Every listed child must itself be a saved folder, so the graph has no dangling edges.
        foreach (SavedFolder saved_item in validated.Values)
            if (saved_item.Children.Any(child => !validated.ContainsKey(child)))
                throw new IOException("Incomplete size checkpoint.");
        var restoredJournals = new Dictionary<string, JournalCheckpoint>(StringComparer.OrdinalIgnoreCase);
        // At most maxWatchedRoots journals are read; a malformed one aborts the load, while one
        // with no saved folder under its root is dropped.
        foreach (JournalCheckpoint journal in (saved.Journals ?? []).Take(maxWatchedRoots))
        {
            if (journal is null || string.IsNullOrWhiteSpace(journal.Root) || journal.NextUsn < 0) throw new IOException("Invalid journal checkpoint.");
            string markerRoot = ScanLocations.Normalize(journal.Root);
            // An unrelated fixed volume must not discard the useful subtree work;
            // it simply has no retained journal after this checkpoint.
            if (validated.Keys.Any(path => Within(path, markerRoot))) restoredJournals[markerRoot] = journal with { Root = markerRoot };
        }
        // Live state is cleared only after every check has passed.
        foreach (FileSystemWatcher? watcher in roots.Values) watcher?.Dispose();
        roots.Clear(); nodes.Clear(); snapshots.Clear(); trackedFiles = 0; restoredComplete.Clear(); journalCheckpoints.Clear();
        lock (eventsGate) { pending.Clear(); resync.Clear(); }
        // Restored totals prove the last completed scan, not elapsed offline
        // changes. Mark everything stale; journals replay them or a targeted
        // metadata reconciliation runs when the watched root is touched.
        foreach (KeyValuePair<string, SavedFolder> item in validated)
        {
            SavedFolder snapshot = item.Value;
            var node = new Node(item.Key) { Bytes = snapshot.Bytes, Count = snapshot.Count, Skipped = snapshot.Skipped, CoarseFolders = snapshot.CoarseFolders, Coarse = snapshot.Coarse, Children = new HashSet<string>(snapshot.Children, StringComparer.OrdinalIgnoreCase), Files = snapshot.Files?.ToDictionary(x => x.Name, x => new Stamp(x.Bytes, x.Skipped), StringComparer.OrdinalIgnoreCase) };
            // The stamp budget is rebuilt from the restored dictionaries.
            nodes[item.Key] = node; trackedFiles += node.Files?.Count ?? 0; snapshots[item.Key] = snapshot.Snapshot with { IsStale = true, IsLive = false };
            // Only snapshots fresh and complete when saved may later be un-staled by a journal
            // replay.
            if (!snapshot.Snapshot.IsStale && !snapshot.Snapshot.Result.IsPartial) restoredComplete.Add(item.Key);
        }
        foreach (KeyValuePair<string, JournalCheckpoint> journal in restoredJournals) journalCheckpoints[journal.Key] = journal.Value;
        return nodes.Count;
        }
    }

    /// <summary>
    /// Writes to a temporary file, forces it to disk, then replaces the target, so the target holds
    /// either the old or the complete new index.
    /// </summary>
    public void Save(string file)
    {
        lock (workerGate)
        {
        ObjectDisposedException.ThrowIf(disposed, this);
        Directory.CreateDirectory(Path.GetDirectoryName(Path.GetFullPath(file))!);
        string temporary = file + ".tmp";
        using (FileStream stream = File.Create(temporary))
        using (var json = new Utf8JsonWriter(stream))
        {
            json.WriteStartObject(); json.WriteNumber("Version", 1); json.WriteStartArray("Folders");
            foreach (Node node in nodes.Values)
            {
                // Folders still being scanned or without a snapshot are left out.
                if (activeScans.Contains(node.Path) || !snapshots.TryGetValue(node.Path, out FolderSizeSnapshot? snapshot)) continue;
                // Ancestors of an active scan are saved stale because their totals miss unfinished
                // work.
                if (activeScans.Any(path => Within(path, node.Path))) snapshot = snapshot with { IsStale = true };
                // Children omitted above are dropped from the list too, so Load's completeness
                // check passes.
                JsonSerializer.Serialize(json, new SavedFolder(node.Path, node.Bytes, node.Count, node.Skipped, node.CoarseFolders, node.Coarse, node.Children.Where(path => !activeScans.Contains(path) && snapshots.ContainsKey(path)).ToArray(), node.Files?.Select(x => new SavedFile(x.Key, x.Value.Bytes, x.Value.Skipped)).ToArray(), snapshot));
            }
            json.WriteEndArray();
            json.WritePropertyName("Journals");
            // Only journals with a saved folder under their root are written, matching the check
            // in Load.
            JsonSerializer.Serialize(json, journalCheckpoints.Values.Where(x => nodes.Keys.Any(path => Within(path, x.Root))).Take(maxWatchedRoots).ToArray());
            json.WriteEndObject(); json.Flush(); stream.Flush(true);
        }
        File.Move(temporary, file, true);
        }
    }

    /// <summary>
    /// Replays each saved journal whose root still exists; a complete replay clears the stale flag
    /// on restored complete folders, then feeds the replayed paths through the normal change
    /// pipeline.
    /// </summary>
    public void RecoverJournalChanges(CancellationToken cancellation = default)
    {
        lock (workerGate)
        {
        foreach (JournalCheckpoint marker in journalCheckpoints.Values.ToArray())
        {
            cancellation.ThrowIfCancellationRequested();
            if (!Directory.Exists(marker.Root)) continue;
            EnsureWatch(marker.Root);
            JournalReplay replay = NtfsJournal.Replay(marker, cancellation);
            // Reflects only the last marker processed.
            RecoveryStatus = replay.Reason;
            if (!replay.Complete) continue;
            // A verified journal explains offline changes under this marker.
            foreach (string path in restoredComplete.Where(path => Within(path, marker.Root)))
                if (snapshots.TryGetValue(path, out FolderSizeSnapshot? cached)) snapshots[path] = cached with { IsStale = false, IsLive = !watchChanges || roots.Any(x => x.Value is not null && Within(path, x.Key)) };
            foreach (string path in replay.Paths) NotifyChange(path);
            ProcessChanges(cancellation);
        }
        // Cleared afterwards so a later call cannot un-stale restored totals again.
        restoredComplete.Clear();
        }
    }

    /// <summary>
    /// Returns cached descendants of root, excluding root, by byte total; stale snapshots are
    /// included and the limit is clamped to 1..1000.
    /// </summary>
    public IReadOnlyList<KeyValuePair<string, FolderSizeSnapshot>> LargestFolders(string root, int limit = 100)
    {
        root = Normalize(root);
        return [.. snapshots.Where(x => Within(x.Key, root) && !x.Key.Equals(root, StringComparison.OrdinalIgnoreCase))
            .OrderByDescending(x => x.Value.Result.Bytes).Take(Math.Clamp(limit, 1, 1000))];
    }
    /// <summary>
    /// Files null means no per-file stamps; Bytes, Count and Skipped cover the node's own files,
    /// and for a coarse node its whole subtree with Children left empty.
    /// </summary>
    private sealed class Node(string path)
    {
        public string Path => path;
        public Dictionary<string, Stamp>? Files = new(StringComparer.OrdinalIgnoreCase);
        public HashSet<string> Children = new(StringComparer.OrdinalIgnoreCase);
        public long Bytes, Count, Skipped, CoarseFolders;
        public bool Coarse;
    }
    /// <summary>
    /// Skipped marks a reparse-point file, counted in Skipped instead of Bytes and Count.
    /// </summary>
    private readonly record struct Stamp(long Bytes, bool Skipped);
    /// <summary>
    /// Name is null when no consumer needs it during a scan.
    /// </summary>
    private readonly record struct Entry(string? Name, long Bytes, FileAttributes Attributes, DateTime Modified);
    /// <summary>
    /// Raised when maxDirectories is reached; parent scans collapse on it and UpdatePath falls back
    /// to a rescan.
    /// </summary>
    private sealed class CapacityException : Exception;
    /// <summary>
    /// Reports synchronously on the calling thread, unlike Progress&lt;T&gt;, which posts to a
    /// captured context.
    /// </summary>
    private sealed class InlineProgress(Action<FolderSizeResult> report) : IProgress<FolderSizeResult> { public void Report(FolderSizeResult value) => report(value); }
    public sealed record SavedFile(string Name, long Bytes, bool Skipped);
    public sealed record SavedFolder(string Path, long Bytes, long Count, long Skipped, long CoarseFolders, bool Coarse, string[] Children, SavedFile[]? Files, FolderSizeSnapshot Snapshot);
    /// <summary>
    /// Version must be 1 for Load to accept the file.
    /// </summary>
    public sealed record SavedIndex(int Version, SavedFolder[] Folders, JournalCheckpoint[]? Journals = null);
}
