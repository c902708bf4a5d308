namespace af.ae
{
    internal static partial class Container
    {
        /// <summary>
        /// Appends an annotation argument's value as code text in the style of the given kind.
        /// </summary>
        internal static void AppendExpressionCode(Vallavan.Prism.ViewModel.AnnotationViewModel @this, Vallavan.Prism.ViewModel.TextContentContainer container, Vallavan.Syntax.Expression arg, Vallavan.Services.WorkspaceQuery.CodeKind kind)
        {
            Container.AppendCode(container, Vallavan.Syntax.ExpressionText.Of(arg), kind);
        }
    }
}
