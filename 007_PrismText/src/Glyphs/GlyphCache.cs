using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using Prism.Text.Fonts;
using Prism.Text.Native;

namespace Prism.Text.Glyphs
{

/// <summary>
/// Where one glyph's outline lives in the cache, and its bounds. Bounds are in ems (1 = the font
/// size) from the pen's baseline origin, x right and y down, so Top is negative above the baseline.
/// A glyph with no outline (a space) has BandCount 0.
/// </summary>
public readonly record struct GlyphOutline(uint BandOffset, uint BandCount, float Left, float Top, float Right, float Bottom)
{
	public bool IsEmpty => BandCount == 0;
}

/// <summary>
/// Glyph outlines as quadratic curves, for a renderer that fills glyphs at any size from their
/// curves. Two growing arrays hold everything:
/// <list type="bullet">
/// <item><see cref="Curves"/>: six floats a curve, (x0, y0, x1, y1, x2, y2) in ems as the bounds
/// are: start, control, end. Lines are curves whose control is their midpoint.</item>
/// <item><see cref="Bands"/>: for each glyph, at its BandOffset, BandCount pairs of (first, count):
/// the glyph's height from Top to Bottom split into equal horizontal bands, top first, each naming
/// the run Bands[first .. first + count) of curve numbers (curve n is Curves[6n .. 6n + 6]) that
/// reach into the band.</item>
/// </list>
/// A point is inside the glyph when the curves of its band cross the ray from it toward +x a
/// non-zero number of times, counting a crossing +1 where the curve goes down (y growing) and -1
/// where it goes up (a ray that only touches a curve, where y'(t) is 0, is no crossing, and of two
/// curves meeting at a point only the one starting there counts it). Data is only appended, so a
/// renderer sends what came after its last send; when the arrays outgrow their limit the cache
/// starts over and <see cref="Generation"/> goes up, which tells the renderer to drop what it holds.
/// </summary>
public sealed class GlyphCache
{
	/// <summary>Curve floats the cache holds before it starts over (24 MB).</summary>
	public const int MaxCurveFloats = 6 << 20;
	const int MaxBands = 16;

	readonly FontLibrary _fonts;
	readonly Dictionary<(int, ushort), GlyphOutline> _glyphs = new();
	readonly Lock _lock = new();
	float[] _curves = new float[6 * 4096];
	uint[] _bands = new uint[4096];
	int _curveFloats, _bandWords;

	public GlyphCache(FontLibrary fonts) => _fonts = fonts;

	public int Generation { get; private set; }
	public int CurveFloats => _curveFloats;
	public int BandWords => _bandWords;
	public ReadOnlySpan<float> Curves => _curves.AsSpan(0, _curveFloats);
	public ReadOnlySpan<uint> Bands => _bands.AsSpan(0, _bandWords);

	/// <summary>The outline of a glyph of a face, extracted and banded on first use. An unknown
	/// face or glyph gives an empty outline.</summary>
	public GlyphOutline Get(int fontId, ushort glyph)
	{
		using (_lock.EnterScope())
		{
			if (_glyphs.TryGetValue((fontId, glyph), out var known)) return known;
			if (!_fonts.TryGet(fontId, out var face)) return default;
			var curves = Outline(face, glyph);
			if (_curveFloats + curves.Count > MaxCurveFloats) Clear();
			var outline = Add(curves);
			_glyphs[(fontId, glyph)] = outline;
			return outline;
		}
	}

	/// <summary>Drops every outline; the next renderer send starts from nothing.</summary>
	public void Clear()
	{
		using (_lock.EnterScope())
		{
			_glyphs.Clear();
			_curveFloats = _bandWords = 0;
			Generation++;
		}
	}

	GlyphOutline Add(List<float> c)
	{
		int n = c.Count / 6;
		if (n == 0) return default;
		float left = float.MaxValue, top = float.MaxValue, right = float.MinValue, bottom = float.MinValue;
		for (int i = 0; i < c.Count; i += 2)
		{
			left = MathF.Min(left, c[i]); right = MathF.Max(right, c[i]);
			top = MathF.Min(top, c[i + 1]); bottom = MathF.Max(bottom, c[i + 1]);
		}
		int firstCurve = _curveFloats / 6;
		Grow(ref _curves, _curveFloats + c.Count);
		for (int i = 0; i < c.Count; i++) _curves[_curveFloats++] = c[i];

		int bands = Math.Clamp(n / 4, 1, MaxBands);
		float height = MathF.Max(bottom - top, 1e-6f);
		var lists = new List<uint>[bands];
		for (int b = 0; b < bands; b++) lists[b] = [];
		for (int k = 0; k < n; k++)
		{
			float y0 = c[6 * k + 1], y1 = c[6 * k + 3], y2 = c[6 * k + 5];
			// A flat curve never crosses a horizontal ray, so no band needs it.
			if (y0 == y1 && y1 == y2) continue;
			float lo = MathF.Min(y0, MathF.Min(y1, y2)), hi = MathF.Max(y0, MathF.Max(y1, y2));
			int b0 = Math.Clamp((int)((lo - top) / height * bands), 0, bands - 1);
			int b1 = Math.Clamp((int)((hi - top) / height * bands), 0, bands - 1);
			for (int b = b0; b <= b1; b++) lists[b].Add((uint)(firstCurve + k));
		}
		uint offset = (uint)_bandWords;
		int total = 2 * bands;
		foreach (var l in lists) total += l.Count;
		Grow(ref _bands, _bandWords + total);
		uint next = offset + (uint)(2 * bands);
		for (int b = 0; b < bands; b++)
		{
			_bands[offset + 2 * b] = next;
			_bands[offset + 2 * b + 1] = (uint)lists[b].Count;
			foreach (uint curve in lists[b]) _bands[next++] = curve;
		}
		_bandWords = (int)next;
		return new GlyphOutline(offset, (uint)bands, left, top, right, bottom);
	}

