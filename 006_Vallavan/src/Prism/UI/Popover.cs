using System.Numerics;
using System.Runtime.CompilerServices;

namespace Prism.UI;

/// <summary>
/// A panel floating on the top layer, outside the flow of its container —
/// the body of a dropdown, tooltip, flyout or listbox. <see cref="Overlays"/>
/// places it after layout from its <see cref="Anchor"/> + <see cref="Placement"/>.
/// </summary>
/// <remarks>
/// <para>Open state is a stylesheet concern: a popover with <c>display: hidden</c>
/// is neither placed nor dismissed, and removing that opens it.</para>
/// <para>Without an <see cref="Anchor"/> it hangs off its parent; with an
/// <see cref="AnchorPoint"/> (a context menu, say) it hangs off that spot.</para>
/// </remarks>
public class Popover : Panel
{
    /// <summary>Side and alignment — <c>"bottom-start"</c>.</summary>
    public Placement Placement { get; set; } = Placement.Default;

    /// <summary>
    /// Whether a press outside the popover and its anchor, or Escape, dismisses it.
    /// </summary>
    public bool Dismissable { get; set; } = true;

    public Popover()
    {
        ElementName = "popover";
        // Top layer keeps the popover out of its container's flow and clipping, which placement in
        // window coordinates relies on.
        TopLayer = true;
    }

    /// <summary>The panel it hangs off — the natural parent is the fallback.</summary>
    public Panel? Anchor { get; set; }

    /// <summary>
    /// A spot itself (screen pixels) to hang off — a context menu, which has
    /// no panel under it. Takes precedence over <see cref="Anchor"/>.
    /// </summary>
    public Vector2? AnchorPoint { get; set; }

    /// <summary>Distance from the anchor, in pixels.</summary>
    public float Offset { get; set; } = 0;

    /// <summary>Raising order among open popovers.</summary>
    internal int OpenSerial { get; set; }

    /// <summary>The <see cref="Placement.Side"/> actually placed after the flip.</summary>
    public Placement.Sides PlacedSide { get; internal set; }

    /// <summary>
    /// A set AnchorPoint always yields null here, so callers must check AnchorPoint before treating
    /// null as a lost anchor.
    /// </summary>
    internal Panel? EffectiveAnchor => AnchorPoint != null ? null : Anchor ?? Parent;

    public override void Tick()
    {
        base.Tick();
        // Tracked every tick, so a popover enters the open list as soon as it is under a root;
        // Track ignores repeats.
        if (FindRootPanel() is { } root) Overlays.For(root).Track(this);
    }

    // Events from inside a popover stop here instead of bubbling further up
    // the tree, and are handed to the window root's event sink instead.
    protected override void OnEvent(PanelEvent e)
    {
        base.OnEvent(e);
        // ondismiss keeps bubbling so the code that owns the popover can hear the close request
        // and hide it.
        if (e.Propagate && e.Name != "ondismiss")
        {
            e.StopPropagation();
            // Stopped events still reach the root's sink, so window-level listeners see them
            // despite the cut in bubbling.
            if (ReportsEvents) (FindRootPanel() as IEventSink)?.Receive(e);
        }
    }

    public override void SetProperty(string name, object? value)
    {
        switch (name.ToLowerInvariant())
        {
            case "placement":
                Placement = Placement.Parse(value?.ToString());
                break;
            case "offset":
                // An unparsable offset becomes 0 rather than keeping the old value.
                Offset = float.TryParse(value?.ToString(), System.Globalization.NumberStyles.Float,
                    System.Globalization.CultureInfo.InvariantCulture, out var f) ? f : 0;
                break;
            case "dismissable":
                // Anything other than true, "true" or "1" turns dismissal off, including an empty
                // string.
                Dismissable = value is true || value is string s && (s == "true" || s == "1");
                break;
            case "anchorpoint":
                var xy = (value?.ToString() ?? "").Split(' ', StringSplitOptions.RemoveEmptyEntries);
                // Needs exactly two invariant-culture numbers, as in "120 48"; anything else
                // clears the point and falls back to Anchor.
                AnchorPoint = xy.Length == 2 && float.TryParse(xy[0], System.Globalization.NumberStyles.Float,
                    System.Globalization.CultureInfo.InvariantCulture, out var x) && float.TryParse(xy[1],
                    System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out var y)
                    ? new Vector2(x, y) : null;
                break;
            default:
                base.SetProperty(name, value);
                break;
        }
    }

    /// <summary>Close request — made when the anchor is gone or a press lands outside.</summary>
    internal void RequestDismiss()
    {
        // A popover already being deleted gets no second close event.
        if (!IsDeleting && !IsDeleted) OnDismissRequested();
    }

    /// <summary>
    /// By default, raises an <c>ondismiss</c> event. Override to choose what
    /// "close" means.
    /// </summary>
    protected virtual void OnDismissRequested() => CreateEvent(new PanelEvent("ondismiss", this));

    /// <summary>
    /// Whether events stopped at the popover are handed to the window root's
    /// event sink. Subclasses nobody listens to can opt out.
    /// </summary>
    protected virtual bool ReportsEvents => true;

    /// <summary>Open — laid out and shown: not deleting, not <c>display: hidden</c>.</summary>
    public bool IsShown => !IsDeleting && ComputedStyle.GetEnum(StyleProperty.Display, DisplayMode.Flex) != DisplayMode.None;
}
