using System.Collections;
using System.IO;
using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Core;
using Vallavan.FileSystem;
using Vallavan.Prism.BcService;

namespace Vallavan.Workspace;

/// <summary>How a workspace file is read: a folder it lists that is missing is an error (Strict) or is skipped (Relaxed).</summary>
public enum Strictness
{
    Strict,
    Relaxed,
}

/// <summary>
/// The kinds of workspace sources, by the names the workspace list stores them under
/// (workspaces.xml's type attribute: Directory, Service, CodeWorkspaceFile, PackageFile).
/// </summary>
public enum WorkspaceSourceType
{
    Directory,
    Service,
    PackageFile,
    CodeWorkspaceFile,
    CompilationUnit,
    FileProvider,
}

/// <summary>
/// Where a workspace is opened from: a folder (tag 0), a folder of sources downloaded from a
/// service (1), one package file (2), a VS Code workspace file (3), one compilation unit of a
/// module (4), or files a provider holds (5). Equality is structural (a workspace list keys on it).
/// </summary>
[Serializable]
[CompilationMapping(SourceConstructFlags.SumType)]
public abstract class WorkspaceSourceRef : IEquatable<WorkspaceSourceRef>, IStructuralEquatable
{
    public static class Tags
    {
        public const int Directory = 0;
        public const int Service = 1;
        public const int SinglePackage = 2;
        public const int WorkspaceFile = 3;
        public const int SingleCompilationUnit = 4;
        public const int FileProvider = 5;
    }

    private protected WorkspaceSourceRef(int tag) => this.Tag = tag;

    public int Tag { get; }

    public bool IsDirectory => this.Tag == Tags.Directory;

    public bool IsService => this.Tag == Tags.Service;

    public bool IsSinglePackage => this.Tag == Tags.SinglePackage;

    public bool IsWorkspaceFile => this.Tag == Tags.WorkspaceFile;

    public bool IsSingleCompilationUnit => this.Tag == Tags.SingleCompilationUnit;

    public bool IsFileProvider => this.Tag == Tags.FileProvider;

    public static WorkspaceSourceRef NewDirectory(FilePath item) => new Directory(item);

    public static WorkspaceSourceRef NewService(FilePath item1, BcServiceInfo.ServiceInfo serviceInfo) => new Service(item1, serviceInfo);

    public static WorkspaceSourceRef NewSinglePackage(FilePath item) => new SinglePackage(item);

    public static WorkspaceSourceRef NewWorkspaceFile(FilePath item1, Strictness item2) => new WorkspaceFile(item1, item2);

    public static WorkspaceSourceRef NewSingleCompilationUnit(FilePath modulePath, FilePath compilationUnitPath) =>
        new SingleCompilationUnit(modulePath, compilationUnitPath);

    public static WorkspaceSourceRef NewFileProvider(IFileProvider item1, FSharpOption<FilePath> item2) => new FileProvider(item1, item2);

    [Serializable]
    public sealed class Directory : WorkspaceSourceRef
    {
        internal Directory(FilePath item) : base(Tags.Directory) => this.Item = item;

        public FilePath Item { get; }

        private protected override object[] Fields => [this.Item];
    }

    [Serializable]
    public sealed class Service : WorkspaceSourceRef
    {
        internal Service(FilePath item1, BcServiceInfo.ServiceInfo serviceInfo) : base(Tags.Service)
        {
            this.Item1 = item1;
            this.serviceInfo = serviceInfo;
        }

        /// <summary>The folder the service's sources were downloaded to.</summary>
        public FilePath Item1 { get; }

        public BcServiceInfo.ServiceInfo serviceInfo { get; }

        private protected override object[] Fields => [this.Item1, this.serviceInfo];
    }

    [Serializable]
    public sealed class SinglePackage : WorkspaceSourceRef
    {
        internal SinglePackage(FilePath item) : base(Tags.SinglePackage) => this.Item = item;

        public FilePath Item { get; }

        private protected override object[] Fields => [this.Item];
    }

    [Serializable]
    public sealed class WorkspaceFile : WorkspaceSourceRef
    {
        internal WorkspaceFile(FilePath item1, Strictness item2) : base(Tags.WorkspaceFile)
        {
            this.Item1 = item1;
            this.Item2 = item2;
        }

        public FilePath Item1 { get; }

        public Strictness Item2 { get; }

        private protected override object[] Fields => [this.Item1, this.Item2];
    }