	static void Grow<T>(ref T[] array, int length)
	{
		if (array.Length < length) Array.Resize(ref array, Math.Max(length, array.Length * 2));
	}

	// ── outline extraction through HarfBuzz's draw callbacks ───────────────

	static readonly nint s_drawFuncs = CreateDrawFuncs();

	/// <summary>Curves of one glyph in ems, y down.</summary>
	static unsafe List<float> Outline(FontFace face, ushort glyph)
	{
		var sink = new Sink { Scale = 1f / face.UnitsPerEm };
		var handle = GCHandle.Alloc(sink);
		try
		{
			HarfBuzzNative.hb_font_draw_glyph_or_fail(face.Font.Handle, glyph, s_drawFuncs, GCHandle.ToIntPtr(handle));
		}
		finally { handle.Free(); }
		return sink.Curves;
	}

	sealed class Sink
	{
		public float Scale;
		public readonly List<float> Curves = [];

		public void Quad(float x0, float y0, float x1, float y1, float x2, float y2)
		{
			// Font units are y up; the cache is y down.
			Curves.Add(x0 * Scale); Curves.Add(-y0 * Scale);
			Curves.Add(x1 * Scale); Curves.Add(-y1 * Scale);
			Curves.Add(x2 * Scale); Curves.Add(-y2 * Scale);
		}
	}

	static Sink SinkOf(nint data) => (Sink)GCHandle.FromIntPtr(data).Target!;

	static unsafe nint CreateDrawFuncs()
	{
		nint funcs = HarfBuzzNative.hb_draw_funcs_create();
		HarfBuzzNative.hb_draw_funcs_set_move_to_func(funcs, &MoveTo, 0, 0);
		HarfBuzzNative.hb_draw_funcs_set_line_to_func(funcs, &LineTo, 0, 0);
		HarfBuzzNative.hb_draw_funcs_set_quadratic_to_func(funcs, &QuadTo, 0, 0);
		HarfBuzzNative.hb_draw_funcs_set_cubic_to_func(funcs, &CubicTo, 0, 0);
		HarfBuzzNative.hb_draw_funcs_set_close_path_func(funcs, &ClosePath, 0, 0);
		HarfBuzzNative.hb_draw_funcs_make_immutable(funcs);
		return funcs;
	}

	// HarfBuzz calls each with the funcs object, then the draw data, then its state. It tracks the
	// current point itself and closes an open contour with a line before close_path.

	[UnmanagedCallersOnly(CallConvs = [typeof(CallConvCdecl)])]
	static unsafe void MoveTo(nint funcs, nint data, HarfBuzzNative.DrawState* st, float x, float y, nint user) { }

	[UnmanagedCallersOnly(CallConvs = [typeof(CallConvCdecl)])]
	static unsafe void LineTo(nint funcs, nint data, HarfBuzzNative.DrawState* st, float x, float y, nint user)
		=> SinkOf(data).Quad(st->CurrentX, st->CurrentY, (st->CurrentX + x) * 0.5f, (st->CurrentY + y) * 0.5f, x, y);

	[UnmanagedCallersOnly(CallConvs = [typeof(CallConvCdecl)])]
	static unsafe void QuadTo(nint funcs, nint data, HarfBuzzNative.DrawState* st, float cx, float cy, float x, float y, nint user)
		=> SinkOf(data).Quad(st->CurrentX, st->CurrentY, cx, cy, x, y);

	/// <summary>A cubic is split at its middle and each half replaced by the quadratic that meets
	/// it at both ends and in the middle.</summary>
	[UnmanagedCallersOnly(CallConvs = [typeof(CallConvCdecl)])]
	static unsafe void CubicTo(nint funcs, nint data, HarfBuzzNative.DrawState* st,
		float c1x, float c1y, float c2x, float c2y, float x, float y, nint user)
	{
		var s = SinkOf(data);
		float x0 = st->CurrentX, y0 = st->CurrentY;
		// de Casteljau at t = 0.5.
		float ax = (x0 + c1x) / 2, ay = (y0 + c1y) / 2, bx = (c1x + c2x) / 2, by = (c1y + c2y) / 2;
		float cx = (c2x + x) / 2, cy = (c2y + y) / 2, abx = (ax + bx) / 2, aby = (ay + by) / 2;
		float bcx = (bx + cx) / 2, bcy = (by + cy) / 2, mx = (abx + bcx) / 2, my = (aby + bcy) / 2;
		s.Quad(x0, y0, (3 * (ax + abx) - x0 - mx) / 4, (3 * (ay + aby) - y0 - my) / 4, mx, my);
		s.Quad(mx, my, (3 * (bcx + cx) - mx - x) / 4, (3 * (bcy + cy) - my - y) / 4, x, y);
	}

	[UnmanagedCallersOnly(CallConvs = [typeof(CallConvCdecl)])]
	static unsafe void ClosePath(nint funcs, nint data, HarfBuzzNative.DrawState* st, nint user) { }
}

}
