using System.Numerics;
using Prism.Diagnostics;
using Prism.Layout;

namespace Prism.UI;

/// <summary>
/// The root of a panel tree: owns the layout tree, the style environment, and the
/// raw-input → panel-event routing. Call <see cref="Update"/> once a frame with the
/// viewport size, then <see cref="Paint"/>.
/// </summary>
public class RootPanel : Panel
{
    /// <summary>UI scale = height / <see cref="ReferenceHeight"/> × <see cref="ScaleMultiplier"/>.</summary>
    public bool AutoScale { get; set; } = true;

    /// <summary>Layout-reference height in pixels; px values in styles are authored for this height.</summary>
    public float ReferenceHeight { get; set; } = 1080f;

    /// <summary>Extra multiplier applied on top of the auto scale.</summary>
    public float ScaleMultiplier { get; set; } = 1f;

    /// <summary>Effective scale this frame (px multiplier), as last computed by <see cref="Update"/>.</summary>
    public float Scale { get; private set; } = 1f;

    /// <summary>1em reference size at scale 1.</summary>
    public float RootFontSize { get; set; } = 16f;

    /// <summary>Set in <see cref="Update"/>.</summary>
    private float _width = 1920f, _height = 1080f;
    private float _finalizedWidth = -1f, _finalizedHeight = -1f;   // last size AfterLayout ran at
    /// <summary>True once any node's layout-derived geometry changes; lets
    /// <see cref="FinalizeLayout"/> skip its tree walk on the (common) no-reflow frames.</summary>
    private bool _layoutMoved = true;
    internal void InvalidateLayoutPositions() => _layoutMoved = true;

    public ITextEngine TextEngine { get; set; } = new FixedWidthTextEngine();

    public UiRect PanelBounds => new(0, 0, _width, _height);

    /// <summary>Curated from ComputedStyle during the style pass.</summary>
    internal HashSet<Panel> ScrollContainers { get; } = new();
    internal HashSet<Panel> SmoothScrollers { get; } = new();

    public double Time { get; private set; }
    public float DeltaTime { get; private set; }
    public Vector2 MousePosition { get; private set; } = new(-1, -1);

    public IUiTextureProvider? Textures { get; set; }
    public Action<string>? PlaySound { get; set; }

    public RootPanel()
    {
        ElementName = "rootpanel";
        PseudoClass = PseudoClass.None;
        AddStyleSheet(DefaultStyleSheet.Instance);
    }

    // ---------------------------------------------------------------- Update

    public int PanelCount { get; private set; }

