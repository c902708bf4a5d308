using System.Globalization;
using System.Numerics;
using System.Text;
using Prism.UI;

namespace Prism.UI;

/// <summary>Builds a UI tree's debugger data. It snapshots a live tree into values that can be held
/// without keeping panels alive. It hit-tests an arrangement and queues the overlay rings that are
/// drawn on top of the real frame.</summary>
public static partial class UiInspector
{
    /// <summary>Appends <paramref name="root"/>'s whole subtree to <paramref name="into"/> as the
    /// flat slot array <see cref="UiPanelNode"/> documents. Parents come before children, and
    /// siblings keep panel order. <paramref name="maxPanels"/> caps how many entries are appended;
    /// the walk stops there. Deleted panels and their subtrees are skipped.</summary>
    /// <returns>The number of entries appended.</returns>
    public static int Snapshot(Panel root, List<UiPanelNode> into, int maxPanels = 50_000)
    {
        int start = into.Count;
        // The limit is absolute in list terms, so entries already in the list before the call
        // don't count against maxPanels.
        Add(root, -1, 0, into, start + maxPanels);
        return into.Count - start;
    }

    private static void Add(Panel panel, int parent, int depth,
        List<UiPanelNode> into, int limit)
    {
        // Once the cap is hit, every later sibling and descendant also returns here, so the walk
        // ends without unwinding early. A maxPanels of zero or less appends nothing.
        if (into.Count >= limit || panel.IsDeleted) return;
        // The slot is taken before children are added, so each child records its parent's index
        // and parents always precede children.
        int slot = into.Count;
        into.Add(new UiPanelNode(panel, parent, depth, panel.GetType().Name, panel.ElementName,
            panel.Id, panel.Classes, panel.PseudoClass, panel.Box.Rect, panel.IsVisibleInTree,
            TextOf(panel)));
        IReadOnlyList<Panel> children = panel.Children;
        for (int i = 0; i < children.Count; i++)
            Add(children[i], slot, depth + 1, into, limit);
    }

    /// <summary>
    /// Only Label and Image carry their own text; every other panel records null.
    /// </summary>
    private static string? TextOf(Panel panel) => panel switch
    {
        Label label => label.Text,
        Image image => image.Src,
        _ => null,
    };

    /// <summary>Element plus #id plus .classes, the shape the sheet's own selectors are written
    /// in. Classes arrive as one space-separated string.</summary>
    public static string SelectorOf(string element, string? id, string classes)
    {
        StringBuilder builder = new(element);
        if (!string.IsNullOrEmpty(id)) builder.Append('#').Append(id);
        // RemoveEmptyEntries drops the blanks from doubled or leading spaces, so "a  b" gives
        // ".a.b", not ".a..b".
        foreach (string className in classes.Split(' ', StringSplitOptions.RemoveEmptyEntries))
            builder.Append('.').Append(className);
        return builder.ToString();
    }

    // ---- style formatting ----

    /// <summary>How a declaration's resolved value reads. A length is shown in its own unit, a
    /// color by its ToString, and an enum by its lowercased member name. A number (or an enum with
    /// no known type) uses the invariant culture. Anything else uses ToString, or "none".</summary>
    public static string FormatValue(StylePropertyInfo info, in StyleValue value) => info.Kind switch
    {
        StyleValueKind.Length => FormatLength(value.Length),
        StyleValueKind.Color => value.Color.ToString(),
        StyleValueKind.Enum when info.EnumType is not null =>
            System.Enum.ToObject(info.EnumType, (int)value.Number).ToString()?.ToLowerInvariant() ?? "",
        StyleValueKind.Number or StyleValueKind.Enum => value.Number.ToString(CultureInfo.InvariantCulture),
        _ => value.Object?.ToString() ?? "none",
    };

    /// <summary>A length in its own unit. Units other than auto, undefined, pixels and percentage
    /// are written with their lowercased unit name.</summary>
    public static string FormatLength(Length length) => length.Unit switch
    {
        LengthUnit.Auto => "auto",
        LengthUnit.Undefined => "undefined",
        LengthUnit.Pixels => $"{length.Value.ToString("0.##", CultureInfo.InvariantCulture)}px",
        LengthUnit.Percentage => $"{length.Value.ToString("0.##", CultureInfo.InvariantCulture)}%",
        _ => $"{length.Value.ToString("0.##", CultureInfo.InvariantCulture)}{length.Unit.ToString().ToLowerInvariant()}",
    };

    // ---- hit testing ----

