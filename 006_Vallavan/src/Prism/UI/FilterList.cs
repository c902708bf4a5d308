using System;
using System.Collections.Generic;
using System.Globalization;
using System.Numerics;
using System.Text;

namespace Prism.UI;

/// <summary>
/// A CSS <c>filter</c> value: an ordered list of effects that compose into one pointwise color matrix, one blur
/// radius, and at most one liquid-glass composite (LATTICE.md §D.2). A plain filter and a liquid-glass filter are
/// the same list.
/// </summary>
public sealed class FilterList
{
  /// <summary><c>none</c>: the identity list.</summary>
  public static readonly FilterList None = new(Array.Empty<FilterOp>());

  // The defaults the liquid-glass compositor falls back to when composition params are unset (D.2).
  public static readonly Vector4 LiquidDefaults = new(0.22f, 0.25f, 0.04f, 3f);

  private (StyleResolveContext Ctx, FilterList Resolved)? _resolved;

  public FilterList(IReadOnlyList<FilterOp> ops)
  {
    Ops = ops;
    // Length values in filter operands are resolved at composed-pixel scale, so the precomposed radius carries the
    // scale (LATTICE.md §D.2).
    var blur = 0f;
    var color = ColorMatrix.Identity;
    foreach (var op in ops)
      switch (op.Kind)
      {
        case FilterOpKind.Blur:
          // Gaussian blurs compose by adding variances, so radii are summed as squares and rooted
          // at the end. For example, blur(3px) blur(4px) folds to 5px.
          blur += op.Radius.Value * op.Radius.Value;
          break;
        case FilterOpKind.LiquidGlass:
          // The glass effect's own blur joins the same sum. Since Liquid is overwritten, only the
          // last liquid-glass op keeps its params, but every one still adds its radius.
          blur += op.Radius.Value * op.Radius.Value;
          Liquid = op;
          break;
        // A drop shadow is a separate composite, so its color and offsets never enter the matrix
        // or the blur sum.
        case FilterOpKind.DropShadow:
          HasDropShadow = true;
          break;
        default:
          // Every other kind is a pointwise color op, chained in list order. Their order relative
          // to blur ops is lost, because all of them fold into one matrix.
          var step = ColorMatrix.Of(in op);
          color = color.Then(in step);
          break;
      }

    // With no blur ops the sum stays 0, so the radius is 0.
    BlurRadius = MathF.Sqrt(blur);
    Color = color;
  }

  /// <summary>The operations, in order.</summary>
  public IReadOnlyList<FilterOp> Ops { get; }

  /// <summary>True for the empty list (<c>none</c>).</summary>
  public bool IsNone => Ops.Count == 0;

  /// <summary>The precomposed Gaussian blur radius in px (square root of the summed squares' source terms).</summary>
  public float BlurRadius { get; }

  /// <summary>The composed per-pixel color transform.</summary>
  public ColorMatrix Color { get; }

  /// <summary>The liquid-glass operation, if present (at most one; a later one replaces an earlier).</summary>
  public FilterOp? Liquid { get; }

  /// <summary>True if any <c>drop-shadow()</c> is present (element filters only).</summary>
  public bool HasDropShadow { get; }

  /// <summary>True when the filter changes nothing: blur 0, color identity, no liquid glass, no drop shadow.</summary>
  public bool IsIdentity => BlurRadius <= 0f && Color.IsIdentity && Liquid is null && !HasDropShadow;

  /// <summary>
  /// Resolve length-valued operands against <paramref name="ctx"/> (<c>calc()</c>, viewport-relative units); returns
  /// this list unchanged when every operand is already concrete. Memoized on the context.
  /// </summary>
  public FilterList Resolve(in StyleResolveContext ctx)
  {
    // When every operand is already concrete, returning this avoids both an allocation and the
    // memo slot.
    var unresolved = false;
    foreach (var op in Ops)
      if (NeedsResolve(op.Radius, ctx.Scale) || NeedsResolve(op.OffsetX, ctx.Scale) || NeedsResolve(op.OffsetY, ctx.Scale))
      {
        unresolved = true;
        break;
      }

    if (!unresolved)
      return this;
    // There is a single memo entry. Resolving against a different context overwrites it, so
    // alternating contexts recompute each time.
    if (_resolved is { } c && c.Ctx == ctx)
      return c.Resolved;
    // FilterOp is copied per element, so the source list is never mutated.
    var ops = new FilterOp[Ops.Count];
    for (var i = 0; i < ops.Length; i++)
    {
      var op = Ops[i];
      op.Radius = ResolveLength(op.Radius, in ctx);
      op.OffsetX = ResolveLength(op.OffsetX, in ctx);
      op.OffsetY = ResolveLength(op.OffsetY, in ctx);
      ops[i] = op;
    }

    // The constructor runs again so the folded blur and color reflect the resolved lengths.
    var r = new FilterList(ops);
    _resolved = (ctx, r);
    return r;
  }

