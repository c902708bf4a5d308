/*
 * Parses CSS media query text into a list of queries, where the comma means OR. Each query has a
 * negation flag, a media-type flag and feature predicates over the window width and height. Parse
 * splits the text on commas and tokenizes each query, keeping parenthesized features whole.
 * ParseFeature then compiles each feature into a closure. Any unsupported construct makes the
 * whole text return null. Matches succeeds if any query matches, and And nests two parsed lists as
 * one feature of a new query.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using Prism.UI;

namespace Prism.UI;

/// <summary>A parsed CSS media query — a comma list of queries, each one media type plus and-joined features against the application window size.</summary>
public sealed class MediaQuery
{
    /// <summary>
    /// Queries are OR'ed together in Matches.
    /// </summary>
    private readonly List<Query> _queries;

    private MediaQuery(List<Query> queries, string text)
    {
        _queries = queries;
        Text = text;
    }

    /// <summary>Original query text.</summary>
    public string Text { get; }

    /// <summary>Whether the query list matches an application of the given size.</summary>
    public bool Matches(float width, float height)
    {
        foreach (Query query in _queries)
        {
            // A media type that does not match (print, speech) skips the feature checks, leaving
            // matches false.
            bool matches = query.TypeMatches;
            if (matches)
            {
                foreach (Func<float, float, bool> feature in query.Features)
                {
                    if (!feature(width, height))
                    {
                        matches = false;
                        break;
                    }
                }
            }
            // Not inverts the whole query's result. For "not print", TypeMatches is false and Not
            // is true, so the query matches.
            if (matches != query.Not)
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>Conjunction of two queries (a stylesheet @media nested in another).</summary>
    public static MediaQuery And(MediaQuery a, MediaQuery b)
    {
        // A null query stands for no condition, so the other one applies on its own.
        if (a is null)
        {
            return b;
        }
        if (b is null)
        {
            return a;
        }
        Query combined = new();
        // The combined query keeps its defaults (type matches, not negated), and its single
        // feature requires both full query lists to match.
        combined.Features.Add((w, h) => a.Matches(w, h) && b.Matches(w, h));
        return new MediaQuery([combined], $"{a.Text} and {b.Text}");
    }

    /// <summary>Parses a media query; returns null for a query whose syntax can't be evaluated, so a stylesheet leaves its rules in place.</summary>
    public static MediaQuery Parse(string text)
    {
        text = text.Trim();
        List<Query> queries = [];
        foreach (string single in StyleParsing.SplitTopLevel(text, ','))
        {
            // A comma segment with no tokens stays a query with no features, which matches any
            // size.
            Query query = new();
            List<string> tokens = Tokenize(single);
            int i = 0;
            // Only one of "not" or "only" is taken at the front. "only" has no effect beyond being
            // skipped.
            if (i < tokens.Count && tokens[i].Equals("not", StringComparison.OrdinalIgnoreCase))
            {
                query.Not = true;
                i++;
            }
            else if (i < tokens.Count && tokens[i].Equals("only", StringComparison.OrdinalIgnoreCase))
            {
                i++;
            }
            if (i < tokens.Count && !tokens[i].StartsWith('('))
            {
                // Only all and screen match the application. print and speech parse but never
                // match, so such a query matches only when negated.
                query.TypeMatches = tokens[i].ToLowerInvariant() is "all" or "screen";
                // Any other media type rejects the whole text.
                if (tokens[i].ToLowerInvariant() is not ("all" or "screen" or "print" or "speech"))
                {
                    return null;
                }
                i++;
                // After a media type, the next token must be "and" or the query must end.
                if (i < tokens.Count && !tokens[i].Equals("and", StringComparison.OrdinalIgnoreCase))
                {
                    return null;
                }
                if (i < tokens.Count)
                {
                    i++; // skip "and" before the first feature
                }
            }
            // From here, "and" tokens are skipped, and every other token must be a parenthesized
            // feature that ParseFeature accepts.
            while (i < tokens.Count)
            {
                string token = tokens[i];
                if (!token.Equals("and", StringComparison.OrdinalIgnoreCase))
                {
                    if (!token.StartsWith('(') || !token.EndsWith(')') || ParseFeature(token[1..^1]) is not Func<float, float, bool> feature)
                    {
                        return null;
                    }
                    query.Features.Add(feature);
                }
                i++;
            }
            queries.Add(query);
        }
        // No queries at all gives null.
        return queries.Count == 0 ? null : new MediaQuery(queries, text);
    }

    /// <summary>
    /// Splits on whitespace, except that a '(' opens a group that is read until its parentheses
    /// balance.
    /// </summary>
    private static List<string> Tokenize(string s)
    {
        List<string> tokens = [];
        int i = 0;
        while (i < s.Length)
        {
            if (char.IsWhiteSpace(s[i]))
            {
                i++;
                continue;
            }
            int start = i;
            if (s[i] == '(')
            {
                // A feature with a ratio `(min-aspect-ratio: 16 / 9)` spans whitespace; keep it whole.
                int depth = 0;
                while (i < s.Length)
                {
                    if (s[i] == '(')
                    {
                        depth++;
                    }
                    else if (s[i] == ')' && --depth == 0)
                    {
                        i++;
                        break;
                    }
                    i++;
                }
            }
            else
            {
                // A word also stops at '(' so "and(width > 1px)" yields "and" and the group.
                while (i < s.Length && !char.IsWhiteSpace(s[i]) && s[i] != '(')
                {
                    i++;
                }
            }
            // An unclosed group runs to the end of the string. Parse then rejects it because it
            // does not end with ')'.
            tokens.Add(s[start..i]);
        }
        return tokens;
    }

    /// <summary>One feature: `width|height|aspect-ratio` with `min-`/`max-` prefix and `:` value, or CSS4 ranges `150px <= width <= 300px` / `width > 150px` (one or two comparisons, strict or inclusive).</summary>
    private static Func<float, float, bool> ParseFeature(string f)
    {
        f = f.Trim();
        int colon = f.IndexOf(':');
        if (colon > 0)
        {
            // Colon form: name and value are lower-cased and trimmed, so "(MIN-WIDTH: 40EM)" is
            // accepted.
            string name = f[..colon].Trim().ToLowerInvariant(), value = f[(colon + 1)..].Trim().ToLowerInvariant();
            string prefix = name.StartsWith("min-", StringComparison.Ordinal) ? "min" : name.StartsWith("max-", StringComparison.Ordinal) ? "max" : "";
            string feature = prefix.Length > 0 ? name[4..] : name;
            if (feature == "orientation")
            {
                // Landscape needs width strictly greater than height, so a square window counts as
                // portrait.
                return value switch { "landscape" => (w, h) => w > h, "portrait" => (w, h) => h >= w, _ => null };
            }
            // An unknown feature name or an unparsable value rejects the feature.
            Func<float, float, float> measure = Measure(feature);
            if (measure is null || Value(feature, value) is not float v)
            {
                return null;
            }
            // Small tolerance against float noise on EM-multiplied widths.
            return prefix switch
            {
                "min" => (w, h) => measure(w, h) >= v - 0.001F,
                "max" => (w, h) => measure(w, h) <= v + 0.001F,
                _ => (w, h) => MathF.Abs(measure(w, h) - v) < 0.01F,
            };
        }
        List<string> parts = SplitRange(f);
        if (parts is null)
        {
            return null;
        }
        // Three parts mean one comparison, with the feature on the left ("width > 150px") or the
        // right ("150px < width").
        if (parts.Count == 3)
        {
            string a = parts[0], op = parts[1], b = parts[2];
            if (Measure(a.ToLowerInvariant()) is { } leftMeasure && Value(a.ToLowerInvariant(), b) is float vr)
            {
                return (w, h) => Compare(leftMeasure(w, h), op, vr);
            }
            if (Measure(b.ToLowerInvariant()) is { } rightMeasure && Value(b.ToLowerInvariant(), a) is float vl)
            {
                return (w, h) => Compare(vl, op, rightMeasure(w, h));
            }
            return null;
        }
        // Five parts need the feature in the middle, as in "150px <= width <= 300px". Each
        // operator is applied left to right, giving lo 150 and hi 300.
        if (parts.Count == 5 && Measure(parts[2].ToLowerInvariant()) is { } mid
            && Value(parts[2].ToLowerInvariant(), parts[0]) is float lo && Value(parts[2].ToLowerInvariant(), parts[4]) is float hi)
        {
            string op1 = parts[1], op2 = parts[3];
            return (w, h) => Compare(lo, op1, mid(w, h)) && Compare(mid(w, h), op2, hi);
        }
        return null;
    }

    /// <summary>Splits a comparison chain into value/operator/value tokens.</summary>
    private static List<string> SplitRange(string f)
    {
        List<string> parts = [];
        int start = 0;
        // Every '<', '=' or '>' starts an operator, and a following '=' joins it to make a
        // two-character operator.
        for (int i = 0; i < f.Length; i++)
        {
            char c = f[i];
            if (c is '<' or '=' or '>')
            {
                parts.Add(f[start..i].Trim());
                int length = i + 1 < f.Length && f[i + 1] == '=' ? 2 : 1;
                parts.Add(f[i..(i + length)]);
                i += length - 1;
                start = i + 1;
            }
        }
        parts.Add(f[start..].Trim());
        // Accepts only 3 or 5 non-empty parts. "width >" ends in an empty part and returns null.
        return parts.Count is 3 or 5 && parts.TrueForAll(p => p.Length > 0) ? parts : null;
    }

    /// <summary>
    /// Inclusive operators get 0.001 of slack, strict ones get none, and "=" allows 0.01. Any other
    /// operator string never matches.
    /// </summary>
    private static bool Compare(float a, string op, float b) => op switch
    {
        "<" => a < b,
        "<=" => a <= b + 0.001F,
        ">" => a > b,
        ">=" => a >= b - 0.001F,
        "=" => MathF.Abs(a - b) < 0.01F,
        _ => false,
    };

    /// <summary>The measured application dimension a feature compares against.</summary>
    private static Func<float, float, float> Measure(string feature) => feature switch
    {
        "width" or "device-width" => (w, h) => w,
        "height" or "device-height" => (_, h) => h,
        "aspect-ratio" or "device-aspect-ratio" => (w, h) => h > 0 ? w / h : 0,
        _ => null,
    };

    /// <summary>A feature value: a length (EM-quantized to 16px, like @media min-width) or an aspect ratio.</summary>
    private static float? Value(string feature, string value)
    {
        // Aspect ratios accept "16/9", "16 / 9" or one number. A ratio needs a positive
        // denominator, so "16/9" gives about 1.778.
        value = value.Trim().ToLowerInvariant();
        if (feature.EndsWith("aspect-ratio", StringComparison.Ordinal))
        {
            // 16/9 or 16 / 9
            int slash = value.IndexOf('/');
            if (slash > 0)
            {
                return float.TryParse(value[..slash], NumberStyles.Float, CultureInfo.InvariantCulture, out float num) && float.TryParse(value[(slash + 1)..], NumberStyles.Float, CultureInfo.InvariantCulture, out float den) && den > 0 ? num / den : null;
            }
            return float.TryParse(value, NumberStyles.Float, CultureInfo.InvariantCulture, out float ratio) ? ratio : null;
        }
        // Lengths are parsed by Length.Parse. Only px, em and rem are kept, and any other unit
        // rejects the feature.
        if (Length.Parse(value) is not Length len)
        {
            return null;
        }
        // em and rem use a fixed 16px regardless of fonts, so "2em" compares as 32.
        return len.Unit switch
        {
            LengthUnit.Pixels => len.Value,
            LengthUnit.Em or LengthUnit.RootEm => len.Value * 16,
            _ => null,
        };
    }

    /// <summary>The original query text.</summary>
    public override string ToString() => Text;

    private sealed class Query
    {
        public bool Not;
        /// <summary>
        /// Defaults to true, so a query with no media type is decided by its features alone.
        /// </summary>
        public bool TypeMatches = true;
        public readonly List<Func<float, float, bool>> Features = [];
    }
}
