/*
 * Holds one node's declared style as a 144-slot StyleValue array indexed by the StyleProperty
 * byte. It starts on a shared all-unset array and switches to a private array on the first write.
 * CSS text enters through SetInline or Set, which strips !important, stores --custom properties as
 * text and defers var() values with an order stamp. Set then spreads CSS-wide keywords over a
 * property's longhands, tries SetShorthand, and finally parses a longhand by its catalogued kind
 * in SetLonghand. The typed setters go through SetValue, which stamps cascade order once var()
 * tracking is on and bumps Version only for a real change, while typed getters give null or a
 * fallback for unset slots. LonghandsOf learns which longhands a shorthand writes by running
 * sample values through a throwaway instance and caching the result.
 */
using Prism.Layout;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;

namespace Prism.UI;

/// <summary>
/// The declared style values of a node, one slot per <c>StyleProperty</c>, set from CSS text
/// and read back as lengths, colors, numbers, strings or objects.</summary>
public class Styles
{
    #region CSS_VALUES

    /// <summary>
    /// One var() declaration held back until restyle: the property name after lowercasing and alias
    /// mapping, the value text with !important already removed, and a stamp from the same
    /// _declarations counter SetValue uses, so deferred and direct declarations share one cascade
    /// order.
    /// </summary>
    internal sealed record DeferredDeclaration(string Property, string Value, int Order);

    /// <summary>A CSS-wide keyword stored as a declaration's value; renders as ‘initial’, ‘unset’, or ‘inherit’.</summary>
    public sealed class CssWideKeyword
    {
        /// <summary>
        /// The constructor is private, so Inherit, Initial and Unset are the only instances there
        /// can be, and a stored keyword can be identified by reference.
        /// </summary>
        private CssWideKeyword(string name) => Name = name;
        public string Name { get; }
        public static readonly CssWideKeyword Inherit = new("inherit");
        public static readonly CssWideKeyword Initial = new("initial");
        public static readonly CssWideKeyword Unset = new("unset");
        public override string ToString() => Name;
    }
    #endregion CSS_VALUES

    /// <summary>
    /// Shared all-unset catalogue that every new instance starts on. Reads may index it freely, but
    /// nothing may write into it, or every untouched Styles would see the write. Its size must
    /// cover every StyleProperty byte value, because slots are indexed by (byte)p.
    /// </summary>
    private static readonly StyleValue[] s_unset = new StyleValue[144];
    private StyleValue[] _values = s_unset;
    /// <summary>
    /// Copy-on-write: the first access swaps the shared array for a private one of the same size
    /// and returns it, and later accesses return that private array. Every write path must come
    /// through here, even one that turns out to be a no-op, so such a write still allocates.
    /// </summary>
    private StyleValue[] Writable => _values == s_unset ? _values = new StyleValue[144] : _values;
    /// <summary>Incremented on every change.</summary>
    public int Version { get; private set; }

    /// <summary>Whether this declaration is set.</summary>
    public bool IsSet(StyleProperty p) { return _values[(byte)p].IsSet; }
    /// <summary>The declared value of a property, unset when none is.</summary>
    public StyleValue this[StyleProperty p] => _values[(byte)p];
    /// <summary>No declaration set.</summary>
    public bool IsEmpty {
        // Scans the slots and stops at the first set one. Custom properties and deferred var()
        // declarations live outside the slots, so a block holding only those still reports empty.
        get {
            foreach (StyleValue v in _values) if (v.IsSet) return false;
            return true;
        }
    }

    /// <summary>
    /// Each getter tests IsSet first: an unset slot gives null or the caller's fallback, and a set
    /// slot returns its Length field whatever kind of value was stored there. The Color, Number,
    /// string and object getters below follow the same pattern.
    /// </summary>
    public Length? GetLength(StyleProperty p) { return _values[(byte)p].IsSet ? _values[(byte)p].Length : null; }
    public Length GetLength(StyleProperty p, Length fallback) { return _values[(byte)p].IsSet ? _values[(byte)p].Length : fallback; }

    public UiColor? GetColor(StyleProperty p) { return _values[(byte)p].IsSet ? _values[(byte)p].Color : null; }
    public UiColor GetColor(StyleProperty p, UiColor fallback) { return _values[(byte)p].IsSet ? _values[(byte)p].Color : fallback; }

    public float? GetNumber(StyleProperty p) { return _values[(byte)p].IsSet ? _values[(byte)p].Number : null; }
    public float GetNumber(StyleProperty p, float fallback) { return _values[(byte)p].IsSet ? _values[(byte)p].Number : fallback; }

    /// <summary>
    /// Enum values are stored as the float Number, truncated to int and converted to T. For
    /// example, display: block is stored as 3f and comes back as the member of T whose value is 3.
    /// </summary>
    public T GetEnum<T>(StyleProperty p, T fallback) where T : struct, Enum {
        return _values[(byte)p].IsSet ? (T)Enum.ToObject(typeof(T), (int)_values[(byte)p].Number) : fallback;
    }
    /// <summary>
    /// Same truncation as GetEnum, but returns the raw int for callers that have no matching enum
    /// type.
    /// </summary>
    public int GetEnumValue(StyleProperty p, int fallback = 0) { return _values[(byte)p].IsSet ? (int)_values[(byte)p].Number : fallback; }

    /// <summary>A text/image/resource reference, e.g. a background image or a font name.</summary>
    public string GetString(StyleProperty p) { return _values[(byte)p].IsSet ? _values[(byte)p].Object as string : null; }

    /// <summary>An object-valued declaration: a <see cref="ShadowList"/>/<see cref="TransformList"/>/filter/image/gradient, or a
    /// <see cref="StyleList"/> of animation fields.</summary>
    public T GetObject<T>(StyleProperty p) where T : class { return _values[(byte)p].IsSet ? _values[(byte)p].Object as T : null; }

    /// <summary>Assign a declaration. Setting the property's existing value is a no-op that leaves the
    /// version, so a restyle that recomputes the same style dirties nothing.</summary>
    public void SetValue(StyleProperty p, in StyleValue value) {
        // Takes a ref into the writable array so the value is assigned in place. This is the step
        // that makes the first write allocate the instance's private catalogue.
        ref StyleValue slot = ref Writable[(byte)p];
        // Order stamping is on only after SetDeferred has allocated _setOrder. The stamp is taken
        // before the equality test, so re-declaring an identical value still moves the property
        // later in cascade order without bumping Version.
        if (this._setOrder != null) {
			this._setOrder[(byte)p] = ++this._declarations;
		}
        // Equal value: returns before Changed, so Version stays as it was and nothing downstream
        // is dirtied.
        if (slot.Equals(value)) return;
        slot = value;
        Changed();
    }

    /// <summary>Custom properties (<c>--name</c>), kept as text outside the catalogue.</summary>
    public Dictionary<string, string> CustomProperties { get; private set; }

    /// <summary>Declarations awaiting <c>var()</c> resolution at restyle, as raw text plus cascade order.
    /// Non-null only when some declaration used <c>var()</c>.</summary>
    internal List<DeferredDeclaration> Deferred { get; private set; }

    /// <summary>Cascade-insertion order of a longhand, 0 when unset or never order-tracked.</summary>
    internal int SetOrder(StyleProperty p) { return this._setOrder?[(byte)p] ?? 0; }

    /// <summary>
    /// Creates the dictionary on first use with an ordinal comparer, so custom names are
    /// case-sensitive and a later value for the same name replaces the earlier one. Version is
    /// bumped even when the text is identical, and the method returns true on its only path.
    /// </summary>
    private bool SetCustom(string name, string value) {
        (CustomProperties ??= new(StringComparer.Ordinal))[name] = value;
        Changed();
        return true;
    }

    /// <summary>
    /// Rejects names that IsKnownProperty does not recognise, so a var() value on an unknown
    /// property fails like any other bad declaration.
    /// </summary>
    private bool SetDeferred(string property, string value) {
        if (!IsKnownProperty(property)) return false;
        // Allocating the order array here switches on stamping in SetValue. From then on, each
        // SetValue write gets a stamp that can be compared with the deferred entries.
        this._setOrder ??= new int[144];
        Deferred ??= new List<DeferredDeclaration>();
        // Keeps only the latest deferred text per property. Names are compared case-sensitively,
        // which lines up because Set lowercases the name before calling here. A later direct
        // declaration of the same property leaves this entry in place.
        Deferred.RemoveAll(d => d.Property == property);
        Deferred.Add(new DeferredDeclaration(property, value, ++this._declarations));
        Changed();
        return true;
    }

    /// <summary>
    /// Writes the keyword object into every longhand the property covers; for a shorthand that is
    /// whatever LonghandsOf probed. It returns false only for an unknown name, so a shorthand whose
    /// probe found no longhands returns true having written nothing.
    /// </summary>
    private bool SetCssWide(string property, CssWideKeyword keyword) {
        StyleProperty[] longhands = LonghandsOf(property);
        if (longhands is null) return false;
        foreach (StyleProperty p in longhands) SetValue(p, new StyleValue { IsSet = true, Object = keyword });
        return true;
    }

    /// <summary>
    /// Probe results per shorthand name, matched ignoring case. The cache is static and shared
    /// between threads, hence the locks around each read and write.
    /// </summary>
    private static readonly Dictionary<string, StyleProperty[]> s_longhandCache = new(StringComparer.OrdinalIgnoreCase);

    /// <summary>The longhands a property writes: itself for a longhand, the probed set for a shorthand,
    /// <see langword="null"/> for an unknown name.</summary>
    internal static StyleProperty[] LonghandsOf(string property) {
        // A catalogued longhand maps to itself. This one-element array is built fresh on each call
        // and is not cached.
        StylePropertyInfo direct = StylePropertyInfo.Find(property);
        if (direct is not null) return new[] { direct.Property };
        // The lock covers only the lookup and probing runs unlocked. Two threads may therefore
        // probe the same name and store equal results, with the last store kept.
        lock (s_longhandCache)
            if (s_longhandCache.TryGetValue(property, out StyleProperty[] hit)) return hit;
        // Unknown names return null and are not cached, so they are checked again on each call.
        if (!IsKnownProperty(property)) return null;
        Styles probe = new();
        // Every sample is run through SetShorthand on the probe and its result is ignored. A slot
        // counts if any sample wrote it, including writes made before a sample was rejected. For
        // margin, the sample 1px alone sets the four margin longhands.
        foreach (string sample in s_shorthandSamples) probe.SetShorthand(property, sample);
        List<StyleProperty> set = new();
        for (int i = 0; i < 144; i++)
            if (probe._values[i].IsSet) set.Add((StyleProperty)i);
        // The union of set slots, in ascending StyleProperty order, is cached even when empty, so
        // later CSS-wide keywords for this name reuse it without probing again.
        StyleProperty[] result = set.ToArray();
        lock (s_longhandCache) s_longhandCache[property] = result;
        return result;
    }

    /// <summary>
    /// Plain case-insensitive substring test, so var( anywhere in the text defers the whole
    /// declaration, shorthand values included.
    /// </summary>
    internal static bool UsesVar(string value) {
        return value.Contains("var(", StringComparison.OrdinalIgnoreCase);
    }

    /// <summary>Clear a declaration back to unset.</summary>
    public void Unset(StyleProperty p) {
        // An already unset slot means no write and no Version bump. A set slot can exist only in a
        // private array, so writing _values directly here does not reach the shared empty array.
        // The slot's stamp in _setOrder is left as it was.
        if (!_values[(byte)p].IsSet) return;
        _values[(byte)p] = default;
        Changed();
    }

