/*
 * Tests the SteamDetector library. ReadKVFile.readFile parses a libraryfolders.vdf into nested
 * values indexed by key, and throws with a message for a missing file. SteamFinder.getInstance
 * reports Steam as not installed, with an error, when run without a Windows registry.
 */
using Torvalio.Utils.SteamDetector;
using Torvalio.Utils.SteamDetector.utils;

namespace Torvalio.Utils.SteamDetector.Tests;

public sealed class SteamDetectorTests
{
    [Fact]
    public void readFile_reads_the_libraries_of_a_libraryfolders_vdf()
    {
        var path = Path.Combine(Directory.CreateTempSubdirectory("steam-").FullName, "libraryfolders.vdf");
        File.WriteAllText(path, """
            "libraryfolders"
            {
                "contentstatsid"    "123"
                "0"
                {
                    "path"      "C:\\Program Files (x86)\\Steam"
                    "apps"
                    {
                        "4000"      "3901234567"
                    }
                }
            }
            """);

        var folders = ReadKVFile.readFile(path);

        Assert.Equal("libraryfolders", folders.Name);
        // Backslashes come back exactly as written in the file, still doubled, so the parser does
        // not unescape them.
        Assert.Equal(@"C:\\Program Files (x86)\\Steam", folders["0"]["path"].ToString());
        // Nested blocks are reached by chained indexers, one key per level.
        Assert.NotNull(folders["0"]["apps"]["4000"]);
    }

    [Fact]
    public void readFile_refuses_a_missing_file()
    {
        var e = Assert.Throws<Exception>(() => ReadKVFile.readFile("/nonexistent/libraryfolders.vdf"));

        Assert.Equal("/nonexistent/libraryfolders.vdf does not exist", e.Message);
    }

    [Fact]
    public void getInstance_answers_not_installed_with_its_message_where_there_is_no_registry()
    {
        // getInstance still returns an object here instead of throwing, and its answers describe
        // Steam as not installed.
        var steam = new SteamFinder().getInstance();

        Assert.False(steam.isInstalled());
        Assert.False(steam.getResult());
        Assert.Null(steam.installPath());
        Assert.False(string.IsNullOrEmpty(steam.getError()));
    }
}
