using System.Globalization;

namespace Prism.Layout;

/// <summary>Turns a number and its unit (lower or upper case, without the number) into points;
/// null for a unit it does not know, which fails the parse.</summary>
public delegate float? UnitResolver(float value, string unit);

/// <summary>How a grid line is given: not at all, by number, as a span, or by name.</summary>
public enum GridPlacementKind : byte { Auto, Line, Span, Named }

/// <summary>One of grid-row-start, grid-row-end, grid-column-start or grid-column-end.</summary>
public readonly record struct GridPlacement(GridPlacementKind Kind, int Value, string? Name)
{
    public static GridPlacement Auto => default;
    /// <summary>A line by number: from the start from 1, from the end from -1.</summary>
    public static GridPlacement Line(int line) => new(GridPlacementKind.Line, line, null);
    public static GridPlacement Span(int tracks) => new(GridPlacementKind.Span, tracks, null);
    /// <summary>The <paramref name="count"/>th line named <paramref name="name"/> (from the end when negative).</summary>
    public static GridPlacement Named(string name, int count) => new(GridPlacementKind.Named, count, name);
}

/// <summary>One end of a grid track's size.</summary>
internal enum BreadthKind : byte { Points, Percent, Fr, Auto, MinContent, MaxContent }

internal readonly record struct TrackBreadth(BreadthKind Kind, float Value)
{
    public bool IsIntrinsic => Kind is BreadthKind.Auto or BreadthKind.MinContent or BreadthKind.MaxContent;
    /// <summary>Points, or a percentage of a known size; NaN otherwise.</summary>
    public float Fixed(float reference) => Kind switch
    {
        BreadthKind.Points => Value,
        BreadthKind.Percent => Value * reference * 0.01f,
        _ => float.NaN,
    };
}

/// <summary>A grid track's size, as minmax(Min, Max).</summary>
public readonly struct TrackSizingFunction
{
    internal TrackSizingFunction(TrackBreadth min, TrackBreadth max)
    {
        Min = min;
        Max = max;
    }

    internal TrackBreadth Min { get; }
    internal TrackBreadth Max { get; }

    internal static readonly TrackSizingFunction Auto = new(new(BreadthKind.Auto, 0), new(BreadthKind.Auto, 0));
}

/// <summary>A run of tracks repeated <see cref="Count"/> times (0: auto-fill, -1: auto-fit), with the
/// line names before each track and after the last.</summary>
internal sealed record TrackRepeat(int Count, TrackSizingFunction[] Tracks, string[][] Names);

/// <summary>grid-template-columns or grid-template-rows: tracks, repeats and line names.</summary>
public sealed class TrackList
{
    public static readonly TrackList None = new([]);

    internal TrackList(TrackRepeat[] segments) => Segments = segments;

    internal TrackRepeat[] Segments { get; }
    internal bool IsNone => Segments.Length == 0;
}

/// <summary>Parses the grid properties' values.</summary>
public static class GridParser
{
    /// <summary>grid-template-columns / -rows: <c>none</c>, or line names, track sizes and repeat().</summary>
    public static bool TryParseTrackList(string text, out TrackList list, UnitResolver resolver)
    {
        list = TrackList.None;
        if (text.Trim().Equals("none", StringComparison.OrdinalIgnoreCase))
            return true;
        var s = new Scanner(text);
        var segments = new List<TrackRepeat>();
        var names = new List<string>();
        bool autoRepeat = false;
        while (true)
        {
            if (!s.TryLineNames(names))
                return false;
            if (s.End)
                break;
            if (s.TryWord("repeat("))
            {
                if (!TryRepeat(s, resolver, out TrackRepeat? repeat) || (repeat.Count <= 0 && autoRepeat))
                    return false;
                autoRepeat |= repeat.Count <= 0;
                // Names before the repeat join its first line's names.
                repeat.Names[0] = [.. names, .. repeat.Names[0]];
                names.Clear();
                segments.Add(repeat);
                continue;
            }
            if (!TryTrackSize(s, resolver, out TrackSizingFunction track))
                return false;
            segments.Add(new TrackRepeat(1, [track], [[.. names], []]));
            names.Clear();
        }
        if (segments.Count == 0)
            return false;
        // Names after the last track belong to the last line.
        string[][] last = segments[^1].Names;
        last[^1] = [.. last[^1], .. names];
        list = new TrackList([.. segments]);
        return true;
    }

