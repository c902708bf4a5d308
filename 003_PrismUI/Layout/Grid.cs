/*
 * Lays out a grid container and its children in one pass over a shared set of mutable Track
 * objects. Grid expands the column and row templates into track lists and line names, places every
 * in-flow child on cell ranges, and builds tracks for the explicit grid plus any implicit tracks
 * the placements need. It sizes columns before rows, because each row contribution measures an
 * item at the width its column bases give it. On a measuring pass it returns the size there;
 * otherwise it positions the tracks, fits each item into its area and then places absolutely
 * positioned children against the finished box.
 */
namespace Prism.Layout;

internal static partial class Engine
{
    /// <summary>A grid track being sized: its sizing function, base size and growth limit.</summary>
    private sealed class Track(TrackSizingFunction f)
    {
        /// <summary>
        /// The track's sizing function; its min and max breadths drive every sizing step.
        /// </summary>
        public readonly TrackSizingFunction F = f;
        /// <summary>
        /// Resolved breadth kinds, set by SizeTracks: a fixed breadth that cannot be resolved (a
        /// percentage of an unknown size) becomes Auto, and a collapsed track becomes Points.
        /// </summary>
        public BreadthKind MinKind, MaxKind;
        /// <summary>
        /// Base is the working and final size; Limit is the growth limit and stays positive
        /// infinity while unbounded during intrinsic sizing; Start is the offset that Position sets
        /// along the axis.
        /// </summary>
        public float Base, Limit, Start;
        /// <summary>
        /// Set only for auto-fit tracks that no item covers; such a track is sized to zero and adds
        /// no gap in Total, Position or FrSize.
        /// </summary>
        public bool Collapsed;
        /// <summary>
        /// A track is flexible only through its max breadth, so a collapsed track, whose MaxKind
        /// becomes Points, never counts as flexible.
        /// </summary>
        public bool IsFlex => MaxKind == BreadthKind.Fr;
    }

