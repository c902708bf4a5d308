/*
 * Parses a codeunit whose two procedures carry annotations and checks that ExpressionText.Of
 * writes each argument back as AL source, in the order written: member accesses, quoted names,
 * text literals (an empty one as two quotes) and booleans. A quote the source doubles inside a
 * text comes back doubled, and TryPosition of the first argument starts where its text starts in
 * the source.
 */
using Vallavan.Syntax;

namespace Vallavan.Language.Tests;

// An annotation's arguments as the object page writes them back (ExpressionText, through the parser).
public sealed class ExpressionTextTests
{
    const string Source =
        "codeunit 50300 \"Text Demo\"\n{\n" +
        "    [EventSubscriber(ObjectType::Codeunit, Codeunit::\"Sales-Post\", 'OnAfterPost', '', false, true)]\n" +
        "    local procedure Subscriber()\n    begin\n    end;\n\n" +
        "    [Obsolete('It''s replaced', '25.0')]\n" +
        "    procedure Old()\n    begin\n    end;\n}\n";

    [Fact]
    public void AnnotationArgumentsAreWrittenBackAsAl()
    {
        var unit = AlParser.ParseCompilationUnit(Source, "Text.al");
        Assert.False(unit.HasErrors);
        var procedures = Extensions.SyntaxExtensions.GetProcedures(unit.Objects.Head.Procedures).ToList();

        var subscriber = procedures[0].Header.Item1.Head;
        Assert.Equal(
            new[] { "ObjectType::Codeunit", "Codeunit::\"Sales-Post\"", "'OnAfterPost'", "''", "false", "true" },
            subscriber.Arguments.Select(ExpressionText.Of).ToArray());
        Assert.Equal(Source.IndexOf("ObjectType::"), ExpressionText.TryPosition(subscriber.Arguments.Head).Value.StartIndex);

        // A quote inside a text is doubled again.
        var obsolete = procedures[1].Header.Item1.Head;
        Assert.Equal("'It''s replaced'", ExpressionText.Of(obsolete.Arguments.Head));
    }
}
