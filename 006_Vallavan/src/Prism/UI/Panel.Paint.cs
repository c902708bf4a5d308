using System;
using System.Collections.Generic;
using System.Linq;
using System.Numerics;
using System.Reflection;

namespace Prism.UI;

public partial class Panel
{
	static readonly Dictionary<Type, bool> s_paintCacheable = new();

	// The panel currently painting or loading, for code that needs to know whose
	// work it is doing without a panel passed through every call.
	[ThreadStatic]
	private static Panel t_painting;

	public float PaintOpacity => _paintOpacity;

	public bool WantsPointerEvents => _effectivePointerEvents;

	internal IReadOnlyList<Panel> PaintOrder => _paintOrder ?? Children;

	internal static Panel PaintingNow => t_painting;

	// Loads a texture on behalf of a panel, as if that panel were painting.
	internal static UiTexture LoadFor( Panel panel, IUiTextureProvider textures, string path )
	{
		var prev = t_painting;
		// The previous value is restored afterwards, so loads nested inside a paint don't lose the
		// painting panel.
		t_painting = panel;
		try
		{
			return textures?.Load( path );
		}
		finally
		{
			t_painting = prev;
		}
	}

	// An image arrived: repaint, and an Image sizes itself from it.
	internal void ImageChanged()
	{
		_paintDirty = true;
		if ( this is Image )
		{
			// An Image sizes itself from its texture, so a new texture means new layout.
			Layout.MarkDirty();
		}
	}

	internal void Paint( UiDrawList dl, in PaintContext ctx, Matrix3x2 parentTransform, bool parentHasTransform, float parentOpacity, bool parentPointerEvents, bool parentDeleting = false )
	{
		var prev = t_painting;
		t_painting = this;
		try
		{
			PaintPanel( dl, in ctx, parentTransform, parentHasTransform, parentOpacity, parentPointerEvents, parentDeleting );
		}
		finally
		{
			t_painting = prev;
		}
	}

