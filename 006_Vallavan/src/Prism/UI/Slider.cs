/*
 * A horizontal range input made of three child panels: a track holding a fill, and a thumb beside
 * it. The Min, Max and Step setters re-run the Value setter, which snaps the value to the step
 * grid inside the range. Sync then sets the fill width, the thumb offset and the "value" attribute
 * from where the value sits between Min and Max. Mouse drags and arrow, page, Home and End keys go
 * through Change, which raises a deferred "onchange" only when the snapped value really moves.
 * Assigning Value, directly or through SetProperty, raises no event.
 */
using System;
using System.Globalization;
using System.Numerics;

namespace Prism.UI;

public class Slider: Panel
{
    public Slider()
    {
        ElementName = "slider";

        _track = AddChild<Panel>("track");
        _fill = _track.AddChild<Panel>("fill");
        _thumb = AddChild<Panel>("thumb");

        // pointer-events: none keeps the three decorative children out of hit testing, so presses
        // land on the slider and reach its own mouse handlers.
        _track.Style.SetInline(
            "position: absolute; left: 0; right: 0; top: 50%; pointer-events: none;");
        _fill.Style.SetInline(
            "position: absolute; left: 0; top: 0; bottom: 0; pointer-events: none;");
        _thumb.Style.SetInline(
            "position: absolute; top: 50%; pointer-events: none;");

        // Draws the default state, value 0 in the range 0..1, before any property is set.
        Sync();
    }

    public override bool AcceptsFocus => true;

    public float Min
    {
        get => _min;
        // Assigning Value = _value re-snaps the current value into the new bounds; for example,
        // raising Min to 5 while the value is 2 moves it to 5. Sync is called explicitly because
        // the Value setter skips Sync when the snapped value is unchanged, yet the fraction still
        // moved.
        set { _min = value; Value = _value; Sync(); }
    }

    public float Max
    {
        get => _max;
        set { _max = value; Value = _value; Sync(); }
    }

    public float Step
    {
        get => _step;
        // A negative step is stored as 0, which means continuous. No Sync is needed here, because
        // an unchanged value keeps its fraction.
        set { _step = MathF.Max(0, value); Value = _value; }
    }

    public float Value
    {
        get => _value;
        set
        {
            float clamped = Snap(value);

            if (clamped == _value)
            {
                return;
            }

            _value = clamped;
            Sync();
        }
    }

    /// <summary>
    /// Rounds relative to _min, not to zero, then clamps to the ordered bounds, so Min above Max
    /// still works. With min 0 and step 0.25, an input of 0.6 gives 2.4 steps, rounds to 2 and
    /// becomes 0.5. MathF.Round rounds halves to even.
    /// </summary>
    private float Snap(float v)
    {
        float lo = MathF.Min(_min, _max), hi = MathF.Max(_min, _max);

        if (_step > 0)
        {
            v = _min + MathF.Round((v - _min) / _step) * _step;
        }

        return Math.Clamp(v, lo, hi);
    }

    /// <summary>
    /// Zero when the range is empty avoids a division by zero. With Min above Max, both differences
    /// are negative, so the result still runs from 0 to 1.
    /// </summary>
    private float Fraction =>
        _max != _min ? (_value - _min) / (_max - _min) : 0;

    private void Sync()
    {
        // Invariant culture keeps the decimal point a dot whatever the locale; a fraction of
        // 0.33333 becomes "33.333%".
        string pct = (Fraction * 100f).ToString("0.###",
            CultureInfo.InvariantCulture) + "%";

        _fill.Style.Set("width", pct);
        _thumb.Style.Set("left", pct);
        _thumb.Style.Set("transform", "translate( -50%, -50% )");
        _track.Style.Set("transform", "translateY( -50% )");

        SetAttribute("value", _value.ToString(CultureInfo.InvariantCulture));
    }

    private void SetFromScreen(Vector2 screen)
    {
        // Maps the pointer into the slider's own space through the inverse global transform, so a
        // rotated or scaled slider still tracks the pointer. If the matrix can't be inverted, the
        // raw screen point is used. With a padding box at x 10 and width 200, a pointer at x 60
        // gives t 0.25.
        UiRect area = Box.RectPadding;
        Vector2 local = screen;

        if (HasTransform && Matrix3x2.Invert(GlobalTransform, out Matrix3x2 inverse))
        {
            local = Vector2.Transform(screen, inverse);
        }

        float t = area.Width <= 0 ? 0f :
            Math.Clamp((local.X - area.X) / area.Width, 0f, 1f);

        Change(_min + t * (_max - _min));
    }

    private void Change(float value)
    {
        // Compared after assignment because snapping can leave the value where it was; a tiny drag
        // under half a step raises no event.
        float before = _value;
        Value = value;

        if (_value != before)
        {
            DeferredEvents.Raise(this, new PanelEvent("onchange", this) { Value = (double)_value });
        }
    }

    protected override void OnMouseDown(MousePanelEvent e)
    {
        base.OnMouseDown(e);

        if (e.Button != MouseButton.Left)
        {
            return;
        }

        _dragging = true;
        SetFromScreen(e.ScreenPosition);
    }

    protected override void OnMouseMove(MousePanelEvent e)
    {
        base.OnMouseMove(e);

        // Dragging continues only while the root still reports this slider as the pressed panel;
        // otherwise the drag flag is dropped.
        if (_dragging && FindRootPanel()?.PressedPanel == this)
        {
            SetFromScreen(e.ScreenPosition);
        }
        else
        {
            _dragging = false;
        }
    }

    protected override void OnMouseUp(MousePanelEvent e)
    {
        base.OnMouseUp(e);
        _dragging = false;
    }

    protected override void OnKeyDown(KeyPanelEvent e)
    {
        base.OnKeyDown(e);

        if (e.Target != this)
        {
            return;
        }

        // With no step, keys move by 1% of the range and page keys by 10%, but a page move is
        // never smaller than one step. With step 0.25 on 0..1, both moves are 0.25.
        float step = _step > 0 ? _step : (_max - _min) / 100f;
        float big  = MathF.Max(step, (_max - _min) / 10f);

        float? value = e.Key switch
        {
            UiKey.Left or UiKey.Down => _value - step,
            UiKey.Right or UiKey.Up => _value + step,
            UiKey.PageDown => _value - big,
            UiKey.PageUp => _value + big,
            UiKey.Home => _min,
            UiKey.End => _max,
            _ => null,
        };

        if (value.HasValue)
        {
            Change(value.Value);
            e.Handled = true;
        }
    }

    public override void SetProperty(string name, object value)
    {
        // Text that can't be parsed becomes 0. Property names match without regard to case.
        float parse() =>
            float.TryParse(value?.ToString(), NumberStyles.Float,
                CultureInfo.InvariantCulture, out var f) ? f : 0;

        switch (name.ToLowerInvariant())
        {
            case "min":
                Min = parse();
                break;
            case "max":
                Max = parse();
                break;
            case "step":
                Step = parse();
                break;
            case "value":
                Value = parse();
                break;
            default:
                base.SetProperty(name, value);
                break;
        }
    }

    private readonly Panel _track;
    private readonly Panel _fill;
    private readonly Panel _thumb;
    private float _value;
    private float _min;
    private float _max = 1;
    private float _step;
    private bool _dragging;
}
