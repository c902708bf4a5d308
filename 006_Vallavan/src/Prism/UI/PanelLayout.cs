using System;
using System.Collections.Generic;
using System.Numerics;
using Prism.Layout;

namespace Prism.UI;

/// <summary>
/// The layout node behind a <see cref="Panel"/>. It holds the panel's place in the layout
/// tree, applies resolved styles to the node and exposes the computed box.
/// </summary>
public sealed partial class PanelLayout
{
    private readonly LayoutNode _node;
    private PanelMeasureFunction? _measure;

    // The last grid values, compared by reference, with the resolve context and parent area
    // map they were resolved with. Grid tracks and placements are parsed again only when one
    // of these changes.
    private string? _gridCols, _gridRows, _gridAutoCols, _gridAutoRows, _gridCs, _gridCe, _gridRs, _gridRe;
    private StyleResolveContext _gridCtx;
    private Dictionary<string, GridStyle.GridArea>? _gridAreas;

    internal PanelLayout(Panel panel)
    {
        _node = new LayoutNode { Context = panel };
    }

    internal LayoutNode Node => _node;

    internal void InsertChild(PanelLayout child, int index)
    {
        // A node may have only one owner, so it is detached from its current parent before it is
        // inserted. When the child is moved within the same parent, removing it first shifts later
        // indices down by one before the clamp is applied.
        if (child._node.Owner != null)
            child._node.Owner.RemoveChild(child._node);
        // The index is clamped to the valid range, so a negative index inserts at the front and an
        // index past the end appends.
        _node.InsertChild(child._node, Math.Clamp(index, 0, _node.ChildCount));
    }

    internal void RemoveChild(PanelLayout child) => _node.RemoveChild(child._node);

    /// <summary>
    /// Registers (or clears, with <c>null</c>) a callback that the layout pass (see
    /// <see cref="Calculate"/>) invokes to measure this node, for example text that sizes
    /// itself. The callback returns the measured size.
    /// </summary>
    public void SetMeasureFunction(PanelMeasureFunction? measure)
    {
        _measure = measure;
        // The engine calls the instance method Measure rather than the callback directly, so it
        // reads the current _measure on each call. With a null callback the node has no measure
        // function, and MarkDirty then does nothing.
        _node.MeasureFunc = measure == null ? null : new MeasureFunc(Measure);
    }

    /// <summary>Whether a <see cref="PanelMeasureFunction"/> is registered on this node.</summary>
    public bool HasMeasureFunction => _measure != null;

    /// <summary>
    /// Flags this node's intrinsic size as changed so the next layout pass re-measures —
    /// call after something a text measure involves (its natural size, the content width)
    /// changes outside the style. No-op without a measure function.
    /// </summary>
    public void MarkDirty()
    {
        // The engine marks a node dirty only when it has a measure function, so this check keeps
        // the call a no-op for other nodes.
        if (_node.HasMeasureFunc)
            _node.MarkDirty();
    }

    private LayoutSize Measure(LayoutNode node, float width, MeasureMode widthMode, float height, MeasureMode heightMode)
    {
        // The null-forgiving operator relies on MeasureFunc being set only while _measure is
        // non-null; SetMeasureFunction always sets the two together.
        Vector2 size = _measure!(width, (MeasureConstraint)widthMode, height, (MeasureConstraint)heightMode);
        return new LayoutSize(size.X, size.Y);
    }

    internal bool IsDirty => _node.IsDirty;

    /// <summary>Runs the layout pass from this node as root in its own width × height box.</summary>
    internal void Calculate(float width, float height)
        => _node.CalculateLayout(width, height, Direction.LTR);

