using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Numerics;
using System.Text;

namespace Prism.UI;

/// <summary>
/// A gradient authored with CSS syntax: <c>linear-gradient(…)</c>,
/// <c>radial-gradient(…)</c>, <c>conic-gradient(…)</c>, and their
/// <c>repeating-</c> variants. It gives the color at a parameter along the
/// gradient line and resolves its center and radii against a paint box.
/// </summary>
public sealed class Gradient : BackgroundImageSource
{
    public Gradient(bool radial, float angleDegrees, IReadOnlyList<GradientStop> stops)
        : this(radial ? GradientKind.Radial : GradientKind.Linear, angleDegrees, stops,
            false, Length.Percent(50), Length.Percent(50), false, RadialSize.FarthestCorner,
            default, default) { }

    public Gradient(GradientKind kind, float angleDegrees, IReadOnlyList<GradientStop> stops,
        bool repeating, Length centerX, Length centerY, bool circle, RadialSize size,
        Length radiusX, Length radiusY)
    {
        Kind = kind;
        AngleDegrees = angleDegrees;
        Stops = NormalizeStops(stops);
        // Repeating needs a positive span between first and last stops; a zero span would divide
        // by zero in RepeatStops, so such input falls back to a plain ramp.
        Repeating = repeating && Stops.Count > 1 && Stops[^1].Position > Stops[0].Position;
        CenterX = centerX;
        CenterY = centerY;
        Circle = circle;
        Size = size;
        RadiusX = radiusX;
        RadiusY = radiusY;
        // Repeating: the stops remapped so that one period spans [0,1].
        RampStops = Repeating ? RepeatStops(Stops) : Stops;
        // The key is built from RampStops, so two repeating gradients whose stops differ only by
        // an offset of the whole period share a key.
        Key = BuildKey();
    }

    public GradientKind Kind { get; }
    public bool IsRadial => Kind == GradientKind.Radial;
    public bool IsConic => Kind == GradientKind.Conic;

    /// <summary>Direction in degrees for linear gradients, clockwise from
    /// straight up; the starting angle for conic gradients.</summary>
    public float AngleDegrees { get; }

    /// <summary>Normalised color stops, positions non-decreasing. Positions may
    /// lie outside [0,1].</summary>
    public IReadOnlyList<GradientStop> Stops { get; }

    public bool Repeating { get; }
    /// <summary>Position of the first stop; the repeat period starts here.</summary>
    public float RepeatStart => Repeating ? Stops[0].Position : 0f;
    /// <summary>Distance between the first and last stops; zero unless repeating.</summary>
    public float RepeatPeriod => Repeating ? Stops[^1].Position - Stops[0].Position : 0f;

    /// <summary>The stops remapped onto one period for repeating gradients,
    /// the plain stops otherwise.</summary>
    public IReadOnlyList<GradientStop> RampStops { get; }

    /// <summary>Radial/conic center X, as the authored length; resolved against
    /// the target width at draw time.</summary>
    public Length CenterX { get; }
    /// <summary>Radial/conic center Y, as the authored length.</summary>
    public Length CenterY { get; }

    /// <summary>True for <c>circle</c> radial shapes: one radius for both axes.</summary>
    public bool Circle { get; }

    /// <summary>Radial size keyword; the lengths for <see cref="RadialSize.Explicit"/>
    /// live in <see cref="RadiusX"/>/<see cref="RadiusY"/>.</summary>
    public RadialSize Size { get; }
    public Length RadiusX { get; }
    public Length RadiusY { get; }

    /// <summary>Colors and positions of <see cref="RampStops"/>, for caching.</summary>
    public string Key { get; }

    private string BuildKey()
    {
        var sb = new StringBuilder();
        foreach (var s in RampStops)
            sb.Append(s.Color.ToString()).Append('@')
              .Append(s.Position.ToString("0.#####", CultureInfo.InvariantCulture)).Append(';');
        return sb.ToString();
    }

