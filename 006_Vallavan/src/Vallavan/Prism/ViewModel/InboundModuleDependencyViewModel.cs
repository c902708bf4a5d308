namespace Vallavan.Prism.ViewModel;

/// <summary>
/// Dependency pointing into a module, with that dependency's version as text.
/// </summary>
[System.Serializable, System.Diagnostics.CodeAnalysis.SuppressMessage("Style", "IDE1006:Naming Styles", Justification = "Because of MVVM")]
public sealed class InboundModuleDependencyViewModel : CommonModuleDependencyViewModel
{
  internal string version;
}
