/*
 * Turns text typed into search boxes into filters built on regular expressions, then tests ids and
 * names against them. TextPattern.ToRegex makes the regex for one name pattern. IdNameFilter.Parse
 * splits the text on |, reads each part as an id range, an id or a name pattern, and gathers
 * problems into ValidationErrors; Accept then walks the resulting case. ObjectFilter.Parse runs
 * the same parser and maps each case onto a parallel object filter case, and ModuleSearchFilter
 * tries one pattern against several module texts. All matching ignores case and uses the invariant
 * culture.
 */
using System.Globalization;
using System.Text.RegularExpressions;
using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Core;
using Vallavan.Basis;

namespace Vallavan.Syntax
{
    /// <summary>Text matching as the app's search boxes do it: whole names or substrings with * and
    /// ? wildcards, or the search's characters in order; always ignoring case.</summary>
    public static class TextPattern
    {
        /// <summary>
        /// Builds the regex for one name pattern. The kind picks one of three shapes, and a null
        /// kind is handled like whole-name matching with wildcards.
        /// </summary>
        public static Regex ToRegex(string text, TextSearchKind kind)
        {
            // A null search becomes empty. Under the wildcard kinds that gives "^$" when anchored,
            // or an empty pattern that matches any text when not.
            text ??= "";
            // Each character is escaped on its own and the pieces are joined by a lazy ".*?". For
            // example "cst" becomes "c.*?s.*?t", which matches "Customer" anywhere in the text and
            // in any case.
            if (kind != null && kind.IsCharacterSequence)
                return new Regex(string.Join(".*?", text.Select(c => Regex.Escape(c.ToString()))), RegexOptions.IgnoreCase | RegexOptions.CultureInvariant);
            // Regex.Escape turns * and ? into \* and \?, and these are swapped back to wildcard
            // forms, so "Cust*" becomes "Cust.*" and "a?c" becomes "a.c". Every other character
            // stays literal.
            var pattern = Regex.Escape(text).Replace("\\*", ".*").Replace("\\?", ".");
            // Only whole-name matching is anchored. With a null kind or string-with-wildcards,
            // "Cust*" becomes "^Cust.*$" and rejects "My Customer"; other kinds leave the pattern
            // free to match inside the name.
            if (kind == null || kind.IsStringWithWildcards) pattern = "^" + pattern + "$";
            return new Regex(pattern, RegexOptions.IgnoreCase | RegexOptions.CultureInvariant);
        }
    }

    /// <summary>
    /// A filter over ids and names, as typed in a search box: an id (50000), an id range
    /// (50000..50099, ..50099, 50000..), a name pattern, or alternatives joined with |. The empty
    /// filter accepts everything.
    /// </summary>
    [Serializable]
    public abstract class IdNameFilter
    {
        /// <summary>
        /// Tag numbers of the five cases. Each case class returns one of them from Tag, and the Is*
        /// tests below compare against them.
        /// </summary>
        public static class Tags
        {
            public const int NotFiltered = 0;
            public const int Id = 1;
            public const int IdRange = 2;
            public const int Name = 3;
            public const int Or = 4;
        }
        public abstract int Tag { get; }
        public bool IsNotFiltered => Tag == Tags.NotFiltered;
        /// <summary>
        /// Another name for IsNotFiltered.
        /// </summary>
        public bool IsNone => IsNotFiltered;
        public bool IsId => Tag == Tags.Id;
        public bool IsIdRange => Tag == Tags.IdRange;
        public bool IsName => Tag == Tags.Name;
        public bool IsOr => Tag == Tags.Or;

        /// <summary>Problems found in the text (an unreadable number or range).</summary>
        public FSharpList<string> ValidationErrors { get; private set; } = FSharpList<string>.Empty;

        /// <summary>
        /// The one empty filter. Parse returns this same instance for blank text, so it must never
        /// carry errors.
        /// </summary>
        public static IdNameFilter NotFiltered { get; } = new _NotFiltered();

