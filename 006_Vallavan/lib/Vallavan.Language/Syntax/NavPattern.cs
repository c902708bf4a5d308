using System.Text.RegularExpressions;

namespace Vallavan.Syntax
{
    /// <summary>
    /// A search pattern as the code searches take it: text found anywhere in a line, with * for any
    /// run of characters and ? for any one character; a leading @ makes the match ignore case.
    /// </summary>
    public sealed class NavPattern
    {
        public NavPattern(string pattern)
        {
            Pattern = pattern ?? "";
            IgnoreCase = Pattern.StartsWith("@");
            var text = IgnoreCase ? Pattern.Substring(1) : Pattern;
            Expression = Regex.Escape(text).Replace("\\*", ".*").Replace("\\?", ".");
        }

        public string Pattern { get; }
        public bool IgnoreCase { get; }
        /// <summary>The regular expression the pattern stands for.</summary>
        public string Expression { get; }

        RegexOptions Options => (IgnoreCase ? RegexOptions.IgnoreCase : RegexOptions.None) | RegexOptions.CultureInvariant;

        public Regex Regex => new Regex(Expression, Options);
        /// <summary>The regular expression compiled, for matching many lines.</summary>
        public Regex RegexCompiled => new Regex(Expression, Options | RegexOptions.Compiled);

        public bool IsMatch(string text) => Regex.IsMatch(text ?? "");
    }
}
