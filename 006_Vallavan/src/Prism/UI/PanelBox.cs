namespace Prism.UI;

//* A panel's resolved geometry and box edges for one paint, read back after Layout. Rect is the
// border box and RectInner the padding box (inset by the border), RectPadding border plus padding -
// three nested rects CSS paints between. The edges travel as the same four-float Edges composites
// are built from, ready to upload as a QuadRecord
public struct PanelBox
{
  public UiRect Rect;
  public UiRect RectInner;
  public UiRect RectPadding;
  /// <summary>
  /// Margin lies outside Rect, so it is not part of any of the three rects above.
  /// </summary>
  public Edges Margin;
  public Edges Padding;
  public Edges Border;
}
