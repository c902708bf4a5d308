namespace Prism.Layout;

/// <summary>Four edge lengths in points.</summary>
internal record struct Sides(float Left, float Top, float Right, float Bottom)
{
    public readonly float Horizontal => Left + Right;
    public readonly float Vertical => Top + Bottom;
    public readonly float Get(int edge) => edge switch { 0 => Left, 1 => Top, 2 => Right, _ => Bottom };
    public static Sides operator +(Sides a, Sides b) => new(a.Left + b.Left, a.Top + b.Top, a.Right + b.Right, a.Bottom + b.Bottom);
}

/// <summary>
/// What a node is asked: its border-box size where the caller knows it (NaN where not), the
/// content size of its containing block that its percentages resolve against (NaN when unknown),
/// the border-box space available (a size, or +∞ for max-content, -∞ for min-content), and whether
/// to lay its children out or only size itself.
/// </summary>
internal readonly record struct LayoutInput(float KnownW, float KnownH, float ParentW, float ParentH, float AvailW, float AvailH, bool Perform);

/// <summary>A node being laid out by its container, with its style resolved against the container.</summary>
internal sealed class Item(LayoutNode node)
{
    public readonly LayoutNode Node = node;
    public LayoutStyle Style => Node.Style;
    public Sides Margin, Pb;
    public bool AutoLeft, AutoTop, AutoRight, AutoBottom;
    /// <summary>Border-box sizes from the style, NaN for auto; a minimum is NaN when automatic, a maximum +∞ when none.</summary>
    public float W, H, MinW, MinH, MaxW = float.PositiveInfinity, MaxH = float.PositiveInfinity;

    // Flex: the sizes along the container's main and cross axis.
    public float Basis, Hypo, Target, Cross, AutoMin = float.NaN, Violation;
    public bool Frozen, BasisFromContent;
    public Align Align;
    public float MainPos, CrossPos;

    // Grid: the area's tracks, start inclusive, end exclusive.
    public int Col0, Col1, Row0, Row1;
    public float MinContentW = float.NaN, MaxContentW = float.NaN;
}

/// <summary>The layout pass: CSS flexbox and grid over the node tree.</summary>
internal static partial class Engine
{
    private const float Inf = float.PositiveInfinity;

    // The root's box, which fixed nodes are placed in.
    [ThreadStatic] private static float s_rootW, s_rootH;

    public static void CalculateRoot(LayoutNode root, float width, float height)
    {
        if (root.PassWidth != width || root.PassHeight != height)
        {
            // Fixed nodes are placed against the root's size, which no cached input holds.
            ClearCaches(root);
            root.PassWidth = width;
            root.PassHeight = height;
        }
        Item it = Resolve(root, width, height);
        float w = it.W, h = it.H;
        if (float.IsNaN(w) || float.IsNaN(h))
        {
            LayoutSize size = Compute(root, new(w, h, width, height, Avail(width - it.Margin.Horizontal), Avail(height - it.Margin.Vertical), false));
            if (float.IsNaN(w))
                w = Clamp(size.Width, it.MinW, it.MaxW, it.Pb.Horizontal);
            if (float.IsNaN(h))
                h = Clamp(size.Height, it.MinH, it.MaxH, it.Pb.Vertical);
        }
        s_rootW = w;
        s_rootH = h;
        Compute(root, new(w, h, width, height, w, h, true));
        root.SetLayout(it.Margin.Left, it.Margin.Top, w, h, it.Margin);
        root.ClearDirty();
    }

    private static float Avail(float v) => float.IsNaN(v) ? Inf : Math.Max(0f, v);

    private static void ClearCaches(LayoutNode node)
    {
        node.ClearCache();
        for (int i = 0; i < node.ChildCount; i++)
            ClearCaches(node.GetChild(i));
    }

    /// <summary>Sizes <paramref name="node"/> for <paramref name="input"/>, and with Perform lays its children out.</summary>
    internal static LayoutSize Compute(LayoutNode node, in LayoutInput input)
    {
        if (!input.Perform && !float.IsNaN(input.KnownW) && !float.IsNaN(input.KnownH))
            return new(input.KnownW, input.KnownH);
        if (node.TryCached(input, out LayoutSize cached))
            return cached;
        LayoutStyle st = node.Style;
        Sides padding = Edges(st.Padding, input.ParentW);
        Sides border = Edges(st.Border, input.ParentW);
        LayoutSize size;
        if (node.MeasureFunc != null)
        {
            size = Measure(node, input, padding + border);
            // Children of a measured node are laid out inside the box its measure gave.
            if (input.Perform && node.ChildCount > 0)
                Container(node, input with { KnownW = size.Width, KnownH = size.Height }, padding, border);
        }
        else
            size = Container(node, input, padding, border);
        if (input.Perform)
            node.SetEdges(padding, border);
        node.Store(input, size);
        return size;
    }

