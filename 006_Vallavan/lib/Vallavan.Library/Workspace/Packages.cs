using System.IO;
using Microsoft.FSharp.Core;
using Vallavan.FileSystem;

namespace Vallavan.Workspace;

/// <summary>
/// How far the symbols of packages are read: the workspace modules only (tag 0), with their direct
/// package dependencies (1), with those and the dependencies they propagate (2), or with every
/// dependency, transitively (3). The cases compare in that order.
/// </summary>
[Serializable]
[CompilationMapping(SourceConstructFlags.SumType)]
public sealed class PackageResolutionDepth : IEquatable<PackageResolutionDepth>, IComparable<PackageResolutionDepth>, IComparable
{
    internal readonly int _tag;

    internal PackageResolutionDepth(int tag) => this._tag = tag;

    public int Tag => this._tag;

    public static class Tags
    {
        public const int Workspace = 0;
        public const int WorkspaceToPackage = 1;
        public const int WorkspaceToPackageAndPropagated = 2;
        public const int Transitive = 3;
    }

    [CompilationMapping(SourceConstructFlags.UnionCase, 0)]
    public static PackageResolutionDepth Workspace { get; } = new PackageResolutionDepth(0);

    [CompilationMapping(SourceConstructFlags.UnionCase, 1)]
    public static PackageResolutionDepth WorkspaceToPackage { get; } = new PackageResolutionDepth(1);

    [CompilationMapping(SourceConstructFlags.UnionCase, 2)]
    public static PackageResolutionDepth WorkspaceToPackageAndPropagated { get; } = new PackageResolutionDepth(2);

    [CompilationMapping(SourceConstructFlags.UnionCase, 3)]
    public static PackageResolutionDepth Transitive { get; } = new PackageResolutionDepth(3);

    public bool IsWorkspace => this._tag == 0;

    public bool IsWorkspaceToPackage => this._tag == 1;

    public bool IsWorkspaceToPackageAndPropagated => this._tag == 2;

    public bool IsTransitive => this._tag == 3;

    /// <summary>
    /// The depth "AL: Download symbols" in Visual Studio Code gives: the direct dependencies and
    /// the propagated ones.
    /// </summary>
    public bool IsVisualStudioCodeDefault => this._tag == 2;

    /// <summary>Only the workspace modules are read, so of the packages only their metadata is needed.</summary>
    public bool IsMetadataOnly => this._tag == 0;

    public bool Equals(PackageResolutionDepth other) => other is not null && other._tag == this._tag;

    public override bool Equals(object obj) => obj is PackageResolutionDepth other && this.Equals(other);

    public override int GetHashCode() => this._tag;

    public int CompareTo(PackageResolutionDepth other) => other is null ? 1 : this._tag.CompareTo(other._tag);

    public int CompareTo(object obj) => this.CompareTo(obj as PackageResolutionDepth);

    /// <summary>The structural forms: a case has no fields, so the comparer is not needed.</summary>
    public int CompareTo(object obj, System.Collections.IComparer comp) => this.CompareTo(obj);

    public int GetHashCode(System.Collections.IEqualityComparer comp) => this._tag;

    public bool Equals(object obj, System.Collections.IEqualityComparer comp) => this.Equals(obj);

    public override string ToString() => this._tag switch
    {
        0 => "Workspace",
        1 => "WorkspaceToPackage",
        2 => "WorkspaceToPackageAndPropagated",
        _ => "Transitive",
    };
}

/// <summary>The package cache folder a workspace reads its symbol packages from.</summary>
public static class PackageConstants
{
    /// <summary>The folder name the AL tools use for a project's packages when no al.packageCachePath is set.</summary>
    public const string AlPackagesDirectory = ".alpackages";

    /// <summary>The app's own package cache when the settings name no other: a folder in the app's local data.</summary>
    public static string DefaultPackageCacheDirectory => System.IO.Path.Combine(Vallavan.Basis.PrismEnv.LocalApplicationDataPath, "PackageCache");

    /// <summary>The folders a package is extracted into before it is moved to its place in the cache: "~tmp-" and a unique name.</summary>
    public const string TempDirectoryPrefix = "~tmp-";

    /// <summary>The search pattern of those temporary folders.</summary>
    public const string TempDirectoryPattern = TempDirectoryPrefix + "*";

    /// <summary>A package cache path as the user gave it: whether it is rooted, and whether it names a folder rather than a file.</summary>
    public sealed class ParsedPackageCachePath
    {
        internal ParsedPackageCachePath(FilePath path, bool isRooted, bool isDir)
        {
            this.Path = path;
            this.IsRooted = isRooted;
            this.IsDir = isDir;
        }

        public FilePath Path { get; }

        public bool IsRooted { get; }

        public bool IsDir { get; }

        /// <summary>The cache named by its folder name rather than by a path: .alpackages, which stands for the default cache.</summary>
        public bool IsCacheId => !this.IsRooted && string.Equals(this.Path.Value, AlPackagesDirectory, StringComparison.OrdinalIgnoreCase);
    }