    internal float Left => _node.LayoutLeft;
    internal float Top => _node.LayoutTop;
    internal float Width => _node.LayoutWidth;
    internal float Height => _node.LayoutHeight;
    internal Edges LayoutMargin => new(_node.LayoutMargin(PhysicalEdge.Left), _node.LayoutMargin(PhysicalEdge.Top), _node.LayoutMargin(PhysicalEdge.Right), _node.LayoutMargin(PhysicalEdge.Bottom));
    internal Edges LayoutPadding => new(_node.LayoutPadding(PhysicalEdge.Left), _node.LayoutPadding(PhysicalEdge.Top), _node.LayoutPadding(PhysicalEdge.Right), _node.LayoutPadding(PhysicalEdge.Bottom));
    internal Edges LayoutBorder => new(_node.LayoutBorder(PhysicalEdge.Left), _node.LayoutBorder(PhysicalEdge.Top), _node.LayoutBorder(PhysicalEdge.Right), _node.LayoutBorder(PhysicalEdge.Bottom));

    /// <summary>Widens a padding by a scrollbar gutter: a point padding grows by the gutter, an
    /// undefined padding becomes the gutter, and any other padding stays as it is.</summary>
    private static StyleLength WithGutter(StyleLength padding, float gutter)
    {
        if (gutter <= 0f)
            return padding;
        // A percentage or auto padding is kept as authored and the gutter is dropped for that
        // edge; only points add up, so 4 points of padding with a 12-point gutter gives 16.
        return !padding.IsPoints ? (padding.IsDefined ? padding : StyleLength.Points(gutter)) : StyleLength.Points(padding.Value + gutter);
    }

