/*
 * Adds up file bytes under a folder with a manual depth-first walk, or under a prefix of an
 * archive listing. The walk keeps a stack of open directory enumerators and a parallel stack of
 * their paths, reporting progress snapshots about every 200 ms. Links, unreadable folders,
 * excluded paths and folders beyond the depth limit are counted as skipped rather than failing the
 * scan. The fast variant adds callbacks for each observed entry, finished folder and skipped item,
 * and drops the slow variant's periodic pauses.
 */
using System.Diagnostics;
using System.IO.Enumeration;

namespace Prism.Core;

public static class FolderSizer
{
    /// <summary>
    /// Per-entry projection; DirectoryPath is the full path, or null when nothing needs it.
    /// </summary>
    readonly record struct Entry(string DirectoryPath, long Length, bool IsDirectory, bool IsLink, DateTime Modified);

    public static FolderSizeResult Scan(string path, IProgress<FolderSizeResult>? progress = null, CancellationToken cancellation = default) =>
        ScanCore(path, progress, cancellation, false);

    /// <summary>
    /// The callbacks let a caller catalog entries, record finished folders, and pace or exclude
    /// parts of the scan.
    /// </summary>
    internal static FolderSizeResult ScanFast(string path, IProgress<FolderSizeResult>? progress, CancellationToken cancellation,
        int maxDepth = 256, Action<string, string>? skippedItem = null, Action<CancellationToken>? yieldScan = null,
        Action<CatalogEntry>? observed = null, Action<string>? completed = null, Func<string, bool>? exclude = null) =>
        ScanCore(path, progress, cancellation, true, maxDepth, skippedItem, yieldScan, observed, completed, exclude);

