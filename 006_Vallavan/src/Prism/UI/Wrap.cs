namespace Prism.UI;

//* Yoga flex-wrap
public enum Wrap : byte
{
  /// <summary>
  /// NoWrap is 0, so a default panel lays out its children on a single line.
  /// </summary>
  NoWrap,
  Wrap,
  WrapReverse
}
