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
}