    public void Update(float width, float height, double now)
    {
        // The first call sees Time == 0 and yields a zero delta; later gaps are clamped to [0, 1]
        // s, so a stall of 5 s still steps animations by only 1 s.
        DeltaTime = Time == 0 ? 0f : (float)Math.Clamp(now - Time, 0, 1);
        Time = now;

        if (width != _width || height != _height)
        {
            _width = width; _height = height;
            InvalidateSheets(); // viewport lengths (vw/vh) and %-resolution both need a restyle
        }
        // At 2160 px high with the 1080 reference, autoScale is 2, so 10px in a style resolves to
        // 20 screen pixels.
        float autoScale = AutoScale ? height / ReferenceHeight : 1f;
        float newScale = autoScale * ScaleMultiplier;
        if (newScale != Scale) { Scale = newScale; InvalidateSheets(); }

        ComponentStyleSheets.ProcessHotReload();
        // Comparing versions, not a flag, lets several roots each restyle once per library reload.
        if (_reloadVersion != ComponentStyleSheets.ReloadVersion)
        {
            _reloadVersion = ComponentStyleSheets.ReloadVersion;
            InvalidateSheets();
        }

        using (Profiler.Scope(ProfileSection.UiTick))
        {
            TickRecursive(this);
        }

        // Scrollers that left this root or report no further motion are collected first and
        // removed after the loop, since the set cannot change while it is enumerated.
        if (SmoothScrollers.Count > 0)
        {
            scratch.Clear();
            foreach (var s in SmoothScrollers)
                if (s.FindRootPanel() != this || !s.StepSmoothScroll(DeltaTime))
                    scratch.Add(s);
            foreach (var s in scratch) SmoothScrollers.Remove(s);
            scratch.Clear();
        }

        using (Profiler.Scope(ProfileSection.UiStyles))
        {
            // Both em and rem start at the scaled root font size, e.g. 16 × 1.5 = 24 px.
            var context = new StyleResolveContext(Scale, RootFontSize * Scale, RootFontSize * Scale, _width, _height);
            PanelCount = 0;
            introDone.Clear();
            // The root starts with parentChanged false, so only dirty panels and the subtrees
            // under a panel whose style changed are recomputed.
            UpdateStylesRecursive(this, in context, false, now);
            // Intro fires once only: drop the class on panels that completed it this pass.
            foreach (var p in introDone) p.SetPseudoClass(PseudoClass.Intro, false);
        }

        using (Profiler.Scope(ProfileSection.UiLayout))
        {
            // Layout size = viewport (width × height).
            var root = Layout.Node.Style;
            root.Width = StyleLength.Points(_width);
            root.Height = StyleLength.Points(_height);

            // Root size is written before the dirty check so a viewport change dirties the layout
            // and is picked up in the same frame.
            if (Layout.IsDirty)
            {
                Layout.Calculate(_width, _height);
                _layoutMoved = true; // geometry changed: positions need one finalize sweep
            }
            // The finalize walk is skipped when nothing moved and the size is unchanged;
            // AfterLayout always runs.
            if (_layoutMoved || _finalizedWidth != _width || _finalizedHeight != _height)
            {
                // Read before the cached size is overwritten; afterwards the comparison would
                // always be false.
                bool resized = _finalizedWidth != _width || _finalizedHeight != _height;
                _layoutMoved = false;
                _finalizedWidth = _width; _finalizedHeight = _height;
                FinalizeLayout(0, 0, resized);
            }
            AfterLayout();
        }

        if (ScrollContainers.Count > 0)
        {
            scratch.Clear();
            foreach (var s in ScrollContainers)
            {
                // A container is dropped once it is deleted, belongs to another root, or neither
                // scrolls nor still holds a scrollbar.
                if (s.IsDeleted || s.FindRootPanel() != this || (s.OverflowX != OverflowMode.Scroll && s.OverflowY != OverflowMode.Scroll && s.VerticalScrollbar == null && s.HorizontalScrollbar == null))
                {
                    scratch.Add(s);
                }
                else
                    s.UpdateScrollbars();
            }
            foreach (var s in scratch)
            {
                // Live dropped containers get one last scrollbar update so bars left from an
                // earlier scrolling state are refreshed before tracking stops.
                if (!s.IsDeleted && s.FindRootPanel() == this) s.UpdateScrollbars();
                ScrollContainers.Remove(s);
            }
            scratch.Clear();
        }

        // Finish deletes whose style is settled and whose outro is no longer playing.
        for (int i = pendingDeletes.Count - 1; i >= 0; i--)
        {
            // Walking backwards keeps earlier indices valid while entries are removed.
            var p = pendingDeletes[i];
            // && binds tighter than ||: an already deleted panel always finishes; otherwise it
            // waits for a computed, current style and the end of any outro.
            if (p.IsDeleted || p.StyleComputedOnce && !p.StyleOutOfDate && !p.IsOutroPlaying)
            {
                pendingDeletes.RemoveAt(i);
                p.FinishDelete();
            }
        }

        // Deferred one-shot sounds collected during the style pass.
        foreach (var s in sounds) PlaySound?.Invoke(s);
        // Sounds are played after the passes so a handler cannot change the tree mid-walk.
        sounds.Clear();
    }

    protected virtual void AfterLayout() { }

    private static void TickRecursive(Panel p)
    {
        // Deleted panels are not ticked, but their children are still visited.
        if (!p.IsDeleted) p.TickInternal();
        var children = p.Children;
        for (int i = 0; i < children.Count; i++) TickRecursive(children[i]);
    }

