/*
 * Lists the entries of Garry's Mod's mount.cfg with their state, and lets the user remove the ones
 * marked Missing. Load calls MountConfig.Check and stores the entries, or stores a parse error
 * message. The body shows the error, a "nothing mounted" notice when the result is null, or counts
 * and one row per entry. RemoveBroken confirms the list with the user, hands the missing keys to
 * MountConfig.Remove, records a status message, and always reloads so the list matches the file.
 * `_message` stays set across later reloads.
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
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace Torvalio.GameUtils.UI.Dialogs;

public class MountCheckDialog : Prism.UI.PanelComponent
{
    private IReadOnlyList<MountEntry>? _entries;
    private string? _error;
    private string? _message;
    [Inject]
    private IDialogs Dialogs { get; set; } = null!;
    [Parameter]
    public EventCallback OnClose { get; set; }

    [Inject]
    private SteamLocator Steam { get; set; } = null!;

    /// <summary>
    /// This is rebuilt as a new list on every access; the render and footer code read it several
    /// times per render. With no entries loaded it is empty.
    /// </summary>
    private IReadOnlyList<MountEntry> Broken =>
        _entries?.Where(e => e.State == MountState.Missing).ToList() ?? [];

    /// <summary>
    /// Every state other than Ok and Empty, including Missing, maps to "danger". The same mapping
    /// colors both the row dot and the badge.
    /// </summary>
    private static string Tone(MountState state) => state switch
    {
        MountState.Ok => "good",
        MountState.Empty => "warn",
        _ => "danger"
    };

    protected override void OnInitialized() => Load();

    private void Load()
    {
        try
        {
            // On success the error is cleared. On a FormatException, any previously loaded
            // `_entries` stay in place, but the body shows only the error because it checks
            // `_error` first.
            _entries = MountConfig.Check(Steam.GamePath);
            _error = null;
        }
        catch (FormatException ex)
        {
            // Only FormatException is caught here; any other exception from Check is not handled
            // by this method.
            _error = ex.Message + " Open it in a text editor to fix it, or delete it and mount your games again.";
        }
    }

    private int Count(MountState state) => _entries?.Count(e => e.State == state) ?? 0;

    private static string Describe(MountState state) => state switch
    {
        MountState.Ok => "Working",
        MountState.Empty => "Empty",
        _ => "Missing"
    };

    private void RemoveBroken()
    {
        // The keys are copied into an array so the confirmation text, the removal and the count in
        // the message all use the same set.
        var keys = Broken.Select(e => e.Key).ToArray();
        // Each key goes on its own line, indented by two spaces. For example, keys "cstrike" and
        // "tf" become "  cstrike\n  tf".
        var list = string.Join("\n", keys.Select(k => "  " + k));
        // Index 0 is "Remove"; any other choice returns before the file is touched.
        if (Dialogs.Message("Remove missing entries", "Remove these from mount.cfg?\n\n" + list +
                "\n\nA copy of the file as it is now is kept as mount.cfg.bak.", MessageKind.Question,
                ["Remove", "Cancel"]) != 0) return;

        try
        {
            MountConfig.Remove(Steam.GamePath, keys);
            _message = $"Removed {keys.Length}. The previous mount.cfg is saved as mount.cfg.bak. Restart Garry's Mod if it's open.";
        }
        catch (Exception ex) when (ex is IOException or UnauthorizedAccessException or FormatException)
        {
            Log.Write($"Removing mount entries failed: {ex}");
            _message = "Couldn't change mount.cfg: " + ex.Message;
        }

        // The file is reloaded after both success and failure, so the rows and counts show what is
        // actually on disk now.
        Load();
    }

    private void OpenFile() => Shell.Open(MountConfig.FilePath(Steam.GamePath));

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenComponent<Modal>(0);
        builder.AddComponentParameter(1, "Title", "Check Mounted Games");
        builder.AddComponentParameter(2, "Icon", "list-check-solid-full");
        builder.AddComponentParameter(3, "Class", "wide");
        builder.AddComponentParameter(4, "OnClose", EventCallback.Factory.Create(this, OnClose));
        builder.AddComponentParameter(5, "ChildContent", (RenderFragment)RenderBody);
        builder.AddComponentParameter(56, "Footer", (RenderFragment)RenderFooter);
        builder.CloseComponent();
    }

    private void RenderBody(RenderTreeBuilder b)
    {
        // A read error takes precedence over everything else, including any older entries and
        // message.
        if (_error != null)
        {
            b.OpenElement(6, "div");
            b.AddAttribute(7, "class", "callout danger");
            b.AddMarkupContent(8, "<label class=\"callout-title\">mount.cfg couldn't be read</label>");
            b.OpenElement(9, "label");
            b.AddAttribute(10, "class", "muted small");
            b.AddContent(11, _error);
            b.CloseElement();
            b.CloseElement();
            return;
        }

        // A null result from Check is shown as nothing being mounted; this is different from an
        // empty list, which still shows the counts and an empty list.
        if (_entries == null)
        {
            b.AddMarkupContent(12, "<div class=\"callout\"><label class=\"callout-title\">Nothing is mounted</label>" +
                "<label class=\"muted small\">There's no mount.cfg yet. Game Mounting creates one when it installs a game.</label></div>");
            return;
        }

        b.AddMarkupContent(13, "<label class=\"muted\">Garry's Mod loads extra content from the folders in its mount.cfg. Entries whose folder has gone (a game moved or uninstalled) mount nothing, so the content they provided shows as missing. Empty folders are harmless and are left alone.</label>");

        b.OpenElement(14, "div");
        b.AddAttribute(15, "class", "row");

        b.OpenElement(16, "label");
        b.AddAttribute(17, "class", "badge good");
        // The working count is always shown, even when it is zero. The empty and missing badges
        // appear only when their count is above zero.
        b.AddContent(18, Count(MountState.Ok));
        b.AddContent(19, " working");
        b.CloseElement();

        if (Count(MountState.Empty) > 0)
        {
            b.OpenElement(20, "label");
            b.AddAttribute(21, "class", "badge warn");
            b.AddContent(22, Count(MountState.Empty));
            b.AddContent(23, " empty");
            b.CloseElement();
        }

        if (Broken.Count > 0)
        {
            b.OpenElement(24, "label");
            b.AddAttribute(25, "class", "badge danger");
            b.AddContent(26, Broken.Count);
            b.AddContent(27, " missing");
            b.CloseElement();
        }

        b.AddMarkupContent(28, "<div class=\"grow\"></div>");
        b.OpenElement(29, "button");
        b.AddAttribute(30, "class", "flat small-button");
        // "Check again" calls Load directly. It doesn't clear `_message`, so the last removal
        // message stays visible.
        b.AddAttribute(31, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, Load));
        b.AddContent(32, "Check again");
        b.CloseElement();
        b.CloseElement();

        b.OpenElement(34, "scrollpanel");
        b.AddAttribute(35, "class", "list mounts");
        foreach (var entry in _entries)
        {
            b.OpenElement(36, "div");
            b.AddAttribute(37, "class", "mount-row");

            b.OpenElement(38, "div");
            b.AddAttribute(39, "class", "dot " + Tone(entry.State));
            b.CloseElement();

            b.OpenElement(41, "div");
            b.AddAttribute(42, "class", "check-text");
            b.OpenElement(43, "label");
            b.AddContent(44, entry.Key);
            b.CloseElement();
            b.OpenElement(46, "label");
            b.AddAttribute(47, "class", "faint small path");
            b.AddContent(48, entry.Path);
            b.CloseElement();
            b.CloseElement();

            // The reinstall hint is shown only for entries whose Ours value is set and whose state
            // isn't Ok.
            if (entry.Ours != null && entry.State != MountState.Ok)
                b.AddMarkupContent(49, "<label class=\"faint small\">Reinstall it from Game Mounting</label>");

            b.OpenElement(50, "label");
            b.AddAttribute(51, "class", "badge " + Tone(entry.State));
            b.AddContent(52, Describe(entry.State));
            b.CloseElement();

            b.CloseElement();
        }
        b.CloseElement();

        if (_message != null)
        {
            b.OpenElement(53, "label");
            b.AddAttribute(54, "class", "muted small");
            b.AddContent(55, _message);
            b.CloseElement();
        }
    }

    private void RenderFooter(RenderTreeBuilder b)
    {
        // Opening the file needs both a game path and loaded entries. After a parse error the
        // button is hidden, unless entries from an earlier successful load are still held.
        if (Steam.GamePath != null && _entries != null)
        {
            b.OpenElement(57, "button");
            b.AddAttribute(58, "class", "flat");
            b.AddAttribute(59, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, OpenFile));
            b.AddContent(60, "Open mount.cfg");
            b.CloseElement();
            b.AddMarkupContent(61, "<div class=\"grow\"></div>");
        }

        b.OpenElement(62, "button");
        b.AddAttribute(63, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, OnClose));
        b.AddContent(64, "Close");
        b.CloseElement();

        // The remove button appears only when there are missing entries. The label handles the
        // singular: one entry gives "1 missing entry", three give "3 missing entries".
        if (Broken.Count > 0)
        {
            b.OpenElement(65, "button");
            b.AddAttribute(66, "class", "danger");
            b.AddAttribute(67, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, RemoveBroken));
            b.AddContent(68, "Remove ");
            b.AddContent(69, Broken.Count == 1 ? "1 missing entry" : $"{Broken.Count} missing entries");
            b.CloseElement();
        }
    }
}
