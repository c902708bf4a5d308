/*
 * Opens the sources the Home page offers besides a folder through WorkspaceStartupAgent, as the
 * app does: a code-workspace file that lists folders, and a single package file. Each test writes
 * its files under its own temporary root, and Dispose removes that root. The open helper
 * discovers, starts and waits, then returns the symbol index the tests query. The objects helper
 * renders each object as "type id namespace name". The package helper builds a package file on
 * disk: a 40-byte header followed by a zip that holds the given entries and a manifest.
 */
using System.Diagnostics;
using System.IO.Compression;
using System.Text;
using Microsoft.FSharp.Control;
using Vallavan.FileSystem;
using Vallavan.Index.Symbol;
using Vallavan.Index.Xliff;
using Vallavan.Prism;
using Vallavan.Syntax;
using Vallavan.Workspace;

namespace Vallavan.Start.Tests;

/// <summary>The workspace sources the Home page opens besides a folder, opened through WorkspaceStartupAgent as the app does.</summary>
public sealed class WorkspaceSourcesTests : IDisposable
{
    /// <summary>
    /// xUnit creates a new instance for each test, so each test gets its own temporary folder.
    /// </summary>
    readonly string root = Directory.CreateTempSubdirectory("workspace-sources-").FullName;

    public void Dispose() => Directory.Delete(this.root, true);

    /// <summary>
    /// The full path is returned so that tests can pass it to the workspace file or compare the
    /// file's text with what the provider reads.
    /// </summary>
    string write(string path, string text)
    {
        var full = Path.Combine(this.root, path);
        Directory.CreateDirectory(Path.GetDirectoryName(full)!);
        File.WriteAllText(full, text);
        return full;
    }

    /// <summary>
    /// Each call makes a new id, so modules written by one test never share an id.
    /// </summary>
    static string appJson(string name) => $$"""{ "id": "{{Guid.NewGuid()}}", "name": "{{name}}", "publisher": "Demo", "version": "1.0.0.0" }""";

    /// <summary>
    /// Discovery is awaited before start, and the index is read only after start has finished.
    /// </summary>
    WorkspaceSymbolIndex open(WorkspaceSourceRef source)
    {
        var agent = new WorkspaceStartupAgent(source, FilePath.New(this.root));
        agent.discover().Wait();
        agent.start(new Stopwatch(), () => { }).Wait();
        return agent.Index.Value.Value;
    }

    /// <summary>
    /// An object without a namespace leaves the middle field empty, which gives two spaces, as in
    /// "Table 50100  Demo Item".
    /// </summary>
    static string[] objects(WorkspaceSymbolIndex symbols) =>
        symbols.ObjectSymbols.Select(s => $"{symbols.ObjectType(s)} {symbols.Id(s)} {symbols.TryNamespaceName(s)?.Value} {symbols.Name(s)}").ToArray();

