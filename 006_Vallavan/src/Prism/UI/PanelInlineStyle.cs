namespace Prism.UI;

/// <summary>
/// The per-element inline style overlay (the <see cref="Panel.Style"/> attribute).
/// Mutating it restyles this panel alone instead of invalidating the whole tree, so
/// the per-step style changes of scripted views stay proportional to what they touch.
/// </summary>
public sealed class PanelInlineStyle : Styles
{
    private readonly Panel _panel;

    internal PanelInlineStyle(Panel panel)
    {
        _panel = panel;
    }

    /// <summary>
    /// The base notification runs before this panel is marked dirty. Descendants are not restyled.
    /// </summary>
    protected override void Changed()
    {
        base.Changed();
        _panel.MarkStyleDirty(false);
    }
}
