/*
 * Parses CSS calc(), min(), max() and clamp() text by recursive descent (function call, then sum,
 * then product, then term) into a tree of Value, Binary and Function nodes. Parse rejects text
 * that is too long or nested too deeply, then evaluates the tree once with a fixed context so bad
 * units fail early. Evaluating a node yields a percentage part, a pixel part and whether the
 * result is a bare number. Bind makes a copy that shares the tree and carries a resolve context
 * for EvaluateAt.
 */
using System.Globalization;

namespace Prism.UI;

/// <summary>
/// CSS math functions stored as an evaluable length expression.
/// </summary>
public sealed partial class CalcExpression : Prism.Layout.ILengthFunction
{
    /// <summary>
    /// Shared by an expression and every bound copy of it; Equals compares this field by reference.
    /// </summary>
    private readonly Node _root;
    private readonly string _text;
    /// <summary>
    /// Keeps its default value until Bind creates a copy; EvaluateAt always resolves units with
    /// this field.
    /// </summary>
    private readonly StyleResolveContext _bound;

    private CalcExpression(Node root, string text) { _root = root; _text = text; }

    // Result of binding a resolve context so later px conversion cannot
    // accidentally reuse the wrong context during expression composition/evaluation.
    private CalcExpression(CalcExpression unbound, in StyleResolveContext ctx)
    {
        _root = unbound._root;
        _text = unbound._text;
        _bound = ctx;
        IsBound = true;
    }

    /// <summary>Whether a resolve context was bound to the expression.</summary>
    public bool IsBound { get; }

    /// <summary>
    /// Both limits are checked in Parse before descent begins, and each '(' adds one level of
    /// parser recursion, so MaxNesting bounds the recursion depth.
    /// </summary>
    private const int MaxLength = 4096;
    private const int MaxNesting = 32;

    /// <summary>Binds the expression to a resolve context.</summary>
    public CalcExpression Bind(in StyleResolveContext ctx) => new(this, ctx);

    /// <summary>
    /// Evaluates to px for the given property extent (<see cref="Prism.Layout.ILengthFunction"/>):
    /// percentage terms resolve against <paramref name="reference"/>.
    /// </summary>
    public float EvaluateAt(float reference)
    {
        // A real reference folds percentages into px. For example, calc(50% + 10px) bound at scale
        // 2 with reference 300 gives 150 + 20 = 170. A failed evaluation yields 0.
        return _root.Evaluate(_bound, reference, out _, out float px, out _) ? px : 0f;
    }

    float Prism.Layout.ILengthFunction.Evaluate(float referenceLength) => EvaluateAt(referenceLength);

    /// <summary>
    /// Two separate Parse calls on the same text give different trees, so they compare unequal. The
    /// hash leaves out _bound, which stays consistent because equal objects share the root and
    /// IsBound.
    /// </summary>
    public override bool Equals(object? obj) =>
        obj is CalcExpression o && ReferenceEquals(o._root, _root)
        && o.IsBound == IsBound && o._bound == _bound;
    public override int GetHashCode() => HashCode.Combine(_root, IsBound);

    public static bool IsMath(ReadOnlySpan<char> s) =>
        s.StartsWith("calc(", StringComparison.OrdinalIgnoreCase) ||
        s.StartsWith("min(", StringComparison.OrdinalIgnoreCase) ||
        s.StartsWith("max(", StringComparison.OrdinalIgnoreCase) ||
        s.StartsWith("clamp(", StringComparison.OrdinalIgnoreCase);

    public static CalcExpression? Parse(string text)
    {
        text = text.Trim();
        if (text.Length > MaxLength || NestingDepth(text) > MaxNesting) return null;
        int i = 0;
        try
        {
            var root = ParseFunctionCall(text, ref i);
            SkipSpace(text, ref i);
            // Rejects trailing characters after the closing parenthesis, as in "calc(1px) x".
            if (root == null || i != text.Length) return null;
            // Validate the expression tree once with a neutral context so malformed
            // tokens are rejected at parse time rather than every layout frame.
            var probe = new StyleResolveContext(1f, 16f, 16f, 1920f, 1080f);
            // The fixed values (scale 1, 16px fonts, a 1920×1080 viewport, reference 1000) only
            // test that evaluation succeeds; the result is discarded.
            return root.Evaluate(probe, 1000f, out _, out _, out _)
                ? new CalcExpression(root, text)
                : null;
        }
        catch (FormatException) { return null; }
    }

