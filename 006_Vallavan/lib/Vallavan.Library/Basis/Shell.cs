using System.Diagnostics;
using System.IO;
using Microsoft.FSharp.Control;
using Microsoft.FSharp.Core;
using Serilog;

namespace Vallavan.Basis;

/// <summary>What the operating system's shell does for the application: open files and folders.</summary>
public static class Shell
{
    /// <summary>Opens the file, folder or address with the program the system has for it.</summary>
    public static Process openResourceProcess(string resource) =>
        Process.Start(new ProcessStartInfo(resource) { UseShellExecute = true });

    /// <summary>Opens the text file in the system's text editor; waits for the editor to close when asked to.</summary>
    public static void openTextFile(string path, bool wait)
    {
        using var process = openResourceProcess(path);
        if (wait)
            process?.WaitForExit();
    }

    /// <summary>Writes the text to a new temporary .txt file and opens it.</summary>
    public static void openTemporaryTextFile(string text)
    {
        var path = Path.Combine(Path.GetTempPath(), "Prism-" + Guid.NewGuid().ToString("N") + ".txt");
        File.WriteAllText(path, text);
        openTextFile(path, false);
    }

    public static FSharpAsync<Unit> openTemporaryTextFileAsync(string text) =>
        ExtraTopLevelOperators.DefaultAsyncBuilder.Delay(FuncConvert.FromFunc<Unit, FSharpAsync<Unit>>(_ =>
            FSharpAsync.AwaitTask(Task.Run(() => openTemporaryTextFile(text)))));

    public static FSharpAsync<Unit> OpenTemporaryTextFileAsync(string text) => openTemporaryTextFileAsync(text);

    /// <summary>Shows the file or folder in the file explorer, selected.</summary>
    public static void revealInFileExplorer(string path)
    {
        if (OperatingSystem.IsWindows())
            Process.Start(new ProcessStartInfo("explorer.exe", "/select,\"" + path + "\"") { UseShellExecute = true })?.Dispose();
        else
            openResourceProcess(Directory.Exists(path) ? path : Path.GetDirectoryName(path) ?? path)?.Dispose();
    }

    public static void RevealInFileExplorer(string path) => revealInFileExplorer(path);

    /// <summary>
    /// The path itself when nothing is there yet, else the first of "name (2).ext", "name (3).ext", ...
    /// that is free.
    /// </summary>
    public static string generateUniqueFileName(string path)
    {
        if (!File.Exists(path) && !Directory.Exists(path))
            return path;
        var directory = Path.GetDirectoryName(path) ?? "";
        var name = Path.GetFileNameWithoutExtension(path);
        var extension = Path.GetExtension(path);
        for (int i = 2; ; i++)
        {
            var candidate = Path.Combine(directory, $"{name} ({i}){extension}");
            if (!File.Exists(candidate) && !Directory.Exists(candidate))
                return candidate;
        }
    }

    public static string GenerateUniqueFileName(string path) => generateUniqueFileName(path);
}

/// <summary>Logging an error with its exception, as the F# code calls it on a logger.</summary>
public static class LoggerErrorExtensions
{
    public static void LogError(ILogger logger, Exception exception, string messageTemplate, object[] propertyValues) =>
        logger.Error(exception, messageTemplate, propertyValues);

    public static void Error(ILogger logger, Exception exception, string messageTemplate, object[] propertyValues) =>
        LogError(logger, exception, messageTemplate, propertyValues);

    public static void error(ILogger logger, Exception exception, string messageTemplate, object[] propertyValues) =>
        LogError(logger, exception, messageTemplate, propertyValues);
}

/// <summary>The same error logging, called as extensions of the logger.</summary>
public static class ILoggerExtensions
{
    public static void LogException(this ILogger logger, Exception exception, string messageTemplate, object[] propertyValues) =>
        logger.Error(exception, messageTemplate, propertyValues);

    /// <summary>An exception nothing handled (unobserved tasks, background threads, UI tasks): logged as an error with its message.</summary>
    public static void Unexpected(this ILogger logger, Exception exception, string message) =>
        logger.Error(exception, "Unexpected: " + message);
}
