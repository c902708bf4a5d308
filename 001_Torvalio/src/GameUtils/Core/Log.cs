using System.IO;

namespace Torvalio.GameUtils.Core;

/// <summary>
/// The app's log: one line a call, appended to <see cref="AppPaths.LogFile"/>. The first line a run
/// writes moves the last run's log to <see cref="AppPaths.PreviousLogFile"/>.
/// </summary>
public static class Log
{
    private static readonly object Gate = new();
    private static bool _started;

    public static void Write(string message)
    {
        lock (Gate)
        {
            try
            {
                var file = AppPaths.LogFile;
                if (!_started)
                {
                    _started = true;
                    if (File.Exists(file))
                        File.Move(file, AppPaths.PreviousLogFile, overwrite: true);
                }

                File.AppendAllText(file, $"{DateTime.Now:yyyy-MM-dd HH:mm:ss.fff} {message}{Environment.NewLine}");
            }
            catch (Exception e) when (e is IOException or UnauthorizedAccessException)
            {
                // A log that can't be written never stops what it was telling of.
            }
        }
    }
}
