/*
 * Holds the settings that a flow search results view filters by: a filter mode, a wildcard search
 * text, whether unpinned nodes and child steps are included, and a set of record access flags.
 * Each setter that reports a change raises FilterChanged with a unit argument, so listeners can
 * re-apply the filter after any edit. Switching the mode also re-announces the four
 * Is...FilterMode properties. The search text is compiled into a regular expression once, when it
 * is set, rather than on every read.
 */
using System;
using System.Collections.ObjectModel;
using System.Runtime.CompilerServices;
using System.Text.RegularExpressions;
using Microsoft.FSharp.Core;
using Microsoft.FSharp.Control;
using Microsoft.FSharp.Collections;
using Vallavan.Graph;
using Vallavan.Prism.Mvvm.ViewModels;

namespace Vallavan.Prism.ViewModel;

[Serializable]
public sealed class FlowSearchResultsFilterViewModel : ValidatingViewModel
{
    internal CodeGraphDetail flowDetail;
    /// <summary>
    /// Cleanup replaces this event, so handlers added before that call are no longer reached by
    /// later triggers.
    /// </summary>
    internal FSharpEvent<Unit> filterChanged;
    internal bool hasFilterSettings;
    internal string searchExpression;
    /// <summary>
    /// This is None when the search text is blank, and otherwise holds a compiled pattern that
    /// matches the text as a substring with wildcards.
    /// </summary>
    internal FSharpOption<Regex> searchRegularExpression;
    internal ReadOnlyObservableCollection<FlowFilterModeViewModel> filterModes;
    /// <summary>
    /// This starts as the General entry of filterModes, and the Is...FilterMode properties read it
    /// directly, so it must not be null.
    /// </summary>
    internal FlowFilterModeViewModel filterMode;
    internal bool includeUnpinned,
        includeFlowChildSteps,
        includeIntermediateFlowChildSteps;
    internal RimdFilter rimdFilter;

    public event FSharpHandler<Unit> FilterChanged
    {
        add => filterChanged.Publish.AddHandler(value);
        remove => filterChanged.Publish.RemoveHandler(value);
    }

    public FlowFilterModeViewModel FilterMode
    {
        get => filterMode;
        set
        {
            // This runs only after a real change. The four mode flags are re-announced because
            // they derive from filterMode, and then listeners are told to filter again.
            if (SetAndThen(ref filterMode, value))
            {
                OnPropertiesChanged(
                    nameof(IsGeneralFilterMode),
                    nameof(IsUserActionFilterMode),
                    nameof(IsEventPublisherFilterMode),
                    nameof(IsRimdFilterMode));
                filterChanged.Trigger(null);
            }
        }
    }

    /// <summary>
    /// SeqModule.Find throws KeyNotFoundException when no entry has the given mode; the constructor
    /// adds one entry for each of the four modes.
    /// </summary>
    public void SelectFilterMode(FlowFilterMode mode)
        => FilterMode = SeqModule.Find(FuncConvert.FromFunc<FlowFilterModeViewModel, bool>(x => x.mode == mode), FilterModes);

    public ReadOnlyObservableCollection<FlowFilterModeViewModel> FilterModes
        => filterModes;

    public bool IsGeneralFilterMode
        => filterMode.mode == FlowFilterMode.General;

    public bool IsUserActionFilterMode
        => filterMode.mode == FlowFilterMode.UserAction;

    public bool IsEventPublisherFilterMode
        => filterMode.mode == FlowFilterMode.EventPublisher;

    public bool IsRimdFilterMode
        => filterMode.mode == FlowFilterMode.RIMD;

    public RimdFilter Rimd => rimdFilter;

    public CodeGraphDetail FlowDetail => flowDetail;

    public bool HasFullFlow => flowDetail == CodeGraphDetail.Full;

    public string SearchExpresssion
    {
        get => searchExpression;
        set
        {
            if (SetAndThen(ref searchExpression, value))
            {
                // Blank or whitespace text clears the pattern instead of building one. For
                // example, "  " gives None, so nothing is filtered by text.
                searchRegularExpression = String.IsNullOrWhiteSpace(searchExpression) ?
                    null :
                    FSharpOption<Regex>.Some(Vallavan.Syntax.TextPattern.ToRegex(
                        searchExpression,
                        Vallavan.Basis.TextSearchKind.SubstringWithWildcards));

                filterChanged.Trigger(null);
            }
        }
    }

