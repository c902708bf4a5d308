using System.Numerics;

namespace Prism.UI;

/// <summary>
/// A label that is custom-painted, as
/// <see cref="PaintedPanel"/> is, with its text drawn underneath.
/// </summary>
public sealed class PaintedLabel : PrismLabel, ICustomPainted
{
    protected override void Draw(UiDrawList dl, in PaintContext ctx, Matrix3x2 transform, float opacity)
    {
        base.Draw(dl, in ctx, transform, opacity);
        // Painted after the text, so the custom paint lands on top of the glyphs and the selection
        // highlight.
        Painting.Draw(this, dl, in ctx, transform, opacity);
    }

    public CustomPaint Painting { get; } = new();
}
