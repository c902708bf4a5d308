/*
 * Byte-backed choice of whether an obsolete-state filter accepts or rejects.
 */
namespace Vallavan.Prism.ViewModel;

[System.Serializable, System.Diagnostics.CodeAnalysis.SuppressMessage("Style", "IDE1006:Naming Styles", Justification = "Because of MVVM")]
public enum ObsoleteStateFilterKind : byte
{
  Accept,
  Reject
}
