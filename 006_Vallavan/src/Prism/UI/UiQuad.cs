/*
 * Holds every field one drawn primitive can need, and lets UiPaintCache.EndRecord decide through
 * DrawsSame whether a new recording matches the sealed one; each differing quad marks the cache
 * changed and joins a changed run.
 */
using System.Numerics;

namespace Prism.UI;

public struct UiQuad
{
	public UiQuadMode Mode;
	public UiRect Rect;
	public Matrix3x2 Transform;
	public UiColor Color;
	public UiColor BorderLeftColor;
	public UiColor BorderTopColor;
	public UiColor BorderRightColor;
	public UiColor BorderBottomColor;
	public Vector4 Radii;
	public Vector4 Border;
	public Vector4 Clip;
	public Vector4 ClipRadii;
	public float Blur;
	/// <summary>
	/// DrawsSame compares this by reference, since both operands are typed object, so an equal but
	/// distinct resource counts as a change.
	/// </summary>
	public object? Resource;
	public UiRect ImageRect;
	public UiColor ImageTint;
	public GlyphKey Glyph;
	public Vector2 ShadowOffset;
	public float Spread;
	public UiImageRepeat ImageRepeat;
	public BorderStyle BorderStyle;
	public bool PointSample;
	public Vector4 ImageUvClamp;
	/// <summary>
	/// Reads only the top color; writing sets all four edges, so after per-edge writes the getter
	/// may not reflect the other three.
	/// </summary>
	public UiColor BorderColor
	{
		readonly get => BorderTopColor;
		set => BorderLeftColor = BorderTopColor = BorderRightColor = BorderBottomColor = value;
	}
	/// <summary>
	/// Floats compare with ==, so a NaN in any field makes a quad never match itself and always
	/// count as changed.
	/// </summary>
	public static bool DrawsSame(in UiQuad a, in UiQuad b)
		=> a.Mode == b.Mode
		&& a.Rect.X == b.Rect.X && a.Rect.Y == b.Rect.Y && a.Rect.Width == b.Rect.Width && a.Rect.Height == b.Rect.Height
		&& a.Transform == b.Transform
		&& Same(a.Color, b.Color)
		&& Same(a.BorderLeftColor, b.BorderLeftColor)
		&& Same(a.BorderTopColor, b.BorderTopColor)
		&& Same(a.BorderRightColor, b.BorderRightColor)
		&& Same(a.BorderBottomColor, b.BorderBottomColor)
		&& a.Radii == b.Radii && a.Border == b.Border
		&& a.Clip == b.Clip && a.ClipRadii == b.ClipRadii
		&& a.Blur == b.Blur
		&& a.Resource == b.Resource
		&& a.ImageRect.X == b.ImageRect.X && a.ImageRect.Y == b.ImageRect.Y && a.ImageRect.Width == b.ImageRect.Width && a.ImageRect.Height == b.ImageRect.Height
		&& Same(a.ImageTint, b.ImageTint)
		&& a.Glyph.FontId == b.Glyph.FontId && a.Glyph.GlyphIndex == b.Glyph.GlyphIndex && a.Glyph.Size == b.Glyph.Size
		&& a.ShadowOffset == b.ShadowOffset
		&& a.Spread == b.Spread
		&& a.ImageRepeat == b.ImageRepeat
		&& a.BorderStyle == b.BorderStyle
		&& a.PointSample == b.PointSample
		&& a.ImageUvClamp == b.ImageUvClamp;
	private static bool Same(in UiColor a, in UiColor b)
		=> a.R == b.R && a.G == b.G && a.B == b.B && a.A == b.A;
}
