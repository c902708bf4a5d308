/*
 * Shows a modal that reports the installed and latest Prism versions and downloads and installs
 * the latest release on request. On initialisation it reads the install state from the game folder
 * and starts a release check in the background. InstallAsync moves the dialog through the
 * Downloading and Installing stages and returns it to Info or Done through Finish. Every step
 * stores its state in fields and calls StateHasChanged. The render methods only read those fields:
 * the stage picks the body's progress block and the footer's buttons, and _result shows the last
 * outcome.
 */
using Torvalio.GameUtils.Core;
using Torvalio.GameUtils.Models;
using Torvalio.GameUtils.Services;
using Torvalio.GameUtils.Steam;
using Torvalio.GameUtils.UI.Components;
using Torvalio.SoftwareUpdates;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Prism.UI;

namespace Torvalio.GameUtils.UI.Dialogs;

/// <summary>Installs and updates Prism: the UI the servers draw with.</summary>
public class PrismDialog : PanelComponent
{
    [Parameter] public EventCallback OnClose { get; set; }
    [Inject] private PrismUi Prism { get; set; } = null!;
    [Inject] private SteamLocator Steam { get; set; } = null!;

    /// <summary>
    /// These properties are re-evaluated on every access, so each render reads the current Steam
    /// game path and 64-bit branch state.
    /// </summary>
    private string Game => Steam.GamePath;
    private bool Prism64Bit => PrismUi.Is64BitBranch(Game);
    /// <summary>
    /// True only when something is installed and a finished check reported an update. Before the
    /// check completes, or after it fails, this stays false.
    /// </summary>
    private bool Outdated => _installed is not null && _check?.UpdateAvailable == true;

    private enum Stage { Info, Downloading, Installing, Done }
    /// <summary>
    /// Info and Done both show the Close and install buttons. Downloading and Installing show
    /// progress, and only Downloading offers Cancel.
    /// </summary>
    private Stage _stage = Stage.Info;
    /// <summary>
    /// Null means not installed. An empty string means installed with an unknown version, which the
    /// status text and log render differently.
    /// </summary>
    private string? _installed;
    private bool _canInstall;
    private bool _native;
    private bool _checking;
    private UpdateCheck? _check;
    private DownloadProgress _progress;
    private CancellationTokenSource? _cancel;
    /// <summary>
    /// Holds the last outcome shown as a callout. It stays set across stage changes until a new
    /// install starts or another outcome replaces it.
    /// </summary>
    private (bool ok, string title, string message)? _result;

    protected override void OnInitialized()
    {
        // These are read once per dialog instance. Only _installed is re-read after an install
        // attempt, so _canInstall and _native keep their opening values.
        _installed = PrismUi.InstalledVersion(Game);
        _canInstall = PrismUi.CanInstall(Game);
        _native = PrismUi.IsNative(Game);
        // The check is not awaited, so initialisation returns at once. CheckAsync triggers its own
        // renders as it progresses.
        _ = CheckAsync();
    }

    private async Task CheckAsync()
    {
        // Rendering before the await shows the "Checking…" text and disables the install button
        // while the request runs.
        _checking = true;
        StateHasChanged();
        try
        {
            _check = await Prism.CheckAsync(_installed, Game);
            // The version switch maps a non-empty version to itself, null to "none" and an empty
            // string to "unknown".
            Log.Write($"Prism ({(_native ? "Linux" : "Windows")} build): installed {_installed switch
            {
                { Length: > 0 } v => v,
                null => "none",
                _ => "unknown",
            }}, latest {_check.Latest?.Version ?? "none"}");

            // With no release available, the footer hides the install button, because that button
            // needs a Latest value.
            if (_check.Latest is null)
                _result = (false, "Prism isn't available to download",
                           _native
                               ? "The release server has no version for the Linux version of Garry's Mod right now. Try again later."
                               : "The release server has no version of it right now. Try again later.");
        }
        catch (Exception ex) when (ex is HttpRequestException or SoftwareUpdateException
                                   or TaskCanceledException or System.Text.Json.JsonException)
        {
            // Only the listed exception types are caught; any other propagates. _check keeps its
            // earlier value, so on first open there is still no install button.
            Log.Write("Prism: checking failed: " + ex.Message);
            _result = (false, "Couldn't reach the release server", "Check your connection, then open this again.");
        }
        finally
        {
            // The finally block re-enables the button and re-renders on every path.
            _checking = false;
            StateHasChanged();
        }
    }

