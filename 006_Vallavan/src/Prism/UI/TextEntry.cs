/*
 * An editable text field built on Label. An EditBuffer holds the text, caret, selection and undo
 * history, and every edit path goes through it: keys, typed characters, IME commits and pastes.
 * Edited then copies the buffer into Text and raises deferred "onchange" and "oninput". IME
 * composition text stays outside the buffer and is spliced into DisplayText at the caret until
 * Commit inserts it. Draw scrolls to keep the caret in view, paints the selection, the text or
 * placeholder, the composition underline and a blinking caret, and publishes CaretScreenPosition.
 * IndexAt, LineEdge and VerticalNeighbour reuse the same paint layout and scroll offsets to turn
 * positions into buffer indices.
 */
using System;
using System.Numerics;
using Prism.Layout;

namespace Prism.UI;

public class TextEntry: Label, ITextInput, ITimedPanel
{
    public TextEntry()
    {
        ElementName = "textentry";
        Layout.SetMeasureFunction(Measure);
    }

    /// <summary>
    /// Sizes like a block that wraps its text at the available width: it grows with
    /// what's typed, and stops at its width.
    /// </summary>
    private Vector2 Measure(
        float width,
        MeasureConstraint widthMode,
        float height,
        MeasureConstraint heightMode)
    {
        // Lays the text out without wrapping first and wraps only when it overflows the available
        // width. Text 300 wide under AtMost 200 is laid out again at 200, and w becomes
        // min(ceil(width), 200). MinContent passes 0, so any visible text is laid out again at
        // zero width. Other modes leave avail NaN and never wrap.
        var text  = DisplayText;
        var style = GetTextSpec();

        var avail = widthMode switch
        {
            MeasureConstraint.Exactly or MeasureConstraint.AtMost => width,
            MeasureConstraint.MinContent  => 0f,
            _                             => float.NaN,
        };

        TextLayout layout = TextEngine.Layout(
            text, in style, float.NaN);

        if (!float.IsNaN(avail) && layout.Width > avail + 0.01f)
        {
            layout = TextEngine.Layout(
                text, in style, avail);
        }

        float w = MathF.Ceiling(layout.Width);

        // An exact constraint wins over the text's own width.
        if (widthMode == MeasureConstraint.Exactly)
        {
            w = width;
        }
        else if (widthMode == MeasureConstraint.AtMost)
        {
            w = MathF.Min(w, width);
        }

        // Empty text is measured as one line of "M", so an empty field keeps one line's height
        // instead of collapsing.
        float h = MathF.Ceiling(text.Length == 0
            ? TextEngine.Layout("M", in style, float.NaN).Height
            : layout.Height);

        return new Vector2(w, h);
    }

    public override bool AcceptsFocus => true;

    public string? Placeholder
    {
        get => _placeholder;
        set
        {
            _placeholder = value;

            StyleSelectorsChanged();
            InvalidatePaint();
        }
    }

    public string Value
    {
        get => _buffer.Text;
        set
        {
            // Null becomes empty. Only SyncText runs here, so setting Value raises no onchange or
            // oninput.
            _buffer.SetText(value ?? "");
            SyncText();
        }
    }

    public bool Multiline
    {
        get => _buffer.Multiline;
        set
        {
            _buffer.Multiline = value;
            // The attribute gets an empty string when on and null when off.
            SetAttribute("multiline", value ? "" : null);
        }
    }

    public int MaxLength
    {
        get => _buffer.MaxLength;
        set => _buffer.MaxLength = Math.Max(0, value);
    }

    public bool Numeric
    {
        get => _buffer.Numeric;
        set => _buffer.Numeric = value;
    }

    public EditBuffer Buffer => _buffer;

    public Vector3 CaretScreenPosition { get; private set; }

    public void SetComposition(string text, int caret)
    {
        text ??= "";

        // Skipping an unchanged composition avoids a needless re-layout and blink reset.
        if (text == _composition && caret == _compositionCaret)
        {
            return;
        }

        _composition = text;
        // Keeps the caret inside the composition text: text "abc" with caret 5 stores 3. The
        // layout is marked dirty because DisplayText includes the composition.
        _compositionCaret = Math.Clamp(caret, 0, text.Length);

        Layout.MarkDirty();
        InvalidatePaint();
        ResetBlink();
    }

    public bool IsComposing => _composition.Length > 0;

    public void SelectAll()
    {
        _buffer.SelectAll();
        ResetBlink();
    }

