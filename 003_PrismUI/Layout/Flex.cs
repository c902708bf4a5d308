/*
 * Lays out a flex container, or a block container as a non-wrapping column, and answers
 * sizing-only questions along the way. Each in-flow child becomes an Item. It gets a base and
 * hypothetical main size, is broken into lines, gets a Target from ResolveFlexible, and then a
 * Cross size. Only with Perform are lines and items positioned and laid out through Place, and
 * absolutely placed children through PlaceAbsolute. Helpers share state through the Item fields
 * and a FlexContext. The order matters: lines need Hypo, and cross sizes are measured at the
 * Target main size.
 */
namespace Prism.Layout;

internal static partial class Engine
{
    /// <summary>
    /// Flex layout (CSS Flexible Box Layout §9). A block container is laid out as a column whose
    /// children neither grow nor shrink and stretch across it.
    /// </summary>
    private static LayoutSize Flex(LayoutNode node, in LayoutInput inp, Sides padding, Sides border)
    {
        LayoutStyle st = node.Style;
        Sides pb = padding + border;
        // Inner sizes are NaN when the caller does not know the border-box size; for example,
        // KnownW 100 with 10 of padding and border gives innerW 90.
        float innerW = Inner(inp.KnownW, pb.Horizontal), innerH = Inner(inp.KnownH, pb.Vertical);
        // A sizing-only question with both sizes known needs no look at the children.
        if (!inp.Perform && !float.IsNaN(innerW) && !float.IsNaN(innerH))
            return new(inp.KnownW, inp.KnownH);

        // A block container ignores its flex direction, wrap, flex-basis and justify-content, and
        // stretches every child.
        bool block = st.Display == Display.Block;
        FlexDirection dir = block ? FlexDirection.Column : st.FlexDirection;
        bool row = dir is FlexDirection.Row or FlexDirection.RowReverse;
        bool reverse = dir is FlexDirection.RowReverse or FlexDirection.ColumnReverse;
        Wrap wrap = block ? Wrap.NoWrap : st.FlexWrap;
        bool singleLine = wrap == Wrap.NoWrap;

        // The container's own limits bound its size when its content sets it.
        var (minW, minH, maxW, maxH, availW, availH) = ContentLimits(st, inp, pb, innerW, innerH);

        // From here on, main and cross stand for width and height, swapped for columns.
        float innerMain = row ? innerW : innerH, innerCross = row ? innerH : innerW;
        float availMain = row ? availW : availH, availCross = row ? availH : availW;
        float minMain = row ? minW : minH, maxMain = row ? maxW : maxH;
        float minCross = row ? minH : minW, maxCross = row ? maxH : maxW;
        // A gap resolves against the inner main size; a non-finite result counts as 0.
        float gapMain = Gap(st, row ? Gutter.Column : Gutter.Row, innerMain);
        float gapCross = Gap(st, row ? Gutter.Row : Gutter.Column, innerCross);

        // Carries the container state that AutoMin and MeasureCross need.
        var ctx = new FlexContext(row, singleLine, innerW, innerH, availCross);
        var nodes = new List<LayoutNode>();
        var absolute = new List<LayoutNode>();
        // Collect flattens display: contents children into the list, hides display: none ones, and
        // puts Absolute and Fixed children aside for the end.
        Collect(node, nodes, absolute);
        var items = new Item[nodes.Count];

        // Flex base sizes and hypothetical main sizes (§9.2).
        for (int i = 0; i < items.Length; i++)
        {
            // Percentages resolve against the inner size, which may still be NaN.
            Item it = items[i] = Resolve(nodes[i], innerW, innerH);
            LayoutStyle cs = it.Style;
            it.Align = block ? Align.Stretch : SelfAlign(cs.AlignSelf, st.AlignItems);
            // A NaN basis (auto, or a block item) falls back to the specified main size, then to
            // the content.
            float b = block ? float.NaN : BoxSize(cs.FlexBasis, innerMain, PbMain(it, row), cs.BoxSizing == BoxSizing.ContentBox);
            if (float.IsNaN(b))
                b = row ? it.W : it.H;
            if (float.IsNaN(b))
            {
                // Content-based: the max-content size (min-content under a min-content constraint).
                float m = float.IsNegativeInfinity(availMain) ? float.NegativeInfinity : Inf;
                // Main space is -∞ when the container itself is asked for its min-content size, so
                // the item answers with its min-content size; otherwise +∞ gives max-content.
                LayoutSize size = Compute(it.Node, Ask(row, float.NaN, MeasureCross(ctx, it), innerW, innerH, m, AvailInner(availCross, MarginCross(it, row))));
                b = row ? size.Width : size.Height;
                it.BasisFromContent = true;
            }
            // The basis never drops below the item's padding and border on the main axis.
            it.Basis = Math.Max(b, PbMain(it, row));
            float min = row ? it.MinW : it.MinH;
            // A content-based basis is not raised to the automatic minimum here.
            if (float.IsNaN(min) && !it.BasisFromContent)
                min = AutoMin(ctx, it);
            it.Hypo = Clamp(it.Basis, min, row ? it.MaxW : it.MaxH, PbMain(it, row));
        }

        // Flex lines (§9.3).
        var lines = new List<Line>();
        // Under a min-content constraint, availMain is -∞. Only +∞ skips wrapping, so the limit
        // becomes 0 and every item starts its own line.
        float limit = !float.IsNaN(innerMain) ? innerMain : availMain;
        if (singleLine || float.IsPositiveInfinity(limit))
            lines.Add(new Line(0, items.Length));
        else
        {
            limit = Math.Max(0f, limit);
            int start = 0;
            float used = 0f;
            for (int i = 0; i < items.Length; i++)
            {
                float outer = items[i].Hypo + MarginMain(items[i], row);
                // The i > start test keeps at least one item on each line, even one wider than the
                // limit. The 0.001 allows for float rounding. For example, with limit 100, gap 10
                // and outer sizes 45, 45, 20, the totals run 45, then 100 (which fits), then 130,
                // so the third item starts a new line.
                if (i > start && used + gapMain + outer > limit + 0.001f)
                {
                    lines.Add(new Line(start, i));
                    start = i;
                    used = outer;
                }
                else
                    used += (i > start ? gapMain : 0f) + outer;
            }
            lines.Add(new Line(start, items.Length));
        }

        // With no known main size, the longest line's hypothetical outer size sets it, within the
        // container's min and max. The padding and border here are 0 because these are inner
        // sizes.
        float containerMain = innerMain;
        if (float.IsNaN(containerMain))
        {
            float longest = 0f;
            foreach (Line line in lines)
                longest = Math.Max(longest, Outer(items, line, row, gapMain, hypothetical: true));
            containerMain = Clamp(longest, minMain, maxMain, 0f);
        }

        // Flexible lengths (§9.7).
        foreach (Line line in lines)
            ResolveFlexible(ctx, items, line, containerMain, gapMain);

        // Hypothetical cross sizes (§9.4).
        foreach (Item it in items)
        {
            // A specified cross size wins, then an aspect ratio applied to Target (a row's height
            // is Target / ratio). Otherwise the item is measured at its Target main size.
            float sc = row ? it.H : it.W;
            float ratio = it.Style.AspectRatio;
            if (!float.IsNaN(sc))
                it.Cross = sc;
            else if (ratio > 0f)
                it.Cross = ClampCross(it, row, row ? it.Target / ratio : it.Target * ratio);
            else if (it.Align == Align.Stretch && !AutoCross(it, row) && singleLine && !float.IsNaN(innerCross))
                it.Cross = float.NaN; // stretched to the line below
            else
            {
                float aw = row ? it.Target : AvailInner(availCross, MarginCross(it, row));
                float ah = row ? AvailInner(availCross, MarginCross(it, row)) : it.Target;
                LayoutSize size = Compute(it.Node, new(row ? it.Target : float.NaN, row ? float.NaN : it.Target, innerW, innerH, aw, ah, false));
                it.Cross = ClampCross(it, row, row ? size.Height : size.Width);
            }
        }

        // Line cross sizes and the container's cross size (§9.4).
        float crossSum = 0f;
        for (int l = 0; l < lines.Count; l++)
        {
            Line line = lines[l];
            // A single line with a known cross size takes the container's. Otherwise a line is as
            // tall as its tallest outer item, and a single line is also clamped to the container's
            // limits.
            if (singleLine && !float.IsNaN(innerCross))
                line.Cross = innerCross;
            else
            {
                for (int i = line.Start; i < line.End; i++)
                    line.Cross = Math.Max(line.Cross, items[i].Cross + MarginCross(items[i], row));
                if (singleLine)
                    line.Cross = Clamp(line.Cross, minCross, maxCross, 0f);
            }
            crossSum += line.Cross;
        }
        // An unknown cross size is the lines' sum plus the gaps between them, clamped.
        float containerCross = !float.IsNaN(innerCross) ? innerCross
            : Clamp(crossSum + gapCross * (lines.Count - 1), minCross, maxCross, 0f);
        // A sizing-only question stops here; Size adds the padding and border back.
        if (!inp.Perform)
            return Size(row, containerMain, containerCross, pb);

        // align-content: lines share the free cross space (§9.4.15).
        float crossOffset = 0f, crossBetween = 0f;
        bool wrapReverse = wrap == Wrap.WrapReverse;
        if (!singleLine)
        {
            float free = containerCross - crossSum - gapCross * (lines.Count - 1);
            if (st.AlignContent == Align.Stretch && free > 0f)
                foreach (Line line in lines)
                    line.Cross += free / lines.Count;
            else
                (crossOffset, crossBetween) = Distribute(free, lines.Count, Flip(AlignMode(st.AlignContent), wrapReverse));
        }
        float linePos = crossOffset;
        for (int l = 0; l < lines.Count; l++)
        {
            // Wrap-reverse stacks lines from the last one, with align-content flipped to match.
            Line line = lines[wrapReverse ? lines.Count - 1 - l : l];
            line.Pos = linePos;
            linePos += line.Cross + gapCross + crossBetween;
        }

        foreach (Line line in lines)
        {
            // Stretch (§9.4.11).
            for (int i = line.Start; i < line.End; i++)
            {
                Item it = items[i];
                // Stretch only reaches items with an auto cross size, no auto cross margins and no
                // aspect ratio; the line's size less margins is clamped to their limits.
                if (it.Align == Align.Stretch && float.IsNaN(row ? it.H : it.W) && !AutoCross(it, row) && !(it.Style.AspectRatio > 0f))
                    it.Cross = ClampCross(it, row, line.Cross - MarginCross(it, row));
            }

            // Main axis: auto margins, then justify-content (§9.5), items in visual order.
            int n = line.End - line.Start;
            // Positive free space goes to the auto main margins in equal shares. For example, 60
            // free with one item whose left and right are auto gives each margin 30. Without auto
            // margins or free space, justify-content shares it instead.
            float free = containerMain - Outer(items, line, row, gapMain, hypothetical: false);
            int autos = 0;
            for (int i = line.Start; i < line.End; i++)
                autos += (row ? (items[i].AutoLeft ? 1 : 0) + (items[i].AutoRight ? 1 : 0) : (items[i].AutoTop ? 1 : 0) + (items[i].AutoBottom ? 1 : 0));
            float offset = 0f, between = 0f, autoSize = 0f;
            if (autos > 0 && free > 0f)
                autoSize = free / autos;
            else
                (offset, between) = Distribute(free, n, Flip(JustifyMode(block ? Justify.FlexStart : st.JustifyContent), reverse));
            float pos = offset;
            for (int k = 0; k < n; k++)
            {
                // Reversed directions walk the line from its end, so positions still grow from the
                // start edge.
                Item it = items[reverse ? line.End - 1 - k : line.Start + k];
                if (autoSize > 0f)
                    it.Margin = row
                        ? it.Margin with { Left = it.Margin.Left + (it.AutoLeft ? autoSize : 0f), Right = it.Margin.Right + (it.AutoRight ? autoSize : 0f) }
                        : it.Margin with { Top = it.Margin.Top + (it.AutoTop ? autoSize : 0f), Bottom = it.Margin.Bottom + (it.AutoBottom ? autoSize : 0f) };
                pos += row ? it.Margin.Left : it.Margin.Top;
                it.MainPos = pos;
                pos += it.Target + (row ? it.Margin.Right : it.Margin.Bottom) + gapMain + between;
            }

            // Cross axis: auto margins, then align-self (§9.6).
            for (int i = line.Start; i < line.End; i++)
            {
                Item it = items[i];
                // Positive free cross space goes first to auto cross margins. Otherwise align-self
                // picks the offset, flipped under wrap-reverse, where start, stretch and baseline
                // all become end.
                float cfree = line.Cross - it.Cross - MarginCross(it, row);
                bool autoStart = row ? it.AutoTop : it.AutoLeft, autoEnd = row ? it.AutoBottom : it.AutoRight;
                float cOffset = 0f;
                if ((autoStart || autoEnd) && cfree > 0f)
                {
                    float s = autoStart ? (autoEnd ? cfree / 2 : cfree) : 0f, e = autoEnd ? cfree - s : 0f;
                    it.Margin = row ? it.Margin with { Top = it.Margin.Top + s, Bottom = it.Margin.Bottom + e }
                                    : it.Margin with { Left = it.Margin.Left + s, Right = it.Margin.Right + e };
                }
                else
                    cOffset = Flip(SelfMode(it.Align), wrapReverse) switch { 1 => cfree / 2, 2 => cfree, _ => 0f };
                // CrossPos covers the line's position, the alignment offset and the leading
                // margin.
                it.CrossPos = line.Pos + cOffset + (row ? it.Margin.Top : it.Margin.Left);
            }
        }

        // The children's percentages and relative offsets resolve against the container's content
        // size.
        float cbW = row ? containerMain : containerCross, cbH = row ? containerCross : containerMain;
        foreach (Item it in items)
        {
            float w = row ? it.Target : it.Cross, h = row ? it.Cross : it.Target;
            // Positions are stored relative to the border box, so padding and border are added to
            // them.
            Place(it, pb.Left + (row ? it.MainPos : it.CrossPos), pb.Top + (row ? it.CrossPos : it.MainPos), w, h, cbW, cbH);
        }

        LayoutSize result = Size(row, containerMain, containerCross, pb);
        // An absolutely placed child without insets follows justify-content on the main axis and
        // its align-self on the cross axis. The space-distributing modes fall back to start.
        float mainFrac = Fraction(Flip(JustifyMode(block ? Justify.FlexStart : st.JustifyContent), reverse));
        foreach (LayoutNode child in absolute)
        {
            float crossFrac = Fraction(Flip(SelfMode(block ? Align.FlexStart : SelfAlign(child.Style.AlignSelf, st.AlignItems)), wrapReverse));
            PlaceAbsolute(child, result.Width, result.Height, border, pb, row ? mainFrac : crossFrac, row ? crossFrac : mainFrac);
        }
        return result;
    }

