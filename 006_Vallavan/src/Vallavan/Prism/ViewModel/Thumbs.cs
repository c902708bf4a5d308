/*
 * Byte-backed up or down vote; Up is 0, the default.
 */
namespace Vallavan.Prism.ViewModel;

[System.Serializable, System.Diagnostics.CodeAnalysis.SuppressMessage("Style", "IDE1006:Naming Styles", Justification = "Because of MVVM")]
public enum Thumbs : byte
{
  Up,
  Down
}