    public void SetCaret(int index)
    {
        _buffer.SetCaret(index, false);
        ResetBlink();
    }

    public override void SetProperty(string name, object? value)
    {
        string? s = value?.ToString();

        switch (name.ToLowerInvariant())
        {
            case "value":
            case "text":
                Value = s ?? "";
                break;
            case "placeholder":
                Placeholder = s;
                break;
            case "multiline":
                // A real bool passes through. Otherwise only "", "true", "1" or the attribute's
                // own name count as on, so "false" or "yes" turn it off.
                Multiline = value is bool b ? b
                    : s is "" or "true" or "1" or "multiline";
                break;
            case "maxlength":
                // Unparsable text becomes 0, and the setter also lifts negative values to 0.
                MaxLength = int.TryParse(s, out int m) ? m : 0;
                break;
            case "numeric":
                Numeric = value is bool n ? n
                    : s is "" or "true" or "1" or "numeric";
                break;
            case "selectall":
                SelectAll();
                break;
            case "caret":
                SetCaret(int.TryParse(s, out int c) ? c : 0);
                break;
            default:
                base.SetProperty(name, value);
                break;
        }
    }

    /// <summary>
    /// During composition, the composition text is inserted at the buffer caret: "ab" + "x" + "c"
    /// for text "abc" with caret 2 and composition "x".
    /// </summary>
    protected override string DisplayText =>
        _composition.Length > 0
            ? _buffer.Text.Insert(_buffer.Caret, _composition)
            : base.DisplayText;

    private string? _placeholder;
    /// <summary>
    /// Holds the first half of a surrogate pair between two key presses; default means none is
    /// pending.
    /// </summary>
    private char _pendingHighSurrogate;
    private readonly EditBuffer _buffer = new();

    private string _composition = "";
    private int _compositionCaret;
    /// <summary>
    /// Scroll offsets in layout units. Draw updates them, and IndexAt reads them to undo the same
    /// shift.
    /// </summary>
    private float _scrollX;
    private float _scrollY;

    /// <summary>
    /// Root time of the last input. The blink phase is counted from it, so the caret shows solidly
    /// right after typing.
    /// </summary>
    private double _blinkStart;

    private void SyncText()
    {
        Text = _buffer.Text;
        InvalidatePaint();
        ResetBlink();
    }

    private void ResetBlink()
    {
        // Falls back to time 0 when the panel has no root.
        _blinkStart = FindRootPanel()?.Time ?? 0;
    }

    /// <summary>
    /// Returns the next half-period boundary after now, the moment the caret next flips. With
    /// _blinkStart 10 and now 11.2, elapsed is 1.2, floor(1.2/0.53)+1 = 3, and the result is 11.59.
    /// Unfocused fields never blink, so they report infinity. The 0.530 half period must match the
    /// one in Draw.
    /// </summary>
    public double NextChangeAt(double now)
    {
        if (!HasFocus)
        {
            return double.PositiveInfinity;
        }

        const double half = 0.530;
        double elapsed = Math.Max(0, now - _blinkStart);

        return _blinkStart + (Math.Floor(elapsed / half) + 1) * half;
    }

    private void Edited()
    {
        SyncText();
        DeferredEvents.Raise(this, new PanelEvent("onchange", this) { Value = _buffer.Text });
        DeferredEvents.Raise(this, new PanelEvent("oninput", this) { Value = _buffer.Text });
    }

