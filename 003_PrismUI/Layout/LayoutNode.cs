namespace Prism.Layout;

/// <summary>
/// A node of the layout tree: its style, its children, an optional measure function for content
/// that sizes itself (text), and the layout the last pass computed, relative to its owner.
/// </summary>
public sealed partial class LayoutNode
{
    private readonly List<LayoutNode> _children = [];
    private MeasureFunc? _measureFunc;

    public LayoutNode() => Style = new LayoutStyle(this);

    /// <summary>The caller's object for this node.</summary>
    public object? Context { get; set; }

    public LayoutStyle Style { get; }

    /// <summary>The node this one is a child of.</summary>
    public LayoutNode? Owner { get; private set; }

    public int ChildCount => _children.Count;

    public LayoutNode GetChild(int index) => _children[index];

    public void InsertChild(LayoutNode child, int index)
    {
        if (child.Owner != null)
            throw new InvalidOperationException("The child already has an owner; remove it from there first.");
        _children.Insert(index, child);
        child.Owner = this;
        MarkStyleDirty();
    }

    public void RemoveChild(LayoutNode child)
    {
        if (child.Owner != this || !_children.Remove(child))
            return;
        child.Owner = null;
        MarkStyleDirty();
    }

    /// <summary>Measures this node's content; a node with one is sized by it rather than by its children.</summary>
    public MeasureFunc? MeasureFunc
    {
        get => _measureFunc;
        set
        {
            if (_measureFunc == value)
                return;
            _measureFunc = value;
            MarkStyleDirty();
        }
    }

    public bool HasMeasureFunc => _measureFunc != null;

    /// <summary>Whether this node or one below it changed since the last pass.</summary>
    public bool IsDirty { get; private set; } = true;

    /// <summary>Set when a pass changes this node's layout; the caller clears it once it has read it.</summary>
    public bool HasNewLayout { get; set; }

    /// <summary>Marks a node whose measured content changed, so the next pass measures it again.</summary>
    public void MarkDirty() => MarkStyleDirty();

    /// <summary>Dirties this node and every node above it, dropping what they cached.</summary>
    internal void MarkStyleDirty()
    {
        for (LayoutNode? n = this; n != null; n = n.Owner)
        {
            n.IsDirty = true;
            n.ClearCache();
        }
    }

    // The computed layout: position relative to the owner's border box, border-box size, and edges.
    private float _left, _top, _width, _height;
    private Sides _margin, _padding, _border;

    public float LayoutLeft => _left;
    public float LayoutTop => _top;
    public float LayoutWidth => _width;
    public float LayoutHeight => _height;
    public float LayoutMargin(PhysicalEdge edge) => _margin.Get((int)edge);
    public float LayoutPadding(PhysicalEdge edge) => _padding.Get((int)edge);
    public float LayoutBorder(PhysicalEdge edge) => _border.Get((int)edge);

    /// <summary>Lays out this node as the root, in a box of <paramref name="width"/> × <paramref name="height"/>.</summary>
    public void CalculateLayout(float width, float height, Direction direction)
    {
        Engine.CalculateRoot(this, width, height);
    }

    /// <summary>Places this node in its owner and sets its size and margins.</summary>
    internal void SetLayout(float left, float top, float width, float height, Sides margin)
    {
        if (left != _left || top != _top || width != _width || height != _height || margin != _margin)
            HasNewLayout = true;
        (_left, _top, _width, _height, _margin) = (left, top, width, height, margin);
    }

    internal void SetEdges(Sides padding, Sides border)
    {
        if (padding != _padding || border != _border)
            HasNewLayout = true;
        (_padding, _border) = (padding, border);
    }

    // What the pass computed for this node, kept while nothing in its subtree changes: sizes
    // asked for by other inputs, and the input of the last full layout.
    private readonly List<(LayoutInput Input, LayoutSize Size)> _sizes = [];
    private LayoutInput? _laidOut;
    private LayoutSize _laidOutSize;
    internal float PassWidth = float.NaN, PassHeight = float.NaN;

    internal void ClearCache()
    {
        _sizes.Clear();
        _laidOut = null;
    }

    internal bool TryCached(in LayoutInput input, out LayoutSize size)
    {
        // The containing block's size matters only to a node with percentages of it in its own
        // padding, border or limits; for the others it is left out of the comparison.
        LayoutInput key = Style.UsesContainingBlock ? input : input with { ParentW = 0, ParentH = 0 };
        size = _laidOutSize;
        if (_laidOut is LayoutInput done && (done == key || (!key.Perform && done == key with { Perform = true })))
            return true;
        if (key.Perform)
            return false;
        foreach ((LayoutInput i, LayoutSize s) in _sizes)
        {
            if (i == key)
            {
                size = s;
                return true;
            }
        }
        return false;
    }

    internal void Store(LayoutInput input, LayoutSize size)
    {
        if (!Style.UsesContainingBlock)
            input = input with { ParentW = 0, ParentH = 0 };
        if (input.Perform)
        {
            _laidOut = input;
            _laidOutSize = size;
            HasNewLayout = true;
            return;
        }
        if (_sizes.Count >= 16)
            _sizes.Clear();
        _sizes.Add((input, size));
    }

    internal void ClearDirty()
    {
        if (!IsDirty)
            return;
        IsDirty = false;
        foreach (LayoutNode child in _children)
            child.ClearDirty();
    }
}

