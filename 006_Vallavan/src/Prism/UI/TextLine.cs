namespace Prism.UI;

//* One wrapped line: glyph range (into TextLayout.Glyphs, ordered left to right in RTL runs too)
// and char range (into the source text - a line whose last character was a newline includes it;
// soft-wrap spaces land at the head of the next line since break points sit before them)
public struct TextLine
{
  /// <summary>
  /// FirstGlyph + GlyphCount is one past the line's last glyph. For example, 3 glyphs starting at
  /// 10 end before 13.
  /// </summary>
  public int FirstGlyph;
  public int GlyphCount;
  /// <summary>
  /// CharCount can exceed the glyph count, because a trailing newline is counted in the char range.
  /// </summary>
  public int FirstChar;
  public int CharCount;
  //* Block-relative vertical metrics: the top of the line box, its baseline (top plus the font's
  // ascender scaled to this line's tallest span), and the box height (max of all spans' line boxes)
  public float Top;
  /// <summary>
  /// Baseline minus Top is the ascender, scaled to the line's tallest span.
  /// </summary>
  public float Baseline;
  public float Height;
  //* Ink width (left bearing to last glyph's right edge) - the page-to-glyph-y map for hit tests
  // wants this rather than a box width the renderer doesn't carry around.
  // TextLine is 4*4+4*4 = 32 bytes with no padding
  public float Width;
}
