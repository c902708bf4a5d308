namespace Vallavan.Services.WorkspaceQuery;

/// <summary>The lines of a source text: how many there are, and where each starts.</summary>
public static class LineWindow
{
    /// <summary>The number of lines (a text without line breaks is one line; "\r\n", "\n" and "\r" end a line).</summary>
    public static int count(string text)
    {
        if (text == null)
            return 0;
        int lines = 1;
        for (int i = 0; i < text.Length; i++)
        {
            if (text[i] == '\n' || (text[i] == '\r' && (i + 1 == text.Length || text[i + 1] != '\n')))
                lines++;
        }
        return lines;
    }

    /// <summary>The offset of the first character of the line with that index (from 0); the text's length past the last line.</summary>
    public static int offsetOfLine(string text, int index)
    {
        int line = 0;
        for (int i = 0; i < text.Length; i++)
        {
            if (line == index)
                return i;
            if (text[i] == '\n' || (text[i] == '\r' && (i + 1 == text.Length || text[i + 1] != '\n')))
                line++;
        }
        return text.Length;
    }

    /// <summary>
    /// The lines from first (from 0) on, at most count of them, of a text with lineCount lines:
    /// their text (without the line break after the last) and where they start and end.
    /// </summary>
    public static LineSlice slice(string text, int lineCount, int first, int count)
    {
        first = System.Math.Clamp(first, 0, lineCount);
        int last = System.Math.Min(lineCount, first + System.Math.Max(0, count));
        int start = offsetOfLine(text, first);
        int end = last >= lineCount ? text.Length : offsetOfLine(text, last);
        // The break that ends the last line taken is not part of the slice.
        while (end > start && (text[end - 1] == '\n' || text[end - 1] == '\r'))
            end--;
        return new LineSlice(text.Substring(start, end - start), start, end, first, last - first);
    }
}

/// <summary>A run of whole lines of a text: their text, its start and end offsets, the first line's index and how many lines.</summary>
public sealed record LineSlice(string Text, int Start, int End, int FirstLine, int LineCount);