	private void PaintPanel( UiDrawList dl, in PaintContext ctx, Matrix3x2 parentTransform, bool parentHasTransform, float parentOpacity, bool parentPointerEvents, bool parentDeleting )
	{
		var s = ComputedStyle;
		if ( s.GetEnumValue( StyleProperty.Display, (int)DisplayMode.Flex ) == (int)DisplayMode.None )
		{
			_paintOpacity = 0;
			return;
		}

		// Opacity multiplies down the tree.
		var opacity = parentOpacity * Math.Clamp( s.GetNumber( StyleProperty.Opacity, 1 ), 0, 1 );
		_paintOpacity = opacity;

		// 'auto' takes the parent's pointer events; a deleting subtree takes none.
		var pointerValue = s.GetEnumValue( StyleProperty.PointerEvents, (int)PointerEvents.Auto );
		var deleting = parentDeleting || IsDeleting;
		_effectivePointerEvents = !deleting && ((pointerValue == (int)PointerEvents.All) || (pointerValue == (int)PointerEvents.Auto && parentPointerEvents));

		var transform = parentTransform;
		var hasTransform = parentHasTransform;
		var transforms = s.GetObject<TransformList>( StyleProperty.Transform );
		if ( transforms?.Ops is { Count: > 0 } )
		{
			var b = Box.Rect;
			var origin = new Vector2(
				b.X + s.GetLength( StyleProperty.TransformOriginX, Length.Percent( 50 ) ).GetPixels( b.Width ),
				b.Y + s.GetLength( StyleProperty.TransformOriginY, Length.Percent( 50 ) ).GetPixels( b.Height ) );
			// Rotates or scales about the origin point: move it to zero, apply the transform, move
			// back, then the parent's.
			transform = Matrix3x2.CreateTranslation( -origin.X, -origin.Y ) *
						transforms.ToMatrix( b.Size ) *
						Matrix3x2.CreateTranslation( origin.X, origin.Y ) *
						parentTransform;
			hasTransform = true;
		}
		GlobalTransform = transform;
		HasTransform = hasTransform;

		// The transform is recorded even for a panel that paints nothing, so it is
		// already in place while an intro animation fades it in.
		if ( opacity <= 0.001f )
		{
			// Nearly invisible subtrees paint nothing and register no pointer events, but keep
			// their transform for hit tests.
			return;
		}

		if ( _effectivePointerEvents )
		{
			ctx.Root?.NoteWantsMouse( this );
		}

		var clipX = s.GetEnumValue( StyleProperty.OverflowX, 0 ) != 0;
		var clipY = s.GetEnumValue( StyleProperty.OverflowY, 0 ) != 0;
		var clips = clipX || clipY;

		// Culling uses the transformed box when there is a transform, since the layout rect alone
		// may be far from where it lands.
		var painted = hasTransform ? TransformBounds( Box.Rect, transform ) : Box.Rect;
		var clip = dl.CurrentClip;
		var outsideX = painted.Right < clip.X || painted.Left > clip.Z;
		var outsideY = painted.Bottom < clip.Y || painted.Top > clip.W;
		var outside = outsideX || outsideY;
		// A clipping axis bounds its own subtree: it can paint nothing on that axis.
		if ( (outsideX && clipX) || (outsideY && clipY) )
		{
			return;
		}
		// Untransformed and recorded last frame: a subtree wholly outside the clip
		// cannot paint a single quad, so none of it is entered this frame.
		if ( outside && _overflowKnown && !hasTransform )
		{
			var bounds = UiRect.FromEdges( painted.Left - _overflow.X, painted.Top - _overflow.Y,
				painted.Right + _overflow.Z, painted.Bottom + _overflow.W );
			if ( bounds.Right < clip.X || bounds.Left > clip.Z || bounds.Bottom < clip.Y || bounds.Top > clip.W )
			{
				_paintBounds = default;
				// The recorded extent stays so the next frame can cull the same way.
				_subtreeRect = bounds;
				return;
			}
		}

		// The clip at this point, for hit testing.
		_hitClip = clip;
		_hitClipRadii = dl.CurrentClipRadii;
		dl.NotePainted( this );
		var layer = GetLayer( s, in ctx );
		if ( layer != null )
		{
			BeginLayer( dl );
		}

		// A root, a nonzero z-index, partial opacity, a transform, a layer or the
		// top layer opens a stacking scope; children with a z-index paint from it
		// after the rest of the subtree.
		var scoped = this is RootPanel || s.GetNumber( StyleProperty.ZIndex, 0 ) != 0 ||
					 s.GetNumber( StyleProperty.Opacity, 1 ) < 1 ||
					 transforms?.Ops is { Count: > 0 } ||
					 layer != null || TopLayer;
		var scope = scoped ? dl.PushScope() : null;

		// A panel outside the clip still walks its children, which may reach back into view.
		if ( !outside )
		{
			PaintSelf( dl, in ctx, transform, opacity );
		}

		// where this panel's own quads start, so any that sort below zero can be
		// moved in front of them after the siblings paint
		var belowSegment = dl.SegmentCount;
		var belowPainted = dl.PaintedCount;

		var overflow = VisualOverflow( s );
		_paintBounds = UiRect.FromEdges( painted.Left - overflow, painted.Top - overflow,
			painted.Right + overflow, painted.Bottom + overflow );
		var subtree = _paintBounds;
		var deferredAny = false;

		if ( _children?.Count > 0 )
		{
			if ( clips )
			{
				// The clip is the transformed padding box, so children clip where the panel
				// actually appears.
				dl.PushClip( ChildClipRect( clipX, clipY, hasTransform, transform ), ChildClipRadii( clipX, clipY, hasTransform, transform ) );
			}

			for ( var i = 0; i < _children.Count; i++ )
			{
				var child = _children[i];
				// Cleared first, so a child that returns early leaves no stale bounds to merge.
				child._paintBounds = default;
				// Top layer children paint on the viewport, above the whole
				// non-top tree. A TopLayerKeepsTransform panel keeps the current
				// ancestor transform; others paint from the viewport origin.
				if ( child.TopLayer )
				{
					var rootScope = dl.RootScope;
					// Without a root scope a top layer child falls through and paints as a normal
					// child.
					if ( rootScope != null )
					{
						var keep = child.TopLayerKeepsTransform;
						var t = keep ? transform : Matrix3x2.Identity;
						var ht = keep && hasTransform;
						if ( child.TopLayerTranslate != Vector2.Zero )
						{
							// The translate is applied after the chosen transform, i.e. in screen
							// space.
							t *= Matrix3x2.CreateTranslation( child.TopLayerTranslate );
							ht = true;
						}
						rootScope.Defer( child, float.PositiveInfinity, t, ht,
							keep ? opacity : 1f, _effectivePointerEvents, deleting, UiDrawList.NoClip, default );
						deferredAny = true;
						continue;
					}
				}
				// A child with a z-index paints from the current stacking scope,
				// after the rest of it.
				var childZ = child.ComputedStyle.GetNumber( StyleProperty.ZIndex, 0 );
				// A z-index child is deferred only when a scope exists; otherwise it paints in
				// tree order.
				if ( childZ != 0 && dl.CurrentScope is { } scope2 )
				{
					scope2.Defer( child, childZ, transform, hasTransform, opacity,
						_effectivePointerEvents, deleting, dl.CurrentClip, dl.CurrentClipRadii );
					deferredAny = true;
				}
				else
				{
					child.Paint( dl, in ctx, transform, hasTransform, opacity, _effectivePointerEvents, deleting );
					UnionPaintBounds( child._paintBounds, dl.CurrentClip );
					// The child's whole reach, which its quads alone don't say.
					var reach = child._subtreeRect;
					if ( reach.Width > 0 || reach.Height > 0 )
					{
						subtree = UiRect.FromEdges( MathF.Min( subtree.Left, reach.Left ), MathF.Min( subtree.Top, reach.Top ),
							MathF.Max( subtree.Right, reach.Right ), MathF.Max( subtree.Bottom, reach.Bottom ) );
					}
				}
			}

			if ( clips )
			{
				dl.PopClip();
			}
		}

		if ( scope != null )
		{
			PaintDeferred( dl, in ctx, scope, belowSegment, belowPainted );
			dl.PopScope();
		}

		// A clipping panel's subtree reaches no further than what it painted.
		if ( clips )
		{
			// Children outside a clip can't show, so the clipped painted bounds are the whole
			// reach.
			subtree = _paintBounds;
		}
		_subtreeRect = subtree;
		_overflow = new Vector4( painted.Left - subtree.Left, painted.Top - subtree.Top,
			subtree.Right - painted.Right, subtree.Bottom - painted.Bottom );
		// Only a plain subtree's extent is exact enough to cull by next frame.
		_overflowKnown = !hasTransform && !deferredAny && layer == null;

		// After the children - the layer covers the whole subtree, not the panel itself.
		if ( layer != null )
		{
			EndLayer( dl, layer, transform, opacity );
		}
	}

	// Forgets the recorded overflow of this panel and its ancestors, so the next
	// paint walks them again.
	internal void InvalidateOverflow()
	{
		// An ancestor's extent includes this panel's, so every ancestor forgets its own too.
		for ( var q = this; q != null; q = q.Parent )
		{
			q._overflowKnown = false;
		}
	}

	// The clip active for this panel's own quads, recorded at paint time for
	// hit testing.
	private Vector4 _hitClip;
	private Vector4 _hitClipRadii;

	internal Vector4 HitClip => _hitClip;
	internal Vector4 HitClipRadii => _hitClipRadii;

	// The recorded clip as a geometric predicate: axis-aligned bounds plus the same
	// per-corner disks the shader stencils with.
	internal bool InsideHitClip( Vector2 screen )
	{
		var clip = _hitClip;
		// Right and bottom edges are exclusive.
		if ( screen.X < clip.X || screen.Y < clip.Y || screen.X >= clip.Z || screen.Y >= clip.W )
		{
			return false;
		}
		return InsideRoundedCorners( screen, clip, _hitClipRadii );
	}

	internal static bool InsideRoundedCorners( Vector2 p, Vector4 r, Vector4 radii )
	{
		if ( radii == Vector4.Zero )
		{
			return true;
		}
		// Only a point within `radius` of a corner's two adjacent sides can lie
		// outside that corner's disk.
		bool Outside( float dx, float dy, float radius )
		{
			return dx > 0 && dy > 0 && dx * dx + dy * dy > radius * radius;
		}
		// Radii order is top-left, top-right, bottom-right, bottom-left; each corner tests
		// distance from its disk's centre.
		return !Outside( r.X + radii.X - p.X, r.Y + radii.X - p.Y, radii.X ) &&
			   !Outside( p.X - (r.Z - radii.Y), r.Y + radii.Y - p.Y, radii.Y ) &&
			   !Outside( p.X - (r.Z - radii.Z), p.Y - (r.W - radii.Z), radii.Z ) &&
			   !Outside( r.X + radii.W - p.X, p.Y - (r.W - radii.W), radii.W );
	}

