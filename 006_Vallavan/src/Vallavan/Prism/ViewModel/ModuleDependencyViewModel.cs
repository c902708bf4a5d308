/*
 * View model that wraps one ModuleDependency from the workspace layer, held in an internal field.
 */
using Vallavan.Workspace;

namespace Vallavan.Prism.ViewModel;
using ViewModel = global::Vallavan.Prism.Mvvm.ViewModels.ViewModel;

[System.Serializable, System.Diagnostics.CodeAnalysis.SuppressMessage("Style", "IDE1006:Naming Styles", Justification = "Because of MVVM")]
public sealed partial class ModuleDependencyViewModel : ViewModel
{
  internal ModuleDependency dependency;
}
