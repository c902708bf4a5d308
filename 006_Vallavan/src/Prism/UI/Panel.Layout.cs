using System;
using System.Numerics;

namespace Prism.UI;

public partial class Panel
{
	internal void FinalizeLayout( float parentX, float parentY, bool force )
	{
		var layoutNode = Layout;
		// A fixed panel is placed relative to the viewport, not to its parent.
		if ( ComputedStyle.GetEnumValue( StyleProperty.Position, (int)PositionMode.Relative ) == (int)PositionMode.Fixed )
		{
			// A fixed panel ignores the parent's origin and its scroll offset.
			parentX = parentY = 0;
		}
		var x = parentX + layoutNode.Left + PlacementOffset.X;
		var y = parentY + layoutNode.Top + PlacementOffset.Y;
		var w = layoutNode.Width;
		var h = layoutNode.Height;
		// An unresolved layout size counts as zero, so rects never hold NaN.
		if ( float.IsNaN( w ) )
		{
			w = 0;
		}
		if ( float.IsNaN( h ) )
		{
			h = 0;
		}

		var layoutChanged = layoutNode.Node.HasNewLayout;
		// Cleared as it is read, so the same layout only forces work once.
		layoutNode.Node.HasNewLayout = false;
		var movedBoxes = x != Box.Rect.X || y != Box.Rect.Y;
		// Nothing relayouted, nothing moved or scrolled and the same size: this
		// subtree is already placed.
		if ( !force && !layoutChanged && !movedBoxes && !_finalizePending &&
			 w == Box.Rect.Width && h == Box.Rect.Height )
		{
			return;
		}

		// The placement relative to the parent; when it changes, the cached
		// overflow is stale.
		var newLayoutRelative = new Vector4( x - parentX, y - parentY, w, h );
		if ( newLayoutRelative != _layoutRelative )
		{
			_layoutRelative = newLayoutRelative;
			InvalidateOverflow();
		}

		var scrolled = _scrolled;
		_finalizePending = false;
		_scrolled = false;
		// A moved or scrolled panel moves every descendant's screen position too, so children must
		// be placed even if their own layout didn't change.
		force |= movedBoxes || scrolled;

		var old = Box;
		Box.Rect = new UiRect( x, y, w, h );
		Box.Margin = layoutNode.LayoutMargin;
		Box.Border = layoutNode.LayoutBorder;
		Box.Padding = layoutNode.LayoutPadding;
		Box.RectPadding = Box.Rect.Shrink( Box.Border );
		Box.RectInner = Box.RectPadding.Shrink( Box.Padding );
		if ( old.Rect != Box.Rect || old.RectPadding != Box.RectPadding ||
			 old.RectInner != Box.RectInner || old.Border != Box.Border )
		{
			_paintDirty = true;
		}

		if ( _children == null )
		{
			ScrollSize = Box.RectPadding.Size;
			OnLayout();
			return;
		}

		// Children get unclipped screen-space positions; they are clipped to the padding rect when painting.
		var cx = x - ScrollOffset.X;
		var cy = y - ScrollOffset.Y;

		var extentRight = Box.RectPadding.Right;
		var extentBottom = Box.RectPadding.Bottom;

		foreach ( var c in _children )
		{
			// Scrollbars are placed by the panel itself after the children, not by the layout
			// pass.
			if ( c is ScrollBar )
			{
				continue;
			}
			c.FinalizeLayout( cx, cy, force );
			// The child is still finalized, but a hidden child adds nothing to the scroll extent.
			if ( c.ComputedStyle.GetEnumValue( StyleProperty.Display, (int)DisplayMode.Flex ) == (int)DisplayMode.None )
			{
				continue;
			}
			// ScrollOffset is added back to measure in unscrolled content space; the right padding
			// counts as part of the scrollable content.
			extentRight = MathF.Max( extentRight, c.Box.Rect.Right + c.Box.Margin.Right + ScrollOffset.X + Box.Padding.Right );
			extentBottom = MathF.Max( extentBottom, c.Box.Rect.Bottom + c.Box.Margin.Bottom + ScrollOffset.Y + Box.Padding.Bottom );
		}

		var extent = new Vector2( extentRight - Box.RectPadding.Left, extentBottom - Box.RectPadding.Top );
		// Whether the content grew at its end, with half a pixel of slack.
		var grew = extent.Y > ScrollSize.Y + 0.5f;
		ScrollSize = extent;

		// Keep the offset inside the scroll range; a view pinned to the bottom
		// follows the content as it grows.
		var scrollableY = OverflowY == OverflowMode.Scroll;
		var scrollableX = OverflowX == OverflowMode.Scroll;
		// A nonzero offset on a non-scrolling axis is clamped back to zero too.
		if ( scrollableX || scrollableY || ScrollOffset != Vector2.Zero )
		{
			var max = MaxScrollOffset;
			if ( !scrollableX )
			{
				max.X = 0;
			}
			if ( !scrollableY )
			{
				max.Y = 0;
			}

			var offset = ScrollOffset;
			var newY = offset.Y;
			// One pixel of slack counts a near-bottom view as at the bottom.
			var wasAtBottom = offset.Y >= max.Y - 1f;

			// Follows the end only when content grew or it was already pinned, and the view was at
			// the end or pinned.
			if ( scrollableY && PreferScrollToBottom && (grew || _pinnedToBottom) && (wasAtBottom || _pinnedToBottom) )
			{
				newY = max.Y;
			}
			else if ( newY > max.Y )
			{
				newY = max.Y;
			}

			var clamped = new Vector2( MathF.Min( offset.X, max.X ), newY );
			if ( clamped != offset )
			{
				ScrollOffset = clamped;
				// Children's screen positions are derived from the scroll offset,
				// so when it changes here they have to be placed again.
				cx = x - ScrollOffset.X;
				cy = y - ScrollOffset.Y;
				foreach ( var c in _children )
				{
					if ( c is not ScrollBar )
					{
						c.FinalizeLayout( cx, cy, true );
					}
				}
				// The offset just changed again, and that change shouldn't count
				// as one made by the user.
				_scrolled = false;
				_finalizePending = false;
			}

			// Where further growth should land: at the end, unless the reader has
			// scrolled off it.
			_pinnedToBottom = scrollableY && PreferScrollToBottom && ScrollOffset.Y >= max.Y - 1f;
		}

		_scrollbarY?.Place( this );
		_scrollbarX?.Place( this );

		OnLayout();
	}

