namespace Prism.UI;

public sealed partial class CalcExpression
{
    // calc(a) is its single argument; min(), max() and clamp(min, value, max) compare their
    // arguments. Two terms compare only once they are in one unit: pixels, or the same
    // percentage with pixels beside it, so unresolved percentages (a NaN reference) that differ
    // leave the expression unevaluable.
    private sealed partial class Function
    {
        public override bool Evaluate(in StyleResolveContext ctx, float reference, out float percent, out float pixels, out bool isNumber)
        {
            percent = pixels = 0; isNumber = false;
            if (name == "calc")
                return args.Length == 1 && args[0].Evaluate(ctx, reference, out percent, out pixels, out isNumber);
            if (name == "clamp")
            {
                if (args.Length != 3) return false;
                // clamp(a, b, c) = max(a, min(b, c))
                return Pick(ctx, reference, [args[1], args[2]], -1, out float bp, out float bv, out bool bn)
                    && Pick(ctx, reference, [args[0]], 1, out float ap, out float av, out bool an)
                    && Choose(ap, av, an, bp, bv, bn, 1, out percent, out pixels, out isNumber);
            }
            return (name == "min" || name == "max")
                && Pick(ctx, reference, args, name == "min" ? -1 : 1, out percent, out pixels, out isNumber);
        }

        // The smallest (sign -1) or largest (sign 1) of the nodes.
        private static bool Pick(in StyleResolveContext ctx, float reference, Node[] nodes, int sign, out float percent, out float pixels, out bool isNumber)
        {
            percent = pixels = 0; isNumber = false;
            for (int i = 0; i < nodes.Length; i++)
            {
                if (!nodes[i].Evaluate(ctx, reference, out float p, out float v, out bool n)) return false;
                if (i == 0) { percent = p; pixels = v; isNumber = n; continue; }
                if (!Choose(percent, pixels, isNumber, p, v, n, sign, out percent, out pixels, out isNumber)) return false;
            }
            return nodes.Length > 0;
        }

        private static bool Choose(float ap, float av, bool an, float bp, float bv, bool bn, int sign, out float percent, out float pixels, out bool isNumber)
        {
            percent = ap; pixels = av; isNumber = an;
            // A plain number and a length, or terms whose percentage parts differ, can't be ordered.
            if (an != bn || ap != bp) return false;
            if (sign * (bv - av) > 0) { pixels = bv; }
            return true;
        }
    }
}
