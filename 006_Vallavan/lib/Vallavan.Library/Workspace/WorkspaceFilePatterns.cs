using System.Text.RegularExpressions;
using Microsoft.FSharp.Core;

namespace Vallavan.Workspace;

/// <summary>
/// A pattern of the last name of a workspace file's path ('*' stands for any run of characters),
/// matched without regard to case, as the AL tools name their files on Windows.
/// </summary>
public sealed class WorkspaceFilePathPattern
{
    internal WorkspaceFilePathPattern(string lastNamePattern)
    {
        this.LastNamePattern = lastNamePattern;
        var regex = new Regex("^" + Regex.Escape(lastNamePattern).Replace(@"\*", ".*") + "$", RegexOptions.IgnoreCase | RegexOptions.CultureInvariant);
        this.Compile = FuncConvert.FromFunc<string, bool>(path => path is not null && regex.IsMatch(LastName(path)));
    }

    public string LastNamePattern { get; }

    /// <summary>Whether a path (of either separator) ends in a name the pattern matches.</summary>
    public FSharpFunc<string, bool> Compile { get; }

    static string LastName(string path)
    {
        var trimmed = path.TrimEnd('/', '\\');
        return trimmed.Substring(trimmed.LastIndexOfAny(new[] { '/', '\\' }) + 1);
    }

    public override string ToString() => this.LastNamePattern;
}

/// <summary>
/// The files a workspace is made of, by name: the AL files it compiles (WorkspaceSymbolIndex.LoadFolder
/// reads every *.al), a module's app.json, a package (*.app, as WorkspaceSourceRef opens it), a
/// package's manifest (NavxManifest.xml) and the package cache's commit of a package (commit.json,
/// PackageCacheAgent.readCommit).
/// </summary>
public static class WorkspaceFilePatterns
{
    public static WorkspaceFilePathPattern CompilationUnitFilePathPattern { get; } = new WorkspaceFilePathPattern("*.al");

    public static WorkspaceFilePathPattern ModuleFilePathPattern { get; } = new WorkspaceFilePathPattern("app.json");

    public static WorkspaceFilePathPattern PackageFilePathPattern { get; } = new WorkspaceFilePathPattern("*.app");

    public static WorkspaceFilePathPattern PackageManifestFilePathPattern { get; } = new WorkspaceFilePathPattern("NavxManifest.xml");

    public static WorkspaceFilePathPattern PackageCacheCommitFilePathPattern { get; } = new WorkspaceFilePathPattern("commit.json");
}
