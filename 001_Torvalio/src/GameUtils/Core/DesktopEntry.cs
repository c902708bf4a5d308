using System.IO;
using Torvalio.SoftwareUpdates;

namespace Torvalio.GameUtils.Core;

/// <summary>
/// The app's entry in the Linux desktop's app menu, for when it runs as an AppImage: a .desktop
/// file in the user's applications folder that starts the AppImage where it is.
/// </summary>
public static class DesktopEntry
{
    private const string Id = "torvalio-game-utilities";

    /// <summary>The AppImage the app runs from, or null when it doesn't run from one.</summary>
    public static string? AppImage => UpdateInstaller.CurrentAppImage;

    /// <summary>$XDG_DATA_HOME/applications (~/.local/share/applications), where the desktop looks for the user's own entries.</summary>
    private static string EntryFile => Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData,
        Environment.SpecialFolderOption.DoNotVerify), "applications", Id + ".desktop");

    /// <summary>Left in the data folder when the offer is turned down, so it isn't made again.</summary>
    private static string DeclinedFile => Path.Combine(AppPaths.Data, "menu-entry-declined");

    public static bool IsInstalled => File.Exists(EntryFile);

    /// <summary>Whether to offer the entry: running from an AppImage that has none, and not turned down before.</summary>
    public static bool ShouldOffer => AppImage is not null && !IsInstalled && !File.Exists(DeclinedFile);

    /// <summary>Points an existing entry at the AppImage again when it has been moved or renamed.</summary>
    public static void Refresh()
    {
        if (AppImage is not { } appImage || !IsInstalled) return;
        try
        {
            if (!File.ReadAllText(EntryFile).Contains(Exec(appImage), StringComparison.Ordinal))
            {
                Log.Write($"The app menu entry pointed elsewhere; now at {appImage}");
                Write(appImage);
            }
        }
        catch (Exception e) when (e is IOException or UnauthorizedAccessException)
        {
            Log.Write($"Couldn't update the app menu entry: {e.Message}");
        }
    }

    /// <summary>Adds the entry. Throws IOException or UnauthorizedAccessException when it can't be written.</summary>
    public static void Install()
    {
        var appImage = AppImage ?? throw new InvalidOperationException("Only an AppImage gets an app menu entry.");
        Write(appImage);
        Log.Write($"Added the app menu entry {EntryFile}");
    }

    public static void Decline()
    {
        try
        {
            File.WriteAllText(DeclinedFile, "");
        }
        catch (Exception e) when (e is IOException or UnauthorizedAccessException)
        {
            Log.Write($"Couldn't record that the app menu entry was declined: {e.Message}");
        }
    }

    public static void Remove()
    {
        File.Delete(EntryFile);
        Log.Write($"Removed the app menu entry {EntryFile}");
    }

    private static void Write(string appImage)
    {
        Directory.CreateDirectory(Path.GetDirectoryName(EntryFile)!);
        File.WriteAllText(EntryFile, string.Join('\n',
            "[Desktop Entry]",
            "Type=Application",
            "Name=Torvalio Game Utilities",
            "Comment=Tools to get Garry's Mod ready for Torvalio's servers",
            Exec(appImage),
            "Terminal=false",
            "Categories=Game;Utility;",
            ""));
    }

    /// <summary>The Exec line: the path quoted, with the characters a desktop entry escapes inside quotes escaped.</summary>
    private static string Exec(string appImage) =>
        "Exec=\"" + appImage.Replace("\\", "\\\\").Replace("\"", "\\\"").Replace("`", "\\`").Replace("$", "\\$") + "\" %U";
}
