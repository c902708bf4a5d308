using System.Buffers;
using System.Numerics;
using Prism.Layout;

namespace Prism.UI;

/// <summary>
/// The kind of one layer of a CSS filter chain.
/// </summary>
public enum FilterOpKind : byte
{
    /// <summary>
    /// Identifies the operation for a single entry in a filter list.
    /// </summary>
    Blur,
    Brightness,
    Contrast,
    Grayscale,
    HueRotate,
    Invert,
    Opacity,
    Saturate,
    Sepia,
    DropShadow,
    Tint,
    LiquidGlass,
}
