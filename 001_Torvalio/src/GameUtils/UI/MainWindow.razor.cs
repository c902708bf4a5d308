using Torvalio.GameUtils.Core;
using Torvalio.GameUtils.Services;
using Torvalio.GameUtils.Steam;
using Torvalio.GameUtils.UI.Dialogs;
using Torvalio.SoftwareUpdates;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Web;
using Prism.Desktop;
using Prism.UI;

namespace Torvalio.GameUtils.UI;

/// <summary>
///  The app's single window: a row of status cards up top, a grid of tool cards below them, and
///  whichever tool is open is drawn over the top as a dialog. A dialog is a full-window overlay
///  rather than a window of its own, because each one needs to block the window behind it and its
///  Close button has to hand control back to the tool list deliberately.
/// </summary>
public partial class MainWindow : PanelComponent
{
    /// <summary>
    ///  Which tool is open, or <see cref="Tool.None"/> for the tool list.
    /// </summary>
    private Tool _open = StartTool();

    /// <summary>
    /// None must stay the default member, since StartTool falls back to it when the variable is
    /// unset or matches no name.
    /// </summary>
    private enum Tool { None, Mount, MountCheck, Repair, Prism, Discord, Support, Update }

    // Update checks run in the background from start-up, and Changed is raised when there's an answer.
    [Inject]
    private AppUpdater Updater
    {
        get; set;
    } = null!;

    /// <summary>
    ///  Whether the game is installed. Until it is, the tool cards stay disabled.
    /// </summary>
    private bool Ready => Steam.IsGameInstalled;

    [Inject]
    private SteamLocator Steam
    {
        get; set;
    } = null!;

    [CascadingParameter]
    public IAppWindow? Window
    {
        get; set;
    }

    private readonly CancellationTokenSource _appClosing = new();

    // Decide once rather than asking each render: adding the entry changes what the check reports,
    // and an offer that vanished the moment you said yes wouldn't read as having been asked.
    private bool _offerMenuEntry = DesktopEntry.ShouldOffer;

    protected override void OnInitialized()
    {
        // Cancelling on close stops the background update checks and any mount work handed this
        // token, rather than leaving them running after the window has gone.
        Window!.Closed += () => _appClosing.Cancel();

        Updater.Changed += () =>
        {
            // Runs before the re-render so a mandatory answer shows its dialog in the same render
            // that shows the banner.
            OpenMandatoryUpdate();
            StateHasChanged();
        };

        // Fire and forget: results arrive through Changed, so start-up never waits on the network.
        _ = Updater.RunChecksAsync(_appClosing.Token);
    }

    /// <summary>
    ///  Back to the tool list, unless a mandatory update has to be shown instead.
    /// </summary>
    private void Close()
    {
        // Reset before asking, since OpenMandatoryUpdate only acts when no tool is open; in the
        // other order a pending mandatory update would never be shown.
        _open = Tool.None;
        OpenMandatoryUpdate();
    }

    private void OpenUpdate() => _open = Tool.Update;

    /// <summary>
    ///  Brings a mandatory update forward, rather than waiting for the user to find it: leaving
    ///  usable tools accessible behind a required update isn't what 'mandatory' means.
    /// </summary>
    private void OpenMandatoryUpdate()
    {
        // Only a mandatory update arriving while the tool list is showing takes over; a tool the
        // user has open is left alone, and Close calls this again so the update appears as soon as
        // that tool is shut.
        if (Updater.Last?.IsMandatory == true && _open == Tool.None)
            _open = Tool.Update;
    }

    /// <summary>
    ///  What the check button reads: nothing yet, a result to click for more, or an update offered.
    /// </summary>
    private string UpdateStatus
    {
        get
        {
            // Checked in this order: a check in flight hides an older error or result, and an
            // error hides a stale result.
            if (Updater?.Checking == true)
                return "Checking for updates…";
            if (Updater?.Error is not null)
                return "Couldn't check for updates · Retry";
            if (Updater?.Last is { } check)
                return check.HasUpdate ? $"Version {check.Latest!.Version} available" : "Up to date · Check again";
            return "Check for updates";
        }
    }

    /// <summary>
    ///  Looking again by hand, from the status card's "Check again" button.
    /// </summary>
    private void Recheck() => Steam.Refresh();

    /// <summary>
    ///  Adding the app to the desktop's app menu, from the offer banner.
    /// </summary>
    private void AddMenuEntry()
    {
        // Cleared before installing, so the banner goes away even when the install throws and only
        // gets logged.
        _offerMenuEntry = false;

        try
        {
            DesktopEntry.Install();
        }
        catch (Exception exception) when (exception is IOException or UnauthorizedAccessException)
        {
            // Failing to add the entry isn't worth a dialog: the app works without one.
            Log.Write($"Couldn't add the app menu entry: {exception.Message}");
        }
    }

    private void DeclineMenuEntry()
    {
        _offerMenuEntry = false;
        // Recorded as well as hidden, so the offer isn't repeated once ShouldOffer has been read
        // again.
        DesktopEntry.Decline();
    }

    /// <summary>
    ///  Adding the app to the desktop's app menu, or taking it off again.
    /// </summary>
    private void ToggleMenuEntry()
    {
        // Adding goes through AddMenuEntry so the offer banner is also dismissed and a failure is
        // logged rather than thrown.
        if (DesktopEntry.IsInstalled)
            DesktopEntry.Remove();
        else
            AddMenuEntry();
    }

    /// <summary>
    ///  Handing the install to Steam rather than simulating how it happens, so it runs exactly as
    ///  a real install does.
    /// </summary>
    private void InstallGame() => Shell.Open($"steam://install/{4000}");

    /// <summary>
    ///  The <c>TORVALIO_OPEN</c> variable, read at start-up.
    /// </summary>
    private static Tool StartTool() =>
        Enum.TryParse(Environment.GetEnvironmentVariable("TORVALIO_OPEN"), ignoreCase: true, out Tool tool)
            ? tool
            : Tool.None;

    /// <summary>
    ///  The tools, in the order they're laid out, with each one's icon colour.
    /// </summary>
    private static readonly (Tool Tool, string Icon, string Colour, string Title, string Description)[] Tools =
    [
        (Tool.Mount, "gamepad-modern-solid-full", "orange", "Manage Game Mounting",
            "Install Counter-Strike content and mount it in Garry's Mod, so maps and models that need it show up."),
        (Tool.MountCheck, "list-check-solid-full", "green", "Check Mounted Games",
            "See which games Garry's Mod mounts, and fix entries pointing at folders that have gone."),
        (Tool.Repair, "wrench-solid-full", "red", "Content Repair Tool",
            "Missing textures or errors? Clear our Workshop addons and the game's caches so they download fresh."),
        (Tool.Prism, "gem-solid-full", "prism", "Prism UI",
            "Install or update Prism, which draws the menus and HUDs on our servers."),
        (Tool.Discord, "discord", "blurple", "Discord Rich Presence",
            "Show what you're playing on Torvalio in your Discord status."),
        (Tool.Support, "box-taped-solid-full", "grey", "Support Bundle",
            "Zip up your logs and crash reports for our staff when you need help."),
    ];
}
