namespace Prism.Core;
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Enumeration;
using System.Linq;
using System.Threading;

public sealed record SourceEntry(string Path, string Key, bool IsDirectory);

public static class FileOperations
{
    public static IReadOnlyList<FileItem> Browse(string path, bool showHidden, CancellationToken cancellation = default)
    {
        // Folders sort ahead of files because true orders after false in a descending sort; names
        // then sort ignoring case.
        return [.. Enumerate(path, showHidden, cancellation).OrderByDescending(x => x.IsDirectory).ThenBy(x => x.Name, StringComparer.OrdinalIgnoreCase)];
    }

    public static IEnumerable<FileItem> Enumerate(string path, bool showHidden, CancellationToken cancellation = default)
    {
        // Streams items one by one so large folders can be shown while they are still being read.
        EnumerationOptions options = new()
        {
            IgnoreInaccessible = true,
            AttributesToSkip = showHidden ? 0 : FileAttributes.Hidden | FileAttributes.System
        };
        // The entry exists only inside this callback, so its values are copied into a FileItem
        // here; folders get size 0.
        FileSystemEnumerable<FileItem> items = new(path, (ref entry) => new(entry.FileName.ToString(), entry.ToFullPath(), entry.IsDirectory, entry.IsDirectory ? 0 : entry.Length, entry.LastWriteTimeUtc.LocalDateTime), options);
        foreach (FileItem item in items)
        {
            cancellation.ThrowIfCancellationRequested();
            yield return item;
        }
    }
    public static IReadOnlyList<SourceEntry> ExpandSources(IReadOnlyCollection<string> sources, CancellationToken cancellation)
    {
        string[] roots = [.. sources.Select(Path.GetFullPath).Distinct(StringComparer.OrdinalIgnoreCase)];

        // A parent and its child both selected: the child is already inside the parent's walk, so queuing it separately just archives the same bytes twice.
        roots = [.. roots.Where(p => !roots.Any(other => other != p && Directory.Exists(other) && p.StartsWith(other.TrimEnd('\\') + '\\', StringComparison.OrdinalIgnoreCase)))];
        List<SourceEntry> entries = [];
        HashSet<string> names = new(StringComparer.OrdinalIgnoreCase);
        foreach (string root in roots)
        {
            Add(root, Path.GetFileName(root.TrimEnd('\\')));
        }

        return entries;

        void Add(string path, string key, int depth = 0)
        {
            // Every item is checked while walking, so unsafe paths and names are rejected before any work starts.
            cancellation.ThrowIfCancellationRequested();
            if (depth > 255)
                throw new IOException("Maximum folder depth reached.");
            PathSafety.RejectReparsePoints(path);
            PathSafety.ValidateEntry(key);
            // Keys are compared ignoring case, so two roots whose names differ only in case also
            // collide.
            if (!names.Add(key))
                throw new IOException("Two selected items have the same archive name: " + key);
            // Caps the expanded list at 200000 entries across all roots together.
            if (entries.Count >= 200000)
                throw new IOException("Too many files in this operation.");
            bool directory = Directory.Exists(path);
            if (!directory && !File.Exists(path))
                throw new FileNotFoundException("Source item no longer exists.", path);
            entries.Add(new(path, key, directory));
            if (directory)
            {
                foreach (string child in Directory.EnumerateFileSystemEntries(path))
                    Add(child, key + '/' + Path.GetFileName(child), depth + 1);
            }
        }
    }

    // Each file is written to a temporary .partial file and moved into place afterwards, so an interrupted copy leaves no half-written target.
    public static int Copy(IReadOnlyCollection<string> sources, string destination, IProgress<WorkProgress>? progress, CancellationToken cancellation, ConflictPolicy conflict = ConflictPolicy.KeepBoth)
    {
        destination = Path.GetFullPath(destination);
        PathSafety.RejectReparsePoints(destination);

        // A folder copied into itself or a descendant would keep finding new entries while being
        // walked.
        foreach (string s in sources.Where(Directory.Exists))
            if (destination.Equals(Path.GetFullPath(s), StringComparison.OrdinalIgnoreCase) || destination.StartsWith(Path.GetFullPath(s).TrimEnd('\\') + '\\', StringComparison.OrdinalIgnoreCase))
                throw new IOException("A folder cannot be copied into itself.");
        IReadOnlyList<SourceEntry> expanded = ExpandSources(sources, cancellation);
        Dictionary<string, string> renamed = new(StringComparer.OrdinalIgnoreCase);
        int done = 0;

        // Names listed here lost a Skip; all their entries must skip too, so their parents do not get created empty as a side effect.
        HashSet<string> skipped = new(StringComparer.OrdinalIgnoreCase);
        byte[] buffer = new byte[128 * 1024];
        foreach (SourceEntry entry in expanded)
        {
            cancellation.ThrowIfCancellationRequested();
            // Splitting at the first slash gives the top-level name, so every entry of one root
            // shares a single conflict decision.
            string[] parts = entry.Key.Split('/', 2);
            if (skipped.Contains(parts[0]))
                continue;
            // The decision is made on the root's first entry and cached, so KeepBoth picks one
            // unique name for the whole tree instead of one per file.
            if (!renamed.TryGetValue(parts[0], out string? root))
            {
                root = PathSafety.Resolve(destination, parts[0]);
                if (conflict == ConflictPolicy.Skip && (File.Exists(root) || Directory.Exists(root)))
                {
                    skipped.Add(parts[0]);
                    continue;
                }

                if (conflict == ConflictPolicy.KeepBoth)
                    root = PathSafety.UniquePath(root);
                renamed.Add(parts[0], root);
            }

            string path = parts.Length > 1 ? PathSafety.Resolve(root, parts[1]) : root;
            if (entry.IsDirectory)
            {
                Directory.CreateDirectory(path);
            }
            else
            {
                Directory.CreateDirectory(Path.GetDirectoryName(path)!);
                // A random suffix keeps concurrent copies to the same target from sharing a
                // temporary file.
                string temp = path + '.' + Guid.NewGuid().ToString("N") + ".partial";
                try
                {
                    // CreateNew fails instead of overwriting if the temporary name already exists;
                    // buffer size 1 turns off FileStream's own buffering because the 128 KiB array
                    // already does that work.
                    using (FileStream input = File.OpenRead(entry.Path), output = new(temp, FileMode.CreateNew, FileAccess.Write, FileShare.None, 1))
                    {
                        int count;
                        while ((count = input.Read(buffer)) > 0)
                        {
                            cancellation.ThrowIfCancellationRequested();
                            output.Write(buffer, 0, count);
                        }
                    }

                    cancellation.ThrowIfCancellationRequested();
                    // Rechecked just before the rename, since the target path may have changed
                    // while the data was being copied.
                    PathSafety.RejectReparsePoints(path);
                    File.Move(temp, path, conflict == ConflictPolicy.Replace);
                }
                finally
                {
                    // Runs on success too; after a successful move the temporary file is gone, so
                    // only failed or cancelled copies leave anything to delete.
                    if (File.Exists(temp))
                        File.Delete(temp);
                }
            }

            done++;
            progress?.Report(new($"{entry.Key}", done, expanded.Count));
        }

        // `done` counts the files and folders written; skipped entries are excluded on purpose so a Skip run reports what actually happened.
        return done;
    }
}