    /// <summary>
    /// Start is inclusive and End exclusive. Cross and Pos are filled in once the items' cross
    /// sizes are known.
    /// </summary>
    private sealed class Line(int start, int end)
    {
        public readonly int Start = start, End = end;
        public float Cross, Pos;
    }

    /// <summary>Resolves the flexible lengths of one line's items into their Target main sizes (§9.7).</summary>
    private static void ResolveFlexible(FlexContext ctx, Item[] items, Line line, float containerMain, float gap)
    {
        bool row = ctx.Row;
        int n = line.End - line.Start;
        if (n == 0)
            return;
        // The line grows when its hypothetical outer size is less than the container's; when they
        // are equal it takes the shrink path with no free space.
        float gaps = gap * (n - 1);
        float used = gaps;
        for (int i = line.Start; i < line.End; i++)
            used += items[i].Hypo + MarginMain(items[i], row);
        bool grow = used < containerMain;
        for (int i = line.Start; i < line.End; i++)
        {
            Item it = items[i];
            float factor = grow ? it.Style.FlexGrow : it.Style.FlexShrink;
            it.Target = it.Hypo;
            // An item is frozen at its hypothetical size from the start if it has no factor, or if
            // its clamp already moved it against the flex direction.
            it.Frozen = !(factor > 0f) || (grow ? it.Basis > it.Hypo : it.Basis < it.Hypo);
        }
        float initialFree = float.NaN;
        // Each round may freeze more items; the count is capped at one round per item plus one.
        for (int round = 0; round <= n; round++)
        {
            float free = containerMain - gaps, factors = 0f, scaled = 0f;
            bool any = false;
            for (int i = line.Start; i < line.End; i++)
            {
                Item it = items[i];
                // Frozen items count at their Target, unfrozen ones at their base size.
                free -= (it.Frozen ? it.Target : it.Basis) + MarginMain(it, row);
                if (it.Frozen)
                    continue;
                any = true;
                factors += grow ? it.Style.FlexGrow : it.Style.FlexShrink;
                scaled += it.Style.FlexShrink * Math.Max(0f, it.Basis - PbMain(it, row));
            }
            if (!any)
                break;
            if (float.IsNaN(initialFree))
                initialFree = free;
            // Factors summing to less than 1 take only that share of the free space.
            if (factors < 1f && Math.Abs(initialFree * factors) < Math.Abs(free))
                free = initialFree * factors;
            float violation = 0f;
            for (int i = line.Start; i < line.End; i++)
            {
                Item it = items[i];
                if (it.Frozen)
                    continue;
                // Shrinking is weighted by the shrink factor times the inner base size. For
                // example, with 60 too much and bases of 100 and 200 (both shrink 1, no padding),
                // the scaled sum is 300, so the items lose 20 and 40.
                float target = grow
                    ? it.Basis + free * it.Style.FlexGrow / factors
                    : it.Basis - (scaled > 0f ? Math.Abs(free) * it.Style.FlexShrink * Math.Max(0f, it.Basis - PbMain(it, row)) / scaled : 0f);
                float min = row ? it.MinW : it.MinH;
                // The automatic minimum applies to every case except growing an item whose basis
                // came from its content.
                if (float.IsNaN(min) && !(grow && it.BasisFromContent))
                    min = AutoMin(ctx, it);
                float clamped = Clamp(target, min, row ? it.MaxW : it.MaxH, PbMain(it, row));
                // A positive violation means a minimum raised the item, a negative one that a
                // maximum cut it. A total near zero freezes all items; otherwise only those whose
                // violation has the sign of the total are frozen.
                it.Violation = clamped - target;
                violation += it.Violation;
                it.Target = clamped;
            }
            for (int i = line.Start; i < line.End; i++)
            {
                Item it = items[i];
                if (!it.Frozen && (Math.Abs(violation) < 0.001f || (violation > 0f ? it.Violation > 0f : it.Violation < 0f)))
                    it.Frozen = true;
            }
        }
    }

