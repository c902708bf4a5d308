namespace Prism.UI;

//* FarthestCorner matches the browsers' `circle` default; the others control circle spread and ellipse
// aspect without changing the radius
public enum RadialSize : byte
{
  /// <summary>
  /// FarthestCorner is 0, so the default matches the browsers' default.
  /// </summary>
  FarthestCorner,
  ClosestSide,
  FarthestSide,
  ClosestCorner,
  //* Explicit: the author's two lengths (Styles.Resolved.RadialSizeX/Y)
  Explicit
}