    /// <summary>
    /// An empty version string is not null, so an unknown installed version that is not Outdated
    /// gets "Reinstall".
    /// </summary>
    private string InstallLabel(Release latest)
        => _installed is null ? "Install " + latest.Version
           : Outdated ? "Update to " + latest.Version
           : "Reinstall";

    /// <summary>
    /// Joins the optional codename and the formatted size with " · ". It returns an empty string
    /// when neither is present.
    /// </summary>
    private static string Details(Release release)
    {
        var parts = new List<string>();
        if (!string.IsNullOrEmpty(release.Codename)) parts.Add(release.Codename!);
        if (release.FileSize is { } size) parts.Add(Format.Bytes(size) + " download");
        return string.Join(" · ", parts);
    }

    private async Task InstallAsync()
    {
        var release = _check?.Latest;
        if (release is null) return;

        // This returns before any state changes, so the stage stays Info and only the result
        // callout appears.
        if (_native && GarrysMod.IsRunningNatively())
        {
            Finish(false, "Close Garry's Mod first",
                   "Prism's files can't be replaced safely while the game is running. Close it, then try again.");
            return;
        }

        // Clearing the result and progress keeps a previous attempt's message and byte counts from
        // showing during this download.
        _result = null;
        _stage = Stage.Downloading;
        _progress = default;
        _cancel = new CancellationTokenSource();
        StateHasChanged();

        string installer;
        try
        {
            // Progress<T> raises its handler through the synchronization context captured when it
            // is constructed, here the component's, and each report re-renders the byte counts and
            // bar.
            installer = await Prism.DownloadAsync(release, new Progress<DownloadProgress>(p =>
            {
                _progress = p;
                StateHasChanged();
            }), _cancel.Token);
        }
        catch (OperationCanceledException)
        {
            Finish(false, "Download cancelled", "What was downloaded is kept: it carries on from there next time.");
            return;
        }
        catch (UpdateVerificationException ex)
        {
            Log.Write("Prism: verification failed: " + ex.Message);
            Finish(false, "The download was damaged", "It was deleted, not installed. Try again; if it keeps happening, tell us in Discord.");
            return;
        }
        catch (Exception ex) when (ex is HttpRequestException or IOException
                                   or SoftwareUpdateException or UnauthorizedAccessException)
        {
            Log.Write($"Prism: download failed: {ex}");
            Finish(false, "The download didn't finish", ex.Message + " Check your connection and try again: it carries on from where it stopped.");
            return;
        }
        finally
        {
            // This runs whether the download succeeded or failed, so Cancel() becomes a no-op
            // through its null check once downloading ends.
            _cancel?.Dispose();
            _cancel = null;
        }

        // The Installing stage renders no footer buttons and blocks closing, so the user cannot
        // interrupt this await.
        _stage = Stage.Installing;
        StateHasChanged();
        try
        {
            var install = await PrismUi.InstallAsync(installer, Game, Steam.SteamPath);
            // The version is re-read from disk so the status row reflects the result whether or
            // not the install succeeded.
            _installed = PrismUi.InstalledVersion(Game);

            switch (install.Result)
            {
                case PrismInstallResult.Installed:
                    // Re-check against the new installed version so Outdated turns false and the
                    // badge and button label change to "Up to date" and "Reinstall". The dialog's
                    // own check logs a failed check and keeps the button disabled while it runs;
                    // Finish then gives the install's result.
                    await CheckAsync();
                    Finish(true, "Prism " + release.Version + " installed",
                           "Start Garry's Mod (or restart it) and join a Torvalio server.");
                    break;

                case PrismInstallResult.Cancelled:
                    Finish(false, "The installer was cancelled", "Nothing was changed.");
                    break;

                // Any other result, for example a failure, is turned into text from the
                // installer's exit code.
                default:
                    Finish(false, "Prism wasn't installed", PrismUi.Explain(install.ExitCode));
                    break;
            }
        }
        catch (InvalidDataException ex)
        {
            Log.Write($"Prism: the package is wrong: {ex}");
            // The version is re-read after a failed unpack so the status shows whatever is on disk
            // now.
            _installed = PrismUi.InstalledVersion(Game);
            Finish(false, "Prism wasn't installed", ex.Message + " Tell us in Discord.");
        }
        catch (Exception ex) when (_native && ex is IOException or UnauthorizedAccessException)
        {
            Log.Write($"Prism: unpacking failed: {ex}");
            _installed = PrismUi.InstalledVersion(Game);
            Finish(false, "Prism wasn't installed", ex.Message + " Make sure Garry's Mod is closed and there's about 600 MB free, then try again.");
        }
        catch (Exception ex) when (ex is System.ComponentModel.Win32Exception or InvalidOperationException
                                   or IOException or HttpRequestException or SoftwareUpdateException
                                   or TaskCanceledException)
        {
            Log.Write($"Prism: the installer didn't run: {ex}");
            Finish(false, "The installer couldn't start", ex.Message);
        }
    }

