using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Core;
using Vallavan.Index;
using Vallavan.Index.Symbol;
using Vallavan.Syntax;

namespace Vallavan.Services.WorkspaceQuery
{
    /// <summary>How the objects of one namespace use those of another.</summary>
    public static class NamespaceQuery
    {
        /// <summary>
        /// Every (using object, used object) pair where an object of the source namespace depends on
        /// an object of the target namespace (any dependency kind), in symbol order.
        /// </summary>
        public static FSharpList<Tuple<int, int>> findObjectPairsByNamespaces(WorkspaceSymbolIndex symbols, NamespaceName source, NamespaceName target)
        {
            var graph = symbols.ObjectGraph;
            var pairs = new List<Tuple<int, int>>();
            foreach (var user in symbols.Namespaces.Objects(source).OrderBy(s => s))
            {
                var used = graph.UsingsAsNodes(user, FSharpOption<ObjectDependencyKind>.None)
                    .OfType<ObjectGraphNode.Symbolic>()
                    .Select(node => node.Item)
                    .Where(symbol => symbol != user && symbols.Object(symbol).Object.Namespace.Equals(target))
                    .Distinct()
                    .OrderBy(symbol => symbol);
                foreach (var symbol in used)
                    pairs.Add(Tuple.Create(user, symbol));
            }
            return ListModule.OfSeq(pairs);
        }
    }
}