    /// <summary>
    /// Each typed setter builds a StyleValue with IsSet true and hands it to SetValue. They all
    /// skip equal values and take order stamps in the same way.
    /// </summary>
    public void SetLength(StyleProperty p, Length l) { SetValue(p, StyleValue.FromLength(l)); }
    public void SetColor(StyleProperty p, UiColor c) { SetValue(p, new StyleValue { IsSet = true, Color = c }); }
    public void SetNumber(StyleProperty p, float n) { SetValue(p, new StyleValue { IsSet = true, Number = n }); }
    /// <summary>
    /// The enum is converted with Convert.ToInt32 and stored as a float Number, the form GetEnum
    /// and GetEnumValue read back.
    /// </summary>
    public void SetEnum<T>(StyleProperty p, T e) where T : struct, Enum { SetValue(p, new StyleValue { IsSet = true, Number = Convert.ToInt32(e, CultureInfo.InvariantCulture) }); }
    public void SetObject(StyleProperty p, object o) { SetValue(p, new StyleValue { IsSet = true, Object = o }); }

    /// <summary>Called on every change; bumps <see cref="Version"/>.</summary>
    protected virtual void Changed() { Version++; }

    /// <summary>Force a recompute without a value change; for runtime events that aren't
    /// <see cref="Styles"/> sets, e.g. a <c>var()</c> custom property that changed.</summary>
    internal void Touch() { Changed(); }

    /// <summary>Drop every declaration back to unset.</summary>
    public void Clear() { if (_values != s_unset) Array.Clear(_values); CustomProperties = null; Deferred = null; _setOrder = null; _declarations = 0; Changed(); }

    /// <summary>Copy every declaration from another style block (e.g. a per-state override
    /// block onto the node's base).</summary>
    public void CopyFrom(Styles other) { if (other._values != s_unset || _values != s_unset) Array.Copy(other._values, Writable, _values.Length); Changed(); }

    /// <summary>Add declarations from another style block; a new hover effect can layer on its base.</summary>
    public void Add(Styles other)
    {
        // Merges rather than replaces: only set slots of the other block overwrite slots here, and
        // its unset slots leave this block's values alone. Custom properties and deferred
        // declarations are not carried over.
        var src = other._values;
        // A source still on the shared empty array has nothing to merge. Only Version is bumped,
        // and no private array is allocated.
        if (src == s_unset) { Changed(); return; }
        StyleValue[] dst = Writable;
        for (int i = 0; i < src.Length; i++) {
            if (!src[i].IsSet) continue;
            // `transition` entries accumulate per property across declaration blocks (a later block's
            // entry for the same property replaces the earlier one) rather than whole-value-replacing.
            if (i == (int)StyleProperty.Transition
                && src[i].Object is TransitionList add && add.Fields != null) {
                // The existing slot is used as the base only if it is set and holds a
                // TransitionList; otherwise Overlay gets null as its base. The merged list is
                // stored as a new set slot.
                dst[i] = new() { IsSet = true, Object = TransitionList.Overlay(dst[i].IsSet ? dst[i].Object as TransitionList : null, add) };
                continue;
            }
            // Every other set slot replaces the value here outright. This includes a transition
            // slot whose object is not a TransitionList with fields.
            dst[i] = src[i];
        }
        Changed();
    }

    /// <summary>Span over the catalogue for the inheritance walk; callers copy into their own <see cref="Styles"/> bag.</summary>
    internal System.Span<StyleValue> Values => Writable;

    /// <summary>
    /// Turns a declaration block such as 'color: red; margin: 1px 2px' into one Set call per piece
    /// split at top-level semicolons.
    /// </summary>
    public void SetInline(string declarations) {
        foreach (string decl in StyleParsing.SplitTopLevel(declarations, ';')) {
            // Splits at the first colon only, so any later colons stay part of the value.
            int colon = decl.IndexOf(':');
            // A piece with no colon, or with a colon at the very start and so no property name, is
            // dropped silently.
            if (colon <= 0) continue;
            // Set's result is ignored, so an invalid declaration is skipped and the remaining ones
            // still apply.
            Set(decl.Substring(0, colon).Trim(), decl.Substring(colon + 1).Trim());
        }
    }

    /// <summary>Apply one declaration by property name; names that are not
    /// among <see cref="StylePropertyInfo"/>'s longhands are shorthands, lowered here into longhand sets.
    /// Custom properties (<c>--name</c>) are stored as text, values using <c>var()</c> are deferred to restyle,
    /// and CSS-wide keywords apply to every longhand of the property. Returns false for an unknown
    /// name or an unparseable value.</summary>
    public virtual bool Set(string property, string value) {
        // Set is public and can be called directly, so both sides are trimmed here and not only in
        // SetInline.
        property = property.Trim();
        value = value.Trim();
        // The suffix test ignores case, and slicing off the last 10 characters removes exactly the
        // text !important, so 'red !important' becomes 'red'.
        if (value.EndsWith("!important", StringComparison.OrdinalIgnoreCase))
            value = value[..^10].Trim(); // the !important flag is dropped here
        // Checked before lowercasing and alias mapping, so custom property names keep their case.
        // A bare '--' with nothing after it returns false.
        if (property.StartsWith("--", StringComparison.Ordinal)) // custom properties are open-ended, not catalogued
            return property.Length > 2 && SetCustom(property, value);
        // From here on the name is lowercased and passed through GetPropertyFromAlias, and every
        // later switch and lookup uses that form.
        property = StyleSheetParser.GetPropertyFromAlias(property.ToLowerInvariant());
        // The var() test comes before the keyword and shorthand steps, so a var() value is stored
        // as text without being parsed here.
        if (UsesVar(value)) // resolved per node at restyle
            return SetDeferred(property, value);
        string val = value.ToLowerInvariant();
        // Keywords are compared on a lowercased copy. revert and revert-layer are handled exactly
        // like unset.
        switch (val) {
        case "inherit": return SetCssWide(property, CssWideKeyword.Inherit);
        case "initial": return SetCssWide(property, CssWideKeyword.Initial);
        case "unset": case "revert": case "revert-layer": return SetCssWide(property, CssWideKeyword.Unset);
        // Shorthands get the original-case value, so url() paths and font names keep their case. A
        // false result means either the name is not a shorthand or the value was rejected; both
        // fall through to the longhand lookup. A rejected shorthand may already have written some
        // longhands.
        default: if (SetShorthand(property, value)) return true; break;
        }

        // A name that is neither a handled shorthand nor a catalogued longhand returns false here.
        StylePropertyInfo info = StylePropertyInfo.Find(property);
        return info is not null && SetLonghand(info, value);
    }

    /// <summary>
    /// Dispatches on the catalogued value kind. Each branch parses first and writes only on
    /// success, so a rejected value leaves the slot untouched and returns false.
    /// </summary>
    private bool SetLonghand(StylePropertyInfo info, string value) {
        switch (info.Kind) {
        case StyleValueKind.Length: {
            StyleProperty p = info.Property;
            // Per-property length grammars. scrollbar-width maps auto, thin and none to 12px, 8px
            // and 0 and refuses percentage, auto and undefined units. letter- and word-spacing
            // read normal as zero, and text-underline-offset reads auto as Length.Auto. Border,
            // outline and text-stroke widths try the thin/medium/thick keywords before plain
            // lengths.
            Length? len = p switch {
                StyleProperty.LineHeight => ParseLineHeight(value),
                StyleProperty.ScrollbarWidth => value.Trim().ToLowerInvariant() switch {
                    "auto" => Length.Px(12), "thin" => Length.Px(8), "none" => Length.Zero,
                    _ => Length.Parse(value) is Length w && w.Unit is not (LengthUnit.Undefined or LengthUnit.Auto or LengthUnit.Percentage) ? w : null
                },
                StyleProperty.TextDecorationThickness => ParseDecorationThickness(value),
                StyleProperty.LetterSpacing or StyleProperty.WordSpacing => value.Trim().Equals("normal", StringComparison.OrdinalIgnoreCase) ? Length.Zero : Length.Parse(value),
                StyleProperty.TextUnderlineOffset => value.Trim().Equals("auto", StringComparison.OrdinalIgnoreCase) ? Length.Auto : Length.Parse(value),
                StyleProperty.BorderLeftWidth or StyleProperty.BorderTopWidth or StyleProperty.BorderRightWidth
                    or StyleProperty.BorderBottomWidth or StyleProperty.OutlineWidth or StyleProperty.TextStrokeWidth => ParseLineWidth(value) is Length tw ? (Length?)tw : Length.Parse(value),
                _ => Length.Parse(value),
            };
            // A null parse rejects the declaration without writing anything.
            if (len is not { } l) return false;
            SetLength(info.Property, l);
            return true;
        }
        case StyleValueKind.Color: {
            StyleProperty p = info.Property;
            // caret-color: auto clears the slot instead of storing a value, so readers see the
            // property as undeclared.
            if (p == StyleProperty.CaretColor && value.Trim().Equals("auto", StringComparison.OrdinalIgnoreCase)) {
                Unset(p);
                return true;
            }
            if (IsCurrentColor(value)) {
                // On the text color property itself, currentcolor is stored as the inherit keyword
                // on whatever longhands 'font-color' names, not as the CurrentColor sentinel.
                if (p == StyleProperty.FontColor) return SetCssWide("font-color", CssWideKeyword.Inherit);
                SetObject(p, CurrentColor); // resolved at draw time against the element's own color
                return true;
            }
            // Text that UiColor.Parse cannot read rejects the declaration.
            if (UiColor.Parse(value) is not UiColor c) return false;
            SetColor(p, c);
            return true;
        }
        case StyleValueKind.Enum: {
            // The keyword becomes ParseEnum's number, stored as a float Number; for example,
            // position: absolute stores 2.
            if (ParseEnum(info.Property, value) is not int e) return false;
            SetNumber(info.Property, e);
            return true;
        }
        case StyleValueKind.Number: {
            // Number-kind properties go through ParseNumber's per-property grammar; for example,
            // ParseNumber turns an opacity of 50% into 0.5.
            if (ParseNumber(info.Property, value) is not float n) return false;
            SetNumber(info.Property, n);
            return true;
        }
        case StyleValueKind.String: {
            // grid placement and template strings are validated before they are stored.
            if ((byte)info.Property is >= 39 and <= 48) {
                // The range test uses raw StyleProperty byte values, so it depends on the enum's
                // numbering. GridStyle.IsValid must accept the text, which is then stored trimmed
                // but otherwise verbatim.
                if (!GridStyle.IsValid(info.Property, value)) return false;
                SetObject(info.Property, value.Trim());
                return true;
            }
            // content keeps its quotes until the evaluator unquotes; every other string property is unquoted here.
            if (info.Property == StyleProperty.Content) {
                // The evaluator, called with null as its second argument, serves only as a
                // validity test here. none and normal are accepted even when it returns null.
                if (PseudoElement.EvaluateContent(value, null) is null
                    && !value.Trim().Equals("none", StringComparison.OrdinalIgnoreCase)
                    && !value.Trim().Equals("normal", StringComparison.OrdinalIgnoreCase)) return false; // reject what the evaluator rejects
                SetObject(info.Property, value.Trim()); // kept verbatim: PseudoElement parses quotes/counter()
                return true;
            }
            // Other string properties lose one level of quoting, so a value written as 'a.png' is
            // stored as a.png.
            SetObject(info.Property, StyleParsing.Unquote(value)); return true; // opaque text/resource, layers own it
        }
        case StyleValueKind.Object: {
            // An object-valued declaration's value is a derived object the layer re-reads: shadow/transform
            // lists or a StyleList always, background-image: an image descriptor or gradient when it
            // looks like one.
            object o = info.Property switch {
                StyleProperty.BoxShadow or StyleProperty.TextShadow => ShadowList.Parse(value),
                StyleProperty.Transform => TransformList.Parse(value),
                StyleProperty.BackgroundImage => ParseBackgroundImage(value),
				StyleProperty.MaskImage => ParseBackgroundImage(value), // URL / gradient / none
                StyleProperty.BackdropFilter => FilterList.Parse(value, backdrop: true),
                StyleProperty.Filter => FilterList.Parse(value, backdrop: false),
                // border-image-source: `none` keeps a sentinel so the declaration survives; else a url() image.
                StyleProperty.BorderImageSource => value.Trim().Equals("none", StringComparison.OrdinalIgnoreCase) ? NoImage : ParseBackgroundImage(value) as ImageSource,
                StyleProperty.BorderImageSlice => BorderImageSlice.Parse(value),
                // border-image-width / outset: edge lists; only the width allows `auto` and clamps.
                StyleProperty.BorderImageWidth => BorderImageEdges.Parse(value, allowAuto: true, allowPercent: true),
                StyleProperty.BorderImageOutset => BorderImageEdges.Parse(value, allowAuto: false, allowPercent: false),
                // animation-* longhands carry comma-separated animation lists anyway.
                StyleProperty.AnimationName or StyleProperty.AnimationTimingFunction => StyleList.ParseStrings(value),
                StyleProperty.AnimationDuration or StyleProperty.AnimationDelay => StyleList.ParseNumbers(value, ParseTime),
                StyleProperty.AnimationIterationCount => StyleList.ParseNumbers(value, v => ParseNumber(info.Property, v)),
                // play state: running = 0, paused = 1.
                StyleProperty.AnimationPlayState => StyleList.ParseNumbers(value, v => ParseNumber(info.Property, v)),
                StyleProperty.AnimationDirection or StyleProperty.AnimationFillMode => StyleList.ParseNumbers(value, v => ParseEnum(info.Property, v) is int en ? (float?)en : null),
                _ => null,
            };
            // Each object parser returns null for text it rejects, and a property with no case in
            // the switch also yields null; both return false. For border-image-source, only a
            // result that is an ImageSource survives the cast, while none keeps the NoImage
            // sentinel.
            if (o is null) return false;
            SetObject(info.Property, o);
            return true;
        }
        default: return false;
        }
    }