    private bool HasPixels =>
        CenterX.Unit == LengthUnit.Pixels || CenterY.Unit == LengthUnit.Pixels ||
        (Size == RadialSize.Explicit && (RadiusX.Unit == LengthUnit.Pixels || RadiusY.Unit == LengthUnit.Pixels));

    // Last scaled copy and the scale it was made for.
    private Gradient? _scaled;
    /// <summary>
    /// Only one scaled copy is kept; asking for a different scale replaces it, so alternating two
    /// scales rebuilds each time.
    /// </summary>
    private float _scaledFor;

    /// <summary>Equivalent gradient with pixel lengths multiplied by
    /// <paramref name="scale"/>; this instance when nothing needs scaling.</summary>
    public Gradient ForScale(float scale)
    {
        static Length S(Length l, float k) => l.Unit == LengthUnit.Pixels ? Length.Px(l.Value * k) : l;
        // Without any pixel lengths every scale yields an identical gradient, so this instance is
        // returned and nothing is cached.
        if (!HasPixels || scale == 1f) return this;
        if (_scaled != null && _scaledFor == scale) return _scaled;
        // Stops passed here are already normalised, so NormalizeStops leaves them as they are, and
        // Repeating is re-derived from the same stops with the same result.
        _scaled = new Gradient(Kind, AngleDegrees, Stops, Repeating,
            S(CenterX, scale), S(CenterY, scale), Circle, Size,
            S(RadiusX, scale), S(RadiusY, scale));
        _scaledFor = scale;
        return _scaled;
    }

    /// <summary>Center resolved against the brush-target size; percentages are
    /// of the paint box.</summary>
    public Vector2 ResolveCenter(float width, float height) =>
        new(Resolve(CenterX, width), Resolve(CenterY, height));

    /// <summary>
    /// Any unit other than pixels or percent resolves to the middle of the axis, which also covers
    /// a default Length.
    /// </summary>
    private static float Resolve(Length l, float size) => l.Unit switch
    {
        LengthUnit.Pixels => l.Value,
        LengthUnit.Percentage => l.Value / 100f * size,
        _ => size * 0.5f,
    };

    /// <summary>Radii for the gradient's ending shape: the per-axis extent to the
    /// relevant sides or corners, collapsed to a circle when <see cref="Circle"/>
    /// is set. <paramref name="c"/> is the resolved center.</summary>
    public Vector2 ResolveRadii(float width, float height, Vector2 c)
    {
        // Distances to each edge use Abs, so a center outside the box still gives non-negative
        // extents.
        float l = MathF.Abs(c.X), r = MathF.Abs(width - c.X);
        float t = MathF.Abs(c.Y), b = MathF.Abs(height - c.Y);
        switch (Size)
        {
            case RadialSize.ClosestSide:
            case RadialSize.FarthestSide:
            {
                bool near = Size == RadialSize.ClosestSide;
                float rx = near ? MathF.Min(l, r) : MathF.Max(l, r);
                float ry = near ? MathF.Min(t, b) : MathF.Max(t, b);
                // For a circle, closest-side takes the smaller of the two axis extents and
                // farthest-side the larger.
                if (Circle) { var m = near ? MathF.Min(rx, ry) : MathF.Max(rx, ry); return new Vector2(m, m); }
                return new Vector2(rx, ry);
            }
            case RadialSize.ClosestCorner:
            case RadialSize.FarthestCorner:
            {
                bool near = Size == RadialSize.ClosestCorner;
                float dx = near ? MathF.Min(l, r) : MathF.Max(l, r);
                float dy = near ? MathF.Min(t, b) : MathF.Max(t, b);
                // A corner circle's radius is the distance to that corner: with dx = 30 and dy =
                // 40 it is 50.
                if (Circle) { var m = MathF.Sqrt(dx * dx + dy * dy); return new Vector2(m, m); }
                // An ellipse keeps the side ratio and scales by √2 so it passes through the
                // corner: dx = 30 gives rx ≈ 42.4.
                return new Vector2(dx * MathF.Sqrt(2f), dy * MathF.Sqrt(2f));
            }
            default:
                // Explicit radii are clamped at zero; for a circle RadiusY is ignored.
                var rx2 = MathF.Max(0, Resolve(RadiusX, width));
                return Circle ? new Vector2(rx2, rx2) : new Vector2(rx2, MathF.Max(0, Resolve(RadiusY, height)));
        }
    }

