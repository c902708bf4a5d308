/*
 * View model that holds one ModuleVisibility from the workspace layer in an internal field.
 */
using Vallavan.Workspace;

namespace Vallavan.Prism.ViewModel;
using ViewModel = global::Vallavan.Prism.Mvvm.ViewModels.ViewModel;

[System.Serializable, System.Diagnostics.CodeAnalysis.SuppressMessage("Style", "IDE1006:Naming Styles", Justification = "Because of MVVM")]
public sealed partial class ModuleVisibilityViewModel : ViewModel
{
  internal ModuleVisibility moduleVisibility;
}
