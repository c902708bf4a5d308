using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Prism.UI;

namespace Prism.Desktop;

/// <summary>
/// The panel a popup's window hosts: it carries the popup's stylesheets so its subtree is skinned
/// and measured like any other panel, cascades its window down so the subtree can render components,
/// and closes a menu when one of its items is clicked.
/// </summary>
internal sealed class PopupHost : PanelComponent
{
    private float _minWidth;

    public PopupHost()
    {
        ElementName = "desktoppopuphost";
    }

    [Parameter] public DesktopPopup Owner { get; set; } = null!;
    [Parameter] public IAppWindow OwnerWindow { get; set; } = null!;

    protected override void OnInitialized()
    {
        // The surface is a window of its own, outside the owner's tree, so it takes the stylesheets of
        // the owner and its ancestors up to the root, outermost first.
        var inherited = new List<StyleSheet>();
        // Walks up from the owner and stops before the root panel. Each level's sheets are
        // inserted at the front, so ancestors come first and a sheet already taken is skipped.
        for (Panel? at = Owner; at is not null; at = at.Parent)
        {
            if (at is RootPanel) break;
            for (var i = at.StyleSheets.Count - 1; i >= 0; i--)
                if (!inherited.Contains(at.StyleSheets[i])) inherited.Insert(0, at.StyleSheets[i]);
        }

        foreach (var sheet in inherited)
            AddStyleSheet(sheet);

        ApplyAttributes();
    }

    /// <summary>The owner moved or changed; re-render so the window follows.</summary>
    public void Refresh() => StateHasChanged();

    /// <summary>
    /// The host's class — the component's shipped class, then the caller's via its <c>class</c>
    /// attribute — and its style, with the minimum width last set.
    /// </summary>
    public void ApplyAttributes()
    {
        SetProperty("class", Owner.HostClass);

        var style = "position: absolute; left: 0px; top: 0px;";
        if (_minWidth > 0)
            style += $" min-width: {_minWidth.ToString("0.##", System.Globalization.CultureInfo.InvariantCulture)}px;";

        // The caller's style comes last, so its declarations override the host's positioning.
        SetProperty("style", $"{style} {Owner.HostStyle}");
    }

    /// <summary>Sets the host's minimum width in CSS pixels; true when it changed.</summary>
    public bool SetMinWidth(float css)
    {
        // Changes under half a pixel are ignored, which avoids re-applying the style for jitter.
        if (MathF.Abs(css - _minWidth) < 0.5f) return false;

        _minWidth = css;
        ApplyAttributes();
        return true;
    }

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenComponent<CascadingValue<IAppWindow>>(0);
        builder.AddComponentParameter(1, "Value", OwnerWindow);
        // Fixed, because the owner window does not change over the host's life.
        builder.AddComponentParameter(2, "IsFixed", true);
        builder.AddComponentParameter(3, "ChildContent", Owner.ChildContent);
        builder.CloseComponent();
    }

    protected override void OnEvent(PanelEvent e)
    {
        base.OnEvent(e);

        // A menu closes when one of its items runs — anywhere in it, since an item may hold markup of
        // its own. Clicks on the host panel itself do not count.
        if (e.Name == "onclick" && !ReferenceEquals(e.Target, this) && Owner.CloseOnClick)
            Owner.Window?.RequestDismiss();
    }
}
