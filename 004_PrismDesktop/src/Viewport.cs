using System.Globalization;
using System.Numerics;
using Microsoft.AspNetCore.Components;
using Prism.Desktop.Graphics;
using Prism.UI;

namespace Prism.Desktop;

/// <summary>
/// A region of the UI in which the host draws its own frame. The application supplies
/// an <see cref="OnRender"/> delegate, and the frame the host produces is drawn in the
/// panel's padding box. A viewport with no size, or one that is fully transparent,
/// draws nothing.
/// </summary>
public class Viewport : PanelComponent
{
    private static int s_nextHandle = 0x50000000;

    /// <summary>The handle in <see cref="Key"/>, unique in the process.</summary>
    internal int Handle { get; }

    /// <summary>The resource key drawing the presented frame goes through.</summary>
    internal string Key { get; }

    /// <summary>The rendering attached to this viewport, created and sized by the host.</summary>
    internal ViewportTargets? Targets { get; set; }

    /// <summary>Set once its rendering device has been lost. Never drawn from again.</summary>
    internal bool Failed { get; set; }

    // The parameters at the last invalidation.
    private (int Samples, ViewportFormat Format, ViewportDepth Depth, ViewportTonemap Tonemap, float Exposure) _drawnWith;

    // A freshly built viewport has no frame yet, so it starts out needing one.
    private volatile bool _dirty = true;

    public Viewport()
    {
        ElementName = "viewport";
        // Interlocked keeps handles unique when viewports are built on several threads; the first
        // is one above the seed.
        Handle = Interlocked.Increment(ref s_nextHandle);
        // The key embeds the handle, so two viewports never share a texture resource.
        Key = string.Create(CultureInfo.InvariantCulture, $"prism-engine://{Handle}/1/1/p");

        // Hit tests are opt-in per panel, and this is the panel thing the pointer
        // actually lands on, so without this the events below have nothing to find.
        Style.Set("pointer-events", "all");
    }

    /// <summary>Sample count of the render target.</summary>
    [Parameter] public int Samples { get; set; } = 1;

    /// <summary>Pointer events inside this viewport, in viewport pixels.</summary>
    [Parameter] public Action<ViewportPointerEvent>? OnPointerDown { get; set; }
    [Parameter] public Action<ViewportPointerEvent>? OnPointerUp { get; set; }
    [Parameter] public Action<ViewportPointerEvent>? OnPointerMove { get; set; }
    [Parameter] public Action<ViewportWheelEvent>? OnWheel { get; set; }

    /// <summary>Keys reach this only while it holds keyboard focus.</summary>
    [Parameter] public Action<ViewportKeyEvent>? OnKey { get; set; }
    [Parameter] public Action<Vector2>? OnMouseDelta { get; set; }
    [Parameter] public Action? OnMouseUnlocked { get; set; }

    /// <summary>Keys currently held, tracked from the down and up events.</summary>
    private readonly HashSet<UiKey> _held = [];

    public bool IsKeyDown(UiKey key) => _held.Contains(key);

    /// <summary>True while the pointer is locked and <see cref="OnMouseDelta"/> is
    /// receiving the movement.</summary>
    public bool MouseLocked => ViewportHost.Current?.Locked == this;

    /// <summary>
    /// Grab the pointer: <see cref="OnMouseDelta"/> receives the raw movement until it
    /// is let go, and the release reaches <see cref="OnMouseUnlocked"/>.
    /// </summary>
    public void LockMouse() => ViewportHost.Current?.Lock(this);

    public void UnlockMouse()
    {
        // Only the viewport that holds the lock releases it, so another viewport's lock is never
        // broken from here.
        if (MouseLocked) ViewportHost.Current?.Unlock();
    }

    /// <summary>A viewport is where input goes.</summary>
    public override bool AcceptsFocus => true;

    /// <summary>A pointer event position mapped into the viewport's own space, the
    /// texture pixels. The node transform carries the screen point to the rectangle it
    /// was laid out at, so the inverse of it gives back the texture pixel underneath.</summary>
    private Vector2 ViewportPoint(Vector2 screen)
    {
        var p = screen;
        // A transform that cannot be inverted, such as one scaled to zero on an axis, leaves the
        // screen point as it is instead of failing.
        if (HasTransform && Matrix3x2.Invert(GlobalTransform, out var inverse))
            p = Vector2.Transform(screen, inverse);
        // The offset is taken after undoing the transform, because the padding position is in the
        // panel's untransformed layout space; a pointer at layout point (110, 60) over a padding
        // box starting at (10, 20) gives texture pixel (100, 40).
        return p - Box.RectPadding.Position;
    }