    /// <summary>
    /// Only success goes to Done. Failures return to Info, where the install button is shown again
    /// for a retry.
    /// </summary>
    private void Finish(bool ok, string title, string message)
    {
        _result = (ok, title, message);
        _stage = ok ? Stage.Done : Stage.Info;
        StateHasChanged();
    }

    /// <summary>
    /// _cancel exists only during a download, so this does nothing at other stages.
    /// </summary>
    private void Cancel() => _cancel?.Cancel();

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        // Sequence numbers are constant per call site and distinct across the body and footer
        // fragments, which lets the renderer diff renders reliably. They should not be computed.
        builder.OpenComponent<Modal>(0);
        builder.AddComponentParameter(1, "Title", "Prism UI");
        builder.AddComponentParameter(2, "Icon", "gem-solid-full");
        builder.AddComponentParameter(3, "Class", "wide");
        // Closing is blocked during Downloading and Installing, so the modal cannot be dismissed
        // mid-operation.
        builder.AddComponentParameter(4, "CanClose", _stage is Stage.Info or Stage.Done);
        builder.AddComponentParameter(5, "OnClose", EventCallback.Factory.Create(this, OnClose));
        builder.AddAttribute(6, "ChildContent", (RenderFragment)RenderBody);
        builder.AddAttribute(79, "Footer", (RenderFragment)RenderFooter);
        builder.CloseComponent();
    }

    private void RenderBody(RenderTreeBuilder b)
    {
        b.OpenElement(7, "label");
        b.AddAttribute(8, "class", "muted");
        b.AddContent(9, "Prism draws the menus and HUDs on Torvalio's servers. Without it they fall back to Garry's Mod's own, plainer UI. It's installed into Garry's Mod's lua");
        // The platform separator makes the displayed folder read lua/bin on Linux and lua\bin on
        // Windows.
        b.AddContent(10, Path.DirectorySeparatorChar);
        b.AddContent(11, "bin folder, and Torvalio's servers load it for you.");
        b.CloseElement();

        b.OpenElement(13, "div");
        b.AddAttribute(14, "class", "card status");
        b.OpenElement(15, "div");
        b.AddAttribute(16, "class", "status-row");

        b.OpenElement(17, "div");
        // The dot is danger when nothing is installed, warn when Outdated, and good otherwise,
        // including an unknown version with no check result.
        b.AddAttribute(18, "class", "dot " + (_installed is null ? "danger" : Outdated ? "warn" : "good"));
        b.CloseElement();

        b.OpenElement(20, "div");
        b.AddAttribute(21, "class", "status-text");
        b.OpenElement(22, "label");
        b.AddContent(23, _installed switch
        {
            null => "Not installed",
            "" => "Installed (version unknown)",
            var v => "Version " + v + " installed",
        });
        b.CloseElement();
        b.OpenElement(25, "label");
        b.AddAttribute(26, "class", "faint small");
        var latest = _check?.Latest;
        // If the check failed, or there is no release, the line is empty once checking ends. The
        // release date is shown in local time, e.g. "12 March 2024".
        b.AddContent(27, latest is null
            ? (_checking ? "Checking for the latest version…" : "")
            : "Latest: " + latest.Version
              + (latest.PublishedAt is { } published ? $", released {published.LocalDateTime:d MMMM yyyy}" : ""));
        b.CloseElement();
        b.CloseElement();

        // "Up to date" requires a known latest release, so a failed check shows no badge rather
        // than a false "Up to date".
        if (_installed is not null && !Outdated && _check?.Latest is not null)
            b.AddMarkupContent(28, "<label class=\"badge good\">Up to date</label>");
        else if (Outdated)
            b.AddMarkupContent(29, "<label class=\"badge warn\">Update available</label>");

        b.CloseElement();
        b.CloseElement();

        if (!Prism64Bit)
            b.AddMarkupContent(30, "<div class=\"callout warn\"><label class=\"callout-title\">Prism needs the 64-bit version of Garry's Mod</label>"
                + "<label class=\"muted small\">In Steam, open Garry's Mod's Properties, then Betas, and choose \"x86-64 - Chromium + 64-bit binaries\". On the default version Prism stays off.</label></div>");

        // _canInstall is read only at initialisation, so this callout remains until the dialog is
        // reopened.
        if (!_canInstall)
            b.AddMarkupContent(31, "<div class=\"callout warn\"><label class=\"callout-title\">Start Garry's Mod once first</label>"
                + "<label class=\"muted small\">Steam has the Windows version of Garry's Mod here, which runs through Proton, but it hasn't been started yet, so there's nowhere to run Prism's installer. Start the game once, close it, then open this again.</label></div>");

        // The pattern binds as _stage is (Info or Done), so the launch-option tip is hidden while
        // downloading or installing.
        if (_native && _installed is not null && _stage is Stage.Info or Stage.Done)
        {
            b.OpenElement(32, "div");
            b.AddAttribute(33, "class", "callout");
            b.AddMarkupContent(34, "<label class=\"callout-title\">Optional: Prism's main menu</label>");
            b.AddMarkupContent(35, "<label class=\"muted small\">Garry's Mod's own main menu and loading screen stay blank on Linux. Prism has its own: in Steam, open Garry's Mod's Properties and set Launch Options to this (select it, then Ctrl+C), quotes included.</label>");
            b.OpenElement(36, "label");
            b.AddAttribute(37, "class", "launch-option");
            b.AddAttribute(38, "selectable");
            b.AddContent(39, "GAME_DEBUGGER=\"env LD_PRELOAD=../../garrysmod/lua/bin/prism_boot.so\" %command%");
            b.CloseElement();
            b.CloseElement();
        }

        if (_stage is Stage.Downloading or Stage.Installing)
        {
            b.OpenElement(40, "div");
            b.AddAttribute(41, "class", "progress-block");

            b.OpenElement(42, "div");
            b.AddAttribute(43, "class", "row");
            b.OpenElement(44, "label");
            b.AddAttribute(45, "class", "progress-title");
            b.AddContent(46, _stage == Stage.Installing ? "Installing" : "Downloading");
            b.CloseElement();
            b.AddMarkupContent(47, "<div class=\"grow\"></div>");
            b.OpenElement(48, "label");
            b.AddAttribute(49, "class", "muted small");
            // When the total size is unknown (zero), no byte counts are shown.
            b.AddContent(50, _stage == Stage.Downloading && _progress.TotalBytes > 0
                ? Format.Bytes(_progress.BytesReceived) + " of " + Format.Bytes(_progress.TotalBytes)
                : "");
            b.CloseElement();
            b.CloseElement();

            b.OpenElement(52, "div");
            b.AddAttribute(53, "class", "progress");
            b.OpenElement(54, "div");
            b.AddAttribute(55, "class", "progress-fill");
            // Fraction is scaled and truncated, e.g. 0.427 gives 42%. Installing shows a full bar,
            // since no install progress is reported.
            var percent = _stage == Stage.Installing ? 100 : (int)(_progress.Fraction * 100d);
            b.AddAttribute(56, "style", "width: " + percent + "%;");
            b.CloseElement();
            b.CloseElement();

            b.OpenElement(58, "label");
            b.AddAttribute(59, "class", "muted small status-text");
            b.AddContent(60, _stage != Stage.Installing
                ? "The download carries on from where it stopped if it's interrupted."
                : _native
                    ? "Unpacking Prism into Garry's Mod's folder…"
                    : "Finish the installer in its own window. Garry's Mod needs to be closed.");
            b.CloseElement();

            b.CloseElement();
        }
        else if (_stage == Stage.Info && _check?.Latest is { } release && (Outdated || _installed is null))
        {
            b.OpenElement(61, "label");
            b.AddAttribute(62, "class", "faint small");
            b.AddContent(63, Details(release));
            b.CloseElement();
            b.OpenElement(65, "scrollpanel");
            b.AddAttribute(66, "class", "notes");
            b.OpenElement(67, "label");
            b.AddAttribute(68, "class", "notes-text");
            // Notes are trimmed so leading or trailing blank lines don't pad the scroll panel.
            b.AddContent(69, string.IsNullOrWhiteSpace(release.ReleaseNotes)
                ? "No release notes for this version."
                : release.ReleaseNotes.Trim());
            b.CloseElement();
            b.CloseElement();
        }

        if (_result is { } result)
        {
            b.OpenElement(70, "div");
            // A success callout uses "good" styling and a failure uses "danger". Because the
            // result persists, the styling stays visible after the stage returns to Info or Done.
            b.AddAttribute(71, "class", "callout " + (result.ok ? "good" : "danger"));
            b.OpenElement(72, "label");
            b.AddAttribute(73, "class", "callout-title");
            b.AddContent(74, result.title);
            b.CloseElement();
            b.OpenElement(76, "label");
            b.AddAttribute(77, "class", "muted small");
            b.AddContent(78, result.message);
            b.CloseElement();
            b.CloseElement();
        }
    }

    private void RenderFooter(RenderTreeBuilder b)
    {
        // Stage.Installing matches no case, so the footer is empty while the installer runs.
        switch (_stage)
        {
            case Stage.Info:
            case Stage.Done:
                b.OpenElement(80, "button");
                b.AddAttribute(81, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, OnClose));
                b.AddContent(82, "Close");
                b.CloseElement();

                // The install button needs a known latest release and an install location. It is
                // disabled while a check runs, including the re-check after a successful install.
                if (_check?.Latest is { } latest && _canInstall)
                {
                    b.OpenElement(83, "button");
                    b.AddAttribute(84, "class", "primary");
                    b.AddAttribute(85, "disabled", _checking);
                    b.AddAttribute(86, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, InstallAsync));
                    b.AddContent(87, InstallLabel(latest));
                    b.CloseElement();
                }
                break;

            case Stage.Downloading:
                b.OpenElement(88, "button");
                b.AddAttribute(89, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, Cancel));
                b.AddContent(90, "Cancel");
                b.CloseElement();
                break;
        }
    }
}
