namespace Vallavan.Prism
{
    // The filter modes an inbound or outbound flow search can be asked for (as a command argument,
    // which also picks the search's direction; FlowScenario carries it).

    public enum InboundFlowFilterMode
    {
        General = 0,
    }

    public enum OutboundFlowFilterMode
    {
        General = 0,
    }
}
