using System.IO;
using System.Text.Json;
using Torvalio.SoftwareUpdates;

namespace Torvalio.GameUtils.Core;

/// <summary>
/// The app's own updates: checks for a newer release in the background, downloads the one found,
/// and starts its installer. What happened to the last install shows at the next start.
/// </summary>
public sealed class AppUpdater(SoftwareUpdateClient client, UpdateDownloader downloader)
{
    /// <summary>How often the background checks look again while the app stays open.</summary>
    private static readonly TimeSpan CheckInterval = TimeSpan.FromHours(6);

    private readonly UpdateJournal _journal = new(Path.Combine(AppPaths.Data, "update.json"));

    /// <summary>Where downloaded installers are kept until they have run.</summary>
    private static string DownloadFolder => Path.Combine(AppPaths.Data, "updates");

    /// <summary>Raised when a check starts or ends and when the outcome is dismissed; may come from any thread.</summary>
    public event Action? Changed;

    /// <summary>Whether this copy can install an update: on Windows, or run from an AppImage.</summary>
    public bool IsSupported => UpdateInstaller.CanInstall;

    public bool Checking { get; private set; }

    /// <summary>Why the last check couldn't be made, or null when it was.</summary>
    public string? Error { get; private set; }

    /// <summary>The last check's answer, or null before the first one.</summary>
    public UpdateCheck? Last { get; private set; }

    /// <summary>How the update started by the previous run went, until it is dismissed.</summary>
    public UpdateOutcome? Outcome { get; private set; }

    /// <summary>Reads what became of the update the previous run started, and clears its leftovers.</summary>
    public void Start()
    {
        Outcome = _journal.TakeOutcome(AppInfo.Version);
        if (Outcome is not { } outcome) return;

        Log.Write($"The update from {outcome.From} to {outcome.To} {(outcome.Succeeded ? "was installed" : "wasn't installed")}");
        // Once its installer has run (or failed to), the download is of no further use. A download
        // that never got that far stays, so it carries on next time.
        UpdateDownloader.CleanUp(DownloadFolder);
    }

    /// <summary>Checks now and then every few hours, until <paramref name="cancel"/>. Nothing to do where updates can't be installed.</summary>
    public async Task RunChecksAsync(CancellationToken cancel)
    {
        if (!IsSupported) return;
        try
        {
            while (true)
            {
                await CheckAsync(cancel);
                await Task.Delay(CheckInterval, cancel);
            }
        }
        catch (OperationCanceledException)
        {
        }
    }

    /// <summary>Checks once, from the window's button.</summary>
    public Task CheckAsync() => CheckAsync(CancellationToken.None);

    private async Task CheckAsync(CancellationToken cancel)
    {
        // A check already running answers for this one as well.
        if (Checking) return;

        Checking = true;
        Error = null;
        Changed?.Invoke();
        try
        {
            Last = await client.CheckAsync(cancel);
            Log.Write(Last.HasUpdate
                ? $"Update check: version {Last.Latest!.Version} is available{(Last.IsMandatory ? " (required)" : "")}"
                : "Update check: up to date");
        }
        catch (Exception e) when ((e is SoftwareUpdateException or HttpRequestException or JsonException
                                   or TaskCanceledException) && !cancel.IsCancellationRequested)
        {
            Log.Write($"Update check failed: {e.Message}");
            Error = e.Message;
        }
        finally
        {
            Checking = false;
            Changed?.Invoke();
        }
    }

    public void DismissOutcome()
    {
        Outcome = null;
        Changed?.Invoke();
    }

    /// <summary>Downloads the release the last check found and hands back the verified installer.</summary>
    public async Task<string> DownloadAsync(IProgress<DownloadProgress> progress, CancellationToken cancel)
    {
        // Told as a failed download, which the update dialog shows, rather than as a fault.
        var release = Last?.Latest ?? throw new SoftwareUpdateException("There's no update to download: check for one first.");
        Log.Write($"Downloading version {release.Version} from {release.DownloadUrl}");
        var installer = await downloader.DownloadAsync(release, DownloadFolder, progress, cancel);
        Log.Write($"Downloaded and verified {installer}");
        // Older downloads go; this one and nothing else is kept.
        UpdateDownloader.CleanUp(DownloadFolder, installer);
        return installer;
    }

    /// <summary>
    /// Starts the installer for a verified download. The attempt is recorded first, so the next
    /// start can say whether it worked. The app quits after this.
    /// </summary>
    public void Install(string installer)
    {
        var release = Last?.Latest ?? throw new InvalidOperationException("No update has been found to install.");
        _journal.RecordStarted(AppInfo.Version, release);
        Log.Write($"Installing version {release.Version} from {installer}");
        UpdateInstaller.Launch(installer);
    }
}