    private static LayoutSize Container(LayoutNode node, in LayoutInput input, Sides padding, Sides border) =>
        node.Style.Display == Display.Grid ? Grid(node, input, padding, border) : Flex(node, input, padding, border);

    /// <summary>A leaf sized by its measure function.</summary>
    private static LayoutSize Measure(LayoutNode node, in LayoutInput input, Sides pb)
    {
        float w = input.KnownW, h = input.KnownH;
        if (!float.IsNaN(w) && !float.IsNaN(h))
            return new(w, h);
        LayoutStyle st = node.Style;
        bool contentBox = st.BoxSizing == BoxSizing.ContentBox;
        float maxW = BoxSize(st.MaxWidth, input.ParentW, pb.Horizontal, contentBox);
        float maxH = BoxSize(st.MaxHeight, input.ParentH, pb.Vertical, contentBox);
        (float cw, MeasureMode wm) = Constraint(w, Math.Min(input.AvailW, float.IsNaN(maxW) ? Inf : maxW), pb.Horizontal);
        (float ch, MeasureMode hm) = Constraint(h, Math.Min(input.AvailH, float.IsNaN(maxH) ? Inf : maxH), pb.Vertical);
        LayoutSize m = node.MeasureFunc!(node, cw, wm, ch, hm);
        return new(float.IsNaN(w) ? Math.Max(0f, Fin(m.Width)) + pb.Horizontal : w,
                   float.IsNaN(h) ? Math.Max(0f, Fin(m.Height)) + pb.Vertical : h);
    }

    private static (float, MeasureMode) Constraint(float known, float avail, float pb)
    {
        if (!float.IsNaN(known))
            return (Math.Max(0f, known - pb), MeasureMode.Exactly);
        if (float.IsPositiveInfinity(avail))
            return (float.NaN, MeasureMode.Undefined);
        if (float.IsNegativeInfinity(avail))
            return (0f, MeasureMode.MinContent);
        return (Math.Max(0f, avail - pb), MeasureMode.AtMost);
    }

    private static float Fin(float v) => float.IsFinite(v) ? v : 0f;

    /// <summary>Margin, padding or border edges against the containing block's width; undefined, auto
    /// and unresolvable edges are 0, and padding and border are never negative.</summary>
    private static Sides Edges(Func<int, StyleLength> edge, float reference)
    {
        return new(Len(edge(0)), Len(edge(1)), Len(edge(2)), Len(edge(3)));
        float Len(StyleLength l) => Math.Max(0f, Fin(l.Resolve(reference)));
    }

    /// <summary>A style size as a border-box size: NaN when auto or a percentage of an unknown size.</summary>
    private static float BoxSize(StyleLength length, float reference, float pb, bool contentBox)
    {
        float v = length.Resolve(reference);
        if (float.IsNaN(v))
            return v;
        return Math.Max(contentBox ? v + pb : v, pb);
    }

    /// <summary>Clamps a border-box size to a minimum (NaN: none), a maximum, and the padding and border.</summary>
    internal static float Clamp(float v, float min, float max, float pb)
    {
        v = Math.Min(v, max);
        if (!float.IsNaN(min))
            v = Math.Max(v, min);
        return Math.Max(v, pb);
    }

