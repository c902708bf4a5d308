namespace Prism.UI;

/// <summary>
/// Monospace engine with no system font fallback and no shaper: every glyph advances by exactly
/// <c>AdvanceRatio * FontSize</c> (0.5 by default), so output is identical across machines. This is
/// the no-op end of the <see cref="ITextEngine"/> plugin spectrum.
/// </summary>
public sealed class FixedWidthTextEngine : TextEngineBase
{
    public float AdvanceRatio { get; init; } = 0.5f;

    protected override FontMetrics GetMetrics(in TextSpec spec, out int fontId)
    {
        fontId = 0;
        // Ascent plus descent is 1.0 em and the gap 0.2 em, so the default line height is 1.2 ×
        // FontSize; at 10 px that is 12 px.
        return new FontMetrics(Ascent: spec.FontSize * 0.8f, Descent: spec.FontSize * 0.2f, LineGap: spec.FontSize * 0.2f);
    }

    protected override void Shape(string text, in TextSpec spec, int fontId, Span<ushort> glyphs, Span<float> advances, Span<int> fontIds)
    {
        for (int i = 0; i < text.Length; i++)
        {
            // The glyph index is the UTF-16 code unit itself, so it is 0 only for U+0000 and the
            // ellipsis is always taken as present.
            glyphs[i] = text[i];
            // Low surrogates advance 0, so a supplementary pair occupies one cell as the base
            // contract requires.
            advances[i] = char.IsLowSurrogate(text[i]) ? 0 : spec.FontSize * AdvanceRatio;
        }
    }
}
