namespace Prism.UI;

//* Static and Relative are both in-flow for Yoga (relative's offset left to caller transforms); Fixed anchors to the page
public enum PositionMode : byte
{
  Static,
  Relative,
  /// <summary>
  /// Absolute and Fixed leave Yoga's flow, unlike Static and Relative.
  /// </summary>
  Absolute,
  Fixed
}
