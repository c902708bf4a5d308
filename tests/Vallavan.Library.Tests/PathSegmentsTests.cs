/*
 * A single test checks that PathSyntax.PathSegments splits a path into its root and names,
 * dropping empty parts from doubled, mixed or trailing separators, and gives nothing for an empty
 * string.
 */
using Vallavan.FileSystem;

namespace Vallavan.Library.Tests;

// The split a file system path view model (FileSystemPathViewModel.OfPathString) shows as segments.
public sealed class PathSegmentsTests
{
    [Fact]
    public void APathSplitsIntoItsRootAndNamesWithEmptyPartsDropped()
    {
        var root = Path.GetPathRoot(Path.GetTempPath());
        // The path mixes a doubled separator, the alternate separator and a trailing one, and none
        // of these adds a segment.
        var path = root + "work" + Path.DirectorySeparatorChar + Path.DirectorySeparatorChar + "app" + Path.AltDirectorySeparatorChar + "Table.al" + Path.DirectorySeparatorChar;

        Assert.Equal(new[] { root, "work", "app", "Table.al" }, PathSyntax.PathSegments(path));
        Assert.Equal(new[] { "src", "Table.al" }, PathSyntax.PathSegments("src" + Path.DirectorySeparatorChar + "Table.al"));
        Assert.Empty(PathSyntax.PathSegments(""));
    }
}
