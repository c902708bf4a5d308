using System.Runtime.CompilerServices;
using System.Numerics;

namespace Prism.UI;

/// <summary>
/// Per-window bookkeeping for popovers and which one may dismiss on an outside
/// press. Kept here rather than in <see cref="RootPanel"/> so a window without
/// popovers pays for nothing.
/// </summary>
public sealed class Overlays
{
    /// <summary>The hover tooltip's delay, in seconds.</summary>
    public static double TooltipDelay { get; set; } = 0.5;

    /// <summary>
    /// Weak keys let a closed window and its Overlays be collected together.
    /// </summary>
    private static readonly ConditionalWeakTable<RootPanel, Overlays> s_roots = new();

    private readonly RootPanel _root;
    private int _serial;
    private readonly List<Popover> _open = new();

    private Panel? _tipOwner;
    private double _tipSince;
    private Tooltip? _tip;
    private Vector2 _tipPoint;

    private Overlays(RootPanel root) { _root = root; }

    public static Overlays For(RootPanel root) => s_roots.GetValue(root, r => new Overlays(r));

    /// <summary>
    /// The tooltip's deadline, while one is pending — so a wait-till-idle loop can
    /// come back for it instead of sleeping through it.
    /// </summary>
    public double NextChangeAt(double now) => _tipOwner != null && _tip == null ? _tipSince + TooltipDelay : double.PositiveInfinity;

    public IReadOnlyList<Popover> Open => _open;

    /// <summary>The visible tooltip, if any — there is one per window.</summary>
    public Tooltip? CurrentTooltip => _tip;

    internal void Track(Popover p)
    {
        // OpenSerial 0 means never opened, so the list is searched only for popovers that have
        // been tracked before.
        if (p.OpenSerial != 0 && _open.Contains(p)) return;
        // Reopening after a prune gives a fresh serial, so the latest opened is the one Escape
        // closes first.
        p.OpenSerial = ++_serial;
        _open.Add(p);
    }

    /// <summary>
    /// Drops popovers that were deleted or moved to another window before any placement or
    /// dismissal.
    /// </summary>
    private void Prune() => _open.RemoveAll(p => p.IsDeleted || p.IsDeleting || p.FindRootPanel() != _root);

    /// <summary>After layout — place each popover against its anchor's current bounds.</summary>
    public void AfterLayout()
    {
        Prune();
        UpdateTooltip();
        // Copied because RequestDismiss can run handlers that change the list while it is walked.
        foreach (var p in _open.ToArray())
        {
            if (!p.IsShown) continue;
            var anchor = p.EffectiveAnchor;
            // An anchor deleted or moved out of this window dismisses the popover; a point anchor
            // never does.
            if (p.AnchorPoint == null && (anchor == null || anchor.IsDeleted || anchor.FindRootPanel() != _root))
            {
                p.RequestDismiss();     // the anchor is gone for good
                continue;
            }
            // A point becomes a zero-size rect, so Position puts the popover's corner right at the
            // point plus the gap.
            var target = p.AnchorPoint is Vector2 pt ? new UiRect(pt.X, pt.Y, 0, 0) : anchor!.ScreenBounds();
            // The gap is scaled with the window.
            Place(p, target, p.Placement, p.Offset * _root.Scale);
        }
        // A lingering tooltip hangs off the pointer rather than an element.
        if (_tip != null && !_tip.IsDeleting && _tip.Parent != null)
            Place(_tip, new UiRect(_tipPoint.X, _tipPoint.Y, 0, 0), Placement.Default, 20f * _root.Scale);
    }

    /// <summary>
    /// Where a popover's measured box goes: beside its target, flipped when the
    /// side it opens onto can't hold it and the other has more room, clamped into
    /// the window. The offset is written as a position override and laid out again
    /// at once, so the draw that follows sees it.
    /// </summary>
    private void Place(Panel p, UiRect target, Placement placement, float gap)
    {
        // Before the first style pass there is no measured size to place.
        if (!p.StyleComputedOnce) return;
        var lay = p.Layout;
        var w = float.IsNaN(lay.Width) ? 0f : lay.Width;
        var h = float.IsNaN(lay.Height) ? 0f : lay.Height;
        var area = _root.PanelBounds;
        var side = placement.Side;
        var pos = Position(target, w, h, side, placement.Align, gap);

        var vertical = side is Placement.Sides.Bottom or Placement.Sides.Top;
        var before = vertical ? target.Top - gap : target.Left - gap;
        var after = vertical ? area.Bottom - target.Bottom - gap : area.Right - target.Right - gap;
        var extent = vertical ? h : w;
        // Flips only when the box overflows its side and the opposite side has strictly more room,
        // e.g. 300 tall, 200 below, 400 above flips to Top.
        if (side is Placement.Sides.Bottom or Placement.Sides.Right ? extent > after && before > after : extent > before && after > before)
        {
            side = side switch
            {
                Placement.Sides.Bottom => Placement.Sides.Top,
                Placement.Sides.Top => Placement.Sides.Bottom,
                Placement.Sides.Right => Placement.Sides.Left,
                _ => Placement.Sides.Right
            };
            pos = Position(target, w, h, side, placement.Align, gap);
        }
        if (p is Popover popover && popover.PlacedSide != side)
        {
            popover.PlacedSide = side;
            // The "side" attribute lets stylesheets style the flipped state, such as an arrow; it
            // is written only when it changes.
            popover.SetAttribute("side", side.ToString().ToLowerInvariant());
        }

        // Clamped after the flip; a box larger than the window pins to its left or top edge, since
        // Max is applied last.
        pos.X = MathF.Max(area.Left, MathF.Min(pos.X, area.Right - w));
        pos.Y = MathF.Max(area.Top, MathF.Min(pos.Y, area.Bottom - h));
        // Rounded to whole pixels to keep text and edges sharp.
        pos = new(MathF.Round(pos.X), MathF.Round(pos.Y));

        var dx = pos - new Vector2(lay.Left, lay.Top);
        // Relayout happens only when the offset or box moved, which avoids a layout pass every
        // frame.
        if (dx != p.PlacementOffset || p.Box.Rect.X != pos.X || p.Box.Rect.Y != pos.Y)
        {
            p.PlacementOffset = dx;
            p.FinalizeLayout();
        }
    }

