/*
 * Runs the file and archive library against real files in a temporary folder that each test class
 * instance creates and Dispose deletes; xUnit builds a new instance per test, so no two tests
 * share a folder. The helpers write text files and archives at paths relative to that folder. The
 * tests then call the archive, transfer, edit, rename, move, copy, sizing, catalog, preview and
 * estimate types and check what they leave on disk.
 */
using System.IO.Compression;
using System.Text;
using System.Text.Json.Nodes;
using SharpCompress.Archives;
using SharpCompress.Readers;

namespace Prism.Core.Tests;

public sealed class FileLibraryTests : IDisposable
{
    /// <summary>
    /// Created once per instance with a unique name under the system temp folder; every helper and
    /// test resolves its relative paths against it.
    /// </summary>
    private readonly string temp = Directory.CreateTempSubdirectory("prism-core-").FullName;

    /// <summary>
    /// Recursive delete, so nested folders and archives a test leaves behind go too.
    /// </summary>
    public void Dispose() => Directory.Delete(temp, true);

    /// <summary>
    /// CreateDirectory returns an existing folder unchanged, so this also serves to pre-create a
    /// clash target such as dst/tree.
    /// </summary>
    private string Folder(string name) => Directory.CreateDirectory(Path.Combine(temp, name)).FullName;

    /// <summary>
    /// Parent folders are created first, so nested paths like "scan/sub/b.bin" work; an existing
    /// file is overwritten.
    /// </summary>
    private string Write(string path, string text)
    {
        path = Path.Combine(temp, path);
        Directory.CreateDirectory(Path.GetDirectoryName(path)!);
        File.WriteAllText(path, text);
        return path;
    }

    /// <summary>
    /// Each (key, text) pair becomes one entry holding the text's UTF-8 bytes, stamped with the
    /// current local time.
    /// </summary>
    private string MakeArchive(string name, CreateFormat format, params (string Key, string Text)[] files)
    {
        string path = Path.Combine(temp, name);
        // Both using scopes end before the return, so the writer is disposed before the file
        // stream and the archive is complete when a test opens it.
        using (var output = File.Create(path))
        using (var writer = ArchiveFormats.Writer(output, format))
            foreach (var (key, text) in files)
                writer.Write(key, new MemoryStream(Encoding.UTF8.GetBytes(text)), DateTime.Now);
        return path;
    }

    private static string[] ZipKeys(string path)
    {
        using var zip = ZipFile.OpenRead(path);
        // Sorted ordinally, so assertions do not depend on the order the entries were written in.
        return [.. zip.Entries.Select(x => x.FullName).Order(StringComparer.Ordinal)];
    }

    [Fact]
    public void Folder_sizes_of_a_made_zip_add_each_folder_into_its_parents()
    {
        // Expected totals: root 5 + 7 + 3 = 15 bytes in 3 files under 2 folders (docs, docs/sub);
        // docs/ holds 5 + 7 = 12 bytes in 2 files and 1 folder.
        string zip = MakeArchive("sizes.zip", CreateFormat.Zip, ("docs/a.txt", "12345"), ("docs/sub/b.txt", "1234567"), ("c.txt", "123"));
        ArchiveListing listing;
        // The listing is copied out of the entries while the archive is open, so it stays usable
        // after the archive is disposed.
        using (var archive = ArchiveFactory.OpenArchive(zip, new ReaderOptions()))
            listing = new(zip, [.. archive.Entries.Select(x => new ArchiveEntryInfo(x.Key!, x.IsDirectory, x.Size, x.LastModifiedTime, x.IsEncrypted))]);

        var sizes = ArchiveFolderSizes.Calculate(listing);

        Assert.Equal((15L, 3L, 2L), (sizes[""].Result.Bytes, sizes[""].Result.Files, sizes[""].Result.Folders));
        Assert.Equal((12L, 2L, 1L), (sizes["docs/"].Result.Bytes, sizes["docs/"].Result.Files, sizes["docs/"].Result.Folders));
        Assert.Equal(7L, sizes["docs/sub/"].Result.Bytes);
        Assert.Equal(12L, FolderSizer.FromArchive(listing, "docs").Bytes);
        // Children of "docs" list the folder "sub" before the file "a.txt".
        Assert.Equal(["sub", "a.txt"], listing.Children("docs").Select(x => x.Name));
    }

