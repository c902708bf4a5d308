/*
 * Sets up one temporary AL workspace for the test class through an xUnit class fixture, loads it
 * into a WorkspaceSymbolIndex, and runs the label tokenizer, the procedure body finder,
 * translation resolution, the translation index and the free-text query against it. The fixture's
 * table and codeunit text also serve as expected values, so line numbers and offsets in the
 * asserts depend on their exact layout. The XLIFF file's trans-unit id ties the table to its
 * Danish target.
 */
using System.Threading;
using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Core;
using Vallavan.Basis;
using Vallavan.FileSystem;
using Vallavan.Index.Symbol;
using Vallavan.Index.Xliff;
using Vallavan.Services.WorkspaceQuery;
using Vallavan.Syntax;
using Vallavan.Syntax.Xliff;

namespace Vallavan.Search.Tests;

/// <summary>A workspace folder written by the test: an app.json, a table, a codeunit and a Danish XLIFF file.</summary>
public sealed class SearchFolder : IDisposable
{
    public const string TableText =
        "table 50100 \"Demo Customer\"\n" +
        "{\n" +
        "    Caption = 'Demo Customer';\n" +
        "    fields\n" +
        "    {\n" +
        "        field(1; \"No.\"; Code[20]) { }\n" +
        "        field(2; Name; Text[100]) { }\n" +
        "    }\n" +
        "}\n";

    public const string CodeunitText =
        "codeunit 50101 \"Demo Customer Mgt.\"\n" +
        "{\n" +
        "    procedure Rename(var Customer: Record \"Demo Customer\"; NewName: Text[100])\n" +
        "    begin\n" +
        "        Customer.Name := NewName;\n" +
        "        Customer.Modify();\n" +
        "    end;\n" +
        "}\n";

    /// <summary>
    /// The translation index is looked up by this id, so it must match the trans-unit id written
    /// into the XLIFF file below.
    /// </summary>
    public const string TranslationId = "Table 1 - Property 2879900210";

    public string Root { get; } = Path.Combine(Path.GetTempPath(), "vallavan-search-" + Guid.NewGuid().ToString("N"));

    public SearchFolder()
    {
        Directory.CreateDirectory(Path.Combine(Root, "src"));
        Directory.CreateDirectory(Path.Combine(Root, "Translations"));
        File.WriteAllText(Path.Combine(Root, "app.json"),
            "{ \"id\": \"0c2a6f3e-6b1d-4e0a-9d5b-7e3c1a2b4f60\", \"name\": \"Demo App\", \"publisher\": \"Demo Publisher\", \"version\": \"1.0.0.0\" }");
        File.WriteAllText(Path.Combine(Root, "src", "DemoCustomer.Table.al"), TableText);
        File.WriteAllText(Path.Combine(Root, "src", "DemoCustomerMgt.Codeunit.al"), CodeunitText);
        File.WriteAllText(Path.Combine(Root, "Translations", "Demo App.da-DK.xlf"),
            "<?xml version=\"1.0\" encoding=\"utf-8\"?>\n" +
            "<xliff version=\"1.2\" xmlns=\"urn:oasis:names:tc:xliff:document:1.2\">\n" +
            "  <file datatype=\"xml\" source-language=\"en-US\" target-language=\"da-DK\" original=\"Demo App\">\n" +
            "    <body><group id=\"body\">\n" +
            "      <trans-unit id=\"" + TranslationId + "\"><source>Demo Customer</source><target>Demokunde</target></trans-unit>\n" +
            "    </group></body>\n" +
            "  </file>\n" +
            "</xliff>\n");
    }

    public void Dispose() => Directory.Delete(Root, true);
}

public class SearchTests : IClassFixture<SearchFolder>
{
    readonly WorkspaceSymbolIndex index;

    /// <summary>
    /// xUnit shares one fixture across the class's tests but builds a new class instance per test,
    /// so every test reads the same folder and builds its own index.
    /// </summary>
    public SearchTests(SearchFolder folder) => index = WorkspaceSymbolIndex.LoadFolder(folder.Root);

    /// <summary>
    /// Single throws unless exactly one object symbol has the name, so object names in the fixture
    /// must stay unique.
    /// </summary>
    int Symbol(string name) => index.ObjectSymbols.Single(symbol => index.Name(symbol) == name);

    [Fact]
    public void LabelTextSplitsAMessageIntoPlaceholdersFieldsAndLineBreaks()
    {
        // A backslash is a line break, %n a placeholder, #n#### a dialog field and @n@@@ a
        // progress indicator; each index is the digit after the leading character.
        var tokens = LabelText.tokenize("Posting %1\\#2#### done @3@@@");

        Assert.Equal("Posting ", Assert.IsType<LabelToken.Literal>(tokens[0]).Item);
        var placeholder = Assert.IsType<LabelToken.Placeholder>(tokens[1]);
        Assert.Equal(("%1", 1), (placeholder.text, placeholder.index));
        Assert.IsType<LabelToken.LineBreak>(tokens[2]);
        var field = Assert.IsType<LabelToken.DialogField>(tokens[3]);
        Assert.Equal(("#2####", 2), (field.text, field.index));
        Assert.Equal(" done ", Assert.IsType<LabelToken.Literal>(tokens[4]).Item);
        var indicator = Assert.IsType<LabelToken.ProgressIndicator>(tokens[5]);
        Assert.Equal(("@3@@@", 3), (indicator.text, indicator.index));
        Assert.Equal(6, tokens.Length);

        // Descriptions are split on commas and semicolons into number = text pairs; the repeated
        // %1 keeps its first text, leaving two entries.
        var descriptions = LabelText.placeholderDescriptions("%1 = Document No., %2 = Amount; %1 = again");
        Assert.Equal("Document No.", descriptions[1]);
        Assert.Equal("Amount", descriptions[2]);
        Assert.Equal(2, descriptions.Count);
    }

