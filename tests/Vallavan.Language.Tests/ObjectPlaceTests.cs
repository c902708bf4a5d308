/*
 * Writes a one-file workspace holding a page and a table under namespace and using lines into a
 * fresh temporary folder, loads its symbol index, and deletes the folder on dispose. The tests
 * resolve a copied prism path to its page control and back, and find a text only under the second
 * object. They also cut a procedure body out of the object's stored source by its positions, and
 * turn an identifier's position into a line of the file.
 */
using Microsoft.FSharp.Control;
using Microsoft.FSharp.Core;
using Vallavan.Index.Symbol;
using Vallavan.Semantics;
using Vallavan.Semantics.PrismPath;
using Vallavan.Services.WorkspaceQuery;
using Vallavan.Syntax;
using Vallavan.Syntax.PrismPath;

namespace Vallavan.Language.Tests;

/// <summary>Places in a file of two objects under namespace and using lines: prism paths, the
/// free text search and the line Go to line in VS Code opens.</summary>
public sealed class ObjectPlaceTests : IDisposable
{
    const string Text =
        "namespace Demo.Pages;\n" +
        "\n" +
        "using Demo.Sales;\n" +
        "\n" +
        "page 50110 \"Demo Card\"\n" +
        "{\n" +
        "    layout\n" +
        "    {\n" +
        "        area(Content)\n" +
        "        {\n" +
        "            group(General)\n" +
        "            {\n" +
        "                field(Name; 'A') { }\n" +
        "            }\n" +
        "        }\n" +
        "    }\n" +
        "    procedure Refresh()\n" +
        "    begin\n" +
        "    end;\n" +
        "}\n" +
        "\n" +
        "table 50111 \"Demo Item\"\n" +
        "{\n" +
        "    fields\n" +
        "    {\n" +
        "        field(1; Name; Text[100]) { }\n" +
        "    }\n" +
        "    procedure Touch()\n" +
        "    begin\n" +
        "        Message('second');\n" +
        "    end;\n" +
        "}\n";

    /// <summary>
    /// A new folder name for each test class instance, so runs do not share files; Dispose removes
    /// it with its contents.
    /// </summary>
    readonly string root = Path.Combine(Path.GetTempPath(), "vallavan-places-" + Guid.NewGuid().ToString("N"));
    readonly WorkspaceSymbolIndex index;

    public ObjectPlaceTests()
    {
        Directory.CreateDirectory(root);
        File.WriteAllText(Path.Combine(root, "app.json"), "{ \"id\": \"7a1e0c52-3b4d-4f6e-8a9b-0c1d2e3f4a5b\", \"name\": \"Places\", \"publisher\": \"Demo\", \"version\": \"1.0.0.0\" }");
        File.WriteAllText(Path.Combine(root, "Demo.al"), Text);
        index = WorkspaceSymbolIndex.LoadFolder(root);
    }

    public void Dispose() => Directory.Delete(root, true);

    /// <summary>
    /// The line of the file, counted from 1, where text first appears: the newlines before it plus
    /// one, so "namespace" gives 1 and "using" gives 3.
    /// </summary>
    static int FileLine(string text) => Text.Substring(0, Text.IndexOf(text)).Count(c => c == '\n') + 1;

    [Fact]
    public void ACopiedPathOfAPageControlGoesBackToIt()
    {
        // The path as Copy Prism path writes it, read as the palette reads it: type, name, then the member's steps.
        const string copied = "prism:Page/Demo.Pages.%22Demo%20Card%22/PageControlArea/Content/PageControl/General/PageControl/Name";
        var path = PrismPathModule.parseUriString(copied, true);
        // Parsing then writing keeps the copied text unchanged; its first three segments are the
        // object type, the namespace-qualified percent-encoded name and the first member step.
        Assert.Equal(copied, path.UriString);
        Assert.Equal(new[] { "Page", "Demo.Pages.%22Demo%20Card%22", "PageControlArea" }, copied.Substring("prism:".Length).Split('/').Take(3));

        // Resolution is asynchronous and is run to completion here; it yields the page control's
        // node path, whose identifier sits at the field's name.
        var nodePath = FSharpAsync.RunSynchronously(PrismPathResolution.resolveAsync(path, index), null, null).ResultValue.Value;
        var control = Assert.IsType<NodePath.PageControlStep>(nodePath);
        Assert.Equal(Text.IndexOf("Name; 'A'"), control.TryDeclarationIdentifier.Value.Position.StartIndex);
        // Writing the node path back with qualified names gives the copied text again, and the
        // synchronous resolve lands on the same identifier.
        Assert.Equal(copied, PrismPathResolution.nodePathToPrismPath(nodePath, QNaming.Qualified, index).UriString);
        Assert.Equal(control.TryDeclarationIdentifier.Value, PrismPathResolution.resolve(path, null, index).ResultValue.Value.TryGetIdentifier.Value);
        // A trigger event's path goes to the element its runtime step was added to.
        var field = PrismPathResolution.appendRuntimeStep("OnAfterValidateEvent", PrismPathModule.parseUriString("prism:Table/Demo%20Item/Field/Name", true));
        Assert.Equal("Name", PrismPathResolution.resolve(field, null, index).ResultValue.Value.TryGetIdentifier.Value.Name);
    }

    [Fact]
    public async Task ALineOfTheSecondObjectIsFoundOnceUnderIt()
    {
        // Message('second') is the only line holding the word, so exactly one hit must come back
        // once the query completes, linked to the table.
        var query = new TextQuery(index, "second", false, FuncConvert.FromFunc<int, bool>(_ => true), 100, CancellationToken.None, null);
        query.Start();
        await query.Completion;
        var (link, line, _) = Assert.Single(query.CollectedLines);
        Assert.Equal("Demo Item", index.Name(link.ContextFreeObjectSymbol(index)));
        Assert.Equal(FileLine("Message('second')"), line);
    }

    [Fact]
    public void TheCodeLineSearchReadsTheSecondObjectsBodyAtItsPositions()
    {
        // The code line search cuts a procedure's body out of the object's source with the body's positions.
        var symbol = index.Objects.Single(o => o.Name == "Demo Item").Symbol;
        var body = index.Object(symbol).Procedures.Single().Node.Item2.Value.Item3;
        var source = new Vallavan.Index.ObjectStore(index).Get(ObjectReference.Of(ObjectType.Table, "Demo Item"));
        // StopIndex is inclusive, hence the plus one; the body runs from its first token's start
        // to its last token's stop.
        Assert.Equal("begin\n        Message('second');\n    end;", source.Substring(body[0].StartIndex, body[^1].StopIndex - body[0].StartIndex + 1));
    }

    [Fact]
    public void GoToLineInVsCodeOpensTheProceduresLineInTheFile()
    {
        foreach (var (name, procedure) in new[] { ("Demo Card", "Refresh"), ("Demo Item", "Touch") })
        {
            var symbol = index.Objects.Single(o => o.Name == name).Symbol;
            // The identifier's line is counted within the object, not from the start of the file.
            var position = index.Object(symbol).Procedures.Single().Identifier.Position;
            // The object's start in its file plus the line within the object, counted from 1.
            var start = index.CompilationUnit(symbol).AlObjects.Single(o => o.ObjectSymbol == symbol).StartPosition;
            Assert.Equal(FileLine("procedure " + procedure), 1 + start.Line + position.Line);
        }
    }
}
