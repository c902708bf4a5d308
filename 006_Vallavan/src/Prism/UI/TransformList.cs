/*
 * Parses CSS transform function lists into ordered TransformOp sequences, resolves their translate
 * lengths against a style context, interpolates two lists op by op and composes a list into a 2D
 * matrix for a given box size. StyleList holds a comma-separated multi-layer value as either
 * strings or floats, read back by cyclic index. StyleParsing supplies the quote- and bracket-aware
 * splitting that both parsers rely on. A typical path is Parse, then Resolve with the current
 * context, then ToMatrix with the element's size.
 */
using System.Numerics;

namespace Prism.UI;

/// <summary>
/// A parsed CSS <c>transform</c> list. Immutable ops, applied in order.
/// </summary>
public sealed class TransformList
{
    /// <summary>The identity transform (<c>transform:none</c>).</summary>
    public static readonly TransformList None = new([]);

    /// <summary>
    /// The given list is stored by reference, so callers must not mutate it afterwards.
    /// </summary>
    public TransformList(IReadOnlyList<TransformOp> ops) => Ops = ops;

    /// <summary>The ordered ops, first applied first.</summary>
    public IReadOnlyList<TransformOp> Ops { get; }

    /// <summary>
    /// Single-entry cache: holds the last context that needed resolving and its result; a call with
    /// a different context replaces it.
    /// </summary>
    private (StyleResolveContext Ctx, TransformList Value)? _resolved;
    public TransformList Resolve(in StyleResolveContext ctx)
    {
        // Scans first so a list whose translates need no conversion returns itself without
        // allocating or touching the cache.
        bool needs = false;
        foreach (var op in Ops)
            if (op.Kind == TransformOpKind.Translate
                && (NeedsResolve(op.X, ctx.Scale) || NeedsResolve(op.Y, ctx.Scale))) { needs = true; break; }
        if (!needs) return this;
        if (_resolved is { } cached && cached.Ctx == ctx) return cached.Value;
        var ops = new TransformOp[Ops.Count];
        for (int i = 0; i < ops.Length; i++)
        {
            var op = Ops[i];
            ops[i] = op.Kind == TransformOpKind.Translate
                ? op with { X = ResolveLength(op.X, ctx), Y = ResolveLength(op.Y, ctx) }
                : op;
        }
        var resolved = new TransformList(ops);
        _resolved = (ctx, resolved);
        return resolved;
    }

    /// <summary>
    /// Percentages stay unresolved because ToMatrix resolves them against the box size. Pixels only
    /// change when the scale isn't 1 and the value is nonzero, so 0px at scale 2 is left alone;
    /// every other unit is resolved.
    /// </summary>
    private static bool NeedsResolve(Length l, float scale) => l.Unit switch
    {
        LengthUnit.Undefined or LengthUnit.Auto or LengthUnit.Percentage => false,
        LengthUnit.Pixels => scale != 1f && l.Value != 0f,
        _ => true,
    };

    private static Length ResolveLength(Length l, in StyleResolveContext ctx) => l.Resolve(ctx);

    /// <summary>
    /// The matrix equivalent to this list.
    /// </summary>
    public Matrix3x2 ToMatrix(Vector2 size)
    {
        var m = Matrix3x2.Identity;
        // Walks from last to first and right-multiplies, so the product is S[n-1]*...*S[0]. With
        // System.Numerics row vectors, the last op in the list acts on a point first and the first
        // op acts last.
        for (int i = Ops.Count - 1; i >= 0; i--)
        {
            var op = Ops[i];
            Matrix3x2 step = op.Kind switch
            {
                TransformOpKind.Translate => Matrix3x2.CreateTranslation(op.X.GetPixels(size.X, 16, 16), op.Y.GetPixels(size.Y, 16, 16)),
                TransformOpKind.Scale => Matrix3x2.CreateScale(op.ScaleX, op.ScaleY),
                TransformOpKind.Rotate => Matrix3x2.CreateRotation(op.Angle * MathF.PI / 180f),
                TransformOpKind.Skew => Matrix3x2.CreateSkew(op.X.Value * MathF.PI / 180f, op.Y.Value * MathF.PI / 180f),
                _ => Matrix3x2.Identity,
            };
            m *= step;
        }
        return m;
    }

