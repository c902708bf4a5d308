using System.Globalization;
using System.Numerics;

namespace Prism.UI;

/// <summary>
/// A text leaf: display text laid out and painted with its text style properties. Also usable
/// directly as <c>new Label(text, classes)</c> when no role class is added.
/// </summary>
public class Label : Panel
{
	private static readonly FixedWidthTextEngine s_fallbackEngine = new();

	private string _text = "";
	private string _displayText = "";

	// Paint-time layout memo: labels that re-lay out the same string every frame (a "12/100"
	// counter) skip the work. Keyed on the inputs of Layout() — the display text instance, the
	// spec and the available width — so a changed font, wrap mode, ellipsis setting or width
	// always gets a fresh layout; measure-time Layout() calls don't touch it.
	private TextLayout? _paintLayout;
	private (string Text, TextSpec Spec, float Width) _paintKey;

	// What the current text measured as in the last same-size check: its display text, the spec
	// and the unwrapped layout. GetPaintLayout() reuses it for a single-line label that fits its
	// width. Cleared once used and when the fonts change.
	private (string Text, TextSpec Spec, TextLayout Layout)? _measured;

	// DisplayText memo (text-transform): relabels mustn't re-allocate a string every frame.
	private string? _displaySource;
	private TextTransform _displayTransform;

	public Label()
	{
		ElementName = "label";
		Layout.SetMeasureFunction(Measure);
	}

	/// <summary>A label showing <paramref name="text"/>, with optional style classes.</summary>
	public Label(string text, string? classes = null) : this()
	{
		Text = text;
		if (classes != null) AddClass(classes);
	}

	/// <summary>True only for the plain Label type, not for subclasses: only then may a text
	/// change skip the re-measure.</summary>
	protected virtual bool MeasuresAsLabel => GetType() == typeof(Label);

	/// <summary>
	/// Whether this label was generated for literal text between elements.
	/// </summary>
	public bool IsGeneratedText { get; internal set; }

	/// <summary>
	/// Sets the display text from the "text" markup property; other properties go to the base.
	/// </summary>
	public override void SetProperty(string name, object? value)
	{
		if (name.Equals("text", StringComparison.OrdinalIgnoreCase))
			Text = value switch
			{
				null => "",
				IFormattable f => f.ToString(null, CultureInfo.InvariantCulture),
				_ => value.ToString() ?? "",
			};
		else base.SetProperty(name, value);
	}

	public string Text
	{
		get => _text;
		set
		{
			value ??= "";
			// Equal text returns before any invalidation, so re-assigning the same string every
			// frame costs nothing and fires no OnTextChanged.
			if (value == _text) return;
			var old = _text;
			_text = value;
			// The Empty pseudo-class must be updated before the invalidations so the repaint sees
			// styles matching the new text.
			SetPseudoClass(UI.PseudoClass.Empty, _text.Length == 0);
			// Same-size refresh (a check glyph on/off, a button relabel): a repaint is enough,
			// the subtree re-measure is skipped.
			if (!MeasuresTheSame(old, value)) Layout.MarkDirty();
			InvalidatePaint();
			OnTextChanged();
		}
	}

	/// <summary>
	/// Whether the text change provably leaves the measured size unchanged, so the layout subtree
	/// doesn't have to be re-measured (a check glyph toggling on and off, a button relabel). Only
	/// for a plain label with computed style, non-empty old and new text and no break opportunity
	/// in either: both are laid out unwrapped and their rounded-up sizes compared. The new layout
	/// is remembered for <see cref="GetPaintLayout"/>.
	/// </summary>
	private bool MeasuresTheSame(string oldText, string newText)
	{
		// Each bail-out forces a full re-measure: subclasses may measure differently, empty text
		// measures as one blank line, and without a computed style or text engine there is no spec
		// to compare with.
		if (!MeasuresAsLabel || oldText.Length == 0 || newText.Length == 0
			|| !StyleComputedOnce || NeedsStyleUpdate
			|| FindRootPanel()?.TextEngine is not { } engine)
			return false;
		var spec = GetTextSpec(false);
		// A break opportunity means the width-constrained measure could wrap differently than the
		// unwrapped layout compared here.
		if (HasBreakOpportunity(oldText, spec.WhiteSpace) || HasBreakOpportunity(newText, spec.WhiteSpace))
			return false;
		var transform = (TextTransform)(byte)ComputedStyle.GetEnumValue(StyleProperty.TextTransform);
		var widthOld = engine.Layout(ApplyTransform(oldText, transform), spec, float.NaN);
		var newDisplay = ApplyTransform(newText, transform);
		var laidOut = engine.Layout(newDisplay, spec, float.NaN);
		// Stored even when the sizes differ; GetPaintLayout checks the text and spec before
		// reusing it.
		_measured = (newDisplay, spec, laidOut);
		// Compared after ceiling because Measure ceils too: 41.2 and 41.9 both measure 42, so the
		// parent layout is unchanged.
		return MathF.Ceiling(widthOld.Width) == MathF.Ceiling(laidOut.Width)
			&& MathF.Ceiling(widthOld.Height) == MathF.Ceiling(laidOut.Height);
	}

