using System.Diagnostics;
using System.Formats.Tar;
using System.IO.Compression;
using Torvalio.GameUtils.Core;
using Torvalio.GameUtils.Models;
using Torvalio.GameUtils.Steam;
using Torvalio.SoftwareUpdates;

namespace Torvalio.GameUtils.Services;

/// <summary>
/// Installing Prism's own client (gmcl_prism): its MSI on Windows, an unpacked archive on Linux.
/// </summary>
public sealed class PrismUi(HttpClient http, UpdateDownloader downloader)
{
    /// <summary>Prism's unique code for the client at the update server.</summary>
    public const string Code = "torvalio_prism";
    private const string LinuxModule = "gmcl_prism_linux64.dll";

    /// <summary>The launch option for running under Steam on Linux.</summary>
    public const string MenuLaunchOption = @"GAME_DEBUGGER=""env LD_PRELOAD=../../garrysmod/lua/bin/prism_boot.so"" %command%";

    /// <summary>Where the download and its installer log are kept.</summary>
    public static string DownloadFolder => Path.Combine(AppPaths.Data, "prism");

    /// <summary>The last installer's own log, for a support bundle.</summary>
    public static string InstallLog => Path.Combine(DownloadFolder, "install.log");

    /// <summary>Whether a game is a native build rather than Windows's.</summary>
    public static bool IsNative(string gamePath) => !GarrysMod.IsWindowsBuild(gamePath);

    private static string BinFolder(string gamePath) =>
        Path.Combine(gamePath, "garrysmod", "lua", "bin");

    /// <summary>The client module's path in a game, for its build.</summary>
    public static string ModulePath(string gamePath) => Path.Combine(BinFolder(gamePath),
        IsNative(gamePath) ? LinuxModule : "gmcl_prism_win64.dll");

    /// <summary>
    /// Prism's client version, read from the product version of the host library installed beside
    /// the client module. Null when there is no client, "" when there is but its version can't be read.
    /// </summary>
    public static string InstalledVersion(string gamePath)
    {
        // Only the module's presence decides whether a client is installed; the host library only
        // supplies its version.
        if (!File.Exists(ModulePath(gamePath)))
        {
            return null;
        }

        var host = Path.Combine(gamePath, "garrysmod", "lua", "bin", "prism", "Prism.Host.dll");
        try
        {
            // The product version's build metadata after "+" is dropped, so "1.2.3+abc" reads as
            // "1.2.3".
            var version = File.Exists(host)
                ? FileVersionInfo.GetVersionInfo(host).ProductVersion?.Split('+')[0].Trim()
                : null;
            return version ?? "";
        }
        catch (Exception e) when (e is IOException or UnauthorizedAccessException)
        {
            return "";
        }
    }

    /// <summary>Whether the game on a path is its x86-64 branch.</summary>
    public static bool Is64BitBranch(string gamePath) => GarrysMod.Is64BitBranch(gamePath);

    /// <summary>The Proton build Garry's Mod runs on here, if there is one.</summary>
    public static ProtonGame Proton(string gamePath) =>
        OperatingSystem.IsWindows() ? null : ProtonGame.Find(gamePath, 4000);

    /// <summary>
    /// Whether this game can take an install from here: Windows always, Linux only for a branch
    /// that runs natively or through a located Proton prefix.
    /// </summary>
    public static bool CanInstall(string gamePath) =>
        OperatingSystem.IsWindows() || IsNative(gamePath) || Proton(gamePath) != null;

    /// <summary>The client's own release as this machine should have it.</summary>
    public Task<UpdateCheck> CheckAsync(string installed, string gamePath,
        CancellationToken cancel = default)
    {
        var options = new SoftwareUpdateOptions
        {
            BaseUrl = AppInfo.UpdateServer,
            UniqueCode = Code,
            CurrentVersion = string.IsNullOrEmpty(installed) ? "0.0.0" : installed,
            Channel = AppInfo.UpdateChannel,
            Platform = IsNative(gamePath) ? "linux" : "windows",
            Architecture = "x64",
        };
        return new SoftwareUpdateClient(http, options).CheckAsync(cancel);
    }

