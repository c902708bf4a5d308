/*
 * Immutable value record of one transform operation: kind, X/Y lengths, angle, per-axis scale
 * factors.
 */
namespace Prism.UI;

public readonly record struct TransformOp(TransformOpKind Kind, Length X, Length Y, float Angle, float ScaleX, float ScaleY);
