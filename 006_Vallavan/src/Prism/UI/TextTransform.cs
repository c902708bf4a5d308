namespace Prism.UI;

//* Applied by StyledText.AddStyledText's run builder before shaping. CSS exempts attribute selectors' value strings -
// the embedder's own markup hook, passed through raw - and the renderer fallback glyphs
public enum TextTransform : byte
{
  /// <summary>
  /// None is 0, so text passes unchanged by default.
  /// </summary>
  None,
  Uppercase,
  Lowercase,
  Capitalize
}
