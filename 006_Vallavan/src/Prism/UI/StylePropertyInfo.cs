/*
 * Builds a process-wide registry of stylesheet properties once, when the type is initialized. Each
 * entry records a property's CSS name, its accepted value kind, whether it inherits from parent to
 * child, whether a change can affect layout, and, for enum values, the enum type. BuildTable fills
 * an array indexed by each key's byte value and throws if any slot is left empty. BuildNameMap
 * then indexes those same instances by name, ignoring case. Get reads the array and Find reads the
 * dictionary, and neither rebuilds anything after initialization.
 */
using System;
using System.Collections.Generic;

namespace Prism.UI;

/// <summary>Process-local metadata for one supported stylesheet property.</summary>
public sealed class StylePropertyInfo
{
    /// <summary>Initializes metadata for one supported stylesheet property.</summary>
    /// <param name="property">Property key represented by this metadata.</param>
    /// <param name="name">CSS property name.</param>
    /// <param name="kind">Accepted value kind.</param>
    /// <param name="inherited">Whether the property participates in parent-to-child runtime inheritance.</param>
    /// <param name="affectsLayout">Whether changing the property can affect layout output.</param>
    /// <param name="enumType">Enum type required by enum-valued properties.</param>
    internal StylePropertyInfo(StyleProperty property, string name, StyleValueKind kind, bool inherited,
        bool affectsLayout, Type? enumType = null)
    {
        // Arguments are stored as given, with no checks. In BuildTable, enumType is passed only by
        // the enum registrations, so every other entry keeps null here.
        Property = property;
        Name = name;
        Kind = kind;
        Inherited = inherited;
        AffectsLayout = affectsLayout;
        EnumType = enumType;
    }

    /// <summary>Gets the property key represented by this metadata.</summary>
    public StyleProperty Property { get; }

    /// <summary>Gets the CSS property name.</summary>
    public string Name { get; }

    /// <summary>Gets the accepted value kind.</summary>
    public StyleValueKind Kind { get; }

    /// <summary>Gets a value indicating whether the property participates in parent-to-child runtime inheritance.</summary>
    public bool Inherited { get; }

    /// <summary>Gets a value indicating whether changing the property can affect layout output.</summary>
    public bool AffectsLayout { get; }

    /// <summary>Gets the enum type required by enum-valued properties, or null for other kinds.</summary>
    public Type? EnumType { get; }

    /// <summary>
    /// Static field initializers run in the order they appear. s_table must come before s_byName
    /// because BuildNameMap iterates s_table. If the two were swapped, BuildNameMap would read a
    /// null array and the type would fail to initialize.
    /// </summary>
    private static readonly StylePropertyInfo[] s_table = BuildTable();
    /// <summary>
    /// Holds the same instances as s_table, so Get(p) and Find(Get(p).Name) return the identical
    /// object rather than a copy.
    /// </summary>
    private static readonly Dictionary<string, StylePropertyInfo> s_byName = BuildNameMap();

    /// <summary>Returns metadata for a property key.</summary>
    /// <param name="p">Property key to look up.</param>
    public static StylePropertyInfo Get(StyleProperty p)
    {
        // Every slot from 0 to 143 is known to be non-null, because BuildTable's final loop throws
        // otherwise. A key whose numeric value is 144 or greater throws IndexOutOfRangeException
        // here instead of returning null.
        return s_table[(byte)p];
    }

    /// <summary>Finds metadata for a CSS property name using ordinal ignore-case comparison.</summary>
    /// <param name="name">CSS property name to look up.</param>
    public static StylePropertyInfo? Find(string name)
    {
        // Returns null when the name is not registered. The ignore-case comparer makes
        // "Margin-Left" and "margin-left" resolve to the same entry. A null name makes the
        // dictionary throw ArgumentNullException.
        return s_byName.GetValueOrDefault(name);
    }

    private static Dictionary<string, StylePropertyInfo> BuildNameMap()
    {
        // OrdinalIgnoreCase compares the characters without any culture rules, so the lookup gives
        // the same result under every thread culture.
        var byName = new Dictionary<string, StylePropertyInfo>(StringComparer.OrdinalIgnoreCase);
        // The indexer assignment replaces any earlier entry with the same name instead of throwing
        // the way Add would, so if two entries share a name, the later one in the array wins.
        foreach (StylePropertyInfo info in s_table) byName[info.Name] = info;

        return byName;
    }

