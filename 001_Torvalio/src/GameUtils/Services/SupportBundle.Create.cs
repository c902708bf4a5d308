using System.IO.Compression;
using System.Text;
using System.Runtime.InteropServices;
using Torvalio.GameUtils.Core;
using Torvalio.GameUtils.Models;

namespace Torvalio.GameUtils.Services;

// The folder a bug report is made from.
public sealed class SupportBundle(Steam.SteamLocator steam)
{
    /// <summary>
    /// At most this many dumps are taken, newest first, each with its text report, so up to six
    /// files.
    /// </summary>
    private const int CrashReports = 3;

    // The console log only grows while the game runs. 4 MB is plenty and keeps a gigabyte of old spew out of
    // the zip.
    private const long ConsoleLogLimit = 4 * 1024 * 1024;

    public IReadOnlyList<BundleItem> Items()
    {
        var items = new List<BundleItem>();

        // Always ours. Without it nobody can be told what happened.
        Add("applog", "Game Utilities logs", "What this app did this time it was opened, and the time before.",
            [new BundleFile(AppPaths.LogFile, "game-utilities/log.txt"),
             new BundleFile(AppPaths.PreviousLogFile, "game-utilities/log.previous.txt")]);

        // The downloader's own logs, because most failures are there.
        var steamCmd = Steam.SteamCmd.LogFolder;
        if (Directory.Exists(steamCmd))
        {
            Add("steamcmd", "steamcmd logs", "Steam's own logs from installing games for mounting.",
                Directory.EnumerateFiles(steamCmd, "*.txt")
                    .Select(f => new BundleFile(f, "steamcmd/" + Path.GetFileName(f))));
        }

        Add("prism", "Prism installer log", "What happened the last time Prism was installed from here.",
            [new BundleFile(PrismUi.InstallLog, "prism/install.log")]);

        var game = steam.GamePath;
        if (game is not null)
        {
            Add("mountcfg", "mount.cfg", "The games Garry's Mod mounts.",
                [new BundleFile(MountConfig.FilePath(game), "garrysmod/mount.cfg")]);

            Add("console", "Garry's Mod console log",
                "What the game printed last time it ran (only written when it was started with -condebug). Can include your Steam name.",
                [new BundleFile(Path.Combine(game, "garrysmod", "console.log"), "garrysmod/console.log",
                    ConsoleLogLimit)]);

            // Crash minidumps tell what a crash looked like better than anything else.
            var crashes = Path.Combine(game, "crashes");
            if (Directory.Exists(crashes))
            {
                var recent = new DirectoryInfo(crashes).EnumerateFiles("*.dmp")
                    .Where(f => f.LastWriteTime > DateTime.Now.AddDays(-30))
                    .OrderByDescending(f => f.LastWriteTime)
                    .Take(CrashReports)
                    .ToArray();

                // Each dump also gets the text report of the same name beside it.
                Add("crashes", $"Recent crash reports ({recent.Length})",
                    "Garry's Mod's reports from its latest crashes in the last 30 days.",
                    recent.SelectMany(d => new[] { d.FullName, Path.ChangeExtension(d.FullName, ".txt") })
                        .Select(f => new BundleFile(f, "crashes/" + Path.GetFileName(f))));
            }
        }

        return items;

        // Takes the files lazily and checks each once, so an item with no file on disk never
        // appears in the list.
        void Add(string id, string name, string description, IEnumerable<BundleFile> files)
        {
            // Only what is really there. The list says so, so nobody thinks they sent more than they did.
            var present = files.Where(f => File.Exists(f.Source)).ToArray();
            if (present.Length > 0) items.Add(new BundleItem(id, name, description, present));
        }
    }

    // Where a report is saved. The Desktop when it exists, because that is where somebody looking for it
    // will check first. Falls back to the profile folder on the odd system with no Desktop folder at all.
    public static string OutputFolder
    {
        get
        {
            var desktop = Environment.GetFolderPath(Environment.SpecialFolder.DesktopDirectory);
            // GetFolderPath returns an empty string when the folder is unknown, hence the length
            // check before Exists.
            return desktop.Length > 0 && Directory.Exists(desktop)
                ? desktop
                : Environment.GetFolderPath(Environment.SpecialFolder.UserProfile);
        }
    }