    /// <summary>
    /// Lists lerp op-wise when their shapes match (e.g. keyframed
    /// <c>rotate:0deg -> 180deg</c>); mismatched shapes step at 50%.
    /// </summary>
    public static TransformList Lerp(TransformList a, TransformList b, float t)
    {
        a ??= None; b ??= None;
        // The shorter list is padded with identity ops of the other list's kind. Example:
        // [rotate(0)] to [rotate(180), scale(2)] at t=0.5 gives rotate(90) and scale(1.5).
        int n = Math.Max(a.Ops.Count, b.Ops.Count);
        var ops = new TransformOp[n];
        for (int i = 0; i < n; i++)
        {
            TransformOp? x = i < a.Ops.Count ? a.Ops[i] : null;
            TransformOp? y = i < b.Ops.Count ? b.Ops[i] : null;
            // A kind mismatch at any index abandons interpolation and returns one whole input
            // list; t=0.5 already yields b.
            if (x is { } xo && y is { } yo && xo.Kind != yo.Kind) return t < 0.5f ? a : b;
            var fromO = x ?? Identity(y!.Value.Kind);
            var toO = y ?? Identity(x!.Value.Kind);
            // Every field is lerped linearly, including ones the kind ignores; those keep their
            // identity values because both ends share them.
            ops[i] = new TransformOp(fromO.Kind, Length.Lerp(fromO.X, toO.X, t), Length.Lerp(fromO.Y, toO.Y, t),
                fromO.Angle + (toO.Angle - fromO.Angle) * t, fromO.ScaleX + (toO.ScaleX - fromO.ScaleX) * t,
                fromO.ScaleY + (toO.ScaleY - fromO.ScaleY) * t);
        }
        return new TransformList(ops);
    }

    /// <summary>
    /// Zero offsets and zero angle with unit scale leave every kind unchanged, which makes this
    /// usable as padding in Lerp.
    /// </summary>
    private static TransformOp Identity(TransformOpKind kind) => new(kind, Length.Zero, Length.Zero, 0, 1, 1);

    // ---- CSS parsing: translate/rotate/scale/skew function lists ----