    // Every property is registered once into a dense array indexed by its key; a property
    // without an entry fails at type initialization.
    private static StylePropertyInfo[] BuildTable()
    {
        // The size must match the number of StyleProperty keys. A key of 144 or more makes its
        // registration throw IndexOutOfRangeException, and any slot with no registration trips the
        // null check below.
        var t = new StylePropertyInfo[144];

        // Layout / structure (affect box model).
        AddEnum<DisplayMode>(StyleProperty.Display, "display");
        AddEnum<PositionMode>(StyleProperty.Position, "position");

        AddLength(StyleProperty.Left, "left");
        AddLength(StyleProperty.Top, "top");
        AddLength(StyleProperty.Right, "right");
        AddLength(StyleProperty.Bottom, "bottom");
        AddLength(StyleProperty.Width, "width");
        AddLength(StyleProperty.Height, "height");
        AddLength(StyleProperty.MinWidth, "min-width");
        AddLength(StyleProperty.MinHeight, "min-height");
        AddLength(StyleProperty.MaxWidth, "max-width");
        AddLength(StyleProperty.MaxHeight, "max-height");
        AddLength(StyleProperty.MarginLeft, "margin-left");
        AddLength(StyleProperty.MarginTop, "margin-top");
        AddLength(StyleProperty.MarginRight, "margin-right");
        AddLength(StyleProperty.MarginBottom, "margin-bottom");
        AddLength(StyleProperty.PaddingLeft, "padding-left");
        AddLength(StyleProperty.PaddingTop, "padding-top");
        AddLength(StyleProperty.PaddingRight, "padding-right");
        AddLength(StyleProperty.PaddingBottom, "padding-bottom");
        AddLength(StyleProperty.BorderLeftWidth, "border-left-width");
        AddLength(StyleProperty.BorderTopWidth, "border-top-width");
        AddLength(StyleProperty.BorderRightWidth, "border-right-width");
        AddLength(StyleProperty.BorderBottomWidth, "border-bottom-width");

        AddEnum<FlexDirection>(StyleProperty.FlexDirection, "flex-direction");
        AddEnum<Wrap>(StyleProperty.FlexWrap, "flex-wrap");
        // For AddNumber, the third argument is the layout flag. A change to flex-grow therefore
        // counts as layout-affecting, but the value is not inherited.
        AddNumber(StyleProperty.FlexGrow, "flex-grow", true);
        AddNumber(StyleProperty.FlexShrink, "flex-shrink", true);
        AddLength(StyleProperty.FlexBasis, "flex-basis");
        AddEnum<Justify>(StyleProperty.JustifyContent, "justify-content");
        AddEnum<Align>(StyleProperty.AlignItems, "align-items");
        AddEnum<Align>(StyleProperty.AlignSelf, "align-self");
        AddEnum<Align>(StyleProperty.AlignContent, "align-content");
        AddLength(StyleProperty.RowGap, "row-gap");
        AddLength(StyleProperty.ColumnGap, "column-gap");

        // aspect-ratio is a single Number, not a pair of lengths, and it is marked
        // layout-affecting through the same layout argument.
        AddNumber(StyleProperty.AspectRatio, "aspect-ratio", true);
        AddEnum<OverflowMode>(StyleProperty.OverflowX, "overflow-x");
        AddEnum<OverflowMode>(StyleProperty.OverflowY, "overflow-y");
        // With the defaults, z-index is a Number that is neither layout-affecting nor inherited,
        // so changing it does not mark layout as changed.
        AddNumber(StyleProperty.ZIndex, "z-index");

        // Grid container.
        AddString(StyleProperty.GridTemplateColumns, "grid-template-columns", false, true);
        // AddString takes (inherited, layout), which is the reverse of AddEnum's order. Here
        // false, true means not inherited but layout-affecting.
        AddString(StyleProperty.GridTemplateRows, "grid-template-rows", false, true);
        AddString(StyleProperty.GridTemplateAreas, "grid-template-areas", false, true);
        AddString(StyleProperty.GridAutoColumns, "grid-auto-columns", false, true);
        AddString(StyleProperty.GridAutoRows, "grid-auto-rows", false, true);
        AddEnum<GridAutoFlow>(StyleProperty.GridAutoFlow, "grid-auto-flow");
        // Grid item.
        AddString(StyleProperty.GridColumnStart, "grid-column-start", false, true);
        AddString(StyleProperty.GridColumnEnd, "grid-column-end", false, true);
        AddString(StyleProperty.GridRowStart, "grid-row-start", false, true);
        AddString(StyleProperty.GridRowEnd, "grid-row-end", false, true);
        AddEnum<Align>(StyleProperty.JustifyItems, "justify-items");
        AddEnum<Align>(StyleProperty.JustifySelf, "justify-self");

        // Visual (do not affect tree structure).
        AddNumber(StyleProperty.Opacity, "opacity");
        AddColor(StyleProperty.BackgroundColor, "background-color");
        AddObject(StyleProperty.BackgroundImage, "background-image");
        // Passing false to AddLength only clears the layout flag. AddLength can never produce an
        // inherited length.
        AddLength(StyleProperty.BackgroundSizeX, "background-size-x", false);
        AddLength(StyleProperty.BackgroundSizeY, "background-size-y", false);
        AddLength(StyleProperty.BackgroundPositionX, "background-position-x", false);
        AddLength(StyleProperty.BackgroundPositionY, "background-position-y", false);
        AddEnum<BackgroundRepeat>(StyleProperty.BackgroundRepeat, "background-repeat", false);
        AddColor(StyleProperty.BackgroundTint, "background-tint");
        AddColor(StyleProperty.BorderLeftColor, "border-left-color");
        AddColor(StyleProperty.BorderTopColor, "border-top-color");
        AddColor(StyleProperty.BorderRightColor, "border-right-color");
        AddColor(StyleProperty.BorderBottomColor, "border-bottom-color");
        AddLength(StyleProperty.BorderTopLeftRadius, "border-top-left-radius", false);
        AddLength(StyleProperty.BorderTopRightRadius, "border-top-right-radius", false);
        AddLength(StyleProperty.BorderBottomRightRadius, "border-bottom-right-radius", false);
        AddLength(StyleProperty.BorderBottomLeftRadius, "border-bottom-left-radius", false);
        AddObject(StyleProperty.BoxShadow, "box-shadow");
        AddObject(StyleProperty.Transform, "transform");
        AddLength(StyleProperty.TransformOriginX, "transform-origin-x", false);
        AddLength(StyleProperty.TransformOriginY, "transform-origin-y", false);
        AddObject(StyleProperty.BackdropFilter, "backdrop-filter");
        AddObject(StyleProperty.Filter, "filter");
        AddObject(StyleProperty.MaskImage, "mask-image");
        AddLength(StyleProperty.MaskSizeX, "mask-size-x", false);
        AddLength(StyleProperty.MaskSizeY, "mask-size-y", false);
        AddLength(StyleProperty.MaskPositionX, "mask-position-x", false);
        AddLength(StyleProperty.MaskPositionY, "mask-position-y", false);
        AddEnum<BackgroundRepeat>(StyleProperty.MaskRepeat, "mask-repeat", false);
        AddEnum<MaskMode>(StyleProperty.MaskMode, "mask-mode", false);
        AddEnum<BlendMode>(StyleProperty.MixBlendMode, "mix-blend-mode", false);
        // Stacking context + scroll decoration. ISOLATION creates a stacking context,
        // SCROLLBAR_WIDTH affects the box model, and the scrollbar width and colors are
        // inherited so a page-level declaration reaches the scroll container.
        t[(byte)StyleProperty.Isolation] =
            new StylePropertyInfo(StyleProperty.Isolation, "isolation", StyleValueKind.Enum, false, false,
                typeof(Isolation));
        // This is built directly because AddLength always passes inherited = false, and
        // scrollbar-width needs both the inherited and layout flags set.
        t[(byte)StyleProperty.ScrollbarWidth] = new StylePropertyInfo(
            StyleProperty.ScrollbarWidth, "scrollbar-width", StyleValueKind.Length, true, true);
        // For AddColor, the third argument is the inherited flag. Color entries are never
        // layout-affecting, whatever is passed.
        AddColor(StyleProperty.ScrollbarThumbColor, "scrollbar-thumb-color", true);
        AddColor(StyleProperty.ScrollbarTrackColor, "scrollbar-track-color", true);
        AddEnum<ScrollbarGutter>(StyleProperty.ScrollbarGutter, "scrollbar-gutter");

        // Text / color.
        AddColor(StyleProperty.FontColor, "font-color", true);
        // Both flags are set here, so font-family is inherited and a change to it counts as
        // layout-affecting.
        AddString(StyleProperty.FontFamily, "font-family", true, true);
        // This is a direct construction for the same reason as scrollbar-width: an inherited
        // Length cannot be expressed through AddLength.
        t[(byte)StyleProperty.FontSize] = new StylePropertyInfo(StyleProperty.FontSize, "font-size",
            StyleValueKind.Length, true, true);
        // AddNumber(layout: true, inherited: true) makes font-weight inherited and
        // layout-affecting.
        AddNumber(StyleProperty.FontWeight, "font-weight", true, true);
        AddEnum<FontStyle>(StyleProperty.FontStyle, "font-style", true, true);
        // Layout-affecting and inherited; the first enum flag is layout, the second is inherited.
        AddEnum<TextAlign>(StyleProperty.TextAlign, "text-align", true, true);
        // Object entries never affect layout. The single flag here makes text-shadow inherited.
        AddObject(StyleProperty.TextShadow, "text-shadow", true);
        AddEnum<WhiteSpace>(StyleProperty.WhiteSpace, "white-space", true, true);
        AddEnum<TextTransform>(StyleProperty.TextTransform, "text-transform", true, true);
        t[(byte)StyleProperty.LetterSpacing] = new StylePropertyInfo(StyleProperty.LetterSpacing, "letter-spacing",
            StyleValueKind.Length, true, true);
        t[(byte)StyleProperty.LineHeight] = new StylePropertyInfo(StyleProperty.LineHeight, "line-height",
            StyleValueKind.Length, true, true);
        // Passing false sets layout to false and leaves inherited at its default of false, so
        // text-overflow is purely visual and not inherited.
        AddEnum<TextOverflow>(StyleProperty.TextOverflow, "text-overflow", false);
        AddEnum<PointerEvents>(StyleProperty.PointerEvents, "pointer-events", false);
        // With AddString's order, the lone true means cursor is inherited but not
        // layout-affecting.
        AddString(StyleProperty.Cursor, "cursor", true);
        // sound-in and sound-out use all defaults: String kind, not inherited, not
        // layout-affecting.
        AddString(StyleProperty.SoundIn, "sound-in");
        AddString(StyleProperty.SoundOut, "sound-out");
        AddString(StyleProperty.Content, "content", false, true);
        AddEnum<BorderStyle>(StyleProperty.BorderStyle, "border-style");
        AddLength(StyleProperty.OutlineWidth, "outline-width", false);
        AddColor(StyleProperty.OutlineColor, "outline-color");
        AddLength(StyleProperty.OutlineOffset, "outline-offset", false);
        AddEnum<BorderStyle>(StyleProperty.OutlineStyle, "outline-style", false);
        AddEnum<BoxSizingMode>(StyleProperty.BoxSizing, "box-sizing");
        // Replaced-content fit (<img>).
        AddEnum<ObjectFit>(StyleProperty.ObjectFit, "object-fit", false);
        AddLength(StyleProperty.ObjectPositionX, "object-position-x", false);
        AddLength(StyleProperty.ObjectPositionY, "object-position-y", false);
        // AddEnum(false, true) makes image-rendering inherited but not layout-affecting, the
        // opposite of the default enum flags.
        AddEnum<ImageRendering>(StyleProperty.ImageRendering, "image-rendering", false, true);
        // Layout-affecting (flex order participates in flex item ordering) and not inherited.
        AddNumber(StyleProperty.Order, "order", true);
        // Border-image. Drawn on top of the layout box, so none of these affect layout.
        AddObject(StyleProperty.BorderImageSource, "border-image-source");
        AddObject(StyleProperty.BorderImageSlice, "border-image-slice");
        AddObject(StyleProperty.BorderImageWidth, "border-image-width");
        AddObject(StyleProperty.BorderImageOutset, "border-image-outset");
        // border-image-repeat is registered as a Number, not an Enum, so it carries no EnumType.
        AddNumber(StyleProperty.BorderImageRepeat, "border-image-repeat");
        AddColor(StyleProperty.BorderImageTint, "border-image-tint");
        // Overscroll containment + smooth programmatic scroll.
        AddEnum<OverscrollBehavior>(StyleProperty.OverscrollBehaviorX, "overscroll-behavior-x", false);
        AddEnum<OverscrollBehavior>(StyleProperty.OverscrollBehaviorY, "overscroll-behavior-y", false);
        AddEnum<ScrollBehavior>(StyleProperty.ScrollBehavior, "scroll-behavior", false);
        // Text decoration. The whole cluster is inherited; none of it moves the box on its own,
        // so none of it is layout-affecting.
        AddNumber(StyleProperty.TextDecorationLine, "text-decoration-line", false, true);
        AddColor(StyleProperty.TextDecorationColor, "text-decoration-color", true);
        AddEnum<TextDecorationStyle>(StyleProperty.TextDecorationStyle, "text-decoration-style", false, true);
        // The direct constructions below exist because AddLength cannot set the inherited flag.
        // They pass inherited = true and layout = false.
        t[(byte)StyleProperty.TextDecorationThickness] = new StylePropertyInfo(
            StyleProperty.TextDecorationThickness, "text-decoration-thickness", StyleValueKind.Length, true, false);
        t[(byte)StyleProperty.TextUnderlineOffset] = new StylePropertyInfo(
            StyleProperty.TextUnderlineOffset, "text-underline-offset", StyleValueKind.Length, true, false);
        t[(byte)StyleProperty.TextStrokeWidth] = new StylePropertyInfo(
            StyleProperty.TextStrokeWidth, "text-stroke-width", StyleValueKind.Length, true, false);
        AddColor(StyleProperty.TextStrokeColor, "text-stroke-color", true);
        // Text layout — Inherited+LayoutAffecting (both change glyph layout).
        AddEnum<WordBreak>(StyleProperty.WordBreak, "word-break", true, true);
        t[(byte)StyleProperty.WordSpacing] = new StylePropertyInfo(StyleProperty.WordSpacing, "word-spacing",
            StyleValueKind.Length, true, true);
        // Numeric variant — Inherited+LayoutAffecting.
        AddEnum<FontVariantNumeric>(StyleProperty.FontVariantNumeric, "font-variant-numeric", true, true);
        // Caret color — Color kind, Inherited, not LayoutAffecting.
        AddColor(StyleProperty.CaretColor, "caret-color", true);

        // Animations. Stored as Object values; not inherited and not layout-affecting.
        AddObject(StyleProperty.Transition, "transition");
        AddObject(StyleProperty.AnimationName, "animation-name");
        AddObject(StyleProperty.AnimationDuration, "animation-duration");
        AddObject(StyleProperty.AnimationDelay, "animation-delay");
        AddObject(StyleProperty.AnimationIterationCount, "animation-iteration-count");
        AddObject(StyleProperty.AnimationDirection, "animation-direction");
        AddObject(StyleProperty.AnimationFillMode, "animation-fill-mode");
        AddObject(StyleProperty.AnimationTimingFunction, "animation-timing-function");
        AddObject(StyleProperty.AnimationPlayState, "animation-play-state");

        // This guards against a key that was added to StyleProperty without a registration here.
        // Casting i to StyleProperty names the missing key in the message, or shows the bare
        // number if no enum member has that value.
        for (var i = 0; i < t.Length; i++)
            if (t[i] is null)
                throw new InvalidOperationException($"Style property {(StyleProperty)i} has no metadata");

        // Reaching this point means every slot is filled. This is what lets Get return a non-null
        // result for keys from 0 to 143.
        return t;

        // These local functions capture t and can be called above their declarations. Each one
        // overwrites its slot, so registering a key twice keeps the last entry and the null check
        // cannot notice.
        void AddLength(StyleProperty p, string name, bool layout = true)
        {
            // Lengths added this way are never inherited, and are layout-affecting unless layout
            // is passed as false.
            t[(byte)p] = new StylePropertyInfo(p, name, StyleValueKind.Length, false, layout);
        }

        // Enum defaults are layout-affecting and not inherited. The constraint lets typeof(T)
        // record the concrete enum type for later value validation or parsing.
        void AddEnum<T>(StyleProperty p, string name, bool layout = true, bool inherited = false)
            where T : struct, Enum
        {
            // The constructor takes inherited before layout, so the arguments are swapped here
            // relative to this method's parameter order.
            t[(byte)p] = new StylePropertyInfo(p, name, StyleValueKind.Enum, inherited, layout, typeof(T));
        }

        // Number entries default to neither layout-affecting nor inherited. The parameter order
        // (layout, inherited) matches AddEnum.
        void AddNumber(StyleProperty p, string name, bool layout = false, bool inherited = false)
        {
            t[(byte)p] = new StylePropertyInfo(p, name, StyleValueKind.Number, inherited, layout);
        }

        // Color entries always pass layout = false. Only inheritance can be chosen.
        void AddColor(StyleProperty p, string name, bool inherited = false)
        {
            t[(byte)p] = new StylePropertyInfo(p, name, StyleValueKind.Color, inherited, false);
        }

        // Unlike AddEnum and AddNumber, the parameter order is (inherited, layout), so call sites
        // such as "grid-template-rows", false, true mean layout-only.
        void AddString(StyleProperty p, string name, bool inherited = false, bool layout = false)
        {
            t[(byte)p] = new StylePropertyInfo(p, name, StyleValueKind.String, inherited, layout);
        }

        // Object entries always pass layout = false. Only inheritance can be chosen, and
        // text-shadow is the one entry that sets it.
        void AddObject(StyleProperty p, string name, bool inherited = false)
        {
            t[(byte)p] = new StylePropertyInfo(p, name, StyleValueKind.Object, inherited, false);
        }
    }
}
