namespace Prism.UI {
	/// <summary>A rasterised glyph's identity: font + glyph index + size. Not a
	/// unicode scalar, because shaping (ligatures, kerning), fallback fonts and
	/// synthesised italic all produce glyphs that have no single codepoint to
	/// key on.</summary>
	public readonly record struct GlyphKey(int FontId, ushort GlyphIndex, float Size);

	/// <summary>The fully-resolved, inheritance-applied description of how a run of
	/// text should look.</summary>
	public readonly record struct TextSpec(
		string FontFamily,
		float FontSize,
		int FontWeight = 400,
		bool Italic = false,
		float LetterSpacing = 0f,
		float LineHeight = float.NaN,
		WhiteSpace WhiteSpace = WhiteSpace.Normal,
		TextAlign Align = TextAlign.Left,
		bool Ellipsis = false,
		float WordSpacing = 0f,
		WordBreak WordBreak = WordBreak.Normal,
		bool TabularNums = false
	);
}
