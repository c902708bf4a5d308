using System.Numerics;
using System.Reflection;

namespace Prism.UI;

/// <summary>
/// A <see cref="Label"/> whose text can be selected with the pointer and
/// copied with Ctrl+C.
/// </summary>
public class PrismLabel : Label
{
    private bool _selectable;
    private bool _dragging;
    private int _clickCount;
    private double _lastClick;
    private Vector2 _lastClickAt;
    /// <summary>
    /// -1 on both ends marks no selection; indices are character offsets into DisplayText.
    /// </summary>
    private int _anchor = -1;
    private int _caret = -1;

    /// <summary>
    /// Whether the glyphs can be selected and copied — text you read, as opposed
    /// to the chrome around it. <c>&lt;label selectable=""&gt;</c>.
    /// </summary>
    public bool Selectable
    {
        get => _selectable;
        set
        {
            _selectable = value;
            // The attribute mirrors the flag so stylesheets can match selectable labels.
            SetAttribute("selectable", value ? "" : null);
            if (!value) ClearSelection();
        }
    }

    public override bool AcceptsFocus => _selectable;

    // Cacheable only while Draw is this class's own: a subclass that
    // overrides it is painted every frame.
    protected override bool IsPaintCacheable => DrawIsOurs(GetType());

    // Still measured by its text.
    protected override bool MeasuresAsLabel => true;

    /// <summary>
    /// Reflection looks for the most derived Draw with this exact signature; only this class's own
    /// Draw allows paint caching.
    /// </summary>
    private static bool DrawIsOurs(Type t) =>
        t.GetMethod("Draw", BindingFlags.Instance | BindingFlags.NonPublic,
            [typeof(UiDrawList), typeof(PaintContext).MakeByRefType(),
             typeof(Matrix3x2), typeof(float)])?.DeclaringType == typeof(PrismLabel);

    /// <summary>Whether anything is highlighted — an empty or collapsed selection counts as none.</summary>
    public bool HasSelection => _anchor >= 0 && _caret >= 0 && _anchor != _caret;

    /// <summary>What is highlighted — empty when nothing is.</summary>
    public string SelectedText
    {
        get
        {
            if (!HasSelection) return "";
            var text = DisplayText;
            // Clamped because the text can shrink after selecting, leaving stale indices past the
            // end.
            var a = Math.Clamp(Math.Min(_anchor, _caret), 0, text.Length);
            var b = Math.Clamp(Math.Max(_anchor, _caret), 0, text.Length);
            return text[a..b];
        }
    }

    /// <summary>Ctrl+A — the glyphs, not the block: what copying out is for.</summary>
    public void SelectAll()
    {
        _anchor = 0;
        _caret = DisplayText.Length;
        InvalidatePaint();
    }

    public void ClearSelection()
    {
        if (_anchor < 0 && _caret < 0) return;
        _anchor = _caret = -1;
        InvalidatePaint();
    }

    public override void SetProperty(string name, object? value)
    {
        if (name.Equals("selectable", StringComparison.OrdinalIgnoreCase))
            Selectable = value is true || value is string s && (s == "true" || s == "1");
        else
            base.SetProperty(name, value);
    }

    /// <summary>Text index at a screen point — clamped, so a drag past either end names the end.</summary>
    private int IndexAt(Vector2 screen)
    {
        var local = screen;
        // A transform that can't be inverted leaves the point untransformed.
        if (HasTransform && Matrix3x2.Invert(GlobalTransform, out var inverse))
            local = Vector2.Transform(screen, inverse);
        var at = local - Box.RectInner.Position;
        return Math.Clamp(GetPaintLayout().HitTest(at.X, at.Y), 0, DisplayText.Length);
    }

    /// <summary>A double click takes a word, not a character — the selection a text box makes everywhere else.</summary>
    private static bool IsWordChar(char c) => char.IsLetterOrDigit(c) || c == '_' || c == '\'';

