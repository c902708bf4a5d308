using System.IO;
using Serilog;
using Vallavan.Basis;

namespace Vallavan.FileSystem;

/// <summary>Opening a path with the program the system has for it (a row's "open" command).</summary>
public static class FilePathShell
{
    /// <summary>The file at the path, to be opened.</summary>
    public static FileInfo OpenFile(this FilePath path) => new FileInfo(path.Value);

    /// <summary>
    /// Opens the file with the system's program for it; false (and a logged warning) when it is
    /// missing or the system cannot open it.
    /// </summary>
    public static bool TryShellOpen(this FileInfo file)
    {
        try
        {
            if (!file.Exists && !Directory.Exists(file.FullName))
                return false;
            Shell.openResourceProcess(file.FullName)?.Dispose();
            return true;
        }
        catch (System.Exception e)
        {
            Log.Warning(e, "Could not open {path}", file.FullName);
            return false;
        }
    }
}