    private ViewportPointerEvent Pointer(MousePanelEvent e) => new(ViewportPoint(e.ScreenPosition), e.Button);

    protected override void OnMouseDown(MousePanelEvent e)
    {
        base.OnMouseDown(e);
        // Focus is taken before the handler runs, so keys pressed right after a click reach this
        // viewport.
        Focus();
        OnPointerDown?.Invoke(Pointer(e));
    }

    protected override void OnMouseUp(MousePanelEvent e)
    {
        base.OnMouseUp(e);
        OnPointerUp?.Invoke(Pointer(e));
    }

    protected override void OnMouseMove(MousePanelEvent e)
    {
        base.OnMouseMove(e);

        // Locked, the desktop is already getting raw deltas; the cursor still moves
        // over the viewport, and reporting that position too would fight them.
        if (!MouseLocked) OnPointerMove?.Invoke(Pointer(e));
    }

    protected override void OnMouseWheel(MousePanelEvent e)
    {
        // The wheel is consumed here only when someone takes it; otherwise scrolling
        // passes through to whatever contains this viewport.
        if (OnWheel is null)
        {
            base.OnMouseWheel(e);
            return;
        }

        OnWheel(new(ViewportPoint(e.ScreenPosition), e.WheelDelta));
        e.Handled = true;
        // Both marks are set so neither the default handling nor an enclosing scroller moves as
        // well.
        e.StopPropagation();
    }

    protected override void OnKeyDown(KeyPanelEvent e)
    {
        base.OnKeyDown(e);
        _held.Add(e.Key);
        // Repeats are passed on, and a held key already in the set is simply added again with no
        // effect.
        OnKey?.Invoke(new(e.Key, true, e.Repeat, e.Modifiers));
    }

    protected override void OnKeyUp(KeyPanelEvent e)
    {
        base.OnKeyUp(e);
        _held.Remove(e.Key);
        // A release never counts as a repeat.
        OnKey?.Invoke(new(e.Key, false, false, e.Modifiers));
    }

    /// <summary>
    /// Losing keyboard focus turns the keys off, so a viewport does not move forever on a
    /// key it last saw held on some other panel.
    /// </summary>
    protected override void OnBlur(PanelEvent e)
    {
        base.OnBlur(e);
        ReleaseKeys();
        // Blur also lets go of the pointer, so the lock never outlives focus.
        UnlockMouse();
    }

    internal void ReleaseKeys()
    {
        // Iterates a copy because the set is changed inside the loop; every held key gets a
        // release with no modifiers.
        foreach (var key in _held.ToArray())
        {
            _held.Remove(key);
            OnKey?.Invoke(new(key, false, false, KeyModifiers.None));
        }
    }

    /// <summary>Called by the host with the raw pointer movement while locked.</summary>
    internal void RaiseMouseDelta(Vector2 delta) => OnMouseDelta?.Invoke(delta);

    /// <summary>Same as <see cref="RaiseMouseDelta"/>, for release of the pointer.</summary>
    internal void RaiseMouseUnlocked() => OnMouseUnlocked?.Invoke();

    /// <summary>Drawn into each frame; its result becomes the presented image.</summary>
    [Parameter] public Action<ViewportFrame>? OnRender { get; set; }

    /// <summary>
    /// Draw every frame while it is on screen, instead of only when invalidated. An
    /// animation draws every frame; most things want this off.
    /// </summary>
    [Parameter] public bool Continuous { get; set; }

    /// <summary>Colour format of the render target.</summary>
    [Parameter] public ViewportFormat Format { get; set; }

    /// <summary>Depth format of the render target.</summary>
    [Parameter]
    public ViewportDepth Depth { get; set; }

    /// <summary>Transfer function applied when the swap chain stores linear values.</summary>
    [Parameter]
    public ViewportTonemap Tonemap { get; set; }

    /// <summary>Exposure in stops, applied before the transfer function.</summary>
    [Parameter]
    public float Exposure { get; set; }

    /// <summary>True while the rendering device is working.</summary>
    public bool Available => ViewportHost.Current?.Gpu.Available == true && !Failed;

    /// <summary>
    /// Mark the frame as needing to be drawn again, for a viewport that is not
    /// continuous.
    /// </summary>
    public void Invalidate()
    {
        _dirty = true;
        ViewportHost.Wake();
    }

