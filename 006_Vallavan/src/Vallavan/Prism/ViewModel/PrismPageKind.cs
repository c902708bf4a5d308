/*
 * Kinds of Prism page, numbered in blocks of ten per area with explicit starts; members after an
 * assigned value count on from it.
 */
namespace Vallavan.Prism.ViewModel;

[System.Serializable, System.Diagnostics.CodeAnalysis.SuppressMessage("Style", "IDE1006:Naming Styles", Justification = "Because of MVVM")]
public enum PrismPageKind
{
  Home,
  About,
  PackageCache,
  Features,
  /// <summary>
  /// Set apart at 1000; Diagnostics then resets to 10, so the two do not collide.
  /// </summary>
  Settings = 1000,
  Diagnostics = 10,
  Solution,
  SolutionModule = 20,
  SolutionModuleDiscovery,
  SolutionModuleUsings,
  SolutionModuleUsages,
  SolutionModuleNamespaces,
  SolutionModuleTranslations,
  Namespaces = 30,
  NamespaceMetrics,
  NamespaceSubnamespaces,
  NamespaceUsings,
  NamespaceUsages,
  NamespaceObjects,
  NamespaceUsageDetails,
  Object = 40,
  Discovery,
  ModuleGraph,
  /// <summary>
  /// The final block holds eleven members, 50 through 60.
  /// </summary>
  CodeGraph = 50,
  Operations,
  Reports,
  Usages,
  Flows,
  FreeTextSearch,
  FieldSearch,
  ProcedureSearch,
  BuiltInFunctionUsagesSearch,
  ObjectPickerPage,
  ProceduralRimd
}
