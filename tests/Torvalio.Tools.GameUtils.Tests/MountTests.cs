using Torvalio.Tools.GameUtils.js;
using Torvalio.Tools.GameUtils.models;

namespace Torvalio.Tools.GameUtils.Tests;

/// <summary>
/// The bridge's mount flow: GameMounter runs steamcmd (its stand-in, stubs/SteamCmd) through
/// SteamCMDConPTY, follows its output and writes the game's mount.cfg.
/// </summary>
public sealed class MountTests
{
    private readonly string game = Directory.CreateTempSubdirectory("gmod-").FullName;
    private readonly string mountCfg;

    public MountTests()
    {
        // The tool runs from its own folder, which holds steamcmd/ and conf/mount.cfg.
        Environment.CurrentDirectory = AppContext.BaseDirectory;
        mountCfg = Path.Combine(game, "garrysmod", "cfg", "mount.cfg");
        Directory.CreateDirectory(Path.GetDirectoryName(mountCfg));
    }

    private async Task<List<(int Percent, string Text)>> Mount(string name)
    {
        List<(int, string)> updates = new List<(int, string)>();
        GameMounter mounter = new GameMounter();
        mounter.StatusUpdated += (sender, percent, text) => { lock (updates) updates.Add((percent, text)); };
        Task install = Task.Run(() => mounter.StartInstall(game, MountsMap.Map[name]()));
        Assert.Same(install, await Task.WhenAny(install, Task.Delay(TimeSpan.FromMinutes(1))));
        await install;
        return updates;
    }

    [Fact]
    public async Task StartInstall_installs_with_steamcmd_and_adds_the_game_to_mount_cfg()
    {
        List<(int Percent, string Text)> updates = await Mount("css");

        // steamcmd was told where to install: the game's torvalio_mount folder (a Windows path).
        string installDir = $"{game}\\torvalio_mount\\torvalio_game_css";
        Assert.True(File.Exists(Path.Combine(installDir, "cstrike", "gameinfo.txt")));
        // Its output came through line by line and was read.
        Assert.Contains(updates, u => u.Text.StartsWith("Downloading. "));
        Assert.Contains((0, "Committing"), updates);
        Assert.Contains((100, "Install Successful!"), updates);
        Assert.Equal((100, "Steam has finished processing: Counter-Strike: Source (232330)"), updates[^1]);
        // With no mount.cfg in the game, the tool's template was filled in.
        string cfg = File.ReadAllText(mountCfg);
        Assert.StartsWith("\"mountcfg\"", cfg);
        Assert.Contains($"\"cstrike\"\t\"{installDir}\\cstrike\"", cfg.Replace("\\\\", "\\"));
    }

    [Fact]
    public async Task StartInstall_keeps_a_mount_the_game_already_has_and_backs_up_mount_cfg()
    {
        string before = "\"mountcfg\"\n{\n\t\"cstrike\"\t\"D:\\\\css\\\\cstrike\"\n\t\"tf\"\t\"D:\\\\tf2\\\\tf\"\n}\n";
        File.WriteAllText(mountCfg, before);

        await Mount("css");

        Assert.Equal(before, File.ReadAllText(mountCfg + ".bak"));
        string cfg = File.ReadAllText(mountCfg).Replace("\\\\", "\\");
        Assert.Contains("D:\\css\\cstrike", cfg);
        Assert.Contains("D:\\tf2\\tf", cfg);
        Assert.DoesNotContain("torvalio_mount", cfg);
    }

    [Fact]
    public void mountGames_refuses_an_unknown_game_and_has_nothing_to_do_without_names()
    {
        torvalio bridge = new torvalio();

        StandardResponse unknown = bridge.mountGames(new List<dynamic> { "css", "hl3" });
        StandardResponse nothing = bridge.mountGames(new List<dynamic> { null });

        Assert.Equal(100, unknown.Code);
        Assert.Equal("The specified game: hl3 cannot be found", unknown.Message);
        Assert.Equal(201, nothing.Code);
    }

    [Fact]
    public async Task mountGames_tells_the_page_when_a_mount_fails()
    {
        torvalio bridge = new torvalio();
        // Steam is not installed here, so there is no game folder and the mount cannot write its
        // mount.cfg.
        Assert.Null(bridge.getGamePath());

        Assert.Equal(200, bridge.mountGames(new List<dynamic> { "css" }).Code);

        DateTime until = DateTime.Now.AddMinutes(1);
        while (!Main.Scripts.Any(s => s.StartsWith("Events.OnMountProgress(0, \"Mount failed: ")) && DateTime.Now < until)
        {
            await Task.Delay(100);
        }
        Assert.Contains(Main.Scripts, s => s.StartsWith("Events.OnMountProgress(0, \"Mount failed: "));
        Assert.DoesNotContain("Events.OnAllMountsFinished();", Main.Scripts);
    }
}
