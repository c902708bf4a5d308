namespace Vallavan.Prism.ViewModel;

/// <summary>
/// Dependency pointing into a module, with that dependency's version as text.
/// </summary>
[System.Serializable, System.Diagnostics.CodeAnalysis.SuppressMessage("Style", "IDE1006:Naming Styles", Justification = "Because of MVVM")]
public sealed class InboundModuleDependencyViewModel : CommonModuleDependencyViewModel
{
  internal string version;
  internal VersionConstraintViewModel versionConstraint;
  internal bool isDeciding;
  internal Vallavan.Workspace.ModuleSource source;

  /// <summary>The module that declares this dependency (the one that uses the module shown).</summary>
  internal WorkspaceModuleViewModel moduleAgent;

  public string Version { get => version; set => Set(ref version, value, nameof(Version)); }

  /// <summary>The version the dependent module asks for.</summary>
  public VersionConstraintViewModel VersionConstraint { get => versionConstraint; set => Set(ref versionConstraint, value, nameof(VersionConstraint)); }

  /// <summary>Whether the dependent's requirement is the one that decides the version.</summary>
  public bool IsDeciding { get => isDeciding; set => Set(ref isDeciding, value, nameof(IsDeciding)); }

  public Vallavan.Workspace.ModuleSource Source { get => source; set => Set(ref source, value, nameof(Source)); }
}