    /// <summary>Topmost visible panel whose rect contains the point, or null. The point is mapped
    /// through the panel's inverse transform when the panel has one. Hidden panels and their
    /// subtrees are skipped. Deleting panels and their subtrees are also skipped.</summary>
    public static Panel? PanelAt(Panel root, Vector2 point)
    {
        // An invisible panel hides its whole subtree, so no child of it is tested.
        if (!root.IsVisible) return null;
        IReadOnlyList<Panel> children = root.Children;
        // Children are walked last to first because later siblings paint on top, so the first hit
        // found is the topmost.
        for (int i = children.Count - 1; i >= 0; i--)
        {
            // A deleting child is skipped along with its subtree, and the walk goes on to the
            // sibling below it.
            if (children[i].IsDeleting) continue;
            Panel? hit = PanelAt(children[i], point);
            if (hit is not null) return hit;
        }
        // The parent is only reported when no child claims the point, so the deepest topmost panel
        // wins.
        return Contains(root, point) ? root : null;
    }

    private static bool Contains(Panel panel, Vector2 point)
    {
        // If the transform can't be inverted, the point stays untransformed and is tested against
        // the untransformed rect.
        if (panel.HasTransform && Matrix3x2.Invert(panel.GlobalTransform, out Matrix3x2 inverse))
            point = Vector2.Transform(point, inverse);
        return panel.Box.Rect.Contains(point);
    }

    // ---- overlay ----

    /// <summary>Overlay tints. Content is blue, padding green, border yellow and margin orange.
    /// The outline is an opaque blue.</summary>
    public static readonly UiColor ContentColor = new(0.435f, 0.659f, 0.863f, 0.55f);

    /// <inheritdoc cref="ContentColor" />
    public static readonly UiColor PaddingColor = new(0.576f, 0.769f, 0.490f, 0.55f);

    /// <inheritdoc cref="ContentColor" />
    public static readonly UiColor BorderColor = new(1.0f, 0.898f, 0.600f, 0.65f);

    /// <inheritdoc cref="ContentColor" />
    public static readonly UiColor MarginColor = new(0.965f, 0.698f, 0.420f, 0.55f);

    /// <inheritdoc cref="ContentColor" />
    public static readonly UiColor OutlineColor = new(0.196f, 0.451f, 0.922f, 1.0f);

    /// <summary>Queues the inspector overlay for one panel. It draws margin, border and padding
    /// rings, then a fill over the content box, then a one-unit outline at the border box. A ring
    /// whose edges are all zero or less is skipped. The panel's global transform applies when it
    /// has one.</summary>
    public static void DrawHighlight(UiDrawList list, Panel panel)
    {
        PanelBox b = panel.Box;
        Matrix3x2 transform = panel.HasTransform ? panel.GlobalTransform : Matrix3x2.Identity;
        // The margin box is the border box outset by the margins.
        UiRect border = b.Rect;
        // Margins of 4 on each side turn a 100x50 border box at (10,10) into a 108x58 box at
        // (6,6).
        UiRect margin = new(border.X - b.Margin.Left, border.Y - b.Margin.Top,
            border.Width + b.Margin.Left + b.Margin.Right,
            border.Height + b.Margin.Top + b.Margin.Bottom);

        // Outside in: margin, border and padding rings, then the content fill.
        Ring(list, margin, b.Margin, MarginColor, transform);
        Ring(list, border, b.Border, BorderColor, transform);
        Ring(list, b.RectPadding, b.Padding, PaddingColor, transform);
        // The content fill has no border width, so it is a solid quad over RectInner.
        Quad(list, b.RectInner, transform).Color = ContentColor;

        // Last, so the outline stays on top of the rings.
        ref UiQuad outline = ref Quad(list, border, transform);
        // The border and BorderColor are set through the returned reference, so the queued quad
        // itself is changed, not a copy.
        outline.Border = new Vector4(1, 1, 1, 1);
        outline.BorderColor = OutlineColor;
    }

    private static void Ring(UiDrawList list, UiRect outer, Edges edges, UiColor color,
        Matrix3x2 transform)
    {
        // A negative edge doesn't cause a skip as long as some other edge is positive; the clamp
        // below then paints it as zero width.
        if (edges.Left <= 0f && edges.Top <= 0f && edges.Right <= 0f && edges.Bottom <= 0f)
            return; // nothing extends, nothing to paint
        ref UiQuad quad = ref Quad(list, outer, transform);
        // Each edge is clamped to zero, so margins of (-5, 8, 0, 8) draw a ring with widths (0, 8,
        // 0, 8).
        quad.Border = new Vector4(Math.Max(0, edges.Left), Math.Max(0, edges.Top),
            Math.Max(0, edges.Right), Math.Max(0, edges.Bottom));
        quad.BorderColor = color;
    }
}
