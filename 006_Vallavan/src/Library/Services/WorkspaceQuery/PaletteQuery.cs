using System.Globalization;
using System.Text.RegularExpressions;
using System.Threading;
using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Core;
using Vallavan.Index.Symbol;
using Vallavan.Syntax;
using Vallavan.Syntax.PrismPath;

namespace Vallavan.Services.WorkspaceQuery;

/// <summary>
/// One alternative of an id and name filter: an id, an id range (from..to), or a name with
/// wildcards (Sales*).
/// </summary>
[Serializable]
public sealed record PaletteIdTerm(int From, int To, string Pattern)
{
    internal bool acceptsId(FSharpValueOption<int> id) => this.Pattern is null && id.IsSome && id.Item >= this.From && id.Item <= this.To;

    internal bool acceptsName(string name) =>
        this.Pattern is not null
        && Regex.IsMatch(name ?? "", "^" + Regex.Escape(this.Pattern).Replace("\\*", ".*").Replace("\\?", ".") + "$", RegexOptions.IgnoreCase | RegexOptions.CultureInvariant);
}

/// <summary>
/// What the palette's query text asks for: nothing (Empty), names matched letter by letter
/// (Fuzzy), names that contain a quoted text (Contains), ids, id ranges and wildcard names (Ids),
/// or objects of one type with a query for their names or ids (Typed: "cu 80", "t18", "page cust").
/// </summary>
[Serializable]
public abstract class ParsedQuery
{
    public static class Tags
    {
        public const int Empty = 0;
        public const int Fuzzy = 1;
        public const int Contains = 2;
        public const int Ids = 3;
        public const int Typed = 4;
    }

    public abstract int Tag { get; }

    public bool IsEmpty => this.Tag == Tags.Empty;

    public bool IsFuzzy => this.Tag == Tags.Fuzzy;

    public bool IsContains => this.Tag == Tags.Contains;

    public bool IsIds => this.Tag == Tags.Ids;

    public bool IsTyped => this.Tag == Tags.Typed;

    public static ParsedQuery Empty { get; } = new _Empty();

    public static ParsedQuery NewFuzzy(FuzzyQuery query) => new Fuzzy(query);

    public static ParsedQuery NewContains(string text) => new Contains(text);

    public static ParsedQuery NewIds(FSharpList<PaletteIdTerm> terms) => new Ids(terms);

    public static ParsedQuery NewTyped(ObjectType objectType, ParsedQuery rest) => new Typed(objectType, rest);

    [Serializable]
    internal sealed class _Empty : ParsedQuery
    {
        public override int Tag => Tags.Empty;
    }

    [Serializable]
    public sealed class Fuzzy : ParsedQuery
    {
        internal Fuzzy(FuzzyQuery query) => this.query = query;

        public readonly FuzzyQuery query;

        public override int Tag => Tags.Fuzzy;
    }

    [Serializable]
    public sealed class Contains : ParsedQuery
    {
        internal Contains(string text) => this.text = text;

        public readonly string text;

        public override int Tag => Tags.Contains;
    }

    [Serializable]
    public sealed class Ids : ParsedQuery
    {
        internal Ids(FSharpList<PaletteIdTerm> terms) => this.terms = terms;

        public readonly FSharpList<PaletteIdTerm> terms;

        public override int Tag => Tags.Ids;
    }

    [Serializable]
    public sealed class Typed : ParsedQuery
    {
        internal Typed(ObjectType objectType, ParsedQuery rest)
        {
            this.objectType = objectType;
            this.rest = rest;
        }

        public readonly ObjectType objectType;

        public readonly ParsedQuery rest;

        public override int Tag => Tags.Typed;
    }
}

/// <summary>Reading the palette's query text, and matching names and ids against it.</summary>
public static class ParsedQueryModule
{
    static readonly Regex typedWithId = new Regex(@"^(?<type>[A-Za-z]+)\s*(?<rest>\d.*)$", RegexOptions.CultureInvariant);
    static readonly Regex typedWithName = new Regex(@"^(?<type>[A-Za-z]+)\s+(?<rest>.+)$", RegexOptions.CultureInvariant);
    static readonly Regex idTerm = new Regex(@"^(?<from>\d+)(\.\.(?<to>\d+))?$", RegexOptions.CultureInvariant);

