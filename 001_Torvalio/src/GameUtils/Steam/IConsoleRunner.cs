namespace Torvalio.GameUtils.Steam;

/// <summary>
/// Runs a console program as something that behaves like a console: its output arrives and input
/// goes in (SteamCMD prompts, asks for a Steam Guard code, and keeps logging in place). Windows does
/// it through a pseudo console, other systems through a Unix terminal.
/// </summary>
public interface IConsoleRunner : IDisposable
{
    /// <summary>Raised with what the console has printed.</summary>
    event Action<string> Output;

    /// <summary>Starts the program and waits for it to exit. Cancelling ends it.</summary>
    Task<int> RunAsync(string exe, string arguments, string workingDirectory, CancellationToken cancel = default);

    /// <summary>Which runner to use on this computer.</summary>
    public static IConsoleRunner Create()
    {
        // Chosen once per call from the current OS; every non-Windows system gets the Unix
        // terminal runner.
        return OperatingSystem.IsWindows() ? new PseudoConsole() : new UnixConsole();
    }
}