    /// <summary><c>border-image-source</c>: <see langword="null"/> or the sentinel <see cref="NoImage"/> means no image.</summary>
    public static bool IsNoImage(object o) => o is null || ReferenceEquals(o, NoImage);

    /// <summary>Classify an object-valued <c>background-image</c> value: <c>none</c> (the layer sentinel), a
    /// <c>url()</c> image descriptor (<see cref="ImageSource"/>), a <c>Gradient.Parse</c>-recognised gradient, or
    /// <see langword="null"/> when the shape isn't recognised.</summary>
    private static object ParseBackgroundImage(string value)
    {
        // The order of the tests matters: none first, then a url(...) wrapper, then any text
        // containing gradient(. Anything else is null, which callers treat as not an image.
        string trimmed = value.Trim();
        if (trimmed.Equals("none", StringComparison.OrdinalIgnoreCase)) return NoImage;
        // Substring(4, Length - 5) drops the 'url(' prefix and the closing parenthesis, and
        // Unquote then strips quotes, so url('a.png') becomes a.png. The path keeps its case
        // because only the tests ignore case.
        if (trimmed.StartsWith("url(", StringComparison.OrdinalIgnoreCase) && trimmed.EndsWith(')'))
            return new ImageSource(StyleParsing.Unquote(trimmed.Substring(4, trimmed.Length - 1 - 4)));
        // Whatever Gradient.Parse returns, including null, is passed straight back to the caller.
        if (trimmed.Contains("gradient(", StringComparison.OrdinalIgnoreCase))
            return Gradient.Parse(trimmed);
        return null;
    }

    private static float? ParseNumber(StyleProperty p, string value) {
        // The single home for non-length number text: named-keyword tables (font-weight,
        // decoration lines via ParseDecorationLine), unitless grammars
        // (opacity %, aspect-ratio a/b, animation-iteration-count), and signed ints (z-index: any integer; 0 for auto)
        // but property-specific grammars stay as parsers (ParseDecorationLine):
        // each must reject bare numbers, which a permissive fallback here would accept.
        string v = value.Trim().ToLowerInvariant();
        // Weight keywords map onto the 100 to 950 scale. bolder and lighter are fixed at 700 and
        // 300 rather than computed from a parent, and any other text must be a plain number such
        // as 650.
        if (p is StyleProperty.FontWeight) return v switch {
            "hairline" or "thin" => 100f, "ultralight" or "extralight" => 200f, "light" => 300f,
            "regular" or "normal" => 400f, "medium" => 500f, "demibold" or "semibold" => 600f,
            "bold" => 700f, "ultrabold" or "extrabold" => 800f, "heavy" or "black" => 900f,
            "ultrablack" or "extrablack" => 950f, "bolder" => 700f, "lighter" => 300f,
            _ => ParseFloat(v),
        };
        // A trailing % divides by 100, so '50%' gives 0.5 and '0.5' stays 0.5. A number that fails
        // to parse stays null through the division.
        if (p is StyleProperty.Opacity) return v.EndsWith('%') ? ParseFloat(v[..^1]) / 100f : ParseFloat(v);
        // infinite becomes positive infinity, and other numbers, fractions included, pass through
        // unchanged.
        if (p is StyleProperty.AnimationIterationCount) return v == "infinite" ? float.PositiveInfinity : ParseFloat(v);
        if (p is StyleProperty.AnimationPlayState) return v switch { "running" => 0f, "paused" => 1f, _ => null };
        // '16/9' gives about 1.778, and 'auto' gives NaN as its marker.
        if (p is StyleProperty.AspectRatio) { // <number>[ / <number>] | auto: NaN for auto
            int slash = v.IndexOf('/');
            // Both sides must parse and the divisor must be positive, so '4/0' is rejected rather
            // than producing infinity. A slash at the very start skips this branch, and the whole
            // text is then parsed as one number, which fails.
            if (slash > 0) return ParseFloat(v[..slash]) is float w && ParseFloat(v[(slash + 1)..]) is float h && h > 0 ? w / h : null;
            return v == "auto" ? float.NaN : ParseFloat(v);
        }
        if (p is StyleProperty.TextDecorationLine) return ParseDecorationLine(v);
        // border-image-repeat: up to two of the four keywords; store them as h+4*v so the default (stretch) packs to zero.
        if (p is StyleProperty.BorderImageRepeat) {
            // Words are split on spaces. One keyword applies to both axes and two give horizontal
            // then vertical: 'round space' stores 2 + 4*3 = 14, 'repeat' alone stores 1 + 4*1 = 5,
            // and three or more words return null.
            string[] kws = v.Split(' ', StringSplitOptions.RemoveEmptyEntries);
            if (kws.Length is < 1 or > 2 || BorderImageRepeatKeyword(kws[0]) is not int h || BorderImageRepeatKeyword(kws[^1]) is not int w) return null;
            return h + 4 * w;
        }
        // order is a signed integer (CSS spec): a fractional or non-numeric value is invalid and the default stays.
        if (p is StyleProperty.Order)
            return ParseFloat(v) is float o && o == MathF.Floor(o) ? o : null;
        // z-index: any integer, 'auto' stacks like 0 rather than failing.
        if (p is StyleProperty.ZIndex) return v == "auto" ? 0f : ParseFloat(v);
        // Any other number property accepts a plain invariant-culture float.
        return ParseFloat(v);
    }

    /// <summary>
    /// The ONE <c>line-height</c> grammar, consumed by the shorthand and the longhand alike:
    /// a unitless <c>number</c> (multiplier of the font size), <c>normal</c> (engine default),
    /// or a <c>&lt;length&gt;</c>/<c>%</c>. Returns an <see cref="Length"/>; <c>normal</c> is
    /// <see cref="Length.Undefined"/>, which the box layer reads as “no override”.
    /// </summary>
    internal static Length? ParseLineHeight(string value) {
        // Tests run in the order normal, unitless number, length. So '1.5' becomes a 1.5
        // multiplier with LengthUnit.Number and '0' a zero multiplier, while '24px' or '120%' go
        // to Length.Parse.
        string v = value.Trim();
        if (v.Equals("normal", StringComparison.OrdinalIgnoreCase)) return Length.Undefined;
        if (float.TryParse(v, NumberStyles.Float, CultureInfo.InvariantCulture, out float mult))
            return new Length(mult, LengthUnit.Number);
        return Length.Parse(v);
    }

    private static float? ParseTime(string v) { // duration/delay <time> (number + s/ms); reject bare numbers
        // A one-off parser over the trimmed token. The time must be followed by nothing but
        // whitespace, so a token such as '1s ease' fails.
        var parse = new Parse(v.Trim(), "nofile", 0);
        return parse.TryReadTime(out float seconds) && parse.SkipWhitespaceAndNewlines().IsEnd ? seconds : null;
    }

    private static float? ParseFloat(string v) {
        // Invariant culture keeps '1.5' meaning one and a half on any machine locale.
        // NumberStyles.Float allows a sign, decimal point, exponent and surrounding whitespace,
        // but not thousands separators.
        return float.TryParse(v.Trim(), NumberStyles.Float, CultureInfo.InvariantCulture, out float n) ? n : null;
    }

    /// <summary>Values tried on a throwaway <see cref="Styles"/> by <see cref="LonghandsOf"/> to find
    /// the longhands a shorthand writes.</summary>
    private static readonly string[] s_shorthandSamples = {
        "1px", "1px solid red", "0 0", "1 1 1px", "row wrap", "hidden scroll",
        "red url(a.png) 0 0 / 1px 1px repeat", "center", "1px 1px", "italic bold 12px/1 Arial",
        "a 1s ease 1s 1 normal both running", "all 1s ease 1s", "blur(1px)",
        "url(a.png) 0 0 / 1px 1px repeat alpha", "red blue",
        "1 / 2", "1 / 2 / 3 / 4", // grid-column/row pair-or-single; their four-field relatives
        "1px / 1px", "center center", // mask-size / mask-position / background-size / background-position field expansion
    };

    /// <summary><c>none</c> background layer object: <c>background: none</c> sets
    /// background-image to this sentinel.</summary>
    private static readonly object NoImage = new();

    /// <summary>Sentinel object value for a color left to the platform (<c>scrollbar-color: auto</c>).</summary>
    public static readonly object AutoColor = new();

    /// <summary>Sentinel object value for <c>currentcolor</c>.</summary>
    public static readonly object CurrentColor = new();

    /// <summary>Shorthand names lowered by <see cref="SetShorthand"/>, for <see cref="IsKnownProperty"/>.</summary>
    private static readonly HashSet<string> s_shorthands = new(StringComparer.OrdinalIgnoreCase) {
        "margin", "padding", "inset", "border-width", "border-color", "border-radius", "border",
        "border-left", "border-top", "border-right", "border-bottom",
        "border-left-style", "border-top-style", "border-right-style", "border-bottom-style",
        "outline", "text-decoration", "text-stroke", "-webkit-text-stroke", "object-position",
        "overflow-wrap", "word-wrap", "border-image", "overscroll-behavior",
        "margin-inline", "margin-block", "padding-inline", "padding-block", "inset-inline", "inset-block",
        "text-decoration-skip-ink", "text-decoration-skip",
        "gap", "flex", "flex-flow", "overflow",
        "background", "background-size", "background-position", "transform-origin", "font", "animation",
        "transition", "transition-property", "transition-duration", "transition-delay", "transition-timing-function",
        "backdrop-filter-blur", "mask", "mask-size", "mask-position", "scrollbar-color",
        "grid-column", "grid-row", "grid-area", "grid-template", "grid",
        "place-items", "place-self", "place-content", "font-smooth", "-webkit-font-smoothing",
    };

