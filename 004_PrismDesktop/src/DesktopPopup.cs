using System.Numerics;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Prism.UI;

namespace Prism.Desktop;

/// <summary>
/// A popup element: a window of its own the desktop creates when Open is set, floated at the anchor's
/// position and laid out and styled like any other panel. Menus and select dropdowns are this element
/// underneath — <see cref="BuiltInClass"/> is what adds the shipped behaviour, and a pane gets all of it
/// by writing <c>&lt;desktoppopup&gt;</c> itself.
/// </summary>
public class DesktopPopup : PanelComponent
{
    private bool _open;
    private string? _class, _style;

    internal const uint DefaultClearColor = 0xFF1E2129;

    public DesktopPopup()
    {
        ElementName = "desktoppopup";
        // Starts hidden, because the element itself never shows; its content renders in the
        // popup's own window.
        base.SetProperty("style", "display: none");
    }

    /// <summary>True while the surface is open.</summary>
    [Parameter] public bool Open { get; set; }

    [Parameter] public EventCallback<bool> OpenChanged { get; set; }

    /// <summary>The element to position under; with none, the popup anchors to its own parent.</summary>
    [Parameter] public ElementReference? Anchor { get; set; }

    /// <summary>The panel to position under, when the anchor is a component's — <c>&lt;Select&gt;</c>
    /// passes itself, which the reference above cannot carry.</summary>
    [Parameter] public Panel? AnchorPanel { get; set; }

    /// <summary>An exact top-left position — for a context menu, under the click that asked for it,
    /// which no anchor element is. Takes precedence over the anchor.</summary>
    [Parameter] public Vector2? AnchorPoint { get; set; }

    /// <summary>Where the surface opens relative to its anchor, as "bottom-start".</summary>
    [Parameter] public string Placement { get; set; } = "bottom-start";

    /// <summary>Gap between the anchor and this surface, in CSS pixels.</summary>
    [Parameter] public float Offset { get; set; }

    /// <summary>How the surface behaves across windows.</summary>
    [Parameter] public PopupKind Kind { get; set; }

    /// <summary>Close when something inside is clicked — a menu's items; a select's is its own.</summary>
    [Parameter] public bool CloseOnClick { get; set; }

    /// <summary>Make the surface at least as wide as its anchor.</summary>
    [Parameter] public bool MatchAnchorWidth { get; set; }

    [Parameter] public bool LightDismiss { get; set; } = true;

    /// <summary>Round the interior clip and fill the surface's own corners to match.</summary>
    [Parameter] public bool Rounded { get; set; } = true;

    /// <summary>The surface's background colour.</summary>
    [Parameter] public uint ClearColor { get; set; } = DefaultClearColor;

    /// <summary>A window border colour this surface keeps; null keeps the frame it was built with.</summary>
    [Parameter] public uint? BorderColor { get; set; }

    /// <summary>Raised when the popup asks to be closed from within.</summary>
    [Parameter] public EventCallback OnDismiss { get; set; }

    [Inject] private IDesktop Desktop { get; set; } = null!;

    /// <summary>The window that shows this popup while it is open.</summary>
    internal AppWindow? Window { get; set; }

    internal PopupHost? Host => Window?.Host;

    /// <summary>The class the component ships on its host panel.</summary>
    internal virtual string BuiltInClass => "desktop-popup";

    private DesktopApp App => (DesktopApp)Desktop;

    /// <summary>The panel to position under: none when an exact point is given, else the anchor panel,
    /// else the anchor element's panel, else this element's parent.</summary>
    internal Panel? ResolveAnchor()
    {
        // An exact point means there is no anchor panel to place against.
        if (AnchorPoint.HasValue) return null;
        if (AnchorPanel is not null) return AnchorPanel;
        if (Anchor is { } anchor && Renderer?.GetPanel(anchor) is { } panel) return panel;
        return Parent;
    }

    protected override void BuildRenderTree(RenderTreeBuilder builder) { }

    protected override void OnParametersSet()
    {
        // Only a change of Open shows or hides the popup, so a re-render with the same value does
        // not reopen it.
        if (Open != _open)
        {
            _open = Open;
            if (Open) App.ShowPopup(this);
            else App.HidePopup(this);
        }

        // An open surface follows a change of anchor or parameters.
        Host?.Refresh();
    }

    public override void SetProperty(string name, object? value)
    {
        // Class and style are kept for the host panel, not set on this hidden element.
        switch (name.ToLowerInvariant())
        {
            case "class":
                _class = value?.ToString();
                Host?.ApplyAttributes();
                return;
            case "style":
                _style = value?.ToString();
                Host?.ApplyAttributes();
                return;
            default:
                base.SetProperty(name, value);
                return;
        }
    }

    /// <summary>The host panel's class: what the component shipped, then the caller's own.</summary>
    internal string HostClass => string.IsNullOrWhiteSpace(_class) ? BuiltInClass : BuiltInClass + " " + _class;
    internal string? HostStyle => _style;

    /// <summary>A panel asked to close from within — pressing Esc among its own content.</summary>
    internal void Dismissed()
    {
        // Neither callback is awaited, so Dismissed returns before they finish.
        if (OnDismiss.HasDelegate) _ = OnDismiss.InvokeAsync();
        if (OpenChanged.HasDelegate) _ = OpenChanged.InvokeAsync(false);
    }

    protected override void OnDeleted()
    {
        base.OnDeleted();
        // Hides the window only if the popup is still showing, so deleting it does not leave the
        // window open.
        if (Window is not null) App.HidePopup(this);
    }
}

/// <summary><c>&lt;desktopmenu&gt;</c>: a popup that closes when its contents are clicked, which a context menu does.</summary>
public class DesktopMenu : DesktopPopup
{
    public DesktopMenu()
    {
        ElementName = "desktopmenu";
        CloseOnClick = true;
    }

    internal override string BuiltInClass => "desktop-popup desktop-menu";
}
