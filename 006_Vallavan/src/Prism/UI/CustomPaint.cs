/*
 * Decodes a compact little-endian byte stream of drawing commands into rectangles, lines, images
 * and text, and turns them into quads in a draw list. SetShapes parses the bytes with Reader and
 * stores the result only when parsing finishes. Draw walks the stored shapes on each call, scaling
 * them and offsetting them from the owning panel's box. The two methods share only _shapes, so
 * Draw always uses the list from the last completed SetShapes.
 */
using System;
using System.Buffers.Binary;
using System.Collections.Generic;
using System.Numerics;
using System.Text;
namespace Prism.UI;
public sealed partial class CustomPaint {
    private List<Shape> _shapes = new();
    private byte[] _data = System.Array.Empty<byte>();
    internal int ShapeCount => _shapes.Count;
    public Vector2 ReportedSize { get; set; } = new(-1, -1);
    public void SetShapes(System.ReadOnlySpan<byte> data) {
        // Comparing against the last accepted bytes makes repeated calls with unchanged data skip
        // parsing entirely.
        if (data.SequenceEqual(_data))
            return;
        // Shapes go into a fresh list that is assigned only at the end, so a thrown exception
        // leaves the previous shapes and _data in place.
        var list = new List<Shape>();
        var r = new Reader(data);
        // At most 4096 shapes are kept, and any bytes after the cap are ignored without error.
        while (!r.End && list.Count < 4096) {
            switch (r.U8()) {
                // A rectangle record holds a tag byte, x, y, w, h, a fill colour, radius, border
                // width and border colour, which is 33 bytes in all.
                case 1: list.Add(new RectShape(r.F(), r.F(), r.F(), r.F(), r.Colour(), r.F(), r.F(), r.Colour())); break;
                // The line width is raised to at least 0.1, so zero or negative widths still draw.
                case 2: list.Add(new LineShape(r.F(), r.F(), r.F(), r.F(), System.MathF.Max(r.F(), 0.1f), r.Colour())); break;
                case 3: list.Add(new ImageShape(r.Str(), r.F(), r.F(), r.F(), r.F(), r.Colour(), r.F())); break;
                // Arguments are read left to right, so the stream order is text, x, y, font, size,
                // weight (a float truncated to int), align byte, vertical-align byte and colour.
                // An empty font string becomes null, and Draw then uses the panel's font.
                case 4: list.Add(new TextShape(r.Str(), r.F(), r.F(), r.Str() is { Length: > 0 } f ? f : null, r.F(), (int)r.F(), (int)r.U8(), (int)r.U8(), r.Colour())); break;
                default: throw new System.FormatException("unknown paint shape");
            }
        }
        _shapes = list;
        _data = data.ToArray();
    }
    private abstract record Shape;
    private sealed record RectShape(float X, float Y, float W, float H, UiColor Color, float Radius, float Border, UiColor BorderColor) : Shape;
    private sealed record LineShape(float X1, float Y1, float X2, float Y2, float Width, UiColor Color) : Shape;
    private sealed record ImageShape(string Src, float X, float Y, float W, float H, UiColor Tint, float Radius) : Shape;
    private sealed record TextShape(string Text, float X, float Y, string? Font, float Size, int Weight, int Align, int VAlign, UiColor Color) : Shape;
    private ref partial struct Reader {
        private readonly System.ReadOnlySpan<byte> _data;
        private int _pos;
        public Reader(System.ReadOnlySpan<byte> data) { _data = data; }
        public byte U8() => Take(1)[0];
        /// <summary>
        /// Non-finite values read as 0 and finite ones are clamped to ±1,000,000. For example, 2e6
        /// reads as 1e6.
        /// </summary>
        public float F() { var v = BinaryPrimitives.ReadSingleLittleEndian(Take(4)); return float.IsFinite(v) ? System.Math.Clamp(v, -1_000_000f, 1_000_000f) : 0f; }
        /// <summary>
        /// Each of the four bytes is divided by 255, so 255 maps to 1 and 128 to about 0.502.
        /// </summary>
        public UiColor Colour() { var b = Take(4); return new UiColor(b[0] / 255f, b[1] / 255f, b[2] / 255f, b[3] / 255f); }
        /// <summary>
        /// A string is a 4-byte little-endian length followed by that many UTF-8 bytes.
        /// </summary>
        public string Str() => Encoding.UTF8.GetString(Take((int)BinaryPrimitives.ReadUInt32LittleEndian(Take(4))));
    }
    public void Draw(Panel owner, UiDrawList dl, in PaintContext ctx, Matrix3x2 transform, float opacity) {
        // A lower bound on scale keeps zero or negative context scales from collapsing every
        // shape.
        float scale = System.MathF.Max(ctx.Scale, 0.0001f);
        // Coordinates are scaled and then offset from the panel's top-left. With origin (100,50)
        // and scale 2, x=10 lands at 120.
        Vector2 origin = owner.Box.Rect.Position;
        foreach (var s in _shapes) {
            switch (s) {
                case RectShape r: {
                    ref var q = ref dl.Add();
                    q.Mode = UiQuadMode.Box;
                    q.Rect = new UiRect(origin.X + r.X * scale, origin.Y + r.Y * scale, r.W * scale, r.H * scale);
                    q.Color = r.Color.WithAlphaMultiplied(opacity);
                    q.Radii = new Vector4(r.Radius * scale);
                    // The border is applied only when its width is positive.
                    if (r.Border > 0) { q.Border = new Vector4(r.Border * scale); q.BorderColor = r.BorderColor.WithAlphaMultiplied(opacity); }
                    q.Transform = transform;
                    break;
                }
                case LineShape l: {
                    var a = new Vector2(origin.X + l.X1 * scale, origin.Y + l.Y1 * scale);
                    var b = new Vector2(origin.X + l.X2 * scale, origin.Y + l.Y2 * scale);
                    float len = Vector2.Distance(a, b), w = l.Width * scale;
                    // Zero-length lines produce no quad.
                    if (len <= 0) break;
                    ref var q = ref dl.Add();
                    q.Mode = UiQuadMode.Box;
                    // A line becomes a box of length len and thickness w, centred vertically on a.
                    // It is rotated about a by the segment angle before the panel transform.
                    q.Rect = new UiRect(a.X, a.Y - w / 2, len, w);
                    q.Color = l.Color.WithAlphaMultiplied(opacity);
                    q.Transform = Matrix3x2.CreateRotation(System.MathF.Atan2(b.Y - a.Y, b.X - a.X), a) * transform;
                    break;
                }
                case ImageShape m: {
                    // If there is no texture provider or the load returns null, the image is
                    // dropped silently.
                    var tex = ctx.Textures?.Load(m.Src);
                    if (tex is null) break;
                    var r = new UiRect(origin.X + m.X * scale, origin.Y + m.Y * scale, m.W * scale, m.H * scale);
                    ref var q = ref dl.Add();
                    q.Mode = UiQuadMode.Box;
                    q.Rect = r;
                    // The fill is transparent, so only the tinted texture is visible.
                    q.Color = UiColor.Transparent;
                    q.Radii = new Vector4(m.Radius * scale);
                    q.Resource = tex;
                    q.ImageRect = new UiRect(0, 0, r.Width, r.Height);
                    q.ImageTint = m.Tint.WithAlphaMultiplied(opacity);
                    q.Transform = transform;
                    break;
                }
                case TextShape t:
                    if (t.Text.Length == 0) break;
                    var spec = new TextSpec(t.Font ?? owner.GetTextSpec().FontFamily, t.Size * scale, t.Weight, false, 0, float.NaN, WhiteSpace.Normal, TextAlign.Left, false, 0, WordBreak.Normal, false);
                    var layout = ctx.Text.Layout(t.Text, in spec, float.NaN);
                    // Align 1 centres and 2 right-aligns, and other values are left-aligned. With
                    // a layout width of 80, align 1 shifts left by 40. VAlign works the same way
                    // on height.
                    float left = origin.X + t.X * scale - (t.Align == 1 ? layout.Width / 2 : t.Align == 2 ? layout.Width : 0);
                    float top = origin.Y + t.Y * scale - (t.VAlign == 1 ? layout.Height / 2 : t.VAlign == 2 ? layout.Height : 0);
                    var col = t.Color.WithAlphaMultiplied(opacity);
                    for (int i = 0; i < layout.GlyphCount; i++) {
                        ref var g = ref layout.Glyphs[i];
                        // Glyphs with index 0 produce no quad.
                        if (g.Key.GlyphIndex == 0) continue;
                        ref var q = ref dl.Add();
                        q.Mode = UiQuadMode.Glyph;
                        q.Glyph = g.Key;
                        q.Rect = new UiRect(left + g.X, top + g.Y, g.Advance, 0);
                        q.Color = col;
                        q.Transform = transform;
                    }
                    break;
            }
        }
    }
}