    /// <summary>
    /// Grid layout (CSS Grid Layout §7-§11): explicit tracks with repeats and line names, implicit
    /// tracks, line-based and automatic placement, and the track sizing algorithm with intrinsic
    /// and flexible tracks. Implicit tracks come only after the explicit grid.
    /// </summary>
    private static LayoutSize Grid(LayoutNode node, in LayoutInput inp, Sides padding, Sides border)
    {
        LayoutStyle st = node.Style;
        Sides pb = padding + border;
        float innerW = Inner(inp.KnownW, pb.Horizontal), innerH = Inner(inp.KnownH, pb.Vertical);
        // A measuring pass with both inner sizes known needs no track work, because the box is
        // exactly the known size.
        if (!inp.Perform && !float.IsNaN(innerW) && !float.IsNaN(innerH))
            return new(inp.KnownW, inp.KnownH);
        var (minW, minH, maxW, maxH, availW, availH) = ContentLimits(st, inp, pb, innerW, innerH);
        // Gaps resolve against the inner size on their own axis, which can be NaN here.
        float gapX = Gap(st, Gutter.Column, innerW), gapY = Gap(st, Gutter.Row, innerH);

        var nodes = new List<LayoutNode>();
        var absolute = new List<LayoutNode>();
        Collect(node, nodes, absolute);
        var items = new Item[nodes.Count];
        for (int i = 0; i < items.Length; i++)
            items[i] = Resolve(nodes[i], float.NaN, float.NaN);

        // The explicit grid (§7.2), an automatic repeat filling the container's size or maximum.
        var colNames = new List<List<string>>();
        var rowNames = new List<List<string>>();
        // Auto repeats fit the known inner width, else a finite max width, else NaN, which makes
        // Expand repeat them once; colNames ends up with one name list per line, so it has one
        // more entry than the template has tracks.
        List<TrackSizingFunction> colTemplate = Expand(st.GridTemplateColumns, float.IsNaN(innerW) ? (float.IsFinite(maxW) ? maxW : float.NaN) : innerW, gapX, colNames, out int fitCol0, out int fitCol1);
        List<TrackSizingFunction> rowTemplate = Expand(st.GridTemplateRows, float.IsNaN(innerH) ? (float.IsFinite(maxH) ? maxH : float.NaN) : innerH, gapY, rowNames, out int fitRow0, out int fitRow1);

        // Placement (§8).
        Place(items, st, colTemplate.Count, rowTemplate.Count, colNames, rowNames);
        // Placement can put items past the explicit tracks, so each axis grows to the largest
        // exclusive end line; Col1 and Row1 are one past the last track spanned.
        int colCount = colTemplate.Count, rowCount = rowTemplate.Count;
        foreach (Item it in items)
        {
            colCount = Math.Max(colCount, it.Col1);
            rowCount = Math.Max(rowCount, it.Row1);
        }
        Track[] cols = Tracks(colTemplate, st.GridAutoColumns, colCount, items, fitCol0, fitCol1, columns: true);
        Track[] rows = Tracks(rowTemplate, st.GridAutoRows, rowCount, items, fitRow0, fitRow1, columns: false);

        // Column sizes from the items' widths, then row sizes from their heights at those widths (§11).
        bool stretchCols = st.JustifyContent is Justify.FlexStart or Justify.Stretch;
        bool stretchRows = st.AlignContent is Align.Stretch or Align.Auto;
        // Column contributions ignore the item's area and use only the container's inner sizes.
        SizeTracks(cols, items, true, innerW, availW, gapX, stretchCols, (it, max) => ContributionW(it, max, innerW, innerH));
        // With an unknown inner width, the grid is as wide as its tracks and gaps, clamped to the
        // content limits.
        float gridW = !float.IsNaN(innerW) ? innerW : Clamp(Total(cols, gapX), minW, maxW, 0f);
        // This must run after the column sizing above, since ContributionH sums cols[].Base to
        // find each item's available width.
        SizeTracks(rows, items, false, innerH, availH, gapY, stretchRows, (it, max) => ContributionH(it, st, cols, gapX, gridW, innerH));
        float gridH = !float.IsNaN(innerH) ? innerH : Clamp(Total(rows, gapY), minH, maxH, 0f);
        var result = new LayoutSize(gridW + pb.Horizontal, gridH + pb.Vertical);
        if (!inp.Perform)
            return result;

        // Position fills in each Track.Start; both axes are positioned before any item is placed.
        Position(cols, gridW, gapX, JustifyMode(st.JustifyContent));
        Position(rows, gridH, gapY, AlignMode(st.AlignContent));
        foreach (Item placed in items)
        {
            // The area runs from its first track's start to its last track's end, gaps included;
            // for example, columns at 0 (width 100) and 110 (width 50) give areaX 0 and areaW 160.
            float areaX = cols[placed.Col0].Start, areaW = End(cols[placed.Col1 - 1]) - areaX;
            float areaY = rows[placed.Row0].Start, areaH = End(rows[placed.Row1 - 1]) - areaY;
            // Percentages of a grid item are of its grid area.
            Item it = Resolve(placed.Node, areaW, areaH);
            // The item's own justify-self is combined with the container's justify-items default.
            Align justify = SelfAlign(it.Style.JustifySelf, st.JustifyItems);
            Align align = SelfAlign(it.Style.AlignSelf, st.AlignItems);
            float w = ItemWidth(it, justify, areaW, areaH);
            float h = it.H;
            // An unknown height comes from the aspect ratio, else from stretching into the area
            // when neither vertical margin is auto, else from measuring the item at width w.
            if (float.IsNaN(h))
            {
                if (it.Style.AspectRatio > 0f)
                    h = Clamp(w / it.Style.AspectRatio, it.MinH, it.MaxH, it.Pb.Vertical);
                else if (align == Align.Stretch && !it.AutoTop && !it.AutoBottom)
                    h = Clamp(areaH - it.Margin.Vertical, it.MinH, it.MaxH, it.Pb.Vertical);
                else
                    h = Clamp(Compute(it.Node, new(w, float.NaN, areaW, areaH, w, AvailInner(areaH, it.Margin.Vertical), false)).Height, it.MinH, it.MaxH, it.Pb.Vertical);
            }
            // AlignInArea takes the item's margins by ref and adds to them whatever space auto
            // margins absorb, so Place below sees the grown margins.
            float x = AlignInArea(ref it.Margin, it.AutoLeft, it.AutoRight, areaW - w, SelfMode(justify), horizontal: true);
            float y = AlignInArea(ref it.Margin, it.AutoTop, it.AutoBottom, areaH - h, SelfMode(align), horizontal: false);
            // Area offsets are relative to the content box, so padding and border are added back
            // here.
            Place(it, pb.Left + areaX + x, pb.Top + areaY + y, w, h, areaW, areaH);
        }
        // Absolutely positioned children take no part in track sizing and are placed against the
        // final border box.
        foreach (LayoutNode child in absolute)
            PlaceAbsolute(child, result.Width, result.Height, border, pb, 0f, 0f);
        return result;
    }

    /// <summary>
    /// The far edge of a track; it is meaningful only after Position has set Start.
    /// </summary>
    private static float End(Track t) => t.Start + t.Base;