    /// <summary>The automatic minimum main size (§4.5): the min-content size, at most the specified
    /// size; none for an item that does not show its overflow.</summary>
    private static float AutoMin(FlexContext ctx, Item it)
    {
        // Cached on the Item, which lives for one Flex call.
        if (!float.IsNaN(it.AutoMin))
            return it.AutoMin;
        bool row = ctx.Row;
        float pbMain = PbMain(it, row);
        // An item that does not show its overflow may shrink to its padding and border.
        if (it.Style.Overflow != Overflow.Visible)
            return it.AutoMin = pbMain;
        // Measured at min-content on the main axis (-∞), with the same cross size as the basis.
        LayoutSize size = Compute(it.Node, Ask(row, float.NaN, MeasureCross(ctx, it), ctx.InnerW, ctx.InnerH,
            float.NegativeInfinity, AvailInner(ctx.AvailCross, MarginCross(it, row))));
        float min = row ? size.Width : size.Height;
        float specified = row ? it.W : it.H;
        if (!float.IsNaN(specified))
            min = Math.Min(min, specified);
        // Capped by the maximum main size, but never below the padding and border.
        return it.AutoMin = Math.Max(Math.Min(min, row ? it.MaxW : it.MaxH), pbMain);
    }

    private sealed record FlexContext(bool Row, bool SingleLine, float InnerW, float InnerH, float AvailCross)
    {
        public float InnerCross => Row ? InnerH : InnerW;
    }