    /// <summary>Downloads the release into the data folder and hands back the verified archive.</summary>
    public async Task<string> DownloadAsync(Release release, IProgress<DownloadProgress> progress,
        CancellationToken cancel)
    {
        Log.Write($"Prism: downloading {release.Version} from {release.DownloadUrl}");
        var archive = await downloader.DownloadAsync(release, DownloadFolder, progress, cancel);
        Log.Write($"Prism: downloaded and verified {archive}");
        // Runs only after a verified download, so a failed download leaves earlier files in place.
        UpdateDownloader.CleanUp(DownloadFolder, archive);
        return archive;
    }

    /// <summary>
    /// Installs a downloaded release into a game: running the installer where the game is
    /// Windows's own (under its Proton prefix where that's what runs it), unpacking the archive
    /// where it's Linux's.
    /// </summary>
    /// <remarks>
    /// Where <paramref name="steamPath"/> is null under Proton, the Steam folder is taken as the
    /// one three levels above the prefix's compat data.
    /// </remarks>
    public static async Task<PrismInstallOutcome> InstallAsync(string msi, string gamePath,
        string steamPath, CancellationToken cancel = default)
    {
        // The installer log is written into this folder, so it has to exist before msiexec runs.
        Directory.CreateDirectory(DownloadFolder);

        if (IsNative(gamePath))
        {
            Log.Write($"Prism: unpacking {msi} into {gamePath}");
            // The token only keeps the unpack from starting; once running it finishes or throws.
            await Task.Run(() => Unpack(msi, gamePath), cancel);
            Log.Write("Prism: unpacked");
            return new PrismInstallOutcome(PrismInstallResult.Installed, 0);
        }

        ProcessStartInfo start;
        if (OperatingSystem.IsWindows())
        {
            // The installer properties get the full game path with exactly one trailing backslash,
            // e.g. "C:\Games\GarrysMod\".
            var dir = Path.GetFullPath(gamePath).TrimEnd('\\') + "\\";
            start = new ProcessStartInfo("msiexec.exe",
                    $"/i \"{msi}\" GMODDIR=\"{dir}\" APPDIR=\"{dir}\" /l*v \"{InstallLog}\"")
                { UseShellExecute = true };
        }
        else
        {
            var prefix = Proton(gamePath)
                ?? throw new InvalidOperationException(
                    "Garry's Mod doesn't run through Proton, so the Windows installer can't run.");

            // Proton runs a Windows program with `run` plus the program and its arguments, with
            // every path given as Windows sees it.
            var dir = ProtonGame.WindowsPath(gamePath).TrimEnd('\\') + "\\";
            // ArgumentList passes each argument as it is, so paths with spaces need no quoting
            // here.
            start = new ProcessStartInfo(prefix.Script) { UseShellExecute = false };
            foreach (var argument in new[] { "run", "msiexec", "/i", ProtonGame.WindowsPath(msi),
                "GMODDIR=" + dir, "APPDIR=" + dir, "/l*v", ProtonGame.WindowsPath(InstallLog) })
            {
                start.ArgumentList.Add(argument);
            }
            start.Environment["STEAM_COMPAT_DATA_PATH"] = prefix.CompatData;
            // With no Steam path given, it is taken as three levels up from compat data:
            // ".../steamapps/compatdata/4000" gives the Steam folder.
            start.Environment["STEAM_COMPAT_CLIENT_INSTALL_PATH"] = steamPath
                ?? Path.GetFullPath(Path.Combine(prefix.CompatData, "..", "..", ".."));
            Log.Write($"Prism: running the installer with {prefix.Script} in {prefix.CompatData}");
        }

        Log.Write($"Prism: starting the installer for {gamePath}: {msi}");
        using var process = Process.Start(start)
            ?? throw new InvalidOperationException("The installer didn't start.");
        // Cancelling stops the wait only; the installer process keeps running.
        await process.WaitForExitAsync(cancel);
        var code = process.ExitCode;
        Log.Write($"Prism: the installer finished with {code}");
        // 1641 and 3010 are success with a restart begun or needed; 1602 is the user cancelling.
        return new PrismInstallOutcome(code switch
        {
            0 or 1641 or 3010 => PrismInstallResult.Installed,
            1602 => PrismInstallResult.Cancelled,
            _ => PrismInstallResult.Failed,
        }, code);
    }

