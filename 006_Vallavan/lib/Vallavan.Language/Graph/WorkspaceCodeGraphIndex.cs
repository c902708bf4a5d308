using System.Collections.Concurrent;
using System.Collections.Frozen;
using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Core;
using Vallavan.Graph.Server;

namespace Vallavan.Graph
{
    public sealed partial record WorkspaceCodeGraphIndex
    {
        /// <summary>The node of each object, by its symbol in the symbol index.</summary>
        public IReadOnlyDictionary<int, int> ObjectIndex { get; init; } = FrozenDictionary<int, int>.Empty;

        /// <summary>The graph the workspace was translated into, for the analyses over it.</summary>
        internal ProceduralGraph Graph { get; init; }

        /// <summary>The shortest cycle found through each declaration (None: it reaches no cycle), by
        /// its object's symbol and its place in the object.</summary>
        internal ConcurrentDictionary<(int, int), FSharpOption<FSharpList<int>>> Cycles { get; } = new();

        /// <summary>The first syntax error of each object's file, by the object's symbol.</summary>
        public IReadOnlyDictionary<int, string> ObjectSyntaxTranslationErrors { get; init; } = FrozenDictionary<int, string>.Empty;

        /// <summary>The first name that did not resolve in each object, by the object's symbol.</summary>
        public IReadOnlyDictionary<int, string> ObjectNameResolutionTranslationErrors { get; init; } = FrozenDictionary<int, string>.Empty;

        internal static WorkspaceCodeGraphIndex Of(ProceduralGraph graph) =>
            new(ListModule.OfSeq(graph.SyntaxErrors), ListModule.OfSeq(graph.NameResolutionErrors))
            {
                ObjectSyntaxTranslationErrors = graph.ObjectSyntaxErrors.ToFrozenDictionary(),
                ObjectNameResolutionTranslationErrors = graph.ObjectNameResolutionErrors.ToFrozenDictionary(),
                ObjectIndex = graph.ObjectNodes.ToFrozenDictionary(),
                Graph = graph,
            };
    }
}
