using System.Runtime.InteropServices;

namespace Prism.Text.Native
{

/// <summary>
/// HarfBuzz P/Invoke declarations for glyph outlines, OpenType color glyph
/// tables (COLR/CPAL, PNG), font variations and font names.
/// </summary>
internal static partial class HarfBuzzNative
{
	/// <summary>
	/// Resolved by the runtime's native library probing. It must name the same binary HarfBuzzSharp
	/// loads, so that font, face and blob handles taken from HarfBuzzSharp objects are valid here.
	/// </summary>
	private const string Lib = "libHarfBuzzSharp";

	/// <summary>
	/// Passed by pointer to hb_color_line_get_color_stops, so field order and types must stay
	/// float, int, uint. Structs default to sequential layout.
	/// </summary>
	public struct ColorStop
	{
		public float Offset;
		public int IsForeground;
		public uint Color;
	};

	/// <summary>
	/// Packs four characters into an OpenType tag with the first character in the high byte, so
	/// Tag("wght") is 0x77676874. Needs at least four characters, each in 0..255. Characters after
	/// the fourth are ignored.
	/// </summary>
	public static uint Tag(string s) => ((uint)s[0] << 24) | ((uint)s[1] << 16) | ((uint)s[2] << 8) | s[3];
	/// <summary>
	/// OpenType name IDs. Many fonts have no typographic family (16), so callers can fall back to
	/// the plain family (1).
	/// </summary>
	public const uint NameIdFamily = 1;
	public const uint NameIdTypographicFamily = 16;

	// ── Vector paths (outline extraction) ─────────────────────────────────
	//
	// hb_draw_funcs takes a set of function pointers; HarfBuzz calls them for
	// each command while iterating a glyph's outline. The funcs object gets
	// C# callbacks for the five draw commands
	// (move-to/line-to/quad/cubic/close-path), then hb_font_draw_glyph_or_fail
	// drives them for whichever glyph we ask about.

	[LibraryImport(Lib)] public static partial nint hb_draw_funcs_create();
	/// <summary>
	/// Call this only after all five setters have run. HarfBuzz ignores setters on an immutable
	/// funcs object.
	/// </summary>
	[LibraryImport(Lib)] public static partial void hb_draw_funcs_make_immutable(nint funcs);

	// Callback signatures are Cdecl. Every draw callback receives the
	// funcs/font/drawState context plus path-specific floats; none of
	// them return a value (void). userData is a handle the caller manages.
	public struct DrawState
	{
		/// <summary>
		/// Mirrors the state HarfBuzz hands to every draw callback by pointer. Reordering or
		/// retyping these fields corrupts every callback's view of it.
		/// </summary>
		public int PathOpen;     // non-zero while inside an open sub-path
		public float PathStartX; // first point of the current sub-path
		public float PathStartY;
		public float CurrentX;
		public float CurrentY;
	}
	/// <summary>
	/// The callback must be a static [UnmanagedCallersOnly] method, and no exception may escape it
	/// into native code. HarfBuzz passes userData back as the last argument and calls destroy on it
	/// when the funcs object is freed. Pass zero for no destroy.
	/// </summary>
	[LibraryImport(Lib)] public static unsafe partial void hb_draw_funcs_set_move_to_func(
		nint funcs, delegate* unmanaged[Cdecl]<nint /*draw_ctx*/, nint /*draw_funcs*/, DrawState* /*state*/, float /*x*/, float /*y*/, nint /*userData*/, void> func,
		nint userData, nint destroy);
	[LibraryImport(Lib)] public static unsafe partial void hb_draw_funcs_set_line_to_func(
		nint funcs, delegate* unmanaged[Cdecl]<nint, nint, DrawState*, float, float, nint, void> func,
		nint userData, nint destroy);
	[LibraryImport(Lib)] public static unsafe partial void hb_draw_funcs_set_quadratic_to_func(
		nint funcs, delegate* unmanaged[Cdecl]<nint, nint, DrawState*, float, float, float, float, nint, void> func,
		nint userData, nint destroy);
	[LibraryImport(Lib)] public static unsafe partial void hb_draw_funcs_set_cubic_to_func(
		nint funcs, delegate* unmanaged[Cdecl]<nint, nint, DrawState*, float, float, float, float, float, float, nint, void> func,
		nint userData, nint destroy);
	[LibraryImport(Lib)] public static unsafe partial void hb_draw_funcs_set_close_path_func(
		nint funcs, delegate* unmanaged[Cdecl]<nint, nint, DrawState*, nint, void> func,
		nint userData, nint destroy);

	// hb_font_draw_glyph_or_fail: drives the given draw funcs over one glyph's
	// outline. Returns non-zero if the glyph was drawn.
	[LibraryImport(Lib)] public static partial int hb_font_draw_glyph_or_fail(
		nint font, uint glyph, nint funcs, nint drawData);

