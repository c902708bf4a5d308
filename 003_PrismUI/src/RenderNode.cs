/*
 * Tree node holding a panel, text or component id, linked to its parent; a node counts as physical
 * only when it has a panel.
 */
namespace Prism.UI;

internal sealed class RenderNode
{
	public readonly List<RenderNode> Children = new();
	public RenderNode Parent;
	public Panel Panel;
	public string Text;
	public bool IsRootAlias;
	public string Tag;
	public int ComponentId = -1;
	public StyleSheet Sheet;

	public RenderNode(RenderNodeKind kind) => Kind = kind;

	public RenderNodeKind Kind { get; }
	public bool IsPhysical => Panel != null;

	public void Insert(int index, RenderNode child)
	{
		child.Parent = this;
		// An out-of-range index is clamped, so index 9 with 3 children appends at 3, and -1
		// inserts first.
		Children.Insert(Math.Clamp(index, 0, Children.Count), child);
	}

	public override string ToString() => $"{Kind} {Panel?.ToString() ?? Text ?? ComponentId.ToString(System.Globalization.CultureInfo.InvariantCulture)}";
}