    /// <summary>Parses a CSS transform list. Null when any function is malformed or unknown.</summary>
    public static TransformList? Parse(string value)
    {
        value = value.Trim();
        // "none" in any letter case returns the shared None instance.
        if (value.Equals("none", StringComparison.OrdinalIgnoreCase)) return None;
        var ops = new List<TransformOp>();
        var p = new Parse(value);
        while (true)
        {
            p = p.SkipWhitespaceAndNewlines();
            if (p.IsEnd) break;
            // The function name is the text before the opening parenthesis, lowercased; a missing
            // argument group fails the whole list.
            string name = p.ReadUntilOrEnd("(").Trim().ToLowerInvariant();
            string? inner = p.ReadInnerBrackets('(', ')');
            if (inner is null) return null;
            // Splitting on both commas and spaces makes "translate(10px 20px)" and
            // "translate(10px, 20px)" parse the same.
            var args = StyleParsing.SplitTopLevel(inner, ',', ' ');
            // Missing or unparsable numbers fall back to the default instead of throwing.
            float Num(int i, float def) => i < args.Count && float.TryParse(args[i], System.Globalization.NumberStyles.Float,
                System.Globalization.CultureInfo.InvariantCulture, out var f) ? f : def;
            // Converts angle units to degrees: "0.25turn" gives 90, "1rad" gives about 57.3, and a
            // bare number is taken as degrees. Bad text makes float.Parse throw FormatException,
            // which rejects the list below.
            float Deg(int i)
            {
                if (i >= args.Count) return 0f;
                string d = args[i].Trim().ToLowerInvariant();
                if (d.EndsWith("deg")) return float.Parse(d[..^3], System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture);
                if (d.EndsWith("rad")) return float.Parse(d[..^3], System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture) * 180f / MathF.PI;
                if (d.EndsWith("turn")) return float.Parse(d[..^4], System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture) * 360f;
                return float.Parse(d, System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture);
            }
            // A missing or unparsable length becomes zero rather than failing the parse.
            Length Len(int i) => i < args.Count ? Length.Parse(args[i]) ?? Length.Zero : Length.Zero;
            // Only FormatException is caught, so a malformed angle yields null, like an unknown
            // function.
            try
            {
                switch (name)
                {
                    // A single-argument translate leaves Y at zero.
                    case "translate": ops.Add(new(TransformOpKind.Translate, Len(0), args.Count > 1 ? Len(1) : Length.Zero, 0, 1, 1)); break;
                    case "translatex": ops.Add(new(TransformOpKind.Translate, Len(0), Length.Zero, 0, 1, 1)); break;
                    case "translatey": ops.Add(new(TransformOpKind.Translate, Length.Zero, Len(0), 0, 1, 1)); break;
                    // Any third (Z) argument is ignored.
                    case "translate3d": ops.Add(new(TransformOpKind.Translate, Len(0), Len(1), 0, 1, 1)); break;
                    // With one argument, the second index falls back to 0, so scale(2) scales both
                    // axes by 2.
                    case "scale": ops.Add(new(TransformOpKind.Scale, Length.Zero, Length.Zero, 0, Num(0, 1), Num(args.Count > 1 ? 1 : 0, 1))); break;
                    case "scalex": ops.Add(new(TransformOpKind.Scale, Length.Zero, Length.Zero, 0, Num(0, 1), 1)); break;
                    case "scaley": ops.Add(new(TransformOpKind.Scale, Length.Zero, Length.Zero, 0, 1, Num(0, 1))); break;
                    case "rotate" or "rotatez": ops.Add(new(TransformOpKind.Rotate, Length.Zero, Length.Zero, Deg(0), 1, 1)); break;
                    // Degrees are wrapped in Px lengths only as carriers; ToMatrix reads their
                    // Value.
                    case "skew": ops.Add(new(TransformOpKind.Skew, Length.Px(Deg(0)), Length.Px(args.Count > 1 ? Deg(1) : 0), 0, 1, 1)); break;
                    case "skewx": ops.Add(new(TransformOpKind.Skew, Length.Px(Deg(0)), Length.Zero, 0, 1, 1)); break;
                    case "skewy": ops.Add(new(TransformOpKind.Skew, Length.Zero, Length.Px(Deg(0)), 0, 1, 1)); break;
                    // An unknown function name rejects the entire list.
                    default: return null;
                }
            }
            catch (FormatException) { return null; }
        }
        return new TransformList(ops);
    }
}

/// <summary>
/// A multi-layer style value (one layer per comma), held as strings or numbers.
/// Layers are looked up cyclically by index.
/// </summary>
public sealed class StyleList
{
    /// <summary>
    /// The factories set exactly one of the two arrays and leave the other null.
    /// </summary>
    private StyleList(string[] strings, float[] numbers) { Strings = strings; Numbers = numbers; }

    /// <summary>Layers in list order.</summary>
    public string[]? Strings { get; }
    public float[]? Numbers { get; }
    /// <summary>
    /// Count is 0 when neither array is set.
    /// </summary>
    public int Count => Strings?.Length ?? Numbers?.Length ?? 0;
    public static StyleList Of(params string[] strings) => new(strings, null);
    public static StyleList Of(params float[] numbers) => new(null, numbers);
    /// <summary>
    /// Layers repeat cyclically: with two layers, index 3 reads a[1]. An empty or absent array
    /// returns the fallback.
    /// </summary>
    public string String(int i, string fallback) => Strings is { Length: > 0 } a ? a[i % a.Length] : fallback;
    public float Number(int i, float fallback) => Numbers is { Length: > 0 } a ? a[i % a.Length] : fallback;
    /// <summary>Splits top-level comma tokens of a multi-layer list; each token is parsed by the caller's function.</summary>
    internal static StyleList? ParseNumbers(string value, Func<string, float?> parse)
    {
        // Any token the callback rejects fails the whole list; empty tokens are dropped by the
        // splitter, so "1,,2" gives two layers.
        var tokens = StyleParsing.SplitTopLevel(value, ',');
        if (tokens.Count == 0) return null;
        var numbers = new float[tokens.Count];
        for (int i = 0; i < tokens.Count; i++)
            if (parse(tokens[i].Trim()) is { } n) numbers[i] = n; else return null;
        return Of(numbers);
    }