    /// <summary>
    /// Unpacks a release's Linux archive into a game: its client module, and the tree beside it
    /// Prism keeps its own files in.
    /// </summary>
    public static void Unpack(string archive, string gamePath)
    {
        var root = Path.GetFullPath(gamePath).TrimEnd(Path.DirectorySeparatorChar)
            + Path.DirectorySeparatorChar;
        var bin = BinFolder(gamePath);
        var module = Path.Combine(bin, LinuxModule);

        // The old client is cleared first; the new one is extracted under a name of its own and
        // moved into place last.
        var staged = module + ".new";
        // Deleting a file that isn't there doesn't throw once its folder is there, so this runs
        // the same on a first install.
        Directory.CreateDirectory(bin);
        File.Delete(module);
        File.Delete(staged);
        File.Delete(Path.Combine(bin, "prism_boot.so"));

        // The prism folder is replaced whole by the archive's.
        var prism = Path.Combine(bin, "prism");
        if (Directory.Exists(prism))
        {
            Directory.Delete(prism, recursive: true);
        }

        using var file = File.OpenRead(archive);
        using var gzip = new GZipStream(file, CompressionMode.Decompress);
        using var tar = new TarReader(gzip);
        var files = 0;
        while (tar.GetNextEntry() is { } entry)
        {
            // Backslashes are turned to slashes and any run of leading "./" is stripped, so
            // "././garrysmod/x" and ".\garrysmod\x" both match the prefix check below.
            var name = entry.Name.Replace('\\', '/');
            while (name.StartsWith("./", StringComparison.Ordinal)) name = name[2..];
            // Only entries under garrysmod/ are taken; anything else in the archive is skipped
            // silently, not rejected.
            if (!name.StartsWith("garrysmod/", StringComparison.Ordinal))
            {
                continue;
            }

            var target = Path.GetFullPath(Path.Combine(root, name));
            // Entry names like "garrysmod/../../x" resolve outside the game; root ends with a
            // separator so a sibling folder sharing the game folder's name as a prefix can't pass
            // this check.
            if (!target.StartsWith(root, StringComparison.Ordinal))
            {
                throw new InvalidDataException($"The package has a file outside the game's folder: {entry.Name}");
            }

            switch (entry.EntryType)
            {
                case TarEntryType.Directory:
                    Directory.CreateDirectory(target);
                    break;
                case TarEntryType.RegularFile:
                case TarEntryType.V7RegularFile:
                    Directory.CreateDirectory(Path.GetDirectoryName(target));
                    // A file already there is removed before extracting.
                    File.Delete(target);
                    entry.ExtractToFile(string.Equals(target, module, StringComparison.Ordinal)
                        ? staged : target, overwrite: true);
                    files++;
                    break;
                default:
                    // Links and any other entry type stop the unpack outright, after whatever came
                    // before it has already been written.
                    throw new InvalidDataException($"The package has an unexpected {entry.EntryType} entry: {entry.Name}");
            }
        }

        // With no module entry the game is left without a client, since the old module, boot
        // library and prism folder were removed above.
        if (!File.Exists(staged))
        {
            throw new InvalidDataException("The package has no gmcl_prism_linux64.dll: it isn't Prism's Linux client package.");
        }

        // The module only takes its final name once every entry has unpacked and it was found, so
        // a package that fails part way never leaves a half-written client under the loaded name.
        File.Move(staged, module, overwrite: true);
        Log.Write($"Prism: {files} files unpacked into {bin}");
    }

    /// <summary>What an exit code of the installer says, in the user's terms.</summary>
    public static string Explain(int code) => code switch
    {
        1618 => "Another installation is already running. Wait for it to finish, then try again.",
        1925 => "It needs administrator rights, which weren't given.",
        1603 => "It failed part way (often a file in use: close Garry's Mod and try again). The support bundle has its log.",
        _ => $"The installer stopped with code {code}.",
    };
}
