namespace Vallavan.Prism.ViewModel.Closures
{
    // The constructors of the label-count printing closures, in the form their caller uses (named @this and sb).
    internal static partial class FlowSearchResultsFilter
    {
        internal sealed partial class WriteNodeLabelCountsClosure
        {
            internal WriteNodeLabelCountsClosure(global::Vallavan.Prism.ViewModel.NodeLabelCounter @this, global::Vallavan.Basis.PrettyTextBuilder sb)
            {
                this.@this = @this;
                this.sb = sb;
            }
        }

        internal sealed partial class WriteOtherCountsClosure
        {
            internal WriteOtherCountsClosure(global::Vallavan.Prism.ViewModel.NodeLabelCounter @this, global::Vallavan.Basis.PrettyTextBuilder sb)
            {
                this.@this = @this;
                this.sb = sb;
            }
        }
    }
}
