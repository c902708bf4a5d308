/*
 * Builds per-pixel color transforms from filter ops and applies them. Of turns one FilterOp into a
 * matrix from its Kind and Amount. Then folds two matrices into one, so a chain of ops becomes a
 * single matrix before any pixel is touched. Apply then runs that matrix on a pixel's rgb and
 * clamps once at the end.
 */
using System.Numerics;

namespace Prism.UI;

/// <summary>A per-pixel color transform: each output channel is its row dotted with rgb plus the row's W offset, and the pixel's alpha is multiplied by the Alpha term.</summary>
public readonly record struct ColorMatrix(Vector4 R, Vector4 G, Vector4 B, float Alpha)
{
    public static readonly ColorMatrix Identity = new(
        new Vector4(1, 0, 0, 0),
        new Vector4(0, 1, 0, 0),
        new Vector4(0, 0, 1, 0),
        1);

    /// <summary>
    /// Uses exact record equality on all four fields, so a matrix that is identity only up to float
    /// rounding counts as not identity.
    /// </summary>
    public bool IsIdentity => this == Identity;

    /// <summary>The combined transform "then this": applying composed to a pixel equals applying this and then <paramref name="next"/>.</summary>
    public ColorMatrix Then(in ColorMatrix next) => new(
        Row(next.R, R, G, B),
        Row(next.G, R, G, B),
        Row(next.B, R, G, B),
        Alpha * next.Alpha);

    /// <summary>
    /// Builds one composed row as n.X times this R row, plus n.Y times G, plus n.Z times B. The W
    /// term also adds n.W because next's offset is applied after this one's. No clamp happens
    /// between the two steps.
    /// </summary>
    private static Vector4 Row(Vector4 n, Vector4 r, Vector4 g, Vector4 b) => new(
        n.X * r.X + n.Y * g.X + n.Z * b.X,
        n.X * r.Y + n.Y * g.Y + n.Z * b.Y,
        n.X * r.Z + n.Y * g.Z + n.Z * b.Z,
        n.X * r.W + n.Y * g.W + n.Z * b.W + n.W);

    /// <summary>The matrix applied to a pixel's rgb, clamped to the 0..1 range.</summary>
    public Vector3 Apply(Vector3 rgb) => Vector3.Clamp(new Vector3(
        R.X * rgb.X + R.Y * rgb.Y + R.Z * rgb.Z + R.W,
        G.X * rgb.X + G.Y * rgb.Y + G.Z * rgb.Z + G.W,
        B.X * rgb.X + B.Y * rgb.Y + B.Z * rgb.Z + B.W),
        Vector3.Zero, Vector3.One);

    private static ColorMatrix Linear(float m00, float m01, float m02,
                                      float m10, float m11, float m12,
                                      float m20, float m21, float m22) => new(
        new Vector4(m00, m01, m02, 0),
        new Vector4(m10, m11, m12, 0),
        new Vector4(m20, m21, m22, 0),
        1);

    public static ColorMatrix Of(in FilterOp op)
    {
        float u = op.Amount;
        switch (op.Kind)
        {
            case FilterOpKind.Brightness:
                // Scales every channel by Amount, so 0.5 halves each channel and 1 leaves it
                // unchanged.
                return Linear(u, 0, 0, 0, u, 0, 0, 0, u);
            case FilterOpKind.Contrast:
                {
                    // Scales around mid gray with c' = u*c + 0.5 - 0.5u. This keeps 0.5 fixed for
                    // any u, and u = 0 makes every pixel flat 0.5 gray.
                    float t = 0.5f - 0.5f * u;
                    return new ColorMatrix(new Vector4(u, 0, 0, t), new Vector4(0, u, 0, t), new Vector4(0, 0, u, t), 1);
                }
            case FilterOpKind.Invert:
                {
                    // The result is c' = (1 - 2u)c + u, which is c at u = 0, 1 - c at u = 1 and a
                    // constant 0.5 at u = 0.5.
                    float s = 1 - 2 * u;
                    return new ColorMatrix(new Vector4(s, 0, 0, u), new Vector4(0, s, 0, u), new Vector4(0, 0, s, u), 1);
                }
            case FilterOpKind.Opacity:
                {
                    var m = Identity with { Alpha = u };
                    return m;
                }
            case FilterOpKind.Grayscale:
                {
                    // Amount is clamped to 0..1 and k blends toward identity. At k = 1 (u = 0) the
                    // diagonal is all ones. At k = 0 all three rows share the same weights, so
                    // every channel gets the same gray.
                    float k = 1 - Math.Clamp(u, 0f, 1f);
                    return Linear(0.2126f + 0.7874f * k, 0.7152f - 0.7152f * k, 0.0722f - 0.0722f * k,
                        0.2126f - 0.2126f * k, 0.7152f + 0.2848f * k, 0.0722f - 0.0722f * k,
                        0.2126f - 0.2126f * k, 0.7152f - 0.7152f * k, 0.0722f + 0.9278f * k);
                }
            case FilterOpKind.Sepia:
                {
                    float k = 1 - Math.Clamp(u, 0f, 1f);
                    return Linear(0.393f + 0.607f * k, 0.769f - 0.769f * k, 0.189f - 0.189f * k,
                        0.349f - 0.349f * k, 0.686f + 0.314f * k, 0.168f - 0.168f * k,
                        0.272f - 0.272f * k, 0.534f - 0.534f * k, 0.131f + 0.869f * k);
                }
            case FilterOpKind.Saturate:
                // Amount is not clamped here. At u = 1 the matrix is identity, at u = 0 it matches
                // full grayscale rows, and above 1 channels move further from gray.
                return Linear(0.213f + 0.787f * u, 0.715f - 0.715f * u, 0.072f - 0.072f * u,
                    0.213f - 0.213f * u, 0.715f + 0.285f * u, 0.072f - 0.072f * u,
                    0.213f - 0.213f * u, 0.715f - 0.715f * u, 0.072f + 0.928f * u);
            case FilterOpKind.HueRotate:
                {
                    float rad = u * MathF.PI / 180f; // hue-rotate takes degrees
                    // At 0 degrees c = 1 and s = 0, which collapses every coefficient to identity.
                    float c = MathF.Cos(rad), s = MathF.Sin(rad);
                    return Linear(0.213f + c * 0.787f - s * 0.213f, 0.715f - c * 0.715f - s * 0.715f, 0.072f - c * 0.072f + s * 0.928f,
                        0.213f - c * 0.213f + s * 0.143f, 0.715f + c * 0.285f + s * 0.140f, 0.072f - c * 0.072f - s * 0.283f,
                        0.213f - c * 0.213f - s * 0.787f, 0.715f - c * 0.715f + s * 0.715f, 0.072f + c * 0.928f + s * 0.072f);
                }
            case FilterOpKind.Tint:
                {
                    // Multiplies each channel by the color's component and alpha by the color's
                    // alpha, so white gives identity.
                    var m = Linear(op.Color.R, 0, 0, 0, op.Color.G, 0, 0, 0, op.Color.B) with { Alpha = op.Color.A };
                    return m;
                }
            default:
                return Identity;
        }
    }
}
