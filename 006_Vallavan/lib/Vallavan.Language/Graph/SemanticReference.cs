using Vallavan.Semantics;

namespace Vallavan.Graph
{
    /// <summary>What a code graph node stands for in the code: the node and the declaration it
    /// was made from.</summary>
    public sealed record SemanticReference(int Node, DeclarationReference Declaration);
}
