using System;

namespace Prism.UI;

/// <summary>One resolved stylesheet property value, after cascade and computed style evaluation.</summary>
public struct StyleValue : IEquatable<StyleValue>
{
    /// <summary>Whether this property has a resolved value.</summary>
    public bool IsSet;

    /// <summary>
    /// Equality on Object: identical references always match; otherwise both must be calc
    /// expressions that compare equal. Any other distinct objects, even
    /// equal ones, compare unequal.
    /// </summary>
    static bool SameObjectOrEqualCalc(object? left, object? right) =>
        ReferenceEquals(left, right)
        || left is CalcExpression leftCalc
        && leftCalc.Equals(right);

    /// <summary>Length unit when this value is a length or a length reference.</summary>
    public LengthUnit Unit;

    /// <summary>Numeric value for length, number, and enum-like properties.</summary>
    public float Number;

    /// <summary>Second numeric value; used for the length offset of LengthRef.</summary>
    public float Number2;

    /// <summary>sRGB color for color properties.</summary>
    public UiColor Color;

    /// <summary>Object value for structured values such as full length expressions.</summary>
    public object? Object;

    /// <summary>Returns the full Length represented by this value.</summary>
    public readonly Length Length => new(Number, Unit) { Offset = Number2, Expression = Object as CalcExpression };

    /// <summary>Creates a value from a full authored length, preserving its offset and calc expression.</summary>
    /// <param name="l">Authored length to carry.</param>
    public static StyleValue FromLength(Length l)
    {
        return new StyleValue
        {
            IsSet = true,
            Unit = l.Unit,
            Number = l.Value,
            Number2 = l.Offset,
            // Preserve the calc expression so the full authored length round-trips.
            Object = l.Expression
        };
    }

    /// <summary>Returns whether two values have equal resolved fields.</summary>
    /// <param name="o">Value to compare.</param>
    public readonly bool Equals(StyleValue o)
    {
        // Number uses float.Equals, so NaN equals NaN and the struct stays usable as a key.
        return IsSet == o.IsSet && Unit == o.Unit && Number.Equals(o.Number) &&
               Number2.Equals(o.Number2) && Color.Equals(o.Color) &&
               SameObjectOrEqualCalc(Object, o.Object);
    }

    /// <summary>Returns whether the supplied object is an equal style value.</summary>
    /// <param name="obj">Object to compare.</param>
    public override readonly bool Equals(object? obj)
    {
        return obj is StyleValue value && Equals(value);
    }

    /// <summary>Returns a hash code compatible with value equality.</summary>
    public override readonly int GetHashCode()
    {
        // Object is hashed by its own GetHashCode, while Equals can treat two distinct calc
        // expressions as equal; equal values then hash alike only if those expressions hash alike.
        return HashCode.Combine(IsSet, Unit, Number, Number2, Color, Object);
    }
}