    /// <summary>The sum of the track sizes and the gaps between them.</summary>
    private static float Total(Track[] tracks, float gap)
    {
        // Collapsed tracks still add their base, which SizeTracks has set to zero, but they add no
        // gap: tracks 100, collapsed and 50 with a gap of 10 total 160.
        float sum = 0f;
        int shown = 0;
        foreach (Track t in tracks)
        {
            sum += t.Base;
            shown += t.Collapsed ? 0 : 1;
        }
        return sum + gap * Math.Max(0, shown - 1);
    }

    /// <summary>Places the tracks along the axis, sharing free space by justify- or align-content.</summary>
    private static void Position(Track[] tracks, float size, float gap, int mode)
    {
        // Only tracks that are not collapsed count toward the spaces that Distribute shares out.
        int shown = tracks.Count(t => !t.Collapsed);
        (float pos, float between) = Distribute(size - Total(tracks, gap), shown, mode);
        foreach (Track t in tracks)
        {
            // A collapsed track gets the current position without advancing it, so it sits at the
            // next track's start with zero size.
            t.Start = pos;
            if (!t.Collapsed)
                pos += t.Base + gap + between;
        }
    }

    /// <summary>An item's offset in its area on one axis: auto margins take the free space, else its alignment.</summary>
    private static float AlignInArea(ref Sides m, bool autoStart, bool autoEnd, float free, int mode, bool horizontal)
    {
        // Free space is measured outside the margins, so a negative value means the item overflows
        // its area.
        free -= horizontal ? m.Horizontal : m.Vertical;
        // Mode 1 centres the item and mode 2 pushes it to the end; any other mode keeps it at the
        // start.
        float offset = mode switch { 1 => free / 2, 2 => free, _ => 0f };
        // Auto margins win over alignment only when there is positive free space; both auto split
        // it evenly, so 40 free gives 20 on each side.
        if ((autoStart || autoEnd) && free > 0f)
        {
            float s = autoStart ? (autoEnd ? free / 2 : free) : 0f, e = autoEnd ? free - s : 0f;
            m = horizontal ? m with { Left = m.Left + s, Right = m.Right + e } : m with { Top = m.Top + s, Bottom = m.Bottom + e };
            offset = 0f;
        }
        // The returned offset includes the start margin, which already holds any auto share added
        // above.
        return offset + (horizontal ? m.Left : m.Top);
    }

    /// <summary>A grid item's width in an area: its own, stretched, or fit to its content.</summary>
    private static float ItemWidth(Item it, Align justify, float areaW, float areaH)
    {
        // A definite width always wins over stretching or measuring.
        if (!float.IsNaN(it.W))
            return it.W;
        // Stretching is skipped when an auto horizontal margin is set, or when an aspect ratio
        // with a definite height fixes the width instead.
        if (justify == Align.Stretch && !it.AutoLeft && !it.AutoRight && !(it.Style.AspectRatio > 0f && !float.IsNaN(it.H)))
            return Clamp(areaW - it.Margin.Horizontal, it.MinW, it.MaxW, it.Pb.Horizontal);
        // The item is measured with no width so its content decides the width, given the area's
        // inner space less margins.
        LayoutSize size = Compute(it.Node, new(float.NaN, it.H, areaW, areaH, AvailInner(areaW, it.Margin.Horizontal), AvailInner(areaH, it.Margin.Vertical), false));
        return Clamp(size.Width, it.MinW, it.MaxW, it.Pb.Horizontal);
    }

    /// <summary>An item's outer min-content or max-content width.</summary>
    private static float ContributionW(Item it, bool max, float innerW, float innerH)
    {
        // Returns an outer width, margins included, so track bases compare directly against it.
        float w = it.W;
        if (float.IsNaN(w))
        {
            // For the min-content case, an item whose overflow is not visible contributes only its
            // clamped minimum, starting from zero, instead of its content.
            if (!max && it.Style.Overflow != Overflow.Visible)
                w = Clamp(0f, it.MinW, it.MaxW, it.Pb.Horizontal);
            else
            {
                // A ref to the matching cache field on the item; a NaN there means it has not been
                // measured yet.
                ref float cached = ref max ? ref it.MaxContentW : ref it.MinContentW;
                if (float.IsNaN(cached))
                    cached = Compute(it.Node, new(float.NaN, it.H, innerW, innerH, max ? Inf : float.NegativeInfinity, Inf, false)).Width;
                w = Clamp(cached, it.MinW, it.MaxW, it.Pb.Horizontal);
            }
        }
        return w + it.Margin.Horizontal;
    }

