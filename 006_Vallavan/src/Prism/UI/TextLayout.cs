namespace Prism.UI;

/// <summary>
/// A wrapped, shaped, positioned string. Coordinates are relative to the layout box origin with Y
/// down. This is the only thing renderers consume — they never see backend glyph data.
/// </summary>
public sealed class TextLayout
{
    public string Text = "";
    public PositionedGlyph[] Glyphs = [];
    public TextLine[] Lines = [];
    public int GlyphCount;
    public int LineCount;
    public float Width;   // ink width (max line ink)
    public float Height;  // total height

    /// <summary>Caret position for a character boundary: x at that index and which line it is on.</summary>
    public (float X, int Line) CaretPosition(int charIndex)
    {
        if (LineCount == 0)
            return (0, 0);
        for (int l = 0; l < LineCount; l++)
        {
            ref readonly TextLine line = ref Lines[l];
            bool last = l == LineCount - 1;
            // Stops at the first line whose end reaches the index; an index past the text falls
            // through to the last line, so the caret never leaves the layout.
            if (charIndex <= line.FirstChar + line.CharCount || last)
            {
                float x = LineStartX(l);
                for (int g = line.FirstGlyph; g < line.FirstGlyph + line.GlyphCount; g++)
                {
                    // Glyph-less chars such as low surrogates have no entry, so the caret lands on
                    // the next glyph at or after the index.
                    if (Glyphs[g].CharIndex >= charIndex)
                        return (Glyphs[g].X, l);
                    // Tracks the right edge of the last glyph, which is the caret x for an index
                    // at the end of the line.
                    x = Glyphs[g].X + Glyphs[g].Advance;
                }
                return (x, l);
            }
        }
        return (0, 0);
    }

    private float LineStartX(int l)
    {
        ref readonly TextLine line = ref Lines[l];
        return line.GlyphCount > 0 ? Glyphs[line.FirstGlyph].X : 0;
    }

    /// <summary>Character index under a point, snapping to the nearer boundary.</summary>
    public int HitTest(float x, float y)
    {
        if (LineCount == 0)
            return 0;
        // A point below every line selects the last line; a point above the first selects the
        // first, since Top starts at 0.
        int line = LineCount - 1;
        for (int l = 0; l < LineCount; l++)
        {
            if (y < Lines[l].Top + Lines[l].Height)
            {
                line = l;
                break;
            }
        }
        ref readonly TextLine ln = ref Lines[line];
        for (int g = ln.FirstGlyph; g < ln.FirstGlyph + ln.GlyphCount; g++)
        {
            ref readonly PositionedGlyph gl = ref Glyphs[g];
            // Splits each glyph at half its advance: a point left of the midpoint gives the
            // glyph's own index, right of it goes on to the next.
            if (x < gl.X + gl.Advance * 0.5f)
                return gl.CharIndex;
        }
        // Right of every glyph on the line returns the line's end boundary.
        return ln.FirstChar + ln.CharCount;
    }
}