    public bool TryEvaluate(in StyleResolveContext ctx, out float percent, out float pixels)
    {
        // A NaN reference keeps percentages out of the pixel sum. For example, calc(50% + 10px)
        // gives percent 50 and pixels 10 × scale.
        return _root.Evaluate(ctx, float.NaN, out percent, out pixels, out _);
    }

    public override string ToString() => _text;

    private static int NestingDepth(string s)
    {
        int depth = 0, maxDepth = 0;
        foreach (char c in s)
        {
            // Counts the deepest '(' whether or not the parentheses balance; the parser later
            // rejects unbalanced text.
            if (c == '(') maxDepth = Math.Max(maxDepth, ++depth);
            else if (c == ')') depth--;
        }
        return maxDepth;
    }

    private static void SkipSpace(string s, ref int pos)
    {
        while (pos < s.Length && char.IsWhiteSpace(s[pos])) pos++;
    }

    // Reads a function name and its comma-separated arguments, at least one.
    private static Node? ParseFunctionCall(string s, ref int pos)
    {
        SkipSpace(s, ref pos);
        int start = pos;
        while (pos < s.Length && (char.IsLetter(s[pos]) || s[pos] == '-')) pos++;
        string name = s[start..pos].ToLowerInvariant();
        // The name must be followed directly by '(', so "calc (1px)" fails. The number of
        // arguments is not checked at this point.
        if (!(name is "calc" or "min" or "max" or "clamp") || pos >= s.Length || s[pos] != '(')
            return null;
        pos++; // past '('
        var args = new List<Node>();
        while (true)
        {
            var arg = ParseSum(s, ref pos);
            if (arg == null) return null;
            args.Add(arg);
            SkipSpace(s, ref pos);
            if (pos < s.Length && s[pos] == ',') { pos++; continue; }
            break;
        }
        // A missing ')' after the last argument fails the whole call.
        if (pos < s.Length && s[pos] == ')') pos++;
        else return null;
        return new Function(name, args.ToArray());
    }

    // Sum := Product (('+' | '-') Product)*
    private static Node? ParseSum(string s, ref int pos)
    {
        var left = ParseProduct(s, ref pos);
        // Builds left-associative nodes, so "10px - 2px - 3px" evaluates as (10 - 2) - 3 = 5.
        while (left != null)
        {
            SkipSpace(s, ref pos);
            if (pos >= s.Length) break;
            char op = s[pos];
            if (op != '+' && op != '-') break;
            pos++;
            var right = ParseProduct(s, ref pos);
            if (right == null) return null;
            left = new Binary(op, left, right);
        }
        return left;
    }

    // Product := Term (('*' | '/') Term)*
    private static Node? ParseProduct(string s, ref int pos)
    {
        var left = ParseTerm(s, ref pos);
        while (left != null)
        {
            SkipSpace(s, ref pos);
            if (pos >= s.Length) break;
            char op = s[pos];
            if (op != '*' && op != '/') break;
            pos++;
            var right = ParseTerm(s, ref pos);
            if (right == null) return null;
            left = new Binary(op, left, right);
        }
        return left;
    }