    /// <summary><c>background-size</c>: cover/contain sentinels, else lengths (<see langword="null"/> = auto).</summary>
    public static readonly Length BackgroundSizeCover = new(-1f, LengthUnit.Undefined);
    /// <summary>
    /// Contain uses -2 with an undefined unit, next to cover's -1, so readers tell the two
    /// sentinels apart by value.
    /// </summary>
    public static readonly Length BackgroundSizeContain = new(-2f, LengthUnit.Undefined);
    /// <summary>
    /// Per-slot cascade stamps, indexed like _values. The array is null until SetDeferred runs, and
    /// Clear sets it back to null.
    /// </summary>
    private int[] _setOrder;
    /// <summary>
    /// Running counter that feeds both SetValue stamps and DeferredDeclaration orders. It is
    /// pre-incremented, so the first stamp is 1 and 0 is left free to mean unstamped in SetOrder.
    /// </summary>
    private int _declarations;

    /// <summary>Maps a keyword of an enum-valued property to the number the layout engine stores;
    /// <see langword="null"/> for an unrecognised keyword.</summary>
    private static int? ParseEnum(StyleProperty p, string value) {
        // Trims and lowercases, then maps the keyword to the number that readers cast back through
        // GetEnum. Several keywords collapse onto one number; for example, display flex, inline,
        // inline-flex and flow-root all store 0. A property with no case here rejects every value.
        string v = value.Trim().ToLowerInvariant();
        switch (p) {
        case StyleProperty.Display: return v switch {
            "flex" or "inline" or "inline-flex" or "flow-root" => 0, "none" => 1, "contents" => 2,
            "block" or "inline-block" => 3, "grid" or "inline-grid" => 4, _ => null,
        };
        case StyleProperty.Position: return v switch { "static" => 0, "relative" => 1, "absolute" => 2, "fixed" => 3, _ => null };
        // These numbers follow the consuming enum, not keyword order: column is 0 and row is 2.
        case StyleProperty.FlexDirection: return v switch { "row" => 2, "row-reverse" => 3, "column" => 0, "column-reverse" => 1, _ => null };
        case StyleProperty.FlexWrap: return v switch { "nowrap" => 0, "wrap" => 1, "wrap-reverse" => 2, _ => null };
        case StyleProperty.JustifyContent: return v switch {
            "flex-start" or "start" or "left" or "normal" => 0, "center" => 1, "right" or "flex-end" or "end" => 2,
            "space-between" => 3, "space-around" => 4, "space-evenly" => 5, "stretch" => 6, _ => null,
        };
        case StyleProperty.AlignItems: case StyleProperty.AlignSelf: case StyleProperty.AlignContent: return v switch {
            "auto" => 0, "flex-start" or "self-start" or "start" => 1, "center" => 2, "flex-end" or "self-end" or "end" => 3,
            "normal" or "stretch" => 4, "baseline" => 5, "space-between" => 6, "space-around" => 7, "space-evenly" => 8, _ => null,
        };
        // auto is folded into scroll, and clip and clip-whole into hidden.
        case StyleProperty.OverflowX: case StyleProperty.OverflowY: return v switch {
            "visible" => 0, "hidden" or "clip" or "clip-whole" => 1, "scroll" or "auto" => 2, _ => null,
        };
        case StyleProperty.PointerEvents: return v switch { "auto" => 0, "all" or "visible" or "visiblepainted" => 1, "none" => 2, _ => null };
        case StyleProperty.TextAlign: return v switch { "left" or "start" or "justify" => 0, "center" => 1, "right" or "end" => 2, _ => null };
        case StyleProperty.WhiteSpace: return v switch {
            "normal" => 0, "nowrap" => 1, "pre" => 2, "pre-wrap" or "break-spaces" => 4, "pre-line" => 3, _ => null,
        };
        case StyleProperty.TextOverflow: return v switch { "clip" => 2, "ellipsis" => 1, "none" => 0, _ => null };
        case StyleProperty.TextTransform: return v switch { "none" => 0, "uppercase" => 1, "lowercase" => 2, "capitalize" => 3, _ => null };
        case StyleProperty.FontStyle: return v switch { "normal" => 0, "italic" or "oblique" => 1, _ => null };
        case StyleProperty.MaskMode: return v switch { "match-source" => 0, "alpha" => 1, "luminance" => 2, _ => null };
        case StyleProperty.MixBlendMode: return v switch {
            "normal" or "default" => 0, "multiply" => 1, "screen" => 2, "overlay" => 3, "darken" => 4, "lighten" => 5,
            "color-dodge" => 6, "color-burn" => 7, "hard-light" => 8, "soft-light" => 9, "difference" => 10,
            "exclusion" => 11, "hue" => 12, "saturation" => 13, "color" => 14, "luminosity" => 15, _ => null,
        };
        // Delegates to GridParser. The flow starts at its default value and is cast to int only
        // when parsing succeeds.
        case StyleProperty.GridAutoFlow: {
            Layout.GridAutoFlow flow = default;
            return GridParser.TryParseAutoFlow(v, ref flow) ? (int)flow : null;
        }
        case StyleProperty.JustifyItems: case StyleProperty.JustifySelf: return v switch {
            "auto" or "normal" or "legacy" => 0, "left" or "start" or "flex-start" or "self-start" => 1, "center" => 2,
            "right" or "end" or "flex-end" or "self-end" => 3, "stretch" => 4, "baseline" => 5, _ => null,
        };
        case StyleProperty.ScrollbarGutter: return v switch {
            "auto" => 0, "stable" => 1, "stable both-edges" or "both-edges stable" => 2, _ => null,
        };
        case StyleProperty.Isolation: return v switch { "auto" => 0, "isolate" => 1, _ => null };
        case StyleProperty.BackgroundRepeat: case StyleProperty.MaskRepeat: return v switch {
            "repeat" or "round" => 0, "no-repeat" or "clamp" => 1, "repeat-x" => 2, "repeat-y" => 3, _ => null,
        };
        case StyleProperty.AnimationDirection: return v switch {
            "normal" => 0, "reverse" => 1, "alternate" => 2, "alternate-reverse" => 3, _ => null,
        };
        case StyleProperty.AnimationFillMode: return v switch { "none" => 0, "forwards" => 1, "backwards" => 2, "both" => 3, _ => null };
        // Both style properties reuse ParseLineStyle and store the BorderStyle member as its int.
        case StyleProperty.BorderStyle: case StyleProperty.OutlineStyle:
            return ParseLineStyle(v) is BorderStyle style ? (int)style : null;
        case StyleProperty.OverscrollBehaviorX: case StyleProperty.OverscrollBehaviorY: return v switch {
            "auto" => 0, "contain" => 1, "none" => 2, _ => null,
        };
        case StyleProperty.ScrollBehavior: return v switch { "auto" => 0, "smooth" => 1, _ => null };
        case StyleProperty.BoxSizing: return v switch { "border-box" => 0, "content-box" => 1, _ => null };
        case StyleProperty.ObjectFit: return v switch {
            "fill" => 1, "contain" => 0, "cover" => 2, "none" => 3, "scale-down" => 4, _ => null,
        };
        case StyleProperty.TextDecorationStyle: return v switch {
            "solid" => 0, "double" => 1, "dotted" => 2, "dashed" => 3, "wavy" => 4, _ => null,
        };
        case StyleProperty.WordBreak: return v switch {
            "normal" or "keep-all" or "auto-phrase" => 0, "break-all" => 1, "break-word" or "anywhere" => 2, _ => null,
        };
        case StyleProperty.FontVariantNumeric: return v switch { "normal" or "proportional-nums" => 0, "tabular-nums" => 1, _ => null };
        case StyleProperty.ImageRendering: return v switch {
            "auto" or "smooth" or "high-quality" or "optimizequality" or "anisotropic" or "bilinear" or "trilinear" => 0,
            "crisp-edges" or "pixelated" or "optimizespeed" or "point" or "nearest-neighbor" => 1,
            _ => null,
        };
        default: return null;
        }
    }

    /// <summary>A border/outline line style keyword.</summary>
    internal static BorderStyle? ParseLineStyle(string v) {
        // Trims and lowercases the text itself, so raw tokens can be passed in; unknown words give
        // null.
        return v.Trim().ToLowerInvariant() switch {
            "solid" => BorderStyle.Solid, "none" => BorderStyle.None, "hidden" => BorderStyle.Hidden,
            "dotted" => BorderStyle.Dotted, "dashed" => BorderStyle.Dashed, "double" => BorderStyle.Double,
            "groove" => BorderStyle.Groove, "ridge" => BorderStyle.Ridge, "inset" => BorderStyle.Inset,
            "outset" => BorderStyle.Outset,
            _ => null,
        };
    }

    /// <summary><c>text-decoration-line</c> as bit flags (underline 1, overline 2, line-through 4);
    /// <see langword="null"/> for an unknown or repeated keyword.</summary>
    internal static float? ParseDecorationLine(string value) {
        // none means no lines (0). An empty or all-space value also yields 0, because the loop
        // then runs zero times.
        string v = value.Trim().ToLowerInvariant();
        if (v == "none") return 0f;
        int lines = 0;
        foreach (string word in v.Split(' ', StringSplitOptions.RemoveEmptyEntries)) {
            // blink is accepted with bit 0 and adds nothing, so it may repeat. Any other unknown
            // word maps to -1 and fails.
            int bit = word switch { "underline" => 1, "overline" => 2, "line-through" => 4, "blink" => 0, _ => -1 };
            // A repeated keyword such as 'underline underline' fails the bit test, while
            // 'underline line-through' gives 1 | 4 = 5.
            if (bit < 0 || (lines & bit) != 0) return null;
            lines |= bit;
        }
        return lines;
    }

    /// <summary>One <c>border-image-repeat</c> keyword: stretch, repeat, round or space as 0 to 3.</summary>
    internal static int? BorderImageRepeatKeyword(string w) {
        // Matches exact lowercase text only; ParseNumber lowercases the value before calling.
        return w switch { "stretch" => 0, "repeat" => 1, "round" => 2, "space" => 3, _ => null };
    }

    /// <summary>One to four lengths spread clockwise over four sides.</summary>
    private bool SetBox(string value, StyleProperty top, StyleProperty right, StyleProperty bottom, StyleProperty left) {
        // Splits at top level, so calc() and similar functions stay one part. Between one and four
        // parts are required.
        var parts = StyleParsing.SplitTopLevel(value, ' ');
        if (parts.Count is < 1 or > 4) return false;
        var lengths = new Length[parts.Count];
        // Every part is parsed before any write, so one bad length leaves all four sides
        // unchanged.
        for (int i = 0; i < parts.Count; i++) {
            if (Length.Parse(parts[i]) is not Length len) return false;
            lengths[i] = len;
        }
        // CSS box expansion: '1px 2px 3px' sets top 1px, right 2px, bottom 3px and left 2px,
        // copying right. Two values pair top with bottom and right with left.
        var (topLen, rightLen, bottomLen, leftLen) = lengths.Length switch {
            1 => (lengths[0], lengths[0], lengths[0], lengths[0]),
            2 => (lengths[0], lengths[1], lengths[0], lengths[1]),
            3 => (lengths[0], lengths[1], lengths[2], lengths[1]),
            _ => (lengths[0], lengths[1], lengths[2], lengths[3]),
        };
        SetLength(top, topLen);
        SetLength(right, rightLen);
        SetLength(bottom, bottomLen);
        SetLength(left, leftLen);
        return true;
    }

    /// <summary><c>border-color</c>: one to four colors spread clockwise over the sides.</summary>
    private bool SetColorBox(string value) {
        // Same one-to-four expansion as SetBox, applied to the four border colors.
        var parts = StyleParsing.SplitTopLevel(value, ' ');
        if (parts.Count is < 1 or > 4) return false;
        // Checks every token first, so a bad color leaves all sides unchanged. The tokens are then
        // parsed a second time as they are written.
        foreach (string part in parts)
            if (!IsCurrentColor(part) && UiColor.Parse(part) is null) return false;
        var (top, right, bottom, left) = parts.Count switch {
            1 => (parts[0], parts[0], parts[0], parts[0]),
            2 => (parts[0], parts[1], parts[0], parts[1]),
            3 => (parts[0], parts[1], parts[2], parts[1]),
            _ => (parts[0], parts[1], parts[2], parts[3]),
        };
        SetColorValue(StyleProperty.BorderTopColor, top);
        SetColorValue(StyleProperty.BorderRightColor, right);
        SetColorValue(StyleProperty.BorderBottomColor, bottom);
        SetColorValue(StyleProperty.BorderLeftColor, left);
        return true;
    }

