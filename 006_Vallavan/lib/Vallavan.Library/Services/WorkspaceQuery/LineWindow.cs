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
}
