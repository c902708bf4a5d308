namespace Vallavan.License;

/// <summary>
/// The searches a declaration offers. SearchMatrix maps a node label and one of these to the feature
/// that licenses it; the view models name the search they start by it.
/// </summary>
public enum SearchKind
{
    Usages,
    InboundProceduralFlow,
    OutboundProceduralFlow,
    InboundProceduralFlowGraph,
    OutboundProceduralFlowGraph,
    Inbound,
    Outbound,
    DependencyGraph,
    ProceduralGraph,
    FindUsages,
    FindInboundFlow,
    FindOutboundFlow,
    ShowInboundProceduralFlowGraph,
    ShowOutboundProceduralFlowGraph,
    FindDeclarationReferences,
    FindExtensionReferences,
    FindDefinitionInGloss,
    FindReferencesInGloss,
    InvestigateReferences,
    New_All,
    InDataFlow_All,
    OutDataFlow_All,
    InControlFlow_All,
    OutControlFlow_All,
}

/// <summary>The direction a flow search or a procedural graph follows from its declaration.</summary>
public enum FlowDirection
{
    Inbound,
    Outbound,
    Forward,
    Backward,
    Inward,
    Outward,
    To,
}
