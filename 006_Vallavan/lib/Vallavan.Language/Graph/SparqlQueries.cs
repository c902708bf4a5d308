using System.Globalization;
using Vallavan.Graph.Rdf;

namespace Vallavan.Graph.Sparql
{
    /// <summary>
    /// The queries the code graph's developer view sends about one node (by its id): the node's
    /// own triples, the nodes that contain it, and the object it belongs to.
    /// </summary>
    public static class SparqlQueries
    {
        static string Node(int nodeId) => RdfNamespaces.aln.Prefix + ":" + nodeId.ToString(CultureInfo.InvariantCulture);

        static string Query(string body) => RdfNamespaces.sparqlPrefixes + Environment.NewLine + body;

        /// <summary>Every triple about the node.</summary>
        public static string describe(int nodeId) => Query("DESCRIBE " + Node(nodeId));

        /// <summary>The node's containers (module, object, procedure ...) from the outermost in,
        /// each with its label and name.</summary>
        public static string contextualize(int nodeId) => Query(
            "SELECT ?container ?label ?name WHERE {\n" +
            "  ?container al:contains+ " + Node(nodeId) + " .\n" +
            "  ?container rdf:type ?label .\n" +
            "  OPTIONAL { ?container al:name ?name }\n" +
            "}");

        /// <summary>The object the node is in (or the node itself when it is an object): its
        /// type, id and name, what navigation to it needs.</summary>
        public static string navigateToNode(int nodeId) => Query(
            "SELECT ?object ?objectType ?objectId ?name WHERE {\n" +
            "  ?object al:contains* " + Node(nodeId) + " .\n" +
            "  ?object al:objectType ?objectType ; al:name ?name .\n" +
            "  OPTIONAL { ?object al:objectId ?objectId }\n" +
            "}");
    }
}
