namespace Vallavan.Semantics
{
    public abstract partial class DeclarationTarget
    {
        /// <summary>How many built-in functions the search looks for: those named, or one when the
        /// single declaration is a built-in function.</summary>
        public int BuiltInFunctionCount => this switch
        {
            BuiltInFunctions b => b.Item.Length,
            Single s => s.Item.IsBuiltInFunctionDeclarationReference ? 1 : 0,
            _ => 0,
        };
    }
}
