/*
 * A module step in a node path, with optional version, publisher and name as F# options.
 */
using Microsoft.FSharp.Core;

namespace Vallavan.Prism.ViewModel;
using Vallavan.Prism.Mvvm.ViewModels.Al.NodePath;

[System.Serializable, System.Diagnostics.CodeAnalysis.SuppressMessage("Style", "IDE1006:Naming Styles", Justification = "Because of MVVM")]
public sealed class ModuleStepViewModel : NodePathStepViewModel
{
  internal FSharpOption<string> version;
  internal FSharpOption<string> publisher;
  internal FSharpOption<string> name;
  /// <summary>
  /// Never null; if unset, it is Guid.Empty.
  /// </summary>
  internal System.Guid moduleId;
}
