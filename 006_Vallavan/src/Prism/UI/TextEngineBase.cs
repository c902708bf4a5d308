using System.Numerics;
using System.Runtime.InteropServices;
using System.Text;

namespace Prism.UI;

public readonly record struct FontMetrics(float Ascent, float Descent, float LineGap)
{
    public float LineHeight => Ascent + Descent + LineGap;
}

/// <summary>
/// Shared layout logic. Backends implement only <see cref="Shape"/> and <see cref="GetMetrics"/>;
/// wrapping, alignment, ellipsis, caching, and synthetic spacing live here once so every platform
/// behaves identically.
/// </summary>
public abstract class TextEngineBase : ITextEngine
{
    // Layout is immutable once produced, so the cache can hand out the same object forever.
    private Dictionary<(string, TextSpec, float), TextLayout> _cache = new();

    public TextLayout Layout(string text, in TextSpec spec, float maxWidth)
    {
        // Rounds to quarter pixels so near-equal widths share an entry, e.g. 100.1 and 100.2 both
        // key as 100.25; NaN (no limit) keys as -1, which rounding never produces for real widths.
        float key = float.IsNaN(maxWidth) ? -1f : MathF.Round(maxWidth * 4) / 4; // 1/4 px is below layout resolution
        using (_lock.EnterScope())
        {
            if (_cache.TryGetValue((text, spec, key), out TextLayout cached))
                return cached;
            // Moves the hit out of the old generation so the same layout is never held in both.
            if (_previous.Remove((text, spec, key), out TextLayout recent))
            {
                // Demoted last generation — promote it back so it survives the next swap.
                Store((text, spec, key), recent);
                return recent;
            }
        }
        // Runs outside the lock, so two threads may lay out the same key at once; the later Store
        // overwrites with an equivalent layout.
        var result = DoLayout(text, spec, float.IsNaN(maxWidth) ? float.NaN : key);
        using (_lock.EnterScope())
            Store((text, spec, key), result);

        return result;
    }

    // Two generations and bounded: content that is measured constantly would otherwise keep every
    // layout it ever saw. DoLayout's Scratch<T> buffers are never shrunk and aren't this cache's to clear.
    private readonly Lock _lock = new();
    /// <summary>
    /// Once the current generation reaches this size it becomes the previous one and the former
    /// previous is dropped, so at most two generations are held.
    /// </summary>
    private const int GenerationSize = 8192;
    private Dictionary<(string, TextSpec, float), TextLayout> _previous = new();

    [ThreadStatic] private static ushort[] t_glyphs;
    [ThreadStatic] private static float[] t_advances;
    [ThreadStatic] private static int[] t_fontIds;
    [ThreadStatic] private static List<(int First, int Count, float Width)> t_lines;
    [ThreadStatic] private static List<PositionedGlyph> t_placed;
    [ThreadStatic] private static float[] t_offsets; // per-char ink offset for tabular digits

    /// <summary>
    /// Shapes <paramref name="text"/> into glyph indices and advances, writing one entry per UTF-16
    /// char (supplementary pairs occupy two; the second gets 0).
    /// </summary>
    protected abstract void Shape(string text, in TextSpec spec, int fontId, Span<ushort> glyphs, Span<float> advances, Span<int> fontIds);

    protected abstract FontMetrics GetMetrics(in TextSpec spec, out int fontId);

    public void ClearCache()
    {
        using (_lock.EnterScope())
        {
            _cache.Clear();
            _previous.Clear();
        }
    }

    private void Store((string, TextSpec, float) key, TextLayout layout)
    {
        if (_cache.Count >= GenerationSize)
        {
            (_cache, _previous) = (_previous, _cache);
            _cache.Clear();
        }
        _cache[key] = layout;
    }

