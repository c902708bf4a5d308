namespace Prism.UI;

/// <summary>
/// A button whose drawing is done entirely by its <see cref="CustomPaint"/>.
/// </summary>
public sealed class PaintedButton : PrismButton, ICustomPainted
{
    protected override void Draw(UiDrawList dl, in PaintContext ctx, System.Numerics.Matrix3x2 transform, float opacity)
    {
        // The base button drawing is skipped, so label, background and border come only from the
        // paint.
        Painting.Draw(this, dl, in ctx, transform, opacity);
    }

    public CustomPaint Painting { get; } = new();
}
