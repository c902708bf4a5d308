/*
 * Shows a modal that installs or removes Torvalio's Discord Rich Presence files in the Garry's Mod
 * folder found by the Steam locator. OnInitialized reads the platform support, the detected build
 * and the installed build once, and preselects a build. The body and footer then pick one of three
 * views from the shared fields: an "unsupported" notice, an install/remove result, or the build
 * picker. Install and Uninstall fill `_result`, which swaps the picker for a callout. Back clears
 * `_result` and returns to the picker. Every change is to fields only; the event callbacks
 * re-render the component afterwards.
 */
using Torvalio.GameUtils.Core;
using Torvalio.GameUtils.Models;
using Torvalio.GameUtils.Services;
using Torvalio.GameUtils.Steam;
using Torvalio.GameUtils.UI.Components;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Prism.Desktop;
using System;

namespace Torvalio.GameUtils.UI.Dialogs;

public class DiscordDialog : Prism.UI.PanelComponent
{
    /// <summary>
    /// One row per build the user can pick: the enum value, the radio title, a hint for telling the
    /// builds apart in the Steam library, the screenshot file under Assets/img, and the
    /// screenshot's display width in pixels.
    /// </summary>
    private static readonly (GameArch Arch, string Name, string Tag, string Shot, int Width)[] Options =
    [
        (GameArch.Win32, "32-bit (x86)", "Garry's Mod has no tag after its name.", "gmod_default.png", 293),

        (GameArch.Win64, "64-bit (x64)", "Garry's Mod ends with [x86-64].", "gmod_x64.png", 236),
    ];

    /// <summary>
    /// `_arch` is the build selected in the picker, `_detected` is what DiscordRpc found in the
    /// game folder, and `_installed` is the build whose files are present. Any of them can be null,
    /// meaning none.
    /// </summary>
    private GameArch? _arch, _detected, _installed;
    private bool _supported;

    /// <summary>
    /// While this is set, the body shows only this callout and the footer shows Done, plus Back if
    /// Good is false. Null means the picker is showing.
    /// </summary>
    private (bool Good, string Title, string Text)? _result;

    [Inject]
    private Prism.Desktop.IDialogs Dialogs { get; set; } = null!;
    [Inject]
    private SteamLocator Steam { get; set; } = null!;

    /// <summary>Back to the arch picker after a failed install or removal.</summary>
    private void Back()
    {
        // The files are read again because a failed install or removal may have left the folder in
        // a different state than before.
        _result = null;
        _installed = DiscordRpc.Installed(Steam.GamePath);
    }

    [Parameter]
    public EventCallback OnClose { get; set; }

    protected override void OnInitialized()
    {
        // All three checks run once here against the same game path; nothing refreshes
        // `_supported` or `_detected` later.
        _supported = DiscordRpc.IsSupported(Steam.GamePath);
        _detected = DiscordRpc.Detect(Steam.GamePath);
        _installed = DiscordRpc.Installed(Steam.GamePath);
        // An existing install takes priority, so reopening the dialog selects the build already in
        // place. With nothing installed and nothing detected, `_arch` stays null and Install is
        // disabled.
        _arch = _installed ?? _detected;
    }

    private void Uninstall()
    {
        // Message returns the index of the chosen button, so only "Remove" (index 0) continues.
        // Cancel, or any other result, leaves everything unchanged.
        if (Dialogs.Message("Remove Discord Rich Presence", "Remove Torvalio's Discord Rich Presence from Garry's Mod?",
                MessageKind.Question, ["Remove", "Cancel"]) != 0) return;

        try
        {
            DiscordRpc.Uninstall(Steam.GamePath);
            // `_installed` is cleared only after Uninstall returns without throwing; on failure it
            // keeps its old value until Back reads the folder again.
            _installed = null;
            _result = (true, "Discord Rich Presence removed",
                "Your Discord status no longer shows Torvalio. You can install it again here at any time.");
        }
        catch (Exception ex)
        {
            Log.Write($"Removing Discord RPC failed: {ex}");
            // IO and access-denied errors get the hint about the game still running, since open
            // files can't be replaced. Other exceptions show only their own message. Every failure
            // is logged with its full exception text.
            _result = (false, "It couldn't be removed", ex is System.IO.IOException || ex is UnauthorizedAccessException
                ? ex.Message + " Is Garry's Mod still running?"
                : ex.Message);
        }
    }

