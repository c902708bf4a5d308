using System;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Text;
using System.Text.Json;
using System.Text.Json.Serialization;
using System.Threading.Tasks;
using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Core;
using Serilog;
using Vallavan.Basis;
using Vallavan.Workspace;

namespace Vallavan.Prism;

/// <summary>
/// Runs an optional post-mirror-update hook as a fire-and-forget side effect of a mirror update.
///
/// Fire-and-forget contract: the hook is launched from a task that is never awaited. Launch
/// failures, non-zero exits and timeouts are logged and swallowed, and the hook NEVER changes
/// the success of the update.
/// </summary>
public static partial class MirrorHookRunner
{
    /// <summary>
    /// The script extension decides the executor: .ps1 runs Windows PowerShell, .bat/.cmd run cmd,
    /// .sh runs sh, and anything else is executed directly.
    /// </summary>
    public static Tuple<string, string> resolveExecutor(FSharpFunc<Unit, string> lookUpPowerShell, string hookPath)
    {
        // Lowercased so the extension match ignores case, e.g. ".PS1" and ".Sh" choose the same
        // executor as ".ps1" and ".sh".
        string ext = Path.GetExtension(hookPath).ToLowerInvariant();
        if (ext == ".ps1")
        {
            string ps = lookUpPowerShell.Invoke(null);
            return new Tuple<string, string>(
                $"-NoProfile -NonInteractive -File \"{hookPath}\"", ps);
        }
        else if (ext == ".bat" || ext == ".cmd")
        {
            // Item1 is the argument string and Item2 the program to start; the hook path is quoted
            // in every branch so paths with spaces still work.
            return new Tuple<string, string>($"/c \"{hookPath}\"", "cmd");
        }
        else if (ext == ".sh")
        {
            return new Tuple<string, string>($"\"{hookPath}\"", "sh");
        }
        else
        {
            // Any other extension is started as the executable itself with no arguments, so it has
            // to be directly runnable on the platform.
            return new Tuple<string, string>("", hookPath);
        }
    }

    /// <summary>
    /// The Windows PowerShell (5.0 or later) executable, located once; a bare "powershell"
    /// when none is found.
    /// </summary>
    internal static Lazy<string> powerShellPath { get; } = new Lazy<string>(() =>
    {
        FSharpOption<PowerShellLocator.PowerShellInfo> info = PowerShellLocator.find(new Version(5, 0));
        // A null option means none at 5.0 or later was found, so the fallback below leaves the
        // lookup to the search path.
        FSharpOption<string> path = info == null ? null : FSharpOption<string>.Some(info.Value.Path);
        return path == null ? "powershell" : path.Value;
    });

    /// <summary>Plain-text summary - kind first line, then ONE line per change, '+'/'~'/'-'.</summary>
    internal static string buildPlainText(MirrorUpdateSummary summary)
    {
        StringBuilder sb = new StringBuilder();
        sb.AppendLine(summary.Kind.IsIncremental ? "Incremental" : "Full");
        FSharpList<string> added = summary.Added;
        // An F# empty list is a node whose TailOrNull is null, so this loop stops before reading
        // the empty end node's HeadOrDefault.
        while (added.TailOrNull != null)
        {
            sb.AppendLine("+ " + added.HeadOrDefault);
            added = added.TailOrNull;
        }
        // Sections are always written in added, changed, deleted order, so a line's prefix rather
        // than its position marks its kind.
        FSharpList<string> changed = summary.Changed;
        while (changed.TailOrNull != null)
        {
            sb.AppendLine("~ " + changed.HeadOrDefault);
            changed = changed.TailOrNull;
        }
        FSharpList<string> deleted = summary.Deleted;
        while (deleted.TailOrNull != null)
        {
            sb.AppendLine("- " + deleted.HeadOrDefault);
            deleted = deleted.TailOrNull;
        }
        return sb.ToString();
    }