    /// <summary>
    /// BZip2 compresses a single stream, so its row uses a bare file name where the other formats
    /// use a path inside a folder.
    /// </summary>
    [Theory]
    [InlineData(CreateFormat.Zip, "pack.zip", "docs/a.txt")]
    [InlineData(CreateFormat.SevenZip, "pack.7z", "docs/a.txt")]
    [InlineData(CreateFormat.TarGZip, "pack.tar.gz", "docs/a.txt")]
    [InlineData(CreateFormat.BZip2, "notes.txt.bz2", "notes.txt")]
    public void Extract_reads_each_kind_of_archive_the_library_writes(CreateFormat format, string name, string key)
    {
        string archive = MakeArchive(name, format, (key, "hello"));
        string output = Path.Combine(temp, "out");

        var result = new ArchiveService().Extract(archive, new ExtractionOptions(output), [], null, null, CancellationToken.None);

        Assert.Equal(1, result.Written);
        Assert.Equal("hello", File.ReadAllText(Path.Combine(output, key)));
    }

    [Fact]
    public void Archive_clipboard_stages_the_selected_folder_relative_to_the_open_prefix()
    {
        string zip = MakeArchive("clip.zip", CreateFormat.Zip, ("docs/sub/b.txt", "bee"), ("docs/a.txt", "a"), ("other.txt", "o"));
        var transfer = new ArchiveTransfer(Path.Combine(temp, "clipboard"));

        // With "docs/" as the open prefix, the staged copy of "docs/sub/" is a folder named "sub"
        // whose b.txt sits directly inside it.
        string[] staged = transfer.Stage(new ArchiveService(), zip, "docs/", ["docs/sub/"], "", 1 << 20, new Progress<WorkProgress>(), CancellationToken.None);

        string folder = Assert.Single(staged);
        Assert.Equal("sub", Path.GetFileName(folder));
        Assert.Equal("bee", File.ReadAllText(Path.Combine(folder, "b.txt")));
    }

    [Fact]
    public void An_archive_entry_escaping_the_target_folder_is_refused_and_the_staged_job_removed()
    {
        string zip = Path.Combine(temp, "evil.zip");
        // The entry name starts with "../", so extracting it as written would land outside the
        // target folder.
        using (var archive = ZipFile.Open(zip, ZipArchiveMode.Create))
        using (var writer = new StreamWriter(archive.CreateEntry("../evil.txt").Open()))
            writer.Write("x");
        var transfer = new ArchiveTransfer(Path.Combine(temp, "clipboard"));

        var error = Assert.Throws<IOException>(() => transfer.Stage(new ArchiveService(), zip, "", ["docs"], "", 1 << 20, new Progress<WorkProgress>(), CancellationToken.None));

        // The refusal names the offending entry, and the later checks expect the clipboard root to
        // be emptied and no evil.txt to exist anywhere under the temp folder.
        Assert.Contains("../evil.txt", error.Message);

        Assert.Empty(Directory.EnumerateFileSystemEntries(transfer.Root));
        Assert.Empty(Directory.EnumerateFiles(temp, "evil.txt", SearchOption.AllDirectories));
    }

    [Fact]
    public void Zip_edit_adds_and_removes_entries_and_keeps_a_backup_of_the_original()
    {
        string zip = MakeArchive("edit.zip", CreateFormat.Zip, ("keep.txt", "k"), ("old/one.txt", "1"), ("old/two.txt", "2"));
        string added = Write("in/new.txt", "new");

        // Adding in/new.txt under "docs" yields docs/new.txt, and removing "old" drops both
        // entries below it; the returned backup path still lists the original three entries.
        string backup = ZipEditor.Edit(zip, [added], ["old"], "docs", 1 << 20);

        Assert.Equal(["docs/new.txt", "keep.txt"], ZipKeys(zip));
        Assert.Equal(["keep.txt", "old/one.txt", "old/two.txt"], ZipKeys(backup));
        Assert.Empty(Directory.EnumerateFiles(temp, "*.partial"));
    }

    [Fact]
    public void Batch_rename_plans_and_applies_names_and_refuses_a_taken_name()
    {
        string a = Write("ren/draft a.txt", "a"), b = Write("ren/draft b.txt", "b");

        // "draft" becomes "final" and number: true appends 001, 002 in input order before the
        // extension.
        var changes = BatchRename.Plan([a, b], "draft", "final", "", "", number: true);
        BatchRename.Apply(changes);

        Assert.Equal(["final a 001.txt", "final b 002.txt"], Directory.GetFiles(Path.GetDirectoryName(a)!).Select(Path.GetFileName).Order());
        Write("ren/draft c.txt", "c");
        // Renaming draft c to "final a 001" hits the file the first apply produced, so planning
        // throws.
        var error = Assert.Throws<IOException>(() => BatchRename.Plan([Path.Combine(temp, "ren/draft c.txt")], "draft c", "final a 001", "", "", false));
        Assert.Contains("already uses the name", error.Message);
    }