    /// <summary>
    /// Reads the query: blank text is Empty; text in double quotes is Contains; text of ids, ranges
    /// and wildcard names separated by ',' or '|' is Ids; an object type's name or abbreviation
    /// followed by an id or by a name query is Typed; anything else is Fuzzy.
    /// </summary>
    public static ParsedQuery parse(string text)
    {
        text = (text ?? "").Trim();
        if (text.Length == 0)
            return ParsedQuery.Empty;
        if (text.Length >= 2 && text[0] == '"' && text[text.Length - 1] == '"')
            return ParsedQuery.NewContains(text.Substring(1, text.Length - 2));
        if (tryIds(text) is { } ids)
            return ParsedQuery.NewIds(ids);
        var typed = typedWithId.Match(text);
        if (!typed.Success)
            typed = typedWithName.Match(text);
        if (typed.Success && PaletteFilterModule.tryObjectType(typed.Groups["type"].Value, true) is { } objectType)
            return ParsedQuery.NewTyped(objectType.Value, parse(typed.Groups["rest"].Value));
        return ParsedQuery.NewFuzzy(FuzzyQuery.Parse(text));
    }

    static FSharpList<PaletteIdTerm> tryIds(string text)
    {
        var terms = new List<PaletteIdTerm>();
        bool anyId = false, anyWildcard = false;
        foreach (var part in text.Split(new[] { ',', '|' }))
        {
            var alternative = part.Trim();
            var id = idTerm.Match(alternative);
            if (id.Success)
            {
                if (!int.TryParse(id.Groups["from"].Value, NumberStyles.None, CultureInfo.InvariantCulture, out var from))
                    return null;
                var to = from;
                if (id.Groups["to"].Success && !int.TryParse(id.Groups["to"].Value, NumberStyles.None, CultureInfo.InvariantCulture, out to))
                    return null;
                terms.Add(new PaletteIdTerm(Math.Min(from, to), Math.Max(from, to), null));
                anyId = true;
            }
            else if (alternative.Length > 0 && (alternative.Contains('*') || alternative.Contains('?')) && !alternative.Any(char.IsWhiteSpace))
            {
                terms.Add(new PaletteIdTerm(0, 0, alternative));
                anyWildcard = true;
            }
            else
            {
                return null;
            }
        }
        return anyId || anyWildcard ? ListModule.OfSeq(terms) : null;
    }

    /// <summary>The fuzzy part of the query (for highlighting the matched characters); none for the other kinds.</summary>
    public static FSharpValueOption<FuzzyQuery> fuzzyPart(ParsedQuery query) => query switch
    {
        ParsedQuery.Fuzzy fuzzy => FSharpValueOption<FuzzyQuery>.NewValueSome(fuzzy.query),
        ParsedQuery.Typed typed => fuzzyPart(typed.rest),
        _ => FSharpValueOption<FuzzyQuery>.ValueNone,
    };

    /// <summary>An object's score for the query; None when it does not match.</summary>
    internal static FSharpValueOption<int> scoreObject(ParsedQuery query, ObjectType objectType, FSharpValueOption<int> id, string name)
    {
        switch (query)
        {
            case ParsedQuery.Typed typed:
                return objectType == typed.objectType ? scoreObject(typed.rest, objectType, id, name) : FSharpValueOption<int>.ValueNone;
            case ParsedQuery.Ids ids:
                return ids.terms.Any(term => term.acceptsId(id) || term.acceptsName(name)) ? FSharpValueOption<int>.NewValueSome(0) : FSharpValueOption<int>.ValueNone;
            default:
                return scoreName(query, name);
        }
    }