    /// <summary>
    /// Collapses forced breaks and interior space runs to single spaces, trims both ends. Exposed so
    /// measurement paths (bounds, span width) apply the same rule wrapping does.
    /// </summary>
    public static string ProcessWhiteSpace(string text, WhiteSpace mode)
    {
        // Pre and PreWrap keep their whitespace, only normalizing CRLF to LF and tabs to spaces.
        if (mode is WhiteSpace.Pre or WhiteSpace.PreWrap)
            return text.Replace("\r\n", "\n").Replace('\t', ' ');

        // PreLine collapses spaces but keeps newlines; Normal and NoWrap treat newlines as spaces.
        bool keepNewlines = mode == WhiteSpace.PreLine;
        // Fast path: nothing needs collapsing, return the original. This is the common case for UI
        // strings and avoids a heap allocation per Layout call.
        if (IsCollapsed(text, keepNewlines))
            return text;
        var sb = new StringBuilder(text.Length);
        // Starting true drops leading whitespace.
        bool prevSpace = true;
        foreach (char c in text)
        {
            if (c == '\r')
                continue;
            if (c == '\n' && keepNewlines)
            {
                // Trims spaces before each kept newline, so no line ends in a space.
                while (sb.Length > 0 && sb[^1] == ' ')
                    sb.Length--;
                sb.Append('\n');
                prevSpace = true;
                continue;
            }
            if (char.IsWhiteSpace(c) && c != '\u00a0')
            {
                if (!prevSpace)
                    sb.Append(' ');
                prevSpace = true;
            }
            else
            {
                sb.Append(c);
                prevSpace = false;
            }
        }
        while (sb.Length > 0 && sb[^1] == ' ')
            sb.Length--;
        return sb.ToString();
    }

    // Must agree with the scan in ProcessWhiteSpace: true only when the scan would return the text unchanged.
    static bool IsCollapsed(string text, bool keepNewlines)
    {
        // Mirrors ProcessWhiteSpace's starting state so a leading space counts as a run.
        bool prevSpace = true; // so a leading space counts as "not collapsed"
        for (int i = 0; i < text.Length; i++)
        {
            char c = text[i];
            if (c == '\n' && keepNewlines)
            {
                // Checks the raw preceding char, matching the trim before newlines in
                // ProcessWhiteSpace.
                if (i > 0 && text[i - 1] == ' ')
                    return false; // a space before a newline must be trimmed
                prevSpace = true;
                continue;
            }
            if (char.IsWhiteSpace(c) && c != '\u00a0')
            {
                // Any whitespace other than a plain space is rewritten or dropped by the scan.
                if (c is not ' ')
                    return false;
                if (prevSpace)
                    return false; // a space run needs collapsing
                prevSpace = true;
            }
            else
                prevSpace = false;
        }
        // A trailing space is trimmed by the scan.
        return text.Length == 0 || text[^1] != ' ';
    }

    /// <summary>
    /// A buffer at least <paramref name="length"/> long, grow-only.
    /// </summary>
    private static T[] Scratch<T>(ref T[] buffer, int length)
    {
        if (buffer == null || buffer.Length < length)
        {
            // Amortize growth, otherwise incrementing size by increment size repeatedly reallocates
            buffer = new T[Math.Max(64, (int)BitOperations.RoundUpToPowerOf2((uint)length))];
        }
        return buffer;
    }

