namespace Prism.UI;

//* Horizontal alignment of the lines in a text block
public enum TextAlign : byte
{
  /// <summary>
  /// Left is 0 and is the default. There is no justify value.
  /// </summary>
  Left,
  Center,
  Right
}