    /// <summary>
    /// Open workspace file (showOpenWorkspaceFileDialog): the folders it lists, not the folders beside
    /// it; their translations are read and the file explorer's provider holds them.
    /// </summary>
    [Fact]
    public async Task A_workspace_file_opens_the_folders_it_lists()
    {
        this.write("App/app.json", appJson("Demo App"));
        this.write("App/Item.Table.al", "table 50100 \"Demo Item\" { }");
        this.write("App/Translations/Demo App.de-DE.xlf",
            "<xliff version=\"1.2\"><file target-language=\"de-DE\"><body><trans-unit id=\"Table 1\"><source>Demo Item</source><target>Demoartikel</target></trans-unit></body></file></xliff>");
        this.write("Test/app.json", appJson("Demo Test"));
        this.write("Test/ItemTest.Codeunit.al", "codeunit 50200 \"Demo Item Test\" { }");
        this.write("Files/Other/app.json", appJson("Not Listed"));
        this.write("Files/Other/Other.Codeunit.al", "codeunit 50300 \"Not Listed\" { }");
        // The paths are relative to the Files folder that holds the workspace file: ../App and
        // ../Test exist, ../Gone does not, and Files/Other sits beside the file without being
        // listed.
        var file = this.write("Files/Demo.code-workspace", """{ "folders": [ { "path": "../App" }, { "path": "../Test" }, { "path": "../Gone" } ] }""");

        // Opening succeeds under Strictness.Relaxed even though one listed folder is missing.
        var symbols = this.open(WorkspaceSourceRef.NewWorkspaceFile(FilePath.New(file), Strictness.Relaxed));

        Assert.Equal(new[] { "Demo App", "Demo Test" }, symbols.AllModules.Select(m => m.Name).Order());
        // Neither object declares a namespace, which is why both strings have two spaces.
        Assert.Equal(new[] { "Table 50100  Demo Item", "Codeunit 50200  Demo Item Test" }, objects(symbols));
        var translations = new WorkspaceLanguageTranslationIndexAgent(symbols);
        // The translation index is created before TryFind, which looks the unit up by its
        // trans-unit id and the language.
        await FSharpAsync.StartAsTask(translations.CreateAsync(0, "de-DE", false), null, null);
        Assert.Equal("Demoartikel", translations.TryFind(0, "de-DE", "Table 1").Value.TranslationUnit.Target.Value.Text);
        Assert.True(symbols.FileProvider.Exists(FileName.FromDirectoryName("App")) && symbols.FileProvider.Exists(FileName.FromDirectoryName("Test")));
    }

    /// <summary>
    /// A workspace file whose folders share only the root (one beside the test's build output, one in
    /// the temporary folder): the workspace's file provider reads each listed folder's files, and a
    /// listed folder without an app.json has its translations looked for in it, not in the unlisted
    /// project beside it.
    /// </summary>
    [Fact]
    public async Task A_workspace_files_folders_are_read_wherever_they_are_and_only_their_translations()
    {
        // This folder sits under the build output rather than the temporary root, so the two
        // listed folders share only the file system root; finally deletes it because Dispose does
        // not cover it.
        var far = Path.Combine(AppContext.BaseDirectory, "workspace-sources-" + Guid.NewGuid().ToString("N"));
        try
        {
            var farFile = Path.Combine(far, "App", "ItemMgt.Codeunit.al");
            Directory.CreateDirectory(Path.GetDirectoryName(farFile)!);
            File.WriteAllText(Path.Combine(far, "App", "app.json"), appJson("Demo App"));
            File.WriteAllText(farFile, "codeunit 50200 \"Demo Item Mgt.\" { }");
            var looseFile = this.write("Loose/Item.Table.al", "table 50100 \"Demo Item\" { }");
            this.write("Other/app.json", appJson("Not Listed"));
            this.write("Other/Translations/Other.de-DE.xlf",
                "<xliff version=\"1.2\"><file target-language=\"de-DE\"><body><trans-unit id=\"Table 1\"><source>Demo Item</source><target>Fremdartikel</target></trans-unit></body></file></xliff>");
            // The far folder is listed by its absolute path, serialized as a JSON string so that
            // backslashes are escaped. Loose is relative and has no app.json.
            var file = this.write("Demo.code-workspace", $$"""{ "folders": [ { "path": "Loose" }, { "path": {{System.Text.Json.JsonSerializer.Serialize(Path.GetDirectoryName(farFile))}} } ] }""");

            var symbols = this.open(WorkspaceSourceRef.NewWorkspaceFile(FilePath.New(file), Strictness.Relaxed));

            var table = symbols.ObjectSymbols.Single(s => symbols.Name(s) == "Demo Item");
            var translations = new WorkspaceLanguageTranslationIndexAgent(symbols);
            await FSharpAsync.StartAsTask(translations.CreateAsync(table, "de-DE", false), null, null);
            // Loose holds no translations, and the unlisted Other project's file with the same
            // trans-unit id must not be found, so the lookup is null.
            Assert.Null(translations.TryFind(table, "de-DE", "Table 1"));
            // The provider must return the same text as the disk for both the relative and the
            // absolute folder.
            Assert.Equal(File.ReadAllText(looseFile), IFileProvider.ReadAllText(symbols.FileProvider, FilePath.New(looseFile)));
            Assert.Equal(File.ReadAllText(farFile), IFileProvider.ReadAllText(symbols.FileProvider, FilePath.New(farFile)));
        }
        finally
        {
            Directory.Delete(far, true);
        }
    }

