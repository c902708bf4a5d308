/*
 * Defines the value types for colors, rectangles and edge insets. UiColor keeps float channels and
 * turns them into bytes by rounding and clamping. Parse trims the text and picks a path by its
 * form: a leading '#', an rgb/rgba/hsl/hsla call, or a case-insensitive named color. It returns
 * null for anything it cannot read. The two-argument rgb form calls Parse again, so a per-thread
 * depth counter limits nesting to eight levels. UiRect builds rectangles from edges and offers
 * containment, intersection and inset/outset helpers, and Edges supplies the insets that Shrink
 * subtracts.
 */
using System.Globalization;
using System.Runtime.CompilerServices;

namespace Prism.UI;

/// <summary>
/// An RGBA color with linear float channels in <c>[0, 1]</c>.
/// </summary>
public readonly record struct UiColor(float R, float G, float B, float A = 1f)
{
    public static readonly UiColor Transparent = new(0f, 0f, 0f, 0f);
    public static readonly UiColor White = new(1f, 1f, 1f, 1f);
    public static readonly UiColor Black = new(0f, 0f, 0f, 1f);

    /// <summary>
    /// Divides each byte-scale value by 255 without clamping, so inputs outside 0–255 give channels
    /// outside the unit range.
    /// </summary>
    public static UiColor FromBytes(int r, int g, int b, int a = 255) =>
        new(r / 255f, g / 255f, b / 255f, a / 255f);

    /// <summary>
    /// Unpacks 0xRRGGBB with alpha fixed at 255 and ignores bits above the low 24; 0xFFA500 gives
    /// bytes 255, 165, 0.
    /// </summary>
    public static UiColor FromRgb(uint rgb) =>
        FromBytes((int)((rgb >> 16) & 0xFF), (int)((rgb >> 8) & 0xFF), (int)(rgb & 0xFF));

    public UiColor WithAlpha(float a) => new(R, G, B, a);
    public UiColor WithAlphaMultiplied(float m) => new(R, G, B, A * m);
    /// <summary>
    /// Any non-positive alpha counts as transparent, including a negative one.
    /// </summary>
    public bool IsTransparent => A <= 0f;

    public byte RByte => ToByte(R);
    public byte GByte => ToByte(G);
    public byte BByte => ToByte(B);
    public byte AByte => ToByte(A);

    /// <summary>
    /// Rounds to the nearest byte and then clamps, so 0.5 becomes 128 and values such as 1.2 or
    /// -0.1 saturate at 255 or 0.
    /// </summary>
    private static byte ToByte(float v) => (byte)Math.Clamp((int)MathF.Round(v * 255f), 0, 255);

    /// <summary>
    /// Leaves t unclamped, so t outside 0..1 extrapolates; t = 0.5 between Black and White gives
    /// (0.5, 0.5, 0.5, 1).
    /// </summary>
    public static UiColor Lerp(UiColor a, UiColor b, float t) =>
        new(a.R + (b.R - a.R) * t, a.G + (b.G - a.G) * t, a.B + (b.B - a.B) * t, a.A + (b.A - a.A) * t);

    /// <summary>
    /// Drops the alpha byte only when A is at least 1, so opaque red prints #ff0000 and
    /// half-transparent red prints #ff000080.
    /// </summary>
    public override string ToString() =>
        A >= 1f ? $"#{RByte:x2}{GByte:x2}{BByte:x2}" : $"#{RByte:x2}{GByte:x2}{BByte:x2}{AByte:x2}";

    /// <summary>
    /// Lookup ignores case, so "RED" resolves like "red"; the key is the whole trimmed text, so any
    /// inner spaces prevent a match.
    /// </summary>
    private static readonly Dictionary<string, UiColor> NamedColors = new(StringComparer.OrdinalIgnoreCase)
    {
        ["transparent"] = Transparent,
        ["black"] = FromRgb(0x000000), ["white"] = FromRgb(0xFFFFFF), ["red"] = FromRgb(0xFF0000),
        ["lime"] = FromRgb(0x00FF00), ["green"] = FromRgb(0x008000), ["blue"] = FromRgb(0x0000FF),
        ["yellow"] = FromRgb(0xFFFF00), ["cyan"] = FromRgb(0x00FFFF), ["aqua"] = FromRgb(0x00FFFF),
        ["magenta"] = FromRgb(0xFF00FF), ["fuchsia"] = FromRgb(0xFF00FF), ["gray"] = FromRgb(0x808080),
        ["grey"] = FromRgb(0x808080), ["silver"] = FromRgb(0xC0C0C0), ["maroon"] = FromRgb(0x800000),
        ["olive"] = FromRgb(0x808000), ["navy"] = FromRgb(0x000080), ["purple"] = FromRgb(0x800080),
        ["teal"] = FromRgb(0x008080), ["orange"] = FromRgb(0xFFA500), ["gold"] = FromRgb(0xFFD700),
        ["pink"] = FromRgb(0xFFC0CB), ["brown"] = FromRgb(0xA52A2A), ["darkgray"] = FromRgb(0xA9A9A9),
        ["darkgrey"] = FromRgb(0xA9A9A9), ["lightgray"] = FromRgb(0xD3D3D3), ["lightgrey"] = FromRgb(0xD3D3D3),
        ["dimgray"] = FromRgb(0x696969), ["whitesmoke"] = FromRgb(0xF5F5F5), ["gainsboro"] = FromRgb(0xDCDCDC),
        ["darkred"] = FromRgb(0x8B0000), ["darkgreen"] = FromRgb(0x006400), ["darkblue"] = FromRgb(0x00008B),
        ["orangered"] = FromRgb(0xFF4500), ["tomato"] = FromRgb(0xFF6347), ["crimson"] = FromRgb(0xDC143C),
        ["skyblue"] = FromRgb(0x87CEEB), ["lightblue"] = FromRgb(0xADD8E6), ["steelblue"] = FromRgb(0x4682B4),
        ["dodgerblue"] = FromRgb(0x1E90FF), ["cornflowerblue"] = FromRgb(0x6495ED), ["royalblue"] = FromRgb(0x4169E1),
        ["limegreen"] = FromRgb(0x32CD32), ["lightgreen"] = FromRgb(0x90EE90), ["khaki"] = FromRgb(0xF0E68C),
        ["goldenrod"] = FromRgb(0xDAA520), ["salmon"] = FromRgb(0xFA8072), ["coral"] = FromRgb(0xFF7F50),
        ["beige"] = FromRgb(0xF5F5DC), ["ivory"] = FromRgb(0xFFFFF0), ["indigo"] = FromRgb(0x4B0082),
        ["violet"] = FromRgb(0xEE82EE), ["chocolate"] = FromRgb(0xD2691E), ["tan"] = FromRgb(0xD2B48C),
    };

    /// <summary>
    /// Reentrancy guard — <see cref="ParseRgb"/> calls <see cref="Parse"/> for its two-argument
    /// form, so a nested value could otherwise recurse without bound.
    /// </summary>
    [ThreadStatic] private static int t_colorNesting;

    public static UiColor? Parse(string text)
    {
        // Once eight parses are nested on this thread, further nesting returns null instead of
        // recursing.
        if (t_colorNesting >= 8)
            return null;
        t_colorNesting++;
        try
        {
            return ParseColor(text);
        }
        finally
        {
            // Runs in finally so the depth is restored even if ParseColor throws, leaving no stale
            // count for later parses on this thread.
            t_colorNesting--;
        }
    }

    private static UiColor? ParseColor(string text)
    {
        // Empty or whitespace-only text returns null.
        var span = text.AsSpan().Trim();
        if (span.Length == 0)
            return null;
        if (span[0] == '#')
            return ParseHex(span[1..]);

        // The function form needs a name before the first '(' and a final ')'; for
        // "rgba(0,0,0,0.5)" the name is "rgba" and the arguments are "0,0,0,0.5".
        var paren = span.IndexOf('(');
        if (paren > 0 && span[^1] == ')')
        {
            var fn = span[..paren].Trim().ToString().ToLowerInvariant();
            var args = span[(paren + 1)..^1];
            return fn switch
            {
                "rgb" or "rgba" => ParseRgb(args),
                "hsl" or "hsla" => ParseHsl(args),
                _ => null,
            };
        }

        // Falls back to the named table when the text is neither hex nor a known function; unknown
        // function names have already returned null.
        return NamedColors.TryGetValue(span.ToString(), out var named) ? named : null;
    }

    private static UiColor? ParseHex(ReadOnlySpan<char> hex)
    {
        // Maps one hex digit to its value, or to -1 if the character is not a hex digit.
        static int H(char c) => c switch
        {
            >= '0' and <= '9' => c - '0',
            >= 'a' and <= 'f' => c - 'a' + 10,
            >= 'A' and <= 'F' => c - 'A' + 10,
            _ => -1,
        };

        // Checks every character before any indexing; a bare "#" passes this loop and falls to the
        // null arm below.
        foreach (var ch in hex)
            if (H(ch) < 0)
                return null;
        // Short forms multiply each nibble by 17 to repeat it, so #f80 becomes 255, 136, 0; the 4-
        // and 8-digit forms put alpha last. Any other length returns null.
        return hex.Length switch
        {
            3 => FromBytes(H(hex[0]) * 17, H(hex[1]) * 17, H(hex[2]) * 17),
            4 => FromBytes(H(hex[0]) * 17, H(hex[1]) * 17, H(hex[2]) * 17, H(hex[3]) * 17),
            6 => FromBytes(H(hex[0]) * 16 + H(hex[1]), H(hex[2]) * 16 + H(hex[3]), H(hex[4]) * 16 + H(hex[5])),
            8 => FromBytes(H(hex[0]) * 16 + H(hex[1]), H(hex[2]) * 16 + H(hex[3]), H(hex[4]) * 16 + H(hex[5]),
                H(hex[6]) * 16 + H(hex[7])),
            _ => null,
        };
    }

    /// <summary>
    /// Splits only at depth zero, on commas, spaces, tabs or slashes, so a nested call stays one
    /// part. Empty pieces are dropped, so "255, 0 0 / 50%" yields "255", "0", "0", "50%".
    /// </summary>
    private static List<string> SplitArgs(ReadOnlySpan<char> args)
    {
        var parts = new List<string>(4);
        var groupDepth = 0;
        var start = 0;
        for (var i = 0; i <= args.Length; i++)
        {
            // The loop runs one step past the end with a virtual comma, so the last part is
            // flushed.
            char c = i < args.Length ? args[i] : ',';
            if (c == '(')
                groupDepth++;
            else if (c == ')')
                groupDepth--;
            if (groupDepth == 0 && (c == ',' || c == ' ' || c == '/' || c == '\t'))
            {
                var part = args.Slice(start, i - start).Trim();
                if (part.Length > 0)
                    parts.Add(part.ToString());
                start = i + 1;
            }
        }

        return parts;
    }

    /// <summary>
    /// A trailing '%' divides by 100 whatever the scale; otherwise the value is divided by scale.
    /// With scale 255, "50%" and "127.5" both give 0.5. Invalid text throws FormatException, which
    /// the callers catch.
    /// </summary>
    private static float Channel(string s, float scale) =>
        s.EndsWith('%')
            ? float.Parse(s.AsSpan(0, s.Length - 1), NumberStyles.Float, CultureInfo.InvariantCulture) / 100f
            : float.Parse(s, NumberStyles.Float, CultureInfo.InvariantCulture) / scale;

    private static UiColor? ParseRgb(ReadOnlySpan<char> args)
    {
        var parts = SplitArgs(args);
        try
        {
            // Two-argument form: a color followed by an alpha.
            if (parts.Count == 2 && Parse(parts[0]) is { } baseColor)
                return baseColor.WithAlpha(Channel(parts[1], 1f));
            // Also reached when two parts were given but the first is not a color; that case then
            // returns null here.
            if (parts.Count < 3)
                return null;
            // Alpha defaults to 1 and is clamped to 0..1, but the RGB channels are not clamped;
            // parts past the fourth are ignored.
            var a = parts.Count >= 4 ? Channel(parts[3], 1f) : 1f;
            return new UiColor(Channel(parts[0], 255f), Channel(parts[1], 255f), Channel(parts[2], 255f),
                Math.Clamp(a, 0f, 1f));
        }
        catch (FormatException)
        {
            return null;
        }
    }

    private static UiColor? ParseHsl(ReadOnlySpan<char> args)
    {
        var parts = SplitArgs(args);
        if (parts.Count < 3)
            return null;
        try
        {
            // Hue accepts a plain number or a "deg" suffix and is converted to turns; saturation
            // and lightness then go through Channel with scale 100.
            var h = float.Parse(parts[0].Replace("deg", ""), NumberStyles.Float, CultureInfo.InvariantCulture) / 360f;
            var s = Channel(parts[1], 100f);
            var l = Channel(parts[2], 100f);
            var a = parts.Count >= 4 ? Channel(parts[3], 1f) : 1f;
            // Wraps hue into [0, 1), so -90deg becomes 0.75 and 450deg becomes 0.25.
            h -= MathF.Floor(h);
            // Follows the standard HSL conversion: q and p are the upper and lower channel bounds,
            // so s = 1 and l = 0.5 give q = 1 and p = 0.
            var q = l < 0.5f ? l * (1f + s) : l + s - l * s;
            var p = 2f * l - q;
            // Wraps t once into 0..1. The channel rises from p to q over the first sixth, holds at
            // q until one half, falls back to p by two thirds, and stays at p after that.
            static float Hue(float p, float q, float t)
            {
                if (t < 0f)
                    t += 1f;
                if (t > 1f)
                    t -= 1f;
                if (t < 1f / 6f)
                    return p + (q - p) * 6f * t;
                if (t < 1f / 2f)
                    return q;
                if (t < 2f / 3f)
                    return p + (q - p) * (2f / 3f - t) * 6f;
                return p;
            }

            // Red, green and blue sample the hue at offsets +1/3, 0 and -1/3; hsl(0, 100%, 50%)
            // traces to (1, 0, 0).
            return new UiColor(Hue(p, q, h + 1f / 3f), Hue(p, q, h), Hue(p, q, h - 1f / 3f), a);
        }
        catch (FormatException)
        {
            return null;
        }
    }
}

