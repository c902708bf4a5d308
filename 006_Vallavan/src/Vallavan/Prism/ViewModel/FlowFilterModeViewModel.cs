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
    /// Decides which filter modes fit a scenario. General fits every scenario. An event-publisher
    /// scenario and any unlisted scenario allow only General.
    /// </summary>
    public bool IsApplicable(FlowScenario flowScenario)
    {
        switch (flowScenario.Tag)
        {
            case FlowScenario.Tags.FromUiAction:
                return mode == FlowFilterMode.General || mode == FlowFilterMode.UserAction;

            case FlowScenario.Tags.FromRimdOperation:
                return mode == FlowFilterMode.General || mode == FlowFilterMode.EventPublisher || mode == FlowFilterMode.RIMD;

            case FlowScenario.Tags.FromEventPublisher:
                return mode == FlowFilterMode.General;
            
            default:
                return mode == FlowFilterMode.General;
        }
    }
}