    private int _reloadVersion;
    private readonly List<Panel> pendingDeletes = new();
    private readonly List<Panel> introDone = new();
    private readonly List<string> sounds = new();
    private readonly List<Panel> hoverChain = new();
    private readonly List<Panel> scratch = new();

    private void UpdateStylesRecursive(Panel p, in StyleResolveContext ctx, bool parentChanged, double now)
    {
        PanelCount++;
        bool changed = false;
        if (parentChanged || p.NeedsStyleUpdate)
        {
            changed = p.ComputeStyle(in ctx, parentChanged, now);
            if (p.PendingSound != null) { sounds.Add(p.PendingSound); p.PendingSound = null; }
        }
        // Only panels whose style has been computed at least once count, so the intro class
        // survives until the first style pass applies it.
        if (p.HasPseudoClass(PseudoClass.Intro) && p.StyleComputedOnce) introDone.Add(p);
        var children = p.Children;
        // int.MaxValue means no request; otherwise every child from that index on is restyled,
        // e.g. after an insert shifts sibling positions.
        if (p.SiblingRestyleFrom != int.MaxValue)
        {
            for (int i = p.SiblingRestyleFrom; i < children.Count; i++)
                children[i].MarkStyleDirty(true);
            p.SiblingRestyleFrom = int.MaxValue;
        }
        for (int i = 0; i < children.Count; i++)
            UpdateStylesRecursive(children[i], in ctx, changed, now);
    }

    internal void QueueDelete(Panel p)
    {
        // Duplicates are ignored so FinishDelete runs at most once per queued panel.
        if (!pendingDeletes.Contains(p)) pendingDeletes.Add(p);
    }

    /// <summary>Panel <paramref name="p"/> was removed from the tree: drop the stale interaction
    /// references that point into it so the input code never dereferences them.</summary>
    internal void OnPanelRemoved(Panel p, Panel? formerParent)
    {
        // IsAncestor(p) is used as "inside the removed subtree", so a removed ancestor clears
        // these references too.
        if (HoveredPanel is not null && HoveredPanel.IsAncestor(p)) HoveredPanel = null;
        // PressedPanel itself is left set; the mouse-up path checks IsDeleted and the root before
        // using it.
        if (PressedPanel is not null && PressedPanel.IsAncestor(p))
        {
            // :active is toggled directly (no class), so clear it from the ancestor chain.
            for (var a = formerParent; a is not null and not RootPanel; a = a.Parent)
                a.SetPseudoClass(PseudoClass.Active, false);
        }
        if (FocusedPanel is not null && FocusedPanel.IsAncestor(p))
        {
            FocusedPanel = null;
            for (var a = formerParent; a is not null and not RootPanel; a = a.Parent)
                a.SetPseudoClass(PseudoClass.FocusWithin, false);
        }
        hoverChain.RemoveAll(h => h.IsAncestor(p));
    }

    // ---------------------------------------------------------------- Paint

    private UiDrawList? _lastPaint;

    public void Paint(UiDrawList dl)
    {
        // The flag is reset each paint; panels set it again while drawing, so WantsMouseInput
        // reflects only the last frame.
        dl.Clear();
        _wantsMouse = false;
        var pc = new PaintContext(this, Scale, TextEngine, Textures);
        // The draw list is kept so hit testing matches exactly what was painted.
        Paint(dl, in pc, Matrix3x2.Identity, false, 1f, false, false);
        _lastPaint = dl;
    }

    /// <summary>Set by panels that consume input to keep the overlay interactive.</summary>
    internal void NoteWantsMouse(Panel p) => _wantsMouse = true;

    public bool WantsMouseInput => _wantsMouse;
    public bool WantsKeyboardInput => FocusedPanel is not null || FindKeyInputPanel() is not null;

    private bool _wantsMouse;

    // ---------------------------------------------------------------- Input

    private bool _clickCancelled;
    private UiRect _pressRect;
    private Matrix3x2? _pressInverse;