  /// <summary>
  /// A nonzero px value still needs resolving when the scale is not 1, because radii are stored at
  /// composed-pixel scale. Zero scales to zero, so it is skipped.
  /// </summary>
  private static bool NeedsResolve(Length l, float scale) => l.Unit switch
  {
    LengthUnit.Pixels => scale != 1f && l.Value != 0f,
    LengthUnit.Undefined or LengthUnit.Auto or LengthUnit.Percentage => false,
    _ => true
  };

  private static Length ResolveLength(Length l, in StyleResolveContext ctx) => l.Resolve(in ctx);

  /// <summary>
  /// Interpolate two filter lists (LATTICE.md §C.4): same kinds zip pairwise (a missing side reads as identity for
  /// that kind); otherwise the lists are discrete (switch at 50%).
  /// </summary>
  /// <param name="a">The value at 0.</param>
  /// <param name="b">The value at 1.</param>
  /// <param name="t">Progress.</param>
  public static FilterList Lerp(FilterList a, FilterList b, float t)
  {
    // A null side is treated as none, which makes every op of the other side interpolate toward
    // its identity.
    a ??= None;
    b ??= None;
    var count = Math.Max(a.Ops.Count, b.Ops.Count);
    var ops = new FilterOp[count];
    for (var i = 0; i < count; i++)
    {
      var x = i < a.Ops.Count ? (FilterOp?)a.Ops[i] : null;
      var y = i < b.Ops.Count ? (FilterOp?)b.Ops[i] : null;
      // One kind mismatch at any position abandons zipping for the whole list, and t picks a or b
      // unchanged.
      if (x is { Kind: var ka } && y is { Kind: var kb } && ka != kb)
        // Different kinds at the same position: discrete switch at 50%.
        return t < 0.5f ? a : b;
      // At least one of x and y is non-null here because i is less than the larger count, so the
      // null-forgiving access is sound.
      ops[i] = FilterOp.Lerp(x ?? FilterOp.Identity(y!.Value.Kind), y ?? FilterOp.Identity(x!.Value.Kind), t);
    }

    return new FilterList(ops);
  }

  /// <summary>
  /// Parse a <c>filter</c> value: <c>none</c> or a whitespace-separated list of <c>name(args)</c> (element or
  /// backdrop subset); null on malformed input. <c>liquid-glass</c> is accepted only in backdrop
  /// position (D.2); <c>drop-shadow</c> only outside it.
  /// </summary>
  public static FilterList? Parse(string value, bool backdrop)
  {
    value = value.Trim();
    if (value.Equals("none", StringComparison.OrdinalIgnoreCase))
      return None;
    var ops = new List<FilterOp>();
    var p = new Parse(value, "nofile");
    while (true)
    {
      p = p.SkipWhitespaceAndNewlines();
      if (p.IsEnd)
        break;
      // The name is read up to '('. If the parser reached the end instead, the text had no
      // argument list.
      var name = p.ReadUntilOrEnd("(").Trim().ToLowerInvariant();
      if (p.IsEnd)
        return null; // no '(' at all
      var inner = p.ReadInnerBrackets('(', ')');
      if (inner == null)
        return null;
      inner = inner.Trim();
      var op = name switch
      {
        "blur" => ParseBlur(inner),
        "brightness" => Amount(FilterOpKind.Brightness, inner, 1f, clampToOne: false),
        "contrast" => Amount(FilterOpKind.Contrast, inner, 1f, clampToOne: false),
        "grayscale" or "greyscale" => Amount(FilterOpKind.Grayscale, inner, 1f, clampToOne: true),
        "invert" => Amount(FilterOpKind.Invert, inner, 1f, clampToOne: true),
        "opacity" => Amount(FilterOpKind.Opacity, inner, 1f, clampToOne: true),
        "saturate" => Amount(FilterOpKind.Saturate, inner, 1f, clampToOne: false),
        "sepia" => Amount(FilterOpKind.Sepia, inner, 1f, clampToOne: true),
        "hue-rotate" => ParseHueRotate(inner),
        "tint" => UiColor.Parse(inner) is { } t
          ? FilterOp.Identity(FilterOpKind.Tint) with { Color = t }
          : (FilterOp?)null,
        "drop-shadow" when !backdrop => ParseDropShadow(inner),
        "liquid-glass" when backdrop => ParseLiquidGlass(inner),
        _ => null
      };
      if (op == null)
        return null;
      ops.Add(op.Value);
    }

    // Input that is only whitespace, including the empty string, yields no ops and is rejected
    // rather than read as none.
    return ops.Count == 0 ? null : new FilterList(ops);
  }