	/// <summary>
	/// True if <paramref name="text"/> contains a point where wrapping may happen under the wrap
	/// mode: an explicit newline in a Pre paragraph, any whitespace character otherwise. A NoWrap
	/// paragraph never wraps.
	/// </summary>
	private static bool HasBreakOpportunity(string text, WhiteSpace mode)
	{
		// NoWrap returns before the scan, so no character can count as a break there.
		if (mode == WhiteSpace.NoWrap) return false;
		foreach (char ch in text)
			if (mode == WhiteSpace.Pre ? ch == '\n' : char.IsWhiteSpace(ch)) return true;
		return false;
	}

	/// <summary>
	/// Any transform other than None, Uppercase and Lowercase falls through to invariant title
	/// case.
	/// </summary>
	private static string ApplyTransform(string text, TextTransform transform) => transform switch
	{
		TextTransform.None => text,
		TextTransform.Uppercase => text.ToUpperInvariant(),
		TextTransform.Lowercase => text.ToLowerInvariant(),
		_ => CultureInfo.InvariantCulture.TextInfo.ToTitleCase(text),
	};

	/// <summary>
	/// Called after the text changes: subclasses mirroring the text into their own drawing
	/// resync there.
	/// </summary>
	protected virtual void OnTextChanged() { }

	/// <summary>
	/// The font file set changed: drops the remembered measure and paint layout (no metrics from
	/// the old fonts may be reused) and forces a re-measure and repaint.
	/// </summary>
	public void FontsChanged()
	{
		_measured = null;
		_paintLayout = null;
		Layout.MarkDirty();
		InvalidatePaint();
	}

	/// <summary>
	/// Cached text layout for the current inner width, so repaints don't re-lay out unchanged
	/// text.
	/// </summary>
	public TextLayout GetPaintLayout()
	{
		var display = DisplayText;
		var ellipsis = ComputedStyle.GetEnumValue(StyleProperty.TextOverflow) == (int)TextOverflow.Ellipsis;
		var spec = GetTextSpec(ellipsis);
		float width = MathF.Max(0f, Box.RectInner.Width);
		// The text is matched by reference: DisplayText returns the same instance while text and
		// transform are unchanged, so an equal but new string lays out again.
		if (_paintLayout != null && ReferenceEquals(_paintKey.Text, display) && _paintKey.Spec == spec && _paintKey.Width == width)
			return _paintLayout;
		// A single-line, left-aligned, non-ellipsis label whose remembered measure of the same
		// text and spec fits `width` paints that layout as is; anything else is laid out afresh.
		if (_measured is (var mt, var ms, var ml) && ms == spec && spec.Align == TextAlign.Left
			&& !spec.Ellipsis && ml.LineCount <= 1 && ml.Width <= width + 0.01f
			&& string.Equals(mt, display, StringComparison.Ordinal))
		{
			// Cleared on either path so a stale measure is never matched against later text.
			_measured = null;
			_paintLayout = ml;
			_paintKey = (display, spec, width);
			return _paintLayout;
		}
		// Dropped here too: a layout at a real width supersedes the unwrapped memo.
		_measured = null;
		_paintLayout = TextEngine.Layout(display, spec, width);
		_paintKey = (display, spec, width);
		return _paintLayout;
	}

	/// <summary>
	/// What is displayed: the text after its text-transform case transformation (the text itself
	/// when the transform is none).
	/// </summary>
	protected virtual string DisplayText
	{
		get
		{
			var transform = (TextTransform)(byte)ComputedStyle.GetEnumValue(StyleProperty.TextTransform);
			if (transform == TextTransform.None) return _text;
			// Reference check on _text: any Text assignment replaces the instance and so
			// invalidates the memo.
			if (ReferenceEquals(_displaySource, _text) && _displayTransform == transform) return _displayText;
			_displaySource = _text;
			_displayTransform = transform;
			_displayText = ApplyTransform(_text, transform);
			return _displayText;
		}
	}

	/// <summary>The text engine for this tree, or the fixed-width fallback outside
	/// one.</summary>
	protected ITextEngine TextEngine => FindRootPanel()?.TextEngine ?? s_fallbackEngine;