    [Serializable]
    public sealed class SingleCompilationUnit : WorkspaceSourceRef
    {
        internal SingleCompilationUnit(FilePath modulePath, FilePath compilationUnitPath) : base(Tags.SingleCompilationUnit)
        {
            this.modulePath = modulePath;
            this.compilationUnitPath = compilationUnitPath;
        }

        public FilePath modulePath { get; }

        public FilePath compilationUnitPath { get; }

        private protected override object[] Fields => [this.modulePath, this.compilationUnitPath];
    }

    [Serializable]
    public sealed class FileProvider : WorkspaceSourceRef
    {
        internal FileProvider(IFileProvider item1, FSharpOption<FilePath> item2) : base(Tags.FileProvider)
        {
            this.Item1 = item1;
            this.Item2 = item2;
        }

        public IFileProvider Item1 { get; }

        /// <summary>The path the files are known under, when they have one.</summary>
        public FSharpOption<FilePath> Item2 { get; }

        private protected override object[] Fields => [this.Item1, this.Item2];
    }

    private protected abstract object[] Fields { get; }

    /// <summary>The kind of source, by the name the workspace list stores it under.</summary>
    public WorkspaceSourceType Type => this.Tag switch
    {
        Tags.Directory => WorkspaceSourceType.Directory,
        Tags.Service => WorkspaceSourceType.Service,
        Tags.SinglePackage => WorkspaceSourceType.PackageFile,
        Tags.WorkspaceFile => WorkspaceSourceType.CodeWorkspaceFile,
        Tags.SingleCompilationUnit => WorkspaceSourceType.CompilationUnit,
        _ => WorkspaceSourceType.FileProvider,
    };

    /// <summary>The path the workspace was opened from; None for files a provider holds without a path.</summary>
    public FSharpOption<FilePath> WorkspacePath => this switch
    {
        Directory d => FSharpOption<FilePath>.Some(d.Item),
        Service s => FSharpOption<FilePath>.Some(s.Item1),
        SinglePackage p => FSharpOption<FilePath>.Some(p.Item),
        WorkspaceFile w => FSharpOption<FilePath>.Some(w.Item1),
        SingleCompilationUnit u => FSharpOption<FilePath>.Some(u.modulePath),
        FileProvider f => f.Item2,
        _ => null,
    };

    /// <summary>The path the workspace was opened from (empty for files a provider holds without a path).</summary>
    public FilePath Path => FilePath.FromOption(this.WorkspacePath);

    /// <summary>The workspace's name: its path's whole text (a service workspace's credentials are remembered by it).</summary>
    public string Name => this.Path.Name;

    /// <summary>The VS Code workspace file, for a source opened from one.</summary>
    public FSharpOption<FilePath> WorkspaceFileName => this is WorkspaceFile w ? FSharpOption<FilePath>.Some(w.Item1) : null;

    /// <summary>
    /// The source a path on disk stands for: a folder, a package (.app) or a VS Code workspace file.
    /// Error None when nothing is at the path; Error (Some kind) when a file is there that cannot be
    /// opened from its path alone (an .al file is one compilation unit of a module; any other file
    /// is not a workspace).
    /// </summary>
    public static FSharpResult<WorkspaceSourceRef, FSharpOption<WorkspaceSourceType>> FromFilePath(FilePath path)
    {
        if (path is null || path.IsEmpty)
            return FSharpResult<WorkspaceSourceRef, FSharpOption<WorkspaceSourceType>>.NewError(null);
        if (System.IO.Directory.Exists(path.Value))
            return FSharpResult<WorkspaceSourceRef, FSharpOption<WorkspaceSourceType>>.NewOk(NewDirectory(path));
        if (!File.Exists(path.Value))
            return FSharpResult<WorkspaceSourceRef, FSharpOption<WorkspaceSourceType>>.NewError(null);
        var extension = System.IO.Path.GetExtension(path.Value);
        if (string.Equals(extension, ".app", StringComparison.OrdinalIgnoreCase))
            return FSharpResult<WorkspaceSourceRef, FSharpOption<WorkspaceSourceType>>.NewOk(NewSinglePackage(path));
        if (string.Equals(extension, ".code-workspace", StringComparison.OrdinalIgnoreCase))
            return FSharpResult<WorkspaceSourceRef, FSharpOption<WorkspaceSourceType>>.NewOk(NewWorkspaceFile(path, Strictness.Relaxed));
        var kind = string.Equals(extension, ".al", StringComparison.OrdinalIgnoreCase)
            ? WorkspaceSourceType.CompilationUnit
            : WorkspaceSourceType.FileProvider;
        return FSharpResult<WorkspaceSourceRef, FSharpOption<WorkspaceSourceType>>.NewError(FSharpOption<WorkspaceSourceType>.Some(kind));
    }