    public async Task<string> CreateAsync(IReadOnlyList<BundleItem> items)
    {
        // The summary is built before the zip is opened, so a failure in it leaves no half-written
        // file behind.
        var summary = await Task.Run(Summary);
        return await Task.Run(() =>
        {
            // Named to the minute, so two reports made in the same minute share a path and the
            // second Create fails on the existing file.
            var path = Path.Combine(OutputFolder, $"Torvalio-Support-{DateTime.Now:yyyy-MM-dd-HHmm}.zip");
            using (var zip = ZipFile.Open(path, ZipArchiveMode.Create))
            {
                using (var writer = new StreamWriter(zip.CreateEntry("summary.txt").Open(), Encoding.UTF8))
                    writer.Write(summary);

                // Files are read in the order the items were listed, after summary.txt, which is
                // always the first entry.
                foreach (var file in items.SelectMany(i => i.Files))
                {
                    try
                    {
                        // Shared on every side. Garry's Mod may well be writing the console log while this
                        // runs.
                        using var source = new FileStream(file.Source, FileMode.Open, FileAccess.Read,
                            FileShare.ReadWrite | FileShare.Delete);

                        // Tail only. The end is what happened recently, which is what the report is about.
                        if (source.Length > file.MaxBytes)
                            source.Seek(-file.MaxBytes, SeekOrigin.End);

                        using var destination = zip.CreateEntry(file.EntryName, CompressionLevel.Optimal).Open();
                        source.CopyTo(destination);
                    }
                    catch (Exception ex) when (ex is IOException or UnauthorizedAccessException)
                    {
                        // One locked file never stops the rest of the report.
                        Log.Write("Support bundle: skipped " + file.Source + ": " + ex.Message);
                    }
                }
            }

            Log.Write("Support bundle written to " + path);
            return path;
        });
    }

    // A plain-text account of the session, written first into the report.
    private string Summary()
    {
        var sb = new StringBuilder();
        Add(sb, "App", "Torvalio Game Utilities " + AppInfo.Version);
        Add(sb, "Created", DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss zzz"));
        Add(sb, "System", $"{RuntimeInformation.OSDescription} ({RuntimeInformation.OSArchitecture})");
        Add(sb, ".NET", RuntimeInformation.FrameworkDescription);
        Add(sb, "Steam", steam.SteamPath ?? "not found");
        Add(sb, "Garry's Mod", steam.GamePath ?? "not found");

        var game = steam.GamePath;
        if (game is not null)
        {
            // A Windows build on a system that is not Windows can only be running through Proton.
            Add(sb, "Build", GarrysMod.IsWindowsBuild(game) ? (OperatingSystem.IsWindows() ? "Windows" : "Windows (through Proton)") : "Linux (native)");
            Add(sb, "64-bit branch", GarrysMod.Is64BitBranch(game) ? "yes" : "no");
            // A null from FreeSpace shows as "-" through Add.
            Add(sb, "Free space", Format.FreeSpace(game) is { } space ? Format.Bytes(space) + " on " + Format.Volume(game) : null);

            var prism = PrismUi.InstalledVersion(game);
            // An empty string means Prism was found but its version could not be told; null means
            // it is not there.
            Add(sb, "Prism", prism is null ? "not installed" : prism == "" ? "installed (version unknown)" : prism);
            Add(sb, "Discord RPC", DiscordRpc.Installed(game) switch
            {
                GameArch.Win32 => "installed (32-bit)",
                GameArch.Win64 => "installed (64-bit)",
                _ => "not installed",
            });

            // Sizes, so a report can say how much of the disk this is.
            foreach (var folder in CacheFolder.All)
                Add(sb, folder.Name, Format.Bytes(GameCache.Measure(folder.Path(game))));

            if (steam.WorkshopPath is { } workshop)
                Add(sb, "Workshop", Directory.Exists(workshop)
                    ? $"{Directory.EnumerateDirectories(workshop).Count()} addon folders"
                    : "no folder");

            // The mount.cfg, line by line.
            sb.Append("\r\nmount.cfg\r\n");
            // A malformed mount.cfg gives a line in the summary instead of losing the whole
            // report.
            try
            {
                var entries = MountConfig.Check(game);
                if (entries is null) sb.Append("  (no mount.cfg)\r\n");
                else foreach (var entry in entries)
                    sb.Append($"  {entry.State,-8} {entry.Key} = {entry.Path}\r\n");
            }
            catch (FormatException ex)
            {
                sb.Append($"  (couldn't be read: {ex.Message})\r\n");
            }
        }

        return sb.ToString();
    }

    /// <summary>
    /// A missing file gives 0 as well, since FileInfo.Length throws FileNotFoundException, an
    /// IOException.
    /// </summary>
    internal static long SizeOf(string path)
    {
        try { return new FileInfo(path).Length; }
        catch (IOException) { return 0; }
    }

    /// <summary>
    /// Names are padded to 18 so values line up in a column; a null value prints as "-".
    /// </summary>
    private static void Add(StringBuilder sb, string name, object? value) =>
        sb.Append(name.PadRight(18)).Append(value ?? "-").Append("\r\n");
}