    private TextLayout DoLayout(string rawText, TextSpec spec, float maxWidth)
    {
        string text = ProcessWhiteSpace(rawText, spec.WhiteSpace);

        // Ellipsis disables wrapping, so an overflowing text stays on one line and can be
        // truncated.
        bool wrap = spec.WhiteSpace is WhiteSpace.Normal or WhiteSpace.PreLine or WhiteSpace.PreWrap
                    && !float.IsNaN(maxWidth) && !spec.Ellipsis;

        FontMetrics fm = GetMetrics(in spec, out int fontId);
        float lineHeight = float.IsNaN(spec.LineHeight) || spec.LineHeight <= 0 ? fm.LineHeight : spec.LineHeight;

        // Shape writes into the thread-static buffers below, so a warm call doesn't allocate them.
        ushort[] glyphBuf = Scratch(ref t_glyphs, text.Length);
        float[] advBuf = Scratch(ref t_advances, text.Length);
        int[] fontBuf = Scratch(ref t_fontIds, text.Length);
        // Prefilled with the primary font id so a backend only writes entries where it falls back.
        fontBuf.AsSpan(0, text.Length).Fill(fontId);

        Shape(text, in spec, fontId, glyphBuf.AsSpan(0, text.Length), advBuf.AsSpan(0, text.Length), fontBuf.AsSpan(0, text.Length));
        // Synthetic spacing applied once here rather than per-backend. A supplementary pair gets one
        // increase on its high surrogate only — the low gets 0 and is skipped by every loop below.
        if (spec.LetterSpacing != 0)
            for (int i = 0; i < text.Length; i++)
                if (!char.IsLowSurrogate(text[i]))
                    advBuf[i] += spec.LetterSpacing;

        if (spec.WordSpacing != 0)
            for (int i = 0; i < text.Length; i++)
                if (text[i] is ' ' or '\u00a0')
                    advBuf[i] += spec.WordSpacing;

        // Equal-width digits: a second shaping of just "0123456789" gives the widest ASCII digit, and
        // each narrower '0'-'9' gets its advance raised to that width and its ink centred there. Gated
        // on a cheap range scan first so non-numeric text never pays the extra Shape call.
        float[] charOffsets = null;
        if (spec.TabularNums && text.AsSpan().IndexOfAnyInRange('0', '9') >= 0)
        {
            Span<ushort> dg = stackalloc ushort[10];
            Span<float> dadv = stackalloc float[10];
            Span<int> dfont = stackalloc int[10];
            dfont.Fill(fontId);
            Shape("0123456789", in spec, fontId, dg, dadv, dfont);
            float digitW = 0;
            foreach (float a in dadv)
                digitW = MathF.Max(digitW, a + spec.LetterSpacing);
            // Zero-filled every call: only narrower digits get an offset, the rest must not keep a stale value.
            charOffsets = Scratch(ref t_offsets, text.Length);
            Array.Clear(charOffsets, 0, text.Length);
            for (int i = 0; i < text.Length; i++)
            {
                char c = text[i];
                // Wider digits keep their advance and a zero offset.
                if (c is < '0' or > '9' || advBuf[i] >= digitW)
                    continue;
                // Centers the ink: a 6 px digit in an 8 px cell gets a 1 px offset.
                charOffsets[i] = (digitW - advBuf[i]) * 0.5f;
                advBuf[i] = digitW;
            }
        }

        // Break between any two characters once the line overflows.
        bool breakAny = wrap && spec.WordBreak == WordBreak.BreakAll;
        // Break in the middle of a word only when no space fits on the line at all.
        bool midWord = wrap && spec.WordBreak == WordBreak.BreakWord;

        // Line ranges as (first char, end char, width).
        List<(int, int, float)> lines = t_lines ??= new();
        lines.Clear();
        int lineStart = 0;
        float lineWidth = 0;
        int breakAt = -1; // last space on the current line, for wrapping
        float widthAtBreak = 0;

        for (int i = 0; i < text.Length; i++)
        {
            char c = text[i];
            if (c == '\n')
            {
                lines.Add((lineStart, i, lineWidth));
                lineStart = i + 1;
                lineWidth = 0;
                breakAt = -1;
                continue;
            }

            float adv = advBuf[i];
            // Wraps back at the last space on this line; a space itself never triggers a wrap, so
            // trailing spaces may hang past maxWidth.
            if (wrap && c != ' ' && lineWidth + adv > maxWidth + 0.01f && breakAt >= lineStart)
            {
                // The line ends before the space, which is excluded from both the line and its
                // width.
                lines.Add((lineStart, breakAt, widthAtBreak));
                // Removes the width before the break and the space's own advance, leaving only the
                // carried-over word.
                lineWidth -= widthAtBreak + advBuf[breakAt];
                lineStart = breakAt + 1;
                breakAt = -1;
            }
            else if ((breakAny || (midWord && breakAt < lineStart)) && c != ' ' && i > lineStart
                     && lineWidth + adv > maxWidth + 0.01f && !char.IsLowSurrogate(c))
            {
                lines.Add((lineStart, i, lineWidth));
                lineStart = i;
                lineWidth = 0;
                breakAt = -1;
            }

            if (c == ' ')
            {
                breakAt = i;
                widthAtBreak = lineWidth;
            }
            lineWidth += adv;
        }
        // Always adds the final line, so empty text still yields one empty line.
        lines.Add((lineStart, text.Length, lineWidth));

        // Ellipsis: truncate the first line if it overflows. Measurement is done by shaping the
        // ellipsis rather than trusting a guess, so proportional and monospace engines both fit.
        string shown = text;
        // Applies only when the text is a single overflowing line; text with forced newlines is
        // never truncated.
        if (spec.Ellipsis && !float.IsNaN(maxWidth) && lines.Count == 1 && lines[0].Item3 > maxWidth + 0.01f)
        {
            string ell = "…";
            ushort[] eg = new ushort[1];
            float[] ea = new float[1];
            int[] ef = { fontId };
            Shape(ell, in spec, fontId, eg, ea, ef);
            // The … codepoint's absence yields glyph 0 (.notdef box), so fall back to three dots.
            if (eg[0] == 0)
            {
                ell = "...";
                eg = new ushort[3];
                ea = new float[3];
                ef = new[] { fontId, fontId, fontId };
                Shape(ell, in spec, fontId, eg, ea, ef);
            }
            float ellWidth = ea.Sum();

            int n = 0;
            float w = 0;
            // Takes the longest prefix that still leaves room for the ellipsis; if even the
            // ellipsis is too wide, n stays 0.
            while (n < text.Length && w + advBuf[n] + ellWidth <= maxWidth)
            {
                w += advBuf[n];
                n++;
            }
            // Drops spaces before the ellipsis so it follows the last word directly.
            while (n > 0 && text[n - 1] == ' ')
            {
                n--;
                w -= advBuf[n];
            }
            shown = text[..n] + ell;
            // Fresh arrays, not the thread-static ones, so the scratch buffers keep their
            // contents.
            ushort[] og = new ushort[shown.Length];
            float[] oa = new float[shown.Length];
            int[] of = new int[shown.Length];
            Array.Copy(glyphBuf, og, n);
            Array.Copy(advBuf, oa, n);
            Array.Copy(fontBuf, of, n);
            Array.Copy(eg, 0, og, n, eg.Length);
            Array.Copy(ea, 0, oa, n, ea.Length);
            Array.Copy(ef, 0, of, n, ef.Length);
            glyphBuf = og; // swap all three arrays together so indices stay aligned.
            advBuf = oa;
            fontBuf = of;
            lines[0] = (0, shown.Length, w + ellWidth);
        }

        float inkWidth = 0;
        foreach ((int, int, float) l in lines)
        {
            float w = l.Item3;
            inkWidth = MathF.Max(inkWidth, w);
        }
        // Without a width limit, alignment uses the widest line; a negative maxWidth is clamped to
        // 0.
        float boxWidth = float.IsNaN(maxWidth) ? inkWidth : MathF.Max(maxWidth, 0);
        TextLayout result = new TextLayout { Text = shown, Lines = new TextLine[lines.Count], LineCount = lines.Count };
        List<PositionedGlyph> placed = t_placed ??= new();
        placed.Clear();
        float top = 0;
        // Center the font's ascent+descent in the line box; the baseline sits Ascent below the top
        // of that centered block.
        float half = (lineHeight - (fm.Ascent + fm.Descent)) * 0.5f + fm.Ascent;

        for (int li = 0; li < lines.Count; li++)
        {
            (int first, int end, float width) = lines[li];
            float x = spec.Align switch
            {
                TextAlign.Center => (boxWidth - width) * 0.5f,
                TextAlign.Right => boxWidth - width,
                _ => 0
            };

            // Glyph indices are block-wide: placed grows across all lines.
            int firstGlyph = placed.Count;
            for (int i = first; i < end; i++)
            {
                if (char.IsLowSurrogate(shown[i]))
                    continue; // the low half of a supplementary pair owns no glyph and no advance
                // Glyph 0 on a non-space char (no glyph) is skipped but still advances x.
                if (shown[i] == ' ' || glyphBuf[i] != 0)
                {
                    // A space's glyph index is zeroed; backends ignore it.
                    placed.Add(new PositionedGlyph
                    {
                        Key = new GlyphKey(fontBuf[i], shown[i] == ' ' ? (ushort)0 : glyphBuf[i], spec.FontSize),
                        X = x + (charOffsets is not null && shown[i] is >= '0' and <= '9' && i < text.Length ? charOffsets[i] : 0),
                        Y = top + half,
                        CharIndex = i,
                        Advance = advBuf[i]
                    });
                }
                x += advBuf[i];
            }

            result.Lines[li] = new TextLine
            {
                FirstGlyph = firstGlyph, GlyphCount = placed.Count - firstGlyph, FirstChar = first, CharCount = end - first,
                Top = top, Baseline = top + half,
                Height = lineHeight, Width = width
            };
            // Every line gets the same height, so total height is lineCount times lineHeight.
            top += lineHeight;
        }

        result.Glyphs = placed.ToArray();
        result.GlyphCount = result.Glyphs.Length;
        result.Width = inkWidth;
        result.Height = top;
        return result;
    }
}