    /// <summary>Resolves a child's margins, padding, border and sizes against its container's content box.</summary>
    private static Item Resolve(LayoutNode node, float cbW, float cbH)
    {
        LayoutStyle st = node.Style;
        var it = new Item(node)
        {
            Pb = Edges(st.Padding, cbW) + Edges(st.Border, cbW),
            Margin = new(Margin(st, 0, cbW), Margin(st, 1, cbW), Margin(st, 2, cbW), Margin(st, 3, cbW)),
            AutoLeft = st.Margin(0).IsAuto, AutoTop = st.Margin(1).IsAuto, AutoRight = st.Margin(2).IsAuto, AutoBottom = st.Margin(3).IsAuto,
        };
        bool cb = st.BoxSizing == BoxSizing.ContentBox;
        float pw = it.Pb.Horizontal, ph = it.Pb.Vertical;
        it.MinW = BoxSize(st.MinWidth, cbW, pw, cb);
        it.MinH = BoxSize(st.MinHeight, cbH, ph, cb);
        float maxW = BoxSize(st.MaxWidth, cbW, pw, cb), maxH = BoxSize(st.MaxHeight, cbH, ph, cb);
        it.MaxW = float.IsNaN(maxW) ? Inf : maxW;
        it.MaxH = float.IsNaN(maxH) ? Inf : maxH;
        float w = BoxSize(st.Width, cbW, pw, cb), h = BoxSize(st.Height, cbH, ph, cb);
        float ratio = st.AspectRatio;
        if (ratio > 0f)
        {
            if (!float.IsNaN(w) && float.IsNaN(h))
                h = w / ratio;
            else if (float.IsNaN(w) && !float.IsNaN(h))
                w = h * ratio;
        }
        it.W = float.IsNaN(w) ? w : Clamp(w, it.MinW, it.MaxW, pw);
        it.H = float.IsNaN(h) ? h : Clamp(h, it.MinH, it.MaxH, ph);
        return it;
    }

    private static float Margin(LayoutStyle st, int edge, float cbW) => Fin(st.Margin(edge).Resolve(cbW));

    /// <summary>The in-flow children of a container, looking through display: contents, and its
    /// absolutely placed ones; hidden children get an empty layout.</summary>
    private static void Collect(LayoutNode node, List<LayoutNode> flow, List<LayoutNode> absolute)
    {
        for (int i = 0; i < node.ChildCount; i++)
        {
            LayoutNode child = node.GetChild(i);
            switch (child.Style.Display)
            {
                case Display.None:
                    Hide(child);
                    break;
                case Display.Contents:
                    // The children are laid out as the container's; their own box is empty and
                    // sits at the container's origin, so their positions stay the container's.
                    child.SetLayout(0, 0, 0, 0, default);
                    child.SetEdges(default, default);
                    child.ClearCache();
                    Collect(child, flow, absolute);
                    break;
                default:
                    (child.Style.PositionType is PositionType.Absolute or PositionType.Fixed ? absolute : flow).Add(child);
                    break;
            }
        }
    }

    private static void Hide(LayoutNode node)
    {
        node.SetLayout(0, 0, 0, 0, default);
        node.SetEdges(default, default);
        node.ClearCache();
        for (int i = 0; i < node.ChildCount; i++)
            Hide(node.GetChild(i));
    }

    /// <summary>Lays a child out at its final size and places it, shifted by its relative offsets.</summary>
    private static void Place(Item it, float x, float y, float w, float h, float cbW, float cbH)
    {
        Compute(it.Node, new(w, h, cbW, cbH, w, h, true));
        LayoutStyle st = it.Style;
        if (st.PositionType == PositionType.Relative)
        {
            float left = st.Position(0).Resolve(cbW), right = st.Position(2).Resolve(cbW);
            float top = st.Position(1).Resolve(cbH), bottom = st.Position(3).Resolve(cbH);
            x += !float.IsNaN(left) ? left : !float.IsNaN(right) ? -right : 0f;
            y += !float.IsNaN(top) ? top : !float.IsNaN(bottom) ? -bottom : 0f;
        }
        it.Node.SetLayout(x, y, w, h, it.Margin);
    }