	private void UnionPaintBounds( UiRect cb, Vector4 clip )
	{
		// An empty child rect contributes nothing and must not pull the union towards the origin.
		if ( cb.Width <= 0 || cb.Height <= 0 )
		{
			return;
		}
		cb = UiRect.FromEdges(
			MathF.Max( cb.Left, clip.X ), MathF.Max( cb.Top, clip.Y ),
			MathF.Min( cb.Right, clip.Z ), MathF.Min( cb.Bottom, clip.W ) );
		// The child's reach is cut to its clip first, since nothing outside the clip shows.
		if ( cb.Width <= 0 || cb.Height <= 0 )
		{
			return;
		}
		_paintBounds = UiRect.FromEdges(
			MathF.Min( _paintBounds.Left, cb.Left ), MathF.Min( _paintBounds.Top, cb.Top ),
			MathF.Max( _paintBounds.Right, cb.Right ), MathF.Max( _paintBounds.Bottom, cb.Bottom ) );
	}

	// Paints a stacking scope's deferred children in z-index order, after the
	// whole subtree. Those with a negative z-index are moved in front of this
	// panel's own quads, so they draw beneath them.
	private void PaintDeferred( UiDrawList dl, in PaintContext ctx, StackingScope scope, int belowSegment, int belowPainted )
	{
		var entries = scope.Entries;
		if ( entries.Count == 0 )
		{
			return;
		}
		// Ascending z-index, ties in tree order.
		for ( var i = 1; i < entries.Count; i++ )
		{
			var e = entries[i];
			var j = i - 1;
			while ( j >= 0 && entries[j].Z > e.Z )
			{
				entries[j + 1] = entries[j];
				j--;
			}
			entries[j + 1] = e;
		}
		for ( var i = 0; i < entries.Count; i++ )
		{
			var e = entries[i];
			var from = dl.SegmentCount;
			var fromPainted = dl.PaintedCount;
			// Deferred panels bypass tree paint, so their subtree extents start fresh.
			e.Panel._paintBounds = default;
			// Each deferred panel paints with the clip recorded where it was deferred, not the one
			// active now.
			var (saveClip, saveRadii) = dl.SetClip( e.Clip, e.ClipRadii );
			e.Panel.Paint( dl, in ctx, e.Transform, e.HasTransform, e.Opacity, e.PointerEvents, e.Deleting );
			dl.SetClip( saveClip, saveRadii );
			UnionPaintBounds( e.Panel._paintBounds, e.Clip );
			if ( e.Z < 0 )
			{
				// Moves the just-painted quads in front of this panel's own, so negative z-index
				// draws beneath it.
				dl.MoveTail( from, belowSegment, fromPainted, belowPainted );
				// The insertion point advances, so the next negative entry lands above this one.
				belowSegment += dl.SegmentCount - from;
				belowPainted += dl.PaintedCount - fromPainted;
			}
		}
	}

	// The axis-aligned rect this subtree's own quads land in.
	internal UiRect PaintBounds => _paintBounds;

	// How far the quads this style paints reach past this panel's own box: the
	// shadow offset, spread and blur, and a label's glyph edges and text shadows.
	private float VisualOverflow( Styles s )
	{
		// Four pixels of margin covers glyphs and antialiasing reaching past a label's box.
		var overflow = this is Label ? 4f : 0f;   // glyph edges and antialias
		if ( s.GetObject<ShadowList>( StyleProperty.BoxShadow ) is { } shadows )
		{
			foreach ( var shadow in shadows.Items )
			{
				if ( !shadow.Inset )
				{
					overflow = MathF.Max( overflow,
						MathF.Max( MathF.Abs( shadow.OffsetX ), MathF.Abs( shadow.OffsetY ) ) + shadow.Spread + shadow.Blur * 1.5f + 1 );
				}
			}
		}
		if ( this is Label )
		{
			if ( s.GetObject<ShadowList>( StyleProperty.TextShadow ) is { } textShadows )
			{
				foreach ( var shadow in textShadows.Items )
				{
					overflow = MathF.Max( overflow,
						MathF.Max( MathF.Abs( shadow.OffsetX ), MathF.Abs( shadow.OffsetY ) ) + shadow.Blur + 4 );
				}
			}
		}
		return overflow;
	}

	private UiLayer _layer;
	private UiPaintCache _layerBegin;
	private UiPaintCache _layerEnd;
	private Vector4 _layerClip;
	private Vector4 _layerClipRadii;

	// null when the panel has no filter, mask, blend or isolation.
	private UiLayer GetLayer( Styles s, in PaintContext ctx )
	{
		var filter = s.GetObject<FilterList>( StyleProperty.Filter ) ?? FilterList.None;
		var value = s[StyleProperty.MaskImage].Object;
		if ( Styles.IsNoImage( value ) )
		{
			value = null;
		}
		if ( value is Gradient g )
		{
			value = g.ForScale( ctx.Scale );
		}
		var maskTexture = value is ImageSource source ? ctx.Textures?.Load( source.Path ) : null;
		if ( value is ImageSource && maskTexture == null )
		{
			// An image mask whose texture hasn't loaded yet is painted without a mask rather than
			// masked by nothing.
			value = null; // Not loaded yet.
		}
		var blend = (BlendMode)s.GetEnumValue( StyleProperty.MixBlendMode, (int)BlendMode.Normal );
		var isolation = s.GetEnumValue( StyleProperty.Isolation, (int)Isolation.Auto ) == (int)Isolation.Isolate;

		if ( filter.IsIdentity && value == null && blend == BlendMode.Normal && !isolation )
		{
			_layer = null;
			return null;
		}

		var maskRect = default( UiRect );
		var maskRepeat = UiImageRepeat.None;
		var maskMode = (MaskMode)s.GetEnumValue( StyleProperty.MaskMode, (int)MaskMode.MatchSource );
		if ( value != null )
		{
			var box = Box.Rect;
			var (w, h) = (maskTexture?.Width ?? box.Width, maskTexture?.Height ?? box.Height);
			var maskScale = maskTexture != null ? ctx.Scale : 1f;
			maskRect = ComputeImageRect( s, box, w, h, maskScale, StyleProperty.MaskSizeX, StyleProperty.MaskSizeY, StyleProperty.MaskPositionX, StyleProperty.MaskPositionY, StyleProperty.MaskRepeat, out maskRepeat );
		}

		// Reused when every input matches, so the layer object stays the same across frames.
		if ( _layer != null && _layer.Filter == filter && _layer.Mask == value && _layer.MaskTexture == maskTexture &&
			 _layer.MaskRect == maskRect && _layer.MaskRepeat == maskRepeat && _layer.MaskMode == maskMode && _layer.Blend == blend )
		{
			return _layer;
		}

		_layer = new UiLayer( filter, value, maskTexture, maskRect, maskRepeat, maskMode, blend );
		return _layer;
	}