	protected override void OnComputedStyleChanged(bool layoutChanged)
	{
		base.OnComputedStyleChanged(layoutChanged);
		// Only layout-affecting changes mark dirty; colour-only changes rely on repaint alone.
		if (layoutChanged) Layout.MarkDirty();   // font / wrap changes re-wrap the text
	}

	// Text size under a width constraint, from the text engine.

	private Vector2 Measure(float width, MeasureConstraint widthMode, float height, MeasureConstraint heightMode)
	{
		var display = DisplayText;
		// MinContent measures at width 0, so the text wraps at every break opportunity; an
		// unconstrained mode uses NaN, meaning no wrap.
		float avail = widthMode switch
		{
			MeasureConstraint.AtMost or MeasureConstraint.Exactly => width,
			MeasureConstraint.MinContent => 0f,
			_ => float.NaN,
		};
		var spec = GetTextSpec(false);
		// Laid out unwrapped first; wrapped at the available width only when a finite one is
		// exceeded.
		var layout = TextEngine.Layout(display, spec, float.NaN);
		// Skips the second layout when the text already fits; the 0.01 tolerance keeps text that
		// exactly fits from wrapping through float error.
		if (!float.IsNaN(avail) && layout.Width > avail + 0.01f)
			layout = TextEngine.Layout(display, spec, avail);
		// Ceiled: rounding up trades a pixel per measured line for never clipping the text.
		float naturalWidth = MathF.Ceiling(layout.Width);
		// An explicit width overrides the measured label width. Exact is
		// the rigid inline-planner constraint; AtMost keeps the measured
		// minimum inside the planner's flexible range.
		if (widthMode == MeasureConstraint.Exactly)
			naturalWidth = width;
		else if (widthMode == MeasureConstraint.AtMost)
			naturalWidth = MathF.Min(naturalWidth, width);
		// Height is ceiled like the width, e.g. 18.3 becomes 19.
		float naturalHeight = MathF.Ceiling(layout.Height);
		// Empty text still occupies a line: an empty label reserves the height of one line,
		// while its width stays as measured.
		if (display.Length == 0)
			naturalHeight = MathF.Ceiling(TextEngine.Layout(" ", spec, float.NaN).Height);
		return new(naturalWidth, naturalHeight);
	}

	/// <summary>
	/// Draws the text's glyphs: the shadow passes (last-listed shadow first, so it ends up
	/// bottom-most), each in its own color, with its own blur and offset; then the text stroke
	/// and the underline/overline decorations behind the solid text pass, then LineThrough on
	/// top after the solid pass. Overrides may pass a lowered <paramref name="opacity"/>.
	/// </summary>
	protected override void Draw(UiDrawList dl, in PaintContext ctx, Matrix3x2 transform, float opacity)
	{
		// Empty text draws nothing at all, shadows, stroke and decorations included.
		if (_text.Length == 0) return;
		var layout = GetPaintLayout();
		// Opacity is folded into every colour here and in the helpers, so callers lowering opacity
		// fade every pass.
		UiColor color = ComputedStyle.GetColor(StyleProperty.FontColor, UiColor.White).WithAlphaMultiplied(opacity);
		var origin = Box.RectInner.Position;
		var shadows = ComputedStyle.GetObject<ShadowList>(StyleProperty.TextShadow);
		if (shadows is { Items.Count: > 0 })
			for (int i = shadows.Items.Count - 1; i >= 0; i--)   // lowest item draws first (bottom-most)
			{
				if (shadows.Items[i].Color.A <= 0f) continue;
				DrawGlyphs(dl, layout, origin + new Vector2(shadows.Items[i].OffsetX, shadows.Items[i].OffsetY),
					shadows.Items[i].Color.WithAlphaMultiplied(opacity), shadows.Items[i].Blur, transform);
			}
		DrawTextStroke(dl, layout, origin, color, opacity, transform);   // ring behind the solid pass
		// The decoration flags are stored as a number and narrowed to a byte-sized flags enum.
		var decoration = (TextDecorationLine)(byte)(int)ComputedStyle.GetNumber(StyleProperty.TextDecorationLine, 0);
		if ((decoration & (TextDecorationLine.Underline | TextDecorationLine.Overline)) != 0)
			DrawDecorations(dl, layout, origin, decoration & ~TextDecorationLine.LineThrough, color, opacity, transform);
		DrawGlyphs(dl, layout, origin, color, 0f, transform);
		if ((decoration & TextDecorationLine.LineThrough) != 0)
			DrawDecorations(dl, layout, origin, TextDecorationLine.LineThrough, color, opacity, transform);
	}

