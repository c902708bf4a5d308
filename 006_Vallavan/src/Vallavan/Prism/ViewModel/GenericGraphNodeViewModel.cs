/*
 * Exposes one graph node built from an analysed code element to the view: its step position within
 * a flow, how its label classifies triggering, and navigation to its link. The step total is kept
 * as a deferred function and is evaluated again on every read of StepTotal or IsLastStep, so the
 * total can change after the node is built. Without a link, OnSelect returns early and
 * NavigateCommand is null.
 */
using System;
using System.Windows.Input;

using Microsoft.FSharp.Core;
using Microsoft.FSharp.Control;

using Vallavan.Basis;
using Vallavan.Semantics; using static Vallavan.Semantics.SemanticAnalysis;
using Vallavan.Graph;

namespace Vallavan.Prism.ViewModel;
using Vallavan.Prism.Mvvm.ViewModels.Al.Object;

[Serializable]
public sealed partial class GenericGraphNodeViewModel : GraphNodeViewModel
{
    /// <summary>
    /// Deferred step count, invoked with a null unit argument each time StepTotal or IsLastStep is
    /// read and never cached.
    /// </summary>
    internal FSharpValueOption<FSharpFunc<Unit, int>> stepTotal;
    internal FSharpValueOption<int> stepNumber;
    internal long nodeId;
    internal FSharpValueOption<string> name;
    internal FSharpValueOption<Link> link;
    internal NodeLabel label;
    internal bool isPublisher;
    internal FSharpOption<object> descriptor;
    internal WeakReference<IGraphNodeViewModelContext> context;

    public HeaderVisualStyle HeaderVisualStyle => HeaderVisualStyle.Of(this.label);

    public int? StepNumber { get {
       var _ = this.stepNumber;
       return _.IsSome ? _.Value : (int?)null;
    } }
    public int? StepTotal { get {
        var _ = this.stepTotal;
        if (_.IsSome) {
            return _.Value.Invoke(null);
        }
        else return (int?)null;
    } }
    /// <summary>
    /// Numbering is 1-based, so only step 1 is first; a node with no step number gives null rather
    /// than false.
    /// </summary>
    public override bool? IsFirstStep { get {
        var _ = this.stepNumber;
        if (_.IsSome) {
            if (_.Value == 1) return true;
            else return false;
        }
        else return (bool?)null;
    } }
    /// <summary>
    /// Needs both a step number and a total: step 3 with a total of 3 gives true, and a missing
    /// total gives null.
    /// </summary>
    public override bool? IsLastStep { get {
        var _ = this.stepNumber;
        var _0 = this.stepTotal;
        if (_.IsSome && _0.IsSome) {
            return _.Value == _0.Value.Invoke(null);
        }
        else return (bool?)null;
    } }

    /// <summary>
    /// Null for any non-dispatch label; for a dispatch label it is true exactly when the label is
    /// not a user trigger, which makes it the complement of CanUserTrigger.
    /// </summary>
    public bool? CanCodeTrigger {
        get => NodeLabelClassification.isDispatch(this.label) ? NodeLabelClassification.isDispatch(this.label) && !NodeLabelClassification.isUserTrigger(this.label) : (bool?)null;
    }
    public bool? CanUserTrigger {
        get => NodeLabelClassification.isDispatch(this.label) ? NodeLabelClassification.isUserTrigger(this.label) : (bool?)null;
    }

    /// <summary>
    /// Null when there is no link, so bindings get no command; the link is read again when the
    /// command runs.
    /// </summary>
    public override ICommand NavigateCommand => this.link.IsNone ? null :
        FuncCommand.New(FSharpFunc<object, FSharpAsync<Unit>>.FromConverter(_ => this.Navigate(this.link.Value)));

    public string Name => this.name.IsSome ? this.name.Value : null;
    /// <summary>
    /// Null unless both the link and its local key are present.
    /// </summary>
    public int? LocalKey => this.link.IsSome && this.link.Value.LocalKey.IsSome ? this.link.Value.LocalKey.Value : (int?)null;

    public override long Id => nodeId;

    public override NodeLabel Label => label;

    public override FSharpValueOption<Link> Link => link;
    public override bool IsEventPublisher => isPublisher;

    /// <summary>
    /// Replaces the base OnSelect, which would execute NavigateCommand and so would fail on a null
    /// command; here navigation goes straight to the workspace navigator, and a missing link makes
    /// selection do nothing.
    /// </summary>
    public override void OnSelect()
    {
        var link = this.link;
        if (link.IsNone) return;

        MemoryManagement.Target(this.context).Workspace.Navigator.GoTo(new NavigationOptions(link.Value, null, null));
    }
}