    [Fact]
    public void Batch_rename_apply_undoes_finished_renames_when_a_later_one_fails()
    {
        string a = Write("ren/a.txt", "a"), b = Write("ren/b.txt", "b");
        // Plans a.txt to x-a.txt and b.txt to x-b.txt; creating x-b.txt afterwards makes the
        // second rename fail during Apply.
        var changes = BatchRename.Plan([a, b], "", "", "x-", "", false);
        Write("ren/x-b.txt", "taken after planning");

        Assert.Throws<IOException>(() => BatchRename.Apply(changes));

        // After the failure the first rename has been reversed: a.txt exists again and x-a.txt
        // does not.
        Assert.True(File.Exists(a));
        Assert.False(File.Exists(Path.Combine(temp, "ren/x-a.txt")));
    }

    [Fact]
    public void Move_carries_items_into_the_destination_and_keeps_both_on_a_clash()
    {
        string file = Write("src/f.txt", "moved"), folder = Folder("src/tree");
        Write("src/tree/inner.txt", "i");
        string destination = Folder("dst");
        Write("dst/f.txt", "existing");

        // The moved file clashes with the existing dst/f.txt, so KeepBoth stores it as "f
        // (2).txt"; the folder has no clash and moves whole.
        int moved = FileMove.Move([file, folder], destination, ConflictPolicy.KeepBoth);

        Assert.Equal(2, moved);
        Assert.Equal("moved", File.ReadAllText(Path.Combine(destination, "f (2).txt")));
        Assert.Equal("existing", File.ReadAllText(Path.Combine(destination, "f.txt")));
        Assert.True(File.Exists(Path.Combine(destination, "tree", "inner.txt")));
        Assert.False(File.Exists(file) || Directory.Exists(folder));
    }

    [Fact]
    public void Move_refuses_to_replace_a_whole_folder_and_skips_on_request()
    {
        string folder = Folder("src/tree"), destination = Folder("dst");
        Folder("dst/tree");

        // Replace refuses because dst/tree already exists as a folder, and Skip moves nothing; in
        // both cases the source stays.
        Assert.Throws<IOException>(() => FileMove.Move([folder], destination, ConflictPolicy.Replace));
        Assert.Equal(0, FileMove.Move([folder], destination, ConflictPolicy.Skip));
        Assert.True(Directory.Exists(folder));
    }

    [Theory]
    [InlineData(ConflictPolicy.KeepBoth, 2, "old", "new")]
    [InlineData(ConflictPolicy.Skip, 0, "old", null)]
    [InlineData(ConflictPolicy.Replace, 2, "new", null)]
    public void Copy_settles_a_name_clash_by_the_conflict_policy(ConflictPolicy policy, int copied, string kept, string? beside)
    {
        Write("src/tree/a.txt", "new");
        Write("dst/tree/a.txt", "old");
        string destination = Path.Combine(temp, "dst");

        // The clash is on the folder "tree": KeepBoth writes "tree (2)" beside it, Skip copies
        // nothing, Replace overwrites a.txt; the source is never removed.
        int count = FileOperations.Copy([Path.Combine(temp, "src/tree")], destination, null, CancellationToken.None, policy);

        Assert.Equal(copied, count);
        Assert.Equal(kept, File.ReadAllText(Path.Combine(destination, "tree", "a.txt")));
        string other = Path.Combine(destination, "tree (2)", "a.txt");
        Assert.Equal(beside, File.Exists(other) ? File.ReadAllText(other) : null);
        Assert.True(File.Exists(Path.Combine(temp, "src/tree/a.txt")));
    }

    [Fact]
    public void A_linked_folder_is_refused_as_a_move_destination()
    {
        string file = Write("src/f.txt", "f"), real = Folder("real");
        string link = Path.Combine(temp, "link");
        // The destination is a symbolic link; the move must throw, leave the file in place and
        // write nothing into the real folder.
        Directory.CreateSymbolicLink(link, real);

        Assert.Throws<IOException>(() => FileMove.Move([file], link, ConflictPolicy.KeepBoth));
        Assert.True(File.Exists(file));
        Assert.Empty(Directory.EnumerateFileSystemEntries(real));
    }