	/// <summary>
	/// Strokes the glyphs behind the solid text pass: the text-stroke colour (the text colour
	/// when unset), drawn at offsets in directions around the origin (8 at <c>TextStrokeWidth</c>
	/// 1.5px or less, 16 otherwise). Does nothing when the width or the colour's alpha is zero.
	/// </summary>
	protected void DrawTextStroke(UiDrawList dl, TextLayout layout, Vector2 origin, UiColor textColor,
		float opacity, Matrix3x2 transform)
	{
		float width = ComputedStyle.GetLength(StyleProperty.TextStrokeWidth, Length.Zero).Value;
		if (width <= 0f) return;
		var stroke = ComputedStyle.GetColor(StyleProperty.TextStrokeColor) is { } strokeColor
			? strokeColor.WithAlphaMultiplied(opacity)
			: textColor;
		if (stroke.A <= 0f) return;
		// The ring is approximated by offset copies; wider strokes need more directions to avoid
		// gaps between copies.
		int angles = width <= 1.5f ? 8 : 16;
		for (int k = 0; k < angles; k++)
		{
			// E.g. 8 angles step by 45°, placing copies at right, bottom-right, bottom and so on,
			// each `width` away.
			float theta = k * (MathF.PI * 2) / angles;
			DrawGlyphs(dl, layout, origin + new Vector2(MathF.Cos(theta), MathF.Sin(theta)) * width,
				stroke, 0, transform);
		}
	}

	/// <summary>
	/// The standard <c>text-decoration</c> lines over the laid-out lines: their extent is each
	/// line's glyph bounds, at the line's baseline. Colour from <c>TextDecorationColor</c>
	/// (the text colour when unset); thickness <c>TextDecorationThickness</c> (auto ≈ em/14 =
	/// 1px at font-size 16); underline below the baseline by <c>TextUnderlineOffset</c>, overline
	/// a fraction above the ascent, line-through about a quarter em above the baseline.
	/// </summary>
	protected void DrawDecorations(UiDrawList dl, TextLayout layout, Vector2 origin,
		TextDecorationLine lines, UiColor textColor, float opacity, Matrix3x2 transform)
	{
		var style = ComputedStyle;
		var color = style.GetColor(StyleProperty.TextDecorationColor) is { } decorationColor
			? decorationColor.WithAlphaMultiplied(opacity)
			: textColor;
		if (color.A <= 0f) return;
		float emPx = style.GetLength(StyleProperty.FontSize)?.Value ?? 16f;
		var thicknessLength = style.GetLength(StyleProperty.TextDecorationThickness, Length.Auto);
		// Auto thickness rounds em/14 and never goes below 1px: em 16 gives 1, em 28 gives 2. An
		// explicit thickness is floored at 0.5px.
		float t = thicknessLength.IsAuto || !thicknessLength.IsDefined
			? MathF.Max(1f, MathF.Round(emPx / 14f))
			: MathF.Max(0.5f, thicknessLength.GetPixels(emPx, emPx, 16f, 1920f, 1080f));
		var offsetLength = style.GetLength(StyleProperty.TextUnderlineOffset, Length.Auto);
		// Auto underline offset is 12% of the em: 1.92px at font-size 16.
		float underlineOffset = offsetLength.IsAuto || !offsetLength.IsDefined
			? emPx * 0.12f
			: offsetLength.GetPixels(emPx, emPx, 16f, 1920f, 1080f);
		var decorationStyle = (TextDecorationStyle)(byte)style.GetEnumValue(StyleProperty.TextDecorationStyle);
		for (int li = 0; li < layout.LineCount; li++)
		{
			ref readonly var line = ref layout.Lines[li];
			// Lines without glyphs have no extent and get no decoration.
			if (line.GlyphCount == 0) continue;
			var first = layout.Glyphs[line.FirstGlyph];
			var last = layout.Glyphs[line.FirstGlyph + line.GlyphCount - 1];
			float x0 = origin.X + first.X, x1 = origin.X + last.X + last.Advance;
			float baseline = origin.Y + line.Baseline;
			if ((lines & TextDecorationLine.Underline) != 0)
				DecorationLine(dl, x0, x1, baseline + underlineOffset, t, decorationStyle, color, transform, 1);
			if ((lines & TextDecorationLine.Overline) != 0)
				DecorationLine(dl, x0, x1, baseline - emPx * 0.82f - t, t, decorationStyle, color, transform, -1);
			if ((lines & TextDecorationLine.LineThrough) != 0)
				DecorationLine(dl, x0, x1, baseline - emPx * 0.28f - t * 0.5f, t, decorationStyle, color, transform, 1);
		}
	}

