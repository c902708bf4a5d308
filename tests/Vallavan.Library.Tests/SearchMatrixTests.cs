using Vallavan.Graph;
using Vallavan.License;
using Vallavan.Prism;

namespace Vallavan.Library.Tests;

public sealed class SearchMatrixTests
{
    /// <summary>
    /// A procedure's flow commands on the object page (ProcedureViewModel) ask the search matrix for
    /// their label and search kind; each pair gives the feature of the same name.
    /// </summary>
    [Fact]
    public void AProceduresFlowCommandsFindTheirFeatures()
    {
        Assert.Equal(PrismFeature.FindInboundFlowToProcedure, SearchMatrix.tryFeature(NodeLabel.NType_Procedure, SearchKind.InDataFlow_All).Value.Feature);
        Assert.Equal(PrismFeature.FindOutboundFlowFromProcedure, SearchMatrix.tryFeature(NodeLabel.NType_Procedure, SearchKind.OutDataFlow_All).Value.Feature);
        Assert.Equal(PrismFeature.ShowOutboundProceduralFlowGraph, SearchMatrix.tryFeature(NodeLabel.NType_Procedure, SearchKind.OutControlFlow_All).Value.Feature);
        Assert.Equal(PrismFeature.FindInboundFlowToReturn, SearchMatrix.tryFeature(NodeLabel.NType_Return, SearchKind.InDataFlow_All).Value.Feature);
    }
}
