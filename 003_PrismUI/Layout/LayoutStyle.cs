/*
 * Holds the style values of one layout node and dirties that node whenever one of them really
 * changes. Every public setter goes through Set, which compares the old and new value and, on a
 * change, calls the node's MarkStyleDirty. That walks up through the owners, marking each one
 * dirty and clearing its cached sizes. The engine reads the per-edge values through the internal
 * int-indexed accessors. LayoutNode's cache uses UsesContainingBlock to decide whether the
 * parent's size belongs in its cache key.
 */
namespace Prism.Layout;

/// <summary>
/// The style of one <see cref="LayoutNode"/>. Every change marks the node, and the nodes above it,
/// dirty so the next layout pass computes them again.
/// </summary>
public sealed class LayoutStyle
{
    /// <summary>
    /// The node this style belongs to; each effective change is reported to it.
    /// </summary>
    private readonly LayoutNode _node;
    /// <summary>
    /// Each edge array has four slots, indexed by casting Edge to int; the gap array has two,
    /// indexed by Gutter.
    /// </summary>
    private readonly StyleLength[] _position = new StyleLength[4];
    private readonly StyleLength[] _margin = new StyleLength[4];
    private readonly StyleLength[] _padding = new StyleLength[4];
    private readonly StyleLength[] _border = new StyleLength[4];
    private readonly StyleLength[] _gap = new StyleLength[2];

    /// <summary>
    /// Width, height and flex basis start as auto, flex shrink as 1 and aspect ratio as NaN
    /// (unset); the other fields take their type's default.
    /// </summary>
    private StyleLength _width = StyleLength.Auto, _height = StyleLength.Auto;
    private StyleLength _minWidth, _minHeight, _maxWidth, _maxHeight;
    private StyleLength _flexBasis = StyleLength.Auto;
    private Display _display;
    private PositionType _positionType = PositionType.Relative;
    private FlexDirection _flexDirection = FlexDirection.Row;
    private Wrap _flexWrap;
    private float _flexGrow, _flexShrink = 1f, _aspectRatio = float.NaN;
    private Justify _justifyContent;
    private Align _alignItems = Align.Stretch, _alignSelf, _alignContent = Align.Stretch, _justifyItems, _justifySelf;
    private BoxSizing _boxSizing;
    private Overflow _overflow;
    private TrackList _gridTemplateColumns = TrackList.None, _gridTemplateRows = TrackList.None;
    private TrackSizingFunction[] _gridAutoColumns = [], _gridAutoRows = [];
    private GridAutoFlow _gridAutoFlow;
    private GridPlacement _gridColumnStart, _gridColumnEnd, _gridRowStart, _gridRowEnd;

    internal LayoutStyle(LayoutNode node) => _node = node;

    /// <summary>
    /// A value equal to the current one returns early, so assigning the same value again keeps
    /// every cache above. Float equality under this comparer treats NaN as equal to NaN, so setting
    /// AspectRatio to NaN twice dirties nothing. TrackList and the track arrays compare by
    /// reference, so a new instance with identical content still dirties.
    /// </summary>
    private void Set<T>(ref T field, T value)
    {
        if (EqualityComparer<T>.Default.Equals(field, value))
            return;
        field = value;
        _node.MarkStyleDirty();
    }