        [Serializable] sealed class _NotFiltered : IdNameFilter { public override int Tag => Tags.NotFiltered; }
        [Serializable]
        public sealed class Id : IdNameFilter
        {
            /// <summary>
            /// The single id an object must have; objects with no id never match it.
            /// </summary>
            public readonly int id;
            public Id(int id) { this.id = id; }
            public int Item => id;
            public override int Tag => Tags.Id;
        }
        [Serializable]
        public sealed class IdRange : IdNameFilter
        {
            /// <summary>
            /// Inclusive bounds, where a null option leaves that side open. For example (null, Some
            /// 99) accepts every id up to and including 99.
            /// </summary>
            public readonly FSharpOption<int> fromNo, toNo;
            public IdRange(FSharpOption<int> fromNo, FSharpOption<int> toNo) { this.fromNo = fromNo; this.toNo = toNo; }
            public override int Tag => Tags.IdRange;
        }
        [Serializable]
        public sealed class Name : IdNameFilter
        {
            public readonly string text;
            /// <summary>
            /// Built by Parse from the part and the search kind; text keeps the part as typed.
            /// </summary>
            public readonly Regex regex;
            public Name(string text, Regex regex) { this.text = text; this.regex = regex; }
            public override int Tag => Tags.Name;
        }
        [Serializable]
        public sealed class Or : IdNameFilter
        {
            /// <summary>
            /// Passes when any alternative passes, so an empty list accepts nothing.
            /// </summary>
            public readonly FSharpList<IdNameFilter> alternates;
            public Or(FSharpList<IdNameFilter> alternates) { this.alternates = alternates; }
            public FSharpList<IdNameFilter> Item => alternates;
            public override int Tag => Tags.Or;
        }

        /// <summary>Reads a filter; numbers only count as ids when idsAllowed is not false.</summary>
        public static IdNameFilter Parse(string text, TextSearchKind kind, FSharpOption<bool> idsAllowed, FSharpOption<bool> namesAllowed)
        {
            // Null, empty or whitespace text filters nothing and reports no errors.
            if (string.IsNullOrWhiteSpace(text)) return NotFiltered;
            var errors = new List<string>();
            // A null option counts as true, so ids and names are both allowed unless the caller
            // passes false.
            bool ids = idsAllowed == null || idsAllowed.Value;
            bool names = namesAllowed == null || namesAllowed.Value;
            // Parts are trimmed and blank ones are dropped. "50000 | | Cust*" gives two parts, and
            // text of only bars gives none, which ends as NotFiltered with no errors.
            var parts = text.Split('|').Select(p => p.Trim()).Where(p => p.Length > 0).ToList();
            var alternates = new List<IdNameFilter>();
            foreach (var part in parts)
            {
                static bool Number(string s, out int n) => int.TryParse(s.Trim(), NumberStyles.Integer, CultureInfo.InvariantCulture, out n);
                // Only the first ".." splits the part. In "1..2..3" the upper side is "2..3",
                // which fails to parse and is recorded as an error.
                int dots = part.IndexOf("..", StringComparison.Ordinal);
                if (ids && dots >= 0)
                {
                    var from = part.Substring(0, dots); var to = part.Substring(dots + 2);
                    FSharpOption<int> f = null, t = null;
                    bool ok = true;
                    // A blank side stays null, meaning open; a side that is not an int spoils the
                    // whole part. ".." alone gives IdRange(null, null), which accepts any object
                    // that has an id.
                    if (from.Trim().Length > 0) { if (Number(from, out var a)) f = FSharpOption<int>.Some(a); else ok = false; }
                    if (to.Trim().Length > 0) { if (Number(to, out var b)) t = FSharpOption<int>.Some(b); else ok = false; }
                    if (ok) { alternates.Add(new IdRange(f, t)); continue; }
                    // With ids allowed, a part holding ".." never falls back to a name pattern,
                    // even when its sides are unreadable.
                    errors.Add($"'{part}' is not a range of numbers.");
                    continue;
                }
                // A whole-number part is read as an id, and no name pattern is made for it.
                if (ids && Number(part, out var id)) { alternates.Add(new Id(id)); continue; }
                // When names are not allowed, a part that is not a number only adds an error and
                // no alternative.
                if (names) alternates.Add(new Name(part, TextPattern.ToRegex(part, kind)));
                else errors.Add($"'{part}' is not a number.");
            }
            // A single alternative is returned bare rather than wrapped in Or; several are wrapped
            // in the order typed.
            IdNameFilter result = alternates.Count switch
            {
                0 => NotFiltered,
                1 => alternates[0],
                _ => new Or(ListModule.OfSeq(alternates)),
            };
            if (errors.Count > 0)
            {
                // NotFiltered is a shared instance, so errors cannot be stored on it; an empty Or,
                // which accepts nothing, takes its place. For example, "abc" with names disallowed
                // gives an empty Or carrying "'abc' is not a number.". "1..x|Cust*" instead
                // returns the Cust* Name filter, carrying the one range error.
                result = result.IsNotFiltered ? new Or(FSharpList<IdNameFilter>.Empty) : result;
                result.ValidationErrors = ListModule.OfSeq(errors);
            }
            return result;
        }