    /// <summary>Linearly interpolates color at this position. Positions outside
    /// the stop range clamp to the nearest stop's color.</summary>
    public UiColor Sample(float t)
    {
        // With no stops the gradient paints as transparent.
        if (Stops.Count == 0) return UiColor.Transparent;
        if (t <= Stops[0].Position) return Stops[0].Color;
        for (var i = 1; i < Stops.Count; i++)
        {
            if (t <= Stops[i].Position)
            {
                var span = Stops[i].Position - Stops[i - 1].Position;
                // Coincident stops (span 0) take the later color at once, which gives a hard edge.
                var f = span <= 0f ? 1f : (t - Stops[i - 1].Position) / span;
                return UiColor.Lerp(Stops[i - 1].Color, Stops[i].Color, f);
            }
        }
        return Stops[^1].Color;
    }

    /// <summary>Resolves implicit positions (NaN) with CSS distribution —
    /// evenly spaced between the nearest explicit neighbours, with the first
    /// stop defaulting to 0 and the last to the larger of 1 and the largest
    /// explicit position — and enforces non-decreasing positions by raising
    /// out-of-order stops.</summary>
    private static GradientStop[] NormalizeStops(IReadOnlyList<GradientStop> stops)
    {
        var arr = stops.ToArray();
        if (arr.Length == 0) return arr;
        // The first stop is pinned before interpolation, so every NaN run has an explicit left
        // neighbour.
        if (float.IsNaN(arr[0].Position)) arr[0].Position = 0f;
        if (float.IsNaN(arr[^1].Position))
        {
            float max = 1f;
            foreach (var s in arr) if (!float.IsNaN(s.Position)) max = MathF.Max(max, s.Position);
            // The last stop takes at least 1, and more if a later-authored explicit position is
            // larger, so the fill never ends short of an explicit stop.
            arr[^1].Position = max;
        }
        for (var i = 1; i < arr.Length; i++)
        {
            if (!float.IsNaN(arr[i].Position)) continue;
            // This scan always stops, because the last stop was made non-NaN above.
            int j = i;
            while (float.IsNaN(arr[j].Position)) j++;
            float a = arr[i - 1].Position, b = arr[j].Position;
            // k runs over the run; with a = 0.2, b = 0.8 and two implicit stops they get 0.4 and
            // 0.6.
            for (var k = i; k < j; k++) arr[k].Position = a + (b - a) * (k - i + 1) / (j - i + 1);
        }
        for (var i = 1; i < arr.Length; i++)
            if (arr[i].Position < arr[i - 1].Position) arr[i].Position = arr[i - 1].Position;
        return arr;
    }

    /// <summary>Remaps stops from [first,last] onto [0,1].</summary>
    private static GradientStop[] RepeatStops(IReadOnlyList<GradientStop> stops)
    {
        // The caller guarantees period > 0; the constructor only calls this when Repeating holds.
        float first = stops[0].Position, period = stops[^1].Position - first;
        var arr = new GradientStop[stops.Count];
        for (var i = 0; i < arr.Length; i++)
            arr[i] = stops[i] with { Position = (stops[i].Position - first) / period };
        return arr;
    }

    /// <summary>Parses a CSS angle — <c>Ndeg</c>, <c>Ngrad</c>, <c>Nrad</c>,
    /// <c>Nturn</c>, or unitless <c>0</c> — as degrees; null otherwise.</summary>
    public static float? ParseAngle(string text)
    {
        static float? Num(string s) =>
            float.TryParse(s, NumberStyles.Float, CultureInfo.InvariantCulture, out var v) && float.IsFinite(v) ? v : null;
        var t = text.Trim().ToLowerInvariant();
        // deg is checked first and grad before rad, because "grad" also ends in "rad".
        if (t.EndsWith("deg")) return Num(t[..^3]);
        // One grad is 0.9 degrees, so 400grad is a full turn. A failed parse stays null, since
        // lifted arithmetic on null yields null.
        if (t.EndsWith("grad")) return Num(t[..^4])! * 0.9f;
        if (t.EndsWith("rad")) return Num(t[..^3])! * 180f / MathF.PI;
        if (t.EndsWith("turn")) return Num(t[..^4])! * 360f;
        // Only the unitless value 0 is accepted without a unit.
        return t == "0" ? 0f : null;
    }

