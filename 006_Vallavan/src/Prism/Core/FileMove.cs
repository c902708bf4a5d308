namespace Prism.Core;

using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;

/// <summary>
/// Moves rather than copies files and folders.
/// </summary>
public static class FileMove
{
    /// <summary>
    /// Moves <paramref name="sources"/> into <paramref name="destination"/>. A folder is renamed in one step when it stays on the same volume; otherwise it is moved entry by entry and the emptied source folder is removed.
    /// </summary>
    public static int Move(IEnumerable<string> sources, string destination, ConflictPolicy conflict, IProgress<WorkProgress>? progress = null, CancellationToken cancellation = default)
    {
        // Normalised first so every later comparison, containment check and reparse-point test
        // sees the same absolute form of the target folder.
        destination = Path.GetFullPath(destination);
        PathSafety.RejectReparsePoints(destination);
        if (!Directory.Exists(destination))
            throw new DirectoryNotFoundException(destination);
        // Paths are compared ignoring case, so two spellings of one item collapse to a single
        // entry before any work starts.
        var inputs = sources.Select(Path.GetFullPath).Distinct(StringComparer.OrdinalIgnoreCase).ToArray();

        // A parent and its child both selected: moving the parent first makes the child's own move impossible (its source is gone). Skip the child; the parent's move carries it.
        inputs = inputs.Where(path => !inputs.Any(parent => !string.Equals(parent, path, StringComparison.OrdinalIgnoreCase) && ScanLocations.Contains(parent, path))).ToArray();
        int count = 0;
        foreach (string source in inputs)
        {
            cancellation.ThrowIfCancellationRequested();
            PathSafety.RejectReparsePoints(source);
            // Checked per source because the containment filter above only compares selected items
            // with each other, not with the destination.
            if (Directory.Exists(source) && ScanLocations.Contains(source, destination))
                throw new IOException("A folder cannot be moved into itself.");
            string target = PathSafety.ChildName(destination, Path.GetFileName(Path.TrimEndingDirectorySeparator(source)));
            // Moving an item onto its own path would be a no-op at best, so it is neither moved
            // nor counted.
            if (target.Equals(source, StringComparison.OrdinalIgnoreCase))
                continue; // Already there.

            if (File.Exists(target) || Directory.Exists(target))
            {
                if (conflict == ConflictPolicy.Skip)
                    continue;
                // Under Replace a file target falls through and is overwritten by the File.Move
                // overwrite flag further down.
                if (conflict == ConflictPolicy.KeepBoth)
                    target = PathSafety.UniquePath(target);
                else if (Directory.Exists(target) || Directory.Exists(source))
                    // Replacing a folder wholesale is deliberately unsupported; say so instead of half-deleting the tree to make room.
                    throw new IOException("Replacing whole folders is not supported. Choose Keep both or Skip.");
            }

            MoveItem(source, target, 0);
            count++;
        }

        return count;

        void MoveItem(string source, string target, int depth)
        {
            cancellation.ThrowIfCancellationRequested();
            PathSafety.RejectReparsePoints(source);
            PathSafety.RejectReparsePoints(target);
            // Recursion only happens across volumes; the limit stops a very deep tree from
            // exhausting the stack.
            if (depth > 255)
                throw new IOException("Maximum folder depth reached.");
            if (!Directory.Exists(source))
            {
                File.Move(source, target, conflict == ConflictPolicy.Replace);
            }
            else if (string.Equals(Path.GetPathRoot(source), Path.GetPathRoot(target), StringComparison.OrdinalIgnoreCase))
            {
                // Same volume: one rename covers the whole tree, however large.
                Directory.Move(source, target);
            }
            else
            {
                // Across volumes a folder cannot be renamed, so its entries are moved one by one and the emptied folder is removed afterwards.
                Directory.CreateDirectory(target);
                foreach (string child in Directory.EnumerateFileSystemEntries(source))
                    MoveItem(child, PathSafety.ChildName(target, Path.GetFileName(child)), depth + 1);
                // Non-recursive delete, so the source folder is removed only once every entry has
                // moved out; anything left makes it throw.
                Directory.Delete(source, false);
            }

            // Reports the count of top-level items finished so far, so it lags by one while the
            // current item is still in progress.
            progress?.Report(new WorkProgress($"Moved {Path.GetFileName(source)}", count, inputs.Length));
        }
    }
}
