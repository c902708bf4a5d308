using System.IO;
namespace Vallavan.Workspace;

/// <summary>
/// Where a workspace's objects are read from: an object text file, a folder of object files in
/// one of three layouts (Prism's own, ReVision's, or any file name), or a mirror.
/// </summary>
[Serializable]
public abstract class ObjectStorePath
{
    public static class Tags
    {
        public const int ObjectTextFile = 0;
        public const int DefaultObjectDirectory = 1;
        public const int ReVisionObjectDirectory = 2;
        public const int StarObjectDirectory = 3;
        public const int Mirror = 4;
    }

    private ObjectStorePath() { }

    public abstract int Tag { get; }

    public bool IsObjectTextFilePath => this.Tag == Tags.ObjectTextFile;
    public bool IsDefaultObjectDirectoryPath => this.Tag == Tags.DefaultObjectDirectory;
    public bool IsReVisionObjectDirectoryPath => this.Tag == Tags.ReVisionObjectDirectory;
    public bool IsStarObjectDirectoryPath => this.Tag == Tags.StarObjectDirectory;
    public bool IsMirrorPath => this.Tag == Tags.Mirror;

    /// <summary>Whether this is the path of the mirror (by its id).</summary>
    public bool IsMirror(Mirror mirror) => this is MirrorPath path && mirror is not null && path.Item1.Guid == mirror.Guid;

    /// <summary>The kind as the recent stores list writes it.</summary>
    public string KindId => this.Tag switch
    {
        Tags.ObjectTextFile => "TextFile",
        Tags.DefaultObjectDirectory => "PrismDirectory",
        Tags.ReVisionObjectDirectory => "ReVisionDirectory",
        Tags.StarObjectDirectory => "StarDirectory",
        _ => "Mirror",
    };

    /// <summary>The address: the file's or folder's full path, or the mirror's id.</summary>
    public string Literal => this switch
    {
        ObjectTextFilePath file => file.Item.FullName,
        DefaultObjectDirectoryPath folder => folder.Item.FullName,
        ReVisionObjectDirectoryPath folder => folder.Item.FullName,
        StarObjectDirectoryPath folder => folder.Item.FullName,
        MirrorPath mirror => mirror.Item1.Guid.ToString("D"),
        _ => "",
    };

    /// <summary>
    /// The path a kind and address (as KindId and Literal wrote them) name; a mirror's id is
    /// looked up among the manager's mirrors. None for an unknown kind or a mirror no longer there.
    /// </summary>
    public static Microsoft.FSharp.Core.FSharpOption<ObjectStorePath> TryOfKindAndLiteral(string kindId, string literal, MirrorManager mirrors)
    {
        ObjectStorePath path = kindId switch
        {
            "TextFile" => NewObjectTextFilePath(new FileInfo(literal)),
            "PrismDirectory" => NewDefaultObjectDirectoryPath(new DirectoryInfo(literal)),
            "ReVisionDirectory" => NewReVisionObjectDirectoryPath(new DirectoryInfo(literal)),
            "StarDirectory" => NewStarObjectDirectoryPath(new DirectoryInfo(literal)),
            "Mirror" when Guid.TryParse(literal, out var id) && mirrors.Mirrors.Seq.FirstOrDefault(m => m.Guid == id) is { } mirror =>
                NewMirrorPath(mirror, mirrors),
            _ => null,
        };
        return path == null ? null : Microsoft.FSharp.Core.FSharpOption<ObjectStorePath>.Some(path);
    }

    public static ObjectStorePath NewObjectTextFilePath(FileInfo item) => new ObjectTextFilePath(item);
    public static ObjectStorePath NewDefaultObjectDirectoryPath(DirectoryInfo item) => new DefaultObjectDirectoryPath(item);
    public static ObjectStorePath NewReVisionObjectDirectoryPath(DirectoryInfo item) => new ReVisionObjectDirectoryPath(item);
    public static ObjectStorePath NewStarObjectDirectoryPath(DirectoryInfo item) => new StarObjectDirectoryPath(item);
    public static ObjectStorePath NewMirrorPath(Mirror item1, MirrorManager item2) => new MirrorPath(item1, item2);

    public sealed class ObjectTextFilePath : ObjectStorePath
    {
        internal ObjectTextFilePath(FileInfo item) => this.Item = item;
        public FileInfo Item { get; }
        public override int Tag => Tags.ObjectTextFile;
    }

    public sealed class DefaultObjectDirectoryPath : ObjectStorePath
    {
        internal DefaultObjectDirectoryPath(DirectoryInfo item) => this.Item = item;
        public DirectoryInfo Item { get; }
        public override int Tag => Tags.DefaultObjectDirectory;
    }

    public sealed class ReVisionObjectDirectoryPath : ObjectStorePath
    {
        internal ReVisionObjectDirectoryPath(DirectoryInfo item) => this.Item = item;
        public DirectoryInfo Item { get; }
        public override int Tag => Tags.ReVisionObjectDirectory;
    }

    public sealed class StarObjectDirectoryPath : ObjectStorePath
    {
        internal StarObjectDirectoryPath(DirectoryInfo item) => this.Item = item;
        public DirectoryInfo Item { get; }
        public override int Tag => Tags.StarObjectDirectory;
    }

    /// <summary>A mirror and its manager; the label is the mirror's root folder, the label its updates carry.</summary>
    public sealed class MirrorPath : ObjectStorePath
    {
        internal MirrorPath(Mirror item1, MirrorManager item2)
        {
            this.Item1 = item1;
            this.Item2 = item2;
            this.label = item2.RootPath(item1);
        }

        public Mirror Item1 { get; }
        public MirrorManager Item2 { get; }
        public readonly string label;
        public override int Tag => Tags.Mirror;
    }
}
