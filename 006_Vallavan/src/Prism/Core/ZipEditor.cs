/*
 * Rewrites a ZIP-family archive into a new temporary file, copying kept entries and adding files
 * from disk, then swaps it in for the original with File.Replace and returns the backup path. A
 * removal drops an entry and everything under it, and an added file replaces an existing entry of
 * the same name. The total expanded bytes and the entry count are capped. The original must still
 * have the same length and write time before it is replaced. The partial file is deleted on every
 * exit path.
 */
using System.IO.Compression;

namespace Prism.Core;

/// <summary>Transactional ZIP entry editing. Unsupported formats are explicit, never modified in place.</summary>
public static class ZipEditor
{
    public static bool Supports(string path) => new[] { ".zip", ".jar", ".war", ".ear", ".nupkg", ".vsix", ".epub", ".cbz", ".apk" }.Contains(Path.GetExtension(path), StringComparer.OrdinalIgnoreCase);
    public static string Edit(string path, IReadOnlyCollection<string> additions, IReadOnlyCollection<string> removals, string prefix, long maximumBytes, IProgress<WorkProgress>? progress = null, CancellationToken cancellation = default)
    {
        if (!Supports(path)) throw new NotSupportedException("Editing is supported for ZIP and ZIP-based archives.");
        PathSafety.RejectReparsePoints(path);
        // Slashes are trimmed and exactly one trailing slash is added, so "/docs/" becomes
        // "docs/"; an empty prefix stays empty.
        prefix = prefix.Trim('/'); if (prefix.Length > 0) { PathSafety.ValidateEntry(prefix); prefix += "/"; }
        var sources = FileOperations.ExpandSources(additions, cancellation);
        // Keys take archive form, with directories ending in "/". ToDictionary throws if two
        // sources produce the same key.
        var supplied = sources.ToDictionary(x => prefix + x.Key.TrimEnd('/') + (x.IsDirectory ? "/" : ""), StringComparer.Ordinal);
        var removed = removals.Select(key => PathSafety.ValidateEntry(key).TrimEnd('/')).ToHashSet(StringComparer.Ordinal);
        // A key counts as removed if it, or any ancestor ending at a '/', is listed. Removal "a"
        // therefore drops "a/", "a/b.txt" and "a/b/c".
        static bool Removed(string key, HashSet<string> removed)
        {
            if (removed.Count == 0) return false;
            if (removed.Contains(key.TrimEnd('/'))) return true;
            for (int slash = key.IndexOf('/'); slash >= 0; slash = key.IndexOf('/', slash + 1)) if (removed.Contains(key[..slash])) return true;
            return false;
        }
        // The random partial name avoids clashing with leftovers from earlier runs; the backup
        // path is made unique.
        string output = path + "." + Guid.NewGuid().ToString("N") + ".partial", backup = PathSafety.UniquePath(path + ".prism-backup");
        // The length and UTC write time captured here are compared again just before the replace.
        var original = new FileInfo(path); var originalDate = original.LastWriteTimeUtc; long originalLength = original.Length, bytes = 0; int done = 0;
        const int limit = 131072; var buffer = new byte[limit];
        // The bytes counter covers copied and added entries together, so the limit applies to the
        // whole expanded archive; checked turns an overflow into an exception.
        void Copy(Stream source, Stream target)
        {
            int read; while ((read = source.Read(buffer, 0, limit)) > 0) { cancellation.ThrowIfCancellationRequested(); bytes = checked(bytes + read); if (bytes > maximumBytes) throw new IOException("Archive exceeds the configured expanded-size limit."); target.Write(buffer, 0, read); }
        }
        try
        {
            using (var input = new FileStream(path, FileMode.Open, FileAccess.Read, FileShare.Read)) using (var oldArchive = new ZipArchive(input, ZipArchiveMode.Read))
            using (var destination = new FileStream(output, FileMode.CreateNew, FileAccess.ReadWrite, FileShare.None)) using (var archive = new ZipArchive(destination, ZipArchiveMode.Create))
            {
                if (oldArchive.Entries.Count + sources.Count > 200000) throw new IOException("Too many entries to edit this archive.");
                var names = new HashSet<string>(StringComparer.Ordinal);
                foreach (var old in oldArchive.Entries)
                {
                    cancellation.ThrowIfCancellationRequested();
                    string key = PathSafety.ValidateEntry(old.FullName);
                    // Entries that have a replacement in supplied are skipped here and written by
                    // the second loop.
                    if (Removed(key, removed) || supplied.ContainsKey(key)) continue;
                    if (!names.Add(key)) throw new IOException("Archive contains duplicate names; editing would be ambiguous.");
                    // Every entry is recompressed at Optimal level; the timestamp and external
                    // attributes are carried over from the old entry.
                    var created = archive.CreateEntry(key, CompressionLevel.Optimal);
                    created.LastWriteTime = old.LastWriteTime;
                    created.ExternalAttributes = old.ExternalAttributes;
                    // Directory entries are written with no data.
                    if (!key.EndsWith('/')) { using var source = old.Open(); using var target = created.Open(); Copy(source, target); }
                    progress?.Report(new(old.FullName, ++done, oldArchive.Entries.Count + sources.Count));
                }
                foreach (var add in supplied)
                {
                    cancellation.ThrowIfCancellationRequested();
                    if (!names.Add(add.Key)) throw new IOException("Conflicting archive name: " + add.Key);
                    var created = archive.CreateEntry(add.Key, CompressionLevel.Optimal);
                    if (!add.Value.IsDirectory)
                    {
                        // Each source file is checked right before it is opened.
                        PathSafety.RejectReparsePoints(add.Value.Path);
                        using var source = File.OpenRead(add.Value.Path); using var target = created.Open(); Copy(source, target);
                    }
                    progress?.Report(new(add.Key, ++done, oldArchive.Entries.Count + sources.Count));
                }
            }
            // Both archives are closed by this point, so the new file is complete before the
            // original is re-checked.
            cancellation.ThrowIfCancellationRequested(); PathSafety.RejectReparsePoints(path); original.Refresh();
            if (original.Length != originalLength || original.LastWriteTimeUtc != originalDate) throw new IOException("The archive changed while editing. The original was not replaced.");
            // The finished file takes the original's place and the original becomes the backup.
            // Because the output file no longer exists afterwards, the finally block deletes only
            // leftovers from failed runs.
            File.Replace(output, path, backup); return backup;
        }
        finally { if (File.Exists(output)) File.Delete(output); }
    }
}
