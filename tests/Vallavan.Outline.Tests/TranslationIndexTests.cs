using Microsoft.FSharp.Control;
using Vallavan.Basis;
using Vallavan.Index.Symbol;
using Vallavan.Index.Xliff;
using Vallavan.Syntax;
using Vallavan.Workspace;

namespace Vallavan.Outline.Tests;

/// <summary>
/// A workspace's translations are read for the language the workspace shows (its source to the
/// target chosen): the XLIFF files of that target language, not the others.
/// </summary>
public sealed class TranslationIndexTests : IDisposable
{
    const string AppId = "0c8f4b2a-6d1e-4f3a-9b7c-5e2d1a0f8c33";

    readonly string root = Path.Combine(Path.GetTempPath(), "vallavan-outline-" + Guid.NewGuid().ToString("N"));

    public TranslationIndexTests()
    {
        Directory.CreateDirectory(Path.Combine(root, "src"));
        Directory.CreateDirectory(Path.Combine(root, "Translations"));
        File.WriteAllText(Path.Combine(root, "app.json"),
            "{ \"id\": \"" + AppId + "\", \"name\": \"Demo App\", \"publisher\": \"Demo Publisher\", \"version\": \"1.0.0.0\" }");
        File.WriteAllText(Path.Combine(root, "src", "Item.Table.al"),
            "table 50100 \"Demo Item\"\n{\n    Caption = 'Demo Item';\n    fields\n    {\n        field(1; \"No.\"; Code[20]) { }\n    }\n}\n");
        File.WriteAllText(Path.Combine(root, "Translations", "Demo App.de-DE.xlf"), Xliff("de-DE", "Demo-Artikel"));
        File.WriteAllText(Path.Combine(root, "Translations", "Demo App.fr-FR.xlf"), Xliff("fr-FR", "Article démo"));
    }

    static string Xliff(string target, string text) =>
        "<?xml version=\"1.0\" encoding=\"utf-8\"?>\n" +
        "<xliff version=\"1.2\" xmlns=\"urn:oasis:names:tc:xliff:document:1.2\">\n" +
        "  <file datatype=\"xml\" source-language=\"en-US\" target-language=\"" + target + "\" original=\"Demo App\">\n" +
        "    <body><group id=\"body\">\n" +
        "      <trans-unit id=\"Table 1 - Property 2879900210\"><source>Demo Item</source><target>" + text + "</target></trans-unit>\n" +
        "    </group></body>\n  </file>\n</xliff>\n";

    public void Dispose() => Directory.Delete(root, true);

    [Fact]
    public void AnObjectsTranslationsAreReadForTheChosenTargetLanguage()
    {
        var index = WorkspaceSymbolIndex.LoadFolder(root);
        var symbol = index.TryContextFreeObjectSymbol(new QualifiedObjectReference(Guid.Parse(AppId), ObjectReference.Of(ObjectType.Table, "Demo Item"))).Item;
        var agent = new WorkspaceLanguageTranslationIndexAgent(index);
        var german = new LanguageToLanguage(new LanguageTag("en-US"), new LanguageTag("de-DE"));

        Assert.False(agent.HasObjectTranslationsReady(symbol, german, false));
        FSharpAsync.RunSynchronously(agent.CreateAsync(symbol, german, false), null, null);

        Assert.True(agent.HasObjectTranslationsReady(symbol, german, false));
        var unit = agent.TryFind(symbol, german, "Table 1 - Property 2879900210");
        Assert.NotNull(unit);
        Assert.Equal("Demo-Artikel", unit.Value.TranslationUnit.Target.Value.Text);
    }
}
