/*
 * Takes the user through an update in three stages: Info shows the release from the updater's last
 * check, Downloading reports progress and can be cancelled, and Installing hands the downloaded
 * file to the updater and quits the app. UpdateAsync drives the stages. Each caught failure sends
 * it back to Info with a message in _error, so the user can retry from the same dialog. _cancel
 * exists only while the download runs, so Cancel does nothing at any other time.
 */
using Torvalio.GameUtils.Core;
using Torvalio.GameUtils.Services;
using Torvalio.GameUtils.UI.Components;
using Torvalio.SoftwareUpdates;
using Microsoft.AspNetCore.Components;
using Microsoft.Extensions.DependencyInjection;
using Prism.Desktop;
using Prism.UI;

namespace Torvalio.GameUtils.UI.Dialogs;

/// <summary>
/// Shows the update available, its notes, and installs it by closing so the AppImage can be replaced.
/// </summary>
public sealed partial class UpdateDialog : PanelComponent
{
    [Inject] private AppUpdater Updater { get; set; } = default!;
    [Inject] private IDesktop Desktop { get; set; } = default!;

    [Parameter] public EventCallback OnClose { get; set; }

    private Stage _stage = Stage.Info;
    private DownloadProgress _progress;
    private string? _error;
    private string _status = "";
    private CancellationTokenSource? _cancel;

    private enum Stage
    {
        Info,
        Downloading,
        Installing
    }

    /// <summary>
    /// Null when no check has run or the last one found no update.
    /// </summary>
    private Release? Release => Updater.Last is { HasUpdate: true } last ? last.Latest : null;
    /// <summary>
    /// Treated as optional when no check has run.
    /// </summary>
    private bool Mandatory => Updater.Last?.IsMandatory ?? false;

    /// <summary>
    /// Once downloading or installing, the heading follows the stage; only the Info stage depends
    /// on whether the update is mandatory.
    /// </summary>
    private string Heading =>
        _stage switch
        {
            Stage.Downloading => "Downloading the update",
            Stage.Installing => "Installing the update",
            _ => Mandatory ? "Update required" : "Update available"
        };

    private string ProgressTitle => _stage == Stage.Installing ? "Starting the installer…" : "Downloading";

    /// <summary>
    /// Builds one line from whichever details the release has, skipping a missing date or size and
    /// an empty minimum OS. The running version is always added last, so the line is never empty;
    /// with none of the other details it is just that part.
    /// </summary>
    private static string Details(Release release)
    {
        var bits = new List<string>();

        if (release.PublishedAt is { } published)
        {
            bits.Add($"Released {published.LocalDateTime:d MMMM yyyy}");
        }

        if (release.FileSize is { } size)
        {
            bits.Add(Format.Bytes(size));
        }

        if (release.MinimumOs is { Length: > 0 } os)
        {
            bits.Add($"Needs {os}");
        }

        bits.Add($"You have {AppInfo.Version}");

        return string.Join(" · ", bits);
    }

    // Starting the update: download now and show it, since a big download with nothing on screen
    // looks hung. The download carries on from where it stopped if it's already partway there.
    private async Task UpdateAsync()
    {
        _error = null;
        _stage = Stage.Downloading;
        _status = "Connecting…";
        // Clears figures from an earlier attempt so a retry doesn't start by showing them.
        _progress = default;
        _cancel = new CancellationTokenSource();
        StateHasChanged();

        // Progress<T> runs this handler on the context it was created on, so it can call
        // StateHasChanged; the status leaves "Connecting…" once the first report arrives.
        var progress = new Progress<DownloadProgress>(p =>
        {
            _progress = p;
            _status = "Keep the app open until this finishes.";
            StateHasChanged();
        });

        string installer;
        try
        {
            installer = await Updater.DownloadAsync(progress, _cancel.Token);
        }
        catch (OperationCanceledException)
        {
            _stage = Stage.Info;
            _error = "Cancelled. What was downloaded is kept: it carries on from there next time.";
            StateHasChanged();
            return;
        }
        catch (UpdateVerificationException e)
        {
            // A download that doesn't verify is never run.
            Log.Write($"Update verification failed: {e.Message}");
            _stage = Stage.Info;
            _error = "The download wasn't the file it should be, so it was deleted and not installed. Try again; if it keeps happening, tell us in Discord.";
            StateHasChanged();
            return;
        }
        catch (Exception e) when (e is HttpRequestException or IOException or SoftwareUpdateException or UnauthorizedAccessException)
        {
            Log.Write($"Update download failed: {e}");
            _stage = Stage.Info;
            _error = $"{e.Message} Check your connection and try again: it carries on from where it stopped.";
            StateHasChanged();
            return;
        }
        finally
        {
            // Runs after success and after each caught failure, so Cancel can't reach a disposed
            // source afterwards.
            _cancel?.Dispose();
            _cancel = null;
        }

        // Reached only when DownloadAsync returned a path, since every catch above returns.
        _stage = Stage.Installing;
        _status = "Verified. Game Utilities closes so the installer can replace it.";
        StateHasChanged();

        // A beat so it's seen, not a flicker.
        await Task.Delay(600);

        try
        {
            Updater.Install(installer);
        }
        catch (System.ComponentModel.Win32Exception e)
        {
            // Caught ahead of the general filter below so a failure to start gets its own message.
            Log.Write($"Starting the installer failed: {e.Message}");
            _stage = Stage.Info;
            _error = $"The installer couldn't start: {e.Message}";
            StateHasChanged();
            return;
        }
        catch (Exception e) when (e is UnauthorizedAccessException or IOException or InvalidOperationException)
        {
            // The AppImage couldn't be replaced where it is. Say so instead of leaving a spinner up.
            Log.Write($"Replacing the AppImage failed: {e}");
            _stage = Stage.Info;
            _error = $"Game Utilities couldn't replace its own file ({e.Message.TrimEnd('.')}). The new version is at {installer}: put it in place of {DesktopEntry.AppImage ?? "this one"} yourself, or move this AppImage to a folder you can write to and try again.";
            StateHasChanged();
            return;
        }

        // Reached only when Install returned without throwing.
        Desktop.Quit();
    }

    private void Cancel() => _cancel?.Cancel();
}
