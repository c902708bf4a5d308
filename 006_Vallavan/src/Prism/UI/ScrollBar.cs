using System.Numerics;

namespace Prism.UI;

/// <summary>
/// A scrollbar generated for a scrolling panel: a part within the owner (a child of it), so
/// styles and layout reach it. Thickness is the owner's ScrollbarThickness. The thumb is a child
/// ("thumb") sized to the viewport/scroll-size ratio; dragging it scrolls the owner, and a click
/// on the track pages the owner toward the click.
/// </summary>
public sealed class ScrollBar : Panel
{
	public const float AutoThickness = 12f;
	public const float MinThumbLength = 20f;   // before the root's scale
	private const float ThumbInset = 0.15f;    // thumb inset on each side across the bar, as a fraction of the thickness

	private bool _dragging;
	private float _dragStartMouse, _dragStartOffset;
	// Last-computed geometry along the bar, for drag-time math.
	private float _thumbPosition, _thumbLength;

	internal ScrollBar(bool vertical)
	{
		IsVertical = vertical;
		ElementName = "scrollbar";
		AddClass(vertical ? "vertical" : "horizontal");
		Thumb = this.AddChild<Panel>("thumb");
	}

	public bool IsVertical { get; }

	/// <summary>Scrollbars are generated furniture, not content.</summary>
	internal override bool IsAuxiliary => true;
	public Panel Thumb { get; }

	/// <summary>Mouse pressed on the thumb and not yet released.</summary>
	public bool IsDragging => _dragging;

	private Panel? Owner => Parent;
	private float Axis(Vector2 v) => IsVertical ? v.Y : v.X;

	/// <summary>
	/// Sizes the bar and its thumb within the owner's padding box, colored from the owner's
	/// scrollbar track/thumb props.
	/// </summary>
	internal void Place(Panel owner)
	{
		float t = owner.ScrollbarThickness;
		var rp = owner.Box.RectPadding;
		// The corner cell stays free when both bars are shown.
		float cross = IsVertical ? (owner.HorizontalScrollbar != null) ? t : 0f
			: (owner.VerticalScrollbar != null) ? t : 0f;
		var bar = IsVertical
			? new UiRect(rp.Right - t, rp.Top, t, MathF.Max(0f, rp.Height - cross))
			: new UiRect(rp.Left, rp.Bottom - t, MathF.Max(0f, rp.Width - cross), t);
		SetBoxDirect(bar);

		float scale = owner.FindRootPanel()?.Scale ?? 1f;
		float barLength = Axis(bar.Size);
		float viewport = Axis(rp.Size);
		// The scroll size never counts as less than the viewport, keeping the ratio at or below 1
		// and maxOffset at or above 0.
		float scroll = MathF.Max(viewport, Axis(owner.ScrollSize));
		float maxOffset = MathF.Max(0f, scroll - viewport);
		// The thumb is proportional but at least MinThumbLength scaled, and never longer than the
		// bar: bar 200, viewport 200, scroll 4000 gives 10, raised to 20 at scale 1.
		float length = barLength <= 0f || scroll <= 0f
			? 0f
			: MathF.Min(barLength, MathF.Max(MinThumbLength * scale, barLength * viewport / scroll));
		// The offset is clamped so a past-the-end offset still puts the thumb inside the bar.
		float fraction = maxOffset > 0f ? Math.Clamp(Axis(owner.ScrollOffset) / maxOffset, 0f, 1f) : 0f;
		_thumbLength = length;
		// Remembered for the drag and track-click math, which runs between placements.
		_thumbPosition = (barLength - length) * fraction;

		// Thickness 12 gives an inset of round(1.8) = 2 px on each side, leaving an 8 px thumb.
		float thumbThickness = MathF.Round(t * ThumbInset);
		Thumb.SetBoxDirect(IsVertical
			? new UiRect(bar.X + thumbThickness, bar.Y + _thumbPosition, MathF.Max(0f, bar.Width - 2 * thumbThickness), length)
			: new UiRect(bar.X + _thumbPosition, bar.Y + thumbThickness, length, MathF.Max(0f, bar.Height - 2 * thumbThickness)));

		// The owner's scrollbar props drive the background colors of the bar and thumb; an unset
		// or auto color leaves the background unset, so default theming applies.
		static UiColor? ColorOf(Styles s, StyleProperty p)
		{
			var v = s[p];
			return !v.IsSet || v.Object == Styles.AutoColor ? null : v.Color;
		}
		static void SetColor(Panel p, UiColor? c)
		{
			if (c is { } v) p.Style.SetColor(StyleProperty.BackgroundColor, v);
			else p.Style.Unset(StyleProperty.BackgroundColor);
		}
		SetColor(Thumb, ColorOf(owner.ComputedStyle, StyleProperty.ScrollbarThumbColor));
		SetColor(this, ColorOf(owner.ComputedStyle, StyleProperty.ScrollbarTrackColor));
	}

	protected override void OnMouseDown(MousePanelEvent e)
	{
		if (e.Button != MouseButton.Left || Owner is not { } owner) return;
		float mouse = Axis(e.ScreenPosition);
		// Only a press directly on the thumb starts a drag; anything else on the bar counts as a
		// track click.
		if (ReferenceEquals(e.Target, Thumb))
		{
			_dragging = true;
			_dragStartMouse = mouse;
			_dragStartOffset = Axis(owner.ScrollOffset);
			SetClass("dragging", true);
		}
		else
		{
			// Track click pages the offset toward the click position.
			float page = Axis(owner.Box.RectPadding.Size) * 0.9f;
			// This is the thumb's leading edge, not its centre, so a click inside the thumb past
			// that edge pages forward.
			float thumbCenter = Axis(Box.Rect.Position) + _thumbPosition;
			float delta = mouse > thumbCenter ? page : -page;
			owner.ScrollBy(IsVertical ? 0 : delta, IsVertical ? delta : 0);
		}
		e.StopPropagation();
	}

	protected override void OnMouseMove(MousePanelEvent e)
	{
		if (!_dragging || Owner is not { } owner) return;
		// The thumb moves over bar length minus thumb length, mapped linearly onto 0..maxOffset:
		// track 180, max 1800 makes each pixel dragged scroll 10.
		float trackAvailable = Axis(Box.Rect.Size) - _thumbLength;
		float maxOffset = Axis(owner.MaxScrollOffset);
		// With no room to move or nothing to scroll the drag is ignored, which also avoids
		// dividing by zero.
		if (trackAvailable <= 0f || maxOffset <= 0f) return;
		// Measured from the press point and start offset rather than accumulated per move, so
		// rounding does not drift.
		float target = _dragStartOffset + (Axis(e.ScreenPosition) - _dragStartMouse) * maxOffset / trackAvailable;
		var current = owner.ScrollOffset;
		owner.ScrollTo(IsVertical ? new Vector2(current.X, target) : new Vector2(target, current.Y));
		e.StopPropagation();
	}

	protected override void OnMouseUp(MousePanelEvent e)
	{
		// Cleared on any mouse-up the bar receives, whatever the button.
		_dragging = false;
		SetClass("dragging", false);
	}

	// The bar does no wheel handling of its own.
	protected override void OnMouseWheel(MousePanelEvent e) { }
}
