using Microsoft.FSharp.Core;
using Vallavan.Workspace;

namespace Vallavan.Prism.ViewModel;

/// <summary>
/// Outbound dependency, adding a version constraint, an optional magic marker and an id to the
/// common dependency data.
/// </summary>
[System.Serializable, System.Diagnostics.CodeAnalysis.SuppressMessage("Style", "IDE1006:Naming Styles", Justification = "Because of MVVM")]
public sealed class OutboundModuleDependencyViewModel : CommonModuleDependencyViewModel
{
  internal VersionConstraintViewModel versionConstraint;
  internal string version;
  /// <summary>
  /// Absent is FSharpOption None, which is null in C#; check before reading Value.
  /// </summary>
  internal FSharpOption<DependencyMagic> magic;
  internal System.Guid id;
  internal ModuleSource source;

  public string Version { get => version; set => Set(ref version, value, nameof(Version)); }

  /// <summary>The version this module's dependency asks for.</summary>
  public VersionConstraintViewModel VersionConstraint { get => versionConstraint; set => Set(ref versionConstraint, value, nameof(VersionConstraint)); }

  /// <summary>Where the depending module was resolved from.</summary>
  public ModuleSource Source { get => source; set => Set(ref source, value, nameof(Source)); }

  /// <summary>The dependency's magic marker, or null when it has none.</summary>
  public DependencyMagic Magic
  {
    get => magic?.Value;
    set
    {
      magic = value is null ? null : FSharpOption<DependencyMagic>.Some(value);
      OnPropertyChanged(nameof(Magic));
    }
  }
}
