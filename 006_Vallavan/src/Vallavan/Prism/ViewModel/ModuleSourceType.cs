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
}
