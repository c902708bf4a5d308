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
    private readonly float[] _margin = new float[4], _padding = new float[4], _border = new float[4];

    public float LayoutLeft => _left;
    public float LayoutTop => _top;
    public float LayoutWidth => _width;
    public float LayoutHeight => _height;
    public float LayoutMargin(PhysicalEdge edge) => _margin[(int)edge];
    public float LayoutPadding(PhysicalEdge edge) => _padding[(int)edge];
    public float LayoutBorder(PhysicalEdge edge) => _border[(int)edge];

    /// <summary>Lays out this node as the root, in a box of <paramref name="width"/> × <paramref name="height"/>.</summary>
    public void CalculateLayout(float width, float height, Direction direction)
    {
        Engine.CalculateRoot(this, width, height);
    }
}

public sealed partial class LayoutNode
{
    private void ClearCache()
    {
    }
}