    /// <summary>
    /// JSON summary of the update - System.Text.Json, indented, with the F# lists of
    /// added, changed and deleted paths.
    /// </summary>
    internal static string buildJson(Mirror mirror, string rootPath, MirrorUpdateSummary summary)
    {
        // Round-trip "o" format in UTC, taken when the hook fires rather than when the update
        // finished.
        string timestamp = DateTimeOffset.UtcNow.ToString("o");
        var content = new
        {
            name = mirror.DisplayName,
            guid = mirror.Guid.ToString(),
            rootPath = rootPath,
            dbServer = mirror.DbServer,
            dbName = mirror.DbName,
            kind = summary.Kind.IsIncremental ? "Incremental" : "Full",
            timestamp = timestamp,
            added = summary.Added,
            changed = summary.Changed,
            deleted = summary.Deleted
        };
        // Indented output only makes the hook's stdin easier to read and does not change the data.
        JsonSerializerOptions opts = new JsonSerializerOptions();
        opts.WriteIndented = true;
        return JsonSerializer.Serialize(content, opts);
    }

    /// <summary>
    /// One detached attempt per call: the hook path check, the wrote-object-files gate (an
    /// update that wrote no object files must not fire the hook), then a detached launch.
    /// </summary>
    /// <param name="inputMode">dictates whether to pass the update summary into the spawned process's stdin stream (plaintext vs. JSON), the latter being verbose.</param>
    /// <param name="rootPath">The mirror's root directory.</param>
    /// <param name="summary">File paths added, changed, or deleted with respect to the input directory root.</param>
    public static void runWithTimeout(string hookPath, MirrorHookInputMode inputMode, Mirror mirror,
        string rootPath, MirrorUpdateSummary summary, ILogger logger, TimeSpan timeout)
    {
        // A blank or missing hook path returns silently with no log, so an unset hook costs
        // nothing.
        if (string.IsNullOrWhiteSpace(hookPath) || !File.Exists(hookPath)) return;
        if (!wroteObjectFiles(summary))
        {
            logger.Debug("Mirror post-update hook skipped for mirror '{MirrorName}': the update wrote no object files", mirror.DisplayName);
            return;
        }
        // The trailing null fills the Unit parameter to pick the internal overload, which skips
        // the checks above.
        runWithTimeout(hookPath, inputMode, mirror, rootPath, summary, logger, timeout,
            null);
    }

