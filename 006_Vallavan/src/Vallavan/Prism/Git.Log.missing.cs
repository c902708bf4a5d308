using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.Linq;
using Microsoft.FSharp.Collections;

namespace Vallavan.Prism
{
    // The two git runs the log follows with: the commits over a set of paths, and where those paths
    // stood before a commit that moved them.
    public static partial class GitLog
    {
        const char fieldSeparator = '\u001f';

        /// <summary>
        /// The git command's standard output, or null when git can't be started or fails (no
        /// repository, unknown commit).
        /// </summary>
        private static string runGit(string root, IEnumerable<string> arguments)
        {
            var startInfo = new ProcessStartInfo("git")
            {
                WorkingDirectory = root,
                RedirectStandardOutput = true,
                RedirectStandardError = true,
                UseShellExecute = false,
                CreateNoWindow = true,
            };
            foreach (var argument in arguments) startInfo.ArgumentList.Add(argument);
            try
            {
                using var process = Process.Start(startInfo);
                if (process == null) return null;
                process.ErrorDataReceived += (_, _) => { };
                process.BeginErrorReadLine();
                var output = process.StandardOutput.ReadToEnd();
                process.WaitForExit();
                return process.ExitCode == 0 ? output : null;
            }
            catch (System.ComponentModel.Win32Exception)
            {
                return null;
            }
        }

        /// <summary>
        /// The newest commits first, at most max, touching any of the paths (the whole repository
        /// when there are none); empty when git gives nothing.
        /// </summary>
        private static FSharpList<GitLogEntry> log(string root, int max, FSharpList<string> paths)
        {
            var arguments = new List<string>
            {
                "log", "-n", max.ToString(CultureInfo.InvariantCulture),
                "--format=%H%x1f%an%x1f%cn%x1f%ce%x1f%cI%x1f%s",
            };
            if (!paths.IsEmpty)
            {
                arguments.Add("--");
                arguments.AddRange(paths);
            }
            var output = runGit(root, arguments);
            if (output == null) return FSharpList<GitLogEntry>.Empty;
            var entries = new List<GitLogEntry>();
            foreach (var line in lines(output))
            {
                var fields = line.Split(fieldSeparator);
                if (fields.Length < 6) continue;
                if (!DateTimeOffset.TryParse(fields[4], CultureInfo.InvariantCulture, DateTimeStyles.None, out var when)) continue;
                // The subject is last, so a separator inside it stays part of it.
                var subject = string.Join(fieldSeparator, fields.Skip(5));
                entries.Add(new GitLogEntry(fields[0], fields[1], fields[2], fields[3], when, subject));
            }
            return ListModule.OfSeq(entries);
        }

        /// <summary>
        /// The folders the paths had before the commit renamed them into place: for each rename
        /// whose new path lies under one of the paths, the old path with the same tail cut off (or
        /// the old file's folder when the tails differ). Paths already followed are left out.
        /// </summary>
        private static FSharpList<string> previousLocations(string root, string sha, FSharpList<string> paths)
        {
            var output = runGit(root, new[] { "show", "-M", "--name-status", "--format=", sha });
            if (output == null) return FSharpList<string>.Empty;
            var found = new List<string>();
            foreach (var line in lines(output))
            {
                var fields = line.Split('\t');
                if (fields.Length < 3 || !fields[0].StartsWith("R", StringComparison.Ordinal)) continue;
                string oldPath = fields[1], newPath = fields[2];
                foreach (var path in paths)
                {
                    if (!newPath.StartsWith(path + "/", StringComparison.Ordinal)) continue;
                    var tail = newPath.Substring(path.Length);
                    string previous;
                    if (oldPath.EndsWith(tail, StringComparison.Ordinal) && oldPath.Length > tail.Length)
                        previous = oldPath.Substring(0, oldPath.Length - tail.Length);
                    else
                    {
                        var slash = oldPath.LastIndexOf('/');
                        previous = slash > 0 ? oldPath.Substring(0, slash) : ".";
                    }
                    if (previous != "." && !paths.Contains(previous) && !found.Contains(previous)) found.Add(previous);
                }
            }
            return ListModule.OfSeq(found);
        }
    }
}