    private static bool IsCurrentColor(string token) {
        return token.Trim().Equals("currentcolor", StringComparison.OrdinalIgnoreCase);
    }

    /// <summary>
    /// currentcolor becomes the CurrentColor sentinel object, and any other token is parsed as a
    /// color. An unparseable token returns false without writing.
    /// </summary>
    private bool SetColorValue(StyleProperty p, string token) {
        if (IsCurrentColor(token)) {
            SetObject(p, CurrentColor);
            return true;
        }
        if (UiColor.Parse(token) is not UiColor c) return false;
        SetColor(p, c);
        return true;
    }

    /// <summary>One border side: style, width and color in any order; the style is shared by all sides.</summary>
    private bool SetBorderSide(string value, StyleProperty? width, StyleProperty? color) {
        // none or a bare 0 only zeroes this side's width. The shared style and this side's color
        // are left as they were.
        if (value.Equals("none", StringComparison.OrdinalIgnoreCase) || value == "0") {
            if (width is StyleProperty w) SetLength(w, Length.Zero);
            return true;
        }
        Length? lineWidth = null;
        UiColor? lineColor = null;
        bool current = false;
        // Tokens may come in any order and are tested as style, line width, currentcolor, length,
        // then color. A later token of the same kind overwrites an earlier one, and an
        // unrecognised token returns false.
        foreach (string tok in StyleParsing.SplitTopLevel(value, ' ')) {
            // The style goes straight into the one BorderStyle slot shared by all sides, before
            // later tokens are checked. It therefore stays written even if a later token is
            // rejected.
            if (ParseLineStyle(tok) is BorderStyle style) SetNumber(StyleProperty.BorderStyle, (byte)style);
            else if (ParseLineWidth(tok) is Length lw) lineWidth = lw;
            else if (IsCurrentColor(tok)) current = true;
            else if (Length.Parse(tok) is Length len) lineWidth = len;
            else if (UiColor.Parse(tok) is UiColor c) lineColor = c;
            else return false;
        }
        // Width and color are written only when found and when the caller passed a target for
        // them. An explicit color wins over currentcolor if both appear.
        if (lineWidth is Length widthValue && width is StyleProperty widthProp) SetLength(widthProp, widthValue);
        if (lineColor is UiColor colorValue && color is StyleProperty colorProp) SetColor(colorProp, colorValue);
        else if (current && color is StyleProperty currentProp) SetObject(currentProp, CurrentColor);
        return true;
    }

    /// <summary>A single custom grid line name (not <c>auto</c> or <c>span</c>).</summary>
    private static bool IsGridName(string s) {
        // Used to fill in a missing end line: a named line such as 'header' repeats itself, while
        // numbers and the auto and span forms do not.
        s = s.Trim();
        return s.Length > 0 && (char.IsLetter(s[0]) || s[0] is '-' or '_') && !s.Contains(' ')
            && !s.Equals("auto", StringComparison.OrdinalIgnoreCase) && !s.Equals("span", StringComparison.OrdinalIgnoreCase);
    }

    /// <summary>A catalogued longhand or a supported shorthand, after alias mapping.</summary>
    public static bool IsKnownProperty(string name) {
        // Lowercases and maps aliases itself, so callers may pass raw names. A shorthand counts
        // only if it is listed in s_shorthands.
        name = StyleSheetParser.GetPropertyFromAlias(name.Trim().ToLowerInvariant());
        return StylePropertyInfo.Find(name) != null || s_shorthands.Contains(name);
    }