    /// <summary>A name's score for the query (members have names only); None when it does not match.</summary>
    internal static FSharpValueOption<int> scoreName(ParsedQuery query, string name)
    {
        name ??= "";
        switch (query)
        {
            case ParsedQuery.Fuzzy fuzzy:
                return FuzzyScore.score(fuzzy.query, name);
            case ParsedQuery.Contains contains:
                // Earlier occurrences rank first; a name that starts with the text ranks highest.
                var at = name.IndexOf(contains.text, StringComparison.OrdinalIgnoreCase);
                return at < 0 ? FSharpValueOption<int>.ValueNone : FSharpValueOption<int>.NewValueSome(-at);
            case ParsedQuery.Ids ids:
                return ids.terms.Any(term => term.acceptsName(name)) ? FSharpValueOption<int>.NewValueSome(0) : FSharpValueOption<int>.ValueNone;
            case ParsedQuery.Typed:
                return FSharpValueOption<int>.ValueNone;
            default:
                return FSharpValueOption<int>.NewValueSome(0);
        }
    }
}

/// <summary>
/// The matches of the last fuzzy query (the indexes of the objects and members that matched), so
/// that the next keystroke, which only adds to the text, searches those and not the whole index.
/// Key says which filter tokens and grouping the matches were made under.
/// </summary>
[Serializable]
public sealed class PaletteMatches
{
    public PaletteMatches(string key, string text, FSharpValueOption<(PaletteObject[], int[])> objects, FSharpValueOption<(PaletteMember[], int[])> members)
    {
        this.Key = key;
        this.Text = text;
        this.Objects = objects;
        this.Members = members;
    }

    public string Key { get; }

    public string Text { get; }

    public FSharpValueOption<(PaletteObject[], int[])> Objects { get; }

    public FSharpValueOption<(PaletteMember[], int[])> Members { get; }
}

/// <summary>
/// Which items a search looks at: the last matches when the new text extends the text they were
/// made for, under the same key and over the same index (a fuzzy query that gets longer only
/// matches fewer names); else every item (null).
/// </summary>
public static class PaletteNarrowing
{
    static bool extends(FSharpOption<PaletteMatches> last, string key, string text) =>
        last is not null
        && string.Equals(last.Value.Key, key, StringComparison.Ordinal)
        && (text ?? "").StartsWith(last.Value.Text ?? "", StringComparison.Ordinal);

    public static int[] objectCandidates(FSharpOption<PaletteMatches> last, string key, string text, PaletteObject[] objects) =>
        extends(last, key, text) && last.Value.Objects.IsSome && ReferenceEquals(last.Value.Objects.Item.Item1, objects)
            ? last.Value.Objects.Item.Item2
            : null;

    public static int[] memberCandidates(FSharpOption<PaletteMatches> last, string key, string text, PaletteMember[] members) =>
        extends(last, key, text) && last.Value.Members.IsSome && ReferenceEquals(last.Value.Members.Item.Item1, members)
            ? last.Value.Members.Item.Item2
            : null;
}

/// <summary>
/// Searching items for a query: every accepted item that matches is counted; the best, up to the
/// limit, come back ordered by score (then shorter names, then by name), with how many matched and
/// the indexes of all that matched (for narrowing the next search). A query that asks for no name
/// (only filters) keeps the items in their order (objects as indexed, members as declared).
/// </summary>
internal static class PaletteRanking
{
    internal static bool asksForNoName(ParsedQuery query) => query.IsEmpty || (query is ParsedQuery.Fuzzy fuzzy && fuzzy.query.IsEmpty);

    internal static Tuple<FSharpList<THit>, int, int[]> runWithin<T, THit>(
        T[] items, int[] candidates, Func<T, bool> accept, Func<T, FSharpValueOption<int>> score, Func<T, string> name,
        Func<T, int> bonus, Func<T, int, THit> hit, bool keepOrder, int limit, CancellationToken ct)
    {
        var matched = new List<(int index, int score)>();
        var count = candidates?.Length ?? items.Length;
        for (int n = 0; n < count; n++)
        {
            if ((n & 255) == 0)
                ct.ThrowIfCancellationRequested();
            var index = candidates is null ? n : candidates[n];
            var item = items[index];
            if (!accept(item))
                continue;
            var found = score(item);
            if (found.IsSome)
                matched.Add((index, found.Item + bonus(item)));
        }
        if (keepOrder)
            matched.Sort((a, b) => a.index.CompareTo(b.index));
        var best = (keepOrder ? matched : matched
            .OrderByDescending(m => m.score)
            .ThenBy(m => name(items[m.index]).Length)
            .ThenBy(m => name(items[m.index]), StringComparer.OrdinalIgnoreCase).ToList())
            .Take(Math.Max(limit, 0))
            .Select(m => hit(items[m.index], m.score));
        return Tuple.Create(ListModule.OfSeq(best), matched.Count, matched.Select(m => m.index).ToArray());
    }
}

