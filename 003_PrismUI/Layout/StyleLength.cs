namespace Prism.Layout;

/// <summary>A length computed from the size it is a percentage of (a calc() expression).</summary>
public interface ILengthFunction
{
    /// <summary>The length in points; percentages are of <paramref name="referenceLength"/>, which
    /// is NaN when that size is not known.</summary>
    float Evaluate(float referenceLength);
}

/// <summary>A style length as authored: undefined, auto, points, a percentage or a function.</summary>
public readonly struct StyleLength : IEquatable<StyleLength>
{
    private enum Kind : byte { Undefined, Auto, Points, Percent, Function }

    private readonly Kind _kind;
    private readonly ILengthFunction? _function;

    private StyleLength(Kind kind, float value, ILengthFunction? function = null)
    {
        _kind = kind;
        Value = value;
        _function = function;
    }

    /// <summary>Not set: no size, no minimum, no maximum, or zero for edges and gaps.</summary>
    public static StyleLength Undefined => default;
    public static StyleLength Auto => new(Kind.Auto, 0f);
    public static StyleLength Points(float value) => new(Kind.Points, value);
    public static StyleLength Percent(float value) => new(Kind.Percent, value);
    /// <summary>A length evaluated at layout against the size it is a percentage of.</summary>
    public static StyleLength Calc(ILengthFunction function) => new(Kind.Function, 0f, function);

    /// <summary>The points or the percentage.</summary>
    public float Value { get; }
    public bool IsDefined => _kind != Kind.Undefined;
    public bool IsPoints => _kind == Kind.Points;
    public bool IsPercent => _kind == Kind.Percent;
    public bool IsAuto => _kind == Kind.Auto;

    /// <summary>The length in points against <paramref name="reference"/>; NaN for undefined, auto,
    /// or a percentage of an unknown size.</summary>
    internal float Resolve(float reference) => _kind switch
    {
        Kind.Points => Value,
        Kind.Percent => Value * reference * 0.01f,
        Kind.Function => _function!.Evaluate(reference),
        _ => float.NaN,
    };

    public bool Equals(StyleLength other) =>
        _kind == other._kind && Value.Equals(other.Value) && Equals(_function, other._function);
    public override bool Equals(object? obj) => obj is StyleLength other && Equals(other);
    public override int GetHashCode() => HashCode.Combine(_kind, Value, _function);
    public static bool operator ==(StyleLength a, StyleLength b) => a.Equals(b);
    public static bool operator !=(StyleLength a, StyleLength b) => !a.Equals(b);

    public override string ToString() => _kind switch
    {
        Kind.Points => $"{Value}pt",
        Kind.Percent => $"{Value}%",
        Kind.Function => _function!.ToString() ?? "calc",
        _ => _kind.ToString().ToLowerInvariant(),
    };
}

/// <summary>A measured width and height.</summary>
public readonly record struct LayoutSize(float Width, float Height);

/// <summary>Measures a leaf node's content for a width and height under their modes.</summary>
public delegate LayoutSize MeasureFunc(LayoutNode node, float width, MeasureMode widthMode, float height, MeasureMode heightMode);