	private void BeginLayer( UiDrawList dl )
	{
		_layerBegin ??= new UiPaintCache() { Owner = this };
		_layerEnd ??= new UiPaintCache() { Owner = this };

		// The begin marker is recorded once here and filled in properly by EndLayer, once the
		// subtree's bounds are known.
		if ( _layerBegin.Count == 0 )
		{
			// Segments cannot overlap each other, so the marker goes into its own.
			dl.BeginPaint( _layerBegin );
			dl.Add().Mode = UiQuadMode.LayerBegin;
			dl.EndPaint();
		}

		_layerClip = dl.CurrentClip;
		_layerClipRadii = dl.CurrentClipRadii;
		dl.AddSegment( _layerBegin );
		dl.LayerDepth++;
	}

	// The captured rect is the subtree's paint bounds inflated by the filter's
	// reach - a drop shadow or blur renders past the subtree - and both the
	// capture and the composite use that same rect.
	private void EndLayer( UiDrawList dl, UiLayer layer, Matrix3x2 transform, float opacity )
	{
		dl.LayerDepth--;
		var f = layer.Filter;
		// Three times the blur radius approximates where a blur fades out: radius 4 pads 12
		// pixels.
		var padding = MathF.Ceiling( f.BlurRadius * 3f );
		foreach ( var op in f.Ops )
		{
			if ( op.Kind == FilterOpKind.DropShadow )
			{
				padding = MathF.Max( padding, MathF.Max( MathF.Abs( op.OffsetX.Value ), MathF.Abs( op.OffsetY.Value ) ) + op.Radius.Value * 3f + 1 );
			}
		}

		var b = _paintBounds;
		// Outward rounding to whole pixels: edges 10.3..50.7 with padding 12 give -2..63.
		var laid = UiRect.FromEdges( MathF.Floor( b.Left - padding ), MathF.Floor( b.Top - padding ),
			MathF.Ceiling( b.Right + padding ), MathF.Ceiling( b.Bottom + padding ) );
		_paintBounds = laid;
		var clip = _layerClip;

		dl.BeginPaint( _layerBegin );
		ref var begin = ref dl.Add();
		begin.Mode = UiQuadMode.LayerBegin;
		begin.Rect = laid;
		begin.Clip = clip;
		begin.ClipRadii = _layerClipRadii;
		begin.Resource = layer;
		dl.EndPaint();

		dl.BeginPaint( _layerEnd );
		ref var end = ref dl.Add();
		end.Mode = UiQuadMode.Layer;
		end.Clip = clip;
		end.ClipRadii = _layerClipRadii;
		end.Resource = layer;
		end.Color = UiColor.White;
		// A mask is laid out over this panel's own box, so it needs the quad where
		// the content lands, not the filter's inflated one.
		if ( layer.HasMask )
		{
			end.Rect = Box.Rect;
			end.Transform = transform;
		}
		else
		{
			end.Rect = laid;
		}
		dl.EndPaint();
		dl.AddSegment( _layerEnd );
	}

	public UiPaintCache PaintCache => _paintCache;

	protected virtual bool IsPaintCacheable => TypeIsPaintCacheable( GetType() );

	// Invalidate this panel's cached paint outside the restyle path - for state the
	// panel bakes that the computed style version does not carry.
	protected void InvalidatePaint() => _paintDirty = true;

	private static bool TypeIsPaintCacheable( Type t )
	{
		lock ( s_paintCacheable )
		{
			if ( !s_paintCacheable.TryGetValue( t, out var cacheable ) )
			{
				var draw = t.GetMethod( "Draw", BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.Instance,
					null, new[] { typeof( UiDrawList ), typeof( PaintContext ).MakeByRefType(), typeof( Matrix3x2 ), typeof( float ) }, null );
				// A type counts as cacheable when Draw isn't overridden beyond Panel or Label; a
				// custom Draw may depend on state the cache can't see.
				cacheable = draw == null || draw.DeclaringType == typeof( Panel ) || draw.DeclaringType == typeof( Label );
				s_paintCacheable[t] = cacheable;
			}
			return cacheable;
		}
	}

	private void PaintSelf( UiDrawList dl, in PaintContext ctx, Matrix3x2 transform, float opacity )
	{
		_paintCache ??= new UiPaintCache() { Owner = this };
		if ( _paintCacheable < 0 )
		{
			// Looked up once per panel, since the answer depends only on its type.
			_paintCacheable = (sbyte)(IsPaintCacheable ? 1 : 0);
		}
		var clip = dl.CurrentClip;
		var clipRadii = dl.CurrentClipRadii;
		// Any input the recorded quads depend on that changed forces a re-record; otherwise the
		// cached segment is reused as is.
		if ( _paintDirty || _paintCacheable == 0 || _paintedStyleVersion != ComputedStyle.Version ||
			 _paintedOpacity != opacity || _paintedTransform != transform || _paintedClip != clip || _paintedClipRadii != clipRadii ||
			 _paintedScale != ctx.Scale || _paintedText != ctx.Text || _paintedTextures != ctx.Textures ||
			 _paintedInLayer != (dl.LayerDepth > 0) )
		{
			dl.BeginPaint( _paintCache );
			PaintBox( dl, in ctx, transform, opacity );
			Draw( dl, in ctx, transform, opacity );
			dl.EndPaint();
			_paintDirty = false;
			_paintedStyleVersion = ComputedStyle.Version;
			_paintedOpacity = opacity;
			_paintedTransform = transform;
			_paintedClip = clip;
			_paintedClipRadii = clipRadii;
			_paintedScale = ctx.Scale;
			_paintedText = ctx.Text;
			_paintedTextures = ctx.Textures;
			_paintedInLayer = dl.LayerDepth > 0;
		}
		dl.AddSegment( _paintCache );
	}

