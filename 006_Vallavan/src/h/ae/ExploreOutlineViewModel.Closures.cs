using System;
using System.ComponentModel;
using System.Diagnostics;
using System.Runtime.InteropServices;
using System.Threading;
using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Control;
using Microsoft.FSharp.Core;
using System.Runtime.CompilerServices;
using Vallavan.Basis;
using Vallavan.Prism.Mvvm.ViewModels.Al.Outline;
using Vallavan.Prism.ViewModel;
using Vallavan.Workspace;
using FeatureTelemetry = Vallavan.Services.FeatureTelemetry;

namespace h.ae {
  internal static partial class Container {
      internal sealed partial class dpw : FSharpFunc<Tuple<string, string, FSharpSet<OutlineFilterType>, FSharpSet<ProcedureAccess>>, bool> {
        /// <summary>
        /// Only the first tuple item is compared; the second item and both exclusion sets play no
        /// part in the result.
        /// </summary>
        public override bool Invoke(Tuple<string, string, FSharpSet<OutlineFilterType>, FSharpSet<ProcedureAccess>> tupledArg) {
          string s = tupledArg.Item1, b = tupledArg.Item2;
          FSharpSet<OutlineFilterType> excluded = tupledArg.Item3;
          FSharpSet<ProcedureAccess> excludedProcs = tupledArg.Item4;
          return s == this.value.Value;
        }
      }

      internal sealed partial class dpx : FSharpFunc<OutlineFilterItemViewModel, Unit> {
        public OutlineFilterViewModel @this;

        /// <summary>
        /// Narrows the filter to the single kind named by the clicked item and keeps the current
        /// shown access levels; items whose key is not an OutlineFilterType do nothing.
        /// </summary>
        public override Unit Invoke(OutlineFilterItemViewModel item) {
          object key = item.Key;
          OutlineFilterType o = key as OutlineFilterType;
          if (o != null) {
            OutlineFilterType value = o;
            @this.ShowOnly(SetModule.Singleton(value), @this.state.Access);
            return null;
          }
          else
            return null;
        }
      }

      internal sealed partial class dpy : FSharpFunc<object, Unit> {
        public OutlineFilterViewModel @this;

        /// <summary>
        /// Handler for the reset command; the command argument is ignored.
        /// </summary>
        public override Unit Invoke(object _arg93) {
          @this.Reset();
          return null;
        }
      }

      internal sealed partial class dpz : FSharpFunc<OutlineFilterType, string> {
        [DebuggerNonUserCode]
        internal dpz() {
        }

        /// <summary>
        /// Lower-cased scope label for a filter kind, for use inside running text.
        /// </summary>
        public override string Invoke(OutlineFilterType filterType) {
          return OutlineFilterTypes.infoOf(filterType).scopeLabel.ToLowerInvariant();
        }
        internal static readonly dpz lod = new dpz();
      }

      internal sealed partial class dqa : FSharpFunc<OutlineFilterType, bool> {
        public OutlineFilterViewModel @this;

        /// <summary>
        /// A kind is shown when it is not in the excluded set, so an empty set shows every kind.
        /// </summary>
        public override bool Invoke(OutlineFilterType filterType) {
          return !@this.state.Hidden.Contains(filterType);
        }
      }

      internal sealed partial class dqb : FSharpFunc<ProcedureAccess, bool> {
        public OutlineFilterViewModel @this;

        /// <summary>
        /// An access level is shown when it is in the state's set of shown access levels.
        /// </summary>
        public override bool Invoke(ProcedureAccess access) {
          return @this.state.Access.Contains(access);
        }
      }

      internal sealed partial class dqc : FSharpFunc<ProcedureAccess, string> {
        [DebuggerNonUserCode]
        internal dqc() {
        }

        public override string Invoke(ProcedureAccess access) {
          return OutlineFilterTypes.accessName(access);
        }
        internal static readonly dqc loe = new dqc();
      }

      internal sealed partial class dqe : FSharpFunc<Unit, Unit> {
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        public ExploreOutlineViewModel @this;