	// ── OpenType color glyph layers (COLR/CPAL) ───────────────────────────
	//
	// A COLRv0 color glyph is stored as N (glyph, color_index) pairs ("layers"),
	// each painted with the CPAL palette color at that index. Returns the
	// number of layers; if layers is null, only returns the count.
	[LibraryImport(Lib)] public static unsafe partial uint hb_ot_color_glyph_get_layers(
		nint face, uint glyph, uint startOffset, uint* layerCount, LayerRecord* layers);
	/// <summary>
	/// A non-zero result only says the face has COLRv0 layers, not that a given glyph does.
	/// </summary>
	[LibraryImport(Lib)] public static partial int hb_ot_color_has_layers(nint face);

	/// <summary>
	/// Matches the native layer record (glyph id, palette index). A layer buffer passed to
	/// hb_ot_color_glyph_get_layers is filled in this shape.
	/// </summary>
	[StructLayout(LayoutKind.Sequential)]
	public struct LayerRecord
	{
		public uint Glyph;
		public uint ColorIndex;
	}

	// CPAL palette colors, one uint32 per entry. colorCount is in/out.
	[LibraryImport(Lib)] public static unsafe partial uint hb_ot_color_palette_get_colors(
		nint face, uint paletteIndex, uint startOffset, uint* colorCount, uint* colors);

	// ── Font variations (variable fonts) ──────────────────────────────────

	public struct Variation
	{
		/// <summary>
		/// Build Tag with Tag(...). Value is in the axis's own units.
		/// </summary>
		public uint Tag;
		public float Value;
	}
	[LibraryImport(Lib)] public static unsafe partial void hb_font_set_variations(nint font, Variation* variations, uint count);
	[LibraryImport(Lib)] public static partial int hb_ot_var_has_data(nint face);
	/// <summary>
	/// textSize is in/out: pass the buffer capacity and it receives the count written. The return
	/// value is the full name length, so a short buffer truncates.
	/// </summary>
	[LibraryImport(Lib)] public static unsafe partial uint hb_ot_name_get_utf16(nint face, uint nameId, nint language, uint* textSize, ushort* text);

	// ── Style values ──────────────────────────────────────────────────────

	[LibraryImport(Lib)] public static partial float hb_style_get_value(nint font, uint styleTag);

	// PNG glyph reference (sbix, CBDT/CBLC — emoji)
	[LibraryImport(Lib)] public static partial uint hb_face_count(nint blob);
	[LibraryImport(Lib)] public static partial int hb_ot_color_has_png(nint face);
	// Returns a blob holding a PNG image. Destroy with hb_blob_destroy.
	[LibraryImport(Lib)] public static partial nint hb_ot_color_glyph_reference_png(nint font, uint glyph);
	/// <summary>
	/// The pointer points into the blob. Copy the bytes before hb_blob_destroy, after which the
	/// pointer is invalid.
	/// </summary>
	[LibraryImport(Lib)] public static unsafe partial nint hb_blob_get_data(nint blob, uint* length);
	[LibraryImport(Lib)] public static partial void hb_blob_destroy(nint blob);

	// Sub-font bound to the parent font's face.
	[LibraryImport(Lib)] public static partial nint hb_font_create_sub_font(nint parent);

	// Bitmap glyph size selection.
	[LibraryImport(Lib)] public static partial void hb_font_set_ppem(nint font, uint xPpem, uint yPpem);

	// Destroys the font only; face and blob are owned elsewhere.
	[LibraryImport(Lib)] public static partial void hb_font_destroy(nint font);

	// hb_glyph_extents_t: bearing + size in this font's units. HarfBuzz
	// zeroes all fields for outlineless glyphs (space), so Width==0 can
	// distinguish them from real glyphs.
	public struct GlyphExtents
	{
		/// <summary>
		/// HarfBuzz's y axis points up, so YBearing is the top edge and Height is usually negative.
		/// </summary>
		public int XBearing;
		public int YBearing;
		public int Width;
		public int Height;
	}
	[LibraryImport(Lib)] public static unsafe partial int hb_font_get_glyph_extents(
		nint font, uint glyph, GlyphExtents* extents);

	// ── OpenType color glyph paint tree (COLRv1) ───────────────────────────
	//
	// COLRv1 is a *tree* (paint format → clips/transforms/gradients/layer
	// composition), not just a flat list like COLRv0. hb_font_paint_glyph
	// walks the tree for one glyph and calls our paint funcs.

