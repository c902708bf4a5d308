/*
 * Checks that a place in a parsed AL procedure survives the trip into a NavigationPath and back. A
 * temporary workspace with one codeunit is indexed, and a path to the procedure is built from a
 * text offset. Links to the procedure and to a statement inside it are turned into paths and then
 * back into links at the same offsets. The test also checks that every navigation node kind parses
 * back from its text name.
 */
using Microsoft.FSharp.Core;
using Vallavan.Index.Symbol;
using Vallavan.Prism.WorkspaceSession;
using Vallavan.Semantics;
using Vallavan.Semantics.PrismPath;
using Vallavan.Syntax;
using Vallavan.Workspace;

namespace Vallavan.Library.Tests;

public sealed class NavigationPathTests
{
    [Fact]
    public void APlaceInAProcedureIsStoredAsAPathAndLinkedBackToTheSamePlace()
    {
        var root = Directory.CreateTempSubdirectory("vallavan-navpath-");
        // The temporary folder is deleted in the finally block even when an assertion fails.
        try
        {
            File.WriteAllText(Path.Combine(root.FullName, "app.json"),
                """{ "id": "6f2b1a4e-2c2d-4c8e-9d0f-1a2b3c4d5e60", "name": "Test", "publisher": "Me", "version": "1.0.0.0" }""");
            // The offsets taken below with IndexOf are positions in this exact string, which is
            // written as the file, so they match the parsed positions only while the two stay the
            // same text.
            const string source = """
                codeunit 50100 Posting
                {
                    procedure Post()
                    var
                        Total: Decimal;
                    begin
                        Total := 1;
                    end;
                }
                """;
            File.WriteAllText(Path.Combine(root.FullName, "Posting.al"), source);
            var symbols = WorkspaceSymbolIndex.LoadFolder(root.FullName);
            var codeunit = symbols.Objects.Single(o => o.Name == "Posting");
            var post = source.IndexOf("Post()", StringComparison.Ordinal);
            var statement = source.IndexOf("Total := 1", StringComparison.Ordinal);
            // tryNodePath takes the codeunit's symbol and the offset of "Post()" and gives the
            // nodes down to that procedure; .Item throws if no path is found.
            var procedurePath = PrismPathHelpers.tryNodePath(codeunit.Symbol, post, new ModuleItem<AlObject>(codeunit.ModuleId, codeunit.Object)).Item;

            // A link to the procedure itself: the path ends at the procedure, with no extra node.
            var toProcedure = NavigationPath.Create(symbols, Link.NewProcedureLink(new Identifier("Post", new Position(2, 14, post, post + 3)), FSharpValueOption<Identifier>.ValueNone, CodeUsageFlags.ReferenceBit), procedurePath).Item;
            Assert.Equal(codeunit.ModuleId, toProcedure.ModuleId);
            Assert.Equal(new[] { "Codeunit Posting", "Procedure Post" }, toProcedure.Nodes.Select(n => $"{n.NodeKey.Type} {n.Name}"));
            var back = toProcedure.TryLink(symbols).Value.Localize;
            Assert.True(back.IsProcedureLink);
            Assert.Equal(post, back.Key.Value);

            // A line inside the procedure: a code line node is added after the procedure and leads
            // back to that line.
            var toLine = NavigationPath.Create(symbols, Link.NewCodeLineLink(statement), procedurePath).Item;
            // Three nodes: the codeunit, the procedure and the added code line.
            Assert.Equal(3, toLine.Nodes.Length);
            Assert.True(toLine.Nodes[2].NodeKey.Type.IsCodeLine);
            var line = toLine.TryLink(symbols).Value.Localize;
            Assert.True(line.IsCodeLineLink);
            Assert.Equal(statement, line.Key.Value);

            // Stored paths name each node's kind as text; every kind reads back as itself, object
            // kinds included, and a name that is no kind is refused.
            var kinds = Enum.GetValues<ObjectType>().Select(NavigationNodeType.OfObjectType)
                .Concat(new[] { NavigationNodeType.Procedure, NavigationNodeType.EnumValue, NavigationNodeType.DotNetType, NavigationNodeType.CodeLine, NavigationNodeType.File });
            // Each kind is printed with ToString and parsed again, so the stored text and Parse
            // must agree for every kind.
            Assert.All(kinds, kind => Assert.Equal(kind, NavigationNodeType.Parse(kind.ToString())));
            Assert.Throws<ArgumentException>(() => NavigationNodeType.Parse("Nothing"));
        }
        finally
        {
            root.Delete(true);
        }
    }
}