    /// <summary>An item's outer height at the width its columns give it.</summary>
    private static float ContributionH(Item placed, LayoutStyle grid, Track[] cols, float gapX, float gridW, float innerH)
    {
        // The available width is the sum of the spanned column bases plus a gap before each column
        // after the first that is not collapsed: columns 100 and 50 with a gap of 10 give 160.
        float areaW = 0f;
        for (int c = placed.Col0; c < placed.Col1; c++)
            areaW += cols[c].Base + (c > placed.Col0 && !cols[c].Collapsed ? gapX : 0f);
        // The item is resolved against that width so its percentage widths follow its columns
        // during row sizing.
        Item it = Resolve(placed.Node, areaW, float.NaN);
        float h = it.H;
        if (float.IsNaN(h))
        {
            float w = ItemWidth(it, SelfAlign(it.Style.JustifySelf, grid.JustifyItems), areaW, float.NaN);
            // The row height comes from the aspect ratio when there is one; otherwise the item is
            // measured at the width it would get in the area.
            h = it.Style.AspectRatio > 0f ? w / it.Style.AspectRatio
                : Compute(it.Node, new(w, float.NaN, areaW, innerH, w, Inf, false)).Height;
            h = Clamp(h, it.MinH, it.MaxH, it.Pb.Vertical);
        }
        return h + it.Margin.Vertical;
    }

    /// <summary>
    /// Expands a track list's repeats into its tracks and the names of each line. An automatic
    /// repeat repeats as often as fits in <paramref name="space"/> (once when it is unknown); an
    /// auto-fit one gives its tracks' range in <paramref name="fit0"/>..<paramref name="fit1"/>.
    /// </summary>
    private static List<TrackSizingFunction> Expand(TrackList list, float space, float gap, List<List<string>> names, out int fit0, out int fit1)
    {
        // Both fit bounds stay 0 when there is no auto-fit repeat, which leaves Tracks an empty
        // collapse range.
        fit0 = fit1 = 0;
        var tracks = new List<TrackSizingFunction>();
        // names always holds one entry per line, starting with the first line before any track.
        names.Add([]);
        int autoCount = 1;
        // A segment with a count of zero or less is an automatic repeat; a negative count marks
        // auto-fit, and only the first such segment sets the repeat count.
        TrackRepeat? auto = list.Segments.FirstOrDefault(s => s.Count <= 0);
        if (auto != null && !float.IsNaN(space))
        {
            float fixedSum = 0f, repSum = 0f;
            int others = 0;
            foreach (TrackRepeat seg in list.Segments)
            {
                foreach (TrackSizingFunction t in seg.Tracks)
                {
                    // Each track counts as its fixed max breadth, or its fixed min breadth when
                    // the max is not fixed, as in §7.2.3.2.
                    float v = t.Max.Fixed(space);
                    if (float.IsNaN(v))
                        v = t.Min.Fixed(space);
                    v = Fin(v);
                    if (seg == auto)
                        repSum += v;
                    else
                    {
                        fixedSum += v * seg.Count;
                        others += seg.Count;
                    }
                }
            }
            // One repetition costs its tracks plus one gap per track; with space 500, gap 10 and
            // one 100-wide repeated track, (500 - 0 + 10) / 110 = 4.6, giving 4 tracks that take
            // 430.
            float per = repSum + gap * auto.Tracks.Length;
            if (per > 0f)
                autoCount = Math.Clamp((int)MathF.Floor((space - fixedSum - gap * (others - 1)) / per + 0.0001f), 1, 1000);
        }
        foreach (TrackRepeat seg in list.Segments)
        {
            // The auto-fit range covers every track that the repeat adds, across all its
            // repetitions.
            if (seg.Count < 0)
                fit0 = tracks.Count;
            for (int r = seg.Count > 0 ? seg.Count : autoCount; r > 0; r--)
            {
                // A repeat's leading names join the line that is already last, so they merge with
                // the names of the previous segment's final line.
                names[^1].AddRange(seg.Names[0]);
                for (int t = 0; t < seg.Tracks.Length; t++)
                {
                    tracks.Add(seg.Tracks[t]);
                    // Each track opens a new line; the names are copied so later merges into that
                    // line leave the segment's own lists unchanged.
                    names.Add([.. seg.Names[t + 1]]);
                }
            }
            if (seg.Count < 0)
                fit1 = tracks.Count;
        }
        return tracks;
    }