	[LibraryImport(Lib)] public static partial int hb_ot_color_has_paint(nint face);
	/// <summary>
	/// A face with paint data can still have glyphs without a paint tree, so check per glyph.
	/// </summary>
	[LibraryImport(Lib)] public static partial int hb_ot_color_glyph_has_paint(nint face, uint glyph);
	[LibraryImport(Lib)] public static partial nint hb_paint_funcs_create();
	/// <summary>
	/// foreground is the color HarfBuzz reports for stops and color fills flagged as foreground.
	/// paletteIndex selects the CPAL palette.
	/// </summary>
	[LibraryImport(Lib)] public static partial void hb_font_paint_glyph(
		nint font, uint glyph, nint funcs, nint paintData, uint paletteIndex, uint foreground /* BGRAu32 */);

	// Color-stop list: pass null to just get the count, then call again with
	// an array. Each stop: {stopOffset (0..1 along the gradient), isForeground,
	// color (BGRA uints)}.
	[LibraryImport(Lib)] public static unsafe partial uint hb_color_line_get_color_stops(
		nint colorLine, uint start, uint* count, ColorStop* stops);

	// Extend mode of a color line.
	[LibraryImport(Lib)] public static unsafe partial int hb_color_line_get_extend(nint colorLine);

	// Paint callbacks — all return void.
	[LibraryImport(Lib)] public static unsafe partial void hb_paint_funcs_set_push_transform_func(
		nint funcs, delegate* unmanaged[Cdecl]<nint, nint, float, float, float, float, float, float, nint, void> func,
		nint userData, nint destroy);
	/// <summary>
	/// Each pop matches the most recent push of the same kind, so implementations keep their own
	/// stack.
	/// </summary>
	[LibraryImport(Lib)] public static unsafe partial void hb_paint_funcs_set_pop_transform_func(
		nint funcs, delegate* unmanaged[Cdecl]<nint, nint, nint, void> func,
		nint userData, nint destroy);
	/// <summary>
	/// Arguments after the paint data are the clip glyph id and then the font to draw it from.
	/// </summary>
	[LibraryImport(Lib)] public static unsafe partial void hb_paint_funcs_set_push_clip_glyph_func(
		nint funcs, delegate* unmanaged[Cdecl]<nint, nint, uint, nint, nint, void> func,
		nint userData, nint destroy);
	[LibraryImport(Lib)] public static unsafe partial void hb_paint_funcs_set_push_clip_rectangle_func(
		nint funcs, delegate* unmanaged[Cdecl]<nint, nint, float, float, float, float, nint, void> func,
		nint userData, nint destroy);
	[LibraryImport(Lib)] public static unsafe partial void hb_paint_funcs_set_pop_clip_func(
		nint funcs, delegate* unmanaged[Cdecl]<nint, nint, nint, void> func,
		nint userData, nint destroy);
	// isForeground: non-zero when the foreground color is meant. color: BGRA.
	[LibraryImport(Lib)] public static unsafe partial void hb_paint_funcs_set_color_func(
		nint funcs, delegate* unmanaged[Cdecl]<nint, nint, int, uint, nint, void> func,
		nint userData, nint destroy);
	// (x0,y0), (x1,y1), (x2,y2): the three points of a linear gradient.
	[LibraryImport(Lib)] public static unsafe partial void hb_paint_funcs_set_linear_gradient_func(
		nint funcs, delegate* unmanaged[Cdecl]<nint, nint, nint, float, float, float, float, float, float, nint, void> func,
		nint userData, nint destroy);
	// (x0,y0) & r0: start circle; (x1,y1) & r1: end circle.
	[LibraryImport(Lib)] public static unsafe partial void hb_paint_funcs_set_radial_gradient_func(
		nint funcs, delegate* unmanaged[Cdecl]<nint, nint, nint, float, float, float, float, float, float, nint, void> func,
		nint userData, nint destroy);
	// Sweep: center plus start and end angle.
	[LibraryImport(Lib)] public static unsafe partial void hb_paint_funcs_set_sweep_gradient_func(
		nint funcs, delegate* unmanaged[Cdecl]<nint, nint, nint, float, float, float, float, nint, void> func,
		nint userData, nint destroy);
	// Push/pop an offscreen composite layer; pop_group receives the
	// composite mode.
	[LibraryImport(Lib)] public static unsafe partial void hb_paint_funcs_set_push_group_func(
		nint funcs, delegate* unmanaged[Cdecl]<nint, nint, nint, void> func,
		nint userData, nint destroy);
	/// <summary>
	/// The int is HarfBuzz's composite mode, applied when the group layer is merged onto what lies
	/// beneath.
	/// </summary>
	[LibraryImport(Lib)] public static unsafe partial void hb_paint_funcs_set_pop_group_func(
		nint funcs, delegate* unmanaged[Cdecl]<nint, nint, int, nint, void> func,
		nint userData, nint destroy);
}

}
