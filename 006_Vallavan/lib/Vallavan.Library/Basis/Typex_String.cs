using Microsoft.FSharp.Core;

namespace Vallavan.Basis;

/// <summary>When a text is put in quotes: never, only when it is not a plain name, or always.</summary>
public enum Quoting
{
    Never,
    WhenRequired,
    Always,
}

/// <summary>Slices, lines and quoting of strings, as the app's views cut and show source text.</summary>
public static class Typex_String
{
    /// <summary>The name a text stands for: without the double quotes of a quoted name.</summary>
    public static string ToName(string text) =>
        text is { Length: >= 2 } && text[0] == '"' && text[^1] == '"' ? text.Substring(1, text.Length - 2) : text;

    /// <summary>The text from <paramref name="start"/> to its end (nothing when start lies past it).</summary>
    public static ReadOnlySpan<char> Slice(string text, int start) =>
        text.AsSpan(Math.Clamp(start, 0, text.Length));

    /// <summary>The same as <see cref="Slice"/>, under the name some callers use.</summary>
    public static ReadOnlySpan<char> SliceFrom(string text, int start) => Slice(text, start);

    /// <summary>Where the line that holds <paramref name="position"/> starts.</summary>
    public static int getLineStart(string source, int position)
    {
        var at = Math.Clamp(position, 0, source.Length);
        return at == 0 ? 0 : source.LastIndexOf('\n', at - 1) + 1;
    }

    /// <summary>The line that holds <paramref name="position"/>, without its line break.</summary>
    public static ReadOnlySpan<char> getLineSpan(string source, int position)
    {
        var start = getLineStart(source, position);
        return source.AsSpan(start, StringTokenization.endOfLine(source, start) - start);
    }

    /// <summary>
    /// The text in quotes (<paramref name="quote"/>, else a double quote) when the quoting asks for
    /// them, a quote inside it doubled as AL writes it; WhenRequired quotes a text that is not a plain
    /// name (letters, digits and underscores, not starting with a digit).
    /// </summary>
    public static string quote(string text, Quoting quoting, FSharpOption<char> quote)
    {
        text ??= "";
        var q = quote == null ? '"' : quote.Value;
        var needed = quoting switch
        {
            Quoting.Always => true,
            Quoting.WhenRequired => text.Length == 0 || char.IsDigit(text[0]) || !text.All(c => char.IsLetterOrDigit(c) || c == '_'),
            _ => false,
        };
        return needed ? q + text.Replace(q.ToString(), new string(q, 2)) + q : text;
    }
}
