/*
 * Maps timing-function names to objects that turn animation progress t into eased progress. Get
 * trims the name and checks a case-insensitive cache. On a miss it resolves a keyword or parses
 * cubic-bezier(...) or steps(...), then caches the outcome; blank or unrecognised names yield
 * Ease. Bezier curves are solved numerically on every Evaluate call.
 */
namespace Prism.UI;
public abstract class Easing
{
    public static readonly Easing Linear = new LinearEasing();

    public static readonly Easing Ease = new CubicBezierEasing(0.25f, 0.1f, 0.25f, 1f);

    public static readonly Easing EaseIn = new CubicBezierEasing(0.42f, 0f, 1f, 1f);

    public static readonly Easing EaseOut = new CubicBezierEasing(0f, 0f, 0.58f, 1f);

    public static readonly Easing EaseInOut = new CubicBezierEasing(0.42f, 0f, 0.58f, 1f);
    /// <summary>
    /// Shared across callers of Get, and every read and write takes a lock on it.
    /// </summary>
    private static readonly Dictionary<string, Easing> s_cache = new(StringComparer.OrdinalIgnoreCase);
    public abstract float Evaluate(float t);

    public static Easing Get(string name)
    {
        if (string.IsNullOrWhiteSpace(name))
            return Ease;
        name = name.Trim();
        lock (s_cache)
            if (s_cache.TryGetValue(name, out Easing? cached))
                return cached;
        // All three bounce names share one curve whose y1 of 1.56 carries the value past 1 before
        // it settles. Unparsable names become Ease and are cached that way.
        Easing result = name.ToLowerInvariant() switch
        {
            "linear" => Linear,
            "ease" => Ease,
            "ease-in" => EaseIn,
            "ease-out" => EaseOut,
            "ease-in-out" => EaseInOut,
            "step-start" => new StepsEasing(1, start: true),
            "step-end" => new StepsEasing(1, start: false),
            "bounce-out" or "bounce-in" or "bounce-in-out" => new CubicBezierEasing(0.34f, 1.56f, 0.64f, 1f),
            _ => ParseFunction(name) ?? Ease,
        };
        // The lock is not held while the name is resolved, so two callers may build the same
        // entry; the later store wins.
        lock (s_cache)
            s_cache[name] = result;
        return result;
    }

    /// <summary>True when the spec string names or spells a supported easing.</summary>
    public static bool IsKnown(string name)
    {
        var n = name.Trim().ToLowerInvariant();
        return n is "linear" or "ease" or "ease-in" or "ease-out" or "ease-in-out"
                or "step-start" or "step-end" or "bounce-out" or "bounce-in" or "bounce-in-out"
            || ParseFunction(n) != null;
    }

    /// <summary>
    /// Requires a '(' and a trailing ')'. cubic-bezier needs exactly four invariant-culture floats.
    /// steps needs a positive count, and a second argument of start (any case) jumps at each step's
    /// start. Any other shape returns null.
    /// </summary>
    private static Easing? ParseFunction(string name)
    {
        int open = name.IndexOf('(');
        if (open < 0 || !name.EndsWith(')'))
            return null;
        string fn = name[..open].Trim().ToLowerInvariant();
        string[] a = name[(open + 1)..^1].Split(',', StringSplitOptions.TrimEntries);
        if (fn == "cubic-bezier" && a.Length == 4)
        {
            var v = new float[4];
            for (int i = 0; i < 4; i++)
                if (!float.TryParse(a[i], System.Globalization.NumberStyles.Float,
                        System.Globalization.CultureInfo.InvariantCulture, out v[i]))
                    return null;
            return new CubicBezierEasing(v[0], v[1], v[2], v[3]);
        }
        if (fn == "steps" && a.Length >= 1 && int.TryParse(a[0], out int steps) && steps > 0)
            return new StepsEasing(steps, start: a.Length > 1 && a[1].Equals("start", StringComparison.OrdinalIgnoreCase));
        return null;
    }

    private sealed class LinearEasing : Easing
    {
        public override float Evaluate(float t) => t;
    }

    private sealed class StepsEasing(int steps, bool start) : Easing
    {
        private readonly int _steps = steps;
        private readonly bool _start = start;
        /// <summary>
        /// Example with 4 steps at t = 0.3: end gives floor(1.2)/4 = 0.25, and start gives
        /// ceiling(1.2)/4 = 0.5.
        /// </summary>
        public override float Evaluate(float t) => Math.Clamp((_start ? MathF.Ceiling(t * _steps) : MathF.Floor(t * _steps)) / _steps, 0f, 1f);
    }

    private sealed class CubicBezierEasing(float x1, float y1, float x2, float y2) : Easing
    {
        private readonly float _x1 = x1, _y1 = y1, _x2 = x2, _y2 = y2;

        /// <summary>
        /// Gives one coordinate of a cubic curve running from 0 to 1 with control values p1 and p2.
        /// </summary>
        private static float Bezier(float s, float p1, float p2)
        {
            float o = 1 - s;
            return 3 * o * o * s * p1 + 3 * o * s * s * p2 + s * s * s;
        }

        private static float Derivative(float s, float p1, float p2)
        {
            float o = 1 - s;
            return 3 * o * o * p1 + 6 * o * s * (p2 - p1) + 3 * s * s * (1 - p2);
        }

        /// <summary>
        /// Finds the parameter s whose x equals t, then returns y at s. For EaseInOut at t = 0.5,
        /// x(0.5) is exactly 0.5, so the first Newton check returns y = 0.5.
        /// </summary>
        public override float Evaluate(float t)
        {
            if (t <= 0) return 0;
            if (t >= 1) return 1;
            float s = t;
            for (int i = 0; i < 8; i++)
            {
                float e = Bezier(s, _x1, _x2) - t;
                if (MathF.Abs(e) < 1e-5f) return Bezier(s, _y1, _y2);
                float d = Derivative(s, _x1, _x2);
                // Near-zero slope would make the Newton step huge, so the search gives up on
                // Newton here.
                if (MathF.Abs(d) < 1e-6f) break;
                s -= e / d;
            }
            // Bisection restarts from s = t and assumes x rises with s. It also runs when eight
            // Newton steps miss the tolerance.
            float lo = 0, hi = 1;
            s = t;
            for (int i = 0; i < 24; i++)
            {
                float x = Bezier(s, _x1, _x2);
                if (MathF.Abs(x - t) < 1e-5f) break;
                if (x < t) lo = s; else hi = s;
                s = (lo + hi) * 0.5f;
            }
            return Bezier(s, _y1, _y2);
        }
    }
}
