using Prism.Layout;

namespace Prism.UI;

public sealed partial class PanelLayout
{
    /// <summary>
    /// A computed length as the layout engine takes it: unset is undefined (no size, no limit,
    /// zero for edges and gaps), auto stays auto only where <paramref name="allowAuto"/> (sizes,
    /// margins, flex-basis), pixels become points, percentages stay percentages, and calc()
    /// becomes a function of the size it is a percentage of.
    /// </summary>
    private static StyleLength ToLength(Styles s, StyleProperty p, bool allowAuto)
    {
        if (s.GetLength(p) is not { } l)
            return StyleLength.Undefined;
        return l.Unit switch
        {
            LengthUnit.Undefined => StyleLength.Undefined,
            LengthUnit.Auto => allowAuto ? StyleLength.Auto : StyleLength.Undefined,
            LengthUnit.Percentage => StyleLength.Percent(l.Value),
            LengthUnit.Calc => StyleLength.Calc(l.Expression ?? (ILengthFunction)new LinearLength(l.Value, l.Offset)),
            _ => StyleLength.Points(l.GetPixels(0)),
        };
    }

    /// <summary>A calc() that folded into a percentage plus pixels.</summary>
    private sealed record LinearLength(float Percent, float Pixels) : ILengthFunction
    {
        public float Evaluate(float referenceLength) => Percent * referenceLength * 0.01f + Pixels;
    }
}
