using System.IO;
using Torvalio.GameUtils.Core;

namespace Torvalio.GameUtils.Services;

/// <summary>
/// The downloads Garry's Mod keeps under garrysmod\, so the same content isn't fetched again
/// every time you join. Clearing them is safe: each folder refills from the server.
/// </summary>
public sealed record CacheFolder(string Id, string Name, string Description, string Folder, bool ClearByDefault)
{
    /// <summary>
    /// Folder paths use '/' and are split in Path, so nested folders such as
    /// download/data/lambdapak resolve on Windows.
    /// </summary>
    public static readonly IReadOnlyList<CacheFolder> All =
    [
        new("cache", "Game cache", "Scripts and addon packs servers sent you (garrysmod\\cache). Safe to clear: they download again when you join.", "cache", true),
        new("lambdapak", "TorvalioPak files", "Packs of Lua our servers sent you (garrysmod\\download\\data\\lambdapak). Old ones are left behind after each server update. Safe to clear: the current ones download again when you join.", "download/data/lambdapak", true),
        new("download", "Server downloads", "Maps, models and materials from servers (garrysmod\\download). Clearing can mean long downloads when you next join.", "download", false),
    ];

    public string Path(string gamePath) => System.IO.Path.Combine([gamePath, "garrysmod", .. Folder.Split('/')]);
}

public static class GameCache
{
    /// <summary>Size of everything in <paramref name="folder"/>, recursively. 0 if it isn't there.</summary>
    public static long Measure(string folder)
    {
        if (!Directory.Exists(folder)) return 0;

        long total = 0;
        // Reparse points are skipped and unreadable entries are ignored, so a junction isn't
        // followed out of the folder and an access error doesn't stop the count.
        var files = new DirectoryInfo(folder).EnumerateFiles("*", new EnumerationOptions
        {
            RecurseSubdirectories = true,
            IgnoreInaccessible = true,
            AttributesToSkip = FileAttributes.ReparsePoint,
        });
        foreach (FileInfo file in files)
            total += file.Length;
        return total;
    }

    /// <summary>
    /// Deletes what's inside <paramref name="folder"/>, skipping (with a log line) anything Windows
    /// has open. Returns how many entries were left behind.
    /// </summary>
    public static int Clear(string folder)
    {
        if (!Directory.Exists(folder)) return 0;

        int skipped = 0;
        // Only the entries inside are deleted; the folder itself stays.
        foreach (FileSystemInfo entry in new DirectoryInfo(folder).EnumerateFileSystemInfos())
        {
            try
            {
                // A junction or symlink to a folder is deleted itself, not recursed into, so its
                // target is left alone.
                if (entry is DirectoryInfo dir && !entry.Attributes.HasFlag(FileAttributes.ReparsePoint))
                    dir.Delete(recursive: true);
                else
                    entry.Delete();
            }
            catch (Exception ex) when (ex is IOException or UnauthorizedAccessException)
            {
                Log.Write($"Couldn't delete {entry.FullName}: {ex.Message}");
                skipped++;
            }
        }

        Log.Write($"Cleared {folder}" + (skipped > 0 ? $" ({skipped} left)" : ""));
        return skipped;
    }
}