    /// <summary>
    /// Applies a resolved <see cref="Styles"/> snapshot to this node's layout box. Lengths stay
    /// as authored <see cref="StyleLength"/>s so a later <see cref="Calculate"/> at another size
    /// resolves them against that size. <c>ctx</c> resolves the grid tracks; <c>parentAreas</c> is
    /// the parent's <c>grid-template-areas</c> map that grid placements resolve against.
    /// </summary>
    internal void ApplyStyle(Styles s, StyleResolveContext ctx = default, Dictionary<string, GridStyle.GridArea>? parentAreas = null)
    {
        LayoutStyle ls = _node.Style;
        // width/height: unset → Auto (sizes from content) rather than the engine's Points(0).
        ls.Width = s.IsSet(StyleProperty.Width) ? ToLength(s, StyleProperty.Width, true) : StyleLength.Auto;
        ls.Height = s.IsSet(StyleProperty.Height) ? ToLength(s, StyleProperty.Height, true) : StyleLength.Auto;
        ls.MinWidth = ToLength(s, StyleProperty.MinWidth, false);
        ls.MinHeight = ToLength(s, StyleProperty.MinHeight, false);
        ls.MaxWidth = ToLength(s, StyleProperty.MaxWidth, false);
        ls.MaxHeight = ToLength(s, StyleProperty.MaxHeight, false);
        ls.Display = (Display)s.GetEnumValue(StyleProperty.Display, (int)Display.Flex);
        ls.PositionType = (PositionType)s.GetEnumValue(StyleProperty.Position, (int)PositionType.Relative);
        // Absolute offsets stay as authored lengths.
        ls.SetPosition(Edge.Left, ToLength(s, StyleProperty.Left, false));
        ls.SetPosition(Edge.Top, ToLength(s, StyleProperty.Top, false));
        ls.SetPosition(Edge.Right, ToLength(s, StyleProperty.Right, false));
        ls.SetPosition(Edge.Bottom, ToLength(s, StyleProperty.Bottom, false));
        ls.SetMargin(Edge.Left, ToLength(s, StyleProperty.MarginLeft, true));
        ls.SetMargin(Edge.Top, ToLength(s, StyleProperty.MarginTop, true));
        ls.SetMargin(Edge.Right, ToLength(s, StyleProperty.MarginRight, true));
        ls.SetMargin(Edge.Bottom, ToLength(s, StyleProperty.MarginBottom, true));
        // A scrollbar gutter on a vertically scrolling node reserves the scrollbar's width,
        // rounded, as extra right padding.
        float scrollGutter = 0f;
        // The gutter is reserved only when overflow-y is scroll. Overflow-x and an auto overflow
        // never add a gutter here.
        if (s.GetEnumValue(StyleProperty.ScrollbarGutter, 0) != 0 && s.GetEnumValue(StyleProperty.OverflowY, (int)Overflow.Visible) == (int)Overflow.Scroll)
        {
            float floor = 0f;
            // The scroll-bar width is clamped to at least 0 and then rounded, so a width of 7.6
            // reserves 8 points and a negative width reserves none.
            float inset = System.MathF.Round(System.MathF.Max(floor, s.GetLength(StyleProperty.ScrollbarWidth, Length.Zero).Value));
            scrollGutter = inset;
        }
        // A gutter on both edges reserves the same width as left padding too.
        ls.SetPadding(Edge.Left, WithGutter(ToLength(s, StyleProperty.PaddingLeft, false), (int)s.GetEnumValue(StyleProperty.ScrollbarGutter, 0) == (int)ScrollbarGutter.StableBothEdges ? scrollGutter : 0f));
        ls.SetPadding(Edge.Top, ToLength(s, StyleProperty.PaddingTop, false));
        ls.SetPadding(Edge.Right, WithGutter(ToLength(s, StyleProperty.PaddingRight, false), scrollGutter));
        ls.SetPadding(Edge.Bottom, ToLength(s, StyleProperty.PaddingBottom, false));
        ls.SetBorder(Edge.Left, ToLength(s, StyleProperty.BorderLeftWidth, false));
        ls.SetBorder(Edge.Top, ToLength(s, StyleProperty.BorderTopWidth, false));
        ls.SetBorder(Edge.Right, ToLength(s, StyleProperty.BorderRightWidth, false));
        ls.SetBorder(Edge.Bottom, ToLength(s, StyleProperty.BorderBottomWidth, false));
        ls.FlexDirection = (Layout.FlexDirection)s.GetEnumValue(StyleProperty.FlexDirection, (int)Layout.FlexDirection.Row);
        ls.FlexWrap = (Layout.Wrap)s.GetEnumValue(StyleProperty.FlexWrap, (int)Layout.Wrap.NoWrap);
        ls.FlexGrow = s.GetNumber(StyleProperty.FlexGrow, 0);
        ls.FlexShrink = s.GetNumber(StyleProperty.FlexShrink, 1);
        ls.FlexBasis = s.IsSet(StyleProperty.FlexBasis) ? ToLength(s, StyleProperty.FlexBasis, true) : StyleLength.Auto;
        ls.JustifyContent = (Layout.Justify)s.GetEnumValue(StyleProperty.JustifyContent, (int)Layout.Justify.FlexStart);
        ls.AlignItems = (Layout.Align)s.GetEnumValue(StyleProperty.AlignItems, (int)Layout.Align.Stretch);
        ls.AlignSelf = (Layout.Align)s.GetEnumValue(StyleProperty.AlignSelf, (int)Layout.Align.Auto);
        ls.AlignContent = (Layout.Align)s.GetEnumValue(StyleProperty.AlignContent, (int)Layout.Align.Stretch);
        ls.SetGap(Gutter.Row, ToLength(s, StyleProperty.RowGap, false));
        ls.SetGap(Gutter.Column, ToLength(s, StyleProperty.ColumnGap, false));
        // NaN leaves the aspect ratio unset when none is authored.
        ls.AspectRatio = s.GetNumber(StyleProperty.AspectRatio, float.NaN);
        ls.BoxSizing = (BoxSizing)s.GetEnumValue(StyleProperty.BoxSizing, (int)Layout.BoxSizing.BorderBox);
        // Grid template tracks, parsed again only when an authored string or the resolve
        // context changes.
        string? cols = s.GetString(StyleProperty.GridTemplateColumns);
        string? rows = s.GetString(StyleProperty.GridTemplateRows);
        string? autoCols = s.GetString(StyleProperty.GridAutoColumns);
        string? autoRows = s.GetString(StyleProperty.GridAutoRows);
        // Strings are compared by reference, not by content, so an equal string held in a new
        // instance still triggers a reparse. The cache relies on the resolved styles reusing the
        // same string instances while the style is unchanged.
        if (!ReferenceEquals(cols, _gridCols) || !ReferenceEquals(rows, _gridRows)
            || !ReferenceEquals(autoCols, _gridAutoCols) || !ReferenceEquals(autoRows, _gridAutoRows)
            || _gridCtx != ctx)
        {
            // The cached values are updated before parsing, so if a parse throws, the next call
            // with the same inputs skips the parse and the node keeps its earlier tracks.
            _gridCols = cols; _gridRows = rows; _gridAutoCols = autoCols; _gridAutoRows = autoRows; _gridCtx = ctx;
            ls.GridTemplateColumns = GridStyle.ParseTrackList(cols, ctx);
            ls.GridTemplateRows = GridStyle.ParseTrackList(rows, ctx);
            ls.GridAutoColumns = GridStyle.ParseTrackSizes(autoCols, ctx);
            ls.GridAutoRows = GridStyle.ParseTrackSizes(autoRows, ctx);
        }
        ls.GridAutoFlow = (Layout.GridAutoFlow)s.GetEnumValue(StyleProperty.GridAutoFlow, (int)Layout.GridAutoFlow.Row);
        // Grid placement resolves against the parent's `grid-template-areas` map; it is
        // resolved again whenever a placement string or the parent's area map changes.
        string? colStart = s.GetString(StyleProperty.GridColumnStart);
        string? colEnd = s.GetString(StyleProperty.GridColumnEnd);
        string? rowStart = s.GetString(StyleProperty.GridRowStart);
        string? rowEnd = s.GetString(StyleProperty.GridRowEnd);
        // The parent's area map is compared by reference too, so editing that dictionary in place
        // is not seen; a changed map has to arrive as a new instance to re-resolve placements.
        if (!ReferenceEquals(colStart, _gridCs) || !ReferenceEquals(colEnd, _gridCe)
            || !ReferenceEquals(rowStart, _gridRs) || !ReferenceEquals(rowEnd, _gridRe)
            || !ReferenceEquals(parentAreas, _gridAreas))
        {
            _gridCs = colStart; _gridCe = colEnd; _gridRs = rowStart; _gridRe = rowEnd; _gridAreas = parentAreas;
            ls.GridColumnStart = GridStyle.Placement(colStart, parentAreas, row: false, end: false);
            ls.GridColumnEnd = GridStyle.Placement(colEnd, parentAreas, row: false, end: true);
            ls.GridRowStart = GridStyle.Placement(rowStart, parentAreas, row: true, end: false);
            ls.GridRowEnd = GridStyle.Placement(rowEnd, parentAreas, row: true, end: true);
        }
        ls.JustifyItems = (Layout.Align)s.GetEnumValue(StyleProperty.JustifyItems, (int)Layout.Align.Auto);
        ls.JustifySelf = (Layout.Align)s.GetEnumValue(StyleProperty.JustifySelf, (int)Layout.Align.Auto);
        // The layout node has a single overflow for both axes: scroll on either axis wins,
        // then hidden on either axis, otherwise visible.
        int overflowX = s.GetEnumValue(StyleProperty.OverflowX, (int)Overflow.Visible);
        int overflowY = s.GetEnumValue(StyleProperty.OverflowY, (int)Overflow.Visible);
        // For example, overflow-x hidden with overflow-y scroll gives Scroll for the whole node,
        // which then clips both axes.
        ls.Overflow = overflowX == (int)Overflow.Scroll || overflowY == (int)Overflow.Scroll
            ? Layout.Overflow.Scroll
            : overflowX == (int)Overflow.Hidden || overflowY == (int)Overflow.Hidden
                ? Layout.Overflow.Hidden : Layout.Overflow.Visible;
    }
}
