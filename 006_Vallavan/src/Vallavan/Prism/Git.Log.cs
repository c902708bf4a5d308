/*
 * Reads a repository's recent commit log for a set of folders and keeps one cached result per
 * repository root. recentCommits builds a key from the head commit, the entry limit and the
 * folders. On a key match it returns the stored entries; otherwise it runs compute and overwrites
 * that root's slot. compute turns folders into root-relative paths and logs the whole repository
 * when none remain or the root itself is named; otherwise follow widens the path list a few times.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Core;
using static Microsoft.FSharp.Core.FSharpOption<string>;

namespace Vallavan.Prism
{
    [RequireQualifiedAccess]
    public static partial class GitLog
    {
        internal static string[] lines(string text)
        {
            // Splitting on '\n' happens before '\r' is trimmed, so CRLF text gives clean lines,
            // but a line holding only '\r' survives as an empty string.
            return text.Split('\n', StringSplitOptions.RemoveEmptyEntries).Select(l => l.TrimEnd('\r')).ToArray();
        }

        private static FSharpOption<string> relativeFolder(string root, string folder)
        {
            var relative = Path.GetRelativePath(root, folder);
            // A result starting with ".." lies above root, and a rooted result means no relative
            // path exists, as across drives; both give None.
            if (relative.StartsWith("..", StringComparison.Ordinal) || Path.IsPathRooted(relative))
            {
                return None;
            }
            return Some(relative.Replace('\\', '/').TrimEnd('/'));
        }

        private static FSharpList<GitLogEntry> follow(string root, int max, int hop, FSharpList<string> paths, FSharpList<GitLogEntry> entries)
        {
            while (true)
            {
                if (entries.IsEmpty || hop >= 4 || entries.Length >= max)
                {
                    return entries;
                }

                // The last entry's Sha is used to ask for earlier locations of the current paths;
                // each hop re-runs log over the grown list instead of adding to the old entries.
                var previous = previousLocations(root, ListModule.Last(entries).Sha, paths);
                if (previous.IsEmpty)
                {
                    return entries;
                }

                paths = ListModule.Append(paths, previous);
                entries = log(root, max, paths);
                hop = hop + 1;
            }
        }

        internal static FSharpList<GitLogEntry> compute(string root, int max, FSharpList<string> folders)
        {
            var paths = ListModule.OfSeq(
                folders.Select(folder => relativeFolder(root, folder))
                       .Where(option => option != null)
                       .Select(option => option.Value)
                       .Distinct());

            // A folder equal to root becomes ".", so an unfiltered log of the whole repository
            // covers every requested folder.
            if (paths.IsEmpty || paths.Contains("."))
            {
                return log(root, max, FSharpList<string>.Empty);
            }

            return follow(root, max, 0, paths, log(root, max, paths));
        }

        internal static ConcurrentDictionary<string, (string Key, FSharpList<GitLogEntry> Entries)> cache { get; } = new();

        internal static Tuple<FSharpList<string>, string> cacheKey(string headSha, int max, IEnumerable<string> folders)
        {
            // Distinct plus an ordinal sort make the key ignore folder order and repeats: head
            // "abc", max 50 and folders b, a, a give "abc|50|a|b".
            var sorted = ListModule.OfSeq(folders.Distinct().OrderBy(f => f, StringComparer.Ordinal));
            var parts = new[] { headSha, max.ToString(CultureInfo.InvariantCulture) }.Concat(sorted);
            return new Tuple<FSharpList<string>, string>(sorted, string.Join("|", parts));
        }

        public static FSharpOption<FSharpList<GitLogEntry>> tryCached(string root, string headSha, int max, IEnumerable<string> folders)
        {
            var key = cacheKey(headSha, max, folders).Item2;
            if (cache.TryGetValue(root, out var cached) && string.Equals(cached.Key, key))
            {
                return FSharpOption<FSharpList<GitLogEntry>>.Some(cached.Entries);
            }
            return null;
        }

        public static FSharpList<GitLogEntry> recentCommits(string root, string headSha, int max, IEnumerable<string> folders)
        {
            var (sortedFolders, key) = cacheKey(headSha, max, folders);
            if (cache.TryGetValue(root, out var cached) && string.Equals(cached.Key, key))
            {
                return cached.Entries;
            }

            var entries = compute(root, max, sortedFolders);
            // Each root keeps only its latest key, so a new head, limit or folder set replaces the
            // entry; two callers missing at once may both compute, and the last write stays.
            cache[root] = (key, entries);
            return entries;
        }
    }
}