    // Term := Number Unit? | '(' Sum ')' | FunctionCall
    private static Node? ParseTerm(string s, ref int pos)
    {
        SkipSpace(s, ref pos);
        if (pos >= s.Length) return null;
        // A bracketed group returns its inner node directly and adds no node of its own.
        if (s[pos] == '(') {
            pos++;
            var inner = ParseSum(s, ref pos);
            SkipSpace(s, ref pos);
            if (inner == null || pos >= s.Length || s[pos] != ')') return null;
            pos++;
            return inner;
        }
        if (char.IsLetter(s[pos])) return ParseFunctionCall(s, ref pos);
        int start = pos;
        // A leading sign belongs to the number, so "-5px" is read as a single term.
        if (s[pos] == '+' || s[pos] == '-') pos++;
        while (pos < s.Length && (char.IsDigit(s[pos]) || s[pos] == '.')) pos++;
        // An 'e' counts as an exponent only when a digit or '-' follows it. So "2e3px" reads as
        // 2000px, while "1em" keeps 'em' as its unit.
        if (pos < s.Length && (s[pos] == 'E' || s[pos] == 'e') && pos + 1 < s.Length && (char.IsDigit(s[pos + 1]) || s[pos + 1] == '-'))
            for (pos += 2; pos < s.Length && char.IsDigit(s[pos]); pos++);
        // Text with no digits, such as a lone "." or an empty span, fails here.
        if (!float.TryParse(s.AsSpan(start, pos - start), NumberStyles.Float, CultureInfo.InvariantCulture, out float value))
            return null;
        int unitStart = pos;
        while (pos < s.Length && (char.IsLetter(s[pos]) || s[pos] == '%')) pos++;
        string unit = s[unitStart..pos].ToLowerInvariant();
        // An empty unit marks a bare number. Any other unit outside the list makes parsing fail.
        return unit is "%" or "px" or "pt" or "em" or "vw" or "vh" or "rem" or "vmin" or "vmax" or "" ? new Value(value, unit) : null;
    }

    private abstract class Node
    {
        public abstract bool Evaluate(in StyleResolveContext ctx, float reference, out float percent, out float pixels, out bool isNumber);
    }

    private sealed class Value(float value, string unit) : Node
    {
        public override bool Evaluate(in StyleResolveContext ctx, float reference, out float percent, out float pixels, out bool isNumber)
        {
            percent = pixels = 0; isNumber = false;
            switch (unit)
            {
                // The isNumber flag lets Binary tell scalars apart from lengths when it multiplies
                // or divides.
                case "": pixels = value; isNumber = true; return true;
                case "%":
                    // Under TryEvaluate the percentage stays separate; otherwise 25% of 400 gives
                    // 100px.
                    if (float.IsNaN(reference)) percent = value;
                    else pixels = value * reference * 0.01f;
                    return true;
                case "px": pixels = value * ctx.Scale; return true;
                // One point is 4/3 px.
                case "pt": pixels = value * (4f / 3f) * ctx.Scale; return true;
                case "em": pixels = value * ctx.FontSize; return true;
                case "rem": pixels = value * ctx.RootFontSize; return true;
                case "vw": pixels = value * ctx.ViewportWidth * 0.01f; return true;
                case "vh": pixels = value * ctx.ViewportHeight * 0.01f; return true;
                case "vmin": pixels = value * MathF.Min(ctx.ViewportWidth, ctx.ViewportHeight) * 0.01f; return true;
                case "vmax": pixels = value * MathF.Max(ctx.ViewportWidth, ctx.ViewportHeight) * 0.01f; return true;
                default: return false;
            }
        }
    }

    private sealed class Binary(char op, Node left, Node right) : Node
    {
        public override bool Evaluate(in StyleResolveContext ctx, float reference, out float percent, out float pixels, out bool isNumber)
        {
            percent = pixels = 0; isNumber = false;
            // If either operand fails, the whole node fails.
            if (!left.Evaluate(ctx, reference, out float lp, out float lv, out bool ln) ||
                !right.Evaluate(ctx, reference, out float rp, out float rv, out bool rn)) return false;
            switch (op)
            {
                case '+':
                case '-':
                    float sign = op == '+' ? 1 : -1;
                    // The result is a bare number only when both sides are, so "1 + 2px" counts as
                    // a length.
                    percent = lp + sign * rp; pixels = lv + sign * rv; isNumber = ln && rn;
                    return true;
                case '*':
                    // One side must be a bare number, so 2 * 10px gives 20px, while 10px * 10px
                    // fails.
                    if (ln) { percent = rp * lv; pixels = rv * lv; isNumber = rn; return true; }
                    if (rn) { percent = lp * rv; pixels = lv * rv; return true; }
                    return false;
                case '/':
                    // The divisor must be a bare nonzero number; "10px / 0" and "10px / 2px" both
                    // fail.
                    if (!rn || rv == 0) return false;
                    percent = lp / rv; pixels = lv / rv; isNumber = ln;
                    return true;
                default: return false;
            }
        }
    }

    private sealed partial class Function(string name, Node[] args) : Node;
}
