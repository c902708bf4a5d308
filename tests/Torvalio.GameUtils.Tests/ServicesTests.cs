/*
 * Runs the game-utility services against a made-up home folder and checks what they leave on disk.
 * The fixtures come from the Sandbox base: MadeUpSteam, Home, ServerRoot and StartServerAsync.
 * Covered here are content repair against a local server's addon list, the Discord RPC install and
 * removal, the support bundle's zip, and Prism UI's download and install. Each test calls the
 * service and then asserts on files and on the progress reports that Reports<T> collects. Package
 * builds the .tar.gz archives that the Prism tests publish or unpack, including ones the unpacker
 * must refuse.
 */
using System.Formats.Tar;
using System.IO.Compression;
using Torvalio.GameUtils.Core;
using Torvalio.GameUtils.Models;
using Torvalio.GameUtils.Services;
using Torvalio.GameUtils.Steam;
using Torvalio.SoftwareUpdates;

namespace Torvalio.GameUtils.Tests;

public sealed class ServicesTests : Sandbox
{
    [Fact]
    public async Task ContentRepair_lists_the_published_addons_and_deletes_the_chosen_ones()
    {
        // The server that GetAddonsAsync reads from is started first, and the addon list is then
        // written as a file under ServerRoot.
        await StartServerAsync();
        // The entries come out of order, with one key that is not a plain id. The expected result
        // holds only 200 and 300, with 200 first, so the "../300" entry is left out.
        File.WriteAllText(Path.Combine(ServerRoot, "workshop-addons.json"),
            """{ "300": "beta maps", "200": "Alpha models", "../300": "Not an id" }""");
        var workshop = Path.Combine(Home, "workshop");
        // Only the two real ids get folders, so deleting one must remove exactly that folder and
        // leave the other.
        foreach (var id in new[] { "200", "300" })
            Directory.CreateDirectory(Path.Combine(workshop, id, "content"));
        using var http = new HttpClient();
        var repair = new ContentRepair(http);

        var addons = await repair.GetAddonsAsync();
        var progress = new Reports<RepairProgress>();
        // After sorting, addons[0] is the 200 entry. The value kept in failed is asserted to be
        // zero once the deletion is done.
        var failed = await repair.DeleteAsync(workshop, [addons[0]], progress);

        Assert.Equal([new WorkshopAddon("200", "Alpha models"), new WorkshopAddon("300", "beta maps")], addons);
        Assert.Equal(0, failed);
        // Exactly one report: item 1 of 1, carrying the addon's display name and a false flag.
        Assert.Equal([new RepairProgress(1, 1, "Alpha models", false)], progress.All);
        Assert.False(Directory.Exists(Path.Combine(workshop, "200")));
        Assert.True(Directory.Exists(Path.Combine(workshop, "300")));
    }

    [Fact]
    public void DiscordRpc_installs_the_chosen_build_and_removes_it()
    {
        // The game folder gets a bin/win64/gmod.exe, which is what IsSupported and Detect are
        // checked against; Detect is expected to answer Win64.
        var game = MadeUpSteam();
        Directory.CreateDirectory(Path.Combine(game, "bin", "win64"));
        File.WriteAllText(Path.Combine(game, "bin", "win64", "gmod.exe"), "");
        // Each build file is written with its own name as content, so the copy found in the game
        // can be matched to its source. The finally block removes the discord-rpc folder from
        // AppPaths.Tools even if an assertion fails.
        var tools = Path.Combine(AppPaths.Tools, "discord-rpc", "win64");
        Directory.CreateDirectory(tools);
        string[] files = ["discord-rpc.dll", "send-presence.exe", "gmcl_discord_rpc_win64.dll"];
        foreach (var file in files)
            File.WriteAllText(Path.Combine(tools, file), file);
        try
        {
            Assert.True(DiscordRpc.IsSupported(game));
            Assert.Equal(GameArch.Win64, DiscordRpc.Detect(game));

            DiscordRpc.Install(game, GameArch.Win64);

            Assert.Equal(GameArch.Win64, DiscordRpc.Installed(game));
            // The client module lands in garrysmod/lua/bin, while send-presence.exe lands in the
            // game root.
            Assert.Equal("gmcl_discord_rpc_win64.dll",
                File.ReadAllText(Path.Combine(game, "garrysmod", "lua", "bin", "gmcl_discord_rpc_win64.dll")));
            Assert.True(File.Exists(Path.Combine(game, "send-presence.exe")));

            DiscordRpc.Uninstall(game);

            Assert.Null(DiscordRpc.Installed(game));
            Assert.False(File.Exists(Path.Combine(game, "discord-rpc.dll")));
        }
        finally
        {
            Directory.Delete(Path.Combine(AppPaths.Tools, "discord-rpc"), recursive: true);
        }
    }