    /// <summary>grid-auto-columns / -rows: one or more track sizes.</summary>
    public static bool TryParseTrackSizes(string text, out TrackSizingFunction[] sizes, UnitResolver resolver)
    {
        sizes = [];
        var s = new Scanner(text);
        var list = new List<TrackSizingFunction>();
        while (!s.End)
        {
            if (!TryTrackSize(s, resolver, out TrackSizingFunction track))
                return false;
            list.Add(track);
        }
        if (list.Count == 0)
            return false;
        sizes = [.. list];
        return true;
    }

    /// <summary>A grid line: <c>auto</c>, a line number, <c>span n</c>, or a name with an optional count.</summary>
    public static bool TryParsePlacement(string text, ref GridPlacement placement)
    {
        string[] words = text.Split((char[]?)null, StringSplitOptions.RemoveEmptyEntries);
        if (words.Length == 1 && words[0].Equals("auto", StringComparison.OrdinalIgnoreCase))
        {
            placement = GridPlacement.Auto;
            return true;
        }
        bool span = false;
        int? number = null;
        string? name = null;
        foreach (string w in words)
        {
            if (w.Equals("span", StringComparison.OrdinalIgnoreCase) && !span)
                span = true;
            else if (int.TryParse(w, NumberStyles.AllowLeadingSign, CultureInfo.InvariantCulture, out int n) && number == null && n != 0)
                number = n;
            else if (IsIdent(w) && name == null)
                name = w;
            else
                return false;
        }
        if (span)
        {
            // Only a positive number of tracks can be spanned; spans by name are not supported.
            if (number is not > 0 || name != null)
                return false;
            placement = GridPlacement.Span(number.Value);
        }
        else if (name != null)
            placement = GridPlacement.Named(name, number ?? 1);
        else if (number != null)
            placement = GridPlacement.Line(number.Value);
        else
            return false;
        return true;
    }

    /// <summary>grid-auto-flow: <c>row</c> or <c>column</c>, either with <c>dense</c>.</summary>
    public static bool TryParseAutoFlow(string text, ref GridAutoFlow flow)
    {
        string[] words = text.ToLowerInvariant().Split((char[]?)null, StringSplitOptions.RemoveEmptyEntries);
        bool dense = words.Contains("dense"), column = words.Contains("column"), row = words.Contains("row");
        int known = (dense ? 1 : 0) + (column ? 1 : 0) + (row ? 1 : 0);
        if (words.Length == 0 || known != words.Length || (row && column))
            return false;
        flow = column ? (dense ? GridAutoFlow.ColumnDense : GridAutoFlow.Column) : (dense ? GridAutoFlow.RowDense : GridAutoFlow.Row);
        return true;
    }

    private static bool IsIdent(string w) =>
        (char.IsLetter(w[0]) || w[0] is '-' or '_') && w.All(c => char.IsLetterOrDigit(c) || c is '-' or '_')
        && !w.Equals("auto", StringComparison.OrdinalIgnoreCase);

    // repeat( count | auto-fill | auto-fit , [names]? size ... [names]? ), after "repeat(".
    private static bool TryRepeat(Scanner s, UnitResolver resolver, [System.Diagnostics.CodeAnalysis.NotNullWhen(true)] out TrackRepeat? repeat)
    {
        repeat = null;
        string countWord = s.ReadUntil(',');
        int count;
        if (countWord.Equals("auto-fill", StringComparison.OrdinalIgnoreCase))
            count = 0;
        else if (countWord.Equals("auto-fit", StringComparison.OrdinalIgnoreCase))
            count = -1;
        else if (!int.TryParse(countWord, NumberStyles.None, CultureInfo.InvariantCulture, out count) || count <= 0)
            return false;
        if (!s.TryChar(','))
            return false;
        var tracks = new List<TrackSizingFunction>();
        var names = new List<string[]>();
        var lineNames = new List<string>();
        while (true)
        {
            if (!s.TryLineNames(lineNames))
                return false;
            names.Add([.. lineNames]);
            lineNames.Clear();
            if (s.TryChar(')'))
                break;
            if (!TryTrackSize(s, resolver, out TrackSizingFunction track))
                return false;
            tracks.Add(track);
        }
        // An automatic repeat needs a fixed size for each track to count how many fit.
        if (tracks.Count == 0 || (count <= 0 && tracks.Any(t => !IsFixed(t.Min) && !IsFixed(t.Max))))
            return false;
        if (names.Count == tracks.Count)
            names.Add([]);
        repeat = new TrackRepeat(count, [.. tracks], [.. names]);
        return true;
    }

