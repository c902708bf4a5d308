/*
 * Pairs an object reference with the namespace it is listed under, and exposes both read-only
 * through the namespace element interface.
 */
namespace Vallavan.Prism.ViewModel;
using ViewModel = global::Vallavan.Prism.Mvvm.ViewModels.ViewModel;

[System.Serializable, System.Diagnostics.CodeAnalysis.SuppressMessage("Style", "IDE1006:Naming Styles", Justification = "Because of MVVM")]
public sealed class ObjectReferenceInNamespaceViewModel : ViewModel, INamespaceElementViewModel
{
  internal ObjectReferenceViewModel objectRef;
  /// <summary>
  /// Set internally; the public Namespace property only reads it, so code using the interface
  /// cannot swap the namespace.
  /// </summary>
  internal NamespaceViewModel context;

  public ObjectReferenceViewModel ObjectRef => objectRef;

  public NamespaceViewModel Namespace => context;

  /// <summary>The module that declares the object (the namespace's object list counts them).</summary>
  internal System.Guid module_ => objectRef.ModuleId;
}
