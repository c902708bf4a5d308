using System.Collections.Generic;
using System.Linq;
using Vallavan.Syntax;

namespace Vallavan.Index.Symbol
{
    public sealed partial class WorkspaceSymbolIndex
    {
        [System.NonSerialized] NamespaceIndex namespaceIndex;

        /// <summary>The namespaces the workspace's compilation units declare, with their objects.</summary>
        public NamespaceIndex Namespaces => namespaceIndex ??= new NamespaceIndex(objects);
    }

    /// <summary>
    /// The namespaces of the workspace's objects (each object's compilation unit's namespace
    /// declaration; an object in a unit without one is in no namespace).
    /// </summary>
    public sealed class NamespaceIndex
    {
        readonly Dictionary<NamespaceName, List<int>> objectsByNamespace = new();

        internal NamespaceIndex(IEnumerable<ObjectSymbolIndexNode> objects)
        {
            foreach (var node in objects)
            {
                var ns = node.CompilationUnit?.Namespace;
                if (ns == null)
                {
                    continue;
                }
                if (!objectsByNamespace.TryGetValue(ns.Value, out var symbols))
                {
                    objectsByNamespace[ns.Value] = symbols = new List<int>();
                }
                symbols.Add(node.Symbol);
            }
            All = objectsByNamespace.Keys.OrderBy(n => n.ToString(), System.StringComparer.OrdinalIgnoreCase).ToList();
        }

        /// <summary>Every declared namespace, by name.</summary>
        public IReadOnlyList<NamespaceName> All { get; }

        /// <summary>The object symbols declared in the namespace (none for an unknown one).</summary>
        public IEnumerable<int> Objects(NamespaceName ns) =>
            objectsByNamespace.TryGetValue(ns, out var symbols) ? symbols : Enumerable.Empty<int>();
    }
}