    internal static bool IsFixed(TrackBreadth b) => b.Kind is BreadthKind.Points or BreadthKind.Percent;

    private static bool TryTrackSize(Scanner s, UnitResolver resolver, out TrackSizingFunction track)
    {
        track = default;
        if (s.TryWord("minmax("))
        {
            if (!TryBreadth(s.ReadUntil(','), resolver, out TrackBreadth min) || !s.TryChar(',')
                || !TryBreadth(s.ReadUntil(')'), resolver, out TrackBreadth max) || !s.TryChar(')')
                || min.Kind == BreadthKind.Fr)
                return false;
            track = new TrackSizingFunction(min, max);
            return true;
        }
        if (!TryBreadth(s.ReadWord(), resolver, out TrackBreadth b))
            return false;
        // A flexible track alone is minmax(auto, <flex>).
        track = new TrackSizingFunction(b.Kind == BreadthKind.Fr ? new TrackBreadth(BreadthKind.Auto, 0) : b, b);
        return true;
    }

    private static bool TryBreadth(string word, UnitResolver resolver, out TrackBreadth breadth)
    {
        breadth = default;
        switch (word.ToLowerInvariant())
        {
            case "": return false;
            case "auto": breadth = new(BreadthKind.Auto, 0); return true;
            case "min-content": breadth = new(BreadthKind.MinContent, 0); return true;
            case "max-content": breadth = new(BreadthKind.MaxContent, 0); return true;
        }
        int end = 0;
        while (end < word.Length && (char.IsDigit(word[end]) || word[end] is '.' or '-' or '+'
            || (word[end] is 'e' or 'E' && end + 1 < word.Length && (char.IsDigit(word[end + 1]) || word[end + 1] == '-'))))
            end++;
        if (!float.TryParse(word.AsSpan(0, end), NumberStyles.Float, CultureInfo.InvariantCulture, out float value) || value < 0)
            return false;
        string unit = word[end..];
        if (unit == "%")
            breadth = new(BreadthKind.Percent, value);
        else if (unit.Equals("fr", StringComparison.OrdinalIgnoreCase))
            breadth = new(BreadthKind.Fr, value);
        else if (unit.Length == 0)
        {
            // Only zero may go without a unit.
            if (value != 0)
                return false;
            breadth = new(BreadthKind.Points, 0);
        }
        else if (resolver(value, unit) is float points)
            breadth = new(BreadthKind.Points, points);
        else
            return false;
        return true;
    }

    /// <summary>Reads the words, brackets and parentheses of a grid value.</summary>
    private sealed class Scanner(string text)
    {
        private int _pos;

        public bool End
        {
            get
            {
                SkipSpace();
                return _pos >= text.Length;
            }
        }

        private void SkipSpace()
        {
            while (_pos < text.Length && char.IsWhiteSpace(text[_pos]))
                _pos++;
        }

        public bool TryChar(char c)
        {
            SkipSpace();
            if (_pos >= text.Length || text[_pos] != c)
                return false;
            _pos++;
            return true;
        }

        public bool TryWord(string word)
        {
            SkipSpace();
            if (string.Compare(text, _pos, word, 0, word.Length, StringComparison.OrdinalIgnoreCase) != 0)
                return false;
            _pos += word.Length;
            return true;
        }

        /// <summary>A word: up to whitespace, a bracket, a parenthesis or a comma.</summary>
        public string ReadWord()
        {
            SkipSpace();
            int start = _pos;
            while (_pos < text.Length && !char.IsWhiteSpace(text[_pos]) && text[_pos] is not ('[' or ']' or '(' or ')' or ','))
                _pos++;
            return text[start.._pos];
        }

        /// <summary>The trimmed text up to <paramref name="stop"/> (not read).</summary>
        public string ReadUntil(char stop)
        {
            SkipSpace();
            int start = _pos;
            while (_pos < text.Length && text[_pos] != stop && text[_pos] is not ('(' or '[' or ']'))
                _pos++;
            return text[start.._pos].Trim();
        }

        /// <summary>Any number of [name ...] groups, their names added to <paramref name="names"/>.</summary>
        public bool TryLineNames(List<string> names)
        {
            while (TryChar('['))
            {
                int close = text.IndexOf(']', _pos);
                if (close < 0)
                    return false;
                foreach (string name in text[_pos..close].Split((char[]?)null, StringSplitOptions.RemoveEmptyEntries))
                {
                    if (!IsIdent(name))
                        return false;
                    names.Add(name);
                }
                _pos = close + 1;
            }
            return true;
        }
    }
}
