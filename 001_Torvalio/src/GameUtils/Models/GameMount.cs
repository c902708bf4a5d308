namespace Torvalio.GameUtils.Models;

// A game that can be mounted under Garry's Mod. Each is installed in its own folder inside the Garry's Mod
// folder.
public sealed record GameMount(string Id, int AppId, string Name, string InstallFolder, string GameDir)
{
    /// <summary>
    /// The install folder differs per game so two games never share a folder under torvalio_mount.
    /// </summary>
    public static readonly IReadOnlyList<GameMount> All =
    [
        new("css", 232330, "Counter-Strike: Source", "torvalio_game_css", "cstrike"),
        new("csgo", 740, "Counter-Strike: Global Offensive", "torvalio_game_csgo", "csgo"),
    ];

    // Where the game is installed, inside the Garry's Mod folder.
    public string InstallPath(string gamePath) => Path.Combine(gamePath, "torvalio_mount", InstallFolder);

    public string ContentPath(string gamePath) => Path.Combine(InstallPath(gamePath), GameDir);

    /// <summary>
    /// Installed means the game's content folder exists, not just its install folder.
    /// </summary>
    public bool IsInstalled(string gamePath) => Directory.Exists(ContentPath(gamePath));
}