    protected override void OnKeyDown(KeyPanelEvent e)
    {
        base.OnKeyDown(e);

        // Ignores events that bubbled up from other targets, and ignores keys during IME
        // composition, while the composition is being edited.
        if (e.Target != this || IsComposing)
        {
            return;
        }

        bool ctrl  = (e.Modifiers & KeyModifiers.Ctrl) != 0;
        bool shift = (e.Modifiers & KeyModifiers.Shift) != 0;
        // Starts as true; each case that doesn't apply sets it to false, so the event is neither
        // marked handled nor followed by a repaint.
        bool handled = true;

        switch (e.Key)
        {
            case UiKey.Left:
                _buffer.Move(-1, ctrl, shift);
                break;
            case UiKey.Right:
                _buffer.Move(1, ctrl, shift);
                break;
            case UiKey.Home:
                // Ctrl, or a single-line field, goes to the start of the whole text; otherwise the
                // caret goes to the start of its visual line.
                _buffer.SetCaret(ctrl || !Multiline ? 0 : LineEdge(-1), shift);
                break;
            case UiKey.End:
                _buffer.SetCaret(ctrl || !Multiline ? _buffer.Text.Length : LineEdge(1), shift);
                break;
            case UiKey.Up:
                if (Multiline)
                {
                    _buffer.SetCaret(VerticalNeighbour(-1), shift);
                    break;
                }
                // Single-line fields leave Up and Down unhandled.
                handled = false;
                break;
            case UiKey.Down:
                if (Multiline)
                {
                    _buffer.SetCaret(VerticalNeighbour(1), shift);
                    break;
                }
                handled = false;
                break;
            case UiKey.Backspace:
                // Edited runs only when the buffer reports a change, so Backspace at the start
                // raises no events.
                if (_buffer.Delete(-1, ctrl))
                {
                    Edited();
                }
                break;
            case UiKey.Delete:
                if (_buffer.Delete(1, ctrl))
                {
                    Edited();
                }
                break;
            case UiKey.Enter:
                if (Multiline)
                {
                    if (_buffer.Insert("\n", true))
                    {
                        Edited();
                    }
                }
                else
                {
                    // In a single-line field, Enter inserts nothing and raises "onsubmit" with the
                    // current text.
                    DeferredEvents.Raise(this, new PanelEvent("onsubmit", this) { Value = _buffer.Text });
                }
                break;
            case UiKey.A:
                if (ctrl)
                {
                    _buffer.SelectAll();
                    break;
                }
                handled = false;
                break;
            case UiKey.C:
                if (ctrl)
                {
                    if (_buffer.HasSelection)
                    {
                        // An unset clipboard hook makes this a no-op. Ctrl+C without a selection
                        // still counts as handled.
                        UiClipboard.Set?.Invoke(_buffer.SelectedText);
                    }
                    break;
                }
                handled = false;
                break;
            case UiKey.X:
                if (ctrl)
                {
                    if (_buffer.HasSelection)
                    {
                        // Copies the selected text before the Delete call, which comes next.
                        UiClipboard.Set?.Invoke(_buffer.SelectedText);
                        _buffer.Delete(1, false);
                        Edited();
                    }
                    break;
                }
                handled = false;
                break;
            case UiKey.V:
                if (ctrl)
                {
                    string? text = UiClipboard.Get?.Invoke();

                    // An empty or missing clipboard inserts nothing but still consumes the key.
                    if (!string.IsNullOrEmpty(text) && _buffer.Insert(text, false))
                    {
                        Edited();
                    }
                    break;
                }
                handled = false;
                break;
            case UiKey.Z:
                if (ctrl && shift)
                {
                    // Ctrl+Shift+Z is treated as redo.
                    goto case UiKey.Y;
                }
                if (ctrl)
                {
                    if (_buffer.Undo())
                    {
                        Edited();
                    }
                    break;
                }
                handled = false;
                break;
            case UiKey.Y:
                if (ctrl)
                {
                    if (_buffer.Redo())
                    {
                        Edited();
                    }
                    break;
                }
                handled = false;
                break;
            default:
                handled = false;
                break;
        }

        if (handled)
        {
            e.Handled = true;
            ResetBlink();
            InvalidatePaint();
        }
    }

    protected override void OnKeyPress(KeyPanelEvent e)
    {
        base.OnKeyPress(e);

        // Ctrl chords without Alt are shortcuts handled in OnKeyDown, so they insert no character
        // here; Ctrl together with Alt still types.
        if (e.Target != this || (e.Modifiers & KeyModifiers.Ctrl) != 0 && (e.Modifiers & KeyModifiers.Alt) == 0)
        {
            return;
        }

        char c = e.Char;

        // A high surrogate alone is not inserted; it waits for its low half in the next key press.
        if (char.IsHighSurrogate(c))
        {
            _pendingHighSurrogate = c;
            return;
        }

        // A low surrogate with a pending high one forms a single two-char string. Any other char,
        // including a lone low surrogate, is inserted by itself.
        string text = char.IsLowSurrogate(c) && _pendingHighSurrogate != default
            ? new string([_pendingHighSurrogate, c])
            : c.ToString();

        _pendingHighSurrogate = default;

        if (_buffer.Insert(text, true))
        {
            Edited();
        }

        // The key is consumed even when the buffer refuses the insert.
        e.Handled = true;
    }