    /// <summary>Lowers a shorthand into its longhands; false when the property isn't a shorthand
    /// or the value doesn't parse.</summary>
    private bool SetShorthand(string property, string value) {
        // Switches on the already lowercased, alias-mapped name. A false result can follow partial
        // writes in branches that write while parsing, such as background, the border sides,
        // flex-flow and place-*.
        switch (property) {
        case "margin": return SetBox(value, StyleProperty.MarginTop, StyleProperty.MarginRight, StyleProperty.MarginBottom, StyleProperty.MarginLeft);
        case "padding": return SetBox(value, StyleProperty.PaddingTop, StyleProperty.PaddingRight, StyleProperty.PaddingBottom, StyleProperty.PaddingLeft);
        case "inset": return SetBox(value, StyleProperty.Top, StyleProperty.Right, StyleProperty.Bottom, StyleProperty.Left);
        case "border-width": return SetBox(value, StyleProperty.BorderTopWidth, StyleProperty.BorderRightWidth, StyleProperty.BorderBottomWidth, StyleProperty.BorderLeftWidth);
        case "border-color": return SetColorBox(value);
        case "border-radius": {
            // For example, '10px 5px / 20px' keeps '10px 5px ', which SetBox spreads over the four
            // corners clockwise from the top-left.
            int slash = value.IndexOf('/');
            if (slash >= 0) value = value.Substring(0, slash); // elliptical radii: only the horizontal ones are kept
            return SetBox(value, StyleProperty.BorderTopLeftRadius, StyleProperty.BorderTopRightRadius, StyleProperty.BorderBottomRightRadius, StyleProperty.BorderBottomLeftRadius);
        }
        case "border": return SetBorderAll(value);
        case "border-left": return SetBorderSide(value, StyleProperty.BorderLeftWidth, StyleProperty.BorderLeftColor);
        case "border-top": return SetBorderSide(value, StyleProperty.BorderTopWidth, StyleProperty.BorderTopColor);
        case "border-right": return SetBorderSide(value, StyleProperty.BorderRightWidth, StyleProperty.BorderRightColor);
        case "border-bottom": return SetBorderSide(value, StyleProperty.BorderBottomWidth, StyleProperty.BorderBottomColor);
        case "gap": {
            // One length sets both gaps, and '8px 16px' sets the row gap to 8px and the column gap
            // to 16px. An unreadable second value falls back to the row gap instead of failing.
            var parts = StyleParsing.SplitTopLevel(value, ' ');
            if (parts.Count is < 1 or > 2 || Length.Parse(parts[0]) is not Length row) return false;
            Length column = parts.Count <= 1 ? row : Length.Parse(parts[1]) ?? row;
            SetLength(StyleProperty.RowGap, row);
            SetLength(StyleProperty.ColumnGap, column);
            return true;
        }
        case "flex": return SetFlex(value);
        case "flex-flow": {
            // Each token is tried as a flex-direction and then as a flex-wrap, so 'wrap column'
            // works in either order. A token that is neither fails, possibly after earlier tokens
            // were written.
            foreach (string part in StyleParsing.SplitTopLevel(value, ' '))
                if (!SetLonghand(StylePropertyInfo.Get(StyleProperty.FlexDirection), part)
                    && !SetLonghand(StylePropertyInfo.Get(StyleProperty.FlexWrap), part)) return false;
            return true;
        }
        case "overflow": {
            var parts = StyleParsing.SplitTopLevel(value, ' ');
            // With one keyword, parts[^1] is parts[0], so it covers both axes. 'hidden scroll'
            // sets x to hidden and y to scroll.
            if (parts.Count is < 1 or > 2
                || ParseEnum(StyleProperty.OverflowX, parts[0]) is not int x
                || ParseEnum(StyleProperty.OverflowY, parts[^1]) is not int y) return false;
            SetNumber(StyleProperty.OverflowX, x);
            SetNumber(StyleProperty.OverflowY, y);
            return true;
        }
        case "background": return SetBackground(value);
        case "background-size": return SetBackgroundSize(value, StyleProperty.BackgroundSizeX, StyleProperty.BackgroundSizeY);
        case "background-position": return SetBackgroundPosition(value, StyleProperty.BackgroundPositionX, StyleProperty.BackgroundPositionY);
        case "transform-origin": {
            var parts = StyleParsing.SplitTopLevel(value, ' ');
            if (parts.Count == 0) return false;
            // The first token is read as a horizontal keyword or a length, the second as a
            // vertical keyword or a length. With one token, y defaults to 50%, so 'left' gives 0%
            // 50%.
            Length? x = PositionKeyword(parts[0], true) ?? Length.Parse(parts[0]);
            Length? y = parts.Count <= 1 ? Length.Percent(50) : PositionKeyword(parts[1], false) ?? Length.Parse(parts[1]);
            if (x is not Length ox || y is not Length oy) return false;
            SetLength(StyleProperty.TransformOriginX, ox);
            SetLength(StyleProperty.TransformOriginY, oy);
            return true;
        }
        case "font": return SetFont(value);
        case "animation": return SetAnimation(value);
        case "transition": case "transition-property": case "transition-duration": case "transition-delay": case "transition-timing-function": {
            // The current transition list is passed to TransitionList.Parse as its base, and the
            // list it returns replaces the slot.
            TransitionList list = TransitionList.Parse(property, value, GetObject<TransitionList>(StyleProperty.Transition));
            if (list is null) return false;
            SetObject(StyleProperty.Transition, list);
            return true;
        }
        case "backdrop-filter-blur": {
            // The bare value is wrapped as 'blur(value)' and parsed as a backdrop filter, so '4px'
            // stores blur(4px).
            FilterList blur = FilterList.Parse("blur(" + value + ")", true);
            if (blur is null) return false;
            SetObject(StyleProperty.BackdropFilter, blur);
            return true;
        }
        case "grid-column": case "grid-row": {
            // Accepts one or two slash-separated fields; anything else returns false.
            if (!GridStyle.SplitSlash(value, 2, out string[] fields)) return false;
            bool column = property == "grid-column";
            StyleProperty start = column ? StyleProperty.GridColumnStart : StyleProperty.GridRowStart;
            StyleProperty end = column ? StyleProperty.GridColumnEnd : StyleProperty.GridRowEnd;
            // A missing end copies a named start line and otherwise becomes auto: 'header' gives
            // header/header and '2' gives 2/auto. Both fields are validated before either is
            // written.
            string endValue = fields.Length > 1 ? fields[1] : IsGridName(fields[0]) ? fields[0] : "auto";
            if (!GridStyle.IsValid(start, fields[0]) || !GridStyle.IsValid(end, endValue)) return false;
            SetObject(start, fields[0]);
            SetObject(end, endValue);
            return true;
        }
        case "grid-area": {
            // Up to four fields, in the order row-start / column-start / row-end / column-end.
            if (!GridStyle.SplitSlash(value, 4, out string[] fields)) return false;
            string rowStart = fields[0];
            // Missing fields copy a named start line or fall back to auto. 'a' sets all four to a,
            // while '1 / 2' gives rows 1 to auto and columns 2 to auto.
            string columnStart = fields.Length > 1 ? fields[1] : IsGridName(rowStart) ? rowStart : "auto";
            string rowEnd = fields.Length > 2 ? fields[2] : IsGridName(rowStart) ? rowStart : "auto";
            string columnEnd = fields.Length > 3 ? fields[3] : IsGridName(columnStart) ? columnStart : "auto";
            if (!GridStyle.IsValid(StyleProperty.GridRowStart, rowStart) || !GridStyle.IsValid(StyleProperty.GridColumnStart, columnStart)
                || !GridStyle.IsValid(StyleProperty.GridRowEnd, rowEnd) || !GridStyle.IsValid(StyleProperty.GridColumnEnd, columnEnd)) return false;
            SetObject(StyleProperty.GridRowStart, rowStart);
            SetObject(StyleProperty.GridColumnStart, columnStart);
            SetObject(StyleProperty.GridRowEnd, rowEnd);
            SetObject(StyleProperty.GridColumnEnd, columnEnd);
            return true;
        }
        case "grid-template": case "grid": {
            // none stores the literal text 'none' in both template slots.
            if (value.Trim().Equals("none", StringComparison.OrdinalIgnoreCase)) {
                SetObject(StyleProperty.GridTemplateRows, "none");
                SetObject(StyleProperty.GridTemplateColumns, "none");
                return true;
            }
            // Otherwise exactly two fields are needed, rows then columns, and both are validated
            // before anything is written.
            if (!GridStyle.SplitSlash(value, 2, out string[] tracks) || tracks.Length != 2
                || !GridStyle.IsValid(StyleProperty.GridTemplateRows, tracks[0])
                || !GridStyle.IsValid(StyleProperty.GridTemplateColumns, tracks[1])) return false;
            SetObject(StyleProperty.GridTemplateRows, tracks[0]);
            SetObject(StyleProperty.GridTemplateColumns, tracks[1]);
            return true;
        }
        case "place-content": case "place-items": case "place-self": {
            // Takes one or two values: the first goes to the align-* longhand and the last to the
            // justify-* one, so a single value sets both.
            var parts = StyleParsing.SplitTopLevel(value, ' ');
            if (parts.Count is < 1 or > 2) return false;
            var (align, justify) = property switch {
                "place-items" => (StyleProperty.AlignItems, StyleProperty.JustifyItems),
                "place-self" => (StyleProperty.AlignSelf, StyleProperty.JustifySelf),
                _ => (StyleProperty.AlignContent, StyleProperty.JustifyContent),
            };
            // Align is written before justify is parsed, so a bad second value returns false after
            // align has already been set.
            return SetLonghand(StylePropertyInfo.Get(align), parts[0]) && SetLonghand(StylePropertyInfo.Get(justify), parts[^1]);
        }
        case "scrollbar-color": {
            // auto stores the AutoColor sentinel in both slots, leaving the colors to the
            // platform.
            if (value.Trim().Equals("auto", StringComparison.OrdinalIgnoreCase)) {
                SetObject(StyleProperty.ScrollbarThumbColor, AutoColor);
                SetObject(StyleProperty.ScrollbarTrackColor, AutoColor);
                return true;
            }
            var parts = StyleParsing.SplitTopLevel(value, ' ');
            // Otherwise exactly two parseable colors are needed, thumb then track; currentcolor is
            // not accepted here.
            if (parts.Count != 2 || UiColor.Parse(parts[0]) is not UiColor thumb || UiColor.Parse(parts[1]) is not UiColor track) return false;
            SetColor(StyleProperty.ScrollbarThumbColor, thumb);
            SetColor(StyleProperty.ScrollbarTrackColor, track);
            return true;
        }
        case "mask": return SetMask(value);
        case "mask-size": return SetBackgroundSize(value, StyleProperty.MaskSizeX, StyleProperty.MaskSizeY);
        case "mask-position": return SetBackgroundPosition(value, StyleProperty.MaskPositionX, StyleProperty.MaskPositionY);
        case "border-style": case "border-bottom-style": case "border-top-style": case "border-left-style": case "border-right-style": {
            // border-style takes one to four valid styles, and the per-side forms take exactly
            // one.
            var parts = StyleParsing.SplitTopLevel(value, ' ');
            if (parts.Count is < 1 or > 4
                || (property == "border-style" ? parts : parts.Slice(0, 1)).Any(x => ParseLineStyle(x) is null)
                || property != "border-style" && parts.Count != 1) return false;
            // Only the first style is stored, because all sides share one slot. So 'solid dashed'
            // stores solid, and border-top-style: dotted changes every side.
            SetNumber(StyleProperty.BorderStyle, (byte)ParseLineStyle(parts[0]).Value); // one style for every side
            return true;
        }
        case "outline": {
            // outline: none stores the number 1 as the outline style and leaves the width and
            // color untouched.
            if (value.Trim().Equals("none", StringComparison.OrdinalIgnoreCase)) {
                SetNumber(StyleProperty.OutlineStyle, 1f);
                return true;
            }
            Length? width = null;
            UiColor? color = null;
            BorderStyle? style = null;
            // Style, width and color are each taken from the first matching token. auto and
            // currentcolor are accepted and ignored. A second style, width or color that matches
            // nothing else fails.
            foreach (string tok in StyleParsing.SplitTopLevel(value, ' ')) {
                if (style is null && ParseLineStyle(tok) is BorderStyle s) { style = s; continue; }
                if (width is null && ParseLineWidth(tok) is Length w) { width = w; continue; }
                if (color is null && UiColor.Parse(tok) is UiColor c) { color = c; continue; }
                if (!tok.Equals("auto", StringComparison.OrdinalIgnoreCase) && !IsCurrentColor(tok)) return false;
            }
            // Parts not mentioned are reset: width to 3px (the medium width), color to unset and
            // style to BorderStyle.None. So 'outline: 2px' also clears any declared outline color.
            SetLength(StyleProperty.OutlineWidth, width ?? Length.Px(3));
            if (color is UiColor outlineColor) SetColor(StyleProperty.OutlineColor, outlineColor);
            else Unset(StyleProperty.OutlineColor);
            SetNumber(StyleProperty.OutlineStyle, (byte)(style ?? BorderStyle.None));
            return true;
        }
        case "text-decoration": {
            // none clears only the line bits; style, color and thickness keep their values.
            if (value.Trim().Equals("none", StringComparison.OrdinalIgnoreCase)) {
                SetNumber(StyleProperty.TextDecorationLine, 0f);
                return true;
            }
            int lines = 0;
            TextDecorationStyle? style = null;
            UiColor? color = null;
            Length? thickness = null;
            foreach (string tok in StyleParsing.SplitTopLevel(value, ' ')) {
                // Line keywords accumulate bits, and a repeated one fails this test and falls
                // through to the other parsers. Style, thickness and color are each taken from
                // their first matching token.
                if (ParseDecorationLine(tok) is float line && ((int)line & lines) == 0) { lines |= (int)line; continue; }
                if (style is null && ParseEnum(StyleProperty.TextDecorationStyle, tok) is int ds) { style = (TextDecorationStyle)ds; continue; }
                if (thickness is null && ParseDecorationThickness(tok) is Length t) { thickness = t; continue; }
                if (color is null && UiColor.Parse(tok) is UiColor c) { color = c; continue; }
                if (!IsCurrentColor(tok)) return false;
            }
            // Parts not mentioned are reset: style to the default TextDecorationStyle, color to
            // unset and thickness to auto. 'underline red' stores line bits 1 and a red color.
            SetNumber(StyleProperty.TextDecorationLine, lines);
            SetNumber(StyleProperty.TextDecorationStyle, (byte)style.GetValueOrDefault());
            if (color is UiColor decorationColor) SetColor(StyleProperty.TextDecorationColor, decorationColor);
            else Unset(StyleProperty.TextDecorationColor);
            SetLength(StyleProperty.TextDecorationThickness, thickness ?? Length.Auto);
            return true;
        }
        case "text-stroke": case "-webkit-text-stroke": {
            Length? width = null;
            UiColor? color = null;
            // Width and color may come in either order, each taken from its first match;
            // currentcolor is accepted and ignored.
            foreach (string tok in StyleParsing.SplitTopLevel(value, ' ')) {
                if (width is null && ParseLineWidth(tok) is Length w) { width = w; continue; }
                if (color is null && UiColor.Parse(tok) is UiColor c) { color = c; continue; }
                if (!IsCurrentColor(tok)) return false;
            }
            // A missing width stores zero, and a missing color unsets the stroke color.
            SetLength(StyleProperty.TextStrokeWidth, width ?? Length.Zero);
            if (color is UiColor strokeColor) SetColor(StyleProperty.TextStrokeColor, strokeColor);
            else Unset(StyleProperty.TextStrokeColor);
            return true;
        }
        case "object-position": return SetBackgroundPosition(value, StyleProperty.ObjectPositionX, StyleProperty.ObjectPositionY);
        case "overscroll-behavior": {
            // Same one-or-two form as overflow, so a single keyword sets both axes.
            var parts = StyleParsing.SplitTopLevel(value, ' ');
            if (parts.Count is < 1 or > 2
                || ParseEnum(StyleProperty.OverscrollBehaviorX, parts[0]) is not int x
                || ParseEnum(StyleProperty.OverscrollBehaviorY, parts[^1]) is not int y) return false;
            SetNumber(StyleProperty.OverscrollBehaviorX, x);
            SetNumber(StyleProperty.OverscrollBehaviorY, y);
            return true;
        }
        case "border-image": {
            object source = null;
            var repeats = new List<string>();
            var rest = new List<string>();
            // top-level slashes get spaces around them so they split as their own tokens
            var spaced = new StringBuilder(value.Length + 8);
            int depth = 0;
            foreach (char ch in value) {
                depth += ch switch { ')' => -1, '(' => 1, _ => 0 };
                spaced.Append(ch == '/' && depth == 0 ? " / " : ch.ToString());
            }
            // Repeat keywords and the source are picked out wherever they appear. The source test
            // uses the lowercased token, but the original is parsed so the path keeps its case.
            // Every other token is kept in order for slice, width and outset.
            foreach (string raw in StyleParsing.SplitTopLevel(spaced.ToString(), ' ')) {
                string tok = raw.Trim();
                if (tok.Length == 0) continue;
                string k = tok.ToLowerInvariant();
                if (k is "stretch" or "repeat" or "round" or "space") repeats.Add(k);
                else if (k == "none" || k.StartsWith("url(", StringComparison.Ordinal))
                    source = k == "none" ? NoImage : ParseBackgroundImage(tok) as ImageSource;
                else rest.Add(tok);
            }
            // The remaining tokens are re-joined and split at '/' into slice / width / outset.
            // More than three fields, or more than two repeat keywords, rejects the value.
            string[] fields = string.Join(' ', rest).Split('/');
            if (fields.Length > 3 || repeats.Count > 2) return false;
            BorderImageSlice slice = fields[0].Trim().Length > 0 ? BorderImageSlice.Parse(fields[0]) : BorderImageSlice.Default;
            BorderImageEdges widths = fields.Length > 1 ? BorderImageEdges.Parse(fields[1], true, true) : BorderImageEdges.One;
            BorderImageEdges outsets = fields.Length > 2 ? BorderImageEdges.Parse(fields[2], false, false) : BorderImageEdges.Zero;
            // With no repeat keyword the packed value is 0, stretch on both axes; 'round' alone
            // packs to 2 + 4*2 = 10.
            float? repeat = repeats.Count > 0 ? ParseNumber(StyleProperty.BorderImageRepeat, string.Join(' ', repeats)) : 0f;
            if (slice is null || widths is null || outsets is null || repeat is null) return false;
            // Nothing is written until every part has parsed, and then all five slots are written
            // with defaults included: a missing source becomes NoImage, and slice, width and
            // outset fall back to Default, One and Zero.
            SetObject(StyleProperty.BorderImageSource, source ?? NoImage);
            SetObject(StyleProperty.BorderImageSlice, slice);
            SetObject(StyleProperty.BorderImageWidth, widths);
            SetObject(StyleProperty.BorderImageOutset, outsets);
            SetNumber(StyleProperty.BorderImageRepeat, repeat.Value);
            return true;
        }
        case "overflow-wrap": case "word-wrap":
            // normal is accepted without storing anything. break-word and anywhere store WordBreak
            // 2, the same number that word-break: break-word stores.
            switch (value.Trim().ToLowerInvariant()) {
            case "normal": return true;
            case "break-word": case "anywhere": SetNumber(StyleProperty.WordBreak, 2f); return true;
            default: return false;
            }
        case "margin-block": case "inset-inline": case "margin-inline": case "padding-block": case "inset-block": case "padding-inline": {
            // One length sets both sides and two set start then end. inline maps to left and right
            // and block to top and bottom, fixed.
            var parts = StyleParsing.SplitTopLevel(value, ' ');
            if (parts.Count is < 1 or > 2
                || Length.Parse(parts[0]) is not Length startValue
                || Length.Parse(parts[^1]) is not Length endValue) return false;
            var (start, end) = property switch {
                "margin-inline" => (StyleProperty.MarginLeft, StyleProperty.MarginRight),
                "margin-block" => (StyleProperty.MarginTop, StyleProperty.MarginBottom),
                "padding-inline" => (StyleProperty.PaddingLeft, StyleProperty.PaddingRight),
                "padding-block" => (StyleProperty.PaddingTop, StyleProperty.PaddingBottom),
                "inset-inline" => (StyleProperty.Left, StyleProperty.Right),
                _ => (StyleProperty.Top, StyleProperty.Bottom),
            };
            SetLength(start, startValue);
            SetLength(end, endValue);
            return true;
        }
        case "font-smooth": case "text-decoration-skip": case "text-decoration-skip-ink": case "-webkit-font-smoothing":
            // LonghandsOf therefore finds no longhands for these names.
            return true; // accepted, nothing stored
        default: return false;
        }
    }

