/*
 * Reads and rewrites mount.cfg as a KeyValues tree rooted at "mountcfg", where each child key is a
 * game directory name and its value is a content path. Check reports the state of each listed
 * path. Remove and Mount load the file, copy it to mount.cfg.bak, change the children and save
 * with the fixed Header. Every load and save passes escapes: false, so the file is read and
 * written in the same mode.
 */
using System.IO;
using Torvalio.GameUtils.Core;
using Torvalio.GameUtils.Models;
using Torvalio.GameUtils.Steam;

namespace Torvalio.GameUtils.Services;

/// <summary>
/// Reads and writes Garry's Mod's mount.cfg: one "name" "path" line per mounted game.
/// </summary>
public static class MountConfig
{
    /// <summary>
    /// This comment block, with CRLF line endings, is passed to every Save.
    /// </summary>
    private const string Header = "//\r\n// Use this file to mount additional paths to the filesystem\r\n// DO NOT add a slash to the end of the filename\r\n//\r\n// Game Utilities adds the games it installs here.\r\n//\r\n";

    public static string FilePath(string gamePath) => Path.Combine(gamePath, "garrysmod", "cfg", "mount.cfg");

    /// <summary>
    /// What's mounted already. Null when there's no mount.cfg at all.
    /// </summary>
    public static IReadOnlyList<MountEntry>? Check(string gamePath)
    {
        string file = FilePath(gamePath);
        // Null means there is no file. An existing file with no entries gives an empty list.
        if (!File.Exists(file)) return null;

        return
        [
            .. KeyValues.Load(file, escapes: false)
                .Children
                .Where(c => c.Value != null)
                .Select(c =>
                {
                    // Relative values resolve against the game folder. With gamePath
                    // C:\G\GarrysMod, "..\cstrike" becomes C:\G\cstrike.
                    string path = Path.IsPathRooted(c.Value!) ? c.Value! : Path.GetFullPath(Path.Combine(gamePath, c.Value!));
                    // The state is Missing when the folder is absent, Empty when it has no
                    // entries, and Ok otherwise.
                    MountState state = !Directory.Exists(path)
                        ? MountState.Missing
                        : Directory.EnumerateFileSystemEntries(path).Any()
                        ? MountState.Ok
                        : MountState.Empty;
                    // Matches a known GameMount by GameDir, ignoring case. Entries for unknown
                    // games get null.
                    GameMount? game = GameMount.All.FirstOrDefault(g =>
                        string.Equals(g.GameDir, c.Key, StringComparison.OrdinalIgnoreCase));
                    return new MountEntry(c.Key, c.Value!, state, game);
                })
                // What needs fixing first.
                .OrderBy(e => e.State switch { MountState.Missing => 0, MountState.Empty => 1, _ => 2 }),
        ];
    }

    /// <summary>
    /// Takes entries out of mount.cfg, keeping a .bak alongside, same as Mount.
    /// </summary>
    public static void Remove(string gamePath, IReadOnlyCollection<string> keys)
    {
        string file = FilePath(gamePath);
        KeyValues kv = KeyValues.Load(file, escapes: false);
        // The backup is written only after the file loaded, overwriting any earlier .bak.
        File.Copy(file, file + ".bak", overwrite: true);
        // Keys match ignoring case, and requested keys that aren't present simply add nothing to
        // the count. The log line lists the requested keys, not only the removed ones.
        int removed = kv.Children.RemoveAll(c => keys.Contains(c.Key, StringComparer.OrdinalIgnoreCase));
        kv.Save(file, escapes: false, header: Header);
        Log.Write($"mount.cfg: removed {removed} entries ({string.Join(", ", keys)})");
    }

    /// <summary>
    /// Adds <paramref name="game"/> to mount.cfg. The original is copied to mount.cfg.bak first.
    /// </summary>
    public static void Mount(string gamePath, GameMount game)
    {
        string file = FilePath(gamePath);

        KeyValues tree;
        if (File.Exists(file))
        {
            // The copy is made before parsing, so an unreadable file is kept in .bak before it is
            // replaced.
            File.Copy(file, file + ".bak", overwrite: true);
            try
            {
                tree = KeyValues.Load(file, escapes: false);
            }
            catch (FormatException ex)
            {
                Log.Write($"mount.cfg couldn't be read ({ex.Message}); starting it again (the old one is mount.cfg.bak)");
                // Only a FormatException falls back to an empty tree. Other load errors propagate.
                tree = new KeyValues("mountcfg");
            }
        }
        else
        {
            // With no mount.cfg, the copy in the app's Tools folder seeds the tree when it exists.
            string locallyShipped = Path.Combine(AppPaths.Tools, "conf", "mount.cfg");
            tree = File.Exists(locallyShipped) ? KeyValues.Load(locallyShipped, escapes: false) : new KeyValues("mountcfg");

            // Children of the seed whose value begins with '{' are dropped, and children with no
            // value are kept.
            tree.Children.RemoveAll(c => c.Value?.StartsWith('{') ?? false);
        }

        // Anything not rooted at "mountcfg" isn't a mount.cfg; start a fresh one.
        if (!string.Equals(tree.Key, "mountcfg", StringComparison.OrdinalIgnoreCase))
            tree = new KeyValues("mountcfg");

        tree.Set(game.GameDir, game.ContentPath(gamePath));
        // Creates garrysmod/cfg when it doesn't exist.
        Directory.CreateDirectory(Path.GetDirectoryName(file)!);
        tree.Save(file, escapes: false, header: Header);
        Log.Write($"mount.cfg: \"{game.GameDir}\" -> {game.ContentPath(gamePath)}");
    }
}
