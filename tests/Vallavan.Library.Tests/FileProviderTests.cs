/*
 * Runs PhysicalFileProvider against real temporary folders. One test reads a file under the root
 * and expects a read through ".." to a sibling file to be refused; the other lists the root at
 * growing depths. Each test removes its folders in finally, so a failed assertion leaves nothing
 * behind.
 */
using Microsoft.FSharp.Collections;
using Vallavan.FileSystem;

namespace Vallavan.Library.Tests;

public sealed class FileProviderTests
{
    [Fact]
    public void AWorkspaceFolderServesItsFilesAndRefusesNamesThatLeadOutOfIt()
    {
        var root = Directory.CreateTempSubdirectory("vallavan-files-");
        try
        {
            Directory.CreateDirectory(Path.Combine(root.FullName, "src"));
            File.WriteAllText(Path.Combine(root.FullName, "src", "Table.al"), "table 50100 Item { }");
            // The sibling file sits next to the root, not in it, so "../<root>-secret.txt" names a
            // file that really exists; the refusal must come from the provider, not from a missing
            // file.
            File.WriteAllText(Path.Combine(root.FullName, "..", root.Name + "-secret.txt"), "outside");
            var provider = new PhysicalFileProvider(PhysicalFileProviderOptions.Create(
                FilePath.New(root.FullName), Serilog.Core.Logger.None, ListModule.OfArray(new[] { AccessControl.Read })));

            var file = FileName.FromDirectoryName("src").Combine("Table.al");
            Assert.True(provider.Exists(file));
            Assert.Equal("table 50100 Item { }", IFileProvider.ReadAllText(provider, file));
            Assert.False(provider.Exists(FileName.FromFileName("missing.al")));
            Assert.Throws<UnauthorizedAccessException>(() => IFileProvider.ReadAllText(provider, FileName.FromFileName(Path.Combine("..", root.Name + "-secret.txt"))));
        }
        finally
        {
            // Deleted on its own because deleting the root recursively does not reach the sibling.
            File.Delete(Path.Combine(root.FullName, "..", root.Name + "-secret.txt"));
            root.Delete(recursive: true);
        }
    }

    [Fact]
    public void AFolderIsListedAsDeepAsTheDepthSays()
    {
        var root = Directory.CreateTempSubdirectory("vallavan-list-");
        try
        {
            Directory.CreateDirectory(Path.Combine(root.FullName, "src", "tables"));
            File.WriteAllText(Path.Combine(root.FullName, "app.json"), "{}");
            File.WriteAllText(Path.Combine(root.FullName, "src", "tables", "Item.al"), "");
            var provider = new PhysicalFileProvider(PhysicalFileProviderOptions.Create(
                FilePath.New(root.FullName), Serilog.Core.Logger.None, ListModule.OfArray(new[] { AccessControl.Read })));
            // Paths are turned to forward slashes and sorted, so the expected arrays hold on any
            // platform and in any listing order.
            string[] Names(PathRecursionDepth depth) =>
                provider.List(FilePath.Empty, depth).Select(n => n.Path.Value.Replace('\\', '/')).Order().ToArray();

            // DownTo(0) gives the root's direct entries, DownTo(1) adds one level below, and
            // Infinity reaches the file two levels down.
            Assert.Equal(new[] { "app.json", "src" }, Names(PathRecursionDepth.NewDownTo(0)));
            Assert.Equal(new[] { "app.json", "src", "src/tables" }, Names(PathRecursionDepth.NewDownTo(1)));
            Assert.Equal(new[] { "app.json", "src", "src/tables", "src/tables/Item.al" }, Names(PathRecursionDepth.Infinity));
            Assert.Empty(provider.List(FilePath.New("missing"), PathRecursionDepth.Infinity));
        }
        finally
        {
            root.Delete(recursive: true);
        }
    }
}