/// <summary>Searching the palette's objects.</summary>
public static class PaletteObjectSearch
{
    /// <summary>Searches the candidates (every object when null): the hits, how many matched, and the indexes of all that matched.</summary>
    public static Tuple<FSharpList<PaletteObjectHit>, int, int[]> runWithin(PaletteObject[] objects, int[] candidates, FSharpFunc<PaletteObject, bool> accept, ParsedQuery query, int limit, CancellationToken ct) =>
        PaletteRanking.runWithin(objects, candidates, accept.Invoke,
            item => ParsedQueryModule.scoreObject(query, item.ObjectType, item.Node.Id, item.Name),
            item => item.Name, _ => 0, (item, score) => new PaletteObjectHit(item, score), PaletteRanking.asksForNoName(query), limit, ct);

    public static FSharpList<PaletteObjectHit> run(PaletteObject[] objects, FSharpFunc<PaletteObject, bool> accept, ParsedQuery query, int limit, CancellationToken ct) =>
        runWithin(objects, null, accept, query, limit, ct).Item1;
}

/// <summary>Searching the palette's members; among equal matches the ones used more come first.</summary>
public static class PaletteMemberSearch
{
    /// <summary>Searches the candidates (every member when null): the hits, how many matched, and the indexes of all that matched.</summary>
    public static Tuple<FSharpList<PaletteMemberHit>, int, int[]> runWithin(PaletteMember[] members, int[] candidates, FSharpFunc<PaletteMember, bool> accept, ParsedQuery query, int limit, CancellationToken ct) =>
        runWithin(members, candidates, PaletteUsage.None, accept, query, limit, ct);

    /// <summary>As runWithin, with the members used more first among equal matches.</summary>
    public static Tuple<FSharpList<PaletteMemberHit>, int, int[]> runWithin(PaletteMember[] members, int[] candidates, PaletteUsage usage, FSharpFunc<PaletteMember, bool> accept, ParsedQuery query, int limit, CancellationToken ct) =>
        PaletteRanking.runWithin(members, candidates, accept.Invoke,
            member => ParsedQueryModule.scoreName(query, member.Name),
            member => member.Name, usage.CountOf, (member, score) => new PaletteMemberHit(member, score), PaletteRanking.asksForNoName(query), limit, ct);

    public static FSharpList<PaletteMemberHit> run(PaletteMember[] members, PaletteUsage usage, FSharpFunc<PaletteMember, bool> accept, ParsedQuery query, int limit, CancellationToken ct) =>
        runWithin(members, null, usage, accept, query, limit, ct).Item1;
}

/// <summary>Preparing a preview of source: its first line as it stands, the lines after it moved left by their common indentation.</summary>
public static class PalettePreview
{
    static string[] lines(string text) => (text ?? "").Split('\n');

    static int indentation(string line) => line.TrimEnd('\r').TakeWhile(c => c == ' ' || c == '\t').Count();

    static bool isBlank(string line) => line.Trim().Length == 0;

    /// <summary>The indentation the lines after the first have in common (blank lines left out).</summary>
    static int commonIndentation(string[] all)
    {
        var indents = all.Skip(1).Where(line => !isBlank(line)).Select(indentation).ToList();
        return indents.Count == 0 ? 0 : indents.Min();
    }

    /// <summary>How many columns dedentFollowingLines takes off the front of each line (none off the first).</summary>
    public static int[] dedentedColumns(string text)
    {
        var all = lines(text);
        var common = commonIndentation(all);
        return all.Select((line, i) => i == 0 ? 0 : Math.Min(common, indentation(line))).ToArray();
    }

    /// <summary>The text with the lines after the first moved left by their common indentation.</summary>
    public static string dedentFollowingLines(string text)
    {
        var all = lines(text);
        var removed = dedentedColumns(text);
        return string.Join("\n", all.Select((line, i) => line.Substring(removed[i])));
    }
}