    private static Vector2 Position(UiRect a, float w, float h, Placement.Sides side, Placement.Alignment align, float gap)
    {
        // Center of a 100 wide anchor at x 50 with a 40 wide box gives (50 + 150 - 40) / 2 = 80.
        float Along(float start, float end, float size) => align switch
        {
            Placement.Alignment.Center => (start + end - size) / 2,
            Placement.Alignment.End => end - size,
            _ => start
        };
        return side switch
        {
            Placement.Sides.Top => new Vector2(Along(a.Left, a.Right, w), a.Top - gap - h),
            Placement.Sides.Right => new Vector2(a.Right + gap, Along(a.Top, a.Bottom, h)),
            Placement.Sides.Left => new Vector2(a.Left - gap - w, Along(a.Top, a.Bottom, h)),
            _ => new Vector2(Along(a.Left, a.Right, w), a.Bottom + gap)
        };
    }

    /// <summary>
    /// A tooltip lingers over the element it names once the pointer has rested a
    /// beat, and goes with the first move afterwards. The element is whichever
    /// ancestor carries the <c>title</c> — so a tooltip on a row's label reads the
    /// same whether the pointer is on the glyph or the gap beside it.
    /// </summary>
    private static Panel? TitleOwner(Panel? p) => p is not (null or RootPanel)
        ? p is Tooltip
            ? null
            : !string.IsNullOrEmpty(p.GetAttribute("title")) ? p : TitleOwner(p.Parent)
        : null;

    private void UpdateTooltip()
    {
        // No tooltip while a button is held, so a drag never raises one.
        var owner = _root.PressedPanel == null ? TitleOwner(_root.HoveredPanel) : null;
        if (owner != _tipOwner)
        {
            HideTooltip();
            _tipOwner = owner;
            // The delay restarts whenever the title owner changes, including a change to none.
            _tipSince = _root.Time;
        }
        if (owner == null) return;

        var text = owner.GetAttribute("title")!;
        if (_tip != null)
        {
            // A title changed while visible updates the shown tip instead of restarting the delay.
            if (_tip.Text.Text != text) _tip.Text.Text = text;
            return;
        }
        if (_root.Time - _tipSince < TooltipDelay) return;

        // Pinned to the pointer where it appeared; later moves don't carry it along.
        _tipPoint = _root.MousePosition;
        _tip = new Tooltip(text);
        // A panel measured by its content can't hold children, so climb to the
        // first one that can.
        var anchor = owner;
        while (anchor.Layout.HasMeasureFunction && anchor.Parent != null) anchor = anchor.Parent;
        // Inserted as the anchor's first child (index -1 as passed), inside the owner's subtree.
        anchor.AddChild(_tip, -1);
    }

    private void HideTooltip()
    {
        if (_tip == null) return;
        // Deleted like any panel, so an :outro rule can still play.
        _tip.Delete();
        _tip = null;
    }

    /// <summary>
    /// A press: the tooltip goes, and each shown, dismissable popover is asked
    /// to dismiss unless the press landed inside it or its anchor.
    /// </summary>
    public void PointerDown(Panel? target)
    {
        Prune();
        HideTooltip();
        foreach (var p in _open.ToArray())
        {
            if (!p.Dismissable || !p.IsShown) continue;
            // A press on the popover, its anchor, or anything inside either keeps it open, so
            // clicking the anchor won't close and reopen it.
            if (target != null && (target.IsAncestor(p) || p.EffectiveAnchor is { } anchor && target.IsAncestor(anchor))) continue;
            p.RequestDismiss();
        }
    }

    /// <summary>The topmost open popover dismissable on press — what Escape closes.</summary>
    public Popover? Topmost()
    {
        Prune();
        Popover? best = null;
        foreach (var p in _open)
            if (p.Dismissable && p.IsShown && (best == null || p.OpenSerial > best.OpenSerial)) best = p;
        return best;
    }
}
