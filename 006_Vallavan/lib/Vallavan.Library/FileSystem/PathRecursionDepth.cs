using Microsoft.FSharp.Core;

namespace Vallavan.FileSystem;

/// <summary>
/// How deep a folder is listed: down to a number of folder levels below it (tag 0; 0 lists its own
/// entries only), or all the way down (tag 1).
/// </summary>
[Serializable]
[CompilationMapping(SourceConstructFlags.SumType)]
public sealed class PathRecursionDepth : IEquatable<PathRecursionDepth>
{
    internal PathRecursionDepth(int tag, uint item)
    {
        this.Tag = tag;
        this.Item = item;
    }

    public int Tag { get; }

    /// <summary>The number of folder levels below the listed folder (DownTo only).</summary>
    public uint Item { get; }

    public bool IsDownTo => this.Tag == 0;

    public bool IsInfinity => this.Tag == 1;

    public static PathRecursionDepth NewDownTo(uint item) => new PathRecursionDepth(0, item);

    public static PathRecursionDepth Infinity { get; } = new PathRecursionDepth(1, 0);

    /// <summary>Whether the entries of a folder this many levels below the listed one are listed.</summary>
    public bool Reaches(uint level) => this.IsInfinity || level <= this.Item;

    public bool Equals(PathRecursionDepth other) => other is not null && other.Tag == this.Tag && other.Item == this.Item;

    public override bool Equals(object obj) => obj is PathRecursionDepth other && this.Equals(other);

    public override int GetHashCode() => HashCode.Combine(this.Tag, this.Item);

    public override string ToString() => this.IsInfinity ? "Infinity" : "DownTo " + this.Item;
}
