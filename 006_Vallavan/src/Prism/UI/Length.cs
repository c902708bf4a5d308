using System.Globalization;
using System.Runtime.CompilerServices;

namespace Prism.UI;

/// <summary>
/// Calc marks a linear mix (Value is the percentage, Offset the pixels) or a length carried by an
/// Expression.
/// </summary>
public enum LengthUnit : byte
{
    /// <summary>
    /// No explicit unit was found
    /// </summary>
    Undefined = 0,

    /// <summary>
    /// Determine this value automatically (i.e.; stretch the elements to fill their parent)
    /// </summary>
    Auto,

    /// <summary>
    /// Treat this value as pixels
    /// </summary>
    Pixels,

    /// <summary>
    /// Treat this value as a percentage of the parent value
    /// </summary>
    Percentage,

    /// <summary>
    /// Treat this value as a multiple of the font-size (em unit)
    /// </summary>
    Em,

    /// <summary>
    /// Treat this value as a multiple of the root-font-size (rem unit)
    /// </summary>
    RootEm,

    /// <summary>
    /// Treat this value as a percentage of the viewport width (vw unit)
    /// </summary>
    ViewWidth,

    /// <summary>
    /// Treat this value as a percentage of the viewport height (vh unit)
    /// </summary>
    ViewHeight,

    /// <summary>
    /// Treat this value as a percentage of the visible smallest side of the viewport (vmin unit)
    /// </summary>
    ViewMin,

    /// <summary>
    /// Treat this value as a percentage of the visible largest side of the viewport (vmax unit)
    /// </summary>
    ViewMax,

    /// <summary>
    /// A number with no unit. Only used for unitless binding evaluation
    /// </summary>
    Number,

    Calc
}

