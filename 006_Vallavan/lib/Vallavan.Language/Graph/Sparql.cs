using System.Globalization;
using System.Text;
using System.Text.RegularExpressions;
using Microsoft.FSharp.Core;
using Vallavan.Graph.Rdf;
using Vallavan.Graph.Services;

namespace Vallavan.Graph.Services
{
    /// <summary>An XML Schema datatype of a query's literal (xsd:integer, xsd:string ...).</summary>
    [Serializable]
    public sealed record XsType(string Iri)
    {
        public const string Namespace = "http://www.w3.org/2001/XMLSchema#";
        public static XsType String { get; } = new(Namespace + "string");
        public static XsType Integer { get; } = new(Namespace + "integer");
        public static XsType Decimal { get; } = new(Namespace + "decimal");
        public static XsType Double { get; } = new(Namespace + "double");
        public static XsType Boolean { get; } = new(Namespace + "boolean");
        public static XsType DateTime { get; } = new(Namespace + "dateTime");

        /// <summary>The datatype's name in the XML Schema namespace (integer for xsd:integer).</summary>
        public static string StandardName(XsType type) =>
            type.Iri.StartsWith(Namespace, StringComparison.Ordinal) ? type.Iri.Substring(Namespace.Length) : type.Iri;
    }
}

namespace Vallavan.Graph.Sparql
{
    /// <summary>A value given to a query template's variable: a label or property name of the
    /// code graph's vocabulary, a node id (int), or a literal (text, number, boolean, date).</summary>
    [Serializable]
    public sealed record TypedVariableBinding(string Name, object Value);

    /// <summary>Reads the datatypes query templates give their parameters.</summary>
    public static class SparqlXsdUtil
    {
        /// <summary>A datatype from its IRI, written in full or with the xs: or xsd: prefix.</summary>
        public static FSharpResult<XsType, string> parseTypeIri(string iri)
        {
            if (string.IsNullOrWhiteSpace(iri)) return FSharpResult<XsType, string>.NewError("No type");
            iri = iri.Trim().Trim('<', '>');
            foreach (var prefix in new[] { "xsd:", "xs:" })
                if (iri.StartsWith(prefix, StringComparison.Ordinal)) iri = XsType.Namespace + iri.Substring(prefix.Length);
            if (!iri.StartsWith(XsType.Namespace, StringComparison.Ordinal) || iri.Length == XsType.Namespace.Length)
                return FSharpResult<XsType, string>.NewError("Not an XML Schema datatype: " + iri);
            return FSharpResult<XsType, string>.NewOk(new XsType(iri));
        }
    }

    /// <summary>Query templates: their variables replaced by the values bound to them.</summary>
    public static class SparqlMetadata
    {
        /// <summary>The SPARQL term a bound value is written as: al: for the vocabulary, aln: for a
        /// node id, a typed literal for the rest.</summary>
        public static string Term(object value) => value switch
        {
            NodeLabel or EdgeLabel or NodePropertyName or EdgePropertyName => RdfNamespaces.al.Prefix + ":" + value,
            int node => RdfNamespaces.aln.Prefix + ":" + node.ToString(CultureInfo.InvariantCulture),
            bool b => b ? "true" : "false",
            long n => Typed(n, XsType.Integer),
            decimal n => Typed(n, XsType.Decimal),
            double n => Typed(n, XsType.Double),
            DateTime d => $"\"{d.ToString("yyyy-MM-ddTHH:mm:ss", CultureInfo.InvariantCulture)}\"^^<{XsType.DateTime.Iri}>",
            _ => Literal(Convert.ToString(value, CultureInfo.InvariantCulture) ?? ""),
        };

        static string Typed(IFormattable value, XsType type) => $"\"{value.ToString(null, CultureInfo.InvariantCulture)}\"^^<{type.Iri}>";

        static string Literal(string text)
        {
            var b = new StringBuilder("\"");
            foreach (var c in text)
                b.Append(c switch { '"' => "\\\"", '\\' => "\\\\", '\n' => "\\n", '\r' => "\\r", _ => c.ToString() });
            return b.Append('"').ToString();
        }

        /// <summary>The query with each bound variable (?name or $name) replaced by its value's
        /// term; variables with no binding stay.</summary>
        public static string replaceVariables(IEnumerable<TypedVariableBinding> bindings, string query)
        {
            foreach (var binding in bindings)
                query = Regex.Replace(query, @"[?$]" + Regex.Escape(binding.Name) + @"(?![\p{L}\p{N}_])", _ => Term(binding.Value));
            return query;
        }
    }
}