    void package(string path, params (string name, string text)[] entries)
    {
        // The archive leaves the stream open, so ToArray after the archive is disposed yields the
        // finished zip.
        var zip = new MemoryStream();
        using (var archive = new ZipArchive(zip, ZipArchiveMode.Create, true))
        {
            var manifest = "<Package xmlns=\"http://schemas.microsoft.com/navx/2015/manifest\"><App Id=\"7c1e0a52-0000-4000-8000-000000000011\" Name=\"Demo Package\" Publisher=\"Demo\" Version=\"2.1.0.0\" />"
                + "<Dependencies><Dependency Id=\"7c1e0a52-0000-4000-8000-000000000012\" Name=\"Demo Base\" Publisher=\"Demo\" MinVersion=\"1.0.0.0\" /></Dependencies></Package>";
            // The manifest is appended after the caller's entries, so every package carries one.
            foreach (var (name, text) in entries.Append(("NavxManifest.xml", manifest)))
            {
                using var writer = new StreamWriter(archive.CreateEntry(name).Open());
                writer.Write(text);
            }
        }
        // The header is "NAVX" followed by 36 NUL characters, which ASCII encodes as 36 zero
        // bytes, 40 bytes in all, and the zip bytes follow it.
        File.WriteAllBytes(Path.Combine(this.root, path), [.. Encoding.ASCII.GetBytes("NAVX".PadRight(40, '\0')), .. zip.ToArray()]);
    }

    /// <summary>
    /// Open package (showOpenPackageFileDialog): a workspace of the package's one module, read from
    /// its AL sources where it holds them (extracted, so they are shown from a file), else from its
    /// symbol file's objects.
    /// </summary>
    [Fact]
    public void A_package_opens_as_a_workspace_of_its_module()
    {
        this.package("Sources.app", ("src/Item.Table.al", "namespace Demo.Inventory;\n\ntable 50100 \"Demo Item\" { }"));
        // This package has no AL sources, only a symbol file with a table outside any namespace
        // and a codeunit in Demo.Sales.
        this.package("Symbols.app", ("SymbolReference.json",
            """{ "Tables": [ { "Id": 18, "Name": "Customer" } ], "Namespaces": [ { "Name": "Demo.Sales", "Codeunits": [ { "Id": 80, "Name": "Sales-Post" } ] } ] }"""));

        var sources = this.open(WorkspaceSourceRef.NewSinglePackage(FilePath.New(Path.Combine(this.root, "Sources.app"))));
        var symbols = this.open(WorkspaceSourceRef.NewSinglePackage(FilePath.New(Path.Combine(this.root, "Symbols.app"))));

        var module = Assert.Single(sources.AllModules);
        Assert.Equal(("Demo Package", new Version(2, 1, 0, 0), "Demo Base"), (module.Name, module.Version, Assert.Single(module.Dependencies).Name));
        Assert.Equal(new[] { "Table 50100 Demo.Inventory Demo Item" }, objects(sources));
        // The source from the package is extracted, so its compilation unit points to a file that
        // exists.
        Assert.True(File.Exists(Assert.Single(sources.CompilationUnits).Filestamp.Path.Value));
        Assert.Equal("Demo Package", Assert.Single(symbols.AllModules).Name);
        // Customer has no namespace, hence the double space.
        Assert.Equal(new[] { "Table 18  Customer", "Codeunit 80 Demo.Sales Sales-Post" }, objects(symbols));
    }
}
