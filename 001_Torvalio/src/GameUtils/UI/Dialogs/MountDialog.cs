/*
 * Lets the user pick games from GameMount.All, installs them into the Garry's Mod folder through
 * the injected GameMounter, and reports the outcome, all inside one Modal. A private three-value
 * stage decides what the body and the footer render. In Select it shows the checklist and
 * free-space badge, in Running the latest progress report and a cancel button, and in Done one row
 * per result. InstallAsync moves the dialog from Select through Running to Done, running the mount
 * on a worker thread while progress reports re-render the dialog. The selection, repair flag and
 * last results live in fields and survive a Back click to Select.
 */
using Torvalio.GameUtils.Core;
using Torvalio.GameUtils.Models;
using Torvalio.GameUtils.Services;
using Torvalio.GameUtils.Steam;
using Torvalio.GameUtils.UI.Components;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Prism.UI;

namespace Torvalio.GameUtils.UI.Dialogs;

/// <summary>Downloads game content with steamcmd into the Garry's Mod folder and mounts it so Garry's Mod loads it.</summary>
public class MountDialog : PanelComponent
{
    private enum Stage { Select, Running, Done }

    /// <summary>
    /// Ids of the ticked games. Toggle adds and removes them, and the install button's label and
    /// enabled state follow the count.
    /// </summary>
    private readonly HashSet<string> _selected = new();
    private Stage                    _stage     = Stage.Select;
    /// <summary>
    /// Latest report from the mounter. It is null before the first report of a run, which the
    /// renderers show as "Preparing…" and 0%.
    /// </summary>
    private MountProgress            _progress  = null!;
    private IReadOnlyList<MountResult> _results = Array.Empty<MountResult>();
    /// <summary>
    /// Exists only during a run. It is created linked to AppClosing when InstallAsync starts and is
    /// disposed and nulled when the run ends, so Cancel and the footer check it for null.
    /// </summary>
    private CancellationTokenSource  _cancel    = null!;
    /// <summary>
    /// Free bytes on the drive holding the game path. When it is null, neither the badge nor the
    /// low-space warning renders.
    /// </summary>
    private long?                    _freeSpace;
    /// <summary>
    /// Passed to the mounter as its repair argument on the next install.
    /// </summary>
    private bool                     _repair;

    /// <summary>Below this much free space on the drive, a warning is shown.</summary>
    private const long LowSpace = 5L * 1024 * 1024 * 1024;

    [Parameter] public EventCallback        OnClose    { get; set; }
    /// <summary>
    /// Linked into each run's token source, so closing the app also cancels a mount in progress.
    /// </summary>
    [Parameter] public CancellationToken    AppClosing { get; set; }

    [Inject] private GameMounter  Mounter { get; set; } = null!;
    [Inject] private SteamLocator Steam   { get; set; } = null!;

    /// <summary>
    /// Free space is read once here and refreshed only after each install.
    /// </summary>
    protected override void OnInitialized()
        => _freeSpace = Format.FreeSpace(Steam.GamePath);

    /// <summary>
    /// The Done title reports full success only when every result succeeded.
    /// </summary>
    private string Heading => _stage switch
    {
        Stage.Running => "Installing game content",
        Stage.Done    => _results.All(r => r.Succeeded) ? "Game content installed" : "Game content: finished with problems",
        _             => "Game Mounting",
    };

    private int Percent => _progress?.Percent ?? 0;

    /// <summary>
    /// Remove returns false when the id was absent, so one call flips membership: a first click
    /// adds the id, a second click removes it.
    /// </summary>
    private void Toggle(string id)
    {
        if (!_selected.Remove(id))
        {
            _selected.Add(id);
        }
    }