	// Children in paint order: ascending z-index, ties in tree order.
	private System.Collections.Generic.List<Panel> BuildPaintOrder()
	{
		if ( !_paintOrderDirty && _paintOrder != null )
		{
			return _paintOrder;
		}
		_paintOrderDirty = false;

		_paintOrder ??= new System.Collections.Generic.List<Panel>();
		_paintOrder.Clear();

		var anyZ = false;
		foreach ( var c in _children )
		{
			_paintOrder.Add( c );
			anyZ |= c.ComputedStyle.GetNumber( StyleProperty.ZIndex, 0 ) != 0;
		}

		// Stable insertion sort: children arrive in tree order, so equal z-indexes keep it.
		if ( anyZ )
		{
			// Stable insertion sort: equal z-indexes keep tree order.
			for ( var i = 1; i < _paintOrder.Count; i++ )
			{
				var c = _paintOrder[i];
				var z = c.ComputedStyle.GetNumber( StyleProperty.ZIndex, 0 );
				var j = i - 1;
				while ( j >= 0 && _paintOrder[j].ComputedStyle.GetNumber( StyleProperty.ZIndex, 0 ) > z )
				{
					_paintOrder[j + 1] = _paintOrder[j];
					j--;
				}
				_paintOrder[j + 1] = c;
			}
		}

		return _paintOrder;
	}

	internal UiRect ChildClipRect( bool clipX, bool clipY, bool hasTransform, Matrix3x2 transform )
	{
		var rect = hasTransform ? TransformBounds( Box.RectPadding, transform ) : Box.RectPadding;
		return UiRect.FromEdges(
			clipX ? rect.Left : -1e7f, clipY ? rect.Top : -1e7f,
			clipX ? rect.Right : 1e7f, clipY ? rect.Bottom : 1e7f );
	}

	internal Vector4 ChildClipRadii( bool clipX, bool clipY, bool hasTransform, Matrix3x2 transform )
	{
		// Rounded clipping needs both axes clipped; one axis alone clips with square edges.
		if ( !clipX || !clipY )
		{
			return Vector4.Zero;
		}

		var radii = GetRadii( Box.Rect );
		if ( radii == Vector4.Zero )
		{
			return Vector4.Zero;
		}

		var border = Box.Border;
		// Inner radii shrink by the thicker adjoining border: radius 10 with a 4px border gives 6.
		radii = Vector4.Max( Vector4.Zero, radii - new Vector4(
			MathF.Max( border.Left, border.Top ),
			MathF.Max( border.Right, border.Top ),
			MathF.Max( border.Right, border.Bottom ),
			MathF.Max( border.Left, border.Bottom ) ) );
		if ( !hasTransform )
		{
			return radii;
		}

		// The clip shader uses an axis-aligned transformed rect. That is exact for
		// uniform scale and translation; skews and rotations keep a rectangular clip.
		if ( MathF.Abs( transform.M12 ) > 0.00001f || MathF.Abs( transform.M21 ) > 0.00001f ||
			 transform.M11 <= 0 || transform.M22 <= 0 )
		{
			return Vector4.Zero;
		}
		// Under uniform scale 2 a 6px radius becomes 12; uneven scale takes the smaller factor.
		return radii * MathF.Min( transform.M11, transform.M22 );
	}

	// The axis-aligned bounds of a rect under a transform, over all four corners.
	public static UiRect TransformBounds( UiRect r, Matrix3x2 m )
	{
		var p00 = Vector2.Transform( new Vector2( r.Left, r.Top ), m );
		var p10 = Vector2.Transform( new Vector2( r.Right, r.Top ), m );
		var p11 = Vector2.Transform( new Vector2( r.Right, r.Bottom ), m );
		var p01 = Vector2.Transform( new Vector2( r.Left, r.Bottom ), m );

		var left = MathF.Min( MathF.Min( p00.X, p10.X ), MathF.Min( p11.X, p01.X ) );
		var right = MathF.Max( MathF.Max( p00.X, p10.X ), MathF.Max( p11.X, p01.X ) );
		var top = MathF.Min( MathF.Min( p00.Y, p10.Y ), MathF.Min( p11.Y, p01.Y ) );
		var bottom = MathF.Max( MathF.Max( p00.Y, p10.Y ), MathF.Max( p11.Y, p01.Y ) );

		return UiRect.FromEdges( left, top, right, bottom );
	}

	protected Vector4 GetRadii( UiRect rect )
	{
		var s = ComputedStyle;
		var min = MathF.Min( rect.Width, rect.Height );
		// Percentages resolve against the shorter side, and each radius is capped at half of it.
		float Cap( StyleProperty p ) => Math.Clamp( s.GetLength( p, Length.Zero ).GetPixels( min ), 0, min * 0.5f );
		return new Vector4(
			Cap( StyleProperty.BorderTopLeftRadius ),
			Cap( StyleProperty.BorderTopRightRadius ),
			Cap( StyleProperty.BorderBottomRightRadius ),
			Cap( StyleProperty.BorderBottomLeftRadius ) );
	}