    /// <summary><c>text-decoration-thickness</c>: <c>auto</c>/<c>from-font</c>, a non-negative length or a math function.</summary>
    private static Length? ParseDecorationThickness(string token) {
        // Unlike ParseLineWidth, a leading '-' is not let through, so '-1px' is rejected unless it
        // is a math function. auto and from-font both become Length.Auto.
        string v = token.Trim().ToLowerInvariant();
        if (v is "auto" or "from-font") return Length.Auto;
        if (v.Length > 0 && (char.IsDigit(v[0]) || v[0] is '+' or '.') || CalcExpression.IsMath(v.AsSpan())) return Length.Parse(v);
        return null;
    }

    /// <summary>A line width: <c>thin</c>/<c>medium</c>/<c>thick</c>, a length or a math function.</summary>
    private static Length? ParseLineWidth(string token) {
        // The keywords map thin, medium and thick to 1px, 3px and 5px.
        string v = token.Trim().ToLowerInvariant();
        switch (v) {
        case "thin": return Length.Px(1);
        case "medium": return Length.Px(3);
        case "thick": return Length.Px(5);
        }
        // Only tokens that start like a number, or are math functions, reach Length.Parse. This
        // keeps plain words such as color names out of the width slot in the outline and
        // text-stroke scanners.
        if (v.Length > 0 && (char.IsDigit(v[0]) || v[0] is '+' or '-' or '.') || CalcExpression.IsMath(v.AsSpan())) return Length.Parse(v);
        return null;
    }

    private bool SetBorderAll(string value) {
        // Applies the same value to each side in turn. Every side parses the same tokens, so a
        // rejected value fails on the first side, though the shared style may already be written.
        foreach (var (width, color) in new[] {
            (StyleProperty.BorderLeftWidth, StyleProperty.BorderLeftColor),
            (StyleProperty.BorderTopWidth, StyleProperty.BorderTopColor),
            (StyleProperty.BorderRightWidth, StyleProperty.BorderRightColor),
            (StyleProperty.BorderBottomWidth, StyleProperty.BorderBottomColor),
        })
            if (!SetBorderSide(value, width, color)) return false;
        return true;
    }

    private bool SetFlex(string value) {
        // Keywords are handled first: none is 0 0 auto, auto is 1 1 auto and initial is 0 1 auto.
        string v = value.Trim().ToLowerInvariant();
        switch (v) {
        case "none": SetNumber(StyleProperty.FlexGrow, 0); SetNumber(StyleProperty.FlexShrink, 0); SetLength(StyleProperty.FlexBasis, Length.Auto); return true;
        case "auto": SetNumber(StyleProperty.FlexGrow, 1); SetNumber(StyleProperty.FlexShrink, 1); SetLength(StyleProperty.FlexBasis, Length.Auto); return true;
        case "initial": SetNumber(StyleProperty.FlexGrow, 0); SetNumber(StyleProperty.FlexShrink, 1); SetLength(StyleProperty.FlexBasis, Length.Auto); return true;
        }
        var parts = StyleParsing.SplitTopLevel(v, ' ');
        // Defaults once a value is given are grow 1, shrink 1 and basis 0%. So 'flex: 2' means 2 1
        // 0% and 'flex: 100px' means 1 1 100px.
        float grow = 1, shrink = 1;
        Length basis = Length.Percent(0);
        int n = 0;
        foreach (string p in parts) {
            // Numbers fill grow and then shrink, and a third number fails. A bare 0 therefore
            // counts as a number, not a basis, and a later length replaces an earlier one as the
            // basis.
            if (float.TryParse(p, NumberStyles.Float, CultureInfo.InvariantCulture, out float f)) {
                if (n == 0) grow = f; else if (n == 1) shrink = f; else return false;
                n++;
            } else {
                if (Length.Parse(p) is not Length l) return false;
                basis = l;
            }
        }
        // All three longhands are written together, only after the whole value has parsed.
        SetNumber(StyleProperty.FlexGrow, grow); SetNumber(StyleProperty.FlexShrink, shrink); SetLength(StyleProperty.FlexBasis, basis);
        return true;
    }
    /// <summary>
    /// center fits either axis; left and right fit only the horizontal axis and top and bottom only
    /// the vertical one, and any other case gives null.
    /// </summary>
    private static Length? PositionKeyword(string token, bool horizontal) {
        switch (token.ToLowerInvariant()) {
        case "left": if (horizontal) return Length.Percent(0); break;
        case "right": if (horizontal) return Length.Percent(100); break;
        case "top": if (!horizontal) return Length.Percent(0); break;
        case "bottom": if (!horizontal) return Length.Percent(100); break;
        case "center": return Length.Percent(50);
        }
        return null;
    }

    /// <summary>‘background-position’ (‘mask-position’, ‘object-position’ too): the
    /// keyword/length grammar (<see cref="ParsePosition"/>) fanned out over the longhand pair
    /// passed in.</summary>
    private bool SetBackgroundPosition(string value, StyleProperty px = StyleProperty.BackgroundPositionX, StyleProperty py = StyleProperty.BackgroundPositionY) {
        // Lowercases the whole value before splitting, and writes both axes only if ParsePosition
        // accepted it.
        var pos = StyleParsing.SplitTopLevel(value.ToLowerInvariant(), ' ');
        if (ParsePosition(pos) is not var (fx, fy)) return false;
        SetLength(px, fx);
        SetLength(py, fy);
        return true;
    }

    /// <summary>
    /// The shared keyword/length position grammar,
    /// every form is normalized to two fractions of the box and an offset from that fraction (0% = start, 100% = end), a bare length being an offset from the start:<br/>
    /// <c>left top</c> / <c>right bottom</c> <c>center</c> / a single keyword or length (the other axis is 50%);<br/>
    /// the four-value form <c>right 20px bottom 10px</c> (keyword + offset per axis, in any order).
    /// <see langword="null"/> for an unrecognized keyword or missing/duplicate/inconsistent axes.
    /// </summary>
    internal static (Length X, Length Y)? ParsePosition(List<string> parts) {
        static bool IsX(string e) => e is "left" or "right";
        static bool IsY(string by) => by is "top" or "bottom";
        static bool IsKeyword(string cb) => cb is "left" or "right" or "top" or "bottom" or "center";
        // Turns an axis keyword plus an optional offset into a length. left and top give 0% or the
        // offset itself; right and bottom give 100%, 100% minus a percent offset, or calc(100% -
        // offset); center gives 50%.
        static Length Edge(string kw, Length? offset) {
            Length o = offset ?? Length.Zero;
            // For example, 'right 20%' gives 80%. 'right 20px' builds the text calc(100% - 20px)
            // and parses it back as a Length, falling back to 100% if that parse fails.
            return (kw is "left" or "top") ? (offset.HasValue ? o : Length.Percent(0))
                : (kw is "right" or "bottom")
				 ? offset.HasValue ? (o.Unit == LengthUnit.Percentage ? Length.Percent(100 - o.Value) : Length.Parse($"calc(100% - {o})") ?? Length.Percent(100)) : Length.Percent(100)
				 : Length.Percent(50);
        }
        switch (parts.Count) {
        // A lone vertical keyword must be caught before the general keyword case, or 'top' would
        // land on the x axis. 'top' gives 50% 0%, 'right' gives 100% 50% and '10px' gives 10px
        // 50%.
        case 1 when IsY(parts[0]): return (Length.Percent(50), Edge(parts[0], null));
        case 1 when IsKeyword(parts[0]): return (Edge(parts[0], null), Length.Percent(50));
        case 1 when Length.Parse(parts[0]) is Length o: return (o, Length.Percent(50));
        case 1: return null;
        case 2 when IsKeyword(parts[0]) && IsKeyword(parts[1]): {
            string first = parts[0], second = parts[1];
            // The two keywords may come in either order, and the pair is swapped when the first is
            // vertical or the second horizontal. So 'top left' reads as left top, and 'center top'
            // is left as it is.
            if (IsY(first) || IsX(second)) (first, second) = (second, first);
            // If, after the swap, the first is still vertical or the second horizontal, both named
            // the same axis, as in 'left right', and the value is rejected.
            return IsY(first) || IsX(second) ? null : (Edge(first, null), Edge(second, null));
        }
        case 2: {  // one keyword axis + one offset axis, in either order
            string first = parts[0], second = parts[1];
            // Here a keyword is allowed only on its own axis: 'left 10px' gives 0% 10px and '10px
            // top' gives 10px 0%, but 'top 10px' is rejected.
            Length? x = IsKeyword(first) ? IsY(first) ? null : (Length?)Edge(first, null) : Length.Parse(first);
            Length? y = IsKeyword(second) ? IsX(second) ? null : (Length?)Edge(second, null) : Length.Parse(second);
            return x is Length ox && y is Length oy ? (ox, oy) : null;
        }
        case 3:
        // Three or four tokens must be keyword-led pairs: each keyword may be followed by one
        // offset, and center may not take one.
        case 4: {  // keyword [offset] pairs per axis
            var axes = new List<(string kw, Length? offset)>();
            for (int idx = 0; idx < parts.Count; idx++) {
                if (!IsKeyword(parts[idx])) return null;
                Length? offset = null;
                if (idx + 1 < parts.Count && !IsKeyword(parts[idx + 1])) {
                    if (Length.Parse(parts[idx + 1]) is not Length o || parts[idx] == "center") return null;
                    offset = o;
                    idx++;
                }
                // Once idx has moved past an offset, idx - 1 points back at its keyword.
                axes.Add((parts[idx - (offset != null ? 1 : 0)], offset));
            }
            // Exactly two axes are required. 'left 10px top 5px' gives (left, 10px) and (top,
            // 5px), which then go through the same swap and axis test as the two-keyword case.
            if (axes.Count != 2) return null;
            var (kw1, off1) = axes[0];
            var (kw2, off2) = axes[1];
            if (IsY(kw1) || IsX(kw2)) (kw1, off1, kw2, off2) = (kw2, off2, kw1, off1);
            return IsY(kw1) || IsX(kw2) ? null : (Edge(kw1, off1), Edge(kw2, off2));
        }
        default: return null;
        }
    }

