using Microsoft.FSharp.Core;

namespace Vallavan.Basis;

/// <summary>When a text is put in quotes: never, only when it is not a plain name, or always.</summary>
public enum Quoting
{
    Never,
    WhenRequired,
    Always,
    /// <summary>The name the flow results' path compiled against for <see cref="WhenRequired"/>.</summary>
    quot = WhenRequired,
}

/// <summary>Slices, lines and quoting of strings, as the app's views cut and show source text.</summary>
public static class StringExtensions
{
    /// <summary>The name a text stands for: without the double quotes of a quoted name.</summary>
    public static string ToName(string text) =>
        text is { Length: >= 2 } && text[0] == '"' && text[^1] == '"' ? text.Substring(1, text.Length - 2) : text;
    /// <summary>
    /// The text less the indentation all its non-blank lines share (tabs counted to the next
    /// multiple of <paramref name="tabSize"/>), so it starts at column zero; blank lines stay empty.
    /// </summary>
    public static string TrimCommonIndent(string text, int tabSize, FSharpOption<string> newLine)
    {
        var lines = text.Split('\n');
        int Width(string line, out int chars)
        {
            int col = 0;
            chars = 0;
            while (chars < line.Length && (line[chars] == ' ' || line[chars] == '\t'))
            {
                col = line[chars] == '\t' ? col + tabSize - col % tabSize : col + 1;
                chars++;
            }
            return col;
        }
        int common = int.MaxValue;
        foreach (var line in lines)
            if (line.Trim().Length > 0)
                common = Math.Min(common, Width(line, out _));
        if (common == int.MaxValue || common == 0)
            return text;
        for (int i = 0; i < lines.Length; i++)
        {
            if (lines[i].Trim().Length == 0) { lines[i] = lines[i].EndsWith('\r') ? "\r" : ""; continue; }
            int width = Width(lines[i], out int chars);
            lines[i] = new string(' ', width - common) + lines[i].Substring(chars);
        }
        return string.Join(newLine?.Value ?? "\n", lines);
    }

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
    /// A text as one line of the object page shows it (a text constant's or a property's value): its
    /// line breaks as ⮒, so a value written over several lines stays on one.
    /// </summary>
    public static string ToDisplayText(string text) => (text ?? "").ReplaceLineEndings("⮒");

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
