using System.Globalization;
using System.Runtime.CompilerServices;
using HarfBuzzSharp;
using Prism.Text.Fonts;
using Prism.UI;
using Buffer = HarfBuzzSharp.Buffer;

namespace Prism.Text.Layout
{

/// <summary>
/// The text engine Prism.UI's panels measure and lay out text with, over the loaded fonts: each
/// run of one font and one direction is shaped by HarfBuzz (kerning, ligatures, Arabic joining),
/// characters the asked family lacks come from the fallback chain, and right-to-left runs are put
/// in visual order after wrapping, so a layout's glyphs always go left to right on each line.
/// </summary>
public sealed class ShapingTextEngine : TextEngineBase, ITextEngine
{
	readonly FontLibrary _fonts;
	readonly ConditionalWeakTable<TextLayout, TextLayout> _visual = new();

	public ShapingTextEngine(FontLibrary fonts)
	{
		_fonts = fonts;
		// Fonts that arrive later can change any measurement.
		fonts.Changed += () =>
		{
			ClearCache();
			_visual.Clear();
		};
	}

	public FontLibrary Fonts => _fonts;

	/// <summary>Lays out like the base engine, then reorders right-to-left runs of each line.</summary>
	public new TextLayout Layout(string text, in TextSpec spec, float maxWidth)
	{
		var logical = base.Layout(text, in spec, maxWidth);
		if (!HasRightToLeft(logical.Text)) return logical;
		return _visual.GetValue(logical, Reorder);
	}

	protected override FontMetrics GetMetrics(in TextSpec spec, out int fontId)
	{
		fontId = _fonts.Resolve(spec.FontFamily, spec.FontWeight, spec.Italic);
		if (fontId < 0)
		{
			fontId = 0;
			return new FontMetrics(spec.FontSize * 0.8f, spec.FontSize * 0.2f, spec.FontSize * 0.2f);
		}
		var face = _fonts[fontId];
		float scale = spec.FontSize / face.UnitsPerEm;
		return new FontMetrics(face.Ascender * scale, face.Descender * scale, face.LineGap * scale);
	}

	protected override void Shape(string text, in TextSpec spec, int fontId, Span<ushort> glyphs, Span<float> advances, Span<int> fontIds)
	{
		glyphs.Clear();
		advances.Clear();
		if (!_fonts.TryGet(fontId, out _))
		{
			// No font at all: half an em a character keeps layout usable.
			for (int i = 0; i < text.Length; i++)
				advances[i] = char.IsLowSurrogate(text[i]) ? 0 : spec.FontSize * 0.5f;
			return;
		}

		int start = 0;
		int runFont = -1;
		bool runRtl = false;
		for (int i = 0; i < text.Length;)
		{
			int cp = CodePointAt(text, i, out int length);
			bool keep = runFont >= 0 && Joins(cp);
			int font = keep ? runFont : _fonts.FallbackFor(fontId, cp);
			var dir = Direction(cp);
			bool rtl = dir switch { Bidi.Right => true, Bidi.Left => false, _ => runRtl };
			if (runFont >= 0 && (font != runFont || rtl != runRtl))
			{
				ShapeRun(text, start, i - start, runFont, runRtl, spec.FontSize, glyphs, advances, fontIds);
				start = i;
			}
			runFont = font;
			runRtl = rtl;
			i += length;
		}
		if (runFont >= 0) ShapeRun(text, start, text.Length - start, runFont, runRtl, spec.FontSize, glyphs, advances, fontIds);
	}

	/// <summary>Characters that stay in the run they follow: marks, joiners, variation selectors and
	/// spaces, so a cluster and the space between words are never split off to another font.</summary>
	static bool Joins(int cp) => cp is 0x200C or 0x200D or (>= 0xFE00 and <= 0xFE0F) or (>= 0xE0100 and <= 0xE01EF) or ' ' or '\u00a0'
		|| CharUnicodeInfo.GetUnicodeCategory(cp) is UnicodeCategory.NonSpacingMark or UnicodeCategory.SpacingCombiningMark
			or UnicodeCategory.EnclosingMark;

	void ShapeRun(string text, int start, int length, int fontId, bool rtl, float size,
		Span<ushort> glyphs, Span<float> advances, Span<int> fontIds)
	{
		var face = _fonts[fontId];
		float scale = size / face.UnitsPerEm;
		using var buffer = new Buffer();
		// The whole text goes in as context, so joining at the run's edges is right.
		buffer.AddUtf16(text, start, length);
		buffer.Direction = rtl ? HarfBuzzSharp.Direction.RightToLeft : HarfBuzzSharp.Direction.LeftToRight;
		buffer.GuessSegmentProperties();
		lock (face) face.Font.Shape(buffer);
		var infos = buffer.GlyphInfos;
		var positions = buffer.GlyphPositions;
		for (int i = start; i < start + length; i++) fontIds[i] = fontId;

		// Clusters are UTF-16 indices into text. A cluster's advance goes to its first character
		// with its widest glyph (the base, not a mark); its other characters advance nothing.
		var widest = System.Buffers.ArrayPool<float>.Shared.Rent(length);
		Array.Fill(widest, -1f, 0, length);
		for (int g = 0; g < infos.Length; g++)
		{
			int cluster = (int)infos[g].Cluster;
			if (cluster < start || cluster >= start + length) continue;
			float advance = positions[g].XAdvance * scale;
			if (advance > widest[cluster - start])
			{
				widest[cluster - start] = advance;
				glyphs[cluster] = infos[g].Codepoint <= ushort.MaxValue ? (ushort)infos[g].Codepoint : (ushort)0;
			}
			advances[cluster] += advance;
		}
		System.Buffers.ArrayPool<float>.Shared.Return(widest);
	}

