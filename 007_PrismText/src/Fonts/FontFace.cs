using HarfBuzzSharp;
using Prism.Text.Native;

namespace Prism.Text.Fonts
{

/// <summary>
/// One face of a loaded font file: its family, weight and slant, its vertical metrics and the
/// HarfBuzz objects shaping and outlines go through. Units are the font's own (UnitsPerEm to the
/// em), with the HarfBuzz font's scale left at the em.
/// </summary>
public sealed class FontFace
{
	public int Id { get; }
	public string Family { get; }
	public int Weight { get; }
	public bool Italic { get; }
	public int UnitsPerEm { get; }
	/// <summary>Above the baseline, positive.</summary>
	public float Ascender { get; }
	/// <summary>Below the baseline, positive.</summary>
	public float Descender { get; }
	public float LineGap { get; }

	/// <summary>Held for the face's life: the face reads the font's bytes from it.</summary>
	internal Blob Data { get; }
	internal Face Face { get; }
	internal Font Font { get; }

	internal FontFace(int id, Blob blob, int index)
	{
		Id = id;
		Data = blob;
		Face = new Face(blob, index);
		Font = new Font(Face);
		UnitsPerEm = Face.UnitsPerEm > 0 ? Face.UnitsPerEm : 1000;
		Font.SetScale(UnitsPerEm, UnitsPerEm);
		Family = Name(HarfBuzzNative.NameIdTypographicFamily) ?? Name(HarfBuzzNative.NameIdFamily)
			?? throw new InvalidDataException("the font has no family name");
		Weight = (int)MathF.Round(HarfBuzzNative.hb_style_get_value(Font.Handle, HarfBuzzNative.Tag("wght")));
		if (Weight <= 0) Weight = 400;
		Italic = HarfBuzzNative.hb_style_get_value(Font.Handle, HarfBuzzNative.Tag("ital")) > 0.5f
			|| HarfBuzzNative.hb_style_get_value(Font.Handle, HarfBuzzNative.Tag("slnt")) != 0;
		if (Font.TryGetHorizontalFontExtents(out FontExtents e))
		{
			Ascender = e.Ascender;
			Descender = -e.Descender;
			LineGap = e.LineGap;
		}
		// A font without horizontal extents gets the usual 0.8 / 0.2 split of the em.
		if (Ascender + Descender <= 0)
		{
			Ascender = UnitsPerEm * 0.8f;
			Descender = UnitsPerEm * 0.2f;
		}
	}

	/// <summary>The glyph for a code point, or 0 where the face has none.</summary>
	public ushort GlyphFor(int codepoint)
		=> Font.TryGetGlyph((uint)codepoint, out uint glyph) && glyph <= ushort.MaxValue ? (ushort)glyph : (ushort)0;

	public bool Has(int codepoint) => GlyphFor(codepoint) != 0;

	unsafe string? Name(uint id)
	{
		Span<ushort> text = stackalloc ushort[256];
		uint size = (uint)text.Length;
		fixed (ushort* p = text)
			HarfBuzzNative.hb_ot_name_get_utf16(Face.Handle, id, 0, &size, p);
		if (size == 0) return null;
		string name = new string(System.Runtime.InteropServices.MemoryMarshal.Cast<ushort, char>(text[..(int)size]));
		return string.IsNullOrWhiteSpace(name) ? null : name.Trim();
	}

	public override string ToString() => $"{Family} {Weight}{(Italic ? " italic" : "")}";
}

}
