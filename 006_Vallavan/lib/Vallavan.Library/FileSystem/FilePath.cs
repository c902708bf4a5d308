using System.IO;
using Microsoft.FSharp.Core;

namespace Vallavan.FileSystem;

/// <summary>
/// A path in the file system, as the segments it is joined from. Empty is the path of no segment.
/// Paths compare as the platform compares them: without regard to case on Windows.
/// </summary>
[Serializable]
[CompilationMapping(SourceConstructFlags.ObjectType)]
public sealed class FilePath : IEquatable<FilePath>, IComparable<FilePath>, IComparable
{
    internal readonly string path;

    internal FilePath(string path) => this.path = path;

    internal static StringComparison Comparison =>
        OperatingSystem.IsWindows() ? StringComparison.OrdinalIgnoreCase : StringComparison.Ordinal;

    /// <summary>The path the segments join to, in full form when they make a rooted path.</summary>
    public static FilePath New(params string[] segments)
    {
        var parts = segments.Where(segment => !string.IsNullOrEmpty(segment)).ToArray();
        if (parts.Length == 0)
            return Empty;
        var joined = Path.Combine(parts);
        return new FilePath(Path.IsPathRooted(joined) ? Path.GetFullPath(joined) : joined);
    }

    public static FilePath Empty { get; } = new FilePath("");

    /// <summary>The folder for temporary files.</summary>
    public static FilePath PhysicalTemp => New(Path.GetTempPath());

    /// <summary>The path in the option, or Empty for None.</summary>
    public static FilePath FromOption(FSharpOption<FilePath> path) => path is null ? Empty : path.Value;

    /// <summary>The path as text.</summary>
    public static string value(FilePath path) => path.path;

    public string Value => this.path;

    /// <summary>The file: URI of the path (made absolute first).</summary>
    public Uri FileUri => new Uri(Path.GetFullPath(this.path));

    public bool IsEmpty => this.path.Length == 0;

    public string[] Segments =>
        this.path.Split(new[] { Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar }, StringSplitOptions.RemoveEmptyEntries);

    /// <summary>The path's whole text (as Value).</summary>
    public string Name => this.path;

    /// <summary>Whether the two paths name the same location, compared as the comparison says.</summary>
    public bool HasName(FilePath other, PathComparison comparison) =>
        other is not null && string.Equals(Path.TrimEndingDirectorySeparator(this.path), Path.TrimEndingDirectorySeparator(other.path), comparison.StringComparison);

    /// <summary>The last segment as a path of its own (a relative one).</summary>
    public FilePath LastNameAsPath => new FilePath(Path.GetFileName(Path.TrimEndingDirectorySeparator(this.path)));

    /// <summary>The path without its last segment; Empty when there is none.</summary>
    public FilePath Parent
    {
        get
        {
            var parent = Path.GetDirectoryName(Path.TrimEndingDirectorySeparator(this.path));
            return string.IsNullOrEmpty(parent) ? Empty : new FilePath(parent);
        }
    }

    /// <summary>The path without its last segment; None when there is none.</summary>
    public FSharpOption<FilePath> TryParent => this.Parent is { IsEmpty: false } parent ? FSharpOption<FilePath>.Some(parent) : null;

    public FilePath Combine(params string[] segments) => New(new[] { this.path }.Concat(segments).ToArray());

    /// <summary>Whether a file or a folder is at the path.</summary>
    public bool Exists => File.Exists(this.path) || Directory.Exists(this.path);

    /// <summary>The path in double quotes, as one argument of a command line.</summary>
    public string NameStringEscaped => "\"" + this.path.Replace("\"", "\\\"") + "\"";

    /// <summary>Deletes the file; false when it could not (missing, in use, not allowed).</summary>
    public bool TryDeleteFile()
    {
        try
        {
            if (!File.Exists(this.path))
            {
                return false;
            }
            File.Delete(this.path);
            return true;
        }
        catch (Exception ex) when (ex is IOException || ex is UnauthorizedAccessException)
        {
            return false;
        }
    }

    /// <summary>Whether the first segment is the name, compared as the comparison says.</summary>
    public bool HasFirstName(ReadOnlySpan<char> name, PathComparison comparison)
    {
        var segments = this.Segments;
        return segments.Length > 0 && name.Equals(segments[0].AsSpan(), comparison.StringComparison);
    }

    /// <summary>The last segment (the file or folder name).</summary>
    public ReadOnlySpan<char> LastName => this.LastNameAsPath.path.AsSpan();

    /// <summary>Whether the last segment is the name, compared as the comparison says.</summary>
    public bool HasLastName(string name, PathComparison comparison) => string.Equals(this.LastNameAsPath.path, name, comparison.StringComparison);

    public bool Equals(FilePath other) =>
        other is not null && string.Equals(Path.TrimEndingDirectorySeparator(this.path), Path.TrimEndingDirectorySeparator(other.path), Comparison);

    public override bool Equals(object obj) => obj is FilePath other && this.Equals(other);

    public override int GetHashCode() =>
        (OperatingSystem.IsWindows() ? StringComparer.OrdinalIgnoreCase : StringComparer.Ordinal).GetHashCode(Path.TrimEndingDirectorySeparator(this.path));

    /// <summary>The hash for structural comparers; the same as GetHashCode().</summary>
    public int GetHashCode(System.Collections.IEqualityComparer comp) => this.GetHashCode();

    public int CompareTo(FilePath other) => other is null ? 1 : string.Compare(this.path, other.path, Comparison);

    public int CompareTo(object obj) => this.CompareTo(obj as FilePath);

    public override string ToString() => this.path;
}
