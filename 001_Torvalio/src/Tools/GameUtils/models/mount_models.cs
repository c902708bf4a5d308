/*
 * Describes the games that can be mounted and the SteamCMD state names shown during an install.
 */
using System;
using System.Collections.Generic;

namespace Torvalio.Tools.GameUtils.models
{
    public class GameMount
    {
        public int AppID;
        public string GameDir;
        public string Name = "No Game";
        public string InstallFolder = "unknown_game";

        public GameMount(int id, string name, string installdir, string gamedir)
        {
            this.AppID = id;
            this.Name = name;
            this.InstallFolder = installdir;
            this.GameDir = gamedir;
        }
    }

    /// <summary>
    /// Each Mounts object builds its own GameMount instances.
    /// </summary>
    public class Mounts
    {
        public GameMount css = new GameMount(232330, "Counter-Strike: Source", "torvalio_game_css", "cstrike");
        public GameMount csgo = new GameMount(740, "Counter-Strike: Global Offensive", "torvalio_game_csgo", "csgo");
    }

    public class MountsMap
    {
        /// <summary>
        /// Keys are short game codes. Each lookup builds a new GameMount, so a caller may change
        /// the one it gets without affecting later lookups.
        /// </summary>
        public static Dictionary<string, Func<GameMount>> Map = new Dictionary<string, Func<GameMount>>()
        {
            { "css", () => new Mounts().css },
            { "csgo", () => new Mounts().csgo }
        };
    }

    public class SteamCMD
    {
        /// <summary>
        /// The -1 entry is the fallback GameMounter uses for any code not listed here.
        /// </summary>
        public static Dictionary<int, string> StateDescription = new Dictionary<int, string>()
        {
            { -1, "Unknown State" },
            { 3, "Reconfiguring" },
            { 5, "Verifying Install" },
            { 61, "Downloading" },
            { 81, "Verifying" },
            { 101, "Committing" }
        };
    }
}