    [Fact]
    public async Task SupportBundle_zips_the_summary_and_the_chosen_files_keeping_the_end_of_a_long_console_log()
    {
        var game = MadeUpSteam();
        // The mount.cfg entry points at a folder that does not exist, so the summary must list it
        // as Missing.
        File.WriteAllText(MountConfig.FilePath(game), "\"mountcfg\"\n{\n\t\"cstrike\"\t\"/nowhere/cstrike\"\n}\n");
        var console = Path.Combine(game, "garrysmod", "console.log");
        using (var file = File.Create(console))
        {
            // SetLength makes a 5 MiB file of zeros, and "last line" is appended after it. The
            // bundle keeps 4 MiB (4,194,304 bytes), so that text must survive while the start is
            // cut.
            file.SetLength(5 * 1024 * 1024);
            file.Seek(0, SeekOrigin.End);
            file.Write("last line"u8);
        }
        // Writes to the app log, which the bundle zips as game-utilities/log.txt.
        Log.Write("Something to report");
        var steam = new SteamLocator();
        // The locator is refreshed before the bundle is built, so it has found the made-up game
        // that the summary names.
        steam.Refresh();
        var bundle = new SupportBundle(steam);

        var items = bundle.Items();
        var zip = await bundle.CreateAsync(items);

        Assert.Equal(["applog", "mountcfg", "console"], items.Select(i => i.Id));
        // The zip is written directly into Home.
        Assert.Equal(Home, Path.GetDirectoryName(zip));
        using var archive = ZipFile.OpenRead(zip);
        // Entries are compared in order. The log.previous.txt entry is filtered out, so the check
        // passes whether or not the bundle includes it.
        Assert.Equal(["summary.txt", "game-utilities/log.txt", "garrysmod/mount.cfg", "garrysmod/console.log"],
            archive.Entries.Select(e => e.FullName).Where(n => n != "game-utilities/log.previous.txt"));
        using (var summary = new StreamReader(archive.GetEntry("summary.txt")!.Open()))
        {
            var text = summary.ReadToEnd();
            // The summary pads the game's label to 18 characters before its path.
            Assert.Contains("Garry's Mod".PadRight(18) + game, text);
            Assert.Contains("Missing  cstrike = /nowhere/cstrike", text);
        }
        var log = archive.GetEntry("garrysmod/console.log")!;
        // The entry is exactly 4 MiB long, and the read below shows it is the tail of the file.
        Assert.Equal(4 * 1024 * 1024, log.Length);
        using var tail = new StreamReader(log.Open());
        Assert.EndsWith("last line", tail.ReadToEnd());
    }