    /// <summary>
    /// Lays out an absolutely placed child in the padding box of its container (a fixed one in the
    /// root's box). Without insets on an axis it stays where the container's alignment puts it:
    /// <paramref name="fracX"/> and <paramref name="fracY"/> are 0 for start, 0.5 for center, 1 for end.
    /// </summary>
    private static void PlaceAbsolute(LayoutNode child, float w, float h, Sides border, Sides pb, float fracX, float fracY)
    {
        bool isFixed = child.Style.PositionType == PositionType.Fixed;
        float cbX = isFixed ? 0f : border.Left, cbY = isFixed ? 0f : border.Top;
        float cbW = isFixed ? s_rootW : Math.Max(0f, w - border.Horizontal), cbH = isFixed ? s_rootH : Math.Max(0f, h - border.Vertical);
        Item it = Resolve(child, cbW, cbH);
        LayoutStyle st = child.Style;
        float left = st.Position(0).Resolve(cbW), right = st.Position(2).Resolve(cbW);
        float top = st.Position(1).Resolve(cbH), bottom = st.Position(3).Resolve(cbH);
        float cw = it.W, ch = it.H;
        if (float.IsNaN(cw) && !float.IsNaN(left) && !float.IsNaN(right))
            cw = Clamp(cbW - left - right - it.Margin.Horizontal, it.MinW, it.MaxW, it.Pb.Horizontal);
        if (float.IsNaN(ch) && !float.IsNaN(top) && !float.IsNaN(bottom))
            ch = Clamp(cbH - top - bottom - it.Margin.Vertical, it.MinH, it.MaxH, it.Pb.Vertical);
        if (float.IsNaN(cw) || float.IsNaN(ch))
        {
            // Shrink to fit the space the insets leave.
            float aw = float.IsNaN(cw) ? Avail(cbW - Fin(left) - Fin(right) - it.Margin.Horizontal) : cw;
            float ah = float.IsNaN(ch) ? Avail(cbH - Fin(top) - Fin(bottom) - it.Margin.Vertical) : ch;
            LayoutSize size = Compute(child, new(cw, ch, cbW, cbH, aw, ah, false));
            float ratio = st.AspectRatio;
            if (float.IsNaN(cw))
                cw = Clamp(ratio > 0f && !float.IsNaN(ch) ? ch * ratio : size.Width, it.MinW, it.MaxW, it.Pb.Horizontal);
            if (float.IsNaN(ch))
            {
                if (!(ratio > 0f))
                    size = Compute(child, new(cw, ch, cbW, cbH, cw, ah, false));
                ch = Clamp(ratio > 0f ? cw / ratio : size.Height, it.MinH, it.MaxH, it.Pb.Vertical);
            }
        }
        // With both insets and a size, auto margins take up what is left.
        it.Margin = AutoMargins(it.Margin, it.AutoLeft, it.AutoRight, cbW - Fin(left) - Fin(right) - cw, !float.IsNaN(left) && !float.IsNaN(right), horizontal: true);
        it.Margin = AutoMargins(it.Margin, it.AutoTop, it.AutoBottom, cbH - Fin(top) - Fin(bottom) - ch, !float.IsNaN(top) && !float.IsNaN(bottom), horizontal: false);
        float x = !float.IsNaN(left) ? cbX + left + it.Margin.Left
            : !float.IsNaN(right) ? cbX + cbW - right - it.Margin.Right - cw
            : isFixed ? it.Margin.Left : pb.Left + (w - pb.Horizontal - cw - it.Margin.Horizontal) * fracX + it.Margin.Left;
        float y = !float.IsNaN(top) ? cbY + top + it.Margin.Top
            : !float.IsNaN(bottom) ? cbY + cbH - bottom - it.Margin.Bottom - ch
            : isFixed ? it.Margin.Top : pb.Top + (h - pb.Vertical - ch - it.Margin.Vertical) * fracY + it.Margin.Top;
        Compute(child, new(cw, ch, cbW, cbH, cw, ch, true));
        child.SetLayout(x, y, cw, ch, it.Margin);
    }

    private static Sides AutoMargins(Sides m, bool autoStart, bool autoEnd, float space, bool bothInsets, bool horizontal)
    {
        if (!bothInsets || !(autoStart || autoEnd))
            return m;
        float free = space - (horizontal ? m.Horizontal : m.Vertical);
        if (free <= 0f)
            return m;
        float start = autoStart ? (autoEnd ? free / 2 : free) : 0f, end = autoEnd ? free - start : 0f;
        return horizontal ? m with { Left = m.Left + start, Right = m.Right + end } : m with { Top = m.Top + start, Bottom = m.Bottom + end };
    }

    /// <summary>A gap against the content size of its axis.</summary>
    private static float Gap(LayoutStyle st, Gutter gutter, float reference) => Math.Max(0f, Fin(st.Gap(gutter).Resolve(reference)));

    /// <summary>Where free space goes for a distribution: the offset before the first item and the
    /// extra space between items. Negative free space falls back to start (space-between) or
    /// center (space-around, space-evenly).</summary>
    private static (float Offset, float Between) Distribute(float free, int count, int mode)
    {
        // mode: 0 start, 1 center, 2 end, 3 space-between, 4 space-around, 5 space-evenly.
        return mode switch
        {
            1 => (free / 2, 0f),
            2 => (free, 0f),
            3 => free > 0 && count > 1 ? (0f, free / (count - 1)) : (0f, 0f),
            4 => free > 0 && count > 0 ? (free / count / 2, free / count) : (free / 2, 0f),
            5 => free > 0 && count > 0 ? (free / (count + 1), free / (count + 1)) : (free / 2, 0f),
            _ => (0f, 0f),
        };
    }
}