    static FolderSizeResult ScanCore(string path, IProgress<FolderSizeResult>? progress, CancellationToken cancellation,
        bool fast, int maxDepth = 256, Action<string, string>? skippedItem = null, Action<CancellationToken>? yieldScan = null,
        Action<CatalogEntry>? observed = null, Action<string>? completed = null, Func<string, bool>? exclude = null)
    {
        cancellation.ThrowIfCancellationRequested();
        PathSafety.RejectReparsePoints(path); var watch = Stopwatch.StartNew(); var report = Stopwatch.StartNew(); var yield = Stopwatch.StartNew(); long bytes = 0, files = 0, folders = 0, skipped = 0, directoryReads = 0;
        // Each successful Enumerate pushes one entry onto both stacks, so they stay the same
        // height and pop together.
        var stack = new Stack<IEnumerator<Entry>>(); var directories = new Stack<string>();
        var options = new EnumerationOptions { RecurseSubdirectories = false, IgnoreInaccessible = false, AttributesToSkip = FileAttributes.None, ReturnSpecialDirectories = false, BufferSize = fast ? 64 * 1024 : 16 * 1024 };
        // If even the root cannot be opened, the result is a zero-byte snapshot with one skipped
        // item.
        try { stack.Push(Enumerate(Path.GetFullPath(path))); }
        catch (Exception ex) when (ex is IOException or UnauthorizedAccessException) { skipped++; skippedItem?.Invoke(path, ex.Message); return Snapshot(); }
        try
        {
            while (stack.Count > 0)
            {
                cancellation.ThrowIfCancellationRequested();
                yieldScan?.Invoke(cancellation);
                var enumerator = stack.Peek(); bool next; var enumerationFailed = false;
                // A read error mid-folder ends that folder early, and it is then not reported as
                // completed.
                try { next = enumerator.MoveNext(); }
                catch (Exception ex) when (ex is IOException or UnauthorizedAccessException) { skipped++; skippedItem?.Invoke(directories.Peek(), ex.Message); next = false; enumerationFailed = true; }
                if (!next) { stack.Pop().Dispose(); var finishedDirectory = directories.Pop(); if (!enumerationFailed) completed?.Invoke(finishedDirectory); continue; }
                var entry = enumerator.Current;
                // Excluded entries are neither counted in totals nor passed to observed.
                if (exclude?.Invoke(entry.DirectoryPath) == true) { skipped++; skippedItem?.Invoke(entry.DirectoryPath, "Prism's changing index file is excluded"); continue; }
                if (!entry.IsLink) observed?.Invoke(new CatalogEntry(entry.DirectoryPath, Path.GetFileName(entry.DirectoryPath), entry.IsDirectory, entry.Length, entry.Modified, ""));
                // Links are never descended, so a loop or a second path to the same folder cannot
                // be counted twice.
                if (entry.IsLink) { skipped++; skippedItem?.Invoke(entry.DirectoryPath ?? directories.Peek(), "Link or junction: excluded to prevent loops and double counting"); }
                else if (entry.IsDirectory)
                {
                    folders++;
                    // Depth is the number of open enumerators; a folder at the limit is counted
                    // but its contents are skipped.
                    if (stack.Count >= maxDepth) { skipped++; skippedItem?.Invoke(entry.DirectoryPath!, "Maximum folder depth reached"); continue; }
                    try { stack.Push(Enumerate(entry.DirectoryPath!)); }
                    catch (Exception ex) when (ex is IOException or UnauthorizedAccessException) { skipped++; skippedItem?.Invoke(entry.DirectoryPath!, ex.Message); }
                }
                else { bytes = checked(bytes + Math.Max(entry.Length, 0)); files++; }
                if (report.ElapsedMilliseconds >= 200)
                {
                    progress?.Report(Snapshot());
                    report.Restart();
                }
                // The slow scan pauses up to 2 ms every 12 ms, and a cancellation during that wait
                // ends the scan at once.
                if (!fast && yield.ElapsedMilliseconds >= 12)
                {
                    if (cancellation.WaitHandle.WaitOne(2)) cancellation.ThrowIfCancellationRequested();
                    yield.Restart();
                }
            }
            var result = Snapshot(); progress?.Report(result); return result;
        }
        finally { while (stack.TryPop(out var enumerator)) enumerator.Dispose(); }

        IEnumerator<Entry> Enumerate(string directory)
        {
            // In fast mode, a linked directory reached by path throws here, and the caller's catch
            // counts it as skipped.
            if (fast && (File.GetAttributes(directory) & FileAttributes.ReparsePoint) != 0) throw new IOException("Linked directory skipped.");
            directoryReads++; var enumerator = new FileSystemEnumerable<Entry>(directory, (ref FileSystemEntry entry) =>
            {
                // The full path is built only for directories or when a callback needs it, to
                // avoid a string for every plain file.
                var fullPath = entry.IsDirectory || observed is not null || exclude is not null || (skippedItem is not null && (entry.Attributes & FileAttributes.ReparsePoint) != 0) ? entry.ToFullPath() : null;
                // Modification times are read only when observed is set; otherwise they stay
                // default.
                return new Entry(fullPath!, entry.Length, entry.IsDirectory, (entry.Attributes & FileAttributes.ReparsePoint) != 0, observed is null ? default : entry.LastWriteTimeUtc.UtcDateTime);
            }, options).GetEnumerator();
            // The directory is pushed only after the enumerator exists, so a failure here leaves
            // both stacks unchanged.
            directories.Push(directory); return enumerator;
        }
        // Captures the running totals at the moment of the call.
        FolderSizeResult Snapshot() => new(bytes, files, folders, skipped, watch.Elapsed) { DirectoryReads = directoryReads };
    }

    public static FolderSizeResult FromArchive(ArchiveListing listing, string prefix, CancellationToken cancellation = default)
    {
        // Normalizes the prefix so "docs" and "docs/" both become "docs/", while an empty prefix
        // matches every key.
        prefix = prefix.TrimEnd('/'); if (prefix.Length > 0) prefix += "/";
        long bytes = 0, files = 0, skipped = 0;
        foreach (var entry in listing.Entries)
        { cancellation.ThrowIfCancellationRequested(); if (!entry.IsDirectory && entry.Key.StartsWith(prefix, StringComparison.Ordinal)) { if (entry.Size < 0) skipped++; else bytes = checked(bytes + entry.Size); files++; } }
        return new(bytes, files, 0, skipped, TimeSpan.Zero);
    }
}
