namespace Prism.UI;

//* `visiblePainted`/`visibleFill`/`visibleStroke` also map to Auto here - this renderer's hit rule
// is already the roughly-alpha-0.004 painted region, with nothing smaller for those keywords to
// select. The other two SVG keywords (`bounding-box`, `fill`/`stroke`-based shapes) fall back to
// `All` in StyledText
public enum PointerEvents : byte
{
  Auto,
  //* Child: fully transparent, hit-testable, mouse events still return to it (pass-through); None: child nodes not hit-tested
  All,
  /// <summary>
  /// None takes the panel out of hit testing. Auto is 0 and is the default.
  /// </summary>
  None
}