    internal bool TakeDirty()
    {
        // Reads and clears in two steps, so an Invalidate from another thread between them is lost
        // for this frame; the next Invalidate or size change sets it again.
        var dirty = _dirty;
        _dirty = false;
        return dirty;
    }

    /// <summary>Pixel scale at the last draw, for choosing the render resolution.</summary>
    internal float PixelScale { get; private set; } = 1;

    /// <summary>When this viewport last received a frame, or negative if it has not.</summary>
    internal double LastDrawn { get; set; } = -1;

    /// <summary>Size of the panel's padding box at the last draw, in pixels.</summary>
    internal int PixelWidth { get; private set; }
    internal int PixelHeight { get; private set; }

    internal RenderTargetInfo TargetInfo => Targets is { } t
        ? new(t.ColorFormat, t.DepthFormat, t.Samples)
        : default;

    /// <summary>Bumped by the host on each reallocation, so pipelines are rebuilt.</summary>
    internal ulong Serial { get; set; }

    protected override void Draw(UiDrawList dl, in PaintContext ctx, Matrix3x2 transform, float opacity)
    {
        var rect = Box.RectPadding;
        // Rounding to whole pixels and flooring at zero keeps a fractional or negative layout size
        // from becoming a target dimension.
        var pixelWidth = Math.Max(0, (int)MathF.Round(rect.Width));
        var pixelHeight = Math.Max(0, (int)MathF.Round(rect.Height));

        // A new size needs a new frame.
        if (pixelWidth != PixelWidth || pixelHeight != PixelHeight)
            _dirty = true;

        PixelWidth = pixelWidth;
        PixelHeight = pixelHeight;
        PixelScale = ctx.Scale;

        // Sizes are recorded before this early return, so a panel that shrinks to zero and grows
        // back still compares against zero and marks itself dirty.
        if (pixelWidth == 0 || pixelHeight == 0 || opacity <= 0.001f)
            return;

        // Seen on screen, whether or not the rendering behind it is working.
        ViewportHost.Current?.NotePainted(this);

        // The viewport still counts as painted above even when the device is unavailable or the
        // texture is not loaded yet; only the quad is skipped.
        if (!(Available && ctx.Textures?.Load(Key) is { } texture))
            return;

        var border = Box.Border;
        var outer = GetRadii(Box.Rect);
        ref var quad = ref dl.Add();
        quad.Mode = UiQuadMode.Box;
        quad.Rect = rect;

        // The image sits inside the border, so each corner radius shrinks by the wider
        // border on either side of it, floored at zero.
        quad.Radii = Vector4.Max(Vector4.Zero, outer - new Vector4(
            MathF.Max(border.Left, border.Top),
            MathF.Max(border.Top, border.Right),
            MathF.Max(border.Right, border.Bottom),
            MathF.Max(border.Bottom, border.Left)));
        // A transparent fill leaves only the image showing, with its alpha scaled by the opacity
        // in the tint.
        quad.Color = UiColor.Transparent;
        quad.Resource = texture;

        // The image covers the bucketed size the render target was allocated at.
        quad.ImageRect = new UiRect(0, 0,
            ViewportTargets.Bucket(pixelWidth), ViewportTargets.Bucket(pixelHeight));
        quad.ImageTint = UiColor.White.WithAlpha(opacity);
        quad.ImageRepeat = UiImageRepeat.None;
        quad.Transform = transform;
    }

    protected override void OnParametersSet()
    {
        base.OnParametersSet();

        // A different sample count or format has to rebuild the targets and pipelines.
        var now = (Samples, Format, Depth, Tonemap, Exposure);
        // The tuple compares each field by value, so an unchanged parameter set on a re-render
        // does not cause an extra frame.
        if (now != _drawnWith)
        {
            _drawnWith = now;
            Invalidate();
        }
    }

    protected override void OnDeleted()
    {
        base.OnDeleted();

        // Tell the host this viewport is gone.
        ViewportHost.Current?.Removed(this);
    }
}

/// <summary>A press, release or move, with the button held down at the time.</summary>
public readonly record struct ViewportPointerEvent(Vector2 Position, MouseButton Button);

/// <summary>A scroll at a point in the viewport.</summary>
public readonly record struct ViewportWheelEvent(Vector2 Position, float Notches);

/// <summary>A key arriving at a focused viewport.</summary>
public readonly record struct ViewportKeyEvent(UiKey Key, bool Down, bool Repeat, KeyModifiers Modifiers);