  // blur(<length>); a missing argument is blur(0).
  private static FilterOp? ParseBlur(string inner)
  {
    if (inner.Length == 0)
      return FilterOp.Identity(FilterOpKind.Blur);
    // Unitless numbers and percentages are rejected, as are negative radii.
    if (Length.Parse(inner) is not { } len || len.Unit is LengthUnit.Undefined or LengthUnit.Auto or LengthUnit.Percentage or LengthUnit.Number
        || len.Value < 0f)
      return null;
    return FilterOp.Identity(FilterOpKind.Blur) with { Radius = len };
  }

  // Amount filters: a non-negative number or a percentage; `clampToOne` filters cap at 1 (brightness and contrast
  // are unbounded above).
  private static FilterOp? Amount(FilterOpKind kind, string inner, float fallback, bool clampToOne)
  {
    var v = fallback;
    // An empty argument keeps the fallback, so brightness() means brightness(1).
    if (inner.Length > 0)
    {
      var t = inner.Trim();
      var pct = t.EndsWith('%');
      if (!float.TryParse(pct ? t[..^1] : t, NumberStyles.Float, CultureInfo.InvariantCulture, out v) || v < 0f)
        return null;
      // A percentage maps to a fraction, so 150% becomes 1.5. The clamp below then caps
      // grayscale(150%) at 1.
      if (pct)
        v /= 100f;
    }

    if (clampToOne)
      v = MathF.Min(v, 1f);
    return FilterOp.Identity(kind) with { Amount = v };
  }

  // hue-rotate angle: deg / grad (0.9 deg) / rad (180/pi deg) / turn (360 deg); a bare number is accepted only as 0.
  private static FilterOp? ParseHueRotate(string inner)
  {
    if (inner.Length == 0)
      return FilterOp.Identity(FilterOpKind.HueRotate);
    var t = inner.Trim().ToLowerInvariant();
    float deg;
    // The "grad" branch must come before "rad", since "100grad" also ends in "rad". 100grad gives
    // 90deg, and 0.5turn gives 180deg.
    if (t.EndsWith("deg") && float.TryParse(t[..^3], NumberStyles.Float, CultureInfo.InvariantCulture, out var d))
      deg = d;
    else if (t.EndsWith("grad") && float.TryParse(t[..^4], NumberStyles.Float, CultureInfo.InvariantCulture, out var g))
      deg = g * 0.9f;
    else if (t.EndsWith("rad") && float.TryParse(t[..^3], NumberStyles.Float, CultureInfo.InvariantCulture, out var rr))
      deg = rr * 180f / MathF.PI;
    else if (t.EndsWith("turn") && float.TryParse(t[..^4], NumberStyles.Float, CultureInfo.InvariantCulture, out var tu))
      deg = tu * 360f;
    else if (float.TryParse(t, NumberStyles.Float, CultureInfo.InvariantCulture, out var bare) && bare == 0f)
      // Per CSS/WebKit: a *unitless* angle is legacy-only and only `0` is accepted (bare-number degrees are not CSS).
      deg = 0f;
    else
      return null;
    return FilterOp.Identity(FilterOpKind.HueRotate) with { Amount = deg };
  }

