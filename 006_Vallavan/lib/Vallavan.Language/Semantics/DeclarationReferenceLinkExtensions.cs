using Vallavan.Index.Symbol;

namespace Vallavan.Semantics
{
    /// <summary>Where navigation goes for a declaration reference.</summary>
    public static class DeclarationReferenceLinkExtensions
    {
        /// <summary>
        /// The link to the referenced declaration: in its object for an external reference, in the
        /// current object for a local one (DeclarationReference.Link); the index is the one the
        /// navigator resolves the link in.
        /// </summary>
        public static Link ToLink(DeclarationReference declRef, WorkspaceSymbolIndex symbols) => declRef.Link;
    }
}
