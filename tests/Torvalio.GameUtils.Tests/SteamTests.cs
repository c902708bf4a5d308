/*
 * Checks Steam discovery and game mounting against the made-up Steam install from the Sandbox
 * base. SteamLocator is refreshed and then queried for the Steam, game and workshop paths.
 * GameMounter runs steamcmd to install mounts and writes mount.cfg, which MountConfig.Check reads
 * back as entries, each with a state and, where it applies, the GameMount that added it. The mount
 * tests start the local server first, and the repair test depends on an earlier MountAsync call
 * having installed the game.
 */
using Torvalio.GameUtils.Core;
using Torvalio.GameUtils.Models;
using Torvalio.GameUtils.Services;
using Torvalio.GameUtils.Steam;

namespace Torvalio.GameUtils.Tests;

public sealed class SteamTests : Sandbox
{
    [Fact]
    public void SteamLocator_finds_the_game_and_its_workshop_in_a_second_library()
    {
        // The made-up game lives in a second library under Home/Games/SteamLibrary, while Steam
        // itself is at Home/.steam/steam.
        var game = MadeUpSteam();

        var steam = new SteamLocator();
        steam.Refresh();

        Assert.Equal(Path.Combine(Home, ".steam", "steam"), steam.SteamPath);
        Assert.Equal(game, steam.GamePath);
        // The workshop content is found in the game's own library, under the id 4000.
        Assert.Equal(Path.Combine(Home, "Games", "SteamLibrary", "steamapps", "workshop", "content", "4000"), steam.WorkshopPath);
        Assert.True(steam.IsGameInstalled);
    }

    [Fact]
    public void SteamLocator_without_the_game_finds_Steam_only_and_without_Steam_nothing()
    {
        // The same locator is refreshed before and after MadeUpSteam, so each Refresh has to pick
        // up changes made in between.
        var steam = new SteamLocator();
        steam.Refresh();
        Assert.False(steam.IsSteamInstalled);

        MadeUpSteam(withGame: false);
        steam.Refresh();

        Assert.True(steam.IsSteamInstalled);
        Assert.False(steam.IsGameInstalled);
        Assert.Null(steam.GamePath);
        Assert.Null(steam.WorkshopPath);
    }

    [Fact]
    public async Task GameMounter_installs_two_games_with_steamcmd_and_mounts_them()
    {
        await StartServerAsync();
        var game = MadeUpSteam();
        // An entry of the user's own, with a Windows path, stays as it was.
        File.WriteAllText(MountConfig.FilePath(game), "\"mountcfg\"\n{\n\t\"hl2\"\t\"C:\\Games\\Half-Life 2\\hl2\"\n}\n");
        // App id 99 cannot be installed. The results show its failure, with "No subscription" in
        // the message, while the other two mounts still succeed.
        var unknown = new GameMount("none", 99, "No such game", "torvalio_game_none", "none");
        var progress = new Reports<MountProgress>();

        // One result comes back per mount, in the order given: both GameMount.All games first,
        // then the unknown one.
        var results = await new GameMounter().MountAsync(game, [.. GameMount.All, unknown], repair: false, progress, CancellationToken.None);

        Assert.Equal([true, true, false], results.Select(r => r.Succeeded));
        Assert.Contains("No subscription", results[2].Message);
        Assert.All(GameMount.All, g => Assert.True(g.IsInstalled(game)));
        var entries = MountConfig.Check(game)!;
        // The user's hl2 entry comes first, still Missing, followed by the two added mounts in
        // GameMount.All order, each Ok at its ContentPath.
        Assert.Equal(
            [("hl2", @"C:\Games\Half-Life 2\hl2", MountState.Missing), ("cstrike", GameMount.All[0].ContentPath(game), MountState.Ok),
             ("csgo", GameMount.All[1].ContentPath(game), MountState.Ok)],
            entries.Select(e => (e.Key, e.Path, e.State)));
        // Ours links the cstrike entry back to the GameMount that added it.
        Assert.Equal(GameMount.All[0], entries[1].Ours);
        // steamcmd's download progress came through, game by game.
        Assert.Contains(progress.All, p => p.GameNumber == 2 && p.Percent is > 0 and < 100);
        Assert.Contains(progress.All, p => p.GameNumber == 1 && p.Percent == 100 && p.Status == "Installed and mounted.");
        // steamcmd leaves console_log.txt in SteamCmd.LogFolder.
        Assert.True(File.Exists(Path.Combine(SteamCmd.LogFolder, "console_log.txt")));
    }

    [Fact]
    public async Task GameMounter_repairs_an_install_steamcmd_recorded_by_checking_its_files()
    {
        await StartServerAsync();
        var game = MadeUpSteam();
        var css = GameMount.All[0];
        // A first run without repair installs the game, so the second run has a recorded install
        // to check.
        await new GameMounter().MountAsync(game, [css], repair: false, new Reports<MountProgress>(), CancellationToken.None);
        var progress = new Reports<MountProgress>();

        var results = await new GameMounter().MountAsync(game, [css], repair: true, progress, CancellationToken.None);

        Assert.True(results.Single().Succeeded);
        Assert.Contains(progress.All, p => p.Status.StartsWith("Verifying install"));
    }

    [Fact]
    public void MountConfig_checks_each_entry_and_removes_the_missing_ones()
    {
        var game = MadeUpSteam();
        // Check returns null while the game has no mount.cfg.
        Assert.Null(MountConfig.Check(game));
        // Three cases are set up. The css folder holds a gameinfo.txt, the empty folder has
        // nothing, and the hl2 path does not exist.
        var css = Path.Combine(game, "torvalio_mount", "torvalio_game_css", "cstrike");
        Directory.CreateDirectory(css);
        File.WriteAllText(Path.Combine(css, "gameinfo.txt"), "");
        Directory.CreateDirectory(Path.Combine(game, "empty"));
        File.WriteAllText(MountConfig.FilePath(game), $$"""
            "mountcfg"
            {
            	"cstrike"	"{{css}}"
            	"ep2"	"empty"
            	"hl2"	"C:\Games\Half-Life 2\hl2"
            }
            """);

        var entries = MountConfig.Check(game)!;

        // Missing first, then empty, then working; a relative path is read against the game folder.
        Assert.Equal([("hl2", MountState.Missing), ("ep2", MountState.Empty), ("cstrike", MountState.Ok)],
            entries.Select(e => (e.Key, e.State)));
        Assert.Equal(@"C:\Games\Half-Life 2\hl2", entries[0].Path);
        Assert.Equal(GameMount.All[0], entries[2].Ours);

        // The key is given in upper case yet removes hl2, and the file as it was before the change
        // is kept as mount.cfg.bak.
        MountConfig.Remove(game, ["HL2"]);

        Assert.Equal(["ep2", "cstrike"], MountConfig.Check(game)!.Select(e => e.Key));
        Assert.Contains(@"C:\Games\Half-Life 2\hl2", File.ReadAllText(MountConfig.FilePath(game) + ".bak"));
    }
}