    /// <summary>The cross size an item is measured at: its own, or the container's when it is
    /// stretched across a single line of known cross size (§9.8); NaN otherwise.</summary>
    private static float MeasureCross(FlexContext ctx, Item it)
    {
        // Returns NaN when the item is neither sized nor stretched across a known single line.
        bool row = ctx.Row;
        float own = row ? it.H : it.W;
        if (!float.IsNaN(own))
            return own;
        if (it.Align == Align.Stretch && !AutoCross(it, row) && ctx.SingleLine && !float.IsNaN(ctx.InnerCross))
            return ClampCross(it, row, ctx.InnerCross - MarginCross(it, row));
        return float.NaN;
    }

    /// <summary>A sizing question along main and cross axes.</summary>
    private static LayoutInput Ask(bool row, float main, float cross, float parentW, float parentH, float availMain, float availCross) =>
        row ? new(main, cross, parentW, parentH, availMain, availCross, false)
            : new(cross, main, parentW, parentH, availCross, availMain, false);

    /// <summary>
    /// Turns inner main and cross sizes back into a border-box width and height.
    /// </summary>
    private static LayoutSize Size(bool row, float main, float cross, Sides pb) =>
        row ? new(main + pb.Horizontal, cross + pb.Vertical) : new(cross + pb.Horizontal, main + pb.Vertical);

