/*
 * Colors AL source text through LexicalColoring and checks the kind given to each token. Colored
 * maps every span back to its text, so assertions compare plain strings. The second test shows
 * code in a preprocessor branch that the given symbols leave inactive being colored as a comment.
 */
using Vallavan.Services.WorkspaceQuery;

namespace Vallavan.Library.Tests;

public sealed class CodeColoringTests
{
    /// <summary>
    /// Each span is given as a zero-based line, a column and a length. Splitting on '\n' makes Line
    /// an index into lines, and Substring cuts out the span's text.
    /// </summary>
    private static (string Text, CodeKind Kind)[] Colored(string source, params string[] symbols)
    {
        var lines = source.Split('\n');
        return LexicalColoring.spans(source, PreprocessorState.Of(symbols))
            .Select(s => (lines[s.Line].Substring(s.Column, s.Length), s.Kind))
            .ToArray();
    }

    [Fact]
    public void TheTokensOfAProcedureAreColoredByKind()
    {
        var spans = Colored(
            "procedure Post(Date: Date) // posts\n" +
            "begin\n" +
            "    if Date < 20240131D then /* not\n" +
            "    yet */ Message('It''s %1', true);\n" +
            "end;");

        Assert.Contains(("procedure", CodeKind.Keyword), spans);
        Assert.Contains(("// posts", CodeKind.Comment), spans);
        Assert.Contains(("begin", CodeKind.ControlKeyword), spans);
        Assert.Contains(("20240131D", CodeKind.DateTimeLiteral), spans);
        // A block comment over two lines gives one span per line; the second keeps its leading
        // spaces.
        Assert.Contains(("/* not", CodeKind.Comment), spans);
        Assert.Contains(("    yet */", CodeKind.Comment), spans);
        Assert.Contains(("'It''s %1'", CodeKind.StringLiteral), spans);
        Assert.Contains(("true", CodeKind.Boolean), spans);
        Assert.Contains(("Message", CodeKind.Identifier), spans);
    }

    [Fact]
    public void CodeInABranchThePreprocessorSymbolsLeaveOutIsColoredAsAComment()
    {
        const string source = "#if CLEAN24 and not ONPREM\nOld := 1;\n#else\nNew := 2;\n#endif";

        var without = Colored(source);
        // "clean24" in lowercase turns on the #if branch for CLEAN24, so symbols match regardless
        // of case. ONPREM stays undefined, so "not ONPREM" holds.
        var with = Colored(source, "clean24");

        // With no symbols the #if condition is false: its line is one Comment span, and the #else
        // branch is read as code.
        Assert.Contains(("Old := 1;", CodeKind.Comment), without);
        Assert.Contains(("New", CodeKind.Identifier), without);
        Assert.Contains(("Old", CodeKind.Identifier), with);
        Assert.Contains(("New := 2;", CodeKind.Comment), with);
        // The directive itself is colored as a keyword.
        Assert.Contains(("#else", CodeKind.Keyword), with);
    }
}