        /// <summary>
        /// Runs whenever the outline filter changes: records a telemetry event for the current
        /// workspace, then restarts the search delay.
        /// </summary>
        public override Unit Invoke(Unit unitVar0) {
          FeatureTelemetry.FeatureTelemetry.Trigger(
            FeatureTelemetry.TelemetryEventKind.OutlineFilterChange,
            FSharpOption<WorkspaceId>.Some(@this.workspaceService.Id),
            null,
            null);

          SearchDebouncer sd = @this.searchDebouncer;
          {
            // Stop then Start restarts the delay from zero, so a burst of filter changes leads to
            // a single search once the changes stop.
            sd.Schedule();
          }

          return null;
        }
      }

      internal sealed partial class dqf : FSharpFunc<FSharpHandler<ObjectViewSettingsChangedEvent>, Unit> {
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        public ObjectViewSettingsViewModel eventTarget;

        [DebuggerNonUserCode]
        internal dqf(ObjectViewSettingsViewModel eventTarget) {
          this.eventTarget = eventTarget;
        }
        
        /// <summary>
        /// Subscribes a handler to the settings-changed event; dqg removes the same delegate, so
        /// pass the identical instance to unsubscribe.
        /// </summary>
        public override Unit Invoke(FSharpHandler<ObjectViewSettingsChangedEvent> eventDelegate) {
          ((IDelegateEvent<FSharpHandler<ObjectViewSettingsChangedEvent>>)eventTarget.settingsChanged.Publish).AddHandler(eventDelegate);
          return null;
        }
      }

      internal sealed partial class dqg : FSharpFunc<FSharpHandler<ObjectViewSettingsChangedEvent>, Unit> {
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        public ObjectViewSettingsViewModel eventTarget;

        [DebuggerNonUserCode]
        internal dqg(ObjectViewSettingsViewModel eventTarget) {
          this.eventTarget = eventTarget;
        }
        
        public override Unit Invoke(FSharpHandler<ObjectViewSettingsChangedEvent> eventDelegate) {
          ((IDelegateEvent<FSharpHandler<ObjectViewSettingsChangedEvent>>)eventTarget.settingsChanged.Publish).RemoveHandler(eventDelegate);
          return null;
        }
      }