    /// <summary>Hit-test uses the last painted draw list (panel order, bounds, opacity),
    /// so you hit what you saw. Falls back to the live tree before the first paint.</summary>
    public Panel? HitTest(Vector2 screen)
    {
        // Before any paint there is no draw list, so the live tree is walked instead.
        if (_lastPaint == null) return HitTest(this, screen);
        var painted = _lastPaint.Painted;
        // Last painted is on top, so the scan runs from the end and the first match wins.
        for (int i = painted.Length - 1; i >= 0; i--)
        {
            var p = painted[i];
            if (p is RootPanel || !p.WantsPointerEvents || p.IsDeleting || p.IsDeleted
                || p.PaintOpacity <= 0.001f) continue;
            if (HitTestExclude != null && p.IsAncestor(HitTestExclude)) continue;
            if (!p.InsideHitClip(screen)) continue;

            var local = screen;
            // If the transform cannot be inverted the screen point is used unchanged.
            if (p.HasTransform && Matrix3x2.Invert(p.GlobalTransform, out var inv))
                local = Vector2.Transform(screen, inv);
            if (!p.Box.Rect.Contains(local)) continue;
            // Checked last because walking to the root is the costliest test.
            if (p.FindRootPanel() != this) continue;

            return p;
        }
        return null;
    }

    private static Panel? HitTest(Panel p, Vector2 screen)
    {
        // Near-zero opacity, a pending delete or display:none hides the whole subtree from hits.
        if (p.PaintOpacity <= 0.001f || p.IsDeleting || p.ComputedStyle.GetEnumValue(StyleProperty.Display, 0) == (int)DisplayMode.None) return null;

        var local = screen;

        if (p.HasTransform && Matrix3x2.Invert(p.GlobalTransform, out var inv))
            local = Vector2.Transform(screen, inv);

        bool clipX = p.OverflowX != OverflowMode.Visible;
        bool clipY = p.OverflowY != OverflowMode.Visible;
        var pad = new Vector4(p.Box.RectPadding.Left, p.Box.RectPadding.Top, p.Box.RectPadding.Right, p.Box.RectPadding.Bottom);
        var cr = p.ChildClipRadii(clipX, clipY, false, Matrix3x2.Identity);
        // Children are tested only when the point lies inside the padding clip on each clipped
        // axis and within its rounded corners.
        bool childHit = (!clipX || (local.X >= p.Box.RectPadding.Left && local.X < p.Box.RectPadding.Right))
                     && (!clipY || (local.Y >= p.Box.RectPadding.Top  && local.Y < p.Box.RectPadding.Bottom))
                     && InsideRoundedCorners(local, pad, cr);

        if (childHit)
        {
            var order = p.PaintOrder;

            for (int i = order.Count - 1; i >= 0; i--)
            {
                // Children receive the screen point; each applies its own transform.
                var hit = HitTest(order[i], screen);
                if (hit != null) return hit;
            }
        }

        // The root never counts as a hit, so empty space yields null.
        return p.WantsPointerEvents && p.Box.Rect.Contains(local) ? (p is RootPanel rp ? null : p) : null;
    }

    public Panel? HitTestExclude { get; set; }

    /// <summary>Cancels the in-flight button click so the matching mouse-up does not fire onclick.</summary>
    public void CancelClick() { _clickCancelled = PressedPanel != null; }
    public KeyModifiers Modifiers { get; set; }
    public Panel? HoveredPanel { get; private set; }
    public Panel? PressedPanel { get; private set; }
    public Panel? FocusedPanel { get; private set; }

    /// <summary>Mouse move: updates hover and synthesises onmousemove to the pressed or
    /// hovered panel.</summary>
    public void ProcessMouseMove(Vector2 screen)
    {
        MousePosition = screen;
        UpdateHover();

        // While pressed, moves go to the pressed panel even when the cursor has left it, so drags
        // keep tracking.
        var t = PressedPanel is { IsDeleted: false } && PressedPanel.FindRootPanel()==this ? PressedPanel : HoveredPanel;
        t?.CreateEvent(MouseEvent("onmousemove", t, MouseButton.Left));
    }