    protected override void OnMouseDown(MousePanelEvent e)
    {
        base.OnMouseDown(e);
        if (!_selectable || e.Button != MouseButton.Left) return;

        var now = FindRootPanel()?.Time ?? 0;
        // A click within 0.4 seconds and 4 pixels of the previous one raises the count, so the
        // third quick click selects everything.
        _clickCount = now - _lastClick < 0.4 && Vector2.Distance(e.ScreenPosition, _lastClickAt) < 4
            ? _clickCount + 1 : 1;
        _lastClick = now;
        _lastClickAt = e.ScreenPosition;

        var text = DisplayText;
        var index = IndexAt(e.ScreenPosition);
        if (_clickCount == 2)
        {
            var start = index;
            while (start > 0 && IsWordChar(text[start - 1])) start--;
            var end = index;
            while (end < text.Length && IsWordChar(text[end])) end++;
            _anchor = start;
            _caret = end;
        }
        else if (_clickCount >= 3)
        {
            _anchor = 0;
            _caret = text.Length;
        }
        else
        {
            // Shift extends from the existing anchor, and a plain click makes a fresh anchor.
            if ((FindRootPanel()?.Modifiers & KeyModifiers.Shift) == 0 || _anchor < 0)
                _anchor = index;
            _caret = index;
        }
        _dragging = _clickCount == 1;   // a word or a line is the whole extent of the drag
        InvalidatePaint();
    }

    protected override void OnMouseMove(MousePanelEvent e)
    {
        base.OnMouseMove(e);
        // Dragging stops once the press is released or now belongs outside this label.
        if (!_dragging || FindRootPanel()?.PressedPanel?.IsAncestor(this) != true) { _dragging = false; return; }
        _caret = IndexAt(e.ScreenPosition);
        InvalidatePaint();
    }

    protected override void OnMouseUp(MousePanelEvent e)
    {
        base.OnMouseUp(e);
        _dragging = false;
    }

    protected override void OnKeyDown(KeyPanelEvent e)
    {
        base.OnKeyDown(e);
        // Only keys aimed at this label itself, so Ctrl+C in a focused child doesn't copy from it.
        if (!_selectable || e.Target != this || (e.Modifiers & KeyModifiers.Ctrl) == 0) return;
        if (e.Key == UiKey.C && HasSelection)
        {
            // Set may be null when no host clipboard exists; the copy is then silently skipped.
            UiClipboard.Set?.Invoke(SelectedText);
            e.Handled = true;
        }
        else if (e.Key == UiKey.A)
        {
            SelectAll();
            e.Handled = true;
        }
    }

    protected override void OnBlur(PanelEvent e)
    {
        base.OnBlur(e);
        // Losing focus drops the highlight.
        ClearSelection();
    }

    protected override void Draw(UiDrawList dl, in PaintContext ctx, Matrix3x2 transform, float opacity)
    {
        if (HasSelection)
        {
            var layout = GetPaintLayout();
            var origin = Box.RectInner.Position;
            var lo = Math.Min(_anchor, _caret);
            var hi = Math.Max(_anchor, _caret);
            // Alpha is multiplied by opacity so the highlight fades with the element.
            var color = new UiColor(0.25f, 0.5f, 1f, 0.45f * opacity);
            for (var i = 0; i < layout.LineCount; i++)
            {
                var line = layout.Lines[i];
                var a = Math.Max(lo, line.FirstChar);
                // Each line contributes only the part of the range it holds, so a wrapped
                // selection draws one box per line.
                var b = Math.Min(hi, line.FirstChar + line.CharCount);
                if (b <= a) continue;
                var ax = layout.CaretPosition(a).Item1;
                var bx = layout.CaretPosition(b).Item1;
                ref var q = ref dl.Add();
                q.Mode = UiQuadMode.Box;
                q.Rect = new UiRect(origin.X + MathF.Min(ax, bx), origin.Y + line.Top,
                    MathF.Max(2, MathF.Abs(bx - ax)), line.Height);
                q.Color = color;
                q.Transform = transform;
            }
        }
        // Drawn after the highlight, so the glyphs sit over it.
        base.Draw(dl, in ctx, transform, opacity);
    }
}