    [Fact]
    public void TheCodeLineSearchReadsAProcedureBodyBetweenItsBeginAndEndKeywords()
    {
        var codeunit = index.Object(Symbol("Demo Customer Mgt.")).Object;
        // The codeunit has one procedure, and the markers' StartIndex values are offsets into
        // CodeunitText itself.
        var markers = Vallavan.Prism.FindCode.bodyMarkers(codeunit.Procedures.Flatten().Single().Item2.Value.Item3);

        Assert.Equal("begin", SearchFolder.CodeunitText.Substring(markers[0].StartIndex, "begin".Length));
        Assert.Equal("end;", SearchFolder.CodeunitText.Substring(markers[1].StartIndex, "end;".Length));
    }

    /// <summary>
    /// A null target gives a unit with no target; file, app id and app name are the same for every
    /// unit built here.
    /// </summary>
    static Tuple<TranslationUnitMatch, ContextualizedXliffTranslationUnit> Unit(TranslationUnitMatch match, string target) =>
        Tuple.Create(match, new ContextualizedXliffTranslationUnit(
            new XliffTranslationUnit("id", "Demo Customer", target == null ? null : FSharpOption<XliffTarget>.Some(new XliffTarget(target, null)), FSharpList<XliffNote>.Empty, FilePath.New("a.xlf")),
            FilePath.New("a.xlf"), Guid.Empty, "Demo App", true));

    [Fact]
    public void ATranslationFoundByIdWinsAndDisagreeingOrMissingTargetsGiveNone()
    {
        // A ById match is chosen over a BySource match even though their targets differ.
        var byIdWins = LanguageTranslation.resolveTranslation(new[] { Unit(TranslationUnitMatch.BySource, "Kunde"), Unit(TranslationUnitMatch.ById, "Demokunde") });
        Assert.Equal("Demokunde", Assert.IsType<TranslationUnitResult.Match>(byIdWins).Item.TranslationUnit.Target.Value.Text);

        // Two BySource matches with different targets resolve to Invalid.
        var disagreeing = LanguageTranslation.resolveTranslation(new[] { Unit(TranslationUnitMatch.BySource, "Kunde"), Unit(TranslationUnitMatch.BySource, "Debitor") });
        Assert.True(disagreeing.IsInvalid);

        // A ById match with no target counts as NotFound.
        var untranslated = LanguageTranslation.resolveTranslation(new[] { Unit(TranslationUnitMatch.ById, null) });
        Assert.True(untranslated.IsNotFound);
    }

    [Fact]
    public async Task TheTranslationIndexReadsTheFilesOfThePairsTargetLanguage()
    {
        var agent = new WorkspaceLanguageTranslationIndexAgent(index);
        var table = Symbol("Demo Customer");
        var pair = new LanguageToLanguage(new LanguageTag("en-US"), new LanguageTag("da-DK"));

        // TryFind runs after CreateAsync completes and finds the unit by table, language pair and
        // XLIFF id.
        await Microsoft.FSharp.Control.FSharpAsync.StartAsTask(agent.CreateAsync(table, pair, false), null, null);

        var unit = agent.TryFind(table, pair, SearchFolder.TranslationId);
        Assert.NotNull(unit);
        Assert.Equal("Demokunde", unit.Value.TranslationUnit.Target.Value.Text);
    }

    static async Task<TextQuery> Run(WorkspaceSymbolIndex index, string pattern, bool caseSensitive, int limit)
    {
        // The filter accepts every object id; Start launches the search, and Completion is awaited
        // so the collected lines and counts are final when read.
        var query = new TextQuery(index, pattern, caseSensitive, FSharpFunc<int, bool>.FromConverter(_ => true), limit, CancellationToken.None, null);
        query.Start();
        await query.Completion;
        return query;
    }

    [Fact]
    public async Task TheFreeTextSearchFindsEachMatchingLineOnceWithItsNumberUpToTheLimit()
    {
        var all = await Run(index, "name", false, 100);
        var lines = all.CollectedLines.Select(line => (index.Name(line.Item1.ContextFreeObjectSymbol(index)), line.Item2, line.Item3.Trim())).ToList();
        Assert.Equal(new[]
        {
            ("Demo Customer", 7, "field(2; Name; Text[100]) { }"),
            ("Demo Customer Mgt.", 3, "procedure Rename(var Customer: Record \"Demo Customer\"; NewName: Text[100])"),
            ("Demo Customer Mgt.", 5, "Customer.Name := NewName;"),
        }, lines);
        Assert.Equal(2, all.SearchedObjectCount);

        // Case-sensitive Name still hits the same three lines, since each holds Name in that case,
        // while NAME hits none.
        var caseSensitive = await Run(index, "Name", true, 100);
        Assert.Equal(3, caseSensitive.LineCount);
        Assert.Empty((await Run(index, "NAME", true, 100)).CollectedLines);

        // With a limit of 2, the first two lines are realized and the third is counted as dropped,
        // so LineCount exceeds MaxLineCount.
        var limited = await Run(index, "name", false, 2);
        Assert.Equal(2, limited.RealizedLineCount);
        Assert.Equal(1, limited.DroppedLineCount);
        Assert.True(limited.LineCount > limited.MaxLineCount);
    }
}
