using System.Numerics;

namespace Prism.UI;

/// <summary>
/// A panel whose drawing is done entirely by its <see cref="CustomPaint"/>.
/// </summary>
public sealed class PaintedPanel : Panel, ICustomPainted
{
    public CustomPaint Painting { get; } = new();

    public PaintedPanel()
    {
        ElementName = "panel";
    }

    protected override void Draw(UiDrawList dl, in PaintContext ctx, Matrix3x2 transform, float opacity)
    {
        // The base panel drawing is never called, so the paint alone decides what appears.
        Painting.Draw(this, dl, in ctx, transform, opacity);
    }
}
