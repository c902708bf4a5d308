/*
 * Finds, installs and removes a Discord RPC module in a Garry's Mod folder by copying files from
 * the app's Tools folder and deleting them again. Install puts two shared files in the game root
 * and one build-specific DLL in garrysmod/lua/bin. Installed and Uninstall locate that DLL through
 * the same ModulePath. Detect returns Win64 only when bin/win64/gmod.exe exists and null
 * otherwise; it never returns Win32.
 */
using System.IO;
using Torvalio.GameUtils.Core;
using Torvalio.GameUtils.Models;

namespace Torvalio.GameUtils.Services;

/// <summary>
/// Installs gmcl_discord_rpc into a Garry's Mod folder: three files copied in, nothing else.
/// </summary>
public static class DiscordRpc
{
    public static GameArch? Detect(string gamePath) =>
        File.Exists(Path.Combine(gamePath, "bin", "win64", "gmod.exe")) ? GameArch.Win64 : null;

    public static bool IsSupported(string gamePath) => GarrysMod.IsWindowsBuild(gamePath);

    /// <summary>
    /// Which build of the module is installed there, if any.
    /// </summary>
    public static GameArch? Installed(string gamePath)
    {
        // Win64 is checked first, so when both builds are present, Win64 is reported.
        if (File.Exists(ModulePath(gamePath, GameArch.Win64))) return GameArch.Win64;
        if (File.Exists(ModulePath(gamePath, GameArch.Win32))) return GameArch.Win32;
        return null;
    }

    public static void Install(string gamePath, GameArch arch)
    {
        string name = Name(arch);
        // The source folder is Tools/discord-rpc/win64 or Tools/discord-rpc/win32, chosen by Name.
        string tools = Path.Combine(AppPaths.Tools, "discord-rpc", name);
        string bin = Path.GetDirectoryName(ModulePath(gamePath, arch))!;
        // Creates garrysmod/lua/bin when the game has none yet.
        Directory.CreateDirectory(bin);

        (string, string)[] files =
        [
            (Path.Combine(tools, "discord-rpc.dll"), Path.Combine(gamePath, "discord-rpc.dll")),
            (Path.Combine(tools, "send-presence.exe"), Path.Combine(gamePath, "send-presence.exe")),
            (Path.Combine(tools, $"gmcl_discord_rpc_{name}.dll"), Path.Combine(bin, $"gmcl_discord_rpc_{name}.dll")),
        ];

        // Each source is checked just before it is copied. If a later file is missing, the
        // exception comes after earlier files were already copied over their destinations.
        foreach ((string source, string destination) in files)
        {
            if (!File.Exists(source))
                throw new FileNotFoundException($"{Path.GetFileName(source)} is missing from the app's Tools folder. Reinstall the app.", source);

            File.Copy(source, destination, overwrite: true);
            Log.Write($"Discord RPC: {source} -> {destination}");
        }
    }

    public static void Uninstall(string gamePath)
    {
        // Both builds' module paths are listed whichever one was installed. Only files that exist
        // are deleted, so a folder with nothing installed is left untouched.
        string[] candidates =
        [
            ModulePath(gamePath, GameArch.Win32),
            ModulePath(gamePath, GameArch.Win64),
            Path.Combine(gamePath, "discord-rpc.dll"),
            Path.Combine(gamePath, "send-presence.exe"),
        ];

        foreach (string path in candidates.Where(File.Exists))
        {
            File.Delete(path);
            Log.Write($"Discord RPC: removed {path}");
        }
    }

    /// <summary>
    /// Any value other than Win64 maps to "win32".
    /// </summary>
    private static string Name(GameArch arch) => arch == GameArch.Win64 ? "win64" : "win32";

    private static string ModulePath(string gamePath, GameArch arch) =>
        Path.Combine(gamePath, "garrysmod", "lua", "bin", "gmcl_discord_rpc_" + Name(arch) + ".dll");
}