    /// <summary>The tracks of one axis: the explicit ones, then implicit ones from grid-auto-*.</summary>
    private static Track[] Tracks(List<TrackSizingFunction> template, TrackSizingFunction[] implicitSizes, int count, Item[] items, int fit0, int fit1, bool columns)
    {
        var tracks = new Track[count];
        for (int i = 0; i < count; i++)
        {
            // Implicit tracks cycle through the grid-auto sizes: with 2 explicit tracks and sizes
            // [a, b], track 4 uses (4 - 2) % 2 = 0, so a; with no sizes they are Auto.
            TrackSizingFunction f = i < template.Count ? template[i]
                : implicitSizes.Length > 0 ? implicitSizes[(i - template.Count) % implicitSizes.Length] : TrackSizingFunction.Auto;
            tracks[i] = new Track(f);
            // An auto-fit track that no item is in collapses, with its gaps.
            if (i >= fit0 && i < fit1)
                tracks[i].Collapsed = !items.Any(it => columns ? it.Col0 <= i && i < it.Col1 : it.Row0 <= i && i < it.Row1);
        }
        return tracks;
    }

    /// <summary>The track sizing algorithm (§11.4-§11.8) for one axis.</summary>
    private static void SizeTracks(Track[] tracks, Item[] items, bool columns, float inner, float avail, float gap, bool stretch, Func<Item, bool, float> contribution)
    {
        // Initialize (§11.4): fixed sizes; a percentage of an unknown size counts as auto.
        foreach (Track t in tracks)
        {
            // Fixed returns NaN for a breadth it cannot resolve to a length, which the following
            // lines rely on.
            float min = t.F.Min.Fixed(inner), max = t.F.Max.Fixed(inner);
            t.MinKind = GridParser.IsFixed(t.F.Min) && float.IsNaN(min) ? BreadthKind.Auto : t.F.Min.Kind;
            t.MaxKind = GridParser.IsFixed(t.F.Max) && float.IsNaN(max) ? BreadthKind.Auto : t.F.Max.Kind;
            t.Base = float.IsNaN(min) ? 0f : min;
            // An unresolved max breadth means an unlimited limit, and a limit below the base is
            // raised to it.
            t.Limit = float.IsNaN(max) ? Inf : Math.Max(max, t.Base);
            if (t.Collapsed)
            {
                // Zero size with fixed kinds keeps collapsed tracks out of every later growth
                // step, since none of those steps selects Points tracks.
                t.Base = t.Limit = 0f;
                t.MinKind = t.MaxKind = BreadthKind.Points;
            }
        }

        // Intrinsic sizes (§11.5): single-track items, then spanning items by span, then items in flexible tracks.
        var spanning = new List<Item>();
        foreach (Item it in items)
        {
            (int a, int b) = columns ? (it.Col0, it.Col1) : (it.Row0, it.Row1);
            bool flex = false;
            for (int i = a; i < b; i++)
                flex |= tracks[i].IsFlex;
            // Items spanning several tracks or touching a flexible track are deferred, so
            // single-track contributions are settled first.
            if (b - a > 1 || flex)
            {
                spanning.Add(it);
                continue;
            }
            Track t = tracks[a];
            // A track fixed on both sides ignores its content.
            if (t.MinKind is BreadthKind.Points or BreadthKind.Percent && t.MaxKind is BreadthKind.Points or BreadthKind.Percent)
                continue;
            // The max-content contribution is measured only if a min or max breadth needs it, so
            // min-content tracks save a Compute call.
            float minC = contribution(it, false), maxC = t.MinKind == BreadthKind.MaxContent || t.MaxKind != BreadthKind.MinContent ? contribution(it, true) : minC;
            if (t.MinKind is BreadthKind.Auto or BreadthKind.MinContent)
                t.Base = Math.Max(t.Base, minC);
            else if (t.MinKind == BreadthKind.MaxContent)
                t.Base = Math.Max(t.Base, maxC);
            if (t.MaxKind is BreadthKind.Auto or BreadthKind.MaxContent or BreadthKind.MinContent)
            {
                float c = t.MaxKind == BreadthKind.MinContent ? minC : maxC;
                // The first contribution replaces an unlimited limit outright; later ones can only
                // raise it.
                t.Limit = float.IsPositiveInfinity(t.Limit) ? c : Math.Max(t.Limit, c);
            }
            t.Limit = Math.Max(t.Limit, t.Base);
        }
        // Spanning items are handled from the smallest span to the largest, so narrow spans settle
        // bases before wider ones share what is left.
        spanning.Sort((x, y) => (columns ? x.Col1 - x.Col0 : x.Row1 - x.Row0).CompareTo(columns ? y.Col1 - y.Col0 : y.Row1 - y.Row0));
        foreach (Item it in spanning)
        {
            (int a, int b) = columns ? (it.Col0, it.Col1) : (it.Row0, it.Row1);
            bool flex = false;
            // Both sums start with the gaps inside the span, since the contribution has to cover
            // them as well.
            float bases = gap * (b - a - 1), limits = bases;
            for (int i = a; i < b; i++)
            {
                flex |= tracks[i].IsFlex;
                bases += tracks[i].Base;
                // An unlimited limit counts as the base, so a span can still receive growth on its
                // limits.
                limits += float.IsPositiveInfinity(tracks[i].Limit) ? tracks[i].Base : tracks[i].Limit;
            }
            // Items crossing a flexible track grow only the flexible tracks' base sizes.
            Grow(tracks, a, b, contribution(it, false) - bases, t => flex ? t.IsFlex : t.MinKind is BreadthKind.Auto or BreadthKind.MinContent or BreadthKind.MaxContent, limit: false);
            // Growth limits grow only for items that cross no flexible track.
            if (!flex)
                Grow(tracks, a, b, contribution(it, true) - limits, t => t.MaxKind is BreadthKind.Auto or BreadthKind.MinContent or BreadthKind.MaxContent, limit: true);
        }
        foreach (Track t in tracks)
            t.Limit = float.IsPositiveInfinity(t.Limit) ? t.Base : Math.Max(t.Limit, t.Base);

        // Maximize (§11.6): free space grows the tracks to their limits.
        float space = !float.IsNaN(inner) ? inner : avail;
        // With infinite space, every non-flexible track jumps straight to its limit.
        if (float.IsPositiveInfinity(space))
        {
            foreach (Track t in tracks)
                if (!t.IsFlex)
                    t.Base = t.Limit;
        }
        else if (float.IsFinite(space))
        {
            // Free space is shared evenly, and tracks that hit their limit drop out: 90 over three
            // tracks gives 30 each, and if one has only 10 room, the next round shares the
            // remaining 20 over two.
            for (int round = 0; round < tracks.Length; round++)
            {
                float free = space - Total(tracks, gap);
                var growing = tracks.Where(t => !t.IsFlex && t.Base < t.Limit).ToList();
                if (free <= 0.001f || growing.Count == 0)
                    break;
                float share = free / growing.Count;
                foreach (Track t in growing)
                    t.Base = Math.Min(t.Limit, t.Base + share);
            }
        }

        // Flexible tracks (§11.7): an fr's size fills the known size, else fits the content.
        if (tracks.Any(t => t.IsFlex))
        {
            float fr;
            // With a known size, fr fills it exactly; otherwise fr is found from the content.
            if (!float.IsNaN(inner))
                fr = FrSize(tracks, 0, tracks.Length, inner, gap);
            else
            {
                fr = 0f;
                foreach (Track t in tracks)
                    if (t.IsFlex)
                        fr = Math.Max(fr, t.F.Max.Value > 1f ? t.Base / t.F.Max.Value : t.Base);
                // Negative infinity as available space skips the items' max-content needs, so only
                // the tracks' bases set fr.
                if (!float.IsNegativeInfinity(avail))
                {
                    foreach (Item it in items)
                    {
                        (int a, int b) = columns ? (it.Col0, it.Col1) : (it.Row0, it.Row1);
                        bool flex = false;
                        for (int i = a; i < b; i++)
                            flex |= tracks[i].IsFlex;
                        if (flex)
                            fr = Math.Max(fr, FrSize(tracks, a, b, contribution(it, true), gap));
                    }
                }
                // The grid keeps within the space it has.
                float total = 0f;
                foreach (Track t in tracks)
                    total += t.IsFlex ? Math.Max(t.Base, fr * t.F.Max.Value) : t.Base;
                // If the grown tracks plus gaps overflow a finite available space, fr is
                // recomputed to fill exactly that space.
                if (float.IsFinite(avail) && total + gap * Math.Max(0, tracks.Length - 1) > avail)
                    fr = FrSize(tracks, 0, tracks.Length, avail, gap);
            }
            foreach (Track t in tracks)
                if (t.IsFlex)
                    t.Base = Math.Max(t.Base, fr * t.F.Max.Value);
        }

        // Stretch auto tracks (§11.8) when the content distribution is normal or stretch.
        if (stretch && !float.IsNaN(inner))
        {
            float free = inner - Total(tracks, gap);
            // Only non-collapsed tracks with an auto max breadth stretch: 60 free over 3 such
            // tracks adds 20 to each.
            var autos = tracks.Where(t => t.MaxKind == BreadthKind.Auto && !t.Collapsed).ToList();
            if (free > 0f && autos.Count > 0)
                foreach (Track t in autos)
                    t.Base += free / autos.Count;
        }
    }