    public StyleLength Width { get => _width; set => Set(ref _width, value); }
    public StyleLength Height { get => _height; set => Set(ref _height, value); }
    public StyleLength MinWidth { get => _minWidth; set => Set(ref _minWidth, value); }
    public StyleLength MinHeight { get => _minHeight; set => Set(ref _minHeight, value); }
    public StyleLength MaxWidth { get => _maxWidth; set => Set(ref _maxWidth, value); }
    public StyleLength MaxHeight { get => _maxHeight; set => Set(ref _maxHeight, value); }
    public Display Display { get => _display; set => Set(ref _display, value); }
    public PositionType PositionType { get => _positionType; set => Set(ref _positionType, value); }
    public FlexDirection FlexDirection { get => _flexDirection; set => Set(ref _flexDirection, value); }
    public Wrap FlexWrap { get => _flexWrap; set => Set(ref _flexWrap, value); }
    public float FlexGrow { get => _flexGrow; set => Set(ref _flexGrow, value); }
    public float FlexShrink { get => _flexShrink; set => Set(ref _flexShrink, value); }
    public StyleLength FlexBasis { get => _flexBasis; set => Set(ref _flexBasis, value); }
    public Justify JustifyContent { get => _justifyContent; set => Set(ref _justifyContent, value); }
    public Align AlignItems { get => _alignItems; set => Set(ref _alignItems, value); }
    public Align AlignSelf { get => _alignSelf; set => Set(ref _alignSelf, value); }
    public Align AlignContent { get => _alignContent; set => Set(ref _alignContent, value); }
    public Align JustifyItems { get => _justifyItems; set => Set(ref _justifyItems, value); }
    public Align JustifySelf { get => _justifySelf; set => Set(ref _justifySelf, value); }
    /// <summary>Width over height; NaN when not set.</summary>
    public float AspectRatio { get => _aspectRatio; set => Set(ref _aspectRatio, value); }
    public BoxSizing BoxSizing { get => _boxSizing; set => Set(ref _boxSizing, value); }
    public Overflow Overflow { get => _overflow; set => Set(ref _overflow, value); }
    /// <summary>
    /// Null is stored as TrackList.None here and as an empty array in the two auto-track setters,
    /// so these getters never return null.
    /// </summary>
    public TrackList GridTemplateColumns { get => _gridTemplateColumns; set => Set(ref _gridTemplateColumns, value ?? TrackList.None); }
    public TrackList GridTemplateRows { get => _gridTemplateRows; set => Set(ref _gridTemplateRows, value ?? TrackList.None); }
    public TrackSizingFunction[] GridAutoColumns { get => _gridAutoColumns; set => Set(ref _gridAutoColumns, value ?? []); }
    public TrackSizingFunction[] GridAutoRows { get => _gridAutoRows; set => Set(ref _gridAutoRows, value ?? []); }
    public GridAutoFlow GridAutoFlow { get => _gridAutoFlow; set => Set(ref _gridAutoFlow, value); }
    public GridPlacement GridColumnStart { get => _gridColumnStart; set => Set(ref _gridColumnStart, value); }
    public GridPlacement GridColumnEnd { get => _gridColumnEnd; set => Set(ref _gridColumnEnd, value); }
    public GridPlacement GridRowStart { get => _gridRowStart; set => Set(ref _gridRowStart, value); }
    public GridPlacement GridRowEnd { get => _gridRowEnd; set => Set(ref _gridRowEnd, value); }

    /// <summary>
    /// The array element is passed by ref and written in place. An edge whose int is outside 0..3
    /// throws IndexOutOfRangeException before Set runs, leaving nothing dirtied.
    /// </summary>
    public void SetPosition(Edge edge, StyleLength value) => Set(ref _position[(int)edge], value);
    public void SetMargin(Edge edge, StyleLength value) => Set(ref _margin[(int)edge], value);
    public void SetPadding(Edge edge, StyleLength value) => Set(ref _padding[(int)edge], value);
    public void SetBorder(Edge edge, StyleLength value) => Set(ref _border[(int)edge], value);
    public void SetGap(Gutter gutter, StyleLength value) => Set(ref _gap[(int)gutter], value);

    /// <summary>Whether the node's own padding, border or limits are a percentage of (or computed
    /// from) its containing block.</summary>
    internal bool UsesContainingBlock
    {
        // Only padding, border and the four min/max limits are checked; margins, position, width
        // and height are not. When this is false, the node drops the parent size from its cache
        // key, so a size measured under one containing block is reused under another.
        get
        {
            for (int e = 0; e < 4; e++)
                if (Relative(_padding[e]) || Relative(_border[e]))
                    return true;
            return Relative(_minWidth) || Relative(_minHeight) || Relative(_maxWidth) || Relative(_maxHeight);
        }
    }

    /// <summary>
    /// True for a defined length that is neither points nor auto, for example a percentage.
    /// </summary>
    private static bool Relative(StyleLength l) => l.IsDefined && !l.IsPoints && !l.IsAuto;

    /// <summary>
    /// These take a plain int edge index for the engine; only the array bounds check it.
    /// </summary>
    internal StyleLength Position(int edge) => _position[edge];
    internal StyleLength Margin(int edge) => _margin[edge];
    internal StyleLength Padding(int edge) => _padding[edge];
    internal StyleLength Border(int edge) => _border[edge];
    internal StyleLength Gap(Gutter gutter) => _gap[(int)gutter];
}