        /// <summary>True when an object with this id (if it has one) and name passes.</summary>
        public bool Accept(FSharpValueOption<int> id, string name) => this switch
        {
            _NotFiltered => true,
            Id i => id.IsSome && id.Item == i.id,
            IdRange r => id.IsSome && (r.fromNo == null || id.Item >= r.fromNo.Value) && (r.toNo == null || id.Item <= r.toNo.Value),
            Name n => name != null && n.regex.IsMatch(name),
            Or o => o.alternates.Any(a => a.Accept(id, name)),
            _ => false,
        };
        /// <summary>
        /// An id given as a plain int always counts as present.
        /// </summary>
        public bool Accept(int id, string name) => Accept(FSharpValueOption<int>.NewValueSome(id), name);
        public bool Accept(string name, FSharpValueOption<int> id) => Accept(id, name);
        /// <summary>
        /// With no id, Id and IdRange alternatives reject, so only Name alternatives can pass.
        /// </summary>
        public bool Accept(string name) => Accept(FSharpValueOption<int>.ValueNone, name);
        /// <summary>
        /// The third argument is ignored.
        /// </summary>
        public bool Accept(FSharpValueOption<int> id, string name, object _) => Accept(id, name);
        /// <summary>True when a name passes (ids in the filter match names that are numbers).</summary>
        public bool Matches(string name) =>
            Accept(int.TryParse(name, NumberStyles.Integer, CultureInfo.InvariantCulture, out var n) ? FSharpValueOption<int>.NewValueSome(n) : FSharpValueOption<int>.ValueNone, name);
        /// <summary>
        /// Matches on the identifier's name, so an identifier named "50000" passes an id filter for
        /// 50000.
        /// </summary>
        public bool Matches(Identifier id) => Matches(id.Name);
    }

    /// <summary>An object filter typed in the object index: all objects, a name pattern, an id, an
    /// id range, or alternatives joined with |.</summary>
    [Serializable]
    public abstract class ObjectFilter
    {
        /// <summary>
        /// Tag numbers of the object filter cases.
        /// </summary>
        public static class Tags
        {
            public const int AllObjects = 0;
            public const int ObjectsWithName = 1;
            public const int NoObjects = 2;
            public const int ObjectsWithId = 3;
            public const int ObjectsWithinIdRange = 4;
            public const int ObjectFilterPipe = 5;
        }
        public abstract int Tag { get; }
        /// <summary>
        /// Shared instance for no filtering; Of also maps NotFiltered and every unmatched case
        /// here.
        /// </summary>
        public static ObjectFilter AllObjects { get; } = new _All();
        [Serializable] sealed class _All : ObjectFilter { public override int Tag => Tags.AllObjects; }
        [Serializable]
        public sealed class ObjectsWithName : ObjectFilter
        {
            public ObjectsWithName(Regex item) { Item = item; }
            public Regex Item { get; }
            public override int Tag => Tags.ObjectsWithName;
        }
        [Serializable]
        public sealed class ObjectsWithId : ObjectFilter
        {
            public ObjectsWithId(int item) { Item = item; }
            public int Item { get; }
            public override int Tag => Tags.ObjectsWithId;
        }
        [Serializable]
        public sealed class ObjectsWithinIdRange : ObjectFilter
        {
            public ObjectsWithinIdRange(FSharpOption<int> item1, FSharpOption<int> item2) { Item1 = item1; Item2 = item2; }
            public FSharpOption<int> Item1 { get; }
            public FSharpOption<int> Item2 { get; }
            public override int Tag => Tags.ObjectsWithinIdRange;
        }
        [Serializable]
        public sealed class ObjectFilterPipe : ObjectFilter
        {
            public ObjectFilterPipe(FSharpList<ObjectFilter> item) { Item = item; }
            public FSharpList<ObjectFilter> Item { get; }
            public override int Tag => Tags.ObjectFilterPipe;
        }