    public void Commit(string text)
    {
        // Clears the composition first, so DisplayText drops the preview before the final text
        // enters the buffer.
        SetComposition("", 0);

        if (_buffer.Insert(text, false))
        {
            Edited();
        }
    }

    // Last click, for telling a double-click from two slow clicks.
    private double _lastClickTime = -10;
    private int _clickCount;
    private Vector2 _lastClickAt;
    private bool _dragging;

    protected override void OnMouseDown(MousePanelEvent e)
    {
        base.OnMouseDown(e);

        if (e.Button != MouseButton.Left)
        {
            return;
        }

        double now = FindRootPanel()?.Time ?? 0;

        // A press within 0.4 s and 4 px of the previous one raises the count; anything else
        // restarts at 1. A third quick click gives 3 and selects all, as does any later click.
        _clickCount = now - _lastClickTime < 0.4
            && Vector2.Distance(e.ScreenPosition, _lastClickAt) < 4
            ? _clickCount + 1
            : 1;

        _lastClickTime = now;
        _lastClickAt = e.ScreenPosition;

        int index = IndexAt(e.ScreenPosition);

        // The shift flag goes to SetCaret as its second argument, the same flag a drag passes as
        // true.
        bool shift = FindRootPanel()?.Modifiers.HasFlag(KeyModifiers.Shift) != false;

        if (_clickCount == 1)
        {
            _buffer.SetCaret(index, shift);
        }
        else if (_clickCount == 2)
        {
            _buffer.SelectWord(index);
        }
        else
        {
            _buffer.SelectAll();
        }

        // Only a single click starts drag selection; word and select-all selections stay fixed
        // while the mouse moves.
        _dragging = _clickCount == 1;
        ResetBlink();
        InvalidatePaint();
    }

    protected override void OnMouseMove(MousePanelEvent e)
    {
        base.OnMouseMove(e);

        // The drag ends as soon as the root no longer reports this field as the pressed panel.
        if (!_dragging || FindRootPanel()?.PressedPanel != this)
        {
            _dragging = false;
            return;
        }

        _buffer.SetCaret(IndexAt(e.ScreenPosition), true);
        InvalidatePaint();
    }

    protected override void OnMouseUp(MousePanelEvent e)
    {
        base.OnMouseUp(e);
        _dragging = false;
    }

    private int IndexAt(Vector2 screen)
    {
        // Through the inverted ancestor chain, so translate() in a stylesheet can't
        // displace where a click lands from where the text is drawn.
        Vector2 local = screen;

        if (HasTransform && Matrix3x2.Invert(GlobalTransform, out Matrix3x2 inverse))
        {
            local = Vector2.Transform(screen, inverse);
        }

        // Undoes the scroll offsets and the single-line vertical centring applied in Draw, so the
        // hit test works in the same coordinates the glyphs were laid out in.
        float vertical = Multiline ? 0 :
            MathF.Max(0, (Box.RectInner.Height - GetPaintLayout().Height) / 2);

        Vector2 point = local - Box.RectInner.Position
            + new Vector2(_scrollX, _scrollY - vertical);

        TextLayout layout = GetPaintLayout();
        int index = layout.HitTest(point.X, point.Y);

        // The hit index is clamped to the text bounds and then passed through the buffer's Snap.
        index = Math.Clamp(index, 0, _buffer.Text.Length);

        return _buffer.Snap(index);
    }

    /// <summary>
    /// A caret past the last visual line falls back to the start or end of the whole text.
    /// </summary>
    private int LineEdge(int direction)
    {
        var layout = GetPaintLayout();
        var (_, line) = layout.CaretPosition(_buffer.Caret);

        if (line >= layout.LineCount)
        {
            return direction < 0 ? 0 : _buffer.Text.Length;
        }

        TextLine l = layout.Lines[line];
        int end = l.FirstChar + l.CharCount;

        // End stops before the line's newline rather than over it.
        if (direction > 0 && end > l.FirstChar
            && end <= _buffer.Text.Length
            && _buffer.Text[end - 1] == '\n')
        {
            // For a line "abc\n" with FirstChar 0 and CharCount 4, end drops from 4 to 3.
            end--;
        }

        return direction < 0 ? l.FirstChar : Math.Min(end, _buffer.Text.Length);
    }

