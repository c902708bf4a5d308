using Microsoft.FSharp.Core;

namespace Vallavan.Graph
{
    public abstract partial class GraphNode
    {
        public sealed partial class Generic
        {
            /// <summary>The declaration's key inside its object (a procedure's or trigger's local
            /// symbol), when the graph that made the node knows it.</summary>
            public FSharpValueOption<int> localKey { get; init; }

            /// <summary>Whether the declaration publishes an event, when the graph that made the
            /// node knows it.</summary>
            public FSharpValueOption<bool> isPublisher { get; init; }
        }

        public sealed partial class Runtime
        {
            /// <summary>The label the runtime node stands for: its name read as a node label
            /// (a runtime node is named by its label); a name that is no label reads as Code.</summary>
            public NodeLabel label => System.Enum.TryParse<NodeLabel>(_name, out var l) ? l : NodeLabel.Code;
        }
    }
}
