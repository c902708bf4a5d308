namespace Vallavan.Prism;

using Microsoft.FSharp.Core;
using Vallavan.FileSystem;

public partial class LibGit2SharpHelper {
    /// <summary>
    /// Traverse the path hierarchy until the .git directory is found. If none can be found, returns
    /// <see cref="FSharpOption{T}.None"/>.
    /// </summary>
    /// <seealso cref="LibGit2Sharp.Repository.Discover(string)"/>
    public static FSharpOption<FilePath> Discover(FilePath path) => Discover(path.Value);

    /// <summary>
    /// Traverse the path hierarchy until the .git directory is found. If none can be found, returns
    /// <see cref="FSharpOption{T}.None"/>.
    /// </summary>
    /// <seealso cref="LibGit2Sharp.Repository.Discover(string)"/>
    public static FSharpOption<FilePath> Discover(string path)
        => Disabled? null
            : LibGit2Sharp.Repository.Discover(path) is { } repoPath
            && !string.IsNullOrWhiteSpace(repoPath)
                ? FSharpOption<FilePath>.Some(FilePath.New(new[] { repoPath }))
                : null;
}
