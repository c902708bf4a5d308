namespace Prism.UI;

//* This renderer has no scroll container and never draws a scrollbar (overflow:scroll behaves exactly like visible), so there is nothing for the gutter to change - the value is recorded for completeness
public enum ScrollbarGutter : byte
{
  /// <summary>
  /// This value is only stored and never changes layout or drawing.
  /// </summary>
  Auto,
  Stable,
  StableBothEdges
}
