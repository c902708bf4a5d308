using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Core;
using Vallavan.FileSystem;

namespace Vallavan.Workspace;

/// <summary>What a workspace module may be read from: its compiled metadata (symbols), or its syntax trees (sources).</summary>
[Flags]
public enum ModuleFormats
{
    ModuleMetadata = 1,
    SyntaxTree = 2,
}

/// <summary>The signature a package file carries (its digest, as text).</summary>
[Serializable]
public sealed record PackageSignature(string Item);

/// <summary>Where a module's package cache path setting (al.packageCachePath) was found.</summary>
public enum PackagePathSettingResolutionKind
{
    PrismSpecial,
    ModuleSetting,
    WorkspaceFileSetting,
    UserSetting,
    Default,
}

/// <summary>
/// A module's package cache paths and where they were set: Prism's own setting for folder
/// workspaces, searched to a depth (tag 0), the module's .vscode/settings.json (1), the VS Code
/// workspace file (2), the VS Code user settings (3), or the default folder (4).
/// </summary>
[Serializable]
[CompilationMapping(SourceConstructFlags.SumType)]
public abstract class PackagePathSettingResolution : IEquatable<PackagePathSettingResolution>
{
    private protected PackagePathSettingResolution(int tag, FSharpList<string> paths)
    {
        this.Tag = tag;
        this.Paths = paths;
    }

    public int Tag { get; }

    /// <summary>The package cache paths as the setting gives them (relative to the module's folder unless rooted).</summary>
    public FSharpList<string> Paths { get; }

    public PackagePathSettingResolutionKind Kind => (PackagePathSettingResolutionKind)this.Tag;

    public static PackagePathSettingResolution NewPrismSpecial(FSharpList<string> item1, PathRecursionDepth item2) => new PrismSpecial(item1, item2);

    public static PackagePathSettingResolution NewModuleSetting(FSharpList<string> item) => new Setting(1, item);

    public static PackagePathSettingResolution NewWorkspaceFileSetting(FSharpList<string> item) => new Setting(2, item);

    public static PackagePathSettingResolution NewUserSetting(FSharpList<string> item) => new Setting(3, item);

    public static PackagePathSettingResolution Default { get; } =
        new Setting(4, FSharpList<string>.Cons(PackageConstants.AlPackagesDirectory, FSharpList<string>.Empty));

    [Serializable]
    public sealed class PrismSpecial : PackagePathSettingResolution
    {
        internal PrismSpecial(FSharpList<string> item1, PathRecursionDepth item2) : base(0, item1) => this.Item2 = item2;

        public FSharpList<string> Item1 => this.Paths;

        /// <summary>How deep below the workspace folder packages are searched for.</summary>
        public PathRecursionDepth Item2 { get; }
    }

    /// <summary>A setting read from a VS Code settings file, or the default.</summary>
    [Serializable]
    public sealed class Setting : PackagePathSettingResolution
    {
        internal Setting(int tag, FSharpList<string> item) : base(tag, item)
        {
        }

        public FSharpList<string> Item => this.Paths;
    }

    public bool Equals(PackagePathSettingResolution other) =>
        other is not null && other.Tag == this.Tag && other.Paths.Equals(this.Paths)
        && (this is not PrismSpecial s || s.Item2.Equals(((PrismSpecial)other).Item2));

    public override bool Equals(object obj) => obj is PackagePathSettingResolution other && this.Equals(other);

    public override int GetHashCode() => HashCode.Combine(this.Tag, this.Paths, (this as PrismSpecial)?.Item2);

    public override string ToString() => this.Kind + " " + string.Join(";", this.Paths);
}
