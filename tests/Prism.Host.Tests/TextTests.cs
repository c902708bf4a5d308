using Prism.UI;

namespace Prism.Host.Tests;

/// <summary>The process's text services as the session builds them: the bundled fonts beside the
/// assembly (copied from Debian's font packages at build) measured by the shaping engine.</summary>
public class TextTests
{
    static readonly TextServices s_text = TextServices.LoadBundled();
    static ITextEngine Engine => s_text.Engine;

    static TextLayout Layout(string text, float size = 20, float maxWidth = float.NaN)
        => Engine.Layout(text, new TextSpec("DejaVu Sans", size), maxWidth);

    [Fact]
    public void LatinIsMeasuredWithTheFontsOwnAdvances()
    {
        Assert.Contains("DejaVu Sans", s_text.Fonts.Families);
        var narrow = Layout("iiii");
        var wide = Layout("WWWW");
        // A proportional font: the same count of letters, very different widths.
        Assert.True(wide.Width > narrow.Width * 2, $"{wide.Width} vs {narrow.Width}");
        Assert.Equal(4, narrow.GlyphCount);
        Assert.All(narrow.Glyphs, g => Assert.NotEqual(0, g.Key.GlyphIndex));
        // Advances come from the font's units, so they scale with the size.
        Assert.Equal(Layout("Hello").Width * 2, Layout("Hello", 40).Width, 2);
        // The line is as tall as the font's ascent and descent, not a fixed share of the size.
        Assert.NotEqual(20 * 1.2f, narrow.Height, 1);
    }

    [Fact]
    public void ArabicIsJoinedAndRunsRightToLeft()
    {
        const string word = "\u0645\u0631\u062D\u0628\u0627"; // marhaba
        var layout = Layout(word);
        Assert.Equal(5, layout.GlyphCount);
        // Visual order: the first letter is rightmost, each later one further left.
        var byChar = layout.Glyphs.OrderBy(g => g.CharIndex).ToArray();
        for (int i = 1; i < byChar.Length; i++) Assert.True(byChar[i].X < byChar[i - 1].X);
        // Joined forms: the initial meem is another glyph than the meem standing alone.
        var alone = Layout("\u0645").Glyphs[0].Key.GlyphIndex;
        Assert.NotEqual(alone, byChar[0].Key.GlyphIndex);
        Assert.True(layout.Width > 0);

        // In a left-to-right line the Arabic word sits between the Latin ones, reversed in place.
        var mixed = Layout("abc " + word + " def");
        var xs = mixed.Glyphs.OrderBy(g => g.CharIndex).Select(g => g.X).ToArray();
        Assert.True(xs[0] < xs[1] && xs[1] < xs[2]);          // abc
        Assert.True(xs[4] > xs[8]);                           // the word, right to left
        Assert.True(xs[8] > xs[2] && xs[4] < xs[10]);         // between abc and def
    }

    [Fact]
    public void NoBreakSpaceKeepsItsWordsOnOneLine()
    {
        // Room for "ab c" but not "ab cd": a plain space wraps there, a no-break space doesn't.
        float width = Layout("ab c").Width;
        Assert.Equal(2, Layout("ab cd", maxWidth: width).LineCount);
        Assert.Equal(1, Layout("ab\u00a0cd", maxWidth: width).LineCount);
    }
}
