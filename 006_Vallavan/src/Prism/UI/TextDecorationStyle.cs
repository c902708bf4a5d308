namespace Prism.UI;

//* TextDecorationLine's decoration-line values are bit flags; these are plain ordinals
public enum TextDecorationStyle : byte
{
  /// <summary>
  /// Solid is 0 and is the default style.
  /// </summary>
  Solid,
  Double,
  Dotted,
  Dashed,
  Wavy
}
