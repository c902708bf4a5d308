namespace Prism.UI;

//* This renderer has no scroll position and no overscroll indicator, so like Overflow and
// Isolation there is no browser pixel boundary to emulate. Either value tells the runner this panel's
// wheels are its own: anything to be scrolled there (a scroll container, a smooth-scrolling author)
// has been, and has no bounce for the wheel to chain the edge into
public enum OverscrollBehavior : byte
{
  //* `auto` = treated as `Contain`
  Auto,
  /// <summary>
  /// Contain and None act alike here. Both mark the wheel as belonging to this panel.
  /// </summary>
  Contain,
  None
}