        /// <summary>
        /// Parses with ids and names both allowed and the SubstringWithWildcards kind. The parser's
        /// ValidationErrors are not carried into the object filter.
        /// </summary>
        public static ObjectFilter Parse(string text)
        {
            var f = IdNameFilter.Parse(text, TextSearchKind.SubstringWithWildcards, null, null);
            return Of(f);
        }
        /// <summary>
        /// Maps case by case, and an Or maps each alternative recursively. An empty Or left by
        /// parse errors becomes an empty ObjectFilterPipe, which accepts nothing rather than
        /// everything.
        /// </summary>
        static ObjectFilter Of(IdNameFilter f) => f switch
        {
            IdNameFilter.Id i => new ObjectsWithId(i.id),
            IdNameFilter.IdRange r => new ObjectsWithinIdRange(r.fromNo, r.toNo),
            IdNameFilter.Name n => new ObjectsWithName(n.regex),
            IdNameFilter.Or o => new ObjectFilterPipe(ListModule.OfSeq(o.alternates.Select(Of).ToList())),
            _ => AllObjects,
        };

        /// <summary>
        /// Follows the same rules as IdNameFilter.Accept: id cases need an id, the name case needs
        /// a non-null name, and a pipe needs any passing member. The fallback arm returns true,
        /// which covers AllObjects. The last argument is ignored.
        /// </summary>
        public bool Accept(FSharpValueOption<int> id, string name, object _ = null) => this switch
        {
            ObjectsWithName n => name != null && n.Item.IsMatch(name),
            ObjectsWithId i => id.IsSome && id.Item == i.Item,
            ObjectsWithinIdRange r => id.IsSome && (r.Item1 == null || id.Item >= r.Item1.Value) && (r.Item2 == null || id.Item <= r.Item2.Value),
            ObjectFilterPipe p => p.Item.Any(x => x.Accept(id, name)),
            _ => true,
        };
        /// <summary>
        /// A plain int id always counts as present.
        /// </summary>
        public bool Accept(int id, string name, object _ = null) => Accept(FSharpValueOption<int>.NewValueSome(id), name);
    }

    /// <summary>Tests objects against a filter's ids and names.</summary>
    [Serializable]
    public sealed class ObjectFilterEvaluator
    {
        /// <summary>
        /// Every Accept here is passed straight to this filter.
        /// </summary>
        readonly IdNameFilter filter;
        public ObjectFilterEvaluator(IdNameFilter filter) { this.filter = filter; }
        public bool Accept(int id, string name) => filter.Accept(id, name);
        public bool Accept(FSharpValueOption<int> id, string name) => filter.Accept(id, name);
    }

    /// <summary>A filter over modules: everything, or text matched against a module's publisher,
    /// name, version and id.</summary>
    [Serializable]
    public abstract class ModuleSearchFilter
    {
        public static class Tags
        {
            public const int All = 0;
            public const int TextOnly = 1;
        }
        public abstract int Tag { get; }
        public bool IsAll => Tag == Tags.All;
        public bool IsText => Tag == Tags.TextOnly;
        public static ModuleSearchFilter All { get; } = new _All();
        [Serializable] sealed class _All : ModuleSearchFilter { public override int Tag => Tags.All; }
        [Serializable]
        public sealed class TextOnly : ModuleSearchFilter
        {
            public readonly Regex regex;
            public TextOnly(Regex regex) { this.regex = regex; }
            public override int Tag => Tags.TextOnly;
        }

        /// <summary>
        /// Blank text gives All. Otherwise the trimmed text becomes one pattern of the given kind,
        /// with no splitting on | and no reading of ids.
        /// </summary>
        public static ModuleSearchFilter Parse(string text, TextSearchKind kind, FSharpOption<bool> matchVersions, FSharpOption<bool> _) =>
            string.IsNullOrWhiteSpace(text) ? All : new TextOnly(TextPattern.ToRegex(text.Trim(), kind));

        /// <summary>
        /// All accepts everything. TextOnly passes when any of publisher, name, version text, id
        /// text or the formatted version matches, skipping nulls. A None version is a null option,
        /// so the ?. yields null and that entry is skipped.
        /// </summary>
        public bool Accept(FSharpOption<Version> version, string publisher, string name, string versionText, string idText) =>
            this is not TextOnly t || new[] { publisher, name, versionText, idText, version?.Value.ToString() }.Any(s => s != null && t.regex.IsMatch(s));
    }
}