	// Places this panel again from its parent's current origin, as the parent's own pass would,
	// after something moved it between passes.
	internal void FinalizeLayout()
	{
		var p = Parent;
		FinalizeLayout( p == null ? 0 : p.Box.Rect.X - p.ScrollOffset.X, p == null ? 0 : p.Box.Rect.Y - p.ScrollOffset.Y, true );
	}

	// Places a panel laid out outside any flex tree directly at the given rect;
	// the owner writes this every pass.
	internal void SetBoxDirect( UiRect rect )
	{
		// Cleared so the layout pass doesn't treat this node as newly laid out.
		Layout.Node.HasNewLayout = false;
		if ( Box.Rect == rect )
		{
			return;
		}
		Box.Rect = rect;
		Box.Margin = default;
		Box.Border = default;
		Box.Padding = default;
		Box.RectPadding = rect;
		Box.RectInner = rect;
		_paintDirty = true;
	}

	// Scroll to an absolute offset.
	public void ScrollTo( Vector2 offset )
	{
		var max = MaxScrollOffset;
		ScrollOffset = new Vector2(
			Math.Clamp( offset.X, 0, max.X ),
			Math.Clamp( offset.Y, 0, max.Y ) );
	}

	// The scrollbars a panel uses. One exists per axis that can scroll.
	public ScrollBar VerticalScrollbar => _scrollbarY;
	public ScrollBar HorizontalScrollbar => _scrollbarX;

	// The scroll bar thickness, in window pixels.
	internal float ScrollbarThickness =>
		MathF.Round( MathF.Max( 0f, ComputedStyle.GetLength( StyleProperty.ScrollbarWidth, Length.Zero ).Value ) );

	// Creates, keeps, or discards the scrollbars to match computed styles and
	// the scroll overflows.
	internal void UpdateScrollbars()
	{
		var thickness = ScrollbarThickness;
		// A deleting panel drops its scrollbars.
		SyncScrollbar( ref _scrollbarY, thickness > 0 && CanScrollY && !IsDeleting, vertical: true );
		SyncScrollbar( ref _scrollbarX, thickness > 0 && CanScrollX && !IsDeleting, vertical: false );
	}

	private void SyncScrollbar( ref ScrollBar bar, bool wanted, bool vertical )
	{
		if ( !wanted )
		{
			if ( bar != null )
			{
				bar.Delete( true );
				bar = null;
				RequestFinalize();
			}
			return;
		}
		// A bar removed from this panel by other means is replaced rather than reused.
		if ( bar == null || bar.Parent != this )
		{
			bar = new ScrollBar( vertical );
			AddChild( bar );
			// The new bar needs placing, which only a finalize does.
			RequestFinalize();
		}
	}

	private void RequestFinalize()
	{
		for ( var p = this; p != null && !p._finalizePending; p = p.Parent )
		{
			p._finalizePending = true;
		}
		FindRootPanel()?.InvalidateLayoutPositions();
	}

	protected virtual void OnLayout()
	{
	}
}
