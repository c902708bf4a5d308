using System.Buffers;
using System.Numerics;
using Prism.Layout;

namespace Prism.UI;

// ── Gradients & backgrounds ───────────────────────────────────────────────────

/// <summary>The shape of a gradient brush.</summary>
public enum GradientKind : byte { Linear, Radial, Conic }

/// <summary>
/// Repeat is the zero default.
/// </summary>
public enum BackgroundRepeat : byte { Repeat, NoRepeat, RepeatX, RepeatY }

/// <summary>
/// Describes how a border-image edge value is expressed.
/// </summary>
public enum BorderImageEdgeKind : byte { Number, Pixels, Percent, Auto }

public enum BorderImageRepeat : byte { Stretch, Repeat, Round, Space }

public enum FontStyle : byte { Normal, Italic }

/// <summary>
/// TabularNums presumably requests fixed-width digits.
/// </summary>
public enum FontVariantNumeric : byte { Normal, TabularNums }

/// <summary>A node whose content is drawn by a custom painter.</summary>
public interface ICustomPainted
{
    /// <summary>
    /// Supplies the painter that draws this node's content.
    /// </summary>
    CustomPaint Painting { get; }
}