    /// <summary>Parses one- or two-token <c>background-position</c> keyword
    /// lists into a position; null when the tokens aren't that shape or repeat
    /// an axis.</summary>
    private static (Length, Length)? ParsePosition(List<string> tokens)
    {
        if (tokens.Count is < 1 or > 2) return null;
        Length x = default, y = default;
        bool hasX = false, hasY = false;
        for (var i = 0; i < tokens.Count; i++)
        {
            switch (tokens[i])
            {
                case "center":
                    // center fills no axis, so it can pair with any keyword or offset; a missing
                    // axis becomes 50% at the end.
                    continue;
                // A second keyword for an axis already set rejects the whole position.
                case "left" or "right" when hasX:
                case "top" or "bottom" when hasY:
                    return null;
                case "left" or "right" when !hasX:
                    x = Length.Percent(tokens[i] == "left" ? 0 : 100);
                    hasX = true;
                    continue;
                case "top" or "bottom" when !hasY:
                    y = Length.Percent(tokens[i] == "top" ? 0 : 100);
                    hasY = true;
                    continue;
            }
            var l = Length.Parse(tokens[i]);
            if (l is not { Unit: LengthUnit.Pixels or LengthUnit.Percentage }) return null;
            // A first-token offset names the horizontal axis; a later one pins the vertical one.
            if (i == 0) { x = l.Value; hasX = true; }
            else if (!hasY) { y = l.Value; hasY = true; }
            else return null;
        }
        return (hasX ? x : Length.Percent(50), hasY ? y : Length.Percent(50));
    }

