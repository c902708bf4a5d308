namespace Vallavan.Prism
{
    static partial class Container
    {
        // The query data item header's closure stands in two pieces: its fields here, its body in
        // h.ae.Container.QueryDataItemHeader (h/ae/Container.DeclarationHeaders.cs), which this hands on to.
        internal sealed partial class QueryDataItemHeaderBuilder
        {
            public override System.Windows.UIElement Invoke(Microsoft.FSharp.Core.Unit unit) =>
                new h.ae.Container.QueryDataItemHeader { @this = @this, this0 = this0 }.Invoke(unit);
        }
    }
}
