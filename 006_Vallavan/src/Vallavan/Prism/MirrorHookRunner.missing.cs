using System;
using System.Linq;
using Vallavan.Workspace;

namespace Vallavan.Prism;

public static partial class MirrorHookRunner
{
    /// <summary>
    /// Whether the update added, changed or deleted an object file: a file of the mirror's
    /// "objects" folder (PRISM_MIRROR_OBJECTS_DIR), where the summary's paths are relative to the
    /// mirror's root folder.
    /// </summary>
    internal static bool wroteObjectFiles(MirrorUpdateSummary summary)
    {
        static bool isObjectFile(string path)
        {
            var parts = path.Replace('\\', '/').TrimStart('/').Split('/', 2);
            return parts.Length == 2 && parts[1].Length > 0 && string.Equals(parts[0], "objects", StringComparison.OrdinalIgnoreCase);
        }
        return summary.Added.Concat(summary.Changed).Concat(summary.Deleted).Any(isObjectFile);
    }
}