    private void Install()
    {
        // This guard repeats the footer's disabled state: with no build selected, nothing happens.
        if (_arch is not { } arch) return;

        try
        {
            DiscordRpc.Install(Steam.GamePath, arch);
            // Recording the chosen build means a later Back shows "Installed for" that build
            // without waiting for a new check.
            _installed = arch;
            _result = (true, "Discord Rich Presence installed",
                $"The {(arch == GameArch.Win64 ? "64-bit" : "32-bit")} files are in {Steam.GamePath}. Start Garry's Mod and join a Torvalio server.");
        }
        catch (Exception ex)
        {
            Log.Write($"Installing Discord RPC failed: {ex}");
            _result = (false, "The install didn't finish", ex is System.IO.IOException || ex is UnauthorizedAccessException
                ? ex.Message + " Is Garry's Mod still running?"
                : ex.Message);
        }
    }

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        // The dialog is a Modal. Its body and footer are passed as render fragments that read the
        // current fields each time they render.
        builder.OpenComponent<Modal>(0);
        builder.AddComponentParameter(1, "Title", "Discord Rich Presence");
        builder.AddComponentParameter(2, "Icon", "discord");
        builder.AddComponentParameter(3, "Class", "wide");
        builder.AddComponentParameter(4, "OnClose", EventCallback.Factory.Create(this, OnClose));
        builder.AddComponentParameter(5, "ChildContent", (RenderFragment)RenderBody);
        builder.AddComponentParameter(69, "Footer", (RenderFragment)RenderFooter);
        builder.CloseComponent();
    }

    private void RenderBody(RenderTreeBuilder b)
    {
        // On an unsupported install only the explanation is shown, and the footer likewise offers
        // just Close.
        if (!_supported)
        {
            b.AddMarkupContent(6, "<label class=\"muted\">This installs the files for Torvalio's Discord Rich Presence, so your Discord status shows what you're playing on our servers.</label>");
            b.AddMarkupContent(7, "<div class=\"callout warn\"><label class=\"callout-title\">Not available for the Linux version of Garry's Mod</label>" +
                "<label class=\"muted small\">The Rich Presence module is built for Windows. It works when Garry's Mod runs through Proton: in Steam, open its Properties, then Compatibility, and choose \"Force the use of a specific Steam Play compatibility tool\". Once Steam has downloaded the Windows version, open this again.</label></div>");
            return;
        }

        // A result replaces the whole picker, so the user can't start a second action until they
        // press Back.
        if (_result is { } result)
        {
            b.OpenElement(51, "div");
            b.AddAttribute(52, "class", result.Good ? "callout good" : "callout danger");
            b.OpenElement(53, "label");
            b.AddAttribute(54, "class", "callout-title");
            b.AddContent(55, result.Title);
            b.CloseElement();
            b.OpenElement(57, "label");
            b.AddAttribute(58, "class", "muted small");
            b.AddContent(59, result.Text);
            b.CloseElement();
            b.CloseElement();
            return;
        }

        b.AddMarkupContent(8, "<label class=\"muted\">This installs the files for Torvalio's Discord Rich Presence, so your Discord status shows what you're playing on our servers. Choose the version of Garry's Mod you run: look at its name in your Steam library.</label>");

        // The Remove button appears only when some build is installed. It sits above the picker,
        // and the picker stays usable for reinstalling or switching builds.
        if (_installed is { } installed)
        {
            b.OpenElement(9, "div");
            b.AddAttribute(10, "class", "callout good");
            b.OpenElement(11, "label");
            b.AddAttribute(12, "class", "callout-title");
            b.AddContent(13, "Installed for ");
            b.AddContent(14, installed == GameArch.Win64 ? "64-bit" : "32-bit");
            b.CloseElement();
            b.AddMarkupContent(16, "<label class=\"muted small\">Install again to update it or to switch version, or remove it.</label>");
            b.OpenElement(17, "div");
            b.AddAttribute(18, "class", "row");
            b.OpenElement(19, "button");
            b.AddAttribute(20, "class", "danger");
            b.AddAttribute(21, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, Uninstall));
            b.AddContent(22, "Remove");
            b.CloseElement();
            b.CloseElement();
            b.CloseElement();
        }

        b.OpenElement(23, "div");
        b.AddAttribute(24, "class", "arch-options");
        // Sequence numbers repeat on every pass of this loop. Each iteration produces the same
        // element structure, and only the attribute values differ.
        foreach (var option in Options)
        {
            var arch = option.Arch;
            // Selection is shown in two ways: by the "on" class for styling and by aria-checked
            // for screen readers. Both come from this single comparison.
            var selected = _arch == arch;

            b.OpenElement(25, "div");
            b.AddAttribute(26, "class", "arch " + (selected ? "on" : ""));
            b.AddAttribute(27, "role", "radio");
            b.AddAttribute(28, "aria-checked", selected ? "true" : "false");
            // The lambda captures the per-iteration local, so each card selects its own build.
            // Clicking only changes the selection; nothing is installed until the footer button is
            // pressed.
            b.AddAttribute(29, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => _arch = arch));

            b.OpenElement(30, "div");
            b.AddAttribute(31, "class", "arch-head");
            b.OpenElement(32, "div");
            b.AddAttribute(33, "class", "radio " + (selected ? "on" : ""));
            b.CloseElement();
            b.OpenElement(35, "label");
            b.AddAttribute(36, "class", "arch-title");
            b.AddContent(37, option.Name);
            b.CloseElement();
            // The Detected badge marks the build found on disk, which may differ from both the
            // selection and the installed build.
            if (_detected == arch)
                b.AddMarkupContent(38, "<label class=\"badge good\">Detected</label>");
            b.CloseElement();

            b.OpenElement(40, "label");
            b.AddAttribute(41, "class", "muted small");
            b.AddContent(42, option.Tag);
            b.CloseElement();

            b.OpenElement(44, "div");
            b.AddAttribute(45, "class", "arch-shot");
            b.OpenElement(46, "image");
            // The width comes from the Options row, for example 293px for the 32-bit screenshot.
            b.AddAttribute(47, "src", "Assets/img/" + option.Shot);
            b.AddAttribute(48, "style", $"width: {option.Width}px;");
            b.CloseElement();
            b.CloseElement();

            b.CloseElement();
        }
        b.CloseElement();

        b.AddMarkupContent(50, "<label class=\"faint small\">Close Garry's Mod first: files it has open can't be replaced.</label>");
    }

    private void RenderFooter(RenderTreeBuilder b)
    {
        // Mirrors the body's unsupported view, so here the only action is Close.
        if (!_supported)
        {
            b.OpenElement(70, "button");
            b.AddAttribute(71, "class", "primary");
            b.AddAttribute(72, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, OnClose));
            b.AddContent(73, "Close");
            b.CloseElement();
            return;
        }

        // No result yet means the picker is showing, so the footer offers Close and Install.
        if (_result is not { } result)
        {
            b.OpenElement(74, "button");
            b.AddAttribute(75, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, OnClose));
            b.AddContent(76, "Close");
            b.CloseElement();

            b.OpenElement(78, "button");
            b.AddAttribute(79, "class", "primary");
            // Install is disabled until a build is selected. This only happens when nothing was
            // installed or detected at startup and the user hasn't clicked a card yet.
            b.AddAttribute(80, "disabled", _arch is null);
            b.AddAttribute(81, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, Install));
            // The label tells a fresh install from a reinstall or build switch by checking
            // `_installed`.
            b.AddContent(82, _installed is null ? "Install" : "Install again");
            b.CloseElement();
            return;
        }

        // Back is offered only after a failure, so the user can retry. After a success the only
        // choice is Done.
        if (!result.Good)
        {
            b.OpenElement(83, "button");
            b.AddAttribute(84, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, Back));
            b.AddContent(85, "Back");
            b.CloseElement();
        }

        b.OpenElement(86, "button");
        b.AddAttribute(87, "class", "primary");
        b.AddAttribute(88, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, OnClose));
        b.AddContent(89, "Done");
        b.CloseElement();
    }
}
