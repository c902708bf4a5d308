using System;
using Vallavan.Prism.Mvvm.ViewModels;

namespace Vallavan.Prism.ViewModel;
using ViewModel = global::Vallavan.Prism.Mvvm.ViewModels.ViewModel;

[Serializable]
public sealed class FlowFilterModeViewModel : ViewModel
{
    internal FlowFilterMode mode;
    internal NodeLabelCounter counter;

    /// <summary>
    /// The General mode and unknown modes always report data; the other modes are enabled only if
    /// their counter has seen at least one hit.
    /// </summary>
    public bool HasData
        => mode.Tag switch
        {
            FlowFilterMode.Tags.UserAction => counter.userActionCount > 0,
            FlowFilterMode.Tags.EventPublisher => counter.eventPublisherCount > 0,
            FlowFilterMode.Tags.RIMD => counter.rimdCount > 0,
            _ => true
        };

    public string Title
        => mode.Tag switch
        {
            FlowFilterMode.Tags.General => "General",
            FlowFilterMode.Tags.UserAction => "User Action",
            FlowFilterMode.Tags.EventPublisher => "Event Publisher",
            FlowFilterMode.Tags.RIMD => "RIMD",
            _ => "General"
        };

    /// <summary>
    /// Decides which filter modes fit a scenario. General fits every scenario. Flows into a target
    /// (which start at user actions) also allow UserAction; flows out of a source (which end at
    /// record operations and event publishers) allow EventPublisher and RIMD; any other scenario
    /// allows only General.
    /// </summary>
    public bool IsApplicable(FlowScenario flowScenario)
    {
        switch (flowScenario)
        {
            case FlowScenario.InboundFlows:
                return mode == FlowFilterMode.General || mode == FlowFilterMode.UserAction;

            case FlowScenario.OutboundFlows:
                return mode == FlowFilterMode.General || mode == FlowFilterMode.EventPublisher || mode == FlowFilterMode.RIMD;

            default:
                return mode == FlowFilterMode.General;
        }
    }
}
