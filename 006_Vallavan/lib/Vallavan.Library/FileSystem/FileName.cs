using System.IO;
using Microsoft.FSharp.Core;

namespace Vallavan.FileSystem;

/// <summary>
/// How paths compare: with regard to case (Ordinal, tag 0) or without (IgnoreCase, tag 1).
/// Platform is how this machine's file system compares them.
/// </summary>
[Serializable]
public sealed class PathComparison : IEquatable<PathComparison>
{
    public static class Tags
    {
        public const int Ordinal = 0;
        public const int IgnoreCase = 1;
    }

    internal PathComparison(int tag) => this.Tag = tag;

    public int Tag { get; }

    public static PathComparison CaseSensitive { get; } = new PathComparison(Tags.Ordinal);

    public static PathComparison CaseInsensitive { get; } = new PathComparison(Tags.IgnoreCase);

    public static PathComparison Platform { get; } = OperatingSystem.IsWindows() || OperatingSystem.IsMacOS() ? CaseInsensitive : CaseSensitive;

    public bool IsCaseInsensitive => this.Tag == Tags.IgnoreCase;

    public StringComparison StringComparison => this.IsCaseInsensitive ? StringComparison.OrdinalIgnoreCase : StringComparison.Ordinal;

    public bool Equals(PathComparison other) => other is not null && other.Tag == this.Tag;

    public override bool Equals(object obj) => obj is PathComparison other && this.Equals(other);

    public override int GetHashCode() => this.Tag;
}

/// <summary>What paths and path segments may be written as.</summary>
public static class PathSyntax
{
    internal static readonly char[] separators = { Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar };

    public static bool IsValidPath(ReadOnlySpan<char> path) =>
        !path.IsEmpty && !path.IsWhiteSpace() && path.IndexOfAny(Path.GetInvalidPathChars()) < 0;

    public static bool IsValidPath(string path) => path is not null && IsValidPath(path.AsSpan());

    /// <summary>A segment is a valid file or folder name: no separators and no characters a name may not hold.</summary>
    public static bool IsValidPathSegment(string segment) =>
        !string.IsNullOrWhiteSpace(segment) && segment.IndexOfAny(Path.GetInvalidFileNameChars()) < 0 && segment != "." && segment != "..";

    /// <summary>The segments of a path, the root first (a drive or "/" stays a segment of its own).</summary>
    public static IEnumerable<string> PathSegments(string path)
    {
        if (string.IsNullOrEmpty(path))
            yield break;
        var root = Path.GetPathRoot(path);
        if (!string.IsNullOrEmpty(root))
            yield return root;
        foreach (var segment in path.Substring(root?.Length ?? 0).Split(separators, StringSplitOptions.RemoveEmptyEntries))
            yield return segment;
    }
}

/// <summary>A file or a folder, by its path (relative to a file provider's root, or physical).</summary>
[Serializable]
public abstract class FileName : IEquatable<FileName>
{
    public static class Tags
    {
        public const int File = 0;
        public const int Directory = 1;
    }

    public abstract int Tag { get; }

    public abstract FilePath Path { get; }

    public bool IsFile => this.Tag == Tags.File;

    public bool IsDirectory => this.Tag == Tags.Directory;

    /// <summary>The path's whole text.</summary>
    public string Name => this.Path.Name;

    public static FileName NewFile(FilePath filePath) => new File(filePath);

    public static FileName NewDirectory(FilePath directoryPath) => new Directory(directoryPath);

    public static FileName FromFileName(string name) => NewFile(FilePath.New(name));

    public static FileName FromDirectoryName(string name) => NewDirectory(FilePath.New(name));

    /// <summary>The provider's root folder.</summary>
    public static FileName EmptyDirectory { get; } = NewDirectory(FilePath.Empty);

    /// <summary>The file of the name inside this path.</summary>
    public FileName Combine(string name) => NewFile(this.Path.Combine(name));

    public sealed class File : FileName
    {
        public readonly FilePath filePath;

        public File(FilePath filePath) => this.filePath = filePath;

        public override int Tag => Tags.File;

        public override FilePath Path => this.filePath;
    }

    public sealed class Directory : FileName
    {
        public readonly FilePath directoryPath;

        public Directory(FilePath directoryPath) => this.directoryPath = directoryPath;

        public override int Tag => Tags.Directory;

        public override FilePath Path => this.directoryPath;
    }

    public bool Equals(FileName other) => other is not null && other.Tag == this.Tag && other.Path.Equals(this.Path);

    public override bool Equals(object obj) => obj is FileName other && this.Equals(other);

    public override int GetHashCode() => HashCode.Combine(this.Tag, this.Path);

    public override string ToString() => this.Path.ToString();
}

/// <summary>What a file provider lets its user do.</summary>
public enum AccessControl
{
    Read,
    Write,
    All,
}

/// <summary>
/// Files under a root, read through whatever holds them: a folder on disk, a commit of a git
/// repository... Names are relative to the root; Address is where the root is, for links.
/// </summary>
public interface IFileProvider
{
    PathComparison Comparison { get; }

    Uri Address { get; }

    bool Exists(FileName name);

    /// <summary>The folder on disk the workspace is in; None when the files are not on disk.</summary>
    FSharpOption<FilePath> GetWorkspaceDirectory();

    /// <summary>The file's own path on disk; None when it has none (it is in an archive or a repository).</summary>
    FSharpOption<FileName> TryGetPhysicalFileName(FileName name);

    Stream OpenRead(FileName name);

