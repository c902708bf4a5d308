using System.Numerics;

namespace Prism.UI;

/// <summary>
/// A panel that shows a web page's picture (its <c>src</c>, painted as an image) and hands the pointer,
/// focus and typed characters over to the page through <see cref="Input"/>. The host that owns the page
/// (the desktop's DesktopWebView) sets Input and the picture; keys go through the host's own handlers.
/// </summary>
public class WebView : Image
{
    /// <summary>Where the view's input goes: the kind, the point in page pixels, the kind's datum (the
    /// button, the wheel in 120ths of a notch, the character) and any text.</summary>
    public Action<WebInputKind, int, int, int, string?>? Input { get; set; }

    /// <summary>Counts the view's paints, so the host can tell the page it is on screen.</summary>
    public int PaintedFrame { get; private set; }

    protected override void PaintBox(UiDrawList dl, in PaintContext ctx, Matrix3x2 transform, float opacity)
    {
        PaintedFrame++;
        base.PaintBox(dl, ctx, transform, opacity);
    }

    private void Send(WebInputKind kind, MousePanelEvent e, int data) =>
        Input?.Invoke(kind, (int)MathF.Round(e.LocalPosition.X), (int)MathF.Round(e.LocalPosition.Y), data, null);

    protected override void OnMouseMove(MousePanelEvent e) { base.OnMouseMove(e); Send(WebInputKind.MouseMove, e, 0); }
    protected override void OnMouseDown(MousePanelEvent e) { base.OnMouseDown(e); Send(WebInputKind.MouseDown, e, (int)e.Button); }
    protected override void OnMouseUp(MousePanelEvent e) { base.OnMouseUp(e); Send(WebInputKind.MouseUp, e, (int)e.Button); }
    protected override void OnMouseWheel(MousePanelEvent e) { base.OnMouseWheel(e); Send(WebInputKind.Wheel, e, (int)MathF.Round(e.WheelDelta * 120)); }
    protected override void OnMouseOut(MousePanelEvent e) { base.OnMouseOut(e); Send(WebInputKind.MouseLeave, e, 0); }
    protected override void OnFocus(PanelEvent e) { base.OnFocus(e); Input?.Invoke(WebInputKind.Focus, 0, 0, 0, null); }
    protected override void OnBlur(PanelEvent e) { base.OnBlur(e); Input?.Invoke(WebInputKind.Blur, 0, 0, 0, null); }
    protected override void OnKeyPress(KeyPanelEvent e)
    {
        base.OnKeyPress(e);
        if (e.Char != '\0') Input?.Invoke(WebInputKind.Char, 0, 0, e.Char, e.Char.ToString());
    }
}
