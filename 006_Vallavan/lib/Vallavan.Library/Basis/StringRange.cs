using System.Collections;
using Microsoft.FSharp.Core;

namespace Vallavan.Basis;

/// <summary>
/// A range of a string: from <see cref="StartIndex"/> up to <see cref="StopIndex"/>, the stop
/// excluded (the code formatter cuts its fragments with <c>Substring(start, stop - start)</c>).
/// </summary>
[Serializable]
public readonly record struct StringRange(int StartIndex, int StopIndex) : IComparable<StringRange>, IComparable, IStructuralComparable
{
    public int Length => this.StopIndex - this.StartIndex;

    /// <summary>Ranges order by their start, then by their stop.</summary>
    public int CompareTo(StringRange other)
    {
        var c = this.StartIndex.CompareTo(other.StartIndex);
        return c != 0 ? c : this.StopIndex.CompareTo(other.StopIndex);
    }

    public int CompareTo(object obj) => this.CompareTo((StringRange)obj);

    public int CompareTo(object other, IComparer comparer) => this.CompareTo((StringRange)other);

    /// <summary>The characters of <paramref name="text"/> in this range.</summary>
    public ReadOnlySpan<char> Apply(string text) => text.AsSpan(this.StartIndex, this.Length);
}

/// <summary>The ranges a string keeps once its leading and trailing whitespace is cut off.</summary>
public static class StringTypeExtensionsForStringRange
{
    /// <summary>
    /// The range of <paramref name="text"/> without its leading and trailing whitespace; a text of
    /// whitespace alone gives an empty range at 0.
    /// </summary>
    public static StringRange TrimRange(string text)
    {
        var start = 0;
        while (start < text.Length && char.IsWhiteSpace(text[start]))
            start++;
        if (start == text.Length)
            return new StringRange(0, 0);
        var stop = text.Length;
        while (char.IsWhiteSpace(text[stop - 1]))
            stop--;
        return new StringRange(start, stop);
    }

    /// <summary>The same as <see cref="TrimRange"/>, under the name some callers use.</summary>
    public static StringRange TrimmedRange(string text) => TrimRange(text);
}

/// <summary>
/// One line of a tokenized text: its range in the text (without the line break), its line number
/// in the text (the first line is 0) and its characters.
/// </summary>
[Serializable]
public readonly record struct LineTokenInfo(StringRange Range, int LineNo, string Text)
{
    /// <summary>Where the line's first character that is not whitespace stands in the line, if any.</summary>
    public int? NonWhitespace
    {
        get
        {
            var text = this.Text ?? "";
            for (var i = 0; i < text.Length; i++)
            {
                if (!char.IsWhiteSpace(text[i]))
                    return i;
            }
            return null;
        }
    }
}

/// <summary>
/// A piece of a text split at its line breaks: the text of a line (<see cref="TextToken"/>, tag 0)
/// or a line break, "\n" or "\r\n" (<see cref="NewlineToken"/>, tag 1).
/// </summary>
[Serializable]
[CompilationMapping(SourceConstructFlags.SumType)]
public abstract class LineToken
{
    private LineToken(LineTokenInfo item) => this.Item = item;

    public LineTokenInfo Item { get; }

    public abstract int Tag { get; }

    public bool IsTextToken => this.Tag == 0;

    public bool IsNewlineToken => this.Tag == 1;

    public StringRange Range => this.Item.Range;

    public int LineNo => this.Item.LineNo;

    public string Text => this.Item.Text;

    public int? NonWhitespace => this.Item.NonWhitespace;

    public static LineToken NewTextToken(LineTokenInfo item) => new TextToken(item);

    public static LineToken NewNewlineToken(LineTokenInfo item) => new NewlineToken(item);

    public sealed class TextToken : LineToken
    {
        internal TextToken(LineTokenInfo item) : base(item) { }

        public override int Tag => 0;
    }

    public sealed class NewlineToken : LineToken
    {
        internal NewlineToken(LineTokenInfo item) : base(item) { }

        public override int Tag => 1;
    }

    public override string ToString() => (this.IsTextToken ? "TextToken " : "NewlineToken ") + this.Item;
}

/// <summary>
/// Splitting source text into lines, and finding line ends and the ends of a block's body, as the
/// code formatter and the source view do. Both spellings the callers use stand.
/// </summary>
public static class StringTokenization
{
    /// <summary>
    /// The lines of <paramref name="text"/>: a text token for each line that is not empty and a
    /// newline token for each line break, in order; ranges are indexes into the text.
    /// </summary>
    public static IEnumerable<LineToken> tokenizeLines(string text)
    {
        text ??= "";
        var lineNo = 0;
        var start = 0;
        while (start < text.Length)
        {
            var stop = endOfLine(text, start);
            if (stop > start)
                yield return LineToken.NewTextToken(new LineTokenInfo(new StringRange(start, stop), lineNo, text.Substring(start, stop - start)));
            var next = text.IndexOf('\n', stop);
            if (next < 0)
                yield break;
            yield return LineToken.NewNewlineToken(new LineTokenInfo(new StringRange(stop, next + 1), lineNo, text.Substring(stop, next + 1 - stop)));
            start = next + 1;
            lineNo++;
        }
    }

    public static IEnumerable<LineToken> TokenizeLines(string text) => tokenizeLines(text);

    /// <summary>
    /// Where the line that holds <paramref name="start"/> ends: the index of its line break ("\r\n"
    /// or "\n"), or the text's length on the last line.
    /// </summary>
    public static int endOfLine(string source, int start)
    {
        var lineEnd = source.IndexOf('\n', Math.Min(Math.Max(start, 0), source.Length));
        if (lineEnd < 0)
            return source.Length;
        return lineEnd > start && source[lineEnd - 1] == '\r' ? lineEnd - 1 : lineEnd;
    }

    public static int EndOfLine(string source, int start) => endOfLine(source, start);

    /// <summary>
    /// Where a block's body starts after its opening word ends at <paramref name="index"/>: past the
    /// blanks and the line break that follow it, or <paramref name="index"/> itself when code follows
    /// on the same line; -1 when only blanks follow up to the end of the text.
    /// </summary>
    public static int trimForwardOverNewline(ReadOnlySpan<char> source, int index)
    {
        for (var i = index; i < source.Length; i++)
        {
            var c = source[i];
            if (c == '\n')
                return i + 1;
            if (c != ' ' && c != '\t' && c != '\r')
                return index;
        }
        return -1;
    }

    public static int TrimForwardOverNewline(string source, int index) => trimForwardOverNewline(source.AsSpan(), index);

    /// <summary>
    /// Where a block's body stops before its closing word, looking back from <paramref name="index"/>
    /// (the character before that word): at the line break before it when only blanks stand between
    /// (so the closing word's line is left out), else just after <paramref name="index"/>.
    /// </summary>
    public static int trimBackToNewline(ReadOnlySpan<char> source, int index)
    {
        for (var i = index; i >= 0; i--)
        {
            var c = source[i];
            if (c == '\n')
                return i > 0 && source[i - 1] == '\r' ? i - 1 : i;
            if (c != ' ' && c != '\t')
                return index + 1;
        }
        return 0;
    }

    public static int TrimBackToNewline(string source, int index) => trimBackToNewline(source.AsSpan(), index);

    /// <summary>The line (from 0) that holds <paramref name="position"/>, or null when it lies outside the text.</summary>
    public static int? getLineAtPosition(string source, int position)
    {
        if (source == null || position < 0 || position > source.Length)
            return null;
        var line = 0;
        for (var i = 0; i < position; i++)
        {
            if (source[i] == '\n')
                line++;
        }
        return line;
    }
}