    /// <summary>
    /// The detached attempt proper: the hook content is only built when stdin is not None;
    /// a detached Task.Run then feeds the content (if any) into the child's stdin, waits with
    /// the timeout, logs the stderr tail of a non-zero exit, and kills an overdue process.
    /// </summary>
    internal static void runWithTimeout(string hookPath, MirrorHookInputMode inputMode, Mirror mirror,
   string rootPath, MirrorUpdateSummary summary, ILogger logger, TimeSpan timeout, Unit unitVar)
    {
        FSharpOption<string> stdinContent;
        // With no input mode the content stays null, and stdin is then closed empty so a hook that
        // reads it sees end of input instead of waiting.
        if (inputMode.IsNoInput)
            stdinContent = null;
        else if (inputMode.IsPlainText)
            stdinContent = FSharpOption<string>.Some(buildPlainText(summary));
        else  /* InputMode.JsonSummary */
            stdinContent = FSharpOption<string>.Some(buildJson(mirror, rootPath, summary));

        ProcessStartInfo psi = new ProcessStartInfo();
        psi.UseShellExecute = false;
        psi.CreateNoWindow = true;
        psi.RedirectStandardInput = true;
        psi.RedirectStandardOutput = true;
        psi.RedirectStandardError = true;
        // Counts use invariant culture so hooks parse the same digits on every machine locale.
        psi.EnvironmentVariables["PRISM_MIRROR_DIR"] = rootPath;
        psi.EnvironmentVariables["PRISM_MIRROR_OBJECTS_DIR"] = Path.Combine(rootPath, "objects");
        psi.EnvironmentVariables["PRISM_MIRROR_NAME"] = mirror.DisplayName;
        psi.EnvironmentVariables["PRISM_MIRROR_GUID"] = mirror.Guid.ToString();
        psi.EnvironmentVariables["PRISM_MIRROR_DB_SERVER"] = mirror.DbServer;
        psi.EnvironmentVariables["PRISM_MIRROR_DB_NAME"] = mirror.DbName;
        psi.EnvironmentVariables["PRISM_UPDATE_KIND"] = summary.Kind.IsIncremental ? "Incremental" : "Full";
        psi.EnvironmentVariables["PRISM_ADDED_COUNT"] = summary.Added.Length.ToString(CultureInfo.InvariantCulture);
        psi.EnvironmentVariables["PRISM_CHANGED_COUNT"] = summary.Changed.Length.ToString(CultureInfo.InvariantCulture);
        psi.EnvironmentVariables["PRISM_DELETED_COUNT"] = summary.Deleted.Length.ToString(CultureInfo.InvariantCulture);

        // This task is never awaited, so this method returns before the hook starts and the
        // update's result is never affected by it.
        Task task = Task.Run(() =>
        {
            try
            {
                // The executor is resolved inside the task, so the first PowerShell lookup does
                // not run on the caller's thread.
                Tuple<string, string> executor = resolveExecutor(
                    FSharpFunc<Unit, string>.FromConverter(_ => powerShellPath.Value), hookPath);
                psi.Arguments = executor.Item1;
                psi.FileName = executor.Item2;
                Process? p = Process.Start(psi);
                if (p == null) { logger.Debug("Mirror post-update hook did not start: '{HookPath}'", hookPath); return; }
                // Drain stderr and stdout on their own tasks so a chatty hook filling either pipe
                // buffer cannot block until the timeout.
                Task<string> errorTask = p.StandardError.ReadToEndAsync();
                _ = p.StandardOutput.ReadToEndAsync();
                if (stdinContent != null)
                {
                    // Written on its own task so a hook that does not read stdin cannot hold off
                    // the timeout wait. Disposing the writer closes stdin, which signals end of
                    // input to the hook.
                    _ = Task.Run(() =>
                    {
                        try
                        {
                            using (StreamWriter input = p.StandardInput)
                                input.Write(stdinContent.Value);
                        }
                        catch (Exception ex) { logger.Debug(ex, "Mirror post-update hook stdin write failed for mirror '{MirrorName}'", mirror.DisplayName); }
                    });
                }
                else p.StandardInput.Close();
                // Nobody awaits these detached tasks, so every failure is caught and logged here.
                Task output = Task.Run(() =>
                {
                    try
                    {
                        // A timeout above about 24.8 days overflows the int cast.
                        if (p.WaitForExit((int)timeout.TotalMilliseconds))
                        {
                            if (p.ExitCode != 0)
                                logger.Warning("Mirror post-update hook exited with code {ExitCode}: {HookPath}, stderr '{StdErr}'",
                                    p.ExitCode, hookPath, errorTail(errorTask));
                        }
                        else
                        {
                            // Kill(true) also stops child processes the wrapping shell started,
                            // not only cmd, sh or PowerShell itself.
                            try { p.Kill(true); } catch { /* already exiting */ }
                            logger.Warning("Mirror post-update hook exceeded {TimeoutSeconds}s and was killed for mirror '{MirrorName}'", timeout.TotalSeconds, mirror.DisplayName);
                        }
                    }
                    catch (Exception ex) { logger.Debug(ex, "Mirror post-update hook failed for mirror '{MirrorName}'", mirror.DisplayName); }
                });
            }
            catch (Exception ex) { logger.Debug(ex, "Mirror post-update hook failed for mirror '{MirrorName}'", mirror.DisplayName); }
        });
    }

    public static TimeSpan defaultTimeout { get; } = TimeSpan.FromSeconds(30);

    /// <summary>
    /// The stderr detail the non-zero-exit warning carries: whitespace trimmed and the last
    /// 2000 chars kept ("..."-prefixed when cut). Waits at most 5 seconds for the output and
    /// returns an empty string when it does not complete in time.
    /// </summary>
    internal static string errorTail(Task<string> errorOutput)
    {
        // The 5 second wait lets a grandchild that still holds stderr open after exit delay the
        // warning only briefly.
        if (errorOutput.Wait(TimeSpan.FromSeconds(5)))
        {
            string trimmed = errorOutput.Result.Trim();
            // Example: 2500 trimmed chars give "..." plus the last 2000, 2003 chars in all.
            return trimmed.Length <= 2000 ? trimmed : "..." + trimmed.Substring(trimmed.Length - 2000);
        }
        else return "";
    }
}