	/// <summary>
	/// One decoration between x0..x1 at y: Solid/Dashed/Dotted draw as boxes (dashed and dotted
	/// tiled at twice the dash length, dots rounded); a double line adds a second stroke two
	/// thicknesses away, <paramref name="away"/> selecting the direction away from the text;
	/// Wavy draws each segment as a rounded box rotated up or down along the wave's slope.
	/// </summary>
	private static void DecorationLine(UiDrawList dl, float x0, float x1, float y,
		float t, TextDecorationStyle style, UiColor color, Matrix3x2 transform, int away)
	{
		if (style == TextDecorationStyle.Double)
		{
			AddBox(dl, new UiRect(x0, y, x1 - x0, t), color, transform);
			AddBox(dl, new UiRect(x0, y + away * t * 2, x1 - x0, t), color, transform);
			return;
		}
		if (style is TextDecorationStyle.Dotted or TextDecorationStyle.Dashed)
		{
			bool dotted = style == TextDecorationStyle.Dotted;
			// Dots are t long and dashes 3t, each cycle twice the dash: t 1 dashed gives dash 3,
			// cycle 6.
			float dash = dotted ? t : t * 3, cycle = dash * 2;
			// Adding one dash to the span lets the last tile end exactly at x1; at least one tile
			// is always drawn.
			int count = Math.Max(1, (int)MathF.Round((x1 - x0 + dash) / cycle));
			float stride = (x1 - x0 + dash) / count;
			for (int i = 0; i < count; i++)
				AddBox(dl, new UiRect(x0 + i * stride, y, MathF.Min(dash, x1 - x0 - i * stride), t),
					color, transform, dotted ? t * 0.5f : 0f);   // dotted tiles round into dots
			return;
		}
		if (style == TextDecorationStyle.Wavy)
		{
			float g = t * 2;
			float h = t;   // wave amplitude, peak to peak 2h around the centre line
			float wy = y + t * 0.5f;   // centre line passes over y
			// Each segment spans the diagonal from trough to peak: g 2, h 1 gives chord √8 ≈ 2.83,
			// angle 45°.
			float chord = MathF.Sqrt(g * g + 4 * h * h);
			float angle = MathF.Atan2(2 * h, g);
			int i = 0;
			// Segments step by g and may run past x1 by up to one segment.
			for (float x = x0; x < x1; x += g, i++)
			{
				float cy = wy + (i % 2 == 0 ? -h : h);
				float slope = i % 2 == 0 ? angle : -angle;
				ref var quad = ref dl.Add();
				quad.Mode = UiQuadMode.Box;
				quad.Rect = new UiRect(x - t * 0.5f, cy - t * 0.5f, chord + t, t);
				quad.Radii = new(t * 0.5f);
				quad.Color = color;
				// Rotation is about the segment's start, then the caller's transform applies.
				quad.Transform = Matrix3x2.CreateRotation(slope, new Vector2(x, cy)) * transform;
			}
			return;
		}
		AddBox(dl, new UiRect(x0, y, x1 - x0, t), color, transform);   // Solid and any other style
	}

	/// <summary>Adds glyph quads for a laid-out text.</summary>
	protected static void DrawGlyphs(UiDrawList dl, TextLayout layout, Vector2 origin, UiColor color,
		float blur, Matrix3x2 transform)
	{
		if (color.A <= 0f) return;
		for (int i = 0; i < layout.GlyphCount; i++)
		{
			ref readonly var g = ref layout.Glyphs[i];
			// Glyph index 0 has nothing to draw and gets no quad.
			if (g.Key.GlyphIndex == 0) continue;
			ref var quad = ref dl.Add();
			quad.Mode = UiQuadMode.Glyph;
			quad.Glyph = g.Key;
			quad.Rect = new UiRect(origin.X + g.X, origin.Y + g.Y, g.Advance, 0f);
			quad.Color = color;
			quad.Blur = blur;
			quad.Transform = transform;
		}
	}

	protected override string DumpExtra() => $" \"{_text}\"";

	// Adds a filled box quad with optional corner radius; empty boxes are skipped.
	internal static void AddBox(UiDrawList dl, UiRect r, UiColor color, Matrix3x2 transform, float radius = 0f)
	{
		// Zero or negative widths add no quad, which also keeps clipped dashes out of the list.
		if (r.Width <= 0) return;
		ref var quad = ref dl.Add();
		quad.Mode = UiQuadMode.Box;
		quad.Rect = r;
		quad.Radii = new(radius);
		quad.Color = color;
		quad.Transform = transform;
	}
}