	protected virtual void PaintBox( UiDrawList dl, in PaintContext ctx, Matrix3x2 transform, float opacity )
	{
		var s = ComputedStyle;
		var rect = Box.Rect;
		if ( rect.Width <= 0 || rect.Height <= 0 )
		{
			return;
		}

		var radii = GetRadii( rect );

		var backdrop = s.GetObject<FilterList>( StyleProperty.BackdropFilter );
		if ( backdrop is { IsIdentity: false } )
		{
			ref var backdropQuad = ref dl.Add();
			backdropQuad.Mode = UiQuadMode.Backdrop;
			backdropQuad.Rect = rect;
			backdropQuad.Radii = radii;
			backdropQuad.Blur = backdrop.BlurRadius;
			backdropQuad.Color = UiColor.White.WithAlpha( opacity );
			backdropQuad.Resource = backdrop;
			// Inside a layer the backdrop quad is flagged through Spread.
			backdropQuad.Spread = dl.LayerDepth > 0 ? 1 : 0;
			backdropQuad.Transform = transform;
		}

		var shadows = s.GetObject<ShadowList>( StyleProperty.BoxShadow );
		if ( shadows != null )
		{
			// Last layer drawn first, so the first layer listed ends up on top.
			for ( var i = shadows.Items.Count - 1; i >= 0; i-- )
			{
				var shadow = shadows.Items[i];
				if ( shadow.Inset || shadow.Color.A <= 0 )
				{
					continue;
				}

				ref var quad = ref dl.Add();
				quad.Mode = UiQuadMode.Shadow;
				quad.Rect = UiRect.FromEdges(
					rect.Left + shadow.OffsetX - shadow.Spread,
					rect.Top + shadow.OffsetY - shadow.Spread,
					rect.Right + shadow.OffsetX + shadow.Spread,
					rect.Bottom + shadow.OffsetY + shadow.Spread );
				// Spread grows the corner radius, but negative spread never shrinks it.
				quad.Radii = radii + new Vector4( MathF.Max( 0, shadow.Spread ) );
				quad.Blur = shadow.Blur;
				quad.Color = shadow.Color.WithAlphaMultiplied( opacity );
				quad.Transform = transform;
			}
		}

		var background = s.GetColor( StyleProperty.BackgroundColor, UiColor.Transparent );
		var bg = s[StyleProperty.BackgroundImage].Object;
		var border = Box.Border;
		// Sides without a color of their own take the element's color.
		var defaultBorder = s.GetColor( StyleProperty.FontColor, UiColor.White );
		var borderLeft = SideColor( s, StyleProperty.BorderLeftColor, defaultBorder );
		var borderTop = SideColor( s, StyleProperty.BorderTopColor, defaultBorder );
		var borderRight = SideColor( s, StyleProperty.BorderRightColor, defaultBorder );
		var borderBottom = SideColor( s, StyleProperty.BorderBottomColor, defaultBorder );
		// Each side counts only with both width and alpha, and a border image replaces the plain
		// border.
		var drawsBorder = border.Left * borderLeft.A + border.Top * borderTop.A + border.Right * borderRight.A + border.Bottom * borderBottom.A > 0
			&& s[StyleProperty.BorderImageSource].Object is not ImageSource;

		object resource = null;
		var imageRect = default( UiRect );
		var imageRepeat = UiImageRepeat.None;
		// The tint multiplied into a background image.
		var imageTint = s.GetColor( StyleProperty.BackgroundTint, UiColor.White );
		if ( bg is Gradient g )
		{
			resource = g.ForScale( ctx.Scale );
			// Guards against dividing by a zero scale.
			var scale = MathF.Max( ctx.Scale, 0.0001f );
			var textureWidth = rect.Width / scale;
			var textureHeight = rect.Height / scale;
			imageRect = ComputeImageRect( s, rect, textureWidth, textureHeight, ctx.Scale, StyleProperty.BackgroundSizeX, StyleProperty.BackgroundSizeY, StyleProperty.BackgroundPositionX, StyleProperty.BackgroundPositionY, StyleProperty.BackgroundRepeat, out imageRepeat );
		}
		else if ( bg is ImageSource source )
		{
			var loaded = ctx.Textures?.Load( source.Path );
			if ( loaded != null )
			{
				resource = loaded;
				if ( this is Image && (s.IsSet( StyleProperty.ObjectFit ) || s.IsSet( StyleProperty.ObjectPositionX ) || s.IsSet( StyleProperty.ObjectPositionY )) )
				{
					imageRect = ComputeObjectFit( s, Box.RectInner.Offset( -rect.X, -rect.Y ), loaded.Width, loaded.Height, ctx.Scale );
				}
				else
				{
					imageRect = ComputeImageRect( s, rect, loaded.Width, loaded.Height, ctx.Scale, StyleProperty.BackgroundSizeX, StyleProperty.BackgroundSizeY, StyleProperty.BackgroundPositionX, StyleProperty.BackgroundPositionY, StyleProperty.BackgroundRepeat, out imageRepeat );
				}
			}
		}

		// Nothing to fill, so the box quad is skipped but insets, border image and outline may
		// still paint.
		if ( background.A <= 0 && resource == null && !drawsBorder )
		{
			PaintInsetShadows( dl, shadows, radii, transform, opacity );
			BorderImagePainter.Paint( dl, s, rect, border, in ctx, transform, opacity );
			PaintOutline( dl, s, rect, radii, defaultBorder, transform, opacity );
			return;
		}

		ref var box = ref dl.Add();
		box.Mode = UiQuadMode.Box;
		box.Rect = rect;
		box.Radii = radii;
		box.Color = background.WithAlphaMultiplied( opacity );
		// A border that draws nothing stays out of the quad.
		box.Border = drawsBorder ? new Vector4( border.Left, border.Top, border.Right, border.Bottom ) : Vector4.Zero;
		box.BorderLeftColor = borderLeft.WithAlphaMultiplied( opacity );
		box.BorderTopColor = borderTop.WithAlphaMultiplied( opacity );
		box.BorderRightColor = borderRight.WithAlphaMultiplied( opacity );
		box.BorderBottomColor = borderBottom.WithAlphaMultiplied( opacity );
		box.Resource = resource;
		box.ImageRect = imageRect;
		box.ImageTint = imageTint.WithAlphaMultiplied( opacity );
		box.ImageRepeat = imageRepeat;
		box.Transform = transform;
		// A border that draws nothing is given Solid, so its style can't affect the quad.
		box.BorderStyle = drawsBorder ? (BorderStyle)s.GetEnumValue( StyleProperty.BorderStyle, (int)BorderStyle.Solid ) : BorderStyle.Solid;
		box.PointSample = resource is UiTexture && s.GetEnumValue( StyleProperty.ImageRendering, (int)ImageRendering.Auto ) == (int)ImageRendering.Pixelated;
		PaintInsetShadows( dl, shadows, radii, transform, opacity );
		BorderImagePainter.Paint( dl, s, rect, border, in ctx, transform, opacity );
		PaintOutline( dl, s, rect, radii, defaultBorder, transform, opacity );
	}