    /// <summary>Shares extra space equally among the tracks from <paramref name="a"/> to <paramref name="b"/>
    /// that <paramref name="takes"/>, growing base sizes (or growth limits).</summary>
    private static void Grow(Track[] tracks, int a, int b, float extra, Func<Track, bool> takes, bool limit)
    {
        // The negated test also returns for NaN extra space, not just for zero or negative.
        if (!(extra > 0f))
            return;
        int n = 0;
        for (int i = a; i < b; i++)
            n += takes(tracks[i]) ? 1 : 0;
        if (n == 0)
            return;
        for (int i = a; i < b; i++)
        {
            Track t = tracks[i];
            if (!takes(t))
                continue;
            if (limit)
                t.Limit = (float.IsPositiveInfinity(t.Limit) ? t.Base : t.Limit) + extra / n;
            else
                t.Base += extra / n;
        }
    }

    /// <summary>The size of one fr filling <paramref name="space"/> with the tracks from
    /// <paramref name="a"/> to <paramref name="b"/> (§11.7.1).</summary>
    private static float FrSize(Track[] tracks, int a, int b, float space, float gap)
    {
        var inflexible = new HashSet<int>();
        while (true)
        {
            int shown = 0;
            for (int i = a; i < b; i++)
                shown += tracks[i].Collapsed ? 0 : 1;
            // Gaps are taken out only between tracks that are not collapsed, and the bases of
            // every track not treated as flexible are taken out too.
            float left = space - gap * Math.Max(0, shown - 1), factors = 0f;
            for (int i = a; i < b; i++)
            {
                if (tracks[i].IsFlex && !inflexible.Contains(i))
                    factors += tracks[i].F.Max.Value;
                else
                    left -= tracks[i].Base;
            }
            // The factor sum is at least 1, so flexible tracks whose factors add up to less than 1
            // share only part of the space.
            float fr = Math.Max(0f, left) / Math.Max(factors, 1f);
            bool changed = false;
            for (int i = a; i < b; i++)
            {
                // A flexible track whose base beats its fr share is treated as inflexible and the
                // loop retries: space 300 with two 1fr tracks, one of base 200, gives 150, then
                // 100 once that track drops out.
                if (tracks[i].IsFlex && !inflexible.Contains(i) && tracks[i].Base > fr * tracks[i].F.Max.Value)
                {
                    inflexible.Add(i);
                    changed = true;
                }
            }
            // Each retry marks at least one more track as inflexible, so the loop ends after at
            // most one round per track.
            if (!changed)
                return fr;
        }
    }