    private async Task InstallAsync()
    {
        // Keeps the order of GameMount.All and drops ids not found there. If nothing matches, the
        // dialog stays in Select.
        GameMount[] games = GameMount.All.Where(g => _selected.Contains(g.Id)).ToArray();

        if (games.Length == 0)
        {
            return;
        }

        _stage    = Stage.Running;
        _progress = null!;
        // Because the source is linked, either the Cancel button or AppClosing cancels the token
        // handed to the mounter.
        _cancel   = CancellationTokenSource.CreateLinkedTokenSource(AppClosing);
        // Renders the Running stage before the long await, so it appears at once.
        StateHasChanged();

        // Progress<T> captures the synchronization context current at construction, here the
        // component's. Reports raised on the worker thread are therefore delivered there and can
        // call StateHasChanged.
        Progress<MountProgress> progress = new(p =>
        {
            _progress = p;
            StateHasChanged();
        });

        try
        {
            // Task.Run moves the mount onto the thread pool so the dialog stays responsive while
            // steamcmd works.
            _results = await Task.Run(() => Mounter.MountAsync(Steam.GamePath, games, _repair, progress, _cancel.Token));
        }
        catch (Exception ex)
        {
            // Any exception, including one raised on cancellation, marks every selected game as
            // failed with the exception's message. Done therefore still shows one row per game.
            Log.Write($"Mounting failed: {ex}");
            _results = games.Select(g => new MountResult(g, false, ex.Message)).ToList();
        }
        finally
        {
            // Disposing and nulling the source makes a late Cancel a no-op and gives the next run
            // a fresh source.
            _cancel.Dispose();
            _cancel = null!;
        }

        _freeSpace = Format.FreeSpace(Steam.GamePath); // what the installs left behind
        _stage     = Stage.Done;
        StateHasChanged();
    }

    /// <summary>
    /// Only requests cancellation; the stage changes when the await in InstallAsync returns. If a
    /// report exists, a copy with a "Cancelling…" status replaces it, and the mounter's next report
    /// overwrites that copy.
    /// </summary>
    private void Cancel()
    {
        _cancel?.Cancel();
        _progress = _progress is null ? null! : _progress with { Status = "Cancelling…" };
    }