	// ── bidirectional order ──────────────────────────────────────────────

	enum Bidi : byte { Neutral, Left, Right }

	/// <summary>Strong direction of a code point: right-to-left for the Hebrew, Arabic, Syriac,
	/// Thaana, N'Ko and related blocks and their presentation forms; left-to-right for other letters
	/// and for digits; neutral for the rest.</summary>
	static Bidi Direction(int cp)
	{
		if (cp is (>= 0x0590 and <= 0x08FF) or (>= 0xFB1D and <= 0xFDFF) or (>= 0xFE70 and <= 0xFEFF)
			or (>= 0x10800 and <= 0x10FFF) or (>= 0x1E800 and <= 0x1EFFF))
			return CharUnicodeInfo.GetUnicodeCategory(cp) is UnicodeCategory.NonSpacingMark ? Bidi.Neutral
				: cp is >= 0x0660 and <= 0x0669 or >= 0x06F0 and <= 0x06F9 ? Bidi.Left : Bidi.Right;
		var category = CharUnicodeInfo.GetUnicodeCategory(cp);
		return category is UnicodeCategory.UppercaseLetter or UnicodeCategory.LowercaseLetter
			or UnicodeCategory.TitlecaseLetter or UnicodeCategory.ModifierLetter or UnicodeCategory.OtherLetter
			or UnicodeCategory.DecimalDigitNumber or UnicodeCategory.LetterNumber
			? Bidi.Left : Bidi.Neutral;
	}

	/// <summary>The code point at a UTF-16 index; a lone surrogate reads as U+FFFD.</summary>
	static int CodePointAt(string text, int index, out int length)
	{
		System.Text.Rune.DecodeFromUtf16(text.AsSpan(index), out var rune, out length);
		return rune.Value;
	}

	static bool HasRightToLeft(string text)
	{
		foreach (char c in text)
			if (c is (>= '\u0590' and <= '\u08FF') or (>= '\uFB1D' and <= '\uFDFF') or (>= '\uFE70' and <= '\uFEFF')
				or (>= '\uD802' and <= '\uD803') or '\uD83A' or '\uD83B')
				return true;
		return false;
	}

	/// <summary>A copy of a laid-out text with each line's glyphs in visual order: the paragraph
	/// takes the direction of its first strong character, neutrals between two runs of one
	/// direction take it and other neutrals the paragraph's, and runs are reversed by level (the
	/// Unicode rules L1-L2 on these levels) before x is laid out again from the line's start.</summary>
	TextLayout Reorder(TextLayout logical)
	{
		string text = logical.Text;
		var glyphs = (PositionedGlyph[])logical.Glyphs.Clone();
		var copy = new TextLayout
		{
			Text = text, Glyphs = glyphs, Lines = logical.Lines, GlyphCount = logical.GlyphCount,
			LineCount = logical.LineCount, Width = logical.Width, Height = logical.Height,
		};
		bool paragraphRtl = false;
		for (int i = 0; i < text.Length; i++)
		{
			var d = Direction(CodePointAt(text, i, out _));
			if (d != Bidi.Neutral) { paragraphRtl = d == Bidi.Right; break; }
		}
		int baseLevel = paragraphRtl ? 1 : 0;

		for (int l = 0; l < logical.LineCount; l++)
		{
			var line = logical.Lines[l];
			int n = line.GlyphCount;
			if (n == 0) continue;
			var span = glyphs.AsSpan(line.FirstGlyph, n);
			var dirs = new Bidi[n];
			for (int g = 0; g < n; g++)
			{
				int c = span[g].CharIndex;
				dirs[g] = c < text.Length ? Direction(CodePointAt(text, c, out _)) : Bidi.Neutral;
			}
			var levels = new int[n];
			for (int g = 0; g < n; g++)
			{
				var d = dirs[g];
				if (d == Bidi.Neutral)
				{
					Bidi before = Bidi.Neutral, after = Bidi.Neutral;
					for (int k = g - 1; k >= 0 && before == Bidi.Neutral; k--) before = dirs[k];
					for (int k = g + 1; k < n && after == Bidi.Neutral; k++) after = dirs[k];
					d = before == after && before != Bidi.Neutral ? before : paragraphRtl ? Bidi.Right : Bidi.Left;
				}
				levels[g] = d == Bidi.Right ? 1 : baseLevel == 1 ? 2 : 0;
			}
			float x = span[0].X;
			int max = levels.Max();
			var order = Enumerable.Range(0, n).ToArray();
			for (int level = max; level >= 1; level--)
				for (int g = 0; g < n;)
				{
					if (levels[order[g]] < level) { g++; continue; }
					int end = g;
					while (end < n && levels[order[end]] >= level) end++;
					Array.Reverse(order, g, end - g);
					g = end;
				}
			var placed = new PositionedGlyph[n];
			for (int g = 0; g < n; g++)
			{
				var glyph = span[order[g]];
				glyph.X = x;
				x += glyph.Advance;
				placed[g] = glyph;
			}
			placed.CopyTo(span);
		}
		return copy;
	}
}

}
