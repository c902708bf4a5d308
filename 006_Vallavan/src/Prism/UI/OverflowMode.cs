namespace Prism.UI;

//* Visible and Scroll behave identically in this renderer (no scroll offset). The overflow objects can then not be offset in a smooth way - the transition then swaps between them
public enum OverflowMode : byte
{
  /// <summary>
  /// Only Hidden changes rendering. Scroll is drawn exactly like Visible.
  /// </summary>
  Visible,
  Hidden,
  Scroll
}