    /// <summary>The source a file URI stands for (as FromFilePath); Error None for any other URI.</summary>
    public static FSharpResult<WorkspaceSourceRef, FSharpOption<WorkspaceSourceType>> FromUri(Uri uri)
    {
        if (uri is null || !uri.IsAbsoluteUri || !uri.IsFile)
            return FSharpResult<WorkspaceSourceRef, FSharpOption<WorkspaceSourceType>>.NewError(null);
        return FromFilePath(FilePath.New(uri.LocalPath));
    }

    public bool Equals(WorkspaceSourceRef other) => this.Equals(other, LanguagePrimitives.GenericEqualityComparer);

    public override bool Equals(object obj) => obj is WorkspaceSourceRef other && this.Equals(other);

    public bool Equals(object obj, IEqualityComparer comp)
    {
        if (obj is not WorkspaceSourceRef other || other.Tag != this.Tag)
            return false;
        object[] a = this.Fields, b = other.Fields;
        for (var i = 0; i < a.Length; i++)
        {
            if (!comp.Equals(a[i], b[i]))
                return false;
        }
        return true;
    }

    public override int GetHashCode() => this.GetHashCode(LanguagePrimitives.GenericEqualityComparer);

    public int GetHashCode(IEqualityComparer comp)
    {
        var hash = this.Tag;
        foreach (var field in this.Fields)
            hash = hash * 31 + (field is null ? 0 : comp.GetHashCode(field));
        return hash;
    }

    public override string ToString() => this.Type + " " + FilePath.FromOption(this.WorkspacePath);
}

/// <summary>
/// Compares workspace sources by kind and path, the paths as this machine's file system compares
/// them (so a folder opened under another casing on Windows is the same workspace).
/// </summary>
public sealed class WorkspaceSourceRefEqualityComparer : EqualityComparer<WorkspaceSourceRef>
{
    public override bool Equals(WorkspaceSourceRef x, WorkspaceSourceRef y)
    {
        if (ReferenceEquals(x, y))
            return true;
        if (x is null || y is null || x.Tag != y.Tag)
            return false;
        if (x is WorkspaceSourceRef.FileProvider px && !ReferenceEquals(px.Item1, ((WorkspaceSourceRef.FileProvider)y).Item1))
            return false;
        return string.Equals(pathOf(x), pathOf(y), PathComparison.Platform.StringComparison);
    }

    public override int GetHashCode(WorkspaceSourceRef obj) =>
        obj is null ? 0 : HashCode.Combine(obj.Tag, PathComparison.Platform.IsCaseInsensitive ? pathOf(obj).ToUpperInvariant() : pathOf(obj));

    internal static string pathOf(WorkspaceSourceRef source) =>
        System.IO.Path.TrimEndingDirectorySeparator(FilePath.FromOption(source.WorkspacePath).Value);
}

/// <summary>Functions on workspace sources.</summary>
public static class WorkspaceSourceRefExtensions
{
    /// <summary>
    /// The files of a source that lie in a folder on disk: the folder itself, the download folder
    /// of a service, the folder of a workspace file, or the module folder of one compilation unit;
    /// a package or a provider's files are not read this way (None, or the provider itself).
    /// </summary>
    public static FSharpOption<IFileProvider> TryGetFileProvider(WorkspaceSourceRef source, Serilog.ILogger logger, FSharpOption<FSharpList<AccessControl>> access)
    {
        FilePath folder;
        switch (source)
        {
            case WorkspaceSourceRef.Directory d: folder = d.Item; break;
            case WorkspaceSourceRef.Service s: folder = s.Item1; break;
            case WorkspaceSourceRef.WorkspaceFile w: folder = w.Item1.Parent; break;
            case WorkspaceSourceRef.SingleCompilationUnit u: folder = u.modulePath; break;
            case WorkspaceSourceRef.FileProvider f: return FSharpOption<IFileProvider>.Some(f.Item1);
            default: return null;
        }
        var rights = access is null ? FSharpList<AccessControl>.Cons(AccessControl.Read, FSharpList<AccessControl>.Empty) : access.Value;
        return FSharpOption<IFileProvider>.Some(new PhysicalFileProvider(PhysicalFileProviderOptions.Create(folder, logger, rights)));
    }
}
