namespace Vallavan.Prism.ViewModel;

/// <summary>
/// Tells where a module comes from; the last two split workspace sources by git tracking.
/// </summary>
[System.Serializable, System.Diagnostics.CodeAnalysis.SuppressMessage ("Style", "IDE1006:Naming Styles", Justification = "Because of MVVM")]
public enum ModuleSourceType
{
  Package,
  WorkspaceSource,
  WorkspaceSourceUntrackedGit,
  WorkspaceSourceTrackedGit,
  /// <summary>A package that only other packages require, none of the workspace's modules.</summary>
  TransitivePackage,
  /// <summary>A package whose symbols the workspace's index holds.</summary>
  PackageSymbolsOnly,
  TransitivePackageSymbolsOnly,
}