    private int VerticalNeighbour(int direction)
    {
        // Hold the current caret x.
        var layout = GetPaintLayout();
        var (x, line) = layout.CaretPosition(_buffer.Caret);

        // Moving above the first line goes to index 0, and moving below the last goes to the text
        // end. Otherwise the target is a hit test at the same x, halfway down the target line.
        int target = line + direction;

        if (target < 0)
        {
            return 0;
        }

        if (target >= layout.LineCount)
        {
            return _buffer.Text.Length;
        }

        TextLine l = layout.Lines[target];

        return Math.Clamp(layout.HitTest(x, l.Top + l.Height * 0.5f), 0, _buffer.Text.Length);
    }

    protected override void Draw(UiDrawList dl, in PaintContext ctx, Matrix3x2 transform, float opacity)
    {
        Styles style = ComputedStyle!;
        UiRect clip = Box.RectInner;

        var color = style.GetColor(StyleProperty.FontColor, UiColor.White);

        UiColor textColor = color.WithAlphaMultiplied(opacity);

        TextLayout layout = GetPaintLayout();

        bool focused = HasFocus;

        float fontSize = style.GetLength(
             StyleProperty.FontSize)?.Value ?? 16;

        // One caret and scroll unit per 16 px of font, at least 1; a 24 px font gives round(1.5) =
        // 2.
        float unit = MathF.Max(1, MathF.Round(fontSize / 16));

        // During composition the caret sits inside the composing run, at _compositionCaret
        // characters past the buffer caret.
        int caret = _buffer.Caret + (IsComposing ? _compositionCaret : 0);
        var (caretX, caretLine) = layout.CaretPosition(caret);

        TextSpec spec = GetTextSpec();
        float lineTop = 0;
        // The height of "M" is the fallback when the caret is past the last line or that line has
        // zero height.
        float lineHeight = TextEngine.Layout("M", in spec, float.NaN).Height;

        if (caretLine < layout.LineCount)
        {
            lineTop = layout.Lines[caretLine].Top;
            lineHeight = layout.Lines[caretLine].Height > 0
                ? layout.Lines[caretLine].Height : lineHeight;
        }

        // Scroll the text so the caret stays in view.
        if (!Multiline)
        {
            // Keeps caretX - _scrollX within [0, clip.Width - unit]. With clip width 100, unit 1,
            // caretX 150 and scroll 0, the gap of 150 exceeds 99, so the scroll becomes 51. The
            // upper clamp stops scrolling beyond the text's end plus one caret width.
            float max = MathF.Max(0, layout.Width + unit - clip.Width);

            if (caretX - _scrollX > clip.Width - unit)
            {
                _scrollX = caretX - clip.Width + unit;
            }

            if (caretX - _scrollX < 0)
            {
                _scrollX = caretX;
            }

            _scrollX = Math.Clamp(_scrollX, 0, max);
            _scrollY = 0;
        }
        else
        {
            _scrollX = 0;

            if (lineTop + lineHeight - _scrollY > clip.Height)
            {
                _scrollY = lineTop + lineHeight - clip.Height;
            }

            if (lineTop - _scrollY < 0)
            {
                _scrollY = lineTop;
            }

            // The clamp keeps the vertical scroll between 0 and the amount the text overflows the
            // box.
            _scrollY = MathF.Max(0, MathF.Min(_scrollY, MathF.Max(0, layout.Height - clip.Height)));
        }

        // Single line rows sit vertically centred; multiline ones start at the top.
        float vertical = Multiline ? 0 : MathF.Max(0, (clip.Height - lineHeight) / 2);
        var origin = clip.Position + new Vector2(-_scrollX, vertical - _scrollY);

        var padded = Box.RectPadding;
        bool clipping = false;

        // The clip rectangle is only offset by the transform's translation, so it is pushed only
        // when there is no rotation or scale; otherwise the text is drawn unclipped.
        if (!HasTransform || IsTranslationOnly(transform))
        {
            Vector2 off = transform.Translation;

            dl.PushClip(new UiRect(
                padded.X + off.X,
                padded.Y + off.Y,
                padded.Width,
                padded.Height),
                default);

            clipping = true;
        }

        if (focused && _buffer.HasSelection && !IsComposing)
        {
            // The selection is hidden when the field is unfocused or composing. Each span is at
            // least 2 wide, so selected empty lines stay visible.
            var selection = new UiColor(0.25f, 0.5f, 1f, 0.45f * opacity);

            ForEachRange(layout, _buffer.SelectionStart, _buffer.SelectionEnd, (x0, x1, top, height) =>
                Rect(dl, new UiRect(origin.X + x0, origin.Y + top, MathF.Max(x1 - x0, 2), height), selection, transform));
        }

        if (_buffer.Text.Length == 0 && !IsComposing && !string.IsNullOrEmpty(_placeholder))
        {
            // Measured at the same width the value renders with, so the prompt lands
            // where the value will.
            spec = GetTextSpec();
            var placeholder = TextEngine.Layout(_placeholder, in spec,
                Multiline ? clip.Width : float.NaN);

            // The placeholder is drawn at the clip origin plus centring only; scroll offsets don't
            // apply to it.
            Label.DrawGlyphs(dl, placeholder, clip.Position + new Vector2(0, vertical),
                textColor, 0, transform);
        }
        else
        {
            Label.DrawGlyphs(dl, layout, origin, textColor, 0, transform);

            if (IsComposing)
            {
                float thickness = MathF.Max(1, MathF.Round(fontSize / 14));

                // Underline the composing run, IME-style.
                ForEachRange(layout, _buffer.Caret, _buffer.Caret + _composition.Length, (x0, x1, top, height) =>
                    Rect(dl, new UiRect(origin.X + x0, origin.Y + top + height - thickness, x1 - x0, thickness), textColor, transform));
            }
        }

        // The caret visibility is a pure function of the time since the last input.
        bool blink = ((ctx.Root?.Time ?? 0) - _blinkStart) % (0.530 + 0.530) < 0.530;

        if (focused && (blink || IsComposing))
        {
            // A selection replaces the caret bar, except during composition, when the caret always
            // shows.
            if (!_buffer.HasSelection || IsComposing)
            {
                // Thin caret bar.
                Rect(dl, new UiRect(origin.X + caretX, origin.Y + lineTop, unit, lineHeight), textColor,
                    transform);
            }
        }

        // The IME anchors its candidate window to this; y is the line top, z carries
        // the caret height so the platform can place the window below the line.
        Vector2 screen = Vector2.Transform(new Vector2(origin.X + caretX, origin.Y + lineTop), transform);

        // The line height is scaled by the vertical scale M22. When M22 is 0, as under a 90°
        // rotation, the unscaled height is used.
        CaretScreenPosition = new Vector3(screen, lineHeight * (transform.M22 == 0 ? 1 : MathF.Abs(transform.M22)));

        // Pops only the clip this call pushed.
        if (clipping)
        {
            dl.PopClip();
        }
    }