    [Fact]
    public void Folder_sizes_are_scanned_saved_and_loaded_as_stale_until_measured_again()
    {
        string root = Folder("scan");
        Write("scan/a.bin", new string('a', 100));
        Write("scan/sub/b.bin", new string('b', 50));
        string saved = Path.Combine(temp, "index", "sizes.json");
        using (var index = new FolderSizeIndex(watchChanges: false))
        {
            // 100 + 50 = 150 bytes in 2 files and 1 subfolder, and a fresh scan must agree.
            var measured = index.Measure(root);
            Assert.Equal((150L, 2L, 1L), (measured.Result.Bytes, measured.Result.Files, measured.Result.Folders));
            Assert.Equal(measured.Result.Bytes, FolderSizer.Scan(root).Bytes);
            index.Save(saved);
        }
        // A journal checkpoint that cannot be replayed leaves the restored totals stale.
        var json = JsonNode.Parse(File.ReadAllText(saved))!;
        json["Journals"] = new JsonArray(new JsonObject { ["Root"] = root, ["JournalId"] = 1, ["NextUsn"] = 0 });
        File.WriteAllText(saved, json.ToJsonString());
        // Adds 25 bytes after saving, so the saved total no longer matches the disk.
        Write("scan/sub/c.bin", new string('c', 25));

        using var loaded = new FolderSizeIndex(watchChanges: false);
        Assert.Equal(2, loaded.Load(saved));
        loaded.RecoverJournalChanges();

        // The restored 150 bytes are kept but marked stale; measuring again gives 150 + 25 = 175.
        Assert.True(loaded.TryGet(root, out var restored));
        Assert.True(restored!.IsStale);
        Assert.Equal(150L, restored.Result.Bytes);
        Assert.Equal(175L, loaded.Measure(root).Result.Bytes);
    }

    [Fact]
    public void Catalog_finds_observed_files_by_name_part_and_extension()
    {
        Write("cat/Quarterly Report.txt", "r");
        Write("cat/sub/notes.md", "n");
        Write("cat/sub/report-draft.md", "d");
        using var catalog = new SearchCatalog(Path.Combine(temp, "catalog", "catalog.db"));
        // Each entry the size scan visits is passed to the catalog, and Flush writes them before
        // searching.
        using (var index = new FolderSizeIndex(watchChanges: false) { EntryObserved = entry => catalog.Observe(entry, 1) })
            index.Measure(Path.Combine(temp, "cat"));
        catalog.Flush();

        // Name matching ignores case and matches any part of a name; the extension filter keeps
        // only .md files.
        Assert.Equal(["Quarterly Report.txt", "report-draft.md"], catalog.Search(new SearchQuery("REPORT")).Select(x => x.Name));
        Assert.Equal(["report-draft.md"], catalog.Search(new SearchQuery("report", Extension: "md")).Select(x => x.Name));
        Assert.Equal(["notes.md"], catalog.Search(new SearchQuery("no")).Select(x => x.Name));
    }

    [Fact]
    public void Preview_decodes_text_and_shows_binary_as_hex()
    {
        // UTF-16 little-endian bytes behind their byte order mark must decode back to the same
        // text.
        byte[] utf16 = [.. Encoding.Unicode.GetPreamble(), .. Encoding.Unicode.GetBytes("héllo")];

        Assert.Equal("héllo", PreviewContent.DecodeText(utf16, false));
        // Twenty bytes with the binary flag set give hex rows of 16 bytes with offsets 0000 and
        // 0010, followed by the two size notes.
        string hex = PreviewContent.DecodeText([0x50, 0x4B, 0x00, 0x03, .. new byte[16]], true);
        Assert.StartsWith("Binary preview\n\n0000  50 4B 00 03 00", hex);
        Assert.Contains("0010  00 00 00 00 ", hex);
        Assert.EndsWith("[First 512 bytes shown]\n\n[First 64 KB shown]", hex);
    }

    [Fact]
    public void Compression_estimate_samples_the_selection_and_refuses_folders_for_single_file_formats()
    {
        string folder = Folder("est");
        // "compressible text " is 18 characters repeated 2000 times, giving 36000 bytes of ASCII.
        Write("est/a.txt", string.Concat(Enumerable.Repeat("compressible text ", 2000)));

        var sample = CompressionEstimator.Sample([folder], CancellationToken.None);
        var estimate = CompressionEstimator.Estimate(sample, CreateFormat.Zip, CancellationToken.None);

        Assert.Equal(36000L, estimate.OriginalBytes);
        Assert.InRange(estimate.HighBytes, estimate.LowBytes, 36000L);
        // GZip holds a single file, so a sample taken from a folder is refused.
        Assert.Throws<IOException>(() => CompressionEstimator.Estimate(sample, CreateFormat.GZip, CancellationToken.None));
    }
}
