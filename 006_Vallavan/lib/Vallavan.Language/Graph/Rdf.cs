using System.Text;
using Vallavan.Graph.Server;
using Vallavan.Index.Symbol;

namespace Vallavan.Graph
{
    /// <summary>What a code graph is exported as: a file of RDF triples, or the triples uploaded
    /// to a cloud graph.</summary>
    public enum CodeGraphExportKind { RdfFile, CloudUpload }
}

namespace Vallavan.Graph.Rdf
{
    /// <summary>An RDF namespace: its prefix in queries and its IRI.</summary>
    [Serializable]
    public sealed record RdfNamespace(string Prefix, string Uri);

    /// <summary>The namespaces of the code graph's triples: <c>al:</c> for the vocabulary (node
    /// and edge labels, property names), <c>aln:</c> for the nodes (by node id).</summary>
    public static class RdfNamespaces
    {
        public static readonly RdfNamespace al = new("al", "urn:vallavan:al#");
        public static readonly RdfNamespace aln = new("aln", "urn:vallavan:node:");
        public static readonly RdfNamespace rdf = new("rdf", "http://www.w3.org/1999/02/22-rdf-syntax-ns#");
        public static readonly RdfNamespace xsd = new("xsd", "http://www.w3.org/2001/XMLSchema#");

        public static IReadOnlyDictionary<string, RdfNamespace> prefixNamespaceMap { get; } =
            new[] { al, aln, rdf, xsd }.ToDictionary(n => n.Prefix);

        /// <summary>The PREFIX lines a query over the code graph starts with.</summary>
        public static string sparqlPrefixes { get; } =
            string.Join(Environment.NewLine, prefixNamespaceMap.Values.Select(n => $"PREFIX {n.Prefix}: <{n.Uri}>"));
    }

    /// <summary>The labels of the graph's edges as triples name them (al:calls ...).</summary>
    public enum EdgeLabel { contains, calls, reads, inserts, modifies, deletes, renames }

    /// <summary>The properties of the graph's nodes as triples name them (scope: a procedure's Scope
    /// attribute, such as OnPrem).</summary>
    public enum NodePropertyName { name, objectType, objectId, moduleId, flowNode, scope }

    /// <summary>The properties of the graph's edges: the certainty of a data operation (given on
    /// the operation's edge statement).</summary>
    public enum EdgePropertyName { certainty }

    /// <summary>The names of one part of the vocabulary, by the literal written after <c>al:</c>.</summary>
    public sealed class SemanticVocabulary<T> where T : struct, Enum
    {
        public IReadOnlyDictionary<string, T> LiteralMap { get; } =
            Enum.GetValues<T>().GroupBy(v => v.ToString()).ToDictionary(g => g.Key, g => g.First());
    }

    /// <summary>The code graph's vocabulary: node labels, edge labels and property names.</summary>
    public static class SemanticMeta
    {
        public static readonly SemanticVocabulary<NodeLabel> nodeLabels = new();
        public static readonly SemanticVocabulary<EdgeLabel> edgeLabels = new();
        public static readonly SemanticVocabulary<NodePropertyName> nodePropertyNames = new();
        public static readonly SemanticVocabulary<EdgePropertyName> edgePropertyNames = new();
    }

    /// <summary>
    /// A workspace's code graph as RDF triples (N-Triples): each node typed by its label with its
    /// properties, each edge as a triple labelled by its kind; a data operation's edge is also a
    /// statement with its certainty.
    /// </summary>
    public static class RdfGraphWriter
    {
        /// <summary>Builds the graph of a workspace at a detail and writes its triples; gives the
        /// number of nodes and edges.</summary>
        public static (int Nodes, int Edges) WriteNTriples(WorkspaceSymbolIndex symbols, CodeGraphDetail detail, TextWriter writer, IProgress<WorkspaceCodeGraphTranslatorProgress> progress = null)
        {
            var graph = ProceduralGraph.Build(symbols, progress, detail.IsFull);
            Write(graph, symbols, writer);
            return (graph.Nodes.Count, graph.EdgeCount);
        }

        static string Node(int id) => $"<{RdfNamespaces.aln.Uri}{id}>";
        static string Term(object name) => $"<{RdfNamespaces.al.Uri}{name}>";
        static string Literal(string text)
        {
            var b = new StringBuilder("\"");
            foreach (var c in text)
                b.Append(c switch { '"' => "\\\"", '\\' => "\\\\", '\n' => "\\n", '\r' => "\\r", '\t' => "\\t", _ => c.ToString() });
            return b.Append('"').ToString();
        }
        static string Typed(object value, string type) => $"{Literal(Convert.ToString(value, System.Globalization.CultureInfo.InvariantCulture))}^^<{RdfNamespaces.xsd.Uri}{type}>";