	private static void PaintOutline( UiDrawList dl, Styles s, UiRect rect, Vector4 radii, UiColor currentColor, Matrix3x2 transform, float opacity )
	{
		var width = s.GetLength( StyleProperty.OutlineWidth, Length.Zero ).Value;
		if ( width <= 0 )
		{
			return;
		}
		var style = (BorderStyle)s.GetEnumValue( StyleProperty.OutlineStyle, (int)BorderStyle.Solid );
		if ( style == BorderStyle.None || style == BorderStyle.Hidden )
		{
			return;
		}
		var color = s.GetColor( StyleProperty.OutlineColor, currentColor ).WithAlphaMultiplied( opacity );
		if ( color.A <= 0 )
		{
			return;
		}
		var grow = s.GetLength( StyleProperty.OutlineOffset, Length.Zero ).Value + width;
		float Grow( float r )
		{
			// A square corner stays square; a rounded one grows with the outline.
			return r <= 0 ? 0 : MathF.Max( 0, r + grow );
		}
		var outer = UiRect.FromEdges( rect.Left - grow, rect.Top - grow, rect.Right + grow, rect.Bottom + grow );
		if ( outer.Width <= 0 || outer.Height <= 0 )
		{
			return;
		}
		ref var quad = ref dl.Add();
		quad.Mode = UiQuadMode.Box;
		quad.Rect = outer;
		quad.Radii = new Vector4( Grow( radii.X ), Grow( radii.Y ), Grow( radii.Z ), Grow( radii.W ) );
		quad.Border = new Vector4( width );
		quad.BorderColor = color;
		quad.BorderStyle = style;
		quad.Transform = transform;
	}

	// Where an object-fit image's content lands, in content-local space, placed
	// by object-position inside the content box.
	private static UiRect ComputeObjectFit( Styles s, UiRect content, float textureWidth, float textureHeight, float scale )
	{
		// At least one pixel, so the ratios below never divide by zero.
		var w = MathF.Max( 1, textureWidth );
		var h = MathF.Max( 1, textureHeight );
		float cw, ch;
		var fit = (ObjectFit)s.GetEnumValue( StyleProperty.ObjectFit, (int)ObjectFit.Fill );
		var ratio = MathF.Min( content.Width / w, content.Height / h );
		switch ( fit )
		{
			case ObjectFit.Fill:
				(cw, ch) = (content.Width, content.Height);
				break;
			case ObjectFit.Cover:
			{
				var f = MathF.Max( content.Width / w, content.Height / h );
				(cw, ch) = (w * f, h * f);
				break;
			}
			case ObjectFit.None:
				(cw, ch) = (w * scale, h * scale);
				break;
			case ObjectFit.ScaleDown:
			{
				// Scale-down never enlarges past the image's own scaled size.
				var f = MathF.Min( ratio, scale );
				(cw, ch) = (w * f, h * f);
				break;
			}
			default:    // Contain
				(cw, ch) = (w * ratio, h * ratio);
				break;
		}
		// A percentage positions within the space the fitted image leaves, as in CSS.
		var positionX = s.GetLength( StyleProperty.ObjectPositionX, Length.Percent( 50 ) );
		var positionY = s.GetLength( StyleProperty.ObjectPositionY, Length.Percent( 50 ) );
		// A percentage of the leftover space: 50% in a 200px box with a 100px image places it at
		// 50.
		var x = positionX.Unit is LengthUnit.Percentage or LengthUnit.Calc
			? positionX.GetPixels( content.Width - cw )
			: positionX.Value;
		var y = positionY.Unit is LengthUnit.Percentage or LengthUnit.Calc
			? positionY.GetPixels( content.Height - ch )
			: positionY.Value;
		return new UiRect( content.X + x, content.Y + y, cw, ch );
	}

	// A side with its own color uses it; otherwise the current color.
	private static UiColor SideColor( Styles s, StyleProperty p, UiColor currentColor )
	{
		return s.IsSet( p ) ? s.GetColor( p, UiColor.Transparent ) : currentColor;
	}

	// An inset shadow is drawn inside the padding box, after the background so it lands on top.
	private void PaintInsetShadows( UiDrawList dl, ShadowList shadows, Vector4 radii, Matrix3x2 transform, float opacity )
	{
		if ( shadows == null )
		{
			return;
		}

		var rect = Box.RectPadding;
		var border = Box.Border;
		var radiusOffset = new Vector4(
			MathF.Max( border.Left, border.Top ),
			MathF.Max( border.Right, border.Top ),
			MathF.Max( border.Right, border.Bottom ),
			MathF.Max( border.Left, border.Bottom ) );
		var innerRadii = Vector4.Max( Vector4.Zero, radii - radiusOffset );

		foreach ( var shadow in shadows.Items )
		{
			if ( !shadow.Inset || shadow.Color.A <= 0 )
			{
				continue;
			}

			ref var quad = ref dl.Add();
			quad.Mode = UiQuadMode.InsetShadow;
			quad.Rect = rect;
			quad.Radii = innerRadii;
			quad.Blur = shadow.Blur;
			quad.Spread = shadow.Spread;
			quad.ShadowOffset = new Vector2( shadow.OffsetX, shadow.OffsetY );
			quad.Color = shadow.Color.WithAlphaMultiplied( opacity );
			quad.Transform = transform;
		}
	}

	// Where a background or mask image lands inside a box: sized by the size
	// properties (cover, contain, lengths or the image's own size) and placed by the
	// position properties, with percentages against the space the image leaves.
	private static UiRect ComputeImageRect( Styles s, UiRect box, float textureWidth, float textureHeight, float scale, StyleProperty sizeX, StyleProperty sizeY, StyleProperty positionX, StyleProperty positionY, StyleProperty repeatProperty, out UiImageRepeat repeat )
	{
		var w = MathF.Max( 1, textureWidth );
		var h = MathF.Max( 1, textureHeight );
		var sx = s.GetLength( sizeX, Length.Auto );
		var sy = s.GetLength( sizeY, Length.Auto );
		// Cover and contain are stored as special lengths in the X size.
		var keyword = sx == Styles.BackgroundSizeCover || sx == Styles.BackgroundSizeContain;
		float iw, ih;
		if ( keyword )
		{
			var f = sx == Styles.BackgroundSizeCover
				? MathF.Max( box.Width / w, box.Height / h )
				: MathF.Min( box.Width / w, box.Height / h );
			iw = w * f;
			ih = h * f;
		}
		else
		{
			iw = sx.IsAuto || !sx.IsDefined ? float.NaN : sx.GetPixels( box.Width );
			ih = sy.IsAuto || !sy.IsDefined ? float.NaN : sy.GetPixels( box.Height );
			if ( float.IsNaN( iw ) && float.IsNaN( ih ) )
			{
				// Both auto means the image's own size at the current scale.
				iw = w * scale;
				ih = h * scale;
			}
			else if ( float.IsNaN( iw ) )
			{
				// Keep the image's aspect ratio.
				iw = ih * w / h;
			}
			else if ( float.IsNaN( ih ) )
			{
				ih = iw * h / w;
			}
		}

		var px = s.GetLength( positionX, Length.Percent( 0 ) );
		var py = s.GetLength( positionY, Length.Percent( 0 ) );
		var x = px.Unit is LengthUnit.Percentage or LengthUnit.Calc
			? px.GetPixels( box.Width - iw )
			: px.Value;
		var y = py.Unit is LengthUnit.Percentage or LengthUnit.Calc
			? py.GetPixels( box.Height - ih )
			: py.Value;

		if ( keyword )
		{
			repeat = UiImageRepeat.None;
		}
		else
		{
			repeat = (BackgroundRepeat)s.GetEnumValue( repeatProperty, (int)BackgroundRepeat.Repeat ) switch
			{
				BackgroundRepeat.NoRepeat => UiImageRepeat.None,
				BackgroundRepeat.RepeatX => UiImageRepeat.X,
				BackgroundRepeat.RepeatY => UiImageRepeat.Y,
				_ => UiImageRepeat.Both,
			};
		}
		return new UiRect( x, y, iw, ih );
	}