    /// <summary>Screen-point-in-pressed-panel test: tests the point against the panel's current
    /// geometry, then against the geometry captured at press-down.</summary>
    private bool InsidePressed(Panel p, Vector2 screen)
    {
        var local = p.HasTransform && Matrix3x2.Invert(p.GlobalTransform, out var inv)
            ? Vector2.Transform(screen, inv) : screen;
        // The capture-time rect still counts as inside, so a panel that moved or animated during
        // the press can still be clicked.
        if (p.Box.Rect.Contains(local)) return true;
        var prev = _pressInverse is { } i ? Vector2.Transform(screen, i) : screen;
        return _pressRect.Contains(prev);
    }

    /// <summary>Recomputes hover (no onmousemove) — cheap, call every frame.</summary>
    public void UpdateHover()
    {
        // A negative X marks the cursor as outside; nothing is hovered then.
        var cursor = MousePosition.X < 0 ? null : this.HitTest(MousePosition);
        if (cursor == HoveredPanel) return;

        var oldH = HoveredPanel;
        HoveredPanel = cursor;

        scratch.Clear();
        for (var n = cursor; n != null && n is not RootPanel; n = n.Parent) scratch.Add(n);
        // Only panels leaving the chain lose :hover, so shared ancestors do not flicker.
        foreach (var n in hoverChain) if (!scratch.Contains(n)) n.SetPseudoClass(PseudoClass.Hover, false);
        foreach (var n in scratch)   n.SetPseudoClass(PseudoClass.Hover, true);
        hoverChain.Clear(); hoverChain.AddRange(scratch);

        // onmouseout is sent before onmouseover.
        if (oldH != null && !oldH.IsDeleted) oldH.CreateEvent(MouseEvent("onmouseout", oldH, MouseButton.Left));
        cursor?.CreateEvent(MouseEvent("onmouseover", cursor, MouseButton.Left));
    }

    /// <returns>True if the event was consumed by a panel.</returns>
    public bool ProcessMouseButton(MouseButton button, bool down)
    {
        if (down)
        {
            // Hover is refreshed so the press lands on what is under the cursor now, not at the
            // last move.
            UpdateHover();
            var t = HoveredPanel;

            // Click-to-focus: nearest ancestor-or-self that accepts focus gains it;
            // focus elsewhere is CLEARED.
            var focusTarget = t;
            while (focusTarget != null && !focusTarget.AcceptsFocus) focusTarget = focusTarget.Parent;
            // Focus changes before the null check, so pressing empty space clears focus.
            SetFocus(focusTarget);

            if (t == null) return false;

            _clickCancelled = false;
            PressedPanel = t;
            _pressRect = t.Box.Rect;
            // The inverse is stored so InsidePressed can test the release against the press-time
            // geometry.
            _pressInverse = t.HasTransform && Matrix3x2.Invert(t.GlobalTransform, out var inv) ? inv : null;
            for (var n = t; n != null && n is not RootPanel; n = n.Parent)
                n.SetPseudoClass(PseudoClass.Active, true);
            t.CreateEvent(MouseEvent("onmousedown", t, button));
            return true;
        }
        else
        {
            var p = PressedPanel;
            // Cleared first so the press ends even when an early return follows.
            PressedPanel = null;
            if (p == null) return false;
            // :active ends with the press no matter what else happens.
            for (var n = p; n != null && n is not RootPanel; n = n.Parent)
                n.SetPseudoClass(PseudoClass.Active, false);
            // The release is still reported as consumed when the panel is gone.
            if (p.IsDeleted || p.FindRootPanel() != this) return true;

            p.CreateEvent(MouseEvent("onmouseup", p, button));

            UpdateHover();
            // The release is a click when the hovered panel lies inside the pressed one, or when
            // nothing (or an ancestor) is hovered and the cursor is still within the pressed geometry.
            bool inside = HoveredPanel is not null && HoveredPanel.IsAncestor(p)
                          || (HoveredPanel is null || p.IsAncestor(HoveredPanel))
                             && MousePosition.X >= 0 && InsidePressed(p, MousePosition);
            if (!_clickCancelled && inside)
            {
                var evt = button switch
                {
                    MouseButton.Left  => "onclick",
                    MouseButton.Right => "onrightclick",
                    _                 => "onmiddleclick",
                };
                p.CreateEvent(MouseEvent(evt, p, button));
            }
            return true;
        }
    }

