/*
 * Exercises the string helpers that cut a procedure body out of source text and split text into
 * line tokens, checking each position by tracing it through a small string.
 */
using Vallavan.Basis;

namespace Vallavan.Library.Tests;

public sealed class StringTokenizationTests
{
    [Fact]
    public void ABodyIsCutBetweenTheLinesOfItsBeginAndEnd()
    {
        var source = "trigger OnRun()\r\nbegin\r\n    Message('x');\r\n    exit;\r\nend;";
        var begin = source.IndexOf("begin") + "begin".Length;
        var end = source.IndexOf("end;");

        var start = StringTokenization.trimForwardOverNewline(source.AsSpan(), begin);
        // Starting from the blank just before end;, the backward trim walks back over the
        // indentation and the line break, so the range stops right after exit;.
        var stop = StringTokenization.trimBackToNewline(source.AsSpan(), end - 1);

        Assert.Equal("    Message('x');\r\n    exit;", new StringRange(start, stop).Apply(source).ToString());
        // Code on the begin line itself stays in the body; blanks alone up to the end find nothing.
        Assert.Equal(5, StringTokenization.trimForwardOverNewline("begin x := 1; end".AsSpan(), 5));
        Assert.Equal(-1, StringTokenization.trimForwardOverNewline("begin   ".AsSpan(), 5));
    }

    [Fact]
    public void LinesAreTokenizedIntoTextAndLineBreaks()
    {
        var tokens = StringTokenization.tokenizeLines("  a\r\n\nb ").ToList();

        // Line numbers count from 0, and the empty line between \r\n and \n gets its own break
        // token with number 1 but no text token.
        Assert.Equal(
            new[] { "T0:  a", "N0:\r\n", "N1:\n", "T2:b " },
            tokens.Select(t => (t.IsTextToken ? "T" : "N") + t.LineNo + ":" + t.Range.Apply("  a\r\n\nb ").ToString()));
        Assert.Equal(2, tokens[0].NonWhitespace);
        Assert.Equal(new StringRange(2, 3), StringTypeExtensionsForStringRange.TrimRange("  a "));
        Assert.Equal(1, StringTokenization.getLineAtPosition("a\nb", 2));
        Assert.Equal(3, StringTokenization.endOfLine("abc\r\nd", 1));
    }
}