    [Fact]
    public async Task PrismUi_installs_the_Linux_package_from_the_release_server()
    {
        // Publish and CheckAsync both use the release server, so it must be running first.
        await StartServerAsync();
        var game = MadeUpSteam();
        var bin = Path.Combine(game, "garrysmod", "lua", "bin");
        Directory.CreateDirectory(Path.Combine(bin, "prism"));
        // A leftover file in the prism folder, which installing the new version must clear.
        File.WriteAllText(Path.Combine(bin, "prism", "left-over.txt"), "from the last version");
        // The package mixes plain names with a "./"-prefixed one, and both must land under the
        // game folder. Prism.Host.dll holds a real assembly's bytes, so InstalledVersion has a
        // product version to read.
        Publish(PrismUi.Code, "2.1.0", "linux", "prism-2.1.0-linux.tar.gz", Package(
            ("garrysmod/lua/bin/gmcl_prism_linux64.dll", [1, 2, 3]),
            ("./garrysmod/lua/bin/prism_boot.so", [4]),
            ("garrysmod/lua/bin/prism/Prism.Host.dll", File.ReadAllBytes(typeof(UpdateDownloader).Assembly.Location))));
        using var http = new HttpClient();
        var prism = new PrismUi(http, new UpdateDownloader(http));

        // The three steps chain: the check's Latest feeds DownloadAsync, and the downloaded
        // archive path feeds InstallAsync.
        var check = await prism.CheckAsync(null!, game);
        var archive = await prism.DownloadAsync(check.Latest!, new Reports<DownloadProgress>(), CancellationToken.None);
        var outcome = await PrismUi.InstallAsync(archive, game, null!);

        Assert.True(check.UpdateAvailable);
        Assert.Equal(new PrismInstallOutcome(PrismInstallResult.Installed, 0), outcome);
        Assert.Equal([1, 2, 3], File.ReadAllBytes(PrismUi.ModulePath(game)));
        Assert.True(File.Exists(Path.Combine(bin, "prism_boot.so")));
        Assert.False(File.Exists(Path.Combine(bin, "prism", "left-over.txt")));
        // The host library's product version, less its build metadata.
        Assert.Equal("1.0.0", PrismUi.InstalledVersion(game));
    }

    [Fact]
    public void PrismUi_refuses_a_package_that_reaches_outside_the_game_or_lacks_the_client()
    {
        var game = MadeUpSteam();
        // The escaping entry climbs three levels above garrysmod. This path is checked afterwards
        // to show nothing was written outside the game.
        var outside = Path.Combine(Home, "Games", "evil.txt");
        var escaping = Path.Combine(Home, "escaping.tar.gz");
        File.WriteAllBytes(escaping, Package(("garrysmod/../../../evil.txt", [1])));
        var empty = Path.Combine(Home, "empty.tar.gz");
        File.WriteAllBytes(empty, Package(("garrysmod/readme.txt", [1])));

        // Unpack throws InvalidDataException both for a name that leaves the game folder and for a
        // package without gmcl_prism_linux64.dll, which the message names.
        Assert.Throws<InvalidDataException>(() => PrismUi.Unpack(escaping, game));
        Assert.False(File.Exists(outside));
        Assert.Contains("no gmcl_prism_linux64.dll", Assert.Throws<InvalidDataException>(() => PrismUi.Unpack(empty, game)).Message);
        // Neither refused package leaves an installed version behind.
        Assert.Null(PrismUi.InstalledVersion(game));
    }

    /// <summary>A .tar.gz of the given files, as Prism's Linux package is.</summary>
    private static byte[] Package(params (string Name, byte[] Content)[] files)
    {
        // leaveOpen keeps the memory stream usable after gzip is disposed. The using block must
        // end, flushing tar and then gzip, before ToArray, so the archive is complete.
        using var memory = new MemoryStream();
        using (var gzip = new GZipStream(memory, CompressionLevel.Fastest, leaveOpen: true))
        using (var tar = new TarWriter(gzip))
        {
            foreach (var (name, content) in files)
                tar.WriteEntry(new PaxTarEntry(TarEntryType.RegularFile, name) { DataStream = new MemoryStream(content) });
        }
        return memory.ToArray();
    }
}
