/*
 * Records that carry archive listings, progress, extraction settings and results, and journal
 * checkpoints. ArchiveListing turns its flat list of entry keys into the direct children of one
 * folder prefix, creating folder items for deeper paths.
 */
namespace Prism.Core;

public sealed record ArchiveListing(string Path, IReadOnlyList<ArchiveEntryInfo> Entries) {
    /// <summary>
    /// Directory entries add nothing, and negative sizes count as zero.
    /// </summary>
    public long TotalSize => Entries.Where(x => !x.IsDirectory).Sum(x => Math.Max(0, x.Size));

    public IReadOnlyList<FileItem> Children(string prefix) {
        // "/docs/" and "docs" both become "docs/"; an empty prefix stays empty, so every key
        // matches at the root.
        prefix = prefix.Trim('/');
        if (prefix.Length > 0) {
            prefix += "/";
        }

        var map = new Dictionary<string, FileItem>(StringComparer.Ordinal);
        foreach (var entry in Entries) {
            if (!entry.Key.StartsWith(prefix, StringComparison.Ordinal)) {
                continue;
            }

            var rest = entry.Key[prefix.Length..].TrimEnd('/');
            if (rest.Length == 0) {
                continue;
            }

            // Key "a/b/c.txt" at the root yields name "a", marked as a directory even without its
            // own directory entry.
            var split = rest.IndexOf('/');
            var name = split < 0 ? rest : rest[..split];
            var directory = split >= 0 || entry.IsDirectory;
            var item = new FileItem(name, prefix + name + (directory ? "/" : ""), directory, directory ? 0 : entry.Size, entry.Modified, true, entry.Encrypted);
            // The first entry per name wins, unless a later directory replaces a file of that
            // name.
            if (!map.TryGetValue(name, out var old) || directory && !old.IsDirectory) {
                map[name] = item;
            }
        }

        // Directories come first, then names in case-insensitive order.
        return map.Values.OrderByDescending(x => x.IsDirectory).ThenBy(x => x.Name, StringComparer.OrdinalIgnoreCase).ToArray();
    }
}

public sealed record WorkProgress(string Message, long Completed, long Total) {
    /// <summary>
    /// A Total of zero or less gives 0.
    /// </summary>
    public double Percent => Total > 0 ? Math.Clamp(100.0 * Completed / Total, 0, 100) : 0;
}

public sealed record ExtractionResult(int Written, int Skipped, string Destination);

public sealed record ExtractionOptions(
    string Destination,
    ConflictPolicy Conflict = ConflictPolicy.KeepBoth,
    long MaxBytes = 20L << 30,
    int MaxEntries = 200_000);

public sealed record JournalCheckpoint(string Root, ulong JournalId, long NextUsn);

public sealed record JournalReplay(bool Complete, string[] Paths, string Reason);
