namespace Prism.UI;

//* One glyph after layout: cache key, its pen box's top-left corner (the baseline and bearing live inside the key - see GlyphKey), the index of the source character that produced it (for cursor placement and defect attribution), and the pen advance (the caret's x comes from these).
// PositionedGlyph is 8+4+4+4+4 = 24 bytes with no padding (the key is two 4-byte fields)
public struct PositionedGlyph
{
  public GlyphKey Key;
  /// <summary>
  /// X and Y are the pen box corner, not the baseline. The baseline and bearing come from Key.
  /// </summary>
  public float X;
  public float Y;
  public int CharIndex;
  /// <summary>
  /// Summing Advance along a line gives the caret x after each glyph.
  /// </summary>
  public float Advance;
}
