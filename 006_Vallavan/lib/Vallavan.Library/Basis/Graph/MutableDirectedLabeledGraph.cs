namespace Vallavan.Basis.Graph;

/// <summary>
/// A directed graph whose edges carry a label: at most one edge from one node to another, a label
/// added again to an existing edge replaces the one it had.
/// </summary>
public sealed class MutableDirectedLabeledGraph<TNode, TLabel> where TNode : notnull
{
    private readonly Dictionary<TNode, Dictionary<TNode, TLabel>> outbound = new();
    private readonly Dictionary<TNode, HashSet<TNode>> inbound = new();

    public IEnumerable<TNode> Nodes => this.outbound.Keys;

    public int EdgeCount => this.outbound.Values.Sum(targets => targets.Count);

    public void AddNode(TNode node)
    {
        if (!this.outbound.ContainsKey(node))
        {
            this.outbound.Add(node, new Dictionary<TNode, TLabel>());
            this.inbound.Add(node, new HashSet<TNode>());
        }
    }

    public bool ContainsNode(TNode node) => this.outbound.ContainsKey(node);

    public void AddEdge(TNode source, TNode target, TLabel label)
    {
        this.AddNode(source);
        this.AddNode(target);
        this.outbound[source][target] = label;
        this.inbound[target].Add(source);
    }

    public bool TryGetEdge(TNode source, TNode target, out TLabel label)
    {
        label = default!;
        return this.outbound.TryGetValue(source, out var targets) && targets.TryGetValue(target, out label!);
    }

    /// <summary>The nodes the node has an edge to, with the edges' labels.</summary>
    public IReadOnlyDictionary<TNode, TLabel> Successors(TNode node) =>
        this.outbound.TryGetValue(node, out var targets) ? targets : new Dictionary<TNode, TLabel>();

    /// <summary>The nodes that have an edge to the node.</summary>
    public IReadOnlyCollection<TNode> Predecessors(TNode node) =>
        this.inbound.TryGetValue(node, out var sources) ? sources : new HashSet<TNode>();

    public int OutDegree(TNode node) => this.Successors(node).Count;

    public int InDegree(TNode node) => this.Predecessors(node).Count;
}