      [Serializable]
      [StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
      [CompilationMapping(SourceConstructFlags.Closure)]
      internal sealed partial class dqh {
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        public FSharpFunc<object, FSharpFunc<ObjectViewSettingsChangedEvent, Unit>> callback;

        public dqh(FSharpFunc<object, FSharpFunc<ObjectViewSettingsChangedEvent, Unit>> callback) {
          this.callback = callback;
        }
        
        /// <summary>
        /// Adapts the curried F# callback to the (sender, args) delegate form that event handlers
        /// require.
        /// </summary>
        internal void Invoke(object sender, ObjectViewSettingsChangedEvent args) {
          FSharpFunc<object, ObjectViewSettingsChangedEvent>.InvokeFast<Unit>(this.callback, sender, args);
        }
      }

      internal sealed partial class dqi : FSharpFunc<FSharpFunc<object, FSharpFunc<ObjectViewSettingsChangedEvent, Unit>>, FSharpHandler<ObjectViewSettingsChangedEvent>> {
        [DebuggerNonUserCode]
        internal dqi() {
        }
        
        /// <summary>
        /// Wraps a curried callback as a settings-changed handler; each call returns a new
        /// delegate, so keep the result if it has to be removed later.
        /// </summary>
        public override FSharpHandler<ObjectViewSettingsChangedEvent> Invoke(FSharpFunc<object, FSharpFunc<ObjectViewSettingsChangedEvent, Unit>> callback) {
          return new FSharpHandler<ObjectViewSettingsChangedEvent>(new dqh(callback).Invoke);
        }
        internal static readonly dqi lof = new dqi();
      }

      internal sealed partial class dqj : FSharpFunc<FSharpHandler<Unit>, Unit> {
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        public OutlineFilterViewModel eventTarget;

        [DebuggerNonUserCode]
        internal dqj(OutlineFilterViewModel eventTarget) {
          this.eventTarget = eventTarget;
        }
        
        /// <summary>
        /// Subscribes to the filter's changed event; dqk removes the handler again.
        /// </summary>
        public override Unit Invoke(FSharpHandler<Unit> eventDelegate) {
          ((IDelegateEvent<FSharpHandler<Unit>>)eventTarget.changed.Publish).AddHandler(eventDelegate);
          return null;
        }
      }

      internal sealed partial class dqk : FSharpFunc<FSharpHandler<Unit>, Unit> {
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        public OutlineFilterViewModel eventTarget;

        [DebuggerNonUserCode]
        internal dqk(OutlineFilterViewModel eventTarget) {
          this.eventTarget = eventTarget;
        }
        
        public override Unit Invoke(FSharpHandler<Unit> eventDelegate) {
          ((IDelegateEvent<FSharpHandler<Unit>>)eventTarget.changed.Publish).RemoveHandler(eventDelegate);
          return null;
        }
      }

      [Serializable]
      [StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
      [CompilationMapping(SourceConstructFlags.Closure)]
      internal sealed partial class dql {
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        public FSharpFunc<object, FSharpFunc<Unit, Unit>> callback;

        public dql(FSharpFunc<object, FSharpFunc<Unit, Unit>> callback) {
          this.callback = callback;
        }
        
        internal void Invoke(object sender, Unit args) {
          FSharpFunc<object, Unit>.InvokeFast<Unit>(this.callback, sender, args);
        }
      }

      internal sealed partial class dqm : FSharpFunc<FSharpFunc<object, FSharpFunc<Unit, Unit>>, FSharpHandler<Unit>> {
        [DebuggerNonUserCode]
        internal dqm() {
        }
        
        /// <summary>
        /// Each call returns a new handler instance; removal only works with the instance that was
        /// added.
        /// </summary>
        public override FSharpHandler<Unit> Invoke(FSharpFunc<object, FSharpFunc<Unit, Unit>> callback) {
          return new FSharpHandler<Unit>(new dql(callback).Invoke);
        }
        internal static readonly dqm loh = new dqm();
      }

      internal sealed partial class dqn : FSharpFunc<FSharpHandler<CancellationTokenSource>, Unit> {
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        public SearchDebouncer eventTarget;

        [DebuggerNonUserCode]
        internal dqn(SearchDebouncer eventTarget) {
          this.eventTarget = eventTarget;
        }
        
        /// <summary>
        /// Subscribes to the debouncer's fire event, which hands each search its own
        /// CancellationTokenSource.
        /// </summary>
        public override Unit Invoke(FSharpHandler<CancellationTokenSource> eventDelegate) {
          eventTarget.OnFire += eventDelegate;
          return null;
        }
      }

      internal sealed partial class dqo : FSharpFunc<FSharpHandler<CancellationTokenSource>, Unit> {
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        public SearchDebouncer eventTarget;

        [DebuggerNonUserCode]
        internal dqo(SearchDebouncer eventTarget) {
          this.eventTarget = eventTarget;
        }
        
        public override Unit Invoke(FSharpHandler<CancellationTokenSource> eventDelegate) {
          eventTarget.OnFire -= eventDelegate;
          return null;
        }
      }

      [Serializable]
      [StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
      [CompilationMapping(SourceConstructFlags.Closure)]
      internal sealed partial class dqp {
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        public FSharpFunc<object, FSharpFunc<CancellationTokenSource, Unit>> callback;

        public dqp(FSharpFunc<object, FSharpFunc<CancellationTokenSource, Unit>> callback) {
          this.callback = callback;
        }
        
        internal void Invoke(object sender, CancellationTokenSource args) {
          FSharpFunc<object, CancellationTokenSource>.InvokeFast<Unit>(this.callback, sender, args);
        }
      }

      internal sealed partial class dqq : FSharpFunc<FSharpFunc<object, FSharpFunc<CancellationTokenSource, Unit>>, FSharpHandler<CancellationTokenSource>> {
        [DebuggerNonUserCode]
        internal dqq() {
        }
        
        /// <summary>
        /// Builds a new handler on every call; keep the returned delegate if it has to be removed.
        /// </summary>
        public override FSharpHandler<CancellationTokenSource> Invoke(FSharpFunc<object, FSharpFunc<CancellationTokenSource, Unit>> callback) {
          return new FSharpHandler<CancellationTokenSource>(new dqp(callback).Invoke);
        }
        internal static readonly dqq loi = new dqq();
      }

      internal sealed partial class dqr : FSharpFunc<CancellationTokenSource, Unit> {
        public ExploreOutlineViewModel @this;

        /// <summary>
        /// Handler for the debouncer firing; the token source passed in belongs to that search run.
        /// </summary>
        public override Unit Invoke(CancellationTokenSource cts) {
          @this.RunSearch(cts);
          return null;
        }
      }

      internal sealed partial class dqs : FSharpFunc<EventHandler<SelectedNodeChangedEventArgs>, Unit> {
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        public Vallavan.Prism.ViewModel.ObservableForest eventTarget;

        [DebuggerNonUserCode]
        internal dqs(Vallavan.Prism.ViewModel.ObservableForest eventTarget) {
          this.eventTarget = eventTarget;
        }
        
        /// <summary>
        /// Subscribes to the forest's selected-node event; dqt removes the same delegate.
        /// </summary>
        public override Unit Invoke(EventHandler<SelectedNodeChangedEventArgs> eventDelegate) {
          ((IDelegateEvent<EventHandler<SelectedNodeChangedEventArgs>>)eventTarget.selectedNodeChanged.Publish).AddHandler(eventDelegate);
          return null;
        }
      }

      internal sealed partial class dqt : FSharpFunc<EventHandler<SelectedNodeChangedEventArgs>, Unit> {
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        public Vallavan.Prism.ViewModel.ObservableForest eventTarget;

        [DebuggerNonUserCode]
        internal dqt(Vallavan.Prism.ViewModel.ObservableForest eventTarget) {
          this.eventTarget = eventTarget;
        }
        
        public override Unit Invoke(EventHandler<SelectedNodeChangedEventArgs> eventDelegate) {
          ((IDelegateEvent<EventHandler<SelectedNodeChangedEventArgs>>)eventTarget.selectedNodeChanged.Publish).RemoveHandler(eventDelegate);
          return null;
        }
      }

      [Serializable]
      [StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
      [CompilationMapping(SourceConstructFlags.Closure)]
      internal sealed partial class dqu {
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        public FSharpFunc<object, FSharpFunc<SelectedNodeChangedEventArgs, Unit>> callback;

        public dqu(FSharpFunc<object, FSharpFunc<SelectedNodeChangedEventArgs, Unit>> callback) {
          this.callback = callback;
        }
        
        internal void Invoke(object sender, SelectedNodeChangedEventArgs e) {
          FSharpFunc<object, SelectedNodeChangedEventArgs>.InvokeFast<Unit>(this.callback, sender, e);
        }
      }

      internal sealed partial class dqv : FSharpFunc<FSharpFunc<object, FSharpFunc<SelectedNodeChangedEventArgs, Unit>>, EventHandler<SelectedNodeChangedEventArgs>> {
        [DebuggerNonUserCode]
        internal dqv() {
        }
        
        /// <summary>
        /// Wraps a curried callback as a standard EventHandler so it can attach to the selection
        /// event.
        /// </summary>
        public override EventHandler<SelectedNodeChangedEventArgs> Invoke(FSharpFunc<object, FSharpFunc<SelectedNodeChangedEventArgs, Unit>> callback) {
          return new EventHandler<SelectedNodeChangedEventArgs>(new dqu(callback).Invoke);
        }
        internal static readonly dqv loj = new dqv();
      }

      internal sealed partial class dqw : FSharpFunc<SelectedNodeChangedEventArgs, Unit> {
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        public ExploreOutlineViewModel @this;
        public ExploreOutlineViewModel this0;

        /// <summary>
        /// Ignores the selection change that revealing a node causes itself, so revealing does not
        /// trigger a second navigation; the marker is cleared so that a later user pick of the same
        /// node navigates again.
        /// </summary>
        public override Unit Invoke(SelectedNodeChangedEventArgs ev) {
          // Reference equality is used because the marker holds the exact node object that was
          // revealed, not an equal copy.
          if (object.ReferenceEquals(ev.newValue, @this.revealedNode)) {
            @this.revealedNode = null;
            return null;
          }
          else {
            // Passes false to NavigateToSelectedNode for a selection change made by the user.
            this0.NavigateToSelectedNode(false);
            return null;
          }
        }
      }

      internal sealed partial class dqx : FSharpFunc<TreeNodeView<OutlineDataViewModel>, RecursionChoice> {
        
        public FSharpRef<int> shown;
        public FSharpRef<int> total;

        [DebuggerNonUserCode]
        internal dqx(FSharpRef<int> shown, FSharpRef<int> total) {
          this.shown = shown;
          this.total = total;
        }
        
        /// <summary>
        /// Counts one tree node for the shown/total tally and always returns Recurse, so the whole
        /// tree is walked; both counters are shared refs that the caller must reset to zero before
        /// the walk.
        /// </summary>
        public override RecursionChoice Invoke(TreeNodeView<OutlineDataViewModel> view) {
          FSharpValueOption<OutlineDataViewModel> dataOption = TypeOperations.tryCastAs<OutlineDataViewModel>(view.node.Data);

          // Tag 1 is the value-option case holding a value; nodes whose data is not an
          // OutlineDataViewModel are skipped but their children are still visited.
          if (dataOption.Tag == 1) {
            OutlineDataViewModel data = dataOption.Item;
            ref OutlineNodeDescriptor nd = ref data.descriptor;
            // Virtual nodes are left out of both counts, so grouping nodes never inflate "shown of
            // total".
            if (!nd.attrs.HasFlag(OutlineNodeAttrs.Virtual)) {
              total.contents = total.contents + 1;
              // A node counts as shown only when the current filter accepts it; total counts every
              // non-virtual node whatever the filter, so shown never exceeds total.
              if (view.node.IsAccepted) {
                shown.contents = shown.contents + 1;
              }
            }
          }
          return RecursionChoice.Recurse;
        }
      }

      internal sealed partial class dqy : FSharpFunc<OutlineDataViewModel, NodeMatch> {
        public ExploreOutlineViewModel @this;

        /// <summary>
        /// Applies the view model's current match rule to one node.
        /// </summary>
        public override NodeMatch Invoke(OutlineDataViewModel data) {
          return @this.matches(data);
        }
      }

      internal sealed partial class dqz : FSharpFunc<OutlineDataViewModel, NodeMatch> {
        public ExploreOutlineViewModel @this;
      internal dqz(ExploreOutlineViewModel @this) { this.@this = @this; }

        public override NodeMatch Invoke(OutlineDataViewModel data) {
          return @this.matches(data);
        }
      }

      internal sealed partial class dra : FSharpFunc<Unit, FSharpAsync<Unit>> {
        public ExploreOutlineViewModel @this;
        public CancellationTokenSource cts;
      internal dra(ExploreOutlineViewModel @this, CancellationTokenSource cts) { this.@this = @this; this.cts = cts; }

        /// <summary>
        /// Refreshes the node counts after a search unless that search's token was cancelled, so a
        /// superseded search does not overwrite counts from a newer one.
        /// </summary>
        public override FSharpAsync<Unit> Invoke(Unit _arg65) {
          if (cts.IsCancellationRequested) {
            return ExtraTopLevelOperators.DefaultAsyncBuilder.Zero();
          }
          else {
            @this.UpdateNodeCounts();
            return ExtraTopLevelOperators.DefaultAsyncBuilder.Zero();
          }
        }
      }
    }
}
