using Microsoft.FSharp.Core;

namespace Vallavan.Services.WorkspaceQuery;

/// <summary>
/// What the user typed into a palette, as fuzzy terms: the text split at white space. Every term
/// must be found in a name, its characters in order (not necessarily together), ignoring case.
/// </summary>
[Serializable]
public sealed class FuzzyQuery
{
    internal FuzzyQuery(string text, string[] terms)
    {
        this.Text = text;
        this.Terms = terms;
    }

    public string Text { get; }

    public string[] Terms { get; }

    public bool IsEmpty => this.Terms.Length == 0;

    public static FuzzyQuery Parse(string text)
    {
        text ??= "";
        return new FuzzyQuery(text, text.Split((char[])null, StringSplitOptions.RemoveEmptyEntries));
    }

    public override string ToString() => this.Text;
}

/// <summary>
/// Scores names against a fuzzy query. A name matches when each term's characters occur in it in
/// order; a match scores higher for characters that follow each other, that start a word (after a
/// separator, or an upper-case letter after a lower-case one), and for a term that starts the
/// name. The empty query matches every name with score 0.
/// </summary>
public static class FuzzyScore
{
    internal const int matchBonus = 1;
    internal const int consecutiveBonus = 5;
    internal const int wordStartBonus = 8;
    internal const int nameStartBonus = 10;

    internal static bool isWordStart(string name, int i) =>
        i == 0
        || !char.IsLetterOrDigit(name[i - 1])
        || (char.IsUpper(name[i]) && char.IsLower(name[i - 1]))
        || (char.IsDigit(name[i]) && !char.IsDigit(name[i - 1]));

    /// <summary>The best placement of one term in the name: its score and the positions, or null when it is not found.</summary>
    internal static (int score, int[] positions)? matchTerm(string name, string term)
    {
        // best[i, j]: best score for term[..j+1] with term[j] at name[i]; from[i, j]: where term[j-1] was.
        int n = name.Length, m = term.Length;
        if (m == 0)
            return (0, Array.Empty<int>());
        if (m > n)
            return null;
        var best = new int[n, m];
        var from = new int[n, m];
        for (int i = 0; i < n; i++)
            for (int j = 0; j < m; j++)
                best[i, j] = int.MinValue;
        for (int j = 0; j < m; j++)
        {
            for (int i = j; i < n; i++)
            {
                if (char.ToUpperInvariant(name[i]) != char.ToUpperInvariant(term[j]))
                    continue;
                int own = matchBonus + (isWordStart(name, i) ? wordStartBonus : 0) + (i == 0 ? nameStartBonus : 0);
                if (j == 0)
                {
                    best[i, 0] = own;
                    from[i, 0] = -1;
                    continue;
                }
                for (int k = j - 1; k < i; k++)
                {
                    if (best[k, j - 1] == int.MinValue)
                        continue;
                    int score = best[k, j - 1] + own + (k == i - 1 ? consecutiveBonus : 0);
                    if (score > best[i, j])
                    {
                        best[i, j] = score;
                        from[i, j] = k;
                    }
                }
            }
        }
        int end = -1;
        for (int i = m - 1; i < n; i++)
            if (best[i, m - 1] != int.MinValue && (end < 0 || best[i, m - 1] > best[end, m - 1]))
                end = i;
        if (end < 0)
            return null;
        var positions = new int[m];
        for (int j = m - 1, i = end; j >= 0; i = from[i, j], j--)
            positions[j] = i;
        return (best[end, m - 1], positions);
    }

    internal static (int score, int[] positions)? match(FuzzyQuery query, string name)
    {
        name ??= "";
        int total = 0;
        var positions = new SortedSet<int>();
        foreach (var term in query.Terms)
        {
            var found = matchTerm(name, term);
            if (found is null)
                return null;
            total += found.Value.score;
            positions.UnionWith(found.Value.positions);
        }
        return (total, positions.ToArray());
    }

    /// <summary>The name's score for the query (higher is better); None when the name does not match.</summary>
    public static FSharpValueOption<int> score(FuzzyQuery query, string name) =>
        match(query, name) is { } found ? FSharpValueOption<int>.NewValueSome(found.score) : FSharpValueOption<int>.ValueNone;

    /// <summary>The positions of the name's characters that the query matched, for highlighting; none when it does not match.</summary>
    public static int[] positions(FuzzyQuery query, string name) =>
        match(query, name) is { } found ? found.positions : Array.Empty<int>();
}