        static EdgeLabel Edge(NodeLabel label, bool containment) => containment ? EdgeLabel.contains : label switch
        {
            NodeLabel.ReadRecord or NodeLabel.ReadTempRec => EdgeLabel.reads,
            NodeLabel.InsertRecord or NodeLabel.InsertTempRec => EdgeLabel.inserts,
            NodeLabel.ModifyRecord or NodeLabel.ModifyTempRec => EdgeLabel.modifies,
            NodeLabel.DeleteRecord or NodeLabel.DeleteTempRec => EdgeLabel.deletes,
            NodeLabel.Rename => EdgeLabel.renames,
            _ => EdgeLabel.calls,
        };

        static NodeLabel ObjectLabel(Syntax.ObjectType type) =>
            Enum.TryParse<NodeLabel>(type + "ObjectNode", out var label) ? label : NodeLabel.@object;

        internal static void Write(ProceduralGraph graph, WorkspaceSymbolIndex symbols, TextWriter w)
        {
            var type = $"<{RdfNamespaces.rdf.Uri}type>";
            foreach (var n in graph.Nodes)
            {
                switch (n.Node)
                {
                    case GraphNode.Module m:
                        w.WriteLine($"{Node(m.nodeId)} {type} {Term(NodeLabel.Module)} .");
                        w.WriteLine($"{Node(m.nodeId)} {Term(NodePropertyName.moduleId)} {Literal(m.moduleId.ToString())} .");
                        if (symbols.TryGetModule(m.moduleId) is { } module)
                            w.WriteLine($"{Node(m.nodeId)} {Term(NodePropertyName.name)} {Literal(module.Value.Name)} .");
                        break;
                    case GraphNode.Object o:
                        w.WriteLine($"{Node(o.nodeId)} {type} {Term(ObjectLabel(o.objectType))} .");
                        w.WriteLine($"{Node(o.nodeId)} {Term(NodePropertyName.name)} {Literal(o.name)} .");
                        w.WriteLine($"{Node(o.nodeId)} {Term(NodePropertyName.objectType)} {Literal(o.objectType.ToString())} .");
                        if (n.Declaration is Semantics.DeclarationReference.ObjectReference r && symbols.TryContextFreeObjectSymbol(r.Item) is { IsSome: true } s && symbols.Id(s.Item) is { IsSome: true } id)
                            w.WriteLine($"{Node(o.nodeId)} {Term(NodePropertyName.objectId)} {Typed(id.Item, "integer")} .");
                        break;
                    case GraphNode.Generic g:
                        w.WriteLine($"{Node(g.nodeId)} {type} {Term(g.label)} .");
                        if (g.name.IsSome) w.WriteLine($"{Node(g.nodeId)} {Term(NodePropertyName.name)} {Literal(g.name.Item)} .");
                        w.WriteLine($"{Node(g.nodeId)} {Term(NodePropertyName.flowNode)} {Typed(g.isFlowNode ? "true" : "false", "boolean")} .");
                        if (graph.Scopes.TryGetValue(g.nodeId, out var scope))
                            w.WriteLine($"{Node(g.nodeId)} {Term(NodePropertyName.scope)} {Literal(scope)} .");
                        break;
                }
            }
            for (var source = 0; source < graph.Out.Count; source++)
                foreach (var (target, label) in graph.Out[source])
                {
                    var edge = Edge(label, graph.Nodes[target].Parent == source);
                    w.WriteLine($"{Node(source)} {Term(edge)} {Node(target)} .");
                    if (NodeLabelClassificationExtensions.TryRimdClassification(label) is { } rimd)
                    {
                        // The operation as a statement, so its certainty can be given.
                        var statement = $"_:e{source}x{target}x{(int)label}";
                        w.WriteLine($"{statement} {type} <{RdfNamespaces.rdf.Uri}Statement> .");
                        w.WriteLine($"{statement} <{RdfNamespaces.rdf.Uri}subject> {Node(source)} .");
                        w.WriteLine($"{statement} <{RdfNamespaces.rdf.Uri}predicate> {Term(edge)} .");
                        w.WriteLine($"{statement} <{RdfNamespaces.rdf.Uri}object> {Node(target)} .");
                        w.WriteLine($"{statement} {Term(EdgePropertyName.certainty)} {Literal(rimd.Value.Item2.ToString())} .");
                    }
                }
        }
    }
}
