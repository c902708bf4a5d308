using System.IO;

namespace Vallavan.FileSystem;

/// <summary>File system look-ups the settings page makes before it shows a path.</summary>
public static class FileIO
{
    /// <summary>
    /// The path itself when it exists, else its nearest parent that does: a folder, or also a file
    /// when <paramref name="allowFile"/> is true. A path with no existing parent comes back as it is.
    /// </summary>
    public static FilePath tryGetNearestExistingPath_2(string path, bool allowFile)
    {
        var current = path;
        while (!string.IsNullOrEmpty(current))
        {
            if (Directory.Exists(current) || (allowFile && File.Exists(current)))
            {
                return FilePath.New(current);
            }
            current = Path.GetDirectoryName(current);
        }
        return FilePath.New(path);
    }
}
