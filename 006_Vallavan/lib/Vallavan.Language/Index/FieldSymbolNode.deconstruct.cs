using Vallavan.Syntax;

namespace Vallavan.Index.Symbol
{
    public sealed partial class FieldSymbolNode<T>
    {
        /// <summary>The field as its name and type, and its declaration.</summary>
        public void Deconstruct(out TypedIdentifier typedIdentifier, out Field.FieldDefinition definition)
        {
            typedIdentifier = TypedIdentifier;
            definition = Node;
        }
    }
}