/// <summary>
/// An axis-aligned rectangle in device-independent layout coordinates.
/// </summary>
public readonly record struct UiRect(float X, float Y, float Width, float Height)
{
    public static readonly UiRect Empty = new(0, 0, 0, 0);

    /// <summary>A rectangle comfortably beyond any real render target.</summary>
    public static readonly UiRect Infinite = new(-1e7f, -1e7f, 2e7f, 2e7f);

    public float Left => X;
    public float Top => Y;
    public float Right => X + Width;
    public float Bottom => Y + Height;

    public System.Numerics.Vector2 Position => new(X, Y);
    public System.Numerics.Vector2 Size => new(Width, Height);
    public System.Numerics.Vector2 Center => new(X + Width * 0.5f, Y + Height * 0.5f);

    /// <summary>
    /// Negative sizes count as empty, not just zero.
    /// </summary>
    public bool IsEmpty => Width <= 0 || Height <= 0;

    /// <summary>
    /// Does not check edge order, so right &lt; left yields a negative width that IsEmpty reports
    /// as empty.
    /// </summary>
    public static UiRect FromEdges(float left, float top, float right, float bottom) =>
        new(left, top, right - left, bottom - top);

    /// <summary>
    /// Half-open test: the left and top edges are inside and the right and bottom edges are
    /// outside, so a 10-wide rect at X = 0 contains 0 but not 10.
    /// </summary>
    public bool Contains(System.Numerics.Vector2 p) =>
        p.X >= X && p.Y >= Y && p.X < Right && p.Y < Bottom;

    public UiRect Intersect(UiRect o)
    {
        var l = MathF.Max(Left, o.Left);
        var t = MathF.Max(Top, o.Top);
        var r = MathF.Min(Right, o.Right);
        var b = MathF.Min(Bottom, o.Bottom);
        // Disjoint inputs give a zero-size rect at the clamped corner, not Empty; (0,0,10,10) with
        // (20,0,5,5) gives (20,0,0,0).
        return r <= l || b <= t ? new UiRect(l, t, 0, 0) : FromEdges(l, t, r, b);
    }

    /// <summary>
    /// Uses strict comparisons, so rects that only share an edge do not overlap.
    /// </summary>
    public bool Overlaps(UiRect o) =>
        Left < o.Right && o.Left < Right && Top < o.Bottom && o.Top < Bottom;

    /// <summary>Returns this rect inset by the given edge insets (the content box of a padding box).</summary>
    public UiRect Shrink(Edges e) => FromEdges(Left + e.Left, Top + e.Top, Right - e.Right, Bottom - e.Bottom);

    /// <summary>Returns this rect expanded outward by <paramref name="amount"/> on every side.</summary>
    public UiRect Grow(float amount) => FromEdges(Left - amount, Top - amount, Right + amount, Bottom + amount);

    public UiRect Offset(float dx, float dy) => new(X + dx, Y + dy, Width, Height);
}

/// <summary>
/// Per-edge inset values used for padding and visible border widths.
/// </summary>
public readonly record struct Edges(float Left, float Top, float Right, float Bottom)
{
    public static readonly Edges Zero = new(0, 0, 0, 0);

    /// <summary>
    /// These sums are the width and height that Shrink removes with the same insets.
    /// </summary>
    public float Horizontal => Left + Right;
    public float Vertical => Top + Bottom;
}