/// <summary>
/// Record equality also compares Offset and Expression, so two Calc lengths with equal Value can
/// still differ.
/// </summary>
public readonly record struct Length(float Value, LengthUnit Unit) : IEquatable<Length>
{
    /// <summary>
    /// Undefined and Zero both hold 0, but only Zero is a real length. IsDefined tells them apart.
    /// </summary>
    public static readonly Length Undefined = new Length(0f, LengthUnit.Undefined);
    public static readonly Length Auto = new Length(0f, LengthUnit.Auto);
    public static readonly Length Zero = new Length(0f, LengthUnit.Pixels);

    public float Value { get; init; } = Value;
    public LengthUnit Unit { get; init; } = Unit;
    public float Offset { get; init; }
    public CalcExpression? Expression { get; init; }

    /// <summary>
    /// Creates a Mixed length (e.g: '100% + 10px') if both are non-zero
    /// </summary>
    public static Length Mixed(float percent, float pixels)
    {
        // Degenerate mixes collapse to a plain unit. Mixed(0, 10) is 10px, Mixed(50, 0) is 50%,
        // and Mixed(0, 0) is 0px.
        if (percent == 0f)
        {
            return Px(pixels);
        }

        if (pixels == 0f)
        {
            return Percent(percent);
        }
        // Mixed(50, 10) is stored as Value 50 with Offset 10, which GetPixels reads as 50% of the
        // reference plus 10px.
        return new Length(percent, LengthUnit.Calc) { Offset = pixels };
    }

    /// <summary>
    /// Converts scale-, font- and viewport-dependent units to pixels. Percentages stay as they are
    /// because the parent size is not known here.
    /// </summary>
    public Length Resolve(in StyleResolveContext ctx)
    {
        // 1. Math expressions with unresolved bindings: bind them now so they
        //    can referesh on future resolves
        if (Expression is not null)
        {
            if (!Expression.IsBound)
            {
                // An expression that evaluates fully collapses into a plain linear length, which
                // Lerp can blend.
                if (Expression.TryEvaluate(in ctx, out var percent, out var pixels))
                {
                    return Mixed(percent, pixels);
                }
                // The bound result keeps only the Expression. Value and Offset are reset to zero.
                var bound = new Length(0f, LengthUnit.Calc) { Expression = Expression.Bind(in ctx) };
                return bound;
            }

            // Already bound
            return this;
        }

        switch (Unit)
        {
            // 2. px and unitless numbers: these are "logical" values that need to be 
            //    multiplied by the scale but ONLY when invoked from the root style 
            //    context resolve. All other resolves need to do this math themselves
            //    on absolute values (pixels) they apply to (e.g; as a static position 
            //    in a sidebar) since the native element positions are already scaled
            case LengthUnit.Pixels:
                // 10px at Scale 1.5 resolves to 15px. Resolving the result again would scale it a
                // second time.
                return Px(Value * ctx.Scale);

            // 3. Context-dependent units
            case LengthUnit.Em:
            case LengthUnit.RootEm:
            case LengthUnit.ViewWidth:
            case LengthUnit.ViewHeight:
            case LengthUnit.ViewMin:
            case LengthUnit.ViewMax:
                // A reference of 0 is passed because none of these units read it.
                return Px(GetPixels(0, ctx.FontSize, ctx.RootFontSize, ctx.ViewportWidth, ctx.ViewportHeight));

            // Percentage, Auto, Undefined, Number and Calc without an expression come back
            // unchanged.
            default:
                return this;
        }

        
    }

    public static Length Px(float v) => new Length(v, LengthUnit.Pixels);
    public static Length Percent(float v) => new Length(v, LengthUnit.Percentage);

    public bool IsDefined => Unit != LengthUnit.Undefined;
    public bool IsAuto => Unit == LengthUnit.Auto;

    /// <summary>
    /// Allows implicitly converting a "px" float directly into a local space Length
    /// </summary>
    public static implicit operator Length(float px) => Px(px);

    /// <summary>
    /// Gets the computed length in local pixels for the given size.
    /// </summary>
    /// <param name="reference">The parent's dimension (e.g: width or height of the node)</param>
    /// <param name="fontSize">Resolved element font size, for `em`</param>
    /// <param name="rootFontSize">Resolved root element font size, for `rem`</param>
    /// <param name="viewportWidth">Overall width of the Slate window, for `vw` and `vmin` `vmax`</param>
    /// <param name="viewportHeight">Overall height of the Slate window, for `vh` and `vmin` `vmax`</param>
    public float GetPixels(float reference, float fontSize = 16f, float rootFontSize = 16f, float viewportWidth = 1920f, float viewportHeight = 1080f)
    {
        // The defaults stand for a 16px font and a 1920x1080 viewport. For example, 2vmin at the
        // defaults is 2 * 1080 * 0.01 = 21.6.
        switch (Unit)
        {
            case LengthUnit.Pixels:
                return Value;
            case LengthUnit.Percentage:
                // 50% of a 200 reference gives 100.
                return Value * reference * 0.01f;
            case LengthUnit.Em:
                return Value * fontSize;
            case LengthUnit.RootEm:
                return Value * rootFontSize;
            case LengthUnit.ViewWidth:
                return Value * viewportWidth * 0.01f;
            case LengthUnit.ViewHeight:
                return Value * viewportHeight * 0.01f;
            case LengthUnit.ViewMin:
                return Value * MathF.Min(viewportWidth, viewportHeight) * 0.01f;
            case LengthUnit.ViewMax:
                return Value * MathF.Max(viewportWidth, viewportHeight) * 0.01f;
            case LengthUnit.Number:
                // A unitless number is treated as a multiple of the font size, like em.
                return Value * fontSize;
            case LengthUnit.Calc:
                // A linear calc of 50% + 10px at a reference of 200 gives 110.
                return Expression is { IsBound: true } ? Expression.EvaluateAt(reference) : Value * reference * 0.01f + Offset;
            default:
                // Undefined and Auto contribute 0 pixels.
                return 0;
        }
    }

    /// <summary>
    /// Projects this length onto the linear form <c>percentPart·container + pixelPart</c>.
    /// Returns false when the unit has no closed linear form (viewport/em/math calcs),
    /// in which case it can only be blended discretely. Single source of truth for both
    /// <see cref="Lerp"/> and transitioning a <see cref="Length"/> structurally.
    /// </summary>
    private bool TryLinear(out float percent, out float pixels)
    {
        (percent, pixels) = Unit switch
        {
            LengthUnit.Pixels => (0f, Value),
            LengthUnit.Percentage => (Value, 0f),
            LengthUnit.Calc when Expression is null => (Value, Offset),
            _ => (float.NaN, float.NaN)
        };
        // NaN is only the "no linear form" marker here, since a finite Value never produces it.
        return !float.IsNaN(percent);
    }

    /// <summary>
    /// Interpolates between two lengths.
    /// </summary>
    public static Length Lerp(Length a, Length b, float t)
    {
        // Similar units do linear blending
        if (a.Unit == b.Unit && a.Unit != LengthUnit.Calc)
        {
            // Same-unit blending is plain linear. 10px to 20px at t = 0.5 gives 15px.
            return new Length((a.Value + ((b.Value - a.Value) * t)), a.Unit);
        }

        // Lengths that come from different units (e.g: '10px' and '50%') can still interpolate as 
        // long as the difference is only making one parameter larger and the other smaller, 
        // that way we will produce a kind of 'mixed' value, e.g: '(sizeA - sizeB)px + 20%'
        if (a.TryLinear(out var aPx, out var aPc) && b.TryLinear(out var bPx, out var bPc))
        {
            // Exact endpoints are authored as-is: evaluating the lerp at an endpoint has an 
            // absorption at 100% error.
            return t >= 1f ? b : t <= 0f ? a : Mixed(aPx + ((bPx - aPx) * t), aPc + ((bPc - aPc) * t));
        }

        // When one of them is Auto and the other is not, we can discretely switch to the defined one once the
        // transition is over
        if (!a.IsDefined || a.IsAuto)
        {
            // From Undefined the result jumps straight to b. From Auto it holds a until the
            // transition ends.
            return t < 1f ? (!a.IsDefined ? b : a) : b;
        }

        if (!b.IsDefined || b.IsAuto)
        {
            return t < 1f ? a : b;
        }

        // When interpolating from something at 0 (say from 0px, or 0%) we can assume they are the same unit,
        // multiply the other value by the normalized time and transition to the final destination when
        // the transition is done
        if (a.Value == 0f)
        {
            // A zero start takes b's unit, so 0em to 4px at t = 0.25 gives 1px.
            return new Length(b.Value * t, b.Unit);
        }
        else if (b.Value == 0f && b.Expression is null)
        {
            // A zero end keeps a's unit. 8vw to 0 at t = 0.5 gives 4vw.
            return new Length(a.Value * (1f - t), a.Unit);
        }

        // If none of the above work, then there's nothing really we can do so we just show one side until the
        // transition is done
        return t < 1f ? a : b;
    }
    /// <summary>
    /// Parses a string into a Length (e.g., "50px", "auto")
    /// </summary>
    public static Length? Parse(string? text) => Parse(text.AsSpan());


    /// <summary>
    /// Parses a span of chars into a Length (e.g., "50px", "auto")
    /// </summary>
    public static Length? Parse(ReadOnlySpan<char> s)
    {
        // Empty or whitespace-only input yields null rather than Undefined, so callers can tell
        // "absent" from "none".
        s = s.Trim();
        if (s.Length == 0)
        {
            return null;
        }

        // Let the parser handle auto as a keyword
        if (s.Equals("auto", StringComparison.OrdinalIgnoreCase))
        {
            return Auto;
        }

        // Let the parser handle 'none'/'initial' boxes as undefined
        if (s.Equals("none", StringComparison.OrdinalIgnoreCase) || 
            s.Equals("initial", StringComparison.OrdinalIgnoreCase))
        {
            return Undefined;
        }

        // Check for math expressions, if any, delegate the parsing to the 
        // expression class
        if (CalcExpression.IsMath(s))
        {
            // An expression that fails to parse makes the whole value null.
            var expression = CalcExpression.Parse(s.ToString());
            if (expression is null)
            {
                return null;
            }

            return new Length(0f, LengthUnit.Calc) { Expression = expression };
        }

        // Accept units the way CSS does: a multi-character alphabetic suffix, a single %,
        // or nothing at all for a bare unitless number (CSS grammar: [ <length-unit> | % ]?)
        int splitIndex = 0;
        // Signs and dots are accepted at any position. A malformed number such as "1-2px"
        // therefore reaches TryParse and fails there.
        while (splitIndex < s.Length)
        {
            if (char.IsDigit(s[splitIndex]) || s[splitIndex] is '+' or '-' or '.')
            {
                splitIndex++;
                continue;
            }

            // 'e'/'E' is an exponent (1e5, 1E-5), not a unit, only if it follows a digit
            // and is itself followed by digits or a minus sign; anything else starts the unit
            if ((s[splitIndex] is 'e' or 'E') && splitIndex > 0 && splitIndex + 1 < s.Length &&
                (char.IsDigit(s[splitIndex + 1]) || s[splitIndex + 1] == '-'))
            {
                splitIndex++;
                continue;
            }

            break;
        }

        // Input with no leading number, such as "px", is rejected.
        if (splitIndex == 0)
        {
            return null;
        }

        var numberSpan = s[..splitIndex];
        // Invariant culture, so "1,5" is never read as 1.5.
        if (!float.TryParse(numberSpan, NumberStyles.Float, CultureInfo.InvariantCulture, out var value))
        {
            return null;
        }

        var unitSpan = s[splitIndex..].Trim();
        // A bare number is read as pixels. "pt" is also mapped to pixels, one point being 4/3 px.
        var unit = unitSpan.Length == 0 ? LengthUnit.Pixels : unitSpan.ToString().ToLowerInvariant() switch
        {
            "px" or "pt" => LengthUnit.Pixels,
            "%" => LengthUnit.Percentage,
            "em" => LengthUnit.Em,
            "rem" => LengthUnit.RootEm,
            "vw" => LengthUnit.ViewWidth,
            "vh" => LengthUnit.ViewHeight,
            "vmin" => LengthUnit.ViewMin,
            "vmax" => LengthUnit.ViewMax,
            _ => (LengthUnit?)null
        };

        // Unknown suffixes reject the whole value instead of falling back to pixels.
        if (unit == null)
        {
            return null;
        }

        return new Length(unitSpan.Equals("pt", StringComparison.OrdinalIgnoreCase) ? value * (4f / 3f) : value, unit.Value);
    }

    /// <summary>
    /// Any unit without its own arm falls through to the final "vmax" case.
    /// </summary>
    public override string ToString() => Unit switch
    {
        LengthUnit.Undefined => "undefined",
        LengthUnit.Auto => "auto",
        LengthUnit.Pixels => Value.ToString(CultureInfo.InvariantCulture) + "px",
        LengthUnit.Percentage => Value.ToString(CultureInfo.InvariantCulture) + "%",
        LengthUnit.Em => Value.ToString(CultureInfo.InvariantCulture) + "em",
        LengthUnit.RootEm => Value.ToString(CultureInfo.InvariantCulture) + "rem",
        LengthUnit.ViewWidth => Value.ToString(CultureInfo.InvariantCulture) + "vw",
        LengthUnit.ViewHeight => Value.ToString(CultureInfo.InvariantCulture) + "vh",
        LengthUnit.ViewMin => Value.ToString(CultureInfo.InvariantCulture) + "vmin",
        LengthUnit.Number => Value.ToString(CultureInfo.InvariantCulture),
        LengthUnit.Calc => Expression?.ToString() ?? $"calc({Value.ToString(CultureInfo.InvariantCulture)}% + {Offset.ToString(CultureInfo.InvariantCulture)}px)",
        _ => Value.ToString(CultureInfo.InvariantCulture) + "vmax"
    };
}