    public static ParsedPackageCachePath TryParsePackageCachePath(string path)
    {
        var text = (path ?? "").Trim();
        bool isRooted = text.Length > 0 && System.IO.Path.IsPathRooted(text);
        var filePath = FilePath.New(text);
        return new ParsedPackageCachePath(filePath, isRooted, isRooted && !File.Exists(filePath.Value));
    }
}

/// <summary>How much a nested project in a workspace module matters.</summary>
[Serializable]
[CompilationMapping(SourceConstructFlags.SumType)]
public sealed class NestedProjectSeverity : IEquatable<NestedProjectSeverity>
{
    internal readonly int _tag;

    internal NestedProjectSeverity(int tag) => this._tag = tag;

    public int Tag => this._tag;

    public static class Tags
    {
        public const int Hint = 0;
        public const int Warning = 1;
        public const int Error = 2;
    }

    public static NestedProjectSeverity Hint { get; } = new NestedProjectSeverity(0);

    public static NestedProjectSeverity Warning { get; } = new NestedProjectSeverity(1);

    public static NestedProjectSeverity Error { get; } = new NestedProjectSeverity(2);

    public bool Equals(NestedProjectSeverity other) => other is not null && other._tag == this._tag;

    public override bool Equals(object obj) => obj is NestedProjectSeverity other && this.Equals(other);

    public override int GetHashCode() => this._tag;

    public override string ToString() => this._tag switch { 0 => "Hint", 1 => "Warning", _ => "Error" };
}

/// <summary>An app.json found inside a workspace module's folder: a project nested in another.</summary>
[Serializable]
[CompilationMapping(SourceConstructFlags.RecordType)]
public sealed class NestedProjectAdvisory
{
    public NestedProjectAdvisory(FilePath parentModuleDir, FilePath nestedAppJsonPath, FSharpOption<FilePath> physicalNestedAppJsonPath,
        bool hasAlFiles, bool hasPackageReferences, NestedProjectSeverity severity)
    {
        this.ParentModuleDir = parentModuleDir;
        this.NestedAppJsonPath = nestedAppJsonPath;
        this.PhysicalNestedAppJsonPath = physicalNestedAppJsonPath;
        this.HasAlFiles = hasAlFiles;
        this.HasPackageReferences = hasPackageReferences;
        this.Severity = severity;
    }

    public FilePath ParentModuleDir { get; }

    public FilePath NestedAppJsonPath { get; }

    /// <summary>Where the app.json is on disk, when the workspace is read from disk.</summary>
    public FSharpOption<FilePath> PhysicalNestedAppJsonPath { get; }

    public bool HasAlFiles { get; }

    public bool HasPackageReferences { get; }

    public NestedProjectSeverity Severity { get; }
}

/// <summary>A package cache folder that a setting names but that is not there, so no package is read from it.</summary>
[Serializable]
[CompilationMapping(SourceConstructFlags.RecordType)]
public sealed class MissingPackageDirectory
{
    /// <summary>Where the setting came from.</summary>
    [Serializable]
    [CompilationMapping(SourceConstructFlags.SumType)]
    public sealed class SettingOrigin : IEquatable<SettingOrigin>
    {
        internal readonly int _tag;

        internal SettingOrigin(int tag) => this._tag = tag;

        public int Tag => this._tag;

        public static class Tags
        {
            public const int Default = 0;
            public const int ModuleSettings = 1;
            public const int Workspace = 2;
            public const int User = 3;
        }

        public static SettingOrigin Default { get; } = new SettingOrigin(0);

        public static SettingOrigin ModuleSettings { get; } = new SettingOrigin(1);

        public static SettingOrigin Workspace { get; } = new SettingOrigin(2);

        public static SettingOrigin User { get; } = new SettingOrigin(3);

        public bool Equals(SettingOrigin other) => other is not null && other._tag == this._tag;

        public override bool Equals(object obj) => obj is SettingOrigin other && this.Equals(other);

        public override int GetHashCode() => this._tag;
    }

    public MissingPackageDirectory(FilePath moduleDir, FilePath path, string settingValue, SettingOrigin setting)
    {
        this.ModuleDir = moduleDir;
        this.Path = path;
        this.SettingValue = settingValue;
        this.Setting = setting;
    }

    public FilePath ModuleDir { get; }

    public FilePath Path { get; }

    /// <summary>The al.packageCachePath value as the setting wrote it.</summary>
    public string SettingValue { get; }

    public SettingOrigin Setting { get; }
}

/// <summary>What an app.json lets users of its module do with its resources; None where it says nothing.</summary>
[Serializable]
[CompilationMapping(SourceConstructFlags.RecordType)]
public sealed class ResourceExposurePolicy
{
    public ResourceExposurePolicy(FSharpOption<bool> allowDebugging, FSharpOption<bool> allowDownloadingSource, FSharpOption<bool> includeSourceInSymbolFile)
    {
        this.AllowDebugging = allowDebugging;
        this.AllowDownloadingSource = allowDownloadingSource;
        this.IncludeSourceInSymbolFile = includeSourceInSymbolFile;
    }

    public FSharpOption<bool> AllowDebugging { get; }

    public FSharpOption<bool> AllowDownloadingSource { get; }

    public FSharpOption<bool> IncludeSourceInSymbolFile { get; }
}