    internal static StyleList? ParseStrings(string value)
    {
        var tokens = StyleParsing.SplitTopLevel(value, ',');
        if (tokens.Count == 0) return null;
        var strings = new string[tokens.Count];
        for (int i = 0; i < tokens.Count; i++) strings[i] = StyleParsing.Unquote(tokens[i]);
        return Of(strings);
    }

    /// <summary>
    /// Numbers are printed with invariant culture so the output stays parseable regardless of
    /// locale.
    /// </summary>
    public override string ToString() => Strings is null
        ? string.Join(", ", (Numbers ?? []).Select(n => n.ToString(System.Globalization.CultureInfo.InvariantCulture)))
        : string.Join(", ", Strings);
}

/// <summary>CSS-ish value tokenizer: commas/spaces, quotes and nested parens bind.</summary>
internal static class StyleParsing
{
    /// <summary>
    /// Quotes suppress separators until the same quote character closes; parentheses and brackets
    /// share one depth counter. Empty pieces are dropped. Example: "a, b(c,d), 'e,f'" gives "a",
    /// "b(c,d)" and "'e,f'".
    /// </summary>
    public static List<string> SplitTopLevel(string text, params char[] separators)
    {
        var parts = new List<string>();
        int depth = 0, start = 0;
        char quote = '\0';
        for (int i = 0; i <= text.Length; i++)
        {
            char c = i < text.Length ? text[i] : separators[0]; // sentinel flush
            if (quote != '\0') { if (c == quote) quote = '\0'; continue; }
            if (c == '"' || c == '\'') { quote = c; continue; }
            if (c is '(' or '[') { depth++; continue; }
            if (c is ')' or ']') { depth--; continue; }
            // The extra iteration at i == text.Length flushes the final piece even when the
            // sentinel character isn't a separator.
            if (depth == 0 && (i == text.Length || (Array.IndexOf(separators, c) >= 0)))
            {
                var piece = text[start..i].Trim();
                if (piece.Length > 0) parts.Add(piece);
                start = i + 1;
            }
        }
        return parts;
    }

    /// <summary>Splits on top-level whitespace and <paramref name="delimiter"/>, keeping the delimiter as its own token.</summary>
    public static List<string> SplitTopLevelKeeping(string text, char delimiter)
    {
        // Example with '/': "a b/c" gives "a", "b", "/" and "c".
        var parts = new List<string>();
        int depth = 0, start = 0;
        void Flush(int end) { var piece = text[start..end].Trim(); if (piece.Length > 0) parts.Add(piece); }
        char quote = '\0';
        for (int i = 0; i < text.Length; i++)
        {
            char c = text[i];
            if (quote != '\0') { if (c == quote) quote = '\0'; continue; }
            if (c == '"' || c == '\'') { quote = c; continue; }
            if (c is '(' or '[') { depth++; continue; }
            if (c is ')' or ']') { depth--; continue; }
            if (depth == 0 && char.IsWhiteSpace(c)) { Flush(i); start = i + 1; continue; }
            if (depth == 0 && c == delimiter) { Flush(i); parts.Add(delimiter.ToString()); start = i + 1; }
        }
        // The loop never runs past the end, so the trailing piece must be flushed here.
        Flush(text.Length);
        return parts;
    }

    public static string Unquote(string s)
    {
        s = s.Trim();
        // Strips one enclosing pair only when both ends use the same quote; escape sequences
        // inside are left as they are.
        return s.Length >= 2 && ((s[0] == '"' && s[^1] == '"') || (s[0] == '\'' && s[^1] == '\'')) ? s[1..^1] : s;
    }
}