    public bool ProcessMouseWheel(float delta)
    {
        UpdateHover();
        var t = HoveredPanel;
        if (t == null) return false;

        var e = new MousePanelEvent("onmousewheel", t)
        {
            ScreenPosition = MousePosition,
            LocalPosition  = MousePosition - t.Box.Rect.Position,
            WheelDelta     = delta,
        };
        t.CreateEvent(e);
        return true;
    }

    /// <summary>
    /// LocalPosition ignores transforms; it is the offset from the untransformed box origin.
    /// </summary>
    private MousePanelEvent MouseEvent(string name, Panel t, MouseButton btn) => new(name, t)
    {
        ScreenPosition = MousePosition,
        LocalPosition  = MousePosition - t.Box.Rect.Position,
        Button         = btn,
    };

    /// <summary>Move keyboard focus (clears the previous panel's focus state).</summary>
    public void SetFocus(Panel? panel)
    {
        // Refocusing the same panel sends no blur or focus events.
        if (panel == FocusedPanel) return;
        var oldF = FocusedPanel;
        FocusedPanel = panel;
        for (var n = oldF; n != null && n is not RootPanel; n = n.Parent)
            if (panel == null || !panel.IsAncestor(n)) n.SetPseudoClass(PseudoClass.FocusWithin, false);
        for (var n = panel; n != null && n is not RootPanel; n = n.Parent)
            n.SetPseudoClass(PseudoClass.FocusWithin, true);
        if (oldF != null)
        {
            // The pseudo-class is cleared even on a deleted panel; only the event is skipped.
            oldF.SetPseudoClass(PseudoClass.Focus, false);
            if (!oldF.IsDeleted) oldF.CreateEvent(new PanelEvent("onblur", oldF));
        }
        if (panel != null)
        {
            panel.SetPseudoClass(PseudoClass.Focus, true);
            panel.CreateEvent(new PanelEvent("onfocus", panel));
        }
    }

    /// <summary>Raw keyboard. Goes to the focused panel (consumed when focused, so app
    /// shortcuts don't fire while typing) or to a panel with
    /// <see cref="Panel.AcceptsKeyInput"/> set.</summary>
    public bool ProcessKey(UiKey key, bool down, bool repeat = false)
    {
        // A focused panel takes precedence over any panel accepting key input.
        var t = FocusedPanel ?? FindKeyInputPanel();
        if (t == null) return false;
        var e = new KeyPanelEvent(down ? "onkeydown" : "onkeyup", t) { Key = key, Repeat = repeat, Modifiers = Modifiers };

        t.CreateEvent(e);
        // Focused widget gets every key (typing into a text field mustn't trigger
        // app shortcuts); otherwise only an explicitly-consumed key counts.
        return FocusedPanel != null || e.Handled;
    }

    /// <summary>Raw character input, sent to the focused panel.</summary>
    public bool ProcessChar(char c)
    {
        // Unlike ProcessKey, characters never fall back to a key-input panel.
        var t = FocusedPanel;
        if (t == null) return false;
        var e = new KeyPanelEvent("onkeypress", t) { Char = c, Modifiers = Modifiers };
        t.CreateEvent(e);
        return true;
    }

    // PaintOrder is walked from the last (topmost) entry down.
    private Panel? FindKeyInputPanel() => FindKeyInput(this);

    private static Panel? FindKeyInput(Panel p)
    {
        // Hidden or deleting subtrees cannot receive keys.
        if (p.ComputedStyle.GetEnumValue(StyleProperty.Display, 0) == (int)DisplayMode.None || p.IsDeleting)
            return null;
        var order = p.PaintOrder;
        for (int i = order.Count - 1; i >= 0; i--)
        {
            var hit = FindKeyInput(order[i]);
            if (hit != null) return hit;
        }
        // Descendants are checked first, so the topmost, deepest panel wins over its ancestors.
        return p.AcceptsKeyInput ? p : null;
    }
}