    /// <summary>
    /// Consumers match against this cached pattern rather than the raw text.
    /// </summary>
    public FSharpOption<Regex> SearchRegularExpression => searchRegularExpression;

    public bool IncludeIntermediateFlowChildSteps
    {
        get => includeIntermediateFlowChildSteps;
        set
        {
            if (SetAndThen(ref includeIntermediateFlowChildSteps, value))
                filterChanged.Trigger(null);
        }
    }

    public bool IncludeFlowChildSteps
    {
        get => includeFlowChildSteps;
        set
        {
            if (SetAndThen(ref includeFlowChildSteps, value))
                filterChanged.Trigger(null);
        }
    }

    public bool IncludeUnpinned
    {
        get => includeUnpinned;
        set
        {
            if (SetAndThen(ref includeUnpinned, value))
                filterChanged.Trigger(null);
        }
    }

    /// <summary>
    /// This sets or clears the bits in changes. With rimdFilter Insert|Read and changes Read,
    /// enable false yields Insert, while enable true leaves Insert|Read unchanged and raises
    /// nothing. memberName defaults to the calling property's name, so each Include...Dispatch
    /// setter notifies its own binding.
    /// </summary>
    internal void UpdateRimd(RimdFilter changes, bool enable, [CallerMemberName] string memberName = "")
    {
        RimdFilter next = enable ?
            rimdFilter | changes :
            rimdFilter & (~changes);

        if (rimdFilter != next)
        {
            rimdFilter = next;
            OnPropertyChanged(memberName);
            filterChanged.Trigger(null);
        }
    }

    public bool IncludeInsertDispatch
    {
        get => rimdFilter.HasFlag(RimdFilter.Insert);
        set => UpdateRimd(RimdFilter.Insert, value);
    }

    public bool IncludeReadDispatch
    {
        get => rimdFilter.HasFlag(RimdFilter.Read);
        set => UpdateRimd(RimdFilter.Read, value);
    }

    public bool IncludeModifyDispatch
    {
        get => rimdFilter.HasFlag(RimdFilter.Modify);
        set => UpdateRimd(RimdFilter.Modify, value);
    }

    public bool IncludeDeleteDispatch
    {
        get => rimdFilter.HasFlag(RimdFilter.Delete);
        set => UpdateRimd(RimdFilter.Delete, value);
    }

    public bool HasFilterSettings => hasFilterSettings;

    /// <summary>
    /// Starts with nothing filtered out: the General mode, no text, unpinned nodes and flow child
    /// steps included and every record access kind on. The modes share the results' label counter,
    /// so a mode with no hits shows as having no data.
    /// </summary>
    public FlowSearchResultsFilterViewModel(NodeLabelCounter counter, CodeGraphDetail flowDetail)
    {
        this.flowDetail = flowDetail;
        this.filterChanged = new FSharpEvent<Unit>();
        var modes = new ObservableCollection<FlowFilterModeViewModel>();
        // The order here is the order the mode list shows, and modes[0] is General, which becomes
        // the initial mode.
        foreach (var mode in new[] { FlowFilterMode.General, FlowFilterMode.UserAction, FlowFilterMode.EventPublisher, FlowFilterMode.RIMD })
        {
            modes.Add(new FlowFilterModeViewModel { mode = mode, counter = counter });
        }
        this.filterModes = new ReadOnlyObservableCollection<FlowFilterModeViewModel>(modes);
        this.filterMode = modes[0];
        this.searchExpression = "";
        this.searchRegularExpression = null;
        this.includeUnpinned = true;
        this.includeFlowChildSteps = true;
        this.includeIntermediateFlowChildSteps = true;
        this.rimdFilter = RimdFilter.Insert | RimdFilter.Read | RimdFilter.Modify | RimdFilter.Delete;
    }

    /// <summary>
    /// Drops every FilterChanged listener (the results view that is being closed), so the filter
    /// holds no reference to it any more.
    /// </summary>
    public void Cleanup() => filterChanged = new FSharpEvent<Unit>();
}