    /// <summary>
    /// The content box's limits from the container's min and max sizes (an unset max is infinite),
    /// and the space its content may take: the known inner size, else the available space within the max.
    /// </summary>
    private static (float MinW, float MinH, float MaxW, float MaxH, float AvailW, float AvailH) ContentLimits(
        LayoutStyle st, in LayoutInput inp, Sides pb, float innerW, float innerH)
    {
        // Min and max are turned into content-box sizes so they compare with inner sizes.
        bool contentBox = st.BoxSizing == BoxSizing.ContentBox;
        float minW = Inner(BoxSize(st.MinWidth, inp.ParentW, pb.Horizontal, contentBox), pb.Horizontal);
        float minH = Inner(BoxSize(st.MinHeight, inp.ParentH, pb.Vertical, contentBox), pb.Vertical);
        float maxW = Inner(BoxSize(st.MaxWidth, inp.ParentW, pb.Horizontal, contentBox), pb.Horizontal);
        float maxH = Inner(BoxSize(st.MaxHeight, inp.ParentH, pb.Vertical, contentBox), pb.Vertical);
        maxW = float.IsNaN(maxW) ? Inf : maxW;
        maxH = float.IsNaN(maxH) ? Inf : maxH;
        // Min(+∞, max) turns a max-content question into the max size, while -∞ stays a
        // min-content question.
        float availW = !float.IsNaN(innerW) ? innerW : Math.Min(AvailInner(inp.AvailW, pb.Horizontal), maxW);
        float availH = !float.IsNaN(innerH) ? innerH : Math.Min(AvailInner(inp.AvailH, pb.Vertical), maxH);
        return (minW, minH, maxW, maxH, availW, availH);
    }