    /// <summary>The files and folders in a folder, and as deep below it as the depth says; none when the folder does not exist.</summary>
    IEnumerable<FileName> List(FilePath directory, PathRecursionDepth depth);

    public static FSharpOption<FileName> TryPhysicalFileName(IFileProvider provider, FileName name) => provider.TryGetPhysicalFileName(name);

    public static byte[] ReadAllBytes(IFileProvider provider, FileName name)
    {
        using var stream = provider.OpenRead(name);
        using var buffer = new MemoryStream();
        stream.CopyTo(buffer);
        return buffer.ToArray();
    }

    public static string ReadAllText(IFileProvider provider, FileName name)
    {
        using var reader = new StreamReader(provider.OpenRead(name), detectEncodingFromByteOrderMarks: true);
        return reader.ReadToEnd();
    }

    public static string ReadAllText(IFileProvider provider, FilePath path) => ReadAllText(provider, FileName.NewFile(path));
}

/// <summary>The folder a physical file provider serves (and other folders whose files it serves), the logger it reports refusals to, and what it allows.</summary>
public sealed class PhysicalFileProviderOptions
{
    internal PhysicalFileProviderOptions(FilePath root, Serilog.ILogger logger, IReadOnlyCollection<AccessControl> access, IReadOnlyCollection<string> folders = null)
    {
        this.Root = root;
        this.Logger = logger;
        this.Access = access;
        this.Folders = folders ?? [];
    }

    public FilePath Root { get; }

    /// <summary>Folders besides the root whose files are served too, wherever they are (a workspace file's listed folders).</summary>
    public IReadOnlyCollection<string> Folders { get; }

    public Serilog.ILogger Logger { get; }

    public IReadOnlyCollection<AccessControl> Access { get; }

    public bool CanRead => this.Access.Contains(AccessControl.Read) || this.Access.Contains(AccessControl.All);

    public static PhysicalFileProviderOptions Create(FilePath root, Serilog.ILogger logger, Microsoft.FSharp.Collections.FSharpList<AccessControl> access) =>
        new PhysicalFileProviderOptions(root, logger, access.ToArray());

    public static PhysicalFileProviderOptions Create(FilePath root, IEnumerable<string> folders, Serilog.ILogger logger, Microsoft.FSharp.Collections.FSharpList<AccessControl> access) =>
        new PhysicalFileProviderOptions(root, logger, access.ToArray(), folders.ToArray());
}

/// <summary>The files of a folder on disk (and of the options' other folders); a name that leads outside them is refused.</summary>
public sealed class PhysicalFileProvider : IFileProvider
{
    internal readonly PhysicalFileProviderOptions options;

    public PhysicalFileProvider(PhysicalFileProviderOptions options) => this.options = options;

    public PathComparison Comparison => PathComparison.Platform;

    public Uri Address => new Uri(Path.TrimEndingDirectorySeparator(Path.GetFullPath(this.options.Root.Value)) + Path.DirectorySeparatorChar);

    /// <summary>The full path of the name under the root; throws when it leads outside the root and the other folders.</summary>
    internal string fullPath(FileName name)
    {
        var root = Path.GetFullPath(this.options.Root.Value);
        var full = Path.GetFullPath(Path.Combine(root, name.Path.Value));
        if (!this.options.Folders.Select(Path.GetFullPath).Prepend(root).Any(folder =>
                string.Equals(full, Path.TrimEndingDirectorySeparator(folder), this.Comparison.StringComparison)
                || full.StartsWith(Path.TrimEndingDirectorySeparator(folder) + Path.DirectorySeparatorChar, this.Comparison.StringComparison)))
        {
            this.options.Logger?.Warning("Refused {Name}: it is outside {Root}", name, root);
            throw new UnauthorizedAccessException("The path is outside the workspace: " + name);
        }
        return full;
    }

    public bool Exists(FileName name)
    {
        var full = this.fullPath(name);
        return name.IsDirectory ? Directory.Exists(full) : File.Exists(full);
    }

    public FSharpOption<FilePath> GetWorkspaceDirectory() => FSharpOption<FilePath>.Some(FilePath.New(Path.GetFullPath(this.options.Root.Value)));

    public FSharpOption<FileName> TryGetPhysicalFileName(FileName name)
    {
        var full = FilePath.New(this.fullPath(name));
        return FSharpOption<FileName>.Some(name.IsDirectory ? FileName.NewDirectory(full) : FileName.NewFile(full));
    }

    public Stream OpenRead(FileName name)
    {
        if (!this.options.CanRead)
            throw new UnauthorizedAccessException("The file provider does not allow reading.");
        return new FileStream(this.fullPath(name), FileMode.Open, FileAccess.Read, FileShare.ReadWrite | FileShare.Delete);
    }

    public IEnumerable<FileName> List(FilePath directory, PathRecursionDepth depth)
    {
        var root = this.fullPath(FileName.NewDirectory(directory));
        if (!this.options.CanRead || !System.IO.Directory.Exists(root))
            return Enumerable.Empty<FileName>();
        return this.list(directory, root, depth, 0);
    }

    internal IEnumerable<FileName> list(FilePath directory, string full, PathRecursionDepth depth, uint level)
    {
        foreach (var entry in new DirectoryInfo(full).EnumerateFileSystemInfos())
        {
            var name = directory.Combine(entry.Name);
            if (entry is DirectoryInfo folder)
            {
                yield return FileName.NewDirectory(name);
                if (depth.Reaches(level + 1))
                {
                    foreach (var below in this.list(name, folder.FullName, depth, level + 1))
                        yield return below;
                }
            }
            else
            {
                yield return FileName.NewFile(name);
            }
        }
    }
}
