using Microsoft.FSharp.Collections;

namespace Vallavan.Basis;

/// <summary>Text filters as users type them in the NAV filter style.</summary>
public static class TextFilterModule
{
    /// <summary>
    /// A text filter: everything (an empty filter), a pattern ('*' and '?' wildcards), one of
    /// several filters ('|' between them), or everything but a pattern ('&lt;&gt;' before it).
    /// </summary>
    [Serializable]
    public abstract class TextFilter
    {
        public static class Tags
        {
            public const int All = 0;
            public const int Like = 1;
            public const int Or = 2;
            public const int NotLike = 3;
        }

        private TextFilter() { }

        public abstract int Tag { get; }

        public static TextFilter All { get; } = new AllText();

        public static TextFilter NewLike(string item) => new Like(item);

        public static TextFilter NewOr(FSharpList<TextFilter> item) => new Or(item);

        public static TextFilter NewNotLike(string item) => new NotLike(item);

        /// <summary>
        /// Reads a filter: blank is everything; the parts between '|' are its alternatives (blank
        /// parts are left out); a part is a pattern, or with a leading '&lt;&gt;' its negation.
        /// </summary>
        public static TextFilter Parse(string text)
        {
            var parts = (text ?? "").Split('|').Select(p => p.Trim()).Where(p => p.Length > 0)
                .Select(p => p.StartsWith("<>", StringComparison.Ordinal) ? NewNotLike(p.Substring(2).Trim()) : NewLike(p))
                .ToList();
            return parts.Count switch
            {
                0 => All,
                1 => parts[0],
                _ => NewOr(ListModule.OfSeq(parts)),
            };
        }

        private sealed class AllText : TextFilter
        {
            public override int Tag => Tags.All;
        }

        public sealed class Like : TextFilter
        {
            internal Like(string item) => this.Item = item;
            public string Item { get; }
            public override int Tag => Tags.Like;
        }

        public sealed class Or : TextFilter
        {
            internal Or(FSharpList<TextFilter> item) => this.Item = item;
            public FSharpList<TextFilter> Item { get; }
            public override int Tag => Tags.Or;
        }

        public sealed class NotLike : TextFilter
        {
            internal NotLike(string item) => this.Item = item;
            public string Item { get; }
            public override int Tag => Tags.NotLike;
        }
    }
}
