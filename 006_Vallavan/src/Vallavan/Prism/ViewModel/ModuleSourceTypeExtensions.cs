namespace Vallavan.Prism.ViewModel;

/// <summary>The source types of packages whose symbols the workspace's index holds.</summary>
public static class ModuleSourceTypeExtensions
{
  /// <summary>
  /// With symbolsOnly, a package kind becomes its symbols-only kind; a workspace source (whose
  /// symbols come from its own files) and a false flag leave the type as it is.
  /// </summary>
  public static ModuleSourceType WithSymbolsOnly(this ModuleSourceType sourceType, bool symbolsOnly) =>
    !symbolsOnly ? sourceType
    : sourceType switch
    {
      ModuleSourceType.Package => ModuleSourceType.PackageSymbolsOnly,
      ModuleSourceType.TransitivePackage => ModuleSourceType.TransitivePackageSymbolsOnly,
      _ => sourceType,
    };
}
