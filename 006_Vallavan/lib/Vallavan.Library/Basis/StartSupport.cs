using System;
using System.IO;
using System.Reflection;
using System.Threading.Tasks;
using Microsoft.FSharp.Control;
using Microsoft.FSharp.Core;

namespace Vallavan.Basis;

/// <summary>
/// The environment variables the app reads at start: PRISM_AL_DELETE_TEMP_GRAPH_FILES (set to 0 or
/// false, what graph services leave in their temporary folder is kept), VALLAVAN_METADATA (free
/// text logged with the environment, such as a test run's name) and VALLAVAN_SEND_TELEMETRY (0 or
/// false: no telemetry is sent).
/// </summary>
public static class EnvironmentVariables
{
    static bool isOff(string name) =>
        Environment.GetEnvironmentVariable(name) is { } value
        && (value == "0" || value.Equals("false", StringComparison.OrdinalIgnoreCase));

    public static bool DeleteTempGraphServerFiles => !isOff("PRISM_AL_DELETE_TEMP_GRAPH_FILES");

    public static string Metadata => Environment.GetEnvironmentVariable("VALLAVAN_METADATA");

    /// <summary>False when VALLAVAN_SEND_TELEMETRY is 0 or false: then no telemetry is sent, whatever the settings allow.</summary>
    public static bool SendTelemetry => !isOff("VALLAVAN_SEND_TELEMETRY");
}

/// <summary>Where the exceptions of tasks started for the user interface are reported (the app sets it at start).</summary>
public static class UiTask
{
    public static Action<Exception> ReportException { get; set; }
}

/// <summary>The product's version as it is shown and reported (the informational version of the build).</summary>
public static class FSharpCore
{
    public static string informationalVersion =>
        typeof(FSharpCore).Assembly.GetCustomAttribute<AssemblyInformationalVersionAttribute>()?.InformationalVersion ?? "";
}

public static class IOExtensions
{
    /// <summary>A new file at the path (an existing one is replaced), open for writing.</summary>
    public static Stream createWriteStream(string path) => new FileStream(path, FileMode.Create, FileAccess.Write, FileShare.Read);

    /// <summary>
    /// Deletes a directory (with its contents when recursive), trying again up to retries times,
    /// delay apart (none: at once), while files in it are still held; a directory that is not
    /// there is done. The last failure is thrown.
    /// </summary>
    public static FSharpAsync<Unit> DeleteDirectoryAsync(string path, bool recursive, uint retries, FSharpOption<TimeSpan> delay, FSharpOption<System.Threading.CancellationToken> cancellationToken)
    {
        var token = cancellationToken == null ? System.Threading.CancellationToken.None : cancellationToken.Value;
        async Task<Unit> run()
        {
            for (uint attempt = 0; ; attempt++)
            {
                try
                {
                    if (Directory.Exists(path))
                        Directory.Delete(path, recursive);
                    return null;
                }
                catch (Exception ex) when (attempt + 1 < retries && (ex is IOException || ex is UnauthorizedAccessException))
                {
                    if (delay != null)
                        await Task.Delay(delay.Value, token);
                }
            }
        }
        return FSharpAsync.AwaitTask(run());
    }
}
