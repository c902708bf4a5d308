using System.IO;
using Microsoft.FSharp.Core;

namespace Vallavan.Basis;

/// <summary>A path written from one of the user's well-known folders: the alias, the rest of the path under it, and both joined.</summary>
public sealed class PathAliasAnalysis
{
    public PathAliasAnalysis(string alias, string subpath)
    {
        this.Alias = alias;
        this.Subpath = subpath;
    }

    /// <summary>The folder's alias, as an environment variable reference: %LOCALAPPDATA%.</summary>
    public string Alias { get; }

    /// <summary>The rest of the path under the folder, without a leading separator.</summary>
    public string Subpath { get; }

    public string AliasedPath => this.Subpath.Length == 0 ? this.Alias : this.Alias + Path.DirectorySeparatorChar + this.Subpath;

    public override string ToString() => this.AliasedPath;
}

/// <summary>Shortens paths for display by writing the user's well-known folders as their environment variables.</summary>
public static class PathAliasing
{
    /// <summary>The aliased folders, the deepest first, so a path under the local application data is not written from the profile.</summary>
    static readonly (string Alias, Environment.SpecialFolder Folder)[] commonAliases =
    [
        ("%LOCALAPPDATA%", Environment.SpecialFolder.LocalApplicationData),
        ("%APPDATA%", Environment.SpecialFolder.ApplicationData),
        ("%USERPROFILE%", Environment.SpecialFolder.UserProfile),
    ];

    /// <summary>
    /// The path written from the first well-known folder it lies in (compared with the given
    /// comparison), or the path itself as the error when it lies in none.
    /// </summary>
    public static FSharpResult<PathAliasAnalysis, string> rewritePathWithCommonAliasing(string path, StringComparison comparison)
    {
        foreach (var (alias, folder) in commonAliases)
        {
            var root = Environment.GetFolderPath(folder).TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar);
            if (root.Length == 0 || !path.StartsWith(root, comparison))
            {
                continue;
            }
            if (path.Length == root.Length)
            {
                return FSharpResult<PathAliasAnalysis, string>.NewOk(new PathAliasAnalysis(alias, ""));
            }
            char next = path[root.Length];
            if (next == Path.DirectorySeparatorChar || next == Path.AltDirectorySeparatorChar)
            {
                return FSharpResult<PathAliasAnalysis, string>.NewOk(new PathAliasAnalysis(alias, path.Substring(root.Length + 1)));
            }
        }
        return FSharpResult<PathAliasAnalysis, string>.NewError(path);
    }
}