    /// <summary>
    /// Sequence numbers are fixed per source position so the renderer's diff can match frames
    /// between renders. The body uses 7 to 100 and the footer 102 onward, which keeps the ranges
    /// apart.
    /// </summary>
    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenComponent<Modal>(0);
        builder.AddComponentParameter(1, "Title", Heading);
        builder.AddComponentParameter(2, "Icon", "gamepad-modern-solid-full");
        builder.AddComponentParameter(3, "Class", "wide");
        // Blocks dismissing the dialog while a run is in progress.
        builder.AddComponentParameter(4, "CanClose", _stage != Stage.Running);
        builder.AddComponentParameter(5, "OnClose", EventCallback.Factory.Create(this, OnClose));
        builder.AddAttribute(6, "ChildContent", (RenderFragment)RenderBody);
        builder.AddAttribute(101, "Footer", (RenderFragment)RenderFooter);
        builder.CloseComponent();
    }

    private void RenderBody(RenderTreeBuilder b)
    {
        switch (_stage)
        {
            case Stage.Select:
                RenderSelect(b);
                break;
            case Stage.Running:
                RenderRunning(b);
                break;
            case Stage.Done:
                RenderDone(b);
                break;
        }
    }

    private void RenderSelect(RenderTreeBuilder b)
    {
        b.AddMarkupContent(7, "<label class=\"muted\">Choose the games to install or update. Each one is downloaded with Steam's own tool (steamcmd) into your Garry's Mod folder, then mounted so Garry's Mod loads its content.</label>\n");

        b.OpenElement(8, "div");
        b.AddAttribute(9, "class", "list");
        // Every row reuses sequence numbers 10 to 30, because numbers follow source position, not
        // loop iteration.
        foreach (GameMount game in GameMount.All)
        {
            bool on        = _selected.Contains(game.Id);
            // Checked against the game path on each render, so the badge reflects a finished
            // install after Back.
            bool installed = game.IsInstalled(Steam.GamePath);

            b.OpenElement(10, "div");
            b.AddAttribute(11, "class", "check-row " + (on ? "on" : ""));
            b.AddAttribute(12, "role", "checkbox");
            b.AddAttribute(13, "aria-checked", on ? "true" : "false");
            // The lambda captures this iteration's game, so each row toggles its own id.
            b.AddAttribute(14, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => Toggle(game.Id)));

            b.OpenElement(15, "checkbox");
            b.AddAttribute(16, "checked", on);
            b.CloseElement();
            b.AddMarkupContent(17, "\n");

            b.OpenElement(18, "div");
            b.AddAttribute(19, "class", "check-text");
            b.OpenElement(20, "label");
            b.AddContent(21, game.Name);
            b.CloseElement();
            b.AddMarkupContent(22, "\n");
            b.OpenElement(23, "label");
            b.AddAttribute(24, "class", "faint small");
            b.AddContent(25, "Steam app ");
            b.AddContent(26, game.AppId);
            b.AddMarkupContent(27, " · mounts \"");
            b.AddContent(28, game.GameDir);
            b.AddContent(29, "\"");
            b.CloseElement();
            b.CloseElement();

            if (installed)
            {
                b.AddMarkupContent(30, "<label class=\"badge good\">Installed</label>");
            }
            b.CloseElement();
        }
        b.CloseElement();
        b.AddMarkupContent(31, "\n");

        b.OpenElement(32, "div");
        b.AddAttribute(33, "class", "check-row compact option " + (_repair ? "on" : ""));
        b.AddAttribute(34, "role", "checkbox");
        b.AddAttribute(35, "aria-checked", _repair ? "true" : "false");
        // The torvalio only flips the flag. The event callback re-renders the component after it
        // runs.
        b.AddAttribute(36, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => _repair = !_repair));
        b.OpenElement(37, "checkbox");
        b.AddAttribute(38, "checked", _repair);
        b.CloseElement();
        b.AddMarkupContent(39, "\n");
        b.AddMarkupContent(40, "<div class=\"check-text\"><label>Repair existing installs</label>\n<label class=\"faint small\">Check every file against the latest version instead of updating. Slower; use it if an install keeps failing (an error like \"state is 0x6\"). Done automatically when an update fails that way.</label></div>");
        b.CloseElement();
        b.AddMarkupContent(41, "\n");

        b.OpenElement(42, "div");
        b.AddAttribute(43, "class", "row");
        b.AddMarkupContent(44, "<label class=\"faint small grow\">Downloads can be several gigabytes and take a while. Already-installed games are checked and updated.</label>");
        if (_freeSpace is long free)
        {
            b.OpenElement(45, "label");
            // LowSpace is 5 × 1024³ = 5,368,709,120 bytes; below it the badge gets the warn class.
            b.AddAttribute(46, "class", "badge " + (free < LowSpace ? "warn" : ""));
            b.AddContent(47, Format.Bytes(free));
            b.AddContent(48, " free on ");
            b.AddContent(49, Format.Volume(Steam.GamePath));
            b.CloseElement();
        }
        b.CloseElement();

        // With _freeSpace null the lifted comparison is false, so the warning shows only for a
        // known value under 5 GiB, such as 3 GiB.
        if (_freeSpace < LowSpace)
        {
            b.AddMarkupContent(50, "<label class=\"small warn-text\">That drive is low on space: a game may not fit. Counter-Strike: Source alone needs about 2.4 GB.</label>");
        }
    }

    private void RenderRunning(RenderTreeBuilder b)
    {
        b.OpenElement(51, "div");
        b.AddAttribute(52, "class", "progress-block");

        b.OpenElement(53, "div");
        b.AddAttribute(54, "class", "row");
        b.OpenElement(55, "label");
        b.AddAttribute(56, "class", "progress-title");
        // Before the first report of a run there is no game name, so a placeholder shows.
        b.AddContent(57, _progress?.GameName ?? "Preparing…");
        b.CloseElement();
        b.AddMarkupContent(58, "\n<div class=\"grow\"></div>");
        // The "Game N of M" counter appears only once a report has arrived.
        if (_progress is not null)
        {
            b.OpenElement(59, "label");
            b.AddAttribute(60, "class", "muted small");
            b.AddContent(61, "Game ");
            b.AddContent(62, _progress.GameNumber);
            b.AddContent(63, " of ");
            b.AddContent(64, _progress.GameCount);
            b.CloseElement();
        }
        b.CloseElement();
        b.AddMarkupContent(65, "\n");

        b.OpenElement(66, "div");
        b.AddAttribute(67, "class", "progress");
        b.OpenElement(68, "div");
        b.AddAttribute(69, "class", "progress-fill");
        // The bar width is the integer percentage: 37 gives "width: 37%;".
        b.AddAttribute(70, "style", "width: " + Percent.ToString() + "%;");
        b.CloseElement();
        b.CloseElement();
        b.AddMarkupContent(71, "\n");

        b.OpenElement(72, "div");
        b.AddAttribute(73, "class", "row");
        b.OpenElement(74, "label");
        b.AddAttribute(75, "class", "muted small status-text");
        b.AddContent(76, _progress?.Status ?? "Starting steamcmd…");
        b.CloseElement();
        b.AddMarkupContent(77, "\n<div class=\"grow\"></div>\n");
        b.OpenElement(78, "label");
        b.AddAttribute(79, "class", "muted small");
        b.AddContent(80, Percent);
        b.AddContent(81, "%");
        b.CloseElement();
        b.CloseElement();

        b.CloseElement();
        b.AddMarkupContent(82, "\n");
        b.AddMarkupContent(83, "<label class=\"faint small\">Keep the app open until this finishes. Cancelling stops steamcmd; what was downloaded is kept for next time.</label>");
    }

    private void RenderDone(RenderTreeBuilder b)
    {
        b.OpenElement(84, "div");
        b.AddAttribute(85, "class", "list");
        // One row per MountResult, whether it came from the mounter or from the catch in
        // InstallAsync.
        foreach (MountResult result in _results)
        {
            b.OpenElement(86, "div");
            b.AddAttribute(87, "class", "result-row");
            b.OpenElement(88, "label");
            b.AddAttribute(89, "class", "badge " + (result.Succeeded ? "good" : "danger"));
            b.AddContent(90, result.Succeeded ? "Mounted" : "Failed");
            b.CloseElement();
            b.AddMarkupContent(91, "\n");
            b.OpenElement(92, "div");
            b.AddAttribute(93, "class", "check-text");
            b.OpenElement(94, "label");
            b.AddContent(95, result.Game.Name);
            b.CloseElement();
            b.AddMarkupContent(96, "\n");
            b.OpenElement(97, "label");
            b.AddAttribute(98, "class", "faint small");
            b.AddContent(99, result.Message);
            b.CloseElement();
            b.CloseElement();
            b.CloseElement();
        }
        b.CloseElement();

        // The restart hint appears if at least one game succeeded.
        if (_results.Any(r => r.Succeeded))
        {
            b.AddMarkupContent(100, "<label class=\"muted\">Restart Garry's Mod if it's open so it loads the new content.</label>");
        }
    }

    private void RenderFooter(RenderTreeBuilder b)
    {
        switch (_stage)
        {
            case Stage.Select:
                b.OpenElement(102, "button");
                b.AddAttribute(103, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, OnClose));
                b.AddContent(104, "Close");
                b.CloseElement();
                b.AddMarkupContent(105, "\n");
                b.OpenElement(106, "button");
                b.AddAttribute(107, "class", "primary");
                // Disabled with nothing ticked, though InstallAsync still returns early on its own
                // when no game matches.
                b.AddAttribute(108, "disabled", _selected.Count == 0);
                b.AddAttribute(109, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, InstallAsync));
                // For example, 0 gives "Install", 1 gives "Install 1 game" and 3 gives "Install 3
                // games".
                b.AddContent(110, _selected.Count switch
                {
                    0     => "Install",
                    1     => "Install 1 game",
                    var n => $"Install {n} games",
                });
                b.CloseElement();
                break;

            case Stage.Running:
                b.OpenElement(111, "button");
                b.AddAttribute(112, "class", "danger");
                // Disabled once cancellation has been requested, and also when no source exists
                // (the ?? true). Cancel can therefore take effect once per run.
                b.AddAttribute(113, "disabled", _cancel?.IsCancellationRequested ?? true);
                b.AddAttribute(114, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, Cancel));
                b.AddContent(115, "Cancel");
                b.CloseElement();
                break;

            case Stage.Done:
                b.OpenElement(116, "button");
                // Back keeps the selection and repair flag, so the same games stay ticked for
                // another attempt.
                b.AddAttribute(117, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => _stage = Stage.Select));
                b.AddContent(118, "Back");
                b.CloseElement();
                b.AddMarkupContent(119, "\n");
                b.OpenElement(120, "button");
                b.AddAttribute(121, "class", "primary");
                // Done and Close both raise the parent's OnClose; the dialog itself does not reset
                // its state.
                b.AddAttribute(122, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, OnClose));
                b.AddContent(123, "Done");
                b.CloseElement();
                break;
        }
    }
}