  // drop-shadow(<offset-x> <offset-y> [<blur>]? <color>?) - composites behind the filtered content.
  private static FilterOp? ParseDropShadow(string inner)
  {
    var lens = new Length[3];
    var count = 0;
    var color = UiColor.Black;
    // Up to three lengths are taken in order. A fourth length-like argument falls through to color
    // parsing. A color can appear anywhere, and a later color replaces an earlier one.
    foreach (var arg in StyleParsing.SplitTopLevel(inner, ' '))
      if (count < 3 && Length.Parse(arg) is { } l && l.Unit is not (LengthUnit.Undefined or LengthUnit.Auto or LengthUnit.Percentage or LengthUnit.Number))
        lens[count++] = l;
      else if (UiColor.Parse(arg) is { } c)
        color = c;
      else
        return null;
    // Without an explicit color the shadow is black, and without a third length its blur is 0.
    if (count < 2)
      return null; // both offsets required
    return FilterOp.Identity(FilterOpKind.DropShadow) with
    {
      OffsetX = lens[0], OffsetY = lens[1], Radius = count > 2 ? lens[2] : Length.Zero, Color = color
    };
  }

  // liquid-glass(<blur>? <refraction> <depth> <dispersion> <frost>?) - backdrop-only; refraction in [-0.5, 0.5]
  // (negative = divergent), depth [-1, 1] (negative convex), dispersion [0, 0.3], frost [1.01, 8] (D.2).
  private static FilterOp? ParseLiquidGlass(string inner)
  {
    // Space and comma both separate arguments. At most five are allowed: blur plus four params.
    var parts = StyleParsing.SplitTopLevel(inner, ' ', ',');
    if (parts.Count > 5)
      return null;
    // 12px is the blur used when the argument list is empty.
    var blur = Length.Px(12f);
    var i = 0;
    if (parts.Count > 0)
    {
      // When any argument is present, the first is always read as the blur. So liquid-glass(0.1
      // 0.2 0.3) means blur 0.1px, refraction 0.2, depth 0.3.
      if (Length.Parse(parts[0]) is not { } len
          || len.Unit is LengthUnit.Undefined or LengthUnit.Auto or LengthUnit.Percentage || len.Value < 0f)
        return null;
      // A bare number is px.
      blur = len.Unit == LengthUnit.Number ? Length.Px(len.Value) : len;
      i = 1;
    }

    // Params left unset keep LiquidDefaults, so a partial list only overrides a leading prefix.
    var p = LiquidDefaults;
    var ranges = new[] { (-0.5f, 0.5f), (-1f, 1f), (0f, 0.3f), (1.01f, 8f) };
    // i starts at 1 after the blur, so ranges[i - 1] maps arguments 1 to 4 onto refraction, depth,
    // dispersion and frost.
    for (; i < parts.Count; i++)
    {
      // Non-finite values and values outside their range reject the whole filter rather than
      // clamping.
      if (!float.TryParse(parts[i], NumberStyles.Float, CultureInfo.InvariantCulture, out var v) || !float.IsFinite(v)
          || v < ranges[i - 1].Item1 || v > ranges[i - 1].Item2)
        return null;
      p = i switch
      {
        1 => p with { X = v },
        2 => p with { Y = v },
        3 => p with { Z = v },
        _ => p with { W = v }
      };
    }

    return FilterOp.Identity(FilterOpKind.LiquidGlass) with { Radius = blur, Params = p };
  }

  public override string ToString()
  {
    if (Ops.Count == 0)
      return "none";
    var b = new StringBuilder();
    foreach (var op in Ops)
    {
      if (b.Length > 0)
        b.Append(' ');
      // The invariant culture keeps decimal points as '.', so the output parses back with Parse.
      var amt = op.Amount.ToString(CultureInfo.InvariantCulture);
      b.Append(op.Kind switch
      {
        FilterOpKind.Blur => $"blur({op.Radius})",
        FilterOpKind.HueRotate => $"hue-rotate({amt}deg)",
        FilterOpKind.DropShadow => $"drop-shadow({op.OffsetX} {op.OffsetY} {op.Radius} {op.Color})",
        FilterOpKind.Tint => $"tint({op.Color})",
        FilterOpKind.LiquidGlass => string.Create(CultureInfo.InvariantCulture,
          $"liquid-glass({op.Radius} {op.Params.X} {op.Params.Y} {op.Params.Z} {op.Params.W})"),
        FilterOpKind.Grayscale => $"grayscale({amt})",
        _ => $"{op.Kind.ToString().ToLowerInvariant()}({amt})"
      });
    }

    return b.ToString();
  }
}
