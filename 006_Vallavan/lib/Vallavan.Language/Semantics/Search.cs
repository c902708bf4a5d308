using Microsoft.FSharp.Core;
using Vallavan.Index.Symbol;

namespace Vallavan.Semantics
{
    public abstract partial class DeclarationTarget
    {
        /// <summary>The declaration searched for (a reference that names the built-in function for
        /// a search of built-in functions, in the object they are searched in when it is given).</summary>
        public DeclarationReference First
        {
            get
            {
                if (this is Single s)
                    return s.Item;
                var functions = (BuiltInFunctions)this;
                var function = DeclarationReference.NewBuiltInFunctionDeclarationReference(
                    Vallavan.Syntax.BuiltInFunctionDefinition.Of(functions.Item.IsEmpty ? "" : functions.Item.Head, Vallavan.Syntax.TypeId.Object), null);
                return functions.Object is { } obj ? DeclarationReference.NewExternalReference(obj, function) : function;
            }
        }
    }

    /// <summary>What a usage search looks for and where: the target declarations, how many graph
    /// nodes to show at most, the objects to search, whether to choose candidate objects first, and
    /// which links to keep.</summary>
    [Serializable]
    public sealed record DeclarationReferenceSearchOptions(
        DeclarationTarget TargetDeclarations,
        FSharpValueOption<int> VisualNodeCutoffLimit,
        SearchObjectFilter SourceFilter,
        FSharpValueOption<bool> UseCandidateObjectSelection,
        FSharpFunc<Link, bool> LinkFilter)
    {
        /// <summary>The symbol of the object the target declaration is in.</summary>
        public int GetTargetObject(WorkspaceSymbolIndex symbols) =>
            TargetDeclarations.First.TryObjectSymbol(symbols) is { IsSome: true } s ? s.Item
                : throw new InvalidOperationException("The search target is not in an object of the workspace.");
    }
}
