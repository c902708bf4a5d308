namespace Prism.UI;

//* Sampling filter for <img>/<canvas>. CSS only switches to nearest-neighbor for the explicit
// `pixelated` keyword; `crisp-edges`/`-moz-crisp-edges` map there too since this renderer has no
// smoother edge filter to pick instead
public enum ImageRendering : byte
{
  /// <summary>
  /// Auto is 0, so a zeroed or default style samples with smoothing.
  /// </summary>
  Auto,
  //* Nearest-neighbor (no smoothing)
  Pixelated
}