    /// <summary>A border-box size less padding and border; NaN stays NaN.</summary>
    private static float Inner(float v, float pb) => float.IsNaN(v) ? v : Math.Max(0f, v - pb);

    /// <summary>Available space less some edges; max-content and min-content stay as they are.</summary>
    private static float AvailInner(float avail, float edges) => float.IsFinite(avail) ? Math.Max(0f, avail - edges) : avail;

    private static float PbMain(Item it, bool row) => row ? it.Pb.Horizontal : it.Pb.Vertical;
    private static float MarginMain(Item it, bool row) => row ? it.Margin.Horizontal : it.Margin.Vertical;
    private static float MarginCross(Item it, bool row) => row ? it.Margin.Vertical : it.Margin.Horizontal;
    private static bool AutoCross(Item it, bool row) => row ? it.AutoTop || it.AutoBottom : it.AutoLeft || it.AutoRight;
    /// <summary>
    /// Clamps on whichever axis is the cross axis.
    /// </summary>
    private static float ClampCross(Item it, bool row, float v) =>
        row ? Clamp(v, it.MinH, it.MaxH, it.Pb.Vertical) : Clamp(v, it.MinW, it.MaxW, it.Pb.Horizontal);

    /// <summary>A line's outer main size: hypothetical or target sizes, margins and gaps.</summary>
    private static float Outer(Item[] items, Line line, bool row, float gap, bool hypothetical)
    {
        // Math.Max keeps an empty line from counting minus one gap.
        float sum = gap * Math.Max(0, line.End - line.Start - 1);
        for (int i = line.Start; i < line.End; i++)
            sum += (hypothetical ? items[i].Hypo : items[i].Target) + MarginMain(items[i], row);
        return sum;
    }

