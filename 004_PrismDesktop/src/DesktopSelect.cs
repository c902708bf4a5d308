namespace Prism.Desktop;

using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Prism.UI;

/// <summary>
/// A combo box: the closed state shows the selected option's label; open, it hosts a
/// <see cref="DesktopPopup"/> whose subtree carries the options, styled by its stylesheet like any other
/// panel. The caller owns the option list and the value — <see cref="Label"/> maps a value to its text,
/// so the list may hold whatever it likes. How a select looks and where it opens are the caller's, set
/// with the class, style and placement parameters a <c>&lt;Select&gt;</c> tag takes.
/// </summary>
public class DesktopSelect : PanelComponent
{
    private bool _open;

    /// <summary>The options, in order; the same list every render draws.</summary>
    [Parameter] public IReadOnlyList<string> Options { get; set; } = Array.Empty<string>();

    /// <summary>The selected option, or null when <see cref="Placeholder"/> should show.</summary>
    [Parameter] public string? Value { get; set; }
    [Parameter] public EventCallback<string?> ValueChanged { get; set; }

    /// <summary>The text an option or the closed value shows; the value itself when unset.</summary>
    [Parameter] public Func<string, string>? Label { get; set; }

    /// <summary>Gap between the closed element and the list opening, in CSS pixels.</summary>
    [Parameter] public float Offset { get; set; }

    /// <summary>Where the list opens, as "bottom-start" — the default — or another placement.</summary>
    [Parameter] public string Placement { get; set; } = "bottom-start";

    /// <summary>Shown when Value names no option.</summary>
    [Parameter] public string? Placeholder { get; set; }

    /// <summary>Extra classes on the opened list.</summary>
    [Parameter] public string? ListClass { get; set; }

    /// <summary>Extra classes on each option.</summary>
    [Parameter] public string? OptionClass { get; set; }

    /// <summary>Round the open list's corners.</summary>
    [Parameter] public bool Rounded { get; set; } = true;

    /// <summary>The open list's background colour.</summary>
    [Parameter] public uint ClearColor { get; set; } = DesktopPopup.DefaultClearColor;

    /// <summary>A window border colour the open list keeps — null keeps the frame it was built with.</summary>
    [Parameter] public uint? BorderColor { get; set; }

    public DesktopSelect()
    {
        ElementName = "desktopselect";
        AddClass("desktop-select");
        AddStyleSheetFromText("desktopselect { pointer-events: all; cursor: pointer; }", nameof(DesktopSelect));
    }

    private string LabelOf(string? value) => value is null ? "" : (Label?.Invoke(value) ?? value);

    protected override void OnEvent(PanelEvent e)
    {
        base.OnEvent(e);

        // A click landing inside toggles the list — the closed element only, since a click in the
        // list lands in the popup host and never reaches here.
        if (e.Name == "onclick" && e.Target.IsAncestor(this))
        {
            _open = !_open;
            StateHasChanged();
        }
    }

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        // Runs on every render, so the "open" class and aria-expanded always match _open.
        SetClass("open", _open);

        // The closed element is a combobox; the opened list speaks for its own options.
        SetProperty("role", "combobox");
        SetProperty("aria-expanded", _open ? "true" : "false");

        // A value that is not in Options counts as unselected and shows the placeholder if there
        // is one.
        var selected = Value is not null && Options.Contains(Value);
        builder.OpenElement(0, "label");
        builder.AddAttribute(1, "class", selected || Placeholder is null
            ? "desktop-select-value" : "desktop-select-value placeholder");
        builder.AddContent(2, selected || Placeholder is null ? LabelOf(Value) : Placeholder);
        builder.CloseElement();
        builder.AddContent(3, ChildContent);
        builder.OpenComponent<DesktopPopup>(4);
        builder.AddComponentParameter(5, "Open", _open);
        builder.AddComponentParameter(6, "OpenChanged",
            EventCallback.Factory.Create<bool>(this, open => _open = open));
        builder.AddComponentParameter(7, "AnchorPanel", this);
        builder.AddComponentParameter(8, "Placement", Placement);
        builder.AddComponentParameter(9, "MatchAnchorWidth", true);
        builder.AddComponentParameter(10, "CloseOnClick", true);
        builder.AddComponentParameter(11, "ClearColor", ClearColor);
        builder.AddComponentParameter(12, "BorderColor", BorderColor);
        builder.AddComponentParameter(13, "Offset", Offset);
        builder.AddComponentParameter(14, "Rounded", Rounded);
        builder.AddComponentParameter(15, "class",
            ListClass is null ? "desktop-select-list" : "desktop-select-list " + ListClass);
        builder.AddComponentParameter(16, "ChildContent", (RenderFragment)(list =>
        {
            foreach (var option in Options)
            {
                list.OpenElement(0, "button");
                // The key is the option's text, so duplicate options collide.
                list.SetKey(option);
                var classes = OptionClass is null ? "desktop-select-option" : "desktop-select-option " + OptionClass;
                list.AddAttribute(1, "class", option == Value ? classes + " selected" : classes);
                list.AddAttribute(2, "onclick", EventCallback.Factory.Create(this, () => Choose(option)));
                // The sequence numbers are out of order but unique, which the diffing requires.
                list.AddAttribute(4, "role", "option");
                list.AddAttribute(5, "aria-selected", option == Value ? "true" : "false");
                list.AddContent(3, LabelOf(option));
                list.CloseElement();
            }
        }));
        builder.CloseComponent();
    }

    private async Task Choose(string option)
    {
        // Choosing the current value raises no change.
        if (option == Value) return;
        Value = option;
        await ValueChanged.InvokeAsync(option);
    }
}
