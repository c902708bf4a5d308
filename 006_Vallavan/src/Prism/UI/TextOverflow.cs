namespace Prism.UI;

//* Ellipsis replaces the clipped line's tail with U+2026 (or three periods when an embedder font lacks the character).
// This renderer clips to the panel already, so Clip is the default behavior
public enum TextOverflow : byte
{
  /// <summary>
  /// None is 0 and is the default.
  /// </summary>
  None,
  Ellipsis,
  //* 'clip' and 'string' clip at the border-box - the default UI's own choice for progress
  // bar templates - Prism truncates at the panel's inner edge there instead of the browsers'
  // padding edge, which only matters to content passing through the gap between the two
  Clip
}
