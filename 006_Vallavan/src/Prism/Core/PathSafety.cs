namespace Prism.Core;

/// <summary>
/// Guards for the paths the library reads, writes, moves and deletes, and for the names that come
/// from archives or from the user. Every refusal is an IOException, which the callers already treat
/// as an unavailable item.
/// </summary>
public static class PathSafety
{
    // The characters this system refuses in a file name, and the backslash, which is a separator on
    // Windows and therefore never part of one name inside an archive key.
    private static readonly char[] InvalidNameChars = [.. Path.GetInvalidFileNameChars().Append('\\').Distinct()];

    /// <summary>
    /// Throws when the path, or any folder above it, is a link or junction, so no operation is
    /// redirected elsewhere. Parts that do not exist yet are passed over, so a target about to be
    /// created is checked through the folders that will hold it.
    /// </summary>
    public static void RejectReparsePoints(string path)
    {
        for (string? current = Path.TrimEndingDirectorySeparator(Path.GetFullPath(path)); current is not null; current = Path.GetDirectoryName(current))
        {
            FileAttributes attributes;
            try { attributes = File.GetAttributes(current); }
            catch (Exception ex) when (ex is FileNotFoundException or DirectoryNotFoundException) { continue; }
            if ((attributes & FileAttributes.ReparsePoint) != 0)
                throw new IOException($"\"{current}\" is a link or junction. Links are not followed; open the folder it points to instead.");
        }
    }

    /// <summary>
    /// Returns the archive key unchanged when it is safe to use as a relative path: "/" separated,
    /// a folder key may end in "/", and no part is empty, "." or "..", nor holds a character a file
    /// name cannot. A key that starts at a root or a drive, or climbs out with "..", is refused.
    /// </summary>
    public static string ValidateEntry(string key)
    {
        string trimmed = key.EndsWith('/') ? key[..^1] : key;
        if (trimmed.Length == 0 || trimmed.Split('/').Any(part => part is "" or "." or ".." || part.IndexOfAny(InvalidNameChars) >= 0))
            throw new IOException("Unsafe archive entry name: " + key);
        return key;
    }

    /// <summary>
    /// The path of a new item called name inside directory. The name must be one plain file name,
    /// so it cannot reach into another folder; a null directory means the item is a volume root.
    /// </summary>
    public static string ChildName(string? directory, string name)
    {
        if (directory is null) throw new IOException("A drive or volume root cannot be renamed or moved.");
        if (name.Length == 0 || name is "." or ".." || name.IndexOfAny(InvalidNameChars) >= 0)
            throw new IOException("Invalid name: " + name);
        return Path.Combine(directory, name);
    }

    /// <summary>
    /// The full path of an archive-style relative key ("a/b/c.txt") below root. The key is
    /// validated, and the result must stay inside root.
    /// </summary>
    public static string Resolve(string root, string relative)
    {
        root = Path.TrimEndingDirectorySeparator(Path.GetFullPath(root));
        string path = Path.TrimEndingDirectorySeparator(Path.GetFullPath(Path.Combine(root, ValidateEntry(relative).TrimEnd('/'))));
        if (path.Equals(root, StringComparison.OrdinalIgnoreCase) || !ScanLocations.Contains(root, path))
            throw new IOException("An archive entry points outside the destination folder: " + relative);
        return path;
    }

    /// <summary>
    /// Returns path when nothing uses it yet, otherwise the first free "name (2).ext", "name (3).ext"
    /// beside it. A folder keeps its whole name as the stem, as in BatchRename.
    /// </summary>
    public static string UniquePath(string path)
    {
        if (!File.Exists(path) && !Directory.Exists(path)) return path;
        bool folder = Directory.Exists(path);
        string directory = Path.GetDirectoryName(path) ?? "";
        string stem = folder ? Path.GetFileName(path) : Path.GetFileNameWithoutExtension(path), extension = folder ? "" : Path.GetExtension(path);
        for (int number = 2; number < 10_000; number++)
        {
            string candidate = Path.Combine(directory, $"{stem} ({number}){extension}");
            if (!File.Exists(candidate) && !Directory.Exists(candidate)) return candidate;
        }
        throw new IOException("No free name was found beside " + path);
    }
}