    /// <summary>‘cover’/‘contain’ are sentinel lengths
    /// (unreachable from a length parse); anything else is one or two lengths.</summary>
    private bool SetBackgroundSize(string value, StyleProperty sx = StyleProperty.BackgroundSizeX, StyleProperty sy = StyleProperty.BackgroundSizeY) {
        // cover and contain set both axes to the matching sentinel length.
        string v = value.Trim().ToLowerInvariant();
        if (v == "cover") { SetLength(sx, BackgroundSizeCover); SetLength(sy, BackgroundSizeCover); return true; }
        if (v == "contain") { SetLength(sx, BackgroundSizeContain); SetLength(sy, BackgroundSizeContain); return true; }
        var p = StyleParsing.SplitTopLevel(v, ' ');
        Length x, y;
        if (p.Count is >= 1 and <= 2 && Length.Parse(p[0]) is Length lx) x = lx; else return false;
        // A single length leaves the y size auto, and an unreadable second value also becomes auto
        // rather than failing.
        if (p.Count <= 1) y = Length.Auto; else y = Length.Parse(p[1]) is Length ly ? ly : Length.Auto;
        SetLength(sx, x); SetLength(sy, y);
        return true;
    }

    /// <summary>The ‘mask’ shorthand: an image plus optional repeat, mode and position, and a size
    /// after ‘/’.</summary>
    private bool SetMask(string value) {
        // none stores only the NoImage sentinel; the other mask fields keep their values.
        if (value.Trim().Equals("none", StringComparison.OrdinalIgnoreCase)) { SetObject(StyleProperty.MaskImage, NoImage); return true; }
        object image = null;
        int repeat = 0, mode = 0;
        var pos = new List<string>();
        var size = new List<string>();
        bool afterSlash = false;
        // '/' is kept as its own token, and it switches later position-like tokens into the size
        // list.
        foreach (string tok in StyleParsing.SplitTopLevelKeeping(value, '/')) {
            string k = tok.ToLowerInvariant();
            if (tok == "/") { afterSlash = true; continue; }
            // A url() or gradient token becomes the image, with the last one kept. The NoImage
            // that 'none' yields is skipped here, so that token falls through to the other tests.
            if (ParseBackgroundImage(tok) is { } img && !ReferenceEquals(img, NoImage)) { image = img; continue; }
            if (ParseEnum(StyleProperty.MaskRepeat, k) is int r) { repeat = r; continue; }
            if (ParseEnum(StyleProperty.MaskMode, k) is int m) { mode = m; continue; }
            // cover and contain go to the size list whether or not a slash came before them.
            if (k is "cover" or "contain") { size.Add(k); continue; }
            if (k is "border-box" or "padding-box" or "content-box" or "no-clip" or "add") continue; // box clip/origin: no stored fields
            if (PositionKeyword(k, true) is not null || PositionKeyword(k, false) is not null || Length.Parse(tok) is not null) {
                (afterSlash ? size : pos).Add(tok); continue;
            }
            return false;
        }
        // A mask with no image is rejected before anything is written.
        if (image is null) return false;
        SetObject(StyleProperty.MaskImage, image);
        SetNumber(StyleProperty.MaskRepeat, repeat);
        SetNumber(StyleProperty.MaskMode, mode);
        // Repeat and mode default to 0, and position and size to '0% 0%' and auto, so anything not
        // given is reset. The image, repeat and mode are already written if the position or size
        // then fails.
        return SetBackgroundPosition(pos.Count > 0 ? string.Join(' ', pos) : "0% 0%", StyleProperty.MaskPositionX, StyleProperty.MaskPositionY)
            && SetBackgroundSize(size.Count > 0 ? string.Join(' ', size) : "auto", StyleProperty.MaskSizeX, StyleProperty.MaskSizeY);
    }

    private bool SetBackground(string value) {
        // none sets a transparent color and the NoImage sentinel; repeat, position and size are
        // left untouched.
        if (value.Trim().Equals("none", StringComparison.OrdinalIgnoreCase)) {
            SetColor(StyleProperty.BackgroundColor, UiColor.Transparent);
            SetObject(StyleProperty.BackgroundImage, NoImage);
            return true;
        }
        // Unlike mask, each recognised component is written as soon as its token is seen, and
        // components not mentioned keep their values. An unrecognised token returns false after
        // any earlier writes.
        var toks = StyleParsing.SplitTopLevelKeeping(value, '/');
        var pos = new List<string>();
        var size = new List<string>();
        bool afterSlash = false;
        foreach (string tok in toks) {
            if (tok == "/") { afterSlash = true; continue; }
            // Tokens are tested as image, repeat, color, size keyword, then position or length. A
            // later token of the same kind overwrites the earlier one.
            if (ParseBackgroundImage(tok) is { } img && !ReferenceEquals(img, NoImage)) { SetObject(StyleProperty.BackgroundImage, img); continue; }
            if (ParseEnum(StyleProperty.BackgroundRepeat, tok) is int r) { SetNumber(StyleProperty.BackgroundRepeat, r); continue; }
            if (UiColor.Parse(tok) is UiColor c) { SetColor(StyleProperty.BackgroundColor, c); continue; }
            if (tok is "cover" or "contain") { size.Add(tok); continue; }
            if (PositionKeyword(tok, true) is not null || PositionKeyword(tok, false) is not null || Length.Parse(tok) is not null) {
                (afterSlash ? size : pos).Add(tok); continue;
            }
            return false;
        }
        // Position and size are set only when tokens for them were found, using the same grammars
        // as the standalone longhands.
        if (pos.Count > 0 && !SetBackgroundPosition(string.Join(' ', pos))) return false;
        if (size.Count > 0 && !SetBackgroundSize(string.Join(' ', size))) return false;
        return true;
    }

    private bool SetFont(string value) {
        // Splitting happens on top-level spaces only, so '12px/1.5' stays one token and is
        // separated at its slash further down.
        var parts = StyleParsing.SplitTopLevel(value, ' ');
        // Scan the leading tokens: optional style/weight, then the required <font-size>[/line-height], then the font-family list. Stops at the first token that parses as a size.
        for (int idx = 0; idx < parts.Count; idx++) {
            string tok = parts[idx];
            // italic and oblique both store FontStyle.Italic. A 'normal' token is picked up by the
            // next test instead, as weight 400.
            if (tok == "italic" || tok == "oblique") { SetEnum(StyleProperty.FontStyle, FontStyle.Italic); continue; }
            // Weight candidates are three-character hundreds such as '700', or words. A word that
            // ParseNumber cannot map falls through and is then tried as the size.
            if ((tok.Length == 3 && char.IsDigit(tok[0]) && tok.EndsWith("00", StringComparison.Ordinal) || char.IsLetter(tok[0]))  // a weight is a hundreds number or a keyword
                && ParseNumber(StyleProperty.FontWeight, tok) is float w) { SetNumber(StyleProperty.FontWeight, w); continue; }
            string size = tok;
            int slash = tok.IndexOf('/');
            // '12px/1.5' sets a 12px font size and a 1.5 line-height multiplier. An unreadable
            // line-height is skipped, and the size still applies.
            if (slash > 0) {  // <font-size>/<line-height> fused: set the size, then the line-height through the ONE shared grammar
                size = tok[..slash];
                if (ParseLineHeight(tok[(slash + 1)..]) is Length lh) SetLength(StyleProperty.LineHeight, lh);
            }
            if (Length.Parse(size) is not Length f) return false;
            SetLength(StyleProperty.FontSize, f);
            // Only the first family is kept: the tokens after the size are re-joined, cut at the
            // first comma and unquoted, so 'Open Sans', Arial stores Open Sans. With no tokens
            // after the size, the family slot is left as it was.
            if (idx + 1 < parts.Count)
                SetObject(StyleProperty.FontFamily, StyleParsing.Unquote(string.Join(' ', parts.Skip(idx + 1))
                    .Split(',')[0]));
            return true;
        }
        // Reached when no token parsed as a size, an empty value included. Any style and weight
        // already found stay written, and the result is still true.
        return true;
    }

    /// <summary>The ‘animation’ shorthand: a comma-separated list, one animation per entry,
    /// the first time being the duration and a second the delay, the rest in any order with unknown words
    /// taken as the animation name; stores the eight animation list longhands.</summary>
    private bool SetAnimation(string value) {
        // Commas split the value into entries, and each entry fills one index of eight parallel
        // arrays. Every longhand list therefore has the same length, and index i describes the
        // same animation in each.
        var list = StyleParsing.SplitTopLevel(value.Trim(), ',');
        if (list.Count == 0) return false; // No animation list was declared.
        int n = list.Count;
        var names = new string[n]; var times = new string[n];
        var durs = new float[n]; var ds = new float[n]; var its = new float[n];
        var directions = new float[n]; var fills = new float[n]; var plays = new float[n];
        for (int entry = 0; entry < n; entry++) {               // per-entry defaults: none, ease, 0s, 0s, 1 iteration, normal, none, running
            names[entry] = "none"; times[entry] = "ease"; its[entry] = 1;
            bool hasTime = false;
            foreach (string p in StyleParsing.SplitTopLevel(list[entry], ' ')) {  // position decides duration vs delay
                // The first time in an entry becomes the duration, and any later one overwrites
                // the delay. 'spin 2s 1s' gives duration 2 and delay 1, in the seconds that
                // ParseTime returns.
                if (ParseTime(p) is float t) { (hasTime ? ds : durs)[entry] = t; hasTime = true; continue; }
                // Keyword tests use the lowercased word, but the easing is stored from the
                // original token. An unmatched word becomes the name, unquoted, with the last such
                // word kept.
                string word = p.ToLowerInvariant();
                // A bare number or infinite is the iteration count, because ParseTime refuses bare
                // numbers. 'none' is kept out of the direction and fill-mode tests below.
                if (word == "infinite" || float.TryParse(word, NumberStyles.Float, CultureInfo.InvariantCulture, out _)) { its[entry] = ParseNumber(StyleProperty.AnimationIterationCount, word) ?? 1; }
                else if (word != "none" && ParseEnum(StyleProperty.AnimationDirection, word) is int d) { directions[entry] = d; }
                else if (word != "none" && ParseEnum(StyleProperty.AnimationFillMode, word) is int f) { fills[entry] = f; }
                else if (word is "running" or "paused") { plays[entry] = word == "paused" ? 1 : 0; }
                else if (Easing.IsKnown(word)) { times[entry] = p; }
                else { names[entry] = StyleParsing.Unquote(p); }
            }
        }
        // All eight lists are replaced together, so any animation longhand the shorthand did not
        // mention is reset to the per-entry defaults. The method returns true for any non-empty
        // list.
        SetObject(StyleProperty.AnimationName, StyleList.Of(names));
        SetObject(StyleProperty.AnimationDuration, StyleList.Of(durs));
        SetObject(StyleProperty.AnimationDelay, StyleList.Of(ds));
        SetObject(StyleProperty.AnimationIterationCount, StyleList.Of(its));
        SetObject(StyleProperty.AnimationDirection, StyleList.Of(directions));
        SetObject(StyleProperty.AnimationFillMode, StyleList.Of(fills));
        SetObject(StyleProperty.AnimationTimingFunction, StyleList.Of(times));
        SetObject(StyleProperty.AnimationPlayState, StyleList.Of(plays));
        return true;
    }

    /// <summary>Debug dump of the set declarations.</summary>
    public override string ToString() {
        // Walks the slots in StyleProperty order and appends 'name: value; ' for each set one.
        var sb = new StringBuilder();
        for (int i = 0; i < _values.Length; i++) {
            if (!_values[i].IsSet) continue;
            StylePropertyInfo info = StylePropertyInfo.Get((StyleProperty)i);
            sb.Append(info.Name).Append(": ");
            StyleValue v = _values[i];
			// The printed field is chosen by the property's catalogued kind. Numbers use the
			// invariant culture, and a null object prints as 'null'.
			sb.Append(info.Kind switch {
                StyleValueKind.Length => v.Length.ToString(),
                StyleValueKind.Color => v.Color.ToString(),
				StyleValueKind.Number or StyleValueKind.Enum => v.Number.ToString(CultureInfo.InvariantCulture),
                _ => v.Object?.ToString() ?? "null",
            });
            sb.Append("; ");
        }
        return sb.ToString();
    }
}
