/*
 * Exercises the package cache against a temporary folder, reached through a PhysicalFileProvider
 * with read and write access. Packages are folders holding an app.json. The tests check which
 * folders PackageCacheAgent lists, how a pin file named after another running process's id blocks
 * WipeAsync until that process exits, and how such pins are counted per folder name. They also
 * check how a symbol reference JSON file is split into one file per object, with progress reported
 * through a callback.
 */
using System.Diagnostics;
using System.Text.Json;
using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Control;
using Microsoft.FSharp.Core;
using Vallavan.FileSystem;
using Vallavan.Workspace;

namespace Vallavan.Start.Tests;

public sealed class PackageCacheTests : IDisposable
{
    /// <summary>
    /// xUnit creates a new instance per test, so each test gets its own cache folder, which Dispose
    /// removes.
    /// </summary>
    readonly string root = Directory.CreateTempSubdirectory("package-cache-").FullName;

    public void Dispose() => Directory.Delete(this.root, true);

    /// <summary>
    /// Blocks until the F# async finishes, so wipe and split results can be asserted directly.
    /// </summary>
    static T run<T>(FSharpAsync<T> computation) => FSharpAsync.RunSynchronously(computation, null, null);

    IFileProvider provider() =>
        new PhysicalFileProvider(PhysicalFileProviderOptions.Create(FilePath.New(this.root), Serilog.Log.Logger, ListModule.OfArray(new[] { AccessControl.Read, AccessControl.Write })));

    string package(string folder, Guid id, string name)
    {
        string directory = Path.Combine(this.root, folder);
        Directory.CreateDirectory(directory);
        // The double braces mark interpolation in this raw string, letting the JSON's single
        // braces stay literal.
        File.WriteAllText(Path.Combine(directory, "app.json"), $$"""{ "id": "{{id}}", "name": "{{name}}", "publisher": "Contoso", "version": "1.0.0.0" }""");
        return directory;
    }

    [Fact]
    public void The_default_package_cache_is_a_full_path_and_alpackages_names_it()
    {
        Assert.True(Path.IsPathFullyQualified(PackageConstants.DefaultPackageCacheDirectory));
        Assert.True(PackageConstants.TryParsePackageCachePath(".alpackages").IsCacheId);
    }

    [Fact]
    public void Packages_are_the_folders_with_an_app_json_and_no_extraction_folder()
    {
        Guid id = Guid.NewGuid();
        this.package("Contoso_Sales_1.0.0.0", id, "Sales");
        // A folder named with the temp prefix holds a valid app.json but is not listed, and
        // neither is a folder with no app.json.
        this.package(PackageConstants.TempDirectoryPrefix + "extracting", Guid.NewGuid(), "Half");
        Directory.CreateDirectory(Path.Combine(this.root, "not-a-package"));

        using var agent = new PackageCacheAgent(this.provider(), Serilog.Log.Logger);

        var package = Assert.Single(agent.Packages);
        Assert.Equal(id, package.Module.Id);
        Assert.Equal("Sales", package.Module.Name);
    }

    [Fact]
    public void A_package_another_live_process_pins_is_not_wiped_until_the_pin_goes()
    {
        Guid id = Guid.NewGuid();
        string folder = this.package("Contoso_Sales_1.0.0.0", id, "Sales");
        // The started process supplies a live process id to name the pin file; finally kills it if
        // the test stops before its own Kill.
        using var other = Process.Start(new ProcessStartInfo("sleep", "60") { UseShellExecute = false })!;
        try
        {
            string pins = Directory.CreateDirectory(Path.Combine(folder, ".pins")).FullName;
            // The pin file is named after the process id and holds an empty JSON object.
            File.WriteAllText(Path.Combine(pins, other.Id + ".json"), "{}");
            using var agent = new PackageCacheAgent(this.provider(), Serilog.Log.Logger);

            Assert.Equal(1, agent.TryGetPinCount(FilePath.New(folder)));
            PackageWipeOutcome blocked = run(agent.WipeAsync(id));
            Assert.Equal(PackageWipeOutcome.Tags.BlockedAcrossProcesses, blocked.Tag);
            Assert.True(Directory.Exists(folder));

            // The pin file is left in place, yet the next wipe succeeds, so a pin whose process
            // has exited no longer blocks removal.
            other.Kill();
            other.WaitForExit();
            PackageWipeOutcome removed = run(agent.WipeAsync(id));
            Assert.True(removed.IsRemoved);
            Assert.False(Directory.Exists(folder));
            Assert.Empty(agent.Packages);
        }
        finally
        {
            if (!other.HasExited)
                other.Kill();
        }
    }

    [Fact]
    public void Another_live_process_pin_is_counted_under_the_package_folder_name()
    {
        string folder = this.package("Contoso_Sales_1.0.0.0", Guid.NewGuid(), "Sales");
        using var other = Process.Start(new ProcessStartInfo("sleep", "60") { UseShellExecute = false })!;
        try
        {
            string pins = Directory.CreateDirectory(Path.Combine(folder, ".pins")).FullName;
            File.WriteAllText(Path.Combine(pins, other.Id + ".json"), "{}");
            using var agent = new PackageCacheAgent(this.provider(), Serilog.Log.Logger);

            var counts = agent.SnapshotForeignPinCounts();

            Assert.Equal(1, counts[FilePath.New(folder).LastNameAsPath.Name]);
        }
        finally
        {
            other.Kill();
        }
    }

    [Fact]
    public void The_symbol_file_is_split_into_one_file_an_object_namespaces_included()
    {
        File.WriteAllText(Path.Combine(this.root, "SymbolReference.json"), """
            { "Tables": [ { "Id": 18, "Name": "Customer" }, { "Id": 27, "Name": "Item" } ],
              "Namespaces": [ { "Name": "Sales", "Codeunits": [ { "Id": 80, "Name": "Sales-Post" } ] } ] }
            """);
        var reported = new List<PackageCacheProcessingStatus>();
        // Each status is recorded and an already completed async is returned, so reporting never
        // waits.
        var report = FuncConvert.FromFunc<PackageCacheProcessingStatus, FSharpAsync<Unit>>(status =>
        {
            reported.Add(status);
            return ExtraTopLevelOperators.DefaultAsyncBuilder.Zero();
        });

        // The empty path places the symbol file at the provider root; the split writes into a
        // folder named after the file without its extension.
        run(PackageCache.splitSymbolObjectsIntoSeparateFilesAsync(this.provider(), FilePath.Empty, "SymbolReference.json", true, report, Serilog.Log.Logger));

        string target = Path.Combine(this.root, "SymbolReference");
        using (JsonDocument customer = JsonDocument.Parse(File.ReadAllText(Path.Combine(target, "Tables", "18_Customer.json"))))
            Assert.Equal("Customer", customer.RootElement.GetProperty("Name").GetString());
        Assert.True(File.Exists(Path.Combine(target, "Tables", "27_Item.json")));
        // An object under a namespace goes into a subfolder named after that namespace, above the
        // object-type folder; file names take the form id_name.json.
        Assert.True(File.Exists(Path.Combine(target, "Sales", "Codeunits", "80_Sales-Post.json")));
        var partitions = reported.OfType<PackageCacheProcessingStatus.PartitioningSymbolFile>().ToList();
        // Three objects give three partitioning reports, the last carrying index 3, and a
        // Completed status is reported last of all.
        Assert.Equal(3, partitions.Count);
        Assert.Equal(3u, partitions[^1].Item2.Index);
        Assert.Equal(PackageCacheProcessingStatus.Tags.Completed, reported[^1].Tag);
    }
}