	// Paints this panel's own content on top of its box. Panels that override it
	// aren't paint-cached.
	protected virtual void Draw( UiDrawList dl, in PaintContext ctx, Matrix3x2 transform, float opacity )
	{
	}

	public static string DefaultFontFamily { get; set; } = "Segoe UI";

	// The text settings of the computed style.
	public TextSpec GetTextSpec( bool ellipsis = false )
	{
		var s = ComputedStyle;
		// 16px when no font size is set.
		var fontSize = s.GetLength( StyleProperty.FontSize )?.Value ?? 16f;
		// A unitless line height is a multiple of the font size.
		var lineHeight = float.NaN;
		if ( s.GetLength( StyleProperty.LineHeight ) is { } lh )
		{
			if ( lh.Unit == LengthUnit.Pixels )
			{
				lineHeight = lh.Value;
			}
			else if ( lh.Unit == LengthUnit.Number )
			{
				// A unitless 1.5 at 16px gives 24px.
				lineHeight = lh.Value * fontSize;
			}
		}
		var family = s.GetString( StyleProperty.FontFamily ) ?? DefaultFontFamily;
		var weight = (int)s.GetNumber( StyleProperty.FontWeight, 400f );
		var italic = s.GetEnumValue( StyleProperty.FontStyle, (int)FontStyle.Normal ) == (int)FontStyle.Italic;
		var letterSpacing = s.GetLength( StyleProperty.LetterSpacing, Length.Zero ).Value;
		var whiteSpace = (WhiteSpace)s.GetEnumValue( StyleProperty.WhiteSpace, (int)WhiteSpace.Normal );
		var textAlign = (TextAlign)s.GetEnumValue( StyleProperty.TextAlign, (int)TextAlign.Left );
		var wordSpacing = s.GetLength( StyleProperty.WordSpacing, Length.Zero ).Value;
		var wordBreak = (WordBreak)s.GetEnumValue( StyleProperty.WordBreak, (int)WordBreak.Normal );
		var tabularNumbers = s.GetEnumValue( StyleProperty.FontVariantNumeric, (int)FontVariantNumeric.Normal ) == (int)FontVariantNumeric.TabularNums;
		return new TextSpec( family, fontSize, weight, italic, letterSpacing, lineHeight, whiteSpace, textAlign, ellipsis, wordSpacing, wordBreak, tabularNumbers );
	}

	// Resolves a font-size length against the parent's font size.
	private static float ResolveFontSize( Length l, float parentFont, in StyleResolveContext context ) => l.Unit switch
	{
		LengthUnit.Calc => l.Resolve( context with { FontSize = parentFont } ).GetPixels( parentFont ),
		LengthUnit.Pixels => l.Value * context.Scale,
		LengthUnit.Percentage => l.Value * parentFont * 0.01f,
		LengthUnit.Em => l.Value * parentFont,
		LengthUnit.RootEm => l.Value * context.RootFontSize,
		LengthUnit.ViewWidth or LengthUnit.ViewHeight or LengthUnit.ViewMin or LengthUnit.ViewMax =>
			l.GetPixels( 0, parentFont, context.RootFontSize, context.ViewportWidth, context.ViewportHeight ),
		_ => parentFont,
	};

	// Resolves the dependent units in a value - em against the element's own font
	// size, vw/vh against the viewport. Returns the same value when nothing needs
	// resolving, so the common case allocates nothing.
	internal static StyleValue ResolveValue( StyleProperty p, StylePropertyInfo info, in StyleValue v, in StyleResolveContext ctx )
	{
		switch ( info.Kind )
		{
			case StyleValueKind.Length:
			{
				var l = v.Length;
				if ( p == StyleProperty.LineHeight )
				{
					// A percentage line height is of the font size, resolved here.
					var resolved = l.Resolve( in ctx );
					// A percentage line height becomes pixels against the element's own font size:
					// 150% at 20px gives 30px.
					return resolved.Unit is LengthUnit.Percentage or LengthUnit.Calc
						? StyleValue.FromLength( Length.Px( resolved.GetPixels( ctx.FontSize ) ) )
						: StyleValue.FromLength( resolved );
				}
				// Pixels, percentages and plain numbers need no context; everything
				// else is baked to pixels here.
				var keep = l.Unit <= LengthUnit.Pixels || l.Unit is LengthUnit.Percentage or LengthUnit.Number;
				if ( !keep )
				{
					return StyleValue.FromLength( l.Resolve( in ctx ) );
				}
				return v;
			}
			case StyleValueKind.Number:
			{
				return v;
			}
			case StyleValueKind.Object:
				if ( v.Object is ShadowList list )
				{
					var resolved = v;
					resolved.Object = list.Resolve( in ctx );
					return resolved;
				}
				if ( v.Object is TransformList transformList )
				{
					var transform = v;
					transform.Object = transformList.Resolve( in ctx );
					return transform;
				}
				if ( v.Object is FilterList filterList )
				{
					var filter = v;
					filter.Object = filterList.Resolve( in ctx );
					return filter;
				}
				break;
		}
		return v;
	}
}
