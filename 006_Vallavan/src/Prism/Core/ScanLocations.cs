/*
 * Cleans user-entered scan roots and drops any root that lies inside another, case-insensitively,
 * with a cap on how many roots may remain.
 */
namespace Prism.Core;

/// <summary>Normalizes and removes nested roots, so a selected drive owns its folders.</summary>
public static class ScanLocations
{
    public const int MaximumRoots = 32;

    public static string Normalize(string path)
    {
        path = path.Trim().Trim('"');
        if (!Path.IsPathFullyQualified(path)) throw new ArgumentException("Enter a full folder path, such as D:\\Projects.");
        // Resolving the full path collapses dot segments. Trimming the trailing separator makes
        // D:\Projects\ and D:\Projects equal, while a drive root like D:\ keeps its separator.
        return Path.TrimEndingDirectorySeparator(Path.GetFullPath(path));
    }

    public static bool Contains(string root, string path) => path.Equals(root, StringComparison.OrdinalIgnoreCase)
        || path.StartsWith(Path.EndsInDirectorySeparator(root) ? root : root + Path.DirectorySeparatorChar, StringComparison.OrdinalIgnoreCase);

    public static string[] Combine(IEnumerable<string> paths)
    {
        List<string> result = [];
        // Shorter paths come first, so an ancestor is kept before its descendants are checked.
        // With D:\ and D:\Projects, only D:\ remains.
        foreach (string candidate in paths.Select(Normalize).Distinct(StringComparer.OrdinalIgnoreCase).OrderBy(x => x.Length))
            if (!result.Any(root => Contains(root, candidate))) result.Add(candidate);
        // The limit counts roots left after merging, not the raw input.
        if (result.Count > MaximumRoots) throw new ArgumentException($"Choose up to {MaximumRoots} separate locations. Folders inside a selected drive are included already.");
        return result.ToArray();
    }
}

public sealed record CatalogEntry(string Path, string Name, bool IsDirectory, long Size, DateTime? Modified, string Archive = "")
{
    /// <summary>
    /// Entries found inside an archive show the archive path, then " &gt; ", then the inner path.
    /// </summary>
    public string Location => Archive.Length == 0 ? Path : Archive + " > " + Path;
    public string SizeText => IsDirectory ? "Folder" : FileItem.FormatSize(Size);
    public string BytesText => FileItem.FormatSize(Size);
}

public sealed record SearchQuery(string Name = "", string Extension = "", long MinimumBytes = 0, long MaximumBytes = long.MaxValue, DateTime? ModifiedAfter = null, string Root = "", bool IncludeArchives = true);
public sealed record StorageGroup(string Extension, long Bytes, long Files)
{
    public double Percentage { get; init; }
    public string Summary => $"{(Extension.Length == 0 ? "No extension" : Extension)} · {FileItem.FormatSize(Bytes)} · {Files:N0} files";
}