    /// <summary>
    /// Checks only the linear part; any translation is allowed.
    /// </summary>
    private static bool IsTranslationOnly(Matrix3x2 m) =>
        m.M11 == 1 && m.M12 == 0 && m.M21 == 0 && m.M22 == 1;

    private static void Rect(
        UiDrawList dl,
        UiRect rect,
        UiColor color,
        Matrix3x2 transform)
    {
        // Fills the new quad in place through the ref that dl.Add returns.
        ref UiQuad q = ref dl.Add();

        q.Mode = UiQuadMode.Box;
        q.Rect = rect;
        q.Color = color;
        q.Transform = transform;
    }

    /// <summary>
    /// The layout's line fragments covering global [start, end), as row spans and their x ranges.
    /// </summary>
    private static void ForEachRange(
        TextLayout layout,
        int start,
        int end,
        Action<float, float, float, float> each)
    {
        if (end <= start || layout.LineCount == 0)
        {
            return;
        }

        for (int line = 0; line < layout.LineCount; line++)
        {
            TextLine l = layout.Lines[line];
            int lineStart = l.FirstChar;
            int lineEnd = l.FirstChar + l.CharCount;

            // Skips rows after the range, but never row 0. Rows are skipped as before the range
            // only when start lies strictly past their end, so a range that starts exactly at a
            // row's end still visits that row with a zero-width span.
            if (end <= lineStart && line > 0)
            {
                continue;
            }

            if (start > lineEnd)
            {
                continue;
            }

            int s = Math.Max(start, lineStart);
            int e = Math.Min(end, lineEnd);

            if (e < s)
            {
                continue;
            }

            var (x0, _) = layout.CaretPosition(s);
            var (x1, _) = layout.CaretPosition(e);

            // Show a wrapped newline as width on the row it ends.
            if (e == lineEnd && end > lineEnd && line < layout.LineCount - 1)
            {
                // When the range runs on past this row, the span is widened to at least the row's
                // width plus 4, so a selected line break shows as a visible block.
                x1 = MathF.Max(x1, l.Width) + 4;
            }

            each(x0, x1, l.Top, l.Height);
        }
    }
}
