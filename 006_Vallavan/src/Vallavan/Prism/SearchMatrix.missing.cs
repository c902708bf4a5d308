using Microsoft.FSharp.Core;
using Vallavan.Graph;
using Vallavan.License;

namespace Vallavan.Prism
{
    public static partial class SearchMatrix
    {
        /// <summary>
        /// Last step of the chain: the pairs the object page's declarations ask for under their own
        /// label and search kind names (a procedure's and its return's, a trigger's and its
        /// return's, a field's inbound flow), each with the feature of the same name; any other pair
        /// yields None.
        /// </summary>
        internal static FSharpOption<SearchFeature> tryDeclarationFeature(SearchKind searchKind, NodeLabel label) =>
            (label, searchKind) switch
            {
                (NodeLabel.NType_Procedure, SearchKind.InDataFlow_All) => proceduralSearchFeature(PrismFeature.FindInboundFlowToProcedure),
                (NodeLabel.NType_Procedure, SearchKind.OutDataFlow_All) => proceduralSearchFeature(PrismFeature.FindOutboundFlowFromProcedure),
                (NodeLabel.NType_Procedure, SearchKind.InControlFlow_All) => proceduralSearchFeature(PrismFeature.ShowInboundProceduralFlowGraph),
                (NodeLabel.NType_Procedure, SearchKind.OutControlFlow_All) => proceduralSearchFeature(PrismFeature.ShowOutboundProceduralFlowGraph),
                (NodeLabel.NType_Return, SearchKind.New_All) => FSharpOption<SearchFeature>.Some(new SearchFeature(PrismFeature.FindReturnUsages, null)),
                (NodeLabel.NType_Return, SearchKind.InDataFlow_All) => dataFlowSearchFeature(PrismFeature.FindInboundFlowToReturn),
                (NodeLabel.Trigger, SearchKind.FindUsages) => FSharpOption<SearchFeature>.Some(new SearchFeature(PrismFeature.FindTriggerUsages, null)),
                (NodeLabel.Trigger, SearchKind.FindInboundFlow) => proceduralSearchFeature(PrismFeature.FindInboundFlowToTrigger),
                (NodeLabel.Trigger, SearchKind.FindOutboundFlow) => proceduralSearchFeature(PrismFeature.FindOutboundFlowFromTrigger),
                (NodeLabel.Trigger, SearchKind.ShowInboundProceduralFlowGraph) => proceduralSearchFeature(PrismFeature.ShowInboundProceduralFlowGraph),
                (NodeLabel.Trigger, SearchKind.ShowOutboundProceduralFlowGraph) => proceduralSearchFeature(PrismFeature.ShowOutboundProceduralFlowGraph),
                (NodeLabel.ReturnValue, SearchKind.FindUsages) => FSharpOption<SearchFeature>.Some(new SearchFeature(PrismFeature.FindReturnUsages, null)),
                (NodeLabel.ReturnValue, SearchKind.FindInboundFlow) => dataFlowSearchFeature(PrismFeature.FindInboundFlowToReturn),
                (NodeLabel.Field, SearchKind.FindInboundFlow) => dataFlowSearchFeature(PrismFeature.FindInboundFlowToField),
                _ => null,
            };

        /// <summary>A procedural flow search (calls between procedures, triggers and events): it needs the procedural graph.</summary>
        internal static FSharpOption<SearchFeature> proceduralSearchFeature(PrismFeature feature) =>
            FSharpOption<SearchFeature>.Some(new SearchFeature(feature, FSharpOption<CodeGraphDetail>.Some(CodeGraphDetail.Procedural)));

        /// <summary>A data flow search (into parameters, variables, fields, returns and values): it needs the full graph.</summary>
        internal static FSharpOption<SearchFeature> dataFlowSearchFeature(PrismFeature feature) =>
            FSharpOption<SearchFeature>.Some(new SearchFeature(feature, FSharpOption<CodeGraphDetail>.Some(CodeGraphDetail.Full)));
    }
}