    /// <summary>align-self, with auto taking the container's align-items (auto there: stretch).</summary>
    private static Align SelfAlign(Align self, Align items) =>
        self != Align.Auto ? self : items != Align.Auto ? items : Align.Stretch;

    // Distribution modes: 0 start, 1 center, 2 end, 3 space-between, 4 space-around, 5 space-evenly.
    private static int JustifyMode(Justify j) => j switch
    {
        Justify.Center => 1, Justify.FlexEnd => 2, Justify.SpaceBetween => 3,
        Justify.SpaceAround => 4, Justify.SpaceEvenly => 5, _ => 0,
    };

    /// <summary>
    /// Auto, start, stretch and baseline all map to start, which is also where stretch goes when
    /// there is no free space to spread.
    /// </summary>
    private static int AlignMode(Align a) => a switch
    {
        Align.Center => 1, Align.FlexEnd => 2, Align.SpaceBetween => 3,
        Align.SpaceAround => 4, Align.SpaceEvenly => 5, _ => 0,
    };

    /// <summary>An item's own alignment: start (also stretch and baseline), center or end.</summary>
    private static int SelfMode(Align a) => a switch { Align.Center => 1, Align.FlexEnd => 2, _ => 0 };

    /// <summary>Swaps start and end, for reversed directions.</summary>
    private static int Flip(int mode, bool flip) => !flip ? mode : mode == 0 ? 2 : mode == 2 ? 0 : mode;

    /// <summary>
    /// A position of 0, 0.5 or 1 across the free space; the space-distributing modes count as
    /// start.
    /// </summary>
    private static float Fraction(int mode) => mode switch { 1 => 0.5f, 2 => 1f, _ => 0f };
}
