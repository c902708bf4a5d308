using System.IO;

namespace Torvalio.GameUtils.Core;

/// <summary>
/// Where the app's own files are: the folder it runs from, and the per-user folder it keeps its log
/// and downloads in.
/// </summary>
public static class AppPaths
{
    /// <summary>The folder the app runs from.</summary>
    public static string AppDir => AppContext.BaseDirectory;

    /// <summary>
    /// The per-user data folder: %LOCALAPPDATA%\Torvalio\GameUtilities on Windows,
    /// $XDG_DATA_HOME/Torvalio/GameUtilities (~/.local/share) elsewhere. Read each time, and created
    /// when first asked for.
    /// </summary>
    public static string Data
    {
        get
        {
            var data = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData,
                Environment.SpecialFolderOption.DoNotVerify), "Torvalio", "GameUtilities");
            Directory.CreateDirectory(data);
            return data;
        }
    }

    /// <summary>This run's log.</summary>
    public static string LogFile => Path.Combine(Data, "log.txt");

    /// <summary>The run before's log, kept when a new run starts its own.</summary>
    public static string PreviousLogFile => Path.Combine(Data, "log.previous.txt");

    /// <summary>The files the app ships to copy into the game (the Discord RPC module, a mount.cfg template).</summary>
    public static string Tools => Path.Combine(AppDir, "Tools");
}