    /// <summary>Places the items on the grid (§8.5): definite positions first, then items locked to
    /// a row (or column), then the rest in auto-flow order.</summary>
    private static void Place(Item[] items, LayoutStyle st, int explicitCols, int explicitRows, List<List<string>> colNames, List<List<string>> rowNames)
    {
        bool byColumn = st.GridAutoFlow is GridAutoFlow.Column or GridAutoFlow.ColumnDense;
        bool dense = st.GridAutoFlow is GridAutoFlow.RowDense or GridAutoFlow.ColumnDense;
        // Placement runs along the flow's "minor" axis (columns when flowing by row) and adds
        // "major" tracks (rows) as needed.
        var major = new (int Start, int Span)[items.Length];
        var minor = new (int Start, int Span)[items.Length];
        // The minor axis starts at the explicit count and grows to fit definite placements or, for
        // auto ones, at least their span.
        int minorCount = byColumn ? explicitRows : explicitCols;
        for (int i = 0; i < items.Length; i++)
        {
            LayoutStyle s = items[i].Style;
            var col = Span(s.GridColumnStart, s.GridColumnEnd, explicitCols, colNames);
            var row = Span(s.GridRowStart, s.GridRowEnd, explicitRows, rowNames);
            (major[i], minor[i]) = byColumn ? (col, row) : (row, col);
            minorCount = Math.Max(minorCount, minor[i].Start < 0 ? minor[i].Span : minor[i].Start + minor[i].Span);
        }
        // Cells are (major, minor) pairs, so the same code serves row and column flow.
        var taken = new HashSet<(int, int)>();
        bool Free(int maj, int min, int i)
        {
            for (int a = maj; a < maj + major[i].Span; a++)
                for (int b = min; b < min + minor[i].Span; b++)
                    if (taken.Contains((a, b)))
                        return false;
            return true;
        }
        void Take(int i)
        {
            for (int a = major[i].Start; a < major[i].Start + major[i].Span; a++)
                for (int b = minor[i].Start; b < minor[i].Start + minor[i].Span; b++)
                    taken.Add((a, b));
        }
        for (int i = 0; i < items.Length; i++)
            if (major[i].Start >= 0 && minor[i].Start >= 0)
                Take(i);
        // Items locked to a major track.
        var cursors = new Dictionary<int, int>();
        for (int i = 0; i < items.Length; i++)
        {
            if (major[i].Start < 0 || minor[i].Start >= 0)
                continue;
            // Without dense packing, each major track keeps its own cursor, so the next locked
            // item in that track starts after the previous one.
            int c = dense ? 0 : cursors.GetValueOrDefault(major[i].Start);
            while (!Free(major[i].Start, c, i))
                c++;
            minor[i].Start = c;
            cursors[major[i].Start] = c + minor[i].Span;
            minorCount = Math.Max(minorCount, c + minor[i].Span);
            Take(i);
        }
        // The rest, with the auto-placement cursor.
        int curMajor = 0, curMinor = 0;
        for (int i = 0; i < items.Length; i++)
        {
            if (major[i].Start >= 0)
                continue;
            // Dense packing restarts the search from the grid's origin for every item, so it can
            // fill earlier holes.
            if (dense)
                curMajor = curMinor = 0;
            if (minor[i].Start >= 0)
            {
                // A definite minor start behind the cursor moves to the next major track, so the
                // cursor never goes back.
                if (minor[i].Start < curMinor)
                    curMajor++;
                curMinor = minor[i].Start;
                while (!Free(curMajor, curMinor, i))
                    curMajor++;
            }
            else
            {
                while (true)
                {
                    // Scans along the current major track; if the item cannot fit before
                    // minorCount, it wraps to the start of the next major track.
                    while (curMinor + minor[i].Span <= minorCount && !Free(curMajor, curMinor, i))
                        curMinor++;
                    if (curMinor + minor[i].Span <= minorCount)
                        break;
                    curMajor++;
                    curMinor = 0;
                }
                minor[i].Start = curMinor;
            }
            major[i].Start = curMajor;
            Take(i);
            // The cursor moves past the placed item, so the next auto item starts after it.
            curMinor += minor[i].Span;
        }
        for (int i = 0; i < items.Length; i++)
        {
            // Major and minor are mapped back to columns and rows, with exclusive end lines.
            var (col, row) = byColumn ? (major[i], minor[i]) : (minor[i], major[i]);
            items[i].Col0 = col.Start;
            items[i].Col1 = col.Start + col.Span;
            items[i].Row0 = row.Start;
            items[i].Row1 = row.Start + row.Span;
        }
    }

