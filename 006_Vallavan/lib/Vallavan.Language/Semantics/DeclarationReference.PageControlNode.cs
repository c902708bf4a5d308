namespace Vallavan.Semantics
{
    public abstract partial class DeclarationReference
    {
        /// <summary>The page control a node of the page's tree stands for (a part's control is named by
        /// its identifier in the page).</summary>
        public static DeclarationReference NewPageControlDeclarationReference(PageControlNode node) =>
            NewPageControlDeclarationReference(node.Control);
    }
}
