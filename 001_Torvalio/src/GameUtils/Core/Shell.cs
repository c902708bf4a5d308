using System.ComponentModel;
using System.Diagnostics;

namespace Torvalio.GameUtils.Core;

/// <summary>Hands addresses, files and folders to the desktop: the browser, Steam, the file manager.</summary>
public static class Shell
{
    /// <summary>Opens a web address, a steam:// link, a file or a folder with what the desktop uses for it.</summary>
    public static void Open(string target)
    {
        Log.Write($"Opening {target}");
        Start(OperatingSystem.IsWindows()
            ? new ProcessStartInfo(target) { UseShellExecute = true }
            : new ProcessStartInfo(OperatingSystem.IsMacOS() ? "open" : "xdg-open") { ArgumentList = { target } });
    }

    /// <summary>Shows a file in its folder, selected where the file manager can.</summary>
    public static void Reveal(string path)
    {
        Log.Write($"Showing {path}");
        if (OperatingSystem.IsWindows())
            Start(new ProcessStartInfo("explorer.exe", $"/select,\"{path}\"") { UseShellExecute = true });
        else if (OperatingSystem.IsMacOS())
            Start(new ProcessStartInfo("open") { ArgumentList = { "-R", path } });
        else
            Start(new ProcessStartInfo("xdg-open") { ArgumentList = { Path.GetDirectoryName(path) ?? path } });
    }

    private static void Start(ProcessStartInfo start)
    {
        try
        {
            // Nothing waits for the program; the handle is released at once.
            Process.Start(start)?.Dispose();
        }
        catch (Exception e) when (e is Win32Exception or InvalidOperationException)
        {
            // No desktop to hand it to: the click does nothing, and the log says why.
            Log.Write($"Couldn't open it: {e.Message}");
        }
    }
}