    /// <summary>An item's tracks on one axis from its start and end placements (§8.3): the first
    /// track (-1 when it is placed automatically) and how many it spans. Lines before the grid's
    /// first line are taken as the first line.</summary>
    private static (int Start, int Span) Span(GridPlacement start, GridPlacement end, int explicitCount, List<List<string>> names)
    {
        int? s = LineIndex(start, explicitCount, names), e = LineIndex(end, explicitCount, names);
        int? sSpan = start.Kind == GridPlacementKind.Span ? start.Value : null, eSpan = end.Kind == GridPlacementKind.Span ? end.Value : null;
        if (s != null && e != null)
            return e == s ? (s.Value, 1) : (Math.Min(s.Value, e.Value), Math.Abs(e.Value - s.Value));
        if (s != null)
            return (s.Value, eSpan ?? 1);
        if (e != null)
        {
            int span = sSpan ?? 1;
            return (Math.Max(0, e.Value - span), Math.Min(span, Math.Max(1, e.Value)));
        }
        // -1 marks an automatic position, keeping whichever span was given, or 1.
        return (-1, sSpan ?? eSpan ?? 1);
    }

    /// <summary>A placement's line as a 0-based line index; null for auto, a span, or a name no line has.</summary>
    private static int? LineIndex(GridPlacement p, int explicitCount, List<List<string>> names)
    {
        switch (p.Kind)
        {
            case GridPlacementKind.Line:
                return Math.Max(0, p.Value > 0 ? p.Value - 1 : explicitCount + 1 + p.Value);
            case GridPlacementKind.Named when p.Name != null:
                // The value picks the nth line with that name, counting from the end when it is
                // negative; a value of zero finds no line.
                int count = Math.Abs(p.Value);
                for (int k = 0; k < names.Count; k++)
                {
                    int line = p.Value > 0 ? k : names.Count - 1 - k;
                    if (names[line].Contains(p.Name) && --count == 0)
                        return line;
                }
                return null;
            default:
                return null;
        }
    }
}
