using System;
using System.Collections.ObjectModel;
using System.Runtime.CompilerServices;
using System.Text.RegularExpressions;
using Microsoft.FSharp.Core;
using Microsoft.FSharp.Control;
using Microsoft.FSharp.Collections;
using Vallavan.Graph;
using Vallavan.Prism.Mvvm.ViewModels;
using static Vallavan.Prism.Mvvm.ViewModels.Typex_PropertyChanged_EventArgs;

namespace Vallavan.Prism.ViewModel;

/// <summary>
/// Each setter here fires FilterChanged only when the value really changes, so listeners re-filter
/// once per effective edit.
/// </summary>
[Serializable]
public sealed class FlowSearchResultsFilterViewModel : ValidatingViewModel
{
    internal CodeGraphDetail flowDetail;
    internal FSharpEvent<Unit> filterChanged;
    internal bool hasFilterSettings;
    internal string searchExpression;
    internal FSharpOption<Regex> searchRegularExpression;
    internal ReadOnlyObservableCollection<FlowFilterModeViewModel> filterModes;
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
            // The mode flags are derived from filterMode and have to be renotified before
            // listeners re-filter.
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
    /// Throws if no entry in FilterModes has the given mode.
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
                // A blank or whitespace-only expression clears the pattern to None, meaning no
                // text filtering. Otherwise the text is compiled once here as a substring pattern
                // with wildcards, rather than on every match.
                searchRegularExpression = String.IsNullOrWhiteSpace(searchExpression) ?
                    null :
                    FSharpOption<Regex>.Some(Vallavan.Basis.TextSearchPattern.Regex(
                        Vallavan.Basis.TextSearchKind.SubstringWithWildcards,
                        searchExpression,
                        FSharpOption<bool>.Some(true),
                        FSharpOption<bool>.Some(false)));

                filterChanged.Trigger(null);
            }
        }
    }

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
    /// Sets or clears the given flags. For example, with Read|Modify and Modify disabled, the
    /// result is Read. memberName defaults to the calling property, so each IncludeXDispatch setter
    /// notifies itself.
    /// </summary>
    internal void UpdateRimd(RimdFilter changes, bool enable, [CallerMemberName] string memberName = "")
    {
        RimdFilter next = enable ?
            rimdFilter | changes :
            rimdFilter & (~changes);

        // Setting a flag to its current value does nothing, so no notification or re-filter is
        // raised.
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
}
