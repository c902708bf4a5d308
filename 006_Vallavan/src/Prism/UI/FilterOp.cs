/*
 * Holds one filter step as a kind plus every parameter any kind may use. Identity gives each kind
 * amounts at which ColorMatrix.Of yields the identity matrix: 1 for the scaling kinds and 0 for
 * the rest. Lerp blends two steps field by field for animation.
 */
using System.Numerics;

namespace Prism.UI;

public record struct FilterOp(
    FilterOpKind Kind,
    float Amount,
    Length Radius,
    Length OffsetX,
    Length OffsetY,
    UiColor Color,
    Vector4 Params)
{
    /// <summary>The default op of the given kind.</summary>
    public static FilterOp Identity(FilterOpKind kind) => kind switch
    {
        FilterOpKind.Brightness or FilterOpKind.Contrast or FilterOpKind.Opacity or FilterOpKind.Saturate
            => new FilterOp(kind, 1, Length.Zero, Length.Zero, Length.Zero, UiColor.White, default),
        FilterOpKind.Tint
            => new FilterOp(kind, 1, Length.Zero, Length.Zero, Length.Zero, UiColor.White, default),
        FilterOpKind.DropShadow
            => new FilterOp(kind, 0, Length.Zero, Length.Zero, Length.Zero, UiColor.Transparent, default),
        FilterOpKind.LiquidGlass
            => new FilterOp(kind, 0, Length.Zero, Length.Zero, Length.Zero, UiColor.White, new Vector4(0, 0, 0, 3)),
        _ => new FilterOp(kind, 0, Length.Zero, Length.Zero, Length.Zero, UiColor.White, default),
    };

    /// <summary>
    /// Keeps a's Kind and ignores b's. Amount is not clamped, so a = 1 and b = 0.5 at t = 0.5 give
    /// 0.75, and t beyond 1 extrapolates.
    /// </summary>
    public static FilterOp Lerp(in FilterOp a, in FilterOp b, float t) => new(
        a.Kind,
        a.Amount + (b.Amount - a.Amount) * t,
        Length.Lerp(a.Radius, b.Radius, t),
        Length.Lerp(a.OffsetX, b.OffsetX, t),
        Length.Lerp(a.OffsetY, b.OffsetY, t),
        UiColor.Lerp(a.Color, b.Color, t),
        System.Numerics.Vector4.Lerp(a.Params, b.Params, t));
}
