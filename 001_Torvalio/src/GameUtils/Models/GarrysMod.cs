using System.Diagnostics;

namespace Torvalio.GameUtils.Models;

// Garry's Mod, and the facts the rest of the app needs about it. Nothing here moves a file.
public static class GarrysMod
{
    public const int AppId = 4000;
    public const string Name = "Garry's Mod";

    /// <summary>
    /// On Windows this is always true; elsewhere either Windows executable marks a Proton install.
    /// </summary>
    public static bool IsWindowsBuild(string gamePath) =>
        OperatingSystem.IsWindows() ||
        File.Exists(Path.Combine(gamePath, "hl2.exe")) ||
        File.Exists(Path.Combine(gamePath, "bin", "win64", "gmod.exe"));

    // Whether the 64-bit build is there, looked for where the installed build's platform keeps it.
    public static bool Is64BitBranch(string gamePath)
    {
        // A Proton install keeps the 64-bit build in bin/win64 even on Linux, so the check follows
        // the build, not the system.
        return IsWindowsBuild(gamePath)
            ? File.Exists(Path.Combine(gamePath, "bin", "win64", "gmod.exe"))
            : Directory.Exists(Path.Combine(gamePath, "bin", "linux64"));
    }

    public static bool IsRunningNatively()
    {
        // The Linux build names its process gmod.
        if (OperatingSystem.IsWindows()) return false;
        // Only the count is needed, so each process handle is released at once.
        var processes = Process.GetProcessesByName("gmod");
        foreach (var p in processes) p.Dispose();
        return processes.Length > 0;
    }
}