    /// <summary>Parses a <c>linear-gradient(</c>/<c>radial-gradient(</c>/<c>conic-gradient(</c>
    /// value, optionally <c>repeating-</c>-prefixed, into a gradient with normalized stops;
    /// null for other input. Accepts direction/angle or radial/conic shape-and-center
    /// headers — sizes, circle shapes, lengths, percentages — one or more color stops,
    /// and up to two percentage (or, for conic, angle) positions per stop.</summary>
    public static Gradient? Parse(string value)
    {
        value = value.Trim();
        int open = value.IndexOf('(');
        if (open < 0 || !value.EndsWith(')')) return null;
        var name = value[..open].Trim().ToLowerInvariant();
        bool repeating = name.StartsWith("repeating-");
        if (repeating) name = name["repeating-".Length..];
        var kind = name switch
        {
            "linear-gradient" => GradientKind.Linear,
            "radial-gradient" => GradientKind.Radial,
            "conic-gradient" => GradientKind.Conic,
            _ => (GradientKind?)null,
        };
        if (kind == null) return null;
        var tokens = StyleParsing.SplitTopLevel(value[(open + 1)..^1], ',');

        // Linear defaults to 180° (downward); conic starts from 0° unless "from" gives an angle.
        float angle = kind == GradientKind.Linear ? 180f : 0f; // CSS default: to bottom
        Length cx = Length.Percent(50), cy = Length.Percent(50);
        bool circle = false;
        var size = RadialSize.FarthestCorner;
        Length rx = default, ry = default;
        int start = 0;
        if (tokens.Count > 0)
        {
            var first = tokens[0].Trim().ToLowerInvariant();
            var hparts = StyleParsing.SplitTopLevel(first, ' ');
            if (kind == GradientKind.Linear)
            {
                // A leading angle is taken as the direction; otherwise the first token is read as
                // a color stop.
                if (ParseAngle(first) is { } a) { angle = a; start = 1; }
                else if (first.StartsWith("to "))
                {
                    angle = first[3..].Trim() switch
                    {
                        "top" => 0f, "right" => 90f, "bottom" => 180f, "left" => 270f,
                        "top right" or "right top" => 45f,
                        "bottom right" or "right bottom" => 135f,
                        "bottom left" or "left bottom" => 225f,
                        "top left" or "left top" => 315f,
                        _ => 180f,
                    };
                    start = 1;
                }
            }
            else if (hparts.Count > 0 && UiColor.Parse(hparts[0]) == null)
            {
                start = 1;
                int atIndex = hparts.IndexOf("at");
                var shape = atIndex < 0 ? hparts : hparts[..atIndex];
                // An invalid position after "at" leaves the center at 50% 50% and does not reject
                // the gradient.
                if (atIndex >= 0 && ParsePosition(hparts[(atIndex + 1)..]) is var pos and not null)
                    (cx, cy) = pos.Value;
                if (kind == GradientKind.Conic)
                {
                    // conic-gradient's [from <angle>] is its starting angle, the same convention as linear directions
                    if (shape.Count == 2 && shape[0] == "from" && ParseAngle(shape[1]) is { } from) angle = from;
                }
                else
                {
                    var lengths = new List<Length>();
                    bool? isCircle = null;
                    foreach (var tok in shape)
                    {
                        switch (tok)
                        {
                            case "circle": isCircle = true; continue;
                            case "ellipse": isCircle = false; continue;
                            case "closest-side": size = RadialSize.ClosestSide; continue;
                            case "farthest-side": size = RadialSize.FarthestSide; continue;
                            case "closest-corner": size = RadialSize.ClosestCorner; continue;
                            case "farthest-corner": size = RadialSize.FarthestCorner; continue;
                        }
                        // Length tokens with other units are dropped, and so are unknown words.
                        if (Length.Parse(tok) is { Unit: LengthUnit.Pixels or LengthUnit.Percentage } l)
                            lengths.Add(l);
                    }
                    if (lengths.Count is 1 or 2)
                    {
                        size = RadialSize.Explicit;
                        rx = lengths[0];
                        ry = lengths.Count > 1 ? lengths[1] : lengths[0];
                    }
                    // With no shape keyword, a single length means a circle and two mean an
                    // ellipse.
                    circle = isCircle ?? lengths.Count == 1;
                    // A circle takes a single, non-percentage radius; otherwise fall back to the default size.
                    if (circle && size == RadialSize.Explicit && (lengths.Count != 1 || rx.Unit == LengthUnit.Percentage))
                        size = RadialSize.FarthestCorner;
                }
            }
        }
        var stops = new List<GradientStop>();
        for (var i = start; i < tokens.Count; i++)
        {
            var stopTokens = StyleParsing.SplitTopLevel(tokens[i].Trim(), ' ');
            // Any stop without a leading color makes the whole value unparseable.
            if (stopTokens.Count == 0 || UiColor.Parse(stopTokens[0]) is not { } color) return null;
            float p0 = float.NaN, p1 = float.NaN;
            // Only the first two tokens after the color count as positions; further tokens are
            // ignored.
            for (var t = 1; t < Math.Min(stopTokens.Count, 3); t++)
            {
                float p;
                // Percentages become fractions: 25% gives 0.25; for conic, 90deg gives 0.25.
                if (Length.Parse(stopTokens[t]) is { Unit: LengthUnit.Percentage } l) p = l.Value / 100f;
                else if (kind == GradientKind.Conic && ParseAngle(stopTokens[t]) is { } a) p = a / 360f;
                else continue;
                if (t == 1) p0 = p; else p1 = p;
            }
            stops.Add(new GradientStop(color, p0));
            // A second position duplicates the stop with the same color, which makes a solid band.
            if (!float.IsNaN(p1)) stops.Add(new GradientStop(color, p1));
        }
        // Stops still NaN here get their positions in the constructor.
        return stops.Count == 0 ? null : new Gradient(kind.Value, angle, stops, repeating, cx, cy, circle, size, rx, ry);
    }
}
